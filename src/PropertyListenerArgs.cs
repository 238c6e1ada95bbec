/*
 * Change-event arguments that also carry the old and new values; only the constructor sets them.
 */
using System.ComponentModel;

public class PropertyListenerArgs : PropertyChangedEventArgs
{
    public PropertyListenerArgs(string propertyName, System.Object oldValue, System.Object newValue) : base(propertyName)
	{
		OldValue = oldValue;
		NewValue = newValue;
	}

    public virtual System.Object OldValue { get; private set; }

    public virtual System.Object NewValue { get; private set; }
}

// The game's text box: an InputField that dispatches "OnGainFocus"/"OnLoseFocus" on its GameObject.
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EditBox : InputField
{
	public override void OnSelect(BaseEventData eventData)
	{
		base.OnSelect(eventData);
		gameObject.DispatchEvent("OnGainFocus");
	}

	public override void OnDeselect(BaseEventData eventData)
	{
		base.OnDeselect(eventData);
		gameObject.DispatchEvent("OnLoseFocus");
	}
}

/*
 * When disabled, turns the current EventSystem off and back on; does nothing if none exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventFlush : MonoBehaviour {
		
	void OnDisable()
	{
		EventSystem current = EventSystem.current;
		if (null == current)
			return;
		
		current.enabled = false;
		current.enabled = true;
	}
}

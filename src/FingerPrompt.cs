/*
 * When enabled, rocks the object for three seconds and then deactivates itself, so enabling it
 * again replays the animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FingerPrompt : MonoBehaviour
{
	private void OnEnable()
	{
		StartCoroutine(Animate());
	}

	private IEnumerator Animate()
	{
		var until = Time.time + 3;	
		while (Time.time < until)
		{
			// Resetting the rotation first keeps the tilt within ±8 degrees instead of adding up
			// every frame.
			transform.rotation = Quaternion.identity;
			transform.Rotate(0, 0, Mathf.Sin(Time.time * 8) * 8);
			yield return null;
		}
		gameObject.SetActive(false);
	}
}

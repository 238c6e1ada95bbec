/*
 * Makes the attached Text blink, shown for 1.8 seconds and then hidden for 0.2 seconds, looping
 * from each OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Blink : MonoBehaviour {
	
	void OnEnable()
	{
		StartCoroutine("Flash");
	}
	
	IEnumerator Flash()
	{
		while (true)
		{
			GetComponent<Text>().enabled = true;
			yield return new WaitForSeconds(1.8f);
			GetComponent<Text>().enabled = false;
			yield return new WaitForSeconds(0.2f);
		}
		
	}
}

/*
 * Puts a random number in the child TextNumber label: eight zero-padded digits, a hyphen, then
 * three digits.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarCode : MonoBehaviour
{
	public void Generate()
	{
		Transform compTextCode = transform.Find("TextNumber");
		compTextCode.GetComponent<Text>().text = Random.Range(0,100000000).ToString("00000000") + "-" + Random.Range(0,1000).ToString("000");
	}
}

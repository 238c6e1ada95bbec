/*
 * The write-only level property shows the given number in the child TextLevel label.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelLock : MonoBehaviour
{
	public int level { set {
		Transform compLevel = transform.Find("TextLevel");
		compLevel.GetComponent<Text>().text = value.ToString();
	}}
}

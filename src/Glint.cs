/*
 * Each frame slides the object's local x from -1 to +1 screen heights over two seconds, then jumps
 * back.
 */
using UnityEngine;

public class Glint : MonoBehaviour {
		
	private float fOffset = -1.0f;
	
	// Update is called once per frame
	void Update () 
	{
		fOffset += Time.deltaTime;
		if (fOffset > 1.0f)
		{
			fOffset = -1.0f;
		}
		
		Vector3 vPos = transform.localPosition;
		vPos.x = fOffset * Screen.height;
		transform.localPosition = vPos;
	}
}

/*
 * Raises OnBecameVisible and OnBecameInvisible on this object whenever its world rectangle starts
 * or stops overlapping the main canvas.
 */
using UnityEngine;

public class UIEvent : MonoBehaviour
{	
	bool bVisible;
	
	void Update()
	{
		// ugly maths in here - check the camera rect against the canvas 
		Vector3[] corners = new Vector3[4];
		MainCanvas.instance.GetComponent<RectTransform>().GetWorldCorners(corners);
		// Corners 0 and 2 from GetWorldCorners are bottom-left and top-right, which give each
		// rect's origin and size.
		Rect cameraRect = new Rect( corners[0].x, corners[0].y, corners[2].x-corners[0].x, corners[2].y-corners[0].y);
		
		Vector3[] worldCorners = new Vector3[4];
		GetComponent<RectTransform>().GetWorldCorners(worldCorners);
		Rect pRect = new Rect( worldCorners[0].x, worldCorners[0].y, worldCorners[2].x-worldCorners[0].x, worldCorners[2].y-worldCorners[0].y);
		
		bool	bNowVisible = pRect.Overlaps( cameraRect );
		if( bVisible == bNowVisible ) return;
		
		bVisible = bNowVisible;
		gameObject.DispatchEvent( bVisible ? "OnBecameVisible" : "OnBecameInvisible" );
	}
	
	void OnDisable()
	{
		// Resetting the flag means that re-enabling while still on screen dispatches
		// OnBecameVisible again.
		bVisible = false;
		gameObject.DispatchEvent( "OnBecameInvisible" );
	}
	
}

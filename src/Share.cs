/*
 * Copies up to four strings into fixed slots for NativeShare.Share, leaving unused slots null.
 */
using UnityEngine;
using System.Linq;


public static class Share
{
	
	public static void ShareText( params string[] list )
	{		
		string[]	myList = new string[4];
		for( int i = 0; i < Mathf.Min(4, list.Length ); i++ ) myList[i] = list[i];
		NativeShare.Share( myList[0], myList[1], myList[2], myList[3] );
	}

}

/*
 * Wraps the Facebook SDK behind three static entry points: posting to the player's feed, sending
 * an app invite, and reading the deep link the app was opened with. Post and Invite both go
 * through FBConnect, which initialises the SDK if needed and logs in with publish permission if
 * needed. It then calls a private continuation that makes the actual request. Each caller's
 * callback is kept in a static delegate field, invoked once with the outcome, and then cleared.
 * Post's arguments wait in static fields until login finishes, so they always belong to the most
 * recent Post call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;


public static class FBook
{

	/// <summary>
	/// Continuation to run once the SDK is initialised and logged in; onFBConnect calls it and then
	/// clears it.
	/// </summary>
	private static FBConnectDelegate		fnConnectDelegate;
	private static FBookPostDelegate		fBookPostDelegate;
	/// <summary>
	/// message, image, caption and arg hold Post's arguments until login finishes and GraphAPIPost
	/// reads them.
	/// </summary>
	private static string					message;
	private static string					image;
	private static string					caption;
	private static string					arg;
	private static FBookInviteDelegate		fBookInviteDelegate;
	private static AppLinkCheckDelegate 	fAppLinkCheckDelegate;

	private delegate void FBConnectDelegate( bool bResult );
	public delegate void FBookPostDelegate( bool bSuccess );
	public delegate void FBookInviteDelegate( bool bSuccess );
	public delegate void AppLinkCheckDelegate( string	arg );


	#region Facebook Connect Methods


   private static void FBConnect( FBConnectDelegate 	connectDelegate )
	{

		// Removing before adding means the same delegate passed twice is registered only once, so
		// it fires only once.
		fnConnectDelegate -= connectDelegate;
		fnConnectDelegate += connectDelegate;
		if (!FB.IsInitialized)
		{
			// Initialize the Facebook SDK
			Debug.Log("Initializing FB");
			FB.Init (FBInitCallback, null);
		} 
		else 
		{
			Debug.Log("No need for FB init");
			FBInitCallback();
		}
	}

	private static void FBInitCallback ()
	{
		Debug.Log ("FB init OK");
		
		// Asks for publish_actions only when not already logged in; an existing session goes
		// straight to success without checking its permissions.
		if (!FB.IsLoggedIn)
		{
			var perms = new List<string>(){"publish_actions"};
			FB.LogInWithPublishPermissions(perms, FBLoginCallback);
		}
		else
		{
			onFBConnect(true);	
		}
	}

	private static void FBLoginCallback (ILoginResult result)
	{
		// An SDK error is checked first; with no error, still not being logged in means the player
		// closed the login dialog.
		if (result.Error != null) 
		{
			Debug.Log ("FB Error Response:\n" + result.Error);
			onFBConnect(false);	
		}
		else if (!FB.IsLoggedIn) 
		{
			Debug.Log ("FB Login cancelled by Player");
			onFBConnect(false);	
		} 
		else 
		{
			Debug.Log ("FB initialised and logged in");
			FB.ActivateApp();
			onFBConnect(true);	
		}
	}

	private static void onFBConnect( bool bResult )
	{
		// Clearing after the call makes each registered continuation run once per connect attempt,
		// so a later FBConnect must register again.
		if( fnConnectDelegate != null ) fnConnectDelegate( bResult );
		fnConnectDelegate = null;
	}


	public static void Post( string _message, string _image = null, string _caption = null, string _arg = null, FBookPostDelegate fnBookPostDelegate = null )
	{
		// The same remove-then-add pattern keeps one copy of a repeated callback; a null callback
		// leaves the field unchanged.
		fBookPostDelegate -= fnBookPostDelegate;
		fBookPostDelegate += fnBookPostDelegate;
		message = _message;
		image = _image;
		caption = _caption;
		arg = _arg;
		FBConnect( FBConnectPostDelegate );
	}


	private static void FBConnectPostDelegate( bool bResult )
	{
		// A failed connect reports failure to the post callback without touching the Graph API.
		if( !bResult )
		{
			OnPostDelegate( false );
			return;
		}
		
		Debug.Log("Attempt Post");
		GraphAPIPost( message, image, caption, arg );
	}


	private static void GraphAPIPost( string postText = "", string shareImage = null, string _caption = null, string payLoad = null )
	{
		 var wwwForm = new WWWForm();
        // The form goes to the me/feed edge with the current access token, which is present
        // because this runs only after a successful connect.
        wwwForm.AddField("access_token", AccessToken.CurrentAccessToken.TokenString);
		// The optional payload is appended as a query string: an AppLink of X and a payload of
		// id=7 give X?id=7, while a null payload leaves the link bare.
		wwwForm.AddField("link", Common.appConfig.getFacebookInfoProperty( "AppLink" ) + (payLoad == null ? string.Empty : "?" + payLoad));
		// Null arguments fall back to a configured picture and to a fixed caption.
		wwwForm.AddField("picture", shareImage == null ? (string)Common.appConfig.getFacebookInfoProperty( "ShareImage" ) : shareImage);
		wwwForm.AddField("description", postText);
		wwwForm.AddField("name", "Scratch Bling Pro for mobile");
		wwwForm.AddField("caption", _caption == null ? "www.gamestudio.example" : _caption );
 
		FB.API("me/feed", HttpMethod.POST, GraphAPICallback, wwwForm);
	}

	private static void GraphAPICallback( IGraphResult result )
	{
		Debug.Log("Entered GraphAPICallback");

		if (result.Error != null)  {
			Debug.Log("error: " + result.Error);
			OnPostDelegate(false);
			return;
		}
		
		// A cancelled request counts as a failure, just like an error.
		if (result.Cancelled)  {
			OnPostDelegate(false);
			return;
		}
		OnPostDelegate(true);

	}

	private static void OnPostDelegate( bool bSuccess )
	{
		Debug.Log( "OnPostDelegate " + bSuccess );
		if( fBookPostDelegate != null )
		{
			fBookPostDelegate( bSuccess );
		}
		// Cleared after every outcome so that the next Post starts with only its own callback.
		fBookPostDelegate = null;
	}


	public static void Invite( FBookInviteDelegate fnBookInviteDelegate = null )
	{
		fBookInviteDelegate -= fnBookInviteDelegate;
		fBookInviteDelegate += fnBookInviteDelegate;
		FBConnect( FBConnectInviteDelegate );
	}

	/// <summary>
	/// Mirrors FBConnectPostDelegate: a failed connect reports false to the invite callback, and
	/// otherwise the invite dialog opens.
	/// </summary>
	private static void FBConnectInviteDelegate( bool bResult )
	{
		if( !bResult )
		{
			OnInviteDelegate( false );
			return;
		}

		Debug.Log("Attempt Invite");
		AppInvite();
	}


	private static void AppInvite()
	{
		// Both URIs come from configuration, and new Uri throws if either value is not a valid
		// absolute URI, before the dialog opens.
		FB.Mobile.AppInvite(
			new Uri((string)Common.appConfig.getFacebookInfoProperty( "AppLink" )),
			new Uri((string)Common.appConfig.getFacebookInfoProperty( "InviteImage" )),
			AppInviteCallback
        );
	}


	private static void AppInviteCallback( IAppInviteResult result )
	{
		Debug.Log("Entered FBConnectInviteCallback");

		// Unlike GraphAPICallback, this check also treats an empty error string as no error.
		if (!String.IsNullOrEmpty(result.Error))  
		{
			Debug.Log("error: " + result.Error);
			OnInviteDelegate(false);
			return;
		}

		if (result.Cancelled)  
		{
			OnInviteDelegate(false);
			return;
		}
		OnInviteDelegate(true);
	}


	private static void OnInviteDelegate( bool bSuccess )
	{
		Debug.Log( "OnInviteDelegate " + bSuccess );
		if( fBookInviteDelegate != null )
		{
			fBookInviteDelegate( bSuccess );
		}
		fBookInviteDelegate = null;
	}
	#endregion


	#region Facebook Applink Methods


   /// <summary>
   /// Uses its own init path rather than FBConnect, because reading the app link needs no login.
   /// </summary>
   public static void FBAppLinkCheck(	AppLinkCheckDelegate	fnAppLinkCheckDelegate = null )
	{
		fAppLinkCheckDelegate -= fnAppLinkCheckDelegate;
		fAppLinkCheckDelegate += fnAppLinkCheckDelegate;
		if (!FB.IsInitialized)
		{
			// Initialize the Facebook SDK
			Debug.Log("Initializing FB");
			FB.Init( FBAppLinkCallback, null);
		} 
		else 
		{
			Debug.Log("No need for FB init");
			FBAppLinkCallback();
		}
	}


	private static void FBAppLinkCallback()
	{
		FB.GetAppLink(DeepLinkCallback);
	}

	private static void DeepLinkCallback(IAppLinkResult result)
	{
		Debug.Log("App Link Callback");
		
		// The callback fires, and is then cleared, only when a target URL is present; otherwise it
		// stays registered for a later check.
		if (!String.IsNullOrEmpty(result.TargetUrl))
		{
			Debug.Log("Applink URL: " + result.TargetUrl);
			if( fAppLinkCheckDelegate != null ) 
			{
				fAppLinkCheckDelegate( result.TargetUrl );
			}
			fAppLinkCheckDelegate = null;
		}
	}
	#endregion
}

// Stand-in for the Facebook SDK for Unity (Facebook.Unity: FB, FB.Mobile, FB.Canvas, AccessToken, HttpMethod, the result
// interfaces; Facebook.Unity.Example.MenuBase, run by the host's --menu): no network. Init and login succeed with a stand-in token, FB.API logs the call
// and succeeds, app invites succeed, GetAppLink answers FB.StandInAppLink (set by the host from its command line), Canvas.Pay is cancelled.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { POST }

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
	}
	public interface ILoginResult : IResult {}
	public interface IGraphResult : IResult {}
	public interface IAppInviteResult : IResult {}
	public interface IPayResult : IResult {}
	public interface IAppLinkResult : IResult { string TargetUrl { get; } }

	class Result : ILoginResult, IGraphResult, IAppInviteResult, IPayResult, IAppLinkResult
	{
		public string Error { get; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }
		public string TargetUrl { get; set; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string TokenString { get; internal set; }
	}

	public static class FB
	{
		// Host-set: the link the game was opened with ("" when none).
		public static string StandInAppLink = "";

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
		{
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			AccessToken.CurrentAccessToken = new AccessToken { TokenString = "stand-in-token" };
			if (callback != null) callback(new Result { RawResult = "{\"access_token\":\"stand-in-token\"}" });
		}

		public static void ActivateApp() { Debug.Log("FB.ActivateApp"); }

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
		{
			Debug.Log("FB.API " + method + " " + query);
			if (callback != null) callback(new Result { RawResult = "{\"id\":\"stand-in-post\"}" });
		}

		public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
		{
			callback(new Result { TargetUrl = StandInAppLink ?? "", RawResult = "{}" });
		}

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
			{
				Debug.Log("FB.Mobile.AppInvite " + appLinkUrl + " " + previewImageUrl);
				if (callback != null) callback(new Result { RawResult = "{\"didComplete\":true}" });
			}
		}

		public static class Canvas
		{
			public static void Pay(string product, string action, int quantity, int? quantityMin, int? quantityMax, string requestId,
				string pricepointId, string testCurrency, FacebookDelegate<IPayResult> callback)
			{
				Debug.Log("FB.Canvas.Pay " + product + " (cancelled)");
				if (callback != null) callback(new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" });
			}
		}
	}
}

namespace Facebook.Unity.Example
{
	// Draws nothing: the text field holds what the host typed (GUI.typed), and a button is pressed in the frame the
	// host presses its label (GUI.pressed).
	public abstract class MenuBase : MonoBehaviour
	{
		protected abstract void GetGui();
		protected void OnGUI() { GetGui(); }
		protected bool Button(string label) { return GUI.pressed == label; }
		protected bool LabelAndTextField(string label, ref string text)
		{
			bool changed = GUI.typed != null && GUI.typed != text;
			if (changed) text = GUI.typed;
			return changed;
		}
		protected void HandleResult(IResult result)
		{
			Debug.Log(result.Error != null ? "Error: " + result.Error : result.Cancelled ? "Cancelled: " + result.RawResult : "Success: " + result.RawResult);
		}
	}
}

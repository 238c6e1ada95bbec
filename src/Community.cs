/*
 * Redeems bonus codes arriving through app links, and posts shares through FBook.Post, where a
 * share can carry a generated gift code. CheckForPayload hands CheckForPayloadDelegate to FBook.
 * That delegate pulls the "code=" value, redeems it, and leaves a message in Common.appData for
 * other code to show. Shares are queued and run one at a time. While a share with a callback is in
 * flight, fShareTextDelegate is non-null and Pump starts nothing. onFBookPost clears it and pumps
 * again, which starts the next queued share after a short delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class Community
{
    public delegate void ShareTextDelegate(bool bSuccess);
    static ShareTextDelegate fShareTextDelegate = null;

    public static void CheckForPayload()
    {
        FBook.FBAppLinkCheck(CheckForPayloadDelegate);
    }

    private static void CheckForPayloadDelegate(string arg)
    {
		// Only a link with a query part can hold a code.
		if (arg.IndexOf("?") == -1)
			return;
		int i = arg.IndexOf("code=");
		if (i == -1)
			return;
		string code = arg.Substring(i + 5);
		i = code.IndexOf("&");
		if (i != -1)
		{
			code = code.Substring(0, i);
		}

        // attempt to redeem payload
		int iRedeemedBonus = Common.userData.redeemApplink(code);
		// Zero or less means nothing was granted, so no message is shown.
		if (iRedeemedBonus <= 0)
			return;

		Common.appData.systemMessage = new Dictionary<string, object>() 
		{ 
			{ "title", "Facebook Reward Redeemed" },
            { "body", "Here is your " + UString.formatMoney(iRedeemedBonus, 0) + " bonus\nShare with your friends\nfor more bonuses" },
			{ "button1", "Collect" },
			{ "coins", iRedeemedBonus },
			{ "bell", true },
		};
    }

    public static void ShareText(
        string _shareText = "share text",
        string _shareImage = null,
        int _redeemBonus = 0,
        ShareTextDelegate _callback = null,
        bool bSilent = false)
    {
        // Kept so onFBookPost can report back to the caller; a second ShareText before the first
        // finishes replaces it.
        fShareTextDelegate = _callback;

        // gen url hash
        string url = string.Empty;
        string bonusInfo = string.Empty;
        if (_redeemBonus > 0)
        {
            // The integer Range excludes its maximum, so codes last 24 to 83 hours.
            int valid_hours = UnityEngine.Random.Range(24,84);
            bonusInfo = UString.formatMoney(_redeemBonus, 0) + " bonus post (valid for " + valid_hours.ToString() + " hours. note: bonuses can only be collected once)";
            // Built in the same "code=..." form that CheckForPayloadDelegate parses.
            url = "code="+Common.userData.generateCoinGiftCode(_redeemBonus, valid_hours);
            if (!bSilent)
                MainCanvas.screenLock.SetActive(true);
        }

        // Without a bonus, bonusInfo and url stay empty.
        FBook.Post(_shareText, _shareImage, bonusInfo, url, onFBookPost);
    }

    static void onFBookPost(bool bSuccess)
    {
        // Always cleared, even when no lock was shown, so a failed post cannot leave the screen
        // locked.
        MainCanvas.screenLock.SetActive(false);
        Debug.Log("Social ShareText success=" + bSuccess);
        if (fShareTextDelegate != null)
            fShareTextDelegate(bSuccess);
        // Cleared after the call so that Pump sees the queue as idle.
        fShareTextDelegate = null;
        Pump();
    }

    /// <summary>
    /// Host for coroutines, since a static class cannot run them itself; Pump makes it again after
    /// a scene change destroys it.
    /// </summary>
    private static GameObject community = new GameObject("CommunityManager", typeof(EmptyMonoBehaviour));
    private static Queue<CommunityShareData> queue = new Queue<CommunityShareData>();

    private class EmptyMonoBehaviour : MonoBehaviour
    {
    }

    private class CommunityShareData
    {
        public string shareText;
        public string shareImage;
        public int redeemBonus;
        public ShareTextDelegate callback;

        public CommunityShareData(string _shareText = "share text", string _shareImage = null, int _redeemBonus = 0, ShareTextDelegate _callback = null)
        {
            shareText = _shareText;
            shareImage = _shareImage;
            redeemBonus = _redeemBonus;
            callback = _callback;
        }

        /// <summary>
        /// Runs with bSilent set, so queued shares never lock the screen.
        /// </summary>
        public void Invoke()
        {
            ShareText(shareText, shareImage, redeemBonus, callback, true);

        }
    }

    public static void QueueShare(
        string _shareText = "share text",
        string _shareImage = null,
        int _redeemBonus = 0,
        ShareTextDelegate _callback = null)
    {
        queue.Enqueue(new CommunityShareData(_shareText, _shareImage, _redeemBonus, _callback));
        Pump();
    }

    static void Pump()
    {
        if (fShareTextDelegate != null)
            return;
        // A host destroyed by a scene change compares equal to null under Unity's rules, so it is
        // rebuilt here.
        if (null == community)
            community = new GameObject("CommunityManager", typeof(EmptyMonoBehaviour));
        community.GetComponent<EmptyMonoBehaviour>().StartCoroutine(PumpQueue());
    }

    static IEnumerator PumpQueue()
    {
        // Real time, so the delay still passes while the game's time scale is zero.
        yield return new WaitForSecondsRealtime(0.25f);
        // Checked again because a direct ShareText may have started during the wait.
        if (fShareTextDelegate != null)
            yield break;
        if (queue.Count == 0)
            yield break;
        CommunityShareData data = queue.Dequeue();
        data.Invoke();
    }
}

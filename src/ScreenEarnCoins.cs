/*
 * Drives the earn-coins screen, where four buttons each give the player a way to gain coins: a
 * rewarded video, opening a social page, a sponsor visit on a cooldown, and a tapping mini-game.
 * Each button's click goes through OnClickedOption, which routes to the matching flow. The sponsor
 * flow and the tapping flow run as coroutines that lock their button and show a countdown until
 * the stored timestamps in Common.userData allow another go. Video SDK events are subscribed in
 * OnEnable and unsubscribed in OnDisable, so the callbacks only act while the screen is active.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using ExtraMethods;
using ChartboostSDK;

public class ScreenEarnCoins : MonoBehaviour {
	/// <summary>
	/// These are child object names under this transform; Awake binds each button's click to
	/// OnClickedOption with its own constant, and the switch there matches on the same constants.
	/// </summary>
	private const string szWatchVideoButton = "ButtonOption1";
	private const string szFollowUsButton = "ButtonOption2";
	private const string szVisitSponsorButton = "ButtonOption3";
	private const string szTappingForCashButton = "ButtonOption4";

	/// <summary>
	/// When set, the sponsor cooldown is 5 seconds instead of visit_sponsor_wait_time.
	/// </summary>
	public static bool debugVisitSponsor;
	private const int visit_sponsor_wait_time = 600;

	/// <summary>
	/// If this many seconds pass after lastTapForCash without a new win, the tapping level drops
	/// back to 1 at the end of the next round.
	/// </summary>
	public static int tap_cash_reset_time = 1800;	// 0.5 hr
	/// <summary>
	/// Cooldown in seconds after a win before the tapping button is clickable again.
	/// </summary>
	public static int tap_cash_wait_time = 60;
	/// <summary>
	/// A negative value asks for a refresh, 0 means idle, and a positive value is the Time.time of
	/// the latest tap.
	/// </summary>
	private float _tappingForCash = 0f;

	private bool editorUnity = false;

	void Awake() {
		transform.Find(szWatchVideoButton).GetComponent<Button>().onClick.AddListener (() => {OnClickedOption(szWatchVideoButton);});
		transform.Find(szFollowUsButton).GetComponent<Button>().onClick.AddListener (() => {OnClickedOption(szFollowUsButton);});
		transform.Find(szVisitSponsorButton).GetComponent<Button>().onClick.AddListener (() => {OnClickedOption(szVisitSponsorButton);});
		transform.Find(szTappingForCashButton).GetComponent<Button>().onClick.AddListener (() => {OnClickedOption(szTappingForCashButton);});
	}
	private void Start() {
		MainCanvas.instance.AddEventListener("OnResetUI", OnResetUI);
	}

	private void OnEnable() {
		StartVisitSponsorTimer();
		// A negative value makes the setter start TappingForCash with zero power, so the game loop
		// is skipped and only the cooldown display and button state are refreshed.
		tappingForCash = -1f;
		enableChartboost = true;
	}
	private void OnDisable() {
		enableChartboost = false;
	}
	private void OnResetUI(EventListenerArgs e) {
		gameObject.SetActive(false);
	}

	private void OnClickedOption(string option) {
		AudioManager.PlayOneShot("Audio/piab_click");
		switch (option) {
		case szWatchVideoButton:
			Tracking.track("EARN", "clicked Watch Video");
			showChartboostRewardedVideo();
			break;
		case szFollowUsButton:
			Tracking.track("EARN", "clicked Follow Us");
			Application.OpenURL(Common.appConfig.facebook_url);
			break;
		case szVisitSponsorButton:
			Tracking.track("EARN", "clicked Visit Sponsor");
			VisitSponsor();
			break;
		case szTappingForCashButton:
			// The first tap from idle (0) starts the coroutine through the setter; later taps only
			// update the timestamp, which the running coroutine compares against its last seen
			// value.
			tappingForCash = Time.time;	// anything greater than 0 is a start
			break;
		}
	}

	private void VisitSponsor() {
		// The timestamp is stored before the timer starts, so the new coroutine sees an active
		// cooldown and locks the button at once; the 100 coins are credited as soon as the URL is
		// opened.
		Common.userData.lastVisitToSponsor = Utils.TimeUTC;
		StartVisitSponsorTimer();
		Application.OpenURL(Common.appConfig.sponsorURL);
		Common.userData.money += 100;
	}
	private void StartVisitSponsorTimer() {
		StartCoroutine(VisitSponsorTimer());
	}
	private IEnumerator VisitSponsorTimer() {
		Transform button = transform.FindChild(szVisitSponsorButton);
		if (null == button)
			yield break;
		// debug switch
		int _visit_sponsor_wait_time = debugVisitSponsor ? 5 : visit_sponsor_wait_time;
		button.GetComponent<Image>().raycastTarget = false;
		Text _text = button.FindChild("TextDescription").GetComponent<Text>();
		// Loops while the cooldown is still running, refreshing the label once per second; once it
		// ends the button takes clicks again.
		while (Common.userData.lastVisitToSponsor + _visit_sponsor_wait_time >= Utils.TimeUTC) {
			// The clamp keeps the shown time within 0 and the wait, so a clock that moves
			// backwards or a stale timestamp cannot show a negative or too-large countdown.
			_text.text = "VISIT OUR\nSPONSOR IN:\n " + UString.formatTime(Mathf.Clamp(Common.userData.lastVisitToSponsor + _visit_sponsor_wait_time - Utils.TimeUTC, 0, _visit_sponsor_wait_time));
			yield return new WaitForSeconds(1);
		}
		_text.text = "VISIT SPONSOR";
		button.GetComponent<Image>().raycastTarget = true;
	}


	/* ********************************* Tap for cash : start */

	private float tappingForCash {
		get {
			return _tappingForCash;
		}
		set {
			float old = _tappingForCash;
			_tappingForCash = value;
			// Starts the coroutine on a refresh request (negative) or on the change from idle to
			// the first tap; taps during a running round leave old positive, so no second
			// coroutine starts.
			if ((0f > value) || ((0f < value) && (0f == old)))
				StartCoroutine(TappingForCash());
		}
	}
	IEnumerator TappingForCash() {
		if (tappingForCash > 0f)
			Tracking.track("EARN", "TappingForCash attempt");
		Transform button = transform.FindChild(szTappingForCashButton);
		if (null == button)
			yield break;
		// ghost power meter image
		Transform ghost_image = button.FindChild("Ghost");
		if (null == ghost_image) {
			ghost_image = new GameObject("Ghost", typeof(Image)).transform;
			ghost_image.GetComponent<Image>().color = new Color(0.5f, 0.75f, 1f);
			ghost_image.GetComponent<Image>().raycastTarget = false;
			ghost_image.GetComponent<RectTransform>().maximise();
			button.addChildAt(ghost_image, 0, false);
		}
		// power meter image
		Transform power_image = button.FindChild("Fill");
		if (null == power_image) {
			power_image = new GameObject("Fill", typeof(Image)).transform;
			power_image.GetComponent<Image>().color = new Color(0.3f, 0.6f, 0.9f);
			power_image.GetComponent<Image>().raycastTarget = false;
			power_image.GetComponent<RectTransform>().maximise();
			button.addChildAt(power_image, 0, false);
		}
		Text _text = button.FindChild("TextDescription").GetComponent<Text>();
		// A round started by a tap begins at 0.15; in the first iteration that tap is counted
		// (last is 0), giving 0.25. A refresh starts at 0, so the loop below never runs.
		float power = tappingForCash > 0f ? .15f : 0f, smoothed = power, last = 0f, next = 0f;
		float elapsed = 0f;
		float ghost_last = Time.time, ghost = power;
		
		// The ghost is kept at least at the clamped power, so the loop ends only once both have
		// fallen to 0, or on a win.
		while (0f < ghost) {
			// The ghost holds its peak for 1.2 seconds after the last new peak, then falls at 1
			// unit per second.
			if (ghost_last + 1.2f < Time.time)
				ghost -= Time.deltaTime * 1f;
			// Counts at most one tap per 0.05 seconds, about 20 per second; taps in between are
			// folded into the next counted one.
			if ((Time.time >= next) && (tappingForCash > last)) {
				last = tappingForCash;
				next = Time.time + .05f;
				power = Mathf.Max(power, 0.15f);	// touch-up penalty
				power += 0.1f;	// tap-add bonus
				if (ghost < power) {
					ghost = power;
					ghost_last = Time.time;
				}
			}
			ghost = Mathf.Max(ghost, Mathf.Clamp01(power));	// ghost should trail above fill
			ghost_image.GetComponent<RectTransform>().anchorMax = new Vector2(1, Mathf.Clamp01(ghost));
			ghost_image.GetComponent<RectTransform>().anchorMin = new Vector2(0, Mathf.Clamp01(ghost - 0.02f));

			power_image.GetComponent<RectTransform>().anchorMax = new Vector2(1, Mathf.Clamp01(power));
			// Moving average with weight 1/16 on the new value per frame, so the label reacts to
			// sustained power and not to single taps.
			smoothed = (smoothed * 15f + power) / 16f;
			_text.text = "TAPPING\nFOR CASH";
			if (0.25f < smoothed)
				_text.text = "TAP FASTER!!";
			if (0.50f < smoothed)
				_text.text = "KEEP TAPPING..";
			if (0.75f < smoothed)
				_text.text = "YOU CAN\nDO IT";
			// A win needs power to reach 1; the ghost band is collapsed, and the fill flashes 11
			// times at 0.2 second steps, ending empty since 10 % 2 is 0.
			if (1f <= power) {
				ghost_image.GetComponent<RectTransform>().anchorMin = new Vector2(1, 0);
				ghost_image.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0);
				Tracking.track("EARN", "TappingForCash win");
				Tracking.track("EARN", "TappingForCash level " + Common.userData.tapForCashLevel);
				_text.text = "TAPTASTIC";
				AudioManager.PlaySound("Audio/Powerup125");
				button.GetComponent<Image>().raycastTarget = false;
				for (int i = 0; 11 > i; i++) {
					power_image.GetComponent<RectTransform>().anchorMax = new Vector2(1, i % 2);
					yield return new WaitForSeconds(0.2f);
				}
				// The reward is read before the level rises: at level 3 the message grants 300
				// coins and the next round offers 400.
				Common.appData.systemMessage = new System.Collections.Generic.Dictionary<string, object>() {
					{"title", "POWER MAX !!!"},
					{"body", "That's finger tapping good\n" + Common.userData.tapForCashLevel * 100 + " coins"},
					{"button1", "AWESOME"},
					{"coins", Common.userData.tapForCashLevel * 100}
				};
				Common.userData.tapForCashLevel += 1;
				if (Common.userData.tapForCashMaxLevel < Common.userData.tapForCashLevel)
					Common.userData.tapForCashMaxLevel = Common.userData.tapForCashLevel;
				// Stamping the win time both starts the tap_cash_wait_time cooldown and keeps the
				// level-reset check below from firing.
				Common.userData.lastTapForCash = Utils.TimeUTC;
				break;
			}
			// Decay runs in fixed 4 ms steps, 250 per second, independent of frame rate; elapsed
			// goes slightly negative and that debt carries to the next frame.
			elapsed += Time.deltaTime;
			while (0 < elapsed) {
				elapsed -= .0040f;
				// Each step takes about 0.002 × (power + 0.125) plus 0.0007 per level: at power
				// 0.5 and level 1 that is 0.00195 per step, about 0.49 per second.
				power += .125f;   // power up to 100%
				power *= .998f;   // battery slump  *= .998f
				power -= .125f;
				power -= Common.userData.tapForCashLevel * .0007f;
			}
			// Keeps power from going below 0 so the next tap starts from the 0.15 floor and the
			// fill anchor stays valid.
			power = Mathf.Max(0, power);
			yield return null;
		}
		// already dead
		button.GetComponent<Image>().raycastTarget = false;
		// Runs after both a loss and a win; after a win lastTapForCash was just stamped, so the
		// level is kept.
		if (Common.userData.lastTapForCash + tap_cash_reset_time <= Utils.TimeUTC)
			Common.userData.tapForCashLevel = 1;
		button.FindChild("TextAmount").GetComponent<Text>().text = "EARN " + UString.format_number(Common.userData.tapForCashLevel * 100) + " COINS";
		// wait
		while (Common.userData.lastTapForCash + tap_cash_wait_time >= Utils.TimeUTC) {
			_text.text = "TAP FOR CASH IN:\n " + UString.formatTime(Mathf.Clamp(Common.userData.lastTapForCash + tap_cash_wait_time - Utils.TimeUTC, 0, tap_cash_wait_time));
			yield return new WaitForSeconds(1);
		}
		_text.text = "TAPPING\nFOR CASH";
		button.GetComponent<Image>().raycastTarget = true;
		ghost_image.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0);
		power_image.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0);
		// Setting 0 starts no coroutine, so the next tap (0 to positive) begins a fresh round.
		tappingForCash = 0f;
	}
	/* ********************************* Tap for cash : end */

	/* ************************************ Chartboost : start */
	private bool enableChartboost {
		// Each event is added on true and removed on false; OnEnable and OnDisable alternate,
		// which keeps each handler subscribed at most once.
		set {
			if (value) {
				// Listen to all impression-related events
				Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
				Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
				Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
				Chartboost.didClickRewardedVideo += didClickRewardedVideo;
				Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
				Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
				Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
			} else {
				// Unregister all events
				Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
				Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
				Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
				Chartboost.didClickRewardedVideo -= didClickRewardedVideo;
				Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
				Chartboost.shouldDisplayRewardedVideo -= shouldDisplayRewardedVideo;
				Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
			}
		}
	}

	// Display a rewarded video.
	GameObject _chartboost;
	/// <summary>
	/// Set when a video is requested but not yet cached, so didCacheRewardedVideo shows it once
	/// loading finishes; cleared on show or on load failure.
	/// </summary>
	bool playAfterCache = false;
	private void showChartboostRewardedVideo() {
		// Without a connection no video is requested and the SDK object is destroyed, so the next
		// attempt creates it afresh.
		if ((Application.internetReachability == NetworkReachability.NotReachable) || editorUnity) {
			ChartboostDialog("NO INTERNET CONNECTION\nPLEASE CHECK SETTINGS\n AND TRY AGAIN");
			if (null != _chartboost) {
				Destroy(_chartboost);
			}
			return;	// failed : return
		}
		// CREATE THE CHARTBOOST OBJECT
		if (null == _chartboost) {
			_chartboost = new GameObject("Chartboost", typeof(Chartboost));
			Chartboost.setAutoCacheAds(true);
		}
		// The screen lock is released by the dismiss, close, click, complete or load-failure
		// callbacks, or at once while the video system is not initialized.
		MainCanvas.screenLock.SetActive(true);
		
		// The screen was locked just above, so it is unlocked here because no callback will arrive
		// to do it.
		if (!Chartboost.isInitialized()) {
			ChartboostDialog("video system unavailable\nplease restart\nScratch Bling Pro");
			MainCanvas.screenLock.SetActive(false);
			return;
		}

		// A cached video plays at once; otherwise one is requested and played from the cache
		// callback.
		if (Chartboost.hasRewardedVideo(CBLocation.HomeScreen)) {
			Chartboost.showRewardedVideo(CBLocation.HomeScreen);
			return;	// :-)
		} else {
			playAfterCache = true;
			Chartboost.cacheRewardedVideo(CBLocation.HomeScreen);
		}
	}
	/* ************************************ Chartboost : end */

	/* *********************************** chartboost callbacks : start */

	private void ChartboostDialog(string text) {
		// While debug handlers are on they show their own dialogs, and returning here stops this
		// message from replacing them.
		if (debugChartboost)
			return;
		Common.appData.systemMessage = new System.Collections.Generic.Dictionary<string, object>() {
			{"title", "SYSTEM MESSAGE"},
			{"body", text},
			{"button1", "DISMISS"},
			{"bell", false}
		};
	}

	/// <summary>
	/// A failed load clears playAfterCache so a later cache event does not play a video the player
	/// has given up on.
	/// </summary>
	void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error) {
		Debug.Log(string.Format("didFailToLoadRewardedVideo: {0} at location {1}", error, location));
		ChartboostDialog("Video not available.\nPlease try later.");
		MainCanvas.screenLock.SetActive(false);
		playAfterCache = false;
	}

	void didDismissRewardedVideo(CBLocation location) {
		Debug.Log("didDismissRewardedVideo: " + location);
		MainCanvas.screenLock.SetActive(false);
	}

	void didCloseRewardedVideo(CBLocation location) {
		Debug.Log("didCloseRewardedVideo: " + location);
		MainCanvas.screenLock.SetActive(false);
	}

	void didClickRewardedVideo(CBLocation location) {
		Debug.Log("didClickRewardedVideo: " + location);
		MainCanvas.screenLock.SetActive(false);
	}

	/// <summary>
	/// Cache events that arrive without a pending request, such as from auto caching, are ignored.
	/// </summary>
	void didCacheRewardedVideo(CBLocation location) {
		Debug.Log("didCacheRewardedVideo: " + location);
		if (!playAfterCache)
			return;
		Chartboost.showRewardedVideo(CBLocation.HomeScreen);
		playAfterCache = false;
	}

	bool shouldDisplayRewardedVideo(CBLocation location) {
		Debug.Log("shouldDisplayRewardedVideo @" + location + " : true");
		return true;
	}

	/// <summary>
	/// The reward amount comes from the SDK callback and is added to the balance as given.
	/// </summary>
	void didCompleteRewardedVideo(CBLocation location, int reward) {
		MainCanvas.screenLock.SetActive(false);
		Common.userData.money += reward;
	}

	/* *********************************** chartboost callbacks : end */

	/* ********************************* debug chartboost : start */

	private bool _debugChartboost = false;
	public bool debugChartboost {
		get {
			return _debugChartboost;
		}
		set {
			// The equality check stops the same debug handlers from being added twice.
			if (_debugChartboost == value)
				return;
			_debugChartboost = value;
			if (value) {
				// Listen to all impression-related events
				Chartboost.didFailToLoadRewardedVideo += debugDidFailToLoadRewardedVideo;
				Chartboost.didDismissRewardedVideo += debugDidDismissRewardedVideo;
				Chartboost.didCloseRewardedVideo += debugDidCloseRewardedVideo;
				Chartboost.didClickRewardedVideo += debugDidClickRewardedVideo;
				Chartboost.didCacheRewardedVideo += debugDidCacheRewardedVideo;
				Chartboost.shouldDisplayRewardedVideo += debugShouldDisplayRewardedVideo;
				Chartboost.didCompleteRewardedVideo += debugDidCompleteRewardedVideo;
			} else {
				// Unregister all events
				Chartboost.didFailToLoadRewardedVideo -= debugDidFailToLoadRewardedVideo;
				Chartboost.didDismissRewardedVideo -= debugDidDismissRewardedVideo;
				Chartboost.didCloseRewardedVideo -= debugDidCloseRewardedVideo;
				Chartboost.didClickRewardedVideo -= debugDidClickRewardedVideo;
				Chartboost.didCacheRewardedVideo -= debugDidCacheRewardedVideo;
				Chartboost.shouldDisplayRewardedVideo -= debugShouldDisplayRewardedVideo;
				Chartboost.didCompleteRewardedVideo -= debugDidCompleteRewardedVideo;
			}
		}
	}

	/// <summary>
	/// Unlike ChartboostDialog this always posts, so every SDK callback is shown while debugging.
	/// </summary>
	private void DebugDialog(string text) {
		Common.appData.systemMessage = new System.Collections.Generic.Dictionary<string, object>() {
			{"title", "chartboost callback"},
			{"body", text},
			{"button1", "DISMISS"},
			{"bell", false}
		};
	}

	void debugDidFailToLoadRewardedVideo(CBLocation location, CBImpressionError error) {
		DebugDialog(string.Format("didFailToLoadRewardedVideo: {0} at location {1}", error, location));
	}
	void debugDidDismissRewardedVideo(CBLocation location) {
		DebugDialog("didDismissRewardedVideo: " + location);
	}
	void debugDidCloseRewardedVideo(CBLocation location) {
		DebugDialog("didCloseRewardedVideo: " + location);
	}
	void debugDidClickRewardedVideo(CBLocation location) {
		DebugDialog("didClickRewardedVideo: " + location);
	}
	void debugDidCacheRewardedVideo(CBLocation location) {
		DebugDialog("didCacheRewardedVideo: " + location);
	}

	bool debugShouldDisplayRewardedVideo(CBLocation location) {
		DebugDialog("shouldDisplayRewardedVideo @" + location + " : true");
		return true;
	}

	void debugDidCompleteRewardedVideo(CBLocation location, int reward) {
		DebugDialog(string.Format("didCompleteRewardedVideo: reward {0} at location {1}", reward, location));
	}

	/* ********************************* debug chartboost : end */
}

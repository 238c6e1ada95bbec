/*
 * Covers the earn coins and options screens. On earn coins: the video, social, sponsor and
 * tap-for-cash options with their lock timers. On options: the music, sound and link buttons,
 * whose settings survive a restart. Open starts the app, or restarts it on a given device folder,
 * and clears the start popup. MusicPlaying reads AudioManager's private static music source by
 * reflection. TapToPowerMax keeps tapping the fourth option until the screen reports a full meter.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class ScreensTests
{
	const string Tap4 = "tap ScreenEarnCoins/ButtonOption4";

	static string Open(string folder = null)
	{
		folder = Harness.Start(folder);
		Harness.Run("wait 3", "tap ScreenPopup/PanelArea/gang1/btn1");
		return folder;
	}

	static bool MusicPlaying { get { return ((AudioSource)typeof(AudioManager).GetField("_musicSource", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).isPlaying; } }

	// Taps the power meter until it is full (a tap counts once every 0.05 s).
	static void TapToPowerMax()
	{
		// It stops as soon as the full-meter word shows, or after 80 tries of 0.03 seconds each.
		for (int i = 0; i < 80 && !Harness.Run(Tap4, "wait 0.03", "show").Contains("TAPTASTIC"); i++) {}
	}

	[Fact]
	public void EarnCoinsOptions()
	{
		Open();
		string shown = Harness.Run("tap ScreenInterface/ButtonEarnCoins", "tap ScreenEarnCoins/ButtonOption1", "show");
		// With the video system up but no video ready, the first option reports that none is
		// available.
		Assert.Contains("Video not available. / Please try later.", shown);
		// Marking the ad system uninitialised gives a different reply and leaves the lock screen
		// hidden.
		ChartboostSDK.Chartboost.StandInInitialized = false;
		shown = Harness.Run("tap ScreenPopup/PanelArea/gang1/btn1", "tap ScreenEarnCoins/ButtonOption1", "show");
		Assert.Contains("video system unavailable", shown);
		Assert.False(MainCanvas.screenLock.activeSelf);
		// The social and sponsor options open their URLs, and the sponsor visit pays $100, taking
		// money from 2000 to 2100.
		Harness.Run("tap ScreenPopup/PanelArea/gang1/btn1", "tap ScreenEarnCoins/ButtonOption2", "tap ScreenEarnCoins/ButtonOption3", "wait 2");
		Assert.Contains("OpenURL: " + Common.appConfig.facebook_url, Harness.log.ToString());
		Assert.Contains("OpenURL: " + Common.appConfig.sponsorURL, Harness.log.ToString());
		Assert.Equal(2100, Common.userData.money);
		// A second sponsor visit pays nothing, and the button shows a countdown instead.
		shown = Harness.Run("tap ScreenEarnCoins/ButtonOption3", "tap ScreenInterface/ButtonEarnCoins", "show");
		Assert.Contains("ButtonOption3/TextDescription: VISIT OUR / SPONSOR IN:", shown);
		Assert.Equal(2100, Common.userData.money);
		// At level 2 a full meter pays 200 coins and raises the max level to 3.
		Common.userData.tapForCashLevel = 2;
		TapToPowerMax();
		shown = Harness.Run("wait 3", "show");
		Assert.Contains("POWER MAX !!!", shown);
		Assert.Contains("200 coins", shown);
		Harness.Run("tap ScreenPopup/PanelArea/gang1/btn1", "wait 1");
		Assert.Equal(2300, Common.userData.money);
		Assert.Equal(3, Common.userData.tapForCashMaxLevel);
	}

	[Fact]
	public void EarnCoinsLocksExpire()
	{
		Open();
		// Backdating the sponsor visit by 601 seconds and the last tap by 1800 seconds unlocks
		// both options.
		Common.userData.lastVisitToSponsor = Utils.TimeUTC - 601;
		Common.userData.tapForCashLevel = 4;
		Common.userData.lastTapForCash = Utils.TimeUTC - 1800;
		string shown = Harness.Run("tap ScreenInterface/ButtonEarnCoins", "show");
		Assert.Contains("ButtonOption3/TextDescription: VISIT SPONSOR", shown);
		// Once the lock has expired, the option offers 100 coins even though the level was set to
		// 4.
		Assert.Contains("ButtonOption4/TextAmount: EARN 100 COINS", shown);
		Harness.Run("tap ScreenEarnCoins/ButtonOption3");
		Assert.Equal(2100, Common.userData.money);
		TapToPowerMax();
		shown = Harness.Run("wait 3", "tap ScreenPopup/PanelArea/gang1/btn1", "wait 1", "show");
		Assert.Contains("ButtonOption4/TextDescription: TAP FOR CASH IN:", shown);
		// After one full meter the option is locked again and now offers 200.
		Assert.Contains("ButtonOption4/TextAmount: EARN 200 COINS", shown);
		// Money is 2000 plus $100 from the sponsor and 100 from the taps.
		Assert.Equal(2200, Common.userData.money);
	}

	[Fact]
	public void OptionsTogglesAndLinks()
	{
		string device = Open();
		// Music is playing after start.
		Assert.True(MusicPlaying);
		string shown = Harness.Run("tap ScreenInterface/ButtonOptions", "tap ScreenOptions/ToggleMusic", "tap ScreenOptions/ToggleSound", "show");
		Assert.Contains("ToggleMusic/Text: MUSIC OFF", shown);
		Assert.Contains("ToggleSound/Text: SOUND OFF", shown);
		Assert.False(MusicPlaying);
		Assert.False(AudioManager.enableSound);
		// The more games and visit buttons open their configured URLs.
		Harness.Run("tap ScreenOptions/ButtonGames", "tap ScreenOptions/ButtonVisit");
		Assert.Contains("OpenURL: " + Common.appConfig.google_moregames_url, Harness.log.ToString());
		Assert.Contains("OpenURL: " + Common.appConfig.company_url, Harness.log.ToString());
		// Restarting on the same folder keeps both music and sound off.
		Harness.Start(device);
		shown = Harness.Run("wait 3", "tap ScreenInterface/ButtonOptions", "show");
		Assert.Contains("ToggleMusic/Text: MUSIC OFF", shown);
		Assert.False(MusicPlaying);
		Assert.False(AudioManager.enableSound);
		shown = Harness.Run("tap ScreenOptions/ToggleMusic", "tap ScreenOptions/ToggleSound", "show");
		Assert.Contains("ToggleMusic/Text: MUSIC ON", shown);
		Assert.True(MusicPlaying);
		Assert.True(AudioManager.enableSound);
		// As a scene change would: the next sound makes the manager and its source again.
		Common.userData.money += 100;
		UnityEngine.Object.DestroyImmediate(GameObject.Find("AudioManager"));
		Common.userData.money += 100;
		Assert.Contains(GameObject.Find("AudioManager").GetComponents<AudioSource>(), s => s.isPlaying);
	}
}

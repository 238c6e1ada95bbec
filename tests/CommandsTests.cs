/*
 * Checks the typed commands of the options edit box, game and system popup messages, and the
 * money, time and level formatting rules. Say types a line and returns the reply shown as the box
 * placeholder. Options starts a game and opens the options screen, and Ok taps the first button of
 * whatever popup is showing. Player commands work in any build. Admin commands work only once
 * Debug.isDebugBuild is set and the admin phrase is typed. AdminCommandsAct saves and restores the
 * static switches it flips, so later tests start from the same values.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class CommandsTests
{
	/// <summary>
	/// The first button of the popup panel; tapping it accepts the popup on screen.
	/// </summary>
	const string Ok = "tap ScreenPopup/PanelArea/gang1/btn1";

	static string Say(string text)
	{
		return Regex.Match(Harness.Run("type " + text, "enter", "show"), "EditBox/Placeholder: (.*)").Groups[1].Value.TrimEnd();
	}

	static void Options()
	{
		Harness.Play();
		Harness.Run("tap ScreenInterface/ButtonOptions");
	}

	[Fact]
	public void PlayerCommandsAnswerInTheBox()
	{
		Options();
		UserData u = Common.userData;
		// The stats are set directly so the show commands have known values to format.
		u.largestWin = 12500;
		u.money = 2500;
		u.consecutiveGambleCount = 2;
		Assert.Equal("Version: 1.0", Say("show version"));
		Assert.Equal("ID: " + u.formattedPlayerID, Say("Show ID"));
		Assert.Equal("Membership: Basic", Say("show membership"));
		Assert.Equal("Largest win: $12,500", Say("show max win"));
		Assert.Equal("Largest balance: $2,500", Say("show max bank"));
		Assert.Equal("Most consecutive gambles: 2", Say("show max gamble count"));
		Assert.Equal("Your code: " + u.helpCode, Say("help code"));
		Assert.Equal("Sending player details...", Say("send details"));
		Assert.Equal("bragging...", Say("brag"));
		Assert.Equal("polling every second", Say("fast poll"));
		// fast poll sets the external data poll rate to one second.
		Assert.Equal(1, Common.appData.externalDataPollRate);
		Assert.Equal("opening Nova Foundry...", Say("massive hadron"));
		// Links, mail and feed posts are checked through the harness log, which records each
		// OpenURL and API call.
		string log = Harness.log.ToString();
		// The mail subject is the app name, the version and "player details", URL-escaped.
		Assert.Contains("OpenURL: mailto:support@examplegames.example?subject=" + System.Uri.EscapeDataString(Common.appName + " 1.0 player details"), log);
		Assert.Contains("FB.API POST me/feed", log);
		Assert.Contains("OpenURL: http://www.novafoundry.example", log);
		// Before admin mode, an admin command such as coins is treated as an unknown code.
		Assert.Equal("not a code", Say("coins"));
		// reset game puts money back to the starting 2000 and clears the largest win.
		Assert.Equal("game reset", Say("reset game"));
		Assert.Equal(2000, u.money);
		Assert.Equal(0, u.largestWin);
		// A release build takes the admin phrase as any other text.
		Assert.Equal("not a code", Say("brinelor admin"));
		Assert.Equal("not a code", Say("coins"));
		Assert.Equal(2000, u.money);
		Assert.Empty(Player.exceptions);
	}

	[Fact]
	public void AdminCommandsAct()
	{
		// These static switches outlive a single test, so they are saved here and restored in the
		// finally block.
		bool profiler = DEBUG.PROFILER, sponsor = ScreenEarnCoins.debugVisitSponsor;
		int wait = ScreenEarnCoins.tap_cash_wait_time;
		try
		{
			Options();
			UserData u = Common.userData;
			// Admin commands need a debug build; the release case is covered in
			// PlayerCommandsAnswerInTheBox.
			Debug.isDebugBuild = true;
			Assert.Equal("admin mode active", Say("brinelor admin"));
			Assert.Equal("showing user data...", Say("show"));
			Assert.Contains("TextTitle: user data", Harness.Run("show"));
			// The user data popup is closed before the next command is typed.
			Harness.Run(Ok);
			Assert.Equal("$1,000,000 added", Say("coins"));
			// coins adds 1,000,000 to the 2000 start.
			Assert.Equal(1002000, u.money);
			Say("exp");
			// exp brings the unlocked level to 33, and unlock takes it to 99.
			Assert.Equal(33, u.unlockedLevel);
			Say("unlock");
			Assert.Equal(99, u.unlockedLevel);
			Assert.Equal("check log...", Say("debug"));
			// The debug command writes to the log the next help code for the fixed input, followed
			// by a space.
			Assert.Contains(LegacyCodeSystem.nextHelpCode("cheese") + " ", Harness.log.ToString());
			Assert.Equal("showing url popup...", Say("test url"));
			Assert.Equal("showing bonus popup...", Say("test bonus"));
			// The url and bonus test popups are both queued, so the message queue holds two.
			Assert.Equal(2, Common.appData.messageQueue.Length);
			Say("profiler");
			Assert.NotEqual(profiler, DEBUG.PROFILER);
			Assert.Equal("opening BRINELOR sponsor...", Say("sponsor"));
			Assert.Equal("testing player counter..", Say("counter"));
			// The sponsor and counter commands each make one silent URL request.
			Assert.Equal(2, Regex.Matches(Harness.log.ToString(), "OpenUrlSilent").Count);
			Say("debug facebook");
			Assert.Contains("FB.API POST me/feed", Harness.log.ToString());
			// The chartboost debug command turns its flag on and echoes the new value.
			Assert.Equal("debugChartboost=True", Say("debug chartboost"));
			Say("debug sponsor");
			Assert.NotEqual(sponsor, ScreenEarnCoins.debugVisitSponsor);
			u.tapForCashLevel = 4;
			Say("reset tap for cash");
			// Resetting tap for cash puts the level back to 1 and the wait to 5.
			Assert.Equal(1, u.tapForCashLevel);
			Assert.Equal(5, ScreenEarnCoins.tap_cash_wait_time);
			// A gift reply gives the amount, the hours of validity and a ten-letter code; the code
			// it makes is also recorded in redeemedCodes.
			Match gift = Regex.Match(Say("gift"), @"^\$[\d,]+ bonus code\* \(valid for \d+ hours\): ([a-z]{10})");
			Assert.Contains(gift.Groups[1].Value, u.redeemedCodes);
			// Once in admin mode, unknown text gets "unrecognised command" instead of "not a
			// code".
			Assert.Equal("unrecognised command", Say("xyz"));
			Assert.Empty(Player.exceptions);
		}
		finally
		{
			DEBUG.PROFILER = profiler;
			ScreenEarnCoins.debugVisitSponsor = sponsor;
			ScreenEarnCoins.tap_cash_wait_time = wait;
		}
	}

	[Fact]
	public void GameMessageWaitsForThePollAndItsButtonPays()
	{
		Harness.Play();
		UserData u = Common.userData;
		// The message carries a title, a button, a balance, coins, exp and a url.
		Common.appData.gameMessage = new Dictionary<string, object> {
			{ "title", "Hello" }, { "button1", "Take" }, { "balance", 500 }, { "coins", 50 }, { "exp", 7000 }, { "url", "http://example.com/x" } };
		// The message is not shown after one second but is shown after six, because it waits for a
		// poll.
		Assert.DoesNotContain("Hello", Harness.Run("wait 1", "show"));
		Assert.Contains("TextTitle: Hello", Harness.Run("wait 5", "show"));
		Harness.Run(Ok);
		// Money becomes 550, not 2550: the balance of 500 replaces the 2000, then the 50 coins are
		// added.
		Assert.Equal(550, u.money);
		Assert.Equal(7000, u.experience);
		// 7000 experience is exactly the threshold for level 2.
		Assert.Equal(2, u.unlockedLevel);
		Assert.Contains("OpenURL: http://example.com/x", Harness.log.ToString());
		// A system message shows at once, without waiting for a poll.
		Common.appData.systemMessage = new Dictionary<string, object> { { "title", "Now" } };
		Assert.Contains("TextTitle: Now", Harness.Run("show"));
	}

	[Fact]
	public void KeenStreakAndAccountMessagesQueueInOrder()
	{
		Harness.Play();
		UserData u = Common.userData;
		// Crossing 100 and then 500 plays, then rising to 30000 and falling to 2000, queues two
		// messages.
		u.playCount = 100;
		u.playCount = 501;
		u.money = 30000;
		u.money = 2000;
		Assert.Equal(2, Common.appData.messageQueue.Length);
		// Disabling the account shows its popup straight away, ahead of the queued messages.
		u.setMember("enabled", false);
		Assert.Contains("TextTitle: Account Disabled", Harness.Run("show"));
		Harness.Run(Ok);
		// Each queued message shows on a later poll, only after the one before it is accepted.
		Assert.Contains("TextTitle: Keen Player Bonus", Harness.Run("wait 5", "show"));
		Harness.Run(Ok);
		// The keen player bonus adds 1000 to 2000.
		Assert.Equal(3000, u.money);
		// The losing streak pays 8% of the 30000 record, which is 2400, so money goes from 3000 to
		// 5400.
		Assert.Contains("Here's $2,400 on the house", Harness.Run("wait 5", "show"));
		Harness.Run(Ok);
		Assert.Equal(5400, u.money);
		u.setMember("enabled", true);
		Assert.Contains("TextTitle: Account Enabled", Harness.Run("show"));
	}

	[Fact]
	public void MoneyTimeAndLevelRules()
	{
		Assert.Equal("$0", UString.formatMoney(0));
		Assert.Equal("$1,002,003", UString.formatMoney(1002003));
		// The minus sign of a negative amount comes after the dollar sign.
		Assert.Equal("$-25,000", UString.formatMoney(-25000));
		// 3725 seconds is 1 hour, 2 minutes and 5 seconds.
		Assert.Equal("1:02:05", UString.formatTime(3725));
		// The minutes field is not split into hours: 3665 seconds shows as 61:05.
		Assert.Equal("61:05", UString.formatTimeMinuteSeconds(3665));
		Assert.Equal("Gold Member", UString.ToTitleCase("GOLD member"));
		AppConfig c = Common.appConfig;
		// Level 2 starts at 7000 experience, so 3500 is halfway through level 1.
		Assert.Equal(1, c.experience_to_level(6999));
		Assert.Equal(2, c.experience_to_level(7000));
		Assert.Equal(0.5f, c.experience_to_progress(3500));
	}
}

/*
 * Drives code redemption in two ways: through the options screen's edit box, and by calling
 * UserData directly. After each code it checks the reply text, the money and the redeemed count.
 * Say types text, presses enter and reads back the box's placeholder, which is where replies
 * appear. TimeCode builds a time-stamped code for a value, keyed by the FNV32 hash of the app name
 * unless another key is given. Every test starts from Harness.Play, and the sums show money
 * starting at 2000.
 */
using System.Text.RegularExpressions;
using Xunit;

public class CodesTests
{
	static string Say(string text)
	{
		// Group 1 is everything after the placeholder label; TrimEnd drops trailing whitespace so
		// the assertions compare the bare reply.
		return Regex.Match(Harness.Run("type " + text, "enter", "show"), "EditBox/Placeholder: (.*)").Groups[1].Value.TrimEnd();
	}

	static string TimeCode(uint value, string key = null)
	{
		// The same 48 is passed when LevelReservedExpiredAndShortCodes builds a code stamped 49
		// hours back and expects it to be refused.
		return LegacyCodeSystem.makeTimeCode(value, 48, MHHash.FNV32(key ?? Common.appName));
	}

	[Fact]
	public void OptionsBoxRedeemsHelpAndTimeCodesOnce()
	{
		Harness.Play();
		Harness.Run("tap ScreenInterface/ButtonOptions");
		// The help string is whatever follows the fixed "Your code: " prefix of the help code
		// reply.
		string help = Say("help code").Substring("Your code: ".Length);
		Harness.Run("sleep 1");
		string code = LegacyCodeSystem.makeHelpCode(1000, help, MHHash.FNV32(Common.appName));
		// A $1,000 help code takes money from 2000 to 3000.
		Assert.Equal("$1,000 added successfully.", Say(code));
		Assert.Equal(3000, Common.userData.money);
		// Redeeming the same code a second time is refused and money stays at 3000.
		Assert.Equal("already redeemed", Say(code));
		// A second help code built from the same help string, this time for 2000, is refused as
		// invalid or expired.
		Assert.Equal("invalid or expired code", Say(LegacyCodeSystem.makeHelpCode(2000, help, MHHash.FNV32(Common.appName))));
		// Value 113 sets gold membership: level 3, a collect multiple of 10 and an announcement
		// popup.
		Assert.Equal("gold membership set.", Say(TimeCode(113)));
		Assert.Equal(3, Common.userData.membershipLevel);
		Assert.Equal(10, Common.userData.collectMultiple);
		Assert.Contains("Membership Announcement", Harness.Run("show"));
		Assert.Equal("invalid or expired code", Say("abcdefghij"));
		// With lastCodeEvaluated 60 seconds in the future, the box replies that the code system is
		// disabled, and the 500 code adds nothing.
		Common.userData.lastCodeEvaluated = Utils.TimeUTC + 60;
		Assert.Equal("code system disabled", Say(TimeCode(500)));
		Assert.Equal(3000, Common.userData.money);
		Assert.Empty(UnityEngine.Player.exceptions);
	}

	[Fact]
	public void LevelReservedExpiredAndShortCodes()
	{
		Harness.Play();
		UserData u = Common.userData;
		string output;
		// A small value picks a level: 5 unlocks level 5.
		Assert.True(u.redeemCode(TimeCode(5), out output, Common.appName));
		Assert.Equal("level 5 selected.", output);
		Assert.Equal(5, u.unlockedLevel);
		// 105 is answered as reserved, yet redeemCode still returns true.
		Assert.True(u.redeemCode(TimeCode(105), out output, Common.appName));
		Assert.Equal("reserved code! 105", output);
		// TimeUTC divided by 3600 gives the hour count that makeTimeCodeUTC takes; hour - 49
		// stamps the code 49 hours ago.
		uint hour = (uint)Utils.TimeUTC / 3600;
		Assert.False(u.redeemCode(LegacyCodeSystem.makeTimeCodeUTC(hour - 49, 1000, 48, MHHash.FNV32(Common.appName)), out output, Common.appName));
		Assert.Equal("invalid or expired code", output);
		Assert.False(u.redeemCode("abc", out output, Common.appName));
		Assert.Equal("not a code", output);
		// Only the level code and the reserved code succeeded, so the count is 2.
		Assert.Equal(2, u.redeemedCount);
	}

	[Fact]
	public void ApplinkCodesPayOnceWithoutTouchingMoney()
	{
		Harness.Play();
		UserData u = Common.userData;
		string code = TimeCode(700);
		// redeemApplink returns the value of a fresh code; money is still 2000 at the end, so the
		// value is reported, not paid.
		Assert.Equal(700, u.redeemApplink(code));
		// A second use of the same code returns 0.
		Assert.Equal(0, u.redeemApplink(code));
		// A 150 code and a coin gift code each return 0 rather than their value.
		Assert.Equal(0, u.redeemApplink(TimeCode(150)));
		Assert.Equal(0, u.redeemApplink(u.generateCoinGiftCode(300)));
		// A code keyed to another app name, and null, both return -1, unlike the 0 given for a
		// recognised code that does not pay.
		Assert.Equal(-1, u.redeemApplink(TimeCode(700, "another game")));
		Assert.Equal(-1, u.redeemApplink(null));
		Assert.Equal(2, u.redeemedCount);
		Assert.Equal(2000, u.money);
	}
}

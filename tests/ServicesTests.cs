/*
 * Drives the game through Harness scripts of taps, waits, typing and screen dumps to check its
 * paid and social features end to end: store listings and purchases through StandInStore,
 * membership rewards, shared posts and their codes, app-link code redemption, analytics events and
 * the Pay menu. Each test calls Harness.Play or Harness.Start before touching the shared
 * Common.userData, Harness.log and StandInStore. It then asserts on the returned screen text, on
 * userData fields and on lines counted in the log.
 */
using System;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ServicesTests
{
	/// <summary>
	/// Store product IDs used to seed StandInStore; the boughtItems assertions show they surface as
	/// "buy2" and "buyM2".
	/// </summary>
	const string Coins = "scratch_pro_buy2", Silver = "scratch_pro_buy_m2_20170312";

	/// <summary>
	/// True while the paying-customer image under the main interface is active; it turns on only
	/// after a successful purchase.
	/// </summary>
	static bool Badge { get { return MainCanvas.screenInterface.transform.Find("ImagePayingCustomer").gameObject.activeSelf; } }

	/// <summary>
	/// Regex.Escape makes the dots and brackets in log lines match literally, so this counts exact
	/// occurrences.
	/// </summary>
	static int Count(string s) { return Regex.Matches(Harness.log.ToString(), Regex.Escape(s)).Count; }

	/// <summary>
	/// Builds an app link whose code comes from makeTimeCode for the amount, keyed by an FNV32 hash
	/// of the app name; the trailing field checks that only the code parameter is read.
	/// </summary>
	static string Link(uint amount) { return "https://fb.me/1?code=" + LegacyCodeSystem.makeTimeCode(amount, 48, MHHash.FNV32(Common.appName)) + "&x=1"; }

	[Fact]
	public void BuyCoinsListsTheStoreAndCreditsAPurchase()
	{
		Harness.Play();
		// No products are seeded yet, so the button shows the unavailable text and tapping it
		// leaves money at 2000.
		string shown = Harness.Run("tap ScreenInterface/ButtonBuyCoins", "show", "tap ScreenBuyCoins/ButtonBuy2");
		Assert.Contains("ButtonBuy2/TextCoins: Not Available", shown);
		Assert.Contains("ButtonBuy2/TextPrice: Try Later", shown);
		Assert.Equal(2000, Common.userData.money);
		StandInStore.SetProducts((Coins, 4.99m, "$4.99", "{\"coins\":50000}"));
		StandInStore.SetPurchaseOutcome(true);
		// The screen is reopened after seeding, and the badge is still off because nothing has
		// been bought.
		Harness.Run("tap ScreenInterface/ButtonBuyCoins");
		Assert.False(Badge);
		shown = Harness.Run("tap ScreenInterface/ButtonBuyCoins", "show", "tap ScreenBuyCoins/ButtonBuy2", "wait 1", "show");
		Assert.Contains("ButtonBuy2/TextCoins: 50,000", shown);
		Assert.Contains("ButtonBuy2/TextPrice: $4.99", shown);
		// Starting 2000 plus the 50000 coins from the product's JSON gives 52,000.
		Assert.Contains("TextMoney: $52,000", shown);
		Assert.Equal(new[] { "buy2" }, Common.userData.boughtItems);
		Assert.True(Badge);
	}

	[Fact]
	public void UnpaidPurchaseCreditsNothingAndUnlocks()
	{
		Harness.Play();
		StandInStore.SetProducts((Coins, 4.99m, "$4.99", "{\"coins\":50000}"));
		// Without SetPurchaseOutcome(true) the purchase fails, so it credits no money or purchase
		// count and leaves no lock screen up.
		Harness.Run("tap ScreenInterface/ButtonBuyCoins", "tap ScreenBuyCoins/ButtonBuy2", "wait 1");
		Assert.Equal(2000, Common.userData.money);
		Assert.Equal(0, Common.userData.purchases);
		Assert.False(Badge);
		Assert.False(MainCanvas.screenLock.activeSelf);
		bool? told = null;
		// A failed direct purchase reports false to its callback before BuyProduct returns; a null
		// here would fail the assertion.
		Shop.BuyProduct("buy1", (ok, id) => told = ok);
		Assert.False(told);
	}

	[Fact]
	public void MembershipRaisesMultiplierUnlocksCardsAndMakesCollectDue()
	{
		Harness.Play();
		StandInStore.SetProducts((Silver, 9.99m, "$9.99", "{\"multiplier\":5,\"cards\":3}"));
		StandInStore.SetPurchaseOutcome(true);
		string shown = Harness.Run("tap ScreenInterface/ButtonMembership", "show", "tap ScreenMembership/ButtonBuyM2", "wait 1", "show");
		Assert.Contains("ButtonBuyM2/TextDescription: x5 FREE COINS / UNLOCK 3 CARDS", shown);
		Assert.Contains("TextCoinsMultiplier: x5", shown);
		Assert.Contains("Membership Announcement", shown);
		// Multiplier 5 is announced as $5,000 every hour.
		Assert.Contains("As a Silver member you'll now receive $5,000 every hour", shown);
		Assert.Equal(2, Common.userData.membershipLevel);
		Assert.Equal(new[] { 1, 2, 3, 4 }, Common.userData.unlockedCards);
		Assert.True(Badge);
		// A remain of 0 means the hourly collect is due at once.
		Assert.Equal(0, Common.userData.remain);
	}

	[Fact]
	public void MembershipCountsOnlyNewlyUnlockedCards()
	{
		Harness.Play();
		Common.userData.unlockedCards = new[] { 1, 3 };
		StandInStore.SetProducts((Silver, 9.99m, "$9.99", "{\"multiplier\":5,\"cards\":2}"));
		StandInStore.SetPurchaseOutcome(true);
		Harness.Run("tap ScreenInterface/ButtonMembership", "tap ScreenMembership/ButtonBuyM2", "wait 1");
		// Card 3 is already unlocked, so the two new cards are 2 and 4, appended after the
		// existing ones.
		Assert.Equal(new[] { 1, 3, 2, 4 }, Common.userData.unlockedCards);
	}

	[Fact]
	public void SharesPostOneAtATimeAndPayTheirBonus()
	{
		Harness.Play();
		// As a scene change would: the first share makes the coroutine host again.
		UnityEngine.Object.DestroyImmediate(GameObject.Find("CommunityManager"));
		DisplayMessage.ShowWinBonus("AWESOMENESS", "BIG WIN", 5000, 300);
		Harness.Run("tap ScreenPopupWin/PanelArea/ButtonShare");
		DisplayMessage.ShowLevelBonus(2, 0, 200);
		Harness.Run("tap ScreenPopupLevel/PanelArea/ButtonShare");
		DisplayMessage.ShowCardBonus(2, 400);
		Harness.Run("tap ScreenPopupCard/PanelArea/ButtonShare");
		// Shares are queued, so nothing posts until time passes.
		Assert.Equal(0, Count("FB.API POST me/feed"));
		Harness.Run("wait 2");
		Assert.Equal(3, Count("FB.API POST me/feed"));
		Assert.Equal(3, Count("Social ShareText success=True"));
		// Start 2000 plus bonuses 300, 200 and 400 gives 2900; each share also stores one redeemed
		// code.
		Assert.Equal(2900, Common.userData.money);
		Assert.Equal(3, Common.userData.redeemedCodes.Length);
		// Entering "brag" in options posts a fourth time.
		Harness.Run("tap ScreenInterface/ButtonOptions", "type brag", "enter", "wait 1");
		Assert.Equal(4, Count("FB.API POST me/feed"));
		bool invited = false;
		FBook.Invite(ok => invited = ok);
		Assert.True(invited);
		Assert.Contains("FB.Mobile.AppInvite https://fb.me/1893190220949965", Harness.log.ToString());
		Share.ShareText("Play with me", null, "https://fb.me/1893190220949965", Common.appName);
		Assert.Contains("NativeShare subject=[" + Common.appName + "] body=[Play with me] file=[] url=[https://fb.me/1893190220949965]", Harness.log.ToString());
	}

	[Fact]
	public void AppLinkCodePaysOnce()
	{
		Harness.Play();
		FB.StandInAppLink = Link(500);
		string shown = Harness.Run("focus", "show", "tap ScreenPopup/PanelArea/gang1/btn1", "wait 1", "focus", "show");
		Assert.Single(Regex.Matches(shown, "Facebook Reward Redeemed"));
		Assert.Contains("Here is your $500 bonus", shown);
		Assert.Equal(2500, Common.userData.money);
	}

	[Fact]
	public void AppLinksThatPayNothing()
	{
		Harness.Play();
		// These links carry an amount of 150, no query, a code that does not parse, and an amount
		// of 0; none opens a reward popup.
		foreach (string link in new[] { Link(150), Link(500).Replace("?", "/"), "https://fb.me/1?code=abcdefghij", Link(0) })
		{
			FB.StandInAppLink = link;
			Assert.DoesNotContain("[ScreenPopup]", Harness.Run("focus", "wait 1", "show"));
		}
		Assert.Equal(2, Common.userData.redeemedCount);
		// The code in the sharer's own bonus post is marked redeemed for the sharer.
		string[] before = Common.userData.redeemedCodes;
		Community.ShareText("brag", null, 700);
		FB.StandInAppLink = "https://fb.me/1?code=" + Assert.Single(Common.userData.redeemedCodes.Except(before));
		// The sharer's own code opens no popup and leaves money at the starting 2000.
		Assert.DoesNotContain("[ScreenPopup]", Harness.Run("wait 1", "focus", "wait 1", "show"));
		Assert.Equal(2000, Common.userData.money);
	}

	[Fact]
	public void TrackedEventsReachAnalytics()
	{
		Harness.Play();
		Harness.Run("tap ScreenInterface/ButtonOptions", "type abcdefghij", "enter");
		// An unknown code logs both an entered and a failed event, each with value 0.
		Assert.Contains("GA event [PROMO] [code entered] [abcdefghij] [0]", Harness.log.ToString());
		Assert.Contains("GA event [PROMO] [code failed] [abcdefghij] [0]", Harness.log.ToString());
	}

	[Fact]
	public void PayExampleSendsItsProductAndHandlesTheCancel()
	{
		Harness.Start();
		Harness.Stop();
		// The Pay menu reads commands from standard input, so the script is fed through
		// Console.SetIn before Main runs.
		Console.SetIn(new StringReader("type https://example.com/coins.html\npress Call Pay\nquit\n"));
		Program.Main(new[] { "--menu", "Pay" });
		Harness.Stop();
		Assert.Contains("FB.Canvas.Pay https://example.com/coins.html (cancelled)", Harness.log.ToString());
		Assert.Contains("Cancelled: {\"cancelled\":true}", Harness.log.ToString());
		Assert.Empty(Player.exceptions);
	}

	[Fact]
	public void EachPurchaseReachesOnlyItsOwnScreen()
	{
		Harness.Play();
		StandInStore.SetProducts(("scratch_pro_buy2", 4.99m, "$4.99", "{\"coins\":50000}"), ("scratch_pro_buy_m2_20170312", 9.99m, "$9.99", "{\"multiplier\":5}"));
		StandInStore.SetPurchaseOutcome(true);
		Harness.Run("tap ScreenInterface/ButtonBuyCoins", "tap ScreenBuyCoins/ButtonBuy2", "tap ScreenInterface/ButtonMembership", "tap ScreenMembership/ButtonBuyM2", "tap ScreenPopup/PanelArea/gang1/btn1", "wait 1");
		// Only the coin product adds money, 2000 plus 50000; the membership product carries just a
		// multiplier.
		Assert.Equal(52000, Common.userData.money);
		Assert.Equal(new[] { "buy2", "buyM2" }, Common.userData.boughtItems);
	}
}

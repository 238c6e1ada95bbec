/*
 * Plays the four gamble games and tests the coin and bonus rules around them. ToGamble starts a
 * game, plays the first card and carries its $200 win into the chosen gamble game. Gamble seeds
 * Unity's random generator, taps a gamble button and returns the screen after the result, so each
 * seed gives a fixed outcome. Winnings stay in ScreenGamble until they are collected; then they
 * are added to money and the gamble counts update, and a streak of three or more can pop up a
 * record bonus. Find, Sprite and LitTiles read the canvas for what the player sees.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GambleTests
{
	static ScreenGamble gamble { get { return MainCanvas.screenGamble.GetComponent<ScreenGamble>(); } }

	static Transform Find(string path)
	{
		return MainCanvas.instance.transform.Find(path);
	}

	// Seed 1 deals a first card that wins $200 for its $100; the win screen's gamble button takes the $200 along.
	static void ToGamble(int game)
	{
		Harness.Play();
		// A press held 1.2 seconds on the card plays it, and the waits let the result and gamble
		// screens finish appearing.
		Harness.Run("tap ScreenMain/ScrollRectCards/Viewport/Content/ItemCard01", "wait 1", "down 540 900", "wait 1.2", "up 540 900",
			"wait 4", "tap ScreenResultWin/PanelArea/ButtonGamble", "tap ScreenGamble/PanelArea/GameSelector/Game" + game);
		Assert.Equal(200, gamble.winnings);
		// Money is 2000 less the $100 card; the $200 win is held as winnings.
		Assert.Equal(1900, Common.userData.money);
	}

	static string Gamble(int seed, string button)
	{
		// Seeding just before the tap fixes what the game draws.
		Random.InitState(seed);
		return Harness.Run("tap " + button, "wait 4", "show");
	}

	static string Sprite(string path)
	{
		return Find(path).GetComponent<Image>().sprite.name;
	}

	[Fact]
	public void SlotMachineMultipliesAndCollectPays()
	{
		ToGamble(1);
		string shown = Gamble(4, "ScreenSlotMachine/ButtonGamble");
		Assert.Contains("TextWinner: YOU'RE A WINNER!!!", shown);
		// $200 times 5 gives $1,000.
		Assert.Contains("TextAmount: $1,000", shown);
		// After a win, both the gamble button and the game selector stay available for another
		// round.
		Assert.Contains("> tap ScreenSlotMachine/ButtonGamble", shown);
		Assert.Contains("> tap ScreenGamble/PanelArea/GameSelector/Game2", shown);
		Harness.Run("tap ScreenGamble/ButtonCollect", "wait 1");
		Assert.False(MainCanvas.screenGamble.activeSelf);
		// Collect adds the $1,000 to 1900.
		Assert.Equal(2900, Common.userData.money);
		Assert.Equal(1000, Common.userData.largestWin);
		Assert.Equal(1, Common.userData.gambleCount);
		Assert.Empty(Player.exceptions);
	}

	[Fact]
	public void CoinFlipDoublesThenLosesAndQuitPaysNothing()
	{
		ToGamble(2);
		Gamble(2, "ScreenFlipCoin/ButtonGamble");
		// A win doubles $200 to $400.
		Assert.Equal(400, gamble.winnings);
		Assert.Equal("coin_04", Sprite("ScreenFlipCoin/ImageCoin"));
		string shown = Gamble(1, "ScreenFlipCoin/ButtonGamble");
		Assert.Equal("coin_00", Sprite("ScreenFlipCoin/ImageCoin"));
		Assert.Contains("TextWinner: YOU'RE A LOSER!!!", shown);
		Assert.Contains("TextAmount: $0", shown);
		// A loss zeroes the winnings and removes both the selector and the gamble button.
		Assert.DoesNotContain("GameSelector", shown);
		Assert.DoesNotContain("> tap ScreenFlipCoin/ButtonGamble", shown);
		// With nothing to collect, the button shows quit instead of collect.
		Assert.True(Find("ScreenGamble/ButtonCollect/ImageQuit").gameObject.activeSelf);
		Assert.False(Find("ScreenGamble/ButtonCollect/ImageCollect").gameObject.activeSelf);
		shown = Harness.Run("tap ScreenGamble/ButtonCollect", "wait 1", "show");
		Assert.DoesNotContain("[ScreenGamble]", shown);
		Assert.Contains("[ScreenCard]", shown);
		// Quitting pays nothing, so money stays at 1900.
		Assert.Equal(1900, Common.userData.money);
		// Two in a row: kept as the best streak, but no record bonus.
		Assert.Equal(2, Common.userData.consecutiveGambleCount);
		Assert.DoesNotContain("New Record", shown);
	}

	[Fact]
	public void LinkDinkMultipliesAndLightsItsTile()
	{
		ToGamble(3);
		Gamble(10, "ScreenLinkDink/ButtonGamble");
		// Three times $200 is $600, and the lit tile has index 3.
		Assert.Equal(600, gamble.winnings);
		Assert.Equal(new[] { 3 }, LitTiles());
		Harness.Run("tap ScreenGamble/ButtonCollect");
		// Collecting takes money from 1900 to 2500.
		Assert.Equal(2500, Common.userData.money);
	}

	[Fact]
	public void HighLowDoublesAndThreeInARowSetARecordWithABonus()
	{
		ToGamble(4);
		Gamble(2, "ScreenHighLow/ButtonGambleHigh");
		Gamble(4, "ScreenHighLow/ButtonGambleLow");
		Gamble(6, "ScreenHighLow/ButtonGambleHigh");
		// Three wins double the stake to 400, 800 and then 1600.
		Assert.Equal(1600, gamble.winnings);
		string shown = Harness.Run("tap ScreenGamble/ButtonCollect", "wait 1", "show");
		// Money goes from 1900 to 3500, and the popup for three in a row then pays $100 more.
		Assert.Equal(3500, Common.userData.money);
		Assert.Contains("New Record !!", shown);
		Assert.Contains("You have just gambled 3 consecutive times. Here is your $100 bonus", shown);
		Harness.Run("tap ScreenPopup/PanelArea/gang1/btn1");
		Assert.Equal(3600, Common.userData.money);
	}

	[Fact]
	public void FreeCoinsCountDownThenCollectPaysTimesMultiplierAndRestarts()
	{
		Harness.Play();
		string shown = Harness.Run("show");
		// The timer starts with 20 to 39 seconds left, and no collect button is shown.
		Assert.Matches(@"TextTimeRemain: 0:00:[23]\d", shown);
		Assert.DoesNotContain("ButtonCollectCoins", shown);
		Common.userData.collectMultiple = 3;
		// Backdating the clock by collect_time makes the coins ready within the next second.
		Common.userData.clock = Utils.TimeUTC - Common.appConfig.collect_time;
		Assert.Contains("> tap ScreenInterface/ButtonCollectCoins/Button", Harness.Run("wait 1.1", "show"));
		shown = Harness.Run("tap ScreenInterface/ButtonCollectCoins/Button", "wait 1", "show");
		// Collecting pays collect_value times the multiple: 1000 × 3 = 3000, taking money from
		// 2000 to 5000.
		Assert.Equal(5000, Common.userData.money);
		// The timer restarts at one hour, allowing for a second already elapsed.
		Assert.Matches(@"TextTimeRemain: (1:00:00|0:59:5\d)", shown);
		Assert.DoesNotContain("ButtonCollectCoins", shown);
	}

	// UserData: from 3 the award doubles per gamble from $100, capped at $25,000; only a new best pays.
	[Fact]
	public void RecordBonusDoublesUpToItsCapAndOnlyANewBestPays()
	{
		Harness.Play();
		UserData user = Common.userData;
		// A count of 2 is below the streak of three, so no popup appears.
		user.consecutiveGambleCount = 2;
		Assert.False(MainCanvas.screenPopup.activeSelf);
		int money = user.money;
		// At 5, $100 doubled twice is $400; at 11 it would be 100 × 2^8 = $25,600, which is capped
		// at $25,000; at 28 the cap still holds.
		foreach (int[] c in new[] { new[] { 5, 400 }, new[] { 11, 25000 }, new[] { 28, 25000 } })
		{
			user.consecutiveGambleCount = c[0];
			Assert.Contains("gambled " + c[0] + " consecutive times. Here is your " + UString.formatMoney(c[1]) + " bonus", Harness.Run("show"));
			Harness.Run("tap ScreenPopup/PanelArea/gang1/btn1");
			Assert.Equal(money += c[1], user.money);
		}
		// A new streak of three after collecting is below the best of 28, so the best is kept and
		// no popup appears.
		gamble.winnings = 200;
		Gamble(2, "ScreenSlotMachine/ButtonGamble");
		Gamble(4, "ScreenSlotMachine/ButtonGamble");
		Gamble(6, "ScreenSlotMachine/ButtonGamble");
		Harness.Run("tap ScreenGamble/ButtonCollect", "wait 1");
		Assert.Equal(28, user.consecutiveGambleCount);
		Assert.Equal(3, user.gambleCount);
		Assert.False(MainCanvas.screenPopup.activeSelf);
	}

	// UserData: armed by a new balance record above $25,000 after more than 500 plays; a fall below a tenth of
	// the record then pays 8% of it in whole hundreds, with the next message poll.
	[Fact]
	public void LosingStreakArmsOnABigRecordAndPaysOnceBelowATenth()
	{
		Harness.Play();
		UserData user = Common.userData;
		// At 499 plays, even a 40000 balance does not arm the detector.
		user.playCount = 499;
		user.money = 40000;
		Assert.False(user.losingStreakDetector);
		user.playCount = 501;
		// Clearing largestBalance lets the next balances count as new records.
		user.largestBalance = 0;
		// Exactly 25000 is not above the threshold.
		user.money = 25000;
		Assert.False(user.losingStreakDetector);
		// 40050 is a new record above 25000 after 501 plays, so the detector arms.
		user.money = 40050;
		Assert.True(user.losingStreakDetector);
		// A tenth of 40050 is 4005: a balance of 4005 keeps the detector armed, while 4004 fires
		// and disarms it.
		user.money = 4005;
		Assert.True(user.losingStreakDetector);
		user.money = 4004;
		Assert.False(user.losingStreakDetector);
		string shown = Harness.Run("wait 6", "show");
		Assert.Contains("Losing Streak", shown);
		// 8% of 40050 is 3204, rounded down to whole hundreds: $3,200.
		Assert.Contains("Here's $3,200 on the house", shown);
		Harness.Run("tap ScreenPopup/PanelArea/gang1/btn1");
		// The payout takes money from 4004 to 7204.
		Assert.Equal(7204, user.money);
		user.money = 100;
		// Once paid, a further fall brings no second message.
		Assert.DoesNotContain("Losing Streak", Harness.Run("wait 6", "show"));
	}

	static int[] LitTiles()
	{
		// Tiles are named 1 to 9 and returned as zero-based indices.
		return Enumerable.Range(1, 9).Where(i => Find("ScreenLinkDink/Board/Tile" + i + "/ImageWin").gameObject.activeSelf).Select(i => i - 1).ToArray();
	}

	// Over many seeds every multiplier comes up; a slot win lines up its symbol in the middle row (a loss never
	// lines up three); link dink lights a tile of the multiplier paid, and every tile in turn.
	[Theory]
	[InlineData(1)]
	[InlineData(3)]
	public void EachMultiplierShowsOnItsBoard(int game)
	{
		// For each multiplier k from 0 to 5, these are the tile indices that may light for it.
		int[][] tiles = { new[] { 0, 2 }, new[] { 7 }, new[] { 1, 6, 8 }, new[] { 3 }, new[] { 5 }, new[] { 4 } };
		Harness.Play();
		Common.appData.gambleGameIndex = game;
		var seen = new HashSet<int>();
		// Sixty spread-out seeds are enough to reach every outcome.
		for (int seed = 1; seed <= 60; seed++)
		{
			gamble.winnings = 200;
			Gamble(seed * 7919, game == 1 ? "ScreenSlotMachine/ButtonGamble" : "ScreenLinkDink/ButtonGamble");
			// k is the multiplier paid on the $200 stake; in link dink exactly one tile is lit.
			int k = gamble.winnings / 200, tile = game == 3 ? LitTiles().Single() : k;
			seen.Add(tile);
			if (game == 3)
				Assert.Contains(tile, tiles[k]);
			else
			{
				string[] middle = Enumerable.Range(1, 3).Select(r => Sprite("ScreenSlotMachine/Reel" + r + "/ImageBackground/ImageSymbol2")).ToArray();
				// A win of k shows slots_symbols_k on all three middle symbols, and a loss never
				// shows three alike.
				Assert.True(k > 0 ? middle.All(s => s == "slots_symbols_" + k) : middle.Distinct().Count() > 1, k + ": " + string.Join(",", middle));
			}
		}
		// Link dink reaches all nine tiles, and the slot machine reaches all six multipliers.
		Assert.Equal(game == 3 ? 9 : 6, seen.Count);
	}
}

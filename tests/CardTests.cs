using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CardTests
{
	const string Item = "tap ScreenMain/ScrollRectCards/Viewport/Content/ItemCard";
	static readonly string[] Hold = { "down 540 900", "wait 1.5", "up 540 900" };
	// Back and forth across the card (108,259 to 972,1521), rows closer than the brush (134 pixels each side).
	static readonly string[] Scratch = { "down 150 300", "move 930 300", "move 930 500", "move 150 500", "move 150 700", "move 930 700", "move 930 900",
		"move 150 900", "move 150 1100", "move 930 1100", "move 930 1300", "move 150 1300", "move 150 1500", "move 930 1500", "up 930 1500" };
	// GamePoker's hand order, best first (a 5-high straight below the others).
	static readonly string[] Names = "STRAIGHT FLUSH,STRAIGHT FLUSH,FOUR OF A KIND,FULL HOUSE,FLUSH,STRAIGHT,STRAIGHT,THREE OF A KIND,TWO PAIR,PAIR,HIGH CARD".Split(',');

	// Harness.Start empties CardFactory's cache instead of dropping it: drop it so the cards are built anew.
	static string Start(int seed, string device = null)
	{
		typeof(CardFactory).GetField("_cards", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		return Harness.Start(device, "1.0", seed);
	}

	// Seeds: 4 deals card 1 a loss, 7 a $500 win.
	static string Play(int seed)
	{
		string device = Start(seed);
		Harness.Run("wait 3", "tap ScreenPopup/PanelArea/gang1/btn1");
		return device;
	}

	static string Run(params string[] lines) => Harness.Run(lines);
	static UserData User => Common.userData;
	static Transform Find(string path) => MainCanvas.instance.transform.Find(path);

	[Fact]
	public void GalleryShowsPricesLocksAndKeepsScroll()
	{
		string device = Play(1);
		string s = Run("wait 1", "show");
		Assert.Equal(CardFactory.cards.Count, Find("ScreenMain/ScrollRectCards/Viewport/Content").childCount);
		Assert.Contains("ItemCard01/PreviewArea/PriceTab/TextPrice: $100", s);
		Assert.Contains(Item.Substring(4) + "01", s);
		Assert.Contains("ItemCard02/PreviewArea/PriceTab/TextPrice: $200", s);
		Assert.Contains("ItemCard02/PreviewArea/LevelLock/TextLevel: 2", s);
		Assert.DoesNotContain(Item.Substring(4) + "02", s);
		Assert.DoesNotContain("ItemCard03/PreviewArea/PriceTab/TextPrice", s);
		s = Run("down 900 1000", "move 800 1000", "move 500 1000", "up 500 1000", "wait 2", "show");
		Assert.Contains("ItemCard03/PreviewArea/PriceTab/TextPrice: $400", s);
		Assert.DoesNotContain("ItemCard05/PreviewArea/PriceTab/TextPrice", s);
		ScrollRect scroll = Find("ScreenMain/ScrollRectCards").GetComponent<ScrollRect>();
		float at = scroll.horizontalNormalizedPosition;
		Assert.True(at > 0.01f);
		Assert.Contains("[ScreenCard]", Run(Item + "01", "wait 1", "show"));
		Run("tap ScreenInterface/ButtonBack", "wait 1");
		Assert.Equal(at, scroll.horizontalNormalizedPosition, 3);
		Start(1, device);
		Run("wait 1");
		Assert.Equal(at, Find("ScreenMain/ScrollRectCards").GetComponent<ScrollRect>().horizontalNormalizedPosition, 3);
		Assert.Empty(Player.exceptions);
	}

	[Fact]
	public void PlayPaysOnceRevealsAndDealsTheNextCard()
	{
		Play(4);
		string s = Run(Item + "01", "wait 1", "show");
		Assert.Contains("PriceTab/TextPrice: $100", s);
		Assert.Contains("  card: ", s);
		string code = Find("ScreenCard/BarCode/TextNumber").GetComponent<Text>().text;
		// A short scratch over a corner pays and leaves the card covered.
		Assert.DoesNotContain("[ScreenResultLose]", Run("down 150 1450", "move 200 1480", "up 200 1480", "wait 1", "show"));
		Assert.Equal((1900, 100d, 1), (User.money, User.experience, User.playCount));
		// Scratching across the whole card reveals it: the lose screen, nothing paid twice.
		Assert.Contains("[ScreenResultLose]", Run(Scratch.Concat(new[] { "wait 1", "show" }).ToArray()));
		Assert.Equal(1900, User.money);
		Assert.DoesNotContain("[ScreenResultLose]", Run("wait 2", "show"));
		Assert.NotEqual(code, Find("ScreenCard/BarCode/TextNumber").GetComponent<Text>().text);
		// The next card is unpaid: too little money opens Buy Coins.
		User.money = 50;
		Assert.Contains("[ScreenBuyCoins]", Run("down 540 900", "up 540 900", "wait 1", "show"));
		Assert.Equal((50, 1), (User.money, User.playCount));
		Assert.Empty(Player.exceptions);
	}

	[Fact]
	public void CollectPaysWinAndShowsBigWin()
	{
		Play(7);
		Run(Item + "01", "wait 1");
		string s = Run(Hold.Concat(new[] { "wait 3", "show" }).ToArray());
		Assert.Contains("[ScreenResultWin]", s);
		Assert.Contains("TextAmount: $500", s);
		s = Run("tap ScreenResultWin/ButtonCollect", "wait 1", "show");
		Assert.Equal((2400, 500, 500d), (User.money, User.largestWin, User.experience));
		Assert.Contains("[ScreenPopupWin]", s);
		Assert.Contains("PanelArea/TextBody: BIG WIN", s);
		Assert.Contains("PanelArea/TextAmount: $500", s);
		Assert.Empty(Player.exceptions);
	}

	[Fact]
	public void LevelUpPaysBonusAndUnlocksCard()
	{
		Play(4);
		User.experience = Common.appConfig.levels[1] - 100;
		Run(Item + "01", "wait 1");
		Run(Hold);
		string s = Run("wait 3", "show");
		Assert.Contains("[ScreenPopupLevel]", s);
		Assert.Contains("PanelArea/TextLevel: 2", s);
		Assert.Contains("PanelArea/TextInstantBonus: $1,000", s);
		Assert.Contains("ScreenInterface]\n  TextMoney: $2,900\n  TextLevel: 2", s.Replace("\r", ""));
		s = Run("tap ScreenPopupLevel/ImageBackground", "wait 1", "show");
		Assert.Contains("[ScreenPopupCard]", s);
		Assert.Contains("ImagePreview/PriceTab/TextPrice: $200", s);
		Assert.True(User.isCardUnlocked(2));
		s = Run("tap ScreenPopupCard/ImageBackground", "wait 1", "show");
		Assert.Contains("ScreenCard]\n  PriceTab/TextPrice: $200", s.Replace("\r", ""));
		Assert.Contains(Item.Substring(4) + "02", Run("tap ScreenInterface/ButtonBack", "wait 2", "show"));
		Assert.Equal(2900, User.money);
		Assert.Empty(Player.exceptions);
	}

	// GamePoker's HAND of a dealt hand, worked out from its five cards (frame: suit * 13 + value, value 12 = ace).
	static int Rank(Game g, int hand)
	{
		int[] f = g.symbols.Skip(hand * 5).Take(5).Select(s => s.frame).ToArray();
		int[] v = f.Select(x => x % 13).OrderByDescending(x => x).ToArray();
		int[] n = v.GroupBy(x => x).Select(x => x.Count()).OrderByDescending(x => x).ToArray();
		bool flush = f.All(x => x / 13 == f[0] / 13), low = v.SequenceEqual(new[] { 12, 3, 2, 1, 0 });
		if (n.Length == 5 && (v[0] - v[4] == 4 || low))
			return (flush ? 0 : 5) + (low ? 1 : 0);
		return flush ? 4 : n[0] == 4 ? 2 : n[0] == 3 ? (n[1] == 2 ? 3 : 7) : n[0] == 2 ? (n[1] == 2 ? 8 : 9) : 10;
	}

	[Fact]
	public void PokerWinnerAloneBeatsHandZeroExactlyWhenPrized()
	{
		Start(1);
		Transform overlay = Find("ScreenCard/Overlay");
		AppConfig.gameDef def = Common.appConfig.cardData[0];
		int prized = 0;
		for (int deal = 0; deal < 2000; deal++)
		{
			int markers = overlay.childCount;
			GamePoker g = new GamePoker();
			g.Deal(def);
			int[] rank = Enumerable.Range(0, g.labels.Length).Select(h => Rank(g, h)).ToArray();
			Assert.Equal(rank.Select(r => Names[r]), g.labels.Select(l => l.text));
			Assert.Equal(rank.Length, rank.Distinct().Count());
			int[] beat = Enumerable.Range(1, rank.Length - 1).Where(h => rank[h] < rank[0]).ToArray();
			Assert.Equal(g.prizeIndex == -1 ? 0 : 1, beat.Length);
			Assert.Equal(markers + beat.Length, overlay.childCount);
			if (beat.Length == 1)
			{
				prized++;
				Assert.Equal(g.prizeAmount(g.prizeIndex), g.prizes[beat[0] - 1].amount);
				Assert.Equal(g.winnings, g.prizes[beat[0] - 1].amount);
			}
			else
				Assert.Equal(0, g.winnings);
		}
		Assert.InRange(prized, 1, 1999);
	}

	class Draw : Game { protected override void Generate() { } }

	[Fact]
	public void PrizeDrawPaysEachCardNearItsPayout()
	{
		Start(1);
		// 12,000 games a card (under a second): one card's share varies by its rare jackpots, so ±10 points; the mean gap ±1.5.
		Draw g = new Draw();
		double gap = 0;
		foreach (Card card in CardFactory.cards.Values)
		{
			long paid = 0, cost = 0;
			for (int i = 0; i < 12000 / card.games.Length; i++)
				foreach (AppConfig.gameDef def in card.games)
				{
					g.Deal(def);
					paid += g.winnings;
					cost += def.cost;
				}
			double d = (double)paid / cost - card.games.Sum(x => (double)x.cost * x.payout) / card.cost / 100;
			Assert.InRange(d, -0.1, 0.1);
			gap += d;
		}
		Assert.InRange(gap / CardFactory.cards.Count, -0.015, 0.015);
	}

	[Fact]
	public void CardsInCardOrderCostTheirGamesSum()
	{
		Start(1);
		AppConfig.gameDef[] data = Common.appConfig.cardData.Reverse().ToArray();
		CardFactory.Rebuild(data);
		var want = data.GroupBy(d => d.card).OrderBy(x => x.Key).ToArray();
		Assert.Equal(want.Select(x => x.Key), CardFactory.cards.Keys);
		foreach (var x in want)
		{
			Card c = CardFactory.getCard(x.Key);
			Assert.Equal(x.Sum(d => d.cost), c.cost);
			Assert.Equal(x.First().level, c.level);
			Assert.Equal(x.Select(d => d.game).OrderBy(n => n), c.games.Select(d => d.game));
		}
		int[] costs = CardFactory.cards.Values.Select(c => c.cost).ToArray(), levels = CardFactory.cards.Values.Select(c => c.level).ToArray();
		Assert.Equal(costs.OrderBy(n => n), costs);
		Assert.Equal(levels.OrderBy(n => n), levels);
		CardFactory.GenerateCard(15);
		Assert.Equal(CardFactory.getCard(15).cost, CardFactory.cost);
	}

	[Fact]
	public void ExperienceRaisesLevelsOnlyAndPaysEachCrossed()
	{
		Start(1);
		AppConfig c = Common.appConfig;
		double[] L = c.levels;
		Assert.Equal(new[] { 1, 1, 2, 2, 3 }, new[] { 0, L[1] - 1, L[1], L[1] + L[2] - 1, L[1] + L[2] }.Select(x => c.experience_to_level(x)));
		Assert.True(L.Skip(2).Select((x, i) => x > L[i + 1]).All(b => b));
		Assert.Equal(0.5f, c.experience_to_progress(L[1] / 2), 3);
		int money = User.money;
		User.experience = L[1] + L[2] + L[3] + L[4];
		Assert.Equal(5, User.unlockedLevel);
		Assert.Equal(new[] { 1, 2, 3, 4 }, User.unlockedCards);
		string shown = "";
		for (GameObject g; (g = DisplayMessage.Pump()) != null; g.SetActive(false))
			shown += g.name + (g.name == "ScreenPopupLevel" ? g.transform.Find("PanelArea/TextLevel").GetComponent<Text>().text : "") + " ";
		Assert.Equal("ScreenPopupLevel2 ScreenPopupLevel3 ScreenPopupLevel4 ScreenPopupLevel5 ScreenPopupCard ScreenPopupCard ScreenPopupCard ", shown);
		Assert.Equal(money + c.levelBonuses.Skip(2).Take(4).Sum(), User.money);
		User.experience = 0;
		Assert.Equal(5, User.unlockedLevel);
		Assert.Equal(4, User.unlockedCards.Length);
		// Past the last threshold: the top level, its bar full.
		User.experience = L.Sum();
		Assert.Equal(L.Length - 1, User.unlockedLevel);
		Assert.Equal(1f, User.progress);
	}

	[Fact]
	public void WinBonusTitleFromTopUnlockedCard()
	{
		Start(1);
		User.unlockCard(2);
		string shown = "";
		foreach (int win in new[] { 999, 1000, 2000, 4000 })
		{
			User.AwardWinBonus(win);
			GameObject g = DisplayMessage.Pump();
			shown += g == null ? "none " : g.transform.Find("PanelArea/TextBody").GetComponent<Text>().text + " ";
		}
		Assert.Equal("none BIG WIN HUGE WIN GIANT WIN ", shown);
	}
}

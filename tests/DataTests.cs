/*
 * Covers saving and loading: progress kept across restarts until reset game, and remote config
 * read from a file URL. It also covers property and change listeners, stored values coming back in
 * their declared types, and the jsontocs reader and writer with the Utils conversions. Device
 * starts the app, waits for the start popup and accepts it, then returns the device folder that
 * Harness.Start takes to restart on the same stored data. Same checks the runtime type as well as
 * the value, because loading can change a number's type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using tiny;
using UnityEngine;
using Xunit;

public class DataTests
{
	static string Device()
	{
		string device = Harness.Start();
		// Three seconds lets the start popup appear before its button is tapped.
		Harness.Run("wait 3", "tap ScreenPopup/PanelArea/gang1/btn1");
		return device;
	}

	static void Same<T>(T expected, object actual)
	{
		Assert.IsType<T>(actual);
		Assert.Equal(expected, (T)actual);
	}

	[Fact]
	public void ProgressLastsUntilResetGame()
	{
		string device = Device();
		Common.userData.money = 1234;
		Harness.Run("tap ScreenInterface/ButtonOptions", "tap ScreenOptions/ToggleMusic");
		// Restarting on the same device folder reloads the saved money and the music setting.
		Harness.Start(device);
		string shown = Harness.Run("wait 3", "tap ScreenInterface/ButtonOptions", "show");
		Assert.Contains("TextMoney: $1,234", shown);
		Assert.Contains("MUSIC OFF", shown);
		// The IMPORTANT MESSAGE popup does not show again on the restart.
		Assert.DoesNotContain("IMPORTANT MESSAGE", shown);
		Harness.Run("type reset game", "enter");
		Assert.Contains("Placeholder: game reset", Harness.Run("show"));
		// Reset puts money back to 2000, and that value is also kept over the next restart.
		Assert.Contains("TextMoney: $2,000", Harness.Run("wait 2", "show"));
		Harness.Start(device);
		Assert.Equal(2000, Common.userData.money);
	}

	[Fact]
	public void RemoteFileChangesCardPriceAndBadFilesChangeNothing()
	{
		Device();
		string file = Path.Combine(Application.persistentDataPath, "remote.json");
		var defs = (AppConfig.gameDef[])Common.appConfig.cardData.Clone();
		defs[0].cost = 150;
		File.WriteAllText(file, jsontocs.ToJson(new Dictionary<string, object> { { "cardData", defs } }));
		// The remote URL points at the local file as a file URI, and a poll rate of 1 makes the
		// app fetch it about every second.
		Common.appConfig.remoteURL = new Uri(file).AbsoluteUri;
		Common.appData.externalDataPollRate = 1;
		const string price = "ItemCard01/PreviewArea/PriceTab/TextPrice: $150";
		// Polls for up to six seconds (30 × 0.2) until the first card shows $150.
		for (int i = 0; i < 30 && !Harness.Run("sleep 0.2", "show").Contains(price); i++) ;
		Assert.Contains(price, Harness.Run("show"));
		// As a scene change would: the next polls make the request object again.
		UnityEngine.Object.DestroyImmediate(GameObject.Find("URLManager"));
		// Truncated JSON, and a number where an array belongs, are each written in turn; neither
		// changes the card cost.
		foreach (string bad in new[] { "{\"cardData\":[", "{\"cardData\":7}" })
		{
			File.WriteAllText(file, bad);
			// The 1.5 seconds covers at least one poll at rate 1.
			Harness.Run("sleep 1.2", "sleep 0.3");
			Assert.Equal(150, CardFactory.getCard(1).cost);
		}
		Assert.Contains(price, Harness.Run("show"));
		Assert.Empty(Player.exceptions);
	}

	[Fact]
	public void ListenersHearRealChangesThenDataChangedAndReset()
	{
		Harness.Start();
		AppConfig c = Common.appConfig;
		var heard = new List<string>();
		foreach (string m in new[] { "collect_value", "collect_time" })
			c.addPropertyListener(m, (s, e) => heard.Add(e.PropertyName + " " + e.OldValue + ">" + e.NewValue));
		c.AddEventListener("DataChanged", e => heard.Add("DataChanged"));
		c.collect_value = 1000;
		c.collect_value = 5;
		// Setting the default 1000 again raises nothing; only the real change to 5 is heard,
		// followed by DataChanged.
		Assert.Equal(new[] { "collect_value 1000>5", "DataChanged" }, heard);
		heard.Clear();
		c.Reset();
		// Reset returns to the default 1000 and is heard like any other change.
		Assert.Equal(new[] { "collect_value 5>1000", "DataChanged" }, heard);
		// A fresh AppConfig loads 1000, so the reset value is what was stored.
		Assert.Equal(1000, new AppConfig().collect_value);
	}

	[Fact]
	public void StoredValuesReturnInTheirDefaultsTypesByGroup()
	{
		Harness.Start();
		AppConfig c = Common.appConfig;
		var defs = (AppConfig.gameDef[])c.cardData.Clone();
		defs[1].prizeOdds = new[] { 7 };
		c.cardData = defs;
		c.setMember("buyIDs", new Dictionary<string, string> { { "buy1", "x" } });
		c.setMember("levels", new[] { 0, 2.5, 7 });
		c.setMember("flipCoinRTP", 0.5f);
		Common.appData.externalDataPollRate = 1;
		Common.userData.boughtItems = new[] { "a" };
		// A new instance loads from storage, so each value below is what was saved.
		var next = new AppConfig();
		Assert.Equal(new[] { 7 }, ((AppConfig.gameDef[])next.getMember("cardData"))[1].prizeOdds);
		Assert.Equal(defs.Length, next.cardData.Length);
		Same(new Dictionary<string, string> { { "buy1", "x" } }, next.getMember("buyIDs"));
		// A mix of whole and fractional numbers comes back as double[].
		Same(new[] { 0, 2.5, 7 }, next.getMember("levels"));
		Same(0.5f, next.getMember("flipCoinRTP"));
		Same(new[] { "a" }, new UserData().getMember("boughtItems"));
		// A new AppData reads the default 240, not the 1 set above, and the poll rate is missing
		// from toJson(3).
		Assert.Equal(240, new AppData().externalDataPollRate);
		string savable = Common.userData.toJson(GroupFilter.Savable);
		Assert.Contains("\"boughtItems\":[\"a\"]", savable);
		// lastTapForCash belongs to the default group but not to the savable one.
		Assert.DoesNotContain("lastTapForCash", savable);
		Assert.Contains("lastTapForCash", Common.userData.toJson(GroupFilter.Default));
		Assert.DoesNotContain("externalDataPollRate", Common.appData.toJson(3));
	}

	[Fact]
	public void JsonRoundTripsAndRefusesMalformedText()
	{
		const string json = @"{""a"":[1,-2,2.5,1E+20,3000000000],""s"":""q\""\\/\n\t\u0001é"",""o"":{""t"":true,""f"":false,""n"":null,""e"":[],""d"":{}}}";
		// Spaces and newlines are added around every comma to show that whitespace is skipped.
		var d = (Dictionary<string, object>)jsontocs.FromJson(json.Replace(",", " ,\n "));
		// Whole numbers within the int range read as int; 2.5, 1E+20 and 3000000000 read as
		// double.
		Assert.Equal(new object[] { 1, -2, 2.5, 1e20, 3e9 }, d["a"]);
		Assert.Equal("q\"\\/\n\t\u0001é", d["s"]);
		Assert.Equal("é", jsontocs.FromJson("\"\\u00e9\""));
		Assert.Equal(json, jsontocs.ToJson(d));
		// The float is written as 0.1, the enum as its number, the char as a string and the struct
		// with every field, unset ones as 0 or null.
		Assert.Equal("[0.1,3,\"x\",{\"card\":1,\"game\":0,\"cost\":0,\"level\":0,\"payout\":0,\"prizeOdds\":null,\"prizeMultipliers\":[2]}]",
			jsontocs.ToJson(new object[] { 0.1f, AppConfig.MEMBERSHIP_LEVEL.GOLD, 'x', new AppConfig.gameDef { card = 1, prizeMultipliers = new[] { 2 } } }));
		foreach (string bad in new[] { "", "{", "[1,]", "{\"a\" 1}", "{a:1}", "\"abc", "tru", "1 2", "[1 2]", "-", "\"\\u12\"" })
			Assert.Throws<FormatException>(() => jsontocs.FromJson(bad));
	}

	[Fact]
	public void LoadingConversionsTypeArraysDictionariesAndStructs()
	{
		// HomogeniseObject turns the reader's object lists into typed arrays when all the items
		// agree.
		Func<string, object> h = j => Utils.HomogeniseObject(jsontocs.FromJson(j));
		// Ints mixed with doubles widen to double[].
		Same(new[] { 1.0, 2.5 }, h("[1,2.5]"));
		Same(new[] { 1, 2 }, h("[1,2]"));
		// Mixed kinds, or a null item, keep the array as object[].
		Same(new object[] { true, 1 }, h("[true,1]"));
		Same(new object[] { 1, null }, h("[1,null]"));
		Same(new[] { 1 }, ((Dictionary<string, object>[])h("[{\"x\":[1]}]"))[0]["x"]);
		// An empty array converts to an empty typed array, and null converts to an empty array
		// rather than null.
		Same(new string[0], Utils.ChangeType(h("[]"), typeof(string[])));
		Same(new int[0], Utils.ChangeType(null, typeof(int[])));
		Same(new[] { 1f, 2.5f }, Utils.ChangeType(h("[1,2.5]"), typeof(float[])));
		// The unknown key zzz is ignored, and 2.0 fits the int array.
		var g = (AppConfig.gameDef)Utils.ChangeType(h("{\"cost\":5,\"prizeOdds\":[1,2.0],\"zzz\":1}"), typeof(AppConfig.gameDef));
		Assert.Equal(5, g.cost);
		Same(new[] { 1, 2 }, g.prizeOdds);
		Same(new Dictionary<string, int> { { "a", 1 } }, Utils.ChangeType(h("{\"a\":1.0}"), typeof(Dictionary<string, int>)));
		// A string that cannot become an int is returned unchanged.
		Same("x", Utils.ChangeType("x", typeof(int)));
	}
}

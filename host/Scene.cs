// The scene the Unity player would load: built in code, since engine scenes are not part of this repository.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
	// One object a line: "[!]path|components|x0 y0 x1 y1" ("!": built inactive; "{1-6}": one line per value;
	// "Graphic*": a raycast target, as is every Graphic of a Selectable and a TouchZone; other Graphics are not).
	// Rect = anchors in the parent. None given: a screen fills the canvas; anything else gets an equal band of its
	// parent along the parent's longer side, one band per such sibling. Screens that keep the interface bar
	// usable stop below it (Below); the gamble games sit between ScreenGamble's panel and its Collect button (Mini);
	// modal screens carry an Image* over their whole rect that blocks what lies under them.
	const string Below = "|0 0 1 .9", Mini = "|0 .12 1 .52", Full = "|0 0 1 1";
	const string Item = "ScreenMain/ScrollRectCards/Viewport/Content/ItemTemplate";
	const float CardAspect = .6f;
	static readonly string[] table = {
		"ScreenSplash",
		"ScreenWallpaper",
		"ScreenInterface|ScreenInterface|0 .9 1 1",
		"ScreenInterface/ButtonMembership|Button,Image",
		"ScreenInterface/IconMembership|Image",
		"ScreenInterface/ImagePayingCustomer|Image",
		"ScreenInterface/ButtonMoney|Button,Image",
		"ScreenInterface/TextMoney|Text",
		"ScreenInterface/TextCoinsMultiplier|Text",
		"ScreenInterface/ButtonBuyCoins|Button,Image",
		"ScreenInterface/ButtonEarnCoins|Button,Image",
		"ScreenInterface/ProgressLevel",
		"ScreenInterface/ProgressLevel/ImageLevelProgress|Image" + Full,
		"ScreenInterface/ProgressLevel/ImageLevelGlow|Image" + Full,
		"ScreenInterface/TextLevel|Text",
		"ScreenInterface/AreaCollectCoins",
		"ScreenInterface/AreaCollectCoins/TextMoreCoins|Text",
		"ScreenInterface/AreaCollectCoins/TextTimeRemain|Text",
		"ScreenInterface/ButtonCollectCoins",
		"ScreenInterface/ButtonCollectCoins/Button|Button,Image",
		"ScreenInterface/ButtonBack|Button,TouchZone",
		"ScreenInterface/ButtonOptions|Button,Image",
		"ScreenMain|ScreenMain,CanvasGroup" + Below,
		"ScreenMain/ScrollRectCards|ScrollRect|0 .2 1 .8",
		"ScreenMain/ScrollRectCards/Viewport",
		"ScreenMain/ScrollRectCards/Viewport/Content|AspectRatioFitter,Row|0 0 0 1",
		Item + "|Image,Button",
		Item + "/PreviewArea|" + Full,
		Item + "/PreviewArea/PriceTab|PriceTab",
		Item + "/PreviewArea/PriceTab/TextPrice|Text",
		Item + "/PreviewArea/PriceTab/ImagePrice|Image",
		Item + "/PreviewArea/LevelLock|LevelLock",
		Item + "/PreviewArea/LevelLock/TextLevel|Text",
		"!" + Item + "/LoadingText|Text|0 .4 1 .6",
		"ScreenMain/ImageLoading|Image|.4 .05 .6 .15",
		"ScreenCard|ScreenCard,CanvasGroup,TouchZone" + Below,
		"ScreenCard/PriceTab|PriceTab|.1 .9 .9 .98",
		"ScreenCard/PriceTab/TextPrice|Text",
		"ScreenCard/PriceTab/ImagePrice|Image",
		"ScreenCard/ImageExposed|RawImage|.1 .15 .9 .88",
		"ScreenCard/ImageCovered|RawImage|.1 .15 .9 .88",
		"ScreenCard/Overlay||.1 .15 .9 .88",
		"ScreenCard/BarCode|BarCode|.1 .02 .9 .12",
		"ScreenCard/BarCode/TextNumber|Text",
		"!ScreenCard/FingerPrompt|FingerPrompt,Image|.4 .3 .6 .45",
		"ScreenResultWin|ScreenResultWin,Image*" + Below,
		"ScreenResultWin/PanelArea|CanvasGroup|.1 .35 .9 .85",
		"ScreenResultWin/PanelArea/TextAmount|Text",
		"ScreenResultWin/PanelArea/ButtonGamble|Button,Image",
		"ScreenResultWin/ButtonCollect|Button,Image|.2 .1 .8 .25",
		"ScreenResultLose|ScreenResultLose,CanvasGroup,Image*" + Below,
		"ScreenGamble|ScreenGamble,Image*" + Below,
		"ScreenGamble/PanelArea||0 .6 1 1",
		"ScreenGamble/PanelArea/TextWinner|Text",
		"ScreenGamble/PanelArea/TextAmount|Text",
		"ScreenGamble/PanelArea/GameSelector|ToggleGroup",
		"ScreenGamble/PanelArea/GameSelector/Game{1-4}|Toggle,Image",
		"ScreenGamble/ButtonCollect|Button,Image|.2 .02 .8 .12",
		"ScreenGamble/ButtonCollect/TextCollect|Text",
		"ScreenGamble/ButtonCollect/ImageCollect|Image",
		"ScreenGamble/ButtonCollect/ImageQuit|Image",
		"ScreenSlotMachine|ScreenSlotMachine" + Mini,
		"ScreenSlotMachine/Reel{1-3}",
		"ScreenSlotMachine/Reel{1-3}/ImageBackground|Image" + Full,
		"ScreenSlotMachine/Reel{1-3}/ImageBackground/ImageSymbol{1-3}|Image",
		"ScreenSlotMachine/Reel{1-3}/ImageBlurred|RawImage" + Full,
		"ScreenSlotMachine/ButtonGamble|Button,Image",
		"ScreenFlipCoin|ScreenFlipCoin" + Mini,
		"ScreenFlipCoin/ImageCoin|Image",
		"ScreenFlipCoin/ButtonGamble|Button,Image",
		"ScreenLinkDink|ScreenLinkDink" + Mini,
		"ScreenLinkDink/Board",
		"ScreenLinkDink/Board/Tile{1-9}",
		"!ScreenLinkDink/Board/Tile{1-9}/ImageWin|Image",
		"ScreenLinkDink/Board/Tile{1-9}/PrizeMultiple|PrizeMultiple,Text",
		"ScreenLinkDink/ButtonGamble|Button,Image",
		"ScreenHighLow|ScreenHighLow" + Mini,
		"ScreenHighLow/ImageCardDealer|Image",
		"ScreenHighLow/ImageCardPlayer|Image",
		"ScreenHighLow/ButtonGambleLow|Button,Image",
		"ScreenHighLow/ButtonGambleHigh|Button,Image",
		"ScreenMembership|ScreenMembership,Image*" + Below,
		"ScreenMembership/ButtonBuyM{1-4}|Button,Image",
		"ScreenMembership/ButtonBuyM{1-4}/TextDescription|Text",
		"ScreenMembership/ButtonBuyM{1-4}/TextPrice|Text",
		"ScreenBuyCoins|ScreenBuyCoins,Image*" + Below,
		"ScreenBuyCoins/ButtonBuy{1-6}|Button,Image",
		"ScreenBuyCoins/ButtonBuy{1-6}/TextCoins|Text",
		"ScreenBuyCoins/ButtonBuy{1-6}/TextLabel|Text",
		"ScreenBuyCoins/ButtonBuy{1-6}/TextPrice|Text",
		"ScreenEarnCoins|ScreenEarnCoins,Image*" + Below,
		"ScreenEarnCoins/ButtonOption{1-4}|Button,Image",
		"ScreenEarnCoins/ButtonOption{3-4}/TextDescription|Text",
		"ScreenEarnCoins/ButtonOption4/TextAmount|Text",
		"ScreenOptions|ScreenOptions,Image*" + Below,
		"ScreenOptions/ToggleMusic|Toggle,Image",
		"ScreenOptions/ToggleMusic/Text|Text",
		"ScreenOptions/ToggleSound|Toggle,Image",
		"ScreenOptions/ToggleSound/Text|Text",
		"ScreenOptions/ButtonGames|Button,Image",
		"ScreenOptions/ButtonVisit|Button,Image",
		"ScreenOptions/EditBox|EditBox,Image",
		"ScreenOptions/EditBox/Placeholder|Text",
		"ScreenPopupWin|ScreenPopupWin",
		"ScreenPopupWin/ImageBackground|Button,Image" + Full,
		"ScreenPopupWin/PanelArea||.1 .55 .9 .95",
		"ScreenPopupWin/PanelArea/TextBody|Text",
		"ScreenPopupWin/PanelArea/TextAmount|Text",
		"ScreenPopupWin/PanelArea/TextShareBonus|Text",
		"ScreenPopupWin/PanelArea/ButtonShare|Button,Image",
		"ScreenPopupLevel|ScreenPopupLevel",
		"ScreenPopupLevel/ImageBackground|Button,Image" + Full,
		"ScreenPopupLevel/PanelArea||.1 .55 .9 .95",
		"ScreenPopupLevel/PanelArea/TextLevel|Text",
		"ScreenPopupLevel/PanelArea/TextInstantBonus|Text",
		"ScreenPopupLevel/PanelArea/TextShareBonus|Text",
		"ScreenPopupLevel/PanelArea/ButtonShare|Button,Image",
		"ScreenPopupCard|ScreenPopupCard",
		"ScreenPopupCard/ImageBackground|Button,Image" + Full,
		"ScreenPopupCard/PanelArea||.1 .55 .9 .95",
		"ScreenPopupCard/PanelArea/ImagePreview|RawImage",
		"ScreenPopupCard/PanelArea/ImagePreview/PriceTab|PriceTab",
		"ScreenPopupCard/PanelArea/ImagePreview/PriceTab/TextPrice|Text",
		"ScreenPopupCard/PanelArea/ImagePreview/PriceTab/ImagePrice|Image",
		"ScreenPopupCard/PanelArea/TextShareBonus|Text",
		"ScreenPopupCard/PanelArea/ButtonShare|Button,Image",
		"ScreenPopup|ScreenPopup,Image*",
		"ScreenPopup/PanelArea||.1 .3 .9 .7",
		"ScreenPopup/PanelArea/TextTitle|Text",
		"ScreenPopup/PanelArea/TextBody|Text",
		"ScreenPopup/PanelArea/Image2ButtonDivider|Image",
		"ScreenPopup/PanelArea/Image3ButtonDivider|Image",
		"ScreenPopup/PanelArea/gang{1-3}",
		"ScreenPopup/PanelArea/gang1/btn1|Button,Image",
		"ScreenPopup/PanelArea/gang2/btn{1-2}|Button,Image",
		"ScreenPopup/PanelArea/gang3/btn{1-3}|Button,Image",
		"ScreenPopup/PanelArea/gang1/btn1/Text|Text",
		"ScreenPopup/PanelArea/gang2/btn{1-2}/Text|Text",
		"ScreenPopup/PanelArea/gang3/btn{1-3}/Text|Text",
		"ScreenLock|Image*",
		"EventSystem|EventSystem",
		"Layout",
	};

	public static void Build(int width = 1080, int height = 1920)
	{
		Dictionary<string, Type> types = new[] { typeof(GameObject).Assembly, typeof(MainCanvas).Assembly, typeof(Scene).Assembly }
			.SelectMany(a => a.GetTypes()).Where(t => typeof(Component).IsAssignableFrom(t))
			.GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
		Screen.width = width;
		Screen.height = height;
		var canvas = new GameObject("MainCanvas", typeof(RectTransform));
		canvas.SetActive(false);
		var root = (RectTransform)canvas.transform;
		root.localPosition = new Vector3(width / 2f, height / 2f, 0f);
		root.sizeDelta = new Vector2(width, height);
		canvas.AddComponent<Canvas>();
		canvas.AddComponent<MainCanvas>();

		string[][] rows = table.SelectMany(Expand).Select(line => line.Split('|')).ToArray();
		Dictionary<string, int> bands = rows.Where(r => r.Length < 3 || r[2] == "").GroupBy(r => Up(r[0])).ToDictionary(g => g.Key, g => g.Count());
		var used = new Dictionary<string, int>();
		foreach (string[] r in rows)
		{
			string path = r[0].TrimStart('!'), up = Up(path);
			var parent = (RectTransform)(up == "" ? root : root.Find(up));
			var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1), typeof(RectTransform));
			go.transform.SetParent(parent, false);
			if (r[0].StartsWith("!"))
				go.SetActive(false);
			var rt = (RectTransform)go.transform;
			Rect pr = parent.rect;
			float[] a;
			if (r.Length > 2 && r[2] != "")
				a = r[2].Split(' ').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
			else if (up == "")
				a = new[] { 0f, 0f, 1f, 1f };
			else
			{
				used.TryGetValue(up, out int i);
				used[up] = i + 1;
				float n = bands[up];
				a = pr.width >= pr.height ? new[] { i / n, 0f, (i + 1) / n, 1f } : new[] { 0f, 1f - (i + 1) / n, 1f, 1f - i / n };
			}
			// The gallery's item template is detached before its size is read: a fixed size, one card wide.
			if (path == Item)
				a = new[] { .5f, .5f, .5f, .5f };
			rt.sizeDelta = path == Item ? new Vector2(pr.height * CardAspect, pr.height) : Vector2.zero;
			rt.anchorMin = new Vector2(a[0], a[1]);
			rt.anchorMax = new Vector2(a[2], a[3]);
			rt.localPosition = new Vector3(((a[0] + a[2]) / 2f - .5f) * pr.width, ((a[1] + a[3]) / 2f - .5f) * pr.height, 0f);
			string[] names = r.Length > 1 ? r[1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
			foreach (string name in names)
				go.AddComponent(types[name.TrimEnd('*')]);
			foreach (Graphic g in go.GetComponents<Graphic>())
				g.raycastTarget = g is TouchZone || go.GetComponent<Selectable>() != null || names.Contains(g.GetType().Name + "*");
		}

		// The gallery scrolls sideways: its content is as wide as its height times the cards' aspect times their count.
		ScrollRect scroll = root.Find("ScreenMain/ScrollRectCards").GetComponent<ScrollRect>();
		scroll.viewport = (RectTransform)scroll.transform.Find("Viewport");
		scroll.content = (RectTransform)scroll.viewport.Find("Content");
		scroll.vertical = false;
		AspectRatioFitter fitter = scroll.content.GetComponent<AspectRatioFitter>();
		fitter.aspectMode = AspectRatioFitter.AspectMode.HeightControlsWidth;
		fitter.aspectRatio = CardAspect;
		root.Find("ScreenMain/ImageLoading").GetComponent<Image>().sprite = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero);
		foreach (Toggle toggle in root.Find("ScreenGamble/PanelArea/GameSelector").GetComponentsInChildren<Toggle>(true))
			toggle.group = toggle.transform.parent.GetComponent<ToggleGroup>();

		var main = new GameObject("Main");
		main.SetActive(false);
		main.AddComponent<Main>();
		main.AddComponent<DEBUG>();
		// Main first, then the canvas: Main.Awake makes the data objects before anything else wakes, and both
		// Awakes (MainCanvas caching and hiding its screens) are done before the first Player.Frame runs Main.Start.
		main.SetActive(true);
		canvas.SetActive(true);
	}

	static string Up(string path)
	{
		int cut = path.LastIndexOf('/');
		return cut < 0 ? "" : path.Substring(0, cut).TrimStart('!');
	}

	static IEnumerable<string> Expand(string line)
	{
		int a = line.IndexOf('{'), b = line.IndexOf('}');
		if (a < 0)
			return new[] { line };
		string[] range = line.Substring(a + 1, b - a - 1).Split('-');
		return Enumerable.Range(int.Parse(range[0]), int.Parse(range[1]) - int.Parse(range[0]) + 1)
			.SelectMany(i => Expand(line.Substring(0, a) + i + line.Substring(b + 1)));
	}
}

// Stands in for the gallery content's layout group: the cards side by side, each an equal share of the content's width.
class Row : MonoBehaviour
{
	void Update()
	{
		Rect r = ((RectTransform)transform).rect;
		int n = transform.childCount;
		for (int i = 0; i < n; i++)
		{
			var item = (RectTransform)transform.GetChild(i);
			item.sizeDelta = new Vector2(r.width / n, item.sizeDelta.y);
			item.localPosition = new Vector3(r.xMin + r.width * (i + .5f) / n, 0f, 0f);
		}
	}
}

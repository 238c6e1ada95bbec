using UnityEngine;
using ExtensionMethods;
using System.Collections.Generic;

public class Card
{
	public AppConfig.gameDef[] games;
	public int level;
	public int cost;
	public Rect[] zones;

	public Card(AppConfig.gameDef[] defs)
	{
		games = defs;
		level = defs[0].level;
		zones = new Rect[defs.Length];
		float h = 1f / defs.Length;
		for (int i = 0; i < defs.Length; ++i)
		{
			cost += defs[i].cost;
			// One horizontal band per game, the first at the top.
			zones[i] = new Rect(0.1f, 1f - (i + 0.9f) * h, 0.8f, 0.8f * h);
		}
	}
}

public static class CardFactory
{
	static Dictionary<int, Card> _cards;
	public static Dictionary<int, Card> cards
	{
		get
		{
			if (null == _cards) Rebuild(Common.appConfig.cardData);
			return _cards;
		}
	}

	public static int cost;
	public static int winnings;

	public static void Rebuild(AppConfig.gameDef[] data)
	{
		List<AppConfig.gameDef> rows = new List<AppConfig.gameDef>(data);
		rows.Sort((a, b) => a.card != b.card ? a.card.CompareTo(b.card) : a.game.CompareTo(b.game));
		_cards = new Dictionary<int, Card>();
		for (int i = 0; i < rows.Count; )
		{
			int j = i;
			while (j < rows.Count && rows[j].card == rows[i].card) ++j;
			_cards[rows[i].card] = new Card(rows.GetRange(i, j - i).ToArray());
			i = j;
		}
	}

	public static Card getCard(int i)
	{
		return cards[i];
	}

	public static bool hasCard(int i)
	{
		return cards.ContainsKey(i);
	}

	public static void GenerateCard(int i)
	{
		Card card = getCard(i);
		cost = card.cost;
		winnings = 0;
		foreach (AppConfig.gameDef def in card.games)
		{
			Game game = new GamePoker();
			game.Deal(def);
			winnings += game.winnings;
		}
	}

	static Texture2D Blank(Rect r)
	{
		return new Texture2D(Mathf.Max(1, (int)r.width), Mathf.Max(1, (int)r.height));
	}

	public static Texture RenderExposed(int i, Rect r)
	{
		return Blank(r);
	}

	// The scratch layer: opaque until scratched away.
	public static RenderTexture RenderCovered(int i, Rect r)
	{
		RenderTexture rt = new RenderTexture(Mathf.Max(1, (int)r.width), Mathf.Max(1, (int)r.height), 0);
		rt.Clear(new Color(0.75f, 0.75f, 0.75f, 1f));
		return rt;
	}

	public static Texture2D RenderPreview(int i, Rect r)
	{
		return Blank(r);
	}
}

using UnityEngine;

public abstract class Game
{
	public class Symbol { public int frame; }
	public class Label { public string text; }
	public class Prize { public int amount; }
	public class Win
	{
		public void Add()
		{
			GameObject marker = new GameObject("Win");
			marker.SetActive(false);
			marker.transform.SetParent(MainCanvas.screenCard.transform.Find("Overlay"), false);
		}
	}

	// Hands per game: hand 0 to beat, then one hand with its prize for each of the others.
	public const int HANDS = 4;

	public Symbol[] symbols;
	public Label[] labels;
	public Prize[] prizes;
	public Win[] wins;
	public int prizeIndex = -1;
	public int[] prizeMultipliers;
	public int cost;

	public int prizeAmount(int i)
	{
		return cost * prizeMultipliers[i];
	}

	public int winnings { get { return -1 == prizeIndex ? 0 : prizeAmount(prizeIndex); } }

	public void Deal(AppConfig.gameDef def)
	{
		cost = def.cost;
		prizeMultipliers = def.prizeMultipliers;
		symbols = New<Symbol>(HANDS * 5);
		labels = New<Label>(HANDS);
		prizes = New<Prize>(HANDS - 1);
		wins = New<Win>(HANDS - 1);
		// Tier i comes with chance k/prizeOdds[i], k set so the expected prize is payout% of the cost.
		float sum = 0f;
		for (int i = 0; i < def.prizeOdds.Length; ++i)
			sum += (float)def.prizeMultipliers[i] / def.prizeOdds[i];
		float k = def.payout / 100f / sum, r = Random.value;
		prizeIndex = -1;
		for (int i = 0; i < def.prizeOdds.Length && -1 == prizeIndex; ++i)
		{
			float p = k / def.prizeOdds[i];
			if (r < p) prizeIndex = i;
			r -= p;
		}
		Generate();
	}

	static T[] New<T>(int n) where T : new()
	{
		T[] a = new T[n];
		for (int i = 0; i < n; ++i) a[i] = new T();
		return a;
	}

	protected abstract void Generate();
}

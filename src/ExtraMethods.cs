// The game's layout helpers (namespace ExtraMethods, used by ScreenEarnCoins).
using UnityEngine;

namespace ExtraMethods
{
	public static class LayoutExtensions
	{
		public static void maximise(this RectTransform rt)
		{
			rt.anchorMin = Vector2.zero;
			rt.anchorMax = Vector2.one;
			rt.offsetMin = Vector2.zero;
			rt.offsetMax = Vector2.zero;
		}

		public static void addChildAt(this Transform parent, Transform child, int index, bool worldPositionStays)
		{
			child.SetParent(parent, worldPositionStays);
			child.SetSiblingIndex(index);
		}
	}
}

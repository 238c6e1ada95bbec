/*
 * The write-only price property shows the formatted price and moves the price image's left anchor
 * further left as the value gets longer.
 */
using UnityEngine;
using UnityEngine.UI;

public class PriceTab : MonoBehaviour
{
	public int price { set {
		Transform compPrice = transform.Find("TextPrice");
		compPrice.GetComponent<Text>().text = UString.formatMoney(value, 0);

		// The left anchor depends on the price. For example, 500 gives 0.34, 5000 gives 0.13 and
		// 50000 gives 0.0.
		float start = 0.34f;
		if (value > 999) start = 0.13f;
		if (value > 9999) start = 0.0f;

		Transform compImage = transform.Find("ImagePrice");
		Vector2 p = compImage.GetComponent<RectTransform>().anchorMin;
		p.x = start;
		compImage.GetComponent<RectTransform>().anchorMin = p;
	}}
}

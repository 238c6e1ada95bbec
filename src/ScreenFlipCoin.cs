/*
 * Runs a double-or-nothing coin flip on the gamble screen's winnings. The outcome is chosen first,
 * and a sprite-sheet spin is then timed so its last frame shows the chosen side. The gamble button
 * only works while there are winnings, and the popup hides itself when the gamble or card screen
 * is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ScreenFlipCoin : MonoBehaviour {
	/// <summary>
	/// Sprite-sheet frames of the spinning coin; the middle frame is the win face and frame 0 the
	/// loss face.
	/// </summary>
	private Sprite[] frames;

	void Awake() {
		frames = Resources.LoadAll<Sprite>("Textures/coin/coin");
		transform.Find("ButtonGamble").GetComponent<Button>().onClick.AddListener (() => {OnClickedGamble();});
		// When you render a gamble scene, the popup will be enabled again
		gameObject.AddEventListener("OnEnable", onActivate);
	}
	void Start() {
		MainCanvas.screenGamble.AddEventListener("OnDisable", onDeactivate);
		MainCanvas.screenCard.AddEventListener("OnDisable", onDeactivate);
		// Initialize coin
		transform.Find("ImageCoin").GetComponent<Image>().sprite = frames[frames.Length / 2];
	}
	void onActivate(EventListenerArgs e = null) {
		// Gambling needs non-zero winnings, since doubling zero changes nothing.
		if (null != MainCanvas.screenGamble)
			transform.Find("ButtonGamble").GetComponent<Button>().interactable = 0 != MainCanvas.screenGamble.GetComponent<ScreenGamble>().winnings;
	}
	void onDeactivate(EventListenerArgs e) {
		// Reset images
		transform.Find("ImageCoin").GetComponent<Image>().sprite = frames[frames.Length / 2];
		gameObject.SetActive(false);
	}
	void OnClickedGamble() {
		transform.Find("ButtonGamble").GetComponent<Button>().interactable = false;
		AudioManager.PlayOneShot("Audio/piab_click");
		gameObject.DispatchEvent("play");
		StartCoroutine(Flip());
	}
	IEnumerator Flip() {
		yield return new WaitForSeconds(0.2f);
		AudioManager.PlayOneShot("Audio/toss");
		// Win chance is flipCoinRTP / 2: a value of 0.96 gives 0.48.
		bool win = Random.value > 1 - Common.appConfig.flipCoinRTP / 2;
		int side = win ? frames.Length / 2 : 0;
		float anim = Random.Range(240, 480);
		
		Image coin = transform.Find("ImageCoin").GetComponent<Image>();
		while (0f < anim) {
			// Decrements shrink as anim falls, so the spin slows down before it stops.
			anim = Mathf.Max(0f, anim - Mathf.Sqrt(anim) * .4f - 1f);
			// Every 60 units of anim cycles the whole sheet once; at anim 0 the frame is the
			// chosen side.
			int frame = ((int)anim * frames.Length / 60);
			coin.sprite = frames[(side + frame) % frames.Length];
			yield return new WaitForFixedUpdate();
		}
		MainCanvas.screenGamble.GetComponent<ScreenGamble>().winnings *= win ? 2 : 0;
	}
}

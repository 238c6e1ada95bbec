/*
 * Runs a gamble on the winnings held by ScreenGamble. A click picks a multiplier, flashes ImageWin
 * images one at a time with a sound, settles on the image for that multiplier, and multiplies the
 * winnings by it. The button is enabled on activation only when winnings are non-zero, and this
 * screen hides itself when the gamble or card screen is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ScreenLinkDink : MonoBehaviour {

	private GameObject[] _wins	= null;
	private GameObject[] wins {
		get {
			return _wins != null ? _wins :
				_wins = gameObject.FindChildGameObjectsWithName("ImageWin");
		}
	}

	private GameObject[] _prizes = null;
	private GameObject[] prizes {
		get {
			return _prizes != null ? _prizes :
				_prizes = gameObject.FindChildGameObjectsWithName("PrizeMultiple");
		}
	}

	/// <summary>
	/// Relative weights for multipliers 0 to 5, indexed by multiplier. Weight 0 means the weighted
	/// loop in getMultiplier never returns 0 itself.
	/// </summary>
	private static float[] PRIZE_PROBABILITY	= {0,0.33333334f,0.16666667f,0.083333336f,0.0625f, 0.041666668f};
	private static float  PRIZE_PROBABILITY_TOTAL = SUM(PRIZE_PROBABILITY);

	void Awake() {
		transform.Find("ButtonGamble").GetComponent<Button>().onClick.AddListener(()=>{
			OnClickedGamble();
		});
		gameObject.AddEventListener("OnEnable", onActivate);
	}

	void Start() {
		MainCanvas.screenGamble.AddEventListener("OnDisable", onDeactivate);
		MainCanvas.screenCard.AddEventListener("OnDisable", onDeactivate);
	}

	void onActivate(EventListenerArgs e=null) {
		if(null != MainCanvas.screenGamble) {
			transform.Find("ButtonGamble").GetComponent<Button>().interactable = MainCanvas.screenGamble.GetComponent<ScreenGamble>().winnings != 0;
		}
	}

	void OnClickedGamble() {
		transform.Find("ButtonGamble").GetComponent<Button>().interactable = false;
		AudioManager.PlayOneShot("Audio/piab_click");
		gameObject.DispatchEvent("play");
		StartCoroutine(Play());
	}

	void onDeactivate(EventListenerArgs e) {
		gameObject.SetActive(false);
	}

	IEnumerator Play() {
		int winningMultiplier = getMultiplier();
		int winningMultiplierIndex = -1;
		switch(winningMultiplier) {
		// Maps the multiplier to the ImageWin index that shows it, with 0 and 2 split randomly
		// over several images. Indices reach 8, so at least nine images are needed.
		case 0: winningMultiplierIndex = (UnityEngine.Random.Range(0,2) == 0) ? 0 : 2; break;
		case 1: winningMultiplierIndex = 7; break;
		case 2: switch(UnityEngine.Random.Range(0,3)) {
			case 0: winningMultiplierIndex = 1; break;
			case 1: winningMultiplierIndex = 6; break;
			case 2: winningMultiplierIndex = 8; break;
			} break;
		case 3: winningMultiplierIndex = 3; break;
		case 4: winningMultiplierIndex = 5; break;
		case 5: winningMultiplierIndex = 4; break;
		}

		for(int i = 0; i < wins.Length; i++) {
			wins[i].SetActive(false);
		}

		yield return new WaitForSeconds(0.1f);
		int prize = UnityEngine.Random.Range(0, wins.Length);
		for(int i = 0; i < 9; i++) {
			wins[prize].SetActive(true);
			AudioManager.PlayOneShot("Audio/match");
			yield return new WaitForSeconds(0.15f + i*0.02f);
			wins[prize].SetActive(false);
		
			int last = prize;
			// Each step moves to a different image. On step 7 it also avoids the winning image, so
			// the last flash before the reveal is not the winner. This needs at least two images.
			while(prize == last || i == 7 && prize == winningMultiplierIndex) {
				prize = (last + UnityEngine.Random.Range(1, wins.Length)) % wins.Length;
			}
		}
		wins[winningMultiplierIndex].SetActive(true);
		AudioManager.PlayOneShot("Audio/match");

		MainCanvas.screenGamble.GetComponent<ScreenGamble>().winnings *= winningMultiplier;
	}

	private static float SUM(float[] a) {
		float sum = 0; for(int i = 0; i < a.Length; i++) sum += a[i]; return sum;
	}
	
	private int getMultiplier() {
		// The weighted pick runs with probability linkDinkRTP/2 (RTP 1 needs a value above 0.5);
		// otherwise the multiplier is 0. Example: x=0.4 of a 0.677 total passes index 0, drops
		// 0.333 at index 1, and then 0.067 < 0.167 returns 2.
		if(UnityEngine.Random.value > 1f - Common.appConfig.linkDinkRTP / 2f) {
			float x = UnityEngine.Random.value * PRIZE_PROBABILITY_TOTAL;
			for(int i = 0; i < PRIZE_PROBABILITY.Length; i++) {
				if(x < PRIZE_PROBABILITY[i]) return i;
				x -= PRIZE_PROBABILITY[i];
			}
		}
		return 0;
	}
}

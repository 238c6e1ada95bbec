/*
 * Plays the high/low card game inside the gamble screen: the player bets high or low, and the
 * round doubles the gamble screen's winnings or sets them to zero. The outcome is drawn first from
 * the configured return-to-player rate. Then two cards are dealt face down and turned over, with
 * values picked to fit that outcome. The buttons are re-enabled when an "OnEnable" event is
 * dispatched on this object, and the screen hides itself when the gamble or card screen is
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenHighLow: MonoBehaviour {

    /// <summary>
    /// Indexed by card value. Slots 1 to 13 are loaded, Deal reads only 2 to 13, and slot 0 stays
    /// empty.
    /// </summary>
    private Sprite[] cards = new Sprite[14];
    private Sprite card_reverse;

    private bool gambleHigh;

    void Awake() {
        card_reverse = Resources.Load<Sprite>("Textures/playing_cards/playing_card_0015");

		for (int i = 1, n = 13; i <= n; ++i)
		{
			cards[i] = Resources.Load<Sprite>("Textures/playing_cards/playing_card_" + i.ToString("0000"));
		}

		transform.Find("ButtonGambleLow").GetComponent<Button>().onClick
            .AddListener(() => OnClickedGambleLow());

        transform.Find("ButtonGambleHigh").GetComponent<Button>().onClick
            .AddListener(() => OnClickedGambleHigh());

        // ScreenGamble dispatches this whenever winnings is set, so a finished round refreshes the
        // buttons.
        this.AddEventListener("OnEnable", onActivate);
    }

    void Start() {
        MainCanvas.screenGamble.AddEventListener("OnDisable", onDeactivate);
        MainCanvas.screenCard.AddEventListener("OnDisable", onDeactivate);
    }

    private void onActivate(EventListenerArgs e = null) {
        if (null != MainCanvas.screenGamble) {
            // With zero winnings there is nothing to bet, so both buttons stay off.
            EnableUI = !(MainCanvas.screenGamble.GetComponent<ScreenGamble>().winnings == 0);
        }
    }

    private void OnClickedGambleLow() {
        gambleHigh = false;
        EnableUI = false;
        AudioManager.PlayOneShot("Audio/piab_click");
        this.DispatchEvent("play");
        StartCoroutine(Deal());

        // Runs after EnableUI(false) has reset both disabled colours to gray, so the chosen button
        // stands out in a lighter gray during the deal.
        ColorBlock cb = transform.Find("ButtonGambleLow").GetComponent<Button>().colors;
        cb.disabledColor = new Color(0.85f, 0.85f, 0.85f);
        transform.Find("ButtonGambleLow").GetComponent<Button>().colors = cb;
    }

    private void OnClickedGambleHigh() {
        gambleHigh = true;
        EnableUI = false;
        AudioManager.PlayOneShot("Audio/piab_click");
        this.DispatchEvent("play");
        StartCoroutine(Deal());

        ColorBlock cb = transform.Find("ButtonGambleHigh").GetComponent<Button>().colors;
        cb.disabledColor = new Color(0.85f, 0.85f, 0.85f);
        transform.Find("ButtonGambleHigh").GetComponent<Button>().colors = cb;
    }

    /// <summary>
    /// The Low button's colour block is copied onto both buttons, which wipes any highlight from a
    /// previous pick.
    /// </summary>
    private bool EnableUI {

        set {

            transform.Find("ButtonGambleLow").GetComponent<Button>().interactable = value;
            transform.Find("ButtonGambleHigh").GetComponent<Button>().interactable = value;

            ColorBlock cb = transform.Find("ButtonGambleLow").GetComponent<Button>().colors;

            cb.disabledColor = Color.gray;

            transform.Find("ButtonGambleLow").GetComponent<Button>().colors = cb;
            transform.Find("ButtonGambleHigh").GetComponent<Button>().colors = cb;
        }
    }

    private void onDeactivate(EventListenerArgs e) {
        this.gameObject.SetActive(false);
    }

    private System.Collections.IEnumerator Deal() {

        // The payout is double or nothing, so winning with probability RTP/2 returns RTP on
        // average. An RTP of 0.96 gives a threshold of 0.52, or about a 48% chance.
        bool win = Random.value > (1f - Common.appConfig.highLowRTP / 2f);

        yield return new WaitForSeconds(0.2f);

        AudioManager.PlayOneShot("Audio/cardTakeOutPackage1");
        transform.Find("ImageCardDealer").gameObject.SetActive(false);
        transform.Find("ImageCardPlayer").gameObject.SetActive(false);

        yield return new WaitForSeconds(0.4f);

        transform.Find("ImageCardDealer").gameObject.SetActive(true);
        // Random.Range with ints excludes the upper bound, so one of the place sounds 1 to 4 is
        // picked.
        AudioManager.PlayOneShot("Audio/cardPlace" + Random.Range(1, 5));
        transform.Find("ImageCardDealer").GetComponent<Image>().sprite = card_reverse;

        yield return new WaitForSeconds(0.8f);

        transform.Find("ImageCardPlayer").gameObject.SetActive(true);
        AudioManager.PlayOneShot("Audio/cardPlace" + Random.Range(1, 5));
        transform.Find("ImageCardPlayer").GetComponent<Image>().sprite = card_reverse;

        yield return new WaitForSeconds(0.8f);

        AudioManager.PlayOneShot("Audio/cardSlide" + Random.Range(1, 5));

        // gambleHigh ^ win is true when the player's card must be lower, so the dealer card is 3..13
        // to leave room below; otherwise 2..12 leaves room above. The bounds keep the two cards
        // from ever matching.
        int card = ((gambleHigh ^ win) ? Random.Range(3, 14) : Random.Range(2, 13));
        transform.Find("ImageCardDealer").GetComponent<Image>().sprite = cards[card];

        yield return new WaitForSeconds(0.8f);

        AudioManager.PlayOneShot("Audio/cardSlide" + Random.Range(1, 5));

        // Betting high and losing takes the lower branch: a dealer 3 leaves Range(2, 3), which can
        // only give 2. On the upper branch, a dealer 12 can only give 13.
        card = ((gambleHigh ^ win) ? Random.Range(2, card) : Random.Range(card + 1, 14));
        transform.Find("ImageCardPlayer").GetComponent<Image>().sprite = cards[card];

        yield return new WaitForSeconds(0.5f);

        // This triggers ScreenGamble's setter, which animates the result and dispatches "OnEnable"
        // back here to refresh the buttons.
        MainCanvas.screenGamble.GetComponent<ScreenGamble>().winnings
            = MainCanvas.screenGamble.GetComponent<ScreenGamble>().winnings * ((win) ? 2 : 0);
    }
}

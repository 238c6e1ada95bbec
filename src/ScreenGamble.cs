/*
 * Runs the gamble screen that holds a pending prize. Setting winnings updates the amount, the
 * win/lose banner, the collect/quit button and the game tabs, then shows the screen. One of four
 * gamble game screens is active at a time, picked by a toggle row whose choice is saved in app
 * data. A game's "play" event hides the tabs and collect button for the round, and the game writes
 * the result back through winnings. Collecting moves the prize into the user's money and
 * experience and closes the screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenGamble: MonoBehaviour {

    private int _winnings;
    private int consecutiveGambleCount = 0;
    private Coroutine fnSpinMoney;
    public int winnings {

        get {
            return _winnings;
        }

        // Order matters here. The spin starts from the old _winnings before it is overwritten.
        // SetActive(true) comes last, so a hidden screen's OnEnable reruns SelectGame after the
        // panel is already filled in.
        set {

            if (this.gameObject.activeSelf) {
                if (null != fnSpinMoney) {
                    StopCoroutine(fnSpinMoney);
                }
                fnSpinMoney = StartCoroutine(SpinMoney(_winnings, value, 20));
            }

            _winnings = value;

            if (this.gameObject.activeSelf) {
                // The ternary binds looser than +, so a win plays win_0 and a loss picks lose_0 or
                // lose_1 with even odds.
                AudioManager.PlaySound(((value > 0) ? "Audio/win_0" : "Audio/lose_" +
                                        ((Random.value < 0.5f) ? 0 : 1)));
                transform.Find("PanelArea/TextWinner").GetComponent<Text>().text = (value > 0)
                                                                                 ? "YOU'RE A WINNER!!!"
                                                                                 : "YOU'RE A LOSER!!!";
            } else {
                transform.Find("PanelArea/TextWinner").GetComponent<Text>().text = "CHOOSE GAME..";
            }

            transform.Find("PanelArea/TextWinner").gameObject.SetActive(true);
            transform.Find("PanelArea/TextAmount").GetComponent<Text>().text = UString.formatMoney(value);
            transform.Find("ButtonCollect").gameObject.SetActive(true);
            transform.Find("ButtonCollect/TextCollect").gameObject.SetActive(value > 0);
            transform.Find("ButtonCollect/ImageCollect").gameObject.SetActive(value > 0);
            transform.Find("ButtonCollect/ImageQuit").gameObject.SetActive(value == 0);

            // Lets the current game re-read winnings. ScreenHighLow, for one, turns its buttons
            // back on only while winnings is nonzero.
            if (null != gambleGame) {
                gambleGame.DispatchEvent("OnEnable");
            }

            enableTabs = value > 0;

            this.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Write-only. Locks all four game toggles together, so the game can't be switched during a
    /// round or while winnings is zero.
    /// </summary>
    private bool enableTabs {

        set {
            transform.Find("PanelArea/GameSelector/Game1").GetComponent<Toggle>().interactable = value;
            transform.Find("PanelArea/GameSelector/Game2").GetComponent<Toggle>().interactable = value;
            transform.Find("PanelArea/GameSelector/Game3").GetComponent<Toggle>().interactable = value;
            transform.Find("PanelArea/GameSelector/Game4").GetComponent<Toggle>().interactable = value;
        }
    }

    void Awake() {

        transform.Find("ButtonCollect").GetComponent<Button>().onClick
            .AddListener(() => OnClickedCollect());

        // onValueChanged also fires when a toggle turns off; only the turn-on call selects a game.
        transform.Find("PanelArea/GameSelector/Game1").GetComponent<Toggle>().onValueChanged
            .AddListener((isSelected) => { if (isSelected) OnClickedToggle(1); });

        transform.Find("PanelArea/GameSelector/Game2").GetComponent<Toggle>().onValueChanged
            .AddListener((isSelected) => { if (isSelected) OnClickedToggle(2); });

        transform.Find("PanelArea/GameSelector/Game3").GetComponent<Toggle>().onValueChanged
            .AddListener((isSelected) => { if (isSelected) OnClickedToggle(3); });

        transform.Find("PanelArea/GameSelector/Game4").GetComponent<Toggle>().onValueChanged
            .AddListener((isSelected) => { if (isSelected) OnClickedToggle(4); });
    }

    /// <summary>
    /// The same-index check drops the callback that SelectGame itself triggers by setting isOn.
    /// </summary>
    private void OnClickedToggle(int game) {
        if (game == gameIndex) {
            return;
        }
        AudioManager.PlayOneShot("Audio/piab_click");
        SelectGame(game);
    }

    private int gameIndex = 0;
    private GameObject gambleGame;

    private void SelectGame(int game) {

        if (game == gameIndex) {
            return;
        }

        // gameIndex is stored before isOn is set below, so the re-entrant OnClickedToggle sees the
        // same index and returns. Out-of-range input is clamped: 7 becomes 4 and -2 becomes 1.
        gameIndex = Mathf.Clamp(game, 1, 4);

        Common.appData.gambleGameIndex = gameIndex;

        transform.Find("PanelArea/GameSelector/Game" + gameIndex).GetComponent<Toggle>().isOn = true;

        if (null != gambleGame) {
            gambleGame.SetActive(false);
        }

        switch (gameIndex) {
        case 1:
            gambleGame = MainCanvas.screenSlotMachine;
            break;
        case 2:
            gambleGame = MainCanvas.screenFlipCoin;
            break;
        case 3:
            gambleGame = MainCanvas.screenLinkDink;
            break;
        case 4:
            gambleGame = MainCanvas.screenHighLow;
            break;
        default:
            Debug.LogError("invalid gameIndex in ScreenGamble");
            break;
        }

        if (null != gambleGame) {
            gambleGame.SetActive(true);
        }
    }

    void Start() {
        MainCanvas.screenSlotMachine.AddEventListener("play", onPlay);
        MainCanvas.screenFlipCoin.AddEventListener("play", onPlay);
        MainCanvas.screenLinkDink.AddEventListener("play", onPlay);
        MainCanvas.screenHighLow.AddEventListener("play", onPlay);
        MainCanvas.screenCard.AddEventListener("OnDisable", close);
    }

    /// <summary>
    /// Resetting gameIndex to 0 keeps SelectGame's same-index return from skipping a stored game of
    /// 1 to 4, so that game's screen is shown again on every visit. The streak counts afresh per
    /// visit.
    /// </summary>
    void OnEnable() {
        consecutiveGambleCount = 0;
        gameIndex = 0;
        SelectGame(Common.appData.gambleGameIndex);
    }

    /// <summary>
    /// Keeps the best streak: the stored value is only ever raised.
    /// </summary>
    void OnDisable() {
        if (Common.userData.consecutiveGambleCount < consecutiveGambleCount) {
            Common.userData.consecutiveGambleCount = consecutiveGambleCount;
        }
    }

    /// <summary>
    /// Raised by a game when a round starts. The banner and collect button come back when the round
    /// sets winnings.
    /// </summary>
    private void onPlay(EventListenerArgs e) {
        enableTabs = false;
        transform.Find("PanelArea/TextWinner").gameObject.SetActive(false);
        transform.Find("ButtonCollect").gameObject.SetActive(false);
        ++consecutiveGambleCount;
        ++Common.userData.gambleCount;
    }

    private void OnClickedCollect() {
        AudioManager.PlayOneShot("Audio/piab_click");
        Common.userData.money = Common.userData.money + winnings;

        if (Common.userData.largestWin < winnings) {
            Common.userData.largestWin = winnings;
        }

		// Only profit above the card cost earns experience. With a cost of 20, a prize of 50 adds
		// 30 and a prize of 10 adds 0.
		Common.userData.experience = Common.userData.experience + Mathf.Max(0, winnings - CardFactory.cost);

        Common.userData.AwardWinBonus(winnings);
        close();
    }

    /// <summary>
    /// The optional argument lets this serve both as an event listener and as a direct call.
    /// </summary>
    private void close(EventListenerArgs e = null) {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Counts steps down, so the last frame shows dst exactly. d uses integer division: from 100 to
    /// 200 in 20 steps, d is -5 and the text reads 105, 110 … 200. From 0 to 15, d is 0 and 15
    /// shows on every frame.
    /// </summary>
    private System.Collections.IEnumerator SpinMoney(int src, int dst, int steps = 20) {
        int d = (src - dst) / steps;
        while (0 < steps--) {
            transform.Find("PanelArea/TextAmount").GetComponent<Text>().text = UString.formatMoney(dst + d * steps);
            yield return new WaitForFixedUpdate();
        }
    }
}

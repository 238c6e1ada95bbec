/*
 * Drives the persistent top bar: money, level, progress bar, membership icon, collect multiplier
 * and a paying-customer badge, plus buttons that open other screens. Its display fields are
 * write-only properties, filled from user data in Awake and afterwards by property listeners. A
 * countdown coroutine shows the time until free coins can be collected. Collecting stamps the
 * clock, whose listener restarts the countdown. Flash and spin coroutines animate changes, each
 * kept in a field so a new run can stop the old one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenInterface : MonoBehaviour {

    void Awake() {
        transform.Find("ButtonMembership").GetComponent<Button>().onClick
            .AddListener(() => OnClickedMembership());
        transform.Find("ButtonMoney").GetComponent<Button>().onClick
            .AddListener(() => OnClickedMoney());
        transform.Find("ButtonBuyCoins").GetComponent<Button>().onClick
            .AddListener(() => OnClickedBuyCoins());
        transform.Find("ButtonEarnCoins").GetComponent<Button>().onClick
            .AddListener(() => OnClickedEarnCoins());
        transform.Find("ButtonBack").GetComponent<Button>().onClick
            .AddListener(() => OnClickedBack());
        transform.Find("ButtonOptions").GetComponent<Button>().onClick
            .AddListener(() => OnClickedOptions());

        transform.Find("ButtonCollectCoins/Button").GetComponent<Button>().onClick
            .AddListener(() => OnClickedCollect());

        // Back starts disabled and is switched on only while the main screen is hidden.
        EnableBackButton(false);

        // Seeds the display through the setters; the listeners added below report only later
        // changes.
        membership = Common.userData.membershipLevel;
        multiplier = Common.userData.collectMultiple;
        money = Common.userData.money;
        progress = Common.userData.progress;
        level = Common.userData.unlockedLevel;
        payingCustomer = Common.userData.purchases > 0;

        Common.userData.addPropertyListener("collectMultiple", OnCollectMultipleChanged);
        Common.userData.addPropertyListener("membershipLevel", OnMembershipLevelChanged);
        Common.userData.addPropertyListener("money", OnMoneyChanged);
        Common.userData.addPropertyListener("experience", OnExperienceChanged);
        Common.userData.addPropertyListener("unlockedLevel", OnLevelChanged);
        Common.userData.addPropertyListener("clock", OnTimeCollectChanged);
        Common.userData.addPropertyListener("purchases", OnPurchaseMade);

        // Awake runs once per instance, so each creation of this bar counts as one session.
        ++Common.userData.sessions;

        StartCoroutine(UpdateTime());
        // PollMessages is called by name, so renaming it breaks this schedule with no compile
        // error. The first call comes after 5 s, then one every 5 s.
        InvokeRepeating("PollMessages", 5f, 5f);
    }

    /// <summary>
    /// Paired with OnDisable, so re-enabling the bar never stacks duplicate listeners on the main
    /// screen.
    /// </summary>
    void OnEnable() {
        MainCanvas.screenMain.AddEventListener("OnEnable", OnMainScreenEnabled);
        MainCanvas.screenMain.AddEventListener("OnDisable", OnMainScreenDisabled);
    }

    void OnDisable() {
        MainCanvas.screenMain.RemoveEventListener("OnEnable", OnMainScreenEnabled);
        MainCanvas.screenMain.RemoveEventListener("OnDisable", OnMainScreenDisabled);
    }

    private void OnMainScreenEnabled(EventListenerArgs e) {
        EnableBackButton(false);
    }

    private void OnMainScreenDisabled(EventListenerArgs e) {
        EnableBackButton(true);
    }

    private void EnableBackButton(bool bEnable = true) {
        transform.Find("ButtonBack").GetComponent<Button>().interactable = bEnable;
        // Both the Button and the TouchZone raycast are switched, so a disabled Back neither
        // reacts nor catches touches.
        transform.Find("ButtonBack").GetComponent<TouchZone>().raycastTarget = bEnable;
    }

    /// <summary>
    /// The collect button and the more-coins/countdown texts are mutually exclusive.
    /// </summary>
    private void EnableCollectButton(bool bEnable = true) {
        transform.Find("ButtonCollectCoins").gameObject.SetActive(bEnable);
        transform.Find("AreaCollectCoins/TextMoreCoins").gameObject.SetActive(!bEnable);
        transform.Find("AreaCollectCoins/TextTimeRemain").gameObject.SetActive(!bEnable);
    }

    /// <summary>
    /// true shows the plain icon and false the glow variant: level 3 loads membership_0003 or
    /// membership_0003_glow.
    /// </summary>
    private void EnableMembershipText(bool bEnable = true) {
        transform.Find("IconMembership").GetComponent<Image>().sprite
            = Resources.Load<Sprite>("Textures/membership/membership_" + Common.userData.membershipLevel.ToString("0000") + ((bEnable) ? string.Empty : "_glow"));
    }

    private int time {
        set {
            transform.Find("AreaCollectCoins/TextTimeRemain").GetComponent<Text>().text = UString.formatTime(value);
        }
    }

    private int money {
        set {
            transform.Find("TextMoney").GetComponent<Text>().text = UString.formatMoney(value, 0);
        }
    }

    private float progress {
        set {
            transform.Find("ProgressLevel/ImageLevelProgress").GetComponent<Image>().fillAmount = value;
        }
    }

    private int level {
        set {
            transform.Find("TextLevel").GetComponent<Text>().text = value.ToString();
        }
    }

    private int membership {
        set {
            transform.Find("IconMembership").GetComponent<Image>().sprite
                        = Resources.Load<Sprite>("Textures/membership/membership_" + value.ToString("0000"));
        }
    }

    private int multiplier {
        set {
            transform.Find("TextCoinsMultiplier").gameObject.SetActive(1 < value);
            // The text reads collectMultiple from user data, not value. The label shows only for
            // multiples above 1.
            transform.Find("TextCoinsMultiplier").GetComponent<Text>().text = "x" + Common.userData.collectMultiple;
        }
    }

    private bool payingCustomer {

        set {
            transform.Find("ImagePayingCustomer").gameObject.SetActive(value);
        }
    }

    private void OnClickedMoney() {
        MainCanvas.instance.DispatchEvent("OnResetUI");
        AudioManager.PlayOneShot("Audio/piab_click");
        MainCanvas.screenPopup.SetActive(true);
    }

    private void OnClickedBack() {
        MainCanvas.instance.DispatchEvent("OnResetUI");
        AudioManager.PlayOneShot("Audio/piab_click");
        MainCanvas.screenCard.SetActive(false);
        MainCanvas.screenMain.SetActive(true);
    }

    /// <summary>
    /// activeSelf is read before OnResetUI goes out, so the toggle follows the screen's state from
    /// before any reset listener runs.
    /// </summary>
    private void OnClickedButton(GameObject screen) {
        bool active = screen.activeSelf;
        AudioManager.PlayOneShot("Audio/piab_click");
        MainCanvas.instance.DispatchEvent("OnResetUI");
        screen.SetActive(!active);
    }

    private void OnClickedOptions() {
        OnClickedButton(MainCanvas.screenOptions);
    }

    private void OnClickedMembership() {
        OnClickedButton(MainCanvas.screenMembership);
    }

    private void OnClickedCollect() {
        MainCanvas.instance.DispatchEvent("OnResetUI");
        AudioManager.PlayOneShot("Audio/piab_click");
        // A collect value of 100 with a multiple of 3 adds 300. Writing the clock then fires
        // OnTimeCollectChanged, which restarts the countdown.
        Common.userData.money = Common.userData.money + (Common.appConfig.collect_value * Common.userData.collectMultiple);
        Common.userData.clock = Utils.TimeUTC;
    }

    private void OnClickedBuyCoins() {
        OnClickedButton(MainCanvas.screenBuyCoins);
    }

    private void OnClickedEarnCoins() {
        OnClickedButton(MainCanvas.screenEarnCoins);
    }

    private void OnMembershipLevelChanged(object sender, PropertyListenerArgs e) {
        membership = (int)e.NewValue;
    }

    private void OnCollectMultipleChanged(object sender, PropertyListenerArgs e) {
        multiplier = (int)e.NewValue;
    }

    private void OnMoneyChanged(object sender, PropertyListenerArgs e) {
        // The payout sound plays only on gains, while the spin runs in both directions.
        if ((int)e.NewValue > (int)e.OldValue) {
            AudioManager.PlaySound("Audio/payout");
        }
        if (null != fnSpinMoney) {
            StopCoroutine(fnSpinMoney);
        }
        fnSpinMoney = StartCoroutine(SpinMoney((int)e.OldValue, (int)e.NewValue, 30));
    }

    private void OnExperienceChanged(object sender, PropertyListenerArgs e) {
		// NewValue is unboxed as double, so experience must be stored as a double; a boxed int
		// would throw InvalidCastException here.
		progress = Common.appConfig.experience_to_progress((double)e.NewValue);
        // The level icon is optional; without it the animation is skipped.
        if (null != transform.Find("IconLevel")) {
            transform.Find("IconLevel").GetComponent<Animator>().Play("level_anim");
        }
    }

    private void OnLevelChanged(object sender, PropertyListenerArgs e) {
        level = (int)e.NewValue;
        if (null != fnFlashLevel) {
            StopCoroutine(fnFlashLevel);
        }
        fnFlashLevel = StartCoroutine(FlashLevel(3f, 0.25f));
    }

    private void OnPurchaseMade(object sender, PropertyListenerArgs e) {
        payingCustomer = (int)e.NewValue > 0;
    }


    private Coroutine fnFlashMembership;

    public bool flashMembership {

        // Stopping a run leaves the icon in whatever phase it reached, so false restores the plain
        // sprite explicitly.
        set {

            if (null != fnFlashMembership) {
                StopCoroutine(fnFlashMembership);
            }

            if (value) {
                fnFlashMembership = StartCoroutine(FlashMembership(5f, 0.25f));
            } else {
                EnableMembershipText(true);
            }
        }
    }

    private System.Collections.IEnumerator FlashMembership(float seconds = 5f, float freq = 0.25f) {

        // With the defaults n is 20, and the loop runs 21 times, from 20 down to 0. It ends on n =
        // 0, which is even, so the icon finishes plain.
        int n = (int)(seconds / freq);

        while (0 <= n) {
            EnableMembershipText((0 == (n & 1)));
            yield return new WaitForSeconds(freq);
            --n;
        }

        fnFlashMembership = null;
    }

    private Coroutine fnFlashMoney;

    public bool flashMoney {

        set {

            if (null != fnFlashMoney) {
                StopCoroutine(fnFlashMoney);
            }

            if (value) {
                fnFlashMoney = StartCoroutine(FlashMoney(5f, 0.25f));
            } else {
                transform.Find("TextMoney").gameObject.SetActive(true);
            }
        }
    }

    private System.Collections.IEnumerator FlashMoney(float seconds = 5f, float freq = 0.25f) {

        // As in FlashMembership, the text toggles every 0.25 s and the last pass (n = 0) leaves it
        // visible.
        int n = (int)(seconds / freq);

        while (0 <= n) {
            transform.Find("TextMoney").gameObject.SetActive((0 == (n & 1)));
            yield return new WaitForSeconds(freq);
            --n;
        }

        fnFlashMoney = null;
    }

    private Coroutine fnFlashLevel;

    private System.Collections.IEnumerator FlashLevel(float seconds = 3f, float freq = 0.25f) {

		// 3 s / 0.25 s gives n = 12. Odd passes fill the bar and light the glow, and the final
		// pass (n = 0) restores the real progress with the glow off.
		int n = (int)(seconds/freq);

        while (0 <= n) {
            bool bFlash = (1 == (n & 1));
            progress = ((bFlash) ? 1f : Common.userData.progress);
            transform.Find("ProgressLevel/ImageLevelGlow").gameObject.SetActive(bFlash);
            yield return new WaitForSeconds(freq);
            --n;
        }

        fnFlashLevel = null;
    }

    private void OnTimeCollectChanged(object sender, PropertyListenerArgs e) {
        // Only a clock that moves forward starts a new countdown.
        if ((int)e.NewValue > (int)e.OldValue) {
            StartCoroutine(UpdateTime());
        }
    }

    private Coroutine fnSpinMoney;

    /// <summary>
    /// Works like the gamble screen's spin. From 1000 to 1300 in 30 steps, d is -10 and the text
    /// shows 1010 … 1300; the last frame is always dst.
    /// </summary>
    private System.Collections.IEnumerator SpinMoney(int src, int dst, int steps = 30) {
        int d = (src - dst) / steps;
        while (0 < steps--) {
            money = dst + d * steps;
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Re-reads remain every second instead of fixing an end time, so any change to it shows within
    /// a second. The collect button appears once remain reaches zero or below.
    /// </summary>
    private System.Collections.IEnumerator UpdateTime() {

        EnableCollectButton(false);

        while (true) {
            int remain = Common.userData.remain;
            this.time = remain;
            if (remain <= 0) {
                break;
            }

            yield return new WaitForSeconds(1f);
        }

        EnableCollectButton(true);
    }

    private void PollMessages() {
        Common.appData.processMessageQueue();
    }
}

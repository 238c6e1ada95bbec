/*
 * A scratch-card screen. When it is enabled, Pump first shows any queued popups, then Renew wipes
 * the card and schedules GenerateCard, which renders the exposed and covered layers and enables
 * input. Pointer events from an EventTrigger go to HandleTouch, which works only while input is
 * enabled and no overlay screen holds focus; strokes erase the covered RenderTexture, and the
 * first stroke or a still hold charges the card once. When the card's zones are nearly clear,
 * input is disabled and ShowWins reveals the overlay, then opens a win or lose screen whose
 * closing calls Pump for the next card.
 */
using UnityEngine;
using UnityEngine.UI;
using ExtensionMethods;
using System.Collections;
using UnityEngine.EventSystems;
using System.Collections.Generic;


public class ScreenCard : MonoBehaviour
{
    private int nCardIndex;
    /// <summary>
    /// Setting the index rebuilds the card only while input is enabled; otherwise the new value is
    /// just stored, and the next GenerateCard reads nCardIndex.
    /// </summary>
    public int CardIndex
    {
        get
        {
            return nCardIndex;
        }
        set
        {
            nCardIndex = value;

            if (!inputEnabled)
            {
                return;
            }

            Renew();
        }
    }

    /// <summary>
    /// moved is set by the first real stroke of a gesture and ends CheckHeld; timeStart is when the
    /// gesture's first finger went down; paid limits pay to one charge per card and is reset by
    /// GenerateCard.
    /// </summary>
    private bool moved = false;
    private float timeStart = 0f;
    private bool paid = false;

    /// <summary>
    /// Pointer down, drag and up each call OnTouchEvent, which reads the raw Input state rather
    /// than the event data.
    /// </summary>
    void Awake()
    {
        EventTrigger iTrigger = gameObject.AddComponent<EventTrigger>();

        iTrigger.triggers.Add(CreateEventTriggerEntry(EventTriggerType.PointerDown, e => OnTouchEvent(e)));
        iTrigger.triggers.Add(CreateEventTriggerEntry(EventTriggerType.Drag, e => OnTouchEvent(e)));
        iTrigger.triggers.Add(CreateEventTriggerEntry(EventTriggerType.PointerUp, e => OnTouchEvent(e)));
    }

    /// <summary>
    /// While any of these four screens is enabled, this card loses focus, which blocks raycasts and
    /// clears touches; disabling that screen restores focus.
    /// </summary>
    void Start()
    {
        MainCanvas.screenMembership.AddEventListener("OnEnable", OnLoseFocus);
        MainCanvas.screenMembership.AddEventListener("OnDisable", OnGainFocus);

        MainCanvas.screenBuyCoins.AddEventListener("OnEnable", OnLoseFocus);
        MainCanvas.screenBuyCoins.AddEventListener("OnDisable", OnGainFocus);

        MainCanvas.screenEarnCoins.AddEventListener("OnEnable", OnLoseFocus);
        MainCanvas.screenEarnCoins.AddEventListener("OnDisable", OnGainFocus);

        MainCanvas.screenOptions.AddEventListener("OnEnable", OnLoseFocus);
        MainCanvas.screenOptions.AddEventListener("OnDisable", OnGainFocus);
    }

    /// <summary>
    /// The covered layer's texture is read as a RenderTexture, and scratching draws straight into
    /// it.
    /// </summary>
    private RenderTexture covered { get { return transform.Find("ImageCovered").GetComponent<RawImage>().texture as RenderTexture; } }

    /// <summary>
    /// Money drops and experience rises by the same cost, and playCount goes up by one; repeat
    /// calls do nothing until GenerateCard resets paid.
    /// </summary>
    private void pay()
    {
        if (paid)
        {
            return;
        }

        paid = true;

        Common.userData.money -= CardFactory.cost;
        Common.userData.experience += CardFactory.cost;
        Common.userData.playCount += 1;
    }

    /// <summary>
    /// Cancelling before the 0.05 second Invoke means repeated calls within that window build only
    /// one card; hintActive restarts the finger-prompt timer.
    /// </summary>
    public void Renew()
    {
        Wipe();
        CancelInvoke("GenerateCard");
        Invoke("GenerateCard", 0.05f);

        hintActive = true;
    }

    /// <summary>
    /// If DisplayMessage.Pump returns a popup, renewal waits for it to close and OnPopupClosed
    /// calls Pump again, so queued popups appear one after another before the card is renewed.
    /// </summary>
    private void Pump()
    {
        GameObject iPopup = DisplayMessage.Pump();

        if (null != iPopup)
        {
            iPopup.AddEventListener("OnClose", OnPopupClosed);
            return;
        }

        Renew();
    }

    void OnPopupClosed(EventListenerArgs e)
    {
        if (null != (e.target as GameObject))
        {
            (e.target as GameObject).RemoveEventListener("OnClose", OnPopupClosed);
        }

        Pump();
    }

    /// <summary>
    /// Stale touches from an earlier activation are cleared before messages are shown or the card
    /// is renewed.
    /// </summary>
    void OnEnable()
    {
        _touches.Clear();

        if (DEBUG.SIMULATE)
        {
            StartCoroutine(Simulate());
        }

        Pump();
    }

    /// <summary>
    /// Setting inputEnabled to false also blocks raycasts and stops the scratch sound through
    /// interactive.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();

        hintActive = false;
        inputEnabled = false;
    }

    private void OnLoseFocus(EventListenerArgs e)
    {
        isFocussed = false;
    }

    private void OnGainFocus(EventListenerArgs e)
    {
        isFocussed = true;
    }

    /// <summary>
    /// Focus and input enablement are tracked separately; interactive is true only when both hold.
    /// </summary>
    private bool _focussed = true;

    private bool isFocussed
    {
        get
        {
            return _focussed;
        }
        set
        {
            _focussed = value;
            interactive = value;
        }
    }

    private bool _inputEnabled = false;
    private bool inputEnabled
    {
        get
        {
            return _inputEnabled;
        }
        set
        {
            _inputEnabled = value;
            interactive = value;
        }
    }

    /// <summary>
    /// The setter ignores value and re-reads the getter, so assigning isFocussed or inputEnabled
    /// applies their combined state. Each assignment also clears tracked touches and stops the
    /// scratch sound, which ends any gesture in progress.
    /// </summary>
    private bool interactive
    {
        get
        {
            return inputEnabled && isFocussed;
        }
        set
        {
            GetComponent<CanvasGroup>().blocksRaycasts = interactive;

            hintActive = interactive;

            _touches.Clear();

            AudioManager.StopSound("Audio/scratch");
        }
    }

    private Coroutine fnCheckHeld;
    private void StopCheckHeld()
    {
        if (null == fnCheckHeld)
        {
            return;
        }

        StopCoroutine(fnCheckHeld);
        fnCheckHeld = null;
    }

    /// <summary>
    /// Runs every frame after a gesture starts. If the finger stays down for more than one second
    /// without a stroke, the card is charged, the whole cover is cleared and the wins are shown. A
    /// stroke ends the loop with no effect.
    /// </summary>
    private IEnumerator CheckHeld()
    {
        while (false == moved)
        {
            if ((Time.unscaledTime - timeStart) > 1f)
            {
                pay();

                inputEnabled = false;
                covered.Clear(new Color(0f, 0f, 0f, 0f));

                StopShowWins();
                fnShowWins = StartCoroutine("ShowWins");

                yield break;
            }

            yield return null;
        }

        fnCheckHeld = null;
    }

    private EventTrigger.Entry CreateEventTriggerEntry(EventTriggerType type, EventDelegate func)
    {
        EventTrigger.Entry iEventTriggerEntry = new EventTrigger.Entry();
        iEventTriggerEntry.eventID = type;
        iEventTriggerEntry.callback.AddListener((eventData) => { func(eventData); });
        return iEventTriggerEntry;
    }

    private delegate void EventDelegate(BaseEventData e);

    /// <summary>
    /// Real touches are forwarded with their finger ids. With no touches, the left mouse button
    /// acts as finger id 10, and Moved or Stationary is chosen by whether either mouse axis changed
    /// this frame.
    /// </summary>
    private void OnTouchEvent(BaseEventData e)
    {
        foreach (Touch iTouch in Input.touches)
        {
            HandleTouch(iTouch.fingerId, iTouch.position, iTouch.phase);
        }

        if (0 == Input.touchCount)
        {
            if (Input.GetMouseButtonDown(0))
            {
                HandleTouch(10, Input.mousePosition, TouchPhase.Began); 
            }

            if (Input.GetMouseButton(0))
            {
                if (0 != Input.GetAxis("Mouse X") || 0 != Input.GetAxis("Mouse Y"))
                {
                    HandleTouch(10, Input.mousePosition, TouchPhase.Moved);
                }
            }

            if (Input.GetMouseButton(0) && 0 == Input.GetAxis("Mouse X") && 0 == Input.GetAxis("Mouse Y"))
            {
                HandleTouch(10, Input.mousePosition, TouchPhase.Stationary);
            }

            if (Input.GetMouseButtonUp(0))
            {
                HandleTouch(10, Input.mousePosition, TouchPhase.Ended);
            }
        }
    }

    /// <summary>
    /// All input is dropped while not interactive. Canceled phases match no case and are ignored.
    /// </summary>
    private void HandleTouch(int touchFingerId, Vector3 touchPosition, TouchPhase touchPhase)
    {
        if (!interactive)
        {
            return;
        }

        switch (touchPhase)
        {
            case TouchPhase.Began:
                touchBegin(touchFingerId, touchPosition);
                break;
            case TouchPhase.Moved:
                touchMove(touchFingerId, touchPosition);
                break;
            case TouchPhase.Stationary:
                touchStationary(touchFingerId, touchPosition);
                break;
            case TouchPhase.Ended:
                touchEnd(touchFingerId, touchPosition);
                break;
        }
    }

    /// <summary>
    /// Holds the last position of each active finger id. A finger scratches only if its Began
    /// landed inside the exposed image.
    /// </summary>
    private Dictionary<int, Vector3> _touches = new Dictionary<int, Vector3>();

    /// <summary>
    /// Presses outside the exposed image's rect are ignored. An unpaid card with money below cost
    /// opens the buy-coins screen instead. Only the first finger of a gesture starts the hold
    /// timer.
    /// </summary>
    private void touchBegin(int _touchid, Vector3 _point)
    {
        if (false == RectTransformUtility.RectangleContainsScreenPoint(transform.Find("ImageExposed").GetComponent<RectTransform>(), _point))
        {
            return;
        }

        hintActive = false;

        if (!paid && Common.userData.money < CardFactory.cost)
        {
            MainCanvas.screenBuyCoins.SetActive(true);
            return;
        }

        if (0 == _touches.Count)
        {
            moved = false;

            timeStart = Time.unscaledTime;
            StopCheckHeld();
            fnCheckHeld = StartCoroutine("CheckHeld");
        }

        _touches[_touchid] = _point;

        AudioManager.PlayOneShot("Audio/scratch", true);
    }

    /// <summary>
    /// The first movement charges the card. The pixel matrix maps the ImageCovered screen rect onto
    /// the render texture, so screen points land on matching texels. The line is 7% of screen
    /// height wide, so on a 1080-pixel-tall screen it is 75.6 pixels, and it is drawn with alpha
    /// zero. The previously active render target is restored afterwards.
    /// </summary>
    private void touchMove(int _touchid, Vector3 _point)
    {
        if (false == _touches.ContainsKey(_touchid))
        {
            return;
        }

        pay();

        AudioManager.PlayOneShot("Audio/scratch", true);

        if (_touches[_touchid] == _point)
        {
            return;
        }

        GLX.material_write_alpha.SetPass(0);

        RenderTexture iPreviousTarget = RenderTexture.active;
        RenderTexture.active = covered;

        GL.PushMatrix();
        Rect iScreenRect = transform.Find("ImageCovered").screen_rect();
        GL.LoadPixelMatrix(iScreenRect.xMin, iScreenRect.xMax, iScreenRect.yMin, iScreenRect.yMax);
        GLX.DrawLine(_touches[_touchid], _point, Screen.height * 0.07f, new Color(1f, 1f, 1f, 0f));
        GL.PopMatrix();

        RenderTexture.active = iPreviousTarget;

        _touches[_touchid] = _point;
        moved = true;
    }

    private void touchStationary(int _touchid, Vector3 _point)
    {
    }

    /// <summary>
    /// The gesture is judged only when its last finger lifts. A still press of at least 0.1 seconds
    /// clears the whole cover and charges the card. If the remaining alpha over the card's zones is
    /// then below 0.01, the card counts as scratched. For example, a still 0.5 second press pays,
    /// clears and gives 0, so ShowWins starts. The inputEnabled check returns early if input is
    /// already off.
    /// </summary>
    private void touchEnd(int _touchid, Vector3 _point)
    {
        if (false == _touches.ContainsKey(_touchid))
        {
            return;
        }

        _touches.Remove(_touchid);

        if (0 != _touches.Count)
        {
            return;
        }

        StopCheckHeld();

        AudioManager.StopSound("Audio/scratch");

        // Backdating the start by ten seconds makes any release without a stroke count as a
        // clearing press.
        if (DEBUG.SCRATCHING)
        {
            timeStart = Time.unscaledTime - 10f;
        }

        if (!moved && Time.unscaledTime - timeStart >= 0.1f)
        {
            pay();

            covered.Clear(new Color(0f, 0f, 0f, 0f));
        }

        if (covered.GetAlphaHistogram(CardFactory.getCard(CardIndex).zones) < 0.01f)
        {
            if (!inputEnabled)
            {
                return;
            }

            inputEnabled = false;

            StopShowWins();
            fnShowWins = StartCoroutine("ShowWins");
        }
    }

    /// <summary>
    /// Plays a click, hides this screen and shows the main screen.
    /// </summary>
    private void OnClickedClose()
    {
        AudioManager.PlayOneShot("Audio/piab_click", false);

        gameObject.SetActive(false);
        MainCanvas.screenMain.SetActive(true);
    }

    /// <summary>
    /// Write-only. Any assignment hides the prompt and cancels its timer; true schedules it again
    /// after 10 seconds, but only for card indexes up to 4.
    /// </summary>
    private bool hintActive
    {
        set
        {
            CancelInvoke("FingerPrompt");
            transform.Find("FingerPrompt").gameObject.SetActive(false);

            if (!value)
            {
                return;
            }

            if (CardIndex <= 4)
            {
                Invoke("FingerPrompt", 10f);
            }
        }
    }

    /// <summary>
    /// Shows the prompt and repeats every 10 seconds until the card is paid for.
    /// </summary>
    private void FingerPrompt()
    {
        if (paid)
        {
            return;
        }

        transform.Find("FingerPrompt").gameObject.SetActive(true);
        Invoke("FingerPrompt", 10f);
    }

    /// <summary>
    /// Stops the win reveal, destroys the overlay children, shows a white texture on the exposed
    /// image, and hides the cover, barcode and price tab.
    /// </summary>
    private void Wipe()
    {
        StopShowWins();

        foreach (Transform iTransform in transform.Find("Overlay"))
        {
            Destroy(iTransform.gameObject);
        }

        transform.Find("ImageExposed").GetComponent<RawImage>().texture = Texture2D.whiteTexture;
        transform.Find("ImageCovered").GetComponent<RawImage>().enabled = false;
        transform.Find("BarCode").gameObject.SetActive(false);
        transform.Find("PriceTab").gameObject.SetActive(false);
    }

    /// <summary>
    /// Both layers are rendered at their current screen rects. Input is enabled and paid is reset
    /// only after the card is fully built.
    /// </summary>
    private void GenerateCard()
    {
        CardFactory.GenerateCard(nCardIndex);

        transform.Find("PriceTab").GetComponent<PriceTab>().price = CardFactory.getCard(nCardIndex).cost;
        transform.Find("ImageExposed").GetComponent<RawImage>().texture = CardFactory.RenderExposed(nCardIndex, transform.Find("ImageExposed").screen_rect());
        transform.Find("ImageCovered").GetComponent<RawImage>().texture = CardFactory.RenderCovered(nCardIndex, transform.Find("ImageCovered").screen_rect());
        transform.Find("ImageCovered").GetComponent<RawImage>().enabled = true;
        transform.Find("BarCode").gameObject.SetActive(true);
        transform.Find("PriceTab").gameObject.SetActive(true);
        transform.Find("BarCode").GetComponent<BarCode>().Generate();

        Resources.UnloadUnusedAssets();

        inputEnabled = true;
        paid = false;
    }

    private Coroutine fnShowWins;
    private void StopShowWins()
    {
        if (null == fnShowWins)
        {
            return;
        }

        StopCoroutine(fnShowWins);
        fnShowWins = null;
    }

    /// <summary>
    /// Reveals each overlay child 0.2 seconds apart with a match sound, then waits 0.5 seconds.
    /// Nonzero winnings wait 0.7 seconds more and set them on the win screen; zero activates the
    /// lose screen. The listener added here starts the next card when that screen is disabled.
    /// </summary>
    private IEnumerator ShowWins()
    {
        foreach (Transform child in transform.Find("Overlay"))
        {
            yield return new WaitForSeconds(0.2f);

            child.gameObject.SetActive(true);
            AudioManager.PlaySound("Audio/match", false);
        }

        yield return new WaitForSeconds(0.5f);

        if (0 != CardFactory.winnings)
        {
            yield return new WaitForSeconds(0.7f);

            MainCanvas.screenResultWin.AddEventListener("OnDisable", onWinDeactivate);
            MainCanvas.screenResultWin.GetComponent<ScreenResultWin>().winnings = CardFactory.winnings;
        }
        else
        {
            MainCanvas.screenResultLose.AddEventListener("OnDisable", onLoseDeactivate);
            MainCanvas.screenResultLose.GetComponent<ScreenResultLose>().Activate();
        }

        fnShowWins = null;
    }

    private void onLoseDeactivate(EventListenerArgs e)
    {
        MainCanvas.screenResultLose.RemoveEventListener("OnDisable", onLoseDeactivate);

        Pump();
    }

    /// <summary>
    /// If the gamble screen is active when the win screen closes, the next card waits until that
    /// screen closes too.
    /// </summary>
    private void onWinDeactivate(EventListenerArgs e)
    {
        MainCanvas.screenResultWin.RemoveEventListener("OnDisable", onWinDeactivate);

        if (MainCanvas.screenGamble.activeSelf)
        {
            MainCanvas.screenGamble.AddEventListener("OnDisable", onGambleDeactivate);
        }
        else
        {
            Pump();
        }
    }

    private void onGambleDeactivate(EventListenerArgs e)
    {
        MainCanvas.screenGamble.RemoveEventListener("OnDisable", onGambleDeactivate);

        Pump();
    }

    static private int simulations = 0;

    /// <summary>
    /// Waits for a space release while interactive, then sets money to zero. Each frame until the
    /// mouse button is released, it charges a card, generates it, adds its winnings and reveals it,
    /// so money ends at the net result. It then builds a fresh card and restarts itself.
    /// </summary>
    private IEnumerator Simulate()
    {
        if (false == DEBUG.SIMULATE)
        {
            yield break;
        }

        while (!Input.GetKeyUp("space") || !interactive)
        {
            yield return null;
        }

        hintActive = false;

        simulations = 0;

        Common.userData.money = 0;

        while (!Input.GetMouseButtonUp(0))
        {
            Common.userData.money -= CardFactory.cost;
            Common.userData.experience += CardFactory.cost;

            Wipe();
            GenerateCard();

            Common.userData.money += CardFactory.winnings;

            covered.Clear(new Color(0f, 0f, 0f, 0f));
            foreach (Transform child in transform.Find("Overlay"))
            {
                child.gameObject.SetActive(true);
            }
            yield return null;
        }

        yield return null;

        Wipe();
        GenerateCard();

        StartCoroutine(Simulate());
    }
}

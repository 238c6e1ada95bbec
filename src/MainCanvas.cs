using UnityEngine;
using UnityEngine.EventSystems;

public class MainCanvas : MonoBehaviour
{
	/// <summary>
	/// Set in Awake. The camera property dereferences it, so it must not be used before
	/// MainCanvas.Awake runs.
	/// </summary>
	public static GameObject instance = null;
	public static GameObject screenSplash = null;
	public static GameObject screenWallpaper = null;
	public static GameObject screenInterface = null;
	public static GameObject screenMain = null;
	public static GameObject screenCard = null;
	public static GameObject screenResultWin = null;
	public static GameObject screenResultLose = null;
	public static GameObject screenGamble = null;
	public static GameObject screenSlotMachine = null;
	public static GameObject screenFlipCoin = null;
	public static GameObject screenLinkDink = null;
	public static GameObject screenHighLow = null;
	public static GameObject screenMembership = null;
	public static GameObject screenBuyCoins = null;
	public static GameObject screenEarnCoins = null;
	public static GameObject screenOptions = null;
	public static GameObject screenPopupWin = null;
	public static GameObject screenPopupLevel = null;
	public static GameObject screenPopupCard = null;
	public static GameObject screenPopup = null;
	public static GameObject screenLock = null;

	/// <summary>
	/// Created lazily by the camera getter and destroyed when camera is set to null.
	/// </summary>
	private static GameObject _renderer = null;
	
	// create rendering camera on demand
	public static Camera camera
	{				
		get
		{	// if renderer doesn't exist
			if (_renderer == null)
			{	// create new gameobject and set it as a child
				_renderer = new GameObject("renderer");
				// Passing false keeps the local transform, so the camera sits relative to the
				// canvas.
				_renderer.transform.SetParent(instance.transform, false);
				// move camera back
				_renderer.transform.Translate(0, 0, -1);				
				// create camera
				Camera cam = _renderer.AddComponent<Camera>();
				cam.clearFlags = CameraClearFlags.SolidColor; // clear to background color
				cam.backgroundColor = new Color(0.1f, 0.1f, 0.1f, 1);
				cam.orthographic = true;
				// The orthographic size is half the canvas height, so the view spans the full
				// height. For example, height 1920 gives size 960, and the shift below is 864
				// down.
				cam.orthographicSize = instance.GetComponent<RectTransform>().rect.height * 0.5f;
				// move view down slightly
				_renderer.transform.Translate(0, -instance.GetComponent<RectTransform>().rect.height * 0.45f, 0);
			}			
			// return camera		
			return _renderer.GetComponent<Camera>();
		}
		set
		{	// if set to null, screen was blanked
			// Any non-null value is ignored. Null tears the camera down only while the canvas is
			// active. DestroyImmediate makes _renderer compare equal to null at once, so the next
			// get builds a fresh camera.
			if (instance.activeSelf && value == null && _renderer != null)
			{	// don't use targettextures on the camera anymore
				_renderer.GetComponent<Camera>().targetTexture = null;
				// destroy renderer
				Object.DestroyImmediate(_renderer);
			}
		}
	}

	/// <summary>
	/// Every listed child must exist, or Awake throws. After caching, all children start hidden,
	/// and only EventSystem and Layout are switched back on.
	/// </summary>
	private void Awake()
	{
		// store canvas object
		instance = gameObject;

		// get ui components
		screenSplash = transform.Find("ScreenSplash").gameObject;
		screenWallpaper = transform.Find("ScreenWallpaper").gameObject;
		screenInterface = transform.Find("ScreenInterface").gameObject;
		screenMain = transform.Find("ScreenMain").gameObject;
		screenCard = transform.Find("ScreenCard").gameObject;
		screenResultWin = transform.Find("ScreenResultWin").gameObject;
		screenResultLose = transform.Find("ScreenResultLose").gameObject;
		screenGamble = transform.Find("ScreenGamble").gameObject;
		screenSlotMachine = transform.Find("ScreenSlotMachine").gameObject;
		screenFlipCoin = transform.Find("ScreenFlipCoin").gameObject;
		screenLinkDink = transform.Find("ScreenLinkDink").gameObject;
		screenHighLow = transform.Find("ScreenHighLow").gameObject;
		screenMembership = transform.Find("ScreenMembership").gameObject;
		screenBuyCoins = transform.Find("ScreenBuyCoins").gameObject;
		screenEarnCoins = transform.Find("ScreenEarnCoins").gameObject;
		screenOptions = transform.Find("ScreenOptions").gameObject;
		screenPopupWin = transform.Find("ScreenPopupWin").gameObject;
		screenPopupLevel = transform.Find("ScreenPopupLevel").gameObject;
		screenPopupCard = transform.Find("ScreenPopupCard").gameObject;
		screenPopup = transform.Find("ScreenPopup").gameObject;
		screenLock = transform.Find("ScreenLock").gameObject;
		
		// disable all children
		foreach (Transform child in transform)
			child.gameObject.SetActive(false);
		
		// reenable event system and layout
		transform.Find("EventSystem").gameObject.SetActive(true);
		transform.Find("Layout").gameObject.SetActive(true);
		
		// create pointer down handler
		EventTrigger.Entry pointerDown = new EventTrigger.Entry();
		// Any press the canvas receives broadcasts OnResetUI.
		pointerDown.eventID = EventTriggerType.PointerDown;
		pointerDown.callback.AddListener((eventData) => { OnTouch(eventData); });
		// add down event handler
		EventTrigger trigger = gameObject.AddComponent<EventTrigger>();
		trigger.triggers.Add(pointerDown);
	}
	
	private void OnTouch(BaseEventData e)
	{	// call generic global event if touched
		// Every listener for OnResetUI reacts, and ScreenBuyCoins hides itself in response.
		gameObject.DispatchEvent("OnResetUI");
	}
}

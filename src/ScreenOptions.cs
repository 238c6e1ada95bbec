/*
 * Drives the options screen: music and sound toggles written to userSettings, two buttons that
 * open configured URLs, and a text box whose entry is parsed by TextInputHandler and shown in its
 * placeholder. While the box has focus the main canvas switches to world space, and 8 seconds
 * without typing closes the box.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ScreenOptions : MonoBehaviour {

	void Awake() {
		music = Common.userSettings.music;
		sound = Common.userSettings.soundfx;
		
		// The toggles are set before their listeners are added, so setting the starting state
		// plays no click sound.
		transform.Find("ToggleMusic").GetComponent<Toggle>().isOn = Common.userSettings.music;
		transform.Find("ToggleSound").GetComponent<Toggle>().isOn = Common.userSettings.soundfx;

		transform.Find("ToggleMusic").GetComponent<Toggle>().onValueChanged.AddListener((bool state)=>{OnClickedToggleMusic(state);});
		transform.Find("ToggleSound").GetComponent<Toggle>().onValueChanged.AddListener((bool state)=>{OnClickedToggleSound(state);});
		transform.Find("ButtonGames").GetComponent<Button>().onClick.AddListener(()=>{OnClickedGames();});
		transform.Find("ButtonVisit").GetComponent<Button>().onClick.AddListener(()=>{OnClickedVisit();});
		transform.Find("EditBox").GetComponent<EditBox>().onValueChanged.AddListener((string arg)=>{onValueChanged(arg);});
		transform.Find("EditBox").GetComponent<EditBox>().onEndEdit.AddListener((string arg)=>{onEndEdit(arg);});
		transform.Find("EditBox").GetComponent<EditBox>().gameObject.AddEventListener("OnGainFocus", OnGainFocus);
		transform.Find("EditBox").GetComponent<EditBox>().gameObject.AddEventListener("OnLoseFocus", OnLoseFocus);
	}

	void Start() {
		MainCanvas.instance.AddEventListener("OnResetUI", OnResetUI);
	}

	void OnEnable() {
		// Restores the prompt that OnGainFocus and onEndEdit overwrite.
		transform.Find("EditBox/Placeholder").GetComponent<Text>().text = "Enter text...";
	}

	void OnResetUI(EventListenerArgs e) {
		gameObject.SetActive(false);
	}

	void OnGainFocus(EventListenerArgs e) {
		transform.Find("EditBox/Placeholder").GetComponent<Text>().text = string.Empty;
		// Uses world space with MainCanvas.camera while editing; OnLoseFocus switches back to
		// screen-space overlay and clears that camera.
		MainCanvas.instance.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
		MainCanvas.instance.GetComponent<Canvas>().worldCamera = MainCanvas.camera;
	}

	void OnLoseFocus(EventListenerArgs e) {
		MainCanvas.instance.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
		MainCanvas.camera = null;
	}
	
	private void onValueChanged(string arg) {
		// Each change restarts the 8-second timer, and an empty box leaves it cancelled.
		CancelInvoke("inactiveTimeout");
		if(arg.Length == 0) {
			return;
		}
		// Invoke finds the method by its name, so renaming inactiveTimeout would stop the timer
		// from firing.
		Invoke("inactiveTimeout", 8);
	}

	private EditBox editBox { get { return transform.Find("EditBox").GetComponent<EditBox>(); }}

	private void onEndEdit(string arg) {
		CancelInvoke("inactiveTimeout");
		if(arg.Length != 0) {
			// Shows the parsed entry in the placeholder and clears the field, so the next entry
			// starts empty.
			transform.Find("EditBox/Placeholder").GetComponent<Text>().text = TextInputHandler.ParseText(arg);
		}
		editBox.text = string.Empty;
	}

	private void inactiveTimeout() {
		Debug.Log("inactiveTimeout");
		CancelInvoke("inactiveTimeout");
		editBox.DeactivateInputField();
	}

	void OnClickedToggleMusic(bool state) {
		Debug.Log("Music: " + state);
		AudioManager.PlayOneShot("Audio/piab_click");
		music = state;
	}

	void OnClickedToggleSound(bool state) {
		Debug.Log("Sound: " + state);
		AudioManager.PlayOneShot("Audio/piab_click");
		sound = state;
	}

	/// <summary>
	/// These setters each update their toggle's label and write the value to userSettings.
	/// </summary>
	bool music { set {
		transform.Find("ToggleMusic/Text").GetComponent<Text>().text = value ? "MUSIC ON" : "MUSIC OFF";
		Common.userSettings.music = value;
	}}

	bool sound { set {
		transform.Find("ToggleSound/Text").GetComponent<Text>().text = value ? "SOUND ON" : "SOUND OFF";
		Common.userSettings.soundfx = value;
	}}

	void OnClickedGames() {
		AudioManager.PlayOneShot("Audio/piab_click");		
		Application.OpenURL(Common.appConfig.google_moregames_url);
	}

	void OnClickedVisit() {
		AudioManager.PlayOneShot("Audio/piab_click");		
		Application.OpenURL(Common.appConfig.company_url);
	}
}

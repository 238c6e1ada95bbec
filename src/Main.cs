/*
 * Starts the app. Awake sets a 60 fps target and adds the audio listener and DataManager to this
 * object. Start logs the version and runs the Launch coroutine, and regaining focus asks Community
 * to check for a payload. Launch shows the main screens, starts audio from the user's settings
 * and, two seconds later, shows a welcome popup or an update popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class Main : MonoBehaviour {

	void Awake() {
        Application.targetFrameRate = 60;
        gameObject.AddComponent<AudioListener>();
        gameObject.AddComponent<DataManager>();
	}

	void Start() {
		Debug.Log("Application [name]: " + Common.appName + " [version]: " + Common.appVersion);
		StartCoroutine(Launch());
	}

	void OnApplicationFocus(bool bHasFocus) {	
        if(bHasFocus) {	
            Community.CheckForPayload();
		}
	}

	System.Collections.IEnumerator Launch() {
		MainCanvas.screenWallpaper.SetActive(true);
    	MainCanvas.screenInterface.SetActive(true);
        MainCanvas.screenMain.SetActive(true);

		yield return null;

		if (Common.userSettings.music) {
			AudioManager.PlayMusic("Audio/track_1", true);
		}
        AudioManager.enableSound = Common.userSettings.soundfx;
		
		yield return new WaitForSeconds(2.0f);
		
		checkVersion();
	}

	void checkVersion() {
		if (Common.appData.appVersion == Common.appVersion) {
			return;
		}
		
		// An empty stored version (AppData's default) means no version was ever recorded, so the
		// welcome text is used; any other mismatch counts as an update.
		if (string.Empty == Common.appData.appVersion) {
			WelcomeMessage();
		} else {
			NewVersionMessage();
		}

		// Storing the current version makes each popup appear once per version.
		Common.appData.appVersion = Common.appVersion;
	}
	
	void WelcomeMessage() {
		Common.appData.systemMessage = new Dictionary<string, object> {
    		{ "title", "IMPORTANT MESSAGE" },
	   		{ "body", "We hope you enjoy playing\nScratch Bling Pro.\nPlease remember Bling Dollars\nare virtual cash only\nand therefore non-refundable" },
    		{ "button1", "OK" }
	   };
	}
	
	void NewVersionMessage() {
		Common.appData.systemMessage = new Dictionary<string, object> {
			{ "title", "Thank you for updating !!!" },
	   		{ "body", "Players should now be able to share their wins on facebook\nPlus $1,000 for updating Scratch Bling Pro" },
    		{ "button1", "AWESOME" },
			{ "coins", 1000 }
	   };
	}
}

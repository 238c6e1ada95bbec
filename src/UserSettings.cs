using UnityEngine;
using System;

/// <summary>
/// Audio preferences; the listeners apply each change at once, and Main applies the saved values at
/// launch.
/// </summary>
public class UserSettings : DataObject {

    // C O N S T R U C T O R S ---------------------------------------------------
    public UserSettings() {}

    // P R O P E R T I E S  -----------------------------------------------------
    public bool music {
        get { return (bool)getMember("music"); }
        set { setMember("music", value); }
    }

    public bool soundfx {
        get { return (bool)getMember("soundfx"); }
        set { setMember("soundfx", value); }
    }

    // E V E N T S  -------------------------------------------------------------
    protected override void Awake() {
        initMember("music", true, GroupFilter.Default | GroupFilter.Savable);
        initMember("soundfx", true, GroupFilter.Default | GroupFilter.Savable);
	}

    protected override void Start()
    {
        addPropertyListener("music", OnMusicChanged);
        addPropertyListener("soundfx", OnSoundChanged);
    }

    // M E T H O D S  -----------------------------------------------------------
    void OnMusicChanged(System.Object sender, PropertyListenerArgs e) {
        bool isEnabled = (bool)e.NewValue;
        if (false == isEnabled) {
            AudioManager.StopMusic();
        } else {
            // Restarts track_1 from the beginning each time music is switched on.
            AudioManager.PlayMusic("Audio/track_1", true);
        }
    }

    void OnSoundChanged(System.Object sender, PropertyListenerArgs e) {
        // Turning sound off also stops every sound already playing.
        AudioManager.enableSound = (bool)e.NewValue;
    }
}

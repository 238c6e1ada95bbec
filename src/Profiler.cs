/*
 * Shows a frames-per-second readout in a shaded box near the bottom-right of the screen. Something
 * else must call Manage from an OnGUI pass, since it reads Event.current. Manage sizes the shared
 * static rect to the screen, and a click inside it creates or destroys the Profiler object. That
 * object counts frames in Update and draws the box and label in OnGUI.
 */
using System;
using UnityEngine;

public class Profiler : MonoBehaviour
{
    public static Color boxColour = new Color(0.1f, 0.1f, 0.1f, 0.8f);

    static GameObject _instance;
    static GameObject instance
    {
        get
        {
            // A destroyed object tests false under Unity's rules, so a new one is created.
            if (_instance)
            {
                return _instance;
            }
            _instance = new GameObject("Profiler", typeof(Profiler));
            return _instance;
        }
    }

    static Rect rect;

    float updateRate = 5f; // 5 updates per sec.
    int frameCount = 0;
    float dt = 0;
    float fps = 0;

    void Update()
    {
        frameCount++;
        // Real time, so fps follows rendering rather than game speed, even while paused.
        dt += Time.unscaledDeltaTime;
        // Refreshes about five times a second, each reading over the frames since the last one.
        if (dt > 1.0f / updateRate)
        {
            // For example, 12 frames over 0.21 s gives about 57 fps.
            fps = frameCount / dt;
            frameCount = 0;
            dt = 0;
        }
    }

    void OnGUI()
    {
        Color saveColor = GUI.color;
        GUI.color = boxColour;
        GUI.DrawTexture(rect, Texture2D.whiteTexture);
        GUI.color = saveColor;

        GUIStyle style = new GUIStyle();
        style.fontSize = (int)(rect.height * 0.8f);
        style.alignment = TextAnchor.MiddleLeft;
        style.normal.textColor = Color.red;
        // Below 10 fps the label is red, from 10 to 29 it is yellow, and at 30 or more it is
        // green.
        if (fps >= 10)
        {
            style.normal.textColor = Color.yellow;
        }
        if (fps >= 30)
        {
            style.normal.textColor = Color.green;
        }
        GUI.Label(new Rect(
            rect.x + rect.width * 0.05f,
            rect.y,
            rect.width * 0.9f,
            rect.height), ("FPS: " + (int)fps), style);
    }

    public static void Manage()
    {
        // Button adjusted depending on Screen resized.
        float height = Screen.height * 0.05f;
        // The box is 5 screen-percent tall and 5 heights wide. It starts 4.5 heights from the
        // right edge, so half a height lies past it. GUI y grows downward, so the box fills the
        // bottom 5% strip.
        rect.Set(
            Screen.width - height * 4.5f,
            Screen.height * 0.95f,
            height * 5f, height);

        if (Event.current.type == EventType.MouseDown &&
        rect.Contains(Event.current.mousePosition))
        {
            if (_instance)
            {
                Destroy(_instance);
                // Destroy takes effect later, so the getter is not touched on this click.
                return;
            }
            _instance = instance;
        }
    }
}

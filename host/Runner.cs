// The player's touch screen and clock: each typed line is one action on the running game.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Runner
{
	static Vector3 pointer;

	public const string Help = "tap PATH | down X Y | move X Y | up X Y | type TEXT | press LABEL | enter | focus | wait SECONDS | sleep SECONDS | show | quit";

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			Player.Frame();
	}

	static void Pointer(float x, float y, bool held)
	{
		pointer = new Vector3(x, y, 0f);
		Input.SetMouse(pointer, held);
		Player.Frame();
	}

	// Runs one line; false once the game has quit.
	public static bool Run(string line, TextWriter output)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;
		string arg = words.Length > 1 ? words[1] : string.Empty;
		float[] xy = arg.Split(' ').Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0f).ToArray();
		switch (words[0])
		{
			case "tap":
				Transform target = MainCanvas.instance.transform.Find(arg);
				if (target == null || !target.gameObject.activeInHierarchy)
				{
					output.WriteLine("no active " + arg);
					break;
				}
				Vector3[] c = new Vector3[4];
				((RectTransform)target).GetWorldCorners(c);
				Pointer((c[0].x + c[2].x) / 2f, (c[0].y + c[2].y) / 2f, true);
				Pointer(pointer.x, pointer.y, false);
				break;
			case "down":
			case "move":
				Pointer(xy[0], xy.Length > 1 ? xy[1] : 0f, true);
				break;
			case "up":
				Pointer(xy[0], xy.Length > 1 ? xy[1] : 0f, false);
				break;
			case "type" when MainCanvas.instance == null:
				GUI.typed = arg;
				Player.Frame();
				break;
			case "press":
				GUI.pressed = arg;
				Player.Frame();
				GUI.pressed = null;
				break;
			case "type":
				InputField field = MainCanvas.instance.GetComponentInChildren<InputField>();
				if (field == null)
				{
					output.WriteLine("no active text box");
					break;
				}
				field.Select();
				field.text = arg;
				Player.Frame();
				break;
			case "enter":
				InputField edit = MainCanvas.instance.GetComponentInChildren<InputField>();
				if (edit != null)
					edit.DeactivateInputField();
				Player.Frame();
				break;
			case "focus":
				Player.Focus(true);
				Player.Frame();
				break;
			case "wait":
				Frames((int)Math.Round(xy[0] / Player.step));
				break;
			case "sleep":
				System.Threading.Thread.Sleep((int)(xy[0] * 1000f));
				Frames((int)Math.Round(xy[0] / Player.step));
				break;
			case "show":
				Show(output);
				break;
			case "quit":
				Player.Quit();
				return false;
			default:
				output.WriteLine(Help);
				break;
		}
		return true;
	}

	static void Show(TextWriter output)
	{
		foreach (var label in GUI.labels)
			output.WriteLine(string.Format(CultureInfo.InvariantCulture, "[GUI label at {0} {1}] {2}", label.Key.x, label.Key.y, label.Value));
		if (MainCanvas.instance == null)
			return;
		foreach (Transform screen in MainCanvas.instance.transform)
		{
			if (!screen.gameObject.activeSelf || !screen.name.StartsWith("Screen"))
				continue;
			output.WriteLine("[" + screen.name + "]");
			foreach (Text text in screen.GetComponentsInChildren<Text>())
				if (text.enabled && !string.IsNullOrEmpty(text.text))
					output.WriteLine("  " + Path(text.transform, screen) + ": " + text.text.Replace("\n", " / "));
			foreach (Selectable button in screen.GetComponentsInChildren<Selectable>())
				if (button.interactable)
					output.WriteLine("  > tap " + screen.name + "/" + Path(button.transform, screen));
			if (screen.name == "ScreenCard")
			{
				Vector3[] c = new Vector3[4];
				((RectTransform)screen.Find("ImageExposed")).GetWorldCorners(c);
				output.WriteLine(string.Format(CultureInfo.InvariantCulture, "  card: {0} {1} to {2} {3}", c[0].x, c[0].y, c[2].x, c[2].y));
			}
		}
	}

	static string Path(Transform t, Transform top)
	{
		return t == top ? string.Empty : t.parent == top ? t.name : Path(t.parent, top) + "/" + t.name;
	}
}

/*
 * Exercises small UI components built on objects under the main canvas. These cover text letter
 * spacing, the blink, glint and finger animations, and a touch zone that takes taps but draws
 * nothing. They also cover an event flush, the GL line and alpha-clear helpers, and the profiler
 * counter opened by an admin command. Make creates a 200 by 200 object with the given components
 * and names it after the first type, which is how tap commands find it. Hidden reaches the
 * non-public instance methods that the tests call directly.
 */
using ExtensionMethods;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentsTests
{
	const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;

	static GameObject Make(params Type[] types)
	{
		// RectTransform comes first so that UI components can attach to the object.
		var go = new GameObject(types[0].Name, new[] { typeof(RectTransform) }.Concat(types).ToArray());
		go.transform.SetParent(MainCanvas.instance.transform, false);
		((RectTransform)go.transform).sizeDelta = new Vector2(200, 200);
		return go;
	}

	static List<UIVertex> Quads(int count)
	{
		// Each quad is two triangles, so six vertices; 5 quads give 30.
		return new List<UIVertex>(new UIVertex[count * 6]);
	}

	[Fact]
	public void ProfilerCommandThenTapInItsBoxShowsAndHidesTheCounter()
	{
		Harness.Play();
		// A tap near the bottom right, at (1000, 40), toggles the counter once the profiler is on.
		string[] tap = { "down 1000 40", "up 1000 40" };
		Harness.Run(tap);
		// With the profiler off, the tap shows no counter.
		Assert.DoesNotContain("FPS", Harness.Run("wait 1", "show"));
		Debug.isDebugBuild = true;
		Harness.Run("tap ScreenInterface/ButtonOptions", "type brinelor admin", "enter", "type profiler", "enter");
		Assert.Contains("Placeholder: profiler enabled", Harness.Run("show"));
		Harness.Run(tap);
		// After a second, the counter line reports 60 FPS.
		Assert.Contains("] FPS: 60\n", Harness.Run("wait 1", "show"));
		Harness.Run(tap);
		Assert.DoesNotContain("FPS", Harness.Run("show"));
		// Typing profiler again turns it off.
		Harness.Run("type profiler", "enter");
		Assert.False(DEBUG.PROFILER);
	}

	[Fact]
	public void ScreenComponentsSpaceAnimateTakeTapsFlushAndDraw()
	{
		Harness.Play();
		Text text = Make(typeof(Text)).GetComponent<Text>();
		text.text = "ab\ncd";
		var spacing = text.gameObject.AddComponent<LetterSpacing>();
		spacing.spacing = 50;
		// Spacing 50 shifts each later character by half the font size, so the spacing is measured
		// in hundredths of the font size.
		float step = 0.5f * text.fontSize;
		var mesh = new VertexHelper();
		mesh.AddUIVertexTriangleStream(Quads(5));
		spacing.ModifyMesh(mesh);
		var verts = new List<UIVertex>();
		mesh.GetUIVertexStream(verts);
		// Vertices 0 and 5 belong to "a", 6 to "b", 12 to the newline, 18 to "c" and 24 and 29 to
		// "d". Only the second character of each line moves, and each line starts again at zero.
		Assert.Equal(new[] { 0, 0, step, 0, 0, step, step }, new[] { 0, 5, 6, 12, 18, 24, 29 }.Select(i => verts[i].position.x));

		Text blink = Make(typeof(Text), typeof(Blink)).GetComponent<Text>();
		Transform glint = Make(typeof(Glint)).transform;
		GameObject finger = Make(typeof(FingerPrompt));
		Harness.Run("wait 0.5");
		// The glint travels from about minus to plus half the screen height within a second,
		// checked to a 40-unit tolerance.
		Assert.Equal(-0.5f * Screen.height, glint.localPosition.x, 40f);
		// The finger's rotation follows a sine of Time.time at rate 8, compared through the
		// quaternion's z component.
		Assert.Equal(Mathf.Sin(Mathf.Sin(Time.time * 8) * 4 * Mathf.Deg2Rad), finger.transform.localRotation.z, 4);
		Harness.Run("wait 1");
		Assert.Equal(0.5f * Screen.height, glint.localPosition.x, 40f);
		// Blink is on at 1.5 seconds, off at 1.9 and on again at 2.1.
		Assert.True(blink.enabled);
		Harness.Run("wait 0.4");
		Assert.False(blink.enabled);
		Harness.Run("wait 0.2");
		Assert.True(blink.enabled);
		Assert.True(finger.activeSelf);
		Harness.Run("wait 1");
		Assert.InRange(glint.localPosition.x, -Screen.height, Screen.height);
		// The finger prompt hides itself somewhere between 2.1 and 3.1 seconds.
		Assert.False(finger.activeSelf);

		GameObject zone = Make(typeof(TouchZone), typeof(Button));
		int clicks = 0;
		zone.GetComponent<Button>().onClick.AddListener(() => clicks++);
		Harness.Run("tap TouchZone");
		Assert.Equal(1, clicks);
		mesh.AddUIVertexTriangleStream(Quads(1));
		// OnPopulateMesh empties the mesh, so the zone takes taps while drawing nothing.
		typeof(TouchZone).GetMethod("OnPopulateMesh", Hidden).Invoke(zone.GetComponent<TouchZone>(), new object[] { mesh });
		mesh.GetUIVertexStream(verts);
		Assert.Empty(verts);
		GameObject flush = Make(typeof(EventFlush));
		Harness.Run("down 540 960");
		// The flush object is disabled between press and release; the following tap still reaches
		// the zone, bringing the clicks to 2.
		flush.SetActive(false);
		Harness.Run("up 540 960", "tap TouchZone");
		Assert.Equal(2, clicks);

		// A stroke of radius 5 pixels from (20, 50) to (80, 50) clears the alpha it covers and keeps the colour;
		// ClearAlpha then sets alpha back to 1.
		Color grey = new Color(0.75f, 0.75f, 0.75f, 1f);
		var rt = new RenderTexture(100, 100, 0);
		rt.Clear(grey);
		RenderTexture.active = rt;
		GLX.material_write_alpha.SetPass(0);
		GL.PushMatrix();
		// A 200-unit pixel matrix over a 100-texel target halves every coordinate and the line
		// width.
		GL.LoadPixelMatrix(0, 200, 0, 200);
		GLX.DrawLine(new Vector3(40, 100, 0), new Vector3(160, 100, 0), 10, new Color(1, 1, 1, 0));
		GL.PopMatrix();
		var tex = new Texture2D(100, 100);
		tex.ReadPixels(new Rect(0, 0, 100, 100), 0, 0);
		Assert.Equal(new Color(0.75f, 0.75f, 0.75f, 0f), tex.GetPixel(50, 50));
		// Texels inside the radius and the rounded ends lose their alpha, and those just beyond
		// keep it: (50,54) and (17,50) are cleared, while (50,56) and (14,50) are kept.
		Assert.Equal(new[] { 0f, 0f, 0f, 1f, 1f, 1f }, new[] { tex.GetPixel(50, 54), tex.GetPixel(17, 50), tex.GetPixel(82, 52), tex.GetPixel(50, 56), tex.GetPixel(14, 50), tex.GetPixel(86, 50) }.Select(c => c.a));
		Assert.Equal(grey, tex.GetPixel(50, 90));
		ClearAlpha clear = Make(typeof(ClearAlpha)).GetComponent<ClearAlpha>();
		// OnPostRender is invoked directly to reset the alpha the stroke cleared.
		typeof(ClearAlpha).GetMethod("OnPostRender", Hidden).Invoke(clear, null);
		tex.ReadPixels(new Rect(0, 0, 100, 100), 0, 0);
		RenderTexture.active = null;
		Assert.Equal(grey, tex.GetPixel(50, 50));
		Assert.Empty(Player.exceptions);
	}
}

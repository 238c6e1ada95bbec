// The game's Texture2D helpers: a copy, and a resize that resamples the pixels.
using UnityEngine;

public static class TextureExt
{
	public static Texture2D Clone(this Texture2D src)
	{
		Texture2D t = new Texture2D(src.width, src.height);
		t.filterMode = src.filterMode;
		t.wrapMode = src.wrapMode;
		t.SetPixels(src.GetPixels());
		t.Apply();
		return t;
	}

	public static void Rescale(this Texture2D tex, int width, int height, FilterMode mode)
	{
		Color[] src = tex.GetPixels();
		int sw = tex.width, sh = tex.height;
		Color[] dst = new Color[width * height];
		TextureWrapMode wrap = tex.wrapMode;
		tex.wrapMode = TextureWrapMode.Clamp;
		for (int y = 0; y < height; y++)
			for (int x = 0; x < width; x++)
				dst[y * width + x] = mode == FilterMode.Point
					? src[(y * sh / height) * sw + x * sw / width]
					: tex.GetPixelBilinear((x + 0.5f) / width, (y + 0.5f) / height);
		tex.wrapMode = wrap;
		tex.Reinitialize(width, height);
		tex.SetPixels(dst);
		tex.Apply();
	}
}

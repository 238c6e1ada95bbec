// Stand-in for Unity's Resources: reads the Resources folder copied next to the program. Images (.png) become
// blank textures of the image's size (no decoding), sounds (.wav/.ogg/.mp3) AudioClips.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction { }

	public static class Resources
	{
		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) => Load<Object>(path);
		public static T Load<T>(string path) where T : Object
		{
			string dir = Path.GetDirectoryName(Path.Combine(root, path)), stem = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			return Directory.GetFiles(dir, stem + ".*").OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => Make(f, typeof(T)) as T).FirstOrDefault(o => o != null);
		}
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string full = Path.Combine(root, path);
			string[] files = Directory.Exists(full) ? Directory.GetFiles(full) : new string[0];
			if (files.Length == 0 && Directory.Exists(Path.GetDirectoryName(full)))
				files = Directory.GetFiles(Path.GetDirectoryName(full), Path.GetFileName(full) + ".*");
			return files.OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal).Select(f => Make(f, typeof(T)) as T).Where(o => o != null).ToArray();
		}
		/// <summary>
		/// Unloads nothing in this stub; Unity's call frees assets that are no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

		// One object per file and type, as Unity hands back the same asset on each load.
		static Object Make(string file, Type t)
		{
			string key = file + "|" + t.Name;
			if (cache.TryGetValue(key, out Object o) && o != null) return o;
			string name = Path.GetFileNameWithoutExtension(file);
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".png":
					byte[] h = new byte[24];
					using (var f = File.OpenRead(file)) f.ReadExactly(h, 0, 24);
					var tex = new Texture2D(BE(h, 16), BE(h, 20)) { name = name };
					// Every .png loads as a Sprite here, pivoted at its centre; in Unity only
					// images imported as sprites do.
					if (t == typeof(Sprite)) o = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
					else if (t.IsAssignableFrom(typeof(Texture2D))) o = tex;
					break;
				case ".wav": case ".ogg": case ".mp3":
					if (t.IsAssignableFrom(typeof(AudioClip))) o = new AudioClip { name = name };
					break;
			}
			if (o != null) cache[key] = o;
			return o;
		}
		static int BE(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
	}
}

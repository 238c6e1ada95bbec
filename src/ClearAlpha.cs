/*
 * After the attached camera renders, draws a black full-screen quad blended SrcAlpha/One, which
 * leaves color untouched and adds 1 to destination alpha, so a 0–1 target ends fully opaque.
 */
using UnityEngine;

public class ClearAlpha : MonoBehaviour {

	private Material mat;

	void OnPostRender () 
	{
		// The material is built once, on the first render.
		if (!mat) 
		{
			Shader shader = Shader.Find("Hidden/Internal-Colored");
			mat = new Material(shader);
			mat.hideFlags = HideFlags.HideAndDontSave;
			// Turn off backface culling, depth writes, depth testing.
			mat.SetInt ("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
			mat.SetInt ("_DstBlend", (int)UnityEngine.Rendering.BlendMode.One);
			mat.SetInt("_Cull", 0);
			mat.SetInt("_ZWrite", 0);
			mat.SetInt("_ZTest", (int)UnityEngine.Rendering.CompareFunction.Always);
		}

		GL.PushMatrix ();
		GL.LoadOrtho ();

		mat.SetPass (0);

		GL.Begin (GL.QUADS);
		GL.Color (new Color (0,0,0,1));
		GL.Vertex3 (0,0,0);
		GL.Vertex3 (1,0,0);
		GL.Vertex3 (1,1,0);
		GL.Vertex3 (0,1,0);
		GL.End ();
		GL.PopMatrix ();
	}
}

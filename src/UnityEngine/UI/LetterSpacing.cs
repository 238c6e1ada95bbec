/*
 * Adds extra horizontal spacing between the characters of a sibling Text by shifting each glyph's
 * vertices after the UI mesh is generated. ModifyMesh reads the mesh as a triangle stream,
 * ModifyVertices offsets each character's six vertices, and the stream is written back.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	[AddComponentMenu("UI/Effects/Letter Spacing", 14)]  //Category , Order where 1-.. is UI
	public class LetterSpacing : BaseMeshEffect
	{
		[SerializeField]
		private float m_spacing = 0f;
		
		protected LetterSpacing() {}
		
		public float spacing
		{ 
			get { return m_spacing; }
			set
			{
				// Skipping equal values avoids a needless rebuild, while SetVerticesDirty makes
				// the graphic rebuild so that ModifyMesh runs with the new value.
				if( m_spacing == value )
					return;

				m_spacing = value;
				if (graphic != null)
					graphic.SetVerticesDirty();
			}
		}
		
		public override void ModifyMesh(VertexHelper vh)
		{
			if (!this.IsActive())
				return;
			
			List<UIVertex> verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);
			
			ModifyVertices(verts);
			
			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
		}
		
		public void ModifyVertices( List<UIVertex> verts )
		{
			if (!this.IsActive())
				return;
			
			Text text = GetComponent<Text>();
			if (text == null)
			{
				Debug.LogWarning("LetterSpacing: Missing Text component");
				return;
			}
			
			string[] lines = text.text.Split('\n');
			
			var pos = new Vector3();
			// Spacing is in hundredths of the font size: spacing 10 at font size 20 gives 2 units
			// per character.
			var adjustment = spacing * text.fontSize / 100;
			
			float alignmentFactor;
			switch (text.alignment)
			{
				case TextAnchor.LowerLeft:
				case TextAnchor.MiddleLeft:
				case TextAnchor.UpperLeft:
					alignmentFactor = 0f;
					break;
				
				case TextAnchor.LowerCenter:
				case TextAnchor.MiddleCenter:
				case TextAnchor.UpperCenter:
					alignmentFactor = 0.5f;
					break;

				case TextAnchor.LowerRight:
				case TextAnchor.MiddleRight:
				case TextAnchor.UpperRight:
					alignmentFactor = 1f;
					break;

				default:
					alignmentFactor = 0;
					break;
			}
			
			int vertex = 0;
			for( int line = 0; line < lines.Length; line++ )
			{
				var line_text = lines[line];
				// Shifts the line back to match its alignment: five centred characters with an
				// adjustment of 2 get an offset of 4, so the characters move by -4, -2, 0, 2 and
				// 4.
				var textOffset = (line_text.Length - 1) * adjustment * alignmentFactor;
				
				for (int i = 0; i < line_text.Length; i++)
				{
					// Each character occupies two triangles, that is six vertices, in the stream.
					var i0 = vertex * 6;
					var i1 = vertex * 6 + 1;
					var i2 = vertex * 6 + 2;
					var i3 = vertex * 6 + 3;
					var i4 = vertex * 6 + 4;
					var i5 = vertex * 6 + 5;

					// Stops once the stream runs out of vertices, leaving any remaining characters
					// unshifted.
					if (i5 > verts.Count - 1) return;
					
					var v0 = verts[i0];
					var v1 = verts[i1];
					var v2 = verts[i2];
					var v3 = verts[i3];
					var v4 = verts[i4];
					var v5 = verts[i5];
					
					pos = Vector3.right * (adjustment * i - textOffset);
					
					v0.position += pos;
					v1.position += pos;
					v2.position += pos;
					v3.position += pos;
					v4.position += pos;
					v5.position += pos;

					verts[i0] = v0;
					verts[i1] = v1;
					verts[i2] = v2;
					verts[i3] = v3;
					verts[i4] = v4;
					verts[i5] = v5;
					
					vertex++;
				}
				// Counts one extra slot for the newline character between lines.
				vertex++;
			}
		}
	}
}

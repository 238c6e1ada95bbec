/*
 * A UI Graphic that renders nothing: its mesh is always empty.
 */
using UnityEngine.UI;

public class TouchZone : Graphic
{
	public override void SetMaterialDirty() { }

	public override void SetVerticesDirty() { }
	
	protected override void OnPopulateMesh(VertexHelper vh)
	{
		vh.Clear();
	}
}

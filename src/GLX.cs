/*
 * Provides blended materials and helpers that draw shapes with Unity's immediate-mode GL calls.
 * Each material is built once on first use from the built-in "Hidden/Internal-Colored" shader and
 * cached in its field. The draw helpers set no material, so a material pass must already be active
 * when they run. Every shape lies at a single z, and circles and line widths are computed in the
 * xy plane.
 */
using UnityEngine;

public static class GLX
{
    /// <summary>
    /// Uses the shader's default blend settings and keeps the default hide flags.
    /// </summary>
    static Material mat_coloured = null;
    public static Material material_coloured
    {
        get
        {
            if (null == mat_coloured)
            {
                mat_coloured = new Material(Shader.Find("Hidden/Internal-Colored"));
            }
            return mat_coloured;
        }
    }

    static Material mat_write_alpha = null;

    /// <summary>
    /// The result is destination times source colour, alpha channel included, so drawing with
    /// (1,1,1,0.5) keeps RGB and halves the existing alpha. HideAndDontSave keeps the material out
    /// of the scene and hierarchy. Culling is off, so GL vertex winding does not matter. With ZTest
    /// Always and no depth writes, the shape draws over everything and leaves depth untouched.
    /// </summary>
    static Material create_write_alpha()
    {
        var shader = Shader.Find("Hidden/Internal-Colored");
        Material material = new Material(shader);
        material.hideFlags = HideFlags.HideAndDontSave;
        material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
        material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.SrcColor);
        material.SetInt("_Cull", (int)UnityEngine.Rendering.CullMode.Off);
        material.SetInt("_ZWrite", 0);
        material.SetInt("_ZTest", (int)UnityEngine.Rendering.CompareFunction.Always);
        return material;
    }

    public static Material material_write_alpha
    {
        get
        {
            if (null == mat_write_alpha)
            {
                mat_write_alpha = create_write_alpha();
            }
            return mat_write_alpha;
        }
    }

    static Material mat_set_alpha = null;

    /// <summary>
    /// Additive blending: source times its alpha is added to the destination. Drawing
    /// (0.2,0.2,0.2,0.5) adds 0.1 to each colour channel and 0.25 to alpha.
    /// </summary>
    static Material create_set_alpha()
    {
        var shader = Shader.Find("Hidden/Internal-Colored");
        Material material = new Material(shader);
        material.hideFlags = HideFlags.HideAndDontSave;
        material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
        material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.One);
        material.SetInt("_Cull", (int)UnityEngine.Rendering.CullMode.Off);
        material.SetInt("_ZWrite", 0);
        material.SetInt("_ZTest", (int)UnityEngine.Rendering.CompareFunction.Always);
        return material;
    }

    public static Material material_set_alpha
    {
        get
        {
            if (null == mat_set_alpha)
            {
                mat_set_alpha = create_set_alpha();
            }
            return mat_set_alpha;
        }
    }

    static Material mat_clear_alpha = null;

    /// <summary>
    /// Replaces the destination with the source times its alpha. White at alpha 0.5 leaves
    /// (0.5,0.5,0.5,0.25).
    /// </summary>
    static Material create_clear_alpha()
    {
        var shader = Shader.Find("Hidden/Internal-Colored");
        Material material = new Material(shader);
        material.hideFlags = HideFlags.HideAndDontSave;
        material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
        material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
        material.SetInt("_Cull", (int)UnityEngine.Rendering.CullMode.Off);
        material.SetInt("_ZWrite", 0);
        material.SetInt("_ZTest", (int)UnityEngine.Rendering.CompareFunction.Always);
        return material;
    }

    public static Material material_clear_alpha
    {
        get
        {
            if (null == mat_clear_alpha)
            {
                mat_clear_alpha = create_clear_alpha();
            }
            return mat_clear_alpha;
        }
    }

    /// <summary>
    /// The strip starts at the top point and then adds mirrored right and left points for each
    /// angle step below 180 degrees. It closes at the bottom point. With 16 segments the step is
    /// 22.5 degrees, which gives 8 pairs and 18 vertices. The first pair sits on the top point, so
    /// the first triangle is empty.
    /// </summary>
    public static void DrawCircle(Vector3 origin, float radius,
      Color color, int segments = 16)
    {
        GL.Begin(GL.TRIANGLE_STRIP);
        GL.Color(color);
        GL.Vertex3(origin.x, origin.y + radius, origin.z);
        for (float i = 0; i < 360f / 2; i += 360f / segments)
        {
            GL.Vertex3(
              origin.x + Mathf.Sin(Mathf.Deg2Rad * i) * radius,
              origin.y + Mathf.Cos(Mathf.Deg2Rad * i) * radius,
              origin.z);
            GL.Vertex3(
              origin.x - Mathf.Sin(Mathf.Deg2Rad * i) * radius,
              origin.y + Mathf.Cos(Mathf.Deg2Rad * i) * radius,
              origin.z);
        }
        GL.Vertex3(origin.x, origin.y - radius, origin.z);
        GL.End();
    }
    /// <summary>
    /// Round ends come from the two circles, and a quad 2*radius wide joins them. cw is the
    /// direction turned a quarter turn in xy and scaled to radius. Every quad vertex uses v0.z.
    /// When v0 equals v1, Unity normalizes the zero vector to zero, so only the circles show.
    /// </summary>
    public static void DrawLine(Vector3 v0, Vector3 v1, float radius, Color color)
    {
        DrawCircle(v0, radius, color);
        DrawCircle(v1, radius, color);
        Vector3 direction = v1 - v0;
        Vector3 cw = new Vector3(-direction.y, direction.x, 0f).normalized * radius;
        GL.Begin(GL.QUADS);
        GL.Color(color);
        GL.Vertex3(v0.x + cw.x, v0.y + cw.y, v0.z);
        GL.Vertex3(v0.x - cw.x, v0.y - cw.y, v0.z);
        GL.Vertex3(v1.x - cw.x, v1.y - cw.y, v0.z);
        GL.Vertex3(v1.x + cw.x, v1.y + cw.y, v0.z);
        GL.End();
    }
    /// <summary>
    /// A filled quad at z = depth.
    /// </summary>
    public static void DrawBox(Rect rect, Color color, float depth = 0f)
    {
        GL.Begin(GL.QUADS);
        GL.Color(color);
        GL.Vertex3(rect.xMin, rect.yMin, depth);
        GL.Vertex3(rect.xMin, rect.yMax, depth);
        GL.Vertex3(rect.xMax, rect.yMax, depth);
        GL.Vertex3(rect.xMax, rect.yMin, depth);
        GL.End();
    }
    /// <summary>
    /// LINES takes vertices in pairs, so the eight points form four separate edges: left, right,
    /// bottom and top.
    /// </summary>
    public static void DrawRect(Rect rect, Color color, float depth = 0f)
    {
        GL.Begin(GL.LINES);
        GL.Color(color);
        GL.Vertex3(rect.xMin, rect.yMin, depth);
        GL.Vertex3(rect.xMin, rect.yMax, depth);
        GL.Vertex3(rect.xMax, rect.yMax, depth);
        GL.Vertex3(rect.xMax, rect.yMin, depth);
        GL.Vertex3(rect.xMin, rect.yMin, depth);
        GL.Vertex3(rect.xMax, rect.yMin, depth);
        GL.Vertex3(rect.xMin, rect.yMax, depth);
        GL.Vertex3(rect.xMax, rect.yMax, depth);
        GL.End();
    }
}

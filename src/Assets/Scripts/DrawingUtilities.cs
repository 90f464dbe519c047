/*
 * Draws 2D lines and circle outlines in immediate-mode GL. Each call first binds a lazily built
 * vertex-colour material with alpha blending. Vertices are emitted at a fixed depth of -9999.
 */
using UnityEngine;

public static class DrawingUtilities{

	

	private static Material s_colorMaterial = null;

	public static void DrawLine(Vector2 start, Vector2 end, Color color){

		colorMaterial.SetPass(0);
		GL.Begin(GL.LINES);
		GL.Color(color);
		GL.Vertex3(start.x, start.y, -9999f);
		GL.Vertex3(end.x, end.y, -9999f);
		GL.End();
	}

	public static void DrawCircle(Vector2 center, float radius, Color color, int discrete = 50)
	{
		
		colorMaterial.SetPass(0);
		GL.Begin(GL.LINES);
		GL.Color(color);

		Vector3 prew = Vector3.zero;
		// The loop runs discrete+1 points, and the last one sits at angle 2π, back on the first,
		// so the outline closes. With discrete 4 that gives four segments.
		for(int i = 0; i <= discrete; i++)
		{
			float rad = 1.0f * i / discrete * Mathf.PI * 2f;

			Vector3 point = center + new Vector2(radius * Mathf.Cos(rad), radius * Mathf.Sin(rad));

			if(i > 0)
			{
				GL.Vertex3(prew.x, prew.y, -9999f);
				GL.Vertex3(point.x, point.y, -9999f);
			}
			prew = point;
		}
		GL.End();
	}

	public static Material colorMaterial
	{
		get 
		{
			// The material is built once from inline shader source. It is flagged HideAndDontSave,
			// so it is neither shown nor saved with scenes.
			if (s_colorMaterial == null) {
				s_colorMaterial = new Material ("Shader \"Lines/Colored Blended\" {" +
						"SubShader { Pass {  " +
						"Blend SrcAlpha OneMinusSrcAlpha  " +
						"ZWrite Off Cull Off Fog { Mode Off }  " +
						"BindChannels { Bind \"vertex\", vertex Bind \"color\", color }} } }");
				s_colorMaterial.hideFlags = HideFlags.HideAndDontSave;
				s_colorMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
			}

			return s_colorMaterial;
		}

	}

}

/*
 * After each camera render, draws a full-screen quad whose shader writes only alpha, set to 1, so
 * the frame ends opaque; the material is built once.
 */
using UnityEngine;

public class AlphaFill : MonoBehaviour
{
	private static Material m_material = null;
	void OnPostRender()
	{
		if (m_material == null)
		{
			m_material = new Material("Shader \"Hidden/SetAlpha\" {SubShader {\tPass {\t\tZTest Always Cull Off ZWrite Off\t\tColorMask A\t\tColor (1,1,1,1)\t}}}");
		}
		GL.PushMatrix();
		GL.LoadOrtho();
		m_material.SetPass(0);
		GL.Begin(GL.QUADS);
		GL.Vertex3(0, 0, 0.1f);
		GL.Vertex3(1, 0, 0.1f);
		GL.Vertex3(1, 1, 0.1f);
		GL.Vertex3(0, 1, 0.1f);
		GL.End();
		GL.PopMatrix();
	}
}

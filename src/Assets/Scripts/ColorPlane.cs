/*
 * Creates a sprite plane of a given size that uses the ColorPlane alpha shader, or the built-in
 * GUI text shader if that one cannot be found. Create places the plane at the screen centre.
 */
using UnityEngine;

public class ColorPlane : SpriteBase
{
	public void Init(Vector2 size)
	{
		Shader shader = Shader.Find("vexillum/ColorPlane/Alpha");
		if (!shader)
		{
			shader = Shader.Find("GUI/Text Shader");
		}
		
		base.Init(shader);
		m_width = size.x;
		m_height = size.y;
		
		Resize();
	}
	
	public static ColorPlane Create(Vector2 size)
	{
		return Create("ColorPlane", size);
	}
	
	public static ColorPlane Create(string name, Vector2 size)
	{
		GameObject go = new GameObject(name);
		ColorPlane p = go.AddComponent<ColorPlane>();
		// The hot spot is half the size and is set before Init runs; for a 200x100 plane it is
		// (100, 50).
		p.hotSpot = size / 2;
		p.Init(size);
		p.transform.position = new Vector3(App.ScreenWidth/2, App.ScreenHeight/2, -100f);
		return p;
	}
}

using UnityEngine;

/**
* Navigation hints: a sprite of the zone's cursor shown on a way out of the scene (child "cursorHint" of its zone).
*/

public static class TouchScreenHint
{
	private const string c_hintName = "cursorHint";

	// lowest height at which the loading animation of a way may stand
	public static float minLowBound = 0f;

	public static void ShowNavigationCursor(MouseResponder zone, float time = 0f)
	{
		if (zone == null)
		{
			return;
		}
		DestroyNavigationCursor(zone);

		string texture = zone.cursor == Cursor.Type.Zoom ? "gui/cursor/zoom" : "gui/cursor/left";
		Sprite hint = Sprite.Create(c_hintName, Shader.Find("vexillum/GUI/Normal"), WebPTexturesCache.GetTextureEx(texture));
		hint.ignoreMouse = true;
		hint.transform.parent = zone.transform;
		hint.transform.localPosition = new Vector3(0f, 0f, -1f);
		zone.userInfo["cursorShowed"] = true;

		if (time > 0f)
		{
			Object.Destroy(hint.gameObject, time);
		}
	}

	public static void DestroyAllNavigationCursor(Component scene)
	{
		foreach (MouseResponder zone in scene.GetComponentsInChildren<MouseResponder>(true))
		{
			DestroyNavigationCursor(zone);
		}
	}

	private static void DestroyNavigationCursor(MouseResponder zone)
	{
		Transform hint = zone.transform.Find(c_hintName);
		if (hint != null)
		{
			Object.Destroy(hint.gameObject);
		}
		zone.userInfo["cursorShowed"] = false;
	}
}

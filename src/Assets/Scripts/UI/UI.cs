/*
 * Static layout values: a design view size of 1024x768 by default, its aspect ratio, and the edges
 * of that view centred horizontally on the screen. E.g. a screen width of 1366 gives leftSide 171
 * and rightSide 1195.
 */
using UnityEngine;

public static class UI {
	static UI() {
		viewSize = new Point(1024, 768);
		needOptimizeGraphics = false;
	}
		
	public static Point viewSize { get; set; }
		
	public static float viewSizeAspect
	{
		get
		{
			return (float)viewSize.x / (float)viewSize.y;
		}
	}
	
	public static bool needOptimizeGraphics { get; set; }
		
	private static bool s_wide;
	public static bool wide {
		get {
			return s_wide;
		}
		set {
			s_wide = value;
		}
	}
	
	public static float leftSide {
		get { return (App.ScreenWidth - viewSize.x) / 2f; }
	}
	public static float rightSide {
		get { return (App.ScreenWidth + viewSize.x) / 2f; }
	}
	public static float bottomSide {
		get { return 0; }
	}
	public static float topSide {
		get { return viewSize.y; }
	}
	public static Vector2 middle {
		get { return new Vector2(App.ScreenWidth / 2f, App.ScreenHeight / 2f); }
	}
}

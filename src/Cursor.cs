/*
 * Cursor sprite that removes its mesh collider on start, lists the cursor types, tells which types
 * are directional moves and switches an optional system-cursor sprite on or off.
 */
using UnityEngine;

public class Cursor : Sprite
{
	public Sprite systemCursor;

	#region Common functions
	
	/// <summary>
	/// True only for the eight Move types (4–11); every other type gives false.
	/// </summary>
	public static bool IsNavigationCursor(Cursor.Type cursor)
	{
		return cursor == Cursor.Type.MoveLeft ||
            cursor == Cursor.Type.MoveDown ||
            cursor == Cursor.Type.MoveUp ||
            cursor == Cursor.Type.MoveLeftUp ||
            cursor == Cursor.Type.MoveRightUp ||
            cursor == Cursor.Type.MoveRight ||
            cursor == Cursor.Type.MoveLeftDown ||
            cursor == Cursor.Type.MoveRightDown;
	}

	public override void Start()
	{
		// The base start-up runs before the collider is removed.
		base.Start();
		
		// Container doesn't need collider
		Destroy(GetComponent<MeshCollider>());
	}

	private void OnDrawGizmos()
	{
	}
	
	#endregion

	#region Useful properties
	public enum Type
	{
		Default    = 0,
		Zoom       = 1,
		Hand       = 2,
		HandAnimated = 3,
		MoveLeft   = 4,
		MoveRight  = 5,
		MoveDown   = 6,
		MoveUp     = 7,
		MoveLeftUp = 8,
		MoveRightUp = 9,
		MoveLeftDown = 10,
		MoveRightDown = 11,
		PunishIn      = 12,
		PunishOut     = 13,
		Slingshot		= 14,
		Link			= 15,
		Apply			= 16,
		None            = 17
	}
	
	public System.IntPtr systemRepresentation = System.IntPtr.Zero;
	
	/// <summary>
	/// Write-only: it does nothing without a systemCursor and assigns only when the value changes.
	/// </summary>
	public bool useSystemCursor
	{
		set
		{
			if(systemCursor != null && systemCursor.visible != value)
				systemCursor.visible = value;
		}
	}
	
	#endregion
}

/*
 * Reuses the fire salamander wheel puzzle with snow pump and resolve sounds.
 */
using UnityEngine;

public class Scene_137_mg_snowflakes : Scene_137_mg_fire_salamander_r 
{

	public override void Start ()
	{
		base.Start ();
		

		m_pumpSound = "137_mg/137_mg_snow";
		m_resovleSound = "137_mg/137_mg_resolve_snow";
	}

}

/*
 * Plays the intro movie with subtitles, using a callback that starts its sound and voice; when the
 * movie finishes, it stops both, hides the panel and loads 01_prison_wh.
 */
using UnityEngine;

public class Scene_00_intro : Screen
{
	public override void Awake()
	{
		base.Awake();
		IngamePanel.Hide();
		
		Movie movie = PlayMovie("intro_w1280", 78.96f, "00_intro.srt", delegate() {
			PlaySound("00/intro_sound", false);
			PlayVoice("00/intro_voice");
		});
		movie.onFinish += delegate {
			
			StopSound("00/intro_sound");
			StopVoice("00/intro_voice");
			// The panel is already hidden in Awake; hiding it again here keeps it hidden when the
			// next level loads.
			IngamePanel.Hide();
			// The name must match a key in Levels' table, which holds the scene path for
			// 01_prison_wh.
			App.LoadLevel("01_prison_wh");
			
		};
	}
}

/*
 * Plays the intro movie only on the first visit, guarded by the "31_crystal_coffin_intro" flag.
 * The movie's timed callback starts the intro sound, and when the movie finishes, the sound is
 * stopped, the in-game panel is hidden and "31_crystal_coffin_sw" is loaded. Later visits load
 * that level at once, and Awake also links the forward portal to it.
 */
using System;
using UnityEngine;

#region auto generated
/* auto generated code */
public class Scene_31_crystal_coffin_intro : QuestScene
{
#pragma warning disable 414, 168, 219
	[SerializeField] private ActiveZone m_portalForwardCrystalCoffin = null;
#pragma warning restore 414, 168, 219
#endregion

    public override void Awake()
    {
        base.Awake();

        CreateLevelLink(m_portalForwardCrystalCoffin, "31_crystal_coffin_sw", Cursor.Type.MoveUp);
    }

    public override void Start()
    {
        base.Start();

        if (!GameState.Has("31_crystal_coffin_intro"))
        {
            GameState.Set("31_crystal_coffin_intro", true);
            var movie = PlayMovie("31_intro", 11.96f, () =>
                {
                    PlaySound("31/31_intro");
                });
            movie.onFinish = () =>
                {
                    StopSound("31/31_intro");
                    IngamePanel.Hide();
                    App.LoadLevel("31_crystal_coffin_sw");
                };
        }
        else
        {
            App.LoadLevel("31_crystal_coffin_sw");
        }
    }
}

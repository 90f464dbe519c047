/*
 * Plays the trap-hammers intro movie on the first visit only, marking it seen, and then moves on
 * to 29_trap_hammers_sw; later visits load that level at once.
 */
using UnityEngine;
public class Scene_29_trap_hammers_intro : QuestScene
{
    [SerializeField] private ActiveZone m_portalForwardTrapHammers;
    #region Unity lifecycle
    public override void Awake()
    {
        base.Awake();
        this.CreateLevelLink(m_portalForwardTrapHammers,
                            "29_trap_hammers_sw",
                            Cursor.Type.MoveUp);
    }

    public override void Start()
    {
        base.Start();
        if (!GameState.Has("29_trap_hammers_intro"))
        {
            GameState.Set("29_trap_hammers_intro", true);
            // The sound starts from the movie callback and is stopped explicitly when the movie
            // finishes.
            Movie movie = this.PlayMovie("29_intro", 20.56f, delegate
            {
                PlaySound("29/29_intro", false);
            });
            movie.onFinish = delegate
            {
                StopSound("29/29_intro");
                IngamePanel.Hide();
                App.LoadLevel("29_trap_hammers_sw");
            };
        }
        else
        {
            App.LoadLevel("29_trap_hammers_sw");
        }
    }
    #endregion
}

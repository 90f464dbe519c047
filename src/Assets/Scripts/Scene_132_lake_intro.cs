/*
 * Passes the player on to the 132_lake_r scene: on the first visit it plays the intro movie with
 * its sound and then loads the lake; on later visits it loads the lake at once.
 */
using UnityEngine;

public class Scene_132_lake_intro : QuestScene
{
    [SerializeField]
    private ActiveZone m_portalForwardLake;

    public override void Awake()
    {
        base.Awake();

        CreateLevelLink(m_portalForwardLake, "132_lake_r", Cursor.Type.MoveUp);
    }


    public override void Start()
    {
        base.Start();

        // The flag is saved before the movie starts, so the intro plays at most once even if it
        // does not finish.
        if (!GameState.Has("132_lake_intro"))
        {
            GameState.Set("132_lake_intro", true);

            Movie movie = PlayMovie("132_intro", 3.6f, onstart: () => 
            {
                PlaySound("18/18_intro", false);
            });

            movie.onFinish += () =>
                {
                    StopSound("18/18_intro");

                    IngamePanel.Hide();

                    App.LoadLevel("132_lake_r");
                };
        }
        else
        {
            App.LoadLevel("132_lake_r");
        }
    }
}

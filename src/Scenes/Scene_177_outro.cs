/*
 * Plays the ending: Awake stops music and calls StopInternoise, and Start sets the completion flag
 * and plays the outro movie, whose callback starts the outro sound. When the movie finishes, the
 * sound stops, IngamePanel hides and the credits level loads.
 */
using UnityEngine;

public class Scene_177_outro : Screen
{
    public override void Awake()
    {
        base.Awake();
        AudioSystem.StopMusic();
        AudioSystem.StopInternoise();
    }

    public override void Start()
    {
        base.Start();
        GameState.SetIfNot("COLLECTORS_GAME_HAS_COMPLETE", true);
        var movie = PlayMovie("outro_CE_w1280", 34.2f, () =>
        {
            PlaySound("177/177_outro");
        }
        );
        movie.onFinish += () => {
            StopSound("177/177_outro");
            IngamePanel.Hide();
            App.LoadLevel("credits");
        };
    }
}

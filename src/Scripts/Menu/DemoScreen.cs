/*
 * Plays the demo movie, starting its soundtrack from the movie callback; when the movie finishes
 * it stops the sound, hides the in-game panel and loads the main menu.
 */
using UnityEngine;

public class DemoScreen : Screen
{
    public DemoScreen(): base()
    {

    }

    public override void Awake()
    {
        base.Awake();
        IngamePanel.Hide();

        var movie = PlayMovie("demo_movie", 44.76f, () =>
        {
            PlaySound("common/demo_sound", false);
        });

        movie.onFinish += () =>
        {
            StopSound("common/demo_sound");
            IngamePanel.Hide();
            App.LoadLevel("main_menu");
        };
    }
}

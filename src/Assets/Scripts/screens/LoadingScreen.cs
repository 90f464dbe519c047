/*
 * Plays a loading sound and a logo animation, fills a progress bar linearly over a fixed 2.5
 * seconds, then loads the main menu once.
 */
using UnityEngine;

public class LoadingScreen : Screen {
    const float c_LoadTime = 2.5f;

    [SerializeField]
    GameContainer m_progress;
    [SerializeField]
    Sprite m_progressFill;


    float m_curTime;
    float m_fullScale;
    bool m_doneLoading;

    public override void Start() {
        base.Start();
        AudioSystem.PlayInternoise("common/loading");

        CompositionSequence animLogo = AnimatedLogo.Create();
        animLogo.AttachTo(gameObject);
        animLogo.transform.position = new Vector3(855.0f, 618.0f, -500.0f);

        // The fill's authored x scale is taken as the full width before the bar starts again from
        // scale one.
        m_fullScale = m_progressFill.transform.localScale.x;
        m_progressFill.scale = Vector2.one;
    }

    public override void DoUpdate(float timeDelta) {
        base.DoUpdate(timeDelta);

        // The flag makes LoadLevel and Hide run only once.
        if(m_doneLoading) {
            return;
        }

        m_curTime += timeDelta;

        if (m_curTime >= c_LoadTime) {
            m_doneLoading = true;
            App.LoadLevel ("main_menu");
            m_progress.Hide();   
        } else {
            // For example, a full scale of 4 at 1.25 s gives 4 * 1.25 / 2.5 = 2, which is half the
            // bar.
            m_progressFill.scale = new Vector2(m_fullScale * m_curTime / c_LoadTime, 1);
        }
    }
}

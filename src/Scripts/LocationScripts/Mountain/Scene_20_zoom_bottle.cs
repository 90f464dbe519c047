/*
 * Runs the opened-bottle zoom. Taking the paper shows it large, sends it to the diary as page_12
 * and then reveals the tweezers spot. Applying the tweezers plays an animation and awards the owl
 * key. PlayRandomKeyGlow repeats a glow on the key with a random pause until the tweezers have
 * been applied.
 */
using UnityEngine;

public class Scene_20_zoom_bottle : ZoomSceneQuadrateBig
{
    [SerializeField] private ActiveZone m_zoneApplyTweezers;
    [SerializeField] private ActiveZone m_zoneTakePaper;

    [SerializeField] private Sprite m_layerPaper;
    [SerializeField] private Sprite m_layerPaperBig;

    [SerializeField] private CompositionSequence m_animationApplyTweezers;
    [SerializeField] private CompositionSequence m_animationKeyGlow;

    // Awake is called when the script instance is being loaded.
    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneApplyTweezers, "20_no_tweezers");

        // Stays hidden until the paper has been taken.
        m_zoneApplyTweezers.Hide();

        m_layerPaperBig.Hide();

        m_animationApplyTweezers.Stop();
        m_animationKeyGlow.Stop();

        PlayRandomKeyGlow();
    }

    // Use this for initialization
    public override void Start()
    {
        base.Start();

        AddTriggerTask(m_zoneTakePaper, (task) =>
        {
            m_zoneTakePaper.Hide();

            if (!task.complete)
            {
                // The tweezers spot appears only when the postcard callback runs, after which the
                // paper flies to the diary.
                ShowPostCard(m_layerPaperBig, () =>
                {
                    FlyToDiary(m_layerPaper, "page_12");
                    m_zoneApplyTweezers.Show();
                });
                ShowTip("20_tip_paper");
            }
            else
            {
                // For a completed task the small paper sprite is destroyed and the page is added
                // directly, with no postcard.
                Destroy(m_layerPaper.gameObject);
                m_layerPaper = null;

                Profiles.current.journal.AddPage("page_12");
                m_zoneApplyTweezers.Show();
            }
        }, Cursor.Type.HandAnimated);

        AddApplyToolTask("20_tweezers", m_zoneApplyTweezers, (task) =>
        {
            m_zoneApplyTweezers.Hide();

            if (!task.complete)
            {
                GameState.Set("20_tweezers_applied", true);

                PlaySound("20/20_apply_tweezers");
                m_animationApplyTweezers.Play();
                m_animationApplyTweezers.onFinish = (a) =>
                {
                    m_animationApplyTweezers.Hide();

                    // 20_key_owl is the tool that the lens zoom accepts.
                    ToolFoundScreen.Show(Tools.Add("20_key_owl"), (tfs) =>
                    {
                        InventoryPanel.Reload(true);
                    });
                };

                // Disabling waits for the tweezers animation's duration, while the found-tool
                // screen opens from onFinish.
                DisableAt(m_animationApplyTweezers.duration);
            }
            else Disable();
        });
    }

    // PlayRandomKeyGlow
    private void PlayRandomKeyGlow()
    {
        m_animationKeyGlow.Play();
        m_animationKeyGlow.onFinish = (a) =>
        {
            // After each glow a delay from Randomizer.Int(5, 10) follows, and the glow repeats
            // unless 20_tweezers_applied is set, which ends the loop.
            AddTimer(Randomizer.Int(5, 10), (t) =>
            {
                if(!GameState.Has("20_tweezers_applied"))
                    PlayRandomKeyGlow();
            });
        };
    }
}

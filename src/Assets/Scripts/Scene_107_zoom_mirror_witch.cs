/*
 * Runs the witch close-up seen in the mirror, where the golden sun tool is picked up. It plays the
 * vedma_tango music and shows a tip on the first visit only. Its trigger task adds 107_golden_sun
 * to the inventory together with a witch frog achievement.
 */
using UnityEngine;

public class Scene_107_zoom_mirror_witch : QuestScene
{
    [SerializeField]
    private ActiveZone m_zoneTakeGoldenSun;

    [SerializeField]
    private ActiveZone m_zoneTipWitch;

    [SerializeField]
    private CompositionSequence m_animationTakeGoldenSun;


    public override void Awake()
    {
        base.Awake();

        PlayMusic("vedma_tango");

        AudioSystem.PlayInternoise("07/07_idle");

        m_returnLocationID = "107_mirror_wh";


        //создание линка

        CreateLevelLink("portal_back", "107_mirror_wh", Cursor.Type.MoveDown);

        //показ тултипа при клике на зону

        ShowTipOnClick(m_zoneTipWitch, "107_witch_frog_1", "107_witch_frog_2");

        //остановка анимации

        m_animationTakeGoldenSun.Stop();

    }


    public override void Start()
    {
        base.Start();

        // The flag is saved before the tip is shown, so the greeting appears only on the first
        // visit.
        if (!GameState.Has("107_witch_first"))
        {
            GameState.Set("107_witch_first", true);

            ShowTip("107_witch_first");
        }

        //получение зелёной смазки
        AddTriggerTask(
            trigger: m_zoneTakeGoldenSun, 
            onTask: (task) =>
            {
                m_zoneTakeGoldenSun.Hide();

                // First run: the take animation plays, and only when it ends is the tool added and
                // shown on the tool screen, the inventory refreshed and the achievement given.
                if (!task.complete)
                {
                    PlaySound("07/07_mirror_witch_take", false);

                    m_animationTakeGoldenSun.Play();

                    m_animationTakeGoldenSun.onFinish = (animSeq) =>
                    {
                        m_animationTakeGoldenSun.Hide();

                        ToolFoundScreen.Show(Tools.Add("107_golden_sun"), (screen) =>
                        {
                            InventoryPanel.Reload();

                            AchievementScreen.TakeAchievement(this, AchievementScreen.Frog.witch, 1);
                        });
                    };
                }
                else
                {
                    m_animationTakeGoldenSun.Hide();

                    // Replay: the tool and the achievement are granted again only when Tools.Have
                    // reports the tool missing, so a completed take does not add a second copy.
                    if (!Tools.Have("107_golden_sun"))
                    {
                        ToolFoundScreen.Show(Tools.Add("107_golden_sun"), (screen) =>
                        {
                            InventoryPanel.Reload();

                            AchievementScreen.TakeAchievement(this, AchievementScreen.Frog.witch, 1);
                        });
                    }
                }
            }, cursor: Cursor.Type.HandAnimated);
    }
}

/*
 * Runs the zoomed portrait. Applying the secateurs plays their animation and reveals a zone where
 * the circle can be taken. After the animation on first use, or at once when the task is already
 * complete, the circle zone is shown. PlayAnimCrystalGlow loops a glow animation at random
 * intervals until the circle is taken.
 */
using UnityEngine;

/// <summary>
/// Сцена 133_zoom_portrait_ranger
/// </summary>
public class Scene_133_zoom_portrait_ranger : ZoomSceneTall
{
    [SerializeField] private ActiveZone m_zoneApplySecateurs;
    [SerializeField] private ActiveZone m_zoneTakeCircle;
    [SerializeField] private ActiveZone m_zoneTipPortrait;
    [SerializeField] private Sprite m_layerCircle;
    [SerializeField] private CompositionSequence m_animationApplySecateurs;
    [SerializeField] private CompositionSequence m_animationCircleGlow;

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneApplySecateurs, "133_no_secateurs");
        ShowTipOnClick(m_zoneTipPortrait, "133_tip_portrait_1", "133_tip_portrait_2");

        m_zoneTakeCircle.Hide();
        m_animationApplySecateurs.Stop();
        m_animationCircleGlow.StopAndHide();
    }

    public override void Start()
    {
        base.Start();

        // Применяем секатор
        AddApplyToolTask("134_secateurs", m_zoneApplySecateurs, (Task task) =>
        {
            m_zoneApplySecateurs.Hide();

            if (!task.complete)
            {
                GameState.Set("133_secateurs_applied", true);

                // The secateurs are dropped right after a fresh application; the completed path
                // only rewinds the animation.
                GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);

                // Звук:
                PlaySound("133/133_apply_secateurs");

                m_animationApplySecateurs.Play();
                m_animationApplySecateurs.onFinish = delegate (CompositionSequence a)
                {
                    m_zoneTakeCircle.Show();
                };
            }
            else
            {
                m_animationApplySecateurs.Rewind(true);
                m_zoneTakeCircle.Show();
            }
        }, Cursor.Type.Apply, true);

        // Взять кружок из-под лепесточка
        AddFindToolTask("133_circle", m_layerCircle.gameObject, m_zoneTakeCircle, (Task task) =>
        {
            if (!task.complete)
            {
                GameState.Set("133_take_circle", true);
            }
        });
    }

    /// <summary>
    /// Запуск анимации на кристалле садовника
    /// </summary>
    private void PlayAnimCrystalGlow()
    {
        // Waits a random delay from Randomizer.Int(7, 12), plays the glow once, then reschedules
        // itself from onFinish. The GameState check at each firing ends the loop once the circle
        // has been taken.
        AddTimer(Randomizer.Int(7, 12), delegate (Timer t)
        {
            if (!GameState.Has("133_take_circle"))
            {
                m_animationCircleGlow.ShowAndPlay();
                m_animationCircleGlow.onFinish = delegate (CompositionSequence a)
                {
                    m_animationCircleGlow.Hide();
                    PlayAnimCrystalGlow();
                };
            }
        });
    }
}

/*
 * Runs the grate close-up as a chain of steps, each unlocked by the one before it. Applying the
 * scorpion reveals the lamp zone. Lighting the lamp fades the dark eyes and reveals the cauldron,
 * treble clef and eye-tip zones. Applying thread reveals the needle zone. Every task callback has
 * two branches: while the task is not yet complete it sets flags, plays sound and animation and
 * unlocks the next zones when the animation finishes; once the task is complete it jumps straight
 * to the end state. Taking all four items completes a composite task that disables the scene, and
 * a crystal glow repeats on a random timer until the crystal is taken.
 */
using System;
using UnityEngine;

public class Scene_17_zoom_grate : ZoomSceneBig
{
    [SerializeField]
    private ActiveZone m_zoneApplyPreciousScorpion;

    [SerializeField]
    private ActiveZone m_zoneApplyThread;

    [SerializeField]
    private ActiveZone m_zoneLampOn;

    [SerializeField]
    private ActiveZone m_zoneTakeCauldronOfPotion;

    [SerializeField]
    private ActiveZone m_zoneTakeCrystalGreen;

    [SerializeField]
    private ActiveZone m_zoneTakeNeedleWithThread;

    [SerializeField]
    private ActiveZone m_zoneTakeTrebleClef;

    [SerializeField]
    private ActiveZone m_zoneTipEyes;

    [SerializeField]
    private Sprite m_layerCauldronOfPotion;

    [SerializeField]
    private Sprite m_layerCrystalGreen;

    [SerializeField]
    private Sprite m_layerNeedle;

    [SerializeField]
    private Sprite m_layerThread;

    [SerializeField]
    private Sprite m_layerTrebleClef;

    [SerializeField]
    private CompositionSequence m_animationApplyPreciousScorpion;

    [SerializeField]
    private CompositionSequence m_animationCrystalGlow;

    [SerializeField]
    private CompositionSequence m_animationEyesDark;

    [SerializeField]
    private CompositionSequence m_animationLampIdle;

    [SerializeField]
    private CompositionSequence m_animationLampOn;

    [SerializeField]
    private CompositionSequence m_animationLightOn;

    public override void Awake()
    {
        base.Awake();
        // Clicking these zones only shows a tip; applying the actual item is handled by the
        // apply-tool tasks registered in Start.
        this.ShowTipOnClick(this.m_zoneApplyPreciousScorpion, new string[1] { "17_no_precious_scorpion" });
        this.ShowTipOnClick(this.m_zoneApplyThread, new string[1] { "17_no_thread" });
        this.ShowTipOnClick(this.m_zoneTipEyes, new string[1] { "17_tip_eyes" });
        // These zones and the thread layer stay hidden until an earlier step reveals them in
        // Start.
        this.m_zoneLampOn.Hide();
        this.m_zoneTakeCauldronOfPotion.Hide();
        this.m_zoneTakeNeedleWithThread.Hide();
        this.m_zoneTakeTrebleClef.Hide();
        this.m_zoneTipEyes.Hide();
        this.m_layerThread.Hide();
        this.m_animationApplyPreciousScorpion.Stop();
        this.m_animationCrystalGlow.StopAndHide();
        this.m_animationLampIdle.StopAndHide();
        this.m_animationLampOn.Stop();
        this.m_animationLightOn.Stop();
        // Starts the glow loop, which stops itself once "17_take_crystal_green" is set.
        this.PlayAnimCrystalGlow();
    }

    public override void Start()
    {
        base.Start();
        AddApplyToolTask("06_precious_scorpion", m_zoneApplyPreciousScorpion, delegate(Task task)
        {
            m_zoneApplyPreciousScorpion.Hide();
            if (!task.complete)
            {
                GameState.Set("17_precious_scorpion_applied", true);
                PlaySound("17/17_apply_precious_scorpion", false);
                m_animationApplyPreciousScorpion.Play();
                // The lamp zone appears only when this animation ends, so the lamp cannot be lit
                // while the scorpion animation is still running.
                m_animationApplyPreciousScorpion.onFinish = delegate
                {
                    m_zoneLampOn.Show();
                    ShowTip("17_after_apply_precious_scorpion");
                };
            }
            else
            {
                // With the task already complete, the animation is rewound instead of played, and
                // the lamp zone is shown at once.
                m_animationApplyPreciousScorpion.Rewind(false);
                m_animationApplyPreciousScorpion.Rewind(true);
                m_zoneLampOn.Show();
            }
        }, Cursor.Type.Apply, false);
        // Two animations run side by side here: the lamp plays its switch-on sequence and then
        // loops idle, while the light animation reveals the three zones when it finishes.
        AddTriggerTask(m_zoneLampOn, delegate(Task task)
        {
            m_zoneLampOn.Hide();
            if (!task.complete)
            {
                GameState.Set("17_grate_light_on", true);
                m_animationLampOn.Play();
                m_animationLampOn.onFinish = delegate
                {
                    m_animationLampOn.Hide();
                    m_animationLampIdle.ShowAndPlay();
                };
                // The fade starts together with the light animation rather than after it.
                FadeOutEyesDark();
                PlaySound("17/17_light_on", false);
                m_animationLightOn.Play();
                m_animationLightOn.onFinish = delegate
                {
                    m_zoneTakeCauldronOfPotion.Show();
                    m_zoneTakeTrebleClef.Show();
                    m_zoneTipEyes.Show();
                    ShowTip("17_after_lamp_on");
                };
            }
            else
            {
                // Rebuilds the lit state directly: the eyes are stopped and hidden at once instead
                // of faded, and no tip is shown.
                m_animationLampOn.Hide();
                m_animationLampIdle.ShowAndPlay();
                m_animationEyesDark.StopAndHide();
                m_animationLightOn.Rewind(true);
                m_zoneTakeCauldronOfPotion.Show();
                m_zoneTakeTrebleClef.Show();
                m_zoneTipEyes.Show();
            }
        }, Cursor.Type.HandAnimated);
        // Unlike the other callbacks, the zone and layer changes here happen in both branches, so
        // only the sound depends on completion.
        AddApplyToolTask("17_thread", m_zoneApplyThread, delegate(Task task)
        {
            m_zoneApplyThread.Hide();
            m_zoneTakeNeedleWithThread.Show();
            m_layerThread.Show();
            if (!task.complete)
            {
                PlaySound("17/17_apply_thread", false);
            }
        }, Cursor.Type.Apply, false);
        // The composite completes only when all four find tasks are done, and its onComplete
        // disables this zoom scene.
        MakeCompositeTask("7_zoom_grate_unused", new Task[]
        {
            AddFindToolTask("17_needle_with_thread", m_layerNeedle.gameObject, m_zoneTakeNeedleWithThread, delegate(Task task)
            {
                if (!task.complete)
                {
                }
            }),
            AddFindToolTask("17_crystal_green#3", m_layerCrystalGreen.gameObject, m_zoneTakeCrystalGreen, delegate(Task task)
            {
                if (!task.complete)
                {
                    // PlayAnimCrystalGlow reads this flag. A glow already running still finishes,
                    // but the timer it schedules next then does nothing, which ends the loop.
                    GameState.Set("17_take_crystal_green", true);
                }
            }),
            AddFindToolTask("17_cauldron_of_potion", m_layerCauldronOfPotion.gameObject, m_zoneTakeCauldronOfPotion, delegate(Task task)
            {
                if (!task.complete)
                {
                }
            }),
            AddFindToolTask("17_treble_clef", m_layerTrebleClef.gameObject, m_zoneTakeTrebleClef, delegate(Task task)
            {
                if (!task.complete)
                {
                }
            })
        }).onComplete += delegate
        {
            Disable();
        };
    }

    private void FadeOutEyesDark()
    {
        // Waits 0.4, then runs FadeTo with (0.6, 0), then stops and hides the eyes, so they end
        // both invisible and no longer playing.
        Actions.SingleAction action = Actions.Sequence.Create(Actions.Nop.Create(0.4f), Actions.FadeTo.Create(0.6f, 0f), Actions.CallFunc.Create(delegate
        {
            m_animationEyesDark.StopAndHide();
        }));
        m_animationEyesDark.RunAction(action);
    }

    private void PlayAnimCrystalGlow()
    {
        // Each glow's onFinish calls this method again, which gives wait, glow, wait, glow, with
        // each wait drawn fresh from Randomizer.Int(7, 12).
        AddTimer(Randomizer.Int(7, 12), delegate
        {
            if (!GameState.Has("17_take_crystal_green"))
            {
                m_animationCrystalGlow.ShowAndPlay();
                m_animationCrystalGlow.onFinish = delegate
                {
                    m_animationCrystalGlow.Hide();
                    PlayAnimCrystalGlow();
                };
            }
        });
    }
}

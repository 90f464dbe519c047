/*
 * Runs the mirror room, where the framed portrait decides which scene the mirror shows and which
 * close-up its zoom zone opens. Applying the 106_portrait_r tool swaps the witch portrait out and
 * cross-fades the mirror from the witch animation to the lake animation; on the first run it also
 * sends the frog into the mirror. From then on the player toggles between two arrangements.
 * Putting the witch portrait back sets 107_portrait_witch_in_frame and shows the witch, and the
 * re-armable task for portrait R clears that flag and shows the lake again. Start rebuilds the
 * saved arrangement through the apply task and ValidateLayers.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_107_mirror_wh : QuestScene
{

    [SerializeField]
    private ActiveZone m_zoneApplyPortraitR;

    [SerializeField]
    private ActiveZone m_zoneClickFrog;

    [SerializeField]
    private ActiveZone m_zonePutInPortraitWitch;

    [SerializeField]
    private ActiveZone m_zoneUsePortraitR;

    [SerializeField]
    private ActiveZone m_zoneZoomMirrorLake;

    [SerializeField]
    private ActiveZone m_zoneZoomMirrorWitch;

    [SerializeField]
    private Sprite m_layerPortraitRIn;

    [SerializeField]
    private Sprite m_layerPortraitROut;

    [SerializeField]
    private Sprite m_layerPortraitWitchIn;

    [SerializeField]
    private Sprite m_layerPortraitWitchOut;

    [SerializeField]
    private CompositionSequence m_animationFrogMirrorJump;

    [SerializeField]
    private CompositionSequence m_animationMirrorLake;

    [SerializeField]
    private CompositionSequence m_animationMirrorWitch;

    /// <summary>
    /// Ambient sequences handed to PlayRandomAnimations in Awake.
    /// </summary>
    [SerializeField]
    private List<CompositionSequence> m_animRandom;

    [SerializeField]
    private UnityEngine.Animator m_animatorFrogYellow;

    [SerializeField]
    private UnityEngine.Animator m_animatorFrogShadow;

    /// <summary>
    /// Current use-portrait-R task, kept so RevertTask can unregister it and register a fresh one
    /// each time the witch portrait goes back in.
    /// </summary>
    private TriggerTask m_taskUsePortraitR;

    /// <summary>
    /// Pending idle animation timer, or null; it is cancelled when the frog exits.
    /// </summary>
    private Timer m_frogTimer;


    public override void Awake()
    {

        base.Awake();

        m_returnLocationID = "104_first_floor_wh";

        AudioSystem.PlayInternoise("07/07_idle");

        //создание линка

        CreateLevelLink("portal_back", "104_first_floor_wh", Cursor.Type.MoveDown);

        CreateLevelLink(m_zoneZoomMirrorLake, "107_zoom_mirror_lake", Cursor.Type.Zoom);
        CreateLevelLink(m_zoneZoomMirrorWitch, "107_zoom_mirror_witch", Cursor.Type.Zoom);

        //показ тултипа при клике на зону

        ShowTipOnClick(m_zoneApplyPortraitR, "07_no_portrait_sb");

        //настройка курсоров и событий для мышки

        m_zonePutInPortraitWitch.cursor = Cursor.Type.HandAnimated;
        m_zonePutInPortraitWitch.onMouseClick = OnPutInPortraitWitchClick;

        m_zoneClickFrog.cursor = Cursor.Type.HandAnimated;
        m_zoneClickFrog.onMouseClick = OnClickFrog;

        //изначальное скрытие элементов и прочее

        m_zonePutInPortraitWitch.Hide();

        m_zoneUsePortraitR.Hide();

        m_zoneZoomMirrorLake.Hide();

        m_layerPortraitRIn.Hide();

        m_layerPortraitROut.Hide();

        m_layerPortraitWitchOut.Hide();

        m_animationFrogMirrorJump.StopAndHide();

        m_animationMirrorLake.StopAndHide();

        PlayRandomAnimations(m_animRandom);

        //уничтожение эффектов

        foreach (GameObject item in m_objectsForDestroy)
        {
            // Destroys each object in the inherited m_objectsForDestroy collection when the scene
            // wakes.
            Destroy(item);
        }
    }


    public override void Start()
    {

        base.Start();

        //проигрывание случайных анимаций лягушки и скрытие кликабельной области

        if (!GameState.Has("106_frog_yellow_getout"))
        {
            // The frog is present only once 106_frog_yellow_getout is set; otherwise its objects
            // and click zone are removed.
            Destroy(m_animatorFrogYellow.gameObject);
            Destroy(m_animatorFrogShadow.gameObject);
            m_zoneClickFrog.Hide();
        }
        else
        {
            PlayRandomAnimFrog();
        }

        AddApplyToolTask(
            toolName: "106_portrait_r",
            trigger: m_zoneApplyPortraitR,
            callback: (task) =>
            {
                m_zoneApplyPortraitR.Hide();

                m_zoneClickFrog.Hide();
                m_zoneZoomMirrorWitch.Hide();

                // On both paths the witch portrait moves out of the frame and portrait R is shown
                // in it.
                ValidateElements(m_layerPortraitWitchIn, m_layerPortraitWitchOut);

                m_layerPortraitRIn.Show();

                if (!task.complete)
                {
                    GameState.Set("107_portrait_r_applied", true);

                    PlaySound("07/07_change_portrait", false);

                    // First run: a 0.25 s cross-fade goes from witch to lake, after which the lake
                    // zoom opens. In parallel the frog exits over 6 s, and only then can the witch
                    // portrait be put back and the tip shown.
                    ChangeMirrorAnimation(
                        animStart: m_animationMirrorWitch,
                        animEnd: m_animationMirrorLake,
                        onFinish: () =>
                        {
                            m_zoneZoomMirrorLake.Show();
                        });

                    PlayMirrorAnimFrogYellow(() =>
                    {
                        m_zonePutInPortraitWitch.Show();

                        //показ тултипа после успешного нанесения портрета

                        ShowTip("107_after_apply_portrait_r");
                    });
                }
                else
                {
                    // Replay: the mirror switches to the lake at once, and the frog is removed
                    // without its exit animation.
                    ValidateElements(m_animationMirrorWitch, m_animationMirrorLake);

                    m_zonePutInPortraitWitch.Show();

                    m_zoneZoomMirrorLake.Show();

                    Destroy(m_animatorFrogYellow.gameObject);
                    Destroy(m_animatorFrogShadow.gameObject);
                }
            },
            cursor: Cursor.Type.Apply);

        AddTaskUsePortraitR();

        // Called last in Start; when the witch-in-frame flag is saved, it switches every element
        // to the witch arrangement.
        ValidateLayers();
    }


    private void ValidateLayers()
    {
        // The intro tip is shown only on the first visit, guarded by its own flag.
        if (!GameState.Has("107_first_in"))
        {
            GameState.Set("107_first_in", true);

            ShowTip("107_first_in");
        }

        // Witch arrangement: the witch portrait is in the frame and portrait R is out, the mirror
        // plays the witch animation, and the witch zoom and use-portrait-R zones are available.
        if (GameState.Has("107_portrait_witch_in_frame"))
        {
            m_zonePutInPortraitWitch.Hide();
            ValidateElements(m_layerPortraitWitchOut, m_layerPortraitWitchIn);

            m_zoneUsePortraitR.Show();
            ValidateElements(m_zoneZoomMirrorLake, m_zoneZoomMirrorWitch);

            ValidateElements(m_layerPortraitRIn, m_layerPortraitROut);
            
            ValidateElements(m_animationMirrorLake, m_animationMirrorWitch);
        }
    }


    /// <summary>
    /// Puts the witch portrait back. It saves the flag, re-arms the use-R task, switches the
    /// portraits and cross-fades the mirror to the witch. The witch zoom and use-R zone appear only
    /// after the 0.25 s fade.
    /// </summary>
    private void OnPutInPortraitWitchClick(MouseResponder m)
    {
        GameState.Set("107_portrait_witch_in_frame", true);

        PlaySound("07/07_change_portrait", false);

        m_zonePutInPortraitWitch.Hide();

        ValidateElements(m_layerPortraitWitchOut, m_layerPortraitWitchIn);

        // The use-R task may already have completed on an earlier swap; reverting it makes the
        // same zone fire again.
        RevertTask(m_taskUsePortraitR, AddTaskUsePortraitR);

        m_zoneZoomMirrorLake.Hide();

        ValidateElements(m_layerPortraitRIn, m_layerPortraitROut);

        ChangeMirrorAnimation(
            animStart: m_animationMirrorLake, 
            animEnd: m_animationMirrorWitch, 
            onFinish: () => 
            {
                m_zoneZoomMirrorWitch.Show();
                m_zoneUsePortraitR.Show();
            });
    }


    /// <summary>
    /// Registers the task that takes portrait R back to the lake arrangement. It clears the witch
    /// flag, swaps both portraits and cross-fades to the lake, then offers the put-in and lake zoom
    /// zones. On a completed replay it does nothing, because ValidateLayers restores the
    /// arrangement from the flag.
    /// </summary>
    private void AddTaskUsePortraitR()
    {
        m_taskUsePortraitR = AddTriggerTask(
            trigger: m_zoneUsePortraitR, 
            onTask: (task) =>
            {
                if (!task.complete)
                {
                    GameState.Remove("107_portrait_witch_in_frame");

                    m_zoneUsePortraitR.Hide();

                    m_zoneZoomMirrorWitch.Hide();

                    ValidateElements(m_layerPortraitROut, m_layerPortraitRIn);

                    ValidateElements(m_layerPortraitWitchIn, m_layerPortraitWitchOut);

                    PlaySound("07/07_change_portrait", false);

                    ChangeMirrorAnimation(
                        animStart: m_animationMirrorWitch, 
                        animEnd: m_animationMirrorLake,
                        onFinish: () =>
                        {
                            m_zonePutInPortraitWitch.Show();

                            m_zoneZoomMirrorLake.Show();
                        });
                }
            }, cursor: Cursor.Type.HandAnimated);
    }


    /// <summary>
    /// Frog exit into the mirror: it cancels the idle timer so the loop stops, silences the frog
    /// sounds and plays the 6 s exit animation. When the animation ends, both frog objects are
    /// destroyed and then onFinish is called. The mirror jump starts at 5.5 s, half a second before
    /// the exit ends.
    /// </summary>
    private void PlayMirrorAnimFrogYellow(System.Action onFinish)
    {
        m_zoneClickFrog.Hide();

        if (m_frogTimer != null)
        {
            Destroy(m_frogTimer);
        }

        StopSound("107/107_frog_idle");

        StopSound("107/107_frog_idle2");

        StopSound("107/107_frog_witch");

        PlaySound("107/107_frog_exit", false);

        PlayFrogAnimation(
            frogMain: m_animatorFrogYellow, 
            frogShadow: m_animatorFrogShadow, 
            animation: "exit", 
            animTime: 6f, 
            onFinish: () =>
        {
            Destroy(m_animatorFrogYellow.gameObject);

            Destroy(m_animatorFrogShadow.gameObject);

            if (onFinish != null)
            {
                onFinish();
            }
        });

        PlayAnimFrogMirrorJump(5.5f);

    }


    /// <summary>
    /// Idle loop: a Randomizer.Int(7, 15) second delay, one 3.44 s idle animation, then a repeat;
    /// it stops once 107_portrait_r_applied is set.
    /// </summary>
    private void PlayRandomAnimFrog()
    {
        if (!GameState.Has("107_portrait_r_applied"))
        {
            PlaySound("107/107_frog_idle", true);

            m_frogTimer = AddTimer(Randomizer.Int(7, 15), (t) =>
            {
                m_frogTimer = null;

                StopSound("107/107_frog_idle");

                PlaySound("107/107_frog_idle2", false);

                PlayFrogAnimation(
                    frogMain: m_animatorFrogYellow, 
                    frogShadow: m_animatorFrogShadow, 
                    animation: "idle", 
                    animTime: 3.44f, 
                    onFinish: () =>
                    {
                        PlayRandomAnimFrog();
                    });
            });
        }
    }


    /// <summary>
    /// Plays the 4.76 s witch animation and tip; any pending idle timer is pushed back by the same
    /// 4.76 s, e.g. 6 s left becomes 10.76 s.
    /// </summary>
    private void OnClickFrog(MouseResponder m)
    {
        float time = 4.76f;

        //если кликнул пока анимировалась лягушка, то увеличивается длина таймера на случайную анимацию

        if (m_frogTimer != null)
        {
            m_frogTimer.timeToFire += time;
        }

        //кликнуть, пока идет анимация, не получится

        m_zoneClickFrog.Hide();

        StopSound("107/107_frog_idle");

        StopSound("107/107_frog_idle2");

        PlaySound("107/107_frog_witch", false);

        PlayFrogAnimation(
            frogMain: m_animatorFrogYellow, 
            frogShadow: m_animatorFrogShadow,
            animation: "witch", 
            animTime: time, 
            onFinish: () =>
        {
            // After the animation, the idle sound and the click zone return only if the portrait
            // has not been applied meanwhile.
            if (!GameState.Has("107_portrait_r_applied"))
            {
                PlaySound("107/107_frog_idle", true);

                //возможность нажать на лягушку снова
                m_zoneClickFrog.Show();
            }
        });

        //тултип про лягушку при нажатии

        ShowTip("107_tip_frog");

    }


    /// <summary>
    /// Cross-fades two mirror sequences. animStart fades out over 0.25 s and is then stopped and
    /// hidden, while animEnd is shown, played and faded in over 0.25 s at once. onFinish runs from
    /// a separate 0.25 s timer that matches the fade length, not from the action sequences.
    /// </summary>
    private void ChangeMirrorAnimation(CompositionSequence animStart, CompositionSequence animEnd, System.Action onFinish = null)
    {
        // создание и прменение действий с анимациями зеркала

        Actions.SingleAction actionAppearLayersMirror = Actions.Sequence.Create(
            Actions.FadeOut.Create(0.25f),
            Actions.CallFunc.Create(() => { animStart.StopAndHide(); }));

        Actions.SingleAction actionHideLayersMirror = Actions.Sequence.Create(
            Actions.CallFunc.Create(() => { animEnd.ShowAndPlay(); }),
            Actions.FadeIn.Create(0.25f));

        animStart.RunAction(actionAppearLayersMirror);

        animEnd.RunAction(actionHideLayersMirror);

        if (onFinish != null)
        {
            AddTimer(0.25f, (Timer tt) =>
            {
                onFinish();
            });
        }
    }


    /// <summary>
    /// Swaps two elements: the hidden one is stopped first if it is a CompositionSequence, and the
    /// shown one is played if it is one; other GameElements are only hidden and shown.
    /// </summary>
    private void ValidateElements(GameElement elemHide, GameElement elemShow)
    {
        //валидация элементов для спрятывания и появления

        if (elemHide is CompositionSequence)
        {
            (elemHide as CompositionSequence).Stop();
        }

        elemHide.Hide();

        elemShow.Show();

        if (elemShow is CompositionSequence)
        {
            (elemShow as CompositionSequence).Play();
        }
    }


    private void PlayAnimFrogMirrorJump(float time)
    {
        AddTimer(time, (t) =>
            {
                m_animationFrogMirrorJump.ShowAndPlay();

                m_animationFrogMirrorJump.onFinish = (a) => 
                {
                    m_animationFrogMirrorJump.Hide();
                };
            });
    }


    /// <summary>
    /// Undoes a completed trigger task. It removes the task's saved state under the task name,
    /// drops it from activeTasks under the trigger name, clears the zone's click handler, then
    /// calls addTask to register a fresh one. A task that has not completed is left as it is, e.g.
    /// on the first put-in click before portrait R was ever used.
    /// </summary>
    private void RevertTask(TriggerTask task, System.Action addTask)
    {
        if (task.complete)
        {
            GameState.Remove(task.name);
            activeTasks.Remove(task.trigger.name);
            task.trigger.onMouseClick = null;

            if (addTask != null)
            {
                addTask();
            }
        }
    }
}

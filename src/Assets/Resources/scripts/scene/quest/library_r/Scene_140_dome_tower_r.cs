/*
 * Runs the dome tower scene as a chain of puzzle steps, each keyed on a GameState flag: watching
 * through the spyglass, applying and pushing the crank, the thrown book, and the final cake push
 * that loads the outro. Awake wires links, tips and click handlers, and it hides every zone and
 * layer that a later step reveals. Start registers tasks whose callbacks play the step live and
 * set its flag when the task is not complete, or only restore the end visuals when it is.
 * ValidateLayers re-reads the flags on Start and after every zoom closes, because items are taken
 * inside the zoom scenes. A frog animator and its shadow animator play idle loops and timed random
 * animations that also depend on the flags.
 */
using UnityEngine;
using Actions;
using System.Collections.Generic;

public class Scene_140_dome_tower_r : QuestScene
{
    [SerializeField]
    private ActiveZone m_portalBack;

    [SerializeField]
    private ActiveZone m_zoneApplyCrank;

    [SerializeField]
    private ActiveZone m_zoneClickFrog;

    [SerializeField]
    private ActiveZone m_zoneClickSpyglass;

    [SerializeField]
    private ActiveZone m_zonePushCrank;

    [SerializeField]
    private ActiveZone m_zonePushCrankLast;

    [SerializeField]
    private ActiveZone m_zoneTipCake;

    [SerializeField]
    private ActiveZone m_zoneTipFrog;

    [SerializeField]
    private ActiveZone m_zoneWatchSpyglass;

    [SerializeField]
    private ActiveZone m_zoneZoomCharmsTrolley;

    [SerializeField]
    private ActiveZone m_zoneZoomPuppet;

    [SerializeField]
    private ActiveZone m_zoneZoomSpyglass;

    [SerializeField]
    private Sprite m_layerBookClose;

    [SerializeField]
    private Sprite m_layerBookOpen;

    [SerializeField]
    private Sprite m_layerCakeWithFrog;

    [SerializeField]
    private Sprite m_layerClockworkKey;

    [SerializeField]
    private Sprite m_layerCodeRight;

    [SerializeField]
    private Sprite m_layerCodeWrong;

    [SerializeField]
    private Sprite m_layerCover;

    [SerializeField]
    private Sprite m_layerEyeglass;

    [SerializeField]
    private Sprite m_layerLockClose;

    [SerializeField]
    private Sprite m_layerLockOpen;

    [SerializeField]
    private Sprite m_layerVegetableChip;

    [SerializeField]
    private CompositionSequence m_animationApplyCrank;

    [SerializeField]
    private CompositionSequence m_animationCrank;

    [SerializeField]
    private CompositionSequence m_animationPushCrank;

    [SerializeField]
    private List<CompositionSequence> m_animRandom;

    [SerializeField]
    private UnityEngine.Animator m_animatorFrog;

    [SerializeField]
    private UnityEngine.Animator m_animatorFrogShadow;

    [SerializeField]
    private MonoBehaviourEx m_layerContent;

    /// <summary>
    /// Pending timer for the next random frog animation. PlayRandomAnimFrog sets it, and it is
    /// cleared to null when it fires. OnFrogClick delays it by the length of the clicked animation.
    /// </summary>
    private Timer m_frogTimer;

    public override void Awake()
    {
        base.Awake();
        AudioSystem.PlayInternoise("140/140_idle");
        m_returnLocationID = "139_tower_r";
        CreateLevelLink(m_portalBack, "139_tower_r", Cursor.Type.MoveDown);
        CreateZoomLink(m_zoneZoomCharmsTrolley, "140_zoom_charms_trolley");
        CreateZoomLink(m_zoneZoomPuppet, "140_zoom_puppet");
        CreateZoomLink(m_zoneZoomSpyglass, "140_zoom_spyglass");
        ShowTipOnClick(m_zoneApplyCrank, "140_no_crank");
        ShowTipOnClick(m_zoneTipCake, "140_tip_cake");
        ShowTipOnClick(m_zoneTipFrog, "140_after_apply_crank");
        m_zoneClickFrog.cursor = Cursor.Type.HandAnimated;
        m_zoneClickFrog.onMouseClick = OnFrogClick;
        m_zoneClickSpyglass.cursor = Cursor.Type.Zoom;
        m_zoneClickSpyglass.onMouseClick = OnSpyglassClick;
        // Everything hidden here is shown later by a task callback or by ValidateLayers once the
        // matching flag is set. The vegetable chip, wrong-code, cover and closed-lock layers stay
        // visible until ValidateLayers swaps them.
        m_zoneClickSpyglass.Hide();
        m_zonePushCrank.Hide();
        m_zonePushCrankLast.Hide();
        m_zoneTipCake.Hide();
        m_zoneTipFrog.Hide();
        m_zoneWatchSpyglass.Hide();
        m_zoneZoomCharmsTrolley.Hide();
        m_layerBookClose.Hide();
        m_layerBookOpen.Hide();
        m_layerCakeWithFrog.Hide();
        m_layerClockworkKey.Hide();
        m_layerCodeRight.Hide();
        m_layerEyeglass.Hide();
        m_layerLockOpen.Hide();
        m_animationApplyCrank.Stop();
        m_animationCrank.Hide();
        m_animationPushCrank.Stop();
        // The crank animations are stopped in their first state, and the crank itself stays hidden
        // until the apply-crank animation finishes.
        PlayRandomAnimations(m_animRandom);
    }

    public override void Start()
    {
        base.Start();
        UnlockMusic("hero");
        PlayMusic("hero");
        // The frog's random animations keep rescheduling themselves until 140_take_vegetable_chip
        // is set.
        PlayRandomAnimFrog("140_take_vegetable_chip");
        // Restores layers from flags set in the zoom scenes. It also starts the one-shot frog
        // reactions (first tip, telescope jump, exit) the first time their flag is seen.
        ValidateLayers();
        AddTriggerTask(m_zoneWatchSpyglass, delegate (Task task)
        {
            m_zoneWatchSpyglass.Hide();
            m_zoneClickSpyglass.Show();
            m_zoneClickFrog.Show();
            if (!task.complete)
            {
                GameState.Set("140_watch_spyglass", true);
                // PlayMovieWatchSpyglass returns the zoom-in time, so the timer below fires as the
                // zoom ends. That is before the movie plays, and there it stops the kiss loop and
                // moves the frog to idle value 1.
                float time = PlayMovieWatchSpyglass(delegate
                {
                    // ValidateLayers showed the input blocker when the telescope jump began.
                    // PlayMovieWatchSpyglass does not hide a blocker it did not show, so this
                    // callback hides it after the zoom-out.
                    m_inputBlocker.Hide();
                    m_zoneApplyCrank.Show();
                    ShowTip("140_after_watch_spyglass");
                });
                AddTimer(time, delegate
                {
                    StopSound("140/140_frog_idle_kiss");
                    m_animatorFrog.SetFloat("idles", 1f);
                    m_animatorFrogShadow.SetFloat("idles", 1f);
                    PlayRandomAnimFrog("140_crank_applied");
                });
            }
            else if (!GameState.Has("140_crank_applied"))
            {
                m_animatorFrog.SetFloat("idles", 1f);
                m_animatorFrogShadow.SetFloat("idles", 1f);
                PlayRandomAnimFrog("140_crank_applied");
            }
        }, Cursor.Type.Zoom);
        AddApplyToolTask("142_crank", m_zoneApplyCrank, delegate (Task task)
        {
            m_zoneApplyCrank.Hide();
            m_zoneClickFrog.Hide();
            if (!task.complete)
            {
                GameState.Set("140_crank_applied", true);
                PlaySound("140/140_apply_crank", false);
                m_animationApplyCrank.Play();
                // Live chain: the apply animation plays, then the crank appears and the push
                // animation plays, then the frog jumps into the basket. The push zone and its tip
                // appear only after the 2.4 s jump ends.
                m_animationApplyCrank.onFinish = delegate (CompositionSequence a)
                {
                    m_animationApplyCrank.Hide();
                    m_animationCrank.Show();
                    m_animationPushCrank.Play();
                    m_animationPushCrank.onFinish = delegate
                    {
                        // Both animators switch to idle value 3 at 1.2 s into the 2.4 s jump.
                        AddTimer(1.2f, delegate
                        {
                            m_animatorFrog.SetFloat("idles", 3f);
                            m_animatorFrogShadow.SetFloat("idles", 3f);
                        });
                        StopSound("140/140_frog_idle");
                        StopSound("140/140_frog_random");
                        StopSound("140/140_frog_stick");
                        PlaySound("140/140_frog_jump_basket");
                        PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "jump_basket", 2.4f, delegate
                        {
                            m_zonePushCrank.Show();
                            m_zoneTipFrog.Show();
                            ShowTip("140_after_apply_crank");
                        });
                    };
                };
            }
            else
            {
                m_animationApplyCrank.Hide();
                m_animationCrank.Show();
                m_animationPushCrank.Rewind(false);
                m_animationPushCrank.Rewind(true);
                // After the push, the push task sets the idle value to 1. So idle value 3 is
                // restored only while the push is still pending.
                if (!GameState.Has("140_push_crank"))
                {
                    m_animatorFrog.SetFloat("idles", 3f);
                    m_animatorFrogShadow.SetFloat("idles", 3f);
                }
                m_zonePushCrank.Show();
                m_zoneTipFrog.Show();
            }
        }, Cursor.Type.Apply);
        AddTriggerTask(m_zonePushCrank, delegate (Task task)
        {
            m_zonePushCrank.Hide();
            m_zoneTipFrog.Hide();
            // The frog becomes clickable again after the push, unless the book has been taken; at
            // that point ValidateLayers removes the frog.
            if (!GameState.Has("140_take_book"))
            {
                m_zoneClickFrog.Show();
            }
            if (!task.complete)
            {
                GameState.Set("140_push_crank", true);
                // The fade is made fully opaque before the movie starts, and it fades out in the
                // movie's onFinish.
                m_movieFade.Show();
                m_movieFade.opacity = 1f;
                Movie movie = PlayMovie("140_throw_book", 20f, delegate
                {
                    PlaySound("140/140_throw_book");
                });
                movie.onFinish = delegate
                {
                    m_movieFade.FadeOutAndHide();
                    StopSound("140/140_throw_book");
                    m_animatorFrog.SetFloat("idles", 1f);
                    m_animatorFrogShadow.SetFloat("idles", 1f);
                    PlayRandomAnimFrog("140_take_book");
                    m_layerBookClose.Show();
                    m_zoneZoomCharmsTrolley.Show();
                    // The throw-book tip waits for the achievement callback, so it shows after the
                    // achievement is taken.
                    AchievementScreen.TakeAchievement(this, AchievementScreen.Frog.yellow, 4, delegate
                    {
                        ShowTip("140_throw_book");
                    });
                };
            }
            else
            {
                // Guarded because ValidateLayers destroys the frog and shadow objects once
                // 140_take_book is set.
                if (m_animatorFrog != null)
                {
                    m_animatorFrog.SetFloat("idles", 1f);
                    m_animatorFrogShadow.SetFloat("idles", 1f);
                    PlayRandomAnimFrog("140_take_book");
                }
                // The closed book shows only until it is opened in the trolley zoom. The trolley
                // zoom link shows unless 140_zoom_charms_trolley_disabled is set.
                if (!GameState.Has("140_book_open"))
                {
                    m_layerBookClose.Show();
                }
                if (!GameState.Has("140_zoom_charms_trolley_disabled"))
                {
                    m_zoneZoomCharmsTrolley.Show();
                }
            }
        }, Cursor.Type.HandAnimated);
        AddTriggerTask(m_zonePushCrankLast, delegate (Task task)
        {
            m_zonePushCrankLast.Hide();
            m_zoneTipCake.Hide();
            // Final step of the scene: the cake push loads the outro level directly.
            App.LoadLevel("177_outro");
        }, Cursor.Type.HandAnimated);
    }

    public override void OnLeave()
    {
        // Locks the hero track that Start unlocked and played.
        LockMusic("hero");
        base.OnLeave();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        // Flags can change inside the zoom, for example taking the chip or opening the book, so
        // the scene re-checks them when the zoom closes.
        ValidateLayers();
    }

    /// <summary>
    /// Runs on Start and on every zoom close. The one-shot reactions (first tip, telescope jump,
    /// frog exit) set their own flag before acting so they play only once; the other blocks only
    /// show or hide objects.
    /// </summary>
    private void ValidateLayers()
    {
        if (!GameState.Has("140_first_in"))
        {
            GameState.Set("140_first_in", true);
            ShowTip("140_first_in");
        }
        // Between taking the paper and taking the chip, the frog stops its crying sounds and moves
        // to the plain idle loop and idle value 1.
        if (GameState.Has("140_take_paper") && !GameState.Has("140_take_vegetable_chip"))
        {
            StopSound("140/140_frog_idle_cry");
            StopSound("140/140_frog_random_cry");
            StopSound("140/140_frog_doll");
            PlaySound("140/140_frog_idle", true);
            m_animatorFrog.SetFloat("idles", 1f);
            m_animatorFrogShadow.SetFloat("idles", 1f);
        }
        if (GameState.Has("140_code_done"))
        {
            m_layerCodeRight.Show();
            m_layerCodeWrong.Hide();
            m_layerCover.Hide();
            m_layerLockClose.Hide();
            m_layerLockOpen.Show();
        }
        if (GameState.Has("140_take_vegetable_chip"))
        {
            m_layerVegetableChip.Hide();
            m_layerEyeglass.Show();
            // On the first pass with the chip taken, input is blocked and the 5.28 s telescope
            // jump plays. The idle value becomes 2 at 2.64 s, half the jump, and the
            // watch-spyglass zone appears when the jump ends.
            if (!GameState.Has("140_frog_jump_telescope"))
            {
                GameState.Set("140_frog_jump_telescope", true);
                m_zoneApplyCrank.Hide();
                m_inputBlocker.Show();
                StopSound("140/140_frog_idle");
                StopSound("140/140_frog_random");
                StopSound("140/140_frog_telescope");
                // The kiss idle starts looping when the jump sound ends. The spyglass task stops
                // it when the zoom-in finishes.
                PlaySound("140/140_frog_jump_telescope").onFinish = delegate(AudioItem a)
                {
                    PlaySound("140/140_frog_idle_kiss", true);
                };
                AddTimer(2.64f, delegate
                {
                    m_animatorFrog.SetFloat("idles", 2f);
                    m_animatorFrogShadow.SetFloat("idles", 2f);
                });
                PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "jump_telescope", 5.28f, delegate
                {
                    m_zoneWatchSpyglass.Show();
                    ShowTip("140_need_watch_spyglass");
                });
            }
            else if (!GameState.Has("140_watch_spyglass"))
            {
                PlaySound("140/140_frog_idle_kiss", true);
                m_animatorFrog.SetFloat("idles", 2f);
                m_animatorFrogShadow.SetFloat("idles", 2f);
                m_zoneApplyCrank.Hide();
                m_inputBlocker.Show();
                m_zoneWatchSpyglass.Show();
            }
        }
        if (GameState.Has("140_book_open"))
        {
            m_layerBookClose.Hide();
            m_layerBookOpen.Show();
            m_layerClockworkKey.Show();
        }
        // Once the key is taken in the book zoom, the trolley zoom reopens until the book is
        // taken. Its ValidateLayers is what sets 140_take_book and sends the book to the diary.
        if (GameState.Has("140_take_clockwork_key"))
        {
            m_layerClockworkKey.Hide();
            if (!GameState.Has("140_take_book"))
            {
                OpenZoom("140_zoom_charms_trolley");
            }
        }
        if (GameState.Has("140_take_book"))
        {
            m_layerBookOpen.Hide();
            m_zoneClickFrog.Hide();
            // The 0.88 s exit animation plays once, then destroys the frog and its shadow. Later
            // calls destroy them directly if they still exist.
            if (!GameState.Has("140_frog_getout"))
            {
                GameState.Set("140_frog_getout", true);
                StopSound("140/140_frog_idle");
                StopSound("140/140_frog_random");
                StopSound("140/140_frog_random_cry");
                PlaySound("140/140_frog_exit");
                PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "exit", 0.88f, delegate
                {
                    Destroy(m_animatorFrog.gameObject);
                    Destroy(m_animatorFrogShadow.gameObject);
                });
            }
            else if (m_animatorFrog != null)
            {
                Destroy(m_animatorFrog.gameObject);
                Destroy(m_animatorFrogShadow.gameObject);
            }
        }
        // The cake was applied in the trolley zoom: the result layer appears along with the final
        // push zone, which loads the outro.
        if (GameState.Has("140_cake_with_frog_applied"))
        {
            m_layerCakeWithFrog.Show();
            m_zonePushCrankLast.Show();
            m_zoneTipCake.Show();
            AchievementScreen.TakeAchievement(this, AchievementScreen.Frog.yellow, 1);
        }
    }

    /// <summary>
    /// Replays the spyglass movie on demand. The zone is hidden during playback so it cannot be
    /// clicked again, and it is shown once the zoom-out completes.
    /// </summary>
    private void OnSpyglassClick(MouseResponder m)
    {
        m_zoneClickSpyglass.Hide();
        PlayMovieWatchSpyglass(delegate
        {
            m_zoneClickSpyglass.Show();
        });
    }

    /// <summary>
    /// Zooms the camera in while sliding the content layer to x -450, fades to black over the last
    /// 0.5 s of the zoom, and plays the movie. It then fades back, zooms out and slides the layer
    /// back to zero before calling onFinish. Returns the zoom-in duration.
    /// </summary>
    private float PlayMovieWatchSpyglass(System.Action onFinish)
    {
        // Records whether this call raised the input blocker, so only a blocker it raised is
        // hidden at the end. A blocker that was already up is left for the caller to hide.
        bool showBlocker = false;
        if (!m_inputBlocker.visible)
        {
            m_inputBlocker.Show();
            showBlocker = true;
        }
        PanZoomCameraController controller = camera.GetComponent<PanZoomCameraController>();
        // maxZoom is capped at 2 for this sequence and set to -1 once the zoom-out and slide-back
        // finish.
        controller.maxZoom = 2f;
        float time = ZoomIn(true);
        m_movieFade.Show();
        m_movieFade.opacity = 0f;
        // Example: a 1.5 s zoom waits 1.0 s, then fades in over 0.5 s, so the screen is fully
        // faded just as the zoom ends.
        m_movieFade.RunAction(Actions.Sequence.Create(Nop.Create(time - 0.5f), Actions.FadeIn.Create(0.5f)));
        LocalMoveTo action = LocalMoveTo.Create(time, new Vector3(-450f, 0f, 0f));
        m_layerContent.RunAction(Actions.Sequence.Create(action, CallFunc.Create(delegate
        {
            Movie movie = PlayMovie("140_watch_spyglass", 6f, delegate
            {
                PlaySound("140/140_watch_spyglass");
            });
            movie.onFinish = delegate
            {
                StopSound("140/140_watch_spyglass");
                m_movieFade.RunAction(Actions.Sequence.Create(Actions.FadeOut.Create(0.5f), CallFunc.Create(delegate
                {
                    m_movieFade.Hide();
                })));
                float num = ZoomOut(true);
                LocalMoveTo action2 = LocalMoveTo.Create(num, Vector3.zero);
                m_layerContent.RunAction(Actions.Sequence.Create(action2, CallFunc.Create(delegate
                {
                    controller.maxZoom = -1f;
                    if (showBlocker)
                    {
                        m_inputBlocker.Hide();
                        showBlocker = false;
                    }
                    if (onFinish != null)
                    {
                        onFinish();
                    }
                })));
            };
        })));
        return time;
    }

    /// <summary>
    /// Picks the reaction from the first step not yet done: no paper gives doll, no chip gives
    /// telescope, no crank gives stick, and anything later gives random_cry. Each reaction has its
    /// own sound, tip and duration.
    /// </summary>
    private void OnFrogClick(MouseResponder m)
    {
        m_zoneClickFrog.Hide();
        string name = string.Empty;
        string anim = string.Empty;
        float duration = 0f;
        if (!GameState.Has("140_take_paper"))
        {
            name = "140/140_frog_doll";
            anim = "doll";
            duration = 4.32f;
            ShowTip("140_frog_doll");
        }
        else if (!GameState.Has("140_take_vegetable_chip"))
        {
            name = "140/140_frog_telescope";
            anim = "telescope";
            duration = 2.96f;
            ShowTip("140_frog_telescope");
        }
        else if (!GameState.Has("140_crank_applied"))
        {
            name = "140/140_frog_stick";
            anim = "stick";
            duration = 4.284f;
            ShowTip("140_frog_crank");
        }
        else
        {
            name = "140/140_frog_random_cry";
            anim = "random_cry";
            duration = 4.804f;
            ShowTip("140_frog_cry");
        }
        // Delays the pending random animation by this one's length. Example: a timer with 5 s left
        // becomes 9.32 s after the 4.32 s doll animation.
        if (m_frogTimer != null)
        {
            m_frogTimer.timeToFire += duration;
        }
        StopSound("140/140_frog_idle_cry");
        StopSound("140/140_frog_idle");
        StopSound("140/140_frog_random_cry");
        StopSound("140/140_frog_random");
        PlaySound(name);
        PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, anim, duration, delegate
        {
            // The click zone and idle loop come back only while FrogDefaultPos holds. The crying
            // idle is chosen until the paper is taken.
            if (FrogDefaultPos())
            {
                m_zoneClickFrog.Show();
                if (!GameState.Has("140_take_paper"))
                {
                    PlaySound("140/140_frog_idle_cry", true);
                }
                else
                {
                    PlaySound("140/140_frog_idle", true);
                }
            }
        });
    }

    /// <summary>
    /// Starts the idle loop, then schedules a random animation after Randomizer.Int(7, 15) seconds.
    /// When that animation finishes, this method calls itself again. Once checkState is set, the
    /// timer fires without playing or re-arming, which ends the loop.
    /// </summary>
    private void PlayRandomAnimFrog(string checkState)
    {
        if (!GameState.Has("140_take_paper"))
        {
            PlaySound("140/140_frog_idle_cry", true);
        }
        else if (FrogDefaultPos())
        {
            PlaySound("140/140_frog_idle", true);
        }
        m_frogTimer = AddTimer(Randomizer.Int(7, 15), delegate(Timer t)
        {
            m_frogTimer = null;
            if (!GameState.Has(checkState))
            {
                string name = string.Empty;
                string anim = string.Empty;
                float duration = 0f;
                if (!GameState.Has("140_take_paper"))
                {
                    name = "140/140_frog_random_cry";
                    anim = "random_cry";
                    duration = 4.804f;
                }
                else
                {
                    name = "140/140_frog_random";
                    anim = "random";
                    duration = 3.44f;
                }
                StopSound("140/140_frog_idle_cry");
                StopSound("140/140_frog_idle");
                PlaySound(name);
                PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, anim, duration, delegate
                {
                    PlayRandomAnimFrog(checkState);
                });
            }
        });
    }

    /// <summary>
    /// Returns false when the chip is taken and either the spyglass is unwatched or the crank is
    /// applied, unless the crank is pushed and the frog has not left. Example: chip taken, spyglass
    /// watched, crank not applied gives true. Chip taken, crank applied, not pushed gives false.
    /// </summary>
    private bool FrogDefaultPos()
    {
        if (GameState.Has("140_take_vegetable_chip") && (!GameState.Has("140_watch_spyglass") || GameState.Has("140_crank_applied")))
        {
            return GameState.Has("140_push_crank") && !GameState.Has("140_frog_getout");
        }
        return true;
    }
}

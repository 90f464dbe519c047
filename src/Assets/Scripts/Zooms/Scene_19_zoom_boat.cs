/*
 * Runs the boat close-up. A click with no tool plays the push-boat animation. The frog can be
 * clicked for a tip and croak. Applying the plank, pushing the frog off, shoving two stones and
 * picking up the hook and the labyrinth piece follow in order. Awake wires the click handlers and
 * hides every later zone. Start registers a chain of tasks in which each handler reveals the next
 * zone, so the order is plank, frog, first stone, second stone, then the labyrinth piece, with the
 * hook zone open from the frog step on. Each handler has a first-time branch with sounds,
 * animations and GameState flags, and a branch for already completed tasks that jumps straight to
 * the end state. The flags 19_plank_applied and 19_move_boat are shared with the frog handlers to
 * decide whether croaking and the frog zone come back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene_19_zoom_boat : ZoomSceneWide
{
    #region Inspector

    [SerializeField]
    ActiveZone m_zoneApplyPlank;
    [SerializeField]
    ActiveZone m_zoneClickFrog;
    [SerializeField]
    ActiveZone m_zonePushFrog;
    [SerializeField]
    ActiveZone m_zonePushStone1;
    [SerializeField]
    ActiveZone m_zonePushStone2;
    [SerializeField]
    ActiveZone m_zoneTakeGraplingHook;
    [SerializeField]
    ActiveZone m_zoneTakePartOfLabyrinth;

    [SerializeField]
    Sprite m_layerGraplingHook;
    [SerializeField]
    Sprite m_layerPartOfLabyrinth;

    [SerializeField]
    CompositionSequence m_animationApplyPlank;
    [SerializeField]
    CompositionSequence m_animationPushBoat;
    [SerializeField]
    CompositionSequence m_animationPushStone1;
    [SerializeField]
    CompositionSequence m_animationPushStone2;

    [SerializeField]
    List<CompositionSequence> m_animRandom;

    [SerializeField]
    UnityEngine.Animator m_animatorFrog;
    [SerializeField]
    UnityEngine.Animator m_animatorFrogShadow;
    #endregion

    #region ZoomBackground implementation   
    //Инициализация зума.
    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneApplyPlank, new[] { "19_no_plank" });

        //Зона осушенной лодки
        m_zoneApplyPlank.onMouseClick += OnZoneApplyPlankClick;

        //Зона лягушки
        m_zoneClickFrog.cursor = Cursor.Type.HandAnimated;
        // Plain assignment, so this replaces any click handler the frog zone already had.
        m_zoneClickFrog.onMouseClick = OnClickFrog;

        // These zones belong to later steps and are revealed one at a time from the task handlers
        // registered in Start.
        m_zonePushFrog.Hide();
        m_zonePushStone1.Hide();
        m_zonePushStone2.Hide();

        //Анимации
        m_zoneTakeGraplingHook.Hide();
        m_zoneTakePartOfLabyrinth.Hide();
        // The apply-plank animation is hidden until the plank is used, while the push animations
        // are only stopped and stay visible.
        m_animationApplyPlank.StopAndHide();
        m_animationPushBoat.Stop();
        m_animationPushStone1.Stop();
        m_animationPushStone2.Stop();

        //Запуск случаных анимаций
        PlayRandomAnimations(m_animRandom);
    }

    //Зум инициализирован.
    public override void Start()
    {
        base.Start();

        //Если лодку не сдвинули - запускаем лягушиный квак
        if (!GameState.Has("19_move_boat"))
            PlaySound("19/19_boat_frog_idle", true);

        //Инструмент: доска
        AddApplyToolTask("18_plank", m_zoneApplyPlank, task =>
        {
            //Делаем неактивными активные зоны
            m_zoneApplyPlank.Hide();
            // Once the plank is in, both the boat-click and frog-click zones go away, and the
            // push-boat animation is hidden so the plank animation takes its place.
            m_zoneClickFrog.Hide();
            m_animationPushBoat.StopAndHide();

            m_animationApplyPlank.Show();

            // task.complete is true when the zoom is reopened after the plank was already applied;
            // that branch restores the end state without sound or the 0.6 s wait.
            if (!task.complete)
            {
                // Read by the frog click handlers so the frog zone is not re-shown after this
                // point.
                GameState.Set("19_plank_applied", true);

                PlaySound("19/19_apply_plank");

                //Доска кладется в лодку
                m_animationApplyPlank.Play();

                // The plank animation is split at 0.6 s: it stops here, and the frog push step
                // later resumes it from the same point with PlayFrom(0.6f).
                AddTimer(0.6f, t =>
                {
                    m_animationApplyPlank.Stop();
                    ShowTip("19_after_apply_plank");
                    m_zonePushFrog.Show();
                });
            }

            else
            {
                // Rewind(0.6f) parks the animation at the same split point where the first-time
                // branch stops it.
                m_animationApplyPlank.Rewind(0.6f);
                m_zonePushFrog.Show();
            }
        },
        Cursor.Type.Apply,
        false);

        //Зона нажатия на доску, чтобы дальше пройти
        AddTriggerTask(m_zonePushFrog, task =>
        {
            // The hook zone opens at the same step as the first stone.
            m_zonePushFrog.Hide();
            m_zonePushStone1.Show();
            m_zoneTakeGraplingHook.Show();

            if (!task.complete)
            {
                // Setting 19_move_boat makes CrossFadeFrogIdle stop itself and keeps the idle
                // croak from restarting.
                GameState.Set("19_move_boat", true);
                // Input stays blocked until the plank animation's onFinish below fires, which
                // covers the frog jump and the second half of the plank animation.
                m_inputBlocker.Show();

                StopSound("19/19_boat_frog_idle");
                PlaySound("19/19_frog_jump");

                //Анимация исчезновения лягушонка
                PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "jump", 3, () =>
                {
                    Destroy(m_animatorFrog.gameObject);

                });

                //Аниимация тени лягушонка
                AddTimer(0.5f, tt => Destroy(m_animatorFrogShadow.gameObject));

                // Resumes the plank animation 0.45 s in, just before the shadow is removed at 0.5
                // s.
                AddTimer(0.45f, t =>
                {
                    m_animationApplyPlank.PlayFrom(0.6f);//Вызов анимации
                });

                // Set here while PlayFrom is still waiting on its 0.45 s timer, so the handler is
                // in place before the animation can finish.
                m_animationApplyPlank.onFinish = finish =>
                {
                    m_inputBlocker.Hide();
                };
            }

            else
            {
                // On a revisit the frog is already gone, so both objects are destroyed at once and
                // the plank animation jumps to its end.
                Destroy(m_animatorFrog.gameObject);
                Destroy(m_animatorFrogShadow.gameObject);
                m_animationApplyPlank.Rewind(true);
            }
        },
        Cursor.Type.HandAnimated);

        //Зона нажатия на первый камень
        AddTriggerTask(m_zonePushStone1, task =>
        {
            m_zonePushStone1.Hide();

            if (!task.complete)
            {
                PlaySound("19/19_push_stone");
                m_animationPushStone1.Play();

                // The second stone zone appears only after this animation finishes, so the stones
                // can only be pushed in order.
                m_animationPushStone1.onFinish = a =>
                {
                    m_zonePushStone2.Show();
                };
            }
            else
            {
                m_animationPushStone1.Rewind(true);
                m_zonePushStone2.Show();
            }
        },
        Cursor.Type.HandAnimated);

        //Зона нажатия на второй камень
        AddTriggerTask(m_zonePushStone2, task =>
        {
            m_zonePushStone2.Hide();

            if (!task.complete)
            {
                PlaySound("19/19_push_stone");
                m_animationPushStone2.Play();

                m_animationPushStone2.onFinish = a =>
                {
                    // The labyrinth piece becomes takeable only after the second stone has moved.
                    m_zoneTakePartOfLabyrinth.Show();
                };
            }
            else
            {
                m_animationPushStone2.Rewind(false);
                m_animationPushStone2.Rewind(true);
                m_zoneTakePartOfLabyrinth.Show();
            }
        },
        Cursor.Type.HandAnimated);

        //Составная задача (Поиск двух вещей: части лабиринта и кошки)
            MakeCompositeTask("19_zoom_boat_unused", new Task[]
            {
                AddFindToolTask("19_part_of_labyrinth#1", m_layerPartOfLabyrinth.gameObject, m_zoneTakePartOfLabyrinth, task => { }),
                AddFindToolTask("19_grapling_hook", m_layerGraplingHook.gameObject, m_zoneTakeGraplingHook, task => { })
            })
            //Завершаем сцену после
            .onComplete += e =>
            {
                // Runs once both find tasks are done; their own handlers are empty, so closing the
                // zoom is the only reaction to the pickups.
                Disable();
            };
    }
    #endregion

    #region Handlers

    /// <summary>
    /// Acts only when no inventory tool is active; with a tool selected it does nothing here.
    /// </summary>
    void OnZoneApplyPlankClick(MouseResponder m)
    {
        //Если инвентарь пуст
        if (GenericPanel<InventoryPanel>.instance.activeTool == null)
        {
            //Скрываем активную зону
            m_zoneApplyPlank.Hide();

            //Проигрывем анимацию
            PlaySound("19/19_push_boat");
            m_animationPushBoat.Play();
            // The zone stays hidden while the animation plays, so a second click can't restart it;
            // onFinish brings it back.
            m_animationPushBoat.onFinish = a =>
            {
                m_zoneApplyPlank.Show();
            };
        }
    }

    void OnClickFrog(MouseResponder m)
    {
        m_zoneClickFrog.Hide();
        // The tip key ends in the number returned by Randomizer.Int(1, 2).
        ShowTip("19_boat_tip_frog_" + Randomizer.Int(1, 2));//Вывод туллтипа
        StopSound("19/19_boat_frog_idle");//Остановка кваканья в покое
        PlaySound("19/19_boat_frog_click");//проигрывание лягушачьего кваканья

        //Смешиваем анимации (idle и click)
        AddTimer(0.48f, t => { m_animatorFrog.SetFloat("idles", 1f); });
        // Together with the line above, sets the idles blend to 1 on both frog and shadow at 0.48
        // s, half of the 0.96 s given to PlayFrogAnimation; CrossFadeFrogIdle later lowers it
        // again.
        AddTimer(0.48f, t => { m_animatorFrogShadow.SetFloat("idles", 1f); });

        PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "click", 0.96f, () =>
        {
            // Waits 3.6 s after the click animation before restoring the idle croak and fading the
            // blend back.
            AddTimer(3.6f, tt =>
            {
                //Если лодка не сдвинута- продолжаем квакать
                if (!GameState.Has("19_move_boat"))
                    PlaySound("19/19_boat_frog_idle", true);
                
                CrossFadeFrogIdle(() =>
                {
                    // The plank task hides the frog zone for good, so it is only re-shown while
                    // the plank is not yet applied.
                    if (!GameState.Has("19_plank_applied"))
                        m_zoneClickFrog.Show();
                });
            });
        });
    }

    /// <summary>
    /// Lowers the idles blend on frog and shadow by 0.05 every 0.025 s for about 0.51 s. That is
    /// roughly 20 steps, taking the value from 1 to about 0. It then stops the timer and calls
    /// onFinish. If 19_move_boat becomes set meanwhile, the tick destroys its own timer and
    /// onFinish is never called.
    /// </summary>
    void CrossFadeFrogIdle(Action onFinish = null)
    {
        // Declared before assignment so the tick lambda can reach its own timer.
        Timer tmr = null;
        tmr = AddTimer(0.025f, t =>
        {
            if (!GameState.Has("19_move_boat"))
            {
                float blendValue = m_animatorFrog.GetFloat("idles");
                blendValue -= 0.05f;
                m_animatorFrog.SetFloat("idles", blendValue);

                float blendValueShd = m_animatorFrogShadow.GetFloat("idles");
                blendValueShd -= 0.05f;
                m_animatorFrogShadow.SetFloat("idles", blendValueShd);
            }
            else
            {
                Destroy(tmr);
                tmr = null;
            }
        }, true);

        // The length of the fade comes only from this stop; the blend values themselves are not
        // limited.
        AddTimer(0.51f, tt =>
        {
            if (!GameState.Has("19_move_boat"))
            {
                Destroy(tmr);
                tmr = null;
                if (onFinish != null)
                    onFinish();
            }
        });
    }
    #endregion
}

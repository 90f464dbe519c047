/*
 * Runs the carved-chest zoom puzzle. A fixed chain of trigger tasks moves the gloves, opens the
 * book, gives reflector 1 and moves the book, which reveals the helmet and mail. The helmet and
 * mail can each be moved and moved back any number of times. Each move sets or removes a GameState
 * key, and RevertTask re-registers any trigger task that has already completed so it can fire
 * again. Every movable part has a task zone, used while its reflector is still in the chest, and a
 * plain click zone, used after the reflector is taken; SetZonesVisibleByState picks between them.
 * Taking all three reflectors completes a composite task that disables the zoom.
 */
using System;
using UnityEngine;

// Резной сундук

public class Scene_18_zoom_chest : ZoomSceneWide
{
    [SerializeField] private ActiveZone m_zoneMoveBook;
    [SerializeField] private ActiveZone m_zoneMoveBoot;
    [SerializeField] private ActiveZone m_zoneMoveGloves;
    [SerializeField] private ActiveZone m_zoneMoveHelmet;
    [SerializeField] private ActiveZone m_zoneMoveHelmetBack;
    [SerializeField] private ActiveZone m_zoneMoveHelmetClick;
    [SerializeField] private ActiveZone m_zoneMoveMail;
    [SerializeField] private ActiveZone m_zoneMoveMailBack;
    [SerializeField] private ActiveZone m_zoneMoveMailBackClick;
    [SerializeField] private ActiveZone m_zoneMoveMailClick;
    [SerializeField] private ActiveZone m_zoneOpenBook;
    [SerializeField] private ActiveZone m_zoneTakeReflector1;
    [SerializeField] private ActiveZone m_zoneTakeReflector2;
    [SerializeField] private ActiveZone m_zoneTakeReflector3;
    [SerializeField] private Sprite m_layerReflector1;
    [SerializeField] private Sprite m_layerReflector2;
    [SerializeField] private Sprite m_layerReflector3;
    [SerializeField] private Sprite m_layerReflector3Copy;
    [SerializeField] private Sprite m_layerReflector2Glow;
    [SerializeField] private Sprite m_layerReflector3Glow;
    [SerializeField] private CompositionSequence m_animationMoveBook;
    [SerializeField] private CompositionSequence m_animationMoveBoot;
    [SerializeField] private CompositionSequence m_animationMoveBootBack;
    [SerializeField] private CompositionSequence m_animationMoveGloves;
    [SerializeField] private CompositionSequence m_animationMoveHelmet;
    [SerializeField] private CompositionSequence m_animationMoveHelmetBack;
    [SerializeField] private CompositionSequence m_animationMoveMail;
    [SerializeField] private CompositionSequence m_animationMoveMailBack;
    [SerializeField] private CompositionSequence m_animationOpenBook;
    /// <summary>
    /// References kept so that RevertTask can check whether a task has completed and replace it
    /// with a fresh registration.
    /// </summary>
    private TriggerTask m_moveHelmetTask;
    private TriggerTask m_moveHelmetBackTask;
    private TriggerTask m_moveMailTask;
    private TriggerTask m_moveMailBackTask;
    private TriggerTask m_moveBootTask;

    public override void Awake()
    {
        base.Awake();
        m_zoneMoveBook.Hide();
        m_zoneMoveBoot.Hide();
        m_zoneMoveHelmet.Hide();
        m_zoneMoveHelmetBack.Hide();
        m_zoneMoveHelmetClick.Hide();
        m_zoneMoveMail.Hide();
        m_zoneMoveMailBack.Hide();
        m_zoneMoveMailBackClick.Hide();
        m_zoneMoveMailClick.Hide();
        m_zoneOpenBook.Hide();
        m_zoneTakeReflector1.Hide();
        m_zoneTakeReflector2.Hide();
        m_zoneTakeReflector3.Hide();
        // The click zones get direct onMouseClick handlers, assigned with = rather than +=. They
        // are not tasks, so they can fire any number of times without storing completion state.
        m_zoneMoveHelmetClick.cursor = Cursor.Type.HandAnimated;
        m_zoneMoveHelmetClick.onMouseClick = OnZoneMoveHelmetClick;
        m_zoneMoveMailBackClick.cursor = Cursor.Type.HandAnimated;
        m_zoneMoveMailBackClick.onMouseClick = OnZoneMoveMailBackClick;
        m_zoneMoveMailClick.cursor = Cursor.Type.HandAnimated;
        m_zoneMoveMailClick.onMouseClick = OnZoneMoveMailClick;
        m_animationMoveBook.StopAndHide();
        m_animationMoveBoot.Stop();
        m_animationMoveBootBack.StopAndHide();
        m_animationMoveGloves.Stop();
        m_animationMoveHelmet.Stop();
        m_animationMoveHelmetBack.StopAndHide();
        m_animationMoveMail.Stop();
        m_animationMoveMailBack.StopAndHide();
        m_animationOpenBook.Stop();
    }

    public override void Start()
    {
        base.Start();
        ShowTip("18_tip_chest");
        // RU: Перемещение перчаток
        // EN: Moving gloves
        AddTriggerTask(m_zoneMoveGloves, delegate(Task task) {
            m_zoneMoveGloves.Hide();
            // Live path; the book zone appears only after the glove animation ends, so the book
            // can't be opened mid-animation.
            if (!task.complete) {
                 PlaySound("18/18_move_gloves", false);
                m_animationMoveGloves.Play();
                m_animationMoveGloves.onFinish = delegate (CompositionSequence a) {
                    m_zoneOpenBook.Show();
                };
            }
            else {
                m_animationMoveGloves.Rewind(true);
                m_zoneOpenBook.Show();
            }
        }, Cursor.Type.HandAnimated);
        // RU: Раскрытие книги
        // EN: Turning up the book
        AddTriggerTask(m_zoneOpenBook, delegate (Task task) {
            m_zoneOpenBook.Hide();
            if (!task.complete) {
                PlaySound("18/18_open_book", false);
                m_animationOpenBook.Play();
                m_animationOpenBook.onFinish = delegate (CompositionSequence a) {
                    m_zoneTakeReflector1.Show();
                };
            }
            else {
                m_animationOpenBook.Rewind();
                m_animationOpenBook.Rewind(true);
                m_zoneTakeReflector1.Show();
            }
        }, Cursor.Type.HandAnimated);
        // RU: Зеркальце 1 в книге
        // EN: Find first copy of mirror
        FindToolTask t1 = AddFindToolTask("18_reflector_1", m_layerReflector1.gameObject, m_zoneTakeReflector1, delegate(Task task) {
            m_zoneMoveBook.Show();
        });
        // RU: Перемещение книги
        // EN: Moving book
        AddTriggerTask(m_zoneMoveBook, delegate(Task task) {
            // The gloves and open-book animations are hidden and replaced by the book-move
            // animation, which takes over the same area.
            m_zoneMoveBook.Hide();
            m_animationMoveGloves.Hide();
            m_animationOpenBook.Hide();
            m_animationMoveBook.Show();
            if (!task.complete) {
                PlaySound("18/18_move_book", false);
                m_animationMoveBook.Play();
                m_animationMoveBook.onFinish = delegate (CompositionSequence a) {
                    m_zoneMoveHelmet.Show();
                    m_zoneMoveMail.Show();
                };
            }
            else {
                m_animationMoveBook.Rewind(true);
                m_zoneMoveHelmet.Show();
                m_zoneMoveMail.Show();
            }
        }, Cursor.Type.HandAnimated);
        // The saved helmet, mail and reflector state is applied to the zones before the move tasks
        // below are registered.
        ValidateLayers();
        AddMoveHelmetTask();
        AddMoveHelmetBackTask();
        AddMoveMailTask();
        AddMoveMailBackTask();
        AddMoveBootTask();

        // RU: Получение 2 и 3
        // EN: Withdrawing 2 and 3
        Task take_reflectors = MakeCompositeTask("18_zoom_chest_unused", t1,
            // RU: Зеркальце 2
            // EN: Mirror 2
            AddFindToolTask("18_reflector_2", m_layerReflector2.gameObject, m_zoneTakeReflector2, delegate(Task task) {
                // The glow layer is destroyed in both branches; only a live take stores
                // 18_take_reflector_2.
                Destroy(m_layerReflector2Glow.gameObject);
            if (!task.complete) {
                GameState.Set("18_take_reflector_2", true);
            }
        }),
        // RU: Зеркальце 3
        // EN: Mirror 3
        AddFindToolTask("18_reflector_3", m_layerReflector3.gameObject, m_zoneTakeReflector3, delegate(Task task) {
            Destroy(m_layerReflector3Glow.gameObject);
            Destroy(m_layerReflector3Copy.gameObject);
            if (!task.complete) {
                GameState.Set("18_take_reflector_3", true);
                // Taking reflector 3 live swaps the moved boot for its move-back animation, so the
                // boot swings back as the reflector is lifted.
                PlaySound("18/18_move_boot", false);
                m_animationMoveBoot.Hide();
                m_animationMoveBootBack.ShowAndPlay();
            }
            else {
                m_animationMoveBoot.Rewind(false);
            }
        }));
      take_reflectors.onComplete += delegate(Task arg) { Disable(); };
    }

    /// <summary>
    /// Restores zone visibility from saved keys. If the helmet is moved, the helmet and mail zones
    /// are hidden, the move-back zone is shown, and the reflector 2 zone is shown only if that
    /// reflector is not yet taken. The mail block mirrors this and also shows the boot zone while
    /// reflector 3 remains.
    /// </summary>
    private void ValidateLayers()
    {
        if (GameState.Has("18_chest_move_helmet")) {
            m_zoneMoveHelmet.Hide();
            m_zoneMoveHelmetClick.Hide();
            m_zoneMoveMail.Hide();
            m_zoneMoveHelmetBack.Show();
            ShowZoneByState(m_zoneTakeReflector2, "18_take_reflector_2");
            m_animationMoveHelmet.Rewind(true);
        }
        else if (GameState.Has("18_take_reflector_2") && !GameState.Has("18_chest_move_mail")) {
            m_zoneMoveHelmet.Hide();
            m_zoneMoveHelmetClick.Show();
        }
        if (GameState.Has("18_chest_move_mail")) {
            m_zoneMoveMail.Hide();
            m_zoneMoveMailClick.Hide();
            m_zoneMoveHelmet.Hide();
            SetZonesVisibleByState(m_zoneMoveMailBack, m_zoneMoveMailBackClick, true, "18_take_reflector_2");
            ShowZoneByState(m_zoneMoveBoot, "18_take_reflector_3");
            m_animationMoveMail.Rewind(false);
            m_animationMoveMail.Rewind(true);
        }
        else if (GameState.Has("18_take_reflector_3") && !GameState.Has("18_chest_move_helmet")) {
            m_zoneMoveMail.Hide();
            m_zoneMoveMailClick.Show();
        }
    }

    // Moving helmet

    private void AddMoveHelmetTask()
    {
        // Acts only on a live trigger; a saved move is restored by ValidateLayers instead.
        m_moveHelmetTask = AddTriggerTask(m_zoneMoveHelmet, delegate(Task task) {
            if (!task.complete) {
                OnZoneMoveHelmetClick(null);
            }
        }, Cursor.Type.HandAnimated);
    }

    /// <summary>
    /// Shared by the trigger task and by the click zone, which passes a null responder. It stores
    /// the move, hides whichever helmet and mail zone variant is active, re-arms the move-back task
    /// if it already fired, and plays the move. The reflector 2 zone appears only at the end of the
    /// animation.
    /// </summary>
    private void OnZoneMoveHelmetClick(MouseResponder m)
    {
        GameState.Set("18_chest_move_helmet", true);
        SetZonesVisibleByState(m_zoneMoveHelmet,   m_zoneMoveHelmetClick, false, "18_take_reflector_2");
        SetZonesVisibleByState(m_zoneMoveMail,     m_zoneMoveMailClick,   false, "18_take_reflector_3");
        RevertTask(m_moveHelmetBackTask, AddMoveHelmetBackTask);
        PlaySound("18/18_move_helmet", false);
        m_animationMoveHelmet.Play();
        m_animationMoveHelmet.onFinish = delegate(CompositionSequence a) {
            m_zoneMoveHelmetBack.Show();
            ShowZoneByState(m_zoneTakeReflector2, "18_take_reflector_2");
        };
    }

    private void AddMoveHelmetBackTask()
    {
        // Moving the helmet back removes its key. If reflector 2 is still in place, its zone is
        // hidden and the helmet task is re-armed; once the reflector is gone the click zone serves
        // instead. The helmet and mail zones return only after the reverse animation ends.
        m_moveHelmetBackTask = AddTriggerTask(m_zoneMoveHelmetBack, delegate (Task task) {
            if (!task.complete) {
                GameState.Remove("18_chest_move_helmet");
                m_zoneMoveHelmetBack.Hide();
                if (!GameState.Has("18_take_reflector_2")) {
                    m_zoneTakeReflector2.Hide();
                    RevertTask(m_moveHelmetTask, AddMoveHelmetTask);
                }
                PlaySound("18/18_move_helmet", false);
                PlayMoveBack(m_animationMoveHelmet, m_animationMoveHelmetBack,
                    delegate() {
                        SetZonesVisibleByState(m_zoneMoveMail, m_zoneMoveMailClick, true, "18_take_reflector_3");
                        SetZonesVisibleByState(m_zoneMoveHelmet, m_zoneMoveHelmetClick, true, "18_take_reflector_2");
                    }
                );
            }
        }, Cursor.Type.HandAnimated);
    }

    // Moving mail

    private void AddMoveMailTask()
    {
        // Same pattern as the helmet task: only a live trigger calls the shared click handler.
        m_moveMailTask = AddTriggerTask(m_zoneMoveMail, delegate(Task task) {
            if (!task.complete) {
                OnZoneMoveMailClick(null);
            }
        }, Cursor.Type.HandAnimated);
    }

    /// <summary>
    /// Mirrors the helmet move: the mail key is stored, the mail and helmet zones are hidden, and
    /// the move-back task is re-armed. At the end of the animation the move-back zone variant and,
    /// while reflector 3 remains, the boot zone are shown.
    /// </summary>
    private void OnZoneMoveMailClick(MouseResponder m)
    {
        GameState.Set("18_chest_move_mail", true);
        SetZonesVisibleByState(m_zoneMoveMail,  m_zoneMoveMailClick,  false, "18_take_reflector_3");
        SetZonesVisibleByState(m_zoneMoveHelmet, m_zoneMoveHelmetClick, false, "18_take_reflector_2");
        RevertTask(m_moveMailBackTask, AddMoveMailBackTask);
        PlaySound("18/18_move_mail", false);
        m_animationMoveMail.Play();
        m_animationMoveMail.onFinish = delegate(CompositionSequence a) {
            SetZonesVisibleByState(m_zoneMoveMailBack, m_zoneMoveMailBackClick, true, "18_take_reflector_2");
            ShowZoneByState(m_zoneMoveBoot, "18_take_reflector_3");
        };
    }

    private void AddMoveMailBackTask()
    {
        m_moveMailBackTask = AddTriggerTask(m_zoneMoveMailBack, delegate (Task task) {
            if (!task.complete) {
                OnZoneMoveMailBackClick(null);
            }
        }, Cursor.Type.HandAnimated);
    }

    /// <summary>
    /// If reflector 3 is still in the chest, the mail task is re-armed and the boot is reset too. A
    /// moved boot is animated back, its key is removed and its task is re-armed; an unmoved boot
    /// only has its zone hidden. Once reflector 3 is taken, the boot is left as it is.
    /// </summary>
    private void OnZoneMoveMailBackClick(MouseResponder m)
    {
        GameState.Remove("18_chest_move_mail");
        SetZonesVisibleByState(m_zoneMoveMailBack, m_zoneMoveMailBackClick, false, "18_take_reflector_2");
        if (!GameState.Has("18_take_reflector_3")) {
            RevertTask(m_moveMailTask, AddMoveMailTask);
            if (GameState.Has("18_chest_move_boot")) {
                GameState.Remove("18_chest_move_boot");
                m_zoneTakeReflector3.Hide();
                RevertTask(m_moveBootTask, AddMoveBootTask);
                PlaySound("18/18_move_boot", false);
                PlayMoveBack(m_animationMoveBoot, m_animationMoveBootBack);
            }
            else {
                m_zoneMoveBoot.Hide();
            }
        }
        PlaySound("18/18_move_mail", false);
        PlayMoveBack(m_animationMoveMail, m_animationMoveMailBack,
            delegate() {
                SetZonesVisibleByState(m_zoneMoveHelmet, m_zoneMoveHelmetClick, true, "18_take_reflector_2");
                SetZonesVisibleByState(m_zoneMoveMail, m_zoneMoveMailClick, true, "18_take_reflector_3");
            }
        );
    }

    // Moving boot

    private void AddMoveBootTask()
    {
        // The input blocker is shown for the length of the boot animation, and the reflector 3
        // zone appears only once it ends.
        m_moveBootTask = AddTriggerTask(m_zoneMoveBoot, delegate (Task task) {
            m_zoneMoveBoot.Hide();
            if (!task.complete) {
                GameState.Set("18_chest_move_boot", true);
                m_inputBlocker.Show();
                PlaySound("18/18_move_boot", false);
                m_animationMoveBoot.Play();
                m_animationMoveBoot.onFinish = delegate (CompositionSequence a) {
                    m_inputBlocker.Hide();
                    m_zoneTakeReflector3.Show();
                };
            }
            else {
                m_animationMoveBoot.Rewind();
                m_animationMoveBoot.Rewind(true);
                m_zoneTakeReflector3.Show();
            }
        }, Cursor.Type.HandAnimated);
    }

    /// <summary>
    /// Hides the forward animation and plays the reverse one. When it ends, the pair is swapped
    /// back and the forward animation is rewound so it can be played again, and then the optional
    /// onFinish runs.
    /// </summary>
    private void PlayMoveBack(CompositionSequence animMove, CompositionSequence animMoveBack, Action onFinish = null)
    {
        animMove.Hide();
        animMoveBack.ShowAndPlay();
        animMoveBack.onFinish = delegate(CompositionSequence a) {
            animMoveBack.Hide();
            animMove.Show();
            animMove.Rewind();
            if (onFinish != null) {
                onFinish();
            }
        };
    }

    /// <summary>
    /// Passes null as the "after" zone, so the zone is shown only while the state key is absent.
    /// For example, the reflector 2 zone appears only until 18_take_reflector_2 is set.
    /// </summary>
    private void ShowZoneByState(ActiveZone zone, string state)
    {
        SetZonesVisibleByState(zone, null, true, state);
    }

    /// <summary>
    /// Chooses which zone gets the visibility flag. While the state key is absent the "before" zone
    /// (the task zone) gets it; once the key is set the "after" zone (the click zone) gets it. For
    /// example, (MailBack, MailBackClick, true, "18_take_reflector_2") shows MailBack before
    /// reflector 2 is taken and MailBackClick afterwards.
    /// </summary>
    private void SetZonesVisibleByState(ActiveZone zoneBeforeState, ActiveZone zoneAfterState, bool flag, string state)
    {
        if (!GameState.Has(state)) {
            if (zoneBeforeState != null) {
                zoneBeforeState.visible = flag;
            }
        }
        else {
            if (zoneAfterState != null) {
                zoneAfterState.visible = flag;
            }
        }
    }

    /// <summary>
    /// Acts only on a completed task. It removes the task's GameState key, drops it from
    /// activeTasks by its trigger name, clears the zone's click handler and then calls addTask to
    /// register a fresh task. For a task that has not completed, nothing happens, so no second task
    /// is stacked on the same zone.
    /// </summary>
    private void RevertTask(TriggerTask task, Action addTask)
    {
        if (task.complete) {
            GameState.Remove(task.name);
            activeTasks.Remove(task.trigger.name);
            task.trigger.onMouseClick = null;
            if (addTask != null) {
                addTask();
            }
        }
    }
}

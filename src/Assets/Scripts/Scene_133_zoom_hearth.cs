/*
 * Runs the zoomed hearth puzzle. The player puts water and a flammable fruit into the cauldron,
 * adds every fruit listed in m_fruitTool and sets down a bottle. Then they fill the bottle with
 * the ladle, fit a nipple and take the bottle of compote. Awake wires the click handlers and hides
 * every later zone and animation, and Start registers the tool tasks in the order the puzzle
 * unfolds. GameState flags decide both the tips shown on empty-hand clicks and whether each task
 * callback animates or jumps straight to its end state. Two composite tasks gate the chain: water
 * plus flammable fruit opens the fruit zone, and all fruits plus the bottle open the ladle zone.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Сцена 133_zoom_hearth
/// </summary>
public class Scene_133_zoom_hearth : ZoomSceneBig
{
    [SerializeField] private ActiveZone m_zoneApplyFruit;
    [SerializeField] private ActiveZone m_zoneApplyLadle;
    [SerializeField] private ActiveZone m_zoneApplyNippleForBottle;
    [SerializeField] private ActiveZone m_zonePrepareCauldron;
    [SerializeField] private ActiveZone m_zoneTakeBottleCompote;
    [SerializeField] private ActiveZone m_zoneTipBottle;
    [SerializeField] private GameContainer m_layerBottle;
    [SerializeField] private CompositionSequence m_animationApplyBottle;
    [SerializeField] private CompositionSequence m_animationApplyCauldronWater;
    [SerializeField] private CompositionSequence m_animationApplyFlammableFruit;
    [SerializeField] private CompositionSequence m_animationApplyFruit;
    [SerializeField] private CompositionSequence m_animationApplyLadle;
    [SerializeField] private CompositionSequence m_animationApplyNippleForBottle;
    [SerializeField] private CompositionSequence m_animationBoiling;
    [SerializeField] private CompositionSequence m_animationBottleLiquid;
    [SerializeField] private CompositionSequence m_animationCauldronHot;
    [SerializeField] private CompositionSequence m_animationFire;
    [SerializeField] private CompositionSequence m_animationNote;
    [SerializeField] private CompositionSequence m_animationResolve;
    /// <summary>
    /// m_fruitTool, m_layerFruit and m_layerFruitCheck are read with the same index in
    /// ApplyFruitLogic, so both sprite lists need at least as many entries as m_fruitTool.
    /// </summary>
    [SerializeField] private List<Sprite> m_layerFruit;
    [SerializeField] private List<Sprite> m_layerFruitCheck;
    [SerializeField] private List<string> m_fruitTool;

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneApplyLadle, "133_no_ladle");

        // Нет соски для бутылочки
        ShowTipOnClick(m_zoneApplyNippleForBottle, "133_no_nipple_for_bottle");

        m_zoneApplyFruit.onMouseClick += OnApplyFruitClick;

        m_zonePrepareCauldron.onMouseClick += OnPrepareCauldronClick;

        // Assigned with = rather than +=, so this replaces any handler already on the zone; the
        // Zoom cursor fits a zone whose click only shows tips.
        m_zoneTipBottle.cursor = Cursor.Type.Zoom;
        m_zoneTipBottle.onMouseClick = OnTipBottleClick;

        #region Скрываем элементы

        // The prepare-cauldron zone is left visible because the puzzle starts there; every other
        // zone and animation is revealed later by a task callback.
        m_zoneApplyFruit.Hide();
        m_zoneApplyLadle.Hide();
        m_zoneApplyNippleForBottle.Hide();
        m_zoneTakeBottleCompote.Hide();
        m_zoneTipBottle.Hide();

        m_layerBottle.Hide();

        m_animationApplyBottle.StopAndHide();
        m_animationApplyCauldronWater.StopAndHide();
        m_animationApplyFlammableFruit.StopAndHide();
        m_animationApplyFruit.StopAndHide();
        m_animationApplyLadle.StopAndHide();
        m_animationApplyNippleForBottle.StopAndHide();
        m_animationBoiling.StopAndHide();
        m_animationBottleLiquid.StopAndHide();
        m_animationCauldronHot.StopAndHide();
        m_animationFire.StopAndHide();
        m_animationNote.StopAndHide();
        m_animationResolve.StopAndHide();

        #endregion
    }

    public override void Start()
    {
        base.Start();

        // Применяем бутылочку
        m_taskSecondApplyBottle = AddApplyToolTask("135_bottle", m_zoneApplyFruit, (Task task) =>
        {
            // When the task is not yet complete the bottle is being placed now, so it animates and
            // then shows the bottle layer and its hint zone; the else branch restores that same
            // end state without animation.
            if (!task.complete)
            {
                GameState.Set("133_bottle_applied", true);

                // Звук:
                PlaySound("133/133_apply_bottle");

                m_animationApplyBottle.ShowAndPlay();
                m_animationApplyBottle.onFinish = delegate (CompositionSequence a)
                {
                    m_animationApplyBottle.Hide();
                    m_layerBottle.Show();
                    m_zoneTipBottle.Show();

                    ShowTip("133_after_apply_bottle");
                };
            }
            else
            {
                m_layerBottle.Show();
                m_zoneTipBottle.Show();
            }
        }, Cursor.Type.Apply, false);

        // Применяем бутылочку
        AddApplyToolTask("135_bottle", m_zonePrepareCauldron, (Task task) =>
        {
            if (!task.complete)
            {
                // Mirrors the fruit-zone bottle task, so the bottle can be applied on either
                // cauldron zone.
                GameState.Set("133_bottle_applied", true);

                // Also marks the fruit-zone bottle task as done, both in GameState under its name
                // and on the task object. That way whichever zone received the bottle, the
                // 133_components_done composite sees its bottle part finished.
                GameState.Set(m_taskSecondApplyBottle.name, 1.0f);
                m_taskSecondApplyBottle.complete = true;

                // Звук:
                PlaySound("133/133_apply_bottle");

                m_animationApplyBottle.ShowAndPlay();
                m_animationApplyBottle.onFinish = delegate (CompositionSequence a)
                {
                    m_animationApplyBottle.Hide();
                    m_layerBottle.Show();
                    m_zoneTipBottle.Show();

                    ShowTip("133_after_apply_bottle");
                };
            }
            else
            {
                m_layerBottle.Show();
                m_zoneTipBottle.Show();
            }
        }, Cursor.Type.Apply, false);

        // Подготовка котелка:
        PrepareCauldronLogic();

        // Применение фруктов:
        ApplyFruitLogic();

        // Применяем половешку:
        AddApplyToolTask("134_ladle", m_zoneApplyLadle, (Task task) =>
        {
            // Both zones are hidden on every path, so neither accepts clicks once the ladle is in;
            // the nipple zone then becomes the next target.
            m_zoneApplyLadle.Hide();
            m_zoneTipBottle.Hide();

            if (!task.complete)
            {
                GameState.Set("133_ladle_applied", true);

                // Звук:
                PlaySound("133/133_apply_ladle");

                m_animationApplyLadle.ShowAndPlay();
                m_animationApplyLadle.onFinish = delegate (CompositionSequence a)
                {
                    m_animationApplyLadle.Hide();
                    m_animationBottleLiquid.ShowAndPlay();
                    m_zoneApplyNippleForBottle.Show();
                    ShowTip("133_no_nipple_for_bottle");
                };
            }
            else
            {
                m_animationBottleLiquid.ShowAndPlay();
                m_zoneApplyNippleForBottle.Show();
            }
        }, Cursor.Type.Apply, false);

        // Применяем соску к бутылочке:
        AddApplyToolTask("133_nipple_for_bottle", m_zoneApplyNippleForBottle, (Task task) =>
        {
            // The nipple animation is shown before the branch; a fresh application plays it
            // through, while the completed path rewinds it instead of playing.
            m_zoneApplyNippleForBottle.Hide();
            m_animationApplyNippleForBottle.Show();

                if (!task.complete)
                {
                    GameState.Set("133_nipple_for_bottle_applied", true);

                    // Звук:
                    PlaySound("133/133_apply_nipple_for_bottle");

                    m_animationApplyNippleForBottle.Play();
                    m_animationApplyNippleForBottle.onFinish = delegate (CompositionSequence a)
                {
                    // onFinish is attached before PlayBackwards so the note hides itself when the
                    // reversed playback ends; the compote zone opens at the same time.
                    m_animationNote.onFinish = delegate (CompositionSequence b)
                    {
                        m_animationNote.Hide();
                    };
                    m_animationNote.Rewind(true);
                    m_animationNote.PlayBackwards();

                    m_zoneTakeBottleCompote.Show();
                };
            }
            else
            {
                m_animationApplyNippleForBottle.Rewind(true);
                m_animationNote.Hide();

                m_zoneTakeBottleCompote.Show();
            }
        }, Cursor.Type.Apply, false);

        // Взять бутылочку с компотом
        AddFindToolTask("133_bottle_compote", m_layerBottle.gameObject, m_zoneTakeBottleCompote, (Task task) =>
        {
            // Disable() runs on both paths, so the zoom stops responding once the compote bottle
            // is taken, whether the task completes now or is already complete.
            if (!task.complete)
            {
                GameState.Set("133_take_bottle_compote", true);

                Disable();
            }
            else
            {
                Disable();
            }
        });
    }

    /// <summary>
    /// Intercepts wrong-tool handling for the two cauldron zones. It reads the active tool's name,
    /// so a tool must be held. Each handled case returns early, and only unhandled ones reach
    /// base.OnWrongTool.
    /// </summary>
    public override void OnWrongTool(ApplyToolTask task)
    {
        string t = GenericPanel<InventoryPanel>.instance.activeTool.name;

        #region Применяем снеговуху, огненный и горячий фрукты / бутылочку к костру

        if (task.trigger == m_zonePrepareCauldron)
        {
            // Water, flammable fruit and bottle each have their own apply task on this zone, so a
            // tool that fits one of them is not treated as wrong. Only the task whose toolName
            // matches is marked complete; the others return quietly without reaching the base
            // handler.
            if (t == "132_cauldron_water" || t == "134_flammable_fruit" || t == "135_bottle")
            {
                if (task.toolName == t)
                {
                    task.complete = true;
                }

                return;
            }
        }

        #endregion

        #region Для Индикатора: применение фруктов / бутылочки к костру

        if (task.trigger == m_zonePrepareCauldron)
        {
            // Once water is in, a fruit used on the prepare zone gets a dedicated tip and the
            // active tool is dropped. Before the water, fruits fall through to the base handler.
            if (GameState.Has("133_cauldron_water_applied"))
            {
                if (t == "134_grapes" || t == "132_orange_fruit" || t == "134_prickly_fruit"
                    || t == "134_scarlet_fruit")
                {
                    ShowTip("133_wrong_apply_fruit");

                    GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);

                    return;
                }
            }
        } 
        
        if (task.trigger == m_zoneApplyFruit)
        {
            // Same rule for the fruit zone, which carries the fruit apply tasks and a bottle task:
            // the matching task is completed, and the rest return silently.
            if (t == "134_grapes" || t == "132_orange_fruit" || t == "134_prickly_fruit" || t == "134_scarlet_fruit"
                || t == "135_bottle")
            {
                if (task.toolName == t)
                {
                    task.complete = true;
                }

                return;
            }
        }

        #endregion

        #region Применяем половешку к компоту

        if (task.trigger == m_zoneApplyFruit)
        {
            if (t == "134_ladle")
            {
                // The ladle is not accepted on the fruit zone. As in OnApplyFruitClick, the tip
                // depends on whether all fruits are in yet, and the tool is dropped either way.
                if (!GameState.Has("133_after_fruit_done"))
                {
                    ShowTip("133_no_fruit");
                    GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
                }
                else
                {
                    ShowTip("133_wrong_apply_ladle");
                    GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
                }

                return;
            }
        }

        #endregion

        base.OnWrongTool(task);
    }

    /// <summary>
    /// Клик по зоне: применения на котелок фруктов
    /// </summary>
    private void OnApplyFruitClick(MouseResponder m)
    {
        // Only an empty-hand click gives a hint here; clicks while holding a tool do nothing in
        // this handler.
        if (GenericPanel<InventoryPanel>.instance.activeTool == null)
        {
            if (!GameState.Has("133_after_fruit_done"))
            {
                ShowTip("133_no_fruit");
            }
            else
            {
                ShowTip("133_wrong_apply_ladle");
            }
        }
    }

    /// <summary>
    /// Клик по зоне: подготовки котелка
    /// </summary>
    private void OnPrepareCauldronClick(MouseResponder m)
    {
        if (GenericPanel<InventoryPanel>.instance.activeTool == null)
        {
            // The flammable-fruit hint takes priority over the water hint; with both flags set,
            // the click shows nothing.
            if (!GameState.Has("133_flammable_fruit_applied"))
            {
                ShowTip("133_no_flammable_fruit");
            }
            else if (!GameState.Has("133_cauldron_water_applied"))
            {
                ShowTip("133_no_cauldron_water");
            }
        }
    }

    /// <summary>
    /// Клик по зоне: tip для бутылочки
    /// </summary>
    private void OnTipBottleClick(MouseResponder m)
    {
        Tool t = GenericPanel<InventoryPanel>.instance.activeTool;
        // An empty hand repeats the post-bottle tip and holding the nipple gets a dedicated tip;
        // any other tool does nothing here.
        if (t == null)
        {
            ShowTip("133_after_apply_bottle");
        }
        else if (t.name == "133_nipple_for_bottle")
        {
            ShowTip("133_wrong_apply_nipple_for_bottle");
        }
    }

    /// <summary>
    /// Логика подготовки котелка
    /// </summary>
    private void PrepareCauldronLogic()
    {
        // The composite joins the water and flammable-fruit tasks, both on m_zonePrepareCauldron,
        // and its onComplete below opens the fruit stage.
        Task taskPrepareCauldronDone = MakeCompositeTask("133_prepare_cauldron_done",

        // Применяем воду
        AddApplyToolTask("132_cauldron_water", m_zonePrepareCauldron,
            delegate (Task task)
            {
                m_animationApplyCauldronWater.Show();
                // The water animation is shown on both paths, but it plays only on a fresh
                // application and is rewound otherwise.
                if (!task.complete)
                {
                    GameState.Set("133_cauldron_water_applied", true);

                    // Звук:
                    PlaySound("133/133_apply_cauldron_water");

                    m_animationApplyCauldronWater.Play();
                }
                else
                {
                    m_animationApplyCauldronWater.Rewind(true);
                }
            }, Cursor.Type.Apply, false),
        
        // Применяем горящий фрукт
        AddApplyToolTask("134_flammable_fruit", m_zonePrepareCauldron,
            delegate (Task task)
            {
                if (!task.complete)
                {
                    // The looping fire sound starts from the ignition sound's onFinish so the two
                    // don't overlap; the completed path starts the loop directly.
                    GameState.Set("133_flammable_fruit_applied", true);

                    // Звук:
                    PlaySound("133/133_apply_flammable_fruit").onFinish = delegate (AudioItem a)
                    {
                        PlaySound("133/133_hearth_fire_idle", loop: true);
                    };

                    m_animationApplyFlammableFruit.ShowAndPlay();
                    m_animationApplyFlammableFruit.onFinish = delegate (CompositionSequence a)
                    {
                        m_animationApplyFlammableFruit.Hide();
                    };

                    // The fire appears one second after the ignition animation starts, from zero
                    // opacity, fading in rather than popping in.
                    AddTimer(1.0f, delegate (Timer t)
                    {
                        m_animationFire.opacity = 0.0f;
                        m_animationFire.ShowAndPlay();
                        m_animationFire.RunAction(Actions.FadeIn.Create(0.5f));
                    });
                }
                else
                {
                    PlaySound("133/133_hearth_fire_idle", loop: true);

                    m_animationFire.ShowAndPlay();
                }
            }, Cursor.Type.Apply, false));

        // После того как котелок подготовлен
        taskPrepareCauldronDone.onComplete += delegate (Task a)
        {
            // Every run swaps the prepare zone for the fruit zone, starts the hot-cauldron and
            // boiling animations and loops the boiling sound.
            m_zonePrepareCauldron.Hide();
            m_zoneApplyFruit.Show();

            m_animationCauldronHot.ShowAndPlay();
            m_animationBoiling.ShowAndPlay();
            var audio = PlaySound("133/133_boiling", loop: true);

            // The flag limits the fade-ins, the note animation and its tip to the first time;
            // later runs show the note rewound. Both paths then hide the fruit check sprites,
            // which the fruit apply callbacks show again one by one.
            if (!GameState.Has("133_after_prepare_cauldron"))
            {
                GameState.Set("133_after_prepare_cauldron", true);

                m_animationCauldronHot.RunAction(Actions.FadeIn.Create(0.733f));
                m_animationBoiling.RunAction(Actions.FadeTo.Create(0.5f, 0.68f));
                audio.FadeIn();

                // Показываем записочку
                PlaySound("133/133_note");
                m_animationNote.ShowAndPlay();
                m_animationNote.onFinish = delegate (CompositionSequence c)
                {
                    ShowTip("133_tip_note");
                };

                // Скрытие слоёв с фруктами (что сверху котелка
                HideLayers(m_layerFruitCheck);
            }
            else
            {
                m_animationNote.Show();
                m_animationNote.Rewind(true);

                // Скрытие слоёв с фруктами (что сверху котелка
                HideLayers(m_layerFruitCheck);
            }
        };
    }

    /// <summary>
    /// Логика применения фруктов
    /// </summary>
    private void ApplyFruitLogic()
    {
        #region Применение фруктов

        List<Task> listApplyFruit = new List<Task>();
        for (int i = 0; i < m_fruitTool.Count; i++)
        {
            // k copies i because the lambda captures the variable, and a for-loop variable is
            // shared across iterations; without the copy every callback would index with i equal
            // to m_fruitTool.Count.
            int k = i;
            listApplyFruit.Add(AddApplyToolTask(m_fruitTool[i], m_zoneApplyFruit, (Task task) =>
                {
                    // The check sprite for fruit k shows on both paths; only a fresh application
                    // animates and swaps the displayed fruit layer.
                    m_layerFruitCheck[k].Show();

                    if (!task.complete)
                    {
                        PlayAnimApplyFruit(m_layerFruit[k]);
                    }
                }, Cursor.Type.Apply, false));
        }

        // For example, with four entries in m_fruitTool, four apply tasks share m_zoneApplyFruit
        // and this composite joins all four.
        Task taskApplyFruitDone = MakeCompositeTask("133_apply_fruit_done", listApplyFruit.ToArray());

        // После применения фруктов
        taskApplyFruitDone.onComplete += delegate (Task a)
        {
            // The resolve animation plays on every run. The first time it fades in, and the
            // boiling layer brightens then fades out before it is stopped and hidden; later runs
            // stop boiling at once.
            m_animationResolve.ShowAndPlay();

            if (!GameState.Has("133_after_fruit_done"))
            {
                GameState.Set("133_after_fruit_done", true);

                m_animationResolve.RunAction(Actions.FadeIn.Create(0.733f));
                m_animationBoiling.RunAction(Actions.Sequence.Create(
                    Actions.FadeTo.Create(0.233f, 1.0f),
                    Actions.FadeTo.Create(0.767f, 0.0f),
                    Actions.CallFunc.Create(() => { m_animationBoiling.StopAndHide(); })
                    ));

                ShowTip("133_after_apply_fruit");
            }
            else
            {
                m_animationBoiling.StopAndHide();
            }
        };

        // The ladle zone opens only through this composite of all fruits and the fruit-zone bottle
        // task, which is why the prepare-zone bottle task also completes m_taskSecondApplyBottle.
        MakeCompositeTask("133_components_done", taskApplyFruitDone,
            m_taskSecondApplyBottle)
            .onComplete += delegate (Task a)
            {
                m_zoneApplyFruit.Hide();
                m_zoneApplyLadle.Show();
            };
        #endregion
    }

    /// <summary>
    /// Анимация применения фруктов
    /// </summary>
    private void PlayAnimApplyFruit(Sprite fruit)
    {
        // Звук:
        PlaySound("133/133_apply_fruit");

        // Hides every fruit layer before showing the given one, so only the most recently added
        // fruit stays visible.
        m_animationApplyFruit.ShowAndPlay();
        m_animationApplyFruit.onFinish = delegate (CompositionSequence a)
        {
            m_animationApplyFruit.Hide();
        };

        HideLayers(m_layerFruit);
        fruit.Show();
    }

    /// <summary>
    /// Скрытие слоёв в списке
    /// </summary>
    private void HideLayers(List<Sprite> layers)
    {
        foreach (Sprite l in layers)
        {
            l.Hide();
        }
    }

    /// <summary>
    /// Bottle task on the fruit zone, assigned in Start before ApplyFruitLogic reads it; reordering
    /// those calls would hand the components composite null.
    /// </summary>
    private ApplyToolTask m_taskSecondApplyBottle;
}

/*
 * Drives the oven close-up as a chain of inventory tasks. Winding the cooker with the key reveals
 * the tail pickup, and taking the tail opens the eggs zone. Each applied ingredient then hides its
 * own zone and shows the next one (eggs, sugar, butter, milk, flour, shortcakes), and the chain
 * ends with a cake-with-frog pickup that disables the scene. Awake hides the later zones, layers
 * and animations, and Start registers the tasks in order, so each callback only has to reveal the
 * next step. The ingredient callbacks branch on task.complete: when false they play sounds and
 * chained animations behind m_inputBlocker, and otherwise they set zones and layers directly
 * without animating. A saved picture index, shared by ShowStartElements and PlayAnimPaper, selects
 * which picture layer the paper shows.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 142 - COMPOSICIÓ DEL FORN
/// </summary>
public class Scene_142_zoom_cooker : ZoomSceneBig
{
    /// <summary>
    /// Depth offset in local z units, applied to every sprite in m_layerCakes. MoveCakes(-180)
    /// pushes the cakes back while the frog jumps and MoveCakes(180) restores them after the plane
    /// returns, so the two calls must stay paired.
    /// </summary>
    private const float CAKES_DIF_Z = 180;

    [SerializeField] private ActiveZone m_zoneApplyButter;					// Eines -> 142_butter
    [SerializeField] private ActiveZone m_zoneApplyClockworkKey;			// Eines -> 140_clockwork_key
    [SerializeField] private ActiveZone m_zoneApplyEggs;					// Eines -> 139_eggs
    [SerializeField] private ActiveZone m_zoneApplyFlour;					// Eines -> 142_flour
    [SerializeField] private ActiveZone m_zoneApplyMilk;					// Eines -> 142_milk
    [SerializeField] private ActiveZone m_zoneApplyShortcakes;				// Eines -> 142_shortcakes
    [SerializeField] private ActiveZone m_zoneApplySugar;					// Eines -> 142_sugar
    [SerializeField] private ActiveZone m_zoneClickFrog;					// No és tool
    [SerializeField] private ActiveZone m_zoneTakeCakeWithFrog;				// Find-> 142_cake_with_frog
    [SerializeField] private ActiveZone m_zoneTakeScoops;					// Find-> 142_scoops
    [SerializeField] private ActiveZone m_zoneTakeTail;						// Find-> 142_tail
    [SerializeField] private ActiveZone m_zoneTipBook;						// Tip will be trigged

    [SerializeField] private Sprite m_layerButter;							// layerButter
    [SerializeField] private List<Sprite> m_layerCakes;						// layerCakes
    [SerializeField] private Sprite m_layerCakeWithFrog;					// layerCakeWithFrog
    [SerializeField] private Sprite m_layerEggs;							// layerEggs
    [SerializeField] private Sprite m_layerFlour;							// layerFlour
    [SerializeField] private Sprite m_layerMilk;							// layerMilk
    [SerializeField] private Sprite m_layerSugar;							// layerSugar
    /// <summary>
    /// Picture layers shown on the paper one at a time. currentPicture indexes this list, and
    /// PlayAnimPaper stops advancing at the last entry.
    /// </summary>
    [SerializeField] private List<Sprite> m_layerPicture;					// layerPicture
    [SerializeField] private Sprite m_layerScoops;							// layerScoops
    [SerializeField] private Sprite m_layerTail;							// layerTail

    [SerializeField] private CompositionSequence m_animationApplyMilk;      // ANIMACIONS
    [SerializeField] private CompositionSequence m_animationCookerIdle;
    [SerializeField] private CompositionSequence m_animationCookerStart;
    [SerializeField] private CompositionSequence m_animationBoxClose;		
    [SerializeField] private CompositionSequence m_animationBoxOpen;
    [SerializeField] private CompositionSequence m_animationDoorClose;
    [SerializeField] private CompositionSequence m_animationDoorOpen;
    [SerializeField] private CompositionSequence m_animationFunnelHide;
    [SerializeField] private CompositionSequence m_animationFunnelShow;
    [SerializeField] private CompositionSequence m_animationPaperAction;
    [SerializeField] private CompositionSequence m_animationPlaneBack;
    [SerializeField] private CompositionSequence m_animationPlaneCome;

	[SerializeField] private UnityEngine.Animator m_animatorFrog;						// ANIMADORS
	[SerializeField] private UnityEngine.Animator m_animatorFrogShadow;

    /// <summary>
    /// Cache of the saved picture index; null means it has not yet been read from GameState in this
    /// scene instance.
    /// </summary>
    private int? m_currentPicture;											// CURRENT PICTURE IN PAPER ANIMATION

    #region AUXILIAR MEHODS

    /// <summary>
    /// Store and gets current picture from game state
    /// </summary>
    private int currentPicture
    {
        get
        {
            // The first read loads the float stored under "142_current_picture", defaulting to 0
            // when absent, and truncates it to int. For example, a stored 3f becomes 3, and later
            // reads return the cached value without touching GameState.
            if (m_currentPicture == null)
                m_currentPicture = (int)(float)GameState.Get("142_current_picture", 0f);

            return m_currentPicture.Value;
        }
        set
        {
            // Writes to GameState only when the value changes, storing it back as a float to match
            // the getter's cast.
            if (m_currentPicture != value)
            {
                m_currentPicture = value;
                GameState.Set("142_current_picture", (float)m_currentPicture.Value);
            }
        }
    }

    #endregion

    public override void Awake()
    {												// INICIALITZACIÓ
        base.Awake();

        // Default tips shown when a zone is clicked without the right tool. The ingredient zones
        // also stay hidden until the previous step reveals them.
        ShowTipOnClick(m_zoneApplyButter, "142_no_butter");
        ShowTipOnClick(m_zoneApplyClockworkKey, "142_no_clockwork_key");
        ShowTipOnClick(m_zoneApplyEggs, "142_no_eggs");
        ShowTipOnClick(m_zoneApplyFlour, "142_no_flour");
        ShowTipOnClick(m_zoneApplyMilk, "142_no_milk");                                         // TIPS PER DEFECTE  
        ShowTipOnClick(m_zoneApplyShortcakes, "142_no_shortcakes");
        ShowTipOnClick(m_zoneApplySugar, "142_no_sugar");
        ShowTipOnClick(m_zoneTipBook, "142_tip_book");

        m_zoneClickFrog.cursor = Cursor.Type.HandAnimated;										// ASSIGNACIONS DEL MOUSE
        // The frog handler is assigned with =, replacing any earlier handler. The tail handler is
        // added with += so it does not replace a handler already on that zone at this point.
        m_zoneClickFrog.onMouseClick = OnFrogClick;
        m_zoneTakeTail.onMouseClick += OnTakeTailClick;

        // The clockwork key, scoops, frog and book zones are not hidden here; the ingredient and
        // pickup zones are revealed later by task callbacks.
        m_zoneApplyButter.Hide();
        m_zoneApplyEggs.Hide();
        m_zoneApplyFlour.Hide();
        m_zoneApplyMilk.Hide();
        m_zoneApplyShortcakes.Hide();
        m_zoneApplySugar.Hide();                                                                // OCULTA ELS GATILLS  
        m_zoneTakeCakeWithFrog.Hide();
        m_zoneTakeTail.Hide();

        m_layerButter.Hide();
        m_layerCakeWithFrog.Hide();
        m_layerEggs.Hide();
        m_layerFlour.Hide();
        m_layerMilk.Hide();
        m_layerSugar.Hide();                                                                    // OCULTA ELS LAYERS

        foreach (Sprite item in m_layerPicture) item.Hide();                                    // OCULTA TOTS ELS PICTURE LAYERS

        m_animationApplyMilk.StopAndHide();
        m_animationCookerIdle.StopAndHide();
        // The cooker start sequence is stopped but not hidden, so it stays on screen until the
        // clockwork key's animated branch hides it when it ends.
        m_animationCookerStart.Stop();
        m_animationBoxClose.StopAndHide();
        m_animationBoxOpen.StopAndHide();
        m_animationDoorClose.StopAndHide();                                                     // AMAGA I ATURA LES ANIMACIONS DEL "COMPOSITION SEQUENCE"
        m_animationDoorOpen.StopAndHide();
        m_animationFunnelHide.StopAndHide();
        m_animationFunnelShow.StopAndHide();
        m_animationPaperAction.StopAndHide();
        m_animationPlaneBack.StopAndHide();
        m_animationPlaneCome.StopAndHide();
    }

    public override void Start()
    {																							// APARTAT DE CODI EXECUTAT EN PRIMER LLOC

        base.Start();

        // Validacions
        ValidateFrogVisible();

        // 142_scoops																			// TASCA DE BUSCAR
        AddFindToolTask("142_scoops",
            m_layerScoops.gameObject,
            m_zoneTakeScoops,																	// DEFINEIX LA TASCA PER TROBAR EL 142_SCOOPS 
            task =>
            {
                if (!task.complete)
                {

				}
            }
            );

        // 140_clockwork_key																	// TASCA D'APLICAR

        AddApplyToolTask(
			"140_clockwork_key",                                                                // ANOMENEM CLAU PER APLICAR
			m_zoneApplyClockworkKey,															// ZONA DE APLICAR
			task =>
            {
                // The key zone is hidden in both branches. In the animated branch the winding
                // sound chains into the looping cooker idle sound when it ends, while the cooker
                // start animation plays.
                m_zoneApplyClockworkKey.Hide();
                if (!task.complete)                                                             // SI AQUESTA NO HA ESTAT COMPLETADA
                {
                    PlaySound("142/142_apply_clockwork_key").onFinish = a =>
                    {
						PlaySound("142/142_cooker_idle", true);
                    };
                    m_animationCookerStart.Play();
                    // Only when the start animation ends are the cooker, box, door, plane and
                    // paper elements shown and the tail made clickable; the complete branch below
                    // does the same immediately.
                    m_animationCookerStart.onFinish = a =>
                    {
                        m_animationCookerStart.Hide();
                        ShowStartElements();
                        m_zoneTakeTail.Show();
                    };
                }                                                                               // SI ÉS CARREGAR PARTIDA
                else
                {
                    PlaySound("142/142_cooker_idle", true);
                    m_animationCookerStart.Hide();
                    ShowStartElements();
                    m_zoneTakeTail.Show();
                }
            },
            Cursor.Type.Apply);

        // 142_tail                                                                             // TROBAR COLA

        AddFindToolTask("142_tail",
            m_layerTail.gameObject,
            m_zoneTakeTail,                                                                     // AFEGIM LA TASCA PER A TROBAR EL 142 TAIL
            task =>
            {
                // Taking the tail exposes the first ingredient zone, in both branches.
                m_zoneApplyEggs.Show();															// MOSTRA LA PROXIMA ZONA
                if (!task.complete)
                {

                }
            });
						
		// 139_eggs
		AddApplyComponentLogic();
        // 142_cake_with_frog																		// DETECTAR QUE EL 142 CAKE WITH FROG SIGUI TROBAT

        AddFindToolTask("142_cake_with_frog",
            m_layerCakeWithFrog.gameObject,
            m_zoneTakeCakeWithFrog,
            task =>
            {
                // Picking up the finished cake ends interaction with this close-up.
                Disable();																		// DESACTIVA LA ESCENA
                if (!task.complete)
                {

                }
            });
    }

    /// <summary>
    /// Ancillary method to add ingredients logic
    /// </summary>
    private void AddApplyComponentLogic()
    {
        // Each ingredient task hides its own zone and shows the next before checking
        // task.complete, so the order eggs, sugar, butter, milk, flour, shortcakes holds whether
        // the step is animated or restored.
        AddApplyToolTask(                                                                       // 139_EGGS
            "139_eggs",
            m_zoneApplyEggs,
            task =>
            {
                m_zoneApplyEggs.Hide();
                m_zoneApplySugar.Show();
                if (!task.complete)
                {
                    // Input stays blocked until the paper finishes advancing its picture. The box
                    // animation starts alongside it and is not waited for.
                    m_inputBlocker.Show();

                    PlayAnimBox(m_layerEggs);
                    PlayAnimPaper(() => m_inputBlocker.Hide());
                }
            },
            Cursor.Type.Apply);

        AddApplyToolTask(                                                                       // 142_SUGAR
            "142_sugar",
            m_zoneApplySugar,
            task =>
            {
                m_zoneApplySugar.Hide();
                m_zoneApplyButter.Show();
                if (!task.complete)
                {
                    m_inputBlocker.Show();

                    PlayAnimBox(m_layerSugar);
                    PlayAnimPaper(() => m_inputBlocker.Hide());
                }
            },
            Cursor.Type.Apply);

        AddApplyToolTask(                                                                       // 142_BUTTER
            "142_butter",
            m_zoneApplyButter,
            task =>
            {
                m_zoneApplyButter.Hide();
                m_zoneApplyMilk.Show();
                if (!task.complete)
                {
                    m_inputBlocker.Show();

                    // The funnel appears only after the box closes on the butter. When the
                    // funnel-show sequence ends it is swapped for the funnel-hide sequence, which
                    // is shown but not played, and the milk layer is hidden.
                    PlayAnimBox(m_layerButter, () => 
                    {
                        m_animationFunnelShow.ShowAndPlay();
                        m_animationFunnelShow.onFinish = a =>
                        {
                            m_animationFunnelShow.Hide();
                            m_animationFunnelHide.Show();
							m_layerMilk.Hide();  
                        };
                    });
                    PlayAnimPaper(() => m_inputBlocker.Hide());
                }
                else
                {
					// Sets the same end state as the animated branch: the funnel-hide sequence is
					// visible and the milk layer is hidden.
					m_animationFunnelHide.Show();
					m_layerMilk.Hide();
                }
            },
            Cursor.Type.Apply);

        AddApplyToolTask(                                                                       // 142_MILK 
            "142_milk",
            m_zoneApplyMilk,
            task =>
            {
                m_zoneApplyMilk.Hide();
                m_zoneApplyFlour.Show();
                if (!task.complete)
                {
                    m_inputBlocker.Show();
                    
                    PlaySound("142/142_apply_milk");
                    // The milk sequence runs first. Only when it ends do the milk layer appear,
                    // the funnel retract, and the box and paper animations start, so input stays
                    // blocked through the whole chain.
                    m_animationApplyMilk.ShowAndPlay();
                    m_animationApplyMilk.onFinish = a =>
                    {
                        m_animationApplyMilk.Hide();
                        m_layerMilk.Show();
						m_animationFunnelHide.Play();
						m_animationFunnelHide.onFinish = b =>
						{
							m_animationFunnelHide.Hide();
						}; 
						// PlayAnimBox shows the milk layer again and hides it once the box closes.
						PlayAnimBox(m_layerMilk);
                        PlayAnimPaper(() => m_inputBlocker.Hide());
                    };
                }
                else
                {
					m_animationFunnelHide.Hide();
                }
            },
            Cursor.Type.Apply);

        AddApplyToolTask(                                                                       // 142_FLOUR
            "142_flour",
            m_zoneApplyFlour,
            task =>
            {
                m_zoneApplyFlour.Hide();
                m_zoneApplyShortcakes.Show();
                if (!task.complete)
                {
                    m_inputBlocker.Show();
                    
                    // Flour bypasses PlayAnimBox and sets its own finish handler on
                    // m_animationBoxClose: hide the flour, play the opening sound, open the door,
                    // then bring in the plane. Input is released when the plane arrives rather
                    // than when the paper finishes, which is why PlayAnimPaper gets no callback.
                    m_layerFlour.Show();
                    m_animationBoxClose.Play();
                    m_animationBoxClose.onFinish = a =>
                    {                                                                           // ANIMACIÓ DE LA FARINA
                        m_layerFlour.Hide();
                        PlaySound("142/142_cooker_open");
						m_animationDoorOpen.Play();
						m_animationDoorOpen.onFinish = c =>
                        {
                            m_animationPlaneCome.Play();
                            m_animationPlaneCome.onFinish = b => m_inputBlocker.Hide();
                        };
                    };
					PlayAnimPaper();
				}
                else
                {
					
                    m_animationBoxClose.Rewind(true);                                           // DESAPAREIXEN LES FINALIZACIONS DE LAS ANIMACIONS
                    m_animationDoorOpen.Rewind(true);
                    m_animationPlaneCome.Rewind(true);
                }
            },
            Cursor.Type.Apply);
        AddApplyToolTask(                                                                       // SHORTCAKES
            "142_shortcakes",
            m_zoneApplyShortcakes,
            task =>
            {
                m_zoneApplyShortcakes.Hide();
                m_zoneClickFrog.Show();
                m_zoneTakeCakeWithFrog.Show();
                if (!task.complete)
                {
                    // This flag is read by OnFrogClick and ValidateFrogVisible, so the frog's idle
                    // loop and click zone are not restored after this point.
                    GameState.Set("142_shortcakes_applied", true);
                    m_inputBlocker.Show();
                    // Cakes are pushed back by CAKES_DIF_Z, so a cake at local z 0 moves to -180.
                    // They are moved back by +180 once the plane has returned.
                    MoveCakes(-CAKES_DIF_Z);
                    m_animationPlaneCome.Hide();
					m_animationPlaneCome.Rewind(false);
                    // Both frog sounds are stopped in case the idle loop or a click response is
                    // still playing.
                    StopSound("142/142_cooker_frog_idle");
                    StopSound("142/142_cooker_frog_click");
                    PlaySound("142/142_apply_shortcakes");
                    m_animationPlaneBack.ShowAndPlay();

                    // After 0.5 s the plane-back sequence is paused. From then on, the shadow is
                    // destroyed after 4 s and the frog's "idles" parameter is set to 1 after 2.92
                    // s. PlayFrogAnimation is called with "jump" and 5.84, and its callback
                    // destroys the frog 1 s later and resumes the plane from PlayFrom(0.5).
                    AddTimer(0.5f, t1 =>
                    {

                        m_animationPlaneBack.Stop();
                        AddTimer(4.00f, t3 =>
                        {
                            Destroy(m_animatorFrogShadow.gameObject);
                        });

                        AddTimer(2.92f, t =>
                        {
                            m_animatorFrog.SetFloat("idles",1);
                        });
                        PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "jump", 5.84f, () =>
                        {
                            AddTimer(1.00f, t2 =>
                            {
                                Destroy(m_animatorFrog.gameObject);
                            });
                            m_animationPlaneBack.PlayFrom(0.5f);
                            m_animationPlaneBack.onFinish = a =>
                            {
                                // After the plane returns, the cakes move forward again and the
                                // door closes. The open-door sequence is then reset and replayed
                                // via PlayAt(1) with the cake-with-frog layer visible, and the
                                // plane comes in again. Only then is input released and the done
                                // tip shown.
                                MoveCakes(CAKES_DIF_Z);
                                m_animationDoorOpen.Hide();
                                m_animationDoorClose.ShowAndPlay();
                                m_animationDoorClose.onFinish = d =>
                                {
                                    m_animationDoorClose.Hide();
                                    m_animationDoorOpen.Show();
                                    m_animationDoorOpen.Rewind(false);
                                    m_animationPlaneBack.Hide();
                                    m_animationPlaneCome.Show();
                                    m_layerCakeWithFrog.Show();
                                    m_animationDoorOpen.PlayAt(1);
                                    m_animationDoorOpen.onFinish = c =>
                                    {
                                        m_animationPlaneCome.Play();
                                        m_animationPlaneCome.onFinish = b =>
                                        {
                                            m_inputBlocker.Hide();

                                            ShowTip("142_cake_done");
                                        };
                                    };
                                };
                            };
                        });
                    });

                    m_animationPaperAction.PlayBackwards();                                     
                }
                else
                {
                    // Restored state: the frog and its shadow are removed and the cake with frog
                    // is shown directly.
                    Destroy(m_animatorFrog.gameObject);
                    Destroy(m_animatorFrogShadow.gameObject);
                    m_layerCakeWithFrog.Show();
                    m_animationPaperAction.Rewind(false);
                }
            },
            Cursor.Type.Apply);
    }

    /// <summary>
    /// Shows a tip depending on clicking zone
    /// </summary>
    private void OnTakeTailClick(MouseResponder m)
    {
        // Shows the tip only when the eggs tool is active while the tail zone is clicked; any
        // other tool, or none, does nothing here.
        var tool = GenericPanel<InventoryPanel>.instance.activeTool;
        if (tool != null && tool.name == "139_eggs")
        {
            ShowTip("142_wrong_apply_eggs");
        }
    }   

    /// <summary>
    /// Ancillary method to show animations from boxes
    /// </summary>
    /// <param name="component"></param>
    /// <param name="onCloseFinish"></param>
    private void PlayAnimBox(Sprite component, Action onCloseFinish = null)
    {
        // Uses the shared box-close sequence. The ingredient sprite is visible while the box
        // closes, then hidden, the optional callback runs, and the box-open sequence plays. When
        // that ends, box-close is shown again and rewound so the next ingredient can reuse it.
        component.Show();
        PlaySound("142/142_box_move");
        m_animationBoxClose.Play();
        // Assigning onFinish with = replaces any handler left by an earlier step, so a call made
        // while another box animation runs takes over its finish handler.
        m_animationBoxClose.onFinish = a =>
        {
            component.Hide();

            if (onCloseFinish != null) onCloseFinish();

            m_animationBoxClose.Hide();

            m_animationBoxOpen.ShowAndPlay();
            m_animationBoxOpen.onFinish = b =>
            {
                m_animationBoxOpen.Hide();
                m_animationBoxClose.Show();
                m_animationBoxClose.Rewind(false);
            };
        };
    }

    /// <summary>
    /// Ancillary method to show animations from paper
    /// </summary>
    /// <param name="onFinish"></param>
    private void PlayAnimPaper(Action onFinish = null)
    {
        // The paper plays backwards first. When that ends and a further picture exists, the
        // current picture is hidden, the index advances and is saved, the next picture is shown
        // and the paper plays forward, and onFinish runs after that forward play. With 4 pictures
        // and currentPicture 1 it moves to 2; at index 3 it does not advance and onFinish runs
        // right after the backwards play.
        m_animationPaperAction.PlayBackwards();
        m_animationPaperAction.onFinish = a =>
        {                                                                                       // QUAN S'HA ACABAT
            if (currentPicture < m_layerPicture.Count - 1)                                      // SI NO ÉS LA DARRERA FOTO
            {
                m_layerPicture[currentPicture].Hide();
                currentPicture++;
                m_layerPicture[currentPicture].Show();
                m_animationPaperAction.Play();
                // Reassigning onFinish here replaces the outer handler, so the forward play does
                // not re-enter the advance logic.
                m_animationPaperAction.onFinish = b =>
                {
                    if (onFinish != null) onFinish();
                };
            }
            else if (onFinish != null) onFinish();
        };
    }

    /// <summary>
    /// Ancillary methods to show start animations
    /// </summary>
    private void ShowStartElements()
    {

        // Shows the working cooker layout. The picture comes from currentPicture, so a restored
        // game shows the saved picture rather than the first one.
        m_animationCookerIdle.ShowAndPlay();
        m_animationBoxClose.Show();
        m_animationDoorOpen.Show();                                                             // MOSTRA TOTS ELS ELEMENTS
        m_animationPlaneCome.Show();
        m_animationPaperAction.Show();
        m_animationPaperAction.Rewind(true);                                                   
        m_layerPicture[currentPicture].Show();
    }

    /// <summary>
    /// If player skipped an animation, remove elements.
    /// </summary>
    private void ValidateFrogVisible()
    {
        // Without a "142_take_shortcakes" key, the frog is removed along with its shadow and click
        // zone. With the key present but shortcakes not yet applied, the frog's idle sound loops.
        if (!GameState.Has("142_take_shortcakes"))
        {
            Destroy(m_animatorFrog.gameObject);
            Destroy(m_animatorFrogShadow.gameObject);
            m_zoneClickFrog.Hide();                                                             // REMOVE CLICK ON FROG
        }
        else if (!GameState.Has("142_shortcakes_applied"))
        {
            PlaySound("142/142_cooker_frog_idle", true);
        }
    }

    /// <summary>
    /// Shows tip and play an animation if player clicks on frog.
    /// </summary>
    private void OnFrogClick(MouseResponder m)
    {
        // The zone is hidden so the frog cannot be clicked again while its click animation plays.
        m_zoneClickFrog.Hide();                                                                 // HIDE ZONE
        StopSound("142/142_cooker_frog_idle");                                                  // STOP SOUND
        PlaySound("142/142_cooker_frog_click");                                                 // PLAY SOUND

        																						// Launch animation (and tip)
        PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "click", 8.52f, () =>           
            {
                // The idle loop and zone come back only if shortcakes were not applied while the
                // animation was running.
                if (!GameState.Has("142_shortcakes_applied"))
                {
                    PlaySound("142/142_cooker_frog_idle", true);
                    m_zoneClickFrog.Show();
                }
            });
        // The tip key gets a numeric suffix from Randomizer.Int(1, 2), choosing among the numbered
        // frog tips.
        ShowTip("142_cooker_tip_frog_" + Randomizer.Int(1, 2));
    }

    /// <summary>
    /// Function method to move shortcakes
    /// </summary>
    /// <param name="difZ"></param>
    private void MoveCakes(float difZ)
    {
        // Shifts each cake sprite's local z by difZ, leaving x and y unchanged.
        foreach (var cake in m_layerCakes)
        {
            cake.transform.localPosition += new Vector3(0, 0, difZ);
        }
    }
}

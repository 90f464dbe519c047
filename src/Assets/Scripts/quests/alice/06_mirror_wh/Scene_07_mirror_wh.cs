using System;
using System.Collections.Generic;
using UnityEngine;
using Actions;
using Action = System.Action;

    public class Scene_07_mirror_wh : QuestScene
    {
		[SerializeField] ActiveZone m_zoneApplyBlackPearl;
        [SerializeField] ActiveZone m_zoneApplyCauldronOfPotion;
        [SerializeField] ActiveZone m_zoneApplyFireball;
        [SerializeField] ActiveZone m_zoneApplyPortraitSb;
        [SerializeField] ActiveZone m_zoneApplyPortraitSw;
        [SerializeField] ActiveZone m_zoneApplyPortraitWitch;
        [SerializeField] ActiveZone m_zonePushFrog;
        [SerializeField] ActiveZone m_zonePutInPortraitWitch;
        [SerializeField] ActiveZone m_zoneTakeCrystalGreen;
        [SerializeField] ActiveZone m_zoneTakePaper;
        [SerializeField] ActiveZone m_zoneTipFrame;
        [SerializeField] ActiveZone m_zoneTipFrogBlue;
        [SerializeField] ActiveZone m_zoneUsePortraitSb;
        [SerializeField] ActiveZone m_zoneUsePortraitSw;
        [SerializeField] ActiveZone m_zoneUsePortraitWitch;
        [SerializeField] ActiveZone m_zoneZoomMirrorCastle;
        [SerializeField] ActiveZone m_zoneZoomMirrorEye;
        [SerializeField] ActiveZone m_zoneZoomMirrorSwamp;
        [SerializeField] ActiveZone m_zoneZoomMirrorWitch;

        [SerializeField] Sprite m_layerCrystalGreen;
        [SerializeField] Sprite m_layerPaper;
        [SerializeField] Sprite m_layerPaperBig;
        [SerializeField] Sprite m_layerPortraitSbIn;
        [SerializeField] Sprite m_layerPortraitSbOut;
        [SerializeField] Sprite m_layerPortraitSwIn;
        [SerializeField] Sprite m_layerPortraitSwOut;
        [SerializeField] Sprite m_layerPortraitWitchIn;
        [SerializeField] Sprite m_layerPortraitWitchOut;
        [SerializeField] Sprite m_layerWitchPortrait;

        [SerializeField] CompositionSequence m_animationApplyBlackPearl;
        [SerializeField] CompositionSequence m_animationApplyFireball;
        [SerializeField] CompositionSequence m_animationApplyWitchPortrait;
        [SerializeField] CompositionSequence m_animationBurnPortraitSb;
        [SerializeField] CompositionSequence m_animationBurnPortraitSw;
        [SerializeField] CompositionSequence m_animationCauldronOfPotion;
        [SerializeField] CompositionSequence m_animationEyeGlowIdle;
        [SerializeField] CompositionSequence m_animationEyeGlowShow;
        [SerializeField] CompositionSequence m_animationEyesAction;
        [SerializeField] List<CompositionSequence> m_animationEyesIdle;
        [SerializeField] CompositionSequence m_animationFrogMirrorJump;
        [SerializeField] CompositionSequence m_animationMirrorCastle;
        [SerializeField] CompositionSequence m_animationMirrorEye;
        [SerializeField] CompositionSequence m_animationMirrorSwamp;
        [SerializeField] CompositionSequence m_animationMirrorWitch;
        [SerializeField] List<CompositionSequence> m_animRandom;

        [SerializeField] Animator m_animatorFrogBlue;
        [SerializeField] Animator m_animatorFrogBlueShadow;
        [SerializeField] Animator m_animatorFrogPink;
        [SerializeField] Animator m_animatorFrogPinkShadow;

        TriggerTask m_taskUsePortraitSb;
        Timer m_frogTimer;
        TriggerTask m_taskUsePortraitSw;
        string m_stateFrogPinkGetout = "06_frog_pink_getout";
        string m_stateAfterSb = "16_finished";
        string m_stateFrogBlueGetout = "06_frog_blue_getout";
        string m_stateAfterSw = "31_finished";

        public override void Awake()
        {
            base.Awake();

			m_returnLocationID = "04_first_floor_wh";

            AudioSystem.PlayInternoise("07/07_idle");

            CreateLevelLink("portal_back", "04_first_floor_wh", Cursor.Type.MoveDown);
            CreateLevelLink(m_zoneZoomMirrorCastle, "07_zoom_mirror_castle", Cursor.Type.Zoom);
            CreateLevelLink(m_zoneZoomMirrorEye, "07_zoom_mirror_eye", Cursor.Type.Zoom);
            CreateLevelLink(m_zoneZoomMirrorSwamp, "07_zoom_mirror_swamp", Cursor.Type.Zoom);
            CreateLevelLink(m_zoneZoomMirrorWitch, "07_zoom_mirror_witch", Cursor.Type.Zoom);

            ShowTipOnClick(m_zoneApplyBlackPearl, "07_no_element");
            ShowTipOnClick(m_zoneApplyCauldronOfPotion, "07_no_cauldron_of_potion");
            ShowTipOnClick(m_zoneApplyFireball, "07_no_element");
            ShowTipOnClick(m_zoneApplyPortraitSb, "07_no_portrait_sb");
            ShowTipOnClick(m_zoneApplyPortraitSw, "07_no_portrait_sb");
            ShowTipOnClick(m_zoneApplyPortraitWitch, "07_no_portrait_witch");
            ShowTipOnClick(m_zoneTipFrame, "07_tip_frame");

            m_zonePutInPortraitWitch.cursor = Cursor.Type.HandAnimated;
            m_zonePutInPortraitWitch.onMouseClick = OnPutInPortraitWitchClick;

            m_zonePushFrog.cursor = Cursor.Type.HandAnimated;
            m_zonePushFrog.onMouseClick = OnPushFrogClick;

            m_zoneTipFrogBlue.cursor = Cursor.Type.HandAnimated;
            m_zoneTipFrogBlue.onMouseClick = OnTipFrogBlueClick;

            m_zoneApplyBlackPearl.Hide();
            m_zoneApplyCauldronOfPotion.Hide();
            m_zoneApplyFireball.Hide();
            m_zoneApplyPortraitSb.Hide();
            m_zoneApplyPortraitSw.Hide();
            m_zonePushFrog.Hide();
            m_zonePutInPortraitWitch.Hide();
            m_zoneTakeCrystalGreen.Hide();
            m_zoneTakePaper.Hide();
            m_zoneTipFrame.Hide();
            m_zoneTipFrogBlue.Hide();
            m_zoneUsePortraitSb.Hide();
            m_zoneUsePortraitSw.Hide();
            m_zoneUsePortraitWitch.Hide();
            m_zoneZoomMirrorCastle.Hide();
            m_zoneZoomMirrorWitch.Hide();
            m_zoneZoomMirrorSwamp.Hide();

            m_layerCrystalGreen.Hide();
            m_layerPaper.Hide();
            m_layerPaperBig.Hide();
            m_layerPortraitSbIn.Hide();
            m_layerPortraitSbOut.Hide();
            m_layerPortraitSwIn.Hide();
            m_layerPortraitSwOut.Hide();
            m_layerPortraitWitchIn.Hide();
            m_layerPortraitWitchOut.Hide();

            m_animationApplyBlackPearl.StopAndHide();
            m_animationApplyFireball.StopAndHide();
            m_animationApplyWitchPortrait.Stop();
            m_animationBurnPortraitSb.StopAndHide();
            m_animationBurnPortraitSw.StopAndHide();
            m_animationCauldronOfPotion.StopAndHide();
            m_animationEyeGlowIdle.StopAndHide();
            m_animationEyeGlowShow.StopAndHide();
            m_animationEyesAction.Stop();
            foreach(CompositionSequence a in m_animationEyesIdle)
            {
                a.StopAndHide();
            }
            m_animationFrogMirrorJump.StopAndHide();
            m_animationMirrorCastle.StopAndHide();
            m_animationMirrorSwamp.StopAndHide();
            m_animationMirrorWitch.StopAndHide();

            PlayRandomAnimations (m_animRandom);

            foreach(var i in m_objectsForDestroy)
            {
                Destroy (i);
            }
        }

        public override void Start()
        {
            base.Start();

            UnlockMusic("vedma_tango");

            WitchLogic();
            PinkFrogLogic();

            if(GameState.Has(m_stateAfterSb))
            {
                m_layerPortraitSbIn.Hide();
                if(!GameState.Has("07_burn_portrait_sb"))
                {
                    GameState.Set("07_burn_portrait_sb", true);

                    m_zonePutInPortraitWitch.Hide();
                    m_animationBurnPortraitSb.ShowAndPlay();
                    m_animationBurnPortraitSb.onFinish = (CompositionSequence a ) =>
                    {
                        m_animationBurnPortraitSb.Hide();
                        m_zonePutInPortraitWitch.Show();
                    };

                    ShowTip("07_after_sb_finish");
                }
                ValidateElements(m_zoneZoomMirrorCastle, m_zoneZoomMirrorEye);
                ValidateElements(m_animationMirrorCastle, m_animationMirrorEye);
            }

            BlueFrogLogic();

            if(GameState.Has(m_stateAfterSw))
            {
                m_zoneTipFrame.Show();

                m_layerCrystalGreen.Show();
                m_layerPaper.Show();
                m_layerPortraitSwIn.Hide();
                if(!GameState.Has("07_burn_portrait_sw"))
                {
                    GameState.Set("07_burn_portrait_sw", true);
                    m_movieFade.Show();
                    m_movieFade.opacity = 1f;
                    Movie a = PlayMovie("07_after_sw_finish", 29.8f, () =>
                    {
                        PlaySound("07/07_after_sw_finish", false);
                    });
                    a.onFinish += () =>
                    {
                        m_movieFade.FadeOutAndHide();
                        StopSound("07/07_after_sw_finish");
                    };
                    a.onFinish += () =>
                    {
                        m_animationBurnPortraitSw.ShowAndPlay();
                        m_animationBurnPortraitSw.onFinish = (CompositionSequence b) =>
                        {
                            m_animationBurnPortraitSw.Hide();
                        };
                        AchievementScreen.TakeAchievement(this, AchievementScreen.Frog.blue, 0, () =>
                        {
                            ShowTip("07_after_sw_finish");
                        });
                    };
                }
                ValidateElements(m_zonePutInPortraitWitch, m_zoneTakePaper);
                ValidateElements(m_zoneZoomMirrorSwamp, m_zoneZoomMirrorEye);
                ValidateElements(m_animationMirrorSwamp, m_animationMirrorEye);
            }

            FinishLogic();

            ValidateLayers();
        }

        public override void OnWrongTool(ApplyToolTask task)
        {
            string toolName = GenericPanel<InventoryPanel>.instance.activeTool.name;
            if(task.trigger == m_zoneApplyBlackPearl && toolName == "17_fireball")
            {
                ShowTip("07_wrong_apply_fireball");
                GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
            }
            else
            {
                base.OnWrongTool(task);
            }
        }

        void ValidateLayers()
        {
            if(GameState.Has("07_portrait_witch_in_frame"))
            {
                m_zonePutInPortraitWitch.Hide();

                ValidateElements(m_layerPortraitWitchOut, m_layerPortraitWitchIn);

                if(!GameState.Has(m_stateAfterSb))
                {
                    m_zoneUsePortraitSb.Show();

                    ValidateElements(m_zoneZoomMirrorCastle, m_zoneZoomMirrorWitch);
                    ValidateElements(m_layerPortraitSbIn, m_layerPortraitSbOut);
                    ValidateElements(m_animationMirrorCastle, m_animationMirrorWitch);
                }
                else if(!GameState.Has("07_portrait_sw_applied"))
                {
                    ValidateElements(m_zoneZoomMirrorEye, m_zoneZoomMirrorWitch);
                    ValidateElements(m_animationMirrorEye, m_animationMirrorWitch);
                }
                else
                {
                    m_zoneUsePortraitSw.Show();

                    ValidateElements(m_zoneZoomMirrorSwamp, m_zoneZoomMirrorWitch);
                    ValidateElements(m_layerPortraitSwIn, m_layerPortraitSwOut);
                    ValidateElements(m_animationMirrorSwamp, m_animationMirrorWitch);
                }
            }
        }

        void OnPutInPortraitWitchClick(MouseResponder m)
        {
            GameState.Set("07_portrait_witch_in_frame", true);

            PlaySound("07/07_change_portrait", false);

            m_zonePutInPortraitWitch.Hide();

            ValidateElements(m_layerPortraitWitchOut, m_layerPortraitWitchIn);

            if(!GameState.Has(m_stateAfterSb))
            {
                RevertTask(m_taskUsePortraitSb, AddTaskUsePortraitSb);

                m_zoneZoomMirrorCastle.Hide();

                ValidateElements(m_layerPortraitSbIn, m_layerPortraitSbOut);

                ChangeMirrorAnimation(m_animationMirrorCastle, m_animationMirrorWitch, () =>
                {
                    m_zoneZoomMirrorWitch.Show();
                    m_zoneUsePortraitSb.Show();
                });
            }
            else if(!GameState.Has("07_portrait_sw_applied"))
            {
                m_zoneZoomMirrorEye.Hide();

                ChangeMirrorAnimation(m_animationMirrorEye, m_animationMirrorWitch, () =>
                {
                    m_zoneZoomMirrorWitch.Show();
                });
            }
            else
            {
                RevertTask(m_taskUsePortraitSw, AddTaskUsePortraitSw);

                m_zoneZoomMirrorSwamp.Hide();

                ValidateElements(m_layerPortraitSwIn, m_layerPortraitSwOut);

                ChangeMirrorAnimation(m_animationMirrorSwamp, m_animationMirrorWitch, () =>
                {
                    m_zoneZoomMirrorWitch.Show();
                    m_zoneUsePortraitSw.Show();
                });
            }
        }

        void WitchLogic()
        {
            AddApplyToolTask("06_portrait_witch", m_zoneApplyPortraitWitch, (Task task) =>
            {
                m_zoneApplyPortraitWitch.Hide();
                m_zoneZoomMirrorEye.Hide();

                if(!task.complete)
                {
                    PlaySound("07/07_apply_portrait_witch", false);

                    m_animationApplyWitchPortrait.Play();
                    m_animationApplyWitchPortrait.onFinish = (CompositionSequence a) =>
                    {
                        ValidateElements(m_layerWitchPortrait, m_layerPortraitWitchIn);

                        m_zoneZoomMirrorWitch.Show();
                        m_zoneApplyPortraitSb.Show();

                        ShowTip("07_after_portrait_witch");
                    };

                    m_animationEyeGlowShow.ShowAndPlay();
                    m_animationEyeGlowShow.onFinish = (CompositionSequence a) =>
                    {
                        m_animationEyeGlowShow.Hide();

                        m_animationEyeGlowIdle.ShowAndPlay();
                    };

                    AddTimer(1f, (Timer t) =>
                    {
                        ChangeMirrorAnimation(m_animationMirrorEye, m_animationMirrorWitch);
                    });
                }
                else
                {
                    m_animationApplyWitchPortrait.Rewind(false);
                    m_animationApplyWitchPortrait.Rewind(true);

                    ValidateElements(m_layerWitchPortrait, m_layerPortraitWitchIn);

                    m_zoneZoomMirrorWitch.Show();
                    m_zoneApplyPortraitSb.Show();

                    m_animationEyeGlowIdle.ShowAndPlay();
                    ValidateElements(m_animationMirrorEye, m_animationMirrorWitch);
                }
            }, Cursor.Type.Apply);
        }

        void FinishLogic()
        {
            AddTriggerTask(m_zoneTakePaper, (Task task) =>
            {
                m_zoneTakePaper.Hide();
                if(!task.complete)
                {
                    ShowPostCard(m_layerPaperBig, () =>
                    {
                        FlyToDiary(m_layerPaper, "page_17");
                        m_zoneTakeCrystalGreen.Show();
                    });
                    ShowTip("07_tip_paper");
                }
                else
                {
                    Destroy(m_layerPaper.gameObject);
                    m_layerPaper = null;
                    Profiles.current.journal.AddPage("page_17");
                    m_zoneTakeCrystalGreen.Show();
                }
            }, Cursor.Type.HandAnimated);

            AddFindToolTask("17_crystal_green#5", m_layerCrystalGreen.gameObject, m_zoneTakeCrystalGreen, (Task task) =>
            {
                m_zoneUsePortraitWitch.Show();
            });

            AddTriggerTask(m_zoneUsePortraitWitch, (Task task) =>
            {
                m_zoneUsePortraitWitch.Hide();
                m_zoneTipFrame.Hide();
                m_zoneZoomMirrorEye.Hide();

                ValidateElements(m_layerPortraitWitchOut, m_layerPortraitWitchIn);

                if(!task.complete)
                {
                    PlaySound("07/07_change_portrait", false);

                    ChangeMirrorAnimation(m_animationMirrorEye, m_animationMirrorWitch, () =>
                    {
                        m_zoneZoomMirrorWitch.Show();
                        m_zoneApplyCauldronOfPotion.Show();
                    });
                    ShowTip("07_after_use_portrait_witch");
                }
                else
                {
                    ValidateElements(m_animationMirrorEye, m_animationMirrorWitch);
                    m_zoneZoomMirrorWitch.Show();
                    m_zoneApplyCauldronOfPotion.Show();
                }
            }, Cursor.Type.HandAnimated);

            AddApplyToolTask("17_cauldron_of_potion", m_zoneApplyCauldronOfPotion, (Task task) =>
            {
                m_zoneApplyCauldronOfPotion.Hide();
                m_zoneApplyBlackPearl.Show();

                m_animationCauldronOfPotion.ShowAndPlay();
                foreach(CompositionSequence a in m_animationEyesIdle)
                {
                    a.ShowAndPlay();
                }

                if(!task.complete)
                {
                    GameState.Set("07_cauldron_of_potion_applied", true);
                    PlaySound("12/12_apply_shuttle", false);
                }
            }, Cursor.Type.Apply);

            AddApplyToolTask("17_black_pearl", m_zoneApplyBlackPearl, (Task task) =>
            {
                m_zoneApplyBlackPearl.Hide();

                if(!task.complete)
                {
                    m_animationEyesAction.Play();

                    PlaySound("07/07_apply_black_pearl", false);

                    m_animationApplyBlackPearl.ShowAndPlay();
                    m_animationApplyBlackPearl.onFinish = (CompositionSequence a) =>
                    {
                        m_animationApplyBlackPearl.Hide();

                        m_zoneApplyFireball.Show();

                        ShowTip("07_after_apply_black_pearl");
                    };


                }
                else
                {
                    m_zoneApplyFireball.Show();
                }
            }, Cursor.Type.Apply);

            AddApplyToolTask("17_fireball", m_zoneApplyFireball, (Task task) =>
            {
                m_zoneApplyFireball.Hide();
                if(!task.complete)
                {
                    m_animationEyesAction.Play();
                    PlaySound("07/07_apply_fireball", false);

                    m_animationApplyFireball.ShowAndPlay();
                    m_animationApplyFireball.onFinish = (CompositionSequence a) =>
                    {
                        m_animationApplyFireball.Hide();
                    };

                    AddTimer(2.5f, (Timer t1) =>
                    {
                        m_fade.Show();
                        m_fade.opacity = 0f;
                        m_fade.FadeIn();
                    });

                    AddTimer(2.8f, (Timer t2) =>
                    {
                        App.LoadLevel("77_outro");
                    });
                }
                else
                {
                    App.LoadLevel("77_outro");
                }
            }, Cursor.Type.Apply);
        }

        void PinkFrogLogic()
        {
            if(!GameState.Has(m_stateFrogPinkGetout))
            {
                UnityEngine.Object.Destroy(m_animatorFrogPink.gameObject);
                UnityEngine.Object.Destroy(m_animatorFrogPinkShadow.gameObject);
            }
            else
            {
                PlayClickAnimFrogPink("07_portrait_sb_applied");
            }

            AddApplyToolTask("06_portrait_sb", m_zoneApplyPortraitSb, (Task task) =>
            {
                m_zoneApplyPortraitSb.Hide();
                m_zoneApplyPortraitSw.Show();
                m_zonePushFrog.Hide();
                m_zoneZoomMirrorWitch.Hide();

                ValidateElements(m_layerPortraitWitchIn, m_layerPortraitWitchOut);
                m_layerPortraitSbIn.Show();

                if(!task.complete)
                {
                    GameState.Set("07_portrait_sb_applied", true);

                    PlaySound("07/07_change_portrait", false);
                    ChangeMirrorAnimation(m_animationMirrorWitch, m_animationMirrorCastle, () =>
                    {
                        m_zonePutInPortraitWitch.Show();
                        m_zoneZoomMirrorCastle.Show();
                    });
                    ShowTip("07_after_portrait_sb");
                    PlayMirrorAnimFrogPink();
                }
                else
                {
                    ValidateElements(m_animationMirrorWitch, m_animationMirrorCastle);
                    m_zonePutInPortraitWitch.Show();
                    m_zoneZoomMirrorCastle.Show();
                    UnityEngine.Object.Destroy(m_animatorFrogPink.gameObject);
                    UnityEngine.Object.Destroy(m_animatorFrogPinkShadow.gameObject);
                }
            }, Cursor.Type.Apply);

            AddTaskUsePortraitSb();
        }

        void PlayMirrorAnimFrogPink()
        {
            if(m_frogTimer != null)
            {
                Destroy(m_frogTimer);
            }

            StopSound("07/07_frog_idle");
            StopSound("07/07_frog_click");
            StopSound("07/07_frog_witch");

            PlaySound("07/07_frog_mirror", false);
            PlayFrogAnimation(m_animatorFrogPink, m_animatorFrogPinkShadow, "mirror", 2.333f, () =>
            {
                Destroy(m_animatorFrogPink.gameObject);
                Destroy(m_animatorFrogPinkShadow.gameObject);
            });
            PlayAnimFrogMirrorJump(1.5f);
        }

        void AddTaskUsePortraitSb()
        {
            m_taskUsePortraitSb = AddTriggerTask(m_zoneUsePortraitSb, (Task task) =>
            {
                if(!task.complete)
                {
                    GameState.Remove("07_portrait_witch_in_frame");

                    m_zoneUsePortraitSb.Hide();
                    m_zoneZoomMirrorWitch.Hide();
                    ValidateElements(m_layerPortraitSbOut, m_layerPortraitSbIn);
                    ValidateElements(m_layerPortraitWitchIn, m_layerPortraitWitchOut);

                    PlaySound("07/07_change_portrait", false);
                    ChangeMirrorAnimation(m_animationMirrorWitch, m_animationMirrorCastle, () =>
                    {
                        m_zonePutInPortraitWitch.Show();
                        m_zoneZoomMirrorCastle.Show();
                    });
                }
            }, Cursor.Type.HandAnimated);
        }

        void PlayClickAnimFrogPink(string stateName)
        {
            if(!GameState.Has(stateName))
            {
                PlaySound("07/07_frog_idle", true);
                m_zonePushFrog.Show();
                m_frogTimer = AddTimer(Randomizer.Int(10,15), (Timer t) =>
                {
                    m_zonePushFrog.Hide();
                    StopSound("07/07_frog_idle");
                    PlaySound("07/07_frog_click", false);
                    PlayFrogAnimation(m_animatorFrogPink, m_animatorFrogPinkShadow, "click", 4.667f, () =>
                    {
                        PlayClickAnimFrogPink(stateName);
                    });
                });
            }
        }

        void OnPushFrogClick(MouseResponder m)
        {
            m_zonePushFrog.Hide();
            if(m_frogTimer != null)
            {
                Destroy(m_frogTimer);
            }
            StopSound("07/07_frog_idle");
            PlaySound("07/07_frog_witch", false);
            PlayFrogAnimation(m_animatorFrogPink, m_animatorFrogPinkShadow, "witch", 5.167f, () =>
            {
                PlayClickAnimFrogPink("07_portrait_sb_applied");
            });
        }

        void BlueFrogLogic()
        {
            if(!GameState.Has(m_stateFrogBlueGetout))
            {
                Destroy(m_animatorFrogBlue.gameObject);
                Destroy(m_animatorFrogBlueShadow.gameObject);
            }
            else
            {
                m_zoneTipFrogBlue.Show();
            }

            AddApplyToolTask("06_portrait_sw", m_zoneApplyPortraitSw, (Task task) =>
            {
                m_zoneApplyPortraitSw.Hide();
                m_zoneTipFrogBlue.Hide();
                m_layerPortraitSwIn.Show();

                if(!task.complete)
                {
                    GameState.Set("07_portrait_sw_applied", true);
                    if(GameState.Has("07_portrait_witch_in_frame"))
                    {
                        GameState.Remove("07_portrait_witch_in_frame");

                        m_zoneZoomMirrorWitch.Hide();
                        ValidateElements(m_layerPortraitWitchIn, m_layerPortraitWitchOut);

                        PlaySound("07/07_change_portrait", false);
                        ChangeMirrorAnimation(m_animationMirrorWitch, m_animationMirrorSwamp, ()=>
                        {
                            m_zoneZoomMirrorSwamp.Show();
                        });
                    }
                    else
                    {
                        m_zoneZoomMirrorEye.Hide();
                        m_zonePutInPortraitWitch.Hide();

                        PlaySound("07/07_change_portrait", false);
                        ChangeMirrorAnimation(m_animationMirrorEye, m_animationMirrorSwamp, ()=>
                        {
                            m_zoneZoomMirrorSwamp.Show();
                        });
                    }
                    PlayMirrorAnimFrogBlue(()=>
                    {
                        m_zonePutInPortraitWitch.Show();
                    });
                }
                else
                {
                    ValidateElements(m_zoneZoomMirrorEye, m_zoneZoomMirrorSwamp);
                    ValidateElements(m_animationMirrorEye, m_animationMirrorSwamp);
                    Destroy(m_animatorFrogBlue.gameObject);
                    Destroy(m_animatorFrogBlueShadow.gameObject);
                }
            }, Cursor.Type.Apply);

            AddTaskUsePortraitSw();
        }

        void PlayMirrorAnimFrogBlue(Action onFinish)
        {
            PlayAnimFrogMirrorJump(7.6f);
            PlaySound("07/07_frog_blue_mirror", false);
            PlayFrogAnimation(m_animatorFrogBlue, m_animatorFrogBlueShadow, "fb_mirror", 7.88f, () =>
            {
                Destroy(m_animatorFrogBlue.gameObject);
                Destroy(m_animatorFrogBlueShadow.gameObject);
                if(onFinish != null)
                {
                    onFinish();
                }
            });
        }

        void AddTaskUsePortraitSw()
        {
            m_taskUsePortraitSw = AddTriggerTask(m_zoneUsePortraitSw, (Task task) =>
            {
                if(!task.complete)
                {
                    GameState.Remove("07_portrait_witch_in_frame");

                    m_zoneUsePortraitSw.Hide();
                    m_zoneZoomMirrorWitch.Hide();
                    ValidateElements(m_layerPortraitSwOut, m_layerPortraitSwIn);
                    ValidateElements(m_layerPortraitWitchIn, m_layerPortraitWitchOut);

                    PlaySound("07/07_change_portrait", false);
                    ChangeMirrorAnimation(m_animationMirrorWitch, m_animationMirrorSwamp, () =>
                    {
                        m_zonePutInPortraitWitch.Show();
                        m_zoneZoomMirrorSwamp.Show();
                    });
                }
            }, Cursor.Type.HandAnimated);
        }

        void OnTipFrogBlueClick(MouseResponder m)
        {
            m_zoneTipFrogBlue.Hide();
            PlaySound("07/07_frog_blue_click", false);
            PlayFrogAnimation(m_animatorFrogBlue, m_animatorFrogBlueShadow, "fb_click", 2.96f, () =>
            {
                if(!GameState.Has("07_portrait_sw_applied"))
                {
                    m_zoneTipFrogBlue.Show();
                }
            });
            ShowTip("07_tip_frog_blue");
        }

        void ChangeMirrorAnimation(CompositionSequence animStart, CompositionSequence animEnd, Action onFinish = null)
        {
            SingleAction hide = Sequence.Create(
                Actions.FadeOut.Create(0.25f),
                CallFunc.Create(() =>
                {
                    animStart.StopAndHide();
                }));
            SingleAction show = Sequence.Create(
                CallFunc.Create(() =>
                {
                    animEnd.ShowAndPlay();
                }),
                Actions.FadeIn.Create(0.25f));
            animStart.RunAction(hide);
            animEnd.RunAction(show);

            if(onFinish != null)
            {
                AddTimer(0.25f, (Timer tt) =>
                {
                    onFinish();
                });
            }
        }

        void ValidateElements(GameElement elemHide, GameElement elemShow)
        {
            if(elemHide as CompositionSequence)
            {
                (elemHide as CompositionSequence).Stop();
            }
            elemHide.Hide();
            elemShow.Show();
            if(elemShow as CompositionSequence)
            {
                (elemShow as CompositionSequence).Play();
            }
        }

        void PlayAnimFrogMirrorJump(float time)
        {
            AddTimer(time, (Timer t) =>
            {
                m_animationFrogMirrorJump.ShowAndPlay();
                m_animationFrogMirrorJump.onFinish = (CompositionSequence a) =>
                {
                    m_animationFrogMirrorJump.Hide();
                };
            });
        }

        void RevertTask(TriggerTask task, Action addTask)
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

/*
 * Runs a chest close-up in three stages: the player applies the shovel, fits bat pieces into their
 * slots, then takes a disk with picks. Awake links back to "30_cableway_sw", sets the click tips
 * and stops the animations; Start registers the shovel task and the take-disk task. Once the
 * shovel has been applied, now or on an earlier visit, StartGame registers one item for each pair
 * of bat-part sprites and restores slots already filled, as recorded in GameState. OnUseFinish
 * records each correct placement, and when the base class reports completion, OnComplete calls
 * IfWin to open the chest.
 */
using UnityEngine;
using System.Collections.Generic;

#region auto generated
/* auto generated code */
public class Scene_30_zoom_chest : SymbolHOScene
{
#pragma warning disable 414, 168, 219
	[SerializeField] private ActiveZone m_zoneApplyShovel = null;
	[SerializeField] private ActiveZone m_zoneTakeDiskWithPicks = null;
	[SerializeField] private Sprite m_layerDiskWithPicks = null;
	[SerializeField] private CompositionSequence m_animationApplyShovel = null;
	[SerializeField] private CompositionSequence m_animationChestOpen = null;
	[SerializeField] private List<ActiveZone> m_zoneBat = new List<ActiveZone>();
	/// <summary>
	/// Bat-part sprites are read in pairs: pair k, made of entries 2k and 2k+1, becomes item
	/// "30_part_of_bat_k" tied to m_zoneBat[k].
	/// </summary>
	[SerializeField] private List<Sprite> m_layerBatPart = new List<Sprite>();
	[SerializeField] private List<CompositionSequence> m_animationBatInsert = new List<CompositionSequence>();
#pragma warning restore 414, 168, 219
#endregion

    public override void Awake()
    {
        base.Awake();

        m_returnLocationID = "30_cableway_sw";
        CreateLevelLink("portal_back", "30_cableway_sw", Cursor.Type.MoveDown);

        ShowTipOnClick(m_zoneApplyShovel, "30_no_shovel");
        m_zoneTakeDiskWithPicks.Hide();
        m_animationApplyShovel.Stop();
        m_animationChestOpen.Stop();

        foreach (var zb in m_zoneBat)
        {
            ShowTipOnClick(zb, "30_tip_empty_bat_1", "30_tip_empty_bat_2");
            zb.cursor = Cursor.Type.Apply;
        }

        foreach (var ab in m_animationBatInsert)
        {
            ab.StopAndHide();
        }
    }

    public override void Start()
    {
        base.Start();

        AddApplyToolTask("30_shovel", m_zoneApplyShovel, task =>
        {
            m_zoneApplyShovel.Hide();
            // When the task is not yet complete, the flag is stored and the shovel sound and
            // animation play, and the game starts only after the animation ends; when
            // task.complete is already true, the animation is rewound and the game starts at once.
            if (!task.complete)
            {
                GameState.Set("30_shovel_applied", true);

                PlaySound("30/30_apply_shovel");
                m_animationApplyShovel.Play();
                m_animationApplyShovel.onFinish = a =>
                    {
                        StartGame();
                        ShowTip("30_after_apply_shovel");
                    };
            }
            else
            {
                m_animationApplyShovel.Rewind(true);
                StartGame();
            }
        });

        // The disk zone is hidden in Awake and shown only by IfWin. The first take adds the tool,
        // shows the found screen and then reloads the inventory before leaving; a take whose task
        // is already complete just loads "30_cableway_sw".
        AddTriggerTask(m_zoneTakeDiskWithPicks, task =>
        {
            m_zoneTakeDiskWithPicks.Hide();
            if (!task.complete)
            {
                GameState.Set("30_zoom_chest_unused", true);
                m_layerDiskWithPicks.Hide();

                ToolFoundScreen.Show(Tools.Add("30_disk_with_picks"), tfs =>
                {
                    InventoryPanel.Reload(true);
                    App.LoadLevel("30_cableway_sw");
                });
            }
            else
            {
                App.LoadLevel("30_cableway_sw");
            }
        }, Cursor.Type.HandAnimated);
    }

    private void StartGame()
    {
        var i = 0;
        // Example: with six sprites, the loop runs for part 0, 2 and 4, which registers items 0, 1
        // and 2 with zones 0, 1 and 2.
        for (int part = 0; part < m_layerBatPart.Count; part += 2)
        {
            var sprites = new List<Sprite> {m_layerBatPart[part], m_layerBatPart[part + 1]};
            RegisterItem("30_part_of_bat_" + i, sprites, m_zoneBat[i], OnUseFinish);
            i++;
        }

        readyToPlay = true;
        // Restores slots filled on earlier visits: each index with a stored "30_bat_done_" flag
        // has its zone hidden and its insert animation shown in the state left by Rewind(true).
        for (int pos = 0; pos < m_layerBatPart.Count; pos++)
        {
            if (GameState.Has("30_bat_done_" + pos))
            {
                m_zoneBat[pos].Hide();
                m_animationBatInsert[pos].Show();
                m_animationBatInsert[pos].Rewind(true);
            }
        }
    }

    /// <summary>
    /// A correct use stores "30_bat_done_&lt;index&gt;" so that StartGame can restore the slot
    /// later, then hides its zone and plays its insert animation; a wrong use only shows a tip.
    /// </summary>
    private void OnUseFinish(bool rightUse, int index)
    {
        if (rightUse)
        {
            GameState.Set("30_bat_done_" + index, true);
            m_zoneBat[index].Hide();
            m_animationBatInsert[index].ShowAndPlay();
            PlaySound("06/06_put_stone");
        }
        else
        {
            ShowTip("30_wrong_use_bat");
        }
    }

    /// <summary>
    /// Hides every bat zone. The "30_chest_open" flag makes the opening play only once: the first
    /// call waits on AddTimer(1, …) and plays the sound and animation, then shows the disk zone
    /// when the animation finishes, while later calls rewind the animation and show the zone
    /// straight away.
    /// </summary>
    private void IfWin()
    {
        foreach (var zb in m_zoneBat)
        {
            zb.Hide();
        }
        if (!GameState.Has("30_chest_open"))
        {
            GameState.Set("30_chest_open", true);
            AddTimer(1, t =>
                {
                    PlaySound("30/30_chest_open");
                    m_animationChestOpen.Play();
                    m_animationChestOpen.onFinish = a =>
                        {
                            m_zoneTakeDiskWithPicks.Show();
                            ShowTip("30_chest_open");
                        };
                });
        }
        else
        {
            m_animationChestOpen.Rewind(false);
            m_animationChestOpen.Rewind(true);
            m_zoneTakeDiskWithPicks.Show();
        }
    }

    /// <summary>
    /// The base completion runs first, then IfWin opens the chest.
    /// </summary>
    protected override void OnComplete()
    {
        base.OnComplete();
        IfWin();
    }
}

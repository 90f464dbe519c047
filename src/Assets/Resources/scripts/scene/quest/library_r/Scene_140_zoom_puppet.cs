/*
 * Puppet close-up holding the paper, the vegetable chip and the hairpin. Taking the paper sets
 * 140_take_paper and 140_mq_can_input_code and shows the large paper. It then flies the paper to
 * the diary as page_19 and reveals the chip zone, which stays hidden until then. The chip and
 * hairpin find tasks form one composite task, and completing it disables the zoom.
 */
using UnityEngine;
using System;

public class Scene_140_zoom_puppet : ZoomSceneTall
{
    [SerializeField]
    private ActiveZone m_zoneTakeHairpin;

    [SerializeField]
    private ActiveZone m_zoneTakePaper;

    [SerializeField]
    private ActiveZone m_zoneTakeVegetableChip;

    [SerializeField]
    private Sprite m_layerHairpin;

    [SerializeField]
    private Sprite m_layerPaper;

    [SerializeField]
    private Sprite m_layerPaperBig;

    [SerializeField]
    private Sprite m_layerRopePaper;

    [SerializeField]
    private Sprite m_layerVegetableChip;

    public override void Awake()
    {
        base.Awake();
        m_zoneTakeVegetableChip.Hide();
        m_layerPaperBig.Hide();
        // Every GameElement returned by GetObjects on the big paper is hidden along with it.
        foreach (GameElement item in m_layerPaperBig.GetObjects<GameElement>(true))
        {
            item.Hide();
        }
    }

    public override void Start()
    {
        base.Start();
        if (!GameState.Has("140_puppet_first"))
        {
            GameState.Set("140_puppet_first", true);
            ShowTip("140_puppet_first");
        }
        AddTriggerTask(m_zoneTakePaper, delegate (Task task)
        {
            m_zoneTakePaper.Hide();
            if (!task.complete)
            {
                GameState.Set("140_take_paper", true);
                GameState.Set("140_mq_can_input_code", true);
                // The rope layer and chip zone change only after the postcard view is closed. The
                // tip is shown right away.
                ShowPostCard(m_layerPaperBig, delegate
                {
                    FlyToDiary(m_layerPaper, "page_19");
                    m_layerRopePaper.Hide();
                    m_zoneTakeVegetableChip.Show();
                });
                ShowTip("140_tip_paper");
            }
            else
            {
                // Restore branch: the small paper is destroyed and its diary page added without
                // the fly animation, and then the chip is made reachable.
                Destroy(m_layerPaper.gameObject);
                m_layerPaper = null;
                Profiles.current.journal.AddPage("page_19");
                m_layerRopePaper.Hide();
                m_zoneTakeVegetableChip.Show();
            }
        }, Cursor.Type.HandAnimated);
        MakeCompositeTask("140_zoom_puppet_unused", AddFindToolTask("138_vegetable_chip#2", m_layerVegetableChip.gameObject, m_zoneTakeVegetableChip, delegate (Task task)
        {
        }), AddFindToolTask("140_hairpin", m_layerHairpin.gameObject, m_zoneTakeHairpin, delegate (Task task)
        {
        })).onComplete += delegate
        {
            Disable();
        };
    }
}

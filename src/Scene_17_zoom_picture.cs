/*
 * Runs the picture close-up, where picture parts are placed as registered items. A correct
 * placement records a per-index flag, hides that slot's zone and shows the placed part. When the
 * base class calls OnComplete, IfWin hides every slot and either plays the stash-opening sequence
 * or restores its end state, and that reveals the paper. Taking the paper adds diary page
 * "page_15" and reveals the emblem; taking the emblem reveals the picture tip zone. Independently,
 * the bear's eyes drift toward the mouse each frame unless the pointer is over the bear's head.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene_17_zoom_picture : SymbolHOScene
{
    [SerializeField]
    private ActiveZone m_zoneTakeEmblem;

    [SerializeField]
    private ActiveZone m_zoneTakePaper;

    [SerializeField]
    private ActiveZone m_zoneTipPicture;

    [SerializeField]
    private Sprite m_layerEmblem;

    [SerializeField]
    private Sprite m_layerPaper;

    [SerializeField]
    private Sprite m_layerPaperBig;

    [SerializeField]
    private CompositionSequence m_animationStashOpen;

    [SerializeField]
    private CompositionSequence m_animationToolShow;

    [SerializeField]
    private List<ActiveZone> m_zonePart;

    [SerializeField]
    private List<Sprite> m_layerPart;

    [SerializeField]
    private List<Sprite> m_layerPicturePart;

    [SerializeField]
    private ActiveZone m_zoneBearHead;

    [SerializeField]
    private List<Sprite> m_layerBearEye;

    [SerializeField]
    private List<Vector2> m_eyeDefaultPos;

    [SerializeField]
    private List<float> m_eyeOffset;

    /// <summary>
    /// m_eyeBase holds each eye's starting position, and m_eyeTarget holds the position it drifts
    /// toward. Both are indexed like m_layerBearEye.
    /// </summary>
    private List<Vector2> m_eyeBase = new List<Vector2>();

    private List<Vector2> m_eyeTarget = new List<Vector2>();

    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "17_upstairs_wh";
        CreateLevelLink("portal_back", "17_upstairs_wh", Cursor.Type.MoveDown);
        ShowTipOnClick(m_zoneTipPicture, new string[2] { "17_tip_picture_1", "17_tip_picture_2" });
        m_zoneTakeEmblem.Hide();
        m_zoneTakePaper.Hide();
        m_zoneTipPicture.Hide();
        m_layerPaperBig.Hide();
        // The big paper's GameElement children are hidden along with it.
        foreach (GameElement @object in m_layerPaperBig.GetObjects<GameElement>(true))
        {
            @object.Hide();
        }
        m_animationStashOpen.StopAndHide();
        m_animationToolShow.StopAndHide();
        foreach (ActiveZone item in m_zonePart)
        {
            // Each slot answers a plain click with the same tip; placing a part goes through the
            // items registered in StartGame.
            ShowTipOnClick(item, new string[1] { "17_tip_no_picture_part" });
        }
        foreach (Sprite item2 in m_layerPicturePart)
        {
            item2.Hide();
        }
    }

    public override void Start()
    {
        base.Start();
        // The flag is saved in GameState, so this tip appears only on the first entry.
        if (!GameState.Has("17_picture_first_in"))
        {
            GameState.Set("17_picture_first_in", true);
            ShowTip("17_picture_first_in");
        }
        // DoUpdate indexes m_eyeBase and m_eyeTarget by eye, so this call adds exactly one entry
        // per eye.
        BearEyeInit();
        StartGame();
        AddTriggerTask(m_zoneTakePaper, delegate(Task task)
        {
            m_zoneTakePaper.Hide();
            if (!task.complete)
            {
                // In the first-time path the paper flies to the diary only after the postcard
                // closes, and the emblem zone appears at that point.
                ShowPostCard(m_layerPaperBig, delegate
                {
                    FlyToDiary(m_layerPaper, "page_15");
                    m_zoneTakeEmblem.Show();
                });
                ShowTip("17_tip_paper");
            }
            else
            {
                // With the task complete, the small paper is destroyed and the diary page is added
                // directly, with no postcard or animation.
                Destroy(m_layerPaper.gameObject);
                m_layerPaper = null;
                Profiles.current.journal.AddPage("page_15");
                m_zoneTakeEmblem.Show();
            }
        }, Cursor.Type.HandAnimated);
        AddFindToolTask("17_emblem", m_layerEmblem.gameObject, m_zoneTakeEmblem, delegate(Task task)
        {
            m_zoneTipPicture.Show();
            if (!task.complete)
            {
            }
        });
    }

    private void StartGame()
    {
        int num = 0;
        // m_layerPart is read in pairs: item n uses layers 2n and 2n+1 and zone n. For example,
        // six layers register items 0, 1 and 2 with layers (0,1), (2,3) and (4,5).
        for (int i = 0; i < m_layerPart.Count; i += 2)
        {
            RegisterItem("17_picture_part_" + num, new List<Sprite> { m_layerPart[i], m_layerPart[i + 1] }, m_zonePart[num], OnUseFinish);
            num++;
        }
        // readyToPlay is set only after every item has been registered.
        readyToPlay = true;
        for (int j = 0; j < m_layerPart.Count; j++)
        {
            // Restores any part whose done flag was saved by OnUseFinish.
            if (GameState.Has("17_picture_part_done_" + j))
            {
                m_zonePart[j].Hide();
                m_layerPicturePart[j].Show();
            }
        }
    }

    private void OnUseFinish(bool rightUse, int index)
    {
        // A wrong placement changes nothing here.
        if (rightUse)
        {
            GameState.Set("17_picture_part_done_" + index, true);
            m_zonePart[index].Hide();
            m_layerPicturePart[index].Show();
            PlaySound("17/17_part_use", false);
        }
    }

    private void IfWin()
    {
        // Every slot zone is hidden once the puzzle is solved, including any not yet cleared.
        foreach (ActiveZone item in m_zonePart)
        {
            item.Hide();
        }
        if (!GameState.Has("17_stash_open"))
        {
            GameState.Set("17_stash_open", true);
            PlaySound("17/17_stash_open", false);
            m_animationStashOpen.ShowAndPlay();
            m_animationStashOpen.onFinish = delegate
            {
                m_animationStashOpen.Hide();
                m_animationToolShow.ShowAndPlay();
                m_animationToolShow.onFinish = delegate
                {
                    m_zoneTakePaper.Show();
                };
            };
        }
        else
        {
            // On later visits the tool animation is shown and rewound instead of replaying the
            // stash opening, and the paper zone is shown at once.
            m_animationToolShow.Show();
            m_animationToolShow.Rewind(true);
            m_zoneTakePaper.Show();
        }
    }

    protected override void OnComplete()
    {
        base.OnComplete();
        IfWin();
    }

    private void BearEyeInit()
    {
        foreach (Sprite item in m_layerBearEye)
        {
            m_eyeBase.Add(item.pos);
            m_eyeTarget.Add(Vector2.zero);
        }
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        // While the pointer is over the bear's head, the eyes snap to m_eyeDefaultPos, which is
        // separate from the m_eyeBase captured at start.
        if (m_zoneBearHead.mouseOver)
        {
            for (int i = 0; i < m_layerBearEye.Count; i++)
            {
                m_layerBearEye[i].pos = m_eyeDefaultPos[i];
            }
            return;
        }
        for (int j = 0; j < m_layerBearEye.Count; j++)
        {
            // The offset is the distance to the mouse divided by 40 and clamped per axis to
            // ±m_eyeOffset. For example, the mouse 200 to the right of an eye with offset 3 gives
            // 5, clamped to 3, so the target is base.x + 3.
            Vector2 vector = ((Vector2)Input.mousePosition - m_eyeBase[j]) / 40f;
            vector.x = Mathf.Clamp(vector.x, 0f - m_eyeOffset[j], m_eyeOffset[j]);
            vector.y = Mathf.Clamp(vector.y, 0f - m_eyeOffset[j], m_eyeOffset[j]);
            m_eyeTarget[j] = m_eyeBase[j] + vector;
            if (m_layerBearEye[j].pos != m_eyeTarget[j])
            {
                // Each frame the eye moves a fraction timeDelta*2 of the remaining distance, for
                // example 0.016 * 2 = 3.2%. Vector2.Lerp clamps that fraction to 1.
                m_layerBearEye[j].pos = Vector2.Lerp(m_layerBearEye[j].pos, m_eyeTarget[j], timeDelta * 2f);
            }
        }
    }
}

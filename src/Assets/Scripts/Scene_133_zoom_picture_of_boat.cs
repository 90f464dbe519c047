/*
 * Runs the zoomed boat picture: taking the paper shows a large card, sends the small paper to the
 * diary as page_18 and reveals the key, which can then be taken. Awake hides the key zone and
 * large paper so they appear only through the paper task.
 */
using UnityEngine;

/// <summary>
/// Сцена 133_zoom_picture_of_boat
/// </summary>
public class Scene_133_zoom_picture_of_boat : ZoomSceneBig
{
    [SerializeField] private ActiveZone m_zoneTakeKey;
    [SerializeField] private ActiveZone m_zoneTakePaper;
    [SerializeField] private ActiveZone m_zoneTipPicture;
    [SerializeField] private Sprite m_layerKey;
    [SerializeField] private Sprite m_layerPaper;
    [SerializeField] private Sprite m_layerPaperBig;

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneTipPicture, "133_tip_picture");

        m_zoneTakeKey.Hide();
        m_layerPaperBig.Hide();
    }

    public override void Start()
    {
        base.Start();

        // Взять записку
        AddTriggerTask(m_zoneTakePaper, (Task task) =>
        {
            m_zoneTakePaper.Hide();

            if (!task.complete)
            {
                GameState.Set("133_take_paper", true);

                ShowPostCard(m_layerPaperBig, () =>
                {
                    FlyToDiary(m_layerPaper, "page_18");
                    m_zoneTakeKey.Show();
                });

                ShowTip("133_tip_paper");
            }
            else
            {
                // On an already completed task the small paper is destroyed and the page added
                // directly, skipping the card, and the key zone still opens.
                Destroy(m_layerPaper.gameObject);
                m_layerPaper = null;
                Profiles.current.journal.AddPage("page_18");

                m_zoneTakeKey.Show();
            }
        }, Cursor.Type.HandAnimated);

        // Взять ключ
        AddFindToolTask("133_key", m_layerKey.gameObject, m_zoneTakeKey, (Task task) =>
        {
            if (!task.complete)
            {
                GameState.Set("133_take_key", true);
            }
        });
    }
}

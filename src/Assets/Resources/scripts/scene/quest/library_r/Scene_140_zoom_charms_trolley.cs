/*
 * Trolley close-up where the player opens the book, zooms into it, and later applies the cake with
 * the frog. Opening the book reveals the book-zoom zone. ValidateLayers runs on Start and whenever
 * this zoom returns to the top. When it sees 140_zoom_book_unused, it hides the book zone, offers
 * the cake zone and sends the book to the diary once. Applying the cake sets
 * 140_cake_with_frog_applied and disables the zoom after its animation.
 */
using UnityEngine;

public class Scene_140_zoom_charms_trolley : ZoomSceneTall
{
    [SerializeField]
    private ActiveZone m_zoneApplyCakeWithFrog;

    [SerializeField]
    private ActiveZone m_zoneBookOpen;
    [SerializeField]
    private ActiveZone m_zoneZoomBook;

    [SerializeField]
    private Sprite m_layerClockworkKey;

    [SerializeField]
    private CompositionSequence m_animationApplyCakeWithFrog;

    [SerializeField]
    private CompositionSequence m_animationBookOpen;

    public override void Awake()
    {
        base.Awake();
        ShowTipOnClick(m_zoneApplyCakeWithFrog, "140_no_cake_with_frog");
        CreateLevelLink(m_zoneZoomBook, "140_zoom_book", Cursor.Type.Zoom);
        // This handler is assigned after CreateLevelLink, so it is the click handler left on the
        // zone, and it loads the book zoom as a screen.
        m_zoneZoomBook.onMouseClick = delegate (MouseResponder click)
        {
            App.LoadScreen("140_zoom_book");
        };
        m_zoneApplyCakeWithFrog.Hide();
        m_zoneZoomBook.Hide();
        m_animationApplyCakeWithFrog.StopAndHide();
        m_animationBookOpen.Stop();
    }

    public override void Start()
    {
        base.Start();
        AddTriggerTask(m_zoneBookOpen, delegate (Task task)
        {
            m_zoneBookOpen.Hide();
            if (!task.complete)
            {
                GameState.Set("140_book_open", true);
                PlaySound("140/140_book_open");
                m_animationBookOpen.Play();
                m_animationBookOpen.onFinish = delegate (CompositionSequence a)
                {
                    m_zoneZoomBook.Show();
                    ShowTip("140_book_open");
                };
            }
            else
            {
                m_animationBookOpen.Rewind(true);
                m_zoneZoomBook.Show();
            }
        }, Cursor.Type.HandAnimated);
        // Runs after the book task is registered, so its hiding of the book-zoom zone is applied
        // after the restore branch shows it.
        ValidateLayers();
        AddApplyToolTask("142_cake_with_frog", m_zoneApplyCakeWithFrog, delegate (Task task)
        {
            m_zoneApplyCakeWithFrog.Hide();
            if (!task.complete)
            {
                GameState.Set("140_cake_with_frog_applied", true);
                PlaySound("140/140_apply_cake_with_frog");
                m_animationApplyCakeWithFrog.ShowAndPlay();
                // Disables the zoom once the cake animation's duration has passed. The restore
                // branch disables it straight away.
                DisableAt(m_animationApplyCakeWithFrog.duration);
            }
            else
            {
                Disable();
            }
        }, Cursor.Type.Apply);
    }

    public override void OnBecameTop()
    {
        base.OnBecameTop();
        IngamePanel.instance.ShowReturnButtonIfNeeded(this);
        ValidateLayers();
    }

    private void ValidateLayers()
    {
        if (GameState.Has("140_take_clockwork_key") && m_layerClockworkKey != null)
        {
            m_layerClockworkKey.Hide();
        }
        // Set when the book zoom is left with the key taken. From then on, the book zone is gone
        // and the cake can be applied.
        if (GameState.Has("140_zoom_book_unused"))
        {
            m_zoneZoomBook.Hide();
            if (!GameState.Has("140_cake_with_frog_applied"))
            {
                m_zoneApplyCakeWithFrog.Show();
            }
            // First time only: sets 140_take_book and flies the open-book animation to the diary
            // as page_20. Later visits destroy that object and add the page directly.
            if (!GameState.Has("140_take_book"))
            {
                GameState.Set("140_take_book", true);
                FlyToDiary(m_animationBookOpen, "page_20");
            }
            else
            {
                if (m_animationBookOpen != null)
                {
                    Destroy(m_animationBookOpen.gameObject);
                    m_animationBookOpen = null;
                }
                Profiles.current.journal.AddPage("page_20");
            }
        }
    }
}

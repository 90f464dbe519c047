/*
 * Book close-up opened from the trolley zoom, where the player takes the clockwork key; clicking
 * the fade or the background pops this screen. Leaving after the key is taken sets
 * 140_zoom_book_unused, which the trolley zoom reads to take the book and offer the cake.
 */
using UnityEngine;

public class Scene_140_zoom_book : Scene
{
    [SerializeField]
    private ActiveZone m_zoneTakeClockworkKey;
    
    [SerializeField]
    private Sprite m_background;

    [SerializeField]
    private Sprite m_layerClockworkKey;

    public override void Awake()
    {
        base.Awake();
        // At z 0, the fade catches clicks outside the book and closes it.
        m_fade.z = 0f;
        m_fade.Show();
        m_fade.onMouseClick = OnBookClose;
        // The background ignores the mouse until the key task callback runs, so a background click
        // cannot close the book before the key is taken.
        m_background.ignoreMouse = true;
    }

    public override void Start()
    {
        base.Start();
        AddFindToolTask("140_clockwork_key", m_layerClockworkKey.gameObject, m_zoneTakeClockworkKey, delegate (Task task)
        {
            m_background.ignoreMouse = false;
            if (!task.complete)
            {
                GameState.Set("140_take_clockwork_key", true);
            }
        });
        AddTriggerTask(m_background, delegate (Task task)
        {
            if (!task.complete)
            {
                OnBookClose(null);
            }
        }, Cursor.Type.HandAnimated);
    }

    public override void OnLeave()
    {
        if (GameState.Has("140_take_clockwork_key"))
        {
            GameState.Set("140_zoom_book_unused", true);
        }
        base.OnLeave();
    }

    private void OnBookClose(MouseResponder m)
    {
        screenStack.Pop(this);
        Resources.UnloadUnusedAssets();
    }
}

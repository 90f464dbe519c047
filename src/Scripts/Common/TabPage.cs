/*
 * Pairs a tab button with the container page it shows, both set in the inspector and read-only in
 * code.
 */
using UnityEngine;

public class TabPage : MonoBehaviourEx
{
    [SerializeField]
    private Button m_button;

    [SerializeField]
    private GameContainer m_page;

    public GameContainer page
    {
        get
        {
            return m_page;
        }
    }

    public Button button
    {
        get
        {
            return m_button;
        }
    }
}

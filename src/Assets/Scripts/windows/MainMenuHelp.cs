/*
 * A paged help screen showing localized texts keyed HELP_TEXT_1 to HELP_TEXT_n from the main_help
 * table. The left and right buttons step through m_pageCount pages and cross-fade between them.
 * Close pops the screen and then locks every control. It uses the fade plane's ignoreMouse flag as
 * the already-closed marker, so OK and Escape cannot pop the screen twice.
 */
using UnityEngine;


public class MainMenuHelp : Screen
{
    [SerializeField] ColorPlane m_fade = null;
    [SerializeField] TextButton m_btnOk = null;
    [SerializeField] TextMesh m_textMesh = null;
    [SerializeField] Button m_btnLeft = null;
    [SerializeField] Button m_btnRight = null;

    [SerializeField] private int m_pageCount = 1;

	const int ALIGN_WIDTH = 550;
    int m_pageIndex = 0;

    public override void Start()
    {
        base.Start();
		
        m_textMesh.text = GetText("HELP_TEXT_1");
        // Texts longer than 300 characters get tighter line spacing before the words are wrapped
        // to ALIGN_WIDTH.
        m_textMesh.lineSpacing = (m_textMesh.text.Length > 300) ? 0.9f : 1;
        m_textMesh.AlignWords(ALIGN_WIDTH);

        m_btnLeft.onMouseClick += delegate(MouseResponder responder)
        {
            ScrollLeft();
		};

        m_btnRight.onMouseClick += delegate(MouseResponder responder)
        {
            ScrollRight();
		};

        m_btnOk.onMouseClick += Close;

        if (m_pageIndex == 0) m_btnLeft.Disable();
        else if (m_pageIndex == m_pageCount - 1) m_btnRight.Disable();

    }


    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Close(null);
        }
    }

    void ScrollLeft()
    {
        if (m_pageIndex > 0)
        {
            m_btnRight.Enable();
            m_pageIndex--;
            // The page index is zero-based but text keys start at 1, so page 0 shows HELP_TEXT_1.
            FlipText("HELP_TEXT_" + (m_pageIndex + 1).ToString());
            if (m_pageIndex == 0) m_btnLeft.Disable();
        }
    }

    void ScrollRight()
    {
        if (m_pageIndex < m_pageCount - 1)
        {
            // Re-enables the opposite button before moving. Disables this button on reaching the
            // last page, so the buttons always match the page bounds.
            m_btnLeft.Enable();
            m_pageIndex++;
            FlipText("HELP_TEXT_" + (m_pageIndex + 1).ToString());
            if (m_pageIndex == m_pageCount - 1) m_btnRight.Disable();
        }
    }

    void FlipText(string newTextID)
    {
        // The key is resolved right away. The swap waits 0.25 s so the old text finishes its 0.25
        // s fade-out before the new text is laid out and faded in.
        newTextID = GetText(newTextID);
        m_textMesh.FadeOutOldWay(0.25f);
        AddTimer(0.25f, delegate (Timer a) 
        {
            m_textMesh.text = newTextID;
            m_textMesh.lineSpacing = (m_textMesh.text.Length > 300) ? 0.9f : 1;
            m_textMesh.AlignWords(ALIGN_WIDTH);
            m_textMesh.FadeInOldWay(1.0f, 0.25f);
        });

    }


    string GetText(string text)
    {
        return Localization.GetString(text, "main_help");
    }

    void Close(MouseResponder responder)
    {
        // The fade's ignoreMouse is set below once the screen is closed, so any later call returns
        // here.
        if (m_fade.ignoreMouse == true)
        {
            return;
        }

        if (m_screenStack != null)
            m_screenStack.Pop(this);

        // Прячем экран и отключаем все кнопки
        m_fade.ignoreMouse = true;
        m_btnOk.Disable();
        m_btnLeft.Disable();
        m_btnRight.Disable();
    }

    public override void FadeOut()
    {
        base.FadeOut();
        m_textMesh.FadeOutOldWay(0.25f);
    }

    public override void FadeIn(float to)
    {
        base.FadeIn(to);
        m_textMesh.FadeInOldWay(1.0f, 0.25f);
    }
}

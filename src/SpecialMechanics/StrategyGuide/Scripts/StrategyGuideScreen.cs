/*
 * Runs the strategy guide scene. Awake parses the page data, from the external localization kit
 * when present and from the language XML otherwise, and Start wires the arrow switcher, the
 * chapter list and the buttons. Only the current page and its neighbours are kept as views in
 * m_pages, and that set is rebuilt whenever a requested index is not loaded. A page index saved in
 * GameState decides whether the scene opens on a page or on the chapter list. Load records which
 * scene to return to before switching here.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StrategyGuideScreen : Screen
{
    private const string PREF_CUR_PAGE = "sg_page_index";
    private const string GUIDE_SCENE = "strategy_guide";

    [SerializeField]
    private ArrowsSwitcher m_arrowsSwitcher;
    [SerializeField]
    private TextMesh m_pageIndexText;
    [SerializeField]
    private Button m_btnHome;
    [SerializeField]
    private Button m_btnClose;
    [SerializeField]
    private SGChapters m_chapters;
    
    private List<SGPageInfo> m_pagesInfo = new List<SGPageInfo>();
    private Dictionary<string, int> m_chaptersInfo = new Dictionary<string,int>();
    private SGXmlParser m_parser;
    
    private readonly Vector3 PAGE_POS = new Vector3(960f, 540f, -200f);
    private Dictionary<int, SGPageView> m_pages = new Dictionary<int, SGPageView>();

    /// <summary>
    /// Static so the page count parsed in Awake can be read elsewhere; Start also passes it to the
    /// switcher as its item count.
    /// </summary>
    public static int PAGE_COUNT;

    public override void Awake()
    {
        base.Awake();
        m_btnClose.x -= App.ScreenOffset.x;

		if (Localization.extLocKit != null)
			SGXmlParser.Parse(Localization.extLocKit.SelectNodes("Localization/strategy_guide/chapter"), m_chaptersInfo, m_pagesInfo);
		else {
			m_parser = new SGXmlParser ();
			m_parser.Parse (m_chaptersInfo, m_pagesInfo);
		}
        PAGE_COUNT = m_pagesInfo.Count; //Запрос количества страниц гайда
    }

    public override void Start()
    {
		base.Start();
		
		IngamePanel.Hide();
		
        m_arrowsSwitcher.cycledScroll = true;
        m_chapters.Init(m_chaptersInfo);

        m_arrowsSwitcher.itemsCount = PAGE_COUNT;
        // When the new page is not loaded yet, the views are rebuilt around it while the old view
        // is kept so it can still fade out.
        m_arrowsSwitcher.onToggle += (oldIndex, newIndex) =>
        {
            if (!m_pages.ContainsKey(newIndex))
                LoadPages(newIndex, oldIndex);
            SwitchPages(m_pages[newIndex], m_pages[oldIndex]);
            m_pageIndexText.text = (newIndex + 1).ToString();
        };
        // Removing the saved page makes the next visit open on the chapter list.
        m_btnHome.onMouseClick += a => { GameState.Remove(PREF_CUR_PAGE);  m_chapters.Show(); HideCurrentPage(); };
        m_btnClose.onMouseClick += a =>
        {
            // The page is saved only while a page, not the chapter list, is showing.
            if (!m_chapters.isShowd)
                GameState.Set(PREF_CUR_PAGE, (float)m_arrowsSwitcher.currIndex);
            // Without a prior call to Load the return id is empty, and closing only logs a
            // message.
            if (s_returnLevelId != string.Empty)
                App.LoadLevel(s_returnLevelId);
            else
                Debug.Log("no return location id");
        };
        
        // GameState stores the index as a float; -1 means no page was saved.
        var pageInd = (int)(float)GameState.Get(PREF_CUR_PAGE, -1f);
        if(pageInd != -1)
        {
            LoadPages(pageInd);
            ShowPage(pageInd);
            m_chapters.Hide();
        }
        else
        {
            HideCurrentPage();
        }
    }

    public void ShowPage(int index)
    {
        // Passing -1 keeps no old view, so all existing views are destroyed and the ones around
        // index are rebuilt.
        LoadPages(index, -1);
        var toShow = m_pages[index];
        toShow.opacity = 1f;
        toShow.Show();
        toShow.z--;
        m_pageIndexText.renderer.enabled = true;
        m_pageIndexText.text = (index + 1).ToString();
        m_arrowsSwitcher.Show();
        PlaySound("common/sg_click_button");
    }

    private void HideCurrentPage()
    {
        SGPageView toHide;
        if (m_pages.TryGetValue(m_arrowsSwitcher.currIndex, out toHide)) 
        {
            toHide.Hide();
            toHide.z++;
        }
        m_arrowsSwitcher.Hide();
        m_pageIndexText.renderer.enabled = false;
    }

    private SGPageView LoadPage(string text, string[] imageNames)
    {
        var newPage = new GameObject("page");
        var newPageView = newPage.AddComponent<SGPageView>();
        newPageView.transform.parent = transform;
        newPageView.transform.localPosition = PAGE_POS;
        newPageView.LoadResources(text, imageNames);
        newPageView.Init();
        newPageView.Hide();
        return newPageView;
    }

    /// <summary>
    /// Destroys every view except the one at oldIndex, then loads the neighbours of index. Moving
    /// from 4 to 9 keeps view 4 and creates 8, 9 and 10.
    /// </summary>
    private void LoadPages(int index, int oldIndex)
    {
        SGPageView oldPageView;
        m_pages.TryGetValue(oldIndex, out oldPageView);
        foreach (var p in m_pages.Values)
        {
            if (p != oldPageView)
                Destroy(p.gameObject);
        }
        m_pages.Clear();
        if (oldPageView != null)
            m_pages.Add(oldIndex, oldPageView);
        LoadPages(index);
    }

    private void LoadPages(int index)
    {
        // Loads index-1 through index+1, clamped at 0 and stopping at the page count, so index 0
        // of 5 pages loads 0 and 1.
        int max = index + 1, min = index - 1;
        if (min < 0) min = 0;
        for (var i = min; i <= max; i++)
        {
            if (i < m_pagesInfo.Count)
            {
                if (!m_pages.ContainsKey(i))
                    m_pages.Add(i, LoadPage(m_pagesInfo[i].text, m_pagesInfo[i].imageNames.ToArray()));
            }
            else break;
        }
        m_arrowsSwitcher.currIndex = index;
    }

    private void SwitchPages(SGPageView toShow, SGPageView toHide)
    {
        // Shifting the two pages 10 units apart in z, in opposite directions, keeps them at
        // separate depths during the crossfade.
        toShow.z -= 10f;
        toHide.z += 10f;

        toShow.Show();
        toShow.FadeIn();
        toHide.FadeOut();

        // After the fade, the old page is hidden unless it has become the current page again, for
        // example after a quick switch back.
        AddTimer(SGPageView.SHOW_HIDE_PAGE_TIME, t =>
        {
            SGPageView currentPage;
            if(toHide != null && m_pages.TryGetValue(m_arrowsSwitcher.currIndex, out currentPage) && currentPage != toHide)
                toHide.Hide();
        });
    }

    public override void FadeIn(float to)
    {
        base.FadeIn(to);
        foreach (var p in m_pages.Values)
            p.FadeIn(to);
    }

    public override void FadeOut()
    {
        base.FadeOut();
        foreach(var p in m_pages.Values)
            p.FadeOut();

        var pIndex = m_arrowsSwitcher.GetObject<TextMesh>(string.Empty);
        if (pIndex != null)
            pIndex.FadeOutOldWay(0.25f);
    }

    private static string s_returnLevelId = string.Empty;
    public static void Load()
    {
        s_returnLevelId = FindMainSceneName();
        App.LoadLevel(GUIDE_SCENE);
    }

    /// <summary>
    /// Walks the screen stack, popping each screen until it reaches a Scene that is not a
    /// ZoomScene, and returns that scene's name; if the stack runs out, it returns an empty string.
    /// </summary>
    private static string FindMainSceneName()
    {
        var screen = App.screenStack.Top();
        if (screen != null) {
            if (screen is Scene && !(screen is ZoomScene))
                return screen.name;
            App.screenStack.Pop();
            return FindMainSceneName();
        }
        return string.Empty;
    }
}

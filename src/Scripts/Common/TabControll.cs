/*
 * Shows one of several tab pages at a time, each page paired with a button in a TabPage. Start
 * collects the TabPage components, hides every page, wires each button's click to ShowTab and
 * shows the first page without fading. The selected index is -1 while no page is shown. ShowTab
 * fades between pages while ActivateTab switches at once, and both update the index before calling
 * onSelecting.
 */
using System.Collections.Generic;
using UnityEngine;

public class  TabControll : MonoBehaviourEx
{
    [SerializeField]
    protected int m_selectedTabIndex = -1;

    public int SelectedIndex { get { return m_selectedTabIndex; } }
    /// <summary>
    /// The list is read only when an index has been chosen.
    /// </summary>
    public TabPage SelectedTab { get { return m_selectedTabIndex != -1 ? m_pages[m_selectedTabIndex] : null; } }
    public int TabCount { get { return m_pages.Count; } }

    protected List<TabPage> m_pages;

    public System.Action<TabPage> onSelecting;

    private void Start()
    {
        // m_pages is filled here, so AddTabPage and the other list methods need Start to have run.
        m_pages = ComponentExtensions.GetObjects<TabPage>( this, false );

        foreach( var tab in m_pages )
            InitTabPage( tab );

        if ( m_pages.Count > 0 )
            ActivateTab( m_pages[0] );
    }

    private void InitTabPage( TabPage tabPage )
    {
        tabPage.page.Hide();

        // Each click shows its own page; clicking the tab already shown does nothing, because
        // ShowTab returns early.
        tabPage.button.onMouseClick += delegate( MouseResponder a ) 
        { 
            ShowTab( tabPage );
        };
    }

    public void AddTabPage( TabPage tabPage )
    {
        // Added pages start hidden and stay hidden until they are selected.
        InitTabPage( tabPage );
        m_pages.Add( tabPage );
    }

    public TabPage GetTabPage( int index )
    {
        return m_pages[ index ];
    }

    public TabPage GetTabPage( TabPage tabPage )
    {
        return m_pages[ m_pages.IndexOf( tabPage ) ];
    }

    public TabPage GetTabPage( string tabPageName )
    {
        return m_pages.Find( delegate( TabPage tab ) 
        { 
            return tab.name == tabPageName; 
        } );
    }

    /// <summary>
    /// Removal leaves m_selectedTabIndex as it was.
    /// </summary>
    public void RemoveAt( int index )
    {
        m_pages.RemoveAt( index );
    }

    public void Remove( TabPage tabPage )
    {
        m_pages.Remove( tabPage );
    }

    public void Remove( string tabPageName )
    {
        m_pages.Remove( m_pages.Find( delegate( TabPage tab ) 
                           {
                               return tab.name == tabPageName;
                           }));
    }

    public int IndexOf( TabPage page )
    {
        return m_pages.IndexOf( page );
    }

    protected virtual void ShowTabImp( int index )
    {
        // The outgoing page fades out and stops taking mouse input, while the incoming one is
        // shown and fades in.
        if ( m_selectedTabIndex != -1 )
        {
            m_pages[ m_selectedTabIndex ].page.FadeOut();
            m_pages[ m_selectedTabIndex ].page.ignoreMouse = true;
        }
        
        m_pages[ index ].page.Show();
        m_pages[ index ].page.FadeIn();
    }

    public void ShowTab( int index )
    {
        // Selecting the current index again does nothing, so onSelecting is not raised twice.
        if ( m_selectedTabIndex == index )
            return;

        ShowTabImp( index );

        m_selectedTabIndex = index;

        if ( onSelecting != null )
            onSelecting( m_pages[ index ] );
    }

    public void ShowTab( TabPage tabPage )
    {
        // A page or name that is not in the list gives index -1, which is then used to index
        // m_pages.
        ShowTab( m_pages.IndexOf( tabPage ) );
    }

    public void ShowTab( string tabPageName )
    {
        ShowTab( m_pages.FindIndex( delegate( TabPage tab ) 
                  {
                      return tab.name == tabPageName;
                  } ) );
    }

    public void ActivateTab( int index )
    {
        if ( m_selectedTabIndex == index )
            return;

        if ( m_selectedTabIndex != -1 )
        {
            // Unlike ShowTab, the old page is hidden at once and the new one is set fully opaque
            // before it is shown, with no fade.
            m_pages[ m_selectedTabIndex ].page.Hide();
        }

        m_pages[ index ].page.opacity = 1;
        m_pages[ index ].page.Show();

        m_selectedTabIndex = index;

        if ( onSelecting != null )
            onSelecting( m_pages[ index ] );
    }

    public void ActivateTab( TabPage tabPage )
    {
        ActivateTab( m_pages.IndexOf( tabPage ) );
    }

    public void ActivateTab( string tabPageName )
    {
        ActivateTab( m_pages.FindIndex( delegate( TabPage tab ) 
                       {
                           return tab.name == tabPageName;
                       } ) );
    }
}

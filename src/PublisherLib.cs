/*
 * Gives access to publishing features such as rating prompts, ads, more-games, support, sharing
 * and privacy or terms pages through one static instance. The virtual feature methods here do
 * nothing or return string.Empty, so real behaviour comes from a subclass handed to Init.
 */
using UnityEngine;

public class PublisherLib
{
    private Report m_reporter = null;

    protected PublisherLib() { }

    #region singleton boilerplate

    /// <summary>
    /// Set by Init. If instance is read before Init, a plain PublisherLib is created, and a later
    /// Init replaces it.
    /// </summary>
    static PublisherLib s_instance = null;

    /// <summary>
    /// Falls back to a new Report and logs it when Init was never given one.
    /// </summary>
    public Report reporter
    {
        get
        {
            if (m_reporter == null)
            {
                Debug.Log(@"reporter is not initialized.");
                m_reporter = new Report();
            }

            return m_reporter;
        }
    }

    public static void Init(PublisherLib lib, Report reporter)
    {
        s_instance = lib;
        s_instance.m_reporter = reporter;
    }

    public static PublisherLib instance
    {
        get
        {
            if (s_instance != null)
                return s_instance;

            DebugUtils.Log(@"PublisherLib is not initialized.");
            s_instance = new PublisherLib();
            return s_instance;
        }
    }
    #endregion

    public virtual void ActivateMoreGames() { }
    public virtual void ActivateRating() { }
    /// <summary>
    /// The GameState key includes sceneName, so each scene keeps its own flag for this prompt.
    /// </summary>
    public void ActivateRating(string sceneName)
    {
        if (GameState.SetIfNot(@"rating_did_shown_for_" + sceneName, true))
        {
            ActivateRating();
        }
    }

    public virtual void ActivateSplash() { }

    public virtual void ActivateAds() { }
    public virtual void DeactivateAds() { }

    public virtual void ShowSupport() { }

    public virtual void TellAFriend(string emailAddress, string subject, string body) { }
    public virtual string GetTellAFriendLink() { return string.Empty; }

    public virtual void ShowPrivacy() { }
    public virtual void ShowTerms() { }

    public virtual void ShowRatingMessage( string title, string message, string rateBtnText, string cancelBtnText)
    {
    }
}

/*
 * Base class for platform alert views; subclasses display the alert by implementing ShowAlert. The
 * tapped button index arrives as a string, is parsed to an int and raised through buttonTap, and
 * then the single static alert instance is destroyed.
 */
using System;
using UnityEngine;

/// Partial interface replica of iOS UIAlertViewDelegate
public abstract class MobileAlertView : MonoBehaviourEx
{
    protected const string ALERT_HANDLER_NAME = "AlertViewHandler";

    private static MobileAlertView s_instance = null;

    public event Action<int> buttonTap;

    private void ButtonTapHandler(string buttonIndex)
    {
        if (buttonTap != null)
            buttonTap(int.Parse(buttonIndex));
        if (s_instance != null)
        {
            Destroy(s_instance.gameObject);
            s_instance = null;
        }
    }

    protected abstract void ShowAlert(string title, string message, params string[] buttons);
    /// <summary>
    /// The base version ignores the index and only destroys the current alert.
    /// </summary>
    public virtual void DismissWithClickedButtonIndex(int buttonIndex)
    {
        if (s_instance != null)
        {
            Destroy(s_instance.gameObject);
            s_instance = null;
        }
    }
}

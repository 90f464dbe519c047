/*
 * Shows native iOS alert boxes with one to four buttons through functions linked into the app, and
 * passes ALERT_HANDLER_NAME to the native side with each alert. Dismissing calls the native
 * function first and then the base-class handling. In the editor it only logs.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class IOSAlertView : MobileAlertView {
	
	/// <summary>
	/// "__Internal" binds these functions to native code statically linked into the iOS player, not
	/// to a separate library.
	/// </summary>
	[DllImport("__Internal")]
	private static extern void _showAlertViewWith1Button(string title, string message, string unityHandlerName, string buttonTitle);
	
	[DllImport("__Internal")]
	private static extern void _showAlertViewWith2Button(string title, string message, string unityHandlerName, 
	                                                     string buttonTitle1, string buttonTitle2);	
	
	[DllImport("__Internal")]
	private static extern void _showAlertViewWith3Button(string title, string message, string unityHandlerName, 
	                                                     string buttonTitle1, string buttonTitle2, string buttonTitle3);	
	
	[DllImport("__Internal")]
	private static extern void _showAlertViewWith4Button(string title, string message, string unityHandlerName, 
	                                                     string buttonTitle1, string buttonTitle2, string buttonTitle3, 
	                                                     string buttonTitle4);
	[DllImport ("__Internal")]
	private static extern void _dismissWithClickedButtonIndex(int buttonIndex);

	// should override
    protected override void ShowAlert(string title, string message, params string[] buttons) {
		// The native functions exist only in a device build, so the editor logs the call and shows
		// nothing.
		if(Application.isEditor) {
			Debug.Log("IOSAlertView -> ShowAlert");
			return;
		}
		
        // The button count picks the native entry point, e.g. three titles go to the three-button
        // version. Zero titles, or more than four, throw ArgumentException.
        switch(buttons.Length) {
            case 1:
                _showAlertViewWith1Button(title, message, ALERT_HANDLER_NAME, buttons[0]);
                break;
            case 2:
                _showAlertViewWith2Button(title, message, ALERT_HANDLER_NAME, buttons[0], buttons[1]);
                break;
            case 3:
                _showAlertViewWith3Button(title, message, ALERT_HANDLER_NAME, buttons[0], buttons[1], buttons[2]);
                break;
            case 4:
                _showAlertViewWith4Button(title, message, ALERT_HANDLER_NAME, buttons[0], buttons[1], buttons[2], buttons[3]);
                break;
            default:
                throw new ArgumentException();
        }
	}
	
	public override void DismissWithClickedButtonIndex(int buttonIndex) {
		// The native alert is closed first, then the base class does its own handling for the same
		// index.
		_dismissWithClickedButtonIndex(buttonIndex);
		
		base.DismissWithClickedButtonIndex(buttonIndex);
	}
}

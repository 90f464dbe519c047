/*
 * Wraps a push-notification bridge. Enums describe launch stage, sales model, store and device
 * type, and the SetTag overloads turn each into a string tag. The public wrappers log tag calls
 * and return an empty token; the native imports are not called from here. Start registers this
 * object's name as the callback listener and logs the token.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;


public class PushNotifications : MonoBehaviour {
	public enum Stage {
		LAUNCHED,		//запущена впервые
		UPSELLREACHED,	//при первом заходе в окно покупок
		MONETIZED		//после первой покупки
	}
	public enum SalesModel {
		FULL,			//игру нужно купить
		FREEMIUM,		//Можно сразу играть и донатить; купить разлоченную игру
		F2P,			//Можно играть всегда; купить за деньги еще больше плюшек
		LITE			//Есть демка в виде разлоченной за донт полной; Купить разлоченную игру;
	}
	
	public enum Store {
		AppStore,
		MacAppStore,
		AmazonAppStore,
		GooglePlay,
		NookStore,
		WindowsStore,
		SamsungApps
	}
	public enum DeviceType {
	  Phone,
	  Tablet,
	  PC
	}
	/// <summary>
	/// Entry points resolved from statically linked native code ("__Internal").
	/// </summary>
	[DllImport("__Internal")] private static extern void setListenerName(string listenerName);
	[DllImport("__Internal")] private static extern IntPtr _getPushToken();
	
	[DllImport("__Internal")] private static extern void setIntTag(string tagName, int tagValue);
	[DllImport("__Internal")] private static extern void setStringTag(string tagName, string tagValue);
	
	[DllImport("__Internal")] private static extern void sendLocation(double lat, double lon);
	[DllImport("__Internal")] private static extern void startLocationTracking();
	[DllImport("__Internal")] private static extern void startLocationTrackingWithMode(string mode);
	[DllImport("__Internal")] private static extern void stopLocationTracking();

	public static void SetListenerName(string listenerName) {
	}
	
	/// <summary>
	/// Logs the call in source form, e.g. SetStringTag("Stage", "Launched");.
	/// </summary>
	public static void SetStringTag(string tagName, string tagValue) {
		UnityEngine.Debug.Log("SetStringTag(\"" + tagName + "\", \"" + tagValue + "\");");
	}
	
	public static void SetTag(Stage stage) {
		// Tag keys are fixed: "Stage", "SalesModel", "Store" and "DeviceType".
		SetStringTag("Stage", StringFromStage(stage));
	}
	
	public static void SetTag(SalesModel salesModel) {
		SetStringTag("SalesModel", StringFromSalesModel(salesModel));
	}
	
	public static void SetTag(Store store) {
		SetStringTag("Store", StringFromStore(store));
	}
	
	public static void SetTag(DeviceType device) {
		SetStringTag("DeviceType", StringFromDeviceType(device));
	}
	
	void Start() {
		SetListenerName(this.gameObject.name);
		UnityEngine.Debug.Log(GetPushToken());
	}
	
	public static string GetPushToken() {
		return string.Empty;
			
	}
	
	/// <summary>
	/// Native callbacks addressed to this object by name, so these names must stay as they are;
	/// each only logs its argument.
	/// </summary>
	void onRegisteredForPushNotifications( string token) {
		UnityEngine.Debug.Log(token);
	}
	void onFailedToRegisteredForPushNotifications(string error) {
		UnityEngine.Debug.Log(error);
	}
	void onPushNotificationsReceived(string payload) {
		UnityEngine.Debug.Log(payload);
	}
	//----------------
	
	public static string StringFromStage(Stage stage) {
		// Values outside the enum, such as cast integers, throw ArgumentException.
		switch(stage) {
		case Stage.LAUNCHED:
			return "Launched";
			
		case Stage.UPSELLREACHED:
			return "UpsellReached";
			
		case Stage.MONETIZED:
			return "Monetized";
			
		default:
			throw new System.ArgumentException("Unknown stage: "+stage.ToString());
		}
	}
	
	public static string StringFromSalesModel(SalesModel model) {
		switch(model) {
		case SalesModel.FULL:
			return "Full";
			
		case SalesModel.FREEMIUM:
			return "Freemium";
			
		case SalesModel.F2P:
			return "F2P";
			
		case SalesModel.LITE:
			return "Lite";
			
		default:
			throw new System.ArgumentException("Unknown stage: "+model.ToString());
		}
	}
	public static string StringFromStore (Store store) {
		
		// Uses the enum member name, so renaming a member changes the tag; e.g. GooglePlay gives
		// "GooglePlay".
		return store.ToString();
	}
	public static string StringFromDeviceType (DeviceType device) 
	{
	  return device.ToString();
	}
}

/*
 * Asks a function linked natively into the player whether internet is reachable.
 */
using System.Runtime.InteropServices;

public class InternetReachability
{
	[DllImport ("__Internal")]
	private static extern bool _connectedToInternet();
	
	public static bool ConnectedToInternet()
	{
		return _connectedToInternet();
	}
}

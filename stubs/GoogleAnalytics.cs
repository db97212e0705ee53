// Stand-in for the analytics client: an event hit is written to the log, and sent nowhere.
using UnityEngine;

namespace GoogleAnalytics
{
	public static class Client
	{
		public static void SendEventHit( string category, string action, string label, long value )
		{
			Debug.Log( "event: " + category + " / " + action + " " + label + " " + value );
		}
	}
}

// Stand-in for the device's local notifications: it keeps what is scheduled, and shows nothing.
using System.Collections.Generic;

public class AndroidNotificationManager
{
	public static AndroidNotificationManager instance = new AndroidNotificationManager();

	public List<string> scheduled = new List<string>();

	public int ScheduleLocalNotification( string title, string message, int seconds )
	{
		scheduled.Add( title + ": " + message + " in " + seconds + " s" );
		return scheduled.Count;
	}

	public void CancelAllLocalNotifications()
	{
		scheduled.Clear();
	}
}

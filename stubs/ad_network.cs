// Stand-in for the video ad network behind video_jukebox: a video is ready or not, as the host sets;
// showing a ready one uses it up and counts as watched.
public static class ad_network
{
	public static bool video_ready;

	public static bool show_video()
	{
		bool watched = video_ready;
		video_ready = false;
		return watched;
	}
}

using UnityEngine;

/// <summary>
/// Rewarded videos from the ad network: the caller hears video_completed(ctx) when one was watched,
/// video_failed(ctx) when not.
/// </summary>
public class video_jukebox : MonoBehaviour {
	public bool get_video_available() {
		return ad_network.video_ready;
	}

	public void play_video(GameObject caller, int video, int ctx) {
		caller.SendMessage (ad_network.show_video () ? "video_completed" : "video_failed", ctx);
	}
}

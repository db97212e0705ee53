// Stand-in for the augmented-reality camera library (Vuforia): the camera device whose focus mode
// the AR viewer sets. There is no camera; the mode is kept.
namespace Vuforia
{
	public class CameraDevice
	{
		public enum FocusMode
		{
			FOCUS_MODE_CONTINUOUSAUTO
		}

		public static CameraDevice Instance = new CameraDevice();

		public FocusMode focus_mode;

		public bool SetFocusMode( FocusMode mode )
		{
			focus_mode = mode;
			return true;
		}
	}
}

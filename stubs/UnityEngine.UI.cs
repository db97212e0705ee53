// Stand-in for the engine's UI (UnityEngine.UI): the graphics whose text and colour the scripts set.
// UnityEngine.Events holds nothing that the scripts use; its namespace is declared so their using
// resolves.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = new Color( 1f, 1f, 1f, 1f );
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Image : Graphic
	{
	}

	public class RawImage : Graphic
	{
	}
}

namespace UnityEngine.Events
{
}

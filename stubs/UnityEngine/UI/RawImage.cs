// Stand-in for Unity's UnityEngine.UI.RawImage: keeps its texture.
namespace UnityEngine.UI
{
	public class RawImage : Graphic
	{
		public Texture texture;
	}
}

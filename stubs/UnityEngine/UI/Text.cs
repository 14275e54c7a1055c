// Stand-in for Unity's UnityEngine.UI.Text: keeps its string.
namespace UnityEngine.UI
{
	public class Text : Graphic
	{
		public string text = "";
	}
}

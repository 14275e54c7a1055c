// Stand-in for Unity's UnityEngine.UI.Image: keeps its sprite and fill amount (clamped to 0..1).
namespace UnityEngine.UI
{
	public class Image : Graphic
	{
		public Sprite sprite;
		float fill = 1f;

		public float fillAmount
		{
			get { return fill; }
			set { fill = Mathf.Clamp01(value); }
		}
	}
}

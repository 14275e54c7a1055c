// Stand-in for I2 Localization's Localize component: shows its term's translation in the Text on its GameObject.
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
	public class Localize : MonoBehaviour
	{
		public string Term;
		public string SecondaryTerm;

		void OnEnable()
		{
			OnLocalize(false);
		}

		public void SetTerm(string primary)
		{
			Term = primary;
			OnLocalize(true);
		}

		public void OnLocalize(bool Force = false)
		{
			string text = string.IsNullOrEmpty(Term) ? null : LocalizationManager.GetTermTranslation(Term);
			Text label = GetComponent<Text>();
			if (text != null && label != null)
			{
				label.text = text;
			}
		}
	}
}

/*
 * Unity component that sets LocalizationManager.CurrentLanguage to _Language, only when
 * HasLanguage accepts it, whenever ApplyLanguage or OnClick runs.
 */
using UnityEngine;

namespace I2.Loc
{
	[AddComponentMenu("I2/Localization/SetLanguage")] 
	public class SetLanguage : MonoBehaviour 
	{
		public string _Language;

		public void ApplyLanguage()
		{
			if (LocalizationManager.HasLanguage(_Language, true, true))
				LocalizationManager.CurrentLanguage = _Language;
		}

		void OnClick()
		{
			ApplyLanguage();
		}
	}
}

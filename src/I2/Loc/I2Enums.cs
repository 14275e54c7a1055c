using System;

namespace I2.Loc
{
	#region Enums
	/*\
        Enums
    \*/

	[Flags]
	public enum TranslationFlag
    {
        /// <summary>
        /// 255 sets every low bit, so it includes Normal (1) and Touch (2).
        /// </summary>
        AutoTranslated_All = 255,
        AutoTranslated_Normal = 1,
        AutoTranslated_Touch = 2
    }

	public enum eTermType
	{
		Text,
		Font,
		Texture,
		AudioClip,
		GameObject,
        Sprite,
		Object		// Any object Type (it could be a prefab)
	}

	public enum eSpreadsheetUpdateMode
	{
		None,
		Replace,
		Merge,
		AddNewTerms
	}

	/*\
        END OF I2 Enums
    \*/
	#endregion
}

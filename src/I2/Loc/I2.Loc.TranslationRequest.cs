using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace I2.Loc
{
	public enum TranslationFlag : byte {
		AutoTranslated_Normal = 1,
		AutoTranslated_Touch = 2,
		AutoTranslated_All = 255
	}

	public struct TranslationRequest
	{
		public string		Term;
		public string		Text;
		public string		LanguageCode;

		public string[]		TargetLanguagesCode;
		public string[]		Results;
	}
}

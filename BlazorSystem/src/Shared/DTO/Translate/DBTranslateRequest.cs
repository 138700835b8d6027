/*
 * Batch translation request: the direction ID string maps to a TranslateType, and the Sources
 * items are summarised and serialised to JSON.
 */
using Newtonsoft.Json;

namespace BlazorSystem.Shared.DTO.Translate
{
	public class DBTranslateRequest
	{
		public RequestMission[] Sources { get; set; }
		public TranslateType TranslateType
		{
			get
			{
				// The match ignores case, and a null or unknown ID gives f2f, so "C2F" becomes c2f
				// and "xyz" becomes f2f.
				switch (TranslateTypeID?.ToLower())
				{
					case "f2c":
						return TranslateType.f2c;
					case "c2f":
						return TranslateType.c2f;
					case "f2f":
						return TranslateType.f2f;
					default:
						return TranslateType.f2f;
				}
			}
		}
		public string TranslateTypeID { get; set; }
		public string MoreInfo { get; set; }
		public string TargetLanguage { get; set; }
		/// <summary>
		/// A null Sources gives 0 here and in GroupCount, and Newtonsoft writes it as the text
		/// "null".
		/// </summary>
		public int ColumnMaxToken => Sources?.Max(m => m.最大字数限制) ?? 0;
		public int GroupCount => Sources?.Count() ?? 0;
		public string JsonSources => JsonConvert.SerializeObject(Sources);
	}
}

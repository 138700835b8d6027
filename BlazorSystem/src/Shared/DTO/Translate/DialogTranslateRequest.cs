/*
 * Carries a message, a target language and background text for translation.
 */
namespace BlazorSystem.Shared.DTO.Translate
{
	public class DialogTranslateRequest
	{
		public string Message { get; set; }
		public string TargetLanguage { get; set; }
		public string Background { get; set; }
	}
}

/*
 * Snapshot of a registered IMethod that can be sent out, with Index recording its position in the
 * registry.
 */
namespace BlazorSystem.Shared.Models
{
	public class AnswerMethod:IMethod
	{
		public string Title { get; set; } = "";
		public string SubTitle { get; set; } = "";
		public string InnerHtml { get; set; } = "";
		public string Url { get; set; } = "";
		public string DescriptionForAI { get; set; } = "";
		public string IntroduceUrl { get; set; } = "";
		public string MainContentHtml { get; set; } = "";
		public string ImageResource { get; set; } = "";
		public int Index { get; set; } = -1;
		public AnswerMethod() { }
		/// <summary>
		/// Display fields are always copied, but the three detail fields are copied only with
		/// FullCopy and otherwise stay empty. Index is not copied and stays -1 until the caller
		/// sets it, as GetMethods does.
		/// </summary>
		public AnswerMethod(IMethod from,bool FullCopy = false)
		{
			Title = from.Title;
			SubTitle = from.SubTitle;
			InnerHtml = from.InnerHtml;
			Url = from.Url;
			ImageResource = from.ImageResource;
			if (FullCopy)
			{
				IntroduceUrl = from.IntroduceUrl;
				MainContentHtml = from.MainContentHtml;
				DescriptionForAI = from.DescriptionForAI;
			}
		}
	}
}

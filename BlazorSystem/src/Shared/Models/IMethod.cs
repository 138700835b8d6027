namespace BlazorSystem.Shared.Models
{
    /// <summary>
    /// Display and description data for one function page.
    /// </summary>
    public interface IMethod
    {
        string Title { get; }
        string SubTitle { get; }
        string InnerHtml { get; }
        string Url { get; }
        string DescriptionForAI { get; }
        string IntroduceUrl { get; }
        string MainContentHtml { get; }
        string ImageResource { get; }
    }
}

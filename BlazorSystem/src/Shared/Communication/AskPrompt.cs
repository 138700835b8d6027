namespace BlazorSystem.Shared.Communication
{
    /// <summary>
    /// One prompt entry sent to an AI service.
    /// </summary>
    public class AskPrompt
    {
        public string Role { get; set; } = "";
        public string Prompt { get; set; } = "";
        public string Url { get; set; } = "";
    }
}

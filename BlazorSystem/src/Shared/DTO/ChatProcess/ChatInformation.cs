/*
 * Holds the settings of one chat request and, once an answer arrives, its token counts and the
 * answer itself. The settings come from a string dictionary through the second constructor, and
 * each missing value falls back to a default. AcceptChatResult then copies the prompt, completion
 * and total counts from the answer's OtherInfo into ChatResult and keeps the answer in AskResult.
 * Prompts is left for the caller to fill.
 */
using BlazorSystem.Shared.Communication;
using LANVONEX;
namespace BlazorSystem.Shared.DTO.ChatProcess
{
	public class ChatInformation
	{
		public string username { get; set; } = "";
		public string station { get; set; } = "";
		public string servicename { get; set; } = "";
		public string model { get; set; } = "";
		public bool RefreshGUID { get; set; } = true;
		public int Think { get; set; } = -1;
		public int Limit { get; set; } = -1;
		public bool AskForImage { get; set; }
		public ChatResultInfo ChatResult { get; set; } = new ChatResultInfo();
		public List<AskPrompt> Prompts { get; set; }
		public AskResult AskResult { get; set; }
		public ChatInformation() { }
		/// <summary>
		/// A null dictionary leaves every field at its fallback: empty strings, -1 for Think and
		/// Limit, and false for both flags. RefreshGUID is therefore false here, while the
		/// parameterless constructor leaves it true.
		/// </summary>
		public ChatInformation(Dictionary<string,string> parameters)
		{
			username = parameters?.Get<string>("UserName") ?? "";
			station= parameters?.Get<string>("Station") ?? "";
			servicename = parameters?.Get<string>("servicename") ?? "";
			model = parameters?.Get<string>("model") ?? "";
			RefreshGUID = parameters?.Get<string>("RefreshGUID")?.ToBool() ?? false;
			Think = parameters?.Get<string>("forceThink")?.ToInt() ?? -1;
			Limit = parameters?.Get<string>("forceLimit")?.ToInt() ?? -1;
			AskForImage = parameters?.Get<string>("AskForImage")?.ToBool() ?? false;
		}
		/// <summary>
		/// Expects OtherInfo to hold "Prompt", "Completion" and "Total" entries that convert to
		/// int, and takes no other counts from the answer.
		/// </summary>
		public void AcceptChatResult(AskResult Answer)
		{
			ChatResult.Prompt = Answer.OtherInfo["Prompt"].ToInt();
			ChatResult.Completion = Answer.OtherInfo["Completion"].ToInt();
			ChatResult.Total = Answer.OtherInfo["Total"].ToInt();
			AskResult = Answer;
		}
		public class ChatResultInfo
		{
			public int Total { get; set; }
			public int Prompt { get; set; }
			public int Completion { get; set; }
		}
	}
}

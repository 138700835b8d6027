/*
 * Request item with an integer limit, a task ID that defaults to 1, and text that defaults to
 * empty.
 */
namespace BlazorSystem.Shared.DTO
{
	public class RequestMission
	{
		public int 最大字数限制 { get; set; }
		public int 任务ID { get; set; } = 1;
		public string 待翻译文本 { get; set; } = "";
	}
}

/*
 * Result item pairing a task ID (default 1) with result text (default empty).
 */
namespace BlazorSystem.Shared.DTO
{
	public class ResponseMission
	{
		public int 任务ID { get; set; } = 1;
		public string 翻译结果 { get; set; } = "";
	}
}

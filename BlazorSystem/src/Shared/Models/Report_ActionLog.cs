namespace BlazorSystem.Shared.Models
{
	/// <summary>
	/// 请求活动日志
	/// </summary>
	public class Report_ActionLog
	{
		public Report_ActionLog()
		{
			ActionName = "";
			ActionBrief = "";
			ActionDate = "";
			Tags = "";
			Station = "";
		}
		/// <summary>
		/// 活动名称
		/// </summary>
		public string ActionName { get; set; }
		/// <summary>
		/// 活动简介
		/// </summary>
		public string ActionBrief { get; set; }
		/// <summary>
		/// 活动日期
		/// </summary>
		public string ActionDate { get; set; }
		/// <summary>
		/// 标签1~标签9
		/// </summary>
		public string Tags { get; set; }
		/// <summary>
		/// 站点
		/// </summary>
		public string Station { get; set; }
	}
}

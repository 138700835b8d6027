namespace BlazorSystem.Shared.Models
{
	/// <summary>
	/// Token usage for one service and model on one date; Total is stored as given, not computed.
	/// </summary>
	public class Report_Consumption
	{
		public Report_Consumption()
		{
			ServiceName = "";
			ModelName = "";
			UsingDate = "";
			Station = "";
		}
		/// <summary>
		/// 服务名称
		/// </summary>
		public string ServiceName { get; set; }
		/// <summary>
		/// 模型名称
		/// </summary>
		public string ModelName { get; set; }
		/// <summary>
		/// 使用日期
		/// </summary>
		public string UsingDate { get; set; }
		/// <summary>
		/// 提示词消耗
		/// </summary>
		public int Prompt { get; set; }
		/// <summary>
		/// 回答消耗
		/// </summary>
		public int Completion { get; set; }
		/// <summary>
		/// 合计消耗
		/// </summary>
		public int Total { get; set; }
		/// <summary>
		/// 站点
		/// </summary>
		public string Station { get; set; }
	}
}

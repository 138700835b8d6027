/*
 * Consumption-based limit stored as a JSON segment. Parse reads it strictly and copies the values
 * into this object. Consumpt adds each answer's total to Consumpted. ExecutionString writes the
 * current values back through the parsed instance. The limit is expired once consumption reaches
 * the planned amount, and Merge extends the plan.
 */
using BlazorSystem.Shared.Communication;
using Newtonsoft.Json;
namespace BlazorSystem.Shared.Models
{
	public class FunctionConsumptionLimit : FunctionLimitTemplate
	{
		/// <summary>
		/// Set only by Parse, so until a parse succeeds, ExecutionString stays empty.
		/// </summary>
		FunctionConsumptionLimit? expressInstance;
		public FunctionConsumptionLimit() : base()
		{
		}
		/// <summary>
		/// A failed parse returns false, also after an earlier success.
		/// </summary>
		public override bool Parse(string SingleExecutionString)
		{
			try
			{
				// Unknown JSON members throw, and the throw ends as a false return. This
				// strictness is how FunctionLimit tells this template's segments from those of
				// other templates.
				expressInstance = JsonConvert.DeserializeObject<FunctionConsumptionLimit>(SingleExecutionString, new JsonSerializerSettings { MissingMemberHandling = MissingMemberHandling.Error });
			}
			catch (Exception e)
			{
				expressInstance = null;
			}
			if (expressInstance != null)
			{
				ClassName = expressInstance.ClassName;
				Consumpted = expressInstance.Consumpted;
				PlanedConsumption = expressInstance.PlanedConsumption;
				IsEnable = expressInstance.IsEnable;
				// 解析成功，返回解析结果
				return true;
			}

			return false;
		}
		public override string ExecutionString
		{
			get
			{
				// FunctionLimit skips an empty string when joining segments, so a limit that was
				// never parsed drops out of the stored text.
				if (expressInstance == null) return string.Empty;
				var result = "";
				try
				{
					expressInstance.ClassName = ClassName;
					expressInstance.Consumpted = Consumpted;
					expressInstance.PlanedConsumption = PlanedConsumption;
					expressInstance.IsEnable = IsEnable;
					result = JsonConvert.SerializeObject(expressInstance);
				}
				catch
				{

				}
				return result;
			}
		}
		public override void Consumpt(AskResult Answer)
		{
			try
			{
				// A missing "Total" entry or a failed conversion is swallowed, and Consumpted then
				// stays as it was.
				Consumpted += LANVONEX.工.转.ToInt(Answer.OtherInfo["Total"]);
			}
			catch { }
		}

		public double Consumpted { get; set; }
		public double PlanedConsumption { get; set; }
		/// <summary>
		/// Planned 1000 with 1000 consumed counts as expired, and a plan of 0 is expired from the
		/// start.
		/// </summary>
		public override bool Expired => Consumpted >= PlanedConsumption;
		public override void Merge(FunctionLimitTemplate t)
		{
			base.Merge(t);
			if (t is FunctionConsumptionLimit other)
			{
				// Only the plan grows and the amount used is kept, so 800 used of 1000 merged with
				// 500 gives 800 of 1500.
				PlanedConsumption += other.PlanedConsumption;
			}
		}
	}
}

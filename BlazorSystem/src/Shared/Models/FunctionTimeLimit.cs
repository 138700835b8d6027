/*
 * Time-based limit stored as a JSON segment. Time counts only while the limit is enabled: enabling
 * sets PlannedEndTime from the days left, and disabling adds the enabled span to Consumpted. Parse
 * restores the values through the IsEnable setter and then keeps a stored end if the JSON has one.
 * ExecutionString writes everything back, including the end. Merge adds days and recomputes the
 * end from now.
 */
using BlazorSystem.Shared.Communication;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace BlazorSystem.Shared.Models
{
	public class FunctionTimeLimit : FunctionLimitTemplate
	{
		/// <summary>
		/// Set only by Parse, so ExecutionString is empty until a parse succeeds.
		/// </summary>
		FunctionTimeLimit? expressInstance;
		public FunctionTimeLimit() : base()
		{
		}
		public override bool Parse(string SingleExecutionString)
		{
			try
			{
				// Unknown members throw, and this is how FunctionLimit tells this template from
				// the consumption one.
				expressInstance = JsonConvert.DeserializeObject<FunctionTimeLimit>(SingleExecutionString, new JsonSerializerSettings { MissingMemberHandling = MissingMemberHandling.Error });
			}
			catch (Exception e)
			{
				expressInstance = null;
			}
			if (expressInstance != null)
			{
				ClassName = expressInstance.ClassName;
				PlanedDays = expressInstance.PlanedDays;
				StartTime = expressInstance.StartTime;
				Consumpted = expressInstance.Consumpted;
				LastDisableTime = expressInstance.LastDisableTime;
				// Assigned last because the setter reads PlanedDays, StartTime and Consumpted.
				// Enabling a fresh object runs the enable branch and computes a new end.
				IsEnable = expressInstance.IsEnable;
				// A stored plan keeps its end; a plan string without one has it worked out from its days.
				var storedEnd = JObject.Parse(SingleExecutionString)[nameof(PlannedEndTime)];
				// Checked on the raw JSON, so a missing key keeps the end from the enable step, or
				// the default when the plan is disabled.
				if (storedEnd != null) PlannedEndTime = storedEnd.Value<DateTime>();
				return true;
			}

			return false;
		}
		public override string ExecutionString
		{
			get
			{
				if (expressInstance == null) return string.Empty;
				var result = "";
				try
				{
					expressInstance.PlanedDays = PlanedDays;
					expressInstance.StartTime = StartTime;
					expressInstance.Consumpted = Consumpted;
					// The end is written out so that a later Parse can restore it through the
					// stored-end branch.
					expressInstance.PlannedEndTime = PlannedEndTime;
					expressInstance.IsEnable = IsEnable;
					expressInstance.LastDisableTime = LastDisableTime;
					result = JsonConvert.SerializeObject(expressInstance);
				}
				catch
				{

				}
				return result;
			}
		}
		public override void Consumpt(AskResult value)
		{
			base.Consumpt(value);
		}

		public DateTime StartTime { get; set; }
		[JsonProperty]
		protected TimeSpan Consumpted { get; set; }
		[JsonProperty]
		protected DateTime PlannedEndTime { get; set; }
		/// <summary>
		/// While enabled, the limit expires once now passes the end. While disabled, it has expired
		/// if it was switched off after its end had passed.
		/// </summary>
		public override bool Expired
		{
			get
			{
				var now = DateTime.Now;
				if (IsEnable && (now > PlannedEndTime)) return true;
				if (IsEnable == false && LastDisableTime > PlannedEndTime) return true;
				return false;
			}
		}

		/// <summary>
		/// Enabling sets the end from the remaining days, so 10 planned days with 3 already used
		/// ends 7 days from now. Disabling adds the time elapsed since that enable to the days used.
		/// </summary>
		public override bool IsEnable
		{
			get => base.IsEnable;
			set
			{
				var now = DateTime.Now;
				if (value == true && base.IsEnable == false)
				{
					// Only the first enable sets StartTime, and later enables keep it.
					if (StartTime == default) StartTime = now;
					PlannedEndTime = now + TimeSpan.FromDays(PlanedDays) - Consumpted;
				}
				else if (value == false && base.IsEnable == true)
				{
					// The last enable is where the end it set lies back by the days left.
					var lastEnableTime = PlannedEndTime + Consumpted - TimeSpan.FromDays(PlanedDays);
					// With 10 planned days, 3 used and an enable at T, the end is T+7. Disabling
					// at T+2 gives a last enable of T+7+3-10 = T, so Consumpted becomes 5 days.
					Consumpted += now - lastEnableTime;
					LastDisableTime = now;
				}
				// Written last so that the branches above compare against the old state. Setting
				// the same value twice runs neither branch.
				base.IsEnable = value;
			}
		}
		public double PlanedDays { get; set; }
		public override void Merge(FunctionLimitTemplate t)
		{
			base.Merge(t);
			if (t is FunctionTimeLimit other)
			{
				var now = DateTime.Now;
				// The same reconstruction as the disable branch, giving the time of the last
				// enable.
				var start = PlannedEndTime + Consumpted - TimeSpan.FromDays(PlanedDays);
				if (Expired)
				{
					// An expired plan counts as fully used, so the added days start from now.
					Consumpted = TimeSpan.FromDays(PlanedDays);
				}else if(IsEnable)
					Consumpted += now - start;
				PlanedDays += other.PlanedDays;
				LastDisableTime = now;
				// For example, 10 days enabled for 4 with nothing used before, plus 30 days, gives
				// 40 days with 4 used and an end at now+36. The reconstructed enable time is then
				// now, which keeps the later disable arithmetic consistent.
				PlannedEndTime = now + TimeSpan.FromDays(PlanedDays) - Consumpted;
			}
		}
	}
}

/*
 * One instance of a user class. It parses the class's limit string into a FunctionLimit and passes
 * the enable, expiry and execution-string state through to it. Consumpt charges the limits and
 * then reports the user, class name and new execution string through RecordConsumption so the
 * state can be stored.
 */
using BlazorSystem.Server.Components;
using BlazorSystem.Shared.Models;
using BlazorSystem.Shared.Communication;
namespace BlazorSystem.Shared.Models
{
	public class UserClassName
	{
		public string InstanceGUID { get; private set; }
		private string UserName;
		public delegate void RecordConsumptionEvent(string UserName, string ClassName,string ExecutionString);
		private event RecordConsumptionEvent RecordConsumption;
		public UserClassName(string UserName, UserClass UserClassData, RecordConsumptionEvent recordConsumption, string instanceGUID)
		{
			this.UserName = UserName;
			this.userClassData = UserClassData;
			limitation = new FunctionLimit();
			// An empty LimitString, or one no template accepts, leaves no limits, so the class
			// reads as enabled and never expired.
			limitation.Parse(userClassData.LimitString);
			RecordConsumption += recordConsumption;
			InstanceGUID = instanceGUID;
		}
		public FunctionLimit limitation { get; set; }
		public UserClass userClassData { get; set; }
		public bool IsEnable { get => limitation.IsEnable; set => limitation.IsEnable = value; }
		public DateTime LastDisableTime => limitation.LastDisableTime;
		public bool Expired => limitation.Expired;
		public string ExecutionString => limitation.ExecutionString;
		public void Consumpt(AskResult value)
		{
			limitation.Consumpt(value);
			if (RecordConsumption != null)
			{
				// The string is read after charging, so the report carries the updated limits.
				RecordConsumption(UserName, userClassData.ClassName, limitation.ExecutionString);
			}
		}
		public string GetUserName()
		{
			return UserName;
		}
		public bool HasFunction(string function)
		{
			var value = false;
			try
			{
				// Any exception from the class data counts as not having the function.
				value = userClassData.HasFunction(function);
			}
			catch (Exception e)
			{
				
			}
			return value;
		}
		public bool WithPayPlan(string function)
		{
			var value = false;
			try
			{
				// The result depends only on the class's PayPlan flag, not on the function name
				// passed in.
				value = userClassData.PayPlan;
			}
			catch (Exception e)
			{
				
			}
			return value;
		}
	}
}

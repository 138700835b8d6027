/*
 * One named function of a user. It asks its owner which class currently grants it and uses that
 * answer for AllowUse and for routing consumption.
 */
using BlazorSystem.Shared.Communication;

namespace BlazorSystem.Shared.Models
{
	public class UserFunction
	{
		public string FunctionName { get; private set; } = "";
		public delegate UserClassName GetCurrentClassDelegate(string functionname);
		private event GetCurrentClassDelegate GetCurrentClass;
		private event Func<string,AskResult,bool> Pay;
		/// <summary>
		/// Evaluated through the owner's callback on every read, so each use within Consumpt looks
		/// up the class again.
		/// </summary>
		private UserClassName CurrentClass
		{
			get
			{
				if (GetCurrentClass != null)
				{
					return GetCurrentClass(FunctionName);
				}
				else
				{
					return null;
				}
			}
		}
		public UserFunction(GetCurrentClassDelegate GetCurrentClassFromParent, Func<string,AskResult, bool> pay, string FunctionName)
		{
			this.FunctionName = FunctionName;
			GetCurrentClass += GetCurrentClassFromParent;
			Pay += pay;
		}
		public void Consumpt(AskResult value)
		{
			if (CurrentClass != null)
			{
				// A pay-plan class charges its own limits. Otherwise the answer goes to the Pay
				// callback with the class's user name.
				if (CurrentClass.WithPayPlan(FunctionName))
				{
					CurrentClass.Consumpt(value);
				}else
				{
					Pay(CurrentClass.GetUserName(),value);
				}
			}
		}
		/// <summary>
		/// Usable only when a current unexpired class exists and it lists this function.
		/// </summary>
		public bool AllowUse => CurrentClass != null && CurrentClass.HasFunction(FunctionName);
	}
}

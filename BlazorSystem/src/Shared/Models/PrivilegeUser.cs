/*
 * Tracks what one user may use. Each service name becomes a UserFunction that calls back into
 * GetCurrentClass to find the newest unexpired class granting it. Class instances are added
 * through AddClass and kept only if unexpired. Consumption goes through the matching function,
 * which charges its class limits or calls Pay. Afterwards any class that has expired is reported
 * through RemoveClassEvent and dropped. Each callback given to the constructor is raised only if
 * it was supplied.
 */
using BlazorSystem.Server.Components;
using BlazorSystem.Shared.Communication;
using static BlazorSystem.Shared.Models.UserClassName;

namespace BlazorSystem.Shared.Models
{
	public class PrivilegeUser
	{
		public string UserName { get; private set; } = "";
		public PrivilegeUser(string UserName, IEnumerable<AIServiceConnectionItem> functionList, Func<string, AskResult, bool> payEvent, RecordConsumptionEvent recordConsumptionEvent, Func<string, string, string, bool> removeClassEvent)
        {
            this.UserName = UserName;
            PayEvent += payEvent;
            RecordConsumptionEvent += recordConsumptionEvent;
            RemoveClassEvent += removeClassEvent;
            // A null list leaves the user with no functions, so HasPrivilege is false for every
            // name.
            if (functionList != null)
            {
                foreach (var function in functionList)
                {
                    var FunctionName = LANVONEX.工.转.ToString(function.AIServicesName);
                    var userfunction = new UserFunction(GetCurrentClass, Pay, FunctionName);
                    functions.Add(userfunction);
                }
            }
		}
		/// <summary>
		/// Names are added without a duplicate check, and GetUserFunction uses the first match, so
		/// a later duplicate is never consulted.
		/// </summary>
		public void FillFunctionName(IEnumerable<AIServiceConnectionItem> functionList)
		{
			if (functionList != null)
			{
				foreach (var function in functionList)
				{
					var FunctionName = LANVONEX.工.转.ToString(function.AIServicesName);
					var userfunction = new UserFunction(GetCurrentClass, Pay, FunctionName);
					functions.Add(userfunction);
				}
			}
		}
		private event Func<string, AskResult, bool> PayEvent;
		private event Func<string, string, string, bool> RemoveClassEvent;
		private event RecordConsumptionEvent RecordConsumptionEvent;
		private List<UserFunction> functions { get; set; } = new List<UserFunction>();
		private List<UserClassName> classes { get; set; } = new List<UserClassName>();
		private void RecordConsumption(string UserName, string ClassName, string ExecutionString)
		{
			if (RecordConsumptionEvent != null)
			{
				RecordConsumptionEvent(UserName, ClassName, ExecutionString);
			}
		}
		/// <summary>
		/// With no handler, the payment counts as accepted.
		/// </summary>
		private bool Pay(string UserName, AskResult value)
		{
			if (PayEvent != null)
			{
                return PayEvent(UserName,value);
            }
            return true;
		}
		private UserClassName GetCurrentClass(string functionname)
		{
			UserClassName result = null;
			// Scans from the end, so the most recently added class wins. If classes are [A, B] and
			// both grant X, B is returned, or A once B has expired. Null means no class applies.
			for (var i = classes.Count - 1; i >= 0; i--)
			{
				if (classes[i].HasFunction(functionname) && classes[i].Expired == false)
				{
					result = classes[i];
					break;
				}
			}
			return result;
		}
		/// <summary>
		/// Only raises the event and does not touch the local class list, which Consumpt clears
		/// itself.
		/// </summary>
		public void RemoveClass(string UserName,string ClassName,string ClassInstanceGUID)
		{
			if(RemoveClassEvent != null )
			{
				RemoveClassEvent(UserName,ClassName, ClassInstanceGUID);
			}
		}
		public UserClassName AddClass(UserClass userClass,string InstanceGUID)
		{
			UserClassName instance = null;
			try
			{
				instance = new UserClassName(UserName,userClass, RecordConsumption, InstanceGUID);
				// An instance that is already expired is returned to the caller but not kept.
				if (instance.Expired == false)
				{
					classes.Add(instance);
				}
			}
			catch (Exception e)
			{
				// A failure in the constructor is logged, and null is returned.
				LANVONEX.Logger.Instance.Log(e.Message + ":" + e.StackTrace);
			}
			return instance;
		}
		private UserFunction GetUserFunction(string FunctionName)
		{
			var matches = from f in functions where f.FunctionName == FunctionName select f;
			if (matches.Any())
				return matches.First();
			return null;
		}
		/// <summary>
		/// False when the name is unknown or no unexpired class grants it.
		/// </summary>
		public bool HasPrivilege(string FunctionName) => GetUserFunction(FunctionName)?.AllowUse == true;

		public void Consumpt(string FunctionName, AskResult askResult)
		{
			GetUserFunction(FunctionName)?.Consumpt(askResult);
			// Materialised first so that removing from classes inside the loop does not disturb
			// the enumeration. Every expired class is dropped, not only the one just charged.
			var expiredClasses = (from c in classes where c.Expired == true select c).ToList();
			foreach (var item in expiredClasses)
			{
				RemoveClass(UserName, item.userClassData.ClassName, item.InstanceGUID);
				classes.Remove(item);
			}
		}
	}
}

/*
 * Combines several limit templates parsed from one '/'-joined string. Template types are
 * registered once in a static set that every instance shares, so registration must come before any
 * Parse. Parse offers each segment to a fresh instance of every registered type and keeps those
 * that accept it. The properties then combine the members: enabled only if all are, expired if any
 * is, and the latest disable time among them.
 */
using BlazorSystem.Shared.Communication;
namespace BlazorSystem.Shared.Models
{
	public class FunctionLimit : IFunctionLimit
	{
		public FunctionLimit()
		{
		}
		/// <summary>
		/// The type needs a public parameterless constructor, since Parse creates it with
		/// Activator.CreateInstance.
		/// </summary>
		public static void RegisterFunctionLimit<T>() where T : FunctionLimitTemplate
		{
			functionLimitTemplates.Add(typeof(T));
		}
		public bool IsEnable
		{
			// All() is true on an empty set, so a limit with no members reads as enabled.
			get => functionLimits.All(t => t.IsEnable);
			set
			{
				foreach (var item in functionLimits)
				{
					item.IsEnable = value;
				}
			}
		}
		/// <summary>
		/// The latest member disable time, or default when there are no members. Values assigned to
		/// the setter are discarded.
		/// </summary>
		public DateTime LastDisableTime
		{
			get
			{
				DateTime dateTime = default;
				foreach (var item in functionLimits)
				{
					if (dateTime < item.LastDisableTime)
						dateTime = item.LastDisableTime;
				}
				return dateTime;
			}
			set { }
		}
		/// <summary>
		/// Empty members give false, so an empty limit never expires.
		/// </summary>
		public bool Expired
		{
			get
			{
				var expired = false;
				foreach (var item in functionLimits)
				{
					expired |= item.Expired;
				}
				return expired;
			}
		}
		/// <summary>
		/// Empty segments are left out with no extra separator, so "A", "" and "B" join to "A/B".
		/// </summary>
		public string ExecutionString
		{
			get
			{
				var ss = "";
				foreach (var item in functionLimits)
				{
					var s = item.ExecutionString;
					if (string.IsNullOrEmpty(ss) == false && string.IsNullOrEmpty(s) == false)
					{
						ss += "/";
					}
					ss += s;
				}
				return ss;
			}
		}

		public void Consumpt(AskResult value)
		{
			foreach (var item in functionLimits)
			{
				item.Consumpt(value);
			}
		}
		public bool Parse(string ExecutionString)
		{
			// An empty string counts as success and leaves the current members untouched.
			if (string.IsNullOrEmpty(ExecutionString)) return true;
			try
			{
				functionLimits = new HashSet<FunctionLimitTemplate>();
				// Segments are split on every '/', so the stored JSON must not contain that
				// character.
				var segments = ExecutionString.Split('/');
				foreach (var segment in segments)
				{
					foreach (var templateType in functionLimitTemplates)
					{
						var template = Activator.CreateInstance(templateType) as FunctionLimitTemplate;
						// A template refuses JSON with members it lacks, so a segment is taken by its own template.
						if (template != null && template.Parse(segment))
						{
							functionLimits.Add(template);
						};
					}
				}
				// No segment was accepted, so the members are left as an empty set.
				if (functionLimits.Count == 0) return false;
				return true;
			}
			catch
			{
				return false;
			}
		}
		private HashSet<FunctionLimitTemplate> functionLimits = new HashSet<FunctionLimitTemplate>();
		public static HashSet<Type> functionLimitTemplates = new HashSet<Type>();
	}
}

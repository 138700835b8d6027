/*
 * Gives a translation type a display text, taken from its DescriptionAttribute or, if it has none,
 * its member name.
 */
using BlazorSystem.Shared.Models;
using System.ComponentModel;

namespace BlazorSystem.Shared.DTO.Translate
{
	public class DBTranslateOptions
	{
		public string ShowText => Type.GetDescription();
		public TranslateType Type { get; set; }
	}
	public static class EnumExtensions
	{
		/// <summary>
		/// A flags combination or an undefined number matches no single field, so it falls back to
		/// ToString().
		/// </summary>
		public static string GetDescription(this Enum value)
		{
			var fieldInfo = value.GetType().GetField(value.ToString());
			if(fieldInfo != null)
			{
				var attribute = Attribute.GetCustomAttribute(fieldInfo, typeof(DescriptionAttribute)) as DescriptionAttribute;
				if (attribute != null)
				{
					return attribute.Description;
				}
				else
				{
					return value.ToString();
				}
			}
			else
			{
				return value.ToString();
			}
		}
	}
}

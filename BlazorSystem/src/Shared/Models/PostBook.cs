/*
 * Post built from a data row. Each column is read only if the row's table has it, and otherwise
 * the default stays. Breif gives a short plain-text preview of the content.
 */
using System.Data;

namespace BlazorSystem.Shared.Models
{
	public class PostBook
	{
		public string ID{ get; set; } = "";
		public string PosterEmail { get; set; } = "";
		public string Content { get; set; } = "";
		public string Title { get; set; } = "";
		public PostBook() { }
		/// <summary>
		/// A null row leaves every field at its default.
		/// </summary>
		public PostBook(DataRow SourceRow)
		{
			if(SourceRow!= null)
			{
				if (SourceRow.Table.Columns.Contains("PostBook_YDataID"))
					ID = LANVONEX.工.转.ToString(SourceRow["PostBook_YDataID"]);
				if (SourceRow.Table.Columns.Contains("PosterEmail"))
					PosterEmail = LANVONEX.工.转.ToString(SourceRow["PosterEmail"]);
				if (SourceRow.Table.Columns.Contains("Title"))
					Title = LANVONEX.工.转.ToString(SourceRow["Title"]);
				if (SourceRow.Table.Columns.Contains("Content"))
					Content = LANVONEX.工.转.ToString(SourceRow["Content"]);
				if (SourceRow.Table.Columns.Contains("CreateTime"))
					CreateTime = LANVONEX.工.转.ToDateTime(SourceRow["CreateTime"]);
				if (SourceRow.Table.Columns.Contains("Qty"))
					ReplyCount = LANVONEX.工.转.ToInt(SourceRow["Qty"]);
			}
		}
		public DateTime CreateTime { get; set; }
		public string Breif { 
			get 
			{
				// The non-greedy pattern strips each tag on its own, so "<p>Hi</p>" gives "Hi".
				// "." does not match a newline, so a tag that spans lines is kept. The result is
				// then cut to at most 50 characters.
				var str = System.Text.RegularExpressions.Regex.Replace(Content, "<.*?>", "");
				return str.Substring(0, Math.Min(50, str.Length));
			} 
		}
		public int ReplyCount { get; set; }
	}
}

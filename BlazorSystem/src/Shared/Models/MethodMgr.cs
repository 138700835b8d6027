/*
 * Registry of methods keyed by Title. The last MethodMgr constructed becomes the static Manager.
 * GetMethods turns the entries into AnswerMethod copies numbered by position.
 */
namespace BlazorSystem.Shared.Models
{
	public class MethodMgr
	{
		public static MethodMgr Manager { get; private set; }
		private Dictionary<string, IMethod> _methods = new Dictionary<string, IMethod>();
		public MethodMgr()
		{
			Manager = this;
		}
		public void Register(IMethod item)
		{
			// A duplicate title is ignored, and the first registration is kept.
			if (_methods.ContainsKey(item.Title) == false)
			{
				_methods.Add(item.Title, item);
			}
		}
		public List<AnswerMethod> GetMethods(bool FullCopy = false)
		{
			var methods = new List<AnswerMethod>();
			for (var i = 0; i < _methods.Values.Count; i++)/*用了索引，防止异步时内容被修改*/
			{
				var item = _methods.Values.ElementAt(i);
				var answerMethod = new AnswerMethod(item, FullCopy);
				// Index is the entry's position in the dictionary's enumeration order, not a
				// stored id.
				answerMethod.Index = i;
				methods.Add(answerMethod);
			}
			return methods;
		}
	}
}

using LANVONEX;
using static LANVONEX.工;

namespace BlazorSystem.Shared.Data
{
    /// <summary>
    /// Per-user named texts, each identified by type and name.
    /// </summary>
    public interface IBooks
    {
        void NewBook(string UserName, string BooksType, string BooksName, string BooksContent, string Remark);
        void ChangeBook(string UserName, string BooksType, string BooksName, string BooksContent, string Remark);
        void DeleteBook(string UserName, string BooksType, string BooksName);
        string ReadBook(string UserName, string BooksType, string BooksName);
        /// <summary>
        /// All of a user's books come back as a single string rather than a collection.
        /// </summary>
        string GetAllBook(string UserName);
    }
}

/*
 * Connects Books to MariaDB in the same way as the other stores: the service gets the store's
 * column check, data set and save, and the store registers itself as the service's instance. It
 * then loads the configuration at once so the books table exists before the first SQL call. Every
 * IBooks member forwards unchanged to the service, with books addressed by user name, type and
 * name.
 */
using BlazorSystem.Shared.Data;

namespace BlazorSystem.Server.Stores
{
    /// <summary>
    /// The per-user books of Books in MariaDB.
    /// </summary>
    public class BooksStore : ServiceStore, IBooks
    {
        private readonly Books service;

        public BooksStore(Books service, StoreSettings db) : base(db, service.DataName, service.Tables, service.EnsureFullTable)
        {
            this.service = service;
            service.EnsureTableColumn = EnsureColumn;
            service.GetDataSet = GetDataSet;
            service.SaveConfiguration = Save;
            service.SetInstance(this);
            // The service only runs SQL and never reads the data set: loading it makes the table.
            LoadConfiguration();
        }

        public void NewBook(string UserName, string BooksType, string BooksName, string BooksContent, string Remark) => service.NewBook(UserName, BooksType, BooksName, BooksContent, Remark);
        public void ChangeBook(string UserName, string BooksType, string BooksName, string BooksContent, string Remark) => service.ChangeBook(UserName, BooksType, BooksName, BooksContent, Remark);
        public void DeleteBook(string UserName, string BooksType, string BooksName) => service.DeleteBook(UserName, BooksType, BooksName);
        /// <summary>
        /// The content is read by the service for that user, type and name; no cached data set is
        /// used.
        /// </summary>
        public string ReadBook(string UserName, string BooksType, string BooksName) => service.ReadBook(UserName, BooksType, BooksName);
        public string GetAllBook(string UserName) => service.GetAllBook(UserName);
    }
}

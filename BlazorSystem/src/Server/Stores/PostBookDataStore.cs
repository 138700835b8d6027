using BlazorSystem.Shared.Data;
using BlazorSystem.Shared.Models;

namespace BlazorSystem.Server.Stores
{
    /// <summary>
    /// The articles and reply links of PostBookData in MariaDB.
    /// </summary>
    public class PostBookDataStore : ServiceStore, IPostBookData
    {
        private readonly PostBookData service;

        public PostBookDataStore(PostBookData service, StoreSettings db) : base(db, service.DataName, service.Tables, service.EnsureFullTable)
        {
            this.service = service;
            service.EnsureTableColumn = EnsureColumn;
            service.GetDataSet = GetDataSet;
            service.SaveConfiguration = Save;
            service.SetInstance(this);
            // The service only runs SQL and never reads the data set: loading it makes the tables.
            LoadConfiguration();
        }

        public bool Post(string ID, string PosterEmail, string Title, string Content) => service.Post(ID, PosterEmail, Title, Content);
        public bool Delete(string ID) => service.Delete(ID);
        public HashSet<PostBook> Get(string ID, string PosterEmail) => service.Get(ID, PosterEmail);
    }
}

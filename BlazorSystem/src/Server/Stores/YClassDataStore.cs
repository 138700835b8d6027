/*
 * Connects YClassData to MariaDB: the store hands the service its column check, data set and save,
 * and registers itself as the instance. Its members forward unchanged to the service.
 */
using BlazorSystem.Server.Components;
using BlazorSystem.Shared.Models;

namespace BlazorSystem.Server.Stores
{
    /// <summary>
    /// The plans (classes), their functions and keys of YClassData in MariaDB.
    /// </summary>
    public class YClassDataStore : ServiceStore, IYClassData
    {
        private readonly YClassData service;

        public YClassDataStore(YClassData service, StoreSettings db) : base(db, service.DataName, service.Tables, service.EnsureFullTable)
        {
            this.service = service;
            service.EnsureTableColumn = EnsureColumn;
            service.GetDataSet = GetDataSet;
            service.SaveConfiguration = Save;
            service.SetInstance(this);
        }

        /// <summary>
        /// ServerStart.SeedDefaultPlan calls this with a class row it has just added and accepted,
        /// edits the Allow flags of the returned functions, and writes them back through SetDetail.
        /// </summary>
        public YClassDataDetail GetDetail(System.Data.DataRow row) => service.GetDetail(row);
        public void SetDetail(YClassDataDetail detail) => service.SetDetail(detail);
        public Dictionary<string, ClassInfo> FetchClasses() => service.FetchClasses();
        public string ConsumeKeyAndGetClass(string Key, string UserName) => service.ConsumeKeyAndGetClass(Key, UserName);
        public HashSet<ClassFunctions> GetFunctions(string ClassName) => service.GetFunctions(ClassName);
    }
}

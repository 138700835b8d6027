/*
 * Stores YUserData's data through the database-backed ServiceStore it derives from, and implements
 * IUserData by forwarding each call to the wrapped YUserData. The constructor hands the service's
 * data name, tables and full-table check to the base store. It then wires the service's callbacks
 * back to this store, so the service and the store reference each other.
 */
using BlazorSystem.Server.Components;
using BlazorSystem.Shared.Communication;
using BlazorSystem.Shared.Models;

namespace BlazorSystem.Server.Stores
{
    /// <summary>
    /// The consumption, action log and plans of YUserData in MariaDB.
    /// </summary>
    public class YUserDataStore : ServiceStore, IUserData
    {
        private readonly YUserData service;

        public YUserDataStore(YUserData service, StoreSettings db) : base(db, service.DataName, service.Tables, service.EnsureFullTable)
        {
            // The service must be kept before its delegates are set, because the forwarding
            // members below all rely on it. EnsureTableColumn, GetDataSet and SaveConfiguration
            // then route the service's column, data-set and save requests to this store, and
            // SetInstance hands it the store itself.
            this.service = service;
            service.EnsureTableColumn = EnsureColumn;
            service.GetDataSet = GetDataSet;
            service.SaveConfiguration = Save;
            service.SetInstance(this);
        }

        public string RecordConsumption(string Station, string UserName, string ServiceName, string ModelName, AskResult askResult) => service.RecordConsumption(Station, UserName, ServiceName, ModelName, askResult);
        public string LogAction(string Station, string UserName, string ActionName, string ActionBrief, List<string> Tags) => service.LogAction(Station, UserName, ActionName, ActionBrief, Tags);
        public System.Data.DataTable GetConsumptionReport(string UserName) => service.GetConsumptionReport(UserName);
        public System.Data.DataTable GetLogActionReport(string UserName) => service.GetLogActionReport(UserName);
        public void AddUserClass(string userName) => service.AddNewUserClass(userName);
        public void AddUserKey(string userName, string Key) => service.AddUserKey(userName, Key);
        public Func<Dictionary<string, ClassInfo>> GetClasses { get => service.GetClasses; set => service.GetClasses = value; }
        public List<AccountClass> GetAccountClasses(string userName) => service.GetAccountClasses(userName);
    }
}

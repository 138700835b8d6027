/*
 * Keeps the server's registry of AI service suppliers and configured AI services, and routes
 * listing, model, ask, draw and pricing requests to them. Suppliers have to be registered first:
 * RegisterAIService pairs each service with the supplier whose name equals the service's AIName,
 * builds a connection item for it and, when that item has a name, registers an AIFunctions entry
 * with FunctionMgr. Each service's description is kept as a row of one DataTable, which
 * GetServicesList filters by the user's read rights. An unknown service name gives a failed
 * AskResult or an empty string, not an exception.
 */
using BlazorSystem.Shared.Communication;
using BlazorSystem.Shared.Data;
using BlazorSystem.Shared.Models;
using BlazorSystem.Shared.Service;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LANVONEX;



namespace BlazorSystem.Server.Components
{
    public class AIServiceConnection : Shared.Service.Service
    {
        /// <summary>
        /// Keyed by the connection item's AIServicesName; GetServicesList checks read rights
        /// against these entries.
        /// </summary>
        private Dictionary<string, AIFunctions> registeredAIFunctions = new Dictionary<string, AIFunctions>();
        /// <summary>
        /// Returns null for a name with no registered function, so callers must check the result.
        /// </summary>
        public AIFunctions? GetAIFunction(string functionName)
        {
            if (registeredAIFunctions.ContainsKey(functionName))
            {
                return registeredAIFunctions[functionName];
            }
            return null;
        }
        /// <summary>
        /// Keyed by ServiceName; only services whose AIName matched a supplier get an entry, so
        /// Ask, Draw, GetModelList and GetPriceRate see only those services.
        /// </summary>
        private Dictionary<string, AIServiceConnectionItem> registeredAIServiceItems = new();
        private Dictionary<string, AIServiceSupplier> registeredAIServiceSuppliers = new();
        private Dictionary<string, AIService> registeredAIServices = new Dictionary<string, AIService>();
        /// <summary>
        /// Creates T through its parameterless constructor and keys it by its supplier name, or by
        /// "" when the instance is null. A second supplier with the same name makes Add throw; the
        /// exception is logged and the first supplier is kept.
        /// </summary>
        public void RegisterAIServiceSupplier<T>() where T : AIServiceSupplier
        {
            try
            {
                AIServiceSupplier? newservice = (AIServiceSupplier?)Activator.CreateInstance(typeof(T));
                string AIName = newservice?.AIServicesSupplierName ?? "";
                registeredAIServiceSuppliers.Add(AIName, newservice);
            }
            catch (Exception ex)
            {
                try
                {
                    Logger.Instance.Log($"{ex.Message}:{ex.StackTrace}");
                }
                catch { }
            }
        }
        /// <summary>
        /// Null until the first service is registered; that service's ToDataRow supplies the table,
        /// and each later service fills a new row of the same table.
        /// </summary>
        private DataTable DataSource;
        public void RegisterAIService(AIService newservice)
        {
            try
            {
                string AIName = newservice.AIName ?? "";
                string ServiceName = newservice.ServiceName;
                // Add throws on a duplicate ServiceName and jumps to the catch before any row,
                // item or function is added, so a repeated registration changes nothing.
                registeredAIServices.Add(ServiceName, newservice);
                if (DataSource == null)
                {
                    DataRow row = newservice.ToDataRow();
                    DataSource = row.Table;
                }
                else
                {
                    DataRow row = DataSource.NewRow();
                    newservice.ToDataRow(row);
                    DataSource.Rows.Add(row);
                }
                // Supplier names are dictionary keys, so at most one entry can match; a service
                // whose AIName has no supplier keeps its DataSource row but gets no connection
                // item and no function.
                var matchingSuppliers = registeredAIServiceSuppliers.Where(supplier => supplier.Key == AIName);
                if (matchingSuppliers.Any())
                {
                    var supplier = matchingSuppliers.First().Value;
                    // The item receives the supplier's type rather than the supplier instance,
                    // plus a callback that returns this connection.
                    AIServiceConnectionItem item = new AIServiceConnectionItem(newservice, () => this, supplier.GetType());
                    registeredAIServiceItems.Add(ServiceName, item);
                    // GetServicesList lists a row only when its ServiceName is one of the function
                    // names added here.
                    if (!string.IsNullOrEmpty(item.AIServicesName))
                    {
                        AIFunctions newAIfunction;
                        newAIfunction = new AIFunctions(item.AIServicesName);

                        registeredAIFunctions.Add(item.AIServicesName, newAIfunction);
                        FunctionMgr.Instance.RegisterFunction(newAIfunction);
                    }
                }

            }
            catch (Exception ex)
            {
                try
                {
                    Logger.Instance.Log($"{ex.Message}:{ex.StackTrace}");
                }
                catch { }
            }
        }
        /// <summary>
        /// Rebuilds the connection items from the registered services and the current suppliers, so
        /// suppliers registered after a service can still be paired with it; functions and
        /// DataSource rows stay as they are.
        /// </summary>
        public void ResetAIServiceList()
        {
            try
            {
                // Cleared first so that rebuilding cannot hit duplicate keys; services are unique
                // by ServiceName, so each one is added at most once.
                registeredAIServiceItems.Clear();
                foreach (var entry in registeredAIServices)
                {
                    var newservice = entry.Value;
                    string AIName = newservice.AIName ?? "";
                    var matchingSuppliers = registeredAIServiceSuppliers.Where(supplier => supplier.Key == AIName);
                    if (matchingSuppliers.Any())
                    {
                        var supplier = matchingSuppliers.First().Value;
                        AIServiceConnectionItem item = new AIServiceConnectionItem(newservice, () => this, supplier.GetType());
                        registeredAIServiceItems.Add(newservice.ServiceName, item);
                    }

                }

            }
            catch (Exception ex)
            {
                try
                {
                    Logger.Instance.Log($"{ex.Message}:{ex.StackTrace}");
                }
                catch { }
            }
        }
        public IEnumerable<AIServiceSupplier> GetAIServices()
        {
            return registeredAIServiceSuppliers.Values.AsEnumerable();
        }
        public IEnumerable<AIServiceConnectionItem> GetAIServiceConnectionItems()
        {
            return registeredAIServiceItems.Values.AsEnumerable();
        }
        public string GetServicesList(string username)
        {
            string ReturnString = "";
            try
            {
                if (DataSource != null)
                {
                    // Builds four tagged fields for each visible row and joins the rows with
                    // commas; the result is "" when no service is registered or none passes
                    // CheckRead.
                    ReturnString = string.Join(",", DataSource.AsEnumerable().Where(row =>
                    {
                        string serviceName = LANVONEX.工.转.ToString(row["ServiceName"]);
                        if (!registeredAIFunctions.ContainsKey(serviceName))
                        {
                            return false;
                        }
                        return registeredAIFunctions[serviceName].CheckRead(username);
                    }).Select(row => $"<服务名称>{LANVONEX.工.转.ToString(row["ServiceName"])}</服务名称>" +
                    $"<服务介绍>{LANVONEX.工.转.ToString(row["Description"])}</服务介绍>" +
                    $"<政治安全>{LANVONEX.工.转.ToString(row["PoliticalSafe"])}</政治安全>" +
                    $"<警告>{LANVONEX.工.转.ToString(row["Warnning"])}</警告>"));
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Logger.Instance.Log($"{ex.Message}:{ex.StackTrace}");
                }
                catch { }
            }
            return ReturnString;
        }

        /// <summary>
        /// Delegates to the service's connection item; an unknown name or a failure gives ""
        /// instead of an exception.
        /// </summary>
        public async Task<string> GetModelList(string username, string serviceName)
        {
            string ReturnString = "";
            try
            {
                if (registeredAIServiceItems.ContainsKey(serviceName))
                {
                    ReturnString = await registeredAIServiceItems[serviceName].GetModelList(username);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Logger.Instance.Log($"{ex.Message}:{ex.StackTrace}");
                }
                catch { }
            }
            return ReturnString;
        }

        /// <summary>
        /// Never throws for an unknown service: it returns a task that produces a failed AskResult
        /// with a message and an empty dictionary.
        /// </summary>
        public Task<AskResult> Ask(string serviceName, string UserName, Dictionary<string, string> UserSettings, List<string> data)
        {
            if (registeredAIServiceItems.ContainsKey(serviceName))
            {
                var item = registeredAIServiceItems[serviceName];

                // A null item stored under the key gives a null task here, which is replaced by a
                // failed result with a different message from the unknown-service case.
                Task<AskResult>? askTask = item?.Ask(UserName, UserSettings, data);
                if (askTask == null)
                {
                    askTask = Task.Factory.StartNew(() =>
                    {
                        return new AskResult("服务未初始化", false, new Dictionary<string, string>());
                    });
                }
                return askTask;
            }

            return Task.Factory.StartNew(() =>
            {
                return new AskResult("未开通服务", false, new Dictionary<string, string>());
            });
        }

        /// <summary>
        /// Same routing and fallbacks as Ask, but calls the item's Draw.
        /// </summary>
        public Task<AskResult> Draw(string serviceName, string UserName, Dictionary<string, string> UserSettings, List<string> data)
        {
            if (registeredAIServiceItems.ContainsKey(serviceName))
            {
                var item = registeredAIServiceItems[serviceName];
                Task<AskResult>? drawTask = item?.Draw(UserName, UserSettings, data);
                if (drawTask == null)
                {
                    drawTask = Task.Factory.StartNew(() =>
                    {
                        return new AskResult("服务未初始化", false, new Dictionary<string, string>());
                    });
                }
                return drawTask;
            }

            return Task.Factory.StartNew(() =>
            {
                return new AskResult("未开通服务", false, new Dictionary<string, string>());
            });
        }
        /// <summary>
        /// Scans every connection item whose AIServicesName equals the argument and every model
        /// parsed from its ModelString. A later match overwrites an earlier one, so two models with
        /// the same name priced 1.5 and then 2.0 give 2.0; the result is 0 when nothing matches.
        /// </summary>
        public decimal GetPriceRate(string ServiceName, string ModelName)
        {
            decimal ModelPayRate = 0;
            foreach (var item in registeredAIServiceItems)
            {
                if (item.Value.AIServicesName == ServiceName)
                {
                    foreach (var model in ModelInfo.GetModelInfoList(item.Value.ModelString))
                    {
                        if (model.Name == ModelName)
                        {
                            ModelPayRate = model.PriceRate;
                        }
                    }
                }
            }
            return ModelPayRate;
        }
    }
}

using BlazorSystem.Server.Components;
using BlazorSystem.Server.Stores;
using BlazorSystem.Shared.Data;
using BlazorSystem.Shared.Models;
using BlazorSystem.Shared.Service;
using Microsoft.Extensions.Configuration;

namespace BlazorSystem.Server
{
    /// <summary>
    /// The server's composition root: creates the stores on the configured MariaDB, registers the
    /// services with ServiceMgr and joins them to each other.
    /// </summary>
    public static class ServerStart
    {
        public static void Start(IConfiguration configuration)
        {
            var db = configuration.GetSection("Database").Get<StoreSettings>() ?? new StoreSettings();

            FunctionLimit.RegisterFunctionLimit<FunctionConsumptionLimit>();
            FunctionLimit.RegisterFunctionLimit<FunctionTimeLimit>();

            var services = ServiceMgr.Instance;
            services.RegisterService<YLoginData>();
            services.RegisterService<YUserData>();
            services.RegisterService<YClassData>();
            services.RegisterService<AIServiceConnection>();
            services.RegisterService<AIServiceinfos>();
            var login = services.GetService<YLoginData>();
            var user = services.GetService<YUserData>();
            var classes = services.GetService<YClassData>();
            var ai = services.GetService<AIServiceConnection>();
            var aiInfos = services.GetService<AIServiceinfos>();
            new YLoginDataStore(login, db);
            new YUserDataStore(user, db);
            new YClassDataStore(classes, db);
            var aiStore = new AIServiceinfosStore(aiInfos, db);

            // The checks go to FunctionMgr before any AI function exists: each function takes
            // them over when it is made.
            FunctionMgr.Instance.ReadCheck += user.Available;
            FunctionMgr.Instance.WriteCheck += user.Available;
            FunctionMgr.Instance.OtherCheck += (userName, function, type) => user.Available(userName, type);

            ai.RegisterAIServiceSupplier<ChatCompletionsSupplier>();
            SeedAIService(configuration.GetSection("AI"), aiStore);
            foreach (var service in aiInfos.GetAIServices())
                ai.RegisterAIService(service);

            user.Put(new YUserDataParameters
            {
                GetFunctionListEvent = ai.GetAIServiceConnectionItems,
                payEvent = login.Pay,
                GetUserClassRowEvent = classes.GetClassRow,
                ClassFunctionTableEvent = className => classes.GetClassFunctionTable(),
            });
            user.GetClasses = classes.FetchClasses;
            classes.GetFullFunctionTable += FullFunctionTable;
            SeedDefaultPlan(configuration.GetSection("DefaultPlan"), classes);
            user.LoadConfig(false, false);

            // The content services: library calls only, each on its own store.
            services.RegisterService<Shared.Data.Books>();
            services.RegisterService<Shared.Data.YConcepts>();
            services.RegisterService<Shared.Data.HeadLineData>();
            services.RegisterService<Shared.Data.PostBookData>();
            new BooksStore(services.GetService<Shared.Data.Books>(), db);
            new YConceptsStore(services.GetService<Shared.Data.YConcepts>(), db);
            new HeadLineDataStore(services.GetService<Shared.Data.HeadLineData>(), db);
            new PostBookDataStore(services.GetService<Shared.Data.PostBookData>(), db);
        }

        /// <summary>
        /// The AI service of the settings, its address and key included, when none is stored yet.
        /// </summary>
        private static void SeedAIService(IConfiguration ai, AIServiceinfosStore store)
        {
            if (store["AIServices"].Rows.Count > 0)
                return;
            var service = ai.GetSection("Service");
            store.PostAIService(service["ServiceName"], service["AIName"], $"accessaddress={ai["Address"]};modellist={service["ModelList"]};key={ai["Key"]}",
                service["Description"], bool.Parse(service["PoliticalSafe"]), service["Warnning"], false);
        }

        /// <summary>
        /// The plan every new user gets (DefPlan), granting the functions the settings name within
        /// the settings' limit, when there is none yet: written as an administrator would, a class
        /// row and then its functions through the class detail.
        /// </summary>
        private static void SeedDefaultPlan(IConfiguration plan, YClassData classes)
        {
            if (classes.FetchClasses().Values.Any(c => c.DefPlan))
                return;
            var row = classes.UserClass.NewRow();
            row["ClassName"] = plan["ClassName"];
            row["ClassDescription"] = plan["ClassDescription"];
            row["LimitString"] = plan["LimitString"];
            row["IsStop"] = 0;
            row["PayPlan"] = 1;
            row["DefPlan"] = 1;
            classes.UserClass.Rows.Add(row);
            row.AcceptChanges();
            var detail = classes.GetDetail(row);
            var functions = plan.GetSection("Functions").Get<string[]>() ?? new string[0];
            foreach (System.Data.DataRow function in detail.dtFunctions.Rows)
                function["Allow"] = functions.Contains(LANVONEX.工.转.ToString(function["FunctionName"])) ? 1 : 0;
            classes.SetDetail(detail);
        }

        /// <summary>
        /// Every registered function, none allowed: what a new plan starts from.
        /// </summary>
        private static System.Data.DataTable FullFunctionTable()
        {
            var table = new System.Data.DataTable();
            table.Columns.Add("FunctionName", typeof(string));
            table.Columns.Add("Allow", typeof(int));
            foreach (var function in FunctionMgr.Instance.GetFunctionList())
                table.Rows.Add(function, 0);
            return table;
        }
    }
}

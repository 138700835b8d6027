using BlazorSystem.Server.Components;
using BlazorSystem.Server.Stores;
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
            var login = services.GetService<YLoginData>();
            var user = services.GetService<YUserData>();
            var classes = services.GetService<YClassData>();
            var ai = services.GetService<AIServiceConnection>();
            new YLoginDataStore(login, db);
            new YUserDataStore(user, db);
            new YClassDataStore(classes, db);

            // The checks go to FunctionMgr before any AI function exists: each function takes
            // them over when it is made.
            FunctionMgr.Instance.ReadCheck += user.Available;
            FunctionMgr.Instance.WriteCheck += user.Available;
            FunctionMgr.Instance.OtherCheck += (userName, function, type) => user.Available(userName, type);

            user.Put(new YUserDataParameters
            {
                GetFunctionListEvent = ai.GetAIServiceConnectionItems,
                payEvent = login.Pay,
                GetUserClassRowEvent = classes.GetClassRow,
                ClassFunctionTableEvent = className => classes.GetClassFunctionTable(),
            });
            user.GetClasses = classes.FetchClasses;
            classes.GetFullFunctionTable += FullFunctionTable;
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

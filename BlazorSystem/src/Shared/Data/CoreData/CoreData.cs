using BlazorSystem.Shared.Data;
using BlazorSystem.Shared.Service;
using System;
using LANVONEX;
using static LANVONEX.工;

namespace BlazorSystem.Shared.Data.CoreData
{
    /// <summary>
    /// Base for data holders bound to a service instance of type T.
    /// </summary>
    public class CoreData<T> where T : BlazorSystem.Shared.Service.Service
    {
        /// <summary>
        /// A parent of any other type is ignored, and the instance it had before is kept.
        /// </summary>
        public void SetInstance(object parent)
        {
            if (parent is T)
                instance = (T)parent;
        }

        public T instance { get; private set; }

        /// <summary>
        /// Null unless the instance is also a YData_Sql.
        /// </summary>
        protected YData_Sql? sqlInstance { get { return instance as YData_Sql; } }

        public virtual string DataName { get; } = "";

        public virtual string Tables { get; } = "";
        protected System.Data.DataSet? DataSets
        {
            get
            {
                if (GetDataSet != null) return GetDataSet();
                return null;
            }
        }

        public EnsureTableColumnEvent? EnsureTableColumn { get; set; }

        public Func<bool>? SaveConfiguration { get; set; }

        public Func<System.Data.DataSet>? GetDataSet { get; set; }

        public virtual void EnsureFullTable(string tableName)
        {
        }


    }
}

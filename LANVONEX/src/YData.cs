/*
 * Caches configuration tables in one DataSet that is built and loaded on first use. Reading
 * DataSets creates the set and calls LoadConfiguration, which splits Tables on commas, adds each
 * missing table, passes it to the registered add-table handlers and then to EnsureFullTable.
 * Subclasses use EnsureFullTable to shape columns through EnsureTableColumn, which reports to the
 * add-column or update-column handlers. Handlers for all three events are kept as dictionary keys,
 * so a delegate is registered once however often it is added. The two indexers read tables from
 * the cache by name or by position in Tables.
 */
namespace LANVONEX
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    /// <summary>
    /// 基础数据缓存类别，用于将基本类别缓存起来，需要执行SaveConfiguration来保存，需要执行LoadConfiguration来加载
    /// 调用的方法一般为SaveConfiguration和LoadConfiguration
    /// 一般的存储思路为执行LoadConfiguration时，调用DataSets，如果DataSets为空则创建一个新的，否则返回已经创建的。
    /// </summary>
    public abstract class YData
    {
        #region 基础配置
        /// <summary>
        /// 存储器名字，一般为配置文件的名字
        /// </summary>
        public virtual string Key { get; set; }
        /// <summary>
        /// 用于缓存数据的DataSet
        /// </summary>
        protected DataSet _dataSets;
        /// <summary>
        /// 数据集名，一般为本存储器通用配置文件的名字
        /// </summary>
        public virtual string DataName { get { return "Data"; } }
        /// <summary>
        /// 数据表名，分两种情况，一个是SQL存储模式下为数据库表名，若存储器通用配置文件存储则为需要存储文件的用逗号(英文)分隔的列表
        /// </summary>
        public virtual string Tables
        {
            get
            {
                // Subclasses return a comma-separated list whose pieces are used as table names
                // without trimming, so "A, B" yields a table named " B" with a leading space.
                return "DataTable";
            }
        }
        /// <summary>
        /// 存储数据的数据集，自动生成加载
        /// </summary>
        protected DataSet DataSets
        {
            get
            {
                // Threads that lose the exchange skip the load and get the same instance, which
                // may still be filling.
                if (_dataSets == null && System.Threading.Interlocked.CompareExchange(ref _dataSets, new DataSet(), null) == null)
                {
                    // _dataSets is assigned before the load, and only by the thread that loads it,
                    // so DataSets accessed inside LoadConfiguration returns this instance instead of
                    // recursing.
                    LoadConfiguration(false, true);
                }
                return _dataSets;
            }
            set
            {
                // The assigned value is ignored: any assignment only clears the cache, so the next
                // read builds a new set and loads it again.
                _dataSets = null;
            }
        }
        /// <summary>
        /// 检查数据集合中是否存在指定列，如果数据类型不匹配，则类型替换并原列内容丢失。
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="ColumnName">列名</param>
        /// <param name="dataType">数据类型</param>
        protected void EnsureTableColumn(string tableName,string ColumnName,Type dataType)
        {
            // The table must already be in DataSets; otherwise Tables[tableName] is null and the
            // Columns access throws, outside the try below.
            bool DataTypeChanged = false;
            if (DataSets.Tables[tableName].Columns.Contains(ColumnName))
            {
                // A column whose type fails the 工.源头一致吗 check against dataType is dropped together
                // with all its values.
                if (!工.源头一致吗(DataSets.Tables[tableName].Columns[ColumnName].DataType, dataType))//类型不对，修正
                {
                    DataSets.Tables[tableName].Columns.Remove(ColumnName);
                    DataTypeChanged = true;
                }
            }

            //如果不存在指定的列，则需要进行创建。上述if中，Remove后会执行这一句。
            if(!DataSets.Tables[tableName].Columns.Contains(ColumnName)) 
            {
                // A dropped column comes back at the end of the column list with the new type, and
                // existing rows hold DBNull in it.
                DataSets.Tables[tableName].Columns.Add(ColumnName,dataType);
            }

            //触发自定义事件，主要解决子类中间数据库结构变化的问题。
            try
            {
                // The add-column handlers run on every call without a type change, including when
                // the column already existed and nothing was added.
                if (DataTypeChanged)//类型错误意味着进行了强制转换
                {
                    foreach (var entry in updateColumnHandlers)
                    {
                        try
                        {
                            // Each handler has its own try, so one that throws is logged and the
                            // rest still run.
                            entry.Key?.Invoke(tableName, ColumnName, dataType);
                        }catch(Exception ew)
                        {
                            // The logging call is wrapped as well, so a failing logger cannot
                            // escape from here.
                            try { Logger.Instance.Log(ew.Message + ":" + ew.StackTrace); } catch { }
                        }
                    }
                }
                else
                {
                    foreach (var entry in addColumnHandlers)
                    {
                        try
                        {
                            entry.Key?.Invoke(tableName, ColumnName, dataType);
                        }
                        catch (Exception ew)
                        {
                            try { Logger.Instance.Log(ew.Message + ":" + ew.StackTrace); } catch { }
                        }
                    }
                }
                
            }
            catch(Exception ew)
            {
                try { Logger.Instance.Log(ew.Message + ":" + ew.StackTrace); } catch { }
            }
        }

        /// <summary>
        /// 完成加列时触发的事件
        /// </summary>
        protected event ColumnEnsureEvent AddColumnAfter
        {
            add
            {
                // The int value is always 0 and only the key matters, so adding the same delegate
                // twice keeps one entry and it runs once.
                if(!addColumnHandlers.ContainsKey(value))
                    addColumnHandlers.Add(value, 0);
            }
            remove
            {
                if (addColumnHandlers.ContainsKey(value))
                    addColumnHandlers.Remove(value);
            }
        }
        

        /// <summary>
        /// 完成列类型替换时触发的事件
        /// </summary>
        protected event ColumnEnsureEvent UpdateColumnAfter
        {
            add
            {
                if (!updateColumnHandlers.ContainsKey(value))
                    updateColumnHandlers.Add(value, 0);
            }
            remove
            {
                if (updateColumnHandlers.ContainsKey(value))
                    updateColumnHandlers.Remove(value);
            }
        }

        private Dictionary<ColumnEnsureEvent,int>
            addColumnHandlers=new Dictionary<ColumnEnsureEvent, int>();
        private Dictionary<ColumnEnsureEvent, int>
            updateColumnHandlers = new Dictionary<ColumnEnsureEvent, int>();
        
        /// <summary>
        /// 添加表事件
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="table"></param>
        protected delegate void AddTableAfterEvent(string tableName,ref DataTable table);

        /// <summary>
        /// 确保列事件
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="ColumnName"></param>
        /// <param name="dataType"></param>
        protected delegate void ColumnEnsureEvent(string tableName, string ColumnName,Type dataType);
        

        /// <summary>
        /// 确保表内容完整(表结构),
        /// 这里实现了检查数据表缺失列并进行补充的行为。
        /// </summary>
        /// <param name="tableName">表名</param>
        protected virtual void EnsureFullTable(string tableName)
        {
            
        }
        /// <summary>
        /// 保存配置，这里会将数据集保存到数据库或者通过序列化保存到文件，子类继承时会视情况重写。
        /// </summary>
        public virtual void SaveConfiguration()
        {
        }
        /// <summary>
        /// 载入配置方法，和SaveConfiguration相反，用于将远程数据/本地数据抽取至DataSet中
        /// 执行时检测DataSet中是否存在相关表，不存在则创建
        /// 然后触发加表事件，并进入到EnsureFullTable("tableName")过程中去补足缺失的列
        /// </summary>
        /// <param name="Reload">强制重载，重载时会重置数据集</param>
        /// <param name="IsInDataSet">是否被定位到DataSets中</param>
        public virtual void LoadConfiguration(bool Reload = false, bool IsInDataSet = false)
        {
            try
            {
                // This clears the cache through the DataSets setter, so the first DataSets read
                // below builds a new set and runs LoadConfiguration(false, true) through the
                // getter before this loop goes on.
                if (Reload)
                {
                    DataSets = new DataSet();
                }

                try
                {
                    foreach (var tableName in Tables.Split(','))
                    {
                        DataTable dataTable = null;

                        // Existing tables are kept with their rows and only missing ones are
                        // added, so a load without Reload loses no cached data.
                        if (!DataSets.Tables.Contains(tableName))
                        {
                            DataSets.Tables.Add(tableName);
                        }

                        dataTable = DataSets.Tables[tableName];

                        //触发自定义事件，主要解决子类中间数据库结构变化的问题。
                        foreach (var entry in addTableHandlers)
                        {
                            // The table goes by ref into a local variable: a handler that replaces
                            // it changes what later handlers see, but DataSets keeps the original
                            // table.
                            entry.Key?.Invoke(tableName, ref dataTable);
                        }
                        // EnsureFullTable looks the table up by name, after every add-table
                        // handler has run.
                        EnsureFullTable(tableName);
                    }
                }
                catch (Exception ew)
                {
                    // This try wraps the whole loop, so an exception in one table stops the tables
                    // after it.
                    try { Logger.Instance.Log(ew.Message + ":" + ew.StackTrace); } catch { }
                }
            }
            catch(Exception e)
            {
                try { Logger.Instance.Log(e.Message + ":" + e.StackTrace); } catch { }
            }
        }

        /// <summary>
        /// 完成加表时触发的事件
        /// </summary>
        protected event AddTableAfterEvent AddTableAfter
        {
            add
            {
                if (!addTableHandlers.ContainsKey(value))
                    addTableHandlers.Add(value, 0);
            }
            remove
            {
                if (addTableHandlers.ContainsKey(value))
                    addTableHandlers.Remove(value);
            }
        }
        private Dictionary<AddTableAfterEvent, int>
            addTableHandlers = new Dictionary<AddTableAfterEvent, int>();
        /// <summary>
        /// 索引器，不区分大小写
        /// </summary>
        /// <param name="i">Tables中的表位置索引</param>
        /// <returns></returns>
        public DataTable this[int i]
        {
            get
            {
                // i counts positions in the Tables list: with "A,B", 1 gives B and 5 gives an
                // empty name and so null, while a negative i throws from the array access.
                var tables = Tables.Split(',');
                var tableName = "";
                if (tables.Length > i)
                {
                    tableName = tables[i];
                }
                else { tableName = ""; }


                return this[tableName];
            }
        }

        /// <summary>
        /// 索引器，不区分大小写
        /// </summary>
        /// <param name="tableName">字符串作为表名</param>
        /// <returns></returns>
        public DataTable this[string tableName]
        {
            get
            {
                if (string.IsNullOrEmpty(tableName))
                    return null;
                // Reading DataSets here creates and loads the cache on first use.
                if (DataSets == null)
                    return null;
                if (!DataSets.Tables.Contains(tableName))
                    return null;

                return DataSets.Tables[tableName];
            }
        }
        #endregion
    }
}

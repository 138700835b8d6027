using System.Collections.Generic;
using LANVONEX;

namespace BlazorSystem.Server.Components
{
    /// <summary>
    /// Access to classes, keys and functions.
    /// </summary>
    public interface IYClassData
    {
        YClassDataDetail GetDetail(System.Data.DataRow row);
        void SetDetail(YClassDataDetail detail);
        /// <summary>
        /// Name of the inner ID column of a table, used in the SQL above.
        /// </summary>
        string DB_InnerID(string tableName);

        #region 用户

        /// <summary>
        /// 查找所有职务
        /// </summary>
        System.Collections.Generic.Dictionary<string, BlazorSystem.Shared.Models.ClassInfo> FetchClasses();
        #endregion 账户

        #region Key相关

        /// <summary>
        /// 检查Key是否可以消费，返回职务名称
        /// </summary>
        string ConsumeKeyAndGetClass(string Key, string UserName);
        #endregion Key相关

        #region 方法 


        /// <summary>
        /// 给定一个职务，找到该职务的所有方法
        /// </summary>
        /// <param name="ClassName">职务名称</param>
        System.Collections.Generic.HashSet<ClassFunctions> GetFunctions(string ClassName);
        #endregion 方法

    }
}

using BlazorSystem.Shared.Communication;
using BlazorSystem.Shared.Models;
using System.Collections.Generic;
using System.Data;

namespace BlazorSystem.Server.Components
{
    /// <summary>
    /// Records of usage and actions, and user class (role) and key assignments.
    /// </summary>
    public interface IUserData
    {
        /// <summary>
        /// 记录用户和Key的消费情况，数据库的参数好像是VarChar(Max)，长度8000以内。
        /// </summary>
        /// <param name="UserName">用户账户</param>
        /// <param name="Station">站点名称</param>
        /// <param name="askResult">askResult的OtherInfo[模]、OtherInfo[价]、Total、Message 如果缺少则不记录</param>
        public string RecordConsumption(string Station, string UserName, string ServiceName, string ModelName, BlazorSystem.Shared.Communication.AskResult askResult);

        /// <summary>
        /// 记录用户登录和操作日志。
        /// </summary>
        /// <param name="Station">站点名称</param>
        /// <param name="UserName">用户账户</param>
        /// <param name="ActionName">操作名</param>
        /// <param name="ActionBrief">操作简短描述，一般体现本操作与其他类似操作的不同之处即可</param>
        /// <param name="Tags">标签，便于管理员查询用户使用习惯</param>
        public string LogAction(string Station, string UserName, string ActionName, string ActionBrief, List<string> Tags);

        /// <summary>
        /// 查询用户消耗情况报表（最近一年）
        /// </summary>
        /// <param name="UserName">用户账户</param>
        /// <returns>
        /// 表格
        /// 用户账户：表格不传
        /// 用户名：UserName
        /// 消费流水ID：YDataID
        ///站点名称：Station
        ///交互服务名称：Service
        ///所用模型名称：Model
        ///响应文本值长度：Length
        ///输入/输出价格率(90%/10%)：Ratio
        ///响应值：Total */
        /// </returns>
        System.Data.DataTable GetConsumptionReport(string UserName);

        /// <summary>
        /// 查询用户操作报表（最近一年）
        /// </summary>
        /// <param name="UserName">用户账户</param>
        /// <returns>
        /// 表格
        /// 用户账户：表格不传
        /// 用户名：UserName
        /// 访问流水ID：YDataID
        /// 站点名称：Station
        /// 交互名称：Name
        /// 记录时间：CreateTime
        /// 动作简短描述：Method
        /// 标签：Brief */
        /// </returns>
        System.Data.DataTable GetLogActionReport(string UserName);


        /// <summary>
        /// Adds the user name to a class.
        /// </summary>
        void AddUserClass(string userName);
        void AddUserKey(string userName, string Key);
        /// <summary>
        /// Supplies the class table, keyed by class name.
        /// </summary>
        System.Func<System.Collections.Generic.Dictionary<string, BlazorSystem.Shared.Models.ClassInfo>> GetClasses { get; set; }
        System.Collections.Generic.List<BlazorSystem.Shared.Models.AccountClass> GetAccountClasses(string userName);
    }
}

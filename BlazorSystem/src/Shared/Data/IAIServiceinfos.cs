using BlazorSystem.Shared.Service;
using System.Collections.Generic;
using LANVONEX;
using static LANVONEX.工;

namespace BlazorSystem.Shared.Data
{
    /// <summary>
    /// Storage for AI service entries.
    /// </summary>
    public interface IAIServiceinfos : BlazorSystem.Shared.Service.Service
    {
        /// <summary>
        /// 删除某种AI格式
        /// </summary>
        /// <param name="AIServices_YDataID">为-1则卸载所有名称为serviceName的服务，直到再无已注册同名服务</param>
        void DeleteAIService(int AIServices_YDataID);

        /// <summary>
        /// Returns all registered services.
        /// </summary>
        HashSet<AIService> GetAIServices();
        /// <summary>
        /// 添加一种AI格式
        /// </summary>
        /// <returns>ID号，大于0成功，小于0错误，ID号为返回值取反</returns>
        int PostAIService(string ServiceName, string AIName, string AIString, string Description, bool PoliticalSafe, string Warnning, bool DefaultPromptAI);
        /// <summary>
        /// 修改一种AI格式
        /// </summary>
        void UpdateAIService(int AIServices_YDataID, string ServiceName, string AIName, string AIString, string Description, bool PoliticalSafe, string Warnning, bool DefaultPromptAI);

    }
}

/*
 * Connects AIServiceinfos to MariaDB. The constructor gives the service this store's column check,
 * data set and save, then registers the store as the service's instance. Every interface member
 * forwards to the service. PostAIService additionally turns the command that PutAIService returns
 * into the new row's id, or -1 when that command is null.
 */
using BlazorSystem.Shared.Data;

namespace BlazorSystem.Server.Stores
{
    /// <summary>
    /// The AI service rows of AIServiceinfos in MariaDB.
    /// </summary>
    public class AIServiceinfosStore : ServiceStore, IAIServiceinfos
    {
        private readonly AIServiceinfos service;

        /// <summary>
        /// The base store is built from the service's own data name, table list and full-table
        /// hook. The constructor loads nothing itself.
        /// </summary>
        public AIServiceinfosStore(AIServiceinfos service, StoreSettings db) : base(db, service.DataName, service.Tables, service.EnsureFullTable)
        {
            this.service = service;
            service.EnsureTableColumn = EnsureColumn;
            service.GetDataSet = GetDataSet;
            service.SaveConfiguration = Save;
            // Registration comes last, after the three delegates above have been set on the
            // service.
            service.SetInstance(this);
        }

        public void DeleteAIService(int AIServices_YDataID) => service.DeleteAIService(AIServices_YDataID);
        public HashSet<AIService> GetAIServices() => service.GetAIServices();
        public void UpdateAIService(int AIServices_YDataID, string ServiceName, string AIName, string AIString, string Description, bool PoliticalSafe, string Warnning, bool DefaultPromptAI) => service.UpdateAIService(AIServices_YDataID, ServiceName, AIName, AIString, Description, PoliticalSafe, Warnning, DefaultPromptAI);

        /// <summary>
        /// The insert is the service's PutAIService.
        /// </summary>
        public int PostAIService(string ServiceName, string AIName, string AIString, string Description, bool PoliticalSafe, string Warnning, bool DefaultPromptAI)
            => InsertedId(service.PutAIService(ServiceName, AIName, AIString, Description, PoliticalSafe, Warnning, DefaultPromptAI));
    }
}

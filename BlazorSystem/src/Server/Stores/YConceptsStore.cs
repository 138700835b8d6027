using BlazorSystem.Shared.Data;

namespace BlazorSystem.Server.Stores
{
    /// <summary>
    /// The concepts of YConcepts in MariaDB. ConnectionReady is the store's own (YData_Sql).
    /// </summary>
    public class YConceptsStore : ServiceStore, IYConcepts
    {
        private readonly YConcepts service;

        public YConceptsStore(YConcepts service, StoreSettings db) : base(db, service.DataName, service.Tables, service.EnsureFullTable)
        {
            this.service = service;
            service.EnsureTableColumn = EnsureColumn;
            service.GetDataSet = GetDataSet;
            service.SaveConfiguration = Save;
            service.SetInstance(this);
            // The service only runs SQL and never reads the data set: loading it makes the table.
            LoadConfiguration();
        }

        public HashSet<Concept> GetConcepts() => service.GetConcepts();
        public bool UpdateConcept(int Concepts_YDataID, string ConceptName, string ConceptContent, DateTime ExpireTime) => service.UpdateConcept(Concepts_YDataID, ConceptName, ConceptContent, ExpireTime);
        public bool DeleteConcept(int Concepts_YDataID) => service.DeleteConcept(Concepts_YDataID);

        /// <summary>
        /// The content of the concept of that name as GetConcepts reads them (the service keeps
        /// expired ones, so they count); "" when there is none.
        /// </summary>
        public string GetConceptContent(string ConceptName) => service.GetConcepts().FirstOrDefault(c => c.ConceptName == ConceptName)?.ConceptContent ?? "";

        /// <summary>
        /// The insert is the service's PostConcept.
        /// </summary>
        public int PostConcept(string ConceptName, string ConceptContent, DateTime ExpireTime) => InsertedId(service.PostConcept(ConceptName, ConceptContent, ExpireTime));
    }
}

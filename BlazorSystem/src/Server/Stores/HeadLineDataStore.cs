using BlazorSystem.Shared.Data;
using static LANVONEX.工;

namespace BlazorSystem.Server.Stores
{
    /// <summary>
    /// The headlines of HeadLineData in MariaDB.
    /// </summary>
    public class HeadLineDataStore : ServiceStore, IHeadLineData
    {
        private readonly HeadLineData service;

        public HeadLineDataStore(HeadLineData service, StoreSettings db) : base(db, service.DataName, service.Tables, service.EnsureFullTable)
        {
            this.service = service;
            service.EnsureTableColumn = EnsureColumn;
            service.GetDataSet = GetDataSet;
            service.SaveConfiguration = Save;
            service.SetInstance(this);
            // The service only runs SQL and never reads the data set: loading it makes the table.
            LoadConfiguration();
        }

        public HashSet<HeadLine> GetHeadLines(bool All) => service.GetHeadLines(All);
        public void DeleteHeadLine(int HeadLineID) => service.DeleteHeadLine(HeadLineID);
        public void ChangeHeadLine(int HeadLineID, string Content, int Sequence, DateTime ExpireTime) => service.ChangeHeadLine(HeadLineID, Content, Sequence, ExpireTime);

        /// <summary>
        /// The service's insert reads no id back (it returns -1), so the store inserts the
        /// headline itself and returns the new row's id from the same connection.
        /// </summary>
        public int PutHeadLine(string Content, int Sequence, DateTime ExpireTime)
        {
            var cmd = SqlConnect.GetCommand();
            try
            {
                cmd.CommandText = $"Insert into {Tables} (Content,Sequence,ExpireTime) Values (@Content,@Sequence,@ExpireTime); SELECT LAST_INSERT_ID()";
                foreach (var (name, value) in new (string, object)[] { ("@Content", Content), ("@Sequence", Sequence), ("@ExpireTime", ExpireTime) })
                {
                    var para = cmd.CreateParameter();
                    para.ParameterName = name;
                    para.Value = value;
                    cmd.Parameters.Add(para);
                }
                return 转.ToInt(cmd.ExecuteScalar());
            }
            finally
            {
                SqlConnect.DisposeCommand(cmd);
            }
        }
    }
}

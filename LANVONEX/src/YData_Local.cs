/*
 * Keeps the data cache in an XML file that stores schema and rows together. LoadConfiguration
 * fills an empty DataSet from the file and then hands off to the base loader. SaveConfiguration
 * writes the whole DataSet back with its schema.
 */
namespace LANVONEX
{
    using System.Data;
    using System.IO;

    /// <summary>
    /// 本地文件存储的数据缓存类，数据集连同结构保存在以DataName命名的文件中。
    /// </summary>
    public abstract class YData_Local : YData
    {
        /// <summary>
        /// 状态锁死，DataSets与LoadConfiguration互相调用时防止重入
        /// </summary>
        private bool SessionLock = false;

        /// <summary>
        /// 存储文件名
        /// </summary>
        public virtual string FileName { get { return DataName + ".xml"; } }

        public override void LoadConfiguration(bool Reload = false, bool IsInDataSet = false)
        {
            // A nested call made while this one runs returns at once, so it neither recreates
            // _dataSets nor rereads the file.
            if (SessionLock)
                return;
            SessionLock = true;
            try
            {
                if (Reload || _dataSets == null)
                    _dataSets = new DataSet();
                // The file is read only into an empty set, so a populated cache keeps its
                // in-memory rows.
                if (_dataSets.Tables.Count == 0 && File.Exists(FileName))
                    _dataSets.ReadXml(FileName, XmlReadMode.ReadSchema);
                // Reload is passed as false because the set was already replaced here.
                base.LoadConfiguration(false, IsInDataSet);
            }
            catch (System.Exception e)
            {
                // Load failures are logged and swallowed, and a failing logger is swallowed too,
                // so this method does not throw.
                try { Logger.Instance.Log(e.Message + ":" + e.StackTrace); } catch { }
            }
            finally
            {
                SessionLock = false;
            }
        }

        public override void SaveConfiguration()
        {
            DataSets.WriteXml(FileName, XmlWriteMode.WriteSchema);
        }
    }
}

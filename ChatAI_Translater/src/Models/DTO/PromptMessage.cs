using System.Data;

namespace ChatAI_Translater.Models.DTO
{
    /// <summary>
    /// 提示消息
    /// </summary>
    public class PromptMessage
    {
        public PromptMessage()
        {
        }

        /// <summary>
        /// 获取一个新实例
        /// </summary>
        /// <param name="from">基础数据</param>
        public PromptMessage(PromptMessage from)
        {
            // Copies every property. A property added to the class must also be copied here, or
            // copies get its default.
            ColHandle = from.ColHandle;
            SourceMessage = from.SourceMessage;
            TranslatedMessage = from.TranslatedMessage;
            Limit = from.Limit;
            Done = from.Done;
            // Rows are shared, not cloned, so edits through either instance change the same
            // DataRow.
            SourceRow = from.SourceRow;
            TargetRow = from.TargetRow;
            MissionID = from.MissionID;
        }

        /// <summary>
        /// 列编号
        /// 仅用于版本较老的接口调用方式
        /// </summary>
        public int ColHandle { get; set; } = -1;

        /// <summary>
        /// 源消息
        /// </summary>
        public string SourceMessage { get; set; } = "";

        /// <summary>
        /// 已经翻译的消息
        /// </summary>
        public string TranslatedMessage { get; set; } = "";

        /// <summary>
        /// 消息字符上限
        /// </summary>
        public int Limit { get; set; } = -1;

        /// <summary>
        /// 是否已完成翻译
        /// </summary>
        public bool Done { get; set; }

        /// <summary>
        /// 源行对象
        /// 仅用于老版AI对话翻译方式
        /// </summary>
        public DataRow? SourceRow { get; set; }

        /// <summary>
        /// 目标行对象
        /// 仅用于老版AI对话翻译方式
        /// </summary>
        public DataRow? TargetRow { get; set; }

        /// <summary>
        /// 任务号
        /// 仅用于老版AI数据库翻译方式
        /// </summary>
        public int MissionID { get; set; } = -1;
    }

}

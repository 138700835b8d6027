namespace ChatAI_Translater.Models.DTO
{
    /// <summary>
    /// 待翻译列
    /// </summary>
    public class TranslateColumns
    {
        /// <summary>
        /// 列名
        /// </summary>
        public string Name { get; set; } = "";

        /// <summary>
        /// 列字符上限
        /// </summary>
        public int Limit { get; set; }

        /// <summary>
        /// 写入到指定的列（仅限数据库翻译）
        /// </summary>
        public string ToColumn { get; set; } = "";
    }
}

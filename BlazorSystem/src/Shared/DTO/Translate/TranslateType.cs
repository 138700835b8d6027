using System.ComponentModel;

namespace BlazorSystem.Shared.DTO.Translate
{
    /// <summary>
    /// Translation direction; the names stand as they are.
    /// </summary>
    public enum TranslateType
    {
        /// <summary>
        /// 非中文
        /// </summary>
        [Description("非中文")]
        f2c,
        /// <summary>
        /// 中文
        /// </summary>
        [Description("中文")]
        c2f,
        /// <summary>
        /// 其他(消耗大幅度提升)
        /// </summary>
        [Description("其他(消耗大幅度提升)")]
        f2f
    }
}

namespace BlazorSystem.Server.Components
{
    /// <summary>
    /// Named configuration settings stored as strings.
    /// </summary>
    public interface IConfigurations
    {
        /// <summary>
        /// 获取指定配置项的值。如果配置项不存在，则返回空字符串。
        /// </summary>
        /// <param name="itemName">配置项名称。</param>
        /// <returns>配置项的值，如果配置项不存在则返回空字符串。</returns>
        string GetItem(string itemName);

        /// <summary>
        /// 设置指定配置项的值。如果配置项不存在，则会创建新的配置项。
        /// </summary>
        /// <param name="itemName">配置项名称。</param>
        /// <param name="itemValue">要设置的配置项值。</param>
        void SetItem(string itemName, string itemValue);

        /// <summary>
        /// 保存当前的配置设置。
        /// </summary>
        void SaveConfiguration();
    }
}

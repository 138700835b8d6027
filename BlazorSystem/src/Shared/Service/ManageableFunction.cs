namespace BlazorSystem.Shared.Service
{
    /// <summary>
    /// 检查某个方法的权限
    /// </summary>
    public delegate bool FunctionCheckEvent(string UserName, string FunctionName);
    /// <summary>
    /// 检查某个细粒度方法的权限
    /// </summary>
    public delegate bool FunctionOtherCheckEvent(string UserName, string FunctionName, string TypeName);

    /// <summary>
    /// A function whose read, write and other access checks go through events.
    /// </summary>
    public interface ManageableFunction
    {
        /// <summary>
        /// 方法名
        /// </summary>
        string FunctionName { get; }
        /// <summary>
        /// 阅览检查
        /// </summary>
        event FunctionCheckEvent ReadCheck;
        /// <summary>
        /// 编辑检查
        /// </summary>
        event FunctionCheckEvent WriteCheck;
        /// <summary>
        /// Check for a narrower action, identified by type name.
        /// </summary>
        event FunctionOtherCheckEvent OtherCheck;

        /// <summary>
        /// 根据用户ID检查功能权限。
        /// </summary>
        /// <param name="UserName">用户名称。</param>
        /// <returns>如果有权限，则返回 true；否则返回 false。</returns>
        bool CheckRead(string UserName);

        /// <summary>
        /// 根据用户ID检查写入功能权限。
        /// </summary>
        /// <param name="UserName">用户名称。</param>
        /// <returns>如果有权限，则返回 true；否则返回 false。</returns>
        bool CheckWrite(string UserName);


    }

}

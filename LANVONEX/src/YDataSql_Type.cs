namespace LANVONEX
{
    public enum YDataSql_Type
    {
        /// <summary>
        /// 缓存数据，变化需要手动上传数据
        /// 主要用于从服务器获取数据集，查阅数据集，但会由第三方操作修改数据
        /// 这个情况下一般不会于其自动同步，目的是加快数据的读取速度，因为数据存储在缓存中
        /// </summary>
        CachedData,
        /// <summary>
        /// 服务器数据，变化会产生SQL指令或相应操作命令，这样可以控制每个数据成员的行为
        /// 主要用于于关键性的系统的关键参数设置
        /// </summary>
        ServerData,
    }
}

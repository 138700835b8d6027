using System;

namespace BlazorSystem.Shared.Data
{
    /// <summary>
    /// 确保表中存在指定的列
    /// </summary>
    public delegate void EnsureTableColumnEvent(string tableName, string ColumnName, Type dataType);
}

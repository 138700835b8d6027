/*
 * Declares two contracts. One exposes a channel name and a table name. The other is a database
 * connection that offers each kind of query both as a BackgroundWorker with result and error
 * callbacks and as a blocking call. It also has helpers for commands, parameters and choosing a
 * database.
 */
namespace LANVONEX
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Data.Common;

    /// <summary>
    /// 数据接口，描述频道与表名
    /// </summary>
    public interface 数据接口
    {
        /// <summary>
        /// 频道名
        /// </summary>
        string 频道名 { get; }
        /// <summary>
        /// 表名
        /// </summary>
        string 表名 { get; }
    }

    /// <summary>
    /// 数据库连接，提供异步与同步的查询和执行方法
    /// </summary>
    public interface 连接
    {
        /// <summary>
        /// The worker-based methods each take two callbacks built on the AfterRequest delegate: one
        /// typed for the result and one typed for an Exception.
        /// </summary>
        BackgroundWorker FetchTable(string QueryString, AfterRequest<DataTable> afterRequest, AfterRequest<Exception> afterError);
        BackgroundWorker FetchObject(string QueryString, AfterRequest<object> afterRequest, AfterRequest<Exception> afterError);
        BackgroundWorker Execute(string QueryString, AfterRequest<int> afterRequest, AfterRequest<Exception> afterError);
        BackgroundWorker FetchSet(string QueryString, string[] Tables, AfterRequest<DataSet> afterRequest, AfterRequest<Exception> afterError);
        DataTable Fill(string QueryString);
        DataSet Fill(string QueryString, string[] TableNames);
        int ExecuteNonQuery(string Query);
        object Scalar(string Query);
        DbCommand GetCommand();
        void DisposeCommand(DbCommand dbCommand);
        DbParameter GetParameter();
        void SetDB(string selectedDbName);
    }
}

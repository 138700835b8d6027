/*
 * Wraps a MySQL connection string and runs SQL text against it, either on a BackgroundWorker with
 * success and error callbacks or synchronously with errors logged. The string is either built by
 * MakeConnectionString from parts it stores, so SetDB can later rebuild it for another database,
 * or passed in whole. Most query methods open a new MySqlConnection and dispose it when done.
 * ApplyCommand and GetCommand instead leave the connection open until DisposeCommand is called
 * with the command. The asynchronous methods share one shape: DoWork stores either the result or
 * the caught exception in e.Result, and RunWorkerCompleted picks the callback from that value's
 * type.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using MySql.Data.MySqlClient;

namespace LANVONEX
{
    public class MySql连接 : 连接
    {
        /// <summary>
        /// Connection string read by every query method. It stays empty until a constructor or
        /// MakeConnectionString sets it, and while it is empty the asynchronous methods do nothing.
        /// </summary>
        string ConnectionString = string.Empty;
        /// <summary>
        /// Copy of the timeout written by MakeConnectionString; the timeout the driver uses is the
        /// one embedded in ConnectionString.
        /// </summary>
        int ConnectTimeout = 15;

        /// <summary>
        /// Takes a ready-made string as is. The separate parts below stay empty, so calling SetDB
        /// after this constructor rebuilds a string with a blank server, user and password.
        /// </summary>
        public MySql连接(string ConnectionString)
        {
            this.ConnectionString = ConnectionString;
        }

        /// <summary>
        /// Leaves ConnectionString empty, so MakeConnectionString must run before any query.
        /// Otherwise the asynchronous methods return an unstarted worker and the synchronous ones
        /// log the failed open and return their default.
        /// </summary>
        public MySql连接()
        {
        }

        public MySql连接(string ServerIP, string ServerPort, string UserName, string Password, string Database = "", int ConnectTimeout = 15, string ApplicationName = "WebAPIServer")
        {
            MakeConnectionString(ServerIP, ServerPort, UserName, Password, Database, ConnectTimeout, ApplicationName);
        }

        /// <summary>
        /// Parts remembered from the last MakeConnectionString call, so SetDB can rebuild the
        /// string with only the database changed.
        /// </summary>
        string serverIp = "";
        string serverPort = "";
        string userName = "";
        string password = "";
        string database = "";
        int connectTimeout = 15;

        /// <summary>
        /// Port and Database are left out when null or empty, which lets the driver use its
        /// defaults. For example, ServerIP "db1", ServerPort "", UserName "app", Password "pw",
        /// Database "" and ConnectTimeout 15 give "Server=db1;User ID=app;Password=pw;Connect
        /// Timeout=15;".
        /// </summary>
        public void MakeConnectionString(string ServerIP, string ServerPort, string UserName, string Password, string Database = "", int ConnectTimeout = 15, string ApplicationName = "WebAPIServer")
        {
            serverIp = ServerIP;
            serverPort = ServerPort;
            userName = UserName;
            password = Password;
            database = Database;
            connectTimeout = ConnectTimeout;

            // Starting from empty makes a rebuild replace the previous string rather than append
            // to it.
            ConnectionString = string.Empty;
            ConnectionString += "Server=" + serverIp + ";";
            if (!string.IsNullOrEmpty(serverPort))
            {
                ConnectionString += "Port=" + serverPort + ";";
            }
            ConnectionString += "User ID=" + userName + ";";
            ConnectionString += "Password=" + password + ";";
            if (!string.IsNullOrEmpty(database))
            {
                ConnectionString += "Database=" + database + ";";
            }
            ConnectionString += "Connect Timeout=" + connectTimeout.ToString() + ";";

            this.ConnectTimeout = connectTimeout;
        }

        /// <summary>
        /// Passing an empty name drops the Database key, so the next connection opens with no
        /// default database.
        /// </summary>
        public void SetDB(string selectedDbName)
        {
            MakeConnectionString(serverIp, serverPort, userName, password, selectedDbName, connectTimeout, "WebAPIServer");
        }

        /// <summary>
        /// The connection opened here is not disposed by this method; the caller owns it and must
        /// release it through DisposeCommand. If Open throws, the exception goes straight to the
        /// caller.
        /// </summary>
        public MySqlCommand ApplyCommand()
        {
            var dbConnection = new MySqlConnection(ConnectionString);
            dbConnection.Open();
            return dbConnection.CreateCommand();
        }

        /// <summary>
        /// Runs a non-query statement off the calling thread and reports either the affected-row
        /// count through afterRequest or the exception through afterError. The worker is already
        /// started when it is returned. When ConnectionString is empty, it comes back unstarted and
        /// neither callback ever runs.
        /// </summary>
        public BackgroundWorker Execute(string QueryString, AfterRequest<int> afterRequest, AfterRequest<Exception> afterError)
        {
            var backgroundWorker = new BackgroundWorker();

            if (string.IsNullOrEmpty(ConnectionString))
            {
                return backgroundWorker;
            }

            try
            {
                // DoWork runs on a thread-pool thread. Errors are caught and placed in e.Result
                // instead of being rethrown, because an exception escaping DoWork would make
                // reading e.Result in the completed handler throw.
                backgroundWorker.DoWork += (s, e) =>
                {
                    Exception error = null;
                    // Only read when no exception occurred, so the -1 is never reported.
                    int modified = -1;
                    try
                    {
                        using (var dbConnection = new MySqlConnection(ConnectionString))
                        {
                            dbConnection.Open();
                            using (var command = dbConnection.CreateCommand())
                            {
                                command.CommandText = QueryString;
                                modified = command.ExecuteNonQuery();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }

                    if (error != null)
                    {
                        e.Result = error;
                        return;
                    }

                    e.Result = modified;
                    return;
                };
                // RunWorkerCompleted runs on the synchronization context captured by
                // RunWorkerAsync. When the call comes from a Windows Forms thread, that is the UI
                // thread, so the callbacks can touch controls.
                backgroundWorker.RunWorkerCompleted += (s, e) =>
                {
                    try
                    {
                        // e.Result holds either the exception from DoWork or the row count, and
                        // the type test with 工.源头一致吗 decides which callback receives it.
                        if (e.Result != null && 工.源头一致吗(e.Result.GetType(), typeof(Exception)))
                        {
                            Exception getResult = e.Result as Exception;
                            if (getResult != null)
                            {
                                afterError.Invoke(getResult);
                            }
                        }
                        else
                        {
                            // An exception thrown by the conversion or by afterRequest itself is
                            // passed to afterError by the catch below.
                            int getResult = 工.转.ToInt(e.Result);
                            afterRequest.Invoke(getResult);
                        }
                    }
                    catch (Exception ex)
                    {
                        afterError.Invoke(ex);
                    }
                };
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                // Only errors from wiring or starting the worker land here. They are logged rather
                // than sent to afterError, and a failure of the logger is swallowed so the method
                // still returns the worker.
                try
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                }
                catch { }
            }

            return backgroundWorker;
        }

        /// <summary>
        /// Same flow as Execute but with ExecuteScalar. afterRequest gets the first column of the
        /// first row, which is null when the query returns no rows and DBNull.Value when that cell
        /// is SQL NULL.
        /// </summary>
        public BackgroundWorker FetchObject(string QueryString, AfterRequest<object> afterRequest, AfterRequest<Exception> afterError)
        {
            var backgroundWorker = new BackgroundWorker();

            if (string.IsNullOrEmpty(ConnectionString))
            {
                return backgroundWorker;
            }

            try
            {
                backgroundWorker.DoWork += (s, e) =>
                {
                    Exception error = null;
                    object queryResult = null;
                    try
                    {
                        using (var dbConnection = new MySqlConnection(ConnectionString))
                        {
                            dbConnection.Open();
                            using (var command = dbConnection.CreateCommand())
                            {
                                command.CommandText = QueryString;
                                queryResult = command.ExecuteScalar();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }

                    if (error != null)
                    {
                        e.Result = error;
                        return;
                    }

                    e.Result = queryResult;
                    return;
                };
                backgroundWorker.RunWorkerCompleted += (s, e) =>
                {
                    try
                    {
                        if (e.Result != null && 工.源头一致吗(e.Result.GetType(), typeof(Exception)))
                        {
                            Exception getResult = e.Result as Exception;
                            if (getResult != null)
                            {
                                afterError.Invoke(getResult);
                            }
                        }
                        else
                        {
                            // There is no type filter here, so any non-exception value, null
                            // included, reaches afterRequest.
                            afterRequest.Invoke(e.Result);
                        }
                    }
                    catch (Exception ex)
                    {
                        afterError.Invoke(ex);
                    }
                };
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                try
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                }
                catch { }
            }

            return backgroundWorker;
        }

        /// <summary>
        /// Reads every result set of QueryString into one DataSet. Tables names the tables in the
        /// order the result sets arrive, so "SELECT ...; SELECT ..." with {"a","b"} yields tables a
        /// and b.
        /// </summary>
        public BackgroundWorker FetchSet(string QueryString, string[] Tables, AfterRequest<DataSet> afterRequest, AfterRequest<Exception> afterError)
        {
            var backgroundWorker = new BackgroundWorker();

            if (string.IsNullOrEmpty(ConnectionString))
            {
                return backgroundWorker;
            }

            try
            {
                backgroundWorker.DoWork += (s, e) =>
                {
                    Exception error = null;
                    DataSet queryResult = null;
                    try
                    {
                        using (var dbConnection = new MySqlConnection(ConnectionString))
                        {
                            dbConnection.Open();
                            using (var command = dbConnection.CreateCommand())
                            {
                                queryResult = new DataSet();
                                command.CommandText = QueryString;
                                using (var reader = command.ExecuteReader())
                                {
                                    // OverwriteChanges sets both the current and original row
                                    // values to what was read, so the loaded rows start out
                                    // unchanged.
                                    queryResult.Load(reader, LoadOption.OverwriteChanges, Tables);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }

                    if (error != null)
                    {
                        e.Result = error;
                        return;
                    }

                    e.Result = queryResult;
                    return;
                };
                backgroundWorker.RunWorkerCompleted += (s, e) =>
                {
                    try
                    {
                        if (e.Result != null && 工.源头一致吗(e.Result.GetType(), typeof(Exception)))
                        {
                            Exception getResult = e.Result as Exception;
                            if (getResult != null)
                            {
                                afterError.Invoke(getResult);
                            }
                        }
                        else
                        {
                            // DoWork stores a DataSet whenever it caught no exception, so this
                            // null check only guards the cast.
                            DataSet getResult = e.Result as DataSet;
                            if (getResult != null)
                            {
                                afterRequest.Invoke(getResult);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        afterError.Invoke(ex);
                    }
                };
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                try
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                }
                catch { }
            }

            return backgroundWorker;
        }

        /// <summary>
        /// Single-table variant of FetchSet. MySqlDataAdapter.Fill loads the first result set of
        /// the query into a new DataTable, which is then passed to afterRequest.
        /// </summary>
        public BackgroundWorker FetchTable(string QueryString, AfterRequest<DataTable> afterRequest, AfterRequest<Exception> afterError)
        {
            var backgroundWorker = new BackgroundWorker();

            if (string.IsNullOrEmpty(ConnectionString))
            {
                return backgroundWorker;
            }

            try
            {
                backgroundWorker.DoWork += (s, e) =>
                {
                    Exception error = null;
                    DataTable queryResult = null;
                    try
                    {
                        using (var dbConnection = new MySqlConnection(ConnectionString))
                        {
                            dbConnection.Open();
                            using (var command = dbConnection.CreateCommand())
                            {
                                queryResult = new DataTable();
                                command.CommandText = QueryString;
                                // The adapter uses the connection already opened above, so Fill
                                // leaves it open and the surrounding using blocks close it.
                                using (var adapter = new MySqlDataAdapter(command))
                                {
                                    adapter.Fill(queryResult);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }

                    if (error != null)
                    {
                        e.Result = error;
                        return;
                    }

                    e.Result = queryResult;
                    return;
                };
                backgroundWorker.RunWorkerCompleted += (s, e) =>
                {
                    try
                    {
                        if (e.Result != null && 工.源头一致吗(e.Result.GetType(), typeof(Exception)))
                        {
                            Exception getResult = e.Result as Exception;
                            if (getResult != null)
                            {
                                afterError.Invoke(getResult);
                            }
                        }
                        else
                        {
                            DataTable getResult = e.Result as DataTable;
                            if (getResult != null)
                            {
                                afterRequest.Invoke(getResult);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        afterError.Invoke(ex);
                    }
                };
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                try
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                }
                catch { }
            }

            return backgroundWorker;
        }

        /// <summary>
        /// Synchronous counterpart of FetchObject that blocks the caller. Any failure is logged
        /// together with the query text and null is returned, the same value a query with no rows
        /// gives.
        /// </summary>
        public object Scalar(string Query)
        {
            object result = null;
            try
            {
                using (var dbConnection = new MySqlConnection(ConnectionString))
                {
                    dbConnection.Open();
                    using (var command = dbConnection.CreateCommand())
                    {
                        command.CommandText = Query;
                        result = command.ExecuteScalar();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex.Message + ":" + ex.StackTrace + ":" + Query);
            }
            return result;
        }

        /// <summary>
        /// Blocks until the statement finishes. It returns the affected-row count, or -1 after
        /// logging when opening or executing fails.
        /// </summary>
        public int ExecuteNonQuery(string Query)
        {
            int result = -1;
            try
            {
                using (var dbConnection = new MySqlConnection(ConnectionString))
                {
                    dbConnection.Open();
                    using (var command = dbConnection.CreateCommand())
                    {
                        command.CommandText = Query;
                        result = command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex.Message + ":" + ex.StackTrace + ":" + Query);
            }
            return result;
        }

        /// <summary>
        /// On failure, the exception and query are logged and the DataTable created up front is
        /// still returned. That table is empty when the error came before any row was loaded, so
        /// callers receive a table in every case.
        /// </summary>
        public DataTable Fill(string Query)
        {
            DataTable result = new DataTable();
            try
            {
                using (var dbConnection = new MySqlConnection(ConnectionString))
                {
                    dbConnection.Open();
                    using (var command = dbConnection.CreateCommand())
                    {
                        command.CommandText = Query;
                        using (var adapter = new MySqlDataAdapter(command))
                        {
                            adapter.Fill(result);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex.Message + ":" + ex.StackTrace + ":" + Query);
            }
            return result;
        }

        /// <summary>
        /// Loads the result sets into a scratch DataSet, then copies each table into result. The
        /// copy is needed because a DataTable can belong to only one DataSet, so adding ds's tables
        /// to result directly would throw.
        /// </summary>
        public DataSet Fill(string Query, string[] TableNames)
        {
            DataSet result = new DataSet();
            try
            {
                using (var dbConnection = new MySqlConnection(ConnectionString))
                {
                    dbConnection.Open();
                    using (var command = dbConnection.CreateCommand())
                    {
                        DataSet ds = new DataSet();
                        command.CommandText = Query;
                        using (var reader = command.ExecuteReader())
                        {
                            ds.Load(reader, LoadOption.PreserveChanges, TableNames);
                            foreach (DataTable item in ds.Tables)
                            {
                                // Copy carries the schema and rows, and the name is assigned again
                                // so the table in result keeps the name given during the load.
                                DataTable itemCopy = item.Copy();
                                itemCopy.TableName = item.TableName;
                                result.Tables.Add(itemCopy);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex.Message + ":" + ex.StackTrace + ":" + Query);
            }
            return result;
        }

        /// <summary>
        /// Exposes ApplyCommand through the provider-neutral DbCommand type. The returned command's
        /// connection is already open and must be released with DisposeCommand.
        /// </summary>
        public DbCommand GetCommand()
        {
            return ApplyCommand();
        }

        /// <summary>
        /// Returns an input parameter typed as a variable-length string. The caller still has to
        /// set its name and value and add it to a command.
        /// </summary>
        public DbParameter GetParameter()
        {
            var dbParameter = new MySqlParameter();
            dbParameter.DbType = System.Data.DbType.String;
            dbParameter.MySqlDbType = MySqlDbType.VarString;
            dbParameter.SourceVersion = System.Data.DataRowVersion.Default;
            dbParameter.Direction = System.Data.ParameterDirection.Input;
            return dbParameter;
        }

        /// <summary>
        /// Disposes the connection before the command, which closes the connection ApplyCommand
        /// opened. The null-conditional calls make a null command, or a command without a
        /// connection, a no-op.
        /// </summary>
        public void DisposeCommand(DbCommand dbCommand)
        {
            dbCommand?.Connection?.Dispose();
            dbCommand?.Dispose();
        }
    }
}

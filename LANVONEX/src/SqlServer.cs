/*
 * Runs SQL against SQL Server through a small pool of open connections, and gives each query its
 * own transaction on a connection that holds no other tracked transaction. Every query path starts
 * in ApplyCommand, whose transaction getter reuses or opens a connection and begins a transaction
 * on it. Disposing the command raises Disposed, and _Comm_Disposed hands the transaction to the
 * setter, which commits it if still tracked, drops it and disposes it. The blocking methods commit
 * or roll back themselves. The callback methods start the async query on the caller's thread and
 * report through a polling Thread, a TaskScheduler or a BackgroundWorker. The pool dictionaries
 * and removal queues are shared by all of these and guarded only by the IsGettingTransaction flag
 * inside the property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Data.Common;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Linq;

namespace LANVONEX
{
    /// <summary>
    /// Holds the connection string, the connection pool and the list of open transactions. Of the
    /// members shown, only the transaction getter opens a new connection; every other member
    /// reaches the pool through ApplyCommand.
    /// </summary>
    public class SqlServer连接 : 连接
    {
        /// <summary>
        /// 0 while no transaction lookup or release is running, 1 while one is. The getter and
        /// setter set it with Interlocked.CompareExchange and reset it by plain assignment on their
        /// exit paths.
        /// </summary>
        int IsGettingTransaction = 0;
        /// <summary>
        /// Either built by MakeConnectionString or given whole to the first constructor. Each new
        /// pooled connection is opened with whatever value it holds at that moment.
        /// </summary>
        string ConnectionString = string.Empty;
        /// <summary>
        /// Age limit in seconds for tracked transactions, read by IsConnectionInTrans.
        /// MakeConnectionString keeps it equal to the connect timeout written into the string; the
        /// string-only constructor leaves it at 15.
        /// </summary>
        int ConnectTimeout = 15;
        /// <summary>
        /// Pooled connections, each mapped to the time it was added or last given a transaction.
        /// </summary>
        Dictionary<SqlConnection, DateTime> _connlist = new();
        /// <summary>
        /// Transactions handed out and not yet released, each mapped to the time it was begun. A
        /// connection that owns an entry here is treated as busy and is not given another
        /// transaction.
        /// </summary>
        Dictionary<SqlTransaction, DateTime> _translist = new();
        /// <summary>
        /// The parts last passed to MakeConnectionString, kept so SetDB can rebuild the string with
        /// another database. The string-only and parameterless constructors leave them empty.
        /// </summary>
        string serverIp = "";
        string serverPort = "";
        string userName = "";
        string password = "";
        string database = "";
        /// <summary>
        /// Lower-case copy of the timeout, passed back into MakeConnectionString by SetDB.
        /// </summary>
        int connectTimeout = 15;
        /// <summary>
        /// Connections and transactions waiting to be dropped from _connlist and _translist. They
        /// are found while those dictionaries are being enumerated, and removing from a Dictionary
        /// during its foreach throws. The removals are therefore deferred to the start of the next
        /// getter call.
        /// </summary>
        Dictionary<SqlConnection, DateTime> ToRemoveConn = new();
        Dictionary<SqlTransaction, DateTime> ToRemoveTrans = new();
        /// <summary>
        /// Takes a finished connection string as is. The remembered parts stay empty, so a later
        /// SetDB rebuilds from empty server, user and password values.
        /// </summary>
        public SqlServer连接(string ConnectionString)
        {
            this.ConnectionString = ConnectionString;
        }
        /// <summary>
        /// Leaves ConnectionString empty. MakeConnectionString has to run before the first query,
        /// because the getter would otherwise try to open a connection with an empty string and
        /// throw to the caller of ApplyCommand.
        /// </summary>
        public SqlServer连接()
        {
        }
        /// <summary>
        /// Builds the connection string right away from its parts. Database and ConnectTimeout are
        /// optional and default to "" and 15.
        /// </summary>
        public SqlServer连接(string ServerIP, string ServerPort, string UserName, string Password, string Database = "", int ConnectTimeout = 15)
        {
            MakeConnectionString(ServerIP, ServerPort, UserName, Password, Database, ConnectTimeout);
        }
        /// <summary>
        /// Builds a SQL Server connection string and remembers each part. For example, ("host",
        /// "1433", "u", "p", "db", 15) gives "Connect Timeout=15;Server=host,1433;User
        /// ID=u;Password=p;Initial Catalog=db;Application Name=" followed by the product name. With
        /// an empty port, the server is written without ",port". With an empty database, Initial
        /// Catalog is left out. Application Name is always last.
        /// </summary>
        public void MakeConnectionString(string ServerIP, string ServerPort, string UserName, string Password, string Database = "", int ConnectTimeout = 15)
        {
            // The parts are stored before the string is built, so SetDB can later change only the
            // database and reuse the rest.
            serverIp = ServerIP;
            serverPort = ServerPort;
            userName = UserName;
            password = Password;
            database = Database;
            connectTimeout = ConnectTimeout;

            // The string is rebuilt from empty on every call, so a database or port from an
            // earlier call never lingers.
            ConnectionString = string.Empty;
            ConnectionString += "Connect Timeout=" + ConnectTimeout + ";";
            ConnectionString += "Server=" + ServerIP;
            // With port "1433" the server part reads "Server=host,1433;". A null or empty port
            // writes just "Server=host;".
            if (!string.IsNullOrEmpty(ServerPort))
            {
                ConnectionString += "," + ServerPort + ";";
            }
            else
            {
                ConnectionString += ";";
            }
            ConnectionString += "User ID=" + UserName + ";";
            ConnectionString += "Password=" + Password + ";";
            if (!string.IsNullOrEmpty(Database))
            {
                ConnectionString += "Initial Catalog=" + Database + ";";
            }
            // The application name is taken from the WinForms product name, so it needs no
            // parameter.
            ConnectionString += "Application Name=" + System.Windows.Forms.Application.ProductName;
            // Keeps the transaction age limit in step with the connect timeout. With 30, a
            // transaction older than 30 s is committed and queued for removal at the next scan in
            // IsConnectionInTrans.
            this.ConnectTimeout = ConnectTimeout;

        }
        /// <summary>
        /// 设置默认数据库
        /// </summary>
        public void SetDB(string selectedDbName)
        {
            // Only the connection string changes here. At the next transaction lookup, pooled idle
            // connections whose Database differs from selectedDbName are disposed and dropped, so
            // later queries land on new connections opened to the new database.
            MakeConnectionString(serverIp, serverPort, userName, password, selectedDbName, connectTimeout);
        }
        // 处理连接
        void DisposeCon(SqlConnection con)
        {
            // Close and Dispose are guarded separately, so a failing Close still lets Dispose run.
            // Errors from either are ignored.
            try
            {
                con.Close();
            }
            catch { }
            try
            {
                con.Dispose();
            }
            catch { }

        }
        /// <summary>
        /// Returns true when any tracked transaction is on con. It also commits stale transactions
        /// as a side effect: with ConnectTimeout 15, a transaction begun 20 s ago has CommitAsync
        /// started and is queued in ToRemoveTrans. It still counts as holding its connection in
        /// this call, so that connection is only freed after the next getter call drains the queue.
        /// </summary>
        bool IsConnectionInTrans(SqlConnection con)
        {
            bool res = false;
            try
            {
                if (_translist != null && _translist.Count > 0)
                {
                    foreach (KeyValuePair<SqlTransaction, DateTime> ts in _translist)
                    {
                        if ((DateTime.Now - ts.Value).TotalSeconds > this.ConnectTimeout)
                        {
                            ts.Key.CommitAsync();
                            // The getter calls this method once per Open connection, and each call
                            // walks every transaction. Checking first keeps a stale transaction
                            // from being added twice, which would throw on the duplicate key.
                            if (!ToRemoveTrans.Contains(ts))
                            {
                                ToRemoveTrans.Add(ts.Key, ts.Value);
                            }
                            if (ts.Key.Connection == con)
                            {
                                res = true;
                            }
                        }
                        else if (ts.Key.Connection != null)
                        {
                            if (ts.Key.Connection == con)
                            {
                                res = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                res = true;
            }
            return res;
        }
        /// <summary>
        /// The getter hands out a new transaction on a pooled connection, and the setter releases
        /// one. Callers reach it through ApplyCommand and _Comm_Disposed. Each get should be
        /// matched by a set; otherwise the connection stays busy in _translist until its
        /// transaction passes the age limit and IsConnectionInTrans commits it.
        /// </summary>
        SqlTransaction transaction
        {
            get
            {
                // Re-entry guard. While one lookup is running, a second caller pumps Windows
                // messages, sleeps 50 ms and calls the getter again until the flag is cleared. The
                // flag has to be cleared on every exit path.
                if (Interlocked.CompareExchange(ref IsGettingTransaction, 1, 0) != 0)
                {
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                    // The retry is a recursive call, not a loop, so each 50 ms wait adds a stack
                    // frame. DoEvents also lets other UI handlers run, including ones that query
                    // again, before the flag is checked again.
                    return transaction;
                }
                SqlTransaction? trans = null;
                // Drains the entries queued during the previous call, now that its enumeration of
                // the dictionaries has finished.
                if (ToRemoveConn.Count > 0)
                {
                    foreach (KeyValuePair<SqlConnection, DateTime> co in ToRemoveConn)
                    {
                        try
                        {
                            _connlist.Remove(co.Key);
                        }
                        catch { }
                    }
                    ToRemoveConn.Clear();
                }
                if (ToRemoveTrans.Count > 0)
                {
                    foreach (KeyValuePair<SqlTransaction, DateTime> ts in ToRemoveTrans)
                    {
                        try
                        {
                            _translist.Remove(ts.Key);
                        }
                        catch { }
                    }
                    ToRemoveTrans.Clear();
                }
                // Stays default when no connection is chosen, and is only read when trans is set.
                KeyValuePair<SqlConnection, DateTime> con = new KeyValuePair<SqlConnection, DateTime>();
                // Scans the connections in dictionary order. Closed or Broken ones, and Open ones
                // not in a transaction whose database does not match, are disposed and queued for
                // removal. Connecting, Executing and Fetching ones are skipped. The first Open one
                // that is not in a transaction, and whose database matches, gets a new transaction.
                foreach (KeyValuePair<SqlConnection, DateTime> co in _connlist)
                {
                    // The switch has no case for Open, so only Open connections fall through to
                    // the transaction check below.
                    ConnectionState cs = co.Key.State;
                    switch (cs)
                    {
                        case ConnectionState.Closed:
                        case ConnectionState.Broken:
                            DisposeCon(co.Key);
                            ToRemoveConn.Add(co.Key, co.Value);
                            continue;
                        case ConnectionState.Connecting:
                        case ConnectionState.Executing:
                        case ConnectionState.Fetching:
                            continue;
                    }
                    // With database null or empty, any idle Open connection is taken. Otherwise
                    // the connection's current Database must equal it exactly, as last set through
                    // MakeConnectionString or SetDB.
                    if (!IsConnectionInTrans(co.Key))
                    {
                        if (database == null || database == "" || co.Key.Database == database)
                        {
                            try
                            {
                                // If BeginTransaction throws, the error is logged and the scan
                                // moves on to the next connection. The connection that failed
                                // stays in the pool.
                                trans = co.Key.BeginTransaction();
                                con = co;
                                break;
                            }
                            catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }

                        }
                        else
                        {
                            DisposeCon(co.Key);
                            ToRemoveConn.Add(co.Key, co.Value);
                        }
                    }
                }
                // A connection was chosen, so its pool time is refreshed to now.
                if (trans != null)
                {
                    if (_connlist.ContainsKey(con.Key))
                    {
                        _connlist[con.Key] = DateTime.Now;
                    }
                    if (_translist.ContainsKey(trans))
                    {
                        _translist[trans] = DateTime.Now;
                    }
                }
                else if (trans == null)
                {
                    // No usable connection was found. A new one is opened and added to the pool,
                    // and the getter then calls itself, finds the new connection Open and idle,
                    // and begins the transaction on it. If Open throws, the flag is cleared and
                    // the exception goes to the caller of ApplyCommand.
                    SqlConnection newcon;
                    try
                    {
                        newcon = new SqlConnection(ConnectionString);
                        newcon.Open();
                    }
                    catch (Exception ex) { IsGettingTransaction = 0; throw ex; }
                    _connlist.Add(newcon, DateTime.Now);
                    // The flag must be cleared before the recursive call, which passes through the
                    // same CompareExchange and would otherwise only wait and retry.
                    IsGettingTransaction = 0;
                    return transaction;
                }
                // From here on the connection counts as busy, until the setter removes this entry
                // or the entry ages past ConnectTimeout.
                _translist.Add(trans, DateTime.Now);
                IsGettingTransaction = 0;
                return trans;
            }
            // Releases a transaction. If it is still tracked, CommitAsync is started and the entry
            // is removed. It is disposed either way, so one already dropped after ageing is only
            // disposed.
            set
            {
                // Same guard as the getter: a caller that finds the flag set waits 50 ms and
                // assigns again.
                if (Interlocked.CompareExchange(ref IsGettingTransaction, 1, 0) != 0)
                {
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                    transaction = value;
                    return;
                }
                // A null value throws inside this try. The error is logged and the flag is still
                // cleared below.
                try
                {
                    if (_translist != null && _translist.Count > 0)
                    {
                        if (_translist.ContainsKey(value))
                        {
                            value.CommitAsync();
                            _translist.Remove(value);
                        }
                    }
                    value.Dispose();
                    // Blocks until pending finalizers have run, and only then is the flag
                    // released.
                    GC.WaitForPendingFinalizers();
                }
                catch (Exception ex)
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                }
                IsGettingTransaction = 0;
            }
        }
        /// <summary>
        /// Builds a command bound to a fresh transaction from the getter and to that transaction's
        /// pooled connection. Disposing the command fires Disposed, which releases the transaction
        /// through the setter. A command that is never disposed keeps its connection busy until the
        /// age limit. Because the method is declared new, a call through a 连接-typed reference binds
        /// to the inherited member, not to this one.
        /// </summary>
        public new SqlCommand ApplyCommand()
        {
            // The property is read once into a local, because each read of it begins another
            // transaction.
            var transaction = this.transaction;
            SqlCommand Comm = new SqlCommand
            {
                Connection = transaction.Connection,
                Transaction = transaction,

            };
            Comm.Disposed += _Comm_Disposed;
            return Comm;
        }

        /// <summary>
        /// Handles only an object whose exact type is SqlCommand and whose Transaction is set. The
        /// setter commits the transaction if still tracked, removes it and disposes it; the Dispose
        /// on the next line then acts on the same object again.
        /// </summary>
        private void _Comm_Disposed(object? sender, EventArgs e)
        {
            if (sender != null && sender.GetType() == typeof(SqlCommand) && ((SqlCommand)sender).Transaction != null)
            {
                this.transaction = ((SqlCommand)sender).Transaction;
                ((SqlCommand)sender).Transaction?.Dispose();
            }
        }

        /// <summary>
        /// Runs Query in its own transaction and commits it. On any error it logs, rolls back and
        /// returns null, so null can mean a failure as well as an empty result. Leaving the using
        /// block disposes the command, which releases the transaction through _Comm_Disposed.
        /// </summary>
        public object? Scalar(string Query)
        {
            object? Result = null;
            using (SqlCommand Comm = ApplyCommand())
            {
                try
                {
                    // The text goes to the server exactly as given, with no parameters.
                    Comm.CommandText = Query;
                    Result = Comm.ExecuteScalar();
                    if (Comm.Transaction != null)
                    {
                        Comm.Transaction.Commit();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                    if (Comm.Transaction != null)
                    {
                        Comm.Transaction.Rollback();
                    }
                }
            }
            return Result;
        }
        /// <summary>
        /// Same flow as Scalar. It returns 0 on failure, and callers cannot tell that from zero
        /// rows affected.
        /// </summary>
        public int ExecuteNonQuery(string Query)
        {
            int Result = 0;
            using (SqlCommand Comm = ApplyCommand())
            {
                try
                {
                    Comm.CommandText = Query;
                    Result = Comm.ExecuteNonQuery();
                    if (Comm.Transaction != null)
                    {
                        Comm.Transaction.Commit();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                    if (Comm.Transaction != null)
                    {
                        Comm.Transaction.Rollback();
                    }
                }
            }
            return Result;
        }
        /// <summary>
        /// Same flow, loading one result set into a new DataTable. If ExecuteReader throws, an
        /// empty table is returned.
        /// </summary>
        public DataTable Fill(string Query)
        {
            DataTable Result = new DataTable();
            using (SqlCommand Comm = ApplyCommand())
            {
                try
                {
                    Comm.CommandText = Query;
                    var dr = Comm.ExecuteReader();
                    // All rows are read before the commit on the next lines runs.
                    Result.Load(dr);
                    if (Comm.Transaction != null)
                    {
                        Comm.Transaction.Commit();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                    if (Comm.Transaction != null)
                    {
                        Comm.Transaction.Rollback();
                    }
                }
            }
            return Result;
        }
        /// <summary>
        /// Maps the result sets to TableNames in order: for a query with two SELECTs and {"A","B"},
        /// the first set becomes table A and the second table B. Each loaded table is copied into
        /// Result under its name. Copying only starts after Load, so if Load throws, Result has no
        /// tables.
        /// </summary>
        public DataSet Fill(string Query, string[] TableNames)
        {
            DataSet Result = new DataSet();
            using (SqlCommand Comm = ApplyCommand())
            {
                try
                {
                    Comm.CommandText = Query;
                    var dr = Comm.ExecuteReader();
                    DataSet dts = new DataSet();
                    dts.Load(dr, LoadOption.PreserveChanges, TableNames);
                    foreach (DataTable dt in dts.Tables)
                    {
                        var NewDt = dt.Copy();
                        NewDt.TableName = dt.TableName;
                        Result.Tables.Add(NewDt);
                    }
                    if (Comm.Transaction != null)
                    {
                        Comm.Transaction.Commit();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                    if (Comm.Transaction != null)
                    {
                        Comm.Transaction.Rollback();
                    }
                }
            }
            return Result;
        }
        /// <summary>
        /// Starts the scalar query and returns at once with a thread that waits for it and then
        /// calls postAction or postExcept on CurrentWindow's UI thread. Nothing here commits. The
        /// commit happens when Comm.Dispose fires _Comm_Disposed and the setter commits the tracked
        /// transaction. Returns null only if setting up the query throws.
        /// </summary>
        public Thread? Scalar(string Query, Form CurrentWindow, PostScalar postAction, PostException postExcept)
        {
            // ApplyCommand is outside the try, so a failure to get a connection throws to the
            // caller instead of returning null.
            var Comm = ApplyCommand();
            try
            {
                Comm.CommandText = Query;
                // The query starts here on the caller's thread; the new thread only waits for it
                // to end.
                Task<object?> result = Comm.ExecuteScalarAsync();
                Thread pollThread = new(() =>
                {
                    try
                    {
                        // Waits in 1 ms sleeps until the task leaves its running states.
                        while ((!result.IsFaulted && !result.IsCanceled && !result.IsCompleted && !result.IsCompletedSuccessfully))
                        {
                            Thread.Sleep(1);
                        }
                        if (result.IsFaulted)
                        {
                            // If the window is null or already disposed, no callback runs and Comm
                            // is never disposed. Its transaction then keeps the connection busy
                            // until the age limit.
                            if (CurrentWindow != null && !CurrentWindow.IsDisposed)
                            {
                                // Invoke blocks the polling thread until the UI thread has run the
                                // delegate. Comm is disposed there, which releases the transaction
                                // on the UI thread before the callback runs. The real exception is
                                // replaced by one with a fixed message.
                                CurrentWindow.Invoke(() =>
                                {
                                    try
                                    {
                                        Comm.Dispose();
                                        postExcept(new Exception("失败"));
                                    }
                                    catch { }
                                });
                            }
                        }
                        else if (result.IsCanceled)
                        {
                            if (CurrentWindow != null && !CurrentWindow.IsDisposed)
                            {
                                CurrentWindow.Invoke(() =>
                                {
                                    try
                                    {
                                        Comm.Dispose();
                                        postExcept(new Exception("取消"));
                                    }
                                    catch { }
                                });
                            }
                        }
                        else if (result.IsCompleted || result.IsCompletedSuccessfully)
                        {
                            if (CurrentWindow != null && !CurrentWindow.IsDisposed)
                            {
                                CurrentWindow.Invoke(() =>
                                {
                                    try
                                    {
                                        Comm.Dispose();
                                        // Reached only after the faulted and canceled checks, so
                                        // reading Result does not throw here. For a query that
                                        // returns no rows it is null.
                                        postAction(result.Result);
                                    }
                                    catch { }
                                });
                            }
                        }
                    }
                    catch { }
                });
                // A new Thread is a foreground thread by default, so it keeps the process alive
                // while it waits.
                pollThread.Start();
                return pollThread;
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Same flow without a window: the callbacks run on the polling thread, so a callback that
        /// touches WinForms controls has to marshal the call itself. Here a setup failure disposes
        /// Comm and passes the original exception to postExcept.
        /// </summary>
        public Thread? Scalar(string Query, PostScalar postAction, PostException postExcept)
        {
            var Comm = ApplyCommand();
            try
            {
                Comm.CommandText = Query;
                Task<object?> result = Comm.ExecuteScalarAsync();
                Thread pollThread = new(() =>
                {
                    try
                    {
                        while ((!result.IsFaulted && !result.IsCanceled && !result.IsCompleted && !result.IsCompletedSuccessfully))
                        {
                            Thread.Sleep(1);
                        }
                        if (result.IsFaulted)
                        {
                            try
                            {
                                Comm.Dispose();
                                postExcept(new Exception("失败"));
                            }
                            catch
                            {

                            }
                        }
                        else if (result.IsCanceled)
                        {
                            try
                            {
                                Comm.Dispose();
                                postExcept(new Exception("取消"));
                            }
                            catch { }
                        }
                        else if (result.IsCompleted || result.IsCompletedSuccessfully)
                        {
                            try
                            {
                                Comm.Dispose();
                                // Exceptions thrown by postAction are logged; those from
                                // postExcept in the branches above are ignored.
                                postAction(result.Result);
                            }
                            catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                        }
                    }
                    catch { }
                });
                pollThread.Start();
                return pollThread;
            }
            catch (Exception ex)
            {
                try
                {
                    Comm.Dispose();
                    postExcept(ex);
                }
                catch { }
            }
            return null;
        }

        /// <summary>
        /// Same flow as the window version of Scalar, using ExecuteNonQueryAsync; postAction
        /// receives the affected-row count.
        /// </summary>
        public Thread? ExecuteNonQuery(string Query, Form CurrentWindow, PostExecuteNonQuery postAction, PostException postExcept)
        {
            var Comm = ApplyCommand();
            try
            {
                Comm.CommandText = Query;
                Task<int> result = Comm.ExecuteNonQueryAsync();
                Thread pollThread = new(() =>
                {
                    try
                    {
                        while ((!result.IsFaulted && !result.IsCanceled && !result.IsCompleted && !result.IsCompletedSuccessfully))
                        {
                            Thread.Sleep(1);
                        }
                        if (result.IsFaulted)
                        {
                            if (CurrentWindow != null && !CurrentWindow.IsDisposed)
                            {
                                CurrentWindow.Invoke(() =>
                                {
                                    try
                                    {
                                        Comm.Dispose();
                                        postExcept(new Exception("失败"));
                                    }
                                    catch { }
                                });
                            }
                        }
                        else if (result.IsCanceled)
                        {
                            if (CurrentWindow != null && !CurrentWindow.IsDisposed)
                            {
                                CurrentWindow.Invoke(() =>
                                {
                                    try
                                    {
                                        Comm.Dispose();
                                        postExcept(new Exception("取消"));
                                    }
                                    catch { }
                                });
                            }
                        }
                        else if (result.IsCompleted || result.IsCompletedSuccessfully)
                        {
                            if (CurrentWindow != null && !CurrentWindow.IsDisposed)
                            {
                                CurrentWindow.Invoke(() =>
                                {
                                    try
                                    {
                                        Comm.Dispose();
                                        postAction(result.Result);
                                    }
                                    catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                                });
                            }
                        }
                    }
                    catch { }
                });
                pollThread.Start();
                return pollThread;
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Same flow without a window, so the callbacks run on the polling thread. A setup failure
        /// returns null without calling postExcept.
        /// </summary>
        public Thread? ExecuteNonQuery(string Query, PostExecuteNonQuery postAction, PostException postExcept)
        {
            var Comm = ApplyCommand();
            try
            {
                Comm.CommandText = Query;
                Task<int> result = Comm.ExecuteNonQueryAsync();
                Thread pollThread = new(() =>
                {
                    try
                    {
                        while (!result.IsFaulted && !result.IsCanceled && !result.IsCompleted && !result.IsCompletedSuccessfully)
                        {
                            Thread.Sleep(1);
                        }
                        if (result.IsFaulted)
                        {
                            try
                            {
                                Comm.Dispose();
                                postExcept((new Exception("失败")));
                            }
                            catch { }
                        }
                        else if (result.IsCanceled)
                        {
                            try
                            {
                                Comm.Dispose();
                                postExcept((new Exception("取消")));
                            }
                            catch { }
                        }
                        else if (result.IsCompleted || result.IsCompletedSuccessfully)
                        {
                            try
                            {
                                Comm.Dispose();
                                postAction((result.Result));
                            }
                            catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                        }
                    }
                    catch { }
                });
                pollThread.Start();
                return pollThread;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Same flow as the window version of Scalar. On success the reader is loaded into a
        /// DataTable inside the Invoke delegate, so the rows are read on the UI thread.
        /// </summary>
        public Thread? Fill(string Query, Form CurrentWindow, PostFill postAction, PostException postExcept)
        {
            var Comm = ApplyCommand();
            try
            {
                Comm.CommandText = Query;
                var result = Comm.ExecuteReaderAsync();
                Thread pollThread = new(() =>
                {
                    try
                    {
                        while ((!result.IsFaulted && !result.IsCanceled && !result.IsCompleted && !result.IsCompletedSuccessfully))
                        {
                            Thread.Sleep(1);
                        }
                        if (result.IsFaulted)
                        {
                            if (CurrentWindow != null && !CurrentWindow.IsDisposed)
                            {
                                CurrentWindow.Invoke(() =>
                                {
                                    try
                                    {
                                        Comm.Dispose();
                                        postExcept(new Exception("失败"));
                                    }
                                    catch { }
                                });
                            }
                        }
                        else if (result.IsCanceled)
                        {
                            if (CurrentWindow != null && !CurrentWindow.IsDisposed)
                            {
                                CurrentWindow.Invoke(() =>
                                {
                                    try
                                    {
                                        Comm.Dispose();
                                        postExcept(new Exception("取消"));
                                    }
                                    catch { }
                                });
                            }
                        }
                        else if (result.IsCompleted || result.IsCompletedSuccessfully)
                        {
                            if (CurrentWindow != null && !CurrentWindow.IsDisposed)
                            {
                                CurrentWindow.Invoke(() =>
                                {
                                    try
                                    {
                                        DataTable newTable = new DataTable();
                                        newTable.Load(result.Result);
                                        // DisposeAsync on the reader is started and not awaited
                                        // before Comm is disposed and the callback runs.
                                        result.Result.DisposeAsync();
                                        Comm.Dispose();
                                        postAction(newTable);
                                    }
                                    catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                                });
                            }
                        }
                    }
                    catch { }
                });
                pollThread.Start();
                return pollThread;
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Same flow without a window. Loading the table and both callbacks run on the polling
        /// thread.
        /// </summary>
        public Thread? Fill(string Query, PostFill postAction, PostException postExcept)
        {
            var Comm = ApplyCommand();
            try
            {
                Comm.CommandText = Query;
                var result = Comm.ExecuteReaderAsync();
                Thread pollThread = new(() =>
                {
                    try
                    {
                        while ((!result.IsFaulted && !result.IsCanceled && !result.IsCompleted && !result.IsCompletedSuccessfully))
                        {
                            Thread.Sleep(1);
                        }
                        if (result.IsFaulted)
                        {
                            try
                            {
                                Comm.Dispose();
                                postExcept(new Exception("失败"));
                            }
                            catch { }
                        }
                        else if (result.IsCanceled)
                        {
                            try
                            {
                                Comm.Dispose();
                                postExcept(new Exception("取消"));
                            }
                            catch { }
                        }
                        else if (result.IsCompleted || result.IsCompletedSuccessfully)
                        {
                            try
                            {
                                DataTable newTable = new DataTable();
                                newTable.Load(result.Result);
                                result.Result.DisposeAsync();
                                Comm.Dispose();
                                postAction(newTable);
                            }
                            catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                        }
                    }
                    catch { }
                });
                pollThread.Start();
                return pollThread;
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Runs a reader query and passes the loaded DataTable or an error to callbacks that run as
        /// tasks on scheduler. With a scheduler taken from the UI synchronization context, they run
        /// on the UI thread. The returned token is CancellationToken.None, which never signals, so
        /// it cannot stop the query.
        /// </summary>
        public KeyValuePair<Thread, CancellationToken> FetchTable(TaskScheduler scheduler,
            string QueryString,
        AfterRequest<DataTable> afterRequest, AfterRequest<Exception> afterError)
        {
            SqlCommand Comm = this.ApplyCommand();
            CancellationToken cancellationToken = CancellationToken.None;
            try
            {
                Comm.CommandText = QueryString;
                var result = Comm.ExecuteReaderAsync();
                Thread thread = new(() =>
                {
                    try
                    {
                        while ((!result.IsFaulted && !result.IsCanceled && !result.IsCompleted && !result.IsCompletedSuccessfully))
                        {
                            Thread.Sleep(1);
                        }
                        if (result.IsFaulted)
                        {
                            try
                            {
                                Comm.Dispose();
                                // Wait blocks the polling thread until afterError has run on the
                                // scheduler. An exception thrown by afterError comes back as an
                                // AggregateException and is logged.
                                Task.Factory.StartNew(() =>
                                {
                                    afterError(new Exception("失败"));
                                }, cancellationToken, TaskCreationOptions.None, scheduler).Wait();
                            }
                            catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                        }
                        else if (result.IsCanceled)
                        {
                            try
                            {
                                Comm.Dispose();
                                Task.Factory.StartNew(() =>
                                {
                                    afterError(new Exception("取消"));


                                }, cancellationToken, TaskCreationOptions.None, scheduler).Wait();
                            }
                            catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                        }
                        else if (result.IsCompleted || result.IsCompletedSuccessfully)
                        {
                            try
                            {
                                // The rows are read on the polling thread; only afterRequest runs
                                // on the scheduler.
                                DataTable newTable = new DataTable();
                                newTable.Load(result.Result);
                                result.Result.DisposeAsync();
                                try
                                {
                                    Comm.Dispose();
                                    Task.Factory.StartNew(() =>
                                    {
                                        afterRequest(newTable);
                                    }, cancellationToken, TaskCreationOptions.None, scheduler).Wait();
                                }
                                catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                            }
                            catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                        try
                        {
                            Comm.Dispose();
                            Task.Factory.StartNew(() =>
                            {
                                afterError(ex);
                            }, cancellationToken, TaskCreationOptions.None, scheduler).Wait();
                        }
                        catch (Exception) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                    }
                });
                thread.Start();
                return new KeyValuePair<Thread, CancellationToken>(thread, cancellationToken);
            }
            catch (Exception ex)
            {
                // When starting the query throws, this thread is built but returned without being
                // started. afterError runs only if the caller calls Start, and that task is not
                // waited on.
                Thread thread = new(() =>
                {
                    try
                    {
                        Comm.Dispose();
                        Task.Factory.StartNew(() =>
                        {
                            afterError(ex);
                        }, cancellationToken, TaskCreationOptions.None, scheduler);
                    }
                    catch (Exception err) { Logger.Instance.Log(err.Message + ":" + err.StackTrace); }
                });
                return new KeyValuePair<Thread, CancellationToken>(thread, cancellationToken);
            }
        }
        /// <summary>
        /// Same flow as the scheduler version of FetchTable, using ExecuteScalarAsync. afterRequest
        /// receives the scalar, or null when the query returns no rows.
        /// </summary>
        public KeyValuePair<Thread, CancellationToken> FetchObject(TaskScheduler scheduler,
            string QueryString,
        AfterRequest<object?> afterRequest, AfterRequest<Exception> afterError)
        {
            var Comm = ApplyCommand();
            CancellationToken cancellationToken = CancellationToken.None;
            try
            {
                Comm.CommandText = QueryString;
                var result = Comm.ExecuteScalarAsync();
                Thread thread = new(() =>
                {
                    try
                    {
                        while ((!result.IsFaulted && !result.IsCanceled && !result.IsCompleted && !result.IsCompletedSuccessfully))
                        {
                            Thread.Sleep(1);
                        }
                        if (result.IsFaulted)
                        {
                            try
                            {
                                Comm.Dispose();
                                Task.Factory.StartNew(() =>
                                {
                                    afterError(new Exception("失败"));
                                }, cancellationToken, TaskCreationOptions.None, scheduler).Wait();
                            }
                            catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                        }
                        else if (result.IsCanceled)
                        {
                            try
                            {
                                Comm.Dispose();
                                Task.Factory.StartNew(() =>
                                {
                                    afterError(new Exception("取消"));
                                }, cancellationToken, TaskCreationOptions.None, scheduler).Wait();
                            }
                            catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                        }
                        else if (result.IsCompleted || result.IsCompletedSuccessfully)
                        {
                            try
                            {
                                try
                                {
                                    Comm.Dispose();
                                    Task.Factory.StartNew(() =>
                                    {
                                        afterRequest(result.Result);
                                    }, cancellationToken, TaskCreationOptions.None, scheduler).Wait();
                                }
                                catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                            }
                            catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                        try
                        {
                            Comm.Dispose();
                            Task.Factory.StartNew(() =>
                            {
                                afterError(ex);
                            }, cancellationToken, TaskCreationOptions.None, scheduler).Wait();
                        }
                        catch (Exception) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                    }
                });
                thread.Start();
                return new KeyValuePair<Thread, CancellationToken>(thread, cancellationToken);
            }
            catch (Exception ex)
            {
                Thread thread = new(() =>
                {
                    try
                    {
                        Comm.Dispose();
                        Task.Factory.StartNew(() =>
                        {
                            afterError(ex);
                        }, cancellationToken, TaskCreationOptions.None, scheduler);
                    }
                    catch (Exception err) { Logger.Instance.Log(err.Message + ":" + err.StackTrace); }
                });
                return new KeyValuePair<Thread, CancellationToken>(thread, cancellationToken);
            }
        }
        /// <summary>
        /// Same flow as the scheduler version of FetchTable, using ExecuteNonQueryAsync.
        /// afterRequest receives the affected-row count.
        /// </summary>
        public KeyValuePair<Thread, CancellationToken> Execute(TaskScheduler scheduler,
            string QueryString,
        AfterRequest<int> afterRequest, AfterRequest<Exception> afterError)
        {
            var Comm = ApplyCommand();
            CancellationToken cancellationToken = CancellationToken.None;
            try
            {
                Comm.CommandText = QueryString;
                var result = Comm.ExecuteNonQueryAsync();
                Thread thread = new(() =>
                {
                    try
                    {
                        while ((!result.IsFaulted && !result.IsCanceled && !result.IsCompleted && !result.IsCompletedSuccessfully))
                        {
                            Thread.Sleep(1);
                        }
                        if (result.IsFaulted)
                        {
                            try
                            {
                                Comm.Dispose();
                                Task.Factory.StartNew(() =>
                                {
                                    afterError(new Exception("失败"));
                                }, cancellationToken, TaskCreationOptions.None, scheduler).Wait();
                            }
                            catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                        }
                        else if (result.IsCanceled)
                        {
                            try
                            {
                                Comm.Dispose();
                                Task.Factory.StartNew(() =>
                                {
                                    afterError(new Exception("取消"));
                                }, cancellationToken, TaskCreationOptions.None, scheduler).Wait();
                            }
                            catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                        }
                        else if (result.IsCompleted || result.IsCompletedSuccessfully)
                        {
                            try
                            {
                                try
                                {
                                    Comm.Dispose();
                                    Task.Factory.StartNew(() =>
                                    {
                                        afterRequest(result.Result);
                                    }, cancellationToken, TaskCreationOptions.None, scheduler).Wait();
                                }
                                catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                            }
                            catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                        try
                        {
                            Comm.Dispose();
                            Task.Factory.StartNew(() =>
                            {
                                afterError(ex);
                            }, cancellationToken, TaskCreationOptions.None, scheduler).Wait();
                        }
                        catch (Exception) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                    }
                });
                thread.Start();
                return new KeyValuePair<Thread, CancellationToken>(thread, cancellationToken);
            }
            catch (Exception ex)
            {
                Thread thread = new(() =>
                {
                    try
                    {
                        Comm.Dispose();
                        Task.Factory.StartNew(() =>
                        {
                            afterError(ex);
                        }, cancellationToken, TaskCreationOptions.None, scheduler);
                    }
                    catch (Exception err) { Logger.Instance.Log(err.Message + ":" + err.StackTrace); }
                });
                return new KeyValuePair<Thread, CancellationToken>(thread, cancellationToken);
            }
        }
        /// <summary>
        /// Starts the query on the caller's thread, waits for it in DoWork on a worker thread, and
        /// reports in RunWorkerCompleted. That handler runs on the UI thread when the worker was
        /// started from one. The task state decides which callback runs; e.Result is only consulted
        /// once the task has completed.
        /// </summary>
        public BackgroundWorker FetchTable(string QueryString,
            AfterRequest<DataTable> afterRequest, AfterRequest<Exception> afterError)
        {
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            var Comm = ApplyCommand();
            try
            {
                Comm.CommandText = QueryString;
                var result = Comm.ExecuteReaderAsync();
                backgroundWorker.WorkerSupportsCancellation = true;
                backgroundWorker.DoWork += (object? sender, DoWorkEventArgs e) =>
                {
                    try
                    {
                        // Sleep(0) only gives up the rest of the time slice, so the loop stays
                        // busy until the task ends or CancelAsync sets CancellationPending.
                        while ((!result.IsFaulted && !result.IsCanceled && !result.IsCompleted && !result.IsCompletedSuccessfully && !backgroundWorker.CancellationPending))
                        {
                            Thread.Sleep(0);
                        }
                        // After a cancel request the task may still be running. This branch is
                        // then skipped and e.Result stays null.
                        if (result.IsCompleted || result.IsCompletedSuccessfully)
                        {
                            DataTable newTable = new DataTable();
                            newTable.Load(result.Result);
                            result.Result.DisposeAsync();
                            e.Result = newTable;
                        }
                    }
                    catch (Exception exc)
                    {
                        e.Result = exc;
                    }
                    // Comm is disposed on the worker thread on every path through DoWork, which
                    // releases the transaction, even after a cancel with the query still running.
                    Comm.Dispose();
                };
                backgroundWorker.RunWorkerCompleted += (object? sender, RunWorkerCompletedEventArgs e) =>
                {
                    // A canceled worker whose task is still running matches none of the three
                    // branches, so neither callback runs.
                    if (result.IsFaulted)
                    {
                        try
                        {
                            afterError(new Exception("失败"));
                        }
                        catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                    }
                    else if (result.IsCanceled)
                    {
                        try
                        {
                            afterError(new Exception("取消"));
                        }
                        catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                    }
                    else if (result.IsCompleted || result.IsCompletedSuccessfully)
                    {
                        try
                        {
                            // The type tests are exact. A stored SqlException is not
                            // typeof(Exception), so it falls to the final else and is reported
                            // with a fixed message.
                            if (e != null && e.Result != null)
                            {
                                if (e.Result.GetType() == typeof(Exception))
                                {
                                    Exception? exc = (Exception?)e.Result;
                                    if (exc == null)
                                        exc = new Exception("错误类型转换错误");
                                    afterError(exc);
                                }
                                else if (e.Result.GetType() == typeof(DataTable))
                                {
                                    DataTable? dt = (DataTable?)e.Result;
                                    if (dt == null)
                                        dt = new DataTable();
                                    afterRequest(dt);
                                }
                                else
                                {
                                    afterError(new Exception("结果错误"));
                                }
                            }

                        }
                        catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                    }
                };
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                // When setup throws, afterError runs at once on the caller's thread and the worker
                // is returned unstarted. A throw from ApplyCommand itself is outside this try and
                // goes to the caller.
                afterError(ex);
            }
            return backgroundWorker;
        }
        /// <summary>
        /// Same flow as the BackgroundWorker version of FetchTable. Every result set is loaded into
        /// a DataSet, named from Tables in order, with OverwriteChanges.
        /// </summary>
        public BackgroundWorker FetchSet(string QueryString, string[] Tables,
            AfterRequest<DataSet> afterRequest, AfterRequest<Exception> afterError)
        {
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            var Comm = ApplyCommand();
            try
            {
                Comm.CommandText = QueryString;
                var result = Comm.ExecuteReaderAsync();
                backgroundWorker.WorkerSupportsCancellation = true;
                backgroundWorker.DoWork += (object? sender, DoWorkEventArgs e) =>
                {
                    try
                    {
                        while ((!result.IsFaulted && !result.IsCanceled && !result.IsCompleted && !result.IsCompletedSuccessfully && !backgroundWorker.CancellationPending))
                        {
                            Thread.Sleep(0);
                        }
                        if (result.IsCompleted || result.IsCompletedSuccessfully)
                        {
                            DataSet dataSet = new DataSet();
                            dataSet.Load(result.Result, LoadOption.OverwriteChanges, Tables);
                            result.Result.DisposeAsync();
                            e.Result = dataSet;
                        }
                    }
                    catch (Exception exc)
                    {
                        e.Result = exc;
                    }
                    Comm.Dispose();
                };
                backgroundWorker.RunWorkerCompleted += (object? sender, RunWorkerCompletedEventArgs e) =>
                {
                    if (result.IsFaulted)
                    {
                        try
                        {
                            afterError(new Exception("失败"));
                        }
                        catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                    }
                    else if (result.IsCanceled)
                    {
                        try
                        {
                            afterError(new Exception("取消"));
                        }
                        catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                    }
                    else if (result.IsCompleted || result.IsCompletedSuccessfully)
                    {
                        try
                        {
                            if (e != null && e.Result != null)
                            {
                                if (e.Result.GetType() == typeof(Exception))
                                {
                                    Exception? exc = (Exception?)e.Result;
                                    if (exc == null)
                                        exc = new Exception("错误类型转换错误");
                                    afterError(exc);
                                }
                                else if (e.Result.GetType() == typeof(DataSet))
                                {
                                    DataSet? dataSet = (DataSet?)e.Result;
                                    if (dataSet == null)
                                        dataSet = new DataSet();
                                    afterRequest(dataSet);
                                }
                                else
                                {
                                    afterError(new Exception("结果错误"));
                                }
                            }

                        }
                        catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                    }
                };
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                afterError(ex);
            }
            return backgroundWorker;
        }
        /// <summary>
        /// Same flow for a scalar. A query that returns no rows leaves e.Result null, so neither
        /// callback runs; a database NULL is not null and reaches afterRequest. Any non-null result
        /// whose type is not exactly Exception goes to afterRequest.
        /// </summary>
        public BackgroundWorker FetchObject(string QueryString,
            AfterRequest<object?> afterRequest, AfterRequest<Exception> afterError)
        {
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            var Comm = ApplyCommand();
            try
            {
                Comm.CommandText = QueryString;
                var result = Comm.ExecuteScalarAsync();
                backgroundWorker.WorkerSupportsCancellation = true;
                backgroundWorker.DoWork += (object? sender, DoWorkEventArgs e) =>
                {
                    try
                    {
                        while ((!result.IsFaulted && !result.IsCanceled && !result.IsCompleted && !result.IsCompletedSuccessfully && !backgroundWorker.CancellationPending))
                        {
                            Thread.Sleep(0);
                        }
                        if (result.IsCompleted || result.IsCompletedSuccessfully)
                        {
                            e.Result = result.Result;
                        }
                    }
                    catch (Exception exc)
                    {
                        e.Result = exc;
                    }
                    Comm.Dispose();
                };
                backgroundWorker.RunWorkerCompleted += (object? sender, RunWorkerCompletedEventArgs e) =>
                {
                    if (result.IsFaulted)
                    {
                        try
                        {
                            afterError(new Exception("失败"));
                        }
                        catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                    }
                    else if (result.IsCanceled)
                    {
                        try
                        {
                            afterError(new Exception("取消"));
                        }
                        catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                    }
                    else if (result.IsCompleted || result.IsCompletedSuccessfully)
                    {
                        try
                        {
                            if (e != null && e.Result != null)
                            {
                                if (e.Result.GetType() == typeof(Exception))
                                {
                                    Exception? exc = (Exception?)e.Result;
                                    if (exc == null)
                                        exc = new Exception("错误类型转换错误");
                                    afterError(exc);
                                }
                                else
                                {
                                    afterRequest(e.Result);
                                }
                            }

                        }
                        catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                    }
                };
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                afterError(ex);
            }
            return backgroundWorker;
        }
        /// <summary>
        /// Same flow for a non-query. The count is boxed into e.Result, so even 0 is non-null and
        /// still reaches afterRequest.
        /// </summary>
        public BackgroundWorker Execute(
            string QueryString,
        AfterRequest<int> afterRequest, AfterRequest<Exception> afterError)
        {
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            var Comm = ApplyCommand();
            try
            {
                Comm.CommandText = QueryString;
                var result = Comm.ExecuteNonQueryAsync();
                backgroundWorker.WorkerSupportsCancellation = true;
                backgroundWorker.DoWork += (object? sender, DoWorkEventArgs e) =>
                {
                    try
                    {
                        while ((!result.IsFaulted && !result.IsCanceled && !result.IsCompleted && !result.IsCompletedSuccessfully && !backgroundWorker.CancellationPending))
                        {
                            Thread.Sleep(0);
                        }
                        if (result.IsCompleted || result.IsCompletedSuccessfully)
                        {
                            e.Result = result.Result;
                        }
                    }
                    catch (Exception exc)
                    {
                        e.Result = exc;
                    }
                    Comm.Dispose();
                };
                backgroundWorker.RunWorkerCompleted += (object? sender, RunWorkerCompletedEventArgs e) =>
                {
                    if (result.IsFaulted)
                    {
                        try
                        {
                            afterError(new Exception("失败"));
                        }
                        catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                    }
                    else if (result.IsCanceled)
                    {
                        try
                        {
                            afterError(new Exception("取消"));
                        }
                        catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                    }
                    else if (result.IsCompleted || result.IsCompletedSuccessfully)
                    {
                        try
                        {
                            if (e != null && e.Result != null)
                            {
                                if (e.Result.GetType() == typeof(Exception))
                                {
                                    Exception? exc = (Exception?)e.Result;
                                    if (exc == null)
                                        exc = new Exception("错误类型转换错误");
                                    afterError(exc);
                                }
                                else
                                {
                                    afterRequest(工.转.ToInt(e.Result));
                                }
                            }

                        }
                        catch (Exception ex) { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                    }
                };
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                afterError(ex);
            }
            return backgroundWorker;
        }
        /// <summary>
        /// Exposes ApplyCommand as a DbCommand that already carries a pooled connection and an open
        /// transaction. Disposing it makes the setter commit that transaction if it is still
        /// tracked.
        /// </summary>
        public DbCommand GetCommand()
        {
            return ApplyCommand();
        }
        /// <summary>
        /// A new input parameter typed as string. The caller sets its name, value and size.
        /// </summary>
        public DbParameter GetParameter()
        {
            SqlParameter spr = new SqlParameter();
            spr.DbType = DbType.String;
            spr.DbType = DbType.String;
            spr.SourceVersion = DataRowVersion.Default;
            spr.Direction = ParameterDirection.Input;
            return spr;
        }
        /// <summary>
        /// Disposing the command first releases its transaction through _Comm_Disposed. Then the
        /// pooled connection itself is disposed; its state becomes Closed, and the next transaction
        /// lookup drops it from _connlist.
        /// </summary>
        public void DisposeCommand(DbCommand dbCommand)
        {
            dbCommand?.Dispose();
            dbCommand?.Connection?.Dispose();
        }
        /// <summary>
        /// Callback types for the Thread-returning overloads. PostException receives either an
        /// exception with a fixed message or, in the windowless Scalar, the exception thrown during
        /// setup.
        /// </summary>
        public delegate void PostException(Exception ex);
        public delegate void PostExecuteNonQuery(int Result);
        public delegate void PostFill(DataTable Result);
        public delegate void PostScalar(object? Result);
    }
}

/*
 * Runs one monitor thread for each TResult type. The thread polls a shared list of transactions,
 * each wrapping a Task<TResult> plus callbacks, and hands each finished task's result to its After
 * delegate. The callback runs on the owning form's UI thread when a live form is given, or on the
 * monitor thread otherwise. StartTransaction adds a transaction, starts a not-yet-started task and
 * restarts the monitor if it has stopped; the monitor removes finished entries after each pass and
 * ends once a pass begins with an empty list. Both sides guard the list with an integer flag taken
 * through Interlocked.CompareExchange, while the count members read it without that flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace LANVONEX
{
    /// <summary>
    /// 一个协助执行不会随时间重复进行的后台任务的类：
    /// 通过线程调度和状态监视，防止后台任务对UI产生阻塞。
    /// 任务完成后将自动进行回调（委托After）。已完成的任务会被自动移除。
    /// </summary>
    /// <typeparam name="TResult">同时后台处理的数据结果</typeparam>
    public class 中央后台<TResult>
    {
        //结构体：一个后端事务
        public struct 后台事务
        {
            /// <summary>
            /// When set and not disposed, After is queued through this form's BeginInvoke; when
            /// null, After runs directly on the monitor thread.
            /// </summary>
            public Form formToInvoke { get; set; }

            /// <summary>
            /// A null task is dropped on the next pass without any callback.
            /// </summary>
            public Task<TResult> taskToMonitor { get; set; }

            public After AfterPost { get; set; }

            /// <summary>
            /// Receives exceptions thrown by After or by reading Result, which throws for a faulted
            /// or canceled task.
            /// </summary>
            public Error ErrorPost { get; set; }

            /// <summary>
            /// Carried back unchanged to the callbacks inside the transaction argument.
            /// </summary>
            public object Obj1 { get; set; }
            public object Obj2 { get; set; }
        }


        public delegate void After(TResult result, 后台事务 transaction);

        public delegate void Error(Exception ex, 后台事务 transaction);

        /// <summary>
        /// Returns the live list itself, so callers see the monitor's removals as they happen.
        /// </summary>
        public static List<后台事务> Transactions { get { return TransactionList; } }


        /// <summary>
        /// Static like the thread, list and flag below, so each closed TResult type has its own
        /// monitor and list.
        /// </summary>
        protected static bool IsTerminating = false;

        //监控线程：
        protected static Thread thread = new Thread(中央后台<TResult>.MainLoop);

        //初始化所有后台任务的容器：
        protected static List<后台事务> TransactionList = new List<后台事务>();
        //每次只能对TransactionList操作一次：
        private static int listLock = 0;

        //构造函数：
        public 中央后台()
        {
            // Only an Unstarted thread is started here; once it has ended its state is Stopped, so
            // restarting is left to StartTransaction.
            if (中央后台<TResult>.thread.ThreadState == ThreadState.Unstarted)
            {
                中央后台<TResult>.thread.IsBackground = true;
                //启动
                中央后台<TResult>.thread.Start();
            }
        }

        //运行时的任务主干：
        private static void MainLoop()
        {
            // Polls without sleeping: when the flag is taken or nothing has finished, the loop
            // simply goes round again.
            while (!IsTerminating)
            {
                // listLock works as a flag: the list is scanned only while StartTransaction is not adding
                // to it.
                if (Interlocked.CompareExchange(ref listLock, 1, 0) == 0)
                {
                    // Finished entries are removed after the scan, because changing a List inside
                    // its foreach would throw.
                    List<后台事务> dones = new List<后台事务>();
                    try
                    {
                        foreach (后台事务 task in TransactionList)
                        {
                            if (task.taskToMonitor == null)
                            {
                                if (!dones.Contains(task)) dones.Add(task);
                            }
                            else if (task.taskToMonitor.IsCompleted || task.taskToMonitor.IsCompletedSuccessfully || task.taskToMonitor.IsFaulted || task.taskToMonitor.IsCanceled)
                            {
                                // IsCompleted is also true for faulted and canceled tasks, so
                                // every finished task reaches this branch once and its entry is
                                // then dropped.
                                if (!dones.Contains(task)) dones.Add(task);

                                try
                                {
                                    if (task.formToInvoke != null)
                                    {
                                        // A disposing or disposed form gets no callback, yet the
                                        // entry is still removed.
                                        if (!task.formToInvoke.Disposing && !task.formToInvoke.IsDisposed)
                                        {
                                            // BeginInvoke queues the callback on the form's UI thread,
                                            // so the monitor, which holds the list, never waits for it.
                                            task.formToInvoke.BeginInvoke(() =>
                                            {
                                                try
                                                {
                                                    if (task.AfterPost != null)
                                                    {
                                                        // For a faulted task Result throws
                                                        // AggregateException, which is passed to ErrorPost
                                                        // on the UI thread.
                                                        task.AfterPost(task.taskToMonitor.Result, task);
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    task.ErrorPost(ex, task);
                                                }
                                                ;
                                            });
                                        }                            
                                    }
                                    else
                                    {
                                        try
                                        {
                                            if (task.AfterPost != null)
                                            {
                                                // Without a form, After runs on the monitor thread
                                                // while it holds the flag, so StartTransaction spins
                                                // until the callback returns.
                                                task.AfterPost(task.taskToMonitor.Result, task);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            task.ErrorPost(ex, task);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    task.ErrorPost(ex, task);
                                }
                            }
                        }

                        // Counted before removal, so with one finished entry the first pass runs
                        // its callback and removes it, and only the second pass sees 0 and stops
                        // the loop.
                        if (TransactionList.Count == 0)
                            IsTerminating = true;
                    }
                    catch (Exception exc)
                    {
                        Logger.Instance.Log(exc.Message + ":" + exc.StackTrace);
                    }

                    try
                    {
                        foreach(var done in dones)
                        {
                            if (TransactionList.Contains(done))
                            {
                                TransactionList.Remove(done);
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                    }
                    // Returns the flag from 1 to 0 so StartTransaction can take it.
                    Interlocked.Decrement(ref listLock);
                }
            }
        }

        //开启一个后台任务
        public void StartTransaction(后台事务 task)
        {
            // Spins until the flag goes from 0 to 1 under this call, giving it sole use of the
            // list.
            while (Interlocked.CompareExchange(ref listLock, 1, 0) != 0)//等待直至没有任务在操作TransactionList，并为TransactionList上锁
            {
                Thread.SpinWait(7);
            }
            try
            {
                // Contains compares the struct field by field, so a transaction whose fields all
                // match a queued one is not added twice.
                if (!TransactionList.Contains(task))
                {
                    TransactionList.Add(task);
                }

                // Only tasks built with a constructor are in Created status; tasks from Task.Run
                // are already scheduled and are left alone.
                if (task.taskToMonitor.Status == TaskStatus.Created)
                {
                    task.taskToMonitor.Start(); //启动任务
                }

                // Set once the monitor has seen an empty list, so a new background thread must
                // take over before this transaction is watched.
                if (IsTerminating)//若监控线程不存在（重新开机了），重新启动
                {
                    IsTerminating = false;

                    thread = new Thread(中央后台<TResult>.MainLoop);
                    thread.IsBackground = true;
                    thread.Start();
                }
            }
            finally
            {
                Interlocked.Decrement(ref listLock);
            }
        }

        public void Terminate()
        {
            // The monitor exits after its current pass; the next StartTransaction starts a new
            // one.
            IsTerminating = true;
        }

        //正在处理的后台任务数量
        public int TransactionCount
        {
            get
            {
                // Read without the flag, so the count may change while the monitor removes
                // entries.
                if (TransactionList != null)
                {
                    return TransactionList.Count();
                }
                else
                {
                    return 0;
                }
            }
        }

        //特定窗口的后台任务数量：
        public int FormTransactionCount(Form form)
        {
            int count = 0;

            if (TransactionList != null)
            {
                foreach (后台事务 tran in TransactionList)
                {
                    // Compares by reference; passing null counts the transactions that have no
                    // form.
                    if (form == tran.formToInvoke)
                    {
                        count++;
                    }
                }
            }

            return count;
        }
    }
}

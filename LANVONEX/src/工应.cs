/*
 * Static helpers grouped under 工应: aspect-preserving image scaling, HTTP requests (synchronous and
 * background), MD5 hashing, DES and AES string ciphers, XML persistence, SQL Server schema checks
 * and drops, and DataTable row matching, merging, copying and SQL-text generation. The
 * asynchronous request path runs in two stages. RequestAsync builds an HttpWebRequest and starts
 * GetResponseAsync. The Request overloads that return an EventHandler put that task into a
 * transaction on the static 中央后台<WebResponse> instance, with OnResponse and PostError as its
 * callbacks. OnResponse starts a body-read transaction on the static 中央后台<string> instance, and
 * ReleaseForm or ErrorReleaseForm then pass the text or error to the caller's callbacks. Both 中央后台
 * instances are shared by every request in the process.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Serialization;
using LANVONEX;
namespace LANVONEX
{
    /// <summary>
    /// Holds no fields of its own; it is a namespace-like container whose nested classes expose
    /// only static members, so nothing needs to be instantiated before use.
    /// </summary>
    public class 工应
    {
        /// <summary>
        /// Image helpers; its only member returns a newly allocated bitmap and never modifies the
        /// image it is given.
        /// </summary>
        public class 图像
        {


            /// <summary>
            /// Scales an image to fit inside the requested box while keeping its aspect ratio, so
            /// one side matches the box and the other may be shorter; nothing is padded or cropped.
            /// Example: a 400x200 source with size 100x100 gives nPercentW 0.25 and nPercentH 0.5,
            /// the smaller 0.25 is chosen, and the result is 100x50. A box larger than the source
            /// enlarges the image by the same rule.
            /// </summary>
            public static Image 调整图像尺寸(Image imgToResize, Size size)
            {
                int sourceWidth = imgToResize.Width;
                int sourceHeight = imgToResize.Height;
                float nPercent = 0;
                float nPercentW = 0;
                float nPercentH = 0;
                nPercentW = ((float)size.Width / (float)sourceWidth);
                nPercentH = ((float)size.Height / (float)sourceHeight);

                // Taking the smaller of the two ratios is what guarantees both scaled sides stay
                // within the box; the larger ratio would overflow the other dimension.
                if (nPercentH < nPercentW)
                    nPercent = nPercentH;
                else
                    nPercent = nPercentW;
                // The float-to-int cast truncates, so 333.9 pixels becomes 333; a ratio small
                // enough to truncate either side to 0 makes the Bitmap constructor below throw
                // ArgumentException.
                int destWidth = (int)(sourceWidth * nPercent);
                int destHeight = (int)(sourceHeight * nPercent);
                // The returned Bitmap belongs to the caller, who has to dispose it; the source
                // image is left untouched and undisposed.
                Bitmap b = new Bitmap(destWidth, destHeight);
                // High-quality bicubic interpolation trades speed for smoother results, which
                // matters most when shrinking large images.
                Graphics g = Graphics.FromImage(b);
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

                g.DrawImage(imgToResize, 0, 0, destWidth, destHeight);
                // Only the Graphics object is released here; the bitmap it drew into stays valid
                // and is handed back.
                g.Dispose();
                return b;
            }
        }
        /// <summary>
        /// HTTP and crypto helpers: the nested Async class does background requests, while the
        /// remaining static methods block the calling thread until they finish.
        /// </summary>
        public class WebAPI
        {
            /// <summary>
            /// Background request API; the form-aware and formless overloads share the static 中央后台
            /// instances below, while the BackgroundWorker overload keeps its own state inside the
            /// worker it returns.
            /// </summary>
            public class Async
            {
                /// <summary>
                /// 异步服务
                /// </summary>

                static 中央后台<string> stringCenterBackground = new 中央后台<string>();
                /// <summary>
                /// The WebResponse instance carries the first stage (waiting for response headers)
                /// and the string instance carries the second stage (reading the body); being
                /// static, every request shares them, and both cancel handlers act on these shared
                /// instances rather than on one request.
                /// </summary>
                static 中央后台<WebResponse> WebResponseCenterBackground = new 中央后台<WebResponse>();
                /// <summary>
                /// Only Post sends a request body in RequestAsync; for Get, Put and Delete the data
                /// argument is ignored and only Method and ContentType differ.
                /// </summary>
                public enum RequestType
                {
                    Post = 0, Get = 1, Put = 2, Delete = 3
                }
                /// <summary>
                /// Self-contained variant that does not use 中央后台: the request is started
                /// immediately, a BackgroundWorker then waits for the response and body, and
                /// RunWorkerCompleted routes the result to AfterPost (string) or ErrorPost
                /// (Exception). The worker's Result is either the body text or an Exception object,
                /// and the completion handler tells them apart by type. The worker is returned so
                /// the caller can keep a reference to it.
                /// </summary>
                public static BackgroundWorker Request(Async.RequestType requestType, string url, string data, AfterRequest<string> AfterPost, AfterRequest<Exception> ErrorPost)
                {
                    BackgroundWorker bw = new BackgroundWorker();
                    try
                    {
                        // RequestAsync runs on the caller's thread before the worker exists; for
                        // Post it writes the body synchronously here, so a connection or write
                        // failure lands in the outer catch and the returned worker has no handlers
                        // and is never started.
                        var responseTask = Async.RequestAsync(requestType, url, data);
                        bw.DoWork += (sender, e) => {
                            // IsCompleted is already true for success, fault and cancellation, so
                            // the loop exits once the task has finished in any way;
                            // Thread.Sleep(0) only yields the time slice, so this is a busy wait
                            // occupying the worker thread.
                            while (!responseTask.IsCompleted && !responseTask.IsCompletedSuccessfully && !responseTask.IsCanceled && !responseTask.IsFaulted)
                            {
                                Thread.Sleep(0);
                                // The worker polls CancellationPending on every spin so a cancel
                                // request is noticed while the response is still pending.
                                if (bw.CancellationPending)
                                {
                                    Exception disposeError = new Exception();
                                    try
                                    {
                                        // Task.Dispose throws InvalidOperationException for a task
                                        // that has not completed, and that exception is then kept
                                        // as the inner exception of the cancellation result.
                                        responseTask.Dispose();
                                    }
                                    catch (Exception ex)
                                    {
                                        disposeError = ex;
                                    }
                                    // Storing an Exception as Result is how cancellation is
                                    // signalled: the completion handler sees an Exception-typed
                                    // result and calls ErrorPost instead of AfterPost.
                                    e.Result = new Exception("取消", disposeError);
                                    return;
                                }
                            }
                            // IsCompletedSuccessfully is true only for RanToCompletion; a faulted
                            // or cancelled response task takes the else branch.
                            if (responseTask.IsCompletedSuccessfully)
                            {
                                // Disposing the response after the body is read releases the
                                // underlying connection; the cast assumes the URL produced an HTTP
                                // response.
                                using (HttpWebResponse response = (HttpWebResponse)responseTask.Result)
                                {
                                    // ReadToEndAsync uses the StreamReader default (UTF-8 with BOM
                                    // detection), independent of the charset the server declares.
                                    var readTask = new StreamReader(response.GetResponseStream()).ReadToEndAsync();

                                    // Second polling loop, same pattern as the first, but waiting
                                    // for the body read instead of the headers.
                                    while (!readTask.IsCompleted && !readTask.IsCompletedSuccessfully && !readTask.IsCanceled && !readTask.IsFaulted)
                                    {
                                        Thread.Sleep(0);
                                        if (bw.CancellationPending)
                                        {
                                            Exception disposeError = new Exception();
                                            try
                                            {
                                                readTask.Dispose();
                                            }
                                            catch (Exception ex)
                                            {
                                                disposeError = ex;
                                            }
                                            e.Result = new Exception("取消", disposeError);
                                            return;
                                        }
                                    }
                                    if (readTask.IsCompletedSuccessfully)
                                    {

                                        // Success result: the whole response body as a single
                                        // string.
                                        e.Result = readTask.Result;

                                    }
                                    else
                                    {
                                        // Task.Exception is an AggregateException, so ErrorPost
                                        // receives the wrapper with the real error as its inner
                                        // exception.
                                        e.Result = readTask.Exception;
                                    }
                                }
                            }
                            else
                            {
                                // An HTTP error status makes GetResponseAsync fault with a
                                // WebException, which arrives here wrapped in the task's
                                // AggregateException.
                                e.Result = responseTask.Exception;
                                return;
                            }
                        };
                        // BackgroundWorker raises RunWorkerCompleted on the synchronization
                        // context that called RunWorkerAsync, so when Request is called from a UI
                        // thread both callbacks run on that UI thread.
                        bw.RunWorkerCompleted += (sender, e) =>
                        {
                            if (e != null)
                            {
                                // Results for which 工.源头一致吗 returns true when comparing their type
                                // with typeof(Exception) go to ErrorPost; everything else is
                                // treated as a successful body.
                                if (e.Result != null && LANVONEX.工.源头一致吗(e.Result.GetType(), typeof(Exception)))
                                {
                                    ErrorPost((e.Result as Exception));
                                    return;
                                }
                                // Exceptions thrown by the caller's own AfterPost are also caught
                                // and reported through ErrorPost, so one failure path covers
                                // transport, cancellation and callback errors.
                                try
                                {
                                    AfterPost((LANVONEX.工.转.ToString(e.Result)));
                                }
                                catch (Exception ex)
                                {
                                    ErrorPost(ex);
                                }
                            }
                        };
                        // Starting the worker last ensures both handlers are attached before
                        // DoWork can finish.
                        bw.RunWorkerAsync();
                    }
                    catch (Exception ex)
                    {
                        // Setup failures are logged and then reported synchronously on the
                        // caller's thread before the unstarted worker is returned.
                        Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                        ErrorPost(ex);
                    }
                    return bw;

                }
                /// <summary>
                /// Form-bound request: the form is disabled and guarded against closing until the
                /// request finishes, the response task is handed to the shared first-stage
                /// instance, and the returned CancelRequest handler can be wired to a cancel
                /// control. If setup throws, ErrorPost is called with an empty 后台事务, the form is
                /// restored, and the exception is also rethrown, so the caller sees both the
                /// callback and the exception.
                /// </summary>
                public static EventHandler Request(Async.RequestType requestType, string url, string data, Form parentForm, 中央后台<string>.After AfterPost, 中央后台<string>.Error ErrorPost)
                {
                    try
                    {
                        parentForm.Enabled = false;
                        // Removing before adding keeps at most one ParentForm_FormClosing
                        // subscription per form; removing a handler that is not subscribed is a
                        // no-op, so overlapping requests on the same form do not stack handlers.
                        parentForm.FormClosing -= ParentForm_FormClosing;
                        parentForm.FormClosing += ParentForm_FormClosing;
                        var responseTask = Async.RequestAsync(requestType, url, data);
                        // OnResponse and PostError are this stage's callbacks; the caller's own
                        // After and Error delegates travel in Obj1 and Obj2 so the later stages
                        // can retrieve them by casting.
                        WebResponseCenterBackground.StartTransaction(new 中央后台<WebResponse>.后台事务()
                        {
                            formToInvoke = parentForm,
                            taskToMonitor = responseTask,
                            AfterPost = OnResponse,
                            ErrorPost = PostError,
                            Obj1 = AfterPost,
                            Obj2 = ErrorPost
                        });
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                        ErrorPost(ex, new 中央后台<string>.后台事务() { });
                        parentForm.FormClosing -= ParentForm_FormClosing;
                        // The form is unsubscribed and re-enabled here because a failure before
                        // StartTransaction means no later stage will run to restore it.
                        parentForm.Enabled = true;
                        throw ex;

                    }
                    // CancelRequest is a static method, so every form-bound request returns the
                    // same handler, and it is not tied to this particular request.
                    return CancelRequest;
                }
                /// <summary>
                /// Same two-stage flow without a form: nothing is disabled or guarded, formToInvoke
                /// stays null, and the returned handler only terminates the shared background
                /// instances.
                /// </summary>
                public static EventHandler Request(Async.RequestType requestType, string url, string data, 中央后台<string>.After AfterPost, 中央后台<string>.Error ErrorPost)
                {
                    try
                    {
                        var responseTask = Async.RequestAsync(requestType, url, data);
                        WebResponseCenterBackground.StartTransaction(new 中央后台<WebResponse>.后台事务()
                        {

                            taskToMonitor = responseTask,
                            AfterPost = OnResponse,
                            ErrorPost = PostError,
                            Obj1 = AfterPost,
                            Obj2 = ErrorPost
                        });

                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                        // As in the form overload, ErrorPost gets an empty 后台事务 and the exception
                        // is rethrown, so callers receive both.
                        ErrorPost(ex, new 中央后台<string>.后台事务() { });
                        throw ex;
                    }
                    return CancelRequestWithoutForm;
                }

                /// <summary>
                /// First-stage failure handler (no response received): it calls the caller's Error
                /// delegate from Obj2 with an empty string-stage transaction, then restores the
                /// form. Unlike ErrorReleaseForm, it calls the delegate directly rather than
                /// through formToInvoke.Invoke, and it does not call FormTransactionCount.
                /// </summary>
                static void PostError(Exception ex, 中央后台<WebResponse>.后台事务 task)
                {
                    // The type test also covers a null Obj2, so a transaction without a caller
                    // error delegate only restores the form.
                    if (task.Obj2 != null && task.Obj2 is 中央后台<string>.Error)
                    {
                        (task.Obj2 as 中央后台<string>.Error)(ex, new 中央后台<string>.后台事务() { });
                    }
                    // Formless requests leave formToInvoke null, and then there is nothing to
                    // re-enable.
                    if (task.formToInvoke != null)
                    {
                        task.formToInvoke.FormClosing -= ParentForm_FormClosing;
                        task.formToInvoke.Enabled = true;
                    }
                }
                /// <summary>
                /// Cancel for formless requests: it terminates the response stage and then the body
                /// stage on the shared instances, touching no forms.
                /// </summary>
                private static void CancelRequestWithoutForm(object sender, EventArgs e)
                {
                    WebResponseCenterBackground.Terminate();
                    stringCenterBackground.Terminate();
                }
                /// <summary>
                /// Cancel for form-bound requests: before terminating each stage, it walks that
                /// stage's static Transactions list and unsubscribes the close guard and re-enables
                /// every recorded form. Terminate runs only after the forms are released.
                /// </summary>
                static void CancelRequest(object sender, EventArgs e)
                {
                    foreach (var task in 中央后台<WebResponse>.Transactions)
                    {
                        task.formToInvoke.FormClosing -= ParentForm_FormClosing;
                        task.formToInvoke.Enabled = true;
                    }
                    WebResponseCenterBackground.Terminate();
                    foreach (var task in 中央后台<string>.Transactions)
                    {
                        task.formToInvoke.FormClosing -= ParentForm_FormClosing;
                        task.formToInvoke.Enabled = true;
                    }
                    stringCenterBackground.Terminate();
                }
                /// <summary>
                /// Close guard attached while a request is in flight: every close attempt is
                /// cancelled and a message is shown, until one of the release paths unsubscribes
                /// it.
                /// </summary>
                private static void ParentForm_FormClosing(object sender, FormClosingEventArgs e)
                {
                    e.Cancel = true;
                    Helper.ShowMessage("数据正在传送，请暂时不要关闭本窗体", "注意");
                }

                /// <summary>
                /// Second stage: runs once the response headers have arrived. It starts reading the
                /// body asynchronously and queues that read on the shared string instance, carrying
                /// the form and the caller's delegates forward so ReleaseForm or ErrorReleaseForm
                /// can finish the request.
                /// </summary>
                static void OnResponse(WebResponse response, 中央后台<WebResponse>.后台事务 task)
                {//返回对象处理

                    HttpWebResponse httpResponse = (HttpWebResponse)response;
                    {
                        var readTask = new StreamReader(httpResponse.GetResponseStream()).ReadToEndAsync();

                        // These direct casts rely on both Request overloads storing an After in
                        // Obj1 and an Error in Obj2; any other type would throw
                        // InvalidCastException here.
                        var callerAfter = ((中央后台<string>.After)(task.Obj1));

                        var callerError = ((中央后台<string>.Error)(task.Obj2));

                        // ReleaseForm and ErrorReleaseForm become the callbacks for the body read,
                        // so the form is re-enabled only after the body has been read or has
                        // failed.
                        stringCenterBackground.StartTransaction(new 中央后台<string>.后台事务()//处理字符串返回
                        {
                            formToInvoke = task.formToInvoke,
                            taskToMonitor = readTask,
                            AfterPost = ReleaseForm,
                            ErrorPost = ErrorReleaseForm,
                            Obj1 = callerAfter,
                            Obj2 = callerError
                        });
                    }
                }

                /// <summary>
                /// Body-read failure handler: it runs the caller's Error delegate on the form's UI
                /// thread when there is a form, otherwise directly, then calls FormTransactionCount
                /// for the form (which is null for formless requests).
                /// </summary>
                static void ErrorReleaseForm(Exception ex, 中央后台<string>.后台事务 task)
                {
                    var postError = (中央后台<string>.Error)task.Obj2;
                    if (task.formToInvoke != null)
                    {
                        // Control.Invoke blocks until the delegate has run on the form's thread,
                        // so the caller's handler has finished before the form is re-enabled on
                        // the next lines.
                        task.formToInvoke.Invoke(() =>
                        {
                            (postError).Invoke(ex, task);
                        });
                        task.formToInvoke.FormClosing -= ParentForm_FormClosing;
                        task.formToInvoke.Enabled = true;
                    }
                    else
                    {
                        postError(ex, task);
                    }
                    stringCenterBackground.FormTransactionCount(task.formToInvoke);
                }
                /// <summary>
                /// Success handler for the body read, mirroring ErrorReleaseForm: the body text
                /// goes to the caller's After delegate, on the form's UI thread when a form is
                /// present, and then the form is released.
                /// </summary>
                static void ReleaseForm(string result, 中央后台<string>.后台事务 task)
                {
                    var postAfter = (中央后台<string>.After)task.Obj1;
                    if (task.formToInvoke != null)
                    {
                        // Invoke is synchronous here as well, so the caller's After delegate
                        // completes before the close guard is removed and the form is re-enabled.
                        task.formToInvoke.Invoke(() =>
                        {
                            (postAfter).Invoke(result, task);
                        });
                        task.formToInvoke.FormClosing -= ParentForm_FormClosing;
                        task.formToInvoke.Enabled = true;
                    }
                    else
                    {
                        postAfter(result, task);
                    }
                    stringCenterBackground.FormTransactionCount(task.formToInvoke);
                }
                /// <summary>
                /// Builds an HttpWebRequest for the verb and starts GetResponseAsync; the returned
                /// task completes once the response headers arrive. Post writes its body
                /// synchronously before the task starts, while Get, Put and Delete send no body.
                /// </summary>
                static Task<WebResponse> RequestAsync(Async.RequestType rtype, string url, string data)
                {//异步请求------------------------------------------------

                    Task<WebResponse> responseTask = null;
                    // The cast requires an http or https URL; other schemes yield a different
                    // WebRequest type and throw InvalidCastException here.
                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                    if (req == null) { return responseTask; }
                    // A server certificate is accepted only when SslPolicyErrors is None, so any
                    // chain, name or availability problem makes the request fail.
                    req.ServerCertificateValidationCallback = (_s, _x509s, _x509c, _ssl) => _ssl == System.Net.Security.SslPolicyErrors.None;
                    switch (rtype)
                    {
                        case Async.RequestType.Post:
                            req.Method = "POST";
                            req.ContentType = "application/json";
                            // data must not be null for Post; ToString on a null string throws
                            // NullReferenceException before any network activity.
                            byte[] bs = Encoding.UTF8.GetBytes(data.ToString());
                            // ContentLength counts UTF-8 bytes, not characters: a two-character
                            // Chinese string is six bytes.
                            req.ContentLength = bs.Length;
                            // GetRequestStream connects and blocks, so for Post the connection and
                            // upload happen on the calling thread and only the wait for the
                            // response is asynchronous.
                            using (Stream reqStream = req.GetRequestStream())
                            {
                                reqStream.Write(bs, 0, bs.Length);
                            }
                            break;
                        case Async.RequestType.Get:
                            req.Method = "GET";
                            req.ContentType = "application/json;charset=UTF-8";
                            break;
                        case Async.RequestType.Put:
                            req.Method = "PUT";
                            req.ContentType = "application/json";
                            break;
                        case Async.RequestType.Delete:
                            req.Method = "DELETE";
                            req.ContentType = "application/json";
                            break;
                    }
                    responseTask = req.GetResponseAsync();
                    return responseTask;
                }
                //异步请求结束---------------------------
            }

            /// <summary>
            /// Returns the MD5 of the UTF-8 bytes as lowercase hex: 16 hash bytes become 32
            /// characters, and each byte is zero-padded by {0:x2}, so 0x0A is written as "0a".
            /// </summary>
            public static string getMd5(string sSrc)
            {
                MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
                byte[] bytValue, bytHash;
                bytValue = System.Text.Encoding.UTF8.GetBytes(sSrc);
                bytHash = md5.ComputeHash(bytValue);
                StringBuilder sb = new StringBuilder();
                foreach (var b in bytHash)
                {
                    sb.AppendFormat("{0:x2}", b);
                }
                return sb.ToString();
            }

            /// <summary>
            /// Encrypts a UTF-8 string with DES-CBC, using the first eight ASCII bytes of sKey as
            /// both the key and the IV, and returns the ciphertext as Base64. The padding is the
            /// provider default, PKCS7. DES解密 and 安全DES解密 derive the key the same way and reverse
            /// this.
            /// </summary>
            public static string DES加密(string source, string sKey)
            {
                string keyText = string.Empty;

                // Encoding.ASCII replaces every non-ASCII character with '?', so keys that differ
                // only in non-ASCII characters within their first eight positions produce the same
                // key bytes.
                byte[] btKey = System.Text.Encoding.ASCII.GetBytes(sKey);
                byte[] iv = new byte[8];
                // Only the first eight bytes are used: "abcdefgh123" and "abcdefghXYZ" encrypt
                // identically, and a key shorter than eight characters throws
                // IndexOutOfRangeException here.
                for (int i = 0; i < 8; i++)
                {
                    iv[i] = btKey[i];
                }

                // Round-tripping the eight bytes through an ASCII string and back yields the same
                // bytes, since all of them are already in the ASCII range.
                keyText = System.Text.Encoding.ASCII.GetString(iv);

                byte[] inputByteArray;
                using (DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider())

                {
                    byte[] rgbKey = System.Text.Encoding.ASCII.GetBytes(keyText);
                    byte[] rgbIV = System.Text.Encoding.ASCII.GetBytes(keyText);
                    inputByteArray = System.Text.Encoding.UTF8.GetBytes(source);
                    cryptoProvider.Mode = CipherMode.CBC;
                    cryptoProvider.Key = rgbKey;
                    cryptoProvider.IV = rgbIV;
                    string s = "";
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (CryptoStream cs = new CryptoStream(ms, cryptoProvider.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            cs.Write(inputByteArray, 0, inputByteArray.Length);
                            // FlushFinalBlock writes the padded last block, so the output is a
                            // multiple of eight bytes: a five-byte input becomes eight bytes,
                            // which Base64 encodes as 12 characters.
                            cs.FlushFinalBlock();
                            // The buffer is read after FlushFinalBlock and before the CryptoStream
                            // is disposed, so it already holds the complete ciphertext.
                            s = Convert.ToBase64String(ms.ToArray());
                            return s;
                        }
                    }
                }
            }

            /// <summary>
            /// Synchronous HTTP call that returns the whole response body. For "post" (any casing),
            /// param is sent as a form-urlencoded body; any other method string is passed through
            /// as the verb without a body. The ServicePointManager settings below are process-wide
            /// statics, so each call also changes them for every later request in the process.
            /// </summary>
            public static string doWebRequest(string url, string method, string param)
            {
                try
                {
                    string ret = "";
                    //修改bug  当接口需要tls1.0或1.1版本时不可设置为tls1.2
                    try
                    {
                        System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12 | System.Net.SecurityProtocolType.Tls13;
                        // Turning on certificate revocation checking is also global and adds a
                        // revocation lookup to every later TLS handshake in the process.
                        ServicePointManager.CheckCertificateRevocationList = true;
                        // DefaultConnectionLimit applies to ServicePoint objects created after it
                        // is set; hosts already contacted keep their existing limit.
                        System.Net.ServicePointManager.DefaultConnectionLimit = 100;
                        // With Expect100Continue off, POST bodies are sent immediately instead of
                        // waiting for a 100-Continue reply.
                        System.Net.ServicePointManager.Expect100Continue = false;
                        HttpWebRequest req;
                        req = (HttpWebRequest)WebRequest.Create(url);
                        req.AllowWriteStreamBuffering = true;
                        req.Method = method;
                        // KeepAlive false closes the connection after each response, so every call
                        // opens a new connection.
                        req.KeepAlive = false;
                        // ReadWriteTimeout (100000 ms, that is 100 seconds) limits individual
                        // stream reads and writes; the overall Timeout for GetResponse keeps the
                        // HttpWebRequest default.
                        req.ReadWriteTimeout = 100000;
                        if ("post".Equals(method, StringComparison.CurrentCultureIgnoreCase))
                        {
                            // The body bytes come from Encoding.Default, whose code page depends
                            // on the runtime and the machine, while ContentLength counts exactly
                            // those bytes.
                            byte[] bs = Encoding.Default.GetBytes(param.ToString());
                            // The Host header is set to whatever 工.串.读引用 returns for the URL with
                            // the markers "//" and "/".
                            string host = 工.串.读引用(url, "//", "/", false, false);
                            req.ContentType = "application/x-www-form-urlencoded; charset=UTF-8";
                            req.ContentLength = bs.Length;
                            req.Host = host;
                            using (Stream reqStream = req.GetRequestStream())
                            {
                                reqStream.Write(bs, 0, bs.Length);
                                reqStream.Close();
                            }
                        }
                        // GetResponse throws WebException for 4xx and 5xx statuses, so any
                        // non-success response reaches the caller as an exception rather than as
                        // returned text.
                        using (HttpWebResponse wr = (HttpWebResponse)req.GetResponse())
                        {
                            using (StreamReader mystreamreader = new StreamReader(wr.GetResponseStream()))
                            {
                                ret = mystreamreader.ReadToEnd();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Both catch blocks only rethrow, so every failure propagates to the
                        // caller.
                        throw ex;
                    }
                    return ret;
                }
                catch (Exception ex)

                {
                    throw ex;
                }
            }

            /// <summary>
            /// Reverses DES加密 using the same eight-byte key and IV derivation and decodes the
            /// result as UTF-8. Nothing is caught: invalid Base64 throws FormatException, and a
            /// wrong key normally throws CryptographicException from the padding check in
            /// FlushFinalBlock.
            /// </summary>
            public static string DES解密(string source, string sKey)
            {
                string keyText = string.Empty;

                byte[] btKey = System.Text.Encoding.ASCII.GetBytes(sKey);
                byte[] iv = new byte[8];
                for (int i = 0; i < 8; i++)
                {
                    iv[i] = btKey[i];
                }

                keyText = System.Text.Encoding.ASCII.GetString(iv);

                byte[] inputByteArray = Convert.FromBase64String(source);
                using (DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider())

                {
                    cryptoProvider.Key = System.Text.Encoding.ASCII.GetBytes(keyText);
                    cryptoProvider.IV = System.Text.Encoding.ASCII.GetBytes(keyText);
                    System.IO.MemoryStream ms = new System.IO.MemoryStream();
                    using (CryptoStream cs = new CryptoStream(ms, cryptoProvider.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(inputByteArray, 0, inputByteArray.Length);
                        cs.FlushFinalBlock();
                        cs.Close();
                    }
                    // MemoryStream.ToArray still works after the stream has been closed by the
                    // CryptoStream, so the decrypted bytes can be read here.
                    string Return = System.Text.Encoding.UTF8.GetString(ms.ToArray());
                    ms.Close();
                    return Return;
                }
            }

            /// <summary>
            /// Same decryption as DES解密, but any failure returns source unchanged, so unencrypted
            /// text passes straight through. "hello" is not valid Base64 and comes back as "hello".
            /// Callers cannot tell that value apart from a successful decryption.
            /// </summary>
            public static string 安全DES解密(string source, string sKey)
            {
                try
                {
                    string keyText = string.Empty;

                    byte[] btKey = System.Text.Encoding.ASCII.GetBytes(sKey);
                    byte[] iv = new byte[8];
                    for (int i = 0; i < 8; i++)
                    {
                        iv[i] = btKey[i];
                    }

                    keyText = System.Text.Encoding.ASCII.GetString(iv);

                    byte[] inputByteArray = Convert.FromBase64String(source);
                    using (DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider())

                    {
                        cryptoProvider.Key = System.Text.Encoding.ASCII.GetBytes(keyText);
                        cryptoProvider.IV = System.Text.Encoding.ASCII.GetBytes(keyText);
                        System.IO.MemoryStream ms = new System.IO.MemoryStream();
                        using (CryptoStream cs = new CryptoStream(ms, cryptoProvider.CreateDecryptor(), CryptoStreamMode.Write))
                        {
                            cs.Write(inputByteArray, 0, inputByteArray.Length);
                            cs.FlushFinalBlock();
                            cs.Close();
                        }
                        string Return = System.Text.Encoding.UTF8.GetString(ms.ToArray());
                        ms.Close();
                        return Return;
                    }
                }
                catch
                {
                    // The catch also covers keys shorter than eight characters and invalid
                    // padding, not only malformed Base64.
                    return source;
                }
            }

            /// <summary>
            /// AES-CBC with PKCS7: the key is the UTF-8 bytes of the whole sKey, and the IV is the
            /// UTF-8 bytes of its first 16 characters. Any failure is logged and an empty string is
            /// returned. The key must be 16, 24 or 32 bytes; a 32-character ASCII key gives
            /// AES-256, with the first 16 characters as the IV.
            /// </summary>
            public static string AES加密(string source, string sKey)
            {
                try
                {
                    byte[] key = Encoding.UTF8.GetBytes(sKey);
                    // A key shorter than 16 characters makes Substring throw, and multi-byte
                    // characters among the first 16 make the IV longer than 16 bytes, which the IV
                    // setter rejects; both cases end up in the catch and return an empty string.
                    byte[] iv = Encoding.UTF8.GetBytes(sKey.Substring(0, 16));

                    // 创建AES对象，使用AES库 System.Security.Cryptography.AesCryptoServiceProvider; 
                    using (var aesAlg = new AesCryptoServiceProvider())
                    {
                        // 设置分组模式
                        aesAlg.Mode = CipherMode.CBC;

                        // 设置填充模式
                        aesAlg.Padding = PaddingMode.PKCS7;

                        // 设置AES密钥
                        aesAlg.Key = key;
                        aesAlg.IV = iv;//初始化向量与秘钥相同

                        // 加密文本
                        byte[] plaintextBytes = System.Text.Encoding.UTF8.GetBytes(source);
                        using (var msEncrypt = new MemoryStream())
                        {
                            using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, aesAlg.CreateEncryptor(), CryptoStreamMode.Write))
                            {
                                csEncrypt.Write(plaintextBytes, 0, plaintextBytes.Length);
                                // FlushFinalBlock pads the input to a 16-byte boundary: 20
                                // plaintext bytes produce 32 ciphertext bytes.
                                csEncrypt.FlushFinalBlock();
                            }
                            // The buffer is read after the CryptoStream's using block, which
                            // MemoryStream.ToArray still allows once the stream has been closed.
                            return Convert.ToBase64String(msEncrypt.ToArray());
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Logging is wrapped in its own try so that a logging failure cannot escape;
                    // the method still returns an empty string.
                    try
                    {
                        Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                    }
                    catch
                    {

                    }
                    return string.Empty;
                }

            }

            /// <summary>
            /// Inverse of AES加密 with the same key and IV derivation, but without a catch: a bad key
            /// length, invalid Base64 or wrong padding throws to the caller instead of yielding an
            /// empty string.
            /// </summary>
            public static string AES解密(string encryptedText, string sKey)
            {

                byte[] key = Encoding.UTF8.GetBytes(sKey);
                byte[] iv = Encoding.UTF8.GetBytes(sKey.Substring(0, 16));

                // 创建AES对象，使用AES库 System.Security.Cryptography.AesCryptoServiceProvider; 
                using (var aesAlg = new AesCryptoServiceProvider())
                {
                    // 设置分组模式
                    aesAlg.Mode = CipherMode.CBC;

                    // 设置填充模式
                    aesAlg.Padding = PaddingMode.PKCS7;

                    // 设置AES密钥
                    aesAlg.Key = key;
                    aesAlg.IV = iv;//初始化向量与秘钥相同

                    // 解密文本
                    byte[] encryptedBytes = Convert.FromBase64String(encryptedText);
                    string result = string.Empty;
                    using (var msDecrypt = new MemoryStream())
                    {
                        using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, aesAlg.CreateDecryptor(), CryptoStreamMode.Write))
                        {
                            csDecrypt.Write(encryptedBytes, 0, encryptedBytes.Length);
                            csDecrypt.FlushFinalBlock();
                        }
                        // The result is decoded as UTF-8, matching how AES加密 encodes its input.
                        result = Encoding.UTF8.GetString(msDecrypt.ToArray());
                    }
                    return result;
                }
            }

            /// <summary>
            /// Downloads the URL into a temp folder under the application's startup path and
            /// returns the full saved path, or an empty string if the download fails. The file name
            /// is the text after the last '/', so a URL ending in '/' produces a name ending in
            /// "temp_&lt;timestamp&gt;_".
            /// </summary>
            internal static string HttpDownFile(string url)
            {
                // 设置参数
                string[] urlArray = url.Split('/');
                string sFileName = string.Empty;
                if (urlArray != null && urlArray.Length > 0)
                {
                    sFileName = urlArray[urlArray.Length - 1];
                }
                // Directory.CreateDirectory does nothing when the folder already exists, so this
                // can run on every call.
                string sDir = Application.StartupPath + "\\temp";
                Directory.CreateDirectory(sDir);
                // The timestamp has one-second resolution; two downloads of the same file name
                // within one second map to the same path, and the later download deletes the
                // earlier file first.
                string sSaveFile = sDir + "\\temp_" + DateTime.Now.ToString("yyMMddHHmmss") + "_" + sFileName;
                if (File.Exists(sSaveFile))
                {
                    File.Delete(sSaveFile);
                }
                try
                {
                    // Because any existing file was deleted just above, Append mode starts a fresh
                    // file; FileShare.ReadWrite lets other readers open it while it is being
                    // written.
                    FileStream fs = new FileStream(sSaveFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                    Stream sr = ((HttpWebResponse)WebRequest.Create(url).GetResponse()).GetResponseStream();
                    //创建本地文件写入流
                    byte[] btByteArray = new byte[1024];
                    // The response is copied in chunks of up to 1024 bytes until Read returns 0,
                    // which marks the end of the stream.
                    int realSize = sr.Read(btByteArray, 0, btByteArray.Length);
                    while (realSize > 0)
                    {
                        fs.Write(btByteArray, 0, realSize);
                        realSize = sr.Read(btByteArray, 0, btByteArray.Length);
                    }
                    fs.Close();
                    sr.Close();
                    return sSaveFile;
                }
                catch (Exception ex)
                {
                    // Failures are logged and swallowed; the empty string returned below is the
                    // only signal the caller receives.
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                }
                return string.Empty;
            }

            /// <summary>
            /// Blocking JSON POST that returns the response body. The body is encoded as UTF-8, and
            /// ContentLength is its byte count. Nothing is caught, so a WebException for an error
            /// status and any connection failure reach the caller.
            /// </summary>
            public static string Post(string url, string data)
            {
                string result = string.Empty;


                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                if (req == null) { return result; }
                req.Method = "POST";
                req.ContentType = "application/json";
                byte[] bs = Encoding.UTF8.GetBytes(data.ToString());
                req.ContentLength = bs.Length;
                using (Stream reqStream = req.GetRequestStream())
                {
                    reqStream.Write(bs, 0, bs.Length);
                }
                using (HttpWebResponse response = (HttpWebResponse)req.GetResponse())
                {
                    result = new StreamReader(response.GetResponseStream()).ReadToEnd();
                }
                return result;
            }
        }
        /// <summary>
        /// DataTable helpers. Most match rows by comparing string forms of cell values and copy
        /// values through a switch on the target column's DataType; several generate SQL text by
        /// string concatenation.
        /// </summary>
        public class 数据
        {

            /// <summary>
            /// For each B row, removes one A row whose Dt_A_Key cell has the same ToString() text
            /// as the B row's Dt_B_Key cell. If several A rows match, only the last one scanned is
            /// removed, so A keys [1,1,2] minus B keys [1] leaves [1,2]. The cost is O(|A|×|B|).
            /// </summary>
            public static void 从A表中排除B表存在的行(ref System.Data.DataTable Dt_A, System.Data.DataTable Dt_B, String Dt_A_Key, String Dt_B_Key)
            {
                if (Dt_A == null || Dt_B == null) { return; }
                try
                {
                    foreach (System.Data.DataRow row_b in Dt_B.Rows)
                    {
                        System.Data.DataRow HitRow = null;
                        foreach (System.Data.DataRow row_a in Dt_A.Rows)
                        {
                            bool hit = true;
                            // The comparison uses object.ToString(): int 1 and string "1" match,
                            // and DBNull matches an empty string because both print as "".
                            if (row_b[Dt_B_Key].ToString() != row_a[Dt_A_Key].ToString())
                            {
                                hit = false;
                            }
                            if (hit)
                            {
                                HitRow = row_a;
                            }
                        }
                        // Removal happens after the inner loop has finished enumerating Dt_A.Rows,
                        // which avoids modifying the collection while it is being enumerated.
                        if (HitRow != null)
                        {
                            Dt_A.Rows.Remove(HitRow);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The rethrown exception carries only the message; the original exception type
                    // and stack are not kept.
                    throw new Exception(ex.Message);
                }
            }

            /// <summary>
            /// Same one-row-per-B-row removal as the keyed overload, but a match requires every
            /// column of B to have the same ToString() text in A. Every column name of B must exist
            /// in A, otherwise the indexer throws and the error is rethrown as a plain Exception.
            /// Columns that exist only in A are ignored.
            /// </summary>
            public static void 从A表中排除B表存在的行(ref System.Data.DataTable Dt_A, System.Data.DataTable Dt_B)
            {
                if (Dt_A == null || Dt_B == null) { return; }
                try
                {
                    foreach (System.Data.DataRow row_b in Dt_B.Rows)
                    {
                        System.Data.DataRow HitRow = null;
                        foreach (System.Data.DataRow row_a in Dt_A.Rows)
                        {
                            bool hit = true;
                            // The loop does not stop at the first mismatch; all B columns are
                            // compared even after hit is already false.
                            foreach (System.Data.DataColumn d_column in Dt_B.Columns)
                            {
                                if (row_b[d_column.ColumnName].ToString() != row_a[d_column.ColumnName].ToString())
                                {
                                    hit = false;
                                }
                            }
                            if (hit)
                            {
                                HitRow = row_a;
                            }
                        }
                        if (HitRow != null)
                        {
                            Dt_A.Rows.Remove(HitRow);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }

            /// <summary>
            /// Removes duplicate rows, comparing all columns, by calling DataView.ToTable with
            /// distinct set to true and the full column list. The caller's variable is then pointed
            /// at a new table; the original table object is not changed. A null or empty table is
            /// returned untouched.
            /// </summary>
            public static void 去重(ref DataTable Do_Dt)
            {
                if (Do_Dt == null || Do_Dt.Rows.Count == 0) { return; }
                try
                {
                    String tStrs = String.Empty;
                    for (int j = 0; j < Do_Dt.Columns.Count; j++)
                    {
                        tStrs = tStrs + Do_Dt.Columns[j].ColumnName + ",";
                    }
                    tStrs = tStrs.TrimEnd(',');

                    String[] tArrs = tStrs.Split(',');

                    System.Data.DataTable dts = Do_Dt.Copy();

                    System.Data.DataView dView = new System.Data.DataView(Do_Dt);
                    // ToTable(true, names) keeps the first occurrence of each distinct combination
                    // of values, in the original row order.
                    dts = dView.ToTable(true, tArrs);

                    Do_Dt = dts.Copy();
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }

            /// <summary>
            /// Keeps only the A rows matched by some B row on the key pair and removes all other A
            /// rows. For each B row only the last matching A row counts as matched: A keys
            /// [1,1,2,3] with B keys [1,3] end up as [1,3], keeping the second 1 and dropping the
            /// first 1 and the 2. Keys are compared through 工.转.ToString, unlike the exclusion
            /// methods, which use object.ToString().
            /// </summary>
            public static void 以表A为基础合并(ref System.Data.DataTable Dt_A, System.Data.DataTable Dt_B, String Dt_A_Key, String Dt_B_Key)
            {
                if (Dt_A == null || Dt_B == null) { return; }
                try
                {
                    List<System.Data.DataRow> intersectionList = new List<DataRow>();
                    List<System.Data.DataRow> RemoveList = new List<DataRow>();
                    foreach (System.Data.DataRow row_b in Dt_B.Rows)
                    {
                        System.Data.DataRow HitRow = null;
                        foreach (System.Data.DataRow row_a in Dt_A.Rows)
                        {
                            bool hit = true;
                            if (LANVONEX.工.转.ToString(row_b[Dt_B_Key]) != LANVONEX.工.转.ToString(row_a[Dt_A_Key]))
                            {
                                hit = false;
                            }
                            if (hit)
                            {
                                HitRow = row_a;
                            }
                        }
                        if (HitRow != null)
                        {
                            intersectionList.Add(HitRow);
                        }
                    }
                    foreach (System.Data.DataRow row_a in Dt_A.Rows)
                    {
                        // List.Contains compares DataRow references, because DataRow does not
                        // override Equals, and each lookup scans the list linearly.
                        if (!intersectionList.Contains(row_a))
                        {
                            RemoveList.Add(row_a);
                        }
                    }
                    // Deletions are collected first and applied afterwards, so Dt_A.Rows is not
                    // modified during the foreach loop above.
                    foreach (System.Data.DataRow row in RemoveList)
                    {
                        Dt_A.Rows.Remove(row);
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }

            /// <summary>
            /// Removes from A, for each B row, the last A row that matches it on every B column,
            /// then appends all B rows through 安全合并表. B rows therefore take the place of their
            /// matches, at the end of the table: A [(1,x),(2,y)] and B [(1,x),(3,z)] give
            /// [(2,y),(1,x),(3,z)].
            /// </summary>
            public static void 以表A为基础取并集(ref System.Data.DataTable Dt_A, System.Data.DataTable Dt_B)
            {
                if (Dt_A == null || Dt_B == null) { return; }
                try
                {
                    foreach (System.Data.DataRow row_b in Dt_B.Rows)
                    {
                        System.Data.DataRow HitRow = null;
                        foreach (System.Data.DataRow row_a in Dt_A.Rows)
                        {
                            bool hit = true;
                            foreach (System.Data.DataColumn d_column in Dt_B.Columns)
                            {
                                if (工.转.ToString(row_b[d_column.ColumnName]) != 工.转.ToString(row_a[d_column.ColumnName]))
                                {
                                    hit = false;
                                }
                            }
                            if (hit)
                            {
                                HitRow = row_a;
                            }
                        }
                        if (HitRow != null)
                        {
                            Dt_A.Rows.Remove(HitRow);
                        }
                    }

                    // 安全合并表 copies only the columns present in both tables, so B columns missing
                    // from A are dropped and A columns missing from B keep their default values in
                    // the appended rows.
                    LANVONEX.工应.数据.安全合并表(Dt_B, ref Dt_A);
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }

            /// <summary>
            /// Writes Value only when the row exists, the column exists, and Value.ToString() is
            /// not empty. Null, "" and DBNull.Value (whose ToString() is empty) are ignored, so
            /// this method cannot clear a field; the previous value stays.
            /// </summary>
            public static void 安全写入字段(ref DataRow row, string Column, object Value)
            {
                if (row == null) { return; }
                if (Value == null || string.IsNullOrEmpty(Value.ToString())) { return; }
                if (!row.Table.Columns.Contains(Column)) { return; }
                row[Column] = Value;
            }
            /// <summary>
            /// Runs sql on the caller's command, including its connection and any transaction, and
            /// returns the filled DataTable; a null command returns null. When the error message
            /// contains the text checked below, the method calls itself again with one fewer retry.
            /// The default of 3 allows four attempts in total (3, 2, 1, 0), and at 0 the exception
            /// is thrown.
            /// </summary>
            public static DataTable 从事务中读表(SqlCommand cmd, string sql, bool ClearParameters = true, int 重试次数 = 3)
            {
                if (cmd == null) { return null; }
                DataTable Return = null;
                try
                {
                    if (ClearParameters)
                    {
                        // Parameters are cleared by default; pass false when sql refers to
                        // parameters the caller has already added to cmd.
                        cmd.Parameters.Clear();
                    }
                    // The leading ";" becomes part of the command text: "select 1" is sent as
                    // ";select 1".
                    cmd.CommandText = ";" + sql;
                    Return = new DataTable();

                    using (SqlDataAdapter m_SqlAdapter = new SqlDataAdapter(cmd))
                    {
                        m_SqlAdapter.Fill(Return);
                    }

                    // Each successful read forces a full garbage collection and waits for
                    // finalizers, which blocks the calling thread.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                catch (Exception ex)
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                    // Only an exception whose message contains that exact text is retried, and the
                    // retry follows immediately without any delay; every other error, and this one
                    // once the retry count reaches 0, is rethrown after being logged.
                    if (!ex.Message.Contains("已有打开的与此 Command 相关联的 DataReader，必须首先将它关闭") || 重试次数 <= 0)
                    {
                        throw ex;
                    }
                    return 从事务中读表(cmd, sql, ClearParameters, 重试次数 - 1);
                }
                return Return;
            }
            /// <summary>
            /// Loads FilePath + "/" + XML_FileName into a new DataSet. An empty path, a missing
            /// file or a read error all produce the DataSet as it stands, empty in the first two
            /// cases, with errors only logged, so callers cannot tell "no file" from "empty file".
            /// </summary>
            public static DataSet 读XML(string XML_FileName, string FilePath)
            {
                DataSet myDataSet = new DataSet();
                try
                {
                    if (FilePath == "") { return myDataSet; }
                    if (File.Exists(FilePath + "/" + XML_FileName))//如果文件存在，则继续
                    {
                        myDataSet.ReadXml(FilePath + "/" + XML_FileName);//打开现有的一个XML文件                       
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                }
                return myDataSet;
            }
            /// <summary>
            /// DataTable version: newDataTable is always replaced with a fresh table, even on the
            /// early returns. The return value is "" for success, an empty path or a missing file,
            /// and "stack trace:message" when ReadXml throws.
            /// </summary>
            public static string 读XML(ref System.Data.DataTable newDataTable, string XML_FileName, string FilePath)
            {
                string Return = string.Empty;
                newDataTable = new System.Data.DataTable();
                try
                {
                    if (FilePath == "") { return Return; }
                    if (File.Exists(FilePath + "/" + XML_FileName))//如果文件存在，则继续
                    {

                        newDataTable.ReadXml(FilePath + "/" + XML_FileName);//打开现有的一个XML文件                       
                    }
                }
                catch (Exception ex)
                {
                    Return = ex.StackTrace + ":" + ex.Message;
                }
                return Return;
            }


            /// <summary>
            /// Writes the DataSet to FilePath + "/" + FileName, creating the folder if needed, and
            /// returns true on success; an empty path or any exception yields false, and exceptions
            /// are also logged.
            /// </summary>
            public static Boolean 写XML(DataSet _Ds, string FileName, string FilePath)
            {
                try
                {
                    if (FilePath == "") { return false; }
                    if (!System.IO.Directory.Exists(FilePath)) { System.IO.Directory.CreateDirectory(FilePath); }

                    System.Data.DataSet myDataSet;
                    if (_Ds == null)
                    {
                        myDataSet = new System.Data.DataSet();//创建DATASET
                        myDataSet = _Ds;
                    }
                    else
                    {
                        myDataSet = _Ds;
                    }
                    // The existing file is deleted first so the new XML fully replaces it.
                    if (File.Exists(FilePath + "/" + FileName))
                    {
                        File.Delete(FilePath + "/" + FileName);
                    }
                    myDataSet.WriteXml(FilePath + "/" + FileName);
                    return true;
                }
                catch (Exception ex)
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                    return false;
                }
            }
            /// <summary>
            /// Same write as the DataSet overload, but it reports through a string: "" for success,
            /// "路径不存在" for an empty path, and "stack trace:message" on failure. A null table is
            /// written as an empty DataTable.
            /// </summary>
            public static string 写XML(DataTable dt, string FileName, string FilePath)
            {
                string Return = string.Empty;
                try
                {
                    if (FilePath == "") { return "路径不存在"; }
                    if (!System.IO.Directory.Exists(FilePath)) { System.IO.Directory.CreateDirectory(FilePath); }

                    DataTable myDataSet;
                    if (dt == null)
                    {
                        myDataSet = new DataTable();
                    }
                    else
                    {
                        myDataSet = dt;
                    }
                    if (File.Exists(FilePath + "/" + FileName))
                    {
                        File.Delete(FilePath + "/" + FileName);
                    }
                    // DataTable.WriteXml throws InvalidOperationException when the table has no
                    // name, so a missing TableName is set to FileName. This changes the caller's
                    // table.
                    if (string.IsNullOrEmpty(myDataSet.TableName))
                    {
                        myDataSet.TableName = FileName;
                    }
                    myDataSet.WriteXml(FilePath + "/" + FileName);
                    return Return;
                }
                catch (Exception ex)
                {
                    Return = ex.StackTrace + ":" + ex.Message;
                    return Return;
                }
            }
            /// <summary>
            /// Bulk-inserts every row of dt into table dtName through SqlBulkCopy inside the
            /// caller's connection and transaction, with constraint checking enabled. BatchSize
            /// equals the row count, so all rows go in a single batch. Any failure is replaced by
            /// an Exception without a message, so the original error details are not passed on.
            /// </summary>
            public static void DataTable插入数据到数据库(DataTable dt, string dtName, string inColumn, SqlConnection con, SqlTransaction tran)
            {
                String[] pArray = inColumn.Split(',');
                // An empty or null table returns before any database work, but inColumn has
                // already been split on the line above.
                if (dt == null || dt.Rows.Count == 0) { return; }
                try
                {
                    System.Data.SqlClient.SqlBulkCopy sbc = new System.Data.SqlClient.SqlBulkCopy(con, System.Data.SqlClient.SqlBulkCopyOptions.CheckConstraints, tran);
                    sbc.DestinationTableName = dtName;
                    sbc.BatchSize = dt.Rows.Count;
                    if (pArray != null && pArray.Length > 0)
                    {
                        for (int i = 0; i < pArray.Length; i++)
                        {
                            // Each listed name maps a source column to the destination column with
                            // the same name; once mappings exist, SqlBulkCopy copies only the
                            // mapped columns.
                            sbc.ColumnMappings.Add(pArray[i], pArray[i]);
                        }
                    }
                    sbc.WriteToServer(dt);
                }
                catch
                {
                    throw new Exception();
                }
            }


            /// <summary>
            /// 根据DataRow输出插入语句
            /// </summary>
            public static string 按照DataRow生成插入语句(System.Data.DataRow row, string TableName, string skipColumns, string ExtendColumnList = "", string ExtendValueList = "")
            {
                // Builds "Insert T (cols) VALUES (vals);select @@identity " from a row. Skipped
                // columns, the names in ExtendColumnList and Guid columns are left out;
                // ExtendColumnList and ExtendValueList are then appended as raw SQL. Example: a
                // row with Id=5, Name="O'Neil" and a Guid column, skipColumns "Id", and no
                // extensions gives Insert T (Name) VALUES ('O''Neil');select @@identity.
                string Columns = string.Empty;
                string Values = string.Empty;
                // The extension column names join the skip list, so a row column with the same
                // name as an extension column is not emitted twice.
                if (!string.IsNullOrEmpty(skipColumns) && !string.IsNullOrEmpty(ExtendColumnList)) { skipColumns += ","; }
                skipColumns += ExtendColumnList;
                // Names are compared exactly and case-sensitively; empty entries such as the one
                // produced by "a,,b" match no column.
                string[] skipColumnsArray = skipColumns.Split(',');

                foreach (System.Data.DataColumn item in row.Table.Columns)
                {
                    string key = item.ColumnName;
                    if (skipColumnsArray != null && skipColumnsArray.Length > 0)
                    {
                        bool skip = false;
                        foreach (string cName in skipColumnsArray)
                        {
                            if (key == cName)
                            {
                                skip = true;
                            }
                        }
                        if (skip || item.DataType == typeof(Guid)) { continue; }
                    }



                    if (!string.IsNullOrEmpty(Columns) && !string.IsNullOrEmpty(key)) { Columns += ","; }
                    Columns += key;
                    string value = LANVONEX.工.转.ToString(row[item]);
                    if (!string.IsNullOrEmpty(key))
                    {
                        if (!string.IsNullOrEmpty(Values)) { Values += ","; }
                        // DataType.ToString() yields the full type name, such as "System.Int32".
                        // Only the listed integer, Boolean, Decimal and Double types are
                        // converted; every other type, including the cases listed before default,
                        // goes to the quoted-text branch.
                        switch (item.DataType.ToString())
                        {
                            case "System.Boolean":
                            case "System.Int16":
                            case "System.Int32":
                            case "System.Int64":
                            case "System.UInt16":
                            case "System.UInt32":
                            case "System.UInt64":
                                // Numeric values are also wrapped in quotes here, so SQL Server
                                // receives '5' and converts it implicitly, unlike the UPDATE
                                // builder, which writes numbers without quotes.
                                Values += "'" + LANVONEX.工.转.ToInt(value) + "'";
                                break;
                            case "System.Decimal":
                            case "System.Double":
                                Values += "'" + LANVONEX.工.转.ToDecimal(value) + "'";
                                break;
                            case "System.String":
                            case "System.Byte[]":
                            case "System.Object":
                            case "System.Char":
                            case "System.Byte":
                            case "System.TimeSpan":
                            case "System.DateTime":
                            case "System.DateTimeOffset":
                            default:
                                // Doubling single quotes keeps text such as O'Neil inside one SQL
                                // literal.
                                Values += "'" + value?.Replace("'", "''") + "'";
                                break;
                        }
                    }
                }

                // The extension lists are appended unchanged, so ExtendValueList has to contain as
                // many comma-separated SQL expressions as ExtendColumnList has names, in the same
                // order.
                if (!string.IsNullOrEmpty(Columns) && !string.IsNullOrEmpty(ExtendColumnList)) { ExtendColumnList = "," + ExtendColumnList; }
                Columns += ExtendColumnList;
                if (!string.IsNullOrEmpty(Values) && !string.IsNullOrEmpty(ExtendValueList)) { ExtendValueList = "," + ExtendValueList; }
                Values += ExtendValueList;
                // The trailing select @@identity lets ExecuteScalar return the last identity value
                // generated in the session.
                return "Insert " + TableName + " (" + Columns + ") VALUES (" + Values + ");select @@identity ";
            }


            /// <summary>
            /// 根据DataRow硬造成Select语句
            /// </summary>
            public static string DataRow硬造成Select语句(System.Data.DataRow row)
            {
                // Turns one row into a table-less SELECT of string literals, such as "select 'a'
                // as Name,'5' as Qty". Every value is quoted as text whatever the column type, and
                // a null row, a detached row or a table without columns yields "select '' ".
                string Return = "select '' ";
                if (row == null || row.Table == null || row.Table.Columns.Count == 0) { return Return; }
                string Columns = string.Empty;
                foreach (System.Data.DataColumn item in row.Table.Columns)
                {
                    string quotedValue = "'" + LANVONEX.工.转.ToString(row[item]).Replace("'", "''") + "'";
                    if (!string.IsNullOrEmpty(item.ColumnName))
                    {
                        // quotedValue always contains at least the two quote marks, so whether a
                        // comma is added depends only on whether Columns already holds an entry.
                        if (!string.IsNullOrEmpty(Columns) && !string.IsNullOrEmpty(quotedValue)) { Columns += ","; }
                        Columns += quotedValue + " as " + item.ColumnName;
                    }
                }
                if (!string.IsNullOrEmpty(Columns)) { Return = "select " + Columns; }
                return Return;
            }

            /// <summary>
            /// Marked Obsolete. It executes " (sql) ReplacedColumn " through 从事务中读表 on _Comm,
            /// clearing its parameters, to learn the column names. It then rebuilds a SELECT over
            /// that wrapper in which the matching column is replaced by NewColumnExpression, or
            /// dropped when that expression is empty. If no columns result, SourceSqlString is
            /// returned unchanged.
            /// </summary>
            [Obsolete]
            public static string 替换查询语句中的某个字段_待重审(SqlCommand _Comm, string SourceSqlString, string ColumnTobeReplaced, string NewColumnExpression)
            {
                string Return = " (" + SourceSqlString + ") ReplacedColumn ";
                string columns = string.Empty;
                DataTable dt = null;
                dt = 从事务中读表(_Comm, Return, true);
                if (dt != null && dt.Columns.Count > 0)
                {
                    foreach (System.Data.DataColumn column in dt.Columns)
                    {
                        // The column name comparison ignores case, so "id" and "ID" are both
                        // replaced.
                        if (column.ColumnName.ToLower() != ColumnTobeReplaced.ToLower())
                        {
                            if (!string.IsNullOrEmpty(columns))
                            {
                                columns += ",";
                            }
                            columns += column.ColumnName;
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(NewColumnExpression))
                            {
                                if (!string.IsNullOrEmpty(columns))
                                {
                                    columns += ",";
                                }
                                columns += NewColumnExpression;
                            }
                        }
                    }
                }
                if (!string.IsNullOrEmpty(columns))
                {
                    // The wrapper text, alias included, becomes the FROM clause: "select a,b from
                    // (SourceSql) ReplacedColumn ".
                    Return = "select " + columns + " from " + Return;
                }
                else
                {
                    Return = SourceSqlString;
                }
                return Return;
            }
            //根据DataRow输出修改语句
            public static string 按照DataRow生成修改语句(System.Data.DataRow row, string TableName, string skipColumns, string Extended, string WhereStr)
            {
                // Builds "Update T Set col = value,... where WhereStr" from a row, skipping the
                // listed names and Guid columns; Extended and WhereStr are appended as raw SQL.
                // Example: a row with one string column Name="a", empty skip and Extended, and
                // WhereStr "Id=1" gives Update T Set Name = 'a' where Id=1. skipColumns must not
                // be null, because Split is called on it.
                string Values = string.Empty;
                string[] skipColumnsArray = skipColumns.Split(',');
                foreach (System.Data.DataColumn item in row.Table.Columns)
                {
                    string key = item.ColumnName;
                    if (skipColumnsArray != null)
                    {
                        bool skip = false;
                        foreach (string cName in skipColumnsArray)
                        {
                            if (key == cName)
                            {
                                skip = true;
                            }
                        }
                        if (skip) { continue; }
                    }

                    string value = LANVONEX.工.转.ToString(row[item]);

                    string tKV = string.Empty;
                    switch (item.DataType.ToString())
                    {
                        case "System.Boolean":
                        case "System.Int16":
                        case "System.Int32":
                        case "System.Int64":
                        case "System.UInt16":
                        case "System.UInt32":
                        case "System.UInt64":
                            // Integer and Boolean values are written without quotes after
                            // 工.转.ToInt, and Decimal and Double after 工.转.ToDecimal.
                            tKV = key + " = " + LANVONEX.工.转.ToInt(value);
                            break;
                        case "System.Decimal":
                        case "System.Double":
                            tKV = key + " = " + LANVONEX.工.转.ToDecimal(value);
                            break;
                        case "System.String":
                        case "System.Byte[]":
                        case "System.Object":
                        case "System.Char":
                        case "System.Byte":
                        case "System.TimeSpan":
                        case "System.DateTime":
                        case "System.DateTimeOffset":
                        default:
                            tKV = key + " = '" + value?.Replace("'", "''") + "'";
                            break;
                        // Inside the switch, continue moves on to the next column, so Guid columns
                        // are skipped before any comma is added and no empty slot appears.
                        case "System.Guid":
                            continue;
                    }
                    if (!string.IsNullOrEmpty(Values)) { Values += ","; }
                    Values += tKV;
                }
                // Extended is raw SQL such as "UpdatedAt = getdate()", joined with a comma only
                // when both sides are non-empty.
                if (!string.IsNullOrEmpty(Values) && !string.IsNullOrEmpty(Extended)) { Values += ","; }
                Values += Extended;
                return "Update " + TableName + " Set " + Values + " where " + WhereStr;
            }

            //判断表是否存在
            public static bool 表存在(SqlCommand _Comm, string TableName)
            {
                // Counts sysobjects rows for object_id(TableName) with no type filter, so views,
                // procedures and other objects with that name also count as existing, unlike the
                // overload below. The command's CommandText is overwritten, and its parameters and
                // transaction are left as they are.
                string sql = "select count(*) exist from sysobjects where id = object_id('" + TableName?.Replace("'", "''") + "')";
                _Comm.CommandText = sql;
                object count = _Comm.ExecuteScalar();
                // count(*) always returns one row, so the null test only matters if ExecuteScalar
                // returns nothing at all.
                if (count == null || LANVONEX.工.转.ToDouble(count) == 0)
                {
                    return false;
                }
                return true;
            }
            //获得行序号
            public static int 安全获得序号(System.Data.DataRow currentRow, DataTable D_DataTable)
            {
                // Returns the index of the first row in D_DataTable whose every column equals the
                // same-named value in currentRow, or -1 when nothing matches or an input is null
                // or empty. Values are compared according to D_DataTable's column type. If any
                // column of D_DataTable is missing from currentRow's table, no row can match.
                int Return = -1;
                if (D_DataTable == null || D_DataTable.Rows.Count == 0 || currentRow == null || D_DataTable.Columns.Count == 0 || currentRow.Table.Columns.Count == 0)
                {
                    return Return;
                }
                for (int i = 0; i < D_DataTable.Rows.Count; i++)
                {
                    DataRow row = D_DataTable.Rows[i];
                    bool IsMatch = true;
                    foreach (System.Data.DataColumn col in D_DataTable.Columns)
                    {
                        if (!currentRow.Table.Columns.Contains(col.ColumnName))
                        {
                            IsMatch = false;
                        }
                        else
                        {
                            // These initial values are always overwritten before they are
                            // compared; they exist only so the variables are definitely assigned.
                            DateTime tData = DateTime.Now;
                            DateTime rData = DateTime.Now;
                            double tDouble = 0;
                            double rDouble = 0;
                            string tString = string.Empty;
                            string rString = string.Empty;
                            TimeSpan ts_t = new TimeSpan();
                            TimeSpan ts_r = new TimeSpan();
                            switch (col.DataType.ToString())
                            {
                                case "System.DateTime":
                                case "System.DateTimeOffset":
                                    tData = LANVONEX.工.转.ToDateTime(currentRow[col.ColumnName]);
                                    rData = LANVONEX.工.转.ToDateTime(row[col]);
                                    // continue moves to the next column when the values match;
                                    // after a mismatch, break only leaves the switch, and the
                                    // remaining columns are still compared.
                                    if (tData == rData) { continue; }
                                    IsMatch = false;
                                    break;
                                case "System.Boolean":
                                case "System.Decimal":
                                case "System.Double":
                                case "System.UInt16":
                                case "System.UInt32":
                                case "System.UInt64":
                                case "System.Int16":
                                case "System.Int32":
                                case "System.Int64":

                                    tDouble = 工.转.ToDouble(currentRow[col.ColumnName]);
                                    rDouble = 工.转.ToDouble(row[col]);
                                    if (tDouble == rDouble) { continue; }
                                    IsMatch = false;
                                    break;
                                case "System.String":
                                case "System.Char":
                                case "System.Guid":
                                case "System.Byte":
                                    // Text-like values are trimmed before comparison, so "a "
                                    // matches "a".
                                    tString = 工.转.ToString(currentRow[col.ColumnName]).Trim();
                                    rString = 工.转.ToString(row[col]).Trim();
                                    if (tString == rString) { continue; }
                                    IsMatch = false;
                                    break;
                                case "System.TimeSpan":
                                    {

                                        // A value that TimeSpan.Parse rejects leaves the zero
                                        // TimeSpan, so "abc" compared with "00:00:00" counts as a
                                        // match, as do two unparsable values.
                                        try
                                        {
                                            ts_t = System.TimeSpan.Parse(工.转.ToString(currentRow[col.ColumnName]));
                                        }
                                        catch { }
                                        try
                                        {
                                            ts_r = System.TimeSpan.Parse(工.转.ToString(row[col]));
                                        }
                                        catch { }
                                    }
                                    if (ts_t == ts_r) { continue; }
                                    IsMatch = false;
                                    break;
                                default:
                                    string sa_t = 工.转.ToString(currentRow[col.ColumnName]).Trim();
                                    string sa_r = 工.转.ToString(row[col]).Trim();

                                    if (sa_t != sa_r)
                                    {
                                        IsMatch = false;
                                    }
                                    break;
                            }
                        }
                    }
                    if (IsMatch)
                    {
                        // Only the first matching index is returned; later duplicates are not
                        // reported.
                        Return = i; break;
                    }
                }
                return Return;
            }

            //判断表是否存在
            public static bool 表存在(SqlServer连接 context, string TableName)
            {
                // The type = 'U' filter limits the check to user tables, so a view with that name
                // returns false. A null result, an empty result or a count of 0 all mean "does not
                // exist".
                string sql = "select count(*) exist from sysobjects where id = object_id('" + TableName?.Replace("'", "''") + "') and type = 'U'";
                DataTable table = context.Fill(sql);
                if (table == null || table.Rows.Count == 0 || 工.转.ToDouble(table.Rows[0][0]) == 0)
                {
                    return false;
                }
                return true;
            }
            public static bool 表存在列(SqlServer连接 context, string TableName, string Columns)
            {
                // Checks syscolumns for a single column name (despite the parameter name Columns)
                // on the object identified by TableName; quotes are doubled in both names.
                string sql = "select count(*)  from   syscolumns where   id = object_id('" + TableName?.Replace("'", "''") + "')   and name = '" + Columns?.Replace("'", "''") + "'";
                DataTable table = context.Fill(sql);
                if (table == null || table.Rows.Count == 0 || 工.转.ToDouble(table.Rows[0][0]) == 0)
                {
                    return false;
                }
                return true;
            }
            //判断存储过程是否存在
            public static bool 存储过程存在(SqlServer连接 context, string ProcedureName)
            {
                // Same existence query restricted to type = 'P', that is, stored procedures.
                string sql = "select count(*) exist from sysobjects where id = object_id('" + ProcedureName?.Replace("'", "''") + "') and type = 'P'";
                DataTable table = context.Fill(sql);
                if (table == null || table.Rows.Count == 0 || 工.转.ToDouble(table.Rows[0][0]) == 0)
                {
                    return false;
                }
                return true;
            }

            public static void 安全合并表(System.Data.DataTable from, ref System.Data.DataTable to)
            {
                if (from == null || to == null || from.Rows.Count == 0) { return; }
                foreach (System.Data.DataRow frow in from.Rows)
                {
                    System.Data.DataRow row = to.NewRow();
                    foreach (System.Data.DataColumn s_column in from.Columns)
                    {
                        if (to.Columns.Contains(s_column.ColumnName))
                        {
                            string DataType = to.Columns[s_column.ColumnName].DataType.ToString();
                            switch (DataType)
                            {
                                case "System.Boolean":
                                    row[s_column.ColumnName] = LANVONEX.工.转.ToDouble(frow[s_column.ColumnName]) > 0;
                                    break;
                                case "System.Decimal":
                                case "System.Int32":
                                case "System.Int16":
                                case "System.Double":
                                case "System.Single":
                                    row[s_column.ColumnName] = LANVONEX.工.转.ToDouble(frow[s_column.ColumnName]);
                                    break;
                                case "System.Byte[]":
                                    // A byte[] source value is copied as is; otherwise the source
                                    // text passes through 工.转.StringToInt and is packed by
                                    // BitConverter into four bytes in machine byte order, so if
                                    // that returns 1 a little-endian machine stores {1,0,0,0}.
                                    int number = LANVONEX.工.转.StringToInt(frow[s_column.ColumnName].ToString());
                                    byte[] bytes = BitConverter.GetBytes(number);
                                    row[s_column.ColumnName] = frow[s_column.ColumnName] as byte[] ?? bytes;
                                    break;
                                case "System.String":
                                    row[s_column.ColumnName] = frow[s_column.ColumnName].ToString();
                                    break;
                                case "System.DateTime":
                                    // DBNull prints as "", so a null source DateTime is stored as
                                    // DBNull rather than passed to ToDateTime.
                                    if (string.IsNullOrWhiteSpace(frow[s_column.ColumnName].ToString()))
                                    {
                                        row[s_column.ColumnName] = DBNull.Value;
                                    }
                                    else
                                    {
                                        row[s_column.ColumnName] = LANVONEX.工.转.ToDateTime(frow[s_column.ColumnName].ToString());
                                    }
                                    break;
                                default:
                                    row[s_column.ColumnName] = frow[s_column.ColumnName].ToString();
                                    break;
                            }
                        }
                    }
                    to.Rows.Add(row);
                }
            }
            /// <summary>
            /// Overwrites the first row of `to` selected by the filter
            /// "Relate_ID_ColumnName=Relate_ID" with values from each row of `from` matching the
            /// same filter. With several matching source rows, each one overwrites the same target
            /// row in turn and the last one wins. If no target row matches, nothing is added.
            /// </summary>
            public static void 安全更新表(System.Data.DataTable from, string Relate_ID_ColumnName, string Relate_ID, ref System.Data.DataTable to)
            {
                if (from == null || to == null || from.Rows.Count == 0 || string.IsNullOrWhiteSpace(Relate_ID_ColumnName) || string.IsNullOrWhiteSpace(Relate_ID)) { return; }
                // The filter is built from raw text in DataTable.Select expression syntax, so "Id"
                // and "5" give Id=5; a string key needs its quotes included in Relate_ID.
                System.Data.DataRow[] r_drs = to.Select(Relate_ID_ColumnName + "=" + Relate_ID);
                System.Data.DataRow[] f_drs = from.Select(Relate_ID_ColumnName + "=" + Relate_ID);
                if (r_drs != null && r_drs.Length > 0)
                {
                    foreach (System.Data.DataRow frow in f_drs)
                    {
                        foreach (System.Data.DataColumn s_column in from.Columns)
                        {
                            if (to.Columns.Contains(s_column.ColumnName))
                            {
                                string DataType = to.Columns[s_column.ColumnName].DataType.ToString();
                                switch (DataType)
                                {
                                    case "System.Boolean":
                                        r_drs[0][s_column.ColumnName] = LANVONEX.工.转.ToDouble(frow[s_column.ColumnName]) > 0;
                                        break;
                                    case "System.Decimal":
                                        // Unlike 安全合并表, Decimal targets receive a decimal
                                        // converted from the double here, while the other numeric
                                        // targets still receive a double.
                                        r_drs[0][s_column.ColumnName] = LANVONEX.工.转.ToDecimal(LANVONEX.工.转.ToDouble(frow[s_column.ColumnName]));
                                        break;
                                    case "System.Int32":
                                    case "System.Int16":
                                    case "System.Double":
                                    case "System.Single":
                                        r_drs[0][s_column.ColumnName] = LANVONEX.工.转.ToDouble(frow[s_column.ColumnName]);
                                        break;
                                    case "System.Byte[]":
                                        int number = LANVONEX.工.转.StringToInt(frow[s_column.ColumnName].ToString());
                                        byte[] bytes = BitConverter.GetBytes(number);
                                        r_drs[0][s_column.ColumnName] = frow[s_column.ColumnName] as byte[] ?? bytes;
                                        break;
                                    case "System.String":
                                        r_drs[0][s_column.ColumnName] = frow[s_column.ColumnName].ToString();
                                        break;
                                    case "System.DateTime":
                                        if (string.IsNullOrWhiteSpace(frow[s_column.ColumnName].ToString()))
                                        {
                                            r_drs[0][s_column.ColumnName] = DBNull.Value;
                                        }
                                        else
                                        {
                                            r_drs[0][s_column.ColumnName] = LANVONEX.工.转.ToDateTime(frow[s_column.ColumnName].ToString());
                                        }
                                        break;
                                    default:
                                        r_drs[0][s_column.ColumnName] = frow[s_column.ColumnName].ToString();
                                        break;
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Copies every column of the target row that also exists in the source row, by name,
            /// through 安全读取行, so each value goes through that method's type conversion. Target
            /// columns absent from the source are left unchanged.
            /// </summary>
            public static void 安全复制行(System.Data.DataRow sourceRow, ref System.Data.DataRow targetRow)
            {
                if (sourceRow == null || targetRow == null || sourceRow.Table == null || targetRow.Table == null
                    || targetRow.Table.Columns.Count == 0)
                {
                    return;
                }

                foreach (System.Data.DataColumn column in targetRow.Table.Columns)
                {
                    if (sourceRow.Table.Columns.Contains(column.ColumnName))
                    {
                        LANVONEX.工应.数据.安全读取行(ref targetRow, column.ColumnName, sourceRow, column.ColumnName);
                    }
                }
            }
            /// <summary>
            /// Copies one cell from row[rowColumnName] into newRow[newRowColumnName], converting
            /// according to the target column's type. If either row or either column is missing,
            /// nothing is written.
            /// </summary>
            public static void 安全读取行(ref System.Data.DataRow newRow, string newRowColumnName, System.Data.DataRow row, string rowColumnName)
            {
                if (newRow == null) { return; }
                if (row == null) { return; }
                if (newRow.Table.Columns.Contains(newRowColumnName) && row.Table.Columns.Contains(rowColumnName))
                {
                    // DBNull is passed through before any conversion, so a String target receives
                    // DBNull rather than "" and a Boolean target receives DBNull rather than
                    // false.
                    if (row[rowColumnName] == DBNull.Value)
                    {
                        newRow[newRowColumnName] = DBNull.Value;
                        return;
                    }
                    string DataType = newRow.Table.Columns[newRowColumnName].DataType.ToString();
                    switch (DataType)
                    {
                        case "System.Boolean":
                            newRow[newRowColumnName] = LANVONEX.工.转.ToDouble(row[rowColumnName]) > 0;
                            break;
                        case "System.Double":
                        case "System.Single":
                        case "System.Decimal":
                            // Double, Single and Decimal targets all receive a decimal converted
                            // from a double, so the value passes through double precision on the
                            // way.
                            newRow[newRowColumnName] = LANVONEX.工.转.ToDecimal(LANVONEX.工.转.ToDouble(row[rowColumnName]));
                            break;
                        case "System.Int32":
                        case "System.Int16":
                            newRow[newRowColumnName] = LANVONEX.工.转.ToInt(row[rowColumnName]);
                            break;
                        case "System.Byte[]":
                            int number = LANVONEX.工.转.StringToInt(row[rowColumnName].ToString());
                            byte[] bytes = BitConverter.GetBytes(number);
                            newRow[newRowColumnName] = row[rowColumnName] as byte[] ?? bytes;
                            break;
                        case "System.String":
                            newRow[newRowColumnName] = row[rowColumnName].ToString();
                            break;
                        case "System.DateTime":
                            if (string.IsNullOrWhiteSpace(row[rowColumnName].ToString()))
                            {
                                newRow[newRowColumnName] = DBNull.Value;
                            }
                            else
                            {
                                newRow[newRowColumnName] = LANVONEX.工.转.ToDateTime(row[rowColumnName].ToString());
                            }
                            break;
                        default:
                            // Types without their own case, such as Int64 or Guid, receive the
                            // source value's text, and DataRow converts it to the column type when
                            // it is stored.
                            newRow[newRowColumnName] = row[rowColumnName].ToString();
                            break;
                    }
                }
            }
            //删除某行
            public static void 剔除某列带有某值的行(ref DataTable _Table, string IDValue, string IDColumn)
            {
                // Removes every row whose IDColumn value equals IDValue after both pass through
                // 工.转.ToInt, so the match is numeric. A null or empty table, or a missing column,
                // leaves the table unchanged.
                if (_Table != null && _Table.Rows.Count > 0)
                {
                    if (_Table.Columns.Contains(IDColumn))
                    {
                        string IDVar = IDValue;
                        List<DataRow> removeList = new List<DataRow>();
                        for (int i = 0; i < _Table.Rows.Count; i++)
                        {
                            bool Match = true;
                            if (LANVONEX.工.转.ToInt(_Table.Rows[i][IDColumn]) != LANVONEX.工.转.ToInt(IDVar))
                            {
                                Match = false;
                            }
                            if (Match)
                            {
                                removeList.Add(_Table.Rows[i]);
                            }
                        }
                        // Rows are collected in a first pass and removed in a second, because
                        // removing inside the index loop would shift the remaining indexes.
                        foreach (DataRow row in removeList)
                        {
                            _Table.Rows.Remove(row);
                        }
                    }
                }
            }


            public static string DataTable转无表select语句(DataTable dt)
            {
                // Turns a table into a table-less query, one "select ... union all select ..."
                // branch per row, with each value aliased by its column name. Only string and
                // DateTime values are quoted and have their quotes doubled; other types are
                // written as their ToString() text. Columns Id(int) and Name(string) with rows
                // (1,"a"),(2,"b") give "select  1 Id , 'a' Name  union all select  2 Id , 'b' Name
                // ".
                string result = "select ";
                // A null or empty table yields "select  '' ", a single-column query with one row.
                if (dt == null || dt.Rows.Count == 0) { return result + " '' "; }
                foreach (DataRow row in dt.Rows)
                {
                    // result equals "select " only before the first value has been written, so
                    // this marks every row after the first.
                    if (result != "select ")
                    {
                        result += " union all select ";
                    }
                    foreach (DataColumn column in dt.Columns)
                    {
                        // No comma is added right after the leading "select " or right after "
                        // union all select ", so only the second and later columns of each branch
                        // are preceded by one.
                        if (result != "select " && !result.EndsWith(" union all select "))
                        {
                            result += ",";
                        }
                        string quote = string.Empty;
                        if (column.DataType == typeof(string) || column.DataType == typeof(DateTime))
                        {
                            quote = "'";
                        }
                        // DateTime values are written with the current culture's ToString format,
                        // so the text SQL Server has to parse depends on the machine's regional
                        // settings.
                        result += " " + quote + row[column]?.ToString()?.Replace("'", "''") + quote + " " + column.ColumnName + " ";
                    }
                }
                return result;
            }

            /// <summary>
            /// Drops a trigger by concatenating its name into the statement. Any failure, including
            /// a trigger that does not exist, is logged and swallowed, and nothing is returned, so
            /// callers cannot tell whether the drop happened.
            /// </summary>
            public static void 删除触发器(SqlServer连接 context, string triggerName)
            {
                try
                {
                    string sql = "drop trigger " + triggerName;
                    context.ExecuteNonQuery(sql);
                }
                catch (Exception ex)
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                }
            }
            /// <summary>
            /// Same drop-and-log pattern for a view; the name goes into the statement as is and
            /// errors never reach the caller.
            /// </summary>
            public static void 删除视图(SqlServer连接 context, string viewName)
            {
                try
                {
                    string sql = "drop view " + viewName;
                    context.ExecuteNonQuery(sql);
                }
                catch (Exception ex)
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                }
            }
            /// <summary>
            /// Same drop-and-log pattern for a stored procedure.
            /// </summary>
            public static void 删除存储过程(SqlServer连接 context, string procedureName)
            {
                try
                {
                    string sql = "drop procedure " + procedureName;
                    context.ExecuteNonQuery(sql);
                }
                catch (Exception ex)
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                }
            }
            /// <summary>
            /// Same drop-and-log pattern for a function.
            /// </summary>
            public static void 删除函数(SqlServer连接 context, string functionname)
            {
                try
                {
                    string sql = "drop function " + functionname;
                    context.ExecuteNonQuery(sql);
                }
                catch (Exception ex)
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                }
            }
        }
    }
}

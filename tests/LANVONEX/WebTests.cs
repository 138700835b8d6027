/*
 * Runs the HTTP helpers against a local HttpListener that echoes the method and body, and against
 * a raw socket for a broken answer. xUnit builds a new class instance for each test, so each test
 * gets its own listener on a free port, which Dispose closes.
 */
using System.ComponentModel;
using System.Net;
using System.Text;
using LANVONEX;
using Xunit;

public class WebTests : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly string url;

    /// <summary>
    /// Answers every request on a free loopback port with "METHOD:body", the first byte a moment
    /// before the rest, so a caller reads an answer that is still arriving.
    /// </summary>
    public WebTests()
    {
        // The listener is started before Serve runs, so the first GetContextAsync call has a
        // running listener.
        url = $"http://127.0.0.1:{ServerFixture.FreePort()}/";
        listener.Prefixes.Add(url);
        listener.Start();
        Task.Run(Serve);
    }

    async Task Serve()
    {
        // Dispose closes the listener; GetContextAsync then throws, and Serve returns.
        while (listener.IsListening)
        {
            HttpListenerContext c;
            try { c = await listener.GetContextAsync(); }
            catch { return; }
            // Reads the whole request body before answering.
            var body = new StreamReader(c.Request.InputStream).ReadToEnd();
            var bytes = Encoding.UTF8.GetBytes(c.Request.HttpMethod + ":" + body);
            // The first byte always comes from the method name, which is ASCII, so the split never
            // falls inside a multi-byte UTF-8 character of the body.
            c.Response.OutputStream.Write(bytes, 0, 1);
            await Task.Delay(100);
            c.Response.OutputStream.Write(bytes, 1, bytes.Length - 1);
            c.Response.Close();
        }
    }

    public void Dispose() => listener.Close();

    [Fact]
    public void Post_sends_the_body()
    {
        // The Chinese character must come back exactly, so the request and the answer are both
        // encoded in UTF-8.
        Assert.Equal("POST:{\"a\":\"中\"}", 工应.WebAPI.Post(url, "{\"a\":\"中\"}"));
    }

    [Fact]
    public void DoWebRequest_gets_and_posts()
    {
        Assert.Equal("GET:", 工应.WebAPI.doWebRequest(url, "GET", ""));
        // The method given as "post" in lower case arrives as POST.
        Assert.Equal("POST:x=1", 工应.WebAPI.doWebRequest(url, "post", "x=1"));
    }

    [Fact]
    public void Async_requests_call_back_with_the_answer()
    {
        var viaRunner = new TaskCompletionSource<string>();
        // The two-argument callbacks and the one-argument callbacks go through separate overloads,
        // and both are tested.
        工应.WebAPI.Async.Request(工应.WebAPI.Async.RequestType.Post, url, "r",
            (text, _) => viaRunner.TrySetResult(text), (ex, _) => viaRunner.TrySetException(ex));
        // A 20000-character body checks that the whole body is sent and the whole answer is read.
        var big = new string('b', 20000);
        var bigViaRunner = new TaskCompletionSource<string>();
        工应.WebAPI.Async.Request(工应.WebAPI.Async.RequestType.Post, url, big,
            (text, _) => bigViaRunner.TrySetResult(text), (ex, _) => bigViaRunner.TrySetException(ex));
        var viaWorker = new TaskCompletionSource<string>();
        工应.WebAPI.Async.Request(工应.WebAPI.Async.RequestType.Get, url, "",
            text => viaWorker.TrySetResult(text), ex => viaWorker.TrySetException(ex));
        var failed = new TaskCompletionSource<Exception>();
        var afterFailure = new TaskCompletionSource<string>();
        工应.WebAPI.Async.Request(工应.WebAPI.Async.RequestType.Get, $"http://127.0.0.1:{ServerFixture.FreePort()}/", "",
            text => afterFailure.TrySetResult(text), ex => failed.TrySetResult(ex));
        var cut = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        cut.Start();
        Task.Run(() =>
        {   // the answer breaks off: two bytes of its body, then the connection is reset
            using (var s = cut.AcceptSocket())
            {
                s.Receive(new byte[4096]);
                // Content-Length promises 100 bytes but only 2 are sent; a zero linger time then
                // makes closing the socket reset the connection instead of ending it normally.
                s.Send(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 100\r\n\r\nab"));
                Thread.Sleep(200);
                s.LingerState = new System.Net.Sockets.LingerOption(true, 0);
            }
        });
        var cutFailed = new TaskCompletionSource<Exception>();
        工应.WebAPI.Async.Request(工应.WebAPI.Async.RequestType.Get, $"http://127.0.0.1:{((IPEndPoint)cut.LocalEndpoint).Port}/", "",
            text => cutFailed.TrySetException(new Exception(text)), ex => cutFailed.TrySetResult(ex));
        // All five outcomes must arrive within 10 seconds.
        Assert.True(Task.WaitAll(new Task[] { viaRunner.Task, bigViaRunner.Task, viaWorker.Task, failed.Task, cutFailed.Task }, 10000));
        cut.Stop();
        Assert.Equal("POST:r", viaRunner.Task.Result);
        Assert.Equal("POST:" + big, bigViaRunner.Task.Result);
        Assert.Equal("GET:", viaWorker.Task.Result);
        Assert.False(afterFailure.Task.Wait(500));
    }
}

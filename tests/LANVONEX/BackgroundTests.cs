/*
 * Exercises 中央后台, which watches tasks passed to StartTransaction and calls AfterPost with the
 * result or ErrorPost with the exception, on a form's thread when formToInvoke is set. The tests
 * cover a result and an error, a call with nothing set followed by further calls, concurrent
 * callers, callbacks through a form, and the monitor thread stopping when idle. Runner exposes the
 * static monitor thread for the last test.
 */
using System.Windows.Forms;
using LANVONEX;
using Xunit;

public class BackgroundTests
{
    [Fact]
    public void Runner_calls_back_with_result_or_error()
    {
        var runner = new 中央后台<int>();
        var ok = new TaskCompletionSource<int>();
        var failed = new TaskCompletionSource<Exception>();
        // The task is created unstarted, yet the assert expects 42, so StartTransaction has to get
        // it running.
        runner.StartTransaction(new() { taskToMonitor = new Task<int>(() => 42), AfterPost = (r, _) => ok.TrySetResult(r) });
        runner.StartTransaction(new()
        {
            taskToMonitor = Task.Run(new Func<int>(() => throw new InvalidOperationException("no"))),
            AfterPost = (r, _) => failed.TrySetResult(null),
            ErrorPost = (ex, _) => failed.TrySetResult(ex),
        });
        Assert.Equal(42, ok.Task.Result);
        // ErrorPost receives the exception wrapped, with the thrown one as its InnerException.
        Assert.IsType<InvalidOperationException>(failed.Task.Result.InnerException);

        // An empty transaction may throw. The next call must still return within 5 s.
        Record.Exception(() => runner.StartTransaction(new()));
        var next = new TaskCompletionSource<int>();
        Assert.True(Task.Run(() => runner.StartTransaction(new() { taskToMonitor = Task.FromResult(7), AfterPost = (r, _) => next.TrySetResult(r) })).Wait(5000), "the list stays locked");
        Assert.True(next.Task.Wait(5000));
        Assert.Equal(7, next.Task.Result);

        for (var round = 0; round < 100; round++)
        {
            var left = new CountdownEvent(200);
            // Four starters make 50 calls each, so every round waits for 200 callbacks, over 100
            // rounds.
            var starters = Enumerable.Range(0, 4).Select(_ => Task.Factory.StartNew(() => { for (var i = 0; i < 50; i++) runner.StartTransaction(new() { taskToMonitor = Task.FromResult(i), AfterPost = (r, _) => left.Signal() }); }, TaskCreationOptions.LongRunning));
            Assert.True(Task.WaitAll(starters.ToArray(), 10000), "the list stays locked");
            Assert.True(left.Wait(10000), $"{left.CurrentCount} callbacks lost");
        }
    }

    [Fact]
    public void Runner_takes_work_from_the_form_thread_it_calls_back_on() => Ui.Run(() =>
    {
        using var form = new Form();
        // Reading Handle creates the window handle, which calls through the form need.
        _ = form.Handle;
        var runner = new 中央后台<short>();
        var first = new TaskCompletionSource<short>();
        var results = new List<short>();
        runner.StartTransaction(new() { formToInvoke = form, taskToMonitor = first.Task, AfterPost = (r, _) => results.Add(r) });
        first.SetResult(1);
        // The second transaction starts after the first has already completed and been called
        // back.
        Thread.Sleep(500);
        runner.StartTransaction(new() { formToInvoke = form, taskToMonitor = Task.FromResult<short>(2), AfterPost = (r, _) => results.Add(r) });
        // Pumps messages for up to 250 × 20 ms, so callbacks posted to this thread get to run.
        for (var i = 0; i < 250 && results.Count < 2; i++) { Application.DoEvents(); Thread.Sleep(20); }
        Assert.Equal(new short[] { 1, 2 }, results);
    }, 20);

    class Runner : 中央后台<byte>
    {
        public static Thread Monitor => thread;
    }

    [Fact]
    public void Runner_rests_when_idle_and_wakes_for_new_work()
    {
        // Every Runner shares one static monitor thread.
        new Runner();
        for (byte i = 1; i <= 2; i++)
        {
            var done = new TaskCompletionSource<byte>();
            var n = i;
            new Runner().StartTransaction(new() { taskToMonitor = new Task<byte>(() => n), AfterPost = (r, _) => done.TrySetResult(r) });
            Assert.True(done.Task.Wait(5000));
            Assert.Equal(n, done.Task.Result);
            // Join succeeds only if the monitor thread exits once its task is done. The second
            // round shows that new work starts a new one.
            Assert.True(Runner.Monitor.Join(5000), "the monitor thread still runs with nothing to watch");
        }
    }
}

using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using Xunit;

/// <summary>
/// One STA thread for every form the tests make: under Mono a modal form on a new thread hangs
/// once forms were made on another.
/// </summary>
static class Ui
{
    static readonly BlockingCollection<Action> work = new();

    static Ui()
    {
        var thread = new Thread(() => { foreach (var action in work.GetConsumingEnumerable()) action(); }) { IsBackground = true };
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
    }

    public static void Run(Action action, int seconds = 60)
    {
        Exception error = null;
        var done = new ManualResetEventSlim();
        work.Add(() => { try { action(); } catch (Exception e) { error = e; } finally { done.Set(); } });
        Assert.True(done.Wait(TimeSpan.FromSeconds(seconds)), "the forms did not finish");
        if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
    }
}

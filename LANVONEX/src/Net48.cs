namespace LANVONEX
{
    using System.Data.Common;
    using System.Threading.Tasks;

    /// <summary>
    /// net48 lacks these members of later frameworks; they do the same work here.
    /// </summary>
    internal static class Net48
    {
        extension(Task task)
        {
            public bool IsCompletedSuccessfully => task.Status == TaskStatus.RanToCompletion;
        }

        public static Task DisposeAsync(this DbDataReader reader)
        {
            reader.Dispose();
            return Task.CompletedTask;
        }

        public static Task CommitAsync(this DbTransaction transaction)
        {
            transaction.Commit();
            return Task.CompletedTask;
        }
    }
}

namespace Fenrevel.Core.Extensions
{
    public static class Cancellator
    {
        /// <summary>
        /// Waits until the task ends, the token is cancelled or the time (milliseconds, 0 for no
        /// limit) runs out, whichever comes first; the task is not cancelled.
        /// </summary>
        public static async Task TaskUntil(int milliseconds, CancellationToken token, Task task)
        {
            using var stop = CancellationTokenSource.CreateLinkedTokenSource(token);
            await Task.WhenAny(task, Task.Delay(milliseconds <= 0 ? Timeout.Infinite : milliseconds, stop.Token)).ConfigureAwait(false);
            stop.Cancel();
        }
    }

    public static class TemporaryExtensions
    {
        public static bool IsCompletedSuccessfully(Task task) => task.Status == TaskStatus.RanToCompletion;
    }
}

/*
 * Awaits a task or dispatcher operation with nothing returned to wait on. Because the methods are
 * async void, a failure is rethrown on the captured synchronization context instead of to the
 * caller.
 */
using System.Threading.Tasks;
using System.Windows.Threading;

namespace TalteNix.Wpf.Light.Extensions;

public static class TaskExtensions
{
    public static async void FireAndForget(this Task task)
    {
        await task;
    }

    public static async void FireAndForget(this DispatcherOperation dispatcherOperation)
    {
        await dispatcherOperation;
    }
}

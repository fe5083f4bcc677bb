// A stand-in for the Lycoris engine's task manager: actions run on the thread pool.
using System.Collections.Concurrent;

namespace Lycoris.Core.Async;

public enum AsyncResultResolver
{
    BeforeAny
}

public class AsyncResult(Task task)
{
    public void Resolve()
    {
        task.GetAwaiter().GetResult();
    }
}

public static class TaskManager
{
    private static readonly ConcurrentQueue<Task> Tasks = new();

    public static AsyncResult Submit(Action action)
    {
        return Submit(AsyncResultResolver.BeforeAny, action);
    }

    public static AsyncResult Submit(AsyncResultResolver resolver, Action action)
    {
        var task = Task.Run(action);
        Tasks.Enqueue(task);
        return new AsyncResult(task);
    }

    // Waits for every task, those that tasks submit meanwhile included
    public static void ResolveAll()
    {
        while (Tasks.TryDequeue(out var task))
            task.GetAwaiter().GetResult();
    }
}

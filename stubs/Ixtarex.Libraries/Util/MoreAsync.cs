// Stand-in of the maker's general library (Ixtarex.Util): task helpers.
using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Logs;

namespace Ixtarex.Util
{
    public static class MoreAsync
    {
        public static void FireAndForgetTask(this Task task,
            [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            if (task == null)
                return;
            task.ContinueWith(t => Log.Error("Fire and forget task failed", exception: t.Exception?.GetBaseException(), file: file, member: member, line: line),
                TaskContinuationOptions.OnlyOnFaulted);
        }

        public static void FireAndForget(this Task task,
            [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
            => task.FireAndForgetTask(file, member, line);

        public static void CancelAndRenew(ref CancellationTokenSource source)
        {
            var old = source;
            source = new CancellationTokenSource();
            old?.Cancel();
        }

        public static void CancelAndRenew(this CancellationTokenSource source)
        {
            source.Cancel();
        }

        public static void CancelAndDispose(this CancellationTokenSource source)
        {
            source.Cancel();
            source.Dispose();
        }

        public static async Task<T> WithCancellation<T>(this Task<T> task, bool longRunning, CancellationToken ct)
        {
            if (!ct.CanBeCanceled || task.IsCompleted)
                return await task;
            var cancelled = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            using (ct.Register(() => cancelled.TrySetResult(true)))
            {
                if (await Task.WhenAny(task, cancelled.Task) != task)
                    throw new OperationCanceledException(ct);
            }
            return await task;
        }

        public static void ThrowIfCancellationRequested(this CancellationToken ct, HttpRequestMessage request)
        {
            if (ct.IsCancellationRequested)
                throw new OperationCanceledException($"Request {request?.Method} {request?.RequestUri} cancelled", ct);
        }
    }

    /// <summary>
    /// Shares one running task between callers. With keepResult, a task that ran to completion
    /// stays the answer of every later call.
    /// </summary>
    public class SharedTask
    {
        private readonly bool keepResult;
        private readonly object sync = new object();
        protected Task current;

        public SharedTask(bool keepResult)
        {
            this.keepResult = keepResult;
        }

        protected Task Run(Func<Task> function)
        {
            lock (sync)
            {
                if (current != null && (!current.IsCompleted || (keepResult && current.Status == TaskStatus.RanToCompletion)))
                    return current;
                current = function();
                return current;
            }
        }

        public Task RunTask(Func<Task> function)
        {
            return Run(function);
        }
    }

    public class SharedTask<T> : SharedTask
    {
        public SharedTask(bool keepResult) : base(keepResult)
        {
        }

        public Task<T> RunTask(Func<Task<T>> function)
        {
            return (Task<T>)Run(function);
        }

        public Task<T> RunTask<TResult>(Func<Task<T>> function)
        {
            return RunTask(function);
        }
    }

    /// <summary>A timeout in milliseconds; -1 is no timeout.</summary>
    public struct AsyncTimeout
    {
        public int Milliseconds { get; }

        public AsyncTimeout(int milliseconds)
        {
            Milliseconds = milliseconds;
        }

        public static implicit operator TimeSpan(AsyncTimeout timeout)
        {
            return TimeSpan.FromMilliseconds(timeout.Milliseconds);
        }

        public static explicit operator AsyncTimeout(int milliseconds)
        {
            return new AsyncTimeout(milliseconds);
        }
    }
}

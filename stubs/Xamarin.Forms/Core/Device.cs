// Stand-in for Xamarin.Forms (not served by NuGet here): Device (platform, idiom, OpenUri, the main-thread queue and RunUntilIdle).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public enum TargetIdiom { Unsupported, Phone, Tablet, Desktop, TV, Watch }

    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";
        public const string UWP = "UWP";
        public const string macOS = "macOS";
        public const string GTK = "GTK";
        public const string Tizen = "Tizen";
        public const string WPF = "WPF";

        /// <summary>"Android" unless a test sets another platform.</summary>
        public static string RuntimePlatform { get; set; } = Android;

        public static TargetIdiom Idiom { get; set; } = TargetIdiom.Phone;

        /// <summary>Every Uri passed to OpenUri, in order (stand-in only: nothing is opened).</summary>
        public static List<Uri> OpenedUris { get; } = new List<Uri>();

        /// <summary>Exceptions thrown by work run on the main-thread queue (they are logged and kept here, the queue goes on).</summary>
        public static List<Exception> MainThreadExceptions { get; } = new List<Exception>();

        public static void OpenUri(Uri uri)
        {
            lock (OpenedUris) OpenedUris.Add(uri);
        }

        static readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> s_queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
        static readonly AutoResetEvent s_signal = new AutoResetEvent(false);
        static int s_outstanding;
        static volatile Thread s_mainThread;
        static readonly MainThreadSynchronizationContext s_context = new MainThreadSynchronizationContext();

        public static bool IsInvokeRequired => Thread.CurrentThread != s_mainThread;

        /// <summary>Queues the action for the main thread; it runs when the host (or a test) pumps the queue with RunUntilIdle.</summary>
        public static void BeginInvokeOnMainThread(Action action)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            Post(_ => action(), null);
        }

        public static Task InvokeOnMainThreadAsync(Action action)
        {
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            BeginInvokeOnMainThread(() =>
            {
                try { action(); tcs.SetResult(true); }
                catch (Exception ex) { tcs.SetException(ex); }
            });
            return tcs.Task;
        }

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func)
        {
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            BeginInvokeOnMainThread(() =>
            {
                try { tcs.SetResult(func()); }
                catch (Exception ex) { tcs.SetException(ex); }
            });
            return tcs.Task;
        }

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask)
        {
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            BeginInvokeOnMainThread(async () =>
            {
                try { await funcTask(); tcs.SetResult(true); }
                catch (Exception ex) { tcs.SetException(ex); }
            });
            return tcs.Task;
        }

        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Interlocked.Increment(ref s_outstanding);
            Task.Delay(interval).ContinueWith(_ => Post(__ =>
            {
                Interlocked.Decrement(ref s_outstanding);
                if (callback()) StartTimer(interval, callback);
            }, null));
        }

        internal static void Post(SendOrPostCallback callback, object state)
        {
            s_queue.Enqueue((callback, state));
            s_signal.Set();
        }

        /// <summary>
        /// Makes the calling thread the main thread (installing a SynchronizationContext that posts to the main-thread queue and
        /// counts async-void operations), runs queued work and keeps waiting while work is queued or async-void operations are
        /// outstanding. Returns true when idle, false when the timeout passed first.
        /// </summary>
        public static bool RunUntilIdle(int timeoutMs = 15000)
        {
            s_mainThread = Thread.CurrentThread;
            SynchronizationContext previous = SynchronizationContext.Current;
            if (!(previous is MainThreadSynchronizationContext)) SynchronizationContext.SetSynchronizationContext(s_context);
            var watch = Stopwatch.StartNew();
            while (true)
            {
                while (s_queue.TryDequeue(out var work))
                {
                    try { work.callback(work.state); }
                    catch (Exception ex)
                    {
                        Debug.WriteLine("Exception on the main-thread queue: " + ex);
                        lock (MainThreadExceptions) MainThreadExceptions.Add(ex);
                    }
                }
                if (s_queue.IsEmpty && Volatile.Read(ref s_outstanding) <= 0) return true;
                long left = timeoutMs - watch.ElapsedMilliseconds;
                if (left <= 0) return false;
                s_signal.WaitOne((int)Math.Min(left, 50));
            }
        }

        /// <summary>Number of async-void operations started on the main thread and not yet finished.</summary>
        public static int OutstandingOperations => Volatile.Read(ref s_outstanding);

        sealed class MainThreadSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Device.Post(d, state);

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == s_mainThread) { d(state); return; }
                using (var done = new ManualResetEventSlim())
                {
                    Exception error = null;
                    Device.Post(s => { try { d(s); } catch (Exception ex) { error = ex; } finally { done.Set(); } }, state);
                    done.Wait();
                    if (error != null) throw error;
                }
            }

            public override void OperationStarted() => Interlocked.Increment(ref s_outstanding);

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref s_outstanding);
                s_signal.Set();
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}

// Stand-in for the Android device: the app's main thread and its queue, the activity stack, shown dialogs, toasts and intents that leave the app.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;

namespace AndroidStandIn
{
    /// <summary>
    /// The main (UI) thread: whoever starts the app is it; other threads post work that the launcher pumps.
    /// </summary>
    public static partial class MainThread
    {
        private static readonly object Gate = new object();
        private static readonly Queue<Action> Queue = new Queue<Action>();
        private static int _threadId = -1;
        private static int _operations;
        private static readonly List<DateTime> AsyncMethods = new List<DateTime>();

        public static bool IsMain => Environment.CurrentManagedThreadId == _threadId;

        public static void Attach()
        {
            _threadId = Environment.CurrentManagedThreadId;
            lock (Gate)
            {
                Queue.Clear();
                AsyncMethods.Clear();
            }
            SynchronizationContext.SetSynchronizationContext(new LooperContext());
        }

        public static void Post(Action action)
        {
            lock (Gate)
            {
                Queue.Enqueue(action);
                Monitor.PulseAll(Gate);
            }
        }

        private static bool RunOne()
        {
            Action action;
            lock (Gate)
            {
                if (Queue.Count == 0)
                    return false;
                action = Queue.Dequeue();
            }
            try
            {
                action();
            }
            catch (Exception e)
            {
                Device.Errors.Add(e);
            }
            return true;
        }

        /// <summary>
        /// Runs queued work until nothing new arrives for quietMs (background work posts back) and no asynchronous
        /// operation started on the main thread (a BackgroundWorker) is still running, or maxMs passed.
        /// </summary>
        public static void Pump(int quietMs = 400, int maxMs = 15000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(maxMs);
            while (DateTime.UtcNow < end)
            {
                while (RunOne())
                {
                }
                lock (Gate)
                {
                    if (Queue.Count == 0 && !Monitor.Wait(Gate, quietMs) && Volatile.Read(ref _operations) == 0 && !AsyncMethodWorking())
                        return;
                }
            }
        }

        /// <summary>
        /// An async method started on the main thread awaits its background work (a database query) for a moment;
        /// one waiting for the user (a dialog is up) or for a long time (a timer) does not hold the pump.
        /// </summary>
        private static bool AsyncMethodWorking() =>
            Device.TopDialog == null && AsyncMethods.Exists(started => DateTime.UtcNow - started < TimeSpan.FromSeconds(1));

        /// <summary>
        /// Pumps until the condition holds or the time is up; answers the condition.
        /// </summary>
        public static bool PumpUntil(Func<bool> condition, int maxMs = 15000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(maxMs);
            while (!condition())
            {
                if (DateTime.UtcNow >= end)
                    return false;
                while (RunOne())
                {
                }
                lock (Gate)
                {
                    if (Queue.Count == 0)
                        Monitor.Wait(Gate, 50);
                }
            }
            return true;
        }

        private class LooperContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainThread.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsMain)
                    d(state);
                else
                    throw new InvalidOperationException("Send to the main thread from another thread");
            }

            public override SynchronizationContext CreateCopy() => this;

            public override void OperationStarted()
            {
                if (ByBackgroundWorker())
                    Interlocked.Increment(ref _operations);
                else
                {
                    lock (Gate)
                        AsyncMethods.Add(DateTime.UtcNow);
                }
            }

            public override void OperationCompleted()
            {
                if (ByBackgroundWorker())
                    Interlocked.Decrement(ref _operations);
                else
                {
                    lock (Gate)
                    {
                        if (AsyncMethods.Count > 0)
                            AsyncMethods.RemoveAt(AsyncMethods.Count - 1);
                    }
                }
            }

            /// <summary>
            /// A background worker's operation (System.ComponentModel's BackgroundWorker, AsyncOperation) holds the pump
            /// until it reports back; an async void method's is an async method's (above).
            /// </summary>
            private static bool ByBackgroundWorker()
            {
                foreach (var frame in new System.Diagnostics.StackTrace(1).GetFrames())
                {
                    var type = frame.GetMethod()?.DeclaringType;
                    if (type != typeof(LooperContext))
                        return type?.Namespace == "System.ComponentModel";
                }
                return false;
            }
        }
    }

    /// <summary>
    /// The device the launcher plays: one app, its activities, and what the app showed or sent out.
    /// </summary>
    public static partial class Device
    {
        public static Assembly AppAssembly { get; private set; }
        public static string DataDir { get; private set; }
        public static Application Application { get; private set; }
        public static readonly List<Activity> Activities = new List<Activity>();
        public static readonly List<Dialog> Dialogs = new List<Dialog>();
        public static readonly List<string> Notices = new List<string>();
        public static readonly List<Exception> Errors = new List<Exception>();
        public static View Focused { get; set; }

        public static Activity Top => Activities.Count > 0 ? Activities[Activities.Count - 1] : null;
        public static Dialog TopDialog => Dialogs.Count > 0 ? Dialogs[Dialogs.Count - 1] : null;

        /// <summary>
        /// Installs the app of the activity type on the device (its data in dataDir) and starts that activity
        /// on the calling thread, which becomes the main thread.
        /// </summary>
        public static Activity Start(Type activityType, string dataDir)
        {
            AppAssembly = activityType.Assembly;
            DataDir = Path.GetFullPath(dataDir);
            Activities.Clear();
            Dialogs.Clear();
            Notices.Clear();
            Errors.Clear();
            Focused = null;
            // On Android SpecialFolder.Personal is the app's files folder; here .NET answers $HOME/Documents.
            Directory.CreateDirectory(Path.Combine(DataDir, "Documents"));
            Environment.SetEnvironmentVariable("HOME", DataDir);
            Context.ForgetPreferences();
            MainThread.Attach();
            Application = new Application();
            Application.OnCreate();
            return Launch(new Intent(Application, activityType));
        }

        public static Activity Launch(Intent intent)
        {
            var previous = Top;
            previous?.PerformPause();
            var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
            activity.Intent = intent;
            Activities.Add(activity);
            activity.PerformCreate(null);
            activity.PerformStart();
            activity.PerformResume();
            previous?.PerformStop();
            return activity;
        }

        /// <summary>
        /// An intent for one of the app's own activities starts it; any other leaves the app and is recorded.
        /// </summary>
        public static void StartActivity(Intent intent)
        {
            if (intent.ComponentType != null && intent.ComponentType.Assembly == AppAssembly)
            {
                Launch(intent);
                return;
            }
            Notices.Add("leaves the app: " + intent);
        }

        public static void Finish(Activity activity)
        {
            var wasTop = activity == Top;
            if (wasTop)
                activity.PerformPause();
            Activities.Remove(activity);
            if (wasTop)
                Top?.PerformRestartAndResume();
            activity.PerformStop();
            activity.PerformDestroy();
        }

        /// <summary>
        /// The back key: closes the top dialog, else goes to the top activity.
        /// </summary>
        public static void Back()
        {
            if (TopDialog != null)
            {
                if (TopDialog.Cancelable)
                    TopDialog.Cancel();
                return;
            }
            Top?.OnBackPressed();
        }

        /// <summary>
        /// The user goes to another app and comes back: the top activity is paused and stopped, then restarted and
        /// resumed.
        /// </summary>
        public static void LeaveAndReturn()
        {
            Top.PerformPause();
            Top.PerformStop();
            Top.PerformRestartAndResume();
        }

        /// <summary>
        /// Ends the app: every activity is paused, stopped and destroyed, top first.
        /// </summary>
        public static void Stop()
        {
            while (Top != null)
                Finish(Top);
        }
    }
}

// Stands in for the Android host: the app's process (its UI thread, the Application object, the
// activity stack with Android's lifecycle order) and the fragment lifecycle that the managers run.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    /// <summary>The UI thread: one dedicated thread that runs the posted work in order.</summary>
    internal sealed class Looper : SynchronizationContext
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly Thread _thread;
        private int _pending;

        public Looper()
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        /// <summary>Exceptions that escaped the app's code on the UI thread (the app would have crashed).</summary>
        public readonly List<Exception> Crashes = new List<Exception>();

        /// <summary>No work queued, running or waiting for its delay.</summary>
        public bool IsIdle => Volatile.Read(ref _pending) == 0;

        public bool IsCurrent => Thread.CurrentThread == _thread;

        /// <summary>Counts work that will be posted later (a delayed post) as pending.</summary>
        public void Hold(int delta) => Interlocked.Add(ref _pending, delta);

        public override void Post(SendOrPostCallback d, object state)
        {
            // Only a post from another thread can be an answer's callback (the UI's own posts are not).
            if (!IsCurrent) Android.StandIn.HttpWatch.Posted();
            Enqueue(() => d(state));
        }

        /// <summary>Queues work that is no answer's callback: the device's own actions, delayed posts.</summary>
        public void Enqueue(Action work)
        {
            Interlocked.Increment(ref _pending);
            if (_queue.IsAddingCompleted) return;
            _queue.Add(work);
        }

        /// <summary>Runs d on the UI thread and waits; its exception comes back to the caller.</summary>
        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent) { d(state); return; }
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                Enqueue(() =>
                {
                    try { d(state); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            error?.Throw();
        }

        public override SynchronizationContext CreateCopy() => this;

        public void Quit() => _queue.CompleteAdding();

        private void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var work in _queue.GetConsumingEnumerable())
            {
                try { work(); }
                catch (Exception e) { lock (Crashes) Crashes.Add(e); }
                finally { Interlocked.Decrement(ref _pending); }
            }
        }
    }

    /// <summary>The app's process: its Application and its activities, the topmost last.</summary>
    internal static class ActivityThread
    {
        internal static readonly List<Activity> Stack = new List<Activity>();

        /// <summary>Intents that no activity of the app answers (handed to other apps), newest last.</summary>
        internal static readonly List<Intent> External = new List<Intent>();

        internal static Activity Top => Stack.LastOrDefault();

        /// <summary>Creates the app's Application as Android does: the (IntPtr, JniHandleOwnership) constructor, then OnCreate.</summary>
        internal static Application CreateApplication(Assembly app)
        {
            var type = app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ApplicationAttribute>() != null) ?? typeof(Application);
            var application = (Application)Activator.CreateInstance(type, IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer);
            application.OnCreate();
            return application;
        }

        /// <summary>startActivity: the launch runs on the UI thread once the caller's work is done.</summary>
        internal static void StartActivity(Context caller, Intent intent, int requestCode, AndroidX.Fragment.App.Fragment fragment = null) =>
            Handler.Dispatch(() => Launch(caller as Activity, intent, requestCode, fragment), 0, false);

        /// <summary>Another app's activity (for a result when RequestCode >= 0), covering the caller until it answers or Back returns.</summary>
        internal static (Activity Caller, AndroidX.Fragment.App.Fragment Fragment, int RequestCode, Intent Intent)? Waiting;

        private static void Launch(Activity caller, Intent intent, int requestCode, AndroidX.Fragment.App.Fragment fragment)
        {
            var type = intent.ComponentType;
            if (type == null || !typeof(Activity).IsAssignableFrom(type))
            {
                lock (External) External.Add(intent);
                if (caller == null) return;
                Waiting = (caller, fragment, requestCode, intent);
                Pause(caller);
                Stop(caller);
                return;
            }
            var top = Top;
            var clearTask = intent.Flags.HasFlag(ActivityFlags.ClearTask);
            var singleTop = intent.Flags.HasFlag(ActivityFlags.SingleTop) || type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode == LaunchMode.SingleTop;
            if (top != null && !clearTask && singleTop && top.GetType() == type)
            {
                Pause(top);
                top.OnNewIntent(intent);
                Resume(top);
                return;
            }
            if (top != null) Pause(top);
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            activity.Title = type.GetCustomAttribute<ActivityAttribute>()?.Label ?? PackageManager.AppLabel;
            activity.Caller = caller;
            activity.RequestCode = requestCode;
            Stack.Add(activity);
            activity.OnCreate(null);
            if (!activity.IsFinishing)
            {
                Start(activity);
                activity.OnPostCreate(null);
                Resume(activity);
            }
            foreach (var below in Stack.Where(a => a != activity).ToList())
            {
                Stop(below);
                if (!clearTask && below.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory != true) continue;
                Stack.Remove(below);
                // A destroyed activity's windows go with it.
                foreach (var dialog in Dialog.Shown.Where(d => d.Context == below).ToList()) dialog.Dismiss();
            }
            if (activity.IsFinishing) Remove(activity);
        }

        /// <summary>finish: the activity goes on the next turn of the UI thread, and the one below comes back with its result.</summary>
        internal static void Finish(Activity activity) => Handler.Dispatch(() => Remove(activity), 0, false);

        private static void Remove(Activity activity)
        {
            if (!Stack.Contains(activity)) return;
            var wasTop = activity == Top;
            Pause(activity);
            Stack.Remove(activity);
            foreach (var dialog in Dialog.Shown.Where(d => d.Context == activity).ToList()) dialog.Dismiss();
            var below = Top;
            if (wasTop && below != null)
                Return(below, activity.Caller == below ? activity.RequestCode : -1, null, activity.ResultCode, activity.ResultData);
            Stop(activity);
        }

        /// <summary>The other app answers: the caller restarts, gets the result, then resumes.</summary>
        internal static void Answer(Result result, Intent data)
        {
            var waiting = Waiting.Value;
            Waiting = null;
            Return(waiting.Caller, waiting.RequestCode, waiting.Fragment, result, data);
        }

        private static void Return(Activity activity, int requestCode, AndroidX.Fragment.App.Fragment fragment, Result result, Intent data)
        {
            if (!activity.Started) activity.OnRestart();
            Start(activity);
            if (fragment != null) fragment.OnActivityResult(requestCode, (int)result, data);
            else if (requestCode >= 0) activity.OnActivityResult(requestCode, result, data);
            Resume(activity);
        }

        /// <summary>The app goes to the background (the Home key, or before its process ends): the activity on top is paused, then stopped.</summary>
        internal static void Background()
        {
            if (Top == null) return;
            Pause(Top);
            Stop(Top);
        }

        private static void Start(Activity activity)
        {
            if (activity.Started) return;
            activity.Started = true;
            activity.OnStart();
            Fragments(activity, f => f.OnStart(), f => f.OnStart());
        }

        private static void Resume(Activity activity)
        {
            if (activity.Resumed) return;
            activity.Resumed = true;
            activity.OnResume();
            Fragments(activity, f => f.OnResume(), f => f.OnResume());
            (activity as AndroidX.Fragment.App.FragmentActivity)?.OnResumeFragments();
        }

        private static void Pause(Activity activity)
        {
            if (!activity.Resumed) return;
            activity.Resumed = false;
            Fragments(activity, f => f.OnPause(), f => f.OnPause());
            activity.OnPause();
        }

        private static void Stop(Activity activity)
        {
            if (!activity.Started) return;
            activity.Started = false;
            Fragments(activity, f => f.OnStop(), f => f.OnStop());
            activity.OnStop();
        }

        private static void Fragments(Activity activity, Action<Fragment> framework, Action<AndroidX.Fragment.App.Fragment> support)
        {
            foreach (var f in activity.FragmentManager.Fragments.ToList()) framework(f);
            if (activity is AndroidX.Fragment.App.FragmentActivity fa)
                foreach (var f in fa.SupportFragmentManager.Added.ToList()) support(f);
        }
    }
}

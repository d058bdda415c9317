// Stands in for the Android host: the device the app is installed on. It boots the app at its
// launcher activity, shows the screen as text and takes a user's actions; every action runs on the
// app's UI thread, then waits until the app is idle again.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Hardware.Fingerprint;
using Google.Android.Material.Tabs;

namespace Android.StandIn
{
    public sealed class Device : IDisposable
    {
        private readonly Assembly _app;
        private readonly Looper _looper = new Looper();
        private int _toasts, _external, _crashes;

        /// <summary>A device with the app installed; its data (preferences, files) live in dataDirectory.</summary>
        public Device(Assembly app, string dataDirectory)
        {
            _app = app;
            HttpWatch.Start();
            Context.DataDirectory = dataDirectory;
            Android.OS.Environment.ExternalStorageRoot = Path.Combine(dataDirectory, "storage");
            // The app's personal folder (Environment.SpecialFolder.MyDocuments) is in its data folder, as on Android.
            System.Environment.SetEnvironmentVariable("HOME", Path.Combine(dataDirectory, "home"));
            Directory.CreateDirectory(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments, System.Environment.SpecialFolderOption.DoNotVerify));
            lock (Dialog.Shown) Dialog.Shown.Clear();
            lock (Toast.Shown) Toast.Shown.Clear();
            lock (ActivityThread.External) ActivityThread.External.Clear();
            ActivityThread.Stack.Clear();
            SharedPreferences.Reset();
            AndroidX.LocalBroadcastManager.Content.LocalBroadcastManager.Reset();
            lock (Java.Security.KeyStore.Keys) Java.Security.KeyStore.Keys.Clear();
            var notifications = (NotificationManager)Context.Services[Context.NotificationService];
            lock (notifications.Active) notifications.Active.Clear();
            FingerprintManagerCompat.Pending = null;
            PopupMenu.Shown = null;
            ResourceTable.Load(app);
            var manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root;
            PackageManager.AppPackageName = (string)manifest.Attribute("package");
            XNamespace android = "http://schemas.android.com/apk/res/android";
            PackageManager.AppVersionName = (string)manifest.Attribute(android + "versionName") ?? "1.0";
            PackageManager.AppLabel = (string)manifest.Element("application")?.Attribute(android + "label");
            Application.SynchronizationContext = _looper;
        }

        /// <summary>Taps the app's launcher icon: the Application is created, then the MainLauncher activity starts.</summary>
        public void Start() => Do(() =>
        {
            var application = ActivityThread.CreateApplication(_app);
            var launcher = _app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            ActivityThread.StartActivity(application, new Intent(application, launcher), -1);
        });

        /// <summary>The activity on top, or null when the app has closed.</summary>
        public string Activity => OnUi(() => ActivityThread.Top?.GetType().Name);

        /// <summary>Taps a view, found by its id name or its text (a list row by its text, a tab by its title, "id @ row text" a view in a row).</summary>
        public void Tap(string target) => Do(() => TapOnUi(target));

        private static void TapOnUi(string target)
        {
            var tab = Visible().OfType<TabLayout>().Where(t => t.ViewPager?.Adapter != null)
                .SelectMany(t => Enumerable.Range(0, t.ViewPager.Adapter.Count).Select(i => (t.ViewPager, i, Title: t.ViewPager.Adapter.GetPageTitleFormatted(i)?.ToString())))
                .FirstOrDefault(p => Same(p.Title, target));
            if (tab.ViewPager != null && Find(target, false) == null)
            {
                tab.ViewPager.CurrentItem = tab.i;
                return;
            }
            // "<id> @ <row text>": that view in that list row; by id name; else, of the views with
            // that text, the one that responds to a tap.
            var inRow = target.Split(" @ ", 2);
            var row = inRow.Length < 2 ? null : Visible().OfType<AdapterView>().SelectMany(Rows).FirstOrDefault(r => Same(TextOf(r), inRow[1]))
                ?? throw new InvalidOperationException("no row " + inRow[1]);
            var view = (row == null ? null : Visible(row).FirstOrDefault(v => IdName(v) == inRow[0]) ?? throw new InvalidOperationException("no view " + target))
                ?? Visible().FirstOrDefault(v => IdName(v) == target) ?? Visible().OfType<TextView>().Where(t => Same(t.Text, target))
                .OrderBy(t => t.Text.Trim() == target.Trim() ? 0 : 1).FirstOrDefault(t => Ancestors(t).Any(v => v.Clickable || v.Parent is AdapterView)) ?? Find(target);
            foreach (var v in Ancestors(view))
            {
                if (v.Clickable || v is EditText)
                {
                    if (!v.Enabled) throw new InvalidOperationException(target + " is disabled");
                    if (v is EditText) v.RequestFocus();
                    v.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, 0, 0));
                    v.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, 0, 0));
                    return;
                }
                if (v.Parent is AdapterView list && !(list is Spinner))
                {
                    Click(list, v);
                    return;
                }
            }
            throw new InvalidOperationException(target + " does not respond to a tap");
        }

        /// <summary>Types text into a text field (found by id name, hint or text), replacing what it held.</summary>
        public void Type(string target, string text) => Do(() =>
        {
            var field = Find(target) as TextView ?? throw new InvalidOperationException(target + " is not a text field");
            if (!field.Enabled) throw new InvalidOperationException(target + " is disabled");
            field.RequestFocus();
            field.Text = text;
            if (field is AutoCompleteTextView auto && auto.Adapter is IFilterable filterable) filterable.Filter?.InvokeFilter(text);
        });

        /// <summary>Sets a date picker (by id name, or the one of the dialog on top) or the time of a time picker dialog.</summary>
        public void SetDate(string target, DateTime value) => Do(() =>
        {
            if (target == null && TopDialog() is TimePickerDialog time)
            {
                time.UpdateTime(value.Hour, value.Minute);
                return;
            }
            var picker = (target == null ? Visible().OfType<DatePicker>().FirstOrDefault() : Find(target) as DatePicker)
                ?? throw new InvalidOperationException("no date picker " + target);
            picker.UpdateDate(value.Year, value.Month - 1, value.Day);
        });

        /// <summary>Presses the keyboard's action key (Done) in a text field.</summary>
        public void Done(string target) => Do(() =>
            (Find(target) as TextView ?? throw new InvalidOperationException(target + " is not a text field")).OnEditorAction(Android.Views.InputMethods.ImeAction.Done));

        /// <summary>Chooses an item (by its text) of a spinner or list found by id name.</summary>
        public void Choose(string target, string item) => Do(() =>
        {
            if (Find(target) is AutoCompleteTextView auto)
            {
                auto.Text = Suggestions(auto).FirstOrDefault(i => Same(i, item)) ?? throw new InvalidOperationException("no suggestion " + item);
                return;
            }
            var list = Find(target) as AdapterView ?? throw new InvalidOperationException(target + " is not a list or spinner");
            if (list is Spinner spinner)
            {
                var position = Enumerable.Range(0, spinner.Count).FirstOrDefault(i => Same(ItemText(spinner, i), item), -1);
                spinner.SetSelection(position >= 0 ? position : throw new InvalidOperationException("no item " + item));
                return;
            }
            var row = Rows(list).FirstOrDefault(r => Same(TextOf(r), item)) ?? throw new InvalidOperationException("no item " + item);
            Click(list, row);
        });

        /// <summary>Presses a button (or chooses an item) of the dialog on top.</summary>
        public void Press(string button) => Do(() =>
        {
            var dialog = TopDialog() ?? throw new InvalidOperationException("no dialog is open");
            if (dialog is AlertDialog alert)
            {
                var pressed = alert.Buttons.FirstOrDefault(b => Same(b.Value.Text, button));
                if (pressed.Value != null) { alert.PerformButton(pressed.Key); return; }
                var item = Array.FindIndex(alert.Items ?? new string[0], i => Same(i, button));
                if (item < 0 && alert.Adapter != null)
                    item = Enumerable.Range(0, alert.Adapter.Count).FirstOrDefault(i => Same(alert.Adapter.GetItem(i)?.ToString(), button), -1);
                if (item >= 0) { alert.PerformItem(item); return; }
            }
            TapOnUi(button);
        });

        /// <summary>Opens an item of the toolbar's menu or of the popup menu, by its title; "up" is the toolbar's home button.</summary>
        public void Menu(string item) => Do(() =>
        {
            if (PopupMenu.Shown is PopupMenu popup)
            {
                var chosen = Items(popup.Menu).FirstOrDefault(i => Same(i.ToString(), item)) ?? throw new InvalidOperationException("no menu item " + item);
                popup.PerformItemClick(chosen);
                return;
            }
            var top = ActivityThread.Top ?? throw new InvalidOperationException("the app is closed");
            if (Same(item, "up"))
            {
                if (!top.OnOptionsItemSelected(new MenuItem(Android.Resource.Id.Home, "up")))
                    Visible().OfType<Toolbar>().FirstOrDefault()?.PerformNavigationClick();
                return;
            }
            foreach (var toolbar in Visible().OfType<Toolbar>())
            {
                var chosen = Items(toolbar.Menu).FirstOrDefault(i => Same(i.ToString(), item));
                if (chosen == null) continue;
                if (!chosen.IsEnabled) throw new InvalidOperationException(item + " is disabled");
                toolbar.PerformMenuItemClick(chosen);
                return;
            }
            throw new InvalidOperationException("no menu item " + item);
        });

        /// <summary>The app goes to the background, as on a phone before it is closed: the activity on top is paused and stopped.</summary>
        public void Background() => Do(ActivityThread.Background);

        /// <summary>The Back key: closes a popup, returns from another app, closes a cancelable dialog or an open drawer, else the activity handles it.</summary>
        public void Back() => Do(() =>
        {
            var dialog = TopDialog();
            if (PopupMenu.Shown != null) PopupMenu.Shown.Dismiss();
            else if (ActivityThread.Waiting != null) ActivityThread.Answer(Result.Canceled, null);
            else if (dialog != null) { if (dialog.Cancelable) dialog.Cancel(); }
            else if (Visible().OfType<AndroidX.DrawerLayout.Widget.DrawerLayout>().FirstOrDefault(d => d.IsDrawerOpen(0)) is var drawer && drawer != null)
                drawer.CloseDrawers();
            else ActivityThread.Top?.OnBackPressed();
        });

        /// <summary>Swipes the first pager on the screen to its next page (left) or previous page (right).</summary>
        public void Swipe(bool left) => Do(() =>
        {
            var pager = Visible().OfType<AndroidX.ViewPager.Widget.ViewPager>().FirstOrDefault() ?? throw new InvalidOperationException("nothing to swipe");
            pager.CurrentItem = Math.Max(0, Math.Min((pager.Adapter?.Count ?? 1) - 1, pager.CurrentItem + (left ? 1 : -1)));
        });

        /// <summary>Firebase delivers a push message with this data to the app's messaging service (on a worker thread).</summary>
        public void Push(IDictionary<string, string> data)
        {
            var type = _app.GetTypes().First(t => typeof(Firebase.Messaging.FirebaseMessagingService).IsAssignableFrom(t));
            var service = (Firebase.Messaging.FirebaseMessagingService)Activator.CreateInstance(type);
            System.Threading.Tasks.Task.Run(() => service.OnMessageReceived(new Firebase.Messaging.RemoteMessage(data))).Wait();
            WaitIdle();
        }

        /// <summary>Taps a notification in the status bar (by its title or text), or one of its action buttons.</summary>
        public void OpenNotification(string target) => Do(() =>
        {
            var manager = (NotificationManager)Context.Services[Context.NotificationService];
            List<KeyValuePair<int, Notification>> active;
            lock (manager.Active) active = manager.Active.ToList();
            foreach (var n in active)
            {
                var intent = Same(n.Value.ContentTitle, target) || Same(n.Value.ContentText, target) ? n.Value.ContentIntent
                    : n.Value.Actions.FirstOrDefault(a => Same(a.Title, target)).Intent;
                if (intent == null) continue;
                if (n.Value.AutoCancel || intent != n.Value.ContentIntent) manager.Cancel(n.Key);
                if (intent.IsBroadcast) Receive(intent.Intent);
                else ActivityThread.StartActivity(Application.Context, intent.Intent, -1);
                return;
            }
            throw new InvalidOperationException("no notification " + target);
        });

        private void Receive(Intent intent)
        {
            var receiver = (BroadcastReceiver)Activator.CreateInstance(intent.ComponentType);
            receiver.OnReceive(Application.Context, intent);
        }

        /// <summary>Answers the fingerprint prompt with a known finger (true) or an unknown one.</summary>
        public void Fingerprint(bool recognised) => Do(() =>
        {
            var pending = FingerprintManagerCompat.Pending ?? throw new InvalidOperationException("no fingerprint prompt");
            if (pending.Cancel.IsCanceled) throw new InvalidOperationException("the fingerprint prompt was cancelled");
            if (!recognised) { pending.Callback.OnAuthenticationFailed(); return; }
            FingerprintManagerCompat.Pending = null;
            pending.Callback.OnAuthenticationSucceeded(new FingerprintManagerCompat.AuthenticationResult(pending.Crypto));
        });

        /// <summary>The camera or gallery that the app opened for a result answers with this picture file.</summary>
        public void Photo(string file) => Do(() =>
        {
            var waiting = ActivityThread.Waiting is { RequestCode: >= 0 } open ? open : throw new InvalidOperationException("no camera or gallery is open");
            var intent = waiting.Intent.Extras?.Get("android.intent.extra.INTENT") as Intent ?? waiting.Intent;
            if (intent.Action == Android.Provider.MediaStore.ActionImageCapture)
            {
                var output = (Android.Net.Uri)intent.Extras.Get(Android.Provider.MediaStore.ExtraOutput);
                using (var target = new ContentResolver().OpenOutputStream(output))
                using (var source = File.OpenRead(file)) source.CopyTo(target);
                ActivityThread.Answer(Result.Ok, null);
                return;
            }
            var picked = Android.Net.Uri.Parse(Android.Provider.MediaStore.Images.Media.ExternalContentUri + "/" + Guid.NewGuid().ToString("N"));
            lock (ContentResolver.Files) ContentResolver.Files[picked.ToString()] = Path.GetFullPath(file);
            ActivityThread.Answer(Result.Ok, new Intent().SetData(picked));
        });

        /// <summary>Waits until the UI thread has nothing queued, running or delayed, no HTTP request is in flight and no
        /// work waits for a pool thread (a request not yet started when the pool is busy).</summary>
        public void WaitIdle(int timeoutMillis = 30000)
        {
            var clock = Stopwatch.StartNew();
            for (var quiet = 0; quiet < 4; Thread.Sleep(15))
            {
                quiet = _looper.IsIdle && HttpWatch.Settled && ThreadPool.PendingWorkItemCount == 0 ? quiet + 1 : 0;
                if (clock.ElapsedMilliseconds > timeoutMillis) throw new TimeoutException("the app is still busy (UI thread idle: " + _looper.IsIdle + ", network settled: " + HttpWatch.Settled + ")");
            }
        }

        /// <summary>The screen as text: the activity, its visible views (class, id name, text, state), the toolbar
        /// menu, open dialogs with their buttons, and what appeared since the last action (toasts, other apps, crashes).</summary>
        public string Screen() => OnUi(() =>
        {
            var sb = new StringBuilder();
            var top = ActivityThread.Top;
            sb.AppendLine(top == null ? "(the app is closed)" : "== " + top.GetType().Name + " ==");
            if (top != null) Describe(top.Window.DecorView, 1, sb);
            foreach (var toolbar in top == null ? new Toolbar[0] : Visible(top.Window.DecorView).OfType<Toolbar>())
            {
                var items = Items(toolbar.Menu).Where(i => i.IsVisible).Select(i => i + (i.IsEnabled ? "" : " (disabled)")).ToList();
                if (items.Count > 0) sb.AppendLine("  menu: " + string.Join(" | ", items));
            }
            if (PopupMenu.Shown != null) sb.AppendLine("  popup menu: " + string.Join(" | ", Items(PopupMenu.Shown.Menu).Where(i => i.IsVisible)));
            foreach (var dialog in Dialogs())
            {
                sb.AppendLine("-- dialog" + (string.IsNullOrEmpty(dialog.Title) ? "" : ": " + dialog.Title) + " --");
                var alert = dialog as AlertDialog;
                if (!string.IsNullOrEmpty(alert?.Message)) sb.AppendLine("  " + alert.Message);
                Describe(dialog.Window.DecorView, 1, sb);
                if (alert?.View != null && alert.View.Parent == null) Describe(alert.View, 1, sb);
                if (alert?.Items != null)
                    for (int i = 0; i < alert.Items.Length; i++) sb.AppendLine("  (" + (i == alert.CheckedItem ? "x" : " ") + ") " + alert.Items[i]);
                if (alert?.Adapter != null)
                    for (int i = 0; i < alert.Adapter.Count; i++) sb.AppendLine("  - " + alert.Adapter.GetItem(i));
                if (dialog is TimePickerDialog time) sb.AppendLine("  time: " + time.HourOfDay.ToString("00") + ":" + time.Minute.ToString("00"));
                if (alert != null && alert.Buttons.Count > 0)
                    sb.AppendLine("  buttons: " + string.Join(" ", alert.Buttons.OrderBy(b => b.Key).Select(b => "[" + b.Value.Text + "]")));
            }
            var notifications = (NotificationManager)Context.Services[Context.NotificationService];
            lock (notifications.Active)
                foreach (var n in notifications.Active.Values)
                    sb.AppendLine("notification: " + n.ContentTitle + " - " + n.ContentText + string.Concat(n.Actions.Select(a => " [" + a.Title + "]")));
            lock (Toast.Shown) foreach (var toast in Toast.Shown.Skip(_toasts)) sb.AppendLine("toast: " + toast.Text);
            lock (ActivityThread.External)
                foreach (var intent in ActivityThread.External.Skip(_external))
                {
                    var sent = intent.Extras?.Get("android.intent.extra.INTENT") as Intent ?? intent;
                    sb.AppendLine("opened in another app: " + intent.Action + " " + (intent.Data?.ToString() ?? sent.Package));
                    if (sent.Extras?.GetString(Intent.ExtraSubject) is string subject) sb.AppendLine("    subject: " + subject);
                    if (sent.Extras?.GetString(Intent.ExtraText) is string text) sb.Append("    ").AppendLine(text.TrimEnd().Replace("\n", "\n    "));
                }
            if (ActivityThread.Waiting is var waiting && waiting != null)
                sb.AppendLine(waiting.Value.RequestCode < 0 ? "another app is open: back returns to the app"
                    : "another app is open for a result (" + waiting.Value.Intent.Extras?.GetString(Intent.ExtraTitle) + "): photo <file> answers, back cancels");
            lock (_looper.Crashes) foreach (var crash in _looper.Crashes.Skip(_crashes)) sb.AppendLine("APP CRASHED: " + crash);
            return sb.ToString();
        });

        public void Dispose()
        {
            Application.SynchronizationContext = null;
            _looper.Quit();
        }

        private void Do(Action action)
        {
            lock (Toast.Shown) _toasts = Toast.Shown.Count;
            lock (ActivityThread.External) _external = ActivityThread.External.Count;
            lock (_looper.Crashes) _crashes = _looper.Crashes.Count;
            _looper.Send(_ => action(), null);
            WaitIdle();
        }

        private T OnUi<T>(Func<T> f)
        {
            T result = default;
            _looper.Send(_ => result = f(), null);
            return result;
        }

        private static bool Same(string a, string b) => a != null && b != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

        /// <summary>The showing dialogs of the activity on top (and of its fragments); a covered activity's sit behind it.</summary>
        private static List<Dialog> Dialogs() { lock (Dialog.Shown) return Dialog.Shown.Where(d => d.IsShowing && d.Context == ActivityThread.Top).ToList(); }

        private static Dialog TopDialog() => Dialogs().LastOrDefault();

        private static IEnumerable<IMenuItem> Items(IMenu menu) => Enumerable.Range(0, menu.Size()).Select(menu.GetItem);

        /// <summary>The views a user can reach: those of the dialog on top, else of the activity.</summary>
        private static IEnumerable<View> Visible()
        {
            var dialog = TopDialog();
            if (dialog != null) return Visible(dialog.Window.DecorView).Concat(dialog is AlertDialog a && a.View != null ? Visible(a.View) : new View[0]);
            return ActivityThread.Top == null ? new View[0] : Visible(ActivityThread.Top.Window.DecorView);
        }

        private static IEnumerable<View> Visible(View view)
        {
            if (view.Visibility != ViewStates.Visible) yield break;
            yield return view;
            foreach (var child in Children(view))
                foreach (var v in Visible(child)) yield return v;
        }

        /// <summary>The children on the screen: a closed drawer and the pager's other pages are not.</summary>
        private static IEnumerable<View> Children(View view)
        {
            if (view is AndroidX.ViewPager.Widget.ViewPager pager)
                return pager.Pages.TryGetValue(pager.CurrentItem, out var page) && page.View != null ? new[] { page.View } : new View[0];
            if (!(view is ViewGroup group) || view is Spinner) return new View[0];
            var children = Enumerable.Range(0, group.ChildCount).Select(group.GetChildAt);
            // An open drawer covers the content.
            if (view is AndroidX.DrawerLayout.Widget.DrawerLayout drawer)
                children = drawer.IsDrawerOpen(0) ? children.Skip(group.ChildCount - 1) : children.Take(group.ChildCount - 1);
            return children.ToList();
        }

        private static string IdName(View v) => v.Id == -1 ? null : ResourceTable.Name(v.Id);

        private static View Find(string target, bool required = true)
        {
            var views = Visible().ToList();
            var found = views.FirstOrDefault(v => IdName(v) == target)
                ?? views.OfType<TextView>().FirstOrDefault(v => Same(v.Text, target))
                ?? views.OfType<TextView>().FirstOrDefault(v => string.IsNullOrEmpty(v.Text) && Same(v.Hint, target));
            return found != null || !required ? found : throw new InvalidOperationException("no view " + target + " on the screen");
        }

        private static IEnumerable<View> Ancestors(View view)
        {
            for (var v = view; v != null; v = v.Parent as View) yield return v;
        }

        private static IEnumerable<View> Rows(AdapterView list) => Enumerable.Range(0, list.ChildCount).Select(list.GetChildAt);

        /// <summary>A tap on a list row: an expandable group opens or closes, any other row is an item click.</summary>
        private static void Click(AdapterView list, View row)
        {
            if (list is ExpandableListView expandable && expandable.Groups.TryGetValue(row, out var group))
            {
                if (expandable.IsGroupExpanded(group)) expandable.CollapseGroup(group);
                else expandable.ExpandGroup(group);
                return;
            }
            var position = Rows(list).ToList().IndexOf(row);
            if (list is AbsListView abs) abs.SetItemChecked(position, true);
            list.PerformItemClick(row, position, position);
        }

        private static string TextOf(View view) =>
            string.Join(" | ", Visible(view).OfType<TextView>().Select(t => Flat(t.Text)).Where(t => t.Length > 0));

        private static string Flat(string text) => Regex.Replace(text ?? "", "\\s+", " ").Trim();

        /// <summary>The drop-down under a text field: its adapter's items (filtered by the adapter's own
        /// filter, else those with a word that starts with the text typed).</summary>
        private static IEnumerable<string> Suggestions(AutoCompleteTextView field)
        {
            var adapter = field.Adapter;
            if (adapter == null || string.IsNullOrEmpty(field.Text)) return new string[0];
            var items = Enumerable.Range(0, adapter.Count).Select(i => adapter.GetItem(i)?.ToString());
            return (adapter as IFilterable)?.Filter != null ? items
                : items.Where(i => i != null && i.Split(' ').Any(w => w.StartsWith(field.Text.Trim(), StringComparison.OrdinalIgnoreCase)));
        }

        private static string ItemText(Spinner spinner, int position)
        {
            var adapter = (ISpinnerAdapter)spinner.Adapter;
            var text = TextOf(adapter.GetDropDownView(position, null, spinner));
            return text.Length > 0 ? text : adapter.GetItem(position)?.ToString();
        }

        private static void Describe(View view, int depth, StringBuilder sb)
        {
            if (view.Visibility != ViewStates.Visible) return;
            var line = Line(view);
            if (line != null) sb.Append(' ', depth * 2).AppendLine(line);
            var inner = depth + (line != null ? 1 : 0);
            if (view is AdapterView list && !(list is Spinner))
            {
                foreach (var (row, position) in Rows(list).Select((r, i) => (r, i)))
                {
                    if (row.Visibility != ViewStates.Visible) continue;
                    var checkedMark = list is AbsListView abs && abs.IsItemChecked(position) ? "* " : "- ";
                    sb.Append(' ', inner * 2).AppendLine(checkedMark + TextOf(row));
                    foreach (var control in Visible(row).Where(v => v != row && (v.Clickable || v is EditText) && IdName(v) != null))
                        sb.Append(' ', inner * 2 + 2).AppendLine(Line(control) ?? control.GetType().Name + " " + IdName(control));
                }
                return;
            }
            foreach (var child in Children(view)) Describe(child, inner, sb);
        }

        /// <summary>One view's line, or null for a plain container or an unnamed view without text.</summary>
        private static string Line(View view)
        {
            var id = IdName(view);
            var sb = new StringBuilder(view.GetType().Name);
            if (id != null) sb.Append(' ').Append(id);
            switch (view)
            {
                case Spinner spinner:
                    sb.Append(" \"").Append(spinner.SelectedItemPosition >= 0 ? ItemText(spinner, spinner.SelectedItemPosition) : "").Append('"');
                    sb.Append(" items: ").Append(string.Join(" | ", Enumerable.Range(0, spinner.Count).Select(i => ItemText(spinner, i))));
                    break;
                case AdapterView list:
                    sb.Append(" (").Append(list is ExpandableListView e ? e.ExpandableListAdapter?.GroupCount ?? 0 : list.Count).Append(" items)");
                    break;
                case TabLayout tabs when tabs.ViewPager?.Adapter != null:
                    var pager = tabs.ViewPager;
                    sb.Append(" tabs: ").Append(string.Join(" | ", Enumerable.Range(0, pager.Adapter.Count)
                        .Select(i => pager.Adapter.GetPageTitleFormatted(i)?.ToString()).Select((t, i) => i == pager.CurrentItem ? "[" + t + "]" : t)));
                    break;
                case ImageView image when id != null:
                    // A photo shown: its size, or the file it was read from.
                    if (image.Drawable is Android.Graphics.Drawables.BitmapDrawable shown) sb.Append(" (photo ").Append(shown.Bitmap.Width).Append('x').Append(shown.Bitmap.Height).Append(')');
                    else if (image.ImageUri != null) sb.Append(" (photo ").Append(Path.GetFileName(image.ImageUri.Path)).Append(')');
                    break;
                case DatePicker date:
                    sb.Append(' ').Append(date.DateTime.ToString("yyyy-MM-dd"));
                    break;
                case Android.Webkit.WebView web:
                    var page = Regex.Replace(Regex.Replace(web.Data ?? "", "<[^>]*>", " "), "\\s+", " ").Trim();
                    sb.Append(web.ContentHeight > 0 ? " (loaded) \"" : " (loading) \"").Append(page.Length > 60 ? page.Substring(0, 60) + "..." : page).Append('"');
                    break;
                case TextView text:
                    if (id == null && string.IsNullOrEmpty(text.Text)) return null;
                    sb.Append(" \"").Append(Flat(text.Text)).Append('"');
                    if (string.IsNullOrEmpty(text.Text) && !string.IsNullOrEmpty(text.Hint)) sb.Append(" hint \"").Append(text.Hint).Append('"');
                    if (text is CompoundButton button) sb.Append(button.Checked ? " [x]" : " [ ]");
                    if (text is AutoCompleteTextView auto && Suggestions(auto).Any()) sb.Append(" suggestions: ").Append(string.Join(" | ", Suggestions(auto)));
                    break;
                case ViewGroup _ when !view.Clickable:
                case View _ when id == null || (view.GetType() == typeof(View) && !view.Clickable):
                    return null;
            }
            if (!view.Enabled) sb.Append(" (disabled)");
            return sb.ToString();
        }
    }

    /// <summary>
    /// Counts the HTTP requests in flight, from the HTTP stack's diagnostic events. The answers so far
    /// count until the next post to the UI thread from another thread (a callback's) or, for those that
    /// post nothing (a synchronous call), a second.
    /// </summary>
    internal sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        private static int _inFlight, _unanswered, _started;
        private static readonly Stopwatch SinceAnswer = Stopwatch.StartNew();

        public static bool Settled =>
            Volatile.Read(ref _inFlight) == 0 && (Volatile.Read(ref _unanswered) == 0 || SinceAnswer.ElapsedMilliseconds > 1000);

        public static void Start()
        {
            if (Interlocked.Exchange(ref _started, 1) == 0) DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
        }

        public static void Posted()
        {
            Interlocked.Exchange(ref _unanswered, 0);
        }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener") listener.Subscribe(this, (name, a, b) => true);
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref _inFlight);
            if (e.Key != "System.Net.Http.HttpRequestOut.Stop") return;
            SinceAnswer.Restart();
            Interlocked.Increment(ref _unanswered);
            Interlocked.Decrement(ref _inFlight);
        }

        public void OnCompleted() { }
        public void OnError(Exception error) { }
    }
}

// Stands in for the Android host: the installed app's resource table (ids by name from the app's
// ResourceConstant class, values from Resources/values/*.xml) and the inflation of layout and menu
// resources into view trees and menus.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Content.Res
{
    internal static class ResourceTable
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        private static readonly Dictionary<(string Kind, string Name), int> Ids = new Dictionary<(string, string), int>();
        private static readonly Dictionary<int, string> Names = new Dictionary<int, string>();
        private static readonly Dictionary<string, int> FrameworkIds = new Dictionary<string, int>
        {
            ["text1"] = Android.Resource.Id.Text1, ["home"] = Android.Resource.Id.Home, ["tabs"] = 16908307, ["tabcontent"] = 16908305,
        };
        private static readonly Dictionary<string, Type> StandInTypes =
            typeof(View).Assembly.GetTypes().Where(t => t.IsPublic && typeof(View).IsAssignableFrom(t)).ToDictionary(t => t.FullName.ToLowerInvariant());
        private static readonly ConcurrentDictionary<string, XElement> Files = new ConcurrentDictionary<string, XElement>();

        /// <summary>The app's assembly and the folder its Resources were copied to.</summary>
        internal static Assembly App { get; private set; }
        internal static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Reads the app's resource ids and values.</summary>
        internal static void Load(Assembly app)
        {
            App = app;
            Ids.Clear();
            Names.Clear();
            var constants = app.GetType("_Microsoft.Android.Resource.Designer.ResourceConstant", true);
            foreach (var kind in constants.GetNestedTypes())
                foreach (var field in kind.GetFields().Where(f => f.IsLiteral))
                {
                    var id = (int)field.GetRawConstantValue();
                    Ids[(kind.Name, field.Name)] = id;
                    Names[id] = field.Name;
                }
            var raw = new Dictionary<(string, string), XElement>();
            foreach (var file in Directory.GetFiles(Path.Combine(Root, "values"), "*.xml"))
                foreach (var e in XDocument.Load(file).Root.Elements())
                {
                    var kind = e.Name.LocalName switch
                    {
                        "string" => "String", "color" => "Color", "integer" => "Integer", "bool" => "Boolean", "string-array" => "Array", _ => null
                    };
                    if (kind != null) raw[(kind, (string)e.Attribute("name"))] = e;
                }
            lock (Resources.Values)
            {
                Resources.Values.Clear();
                foreach (var entry in raw)
                    if (Ids.TryGetValue(entry.Key, out var id))
                        Resources.Values[id] = entry.Key.Item1 == "Array"
                            ? entry.Value.Elements("item").Select(i => (string)Value("String", i.Value, raw)).ToArray()
                            : Value(entry.Key.Item1, entry.Value.Value, raw);
            }
        }

        private static object Value(string kind, string text, Dictionary<(string, string), XElement> raw)
        {
            var reference = Regex.Match(text.Trim(), @"^@(\w+)/(\w+)$");
            if (reference.Success)
            {
                var target = (char.ToUpperInvariant(reference.Groups[1].Value[0]) + reference.Groups[1].Value.Substring(1)).Replace("Bool", "Boolean");
                return raw.TryGetValue((target, reference.Groups[2].Value), out var e) ? Value(kind, e.Value, raw) : null;
            }
            switch (kind)
            {
                case "Color":
                    var hex = text.Trim().TrimStart('#');
                    if (hex.Length <= 4) hex = string.Concat(hex.Select(c => new string(c, 2)));
                    var argb = uint.Parse(hex, NumberStyles.HexNumber);
                    return (int)(hex.Length == 6 ? argb | 0xFF000000 : argb);
                case "Integer": return int.Parse(text.Trim(), CultureInfo.InvariantCulture);
                case "Boolean": return bool.Parse(text.Trim());
                default:
                    var s = text.Length > 1 && text.StartsWith("\"") && text.EndsWith("\"") ? text.Substring(1, text.Length - 2) : text;
                    return Regex.Replace(s, @"\\(.)", m => m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value == "t" ? "\t" : m.Groups[1].Value);
            }
        }

        /// <summary>A layout, menu or drawable file's root element, read once.</summary>
        private static XElement Xml(string file) => Files.GetOrAdd(file, f => XDocument.Load(f).Root);

        internal static int Id(string kind, string name) => Ids.TryGetValue((kind, name), out var id) ? id : 0;

        /// <summary>The name of a resource id (the Resource.Id field for a view's id), or null.</summary>
        internal static string Name(int id) =>
            Names.TryGetValue(id, out var name) ? name : FrameworkIds.Where(f => f.Value == id).Select(f => "android:" + f.Key).FirstOrDefault();

        private static string Text(string value) =>
            value != null && value.StartsWith("@string/") ? (string)Resources.Values.GetValueOrDefault(Id("String", value.Substring(8))) : value;

        private static int ViewId(string value)
        {
            var m = Regex.Match(value ?? string.Empty, @"^@(\+?)(android:)?id/(\w+)$");
            if (!m.Success) return -1;
            return m.Groups[2].Success ? FrameworkIds.GetValueOrDefault(m.Groups[3].Value, -1) : Id("Id", m.Groups[3].Value);
        }

        /// <summary>Builds the view tree that a layout resource declares.</summary>
        internal static View Inflate(Context context, int layout)
        {
            // These framework layouts become a bare TextView with id text1 and none of the
            // platform's padding, text size or style.
            if (layout == Android.Resource.Layout.SimpleListItem1 || layout == Android.Resource.Layout.SimpleSpinnerDropDownItem
                || layout == Android.Resource.Layout.SimpleDropDownItem1Line)
                return new TextView(context) { Id = Android.Resource.Id.Text1 };
            var name = Names.TryGetValue(layout, out var n) ? n : throw new Resources.NotFoundException("Resource ID #0x" + layout.ToString("x"));
            return Build(context, Xml(Path.Combine(Root, "layout", name + ".xml")), null);
        }

        private static View Build(Context context, XElement e, ViewGroup parent)
        {
            // The attribute set passed in is empty, so a view's constructor sees no attributes;
            // only those the lines below copy are applied, and all others (margins, padding,
            // gravity, styles) are ignored, unlike Android.
            var view = (View)Activator.CreateInstance(ViewType(e.Name.LocalName, e.HasElements), context, new AttributeSet());
            string Attr(string name) => (string)e.Attribute(AndroidNs + name);
            // Dimensions keep only their number and drop the unit, so 16dp gives 16 pixels,
            // whereas Android converts dp and sp to pixels by the screen density.
            int Size(string name) => Attr(name) switch
            {
                "match_parent" or "fill_parent" => ViewGroup.LayoutParams.MatchParent,
                "wrap_content" or null => ViewGroup.LayoutParams.WrapContent,
                var size => (int)float.Parse(Regex.Match(size, @"^[\d.]+").Value, CultureInfo.InvariantCulture),
            };
            int width = Size("layout_width"), height = Size("layout_height");
            view.LayoutParameters = parent is LinearLayout ? new LinearLayout.LayoutParams(width, height)
                : parent is RelativeLayout ? new RelativeLayout.LayoutParams(width, height) : new ViewGroup.MarginLayoutParams(width, height);
            if (Attr("id") != null) view.Id = ViewId(Attr("id"));
            if (view is TextView text)
            {
                if (Attr("text") != null) text.Text = Text(Attr("text"));
                if (Attr("hint") != null) text.Hint = Text(Attr("hint"));
            }
            if (Attr("background") != null) view.Background = Background(Attr("background"));
            if (Attr("visibility") == "gone") view.Visibility = ViewStates.Gone;
            if (Attr("visibility") == "invisible") view.Visibility = ViewStates.Invisible;
            if (Attr("enabled") == "false") view.Enabled = false;
            if (Attr("checked") == "true" && view is CompoundButton button) button.Checked = true;
            if (view is ViewGroup group)
                foreach (var child in e.Elements()) group.AddView(Build(context, child, group));
            return view;
        }

        /// <summary>A background: a colour, a shape (a GradientDrawable, as Android makes it) or another drawable.</summary>
        private static Drawable Background(string value)
        {
            // Only @color and drawable references are resolved; Android also accepts literal
            // colours such as #FF0000 and theme attributes here.
            if (value.StartsWith("@color/")) return new ColorDrawable(new Android.Graphics.Color((int)Resources.Values[Id("Color", value.Substring(7))]));
            var id = Id("Drawable", value.Substring(value.IndexOf('/') + 1));
            var file = Path.Combine(Root, "drawable", Names[id] + ".xml");
            // A shape drawable becomes an empty GradientDrawable that carries only its id; its
            // colours, corners and strokes are not read.
            return File.Exists(file) && Xml(file).Name == "shape" ? new GradientDrawable { ResourceId = id } : new Drawable { ResourceId = id };
        }

        private static Type ViewType(string element, bool hasChildren)
        {
            if (element.Contains('.'))
            {
                var name = Regex.Replace(element, "^androidx\\.", "AndroidX.");
                name = Regex.Replace(name, "^com\\.google\\.android\\.material\\.", "Google.Android.Material.");
                return App.GetType(name) ?? StandInTypes.GetValueOrDefault(name.ToLowerInvariant())
                    ?? throw new InvalidOperationException("Error inflating class " + element);
            }
            foreach (var ns in new[] { "android.widget.", "android.views.", "android.webkit." })
                if (StandInTypes.TryGetValue(ns + element.ToLowerInvariant(), out var type)) return type;
            // A framework widget the stand-in lacks (TabWidget): a plain container or view.
            return hasChildren ? typeof(LinearLayout) : typeof(View);
        }

        /// <summary>Adds the items that a menu resource declares.</summary>
        internal static void InflateMenu(int menuRes, IMenu menu)
        {
            var file = Path.Combine(Root, "menu", Names[menuRes] + ".xml");
            // Every item, including those nested in a group or submenu, is added flat to this menu
            // with group 0 in file order; icon, showAsAction and orderInCategory are ignored,
            // unlike Android's MenuInflater.
            foreach (var item in Xml(file).Descendants("item"))
            {
                var added = menu.Add(0, ViewId((string)item.Attribute(AndroidNs + "id")), menu.Size(), Text((string)item.Attribute(AndroidNs + "title")));
                if ((string)item.Attribute(AndroidNs + "visible") == "false") added.SetVisible(false);
            }
        }

        /// <summary>A layout element's attributes, as the view's constructor gets them.</summary>
        private sealed class AttributeSet : IAttributeSet { }
    }
}

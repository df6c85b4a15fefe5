// Stand-in for Android's resource system (aapt's R class and the compiled resources): ids through the app's Resource class, XML embedded in the app assembly.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Views;

namespace AndroidStandIn
{
    /// <summary>
    /// Finds the name of a resource id through the app's Resource class (nested classes Id, Layout, Menu,
    /// String, ...) and reads the resource from Resources/&lt;type&gt;/&lt;name&gt;.xml embedded in the app assembly.
    /// </summary>
    public static partial class ResourceTable
    {
        public static readonly XNamespace Android = "http://schemas.android.com/apk/res/android";

        /// <summary>
        /// Ids of the platform's own views that apps look up by name.
        /// </summary>
        public static readonly Dictionary<string, int> PlatformIds = new Dictionary<string, int>
        {
            { "id/search_src_text", 0x01020400 }
        };

        private static Assembly _tableOf;
        private static Dictionary<(string Type, int Id), string> _names;
        private static Dictionary<(string Type, string Name), int> _ids;
        private static Dictionary<string, string> _strings;

        private static void Load()
        {
            var assembly = Device.AppAssembly;
            if (_tableOf == assembly)
                return;
            _names = new Dictionary<(string, int), string>();
            _ids = new Dictionary<(string, string), int>();
            var resourceClass = assembly.GetTypes().First(t => t.Name == "Resource" && !t.IsNested);
            foreach (var nested in resourceClass.GetNestedTypes())
            {
                var type = nested.Name.ToLowerInvariant();
                foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    var id = (int)field.GetValue(null);
                    _names[(type, id)] = field.Name;
                    _ids[(type, field.Name)] = id;
                }
            }
            _strings = new Dictionary<string, string>();
            // Every values folder, whatever its qualifier, feeds one table, so a later file's
            // string overwrites an earlier one of the same name; Android picks the folder that
            // best matches the device's configuration.
            foreach (var name in assembly.GetManifestResourceNames().Where(n => n.StartsWith("Resources/values", StringComparison.Ordinal)))
            {
                using (var stream = assembly.GetManifestResourceStream(name))
                {
                    foreach (var e in XDocument.Load(stream).Root.Elements("string"))
                        _strings[(string)e.Attribute("name")] = e.Value;
                }
            }
            _tableOf = assembly;
        }

        public static string NameOf(string type, int id)
        {
            Load();
            return _names.TryGetValue((type, id), out var name) ? name : throw new Android.Content.Res.Resources.NotFoundException(type + " 0x" + id.ToString("X"));
        }

        public static int IdOf(string type, string name)
        {
            Load();
            return _ids.TryGetValue((type, name), out var id) ? id : 0;
        }

        public static string GetString(int id)
        {
            Load();
            // A string id whose name has no entry in any values file throws KeyNotFoundException
            // here, where Android throws Resources.NotFoundException.
            return _strings[NameOf("string", id)];
        }

        /// <summary>
        /// A reference such as "@string/name" or "@+id/name" resolved; a plain value is given back as it is.
        /// </summary>
        public static string Text(string value)
        {
            Load();
            // Only @string references are resolved here; any other reference comes back unchanged,
            // where Android resolves it.
            if (value != null && value.StartsWith("@string/", StringComparison.Ordinal))
                return _strings[value.Substring(8)];
            return value;
        }

        public static int Id(string value)
        {
            if (value == null)
                return 0;
            return IdOf("id", value.Substring(value.IndexOf('/') + 1));
        }

        public static XElement Xml(string type, int id)
        {
            var assembly = Device.AppAssembly;
            using (var stream = assembly.GetManifestResourceStream("Resources/" + type + "/" + NameOf(type, id) + ".xml"))
                return XDocument.Load(stream).Root;
        }

        /// <summary>
        /// Builds the view of a layout element: the stand-in's widget of that name (or the app's own class of
        /// that full name), its id, text and hint, then its children.
        /// </summary>
        public static View Inflate(XElement element, Context context)
        {
            var name = element.Name.LocalName;
            var type = name.Contains('.')
                ? Device.AppAssembly.GetType(name) ?? typeof(View).Assembly.GetTypes().FirstOrDefault(t => t.Name == name.Substring(name.LastIndexOf('.') + 1))
                : new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." }.Select(ns => typeof(View).Assembly.GetType(ns + name)).FirstOrDefault(t => t != null);
            if (type == null)
                throw new InflateException("Binary XML: Error inflating class " + name);
            var withAttributes = type.GetConstructor(new[] { typeof(Context), typeof(Android.Util.IAttributeSet) });
            // The view gets an empty attribute set here, unlike Android, where the set carries the
            // element's XML attributes for the constructor to read.
            var view = withAttributes != null
                ? (View)withAttributes.Invoke(new object[] { context, new Android.Util.XmlAttributeSet() })
                : (View)Activator.CreateInstance(type, context);
            foreach (var attribute in element.Attributes().Where(a => a.Name.Namespace == Android))
                ApplyAttribute(view, attribute.Name.LocalName, attribute.Value);
            if (view is ViewGroup group)
            {
                foreach (var child in element.Elements())
                    group.AddView(Inflate(child, context));
            }
            return view;
        }

        private static void ApplyAttribute(View view, string attribute, string value)
        {
            switch (attribute)
            {
                case "id":
                    view.Id = Id(value);
                    break;
                case "text" when view is Android.Widget.TextView textView:
                    textView.Text = Text(value);
                    break;
                case "hint" when view is Android.Widget.TextView textView:
                    textView.Hint = Text(value);
                    break;
                case "max" when view is Android.Widget.SeekBar seekBar:
                    seekBar.Max = int.Parse(value);
                    break;
                case "visibility":
                    view.Visibility = value == "gone" ? ViewStates.Gone : value == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
                    break;
            }
        }
    }
}

namespace Android.Util
{
    public partial interface IAttributeSet
    {
    }

    /// <summary>
    /// The attributes of one layout element.
    /// </summary>
    public partial class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
    }
}

namespace Android.Content.Res
{
    public partial class Resources
    {
        public partial class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}

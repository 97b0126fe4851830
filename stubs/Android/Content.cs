// Stand-in for Android.Content, Android.Content.PM, Android.Content.Res and Android.Net: the context
// that BabyLearn reads its resources, assets and preferences from and starts intents through.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content.Res;
using Android.Graphics.Drawables;

namespace Android.Content
{
    /// <summary>
    /// Contexts, intents, preferences, resources and assets here read the app's files from its
    /// assembly's directory and from the data directory given at launch; resources resolve through
    /// id tables built from the app's Resource class.
    /// </summary>
    public class Context
    {
        public virtual Resources Resources => Application.Current.resources;
        public AssetManager Assets => Resources.Assets;
        public string PackageName => Application.Current.packageName;

        public Drawable GetDrawable(int id) => Resources.GetDrawable(id);

        /// <summary>
        /// Each call reads the file afresh into a new object, whereas Android hands back one shared
        /// instance per name, so here a value committed through one object is not seen by another
        /// read earlier.
        /// </summary>
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) =>
            new SharedPreferences(Path.Combine(Application.Current.dataDir, "shared_prefs", name + ".xml"));

        // This phone has a browser, a share sheet and, only when a test installs one, a store app.
        public void StartActivity(Intent intent)
        {
            if (!(this is Activity) && !intent.Flags.HasFlag(ActivityFlags.NewTask))
                throw new Android.Util.AndroidRuntimeException("Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag.");
            var target = intent.Action == Intent.ActionChooser ? (Intent)intent.extras[Intent.ExtraIntent] : intent;
            var scheme = target.Data?.Scheme;
            var found = target.Action == Intent.ActionSend || target.Action == Intent.ActionView &&
                (scheme == "http" || scheme == "https" || scheme == "market" && Application.Current.StoreInstalled);
            if (!found)
                throw new ActivityNotFoundException("No Activity found to handle " + intent);
            Application.Current.Started.Add(intent);
        }
    }

    public enum FileCreationMode { Private = 0 }

    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000 }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraIntent = "android.intent.extra.INTENT";

        internal readonly Dictionary<string, object> extras = new();

        public Intent(string action, Android.Net.Uri uri = null)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; }
        public Android.Net.Uri Data { get; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetType(string type)
        {
            // Android's setType also clears any data set before; this stub keeps Data.
            Type = type;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            extras[name] = value;
            return this;
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.extras[ExtraIntent] = target;
            chooser.extras[ExtraTitle] = title;
            return chooser;
        }

        /// <summary>
        /// This text format is the stub's own, not the one Android's Intent gives.
        /// </summary>
        public override string ToString() => string.Join(" ", new[] { Action, Data?.ToString(), Type }
            .Concat(extras.Select(e => e.Key.Split('.').Last().ToLower() + (e.Value is Intent ? $"=[{e.Value}]" : $"=\"{e.Value}\"")))
            .Where(s => s != null));
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        bool Commit();
    }

    // Kept as Android keeps it: <map><string name="KEY">VALUE</string></map> in DATA/shared_prefs/NAME.xml.
    class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        readonly string path;
        readonly Dictionary<string, string> values;

        public SharedPreferences(string path)
        {
            this.path = path;
            values = File.Exists(path)
                ? XElement.Load(path).Elements("string").ToDictionary(e => (string)e.Attribute("name"), e => e.Value)
                : new Dictionary<string, string>();
        }

        public string GetString(string key, string defValue) => values.TryGetValue(key, out var value) ? value : defValue;

        public ISharedPreferencesEditor Edit() => new SharedPreferences(path);

        public ISharedPreferencesEditor PutString(string key, string value)
        {
            values[key] = value;
            return this;
        }

        public bool Commit()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            new XElement("map", values.Select(v => new XElement("string", new XAttribute("name", v.Key), v.Value))).Save(path);
            return true;
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Portrait = 1 }
    public enum LaunchMode { SingleTask = 2 }
}

namespace Android.Content.Res
{
    public class Resources
    {
        readonly string dir;
        readonly Dictionary<int, (string type, string name)> names = new();
        readonly Dictionary<(string type, string name), int> ids = new();

        // The app's Resource class (Resource.Designer.cs) names every resource; its files are in dir/Resources.
        internal Resources(Type resource, string dir)
        {
            this.dir = Path.Combine(dir, "Resources");
            Assets = new AssetManager(Path.Combine(dir, "Assets"));
            foreach (var type in resource.GetNestedTypes())
                foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    names[(int)field.GetValue(null)] = (type.Name, field.Name);
                    ids[(type.Name, field.Name)] = (int)field.GetValue(null);
                }
        }

        public AssetManager Assets { get; }

        /// <summary>
        /// Only values/strings.xml is read, with no locale or other qualifier folders, unlike
        /// Android, which picks the best-matching values folder.
        /// </summary>
        public string GetString(int id) =>
            XElement.Load(Path.Combine(dir, "values", "strings.xml")).Elements("string")
                .FirstOrDefault(e => (string)e.Attribute("name") == Name(id, "String"))?.Value
            ?? throw new NotFoundException("String resource ID #0x" + id.ToString("x"));

        internal Drawable GetDrawable(int id)
        {
            File(id, "Drawable", "drawable");
            return new Drawable(Name(id, "Drawable"));
        }

        internal string Name(int id, string type = null) =>
            names.TryGetValue(id, out var name) && (type == null || name.type == type) ? name.name : throw new NotFoundException("Resource ID #0x" + id.ToString("x"));

        // The id of a name, or of a reference such as "@+id/NAME" or "@drawable/NAME".
        internal int Id(string type, string reference)
        {
            var name = reference.Substring(reference.IndexOf('/') + 1);
            return ids.TryGetValue((type, name), out var id) ? id : throw new NotFoundException($"No {type} resource named {name}");
        }

        // A literal text, or the string that "@string/NAME" names.
        internal string Text(string value) => value?.StartsWith("@string/") == true ? GetString(Id("String", value)) : value;

        // The file behind a layout, menu or drawable id.
        internal string File(int id, string type, string folder) =>
            Directory.GetFiles(Path.Combine(dir, folder), Name(id, type) + ".*").FirstOrDefault()
            ?? throw new NotFoundException($"File res/{folder}/{Name(id, type)} from resource ID #0x{id:x}");

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string message) : base(message) { }
        }
    }

    public class AssetManager
    {
        readonly string dir;

        internal AssetManager(string dir) { this.dir = dir; }

        public Stream Open(string fileName) => System.IO.File.OpenRead(Find(fileName));

        public AssetFileDescriptor OpenFd(string fileName) => new AssetFileDescriptor(fileName, new FileInfo(Find(fileName)).Length);

        string Find(string fileName)
        {
            var path = Path.Combine(dir, fileName);
            return System.IO.File.Exists(path) ? path : throw new Java.IO.FileNotFoundException(fileName);
        }
    }

    public class AssetFileDescriptor
    {
        internal AssetFileDescriptor(string asset, long length)
        {
            FileDescriptor = new Java.IO.FileDescriptor(asset);
            Length = length;
        }

        public Java.IO.FileDescriptor FileDescriptor { get; }
        /// <summary>
        /// Fixed at 0 here, as each asset is its own file; on Android the descriptor points into
        /// the APK and the offset gives where the asset starts.
        /// </summary>
        public long StartOffset => 0;
        public long Length { get; }
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string uri;

        Uri(string uri) { this.uri = uri; }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public string Scheme => uri.Contains(':') ? uri.Substring(0, uri.IndexOf(':')) : null;

        public override string ToString() => uri;
    }
}

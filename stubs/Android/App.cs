// Stand-in for Android.App: the application, its launch as the phone's launcher does it, and the activity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// Creates the application from the app assembly's resource class and manifest, then launches
    /// its one MainLauncher activity, which Single requires to be unique; that activity gets
    /// OnCreate, OnResume and OnCreateOptionsMenu on the main looper, with no OnStart between,
    /// unlike Android.
    /// </summary>
    public class Application : Context
    {
        internal static Application Current;

        internal readonly Resources resources;
        internal readonly string packageName, dataDir;
        internal readonly Looper MainLooper = new();
        internal readonly List<Intent> Started = new();
        internal readonly List<MediaPlayer> Players = new();
        internal bool StoreInstalled;

        Application(Assembly app, string dataDir)
        {
            var dir = Path.GetDirectoryName(app.Location);
            var designer = app.GetCustomAttribute<ResourceDesignerAttribute>();
            resources = new Resources(app.GetType(designer.FullName, true), dir);
            packageName = (string)XElement.Load(Path.Combine(dir, "Properties", "AndroidManifest.xml")).Attribute("package");
            this.dataDir = dataDir;
        }

        public static Context Context => Current;

        // Starts the app as a launcher does: its MainLauncher activity created, resumed and given its options menu.
        internal static Activity Launch(Assembly app, string dataDir)
        {
            Current = new Application(app, dataDir);
            var type = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Label = Current.resources.Text(type.GetCustomAttribute<ActivityAttribute>().Label);
            Current.MainLooper.Run(() =>
            {
                activity.OnCreate(null);
                activity.OnResume();
                activity.Menu = new Menu();
                activity.OnCreateOptionsMenu(activity.Menu);
            });
            return activity;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
    }

    public class Activity : Context
    {
        internal string Label;
        internal View ContentView;
        internal Menu Menu;
        internal bool IsFinished;

        protected internal virtual void OnCreate(Bundle savedInstanceState) { }

        protected internal virtual void OnResume() { }

        public MenuInflater MenuInflater => new MenuInflater(this);

        public void SetContentView(int layoutResID) => ContentView = new LayoutInflater(this).Inflate(layoutResID, null, false);

        public T FindViewById<T>(int id) where T : View => ContentView.FindViewById<T>(id);

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnBackPressed() => Finish();

        /// <summary>
        /// Finish only sets a flag; Android would go on to pause, stop and destroy the activity.
        /// </summary>
        public virtual void Finish() => IsFinished = true;
    }
}

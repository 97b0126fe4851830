// Stand-in for the Android support libraries: v4 fragments and their transactions and back stack,
// v7 AppCompatActivity, its action bar and Toolbar.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
    /// <summary>
    /// Fragment transactions record run and undo steps, run them at once on Commit and, when added
    /// to the back stack, undo them in reverse on PopBackStack; Android instead runs commits and
    /// pops later on the main thread.
    /// </summary>
    public class Fragment
    {
        internal Android.App.Activity activity;

        public Context Context => activity;
        public Resources Resources => activity.Resources;
        public string Tag { get; internal set; }
        public bool IsHidden { get; internal set; }
        public View View { get; internal set; }

        public string GetString(int resId) => Resources.GetString(resId);

        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnDestroy() { }
    }

    public class FragmentManager
    {
        internal readonly List<Fragment> Added = new();
        readonly Stack<FragmentTransaction> backStack = new();
        readonly Android.App.Activity activity;

        internal FragmentManager(Android.App.Activity activity) { this.activity = activity; }

        public int BackStackEntryCount => backStack.Count;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        // Undoes the newest transaction on the back stack.
        public void PopBackStack()
        {
            if (backStack.Count > 0)
                backStack.Pop().Undo();
        }

        internal void Attach(int containerViewId, Fragment fragment, string tag)
        {
            fragment.activity = activity;
            fragment.Tag = tag;
            fragment.OnCreate(null);
            var container = activity.FindViewById<ViewGroup>(containerViewId);
            // An added fragment gets only OnCreate and OnCreateView and is resumed just by a later
            // activity OnResume, whereas Android brings it up to the activity's current state.
            fragment.View = fragment.OnCreateView(new LayoutInflater(activity), container, null);
            container.AddView(fragment.View);
            Added.Add(fragment);
        }

        internal void Detach(Fragment fragment)
        {
            Added.Remove(fragment);
            foreach (var group in activity.ContentView.Views().OfType<ViewGroup>().ToList())
                group.Children.Remove(fragment.View);
        }

        internal void Push(FragmentTransaction transaction) => backStack.Push(transaction);
    }

    public class FragmentTransaction
    {
        readonly FragmentManager manager;
        readonly List<(Action run, Action undo)> ops = new();
        bool addToBackStack;

        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            ops.Add((() => manager.Attach(containerViewId, fragment, tag), () => manager.Detach(fragment)));
            return this;
        }

        public FragmentTransaction Hide(Fragment fragment)
        {
            ops.Add((() => SetHidden(fragment, true), () => SetHidden(fragment, false)));
            return this;
        }

        public FragmentTransaction Show(Fragment fragment)
        {
            ops.Add((() => SetHidden(fragment, false), () => SetHidden(fragment, true)));
            return this;
        }

        // Kept, not played: the stand-in draws no animations.
        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;

        public FragmentTransaction AddToBackStack(string name)
        {
            addToBackStack = true;
            return this;
        }

        public int Commit()
        {
            ops.ForEach(op => op.run());
            if (addToBackStack)
                manager.Push(this);
            // Without AddToBackStack this still gives the stack count less one, where Android
            // returns a negative number.
            return manager.BackStackEntryCount - 1;
        }

        internal void Undo()
        {
            for (var i = ops.Count - 1; i >= 0; i--)
                ops[i].undo();
        }

        static void SetHidden(Fragment fragment, bool hidden)
        {
            fragment.IsHidden = hidden;
            fragment.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}

namespace Android.Support.V7.App
{
    using Android.Support.V4.App;

    public class AppCompatActivity : Android.App.Activity
    {
        public AppCompatActivity() { SupportFragmentManager = new FragmentManager(this); }

        public FragmentManager SupportFragmentManager { get; }
        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar) => SupportActionBar = new ActionBar { Title = Label };

        protected internal override void OnResume()
        {
            base.OnResume();
            SupportFragmentManager.Added.ForEach(f => f.OnResume());
        }

        // Finishing pauses and destroys the fragments.
        public override void Finish()
        {
            base.Finish();
            SupportFragmentManager.Added.ForEach(f => f.OnPause());
            SupportFragmentManager.Added.ForEach(f => f.OnDestroy());
        }
    }

    public class ActionBar
    {
        public string Title { get; set; }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : Android.Views.ViewGroup { }
}

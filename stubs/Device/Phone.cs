// The phone that BabyLearn runs on here: it launches the app's main activity on the Android stand-in,
// takes commands as taps, menu choices, the back key and time passing, and prints the screen.
using System.Reflection;
using System.Text;
using Android.App;
using Android.Gms.Ads;
using Android.Support.V7.App;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

namespace Device
{
    public class Phone
    {
        readonly Application app;
        readonly Activity activity;

        public Phone(string dataDir)
        {
            activity = Application.Launch(Assembly.Load("BabyLearn"), dataDir);
            app = Application.Current;
        }

        // Runs one command and returns what it says, then the screen.
        public string Do(string command)
        {
            var words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var said = words switch
            {
                ["tap", var id] => Tap(id),
                ["menu", var id] => Menu(id),
                ["back"] => Run(activity.OnBackPressed),
                ["wait", var ms] when int.TryParse(ms, out var milliseconds) => Wait(milliseconds),
                _ => $"unknown command: {command.Trim()}\n",
            };
            return said + Screen();
        }

        string Run(Action action)
        {
            if (activity.IsFinished)
                return "ignored: the app is closed\n";
            app.MainLooper.Run(action);
            return "";
        }

        string Wait(int milliseconds)
        {
            app.MainLooper.Wait(milliseconds);
            return "";
        }

        // A tap reaches a view only when it and its parents are shown and it is enabled.
        string Tap(string id)
        {
            var views = Views().Where(v => v.Id != 0 && Name(v.Id) == id).ToList();
            var view = views.FirstOrDefault(v => Shown(v) && v.Enabled);
            if (view == null)
                return $"ignored: {id} is {(views.Count == 0 ? "not on the screen" : views.Any(Shown) ? "disabled" : "hidden")}\n";
            return Run(view.PerformClick);
        }

        string Menu(string id)
        {
            var item = activity.Menu.Items.FirstOrDefault(i => i.Visible && Name(i.ItemId) == id);
            return item == null ? $"ignored: menu {id} is not shown\n" : Run(() => activity.OnOptionsItemSelected(item));
        }

        public string Screen()
        {
            var screen = new StringBuilder();
            var items = activity.Menu.Items.Where(i => i.Visible).Select(i => Name(i.ItemId) + (i.Icon != 0 ? $"[{Name(i.Icon)}]" : ""));
            screen.AppendLine($"== {((AppCompatActivity)activity).SupportActionBar?.Title} | menu: {string.Join(" ", items)}");
            if (activity.IsFinished)
                screen.AppendLine("closed");
            else
                foreach (var fragment in ((AppCompatActivity)activity).SupportFragmentManager.Added.Where(f => !f.IsHidden))
                {
                    screen.AppendLine($"screen: {fragment.Tag}");
                    foreach (var view in fragment.View.Views().Where(v => v.Id != 0 || v is TextView { Text: not null }))
                        screen.AppendLine("  " + Line(view));
                }
            foreach (var view in Views())
                view.Animation = null;
            // A sound is short: shown on the screen of the command that started it; the looping music while it plays.
            foreach (var player in app.Players.Distinct().Where(p => !p.Looping || p.IsPlaying))
                screen.AppendLine($"sound: {player.Source}{(player.Looping ? " (looping)" : "")}");
            app.Players.RemoveAll(p => !p.Looping || !p.IsPlaying);
            foreach (var intent in app.Started)
                screen.AppendLine($"started: {intent}");
            app.Started.Clear();
            return screen.ToString();
        }

        string Line(View view)
        {
            var parts = new List<string> { view.Id != 0 ? Name(view.Id) : null, view.GetType().Name };
            if (view is TextView { Text: not null } text)
                parts.Add($"\"{text.Text}\"");
            if (view is ImageView { ImageResource: not 0 } image)
                parts.Add("image=" + activity.GetDrawable(image.ImageResource).Name);
            if (view.Background != null)
                parts.Add("background=" + view.Background.Name);
            if (view.BackgroundColor is { } color)
                parts.Add($"color=#{color.R:X2}{color.G:X2}{color.B:X2}");
            if (view is AdView ad)
                parts.Add($"requests={ad.Requests}");
            if (view.Visibility != ViewStates.Visible)
                parts.Add("hidden");
            if (!view.Enabled)
                parts.Add("disabled");
            if (view.Animation is RotateAnimation)
                parts.Add("rotating");
            return string.Join(" ", parts.Where(p => p != null));
        }

        IEnumerable<View> Views() => activity.IsFinished ? [] : activity.ContentView.Views();

        bool Shown(View view) => Views().Where(v => v is ViewGroup g && g.Children.Contains(view)).All(Shown) && view.Visibility == ViewStates.Visible;

        string Name(int id) => app.resources.Name(id);
    }
}

// Stand-in for Android.Views, Android.Views.Animations, Android.Widget, Android.Graphics and
// Android.Graphics.Drawables: views inflated from the app's layout XML, the options menu, colours.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views.Animations;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public class View
    {
        public event EventHandler Click;

        public Context Context { get; internal set; }
        public int Id { get; internal set; }
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public Drawable Background { get; set; }
        public float PivotX { get; set; }
        public float PivotY { get; set; }
        public Animation Animation { get; internal set; }
        internal Color? BackgroundColor;

        /// <summary>
        /// Stored apart from Background, whereas Android replaces the background with a colour
        /// drawable.
        /// </summary>
        public void SetBackgroundColor(Color color) => BackgroundColor = color;

        public void StartAnimation(Animation animation) => Animation = animation;

        public T FindViewById<T>(int id) where T : View => (T)Views().FirstOrDefault(v => v.Id == id);

        internal virtual IEnumerable<View> Views() => new[] { this };

        internal void PerformClick() => Click?.Invoke(this, EventArgs.Empty);
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new();

        public void AddView(View child) => Children.Add(child);

        internal override IEnumerable<View> Views() => base.Views().Concat(Children.SelectMany(c => c.Views()));
    }

    public class LayoutInflater
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        readonly Context context;

        internal LayoutInflater(Context context) { this.context = context; }

        // An element becomes the stand-in view of its class name; an unknown container a ViewGroup.
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Create(XElement.Load(context.Resources.File(resource, "Layout", "layout")));
            if (attachToRoot)
                root.AddView(view);
            return view;
        }

        View Create(XElement element)
        {
            var name = element.Name.LocalName.Split('.').Last();
            var type = typeof(View).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(View).IsAssignableFrom(t))
                ?? (element.HasElements ? typeof(ViewGroup) : typeof(View));
            var view = (View)Activator.CreateInstance(type, true);
            view.Context = context;
            // Only android:id and android:text are read; other attributes, such as visibility,
            // keep their defaults here.
            var id = (string)element.Attribute(android + "id");
            if (id != null)
                view.Id = context.Resources.Id("Id", id);
            var text = (string)element.Attribute(android + "text");
            if (view is Android.Widget.TextView textView && text != null)
                textView.Text = context.Resources.Text(text);
            foreach (var child in element.Elements())
                ((ViewGroup)view).AddView(Create(child));
            return view;
        }
    }

    public interface IMenu
    {
        IMenuItem FindItem(int id);
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        IMenuItem SetVisible(bool visible);
        IMenuItem SetIcon(int iconRes);
    }

    internal class Menu : IMenu
    {
        internal readonly List<MenuItem> Items = new();

        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
    }

    internal class MenuItem : IMenuItem
    {
        internal bool Visible = true;
        internal int Icon;

        public int ItemId { get; internal set; }

        public IMenuItem SetVisible(bool visible)
        {
            Visible = visible;
            return this;
        }

        public IMenuItem SetIcon(int iconRes)
        {
            Icon = iconRes;
            return this;
        }
    }

    public class MenuInflater
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        readonly Context context;

        internal MenuInflater(Context context) { this.context = context; }

        public void Inflate(int menuRes, IMenu menu)
        {
            var resources = context.Resources;
            foreach (var item in XElement.Load(resources.File(menuRes, "Menu", "menu")).Elements("item"))
            {
                // Only id and icon are read; titles and other item attributes are ignored.
                string id = (string)item.Attribute(android + "id"), icon = (string)item.Attribute(android + "icon");
                ((Menu)menu).Items.Add(new MenuItem
                {
                    ItemId = resources.Id("Id", id),
                    Icon = icon == null ? 0 : resources.Id("Drawable", icon),
                });
            }
        }
    }
}

namespace Android.Views.Animations
{
    public abstract class Animation
    {
        public long Duration { get; set; }
    }

    public class RotateAnimation : Animation
    {
        /// <summary>
        /// The angles and pivots are dropped.
        /// </summary>
        public RotateAnimation(float fromDegrees, float toDegrees, float pivotX, float pivotY) { }
    }
}

namespace Android.Widget
{
    public class TextView : Android.Views.View
    {
        public string Text { get; set; }
    }

    public class Button : TextView { }

    public class ImageView : Android.Views.View
    {
        internal int ImageResource;

        public void SetImageResource(int resId) => ImageResource = resId;
    }

    public class ImageButton : ImageView { }

    public class FrameLayout : Android.Views.ViewGroup { }
}

namespace Android.Graphics
{
    public struct Color
    {
        public byte A, R, G, B;

        // #RRGGBB or #AARRGGBB.
        public static Color ParseColor(string colorString)
        {
            // Colour names, which Android's parseColor also accepts, throw here.
            if (colorString == null || colorString.Length is not (7 or 9) || colorString[0] != '#' ||
                !uint.TryParse(colorString.Substring(1), NumberStyles.HexNumber, null, out var argb))
                throw new Java.Lang.IllegalArgumentException("Unknown color");
            if (colorString.Length == 7)
                argb |= 0xff000000;
            return new Color { A = (byte)(argb >> 24), R = (byte)(argb >> 16), G = (byte)(argb >> 8), B = (byte)argb };
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
        internal readonly string Name;

        internal Drawable(string name) { Name = name; }
    }
}

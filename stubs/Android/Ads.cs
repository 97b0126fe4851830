// Stand-in for Google Mobile Ads (Android.Gms.Ads). There is no ad network here: requests are counted
// and never filled, unless a test's own call fills an interstitial.
using Android.App;
using Android.Content;

namespace Android.Gms.Ads
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdView : Android.Views.ViewGroup
    {
        internal int Requests;

        public void LoadAd(AdRequest adRequest) => Requests++;
        public void Pause() { }
        public void Resume() { }
        public void Destroy() { }
    }

    public class AdListener
    {
        public virtual void OnAdClosed() { }
    }

    public class InterstitialAd
    {
        internal static InterstitialAd Last;
        internal int Requests, Shown;

        public InterstitialAd(Context context) { Last = this; }

        public string AdUnitId { get; set; }
        public AdListener AdListener { get; set; }
        public bool IsLoaded { get; private set; }

        public void LoadAd(AdRequest adRequest) => Requests++;

        // Only a test fills a request.
        internal void Fill() => IsLoaded = Requests > 0;

        // Shown and closed by the user at once.
        public void Show()
        {
            if (!IsLoaded)
                return;
            IsLoaded = false;
            Shown++;
            Application.Current.MainLooper.Post(_ => AdListener?.OnAdClosed(), null);
        }
    }
}

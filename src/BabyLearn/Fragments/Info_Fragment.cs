/*
 * Shows an information screen built from the info layout with a banner ad in it, and keeps that ad
 * in step with the fragment's lifecycle. OnCreateView finds the AdView and requests an ad; the
 * pause, resume and destroy callbacks then forward to that same view, checking for null in case no
 * view was created.
 */
using Android.OS;
using Android.Media;
using Android.App;
using Android.Widget;
using Android.Content;
using Newtonsoft.Json;
using BabyLearn.Resources.Lib;
using Android.Graphics;
using Android.Views.Animations;
using Android.Views;
using Java.Lang;
using Android.Gms.Ads;
using Android.Support.V4.App;

namespace BabyLearn.Fragments
{
    public class Info_Fragment : Android.Support.V4.App.Fragment
    {
        protected AdView mAdView;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.Info_layout, container, false);

            mAdView = view.FindViewById<AdView>(Resource.Id.adView);
            AdRequest adRequest = new AdRequest.Builder().Build();
            // A default request with no targeting; loading starts here, as soon as the view is
            // inflated.
            mAdView.LoadAd(adRequest);

            return view;
        }
        public override void OnPause()
        {
            if (mAdView != null)
            {
                mAdView.Pause();
            }
            base.OnPause();
        }
        public override void OnResume()
        {
            base.OnResume();
            // Base resume runs first, mirroring OnPause, where the ad pauses before the base call.
            if (mAdView != null)
            {
                mAdView.Resume();
            }
        }

        public override void OnDestroy()
        {
            if (mAdView != null)
            {
                // Releases the ad view's resources when the fragment itself is destroyed.
                mAdView.Destroy();
            }
            base.OnDestroy();
        }
    }
}

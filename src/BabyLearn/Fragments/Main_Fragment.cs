/*
 * Builds the home menu. Each topic button shows an interstitial ad if one is loaded and then asks
 * the hosting MainActivity to switch to the named fragment. Two more buttons share the app or open
 * its store page. The interstitial is created at the end of OnCreateView and asked to load at
 * once, and the nested AdListener requests a new ad each time one is closed, so an ad may be ready
 * for the next topic click.
 */
using System;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using BabyLearn;
using BabyLearn.Resources.Lib;


using Android.Gms.Ads;
using Android.Net;
using Plugin.Share;
using Plugin.Share.Abstractions;
using ActivityFlags = Android.Content.ActivityFlags;
using Android.Content.PM;
using Android.Graphics;

namespace BabyLearn.Fragments
{
    public class Main_Fragment : Android.Support.V4.App.Fragment
    {
#region declaration
        
        private Button _btnAlphabet;
        private Button _btnNumbers;
        private Button _btnWeekDays;
        private Button _btnYearSeasons;
        private Button _btnMonths;
        private Button _btnColors;
        private Button _btnShapes;
        private Button _btnShareApp;
        private Button _btnGiveStars;

        /// <summary>
        /// Assigned in OnCreateView after the click handlers are attached. The handlers only read
        /// it when clicked, and by then it has been assigned.
        /// </summary>
        private InterstitialAd mInterstitialAd;
        /// <summary>
        /// Listener that loads a new interstitial after the user closes one. It keeps the fragment
        /// so that it can call RequestNewInterstitial.
        /// </summary>
        private class AdListener : Android.Gms.Ads.AdListener {
            private Main_Fragment fragment;
            public AdListener(Main_Fragment fragment) {
                this.fragment = fragment;
            }
            public override void OnAdClosed() {
                this.fragment.RequestNewInterstitial();
            }
        }
#endregion

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
                                                 Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.MainLayout, container, false);

            // Throws InvalidCastException unless the host activity is a MainActivity. Every topic
            // handler below captures this reference.
            MainActivity activity = (MainActivity)this.Context;

            #region load button listener
            this._btnAlphabet = view.FindViewById<Button>(Resource.Id.btnAlphabet);
           
                this._btnAlphabet.Click += (object sender, EventArgs e) =>
                {
                    
                    // Navigation happens whether or not an ad was loaded, so a missing ad never
                    // blocks the topic.
                    if (mInterstitialAd.IsLoaded)
                    {
                        mInterstitialAd.Show();
                    }
                    activity.GetfragmentByName("alphabet_Fragment");
                };
           
            this._btnNumbers = view.FindViewById<Button>(Resource.Id.btnNumbers);
           
                this._btnNumbers.Click += (object sender, EventArgs e) =>
                {
                    if (mInterstitialAd.IsLoaded)
                    {
                        mInterstitialAd.Show();
                    }
                    activity.GetfragmentByName("numbers_Fragment");
                };
            
            this._btnWeekDays = view.FindViewById<Button>(Resource.Id.btnWeekDays);
            
                this._btnWeekDays.Click += (object sender, EventArgs e) =>
                {
                    if (mInterstitialAd.IsLoaded)
                    {
                        mInterstitialAd.Show();
                    }
                    activity.GetfragmentByName("weekDays_Fragment");
                };
           

            this._btnYearSeasons = view.FindViewById<Button>(Resource.Id.btnYearSeasons);
           
                this._btnYearSeasons.Click += (object sender, EventArgs e) =>
                {
                    if (mInterstitialAd.IsLoaded)
                    {
                        mInterstitialAd.Show();
                    }
                    activity.GetfragmentByName("yearSeasons_Fragment");
                };
          

            this._btnMonths = view.FindViewById<Button>(Resource.Id.btnMonths);
            
                this._btnMonths.Click += (object sender, EventArgs e) =>
                {
                    if (mInterstitialAd.IsLoaded)
                    {
                        mInterstitialAd.Show();
                    }
                    activity.GetfragmentByName("months_Fragment");
                };
            

            this._btnColors = view.FindViewById<Button>(Resource.Id.btnColors);
       
                this._btnColors.Click += (object sender, EventArgs e) =>
                {
                    if (mInterstitialAd.IsLoaded)
                    {
                        mInterstitialAd.Show();
                    }
                    activity.GetfragmentByName("colors_Fragment");
                };
            

            this._btnShapes = view.FindViewById<Button>(Resource.Id.btnShapes);
            
                this._btnShapes.Click += (object sender, EventArgs e) =>
                {
                    if (mInterstitialAd.IsLoaded)
                    {
                        mInterstitialAd.Show();
                    }
                    activity.GetfragmentByName("shapes_Fragment");
                };
           

            this._btnShareApp = view.FindViewById<Button>(Resource.Id.btnShareApp);
           
                this._btnShareApp.Click += (object sender, EventArgs e) =>
                {
                    ShareApp();
                };
           

            this._btnGiveStars = view.FindViewById<Button>(Resource.Id.btnGiveStars);
            
                this._btnGiveStars.Click += (object sender, EventArgs e) =>
                {
                    GiveStars();
                };

            #endregion

            // The ad unit id comes from a string resource.
            mInterstitialAd = new InterstitialAd(view.Context);
            mInterstitialAd.AdUnitId = this.GetString(Resource.String.ad_unit_id_Interstitium_Fragment);
            mInterstitialAd.AdListener = new AdListener(this);

            // Starts the first load now so that an ad may be ready for the first topic click.
            if (mInterstitialAd != null && !mInterstitialAd.IsLoaded)
            {
                RequestNewInterstitial();
            }


            return view;
        }


        /// <summary>
        /// Opens this app's store page. It tries the market: scheme first, and if no installed app
        /// handles it, opens the same page over http in a browser. NewTask is needed because the
        /// activity is started from the application context, not from an activity.
        /// </summary>
        private void GiveStars()
        {
            string appPackageName = Android.App.Application.Context.PackageName;

            try
            {
                Intent goToMarket = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + appPackageName));
                goToMarket.AddFlags(ActivityFlags.NewTask);
                Android.App.Application.Context.StartActivity(goToMarket);
            }
            catch (ActivityNotFoundException)
            {
                Intent goToMarket = new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=" + appPackageName));
                goToMarket.AddFlags(ActivityFlags.NewTask);
                Android.App.Application.Context.StartActivity(goToMarket);
            }
        }

        /// <summary>
        /// Hands a fixed description, a title with the app name, and the store link to the
        /// cross-platform share plugin, which opens the platform's share sheet.
        /// </summary>
        private void ShareApp() {
            var message = new ShareMessage{ 
                Text = "Simple App to teach your child the basic learning (alphabet, numbers, colors, shapes, etc) ",
                Title = "Share App " + this.GetString(Resource.String.app_name),
                Url = "https://play.google.com/store/apps/details?id=com.peltavia.babylearn" 
            };
            CrossShare.Current.Share(message);
        }


#region AD Methods

    /// <summary>
    /// Builds a default request and loads the interstitial. It is called from OnCreateView and from
    /// AdListener.OnAdClosed.
    /// </summary>
    protected void RequestNewInterstitial() {
        var adRequest = new AdRequest.Builder()
            .Build();

        mInterstitialAd.LoadAd(adRequest);
    }
#endregion

        /// <summary>
        /// These lifecycle overrides only defer to the base class. Unlike the topic fragments, this
        /// one holds no banner to pause or destroy.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();


        }
        public override void OnResume()
        {
            base.OnResume();

        }


        public override void OnDestroy()
        {

            base.OnDestroy();
        }

    }
}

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
        
        private Button _button1;
        private Button _button2;
        private Button _button3;
        private Button _button4;
        private Button _button5;
        private Button _button6;
        private Button _button7;
        private Button _button8;
        private Button _button009;

        private InterstitialAd mInterstitialAd;
        private class AdListener : Android.Gms.Ads.AdListener {
            private Main_Fragment that;
            public AdListener(Main_Fragment t) {
                this.that = t;
            }
            public override void OnAdClosed() {
                this.that.RequestNewInterstitial();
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

            MainActivity activity = (MainActivity)this.Context;

            #region load button listener
            this._button1 = view.FindViewById<Button>(Resource.Id.btnAlphabet);
           
                this._button1.Click += (object sender, EventArgs e) =>
                {
                    
                    if (mInterstitialAd.IsLoaded)
                    {
                        mInterstitialAd.Show();
                    }
                    activity.GetfragmentByName("alphabet_Fragment");
                };
           
            this._button2 = view.FindViewById<Button>(Resource.Id.btnNumbers);
           
                this._button2.Click += (object sender, EventArgs e) =>
                {
                    if (mInterstitialAd.IsLoaded)
                    {
                        mInterstitialAd.Show();
                    }
                    activity.GetfragmentByName("numbers_Fragment");
                };
            
            this._button3 = view.FindViewById<Button>(Resource.Id.btnWeekDays);
            
                this._button3.Click += (object sender, EventArgs e) =>
                {
                    if (mInterstitialAd.IsLoaded)
                    {
                        mInterstitialAd.Show();
                    }
                    activity.GetfragmentByName("weekDays_Fragment");
                };
           

            this._button4 = view.FindViewById<Button>(Resource.Id.btnYearSeasons);
           
                this._button4.Click += (object sender, EventArgs e) =>
                {
                    if (mInterstitialAd.IsLoaded)
                    {
                        mInterstitialAd.Show();
                    }
                    activity.GetfragmentByName("yearSeasons_Fragment");
                };
          

            this._button5 = view.FindViewById<Button>(Resource.Id.btnMonths);
            
                this._button5.Click += (object sender, EventArgs e) =>
                {
                    if (mInterstitialAd.IsLoaded)
                    {
                        mInterstitialAd.Show();
                    }
                    activity.GetfragmentByName("months_Fragment");
                };
            

            this._button6 = view.FindViewById<Button>(Resource.Id.btnColors);
       
                this._button6.Click += (object sender, EventArgs e) =>
                {
                    if (mInterstitialAd.IsLoaded)
                    {
                        mInterstitialAd.Show();
                    }
                    activity.GetfragmentByName("colors_Fragment");
                };
            

            this._button7 = view.FindViewById<Button>(Resource.Id.btnShapes);
            
                this._button7.Click += (object sender, EventArgs e) =>
                {
                    if (mInterstitialAd.IsLoaded)
                    {
                        mInterstitialAd.Show();
                    }
                    activity.GetfragmentByName("shapes_Fragment");
                };
           

            this._button8 = view.FindViewById<Button>(Resource.Id.btnShareApp);
           
                this._button8.Click += (object sender, EventArgs e) =>
                {
                    ShareApp();
                };
           

            this._button009 = view.FindViewById<Button>(Resource.Id.btnGiveStars);
            
                this._button009.Click += (object sender, EventArgs e) =>
                {
                    GiveStars();
                };

            #endregion

            mInterstitialAd = new InterstitialAd(view.Context);
            mInterstitialAd.AdUnitId = this.GetString(Resource.String.ad_unit_id_Interstitium_Fragment);
            mInterstitialAd.AdListener = new AdListener(this);

            if (mInterstitialAd != null && !mInterstitialAd.IsLoaded)
            {
                RequestNewInterstitial();
            }


            return view;
        }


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

        private void ShareApp() {
            var message = new ShareMessage{ 
                Text = "Simple App to teach your child the basic learning (alphabet, numbers, colors, shapes, etc) ",
                Title = "Share App " + this.GetString(Resource.String.app_name),
                Url = "https://play.google.com/store/apps/details?id=com.peltavia.babylearn" 
            };
            CrossShare.Current.Share(message);
        }


#region AD Methods

    protected void RequestNewInterstitial() {
        var adRequest = new AdRequest.Builder()
            .Build();

        mInterstitialAd.LoadAd(adRequest);
    }
#endregion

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

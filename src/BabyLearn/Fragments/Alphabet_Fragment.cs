/*
 * Shows one alphabet entry at a time from a JSON asset, with its image and two sound clips, and
 * lets the user step through entries by hand or have them advance on a timer. OnCreateView
 * inflates the layout, starts an ad load, wires the buttons, fills the list through FillList and
 * shows the first entry through setDefault. Current_index is shared by the navigation handlers,
 * the autoplay loop and Playsound, which reads the entry at that index. Every sound goes through
 * the single player field, which each Playsound call disposes and replaces.
 */
using Android.Content.Res;
using Android.OS;
using Android.App;
using Java.Lang;
using Android.Media;
using Android.Views;
using Android.Content;
using Android.Widget;
using Android.Graphics;
using System.IO;
using Android.Gms.Ads;
using System.Threading.Tasks;
using System.Collections.Generic;
using Newtonsoft.Json;
using BabyLearn.Resources.Lib;
using Fragment = Android.Support.V4.App.Fragment;
using System;
using Android.Views.Animations;

namespace BabyLearn.Fragments
{
    public class Alphabet_Fragment : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// True while the autoplay loop should keep advancing; cleared by the autoplay toggle, by
        /// reset and in OnDestroy.
        /// </summary>
        public bool startplay;
        /// <summary>
        /// Incremented each time autoplay starts, so a loop left over from an earlier start sees a
        /// changed value after its delay and exits, and only the newest loop advances.
        /// </summary>
        int autoplayRun;
        /// <summary>
        /// Replaced on every Playsound call and set to null in OnDestroy, after which Playsound
        /// does nothing.
        /// </summary>
        MediaPlayer player = new MediaPlayer();

        List<JsonAlphabit> list;
        Button btn_autoplay;
        Button btn_reset;
        Button btn_Next;
        Button btn_Pre;
        Button btn_Play;
        Button btn_Play2;
        ImageButton btn_Alphabit;
        /// <summary>
        /// Index into list of the shown entry; the handlers keep it between 0 and list.Count - 1 by
        /// hiding Next at the last entry and Pre at the first.
        /// </summary>
        int Current_index;

        View view;
        protected AdView mAdView;

        public override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);

        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.fragment_alphabet, container, false);

            mAdView = view.FindViewById<AdView>(Resource.Id.divAd);
            var adRequest = new AdRequest.Builder().Build();
            mAdView.LoadAd(adRequest);

            btn_reset = view.FindViewById<Button>(Resource.Id.btn_reset);
            btn_autoplay = view.FindViewById<Button>(Resource.Id.btn_autoplay);
            btn_Next = view.FindViewById<Button>(Resource.Id.btn_Next);
            btn_Pre = view.FindViewById<Button>(Resource.Id.btn_Pre);
            btn_Play = view.FindViewById<Button>(Resource.Id.btn_Play);
            btn_Play2 = view.FindViewById<Button>(Resource.Id.btn_Play2);
            btn_Alphabit = view.FindViewById<ImageButton>(Resource.Id.btn_Alphabit);

            btn_reset.Click += btn_reset_click;
            btn_autoplay.Click += btn_autoplay_click;
            btn_Next.Click += btn_Next_click;
            btn_Pre.Click += btn_Pre_click;
            btn_Play.Click += btn_Play_click;
            btn_Play2.Click += btn_Play2_click;
            btn_Alphabit.Click += btn_Play_img_click;

            // All manual controls start usable; the autoplay toggle repeats this block with false
            // to lock them while autoplay runs.
            var isplay = true;
            btn_reset.Visibility = isplay ? ViewStates.Visible : ViewStates.Invisible;
            btn_Next.Enabled = isplay;
            btn_Pre.Enabled = isplay;
            btn_Play.Visibility = isplay ? ViewStates.Visible : ViewStates.Invisible;
            btn_Play2.Visibility = isplay ? ViewStates.Visible : ViewStates.Invisible;
            btn_Alphabit.Enabled = isplay;

            // Must run before setDefault, which reads list.Count and indexes into list.
            FillList();

            setDefault();

            return view;
        }

        /// <summary>
        /// Toggles startplay, then enters the loop, which exits at once when autoplay was just
        /// stopped. With 26 entries and index 24, one tick makes it 25 and hides Next; the next
        /// makes it 26, which wraps to 0, shows Next and hides Pre.
        /// </summary>
        private async void btn_autoplay_click(object sender, EventArgs e)
        {
            if (startplay)
            {
                var drawable = this.Context.GetDrawable(Resource.Drawable.play);
                btn_autoplay.Background = drawable;
                startplay = false;
                var isplay = true;
                btn_reset.Visibility = isplay ? ViewStates.Visible : ViewStates.Invisible;
                btn_Next.Enabled = isplay;
                btn_Pre.Enabled = isplay;
                btn_Play.Visibility = isplay ? ViewStates.Visible : ViewStates.Invisible;
                btn_Play2.Visibility = isplay ? ViewStates.Visible : ViewStates.Invisible;
                btn_Alphabit.Enabled = isplay;
            }
            else
            {
                startplay = true;
                autoplayRun++;
                var drawable = this.Context.GetDrawable(Resource.Drawable.playp);
                btn_autoplay.Background = drawable;
                var isplay = false;
                btn_reset.Visibility = isplay ? ViewStates.Visible : ViewStates.Invisible;
                btn_Next.Enabled = isplay;
                btn_Pre.Enabled = isplay;
                btn_Play.Visibility = isplay ? ViewStates.Visible : ViewStates.Invisible;
                btn_Play2.Visibility = isplay ? ViewStates.Visible : ViewStates.Invisible;
                btn_Alphabit.Enabled = isplay;

            }

            var run = autoplayRun;
            while (startplay)
            {
                await Task.Delay(2000);
                // Checked after the delay, so a stop and quick restart ends the old loop because
                // autoplayRun has moved on, rather than leaving two loops advancing.
                if (run != autoplayRun)
                    break;

                Current_index++;
                btn_Pre.Visibility = ViewStates.Visible;

                if (Current_index == (list.Count - 1))
                {
                    btn_Next.Visibility = ViewStates.Invisible;
                    btn_Pre.Visibility = ViewStates.Visible;
                }
                else if (Current_index > (list.Count - 1))
                {
                    Current_index = 0;
                    btn_Next.Visibility = ViewStates.Visible;
                    btn_Pre.Visibility = ViewStates.Invisible;
                }
                // Image and first sound, then the second sound two seconds later, so each entry
                // lasts about four seconds.
                SetAlphabit(true);
                await Task.Delay(2000);
                SetAlphabit2(true);

            }



        }

        /// <summary>
        /// Returns to the first entry and clears startplay; a running loop sees that only when it
        /// next tests its condition.
        /// </summary>
        private async void btn_reset_click(object sender, EventArgs e)
        {
            Current_index = 0;
            var drawable = this.Context.GetDrawable(Resource.Drawable.play);
            btn_autoplay.Background = drawable;
            startplay = false;
            btn_Next.Visibility = ViewStates.Visible;
            btn_Pre.Visibility = ViewStates.Invisible;

            SetAlphabit(true);
            await Task.Delay(2000);
            SetAlphabit2(true);
        }

        /// <summary>
        /// Reads the whole Alphabits.json asset and deserializes it into list.
        /// </summary>
        void FillList()
        {
            var streader = new StreamReader(Resources.Assets.Open("Alphabits.json"));
            var str = streader.ReadToEnd();
            list = JsonConvert.DeserializeObject<List<JsonAlphabit>>(str);

        }

        /// <summary>
        /// Shows the first entry silently, since withsound is false for both calls; with a single
        /// entry Next is hidden at once.
        /// </summary>
        async void setDefault()
        {
            btn_Pre.Visibility = ViewStates.Invisible;
            btn_Next.Visibility = ViewStates.Visible;
            Current_index = 0;

            if (list.Count == 1)
            {
                btn_Next.Visibility = ViewStates.Invisible;
            }
            SetAlphabit(false);
            await Task.Delay(2000);
            SetAlphabit2(false);
        }


        /// <summary>
        /// No bounds check here; this relies on Next being hidden once the index reaches the last
        /// entry.
        /// </summary>
        void btn_Next_click(object sender, EventArgs eventArgs)
        {
            Current_index++;
            btn_Pre.Visibility = ViewStates.Visible;

            if (Current_index == (list.Count - 1))
            {
                btn_Next.Visibility = ViewStates.Invisible;
            }

            SetAlphabit(true);
        }


        /// <summary>
        /// Relies on Pre being hidden at index 0 so the index never goes negative.
        /// </summary>
        void btn_Pre_click(object sender, EventArgs eventArgs)
        {
            Current_index--;
            btn_Next.Visibility = ViewStates.Visible;
            if (Current_index == 0)
            {
                btn_Pre.Visibility = ViewStates.Invisible;
            }
            SetAlphabit(true);
        }

        /// <summary>
        /// Finds the drawable ID by reflection on Resource.Drawable, using the lowercased Title as
        /// the field name, so a Title of "B" needs a drawable named b.
        /// </summary>
        public void SetAlphabit(bool withsound)
        {
            var imageResource = (int)typeof(Resource.Drawable)
                .GetField(list[Current_index].Title.ToLower()).GetValue(null);
            btn_Alphabit.SetImageResource(imageResource);
            if (withsound)
            {
                Playsound("FalphabitSound/", 1);
            }


        }

        /// <summary>
        /// Plays only the second clip; the image set by SetAlphabit stays.
        /// </summary>
        public void SetAlphabit2(bool withsound)
        {
            if (withsound)
            {
                Playsound("FalphabitObjects/", 2);
            }
        }

        void btn_Play_img_click(object sender, EventArgs eventArgs)
        {
            Playsound("FalphabitSound/", 1);

            RotateImage();
        }

        void btn_Play_click(object sender, EventArgs eventArgs)
        {
            Playsound("FalphabitSound/", 1);
        }

        void btn_Play2_click(object sender, EventArgs eventArgs)
        {
            Playsound("FalphabitObjects/", 2);
        }

        /// <summary>
        /// filepath is an asset folder ending in a slash and soundno picks Sound1 when 1 and Sound2
        /// otherwise. The current player is paused, disposed and replaced, the asset at filepath
        /// plus the lowercased name is opened, and preparation runs asynchronously; playback starts
        /// in OnPlayerPrepared. On each caught exception player becomes a fresh MediaPlayer so the
        /// next call has an instance to use.
        /// </summary>
        void Playsound(string filepath, int soundno)
        {

            if (player != null)
            {
                if (player.IsPlaying)
                {
                    try
                    {
                        player.Pause();
                    }
                    catch
                    {
                        // If pausing fails, a fresh player takes its place so the dispose below
                        // acts on a usable instance.
                        player = new MediaPlayer();

                    }


                }
                try
                {
                    if (startplay == true && player.IsPlaying == false)
                    {
                        player.Pause();
                    }

                    player.Dispose();
                    player = new MediaPlayer();
                    string sound = "";
                    if (soundno == 1)
                    {
                        sound = list[Current_index].Sound1.ToLower();
                    }
                    else
                    {
                        sound = list[Current_index].Sound2.ToLower();
                    }

                    // For soundno 1 this opens a path such as FalphabitSound/ followed by the
                    // entry's Sound1 in lower case.
                    AssetFileDescriptor afd = Android.App.Application.Context.Assets.OpenFd(filepath + sound);
                    player.SetDataSource(afd.FileDescriptor, afd.StartOffset, afd.Length);

                    player.PrepareAsync();
                    // The handler is attached after PrepareAsync is called; the start itself
                    // happens only in OnPlayerPrepared.
                    player.Prepared += OnPlayerPrepared;
                }
                catch (IllegalArgumentException e)
                {
                    player = new MediaPlayer();
                    e.PrintStackTrace();
                }
                catch (System.Security.SecurityException)
                {
                    player = new MediaPlayer();


                }
                catch (IllegalStateException e)
                {
                    player = new MediaPlayer();
                    e.PrintStackTrace();
                }
                catch (IOException)
                {
                    player = new MediaPlayer();

                }
            }


        }
        /// <summary>
        /// One full turn over 1000 ms around the button's pivot point.
        /// </summary>
        void RotateImage()
        {
            RotateAnimation rotateAnimation = new RotateAnimation(0,
            360, btn_Alphabit.PivotX, btn_Alphabit.PivotY);
            rotateAnimation.Duration = 1000;
            btn_Alphabit.StartAnimation(rotateAnimation);
        }

        void OnPlayerPrepared(object s, EventArgs e)
        {
            // A player replaced by a later Playsound call may still raise Prepared; comparing with
            // the current field lets only the newest instance start.
            if (s == player)
                player.Start();
        }


        public override void OnPause()
        {
            // Keeps the ad view's pause and resume in step with the fragment.
            if (mAdView != null)
                mAdView.Pause();

            base.OnPause();
        }

        public override void OnResume()
        {
            base.OnResume();

            if (mAdView != null)
                mAdView.Resume();
        }

        public override void OnDestroy()
        {
            if (mAdView != null)
                mAdView.Destroy();
            // Ends the autoplay loop at its next condition check, and the null player makes any
            // Playsound call from a loop still waking up skip playback.
            startplay = false;
            player.Dispose();
            player = null;

            base.OnDestroy();
        }
    }
}

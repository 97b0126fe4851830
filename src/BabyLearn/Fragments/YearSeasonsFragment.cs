/*
 * Shows one season picture at a time from the list in the YearSeasons.json asset. Next and
 * Previous move through the list, Play or a tap on the picture plays the entry's sound, and an
 * autoplay toggle steps forward every two seconds and wraps to the first entry. Each move sets
 * Current_index and calls SetYearSeasons, which looks up the image by the entry's Title and can
 * hand off to Playsound. Playsound builds a new MediaPlayer for every sound, and OnPlayerPrepared
 * starts it only if it is still current. The ad banner follows the fragment's pause, resume and
 * destroy.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content.Res;
using Android.Gms.Ads;
using Android.Graphics.Drawables;
using Android.Media;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using BabyLearn.Resources.Lib;
using Java.Lang;
using Newtonsoft.Json;
using Exception = System.Exception;

namespace BabyLearn.Fragments
{
    public class YearSeasons_Fragment : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Loaded by FillList during OnCreateView; Current_index selects the entry that
        /// SetYearSeasons and Playsound use.
        /// </summary>
        private List<JsonSeason> list;
        /// <summary>
        /// Replaced by a new instance on each Playsound call; OnDestroy disposes it and sets it to
        /// null, which makes Playsound skip playback.
        /// </summary>
        MediaPlayer player = new MediaPlayer();
        private Button btn_autoplay;
        private Button btn_reset;
        private Button btn_Next;
        private Button btn_Pre;
        private Button btn_Play;
        private ImageButton btn_YearSeasons;
        private int Current_index;
        View view;
        protected AdView mAdView;
        /// <summary>
        /// Set while autoplay runs; it is the autoplay loop's condition and is also read by
        /// Playsound before the old player is disposed.
        /// </summary>
        public bool startplay;
        /// <summary>
        /// Autoplay generation number. Every start raises it and the loop remembers its own value,
        /// so a loop still waiting when a new one starts exits instead of advancing alongside it.
        /// </summary>
        private int autoplayRun;
        
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        #region View Creation
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            // Inflated with attachToRoot false; the fragment returns the view and the host
            // attaches it.
            view = inflater.Inflate(Resource.Layout.framelayout_YearSeasons, container, false);
            mAdView = view.FindViewById<AdView>(Resource.Id.adView);
            var adRequest = new AdRequest.Builder().Build();
            mAdView.LoadAd(adRequest);
            btn_reset = view.FindViewById<Button>(Resource.Id.btn_Reset);
            btn_autoplay = view.FindViewById<Button>(Resource.Id.btn_Autoplay);
            btn_Next = view.FindViewById<Button>(Resource.Id.btn_Next);
            btn_Pre = view.FindViewById<Button>(Resource.Id.btn_Pre);
            btn_Play = view.FindViewById<Button>(Resource.Id.btn_Play);
            btn_YearSeasons = view.FindViewById<ImageButton>(Resource.Id.btn_YearSeasons);
            btn_reset.Click += btn_reset_click;
            btn_autoplay.Click += btn_autoplay_click;
            btn_Next.Click += btn_Next_click;
            btn_Pre.Click += btn_Pre_click;
            btn_Play.Click += btn_Play_click;
            btn_YearSeasons.Click += btn_Play_img_click;
            // Everything starts usable; during autoplay the same settings are applied with false
            // to hide Reset and Play and disable the other controls.
            bool enabledisable = true;
            btn_reset.Visibility = enabledisable ? ViewStates.Visible : ViewStates.Invisible;
            btn_Next.Enabled = enabledisable;
            btn_Pre.Enabled = enabledisable;
            btn_Play.Visibility = enabledisable ? ViewStates.Visible : ViewStates.Invisible;
            btn_YearSeasons.Enabled = enabledisable;

            // setDefault depends on list, so the list has to be loaded first.
            FillList();
            setDefault();
            return view;
        }

        /// <summary>
        /// Toggles autoplay. If it is running, the click restores the play icon, clears startplay
        /// and re-enables the manual controls. If not, it shows the stop icon, locks the controls,
        /// then every two seconds moves to the next entry and shows it with sound.
        /// </summary>
        private async void btn_autoplay_click(object sender, EventArgs e)
        {
            Drawable sdrawable;
            bool enabledisable;
            if (startplay)
            {
                sdrawable = Context.GetDrawable(Resource.Drawable.autoplay);
                btn_autoplay.Background = sdrawable;
                startplay = false;

                enabledisable = true;
                btn_reset.Visibility = enabledisable ? ViewStates.Visible : ViewStates.Invisible;
                btn_Next.Enabled = enabledisable;
                btn_Pre.Enabled = enabledisable;
                btn_Play.Visibility = enabledisable ? ViewStates.Visible : ViewStates.Invisible;
                btn_YearSeasons.Enabled = enabledisable;
                return;
            }

            startplay = true;
            var run = ++autoplayRun;
            sdrawable = Context.GetDrawable(Resource.Drawable.autoplay_stop);
            btn_autoplay.Background = sdrawable;

            enabledisable = false;
            btn_reset.Visibility = enabledisable ? ViewStates.Visible : ViewStates.Invisible;
            btn_Next.Enabled = enabledisable;
            btn_Pre.Enabled = enabledisable;
            btn_Play.Visibility = enabledisable ? ViewStates.Visible : ViewStates.Invisible;
            btn_YearSeasons.Enabled = enabledisable;

            while (startplay)
            {
                // The generation check follows the wait, so a newer start during these two seconds
                // ends this loop before it changes the index.
                await Task.Delay(2000);
                if (run != autoplayRun)
                    break;
                Current_index = Current_index + 1;
                btn_Pre.Visibility = ViewStates.Visible;

                // With 4 entries: index 2 becomes 3, the last, so Next is hidden; the next tick
                // gives 4, past the end, so the index returns to 0 with Previous hidden and Next
                // visible.
                if (Current_index == list.Count - 1)
                {
                    btn_Next.Visibility = ViewStates.Invisible;
                    btn_Pre.Visibility = ViewStates.Visible;
                }
                else if (Current_index > list.Count - 1)
                {
                    Current_index = 0;
                    btn_Next.Visibility = ViewStates.Visible;
                    btn_Pre.Visibility = ViewStates.Invisible;
                }

                SetYearSeasons(true);
            }
        }

        /// <summary>
        /// Jumps to the first entry with sound, turns autoplay off with its icon reset, and sets
        /// Next visible and Previous hidden as on entry 0.
        /// </summary>
        private void btn_reset_click(object sender, EventArgs e)
        {
            Current_index = 0;
            Drawable sdrawable = Context.GetDrawable(Resource.Drawable.autoplay);
            btn_autoplay.Background = sdrawable;
            startplay = false;
            btn_Next.Visibility = ViewStates.Visible;
            btn_Pre.Visibility = ViewStates.Invisible;
            SetYearSeasons(true);

        }

        /// <summary>
        /// Reads YearSeasons.json from the app assets in full and deserializes it into list.
        /// </summary>
        private void FillList()
        {
            var assets = Resources.Assets;
            var jsonString = "";
            using (var sr = new System.IO.StreamReader(assets.Open("YearSeasons.json")))
                jsonString = sr.ReadToEnd();
            list = JsonConvert.DeserializeObject<List<JsonSeason>>(jsonString);
        }

        /// <summary>
        /// Starts on entry 0 silently with Previous hidden, and hides Next as well when there is
        /// only one entry. SetYearSeasons reads list[0], so the list must hold at least one entry.
        /// </summary>
        private void setDefault()
        {
            btn_Pre.Visibility = ViewStates.Invisible;
            btn_Next.Visibility = ViewStates.Visible;
            Current_index = 0;
            if (list.Count == 1)
            {
                btn_Next.Visibility = ViewStates.Invisible;
            }
            SetYearSeasons(false);
        }

        /// <summary>
        /// Moves one entry forward, shows Previous, and hides Next when the last entry is reached.
        /// </summary>
        private void btn_Next_click(object sender, EventArgs eventArgs)
        {
            Current_index = Current_index + 1;
            btn_Pre.Visibility = ViewStates.Visible;
            if (Current_index == list.Count - 1)
            {
                btn_Next.Visibility = ViewStates.Invisible;
            }
            SetYearSeasons(true);
        }

        /// <summary>
        /// Moves one entry back, shows Next, and hides Previous when entry 0 is reached.
        /// </summary>
        private void btn_Pre_click(object sender, EventArgs eventArgs)
        {
            Current_index = Current_index - 1;
            btn_Next.Visibility = ViewStates.Visible;
            if (Current_index == 0)
            {
                btn_Pre.Visibility = ViewStates.Invisible;
            }
            SetYearSeasons(true);
        }

        public void SetYearSeasons(bool withsound)
        {
            // The lower-cased Title is used as a field name of Resource.Drawable, and that field's
            // int value is the image id. For example, a Title of "Abc" reads field abc. A Title
            // without a matching field makes GetField return null and this line throws.
            var imageResource = (int)typeof(Resource.Drawable).GetField(list[Current_index].Title.ToLower()).GetValue(null);
            btn_YearSeasons.SetImageResource(imageResource);
            if (withsound)
            {
                // Sounds for this screen come from the FyearSeasonsSound asset folder.
                Playsound("FyearSeasonsSound/", 1);
            }
        }
        #endregion

        private void RotateImage()
        {
            // Rotates the picture a full 360 degrees over one second about its pivot.
            RotateAnimation animation = new RotateAnimation(0, 360, btn_YearSeasons.PivotX, btn_YearSeasons.PivotY);
            animation.Duration = 1000;
            btn_YearSeasons.StartAnimation(animation);
        }

        /// <summary>
        /// Tapping the picture plays the current sound and also spins the picture.
        /// </summary>
        private void btn_Play_img_click(object sender, EventArgs eventArgs)
        {
            Playsound("FyearSeasonsSound/", 1);
            RotateImage();
        }

        private void btn_Play_click(object sender, EventArgs eventArgs)
        {
            Playsound("FyearSeasonsSound/", 1);
        }

        #region Sound Processing
        /// <summary>
        /// Stops any sound that is playing, then disposes the old player and opens filepath plus
        /// the lower-cased Sound1 of the current entry on a new one. It prepares the new player
        /// asynchronously and leaves starting it to OnPlayerPrepared.
        /// </summary>
        private void Playsound(string filepath, int soundno)
        {


            // The player is null only after OnDestroy, and then nothing plays.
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
                        // If pausing throws, a new player is put in place so the code below still
                        // has an instance to work with.
                        player = new MediaPlayer();
                    }

                }

                try
                {
                    if (startplay)
                    {
                        if (!player.IsPlaying)
                        {
                            player.Pause();
                        }
                    }
                    // The old player is disposed rather than reused; since OnPlayerPrepared
                    // compares the sender with player, an older player finishing preparation does
                    // not start.
                    player.Dispose();
                    player = new MediaPlayer();
                    string name = "";
                    if (soundno == 1)
                    {
                        name = list[Current_index].Sound1.ToLower();
                    }
                    // The descriptor, offset and length locate this one file inside the packaged
                    // assets, as SetDataSource requires.
                    AssetFileDescriptor afd = global::Android.App.Application.Context.Assets.OpenFd(filepath + name);
                    player.SetDataSource(afd.FileDescriptor, afd.StartOffset, afd.Length);
                    // The handler is attached before PrepareAsync, so it is already in place
                    // whenever preparation completes.
                    player.Prepared +=OnPlayerPrepared;
                    player.PrepareAsync();


                }
                catch (Java.Lang.IllegalArgumentException e)
                {
                    // On any of these failures a blank player replaces the current one, so this
                    // sound is skipped but later calls still work.
                    player = new MediaPlayer();
                    e.PrintStackTrace();
                }
                catch (SecurityException)
                {
                    player = new MediaPlayer();
                }
                catch (IllegalStateException e)
                {
                    player = new MediaPlayer();
                    e.PrintStackTrace();
                }
                catch (Java.IO.IOException)
                {
                    player = new MediaPlayer();
                }
            }

        }
        #endregion
        #region AD Settings

        /// <summary>
        /// Pauses the ad banner, then lets the fragment pause.
        /// </summary>
        public override void OnPause()
        {
            if (mAdView != null)
            {
                mAdView.Pause();
            }
            base.OnPause();
        }
        /// <summary>
        /// Lets the fragment resume, then resumes the ad banner.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            if (mAdView != null)
            {
                mAdView.Resume();
            }
        }
        /// <summary>
        /// Destroys the banner, stops autoplay and releases the player; later Playsound calls see
        /// null and do nothing.
        /// </summary>
        public override void OnDestroy()
        {
            if (mAdView != null)
                mAdView.Destroy();
            startplay = false;
            player.Dispose();
            player = null;
            base.OnDestroy();
        }
        /// <summary>
        /// Starts the player once it is prepared, but only if it is still the current one.
        /// </summary>
        private void OnPlayerPrepared(object s, EventArgs e)
        {
            if (s == player)
                player.Start();
        }
        #endregion
    }
}

/*
 * Shows the days of the week one at a time from the DaysOfWeek.json asset. An image button shows a
 * picture looked up by the entry's title, and a sound asset named by the entry can be played.
 * OnCreateView loads a banner ad, wires the buttons, and runs FillList before setDefault, which
 * needs the list. Manual next and previous clicks, reset and a timed autoplay loop all move the
 * shared Current_index and then call SetWeekDays. SetWeekDays swaps the image and may call
 * Playsound, which rebuilds the shared MediaPlayer each time and starts it once prepared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;


using BabyLearn;
using BabyLearn.Resources.Lib;

using Newtonsoft.Json;

using Android.Gms.Ads;



namespace BabyLearn.Fragments
{
    public class WeekDays_Fragment : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// One player for every sound on this screen. It is replaced on each Playsound call and set
        /// to null in OnDestroy, which stops later playback.
        /// </summary>
        Android.Media.MediaPlayer player = new Android.Media.MediaPlayer();

        /// <summary>
        /// Entries from DaysOfWeek.json. Each Title must name a drawable, and each Sound1 must name
        /// a file under FdaysOfWeekSound/.
        /// </summary>
        private List<JsonWeek> list;

        private Button btn_autoplay;
        private Button btn_reset;
        private Button btn_Next;
        private Button btn_Pre;
        private Button btn_Play;
        /// <summary>
        /// Shows the day's picture. Clicking it replays the sound and spins it.
        /// </summary>
        private ImageButton btn_DaysOfWeek;

        /// <summary>
        /// Index into list. Manual navigation keeps it in 0..Count-1 by hiding Pre and Next at the
        /// ends.
        /// </summary>
        private int Current_index;
        private View view;
        protected AdView mAdView;
        /// <summary>
        /// Keeps the autoplay loop running while true.
        /// </summary>
        public bool startplay = false;
        /// <summary>
        /// Bumped on each autoplay start so that a loop left over from an earlier start exits after
        /// its delay.
        /// </summary>
        private int autoplayRun;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.view = inflater.Inflate(Resource.Layout.WeekDaysLayout, container, false);

            // Create an ad request.
            this.mAdView = view.FindViewById<AdView>(Resource.Id.adViewboard);
            var adRequest = new AdRequest.Builder()
                .Build();
            // Start loading the ad in the background.
            this.mAdView.LoadAd(adRequest);

            this.btn_reset = this.view.FindViewById<Button>(Resource.Id.btn_reset);
            this.btn_autoplay = this.view.FindViewById<Button>(Resource.Id.btn_autoplay);
            this.btn_Next = this.view.FindViewById<Button>(Resource.Id.btn_next);
            this.btn_Pre = this.view.FindViewById<Button>(Resource.Id.btn_pre);
            this.btn_Play = this.view.FindViewById<Button>(Resource.Id.btn_play);
            this.btn_DaysOfWeek = this.view.FindViewById<ImageButton>(Resource.Id.btn_days);
            
            this.btn_reset.Click += btn_reset_click;
            this.btn_autoplay.Click += btn_autoplay_click;
            this.btn_Next.Click += btn_Next_click;
            this.btn_Pre.Click += btn_Pre_click;
            this.btn_Play.Click += btn_Play_click;
            this.btn_DaysOfWeek.Click += btn_Play_img_click;

            // Starts in manual mode, with every control shown and enabled.
            bool showbuttons = true;
            this.btn_reset.Visibility = showbuttons ? ViewStates.Visible : ViewStates.Invisible;
            this.btn_Next.Enabled = showbuttons;
            this.btn_Pre.Enabled = showbuttons;
            this.btn_Play.Visibility = showbuttons ? ViewStates.Visible : ViewStates.Invisible;
            this.btn_DaysOfWeek.Enabled = showbuttons;
            // setDefault reads list, so FillList must run first.
            FillList();
            setDefault();
            return view;
        }


        /// <summary>
        /// Toggles autoplay. When already running, it restores the idle drawable and the manual
        /// controls. Otherwise it locks the manual controls and advances one day every 2 seconds,
        /// with sound, until startplay is cleared or a newer start takes over.
        /// </summary>
        private async void btn_autoplay_click(object sender, System.EventArgs e)
        {
            if (this.startplay )
            {
                var autobtnimg = this.Context.GetDrawable(Resource.Drawable.autoplay);
                this.btn_autoplay.Background = autobtnimg;

                this.startplay = false;

                bool showbuttons = true;
                this.btn_reset.Visibility = showbuttons ? ViewStates.Visible : ViewStates.Invisible;
                this.btn_Next.Enabled = showbuttons;
                this.btn_Pre.Enabled = showbuttons;
                this.btn_Play.Visibility = showbuttons ? ViewStates.Visible : ViewStates.Invisible;
                this.btn_DaysOfWeek.Enabled = showbuttons;
                return;
            }

            this.startplay = true;
            // The value captured here identifies this loop. A later start changes autoplayRun, so
            // this loop stops after its current delay instead of running alongside the new one.
            var run = ++this.autoplayRun;

            var autobtnimg1 = this.Context.GetDrawable(Resource.Drawable.autoplaySide);
            this.btn_autoplay.Background = autobtnimg1;

            bool showbuttons1 = false;
            this.btn_reset.Visibility = showbuttons1 ? ViewStates.Visible : ViewStates.Invisible;
            this.btn_Next.Enabled = showbuttons1;
            this.btn_Pre.Enabled = showbuttons1;
            this.btn_Play.Visibility = showbuttons1 ? ViewStates.Visible : ViewStates.Invisible;
            this.btn_DaysOfWeek.Enabled = showbuttons1;

            while (this.startplay)
            {
                await Task.Delay(2000);
                // Tested after waking, because a stop and restart may have happened during the
                // 2-second wait.
                if (run != this.autoplayRun)
                    break;

                this.Current_index++;
                this.btn_Pre.Visibility = ViewStates.Visible;
                // With 7 days, index 6 hides Next. The next tick gives 7, which wraps to 0, shows
                // Next and hides Pre, so autoplay repeats the week.
                if (this.Current_index == this.list.Count - 1)
                {
                    this.btn_Next.Visibility = ViewStates.Invisible;
                    this.btn_Pre.Visibility = ViewStates.Visible;
                }
                else if (this.Current_index > this.list.Count - 1)
                {
                    this.Current_index = 0;
                    this.btn_Next.Visibility = ViewStates.Visible;
                    this.btn_Pre.Visibility = ViewStates.Invisible;
                }
                this.SetWeekDays(true);
            }
        }

        /// <summary>
        /// Goes back to the first day with sound and clears startplay, so a running loop ends when
        /// it next tests the flag.
        /// </summary>
        private void btn_reset_click(object sender, System.EventArgs e)
        {
            this.Current_index = 0;
            var autobtnimg1 = this.Context.GetDrawable(Resource.Drawable.autoplay);
            this.btn_autoplay.Background = autobtnimg1;
            this.startplay = false;

            this.btn_Next.Visibility = ViewStates.Visible;
            this.btn_Pre.Visibility = ViewStates.Invisible;
            this.SetWeekDays(true);
        }

        /// <summary>
        /// The JSON is read in one go. Deserialization errors surface here during OnCreateView.
        /// </summary>
        private void FillList()
        {
            var json = new StreamReader(this.Resources.Assets.Open("DaysOfWeek.json")).ReadToEnd();
            
            this.list = JsonConvert.DeserializeObject<List<JsonWeek>>(json);
        }

        /// <summary>
        /// Opening state: the first day, Pre hidden, Next hidden too when there is only one entry,
        /// and no sound on entry.
        /// </summary>
        private void setDefault()
        {
            this.btn_Pre.Visibility = ViewStates.Invisible;
            this.btn_Next.Visibility = ViewStates.Visible;
            this.Current_index = 0;
            if (this.list.Count == 1)
            {
                this.btn_Next.Visibility = ViewStates.Invisible;
            }
            this.SetWeekDays(false);
        }

        /// <summary>
        /// Moves forward. Reaching the last entry hides Next, so clicks cannot pass Count-1.
        /// </summary>
        private void btn_Next_click(object sender, EventArgs eventArgs)
        {
            this.Current_index++;
            this.btn_Pre.Visibility = ViewStates.Visible;
            if (this.Current_index == this.list.Count - 1)
            {
                this.btn_Next.Visibility = ViewStates.Invisible;
            }
            this.SetWeekDays(true);
        }

        /// <summary>
        /// Moves back. Reaching 0 hides Pre, so clicks cannot go below zero.
        /// </summary>
        private void btn_Pre_click(object sender, EventArgs eventArgs)
        {
            this.Current_index--;
            this.btn_Next.Visibility = ViewStates.Visible;
            if (this.Current_index == 0)
            {
                this.btn_Pre.Visibility = ViewStates.Invisible;
            }
            this.SetWeekDays(true);
        }

        /// <summary>
        /// Finds the generated Resource.Drawable field whose name is the lowercased title and uses
        /// its int value as the image id. Example: a title of Monday needs a drawable field named
        /// monday. With no such field, GetField returns null and the GetValue call throws.
        /// </summary>
        public void SetWeekDays(bool withsound)
        {
            int imageresourceId = (int)typeof(Resource.Drawable).GetField(this.list[this.Current_index].Title.ToLower()).GetValue(null);
                this.btn_DaysOfWeek.SetImageResource(imageresourceId);

            if (withsound)
            {
                this.Playsound("FdaysOfWeekSound/", 1);
            }
        }

        /// <summary>
        /// One full turn over 1000 ms around the button's pivot, drawn only.
        /// </summary>
        private void RotateImage() 
        {
            var anim = new Android.Views.Animations.RotateAnimation(0, 360, this.btn_DaysOfWeek.PivotX, this.btn_DaysOfWeek.PivotY);
            anim.Duration = 1000;
            this.btn_DaysOfWeek.StartAnimation(anim);
        }

        /// <summary>
        /// Tapping the picture replays the current day's sound and spins the picture.
        /// </summary>
        private void btn_Play_img_click(object sender, EventArgs eventArgs)
        {
            this.Playsound("FdaysOfWeekSound/", 1);
            this.RotateImage();
        }

        private void btn_Play_click(object sender, EventArgs eventArgs)
        {
            this.Playsound("FdaysOfWeekSound/", 1);
        }


        /// <summary>
        /// Builds a new player for the current entry's sound under filepath (Sound1 for soundno 1,
        /// Sound2 for 2) and prepares it asynchronously. The old player is paused if playing and
        /// then disposed, so sounds never overlap. Each caught failure leaves a new, unused player
        /// for the next attempt.
        /// </summary>
        private void Playsound(String filepath, int soundno)
        {
            if (this.player != null)
            {
                if (player.IsPlaying)
                {
                    try
                    {
                        player.Pause();
                    }
                    catch
                    {
                        this.player = new Android.Media.MediaPlayer();
                    }
                }
                try
                {
                    if (startplay && !player.IsPlaying) {
                        player.Pause();
                    }
                    player.Dispose();
                    this.player = new Android.Media.MediaPlayer();
                    String Sound = "";
                    if (soundno == 1)
                    {
                        Sound = this.list[this.Current_index].Sound1.ToLower();
                    }
                    else if (soundno == 2)
                    {
                        Sound = this.list[this.Current_index].Sound2.ToLower();
                    }
                    // Assets live inside the package, so they are read through a descriptor with a
                    // start offset and length.
                    Android.Content.Res.AssetFileDescriptor afd = Android.App.Application.Context.Assets.OpenFd(filepath + Sound);

                    player.SetDataSource(afd.FileDescriptor, afd.StartOffset, afd.Length);
                    player.PrepareAsync();
                    // OnPlayerPrepared starts playback only if this player is still the current
                    // one.
                    player.Prepared += OnPlayerPrepared;
                }
                catch (Java.Lang.IllegalArgumentException ex)
                {
                    this.player = new Android.Media.MediaPlayer();
                    ex.PrintStackTrace();
                }
                catch (System.Security.SecurityException)
                {
                    this.player = new Android.Media.MediaPlayer();
                }
                catch (Java.Lang.IllegalStateException ex)
                {
                    this.player = new Android.Media.MediaPlayer();
                    ex.PrintStackTrace();
                }
                catch (System.IO.IOException)
                {
                    this.player = new Android.Media.MediaPlayer();
                }
            }
        }

        /// <summary>
        /// Keeps the banner ad paused while the fragment is paused.
        /// </summary>
        public override void OnPause()
        {
            if (this.mAdView != null)
            {
                this.mAdView.Pause();
            }
            base.OnPause();


        }

        public override void OnResume()
        {
            base.OnResume();
            if (this.mAdView != null)
            {
                this.mAdView.Resume();
            }

        }

        /// <summary>
        /// Destroys the banner, stops autoplay at its next check, and nulls the player so that
        /// Playsound becomes a no-op.
        /// </summary>
        public override void OnDestroy()
        {
            if (this.mAdView != null)
            {
                this.mAdView.Destroy();
            }
            this.startplay = false;
            this.player.Dispose();
            this.player = null;

            base.OnDestroy();
        }

        /// <summary>
        /// A player replaced before finishing its prepare is ignored, so only the newest request is
        /// heard.
        /// </summary>
        private void OnPlayerPrepared(object s, EventArgs e)
        {
            if (s == this.player)
                this.player.Start();
        }
    }
}

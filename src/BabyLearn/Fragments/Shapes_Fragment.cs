/*
 * Presents shape entries loaded from the Shapes.json asset one at a time on an image button, with
 * narration from the FshapesSounds folder. OnCreateView wires the controls, FillList loads the
 * entries and setDefault shows the first one without sound. Next, Pre, reset and an autoplay loop
 * all move the shared Current_index and then call SetShapes. SetShapes picks the image by
 * reflection on the entry's Title and can start Playsound. Autoplay steps every two seconds and
 * wraps to the first entry, guarded by startplay and the autoplayRun counter. The ad view and the
 * media player are paused, resumed or released with the fragment's lifecycle.
 */
using Android.OS;
using System.Collections.Generic;
using Android.Media;
using Android.App;
using Android.Widget;
using Android.Content;
using System.IO;
using System;
using Newtonsoft.Json;
using BabyLearn.Resources.Lib;
using Android.Graphics;
using Android.Views.Animations;
using System.Threading.Tasks;
using Android.Views;
using Java.Lang;
using Android.Gms.Ads;
using Android.Util;

namespace BabyLearn.Fragments
{
    public class Shapes_Fragment : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Disposed and recreated on each Playsound call and renewed after caught failures;
        /// OnDestroy leaves it null, which Playsound tests before use.
        /// </summary>
        MediaPlayer player = new MediaPlayer();
        /// <summary>
        /// Empty until FillList deserializes the asset into it; SetShapes reads the element at
        /// Current_index.
        /// </summary>
        List<JsonShape> list = new List<JsonShape>();
        Button btn_autoplay, btn_reset, btn_Next, btn_Pre, btn_Play;
        ImageButton btn_Shapes;
        /// <summary>
        /// Index of the shape being shown, shared by manual navigation, reset and the autoplay
        /// loop.
        /// </summary>
        int Current_index = 0;
        View view;

        protected AdView mAdView;

        /// <summary>
        /// Set while autoplay is active; the autoplay loop keeps going only while it is true.
        /// </summary>
        public bool startplay = false;
        /// <summary>
        /// Incremented on every autoplay start so an older loop can see it has been superseded.
        /// </summary>
        int autoplayRun;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.ShapesAndColor, container, false);

            // One ad request with default options is loaded each time the view is created.
            mAdView = view.FindViewById<AdView>(Resource.Id.adView);
            AdRequest adRequest = new AdRequest.Builder().Build();
            mAdView.LoadAd(adRequest);

            btn_reset = view.FindViewById<Button>(Resource.Id.btn_reset);
            btn_autoplay = view.FindViewById<Button>(Resource.Id.btn_autoplay);
            btn_Next = view.FindViewById<Button>(Resource.Id.btn_Next);
            btn_Pre = view.FindViewById<Button>(Resource.Id.btn_Pre);
            btn_Play = view.FindViewById<Button>(Resource.Id.btn_Play);
            btn_Shapes = view.FindViewById<ImageButton>(Resource.Id.imgbtn_ShapesAndColor);


            btn_reset.Click += btn_reset_click;
            btn_autoplay.Click += btn_autoplay_click;
            btn_Next.Click += btn_Next_click;
            btn_Pre.Click += btn_Pre_click;
            btn_Play.Click += btn_Play_click;
            btn_Shapes.Click += btn_Play_img_click;

            // Puts the controls in manual mode, with reset and play visible and navigation and the
            // image enabled; autoplay turns these off and stopping it turns them back on.
            var visi = true;
            btn_reset.Visibility = visi ? ViewStates.Visible : ViewStates.Invisible;
            btn_Next.Enabled = visi;
            btn_Pre.Enabled = visi;
            btn_Play.Visibility = visi ? ViewStates.Visible : ViewStates.Invisible;
            btn_Shapes.Enabled = visi;

            // FillList must come first, since setDefault ends in SetShapes, which indexes list.
            FillList();
            setDefault();
            return view;
        }

        
        /// <summary>
        /// Toggles autoplay. Stopping swaps back to the play icon and re-enables the manual
        /// controls. Starting increments autoplayRun, shows the pause icon and disables manual
        /// navigation so it can't move the index alongside the loop. Execution then reaches the
        /// loop, which ends immediately after a stop.
        /// </summary>
        private async void btn_autoplay_click(object sender, EventArgs e)
        {
            if (startplay)
            {
                
                var drawable = Context.GetDrawable(Resource.Drawable.Play);
                btn_autoplay.Background = drawable;
                startplay = false;
                var visi = true;
                btn_reset.Visibility = visi ? ViewStates.Visible : ViewStates.Invisible;
                btn_Next.Enabled = visi;
                btn_Pre.Enabled = visi;
                btn_Play.Visibility = visi ? ViewStates.Visible : ViewStates.Invisible;
                btn_Shapes.Enabled = visi;
            }
            else
            {
                startplay = true;
                autoplayRun++;

                var drawable = Context.GetDrawable(Resource.Drawable.pauseloop);
                btn_autoplay.Background = drawable;

                var visi = false;
                btn_reset.Visibility = visi ? ViewStates.Visible : ViewStates.Invisible;
                btn_Next.Enabled = visi;
                btn_Pre.Enabled = visi;
                btn_Play.Visibility = visi ? ViewStates.Visible : ViewStates.Invisible;
                btn_Shapes.Enabled = visi;

                
            }
            // Remembers which start this loop belongs to. A stop followed by a restart during the
            // two-second delay changes autoplayRun, so the old loop breaks instead of stepping the
            // index a second time.
            var run = autoplayRun;
            while (startplay)
            {
                await Task.Delay(2000);
                if (run != autoplayRun)
                    break;
                // With 8 entries, index 6 becomes 7 and Next is hidden for the last entry. Index 7
                // becomes 8, which is past the end, so it resets to 0 with Next shown and Pre
                // hidden.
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
                SetShapes(true);
            }
        }

        
        /// <summary>
        /// Goes back to the first shape and narrates it; clearing startplay lets a running autoplay
        /// loop stop at its next condition check.
        /// </summary>
        private void btn_reset_click(object sender, EventArgs e)
        {
            Current_index = 0;
            var drawable = Context.GetDrawable(Resource.Drawable.Play);
            btn_autoplay.Background = drawable;
            startplay = false;
            btn_Next.Visibility = ViewStates.Visible;
            btn_Pre.Visibility = ViewStates.Invisible;
            SetShapes(true);
        }
        /// <summary>
        /// Reads the Shapes.json asset to the end and deserializes it into JsonShape entries,
        /// replacing the empty list.
        /// </summary>
        void FillList()
        {
            using (StreamReader sr = new StreamReader(Resources.Assets.Open("Shapes.json")))
            {
                string json = sr.ReadToEnd();
                list = JsonConvert.DeserializeObject<List<JsonShape>>(json);
            }
        }
        /// <summary>
        /// Silently shows the first shape with Pre hidden; when the list holds one entry Next is
        /// hidden as well.
        /// </summary>
        void setDefault()
        {
            btn_Pre.Visibility = ViewStates.Invisible;
            btn_Next.Visibility = ViewStates.Visible;
            Current_index = 0;
            if (list.Count == 1)
            {
                btn_Next.Visibility = ViewStates.Invisible;
            }
            SetShapes(false);
        }
        /// <summary>
        /// Advances one entry, shows Pre and hides Next once the last index is reached, e.g. index
        /// 7 of 8 entries.
        /// </summary>
        void btn_Next_click(object sender, EventArgs eventArgs)
        {
            Current_index++;
            btn_Pre.Visibility = ViewStates.Visible;
            if (Current_index == (list.Count - 1))
            {
                btn_Next.Visibility = ViewStates.Invisible;
            }
            SetShapes(true);
        }
        /// <summary>
        /// Steps back one entry, shows Next and hides Pre when index 0 is reached.
        /// </summary>
        void btn_Pre_click(object sender, EventArgs eventArgs)
        {
            Current_index--;
            btn_Next.Visibility = ViewStates.Visible;
            if (Current_index == 0)
            {
                btn_Pre.Visibility = ViewStates.Invisible;
            }
            SetShapes(true);
        }
        /// <summary>
        /// The image id comes from the static Resource.Drawable field named as the lower-cased
        /// Title. A Title with no drawable of that name makes GetField return null, so GetValue
        /// throws.
        /// </summary>
        public void SetShapes(bool withsound)
        {
            int imageid = (int)typeof(Resource.Drawable).GetField(list[Current_index].Title.ToLower()).GetValue(null);
            btn_Shapes.SetImageResource(imageid);
            if (withsound)
            {
                // Narration is taken from the FshapesSounds asset folder using the entry's Sound1
                // name.
                Playsound("FshapesSounds/", 1);
            }
        }
        /// <summary>
        /// Rotates the image through 360 degrees in 1000 ms about its pivot, which by default is
        /// the view's center.
        /// </summary>
        void RotateImage()
        {
            Animation animation = new RotateAnimation(0f, 360f, btn_Shapes.PivotX, btn_Shapes.PivotY);
            animation.Duration = 1000;
            btn_Shapes.StartAnimation(animation);
        }
        /// <summary>
        /// Tapping the shape image both narrates the entry and spins it.
        /// </summary>
        void btn_Play_img_click(object sender, EventArgs eventArgs)
        {
            Playsound("FshapesSounds/", 1);
            RotateImage();
        }
        void btn_Play_click(object sender, EventArgs eventArgs)
        {
            Playsound("FshapesSounds/", 1);
        }

        /// <summary>
        /// Plays the current entry's sound from the asset folder filepath. It pauses any playback,
        /// disposes the old player and prepares a new one asynchronously, so only the most recent
        /// request is heard. soundno 1 means Sound1; any other value leaves the name empty so
        /// OnPlay opens just the folder path.
        /// </summary>
        void Playsound(string filepath, int soundno)
        {
            // A null player means OnDestroy has run, and nothing is played.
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
                        // A player whose pause throws is swapped for a new instance.
                        player = new MediaPlayer();
                    }
                }
                try
                {
                    if (startplay)
                    {
                        if (player.IsPlaying == false)
                        {
                            player.Pause();
                        }
                        
                    }
                    player.Dispose();
                    player = new MediaPlayer();
                    string soundname = "";
                    if (soundno == 1)
                    {
                        soundname = list[Current_index].Sound1.ToLower();
                    }
                    // The descriptor's start offset and length give SetDataSource the location of
                    // this sound's bytes within the package.
                    var descriptor = Android.App.Application.Context.Assets.OpenFd(filepath + soundname);
                    // Starts playback when preparation completes, but only if the sender is still
                    // the current player, so a player replaced by a newer call stays silent.
                    player.Prepared +=(s, e)=>
                    {
                        if (s == player)
                            player.Start();
                    };
                    player.SetDataSource(descriptor.FileDescriptor, descriptor.StartOffset, descriptor.Length);
                    player.PrepareAsync();
                    
                }
                catch (IllegalArgumentException p)
                {
                    // Every handler installs a new player so the next call can proceed; the sound
                    // requested by this call is not played.
                    player = new MediaPlayer();
                    p.PrintStackTrace();
                }
                catch (System.Security.SecurityException e)
                {
                    player = new MediaPlayer();
                }

                catch (IllegalStateException e)
                {
                    player = new MediaPlayer();
                    e.PrintStackTrace();
                }
                catch (System.IO.IOException e)
                {
                    player = new MediaPlayer();
                }
            }
        }

        /// <summary>
        /// Pauses ad work while the fragment is paused; OnResume resumes it after the base call.
        /// </summary>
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
            if (mAdView != null)
            {
                mAdView.Resume();
            }
        }

        /// <summary>
        /// Destroys the ad view, clears startplay so a waiting autoplay loop stops at its next
        /// check, and disposes the player. Leaving player null makes any later Playsound call do
        /// nothing.
        /// </summary>
        public override void OnDestroy()
        {
            if (mAdView != null)
            {
                mAdView.Destroy();
            }
            startplay = false;
            player.Dispose();
            player = null;
            base.OnDestroy();
        }
    }
}

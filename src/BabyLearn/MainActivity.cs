/*
 * Runs a single-activity learning app in which nine fragments are added once to one container and
 * navigation only hides one and shows another. OnCreate adds them all and leaves only the main
 * fragment visible. ShowFragment does each switch and pushes the previous fragment onto a local
 * stack that grows with the fragment manager's back stack, so the back button and the home item
 * can restore it. HideShow_Info_Home sets which toolbar items are visible for the shown fragment
 * and starts or pauses a looping background sound. The sound on/off setting is kept in shared
 * preferences as "1" or "0" and is read again before each playback.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using BabyLearn.Fragments;

namespace BabyLearn
{
    [Activity(Label = "@string/app_name",ScreenOrientation = ScreenOrientation.Portrait, MainLauncher = true, Icon = "@drawable/icon", LaunchMode = LaunchMode.SingleTask)]
    public class MainActivity : AppCompatActivity

    {
        Main_Fragment main_Fragment;
        Alphabet_Fragment alphabet_Fragment;
        Numbers_Fragment numbers_Fragment;
        WeekDays_Fragment weekDays_Fragment;
        YearSeasons_Fragment yearSeasons_Fragment;
        Months_Fragment months_Fragment;
        Colors_Fragment colors_Fragment;
        Shapes_Fragment shapes_Fragment;
        Info_Fragment info_Fragment;

        /// <summary>
        /// current_Fragment is the fragment now visible; each ShowFragment call pushes one entry
        /// here and one on the fragment manager back stack, so the two have the same depth when
        /// OnBackPressed pops them.
        /// </summary>
        Android.Support.V4.App.Fragment current_Fragment;
        Stack<Android.Support.V4.App.Fragment> mStackFragments;

         /// <summary>
         /// These are assigned only in OnCreateOptionsMenu, so HideShow_Info_Home and the sound
         /// item handler rely on the menu having been created first.
         /// </summary>
         IMenuItem v_Home, v_Info,v_Sound;
        /// <summary>
        /// This first instance is disposed and replaced by the first call to Playsound.
        /// </summary>
        MediaPlayer player = new MediaPlayer();

        protected override void OnCreate (Bundle bundle)
        {
            base.OnCreate (bundle);
            SetContentView(Resource.Layout.activity_main);

            // Each fragment is created once and kept for the activity's lifetime; later navigation
            // reuses these same instances.
            main_Fragment = new Main_Fragment();
            alphabet_Fragment = new Alphabet_Fragment();
            numbers_Fragment = new Numbers_Fragment();
            weekDays_Fragment = new WeekDays_Fragment();
            yearSeasons_Fragment = new YearSeasons_Fragment();
            months_Fragment = new Months_Fragment();
            colors_Fragment = new Colors_Fragment();
            shapes_Fragment = new Shapes_Fragment();
            info_Fragment = new Info_Fragment();
            mStackFragments = new Stack<Android.Support.V4.App.Fragment>();

            // All fragments go into one transaction without AddToBackStack, so the back stack
            // starts empty and back from the main screen leaves the activity.
            var transaction = SupportFragmentManager.BeginTransaction();

            // The tags given here are what OnCreateOptionsMenu and HideShow_Info_Home compare
            // against, so they must match those string literals.
            transaction.Add(Resource.Id.fragmentContainerLayout, info_Fragment, "info_Fragment");
            transaction.Hide(info_Fragment);

            transaction.Add(Resource.Id.fragmentContainerLayout, shapes_Fragment, "shapes_Fragment");
            transaction.Hide(shapes_Fragment);

            transaction.Add(Resource.Id.fragmentContainerLayout, colors_Fragment, "colors_Fragment");
            transaction.Hide(colors_Fragment);

            transaction.Add(Resource.Id.fragmentContainerLayout, months_Fragment, "months_Fragment");
            transaction.Hide(months_Fragment);

            transaction.Add(Resource.Id.fragmentContainerLayout,yearSeasons_Fragment , "yearSeasons_Fragment");
            transaction.Hide(yearSeasons_Fragment);

            transaction.Add(Resource.Id.fragmentContainerLayout, weekDays_Fragment, "weekDays_Fragment");
            transaction.Hide(weekDays_Fragment);

            transaction.Add(Resource.Id.fragmentContainerLayout, numbers_Fragment, "numbers_Fragment");
            transaction.Hide(numbers_Fragment);

            transaction.Add(Resource.Id.fragmentContainerLayout, alphabet_Fragment, "alphabet_Fragment");
            transaction.Hide(alphabet_Fragment);

            // main_Fragment is the only one added without a Hide call, so it is the one visible at
            // start.
            transaction.Add(Resource.Id.fragmentContainerLayout, main_Fragment, "main_Fragment");
            transaction.Commit();

            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.Title= "Baby Learn";

            // Kept in step with the transaction above, so the first ShowFragment hides
            // main_Fragment.
            current_Fragment = main_Fragment;
            
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The three items are looked up again on every inflation; the block below only adjusts
            // them when the main fragment is current, otherwise they keep their menu resource
            // defaults.
            MenuInflater.Inflate(Resource.Menu.home, menu);

            v_Sound = menu.FindItem(Resource.Id.v_Sound);
            v_Home = menu.FindItem(Resource.Id.v_Home);
            v_Info = menu.FindItem(Resource.Id.v_Info);

            //for only main fragment
            if (current_Fragment.Tag== "main_Fragment")
            {
                v_Info.SetVisible(true);
                v_Home.SetVisible(false);
                v_Sound.SetVisible(true);

                // Starts the looping sound if enabled, then clears each lesson fragment's
                // startplay flag.
                Playsound();
                StopAllAutoPlay();

                var sound_status = get_sound_state();
                // Any stored value other than null, empty or "0" counts as sound on, matching the
                // check in Playsound.
                if (!string.IsNullOrEmpty(sound_status) && sound_status != "0")
                {
                    v_Sound.SetIcon(Resource.Drawable.v_volume);
                }
                else
                {
                    v_Sound.SetIcon(Resource.Drawable.v_volumeoff);
                }
            }
            
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;

            switch (id)
            {
                // GetfragmentByName does not await in the main case, so ShowFragment finishes
                // first; ClearSupportFragmentManager then pops every entry. Example: main to
                // alphabet gives one entry, home adds a second, and both pops undo all
                // transactions back to the initial state with main visible.
                case Resource.Id.v_Home:
                    GetfragmentByName("main_Fragment");
                    ClearSupportFragmentManager();
                    break;
                case Resource.Id.v_Sound:
                     // Flips the stored state and the icon together, then pauses the player or
                     // rebuilds and restarts it.
                     var sound_status =  get_sound_state();
                    if (!string.IsNullOrEmpty(sound_status) && sound_status!="0")
                    {
                        v_Sound.SetIcon(Resource.Drawable.v_volumeoff);
                        set_sound_state("0");
                        StopPlaysound();
                    }
                    else
                    {
                        v_Sound.SetIcon(Resource.Drawable.v_volume);
                        set_sound_state("1");
                        Playsound();
                    }
                    break;
                case Resource.Id.v_Info:
                    GetfragmentByName("info_Fragment");
                    break;
            }

            return base.OnOptionsItemSelected (item);
        }

        /// <summary>
        /// Recurses once per stacked fragment, calling PopBackStack once for each so both stacks
        /// end empty.
        /// </summary>
        void ClearSupportFragmentManager() {
            if (mStackFragments.Count > 0)
            {
                mStackFragments.Pop();
                SupportFragmentManager.PopBackStack();
                ClearSupportFragmentManager();
            }

            current_Fragment = main_Fragment;
        }

       /// <summary>
       /// Unknown names fall through to the main fragment. Only the alphabet case awaits: the
       /// method returns to its caller at the await, and SetAlphabit2 runs 2000 ms later.
       /// </summary>
       public async void GetfragmentByName(string fragmentName) {
            switch (fragmentName)
            {
               case "info_Fragment":
                    ShowFragment(info_Fragment);
                    break;
                case "main_Fragment":
                    ShowFragment(main_Fragment);
                    break;
                case "alphabet_Fragment":
                    ShowFragment(alphabet_Fragment);
                    alphabet_Fragment.SetAlphabit(true);
                    await Task.Delay(2000);
                    alphabet_Fragment.SetAlphabit2(true);
                    break;
                case "numbers_Fragment":
                    ShowFragment(numbers_Fragment);
                    numbers_Fragment.SetNumbers(true);
                    break;
                case "weekDays_Fragment":
                    ShowFragment(weekDays_Fragment);
                    weekDays_Fragment.SetWeekDays(true);
                    break;
                case "yearSeasons_Fragment":
                    ShowFragment(yearSeasons_Fragment);
                    yearSeasons_Fragment.SetYearSeasons(true);
                    break;
                case "months_Fragment":
                    ShowFragment(months_Fragment);
                    months_Fragment.SetMonths(true);
                    break;
                case "shapes_Fragment":
                    ShowFragment(shapes_Fragment);
                    shapes_Fragment.SetShapes(true);
                    break;
                case "colors_Fragment":
                    ShowFragment(colors_Fragment);
                    colors_Fragment.SetColor(true);
                    break;
                default:
                    ShowFragment(main_Fragment);
                    break;
            }
        }

        /// <summary>
        /// Three menu states: info shows only home and pauses sound; main shows info and sound,
        /// plays the sound and stops autoplay; every other fragment shows info and home and pauses
        /// sound.
        /// </summary>
        void HideShow_Info_Home(Android.Support.V4.App.Fragment fragment) {
            if (fragment.Tag== "info_Fragment")
            {
                v_Info.SetVisible(false);
                v_Home.SetVisible(true);
                v_Sound.SetVisible(false);
                StopPlaysound();
            }
            else if (fragment.Tag == "main_Fragment")
            {
                v_Info.SetVisible(true);
                v_Home.SetVisible(false);
                v_Sound.SetVisible(true);
                Playsound();
                StopAllAutoPlay();
            }
            else {
                v_Info.SetVisible(true);
                v_Home.SetVisible(true);
                v_Sound.SetVisible(false);
                StopPlaysound();
            }
        }

        void StopAllAutoPlay() {
            alphabet_Fragment.startplay = false;
            numbers_Fragment.startplay = false;
            weekDays_Fragment.startplay = false;
            yearSeasons_Fragment.startplay = false;
            months_Fragment.startplay = false;
            shapes_Fragment.startplay = false;
            colors_Fragment.startplay = false;
        }

        /// <summary>
        /// Showing the fragment that is already current still pushes an entry, so back then stays
        /// on the same fragment once.
        /// </summary>
        void ShowFragment(Android.Support.V4.App.Fragment fragment)
        {
            HideShow_Info_Home(fragment);

            var transaction = SupportFragmentManager.BeginTransaction();
            // The four animations are for enter, exit, and the reverse pair used when this entry
            // is popped.
            transaction.SetCustomAnimations(Resource.Animation.slide_in_left, Resource.Animation.slide_out_left, Resource.Animation.slide_in_right, Resource.Animation.slide_out_right);

            transaction.Hide(current_Fragment);
            transaction.Show(fragment);
            transaction.AddToBackStack(null);
            transaction.Commit();

            mStackFragments.Push(current_Fragment);
            current_Fragment = fragment;
        }

        /// <summary>
        /// One back press undoes one ShowFragment: the fragment manager reverses its hide and show,
        /// and the popped local entry becomes current so the menu is set for it.
        /// </summary>
        public override void OnBackPressed()
        {
            if (SupportFragmentManager.BackStackEntryCount > 0)
            {
                SupportFragmentManager.PopBackStack();
                current_Fragment = mStackFragments.Pop();
                HideShow_Info_Home(current_Fragment);
            }
            else
            {
                // With no entries left the default back behaviour runs and the looping sound is
                // paused.
                base.OnBackPressed();
                StopPlaysound();
            }
        }

        /// <summary>
        /// Every call disposes the old player and builds a new looping one from the start.mp3
        /// asset, so repeated calls restart the sound from the beginning.
        /// </summary>
        void Playsound() {
            var sound_status = get_sound_state();
            if (!string.IsNullOrEmpty(sound_status) && sound_status != "0")
            {
                if (player != null)
                {
                    try
                    {
                        player.Dispose();
                        player = new MediaPlayer();
                        player.Looping = true;
                        string Filename = "start.mp3";
                        string filePath = "start/";
                        AssetFileDescriptor afd = Application.Context.Assets.OpenFd(filePath + Filename);
                        player.SetDataSource(afd.FileDescriptor, afd.StartOffset, afd.Length);
                        player.PrepareAsync();
                        // The handler is attached after PrepareAsync and starts playback only if
                        // the sender is still the current player.
                        player.Prepared += (s, e) =>
                        {
                            if (s == player)
                                player.Start();
                        };
                    }
                    catch (Java.Lang.IllegalArgumentException e)
                    {
                        e.PrintStackTrace();
                    }
                    catch (System.Security.SecurityException)
                    {
                    }
                    catch (Java.Lang.IllegalStateException e)
                    {
                        e.PrintStackTrace();
                    }
                    catch (System.IO.IOException)
                    {
                    }
                }
            }
        }
        /// <summary>
        /// Pause keeps the player's position, but the next Playsound replaces the player and starts
        /// from the beginning anyway.
        /// </summary>
        void StopPlaysound() {
            if (player != null && player.IsPlaying)
            {
                player.Pause();
            }
        }
       
        /// <summary>
        /// Static, so it reads and writes through Application.Context rather than this activity;
        /// Commit writes the value before returning.
        /// </summary>
        public static void set_sound_state(string state)
        {
            var prefs = Application.Context.GetSharedPreferences("main_dt", FileCreationMode.Private);
            var edit = prefs.Edit();
            edit.PutString("sound_state", state);
            edit.Commit();
        }

        public string get_sound_state()
        {
            var prefs = Application.Context.GetSharedPreferences("main_dt", FileCreationMode.Private);
            // A missing key returns "1", so sound counts as on until the user turns it off.
            return prefs.GetString("sound_state", "1");
        }
    }       
}

using Android.App;
using Android.Gms.Ads;

namespace BabyLearn.Tests
{
    public class MainMenuTests : PhoneTest
    {
        /// <summary>
        /// Both store links end in this path: the market link uses it alone, and the web links put
        /// play.google.com/store/apps/ before it.
        /// </summary>
        const string StorePage = "details?id=com.peltavia.babylearn";

        [Fact]
        public void ShareAppStartsAChooserWithTheTextAndStoreLink()
        {
            var screen = Do("tap btnShareApp");

            Assert.Contains("started: android.intent.action.CHOOSER intent=[android.intent.action.SEND text/plain " +
                "subject=\"Share App Baby Learn\" text=\"Simple App to teach your child the basic learning (alphabet, numbers, colors, shapes, etc) " +
                $"https://play.google.com/store/apps/{StorePage}\"] title=\"Share App Baby Learn\"\n", screen);
        }

        [Fact]
        public void GiveStarsOpensTheStoreAppElseTheStorePage()
        {
            var browser = Do("tap btnGiveStars");
            // Setting StoreInstalled between the two taps makes the second tap open the market
            // link, while the first tap, before it, gets the http page.
            Application.Current.StoreInstalled = true;
            var store = Do("tap btnGiveStars");

            Assert.Contains($"started: android.intent.action.VIEW http://play.google.com/store/apps/{StorePage}\n", browser);
            Assert.EndsWith($"started: android.intent.action.VIEW market://{StorePage}\n", store);
        }

        [Fact]
        public void EachBannerIsRequestedOnceAtLaunch()
        {
            var screens = new List<string>();
            foreach (var button in new[] { "btnAlphabet", "btnNumbers", "btnWeekDays", "btnYearSeasons", "btnMonths", "btnColors", "btnShapes" })
            {
                screens.Add(Do("tap " + button));
                Phone.Do("back");
            }
            screens.Add(Do("menu v_Info"));

            // The phone prints an AdView's request count, so every lesson screen and Info must
            // show exactly one request for its banner.
            Assert.All(screens, screen => Assert.Contains(" AdView requests=1\n", screen));
        }

        [Fact]
        public void InterstitialIsShownBeforeALessonOnceFilledThenRequestedAgain()
        {
            var ad = InterstitialAd.Last;
            Do("tap btnNumbers", "back");
            var shownUnfilled = ad.Shown;
            ad.Fill();
            var screen = Do("tap btnNumbers");

            Assert.Equal("ca-app-pub-3940256099942544/1033173712", ad.AdUnitId);
            Assert.Equal(0, shownUnfilled);
            Assert.Equal(1, ad.Shown);
            // There are two requests: the one at launch and one more after the ad was shown.
            Assert.Equal(2, ad.Requests);
            Assert.Contains("screen: numbers_Fragment\n", screen);
        }
    }
}

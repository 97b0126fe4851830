/*
 * Follows the app's moves between the main menu, each lesson and Info, made through taps, menu
 * items and the back key. It checks the title line with its visible menu items, the fragment tag
 * shown, and whether the looping start music plays. One test launches a second phone on the same
 * data folder to see the sound switch survive a restart.
 */
namespace BabyLearn.Tests
{
    public class NavigationTests : PhoneTest
    {
        /// <summary>
        /// This is the line the phone prints while the looping start music plays, so its absence
        /// means the music is stopped.
        /// </summary>
        const string Music = "sound: start/start.mp3 (looping)";

        [Theory]
        [InlineData("btnAlphabet", "alphabet_Fragment", "btn_Alphabit ImageButton image=a", "FalphabitSound/a.mp3")]
        [InlineData("btnNumbers", "numbers_Fragment", "btn_Numbers ImageButton image=one", "FnumbersSound/one.mp3")]
        [InlineData("btnWeekDays", "weekDays_Fragment", "btn_days ImageButton image=monday", "FdaysOfWeekSound/monday.mp3")]
        [InlineData("btnYearSeasons", "yearSeasons_Fragment", "btn_YearSeasons ImageButton image=winter", "FyearSeasonsSound/winter.mp3")]
        [InlineData("btnMonths", "months_Fragment", "imgbtn_Months ImageButton image=january", "FmonthesOfYear/january.mp3")]
        [InlineData("btnColors", "colors_Fragment", "btn_color Button color=#FF0000\n  txt_color TextView \"Red\"", "FcolorSound/red.mp3")]
        [InlineData("btnShapes", "shapes_Fragment", "imgbtn_ShapesAndColor ImageButton image=circle", "FshapesSounds/circle.mp3")]
        public void LessonOpensOnItsFirstItemSpoken(string button, string tag, string item, string sound)
        {
            var screen = Do("tap " + button);

            // On a lesson the menu holds only Home and Info, and the first view line is the item.
            // For Colors the colour button comes first, with red as #FF0000, followed by the
            // name's text line.
            Assert.StartsWith($"== Baby Learn | menu: v_Home v_Info\nscreen: {tag}\n  {item}\n", screen);
            Assert.Contains($"sound: {sound}\n", screen);
            Assert.DoesNotContain(Music, screen);
        }

        [Fact]
        public void SoundSwitchIsFollowedAndKeptAcrossARestart()
        {
            // v_Sound turns the sound off, and the menu then shows that item with its v_volumeoff
            // icon in brackets.
            var off = Do("menu v_Sound");
            // A new phone on the same Data folder launches the app again, so the off setting must
            // come from the saved data.
            var phone = new Device.Phone(Data);
            var relaunched = phone.Screen();
            var on = phone.Do("menu v_Sound");

            Assert.Contains("menu: v_Info v_Sound[v_volumeoff]\n", off);
            Assert.DoesNotContain(Music, off);
            Assert.Contains("menu: v_Info v_Sound[v_volumeoff]\n", relaunched);
            Assert.DoesNotContain(Music, relaunched);
            Assert.Contains("menu: v_Info v_Sound[v_volume]\n", on);
            Assert.Contains(Music, on);
        }

        [Fact]
        public void InfoShowsItsTextWithOnlyHome()
        {
            var screen = Do("menu v_Info");

            Assert.StartsWith("== Baby Learn | menu: v_Home\nscreen: info_Fragment\n  TextView \"Baby Learn teaches", screen);
            Assert.DoesNotContain(Music, screen);
        }

        [Fact]
        public void HomeFromDeepStopsAutoplayAndEmptiesTheBackStack()
        {
            // The 4500 ms wait is long enough for autoplay starting from One to pass Two and reach
            // Three. No three.mp3 on that screen therefore means Home stopped it.
            var home = Do("tap btnNumbers", "tap btn_Autoplay", "menu v_Info", "menu v_Home", "wait 4500");
            // A single back from the main menu closes the app, so neither Numbers nor Info was
            // left on the back stack.
            var back = Phone.Do("back");

            Assert.StartsWith("== Baby Learn | menu: v_Info v_Sound[v_volume]\nscreen: main_Fragment\n", home);
            Assert.Contains(Music, home);
            Assert.DoesNotContain("FnumbersSound/three.mp3", home);
            Assert.Contains("closed\n", back);
        }

        [Fact]
        public void BackReturnsToThePreviousScreenThenCloses()
        {
            // Back from Info returns to Colors, the screen that Info was opened from.
            var info = Do("tap btnColors", "menu v_Info", "back");
            var main = Phone.Do("back");
            var closed = Phone.Do("back");

            Assert.Contains("screen: colors_Fragment\n", info);
            Assert.Contains("screen: main_Fragment\n", main);
            Assert.Contains(Music, main);
            Assert.Contains("closed\n", closed);
            Assert.DoesNotContain(Music, closed);
        }
    }
}

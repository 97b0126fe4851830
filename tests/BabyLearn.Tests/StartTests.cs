/*
 * Checks the screen printed at launch, before any command: the title, the menu with the sound
 * item's v_volume icon, the main_Fragment buttons, and the looping start music as the last line.
 */
namespace BabyLearn.Tests
{
    public class StartTests : PhoneTest
    {
        [Fact]
        public void LaunchShowsTheMainMenuWithItsMusic()
        {
            var screen = Phone.Screen();

            Assert.StartsWith("== Baby Learn | menu: v_Info v_Sound[v_volume]\nscreen: main_Fragment\n", screen);
            Assert.Contains("  btnAlphabet Button \"Alphabet\"\n", screen);
            Assert.Contains("  btnGiveStars Button \"Give Stars\"\n", screen);
            Assert.EndsWith("sound: start/start.mp3 (looping)\n", screen);
        }
    }
}

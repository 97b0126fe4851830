/*
 * Drives each lesson screen the way a user would, tapping its buttons and letting time pass, and
 * checks the printed screen: which item is shown, which sound line appears, and which buttons are
 * hidden or disabled. Most tests are theories fed by Lesson.All, so they run once for each of the
 * seven lessons, using that lesson's ids, items and sound folder. Each test starts from a freshly
 * launched app on the main menu. Do returns only the last command's screen, and a non-looping
 * sound line appears only on the screen of the command that started it.
 */
namespace BabyLearn.Tests
{
    public class LessonTests : PhoneTest
    {
        [Theory]
        [MemberData(nameof(Lesson.All), MemberType = typeof(Lesson))]
        public void NextAndPreviousSayEachItemUpToTheEnds(Lesson lesson)
        {
            // Opening the lesson shows item 0. The loop then taps Next Count - 1 times, so for
            // Year Seasons (Count 4) it checks Spring, Summer and Autumn, each on the screen of
            // its own tap and with its own sound.
            var screen = Do("tap " + lesson.Button);
            for (var i = 1; i < lesson.Count; i++)
            {
                screen = Phone.Do("tap " + lesson.Next);
                Assert.Contains($"  {lesson.Shows(i)}\n", screen);
                Assert.Contains($"sound: {lesson.Sound(i)}\n", screen);
            }
            // This is one more Next on the last item. The button is hidden there, so the phone
            // ignores the tap and reports that ahead of the screen.
            var ignored = Phone.Do("tap " + lesson.Next);
            // The loop runs Count - 1 times, with i going from Count - 2 down to 0, which walks
            // back exactly to item 0.
            for (var i = lesson.Count - 2; i >= 0; i--)
                screen = Phone.Do("tap " + lesson.Pre);

            Assert.Contains($"  {lesson.Next} Button \"Next\" hidden\n", ignored);
            Assert.StartsWith($"ignored: {lesson.Next} is hidden\n", ignored);
            Assert.Contains($"  {lesson.Shows(0)}\n", screen);
            Assert.Contains($"sound: {lesson.Sound(0)}\n", screen);
            Assert.Contains($"  {lesson.Pre} Button \"Previous\" hidden\n", screen);
            Assert.Contains($"  {lesson.Next} Button \"Next\"\n", screen);
        }

        [Fact]
        public void AlphabetSaysTheObjectWordAfterTheLetterAndPlay2RepeatsIt()
        {
            // The letter's own sound starts with the tap. The object word for A comes later, so
            // the 2300 ms wait lets it start and show on the wait's screen.
            var word = Do("tap btnAlphabet", "wait 2300");
            // A screen lists only the sounds its command started, so ball.mp3 on this last screen
            // was started by the Play2 tap and not by the Next before it.
            var again = Do("tap btn_Next", "tap btn_Play2");

            Assert.Contains("sound: FalphabitObjects/apple.mp3\n", word);
            Assert.Contains("sound: FalphabitObjects/ball.mp3\n", again);
        }

        [Theory]
        [MemberData(nameof(Lesson.All), MemberType = typeof(Lesson))]
        public void PlayAndThePictureSayTheItemAgain(Lesson lesson)
        {
            var play = Do("tap " + lesson.Button, "tap " + lesson.Play);
            var picture = Phone.Do("tap " + lesson.Picture);

            // EndsWith makes the item's sound the last line, so Play starts no other sound and no
            // activity after it.
            Assert.EndsWith($"\nsound: {lesson.Sound(0)}\n", play);
            // Rotating shows only on the screen of the tap, because the phone clears every view's
            // animation after printing a screen.
            Assert.Matches($"  {lesson.Picture} .* rotating\n", picture);
            Assert.EndsWith($"\nsound: {lesson.Sound(0)}\n", picture);
        }

        [Theory]
        [MemberData(nameof(Lesson.All), MemberType = typeof(Lesson))]
        public void ResetGoesBackToTheFirstItem(Lesson lesson)
        {
            // Two Next taps leave item 2 before Reset, so a return to item 0 shows that Reset
            // jumps back rather than stepping back once.
            var screen = Do("tap " + lesson.Button, "tap " + lesson.Next, "tap " + lesson.Next, "tap " + lesson.Reset);

            Assert.Contains($"  {lesson.Shows(0)}\n", screen);
            Assert.Contains($"sound: {lesson.Sound(0)}\n", screen);
            Assert.Contains($"  {lesson.Pre} Button \"Previous\" hidden\n", screen);
            // The background is the Autoplay button's drawable name, and Idle is the lesson's
            // stopped look, e.g. autoplay for Numbers or play for Alphabet.
            Assert.Contains($"  {lesson.Autoplay} Button \"Auto Play\" background={lesson.Idle}\n", screen);
        }

        // Started on the item before the last: the last item, then the first again, each spoken, with the
        // other buttons out of reach meanwhile; tapped again, it gives them back.
        [Theory]
        [MemberData(nameof(Lesson.All), MemberType = typeof(Lesson))]
        public void AutoplayGoesOnEveryTwoSecondsAndWraps(Lesson lesson)
        {
            Do("tap " + lesson.Button);
            // Count - 2 Next taps leave the item before the last, e.g. item 8 (Nine) of Numbers'
            // ten items.
            for (var i = 0; i < lesson.Count - 2; i++)
                Phone.Do("tap " + lesson.Next);
            var running = Phone.Do("tap " + lesson.Autoplay);
            var last = Phone.Do("wait 2300");
            // The waits add up: for Numbers these screens come 2300 and 4300 ms after Autoplay,
            // and for Alphabet, whose Step is 4000, 2300 and 6300 ms after.
            var first = Phone.Do($"wait {lesson.Step}");
            var stopped = Phone.Do("tap " + lesson.Autoplay);

            Assert.Contains($"  {lesson.Autoplay} Button \"Auto Play\" background={lesson.Running}\n", running);
            Assert.Contains($"  {lesson.Reset} Button \"Reset\" hidden\n", running);
            Assert.Contains($"  {lesson.Play} Button \"Play\" hidden\n", running);
            Assert.Contains($"  {lesson.Pre} Button \"Previous\" disabled\n", running);
            Assert.Contains($"  {lesson.Next} Button \"Next\" disabled\n", running);
            Assert.Matches($"  {lesson.Picture} .* disabled\n", running);
            Assert.Contains(lesson.Shows(lesson.Count - 1), last);
            Assert.Contains($"sound: {lesson.Sound(lesson.Count - 1)}\n", last);
            // On the last item Next is both hidden and disabled. After the wrap to item 0,
            // Previous is in the same state.
            Assert.Contains($"  {lesson.Next} Button \"Next\" hidden disabled\n", last);
            Assert.Contains(lesson.Shows(0), first);
            Assert.Contains($"sound: {lesson.Sound(0)}", first);
            Assert.Contains($"  {lesson.Pre} Button \"Previous\" hidden disabled\n", first);
            Assert.Contains($"  {lesson.Autoplay} Button \"Auto Play\" background={lesson.Idle}\n", stopped);
            // Stopped on item 0, Next and Play are back to plain, with no hidden or disabled flag.
            Assert.Contains($"  {lesson.Next} Button \"Next\"\n", stopped);
            Assert.Contains($"  {lesson.Play} Button \"Play\"\n", stopped);
        }

        // Off and on again within its two seconds: the first run ends, and autoplay keeps one pace.
        [Theory]
        [MemberData(nameof(Lesson.All), MemberType = typeof(Lesson))]
        public void AutoplayRestartedAtOnceStepsOneItemAtATime(Lesson lesson)
        {
            // The three taps turn autoplay on, off and on again. After 2300 ms the item may have
            // moved only one step, to item 1.
            var screen = Do("tap " + lesson.Button, "tap " + lesson.Autoplay, "tap " + lesson.Autoplay, "tap " + lesson.Autoplay, "wait 2300");

            Assert.Contains(lesson.Shows(1), screen);
            Assert.Contains($"sound: {lesson.Sound(1)}\n", screen);
        }

        // Home stops autoplay; closing the app then releases the lesson, which says nothing more.
        [Theory]
        [MemberData(nameof(Lesson.All), MemberType = typeof(Lesson))]
        public void ClosedAppSaysNothingMore(Lesson lesson)
        {
            var closed = Do("tap " + lesson.Button, "tap " + lesson.Autoplay, "menu v_Home", "back", "wait 2300");

            // EndsWith closed means the wait's screen holds no sound line and no started line, so
            // neither a lesson sound nor the looping menu music plays.
            Assert.EndsWith("closed\n", closed);
        }

        [Fact]
        public void StoppedAutoplayMovesNoMore()
        {
            // Numbers autoplay is turned on and off at once. The first wait then passes the time
            // when it would have stepped.
            var stopped = Do("tap btnNumbers", "tap btn_Autoplay", "tap btn_Autoplay", "wait 2300");
            var later = Phone.Do("wait 2300");

            // StartsWith(later, stopped) requires the first screen to begin with the whole second
            // one, so no view changed during the second wait, which also started no sound.
            Assert.StartsWith(later, stopped);
            Assert.DoesNotContain("sound:", later);
        }
    }
}

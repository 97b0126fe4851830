/*
 * Describes each lesson for the theory tests as a Lesson record. It turns the lesson's
 * space-separated Items into the screen line and the sound path that the phone prints for the item
 * at a given index. All wraps each record in a one-element object array, the form MemberData
 * expects, so every theory over it runs seven times. Step defaults to 2000 ms, and only Alphabet
 * sets 4000.
 */
namespace BabyLearn.Tests
{
    // The seven lessons as the main menu opens them: their ids, items, sound folder, autoplay drawables,
    // and the time autoplay takes for one item.
    public record Lesson(string Button, string Picture, string Pre, string Next, string Play, string Reset, string Autoplay,
        string Folder, string Items, string Idle, string Running, int Step = 2000)
    {
        /// <summary>
        /// The ids keep each lesson's own spelling and case (btn_Reset in Numbers, btn_reset in
        /// Alphabet), because the phone matches view names exactly.
        /// </summary>
        public static IEnumerable<object[]> All => new[]
        {
            new Lesson("btnAlphabet", "btn_Alphabit", "btn_Pre", "btn_Next", "btn_Play", "btn_reset", "btn_autoplay", "FalphabitSound",
                "A B C D E F G H I J K L M N O P Q R S T U V W X Y Z", "play", "playp", 4000),
            new Lesson("btnNumbers", "btn_Numbers", "btn_Pre", "btn_Next", "btn_Play", "btn_Reset", "btn_Autoplay", "FnumbersSound",
                "One Two Three Four Five Six Seven Eight Nine Ten", "autoplay", "autoplay_stop"),
            new Lesson("btnWeekDays", "btn_days", "btn_pre", "btn_next", "btn_play", "btn_reset", "btn_autoplay", "FdaysOfWeekSound",
                "Monday Tuesday Wednesday Thursday Friday Saturday Sunday", "autoplay", "autoplaySide"),
            new Lesson("btnYearSeasons", "btn_YearSeasons", "btn_Pre", "btn_Next", "btn_Play", "btn_Reset", "btn_Autoplay", "FyearSeasonsSound",
                "Winter Spring Summer Autumn", "autoplay", "autoplay_stop"),
            new Lesson("btnMonths", "imgbtn_Months", "btn_Pre", "btn_Next", "btn_Play", "btn_reset", "btn_autoplay", "FmonthesOfYear",
                "January February March April May June July August September October November December", "Play", "pauseloop"),
            new Lesson("btnColors", "btn_color", "btn_pre", "btn_next", "btn_play", "btn_reset", "btn_autoplay", "FcolorSound",
                "Red Green Blue Yellow Orange Purple Pink Brown Black White", "autoplay", "autoplaySide"),
            new Lesson("btnShapes", "imgbtn_ShapesAndColor", "btn_Pre", "btn_Next", "btn_Play", "btn_reset", "btn_autoplay", "FshapesSounds",
                "Circle Square Triangle Rectangle Star Heart", "Play", "pauseloop"),
        }.Select(lesson => new object[] { lesson });

        /// <summary>
        /// Count is the number of space-separated items, e.g. 4 for Year Seasons. Indexes 0 to
        /// Count - 1 are valid for Shows and Sound.
        /// </summary>
        public int Count => Items.Split(' ').Length;

        // The screen's line for the item: its picture, or in Colors its name.
        public string Shows(int i) => Picture == "btn_color"
            ? $"txt_color TextView \"{Items.Split(' ')[i]}\""
            : $"{Picture} ImageButton image={Items.Split(' ')[i].ToLower()}";

        /// <summary>
        /// The item is lower-cased for the file name, e.g. Numbers' Sound(2) is
        /// FnumbersSound/three.mp3. Shows lower-cases image names too, but Colors keeps the case as
        /// displayed text, e.g. Shows(0) is txt_color TextView "Red".
        /// </summary>
        public string Sound(int i) => $"{Folder}/{Items.Split(' ')[i].ToLower()}.mp3";
    }
}

using Device;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BabyLearn.Tests
{
    // Each test launches BabyLearn on the phone, as `dotnet run --project stubs/Device` does, with its own data folder.
    public abstract class PhoneTest : IDisposable
    {
        /// <summary>
        /// Each test starts with an empty temp folder, deleted with its contents on Dispose. Tests
        /// run one at a time because Application.Current and InterstitialAd.Last are shared.
        /// </summary>
        protected readonly string Data = Directory.CreateTempSubdirectory("babylearn").FullName;
        protected readonly Phone Phone;

        // A test blocks its pool thread while the phone waits; the timers behind the app's delays need others.
        static PhoneTest() => ThreadPool.SetMinThreads(8, 8);

        protected PhoneTest() { Phone = new Phone(Data); }

        // Runs the commands and returns the last screen.
        protected string Do(params string[] commands)
        {
            var screen = "";
            foreach (var command in commands)
                screen = Phone.Do(command);
            return screen;
        }

        public void Dispose() => Directory.Delete(Data, true);
    }
}

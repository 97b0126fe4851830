// Stand-in for Android.OS: Bundle, and the main thread's looper. The phone's thread is the app's main
// thread: work posted to it (await continuations, MediaPlayer.Prepared) is queued and run by the phone
// after each input and while it waits.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

namespace Android.OS
{
    /// <summary>
    /// Bundle holds nothing here, unlike Android's, which stores keyed values.
    /// </summary>
    public class Bundle { }

    internal class Looper : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue = new();

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

        // Runs the action on the main thread, then what it queued.
        internal void Run(Action action) => Loop(action, 0);

        // Lets that many milliseconds pass on the main thread, running what comes due.
        internal void Wait(int milliseconds) => Loop(null, milliseconds);

        void Loop(Action action, int milliseconds)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            try
            {
                action?.Invoke();
                var clock = Stopwatch.StartNew();
                while (true)
                {
                    var left = (int)Math.Max(0, milliseconds - clock.ElapsedMilliseconds);
                    if (!queue.TryTake(out var work, left))
                        break;
                    work.callback(work.state);
                }
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }
    }
}

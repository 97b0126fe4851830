// Stand-in for Android.Media.MediaPlayer. It decodes nothing: a started player counts as playing
// until it is paused or disposed; the phone shows each start.
using System;
using Android.App;
using Java.IO;

namespace Android.Media
{
    public class MediaPlayer : IDisposable
    {
        public event EventHandler Prepared;

        internal string Source;

        public bool Looping { get; set; }
        public bool IsPlaying { get; private set; }

        public void SetDataSource(FileDescriptor fd, long offset, long length) => Source = fd.Path;

        // Prepared is raised on the main thread once the caller is done.
        public void PrepareAsync()
        {
            if (Source == null)
                throw new Java.Lang.IllegalStateException("PrepareAsync called with no data source");
            Application.Current.MainLooper.Post(_ => Prepared?.Invoke(this, EventArgs.Empty), null);
        }

        public void Start()
        {
            IsPlaying = true;
            Application.Current.Players.Add(this);
        }

        public void Pause() => IsPlaying = false;

        public void Dispose() => IsPlaying = false;
    }
}

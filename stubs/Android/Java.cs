// Stand-in for the Java exceptions of Xamarin.Android (Java.Lang, Java.IO) and for Android.Util and
// Android.Runtime: only the types that BabyLearn names.
using System;

namespace Java.Lang
{
    public class Throwable : System.Exception
    {
        public Throwable(string message) : base(message) { }
        public void PrintStackTrace() => Console.Error.WriteLine(this);
    }
    public class Exception : Throwable { public Exception(string message) : base(message) { } }
    public class RuntimeException : Exception { public RuntimeException(string message) : base(message) { } }
    public class IllegalArgumentException : RuntimeException { public IllegalArgumentException(string message) : base(message) { } }
    public class IllegalStateException : RuntimeException { public IllegalStateException(string message) : base(message) { } }
    public class SecurityException : RuntimeException { public SecurityException(string message) : base(message) { } }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception { public IOException(string message) : base(message) { } }
    public class FileNotFoundException : IOException { public FileNotFoundException(string message) : base(message) { } }

    /// <summary>
    /// This stub's FileDescriptor holds only a file path, which MediaPlayer.SetDataSource keeps as
    /// the sound's name. Java's FileDescriptor wraps an open file handle and has no path.
    /// </summary>
    public class FileDescriptor
    {
        internal readonly string Path;
        internal FileDescriptor(string path) { Path = path; }
    }
}

namespace Android.Util
{
    public class AndroidRuntimeException : Java.Lang.RuntimeException { public AndroidRuntimeException(string message) : base(message) { } }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public bool IsApplication { get; set; }
    }
}

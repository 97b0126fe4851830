// Stand-in for Plugin.Share: sharing starts an ACTION_SEND chooser through the application context.
using System.Threading.Tasks;
using Android.Content;
using Plugin.Share.Abstractions;

namespace Plugin.Share.Abstractions
{
    public class ShareMessage
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
    }

    public interface IShare
    {
        /// <summary>
        /// Only Share is declared here, with no options argument, whereas Plugin.Share's IShare
        /// also has browser and clipboard members.
        /// </summary>
        Task<bool> Share(ShareMessage message);
    }
}

namespace Plugin.Share
{
    public static class CrossShare
    {
        public static IShare Current { get; } = new ShareImplementation();
    }

    class ShareImplementation : IShare
    {
        public Task<bool> Share(ShareMessage message)
        {
            var send = new Intent(Intent.ActionSend).SetType("text/plain")
                .PutExtra(Intent.ExtraSubject, message.Title)
                .PutExtra(Intent.ExtraText, string.Join(" ", message.Text?.Trim(), message.Url));
            var chooser = Intent.CreateChooser(send, message.Title).AddFlags(ActivityFlags.NewTask);
            Android.App.Application.Context.StartActivity(chooser);
            return Task.FromResult(true);
        }
    }
}

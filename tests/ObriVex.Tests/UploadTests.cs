using System.Reflection;
using Android.App;
using Android.Content;
using ObriVex.Droid;
using Xunit;

namespace ObriVex.Tests
{
    public class UploadTests
    {
        private static AppDevice AppWithChooser()
        {
            var app = new AppDevice();
            app.WaitFor("load file:///android_asset/app/index117.html");
            app.Command("upload");
            // The chooser is started with request code 1, which OnActivityResult expects.
            Assert.Contains("chooser open (android.intent.action.CHOOSER, request 1)", app.Host.Printed);
            return app;
        }

        [Fact]
        public void PickedFilesReachThePage()
        {
            using var app = AppWithChooser();

            app.Command("pick content://media/1");
            // A second upload after the first pick must open a new chooser; several URIs reach the
            // page joined by spaces.
            app.Command("upload");
            app.Command("pick content://media/1 content://media/2");

            Assert.Contains("page got files: content://media/1", app.Host.Printed);
            Assert.Contains("page got files: content://media/1 content://media/2", app.Host.Printed);
        }

        [Fact]
        public void ChooserClosedWithBackGivesNoFiles()
        {
            using var app = AppWithChooser();

            // Cancelling still answers the page, with "none".
            app.Command("cancel");

            Assert.Contains("page got files: none", app.Host.Printed);
        }

        [Fact]
        public void OtherRequestCodeOrNoPendingCallbackIsIgnored()
        {
            using var app = AppWithChooser();
            var onActivityResult = typeof(MainActivity).GetMethod("OnActivityResult", BindingFlags.NonPublic | BindingFlags.Instance);

            // OnActivityResult is not public, so it is called through reflection; code 7 differs
            // from the chooser's code 1 and must be ignored.
            onActivityResult.Invoke(app.Host.Activity, new object[] { 7, Result.Ok, new Intent().SetData(Android.Net.Uri.Parse("content://media/9")) });
            // With no pending callback, a later pick has nothing to deliver to.
            MainActivity.mUploadMessage = null;
            app.Command("pick content://media/1");

            Assert.DoesNotContain(app.Host.Printed, line => line.StartsWith("page got files"));
        }
    }
}

/*
 * Opens a system chooser for one or more openable images, and MainActivity.OnActivityResult
 * receives the result through the shared request code.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Java.IO;


namespace ObriVex.Droid
{
    public class PhotoUtils
    {
        private static string TAG = "PhotoUtils";

        public static void openFileChooseProcess(Activity activity)
        {
            Intent i = new Intent(Intent.ActionGetContent);
            i.AddCategory(Intent.CategoryOpenable);
            i.SetType("image/*");
            // Allows multiple selection, so results may come back in ClipData rather than Data.
            i.PutExtra(Intent.ExtraAllowMultiple, true);
            activity.StartActivityForResult(Intent.CreateChooser(i, "UploadImage"), MainActivity.FILECHOOSER_RESULTCODE);
        }
    }
}

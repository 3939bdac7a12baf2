using System;
using ObriVex.Components;
using Xamarin.Forms;

[assembly: Dependency(typeof(ObriVex.Droid.BaseUrl))]
namespace ObriVex.Droid
{
    public class BaseUrl : IBaseUrl
    {
        public string GetAssets()
        {
            // Returned without a trailing slash.
            return "file:///android_asset";
        }

        public string GetLocalWebAppData()
        {
            // The app's private data folder.
            return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        }
    }
}

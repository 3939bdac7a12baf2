using Xamarin.Forms;

namespace ObriVex
{
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// App assigns a LoadingPage as MainPage, not this page.
        /// </summary>
        public MainPage()
        {
            InitializeComponent();
        }
    }
}

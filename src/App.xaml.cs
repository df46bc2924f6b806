using System.Windows;
using Microsoft.Phone.Controls;

namespace GroupSMSProMobi
{
    public partial class App : Application
    {
        /// <summary>
        /// The frame that holds the app's pages. The phone navigates it to the start page.
        /// </summary>
        public PhoneApplicationFrame RootFrame { get; private set; }

        public App()
        {
            InitializeComponent();

            RootFrame = new PhoneApplicationFrame();
            RootVisual = RootFrame;
        }
    }
}

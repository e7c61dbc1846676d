using System.Windows.Controls;
using System.Windows;

namespace Configurator2013
{
    /// <summary>
    /// This class handles all the transfers in between the UserControl (PCShowControlTabControl.xaml)
    /// and the MainWindow.xaml.cs window file
    /// </summary>
    public partial class PCShowControlTabControl : UserControl
    {
        /// <summary>
        /// These parameterless events only relay button clicks; this control sends nothing itself
        /// and leaves the work to its subscribers.
        /// </summary>
        public delegate void GetShowListClickedNotifyHandler();
        public delegate void StopShowButtonClickedNotifyHandler();
        public delegate void StartShowButtonClickedNotifyHandler(string showNumber);
        public delegate void GetShowStatusClickedNotifyHandler();

        /// <summary>
        /// Each event may have no subscribers, in which case its button click does nothing.
        /// </summary>
        public event GetShowListClickedNotifyHandler GetShowListClickedNotify;
        public event StopShowButtonClickedNotifyHandler StopShowButtonClickedNotify;
        /// <summary>
        /// The show number is passed exactly as typed, without trimming or parsing, so it may be
        /// empty or non-numeric; the subscriber must validate it.
        /// </summary>
        public event StartShowButtonClickedNotifyHandler StartShowButtonClickedNotify;
        public event GetShowStatusClickedNotifyHandler GetShowStatusClickedNotify;

        public PCShowControlTabControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This is the ReadOnlyShowList button click event. This raises GetShowListClickedNotify event and then sends that up to the MainWindow function
        /// where the port is written out for the configuration read command for the ShowList.
        /// </summary>
        private void GetShowListClicked(object sender, RoutedEventArgs e)
        {
            // call the event handler
            if (GetShowListClickedNotify != null)
                GetShowListClickedNotify();
        }


        /// <summary>
        /// This is the StopShow button click event. This raises StopShowButtonClickedNotify and then sends that up to the MainWindow function
        /// where the port is written out towards the Puppetmaster.
        /// </summary>
        private void StopShowButtonClicked(object sender, RoutedEventArgs e)
        {
            // call the event handler
            if (StopShowButtonClickedNotify != null)
                StopShowButtonClickedNotify();

        }

        /// <summary>
        /// This is the StartShow button click event. This raises StartShowButtonClickedNotify and then sends that up to the MainWindow function
        /// where the port is written out towards the Puppetmaster for the start show show number.
        /// </summary>
        private void StartShowButtonClicked(object sender, RoutedEventArgs e)
        {
            // call the event handler
            if (StartShowButtonClickedNotify != null)
                StartShowButtonClickedNotify(StartShowNumTextBox.Text);
        }


        /// <summary>
        /// This is the GetShowStatus button click event. This raises GetShowStatusClickedNotify and then sends that up to the MainWindow function
        /// where the port is written out towards the Puppetmaster.
        /// </summary>
        private void GetShowStatusClicked(object sender, RoutedEventArgs e)
        {
            // call the event handler
            if (GetShowStatusClickedNotify != null)
                GetShowStatusClickedNotify();
        }
    }
}

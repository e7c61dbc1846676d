/*
 * Turns clicks on eight output controls into eight separate parameterless events, one per output.
 * Each private click handler has the routed-event signature and ignores its arguments. If nothing
 * has subscribed to the matching event, the click does nothing. A listener learns which output was
 * clicked only from which event fired, since no value is passed.
 */
namespace Configurator2013
{
    using System.Windows.Controls;

    public partial class Relay8OutputTabControl : UserControl
    {
        /// <summary>
        /// Each output has its own event, so a subscriber wanting all eight must attach to each
        /// event one by one.
        /// </summary>
        public event Output1ClickedNotifyHandler Output1ClickedNotify;
        public event Output2ClickedNotifyHandler Output2ClickedNotify;
        public event Output3ClickedNotifyHandler Output3ClickedNotify;
        public event Output4ClickedNotifyHandler Output4ClickedNotify;
        public event Output5ClickedNotifyHandler Output5ClickedNotify;
        public event Output6ClickedNotifyHandler Output6ClickedNotify;
        public event Output7ClickedNotifyHandler Output7ClickedNotify;
        public event Output8ClickedNotifyHandler Output8ClickedNotify;
        /// <summary>
        /// These delegate types all take nothing and return nothing. They differ only in type name,
        /// which ties each event to its own handler type.
        /// </summary>
        public delegate void Output1ClickedNotifyHandler();
        public delegate void Output2ClickedNotifyHandler();
        public delegate void Output3ClickedNotifyHandler();
        public delegate void Output4ClickedNotifyHandler();
        public delegate void Output5ClickedNotifyHandler();
        public delegate void Output6ClickedNotifyHandler();
        public delegate void Output7ClickedNotifyHandler();
        public delegate void Output8ClickedNotifyHandler();
        public Relay8OutputTabControl()
        {
            // Builds the control's elements from its markup; any named element is null until this
            // has run.
            this.InitializeComponent();
        }

        /// <summary>
        /// The null check matters because raising an event that has no subscribers throws a
        /// NullReferenceException.
        /// </summary>
        private void Output1Clicked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.Output1ClickedNotify != null)
            {
                this.Output1ClickedNotify();
            }
        }

        private void Output2Clicked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.Output2ClickedNotify != null)
            {
                this.Output2ClickedNotify();
            }
        }

        private void Output3Clicked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.Output3ClickedNotify != null)
            {
                this.Output3ClickedNotify();
            }
        }

        private void Output4Clicked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.Output4ClickedNotify != null)
            {
                this.Output4ClickedNotify();
            }
        }

        private void Output5Clicked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.Output5ClickedNotify != null)
            {
                this.Output5ClickedNotify();
            }
        }

        private void Output6Clicked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.Output6ClickedNotify != null)
            {
                this.Output6ClickedNotify();
            }
        }

        private void Output7Clicked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.Output7ClickedNotify != null)
            {
                this.Output7ClickedNotify();
            }
        }

        private void Output8Clicked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.Output8ClickedNotify != null)
            {
                // Subscribers are called in the order they attached, and a throwing subscriber
                // stops the rest and propagates back into the click handling.
                this.Output8ClickedNotify();
            }
        }
    }
}

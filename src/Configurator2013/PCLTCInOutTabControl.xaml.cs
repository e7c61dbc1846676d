/*
 * A WPF user control that relays clicks on eight outputs to its host: each private handler takes a
 * routed click and raises the matching parameterless OutputNClickedNotify event, so subscribers
 * learn which output was clicked from the event they hooked, not from arguments.
 * ClearAllRedChanges lets the host stop the control's "EaseInTimeChangedSB" storyboard resource.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Configurator2013
{
    public partial class PCLTCInOutTabControl : UserControl
    {
        /// <summary>
        /// Each event gets its own delegate type with no parameters, so handlers receive neither
        /// sender nor RoutedEventArgs.
        /// </summary>
        public delegate void Output1ClickedNotifyHandler();
        public event Output1ClickedNotifyHandler Output1ClickedNotify;
        public delegate void Output2ClickedNotifyHandler();
        public event Output2ClickedNotifyHandler Output2ClickedNotify;
        public delegate void Output3ClickedNotifyHandler();
        public event Output3ClickedNotifyHandler Output3ClickedNotify;
        public delegate void Output4ClickedNotifyHandler();
        public event Output4ClickedNotifyHandler Output4ClickedNotify;
        public delegate void Output5ClickedNotifyHandler();
        public event Output5ClickedNotifyHandler Output5ClickedNotify;
        public delegate void Output6ClickedNotifyHandler();
        public event Output6ClickedNotifyHandler Output6ClickedNotify;
        public delegate void Output7ClickedNotifyHandler();
        public event Output7ClickedNotifyHandler Output7ClickedNotify;
        public delegate void Output8ClickedNotifyHandler();
        public event Output8ClickedNotifyHandler Output8ClickedNotify;

        /// <summary>
        /// InitializeComponent loads the markup-defined content and resources; ClearAllRedChanges
        /// looks its storyboard up in Resources, so it depends on this having run.
        /// </summary>
        public PCLTCInOutTabControl()
        {
            InitializeComponent();
        }

        private void Output1Clicked(object sender, RoutedEventArgs e)
        {
            // With no subscriber the event is null and invoking it would throw
            // NullReferenceException, so the click is dropped instead; handlers Output2Clicked to
            // Output8Clicked follow the same pattern.
            if (Output1ClickedNotify != null) { Output1ClickedNotify(); }
        }

        private void Output2Clicked(object sender, RoutedEventArgs e)
        {
            if (Output2ClickedNotify != null) { Output2ClickedNotify(); }
        }

        private void Output3Clicked(object sender, RoutedEventArgs e)
        {
            if (Output3ClickedNotify != null) { Output3ClickedNotify(); }
        }

        private void Output4Clicked(object sender, RoutedEventArgs e)
        {
            if (Output4ClickedNotify != null) { Output4ClickedNotify(); }
        }

        private void Output5Clicked(object sender, RoutedEventArgs e)
        {
            if (Output5ClickedNotify != null) { Output5ClickedNotify(); }
        }

        private void Output6Clicked(object sender, RoutedEventArgs e)
        {
            if (Output6ClickedNotify != null) { Output6ClickedNotify(); }
        }

        private void Output7Clicked(object sender, RoutedEventArgs e)
        {
            if (Output7ClickedNotify != null) { Output7ClickedNotify(); }
        }

        private void Output8Clicked(object sender, RoutedEventArgs e)
        {
            if (Output8ClickedNotify != null) { Output8ClickedNotify(); }
        }

        /// <summary>
        /// The resource must exist under this key and be a Storyboard. Stop(this) acts only on a
        /// storyboard begun with this control as its controllable containing object, and it removes
        /// the animated values.
        /// </summary>
        public void ClearAllRedChanges()
        {
            Storyboard sb = (Storyboard)Resources["EaseInTimeChangedSB"];
            sb.Stop(this);
        }
    }
}

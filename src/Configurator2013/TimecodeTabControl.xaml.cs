/*
 * Hosts timecode settings in a user control that raises two parameterless events, one when the
 * timeout box loses focus and one when the enable checkbox is clicked, and leaves handling to its
 * owner.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Configurator2013
{
    public partial class TimecodeTabControl : System.Windows.Controls.UserControl
    {
        public delegate void TimecodeTimeoutLostFocusNotifyHandler();
        public event TimecodeTimeoutLostFocusNotifyHandler TimecodeTimeoutLostFocusNotify;

        public delegate void EnableTimecodeCBClickedNotifyHandler();
        public event EnableTimecodeCBClickedNotifyHandler EnableTimecodeCBClickedNotify;

        public TimecodeTabControl()
        {
            InitializeComponent();
        }
        #region control events
        private void TimecodeTimeoutLostFocus(object sender, RoutedEventArgs e)
        {
            if (TimecodeTimeoutLostFocusNotify != null)
               this.TimecodeTimeoutLostFocusNotify();
        }

        private void EnableTimecodeClicked(object sender, RoutedEventArgs e)
        {
            if (EnableTimecodeCBClickedNotify != null)
                this.EnableTimecodeCBClickedNotify();
        }

        #endregion

        #region device updated control functions
        public void ClearAllRedChanges()
        {
            // Stop is called with this control, so the storyboard must have been begun on it as
            // controllable to be stopped.
            Storyboard aStoryBoard = (Storyboard)this.Resources["TimecodeTimeoutLostFocusSB"];
            aStoryBoard.Stop(this);
        }
        #endregion

    }
}

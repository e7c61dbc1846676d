/*
 * Passes the variables tab's two checkbox notifications on to whichever host has subscribed. It
 * never reads the checkbox state itself, so the host reads IsChecked on the boxes to decide what a
 * change means.
 */
using System.Windows;
using System.Windows.Controls;

namespace Configurator2013
{
    public partial class PCVariablesTabControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// The delegate carries no arguments, so subscribers must look up MonitorVariablesCheckBox
        /// themselves to learn the new state.
        /// </summary>
        public delegate void MonitorVariablesCheckedNotifyHandler();
        public event MonitorVariablesCheckedNotifyHandler MonitorVariablesCheckedNotify;

        /// <summary>
        /// This has the same argument-free shape as the monitor delegate. The host reads
        /// LoadVariableTitlesCheckBox to tell a check from an uncheck.
        /// </summary>
        public delegate void LoadVariableTitlesCheckedNotifyHandler();
        public event LoadVariableTitlesCheckedNotifyHandler LoadVariableTitlesCheckedNotify;

        public PCVariablesTabControl()
        {
            InitializeComponent();
        }

        #region control events
        /// <summary>
        /// Raised on both Checked and Unchecked; the host reads IsChecked to start or stop.
        /// </summary>
        private void MonitorVariablesChecked(object sender, RoutedEventArgs e)
        {
            // The null check skips the call when nothing is subscribed, since invoking an empty
            // event delegate would throw.
            if (MonitorVariablesCheckedNotify != null)
                this.MonitorVariablesCheckedNotify();
        }

        /// <summary>
        /// Forwards the title checkbox change to subscribers in the same way as
        /// MonitorVariablesChecked, with no state attached.
        /// </summary>
        private void LoadVariableTitlesChecked(object sender, RoutedEventArgs e)
        {
            if (LoadVariableTitlesCheckedNotify != null)
                this.LoadVariableTitlesCheckedNotify();
        }

        #endregion

    }
}

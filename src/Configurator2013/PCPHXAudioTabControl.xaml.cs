/*
 * Turns WPF control events on an audio settings tab into parameterless notifications for code that
 * subscribes to this control. The private handlers take routed-event signatures for slider value
 * changes, lost focus, a selection change and radio-button clicks. Each handler drops the sender
 * and arguments and raises its matching public event if anyone has subscribed. The settings are
 * grouped as master volume, bass, treble and amplifier gain, then two channels with their own
 * volume, bass and treble, then three output choices. ClearAllRedChanges is the only public method
 * besides the constructor, and it stops nine storyboards held in the control's resources.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Configurator2013
{
    /// <summary>
    /// Interaction logic for PCPHXAudioTabControl.xaml
    /// </summary>
    public partial class PCPHXAudioTabControl : UserControl
    {

        #region Master Events
        /// <summary>
        /// Each notify delegate takes no arguments, so a subscriber learns only that something
        /// changed and must read the new value from the control itself. The same shape repeats for
        /// every event below.
        /// </summary>
        public delegate void MasterVolumeSliderChangedNotifyHandler();
        public event MasterVolumeSliderChangedNotifyHandler MasterVolumeSliderChangedNotify;
        /// <summary>
        /// Matches the RoutedPropertyChangedEventHandler&lt;double&gt; signature used by a slider's
        /// ValueChanged event. The old and new values carried in e are not passed on.
        /// </summary>
        private void MasterVolumeSliderChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            // The event field is null while nobody has subscribed, so this check keeps the call
            // from throwing a NullReferenceException when the tab is used without a listener.
            if (MasterVolumeSliderChangedNotify != null)
                MasterVolumeSliderChangedNotify();
        }

        public delegate void MasterBassSliderChangedNotifyHandler();
        public event MasterBassSliderChangedNotifyHandler MasterBassSliderChangedNotify;
        private void MasterBassSliderChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            if (MasterBassSliderChangedNotify != null)
                MasterBassSliderChangedNotify();
        }

        public delegate void MasterTrebleSliderChangedNotifyHandler();
        public event MasterTrebleSliderChangedNotifyHandler MasterTrebleSliderChangedNotify;
        private void MasterTrebleSliderChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            if (MasterTrebleSliderChangedNotify != null)
                MasterTrebleSliderChangedNotify();
        }

        /// <summary>
        /// Raised separately from the slider-changed events, so a subscriber can act on each value
        /// step or only once focus leaves the control.
        /// </summary>
        public delegate void MasterVolumeLostFocusNotifyHandler();
        public event MasterVolumeLostFocusNotifyHandler MasterVolumeLostFocusNotify;
        private void MasterVolumeLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            if (MasterVolumeLostFocusNotify != null)
                MasterVolumeLostFocusNotify();
        }

        public delegate void MasterBassLostFocusNotifyHandler();
        public event MasterBassLostFocusNotifyHandler MasterBassLostFocusNotify;
        private void MasterBassLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            if (MasterBassLostFocusNotify != null)
                MasterBassLostFocusNotify();
        }

        public delegate void MasterTrebleLostFocusNotifyHandler();
        public event MasterTrebleLostFocusNotifyHandler MasterTrebleLostFocusNotify;
        private void MasterTrebleLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            if (MasterTrebleLostFocusNotify != null)
                MasterTrebleLostFocusNotify();
        }

        /// <summary>
        /// Amplifier gain is reported through a selection change rather than a slider, but it is
        /// forwarded the same way. The added and removed items in e are dropped.
        /// </summary>
        public delegate void AmplifierGainChangedNotifyHandler();
        public event AmplifierGainChangedNotifyHandler AmplifierGainChangedNotify;
        private void AmpGainSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (AmplifierGainChangedNotify != null)
                AmplifierGainChangedNotify();
        }

        #endregion

        #region Channel 1 Events
        /// <summary>
        /// Channel 1's slider events are declared here, while the handlers that raise them come
        /// further down, after the lost-focus handlers.
        /// </summary>
        public delegate void VolumeSliderChanged1NotifyHandler();
        public event VolumeSliderChanged1NotifyHandler VolumeSliderChanged1Notify;

        public delegate void BassSliderChanged1NotifyHandler();
        public event BassSliderChanged1NotifyHandler BassSliderChanged1Notify;

        public delegate void TrebleSliderChanged1NotifyHandler();
        public event TrebleSliderChanged1NotifyHandler TrebleSliderChanged1Notify;
        /// <summary>
        /// Stops a fixed list of nine storyboards: the three master ones, then volume, bass and
        /// treble for channel 1, then the same three for channel 2. Stop(this) acts on a storyboard
        /// that was started with this control as its containing object. Each storyboard is found by
        /// its resource key string, so a key renamed in the resources must also be renamed here.
        /// </summary>
        public void ClearAllRedChanges()
        {
            Storyboard sb;

            // The resource indexer returns null for an unknown key, so a missing key makes the
            // next Stop call throw a NullReferenceException. A resource of another type makes the
            // cast throw an InvalidCastException.
            sb = (Storyboard)this.Resources["MasterVolumeChangedSB"];
            sb.Stop(this);

            sb = (Storyboard)this.Resources["MasterBassChangedSB"];
            sb.Stop(this);

            sb = (Storyboard)this.Resources["MasterTrebleChangedSB"];
            sb.Stop(this);

            sb = (Storyboard)this.Resources["Vol1ChangedSB"];
            sb.Stop(this);

            sb = (Storyboard)this.Resources["Bass1ChangedSB"];
            sb.Stop(this);

            sb = (Storyboard)this.Resources["Treble1ChangedSB"];
            sb.Stop(this);

            sb = (Storyboard)this.Resources["Vol2ChangedSB"];
            sb.Stop(this);

            sb = (Storyboard)this.Resources["Bass2ChangedSB"];
            sb.Stop(this);

            sb = (Storyboard)this.Resources["Treble2ChangedSB"];
            sb.Stop(this);
        }
        /// <summary>
        /// The channel 1 lost-focus handlers mirror the master ones, with one event for each
        /// setting.
        /// </summary>
        public delegate void VolumeLostFocus1NotifyHandler();
        public event VolumeLostFocus1NotifyHandler VolumeLostFocus1Notify;
        private void VolumeLostFocus1(object sender, System.Windows.RoutedEventArgs e)
        {
            if (VolumeLostFocus1Notify != null)
                VolumeLostFocus1Notify();
        }

        public delegate void BassLostFocus1NotifyHandler();
        public event BassLostFocus1NotifyHandler BassLostFocus1Notify;
        private void BassLostFocus1(object sender, System.Windows.RoutedEventArgs e)
        {
            if (BassLostFocus1Notify != null)
                BassLostFocus1Notify();
        }

        public delegate void TrebleLostFocus1NotifyHandler();
        public event TrebleLostFocus1NotifyHandler TrebleLostFocus1Notify;
        private void TrebleLostFocus1(object sender, System.Windows.RoutedEventArgs e)
        {
            if (TrebleLostFocus1Notify != null)
                TrebleLostFocus1Notify();
        }

        /// <summary>
        /// The channel 1 slider handlers raise the events declared at the top of this region.
        /// </summary>
        private void VolumeSliderChanged1(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            if (VolumeSliderChanged1Notify != null)
                VolumeSliderChanged1Notify();
        }

        private void BassSliderChanged1(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            if (BassSliderChanged1Notify != null)
                BassSliderChanged1Notify();
        }

        private void TrebleSliderChanged1(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            if (TrebleSliderChanged1Notify != null)
                TrebleSliderChanged1Notify();
        }
        #endregion
        #region Channel 2 Events
        /// <summary>
        /// Channel 2 follows the channel 1 pattern, but all six of its events are declared together
        /// before their handlers.
        /// </summary>
        public delegate void VolumeSliderChanged2NotifyHandler();
        public event VolumeSliderChanged2NotifyHandler VolumeSliderChanged2Notify;
        public delegate void BassSliderChanged2NotifyHandler();
        public event BassSliderChanged2NotifyHandler BassSliderChanged2Notify;
        public delegate void TrebleSliderChanged2NotifyHandler();
        public event TrebleSliderChanged2NotifyHandler TrebleSliderChanged2Notify;
        public delegate void VolumeLostFocus2NotifyHandler();
        public event VolumeLostFocus2NotifyHandler VolumeLostFocus2Notify;
        private void VolumeLostFocus2(object sender, System.Windows.RoutedEventArgs e)
        {
            if (VolumeLostFocus2Notify != null)
                VolumeLostFocus2Notify();
        }

        public delegate void BassLostFocus2NotifyHandler();
        public event BassLostFocus2NotifyHandler BassLostFocus2Notify;
        private void BassLostFocus2(object sender, System.Windows.RoutedEventArgs e)
        {
            if (BassLostFocus2Notify != null)
                BassLostFocus2Notify();
        }

        public delegate void TrebleLostFocus2NotifyHandler();
        public event TrebleLostFocus2NotifyHandler TrebleLostFocus2Notify;
        private void TrebleLostFocus2(object sender, System.Windows.RoutedEventArgs e)
        {
            if (TrebleLostFocus2Notify != null)
                TrebleLostFocus2Notify();
        }

        private void VolumeSliderChanged2(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            if (VolumeSliderChanged2Notify != null)
                VolumeSliderChanged2Notify();
        }

        private void BassSliderChanged2(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            if (BassSliderChanged2Notify != null)
                BassSliderChanged2Notify();
        }

        private void TrebleSliderChanged2(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            if (TrebleSliderChanged2Notify != null)
                TrebleSliderChanged2Notify();
        }

        /// <summary>
        /// Each output radio button has its own event. A subscriber therefore learns which output
        /// was chosen from which event fired, not from any argument.
        /// </summary>
        public delegate void Output0RadioButtonClickedNotifyHandler();
        public event Output0RadioButtonClickedNotifyHandler Output0RadioButtonClickedNotify;
        /// <summary>
        /// Uses the RoutedEventArgs signature of a Click event. It is raised on every click,
        /// including a click on the option that is already selected.
        /// </summary>
        private void Output0RadioButtonClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (Output0RadioButtonClickedNotify != null)
                Output0RadioButtonClickedNotify();
        }


        public delegate void Output1RadioButtonClickedNotifyHandler();
        public event Output1RadioButtonClickedNotifyHandler Output1RadioButtonClickedNotify;
        private void Output1RadioButtonClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (Output1RadioButtonClickedNotify != null)
                Output1RadioButtonClickedNotify();
        }

        public delegate void Output2RadioButtonClickedNotifyHandler();
        public event Output2RadioButtonClickedNotifyHandler Output2RadioButtonClickedNotify;
        private void Output2RadioButtonClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (Output2RadioButtonClickedNotify != null)
                Output2RadioButtonClickedNotify();
        }

        #endregion

        public PCPHXAudioTabControl()
        {
            // InitializeComponent loads the control's markup, creating the child controls and the
            // resources that ClearAllRedChanges looks up by key.
            InitializeComponent();
        }
    }
}

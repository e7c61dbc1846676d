/*
 * Relays user edits on an audio settings tab to outside code. Each private handler receives a WPF
 * routed event for a value change, a focus loss or a selection change and, if anything is
 * subscribed, raises a matching parameterless public event. The events come in pairs, one for a
 * value change and one for a lost focus. There is one pair for each of master volume, bass and
 * treble, and one for each of those three settings on channels 1 to 8, plus a single
 * amplifier-gain event. No values travel with the events, so subscribers read the current settings
 * themselves, and ClearAllRedChanges separately stops 27 storyboards kept in the control's
 * resources.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Configurator2013
{
    public partial class PCLXAudioTabControl : UserControl
    {
        #region PCLXAudioTabControl constructor

        /// <summary>
        /// Builds the control from its markup; the named elements and any markup-declared resources
        /// exist only after this runs.
        /// </summary>
        public PCLXAudioTabControl()
        {
            // Keep this as the first step: code placed before it would find named elements and
            // markup resources still missing.
            InitializeComponent();
        }
 
        #endregion
 
        #region MasterVolumeSlider Notifications

        /// <summary>
        /// Every notification delegate in this class takes no parameters and returns nothing. A
        /// subscriber learns only which setting fired, not the sender or the new value, and must
        /// read the value itself.
        /// </summary>
        public delegate void MasterVolumeSliderChangedNotifyHandler();
        /// <summary>
        /// Raised by MasterVolumeSliderChanged each time that handler runs, so it can fire many
        /// times while one setting is being adjusted.
        /// </summary>
        public event MasterVolumeSliderChangedNotifyHandler MasterVolumeSliderChangedNotify;
        
        /// <summary>
        /// The lost-focus partner of the value-change event above, raised by MasterVolumeLostFocus.
        /// </summary>
        public delegate void MasterVolumeLostFocusNotifyHandler();
        /// <summary>
        /// Gives subscribers a point after editing at which to act once, instead of on every
        /// intermediate value.
        /// </summary>
        public event MasterVolumeLostFocusNotifyHandler MasterVolumeLostFocusNotify;
        
        #endregion
        
        #region MasterBassSlider Notifications

        /// <summary>
        /// Same pairing as master volume: MasterBassSliderChanged raises this event and
        /// MasterBassLostFocus raises the next one.
        /// </summary>
        public delegate void MasterBassSliderChangedNotifyHandler();
        public event MasterBassSliderChangedNotifyHandler MasterBassSliderChangedNotify;
        
        public delegate void MasterBassLostFocusNotifyHandler();
        public event MasterBassLostFocusNotifyHandler MasterBassLostFocusNotify;
        
        #endregion

        #region MasterTrebleSlider Notifications

        /// <summary>
        /// Same pairing again for master treble, raised by MasterTrebleSliderChanged and
        /// MasterTrebleLostFocus.
        /// </summary>
        public delegate void MasterTrebleSliderChangedNotifyHandler();
        public event MasterTrebleSliderChangedNotifyHandler MasterTrebleSliderChangedNotify;
        
        public delegate void MasterTrebleLostFocusNotifyHandler();
        public event MasterTrebleLostFocusNotifyHandler MasterTrebleLostFocusNotify;

        #endregion

        #region AmpGainComboBox Notifications

        /// <summary>
        /// The only notification without a lost-focus partner; AmpGainSelectionChanged raises it.
        /// </summary>
        public delegate void AmplifierGainChangedNotifyHandler();
        public event AmplifierGainChangedNotifyHandler AmplifierGainChangedNotify;

        #endregion

        #region Chan1VolumeSlider Notifications

        /// <summary>
        /// From here the two-event pattern repeats for channels 1 to 8, each with volume, bass and
        /// treble. The digit in an event name matches the handler that raises it, so
        /// VolumeSliderChanged3 raises VolumeSliderChanged3Notify. A subscriber attached to the
        /// wrong digit reacts to a different channel.
        /// </summary>
        public delegate void VolumeSliderChanged1NotifyHandler();
        public event VolumeSliderChanged1NotifyHandler VolumeSliderChanged1Notify;
        
        public delegate void VolumeLostFocus1NotifyHandler();
        public event VolumeLostFocus1NotifyHandler VolumeLostFocus1Notify;
        
        #endregion

        #region Chan1BassSlider Notifications

        /// <summary>
        /// Channel 1 bass; note that in channel events the digit follows "Changed" or "LostFocus",
        /// unlike the master names, which have no digit.
        /// </summary>
        public delegate void BassSliderChanged1NotifyHandler();
        public event BassSliderChanged1NotifyHandler BassSliderChanged1Notify;
        
        public delegate void BassLostFocus1NotifyHandler();
        public event BassLostFocus1NotifyHandler BassLostFocus1Notify;
        
        #endregion

        #region Chan1TrebleSlider Notifications

        /// <summary>
        /// Channel 1 treble, completing the six events for channel 1.
        /// </summary>
        public delegate void TrebleSliderChanged1NotifyHandler();
        public event TrebleSliderChanged1NotifyHandler TrebleSliderChanged1Notify;
        
        public delegate void TrebleLostFocus1NotifyHandler();
        public event TrebleLostFocus1NotifyHandler TrebleLostFocus1Notify;

        #endregion

        #region Chan2VolumeSlider Notifications

        /// <summary>
        /// Channel 2 uses the same six-event layout as channel 1.
        /// </summary>
        public delegate void VolumeSliderChanged2NotifyHandler();
        public event VolumeSliderChanged2NotifyHandler VolumeSliderChanged2Notify;
        
        public delegate void VolumeLostFocus2NotifyHandler();
        public event VolumeLostFocus2NotifyHandler VolumeLostFocus2Notify;
        
        #endregion

        #region Chan2BassSlider Notifications

        public delegate void BassSliderChanged2NotifyHandler();
        public event BassSliderChanged2NotifyHandler BassSliderChanged2Notify;
        
        public delegate void BassLostFocus2NotifyHandler();
        public event BassLostFocus2NotifyHandler BassLostFocus2Notify;
        
        #endregion

        #region Chan2TrebleSlider Notifications

        public delegate void TrebleSliderChanged2NotifyHandler();
        public event TrebleSliderChanged2NotifyHandler TrebleSliderChanged2Notify;
        
        public delegate void TrebleLostFocus2NotifyHandler();
        public event TrebleLostFocus2NotifyHandler TrebleLostFocus2Notify;

        #endregion

        #region Chan3VolumeSlider Notifications

        public delegate void VolumeSliderChanged3NotifyHandler();
        public event VolumeSliderChanged3NotifyHandler VolumeSliderChanged3Notify;
        
        public delegate void VolumeLostFocus3NotifyHandler();
        public event VolumeLostFocus3NotifyHandler VolumeLostFocus3Notify;
        
        #endregion

        #region Chan3BassSlider Notifications

        public delegate void BassSliderChanged3NotifyHandler();
        public event BassSliderChanged3NotifyHandler BassSliderChanged3Notify;
        
        public delegate void BassLostFocus3NotifyHandler();
        public event BassLostFocus3NotifyHandler BassLostFocus3Notify;
        
        #endregion

        #region Chan3TrebleSlider Notifications

        public delegate void TrebleSliderChanged3NotifyHandler();
        public event TrebleSliderChanged3NotifyHandler TrebleSliderChanged3Notify;
        
        public delegate void TrebleLostFocus3NotifyHandler();
        public event TrebleLostFocus3NotifyHandler TrebleLostFocus3Notify;

        #endregion

        #region Chan4VolumeSlider Notifications

        /// <summary>
        /// Channel 4 volume; the layout is unchanged from channel 1.
        /// </summary>
        public delegate void VolumeSliderChanged4NotifyHandler();
        public event VolumeSliderChanged4NotifyHandler VolumeSliderChanged4Notify;
        
        public delegate void VolumeLostFocus4NotifyHandler();
        public event VolumeLostFocus4NotifyHandler VolumeLostFocus4Notify;
        
        #endregion

        #region Chan4BassSlider Notifications

        public delegate void BassSliderChanged4NotifyHandler();
        public event BassSliderChanged4NotifyHandler BassSliderChanged4Notify;
        
        public delegate void BassLostFocus4NotifyHandler();
        public event BassLostFocus4NotifyHandler BassLostFocus4Notify;
        
        #endregion

        #region Chan4TrebleSlider Notifications

        public delegate void TrebleSliderChanged4NotifyHandler();
        public event TrebleSliderChanged4NotifyHandler TrebleSliderChanged4Notify;
        
        public delegate void TrebleLostFocus4NotifyHandler();
        public event TrebleLostFocus4NotifyHandler TrebleLostFocus4Notify;

        #endregion

        #region Chan5VolumeSlider Notifications

        public delegate void VolumeSliderChanged5NotifyHandler();
        public event VolumeSliderChanged5NotifyHandler VolumeSliderChanged5Notify;
        
        public delegate void VolumeLostFocus5NotifyHandler();
        public event VolumeLostFocus5NotifyHandler VolumeLostFocus5Notify;
        
        #endregion

        #region Chan5BassSlider Notifications

        public delegate void BassSliderChanged5NotifyHandler();
        public event BassSliderChanged5NotifyHandler BassSliderChanged5Notify;
        
        public delegate void BassLostFocus5NotifyHandler();
        public event BassLostFocus5NotifyHandler BassLostFocus5Notify;
        
        #endregion

        #region Chan5TrebleSlider Notifications

        public delegate void TrebleSliderChanged5NotifyHandler();
        public event TrebleSliderChanged5NotifyHandler TrebleSliderChanged5Notify;
        
        public delegate void TrebleLostFocus5NotifyHandler();
        public event TrebleLostFocus5NotifyHandler TrebleLostFocus5Notify;

        #endregion

        #region Chan6VolumeSlider Notifications

        /// <summary>
        /// Channel 6 volume, following the same layout.
        /// </summary>
        public delegate void VolumeSliderChanged6NotifyHandler();
        public event VolumeSliderChanged6NotifyHandler VolumeSliderChanged6Notify;
        
        public delegate void VolumeLostFocus6NotifyHandler();
        public event VolumeLostFocus6NotifyHandler VolumeLostFocus6Notify;
        
        #endregion

        #region Chan6BassSlider Notifications

        public delegate void BassSliderChanged6NotifyHandler();
        public event BassSliderChanged6NotifyHandler BassSliderChanged6Notify;
        
        public delegate void BassLostFocus6NotifyHandler();
        public event BassLostFocus6NotifyHandler BassLostFocus6Notify;
        
        #endregion

        #region Chan6TrebleSlider Notifications

        public delegate void TrebleSliderChanged6NotifyHandler();
        public event TrebleSliderChanged6NotifyHandler TrebleSliderChanged6Notify;
        
        public delegate void TrebleLostFocus6NotifyHandler();
        public event TrebleLostFocus6NotifyHandler TrebleLostFocus6Notify;

        #endregion

        #region Chan7VolumeSlider Notifications

        public delegate void VolumeSliderChanged7NotifyHandler();
        public event VolumeSliderChanged7NotifyHandler VolumeSliderChanged7Notify;
        
        public delegate void VolumeLostFocus7NotifyHandler();
        public event VolumeLostFocus7NotifyHandler VolumeLostFocus7Notify;
        
        #endregion

        #region Chan7BassSlider Notifications

        public delegate void BassSliderChanged7NotifyHandler();
        public event BassSliderChanged7NotifyHandler BassSliderChanged7Notify;
        
        public delegate void BassLostFocus7NotifyHandler();
        public event BassLostFocus7NotifyHandler BassLostFocus7Notify;
        
        #endregion

        #region Chan7TrebleSlider Notifications

        public delegate void TrebleSliderChanged7NotifyHandler();
        public event TrebleSliderChanged7NotifyHandler TrebleSliderChanged7Notify;
        
        public delegate void TrebleLostFocus7NotifyHandler();
        public event TrebleLostFocus7NotifyHandler TrebleLostFocus7Notify;

        #endregion

        #region Chan8VolumeSlider Notifications

        /// <summary>
        /// Channel 8 is the highest channel with events; nothing here handles a ninth.
        /// </summary>
        public delegate void VolumeSliderChanged8NotifyHandler();
        public event VolumeSliderChanged8NotifyHandler VolumeSliderChanged8Notify;
        
        public delegate void VolumeLostFocus8NotifyHandler();
        public event VolumeLostFocus8NotifyHandler VolumeLostFocus8Notify;
        
        #endregion

        #region Chan8BassSlider Notifications

        public delegate void BassSliderChanged8NotifyHandler();
        public event BassSliderChanged8NotifyHandler BassSliderChanged8Notify;
        
        public delegate void BassLostFocus8NotifyHandler();
        public event BassLostFocus8NotifyHandler BassLostFocus8Notify;
        
        #endregion

        #region Chan8TrebleSlider Notifications

        /// <summary>
        /// Channel 8 treble value-change event, raised by TrebleSliderChanged8.
        /// </summary>
        public delegate void TrebleSliderChanged8NotifyHandler();
        public event TrebleSliderChanged8NotifyHandler TrebleSliderChanged8Notify;
        
        public delegate void TrebleLostFocus8NotifyHandler();
        /// <summary>
        /// Last of the 55 public events; each has exactly one private handler below that raises it.
        /// </summary>
        public event TrebleLostFocus8NotifyHandler TrebleLostFocus8Notify;

        #endregion

        #region Changed VM controls

        /// <summary>
        /// Ignores the sender and the old and new values carried in e, and forwards only the fact
        /// that a change happened.
        /// </summary>
        private void MasterVolumeSliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The null test skips the call when nothing is subscribed, because invoking an event
            // with no handlers would throw NullReferenceException.
            if (MasterVolumeSliderChangedNotify != null) MasterVolumeSliderChangedNotify();
        }
        
        /// <summary>
        /// Same forwarding for master bass; the value in e is dropped here too.
        /// </summary>
        private void MasterBassSliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (MasterBassSliderChangedNotify != null) MasterBassSliderChangedNotify();
        }
        
        /// <summary>
        /// Same forwarding for master treble.
        /// </summary>
        private void MasterTrebleSliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (MasterTrebleSliderChangedNotify != null) MasterTrebleSliderChangedNotify();
        }
        
        /// <summary>
        /// RoutedEventArgs carries no value, so a subscriber to the lost-focus event must read the
        /// setting from the control itself.
        /// </summary>
        private void MasterVolumeLostFocus(object sender, RoutedEventArgs e)
        {
            if (MasterVolumeLostFocusNotify != null) MasterVolumeLostFocusNotify();

        }
        
        /// <summary>
        /// Lost-focus forwarding for master bass.
        /// </summary>
        private void MasterBassLostFocus(object sender, RoutedEventArgs e)
        {
            if (MasterBassLostFocusNotify != null) MasterBassLostFocusNotify();
        }
        
        /// <summary>
        /// Lost-focus forwarding for master treble.
        /// </summary>
        private void MasterTrebleLostFocus(object sender, RoutedEventArgs e)
        {
            if (MasterTrebleLostFocusNotify != null) MasterTrebleLostFocusNotify(); 
        }

        #endregion

        #region Gains combo box controls

        /// <summary>
        /// Runs on each selection change, including one that clears the selection. Nothing about
        /// the added or removed items is passed on.
        /// </summary>
        private void AmpGainSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (AmplifierGainChangedNotify != null) AmplifierGainChangedNotify();
        }

        /// <summary>
        /// Stops 27 storyboards, one per setting: the three master ones plus Vol, Bass and Treble
        /// for each channel 1 to 8. Each is fetched by resource key and stopped with this control
        /// as the containing object, which reaches storyboards begun against this same control.
        /// Each key must exist: a missing key makes the indexer return null, and the following Stop
        /// throws, leaving the later storyboards running.
        /// </summary>
        public void ClearAllRedChanges()
        {
            // The one saveSB variable is reused for every lookup; each Stop acts only on the
            // storyboard just fetched.
            Storyboard saveSB = (Storyboard)Resources["MasterVolumeChangedSB"];
            // Stopping, unlike pausing, removes the storyboard's animated values, so the affected
            // properties fall back to their non-animated values.
            saveSB.Stop(this);
            saveSB = (Storyboard)Resources["MasterBassChangedSB"];
            saveSB.Stop(this);
            saveSB = (Storyboard)Resources["MasterTrebleChangedSB"];
            saveSB.Stop(this);

            // Channel 1 group; each channel block below repeats the Vol, Bass, Treble order with
            // its own digit.
            saveSB = (Storyboard)Resources["Vol1ChangedSB"];
            saveSB.Stop(this);
            saveSB = (Storyboard)Resources["Bass1ChangedSB"];
            saveSB.Stop(this);
            saveSB = (Storyboard)Resources["Treble1ChangedSB"];
            saveSB.Stop(this);

            // Channel 2 storyboards.
            saveSB = (Storyboard)Resources["Vol2ChangedSB"];
            saveSB.Stop(this);
            saveSB = (Storyboard)Resources["Bass2ChangedSB"];
            saveSB.Stop(this);
            saveSB = (Storyboard)Resources["Treble2ChangedSB"];
            saveSB.Stop(this);

            // Channel 3 storyboards.
            saveSB = (Storyboard)Resources["Vol3ChangedSB"];
            saveSB.Stop(this);
            saveSB = (Storyboard)Resources["Bass3ChangedSB"];
            saveSB.Stop(this);
            saveSB = (Storyboard)Resources["Treble3ChangedSB"];
            saveSB.Stop(this);

            // Channel 4 storyboards.
            saveSB = (Storyboard)Resources["Vol4ChangedSB"];
            saveSB.Stop(this);
            saveSB = (Storyboard)Resources["Bass4ChangedSB"];
            saveSB.Stop(this);
            saveSB = (Storyboard)Resources["Treble4ChangedSB"];
            saveSB.Stop(this);

            // Channel 5 storyboards.
            saveSB = (Storyboard)Resources["Vol5ChangedSB"];
            saveSB.Stop(this);
            saveSB = (Storyboard)Resources["Bass5ChangedSB"];
            saveSB.Stop(this);
            saveSB = (Storyboard)Resources["Treble5ChangedSB"];
            saveSB.Stop(this);

            // Channel 6 storyboards.
            saveSB = (Storyboard)Resources["Vol6ChangedSB"];
            saveSB.Stop(this);
            saveSB = (Storyboard)Resources["Bass6ChangedSB"];
            saveSB.Stop(this);
            saveSB = (Storyboard)Resources["Treble6ChangedSB"];
            saveSB.Stop(this);

            // Channel 7 storyboards.
            saveSB = (Storyboard)Resources["Vol7ChangedSB"];
            saveSB.Stop(this);
            saveSB = (Storyboard)Resources["Bass7ChangedSB"];
            saveSB.Stop(this);
            saveSB = (Storyboard)Resources["Treble7ChangedSB"];
            saveSB.Stop(this);

            // Channel 8 is the last group. A storyboard added for a new setting needs its own
            // lookup and Stop here, or this method leaves it running.
            saveSB = (Storyboard)Resources["Vol8ChangedSB"];
            saveSB.Stop(this);
            saveSB = (Storyboard)Resources["Bass8ChangedSB"];
            saveSB.Stop(this);
            saveSB = (Storyboard)Resources["Treble8ChangedSB"];
            saveSB.Stop(this);
        }

        #endregion

        #region Ch1 Changed

        /// <summary>
        /// Channel 1 lost-focus handlers: each drops its arguments and raises the matching channel
        /// 1 event only when it has subscribers.
        /// </summary>
        private void VolumeLostFocus1(object sender, RoutedEventArgs e)
        {
            if (VolumeLostFocus1Notify != null) VolumeLostFocus1Notify();
        }

        private void BassLostFocus1(object sender, RoutedEventArgs e)
        {
            if (BassLostFocus1Notify != null) BassLostFocus1Notify();
        }

        private void TrebleLostFocus1(object sender, RoutedEventArgs e)
        {
            if (TrebleLostFocus1Notify != null) TrebleLostFocus1Notify();
        }

        /// <summary>
        /// Receives both the old and the new value in e but forwards neither; the subscriber reads
        /// channel 1 volume itself.
        /// </summary>
        private void VolumeSliderChanged1(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (VolumeSliderChanged1Notify != null) VolumeSliderChanged1Notify();
        }

        private void BassSliderChanged1(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (BassSliderChanged1Notify != null) BassSliderChanged1Notify();
        }

        private void TrebleSliderChanged1(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (TrebleSliderChanged1Notify != null) TrebleSliderChanged1Notify();
        }

        #endregion

        #region Ch2 Changed

        /// <summary>
        /// Channel 2 handlers, built the same way as channel 1 with the digit 2 throughout.
        /// </summary>
        private void VolumeLostFocus2(object sender, RoutedEventArgs e)
        {
            if (VolumeLostFocus2Notify != null) VolumeLostFocus2Notify();
        }

        private void BassLostFocus2(object sender, RoutedEventArgs e)
        {
            if (BassLostFocus2Notify != null) BassLostFocus2Notify();
        }

        private void TrebleLostFocus2(object sender, RoutedEventArgs e)
        {
            if (TrebleLostFocus2Notify != null) TrebleLostFocus2Notify();
        }

        /// <summary>
        /// Forwards a channel 2 volume change without its value.
        /// </summary>
        private void VolumeSliderChanged2(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (VolumeSliderChanged2Notify != null) VolumeSliderChanged2Notify();
        }

        private void BassSliderChanged2(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (BassSliderChanged2Notify != null) BassSliderChanged2Notify();
        }

        private void TrebleSliderChanged2(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (TrebleSliderChanged2Notify != null) TrebleSliderChanged2Notify();
        }

        #endregion

        #region Ch3 Changed

        /// <summary>
        /// Channel 3 handlers; a mismatched digit here would raise another channel's event.
        /// </summary>
        private void VolumeLostFocus3(object sender, RoutedEventArgs e)
        {
            if (VolumeLostFocus3Notify != null) VolumeLostFocus3Notify();
        }

        private void BassLostFocus3(object sender, RoutedEventArgs e)
        {
            if (BassLostFocus3Notify != null) BassLostFocus3Notify();
        }

        private void TrebleLostFocus3(object sender, RoutedEventArgs e)
        {
            if (TrebleLostFocus3Notify != null) TrebleLostFocus3Notify();
        }

        /// <summary>
        /// Forwards a channel 3 volume change.
        /// </summary>
        private void VolumeSliderChanged3(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (VolumeSliderChanged3Notify != null) VolumeSliderChanged3Notify();
        }

        private void BassSliderChanged3(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (BassSliderChanged3Notify != null) BassSliderChanged3Notify();
        }

        private void TrebleSliderChanged3(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (TrebleSliderChanged3Notify != null) TrebleSliderChanged3Notify();
        }

        #endregion

        #region Ch4 Changed

        /// <summary>
        /// Channel 4 handlers, same shape.
        /// </summary>
        private void VolumeLostFocus4(object sender, RoutedEventArgs e)
        {
            if (VolumeLostFocus4Notify != null) VolumeLostFocus4Notify();
        }

        private void BassLostFocus4(object sender, RoutedEventArgs e)
        {
            if (BassLostFocus4Notify != null) BassLostFocus4Notify();
        }

        private void TrebleLostFocus4(object sender, RoutedEventArgs e)
        {
            if (TrebleLostFocus4Notify != null) TrebleLostFocus4Notify();
        }

        /// <summary>
        /// Forwards a channel 4 volume change.
        /// </summary>
        private void VolumeSliderChanged4(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (VolumeSliderChanged4Notify != null) VolumeSliderChanged4Notify();
        }

        private void BassSliderChanged4(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (BassSliderChanged4Notify != null) BassSliderChanged4Notify();
        }

        private void TrebleSliderChanged4(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (TrebleSliderChanged4Notify != null) TrebleSliderChanged4Notify();
        }

        #endregion

        #region Ch5 Changed
        
        /// <summary>
        /// Channel 5 handlers, same shape.
        /// </summary>
        private void VolumeLostFocus5(object sender, RoutedEventArgs e)
        {
            if (VolumeLostFocus5Notify != null) VolumeLostFocus5Notify();
        }

        private void BassLostFocus5(object sender, RoutedEventArgs e)
        {
            if (BassLostFocus5Notify != null) BassLostFocus5Notify();
        }

        private void TrebleLostFocus5(object sender, RoutedEventArgs e)
        {
            if (TrebleLostFocus5Notify != null) TrebleLostFocus5Notify();
        }

        /// <summary>
        /// Forwards a channel 5 volume change.
        /// </summary>
        private void VolumeSliderChanged5(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (VolumeSliderChanged5Notify != null) VolumeSliderChanged5Notify();
        }

        private void BassSliderChanged5(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (BassSliderChanged5Notify != null) BassSliderChanged5Notify();
        }

        private void TrebleSliderChanged5(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (TrebleSliderChanged5Notify != null) TrebleSliderChanged5Notify();
        }

        #endregion

        #region Ch6 Changed

        /// <summary>
        /// Channel 6 handlers, same shape.
        /// </summary>
        private void VolumeLostFocus6(object sender, RoutedEventArgs e)
        {
            if (VolumeLostFocus6Notify != null) VolumeLostFocus6Notify();
        }

        private void BassLostFocus6(object sender, RoutedEventArgs e)
        {
            if (BassLostFocus6Notify != null) BassLostFocus6Notify();
        }

        private void TrebleLostFocus6(object sender, RoutedEventArgs e)
        {
            if (TrebleLostFocus6Notify != null) TrebleLostFocus6Notify();
        }

        /// <summary>
        /// Forwards a channel 6 volume change.
        /// </summary>
        private void VolumeSliderChanged6(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (VolumeSliderChanged6Notify != null) VolumeSliderChanged6Notify();
        }

        private void BassSliderChanged6(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (BassSliderChanged6Notify != null) BassSliderChanged6Notify();
        }

        private void TrebleSliderChanged6(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (TrebleSliderChanged6Notify != null) TrebleSliderChanged6Notify();
        }

        #endregion

        #region Ch7 Changed

        /// <summary>
        /// Channel 7 handlers, same shape.
        /// </summary>
        private void VolumeLostFocus7(object sender, RoutedEventArgs e)
        {
            if (VolumeLostFocus7Notify != null) VolumeLostFocus7Notify();
        }

        private void BassLostFocus7(object sender, RoutedEventArgs e)
        {
            if (BassLostFocus7Notify != null) BassLostFocus7Notify();
        }

        private void TrebleLostFocus7(object sender, RoutedEventArgs e)
        {
            if (TrebleLostFocus7Notify != null) TrebleLostFocus7Notify();
        }

        /// <summary>
        /// Forwards a channel 7 volume change.
        /// </summary>
        private void VolumeSliderChanged7(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (VolumeSliderChanged7Notify != null) VolumeSliderChanged7Notify();
        }

        private void BassSliderChanged7(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (BassSliderChanged7Notify != null) BassSliderChanged7Notify();
        }

        private void TrebleSliderChanged7(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (TrebleSliderChanged7Notify != null) TrebleSliderChanged7Notify();
        }

        #endregion

        #region Ch8 Changed

        /// <summary>
        /// Channel 8 handlers, the last channel group.
        /// </summary>
        private void VolumeLostFocus8(object sender, RoutedEventArgs e)
        {
            if (VolumeLostFocus8Notify != null) VolumeLostFocus8Notify();
        }

        private void BassLostFocus8(object sender, RoutedEventArgs e)
        {
            if (BassLostFocus8Notify != null) BassLostFocus8Notify();
        }

        private void TrebleLostFocus8(object sender, RoutedEventArgs e)
        {
            if (TrebleLostFocus8Notify != null) TrebleLostFocus8Notify();
        }

        /// <summary>
        /// Forwards a channel 8 volume change.
        /// </summary>
        private void VolumeSliderChanged8(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (VolumeSliderChanged8Notify != null) VolumeSliderChanged8Notify();
        }

        private void BassSliderChanged8(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (BassSliderChanged8Notify != null) BassSliderChanged8Notify();
        }

        /// <summary>
        /// Last of the 55 forwarding handlers. Like the others, it does nothing when
        /// TrebleSliderChanged8Notify has no subscribers.
        /// </summary>
        private void TrebleSliderChanged8(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (TrebleSliderChanged8Notify != null) TrebleSliderChanged8Notify();
        }

        #endregion
    }
}

using System;
using System.Windows;
using System.Windows.Controls;

namespace Configurator2013
{
    /// <summary>
    /// Interaction logic for DMXControlsTabControl.xaml
    /// </summary>
    public partial class DMXControlsTabControl : UserControl
    {
        #region "Constructor"

        /// <summary>
        /// Fields turn red through TextChanged triggers, and TextChanged also fires when Text is
        /// set from code. After filling in values from code, the host must call ClearAllRedChanges,
        /// or every loaded field shows as edited.
        /// </summary>
        public DMXControlsTabControl()
        {
            // The XAML event handlers and the storyboard resources used by ClearAllRedChanges are
            // only wired up once this call has run.
            InitializeComponent();
        }
        #endregion

        #region "Events"

        /// <summary>
        /// Delegate definition for notifications of the DMX Merge Mode Changes
        /// </summary>
        public delegate void DMXMergeModeChangedNotifyHandler();

        /// <summary>
        /// DMX Merge Mode Changed
        /// </summary>
        public event DMXMergeModeChangedNotifyHandler DMXMergeModeChangedNotify;

        /// <summary>
        /// Delegate definition for notification of the DMX Start Channel Lost focus event
        /// </summary>
        public delegate void DMXStartChannelLostFocusNotifyHandler();

        /// <summary>
        /// DMX Start Channel has Lost Focus handling
        /// </summary>
        public event DMXStartChannelLostFocusNotifyHandler DMXStartChannelLostFocusNotify;

        /// <summary>
        /// Delegate definition for notification of the DMX End Channel Lost focus event
        /// </summary>
        public delegate void DMXEndChannelLostFocusNotifyHandler();

        /// <summary>
        /// DMX End Channel has Lost Focus handling
        /// </summary>
        public event DMXEndChannelLostFocusNotifyHandler DMXEndChannelLostFocusNotify;

        /// <summary>
        /// Delegate definition for notification of the Ethernet Mapping Checkbox Checked event
        /// </summary>
        public delegate void EnableDMXMappingCBCheckedNotifyHandler();

        /// <summary>
        /// EnableDMXMappingCBChecked Event
        /// </summary>
        public event EnableDMXMappingCBCheckedNotifyHandler EnableDMXMappingCBCheckedNotify;

        /// <summary>
        /// Delegate definition for notification of the Ethernet Mapping Checkbox UnChecked event
        /// </summary>
        public delegate void EnableDMXMappingCBUncheckedNotifyHandler();

        /// <summary>
        /// EnableDMXMappingCBUnchecked Event
        /// </summary>
        public event EnableDMXMappingCBUncheckedNotifyHandler EnableDMXMappingCBUncheckedNotify;

        /// <summary>
        /// Delegate definition for notification of the DMX Ease In Trigger channel Text box changed event
        /// </summary>
        public delegate void EaseInTriggerChannelLostFocusNotifyHandler();

        /// <summary>
        /// DMX Ease In Trigger channel has Lost Focus handling
        /// </summary>
        public event EaseInTriggerChannelLostFocusNotifyHandler EaseInTriggerChannelLostFocusNotify;

        /// <summary>
        /// Delegate definition for notification of the DMX Analog Start channel Text box changed event
        /// </summary>
        public delegate void AnalogStartChannelLostFocusNotifyHandler();

        /// <summary>
        /// DMX Analog Start Channel has Lost Focus handling
        /// </summary>
        public event AnalogStartChannelLostFocusNotifyHandler AnalogStartChannelLostFocusNotify;

        /// <summary>
        /// Delegate definition for notification of the DMX Digital Start channel Text box changed event
        /// </summary>
        public delegate void DigitalStartChannelLostFocusNotifyHandler();

        /// <summary>
        /// DMX Digital Start Channel has Lost Focus handling
        /// </summary>
        public event DigitalStartChannelLostFocusNotifyHandler DigitalStartChannelLostFocusNotify;

        /// <summary>
        /// Delegate definition for notification of the DMX Mapping In Timeout Text box changed event
        /// </summary>
        public delegate void DMXMappingTimeoutLostFocusNotifyHandler();

        /// <summary>
        /// DMX Mapping In Timeout Text box changed event
        /// </summary>
        public event DMXMappingTimeoutLostFocusNotifyHandler DMXMappingTimeoutLostFocusNotify;

        /// <summary>
        /// Delegate definition for notification of the DMX Frame Rate Text box changed event
        /// </summary>
        public delegate void DMXFrameRateLostFocusNotifyHandler();

        /// <summary>
        /// DMX Frame Rate Text box changed event
        /// </summary>
        public event DMXFrameRateLostFocusNotifyHandler DMXFrameRateLostFocusNotify;
        
        /// <summary>
        /// Delegate definition for notification of the DMX Byte Delay Text box changed event
        /// </summary>
        public delegate void DMXByteDelayLostFocusNotifyHandler();

        /// <summary>
        /// DMX Byte Delay Text box changed event
        /// </summary>
        public event DMXByteDelayLostFocusNotifyHandler DMXByteDelayLostFocusNotify;
                
        /// <summary>
        /// Delegate definition to notify parent tab of the DMX Test Slider 1 Change event
        /// </summary>
        public delegate void DMXTestSlider1ChangedNotifyHandler(string dmxChannel, string dmxValue);

        /// <summary>
        /// DMX Test Slider 1 Changed Event
        /// </summary>
        public event DMXTestSlider1ChangedNotifyHandler DMXTestSlider1ChangedNotify;

        /// <summary>
        /// Delegate definition to notify parent tab of the DMX Test Slider 2Change event
        /// </summary>
        public delegate void DMXTestSlider2ChangedNotifyHandler(string dmxChannel, string dmxValue);

        /// <summary>
        /// DMX Test Slider 2 Changed Event
        /// </summary>
        public event DMXTestSlider2ChangedNotifyHandler DMXTestSlider2ChangedNotify;

        /// <summary>
        /// DMX Merge Mode Changed Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DMXMergeModeChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            //Don't save config - save is done only when Apply button pressed. Raise Event for parent to handle
            if (DMXMergeModeChangedNotify != null)
            {
                // SelectionChanged also fires when the selection is set from code, for example
                // while filling in a loaded configuration. The notification carries no value, so
                // the parent must read MergeModeComboBox itself.
                DMXMergeModeChangedNotify();
            }
        }

        /// <summary>
        /// DMX Start Channel has Lost Focus Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DMXStartChannelLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            //Don't save config - save is done only when Apply button pressed. Raise Event for parent to handle
            if (DMXStartChannelLostFocusNotify != null)
            {
                // LostFocus fires whenever focus leaves the box, even when the text did not
                // change. The parent gets no value and must read and validate
                // DMXStartChannelTextBox itself. The red "edited" colour comes from the
                // TextChanged trigger in XAML, not from here.
                DMXStartChannelLostFocusNotify();
            }
        }
        
        /// <summary>
        /// DMX End Channel has Lost Focus Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DMXEndChannelLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            //Don't save config - save is done only when Apply button pressed. Raise Event for parent to handle
            if (DMXEndChannelLostFocusNotify != null)
            {
                // Fired on every focus loss, whether or not the text changed. The end channel is
                // not checked against the start channel here; any such rule belongs to the
                // subscriber.
                DMXEndChannelLostFocusNotify();
            }
        }

        /// <summary>
        /// The Utilize Ethernet Mapping Check Box has been selected event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EnableDMXMappingCBChecked(object sender, System.Windows.RoutedEventArgs e)
        {
            //Don't save config - save is done only when Apply button pressed. Raise Event for parent to handle
            if (EnableDMXMappingCBCheckedNotify != null)
            {
                // WPF raises Checked when IsChecked is set from code as well as by a click.
                // Loading a stored configuration into the check box therefore notifies the parent
                // too, and the handler must tolerate that.
                EnableDMXMappingCBCheckedNotify();
            }
        }
        
        /// <summary>
        /// The Utilize Ethernet Mapping Check Box has been released event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EnableDMXMappingCBUnchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            //Don't save config - save is done only when Apply button pressed. Raise Event for parent to handle
            if (EnableDMXMappingCBUncheckedNotify != null)
            {
                // Unchecked is raised for changes made from code as well, and the parent is
                // notified either way. Checked and Unchecked are separate events, so a subscriber
                // that needs the current state must listen to both.
                EnableDMXMappingCBUncheckedNotify();
            }
        }

        /// <summary>
        /// DMX Ease In Trigger Channel has Lost Focus Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EaseInTriggerChannelLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            //Don't save config - save is done only when Apply button pressed. Raise Event for parent to handle
            if (EaseInTriggerChannelLostFocusNotify != null)
            {
                // Only a signal that focus left the box. The trigger channel text is read and
                // validated by the parent.
                EaseInTriggerChannelLostFocusNotify();
            }
        }

        /// <summary>
        /// DMX Analog Start Channel has Lost Focus Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AnalogStartChannelLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            //Don't save config - save is done only when Apply button pressed. Raise Event for parent to handle
            if (AnalogStartChannelLostFocusNotify != null)
            {
                // Signal only; the parent reads DMXAnalogStartChannelTextBox. No overlap check
                // against the digital start channel is made here.
                AnalogStartChannelLostFocusNotify();
            }
        }
        
        /// <summary>
        /// DMX Digital Start Channel has Lost Focus Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DigitalStartChannelLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            //Don't save config - save is done only when Apply button pressed. Raise Event for parent to handle
            if (DigitalStartChannelLostFocusNotify != null)
            {
                // Signal only; the parent reads DMXDigitalStartChannelTextBox and applies any
                // range rules.
                DigitalStartChannelLostFocusNotify();
            }
        }

        /// <summary>
        /// DMX Mapping In Timeout has Lost Focus Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DMXMappingTimeoutLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            //Don't save config - save is done only when Apply button pressed. Raise Event for parent to handle
            if (DMXMappingTimeoutLostFocusNotify != null)
            {
                // Signal only. The parent reads the timeout from DMXInTimeoutTextBox, which is a
                // different name from this handler's, so keep both in mind when renaming.
                DMXMappingTimeoutLostFocusNotify();
            }
        }
        
        /// <summary>
        /// DMX Frame Rate has Lost Focus Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DMXFrameRateLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            //Don't save config - save is done only when Apply button pressed. Raise Event for parent to handle
            if (DMXFrameRateLostFocusNotify != null)
            {
                // Signal only; the parent parses the frame rate text. Empty or non-numeric text
                // reaches the parent unchanged.
                DMXFrameRateLostFocusNotify();
            }
        }

        /// <summary>
        /// DMX Byte Delay has Lost Focus Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DMXByteDelayLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            //Don't save config - save is done only when Apply button pressed. Raise Event for parent to handle
            if (DMXByteDelayLostFocusNotify != null)
            {
                // Signal only; the parent parses the byte delay text. Nothing is saved until the
                // parent applies it.
                DMXByteDelayLostFocusNotify();
            }
        }

        /// <summary>
        /// Slider 1 Changed Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DMXTestSlider1Changed(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            //Update slider text value
            DMXTestSlider1Value.Text = Convert.ToUInt32(DMXTestSlider1.Value).ToString();

            // Convert.ToUInt32 rounds the slider's double to the nearest integer, with halves
            // going to the even one, so 200.6 gives "201" and 128.5 gives "128". The slider moves
            // continuously, so several drag steps can send the same value twice, for example 200.2
            // and 200.4 both give "200".
            if (DMXTestSlider1ChangedNotify != null)
            {
                // The channel is the test box's raw text, passed with no parsing or range check,
                // so it may be empty or non-numeric. Whoever subscribes must validate it. The
                // value is always a whole number from "0" to "255", since the slider is bounded by
                // Minimum and Maximum.
                DMXTestSlider1ChangedNotify(DMXTestChannel1TextBox.Text, Convert.ToUInt32(DMXTestSlider1.Value).ToString());
            }
        }

        /// <summary>
        /// Slider 2 Changed Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DMXTestSlider2Changed(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            //Update slider text value
            DMXTestSlider2Value.Text = Convert.ToUInt32(DMXTestSlider2.Value).ToString();

            // This handler runs on every ValueChanged, including value changes made from code, so
            // setting the slider position from code also notifies the parent.
            if (DMXTestSlider2ChangedNotify != null)
            {
                // Same contract as slider 1: the channel is unvalidated text from the box, and the
                // value is the rounded slider position from "0" to "255".
                DMXTestSlider2ChangedNotify(DMXTestChannel2TextBox.Text, Convert.ToUInt32(DMXTestSlider2.Value).ToString());
            }
        }
        #endregion

        #region "Methods"

        /// <summary>
        /// Initialize Changes
        /// </summary>
        public void ClearAllRedChanges()
        {
            ((System.Windows.Media.Animation.Storyboard)this.Resources["DMXMergeStartChangedSB"]).Stop(this);
            ((System.Windows.Media.Animation.Storyboard)this.Resources["DMXMergeEndChangedSB"]).Stop(this);
            ((System.Windows.Media.Animation.Storyboard)this.Resources["EaseInTriggerChannelChangedSB"]).Stop(this);
            ((System.Windows.Media.Animation.Storyboard)this.Resources["AnalogStartChannelChangedSB"]).Stop(this);
            ((System.Windows.Media.Animation.Storyboard)this.Resources["DigitalStartChannelChangedSB"]).Stop(this);
            ((System.Windows.Media.Animation.Storyboard)this.Resources["DMXMappingTimeoutChangedSB"]).Stop(this);
            ((System.Windows.Media.Animation.Storyboard)this.Resources["DMXFrameRateChangedSB"]).Stop(this);
            ((System.Windows.Media.Animation.Storyboard)this.Resources["DMXByteDelayChangedSB"]).Stop(this);
        }
        #endregion
    }
}

/*
 * A WPF user control drives eight analog output channels, each with a slider, a Min button, a Max
 * button and a text readout. It turns slider moves and button clicks into strings, updates its own
 * labels, and raises per-channel events for any subscriber. Min and Max clicks report the rounded
 * slider position times 100, while slider moves report the rounded position alone and show it with
 * a percent sign. A separate event reports focus leaving an ease-in time field, and
 * ClearAllRedChanges stops a storyboard held in the control's resources. None of the private
 * handlers are called here, so each depends on being attached to its element in the markup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Configurator2013
{
    public partial class AnalogOutputTabControl : UserControl
    {
        #region Constructor

        /// <summary>
        /// InitializeComponent creates the named elements such as Analog1Slider and Output1Value,
        /// so it has to run before any handler below can read or write them.
        /// </summary>
        public AnalogOutputTabControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Event Notifications

        /// <summary>
        /// Every channel has three events whose single string carries either a value times 100 (Min
        /// and Max) or a plain rounded slider value (slider moves), so a subscriber has to know
        /// which event it is on to scale the number correctly.
        /// </summary>
        public delegate void Output1SetMinClickedNotifyHandler(string theValue);
        public event Output1SetMinClickedNotifyHandler Output1SetMinClickedNotify;

        public delegate void Output1SetMaxClickedNotifyHandler(string theValue);
        public event Output1SetMaxClickedNotifyHandler Output1SetMaxClickedNotify;

        public delegate void Output1SliderChangedNotifyHandler(string theValue);
        public event Output1SliderChangedNotifyHandler Output1SliderChangedNotify;

        public delegate void Output2SetMinClickedNotifyHandler(string theValue);
        public event Output2SetMinClickedNotifyHandler Output2SetMinClickedNotify;

        public delegate void Output2SetMaxClickedNotifyHandler(string theValue);
        public event Output2SetMaxClickedNotifyHandler Output2SetMaxClickedNotify;

        public delegate void Output2SliderChangedNotifyHandler(string theValue);
        public event Output2SliderChangedNotifyHandler Output2SliderChangedNotify;

        public delegate void Output3SetMinClickedNotifyHandler(string theValue);
        public event Output3SetMinClickedNotifyHandler Output3SetMinClickedNotify;

        public delegate void Output3SetMaxClickedNotifyHandler(string theValue);
        public event Output3SetMaxClickedNotifyHandler Output3SetMaxClickedNotify;

        public delegate void Output3SliderChangedNotifyHandler(string theValue);
        public event Output3SliderChangedNotifyHandler Output3SliderChangedNotify;

        public delegate void Output4SetMinClickedNotifyHandler(string theValue);
        public event Output4SetMinClickedNotifyHandler Output4SetMinClickedNotify;

        public delegate void Output4SetMaxClickedNotifyHandler(string theValue);
        public event Output4SetMaxClickedNotifyHandler Output4SetMaxClickedNotify;

        public delegate void Output4SliderChangedNotifyHandler(string theValue);
        public event Output4SliderChangedNotifyHandler Output4SliderChangedNotify;

        public delegate void Output5SetMinClickedNotifyHandler(string theValue);
        public event Output5SetMinClickedNotifyHandler Output5SetMinClickedNotify;

        public delegate void Output5SetMaxClickedNotifyHandler(string theValue);
        public event Output5SetMaxClickedNotifyHandler Output5SetMaxClickedNotify;

        public delegate void Output5SliderChangedNotifyHandler(string theValue);
        public event Output5SliderChangedNotifyHandler Output5SliderChangedNotify;

        public delegate void Output6SetMinClickedNotifyHandler(string theValue);
        public event Output6SetMinClickedNotifyHandler Output6SetMinClickedNotify;

        public delegate void Output6SetMaxClickedNotifyHandler(string theValue);
        public event Output6SetMaxClickedNotifyHandler Output6SetMaxClickedNotify;

        public delegate void Output6SliderChangedNotifyHandler(string theValue);
        public event Output6SliderChangedNotifyHandler Output6SliderChangedNotify;

        public delegate void Output7SetMinClickedNotifyHandler(string theValue);
        public event Output7SetMinClickedNotifyHandler Output7SetMinClickedNotify;

        public delegate void Output7SetMaxClickedNotifyHandler(string theValue);
        public event Output7SetMaxClickedNotifyHandler Output7SetMaxClickedNotify;

        public delegate void Output7SliderChangedNotifyHandler(string theValue);
        public event Output7SliderChangedNotifyHandler Output7SliderChangedNotify;

        public delegate void Output8SetMinClickedNotifyHandler(string theValue);
        public event Output8SetMinClickedNotifyHandler Output8SetMinClickedNotify;

        public delegate void Output8SetMaxClickedNotifyHandler(string theValue);
        public event Output8SetMaxClickedNotifyHandler Output8SetMaxClickedNotify;

        public delegate void Output8SliderChangedNotifyHandler(string theValue);
        public event Output8SliderChangedNotifyHandler Output8SliderChangedNotify;

        /// <summary>
        /// Unlike the channel events this one carries no value, so a subscriber that needs the
        /// ease-in time has to read it from the control itself.
        /// </summary>
        public delegate void EaseInTimeLostFocusNotifyHandler();
        public event EaseInTimeLostFocusNotifyHandler EaseInTimeLostFocusNotify;

        #endregion

        #region Outputs

        /// <summary>
        /// Convert.ToInt32 rounds half to even before scaling, so a slider at 42.6 gives 43 and
        /// then "4300", while 42.5 gives 42 and "4200"; the same string is shown on the button and
        /// passed on.
        /// </summary>
        private void SetAnalog1Min(object sender, RoutedEventArgs e)
        {
            string theOutput = ((Convert.ToInt32(Analog1Slider.Value) * 100)).ToString();

            Analog1MinButton.Content = theOutput;

            // With no subscriber the button label is still updated, so the control can show a Min
            // value that nothing else has received.
            if (this.Output1SetMinClickedNotify != null)
            {
                this.Output1SetMinClickedNotify(theOutput);
            }
        }

        /// <summary>
        /// Max uses the same scaling as Min and nothing compares the two, so setting Max with the
        /// slider below the stored Min is accepted as it is.
        /// </summary>
        private void SetAnalog1Max(object sender, RoutedEventArgs e)
        {
            string theOutput = ((Convert.ToInt32(Analog1Slider.Value) * 100)).ToString();

            Analog1MaxButton.Content = theOutput;

            if (this.Output1SetMaxClickedNotify != null)
            {
                this.Output1SetMaxClickedNotify(theOutput);
            }
        }

        /// <summary>
        /// Both strings come from one rounded value, so a slider at 57.4 sends "57" to subscribers
        /// and shows "57%" in the readout.
        /// </summary>
        private void Analog1SliderChanged(Object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            string theSliderVal = Convert.ToInt32(Analog1Slider.Value).ToString();
            string theChangeVal = Convert.ToInt32(Analog1Slider.Value).ToString() + "%";

            // Subscribers are notified before the readout is written, so an exception thrown by a
            // subscriber leaves the old percentage on screen.
            if (this.Output1SliderChangedNotify != null)
            {
                this.Output1SliderChangedNotify(theSliderVal);
            }

            Output1Value.Text = theChangeVal;
        }

        private void SetAnalog2Min(object sender, RoutedEventArgs e)
        {
            // The multiplication runs in the default unchecked int context, so it only matches the
            // slider for values small enough that times 100 stays within int range.
            string theOutput = ((Convert.ToInt32(Analog2Slider.Value) * 100)).ToString();

            Analog2MinButton.Content = theOutput;

            // As on channel 1, only the Output2 events are raised here; the channels share no
            // state, so each button affects just its own channel.
            if (this.Output2SetMinClickedNotify != null)
            {
                this.Output2SetMinClickedNotify(theOutput);
            }
        }

        private void SetAnalog2Max(object sender, RoutedEventArgs e)
        {
            string theOutput = ((Convert.ToInt32(Analog2Slider.Value) * 100)).ToString();

            Analog2MaxButton.Content = theOutput;

            if (this.Output2SetMaxClickedNotify != null)
            {
                this.Output2SetMaxClickedNotify(theOutput);
            }
        }

        /// <summary>
        /// Channel 2's slider handler follows the same order as channel 1: subscribers are notified
        /// first, then the readout text is set.
        /// </summary>
        private void Analog2SliderChanged(Object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            string theSliderVal = Convert.ToInt32(Analog2Slider.Value).ToString();
            string theChangeVal = Convert.ToInt32(Analog2Slider.Value).ToString() + "%";

            if (this.Output2SliderChangedNotify != null)
            {
                this.Output2SliderChangedNotify(theSliderVal);
            }

            Output2Value.Text = theChangeVal;

        }

        /// <summary>
        /// From channel 3 onward the slider handler comes before the Min and Max handlers in the
        /// source, but it behaves exactly like the channel 1 and 2 versions.
        /// </summary>
        private void Analog3SliderChanged(Object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            string theSliderVal = Convert.ToInt32(Analog3Slider.Value).ToString();
            string theChangeVal = Convert.ToInt32(Analog3Slider.Value).ToString() + "%";

            if (this.Output3SliderChangedNotify != null)
            {
                this.Output3SliderChangedNotify(theSliderVal);
            }

            Output3Value.Text = theChangeVal;
        }

        private void SetAnalog3Min(object sender, RoutedEventArgs e)
        {
            // Reads the slider at the moment of the click, so the value sent is whatever position
            // the slider has reached, even if its ValueChanged event has not yet updated the
            // readout.
            string theOutput = ((Convert.ToInt32(Analog3Slider.Value) * 100)).ToString();

            Analog3MinButton.Content = theOutput;

            if (this.Output3SetMinClickedNotify != null)
            {
                this.Output3SetMinClickedNotify(theOutput);
            }
        }

        private void SetAnalog3Max(object sender, RoutedEventArgs e)
        {
            // Pressing Min and then Max without moving the slider sends the same string to both
            // events.
            string theOutput = ((Convert.ToInt32(Analog3Slider.Value) * 100)).ToString();

            Analog3MaxButton.Content = theOutput;

            if (this.Output3SetMaxClickedNotify != null)
            {
                this.Output3SetMaxClickedNotify(theOutput);
            }
        }

        private void Analog4SliderChanged(Object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            // Channel 4's readout and event value always match, because both come from the same
            // Convert.ToInt32 call on the current slider value.
            string theSliderVal = Convert.ToInt32(Analog4Slider.Value).ToString();
            string theChangeVal = Convert.ToInt32(Analog4Slider.Value).ToString() + "%";

            if (this.Output4SliderChangedNotify != null)
            {
                this.Output4SliderChangedNotify(theSliderVal);
            }

            Output4Value.Text = theChangeVal;
        }

        private void SetAnalog4Min(object sender, RoutedEventArgs e)
        {
            // A slider at 0 gives "0" here and sends it like any other value; zero is not treated
            // as a special case.
            string theOutput = ((Convert.ToInt32(Analog4Slider.Value) * 100)).ToString();

            Analog4MinButton.Content = theOutput;

            if (this.Output4SetMinClickedNotify != null)
            {
                this.Output4SetMinClickedNotify(theOutput);
            }
        }

        private void SetAnalog4Max(object sender, RoutedEventArgs e)
        {
            string theOutput = ((Convert.ToInt32(Analog4Slider.Value) * 100)).ToString();

            Analog4MaxButton.Content = theOutput;

            if (this.Output4SetMaxClickedNotify != null)
            {
                this.Output4SetMaxClickedNotify(theOutput);
            }
        }

        /// <summary>
        /// Channel 5 follows the same pattern: the raw rounded value goes to subscribers and the
        /// percent form goes to Output5Value.
        /// </summary>
        private void Analog5SliderChanged(Object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            string theSliderVal = Convert.ToInt32(Analog5Slider.Value).ToString();
            string theChangeVal = Convert.ToInt32(Analog5Slider.Value).ToString() + "%";

            if (this.Output5SliderChangedNotify != null)
            {
                this.Output5SliderChangedNotify(theSliderVal);
            }

            Output5Value.Text = theChangeVal;
        }

        private void SetAnalog5Min(object sender, RoutedEventArgs e)
        {
            // The button content is replaced with the number string, so the button's original
            // caption is gone after the first click.
            string theOutput = ((Convert.ToInt32(Analog5Slider.Value) * 100)).ToString();

            Analog5MinButton.Content = theOutput;

            if (this.Output5SetMinClickedNotify != null)
            {
                this.Output5SetMinClickedNotify(theOutput);
            }
        }

        private void SetAnalog5Max(object sender, RoutedEventArgs e)
        {
            string theOutput = ((Convert.ToInt32(Analog5Slider.Value) * 100)).ToString();

            Analog5MaxButton.Content = theOutput;

            if (this.Output5SetMaxClickedNotify != null)
            {
                this.Output5SetMaxClickedNotify(theOutput);
            }
        }

        /// <summary>
        /// A change to Analog6Slider raises only Output6SliderChangedNotify; no other channel's
        /// readout or event is touched.
        /// </summary>
        private void Analog6SliderChanged(Object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            string theSliderVal = Convert.ToInt32(Analog6Slider.Value).ToString();
            string theChangeVal = Convert.ToInt32(Analog6Slider.Value).ToString() + "%";

            if (this.Output6SliderChangedNotify != null)
            {
                this.Output6SliderChangedNotify(theSliderVal);
            }

            Output6Value.Text = theChangeVal;
        }

        private void SetAnalog6Min(object sender, RoutedEventArgs e)
        {
            // Negative slider values, if the slider allows them, pass through unchanged in sign,
            // so -3 becomes "-300".
            string theOutput = ((Convert.ToInt32(Analog6Slider.Value) * 100)).ToString();

            Analog6MinButton.Content = theOutput;

            if (this.Output6SetMinClickedNotify != null)
            {
                this.Output6SetMinClickedNotify(theOutput);
            }
        }

        private void SetAnalog6Max(object sender, RoutedEventArgs e)
        {
            string theOutput = ((Convert.ToInt32(Analog6Slider.Value) * 100)).ToString();

            Analog6MaxButton.Content = theOutput;

            if (this.Output6SetMaxClickedNotify != null)
            {
                this.Output6SetMaxClickedNotify(theOutput);
            }

        }

        /// <summary>
        /// Channel 7 updates Output7Value after notifying, with the same rounding as the other
        /// channels.
        /// </summary>
        private void Analog7SliderChanged(Object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            string theSliderVal = Convert.ToInt32(Analog7Slider.Value).ToString();
            string theChangeVal = Convert.ToInt32(Analog7Slider.Value).ToString() + "%";

            if (this.Output7SliderChangedNotify != null)
            {
                this.Output7SliderChangedNotify(theSliderVal);
            }

            Output7Value.Text = theChangeVal;
        }

        private void SetAnalog7Min(object sender, RoutedEventArgs e)
        {
            // The string is built before the null check, so the button label changes whether or
            // not anything is subscribed.
            string theOutput = ((Convert.ToInt32(Analog7Slider.Value) * 100)).ToString();

            Analog7MinButton.Content = theOutput;

            if (this.Output7SetMinClickedNotify != null)
            {
                this.Output7SetMinClickedNotify(theOutput);
            }
        }

        private void SetAnalog7Max(object sender, RoutedEventArgs e)
        {
            string theOutput = ((Convert.ToInt32(Analog7Slider.Value) * 100)).ToString();

            Analog7MaxButton.Content = theOutput;

            if (this.Output7SetMaxClickedNotify != null)
            {
                this.Output7SetMaxClickedNotify(theOutput);
            }
        }

        /// <summary>
        /// The last channel's slider handler writes to Output8Value, the eighth and final readout
        /// this control updates.
        /// </summary>
        private void Analog8SliderChanged(Object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            string theSliderVal = Convert.ToInt32(Analog8Slider.Value).ToString();
            string theChangeVal = Convert.ToInt32(Analog8Slider.Value).ToString() + "%";

            if (this.Output8SliderChangedNotify != null)
            {
                this.Output8SliderChangedNotify(theSliderVal);
            }

            Output8Value.Text = theChangeVal;
        }

        private void SetAnalog8Min(object sender, RoutedEventArgs e)
        {
            // Channel 8's Min value uses the same half-to-even rounding, so 12.5 gives "1200" and
            // 13.5 gives "1400".
            string theOutput = ((Convert.ToInt32(Analog8Slider.Value) * 100)).ToString();

            Analog8MinButton.Content = theOutput;

            if (this.Output8SetMinClickedNotify != null)
            {
                this.Output8SetMinClickedNotify(theOutput);
            }
        }

        private void SetAnalog8Max(object sender, RoutedEventArgs e)
        {
            // The scaled string goes both to Analog8MaxButton and to Output8SetMaxClickedNotify,
            // so label and event always carry identical text.
            string theOutput = ((Convert.ToInt32(Analog8Slider.Value) * 100)).ToString();

            Analog8MaxButton.Content = theOutput;

            if (this.Output8SetMaxClickedNotify != null)
            {
                this.Output8SetMaxClickedNotify(theOutput);
            }
        }

        #endregion

        /// <summary>
        /// Looks up the storyboard by key and stops it with this control as the controlling
        /// element, which removes the values it was animating so they return to their base values;
        /// if the key were missing, the cast would yield null and the Stop call would throw.
        /// </summary>
        public void ClearAllRedChanges()
        {
            Storyboard sb = (Storyboard)this.Resources["EaseInTimeChangedSB"];
            sb.Stop(this);
        }

        #region EaseIn
        /// <summary>
        /// Only forwards the lost-focus notification; it reads no field, checks no value and
        /// changes nothing on screen itself.
        /// </summary>
        private void EaseInTimeLostFocus(object sender, RoutedEventArgs e)
        {
            
            if (this.EaseInTimeLostFocusNotify != null)
            {
                this.EaseInTimeLostFocusNotify();
            }
        }
        #endregion
    }
}

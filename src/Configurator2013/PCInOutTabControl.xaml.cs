/*
 * Relays user actions on a tab of in/out controls to the host as plain .NET events, so the host
 * decides what each action means. Sixteen parameterless output handlers, eight min and eight max
 * setters, eight slider-change handlers and one lost-focus handler each raise their own matching
 * event, and skip it when nobody has subscribed. The min and max setters read the current value of
 * the paired slider, scale it by 100, show the result on the pressed button and pass the same
 * string on. The slider handlers forward the rounded value and show it with a percent sign, and
 * ClearAllRedChanges lets the host stop one storyboard resource.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using System.Security;
using System.Windows.Controls.Primitives;
using System.Management;

namespace Configurator2013
{
    /// <summary>
    /// Interaction logic for PCInOutTabControl.xaml
    /// </summary>
    public partial class PCInOutTabControl : UserControl
    {
        //DeviceOutput1StatusBox
        public delegate void Output1ClickedNotifyHandler();
        /// <summary>
        /// Output events carry no arguments, so a subscriber can tell the sixteen outputs apart
        /// only by which event it attached to. Each one is raised by the OutputNClicked handler
        /// with the same number.
        /// </summary>
        public event Output1ClickedNotifyHandler Output1ClickedNotify;
        //DeviceOutput2StatusBox
        public delegate void Output2ClickedNotifyHandler();
        public event Output2ClickedNotifyHandler Output2ClickedNotify;
        //DeviceOutput3StatusBox
        public delegate void Output3ClickedNotifyHandler();
        public event Output3ClickedNotifyHandler Output3ClickedNotify;
        //DeviceOutput4StatusBox
        public delegate void Output4ClickedNotifyHandler();
        public event Output4ClickedNotifyHandler Output4ClickedNotify;
        //DeviceOutput5StatusBox
        public delegate void Output5ClickedNotifyHandler();
        public event Output5ClickedNotifyHandler Output5ClickedNotify;
        //DeviceOutput6StatusBox
        public delegate void Output6ClickedNotifyHandler();
        public event Output6ClickedNotifyHandler Output6ClickedNotify;
        //DeviceOutput7StatusBox
        public delegate void Output7ClickedNotifyHandler();
        public event Output7ClickedNotifyHandler Output7ClickedNotify;
        //DeviceOutput8StatusBox
        public delegate void Output8ClickedNotifyHandler();
        public event Output8ClickedNotifyHandler Output8ClickedNotify;
        //DeviceOutput9StatusBox
        public delegate void Output9ClickedNotifyHandler();
        public event Output9ClickedNotifyHandler Output9ClickedNotify;
        //DeviceOutput10StatusBox
        public delegate void Output10ClickedNotifyHandler();
        public event Output10ClickedNotifyHandler Output10ClickedNotify;
        //DeviceOutput11StatusBox
        public delegate void Output11ClickedNotifyHandler();
        public event Output11ClickedNotifyHandler Output11ClickedNotify;
        //DeviceOutput12StatusBox
        public delegate void Output12ClickedNotifyHandler();
        public event Output12ClickedNotifyHandler Output12ClickedNotify;
        //DeviceOutput13StatusBox
        public delegate void Output13ClickedNotifyHandler();
        public event Output13ClickedNotifyHandler Output13ClickedNotify;
        //DeviceOutput14StatusBox
        public delegate void Output14ClickedNotifyHandler();
        public event Output14ClickedNotifyHandler Output14ClickedNotify;
        //DeviceOutput15StatusBox
        public delegate void Output15ClickedNotifyHandler();
        public event Output15ClickedNotifyHandler Output15ClickedNotify;
        //DeviceOutput16StatusBox
        public delegate void Output16ClickedNotifyHandler();
        public event Output16ClickedNotifyHandler Output16ClickedNotify;

        //Analog1Button
        public delegate void Analog1MinClickedNotifyHandler(string theValue);
        /// <summary>
        /// Min events carry the paired slider's value rounded to an int and multiplied by 100, as a
        /// decimal string. For example, a slider at 7.4 gives "700", and the same string also
        /// becomes the button's content.
        /// </summary>
        public event Analog1MinClickedNotifyHandler Analog1MinClickedNotify;
        //Analog2Button
        public delegate void Analog2MinClickedNotifyHandler(string theValue);
        public event Analog2MinClickedNotifyHandler Analog2MinClickedNotify;
        //Analog3Button
        public delegate void Analog3MinClickedNotifyHandler(string theValue);
        public event Analog3MinClickedNotifyHandler Analog3MinClickedNotify;
        //Analog4Button
        public delegate void Analog4MinClickedNotifyHandler(string theValue);
        public event Analog4MinClickedNotifyHandler Analog4MinClickedNotify;

        //Servo1Button
        public delegate void Servo1MinClickedNotifyHandler(string theValue);
        /// <summary>
        /// Servo min events use the same rounding and scaling as the analog ones, but they read the
        /// ServoN sliders and write the ServoNMinButton content.
        /// </summary>
        public event Servo1MinClickedNotifyHandler Servo1MinClickedNotify;
        //Servo2Button
        public delegate void Servo2MinClickedNotifyHandler(string theValue);
        public event Servo2MinClickedNotifyHandler Servo2MinClickedNotify;
        //Servo3Button
        public delegate void Servo3MinClickedNotifyHandler(string theValue);
        public event Servo3MinClickedNotifyHandler Servo3MinClickedNotify;
        //Servo4Button
        public delegate void Servo4MinClickedNotifyHandler(string theValue);
        public event Servo4MinClickedNotifyHandler Servo4MinClickedNotify;

        //Analog1MaxButton
        public delegate void Analog1MaxClickedNotifyHandler(string theValue);
        /// <summary>
        /// Max events use exactly the same scaling as the min ones. Only the button that shows the
        /// text and the event that fires differ, so a subscriber must tell min from max by the
        /// event it receives.
        /// </summary>
        public event Analog1MaxClickedNotifyHandler Analog1MaxClickedNotify;
        //Analog2MaxButton
        public delegate void Analog2MaxClickedNotifyHandler(string theValue);
        public event Analog2MaxClickedNotifyHandler Analog2MaxClickedNotify;
        //Analog3MaxButton
        public delegate void Analog3MaxClickedNotifyHandler(string theValue);
        public event Analog3MaxClickedNotifyHandler Analog3MaxClickedNotify;
        //Analog4MaxButton
        public delegate void Analog4MaxClickedNotifyHandler(string theValue);
        public event Analog4MaxClickedNotifyHandler Analog4MaxClickedNotify;

        //Servo1MaxButton
        public delegate void Servo1MaxClickedNotifyHandler(string theValue);
        /// <summary>
        /// Servo max events follow the same pattern as the analog max events, reading the ServoN
        /// slider and writing the ServoNMaxButton content.
        /// </summary>
        public event Servo1MaxClickedNotifyHandler Servo1MaxClickedNotify;
        //Servo2MaxButton
        public delegate void Servo2MaxClickedNotifyHandler(string theValue);
        public event Servo2MaxClickedNotifyHandler Servo2MaxClickedNotify;
        //Servo3MaxButton
        public delegate void Servo3MaxClickedNotifyHandler(string theValue);
        public event Servo3MaxClickedNotifyHandler Servo3MaxClickedNotify;
        //Servo4MaxButton
        public delegate void Servo4MaxClickedNotifyHandler(string theValue);
        public event Servo4MaxClickedNotifyHandler Servo4MaxClickedNotify;


        //Analog1
        public delegate void Analog1SliderChangedNotifyHandler(string theValue);
        /// <summary>
        /// Slider-change events carry the rounded slider value with no scaling and no percent sign.
        /// For example, "42" is sent while the label beside the slider shows "42%".
        /// </summary>
        public event Analog1SliderChangedNotifyHandler Analog1SliderChangedNotify;

        //Analog2
        public delegate void Analog2SliderChangedNotifyHandler(string theValue);
        public event Analog2SliderChangedNotifyHandler Analog2SliderChangedNotify;

        //Analog3
        public delegate void Analog3SliderChangedNotifyHandler(string theValue);
        public event Analog3SliderChangedNotifyHandler Analog3SliderChangedNotify;

        //Analog4
        public delegate void Analog4SliderChangedNotifyHandler(string theValue);
        public event Analog4SliderChangedNotifyHandler Analog4SliderChangedNotify;

        //Servo1
        public delegate void Servo1SliderChangedNotifyHandler(string theValue);
        /// <summary>
        /// Servo slider events carry the same unscaled rounded value as the analog ones, so a
        /// subscriber gets "42" whether an analog or a servo slider moved.
        /// </summary>
        public event Servo1SliderChangedNotifyHandler Servo1SliderChangedNotify;

        //Servo2
        public delegate void Servo2SliderChangedNotifyHandler(string theValue);
        public event Servo2SliderChangedNotifyHandler Servo2SliderChangedNotify;

        //Servo3
        public delegate void Servo3SliderChangedNotifyHandler(string theValue);
        public event Servo3SliderChangedNotifyHandler Servo3SliderChangedNotify;

        //Servo4
        public delegate void Servo4SliderChangedNotifyHandler(string theValue);
        public event Servo4SliderChangedNotifyHandler Servo4SliderChangedNotify;


        //EaseIn
        public delegate void EaseInTimeLostFocusNotifyHandler();
        /// <summary>
        /// Raised with no arguments when the ease-in field loses focus. The handler neither reads
        /// nor checks the field, so any parsing of its text is left to the subscriber.
        /// </summary>
        public event EaseInTimeLostFocusNotifyHandler EaseInTimeLostFocusNotify;


        /// <summary>
        /// Builds the control from its markup. InitializeComponent has to run first because it
        /// assigns the named sliders, buttons and text blocks that every handler below reads or
        /// writes.
        /// </summary>
        public PCInOutTabControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sender and event args are ignored. The null check skips raising when no handler is
        /// attached, because invoking a null delegate throws NullReferenceException.
        /// </summary>
        private void Output1Clicked(object sender, RoutedEventArgs e)
        {
            if (Output1ClickedNotify != null)
                Output1ClickedNotify();
        }
        private void Output2Clicked(object sender, RoutedEventArgs e)
        {
            if (Output2ClickedNotify != null)
                Output2ClickedNotify();
        }
        private void Output3Clicked(object sender, RoutedEventArgs e)
        {
            if (Output3ClickedNotify != null)
                Output3ClickedNotify();
        }
        private void Output4Clicked(object sender, RoutedEventArgs e)
        {
            if (Output4ClickedNotify != null)
                Output4ClickedNotify();
        }
        private void Output5Clicked(object sender, RoutedEventArgs e)
        {
            if (Output5ClickedNotify != null)
                Output5ClickedNotify();
        }
        private void Output6Clicked(object sender, RoutedEventArgs e)
        {
            if (Output6ClickedNotify != null)
                Output6ClickedNotify();
        }
        private void Output7Clicked(object sender, RoutedEventArgs e)
        {
            if (Output7ClickedNotify != null)
                Output7ClickedNotify();
        }
        private void Output8Clicked(object sender, RoutedEventArgs e)
        {
            if (Output8ClickedNotify != null)
                Output8ClickedNotify();
        }
        private void Output9Clicked(object sender, RoutedEventArgs e)
        {
            if (Output9ClickedNotify != null)
                Output9ClickedNotify();
        }
        private void Output10Clicked(object sender, RoutedEventArgs e)
        {
            if (Output10ClickedNotify != null)
                Output10ClickedNotify();
        }
        private void Output11Clicked(object sender, RoutedEventArgs e)
        {
            if (Output11ClickedNotify != null)
                Output11ClickedNotify();
        }
        private void Output12Clicked(object sender, RoutedEventArgs e)
        {
            if (Output12ClickedNotify != null)
                Output12ClickedNotify();
        }
        private void Output13Clicked(object sender, RoutedEventArgs e)
        {
            if (Output13ClickedNotify != null)
                Output13ClickedNotify();
        }
        private void Output14Clicked(object sender, RoutedEventArgs e)
        {
            if (Output14ClickedNotify != null)
                Output14ClickedNotify();
        }
        private void Output15Clicked(object sender, RoutedEventArgs e)
        {
            if (Output15ClickedNotify != null)
                Output15ClickedNotify();
        }
        /// <summary>
        /// Last of the sixteen identical relays. Adding another output needs its own delegate,
        /// event and handler following this same pattern.
        /// </summary>
        private void Output16Clicked(object sender, RoutedEventArgs e)
        {
            if (Output16ClickedNotify != null)
                Output16ClickedNotify();
        }

        /// <summary>
        /// Convert.ToInt32 rounds the double to the nearest integer before the multiply, with
        /// halves going to the even neighbour. So 42.5 becomes 42 and gives "4200", while 43.5
        /// becomes 44 and gives "4400".
        /// </summary>
        private void SetAnalog1Min(object sender, RoutedEventArgs e)
        {
            String myValue = ((Convert.ToInt32(Analog1Slider.Value)) * 100).ToString();
            // The button content is set before the event fires, so the shown value stays even if a
            // subscriber throws.
            Analog1MinButton.Content = myValue;
            if (Analog1MinClickedNotify != null)
                Analog1MinClickedNotify(myValue);
        }
        /// <summary>
        /// Same steps as SetAnalog1Min, applied to Analog2Slider and Analog2MinButton. A slider at
        /// 0 shows and sends "0".
        /// </summary>
        private void SetAnalog2Min(object sender, RoutedEventArgs e)
        {
            String myValue = ((Convert.ToInt32(Analog2Slider.Value)) * 100).ToString();
            Analog2MinButton.Content = myValue;
            if (Analog2MinClickedNotify != null)
                Analog2MinClickedNotify(myValue);
        }
        private void SetAnalog3Min(object sender, RoutedEventArgs e)
        {
            String myValue = ((Convert.ToInt32(Analog3Slider.Value)) * 100).ToString();
            Analog3MinButton.Content = myValue;
            if (Analog3MinClickedNotify != null)
                Analog3MinClickedNotify(myValue);
        }
        private void SetAnalog4Min(object sender, RoutedEventArgs e)
        {
            String myValue = ((Convert.ToInt32(Analog4Slider.Value)) * 100).ToString();
            Analog4MinButton.Content = myValue;
            if (Analog4MinClickedNotify != null)
                Analog4MinClickedNotify(myValue);
        }

        /// <summary>
        /// Servo min uses the same rounding and times-100 scaling as the analog setters. With
        /// Servo1Slider at 90, it shows and sends "9000".
        /// </summary>
        private void SetServo1Min(object sender, RoutedEventArgs e)
        {
            String myValue = ((Convert.ToInt32(Servo1Slider.Value)) * 100).ToString();
            Servo1MinButton.Content = myValue;
            if (Servo1MinClickedNotify != null)
                Servo1MinClickedNotify(myValue);
        }
        private void SetServo2Min(object sender, RoutedEventArgs e)
        {
            String myValue = ((Convert.ToInt32(Servo2Slider.Value)) * 100).ToString();
            Servo2MinButton.Content = myValue;
            if (Servo2MinClickedNotify != null)
                Servo2MinClickedNotify(myValue);
        }
        private void SetServo3Min(object sender, RoutedEventArgs e)
        {
            String myValue = ((Convert.ToInt32(Servo3Slider.Value)) * 100).ToString();
            Servo3MinButton.Content = myValue;
            if (Servo3MinClickedNotify != null)
                Servo3MinClickedNotify(myValue);
        }
        private void SetServo4Min(object sender, RoutedEventArgs e)
        {
            String myValue = ((Convert.ToInt32(Servo4Slider.Value)) * 100).ToString();
            Servo4MinButton.Content = myValue;
            if (Servo4MinClickedNotify != null)
                Servo4MinClickedNotify(myValue);
        }

        /// <summary>
        /// Reads the same Analog1Slider as SetAnalog1Min, so min and max are both taken from one
        /// slider, at whatever position it has when each button is pressed. Nothing here compares
        /// the two, so a max below the min is shown and sent as it is.
        /// </summary>
        private void SetAnalog1Max(object sender, RoutedEventArgs e)
        {
            String myValue = ((Convert.ToInt32(Analog1Slider.Value)) * 100).ToString();
            Analog1MaxButton.Content = myValue;
            if (Analog1MaxClickedNotify != null)
                Analog1MaxClickedNotify(myValue);
        }
        private void SetAnalog2Max(object sender, RoutedEventArgs e)
        {
            String myValue = ((Convert.ToInt32(Analog2Slider.Value)) * 100).ToString();
            Analog2MaxButton.Content = myValue;
            if (Analog2MaxClickedNotify != null)
                Analog2MaxClickedNotify(myValue);
        }
        private void SetAnalog3Max(object sender, RoutedEventArgs e)
        {
            String myValue = ((Convert.ToInt32(Analog3Slider.Value)) * 100).ToString();
            Analog3MaxButton.Content = myValue;
            if (Analog3MaxClickedNotify != null)
                Analog3MaxClickedNotify(myValue);
        }
        private void SetAnalog4Max(object sender, RoutedEventArgs e)
        {
            String myValue = ((Convert.ToInt32(Analog4Slider.Value)) * 100).ToString();
            Analog4MaxButton.Content = myValue;
            if (Analog4MaxClickedNotify != null)
                Analog4MaxClickedNotify(myValue);
        }

        /// <summary>
        /// Servo1 max is captured from Servo1Slider exactly as Servo1 min is. Pressing both buttons
        /// without moving the slider sends the same string twice, through two different events.
        /// </summary>
        private void SetServo1Max(object sender, RoutedEventArgs e)
        {
            String myValue = ((Convert.ToInt32(Servo1Slider.Value)) * 100).ToString();
            Servo1MaxButton.Content = myValue;
            if (Servo1MaxClickedNotify != null)
                Servo1MaxClickedNotify(myValue);
        }
        private void SetServo2Max(object sender, RoutedEventArgs e)
        {
            String myValue = ((Convert.ToInt32(Servo2Slider.Value)) * 100).ToString();
            Servo2MaxButton.Content = myValue;
            if (Servo2MaxClickedNotify != null)
                Servo2MaxClickedNotify(myValue);
        }
        private void SetServo3Max(object sender, RoutedEventArgs e)
        {
            String myValue = ((Convert.ToInt32(Servo3Slider.Value)) * 100).ToString();
            Servo3MaxButton.Content = myValue;
            if (Servo3MaxClickedNotify != null)
                Servo3MaxClickedNotify(myValue);
        }
        private void SetServo4Max(object sender, RoutedEventArgs e)
        {
            String myValue = ((Convert.ToInt32(Servo4Slider.Value)) * 100).ToString();
            Servo4MaxButton.Content = myValue;
            if (Servo4MaxClickedNotify != null)
                Servo4MaxClickedNotify(myValue);
        }
        /// <summary>
        /// The value is read from the slider itself rather than from e.NewValue. Both strings come
        /// from the same rounding, so a value of 12.6 sends "13" and displays "13%".
        /// </summary>
        private void Analog1SliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            String value2Send = (Convert.ToInt32(Analog1Slider.Value)).ToString();
            String value2Display = (Convert.ToInt32(Analog1Slider.Value)).ToString() + "%";

            // Subscribers run before the label text is set, so if one throws, the label keeps its
            // previous percentage.
            if (Analog1SliderChangedNotify != null)
                Analog1SliderChangedNotify(value2Send);


            Analog1Value.Text = value2Display;

        }
        private void Analog2SliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            String value2Send = (Convert.ToInt32(Analog2Slider.Value)).ToString();
            String value2Display = (Convert.ToInt32(Analog2Slider.Value)).ToString() + "%";

            if (Analog2SliderChangedNotify != null)
                Analog2SliderChangedNotify(value2Send);


            Analog2Value.Text = value2Display;
        }
        private void Analog3SliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            String value2Send = (Convert.ToInt32(Analog3Slider.Value)).ToString();
            String value2Display = (Convert.ToInt32(Analog3Slider.Value)).ToString() + "%";

            if (Analog3SliderChangedNotify != null)
                Analog3SliderChangedNotify(value2Send);


            Analog3Value.Text = value2Display;
        }
        private void Analog4SliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            String value2Send = (Convert.ToInt32(Analog4Slider.Value)).ToString();
            String value2Display = (Convert.ToInt32(Analog4Slider.Value)).ToString() + "%";

            if (Analog4SliderChangedNotify != null)
                Analog4SliderChangedNotify(value2Send);


            Analog4Value.Text = value2Display;
        }

        /// <summary>
        /// Servo sliders get the same percent label as the analog ones. The sent string stays the
        /// bare rounded number, for example "75" with "75%" shown.
        /// </summary>
        private void Servo1SliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            String value2Send = (Convert.ToInt32(Servo1Slider.Value)).ToString();
            String value2Display = (Convert.ToInt32(Servo1Slider.Value)).ToString() + "%";

            if (Servo1SliderChangedNotify != null)
                Servo1SliderChangedNotify(value2Send);


            Servo1Value.Text = value2Display;
        }
        private void Servo2SliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            String value2Send = (Convert.ToInt32(Servo2Slider.Value)).ToString();
            String value2Display = (Convert.ToInt32(Servo2Slider.Value)).ToString() + "%";

            if (Servo2SliderChangedNotify != null)
                Servo2SliderChangedNotify(value2Send);


            Servo2Value.Text = value2Display;
        }
        private void Servo3SliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            String value2Send = (Convert.ToInt32(Servo3Slider.Value)).ToString();
            String value2Display = (Convert.ToInt32(Servo3Slider.Value)).ToString() + "%";

            if (Servo3SliderChangedNotify != null)
                Servo3SliderChangedNotify(value2Send);


            Servo3Value.Text = value2Display;
        }
        /// <summary>
        /// Last slider relay; it mirrors the others, so at 100 it sends "100" and shows "100%".
        /// </summary>
        private void Servo4SliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            String value2Send = (Convert.ToInt32(Servo4Slider.Value)).ToString();
            String value2Display = (Convert.ToInt32(Servo4Slider.Value)).ToString() + "%";

            if (Servo4SliderChangedNotify != null)
                Servo4SliderChangedNotify(value2Send);


            Servo4Value.Text = value2Display;
        }

        /// <summary>
        /// Stops the storyboard stored under EaseInTimeChangedSB, which ends its animations on this
        /// control so the animated properties return to their base values. Stop(this) only has an
        /// effect on a storyboard that was begun with this control as its containing object and
        /// marked controllable.
        /// </summary>
        public void ClearAllRedChanges()
        {
            // The lookup is by key in this control's own resources, and the cast expects a
            // Storyboard to be stored under that key.
            Storyboard myBoard = (Storyboard)(Resources["EaseInTimeChangedSB"]);
            myBoard.Stop(this);
        }


        /// <summary>
        /// Like the output relays, this ignores sender and args and only forwards the moment focus
        /// leaves, skipping the raise when nobody listens.
        /// </summary>
        private void EaseInTimeLostFocus(object sender, RoutedEventArgs e)
        {
            if (EaseInTimeLostFocusNotify != null)
                EaseInTimeLostFocusNotify();
        }


    }
}

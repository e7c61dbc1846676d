/*
 * Code-behind for a WPF audio tab that relays seven control interactions (three slider value
 * changes, three focus losses and one selection change) to the host as argument-less events. Each
 * private handler ignores its arguments and only raises the matching public event if something has
 * subscribed. ClearAllRedChanges separately stops three storyboards held in the control's
 * resources, so the host can reset their animated state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Configurator2013 {
    public partial class PCAudioTabControl : UserControl
    {
        /// <summary>
        /// Every event here carries no data, so subscribers have to read the control's current
        /// values themselves when they are notified.
        /// </summary>
        public delegate void MasterVolumeSliderChangedNotifyHandler();

        public event MasterVolumeSliderChangedNotifyHandler MasterVolumeSliderChangedNotify;

        public delegate void MasterBassSliderChangedNotifyHandler();

        public event MasterBassSliderChangedNotifyHandler MasterBassSliderChangedNotify;

        public delegate void MasterTrebleSliderChangedNotifyHandler();

        public event MasterTrebleSliderChangedNotifyHandler MasterTrebleSliderChangedNotify;

        public delegate void MasterVolumeLostFocusNotifyHandler();

        public event MasterVolumeLostFocusNotifyHandler MasterVolumeLostFocusNotify;

        public delegate void MasterBassLostFocusNotifyHandler();

        public event MasterBassLostFocusNotifyHandler MasterBassLostFocusNotify;

        public delegate void MasterTrebleLostFocusNotifyHandler();

        public event MasterTrebleLostFocusNotifyHandler MasterTrebleLostFocusNotify;

        public delegate void AmplifierGainChangedNotifyHandler();

        public event AmplifierGainChangedNotifyHandler AmplifierGainChangedNotify;

        public PCAudioTabControl()
        {
            // Loads the markup, including the resources that ClearAllRedChanges looks up by key,
            // so this call must run before any other member is used.
            this.InitializeComponent();
        }

        private void MasterVolumeSliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // With no subscribers the event is null, and invoking it would throw a
            // NullReferenceException, so the handler returns early instead.
            if(this.MasterVolumeSliderChangedNotify == null)
                return;

            MasterVolumeSliderChangedNotify();
        }

        private void MasterBassSliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if(this.MasterBassSliderChangedNotify == null)
                return;

            MasterBassSliderChangedNotify();
        }

        private void MasterTrebleSliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if(this.MasterTrebleSliderChangedNotify == null)
                return;

            MasterTrebleSliderChangedNotify();
        }

        private void MasterVolumeLostFocus(object sender, RoutedEventArgs e)
        {
            if(this.MasterVolumeLostFocusNotify == null)
                return;

            MasterVolumeLostFocusNotify();
        }

        private void MasterBassLostFocus(object sender, RoutedEventArgs e)
        {
            if(this.MasterBassLostFocusNotify == null)
                return;

            MasterBassLostFocusNotify();
        }

        private void MasterTrebleLostFocus(object sender, RoutedEventArgs e)
        {
            if(this.MasterTrebleLostFocusNotify == null)
                return;

            MasterTrebleLostFocusNotify();
        }

        /// <summary>
        /// Stop(this) stops each storyboard as it was begun with this control as its containing
        /// object; a storyboard that is not running is simply left stopped.
        /// </summary>
        public void ClearAllRedChanges()
        {
            Storyboard sb;

            // The indexer returns null for a missing key, and the Stop call would then throw.
            sb = (Storyboard) this.Resources["MasterVolumeChangedSB"];
            sb.Stop(this);

            sb = (Storyboard) this.Resources["MasterBassChangedSB"];
            sb.Stop(this);

            sb = (Storyboard) this.Resources["MasterTrebleChangedSB"];
            sb.Stop(this);
        }

        /// <summary>
        /// The SelectionChangedEventArgs are ignored, so subscribers learn only that the gain
        /// selection changed, not its new value.
        /// </summary>
        private void AmpGainSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(this.AmplifierGainChangedNotify == null)
                return;

            this.AmplifierGainChangedNotify();
        }
    }
}

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Configurator2013
{
	public partial class PCESInOutTabControl : UserControl {
		/// <summary>
		/// Constructor
		/// </summary>
		public PCESInOutTabControl() {
			// Loads the XAML and wires the Click handlers; named boxes are null until this has
			// run.
			this.InitializeComponent();

		}

		// Output checkbox clicked events:
		public delegate void Output1ClickedNotifyHandler();
		/// <summary>
		/// Each output has its own parameterless event, so the listener learns which output was
		/// toggled from which event fired.
		/// </summary>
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
		/// Capture the Click event on Output 1 Checkbox and emit notice.
		/// </summary>
		private void Output1Clicked(object sender, RoutedEventArgs e) {
			// The null check skips the call when no listener is attached; the handler passes no
			// checkbox state, so subscribers must read the output box themselves if they need the
			// new value.
			if (null != this.Output1ClickedNotify)
				this.Output1ClickedNotify();
		}
		/// <summary>
		/// Capture the Click event on Output 2 Checkbox and emit notice.
		/// </summary>
		private void Output2Clicked(object sender, RoutedEventArgs e) {
			if (null != this.Output2ClickedNotify)
				this.Output2ClickedNotify();
		}
		/// <summary>
		/// Capture the Click event on Output 3 Checkbox and emit notice.
		/// </summary>
		private void Output3Clicked(object sender, RoutedEventArgs e) {
			if (null != this.Output3ClickedNotify)
				this.Output3ClickedNotify();
		}
		/// <summary>
		/// Capture the Click event on Output 4 Checkbox and emit notice.
		/// </summary>
		private void Output4Clicked(object sender, RoutedEventArgs e) {
			if (null != this.Output4ClickedNotify)
				this.Output4ClickedNotify();
		}
		/// <summary>
		/// Capture the Click event on Output 5 Checkbox and emit notice.
		/// </summary>
		private void Output5Clicked(object sender, RoutedEventArgs e) {
			if (null != this.Output5ClickedNotify)
				this.Output5ClickedNotify();
		}
		/// <summary>
		/// Capture the Click event on Output 6 Checkbox and emit notice.
		/// </summary>
		private void Output6Clicked(object sender, RoutedEventArgs e) {
			if (null != this.Output6ClickedNotify)
				this.Output6ClickedNotify();
		}
		/// <summary>
		/// Capture the Click event on Output 7 Checkbox and emit notice.
		/// </summary>
		private void Output7Clicked(object sender, RoutedEventArgs e) {
			if (null != this.Output7ClickedNotify)
				this.Output7ClickedNotify();
		}
		/// <summary>
		/// Capture the Click event on Output 8 Checkbox and emit notice.
		/// </summary>
		private void Output8Clicked(object sender, RoutedEventArgs e) {
			if (null != this.Output8ClickedNotify)
				this.Output8ClickedNotify();
		}

		/// <summary>
		/// Public method to stop the changed-value highlight storyboard.
		/// </summary>
		public void ClearAllRedChanges() {
			// The key must match the Storyboard x:Key in the XAML resources; a missing key makes
			// the indexer return null and the cast then leaves sb null, so Stop would throw.
			Storyboard sb = (Storyboard)this.Resources["EaseInTimeChangedSB"];
			// Stop with this control as the containing object only halts a storyboard begun with
			// that same object, so the highlight must be started with Begin(this) for this call to
			// clear it.
			sb.Stop(this);
		}
	}
}

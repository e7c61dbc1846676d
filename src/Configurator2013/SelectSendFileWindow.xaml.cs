/*
 * Lets the user choose an .ini file, keeps the dialog for the caller, and closes with a true
 * result only if the file is small enough.
 */
namespace Configurator2013
{
    using Microsoft.Win32;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;

    public partial class SelectSendFileWindow : Window
    {
        public OpenFileDialog fileSendFileDialog;

        public SelectSendFileWindow()
        {
            this.InitializeComponent();
        }

        private void SelectFileClicked(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.RestoreDirectory = false;
            openFileDialog.Filter = "Ini Files (*.ini)|*.ini";

            bool? result = openFileDialog.ShowDialog();
            if (result.GetValueOrDefault() && result.HasValue)
            {
                this.SelectedFileText.Text = openFileDialog.SafeFileName;
                fileSendFileDialog = openFileDialog;
                this.BeginUpdateButton.IsEnabled = true;
                this.BeginUpdateButton.IsDefault = true;
            }
        }

        private void BeginUpdateClicked(object sender, RoutedEventArgs e)
        {
            // FileInfo.Length is the size in bytes.
            long length = new FileInfo(fileSendFileDialog.FileName).Length;
            // A file of exactly 8176 bytes passes; anything larger keeps the window open so
            // another file can be chosen.
            if (length > 8176)
            {
                MessageBox.Show("Maximum file size is 8176 characters. Please select a different file.");
                return;
            }

            this.DialogResult = true;
        }
    }
}

/*
 * Code-behind for a tab that only builds its XAML-defined content and has no logic of its own.
 */
using System.Windows.Controls;

namespace Configurator2013
{
    public partial class PIORemoteInputTabControl : UserControl
    {
        public PIORemoteInputTabControl()
        {
            InitializeComponent();
        }
    }
}

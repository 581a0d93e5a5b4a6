/*
 * Window built from its XAML by InitializeComponent, with no code of its own.
 */
using System.Windows;

namespace DetectorManager
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}

/*
 * Root visual page; it only loads its XAML.
 */
namespace SilverlightApplication1
{
    public partial class MainPage : System.Windows.Controls.UserControl
    {
        public MainPage()
        {
            InitializeComponent();
        }
    }
}

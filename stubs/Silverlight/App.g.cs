// What the Silverlight build generates from App.xaml; the client project links it.
namespace SilverlightApplication1
{
    public partial class App : System.Windows.Application
    {
        public void InitializeComponent()
        {
            System.Windows.Application.LoadComponent(this, new System.Uri("/SilverlightApplication1;component/App.xaml", System.UriKind.Relative));
        }
    }
}

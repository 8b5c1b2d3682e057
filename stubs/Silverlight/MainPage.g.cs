// What the Silverlight build generates from MainPage.xaml; the client project links it.
namespace SilverlightApplication1
{
    public partial class MainPage : System.Windows.Controls.UserControl
    {
        internal System.Windows.Controls.Grid LayoutRoot;

        internal System.Windows.Controls.DomainDataSource DomainDataSource1;

        public void InitializeComponent()
        {
            System.Windows.Application.LoadComponent(this, new System.Uri("/SilverlightApplication1;component/MainPage.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.DomainDataSource1 = ((System.Windows.Controls.DomainDataSource)(this.FindName("DomainDataSource1")));
        }
    }
}

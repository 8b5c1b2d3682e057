/*
 * Exposes the application's WebContext through a typed Current property.
 */
using System.ServiceModel.DomainServices.Client;
using System.ServiceModel.DomainServices.Client.ApplicationServices;
using System.Windows.Controls;

namespace SilverlightApplication1
{
    // Use WebContext.Current to access the current WebContext.

    public sealed class WebContext : WebContextBase
    {
        public static new WebContext Current
        {
            get
            {
                // The cast requires the registered instance to be this WebContext type, which App
                // registers.
                return (WebContext)WebContextBase.Current;
            }
        }
    }

}

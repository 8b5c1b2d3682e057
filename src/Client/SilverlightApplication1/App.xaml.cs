/*
 * Sets up the Silverlight application: the constructor wires the startup, exit and unhandled-error
 * handlers, loads the XAML and registers a WebContext, and startup then shows MainPage. Outside a
 * debugger, unhandled errors are marked handled and passed to the host page as a JavaScript error.
 */
namespace SilverlightApplication1
{
    public partial class App : global::System.Windows.Application
    {
        public App()
        {
            this.Startup += this.Application_Startup;
            this.Exit += this.Application_Exit;
            this.UnhandledException += this.Application_UnhandledException;

            InitializeComponent();
            // Registering the WebContext as a lifetime object lets the RIA Services runtime expose
            // it through WebContext.Current.
            this.ApplicationLifetimeObjects.Add(new WebContext());
        }

        private void Application_Startup(object sender, global::System.Windows.StartupEventArgs e)
        {
            this.RootVisual = new MainPage();
        }

        private void Application_Exit(object sender, global::System.EventArgs e)
        {
        }

        private void Application_UnhandledException(object sender, global::System.Windows.ApplicationUnhandledExceptionEventArgs e)
        {
            // While running outside a debugger, the error is reported to the hosting page
            // and marked as handled so the application keeps running.
            if (!global::System.Diagnostics.Debugger.IsAttached)
            {
                e.Handled = true;
                // The report is queued on the dispatcher, so it runs after this handler has
                // returned.
                global::System.Windows.Deployment.Current.Dispatcher.BeginInvoke(delegate { ReportErrorToDOM(e); });
            }
        }

        private void ReportErrorToDOM(global::System.Windows.ApplicationUnhandledExceptionEventArgs e)
        {
            try
            {
                string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
                // Escapes the text for the double-quoted JavaScript literal below: each backslash
                // is doubled, double quotes become single quotes and CRLF becomes the two
                // characters \n. For example, a"b becomes a'b.
                errorMsg = errorMsg.Replace("\\", "\\\\").Replace('"', '\'').Replace("\r\n", @"\n");

                // If building or evaluating the script fails, the catch discards the failure, so
                // reporting cannot raise a second unhandled exception.
                global::System.Windows.Browser.HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight Application " + errorMsg + "\");");
            }
            catch (global::System.Exception)
            {
            }
        }
    }
}

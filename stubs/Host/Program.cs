// Stand-in for the Silverlight plug-in: starts the app, runs its dispatcher, prints the visual tree, ends the app.
using System;
using System.Windows;

SilverlightApplication1.App app = new SilverlightApplication1.App();
app.Start();
Deployment.Current.Dispatcher.Run(TimeSpan.FromMilliseconds(100));
Print((FrameworkElement)app.RootVisual, "");
app.End();

static void Print(FrameworkElement element, string indent)
{
    Console.WriteLine(indent + element.GetType().FullName + (element.Name == null ? "" : " x:Name=" + element.Name));
    element.VisualChildren.ForEach(child => Print(child, indent + "  "));
}

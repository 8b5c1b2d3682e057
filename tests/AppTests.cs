/*
 * Tests App start-up and unhandled errors; xUnit makes a new instance, and so a freshly started
 * App, for each test. An exception thrown on the dispatcher should reach the console as a script
 * throw while later queued work still runs.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using SilverlightApplication1;
using Xunit;

namespace Tests;

public class AppTests
{
    private readonly App app = new App();

    public AppTests() { this.app.Start(); }

    [Fact]
    public void StartShowsMainPageFromItsXaml()
    {
        MainPage page = Assert.IsType<MainPage>(this.app.RootVisual);
        Grid layoutRoot = Assert.IsType<Grid>(page.FindName("LayoutRoot"));
        Assert.Same(page, layoutRoot.Parent);
        Assert.Same(layoutRoot, Assert.IsType<DomainDataSource>(page.FindName("DomainDataSource1")).Parent);
    }

    [Fact]
    public void WebContextIsTheOneAppCreated()
    {
        Assert.Same(Assert.Single(this.app.ApplicationLifetimeObjects), WebContext.Current);
    }

    [Fact]
    public void UnhandledErrorIsReportedToThePageAndTheAppGoesOn()
    {
        Exception error = new InvalidOperationException("Bad \"path\" C:\\temp");
        bool ranAfter = false;
        StringWriter page = new StringWriter();
        TextWriter output = Console.Out;
        Console.SetOut(page);
        Deployment.Current.Dispatcher.BeginInvoke(() => throw error);
        Deployment.Current.Dispatcher.BeginInvoke(() => ranAfter = true);
        // A zero duration still gives one pass, because Run checks its end time only after
        // draining the queue.
        Deployment.Current.Dispatcher.Run(TimeSpan.Zero);
        Console.SetOut(output);
        // Builds the expected text: Bad "path" C:\temp becomes Bad 'path' C:\\temp, and the stack
        // trace is escaped the same way.
        string report = "Bad 'path' C:\\\\temp" + error.StackTrace.Replace("\\", "\\\\").Replace('"', '\'');
        Assert.Equal("throw new Error(\"Unhandled Error in Silverlight Application " + report + "\");" + Environment.NewLine, page.ToString());
        Assert.True(ranAfter);
    }
}

/*
 * Tests that CustomScrolling ties a grid's scroll bar to a DomainDataSource's pages. Each test
 * gets new fields, and so a freshly seeded service, context and grid laid out at 400 by 200.
 * Resizing should set the page size and show the bar, and a drag should load its page only after a
 * delay.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using SilverlightApplication1.Web;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.GridView.Scrolling;
using Xunit;

namespace Tests;

public class CustomScrollingTests
{
    private readonly GridViewDataControl grid = new GridViewDataControl { RowHeight = 20 };
    private readonly DomainDataSource source = new DomainDataSource { QueryName = "GetCustomersQuery", PageSize = 5 };

    public CustomScrollingTests()
    {
        NorthwindDomainService.Start();
        NorthwindDomainContext context = new NorthwindDomainContext();
        // Thirty customers, C10 to C39: at a page size of 10, MoveToPage gives PageCount (30 + 9)
        // / 10 = 3, so a Maximum of 2.0 is the last page index.
        for (int i = 10; i < 40; i++) context.Customers.Add(new Customer { CustomerID = "C" + i, CompanyName = "Customer " + i });
        context.SubmitChanges();
        this.source.DomainContext = new NorthwindDomainContext();
        CustomScrolling.SetDomainDataSource(this.grid, this.source);
        this.source.Load();
        this.grid.Resize(400, 200);
    }

    private ScrollBar Bar => this.grid.ChildrenOfType<ScrollBar>().Single();

    [Fact]
    public void ResizingShowsTheBarAndGrowsThePageSize()
    {
        Assert.True(this.grid.ChildrenOfType<GridViewScrollViewer>().Single().IsCustomScrollingEnabled);
        Assert.Equal(ScrollBarVisibility.Visible, this.grid.GetValue(ScrollViewer.VerticalScrollBarVisibilityProperty));
        Assert.Equal((0.0, 1.0, 10, 2.0), (this.Bar.Minimum, this.Bar.SmallChange, this.source.PageSize, this.Bar.Maximum));
        this.grid.Resize(400, 100);
        Assert.Equal(10, this.source.PageSize);
    }

    [Fact]
    public void DraggingTheBarLoadsThePageUnderItAfterASecond()
    {
        // A drag to 1.6 should land on page 2 (C30 to C39), not after 0.5 s but after 1.1 s in
        // all. Drag(3) is clamped by Math.Min to Maximum 2.
        this.Bar.Drag(1.6);
        Deployment.Current.Dispatcher.Run(TimeSpan.FromSeconds(0.5));
        Assert.Equal(0, this.source.DataView.PageIndex);
        Deployment.Current.Dispatcher.Run(TimeSpan.FromSeconds(0.6));
        Assert.Equal(Enumerable.Range(30, 10).Select(i => "C" + i), this.source.DataView.Cast<Customer>().Select(c => c.CustomerID));
        this.Bar.Drag(3);
        Deployment.Current.Dispatcher.Run(TimeSpan.FromSeconds(1.1));
        Assert.Equal(2, this.source.DataView.PageIndex);
    }
}

/*
 * Seeds the in-memory service with 30 customers, C10 to C39, and binds a grid to a paged
 * DomainDataSource through CustomScrolling. It then loads and sizes the grid, drags its scroll bar
 * to 2, and prints the resulting page state and the customers on the page.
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

NorthwindDomainService.Start();
NorthwindDomainContext context = new NorthwindDomainContext();
for (int i = 10; i < 40; i++)
{
    context.Customers.Add(new Customer { CustomerID = "C" + i, CompanyName = "Customer " + i });
}
context.SubmitChanges();

GridViewDataControl grid = new GridViewDataControl { RowHeight = 20 };
DomainDataSource source = new DomainDataSource { DomainContext = new NorthwindDomainContext(), QueryName = "GetCustomersQuery", PageSize = 5 };
CustomScrolling.SetDomainDataSource(grid, source);
source.Load();
grid.Resize(400, 200);
grid.ChildrenOfType<ScrollBar>().First().Drag(2);
Deployment.Current.Dispatcher.Run(TimeSpan.FromSeconds(1.2));

Console.WriteLine("PageSize " + source.PageSize + ", PageCount " + source.DataView.PageCount + ", PageIndex " + source.DataView.PageIndex);
foreach (Customer customer in source.DataView)
{
    Console.WriteLine(customer.CustomerID + " " + customer.CompanyName);
}

/*
 * Tests a Northwind domain context against its service. Each test instance starts the service and
 * seeds two customers, one order and two order details through a shared context. Tests then reload
 * through fresh contexts to check saving, editing, deleting, validation and a read-only view that
 * joins orders with details. Parallelization is off for the whole assembly.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using SilverlightApplication1.Web;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests;

public class NorthwindDataTests
{
    /// <summary>
    /// Seeding context; CustomerRules and OrdersAndOrderDetails add more entities through it after
    /// the constructor's submit.
    /// </summary>
    private readonly NorthwindDomainContext saved = new NorthwindDomainContext();

    public NorthwindDataTests()
    {
        // xUnit builds a new instance per test, so the service is started and seeded again before
        // every test.
        NorthwindDomainService.Start();
        this.saved.Customers.Add(new Customer { CustomerID = "ALFKI", CompanyName = "Alfreds" });
        this.saved.Customers.Add(new Customer { CustomerID = "ANATR", CompanyName = "Ana Trujillo" });
        // Order 7 hangs off the first customer, ALFKI; both details refer to it by OrderID.
        this.saved.Customers.First().Orders.Add(new Order { OrderID = 7 });
        this.saved.Order_Details.Add(new Order_Detail { OrderID = 7, ProductID = 11 });
        this.saved.Order_Details.Add(new Order_Detail { OrderID = 7, ProductID = 42 });
        this.saved.SubmitChanges();
    }

    /// <summary>
    /// A new context sees only submitted data, not changes still pending in another context.
    /// </summary>
    private static NorthwindDomainContext LoadCustomers()
    {
        NorthwindDomainContext context = new NorthwindDomainContext();
        context.Load(context.GetCustomersQuery());
        return context;
    }

    [Fact]
    public void SaveAndLoad()
    {
        NorthwindDomainContext context = LoadCustomers();
        context.Load(context.GetOrdersQuery());
        context.Load(context.GetOrder_DetailsQuery());
        Assert.Equal(new[] { "Alfreds", "Ana Trujillo" }, context.Customers.Select(c => c.CompanyName));
        Assert.Equal(7, Assert.Single(context.Customers.First().Orders).OrderID);
        Assert.Equal(new[] { 11, 42 }, context.Order_Details.Select(d => d.ProductID));
    }

    [Fact]
    public void EditAndDelete()
    {
        NorthwindDomainContext context = LoadCustomers();
        context.Customers.First().CompanyName = "Alfreds Futterkiste";
        // Last is ANATR; BLONP is added and removed before submit, so after the reload only the
        // renamed ALFKI should remain.
        context.Customers.Remove(context.Customers.Last());
        Customer added = new Customer { CustomerID = "BLONP", CompanyName = "Blondel" };
        context.Customers.Add(added);
        context.Customers.Remove(added);
        context.SubmitChanges();
        Assert.Equal("Alfreds Futterkiste", Assert.Single(LoadCustomers().Customers).CompanyName);
    }

    [Fact]
    public void CustomerRules()
    {
        Customer customer = new Customer { CustomerID = "ALFKI", CompanyName = "Alfreds" };
        // Both setters throw at once, before any submit.
        Assert.Throws<ValidationException>(() => customer.CompanyName = null);
        Assert.Throws<ValidationException>(() => customer.CustomerID = "TOOLONG");
        // NONAM lacks a company name, and that fails only at SubmitChanges.
        this.saved.Customers.Add(new Customer { CustomerID = "NONAM" });
        Assert.Throws<ValidationException>(() => this.saved.SubmitChanges());
        // A loaded customer's key cannot be changed.
        Assert.Throws<InvalidOperationException>(() => LoadCustomers().Customers.First().CustomerID = "OTHER");
    }

    [Fact]
    public void OrdersAndOrderDetails()
    {
        // Order 8 is never seeded, and the expected 11 and 42 show this detail stays out of the
        // joined view.
        this.saved.Order_Details.Add(new Order_Detail { OrderID = 8, ProductID = 13 });
        this.saved.SubmitChanges();
        this.saved.Load(this.saved.GetOrdersAndOrderDetailsQuery());
        Assert.Equal(new[] { 11, 42 }, this.saved.OrdersAndOrderDetails.Select(r => r.ProductID));
        Assert.Throws<NotSupportedException>(() => this.saved.OrdersAndOrderDetails.Add(new OrdersAndOrderDetails()));
    }
}

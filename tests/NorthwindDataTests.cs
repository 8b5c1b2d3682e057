using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.ServiceModel.DomainServices.Client;
using SilverlightApplication1.Web;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class NorthwindDataTests
    {
        public NorthwindDataTests() { NorthwindDomainService.Start(); }

        internal static NorthwindDomainContext Save(params string[] customerIDs)
        {
            NorthwindDomainContext context = new NorthwindDomainContext();
            foreach (string id in customerIDs) context.Customers.Add(new Customer { CustomerID = id, CompanyName = "Company " + id });
            context.SubmitChanges();
            return context;
        }

        private static NorthwindDomainContext Loaded<T>(Func<NorthwindDomainContext, EntityQuery<T>> query) where T : Entity
        {
            NorthwindDomainContext context = new NorthwindDomainContext();
            context.Load(query(context));
            return context;
        }

        [Fact]
        public void SaveAndLoad()
        {
            NorthwindDomainContext context = Save("ALFKI", "ANATR");
            context.Customers.First().Orders.Add(new Order { OrderID = 10248 });
            context.Order_Details.Add(new Order_Detail { OrderID = 10248, ProductID = 11 });
            context.Order_Details.Add(new Order_Detail { OrderID = 10248, ProductID = 42 });
            context.SubmitChanges();

            NorthwindDomainContext other = Loaded(c => c.GetCustomersQuery());
            other.Load(other.GetOrdersQuery());
            other.Load(other.GetOrder_DetailsQuery());
            Customer alfki = other.Customers.First();
            Assert.Equal(new[] { "Company ALFKI", "Company ANATR" }, other.Customers.Select(c => c.CompanyName));
            Assert.Equal(10248, Assert.Single(alfki.Orders).OrderID);
            Assert.Equal(new[] { 11, 42 }, other.Order_Details.Select(d => d.ProductID));
        }

        [Fact]
        public void EditAndDelete()
        {
            Save("ALFKI", "ANATR");
            NorthwindDomainContext editor = Loaded(c => c.GetCustomersQuery());
            editor.Customers.First().CompanyName = "Alfreds";
            editor.Customers.Remove(editor.Customers.Last());
            editor.SubmitChanges();
            Assert.Equal("Alfreds", Assert.Single(Loaded(c => c.GetCustomersQuery()).Customers).CompanyName);
        }

        [Fact]
        public void CustomerRules()
        {
            Customer customer = new Customer { CustomerID = "ALFKI", CompanyName = "Alfreds" };
            Assert.Throws<ValidationException>(() => customer.CompanyName = null);
            Assert.Throws<ValidationException>(() => customer.CompanyName = new string('x', 41));
            Assert.Throws<ValidationException>(() => customer.CustomerID = "TOOLONG");

            NorthwindDomainContext context = new NorthwindDomainContext();
            context.Customers.Add(new Customer { CustomerID = "NONAM" });
            Assert.Throws<ValidationException>(() => context.SubmitChanges());

            Save("ALFKI");
            Customer loaded = Assert.Single(Loaded(c => c.GetCustomersQuery()).Customers);
            Assert.Throws<InvalidOperationException>(() => loaded.CustomerID = "OTHER");
        }

        [Fact]
        public void OrdersAndOrderDetails()
        {
            NorthwindDomainContext context = Save("ALFKI");
            context.Customers.First().Orders.Add(new Order { OrderID = 1 });
            context.Order_Details.Add(new Order_Detail { OrderID = 1, ProductID = 11 });
            context.Order_Details.Add(new Order_Detail { OrderID = 1, ProductID = 12 });
            context.Order_Details.Add(new Order_Detail { OrderID = 2, ProductID = 13 });
            context.SubmitChanges();

            NorthwindDomainContext reader = Loaded(c => c.GetOrdersAndOrderDetailsQuery());
            Assert.Equal(new[] { 11, 12 }, reader.OrdersAndOrderDetails.Select(r => r.ProductID));
            Assert.Throws<NotSupportedException>(() => reader.OrdersAndOrderDetails.Add(new OrdersAndOrderDetails()));
        }

        [Fact]
        public void ReloadKeepsTheEntityAndARemovedNewEntityIsNotSent()
        {
            NorthwindDomainContext context = Save("ALFKI");
            Customer alfki = context.Customers.First();
            alfki.CompanyName = "Changed";
            context.Load(context.GetCustomersQuery());
            Assert.Same(alfki, Assert.Single(context.Customers));

            Customer added = new Customer { CustomerID = "BLONP", CompanyName = "Blondel" };
            context.Customers.Add(added);
            context.Customers.Remove(added);
            context.SubmitChanges();
            Assert.Single(Loaded(c => c.GetCustomersQuery()).Customers);
        }
    }
}

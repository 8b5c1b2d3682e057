// Stand-in for the web server's NorthwindDomainService, which is not here: it keeps customers, orders and
// order details in memory, starts empty, and serves the relative Uri that NorthwindDomainContext() uses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.DomainServices.Client;
using System.Threading.Tasks;

namespace SilverlightApplication1.Web
{
    public sealed class NorthwindDomainService : NorthwindDomainContext.INorthwindDomainServiceContract
    {
        private readonly List<Entity> entities = new List<Entity>();

        // Serves a new, empty service in place of the one before.
        public static NorthwindDomainService Start()
        {
            NorthwindDomainService service = new NorthwindDomainService();
            DomainClient.RegisterService(new Uri("SilverlightApplication1-Web-NorthwindDomainService.svc", UriKind.Relative), service);
            return service;
        }

        public IAsyncResult BeginGetCustomers(AsyncCallback callback, object asyncState) => Begin(this.Query<Customer>(), callback);

        public QueryResult<Customer> EndGetCustomers(IAsyncResult result) => End<QueryResult<Customer>>(result);

        public IAsyncResult BeginGetOrder_Details(AsyncCallback callback, object asyncState) => Begin(this.Query<Order_Detail>(), callback);

        public QueryResult<Order_Detail> EndGetOrder_Details(IAsyncResult result) => End<QueryResult<Order_Detail>>(result);

        public IAsyncResult BeginGetOrders(AsyncCallback callback, object asyncState) => Begin(this.Query<Order>(), callback);

        public QueryResult<Order> EndGetOrders(IAsyncResult result) => End<QueryResult<Order>>(result);

        public IAsyncResult BeginGetOrdersAndOrderDetails(AsyncCallback callback, object asyncState)
        {
            IEnumerable<OrdersAndOrderDetails> rows = from o in this.entities.OfType<Order>()
                                                      join d in this.entities.OfType<Order_Detail>() on o.OrderID equals d.OrderID
                                                      select new OrdersAndOrderDetails { OrderID = d.OrderID, ProductID = d.ProductID };
            return Begin(new QueryResult<OrdersAndOrderDetails>(rows), callback);
        }

        public QueryResult<OrdersAndOrderDetails> EndGetOrdersAndOrderDetails(IAsyncResult result) => End<QueryResult<OrdersAndOrderDetails>>(result);

        public IAsyncResult BeginSubmitChanges(IEnumerable<ChangeSetEntry> changeSet, AsyncCallback callback, object asyncState)
        {
            foreach (ChangeSetEntry entry in changeSet)
            {
                int index = this.entities.FindIndex(e => e.GetType() == entry.Entity.GetType() && object.Equals(e.GetIdentity(), entry.Entity.GetIdentity()));
                switch (entry.Operation)
                {
                    case EntityOperationType.Insert:
                        this.entities.Add(entry.Entity);
                        break;
                    case EntityOperationType.Update:
                        this.entities[index] = entry.Entity;
                        break;
                    case EntityOperationType.Delete:
                        this.entities.RemoveAt(index);
                        break;
                }
            }
            return Begin(changeSet, callback);
        }

        public IEnumerable<ChangeSetEntry> EndSubmitChanges(IAsyncResult result) => End<IEnumerable<ChangeSetEntry>>(result);

        private QueryResult<T> Query<T>() where T : Entity => new QueryResult<T>(this.entities.OfType<T>());

        private static IAsyncResult Begin<T>(T value, AsyncCallback callback)
        {
            Task<T> task = Task.FromResult(value);
            callback?.Invoke(task);
            return task;
        }

        private static T End<T>(IAsyncResult result) => ((Task<T>)result).Result;
    }
}

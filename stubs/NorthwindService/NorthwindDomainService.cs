// Stand-in for the web server's NorthwindDomainService: customers, orders and order details in memory, empty
// at the start, served under the relative Uri that NorthwindDomainContext() uses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.DomainServices.Client;
using System.Threading.Tasks;

namespace SilverlightApplication1.Web;

public sealed class NorthwindDomainService : NorthwindDomainContext.INorthwindDomainServiceContract
{
    private readonly List<Entity> entities = new List<Entity>();

    // Serves a new, empty service in place of the one before.
    public static void Start() => DomainClient.RegisterService(new Uri("SilverlightApplication1-Web-NorthwindDomainService.svc", UriKind.Relative), new NorthwindDomainService());

    /// <summary>
    /// Each Begin method here ignores its callback and asyncState and returns an already completed
    /// Task whose AsyncState is null. Under the asynchronous pattern the generated contract
    /// follows, the callback runs on completion and AsyncState returns the state passed in.
    /// </summary>
    public IAsyncResult BeginGetCustomers(AsyncCallback callback, object asyncState) => Query<Customer>();
    public QueryResult<Customer> EndGetCustomers(IAsyncResult result) => End<QueryResult<Customer>>(result);
    public IAsyncResult BeginGetOrder_Details(AsyncCallback callback, object asyncState) => Query<Order_Detail>();
    public QueryResult<Order_Detail> EndGetOrder_Details(IAsyncResult result) => End<QueryResult<Order_Detail>>(result);
    public IAsyncResult BeginGetOrders(AsyncCallback callback, object asyncState) => Query<Order>();
    public QueryResult<Order> EndGetOrders(IAsyncResult result) => End<QueryResult<Order>>(result);

    public IAsyncResult BeginGetOrdersAndOrderDetails(AsyncCallback callback, object asyncState) =>
        Task.FromResult(new QueryResult<OrdersAndOrderDetails>(from o in entities.OfType<Order>()
                                                               join d in entities.OfType<Order_Detail>() on o.OrderID equals d.OrderID
                                                               select new OrdersAndOrderDetails { OrderID = d.OrderID, ProductID = d.ProductID }));

    public QueryResult<OrdersAndOrderDetails> EndGetOrdersAndOrderDetails(IAsyncResult result) => End<QueryResult<OrdersAndOrderDetails>>(result);

    public IAsyncResult BeginSubmitChanges(IEnumerable<ChangeSetEntry> changeSet, AsyncCallback callback, object asyncState)
    {
        foreach (ChangeSetEntry entry in changeSet)
        {
            int index = entities.FindIndex(e => e.GetType() == entry.Entity.GetType() && object.Equals(e.GetIdentity(), entry.Entity.GetIdentity()));
            if (entry.Operation == EntityOperationType.Insert) entities.Add(entry.Entity);
            if (entry.Operation == EntityOperationType.Update) entities[index] = entry.Entity;
            if (entry.Operation == EntityOperationType.Delete) entities.RemoveAt(index);
        }
        return Task.FromResult(changeSet);
    }

    public IEnumerable<ChangeSetEntry> EndSubmitChanges(IAsyncResult result) => End<IEnumerable<ChangeSetEntry>>(result);

    private IAsyncResult Query<T>() where T : Entity => Task.FromResult(new QueryResult<T>(entities.OfType<T>()));
    private static T End<T>(IAsyncResult result) => ((Task<T>)result).Result;
}

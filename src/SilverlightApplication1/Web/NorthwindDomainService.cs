/*
 * Defines the client-side entities and a DomainContext for a RIA Services domain service.
 * Customer, Order, Order_Detail and OrdersAndOrderDetails hold validated, change-notifying
 * properties, and NorthwindDomainContext loads them through named queries. Each Get…Query method
 * builds an EntityQuery whose name matches a Begin/End pair in INorthwindDomainServiceContract,
 * and loaded entities land in the entity sets created by NorthwindDomainContextEntityContainer.
 * Customer and Order are linked by CustomerID: Customer.Orders filters orders by it, and assigning
 * Order.Customer copies the key into Order.CustomerID. Each entity reports its key through
 * GetIdentity, which the entity sets use to tell entities apart.
 */
namespace SilverlightApplication1.Web
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using System.ServiceModel.DomainServices.Client;
    using System.ServiceModel.DomainServices.Client.ApplicationServices;
    using System.Xml.Serialization;


    /// <summary>
    /// The 'Customer' entity class.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/SilverlightApplication1.Web")]
    public sealed class Customer : Entity
    {
        
        /// <summary>
        /// Key of the customer and the value GetIdentity returns. Editable(false,
        /// AllowInitialValue=true) allows an initial value and no later edits, and
        /// RoundtripOriginal sends the original value back with submitted changes. Required plus
        /// StringLength(5) mean a value must be present and at most 5 characters long.
        /// </summary>
        [Editable(false, AllowInitialValue=true)]
        [Key()]
        [RoundtripOriginal()]
        [DataMember()]
        [Required()]
        [StringLength(5)]
        public string CustomerID
        {
            get
            {
                return this._customerID;
            }
            set
            {
                // An assignment of the current value returns early, so it causes no validation and
                // no notifications.
                if ((this._customerID != value))
                {
                    // The value is validated against the attributes above before it is stored.
                    // Unlike the non-key setters, this one raises only RaisePropertyChanged,
                    // without the DataMemberChanging/Changed pair.
                    this.ValidateProperty("CustomerID", value);
                    this._customerID = value;
                    this.RaisePropertyChanged("CustomerID");
                }
            }
        }
        
        [DataMember()]
        [Required()]
        [StringLength(40)]
        public string CompanyName
        {
            get
            {
                return this._companyName;
            }
            set
            {
                if ((this._companyName != value))
                {
                    // The changing and changed notifications bracket the validation and the store.
                    // The other data-member setters below follow the same order.
                    this.RaiseDataMemberChanging("CompanyName");
                    this.ValidateProperty("CompanyName", value);
                    this._companyName = value;
                    this.RaiseDataMemberChanged("CompanyName");
                }
            }
        }
        
        /// <summary>
        /// There is no Required attribute here, so null is accepted; StringLength(30) only limits
        /// the length of non-null values.
        /// </summary>
        [DataMember()]
        [StringLength(30)]
        public string ContactName
        {
            get
            {
                return this._contactName;
            }
            set
            {
                if ((this._contactName != value))
                {
                    this.RaiseDataMemberChanging("ContactName");
                    this.ValidateProperty("ContactName", value);
                    this._contactName = value;
                    this.RaiseDataMemberChanged("ContactName");
                }
            }
        }
        
        [DataMember()]
        [StringLength(30)]
        public string ContactTitle
        {
            get
            {
                return this._contactTitle;
            }
            set
            {
                if ((this._contactTitle != value))
                {
                    this.RaiseDataMemberChanging("ContactTitle");
                    this.ValidateProperty("ContactTitle", value);
                    this._contactTitle = value;
                    this.RaiseDataMemberChanged("ContactTitle");
                }
            }
        }
        
        /// <summary>
        /// Optional field with a limit of 60 characters.
        /// </summary>
        [DataMember()]
        [StringLength(60)]
        public string Address
        {
            get
            {
                return this._address;
            }
            set
            {
                if ((this._address != value))
                {
                    this.RaiseDataMemberChanging("Address");
                    this.ValidateProperty("Address", value);
                    this._address = value;
                    this.RaiseDataMemberChanged("Address");
                }
            }
        }
        
        [DataMember()]
        [StringLength(15)]
        public string City
        {
            get
            {
                return this._city;
            }
            set
            {
                if ((this._city != value))
                {
                    this.RaiseDataMemberChanging("City");
                    this.ValidateProperty("City", value);
                    this._city = value;
                    this.RaiseDataMemberChanged("City");
                }
            }
        }
        
        /// <summary>
        /// Optional field; StringLength(15) rejects a 16-character value during ValidateProperty.
        /// </summary>
        [DataMember()]
        [StringLength(15)]
        public string Region
        {
            get
            {
                return this._region;
            }
            set
            {
                if ((this._region != value))
                {
                    this.RaiseDataMemberChanging("Region");
                    this.ValidateProperty("Region", value);
                    this._region = value;
                    this.RaiseDataMemberChanged("Region");
                }
            }
        }
        
        /// <summary>
        /// Optional field with a limit of 10 characters.
        /// </summary>
        [DataMember()]
        [StringLength(10)]
        public string PostalCode
        {
            get
            {
                return this._postalCode;
            }
            set
            {
                if ((this._postalCode != value))
                {
                    this.RaiseDataMemberChanging("PostalCode");
                    this.ValidateProperty("PostalCode", value);
                    this._postalCode = value;
                    this.RaiseDataMemberChanged("PostalCode");
                }
            }
        }
        
        [DataMember()]
        [StringLength(15)]
        public string Country
        {
            get
            {
                return this._country;
            }
            set
            {
                if ((this._country != value))
                {
                    this.RaiseDataMemberChanging("Country");
                    this.ValidateProperty("Country", value);
                    this._country = value;
                    this.RaiseDataMemberChanged("Country");
                }
            }
        }
        
        /// <summary>
        /// Optional field with a limit of 24 characters, the same limit as Fax.
        /// </summary>
        [DataMember()]
        [StringLength(24)]
        public string Phone
        {
            get
            {
                return this._phone;
            }
            set
            {
                if ((this._phone != value))
                {
                    this.RaiseDataMemberChanging("Phone");
                    this.ValidateProperty("Phone", value);
                    this._phone = value;
                    this.RaiseDataMemberChanged("Phone");
                }
            }
        }
        
        [DataMember()]
        [StringLength(24)]
        public string Fax
        {
            get
            {
                return this._fax;
            }
            set
            {
                if ((this._fax != value))
                {
                    this.RaiseDataMemberChanging("Fax");
                    this.ValidateProperty("Fax", value);
                    this._fax = value;
                    this.RaiseDataMemberChanged("Fax");
                }
            }
        }
    
        /// <summary>
        /// Association links Customer.CustomerID to Order.CustomerID. XmlIgnore keeps the
        /// collection out of XML serialization, and the collection carries no DataMember.
        /// </summary>
        [Association("Customer_Order", "CustomerID", "CustomerID")]
        [XmlIgnore()]
        public EntityCollection<Order> Orders
        {
            get
            {
                // The collection is created on first access and reused afterwards.
                if ((this._orders == null))
                {
                    // The collection uses FilterOrders to decide which orders belong to this
                    // customer. It calls AttachOrders and DetachOrders when orders are added or
                    // removed through it.
                    this._orders = new EntityCollection<Order>(this, "Orders", this.FilterOrders, this.AttachOrders, this.DetachOrders);
                }
                return this._orders;
            }
        }

        /// <summary>
        /// Backing fields for the properties above. Only the setters write them; GetIdentity reads
        /// _customerID directly.
        /// </summary>
        private string _address;

        private string _city;

        private string _companyName;

        private string _contactName;

        private string _contactTitle;

        private string _country;

        private string _customerID;

        private string _fax;

        /// <summary>
        /// Stays null until the Orders getter first runs.
        /// </summary>
        private EntityCollection<Order> _orders;

        private string _phone;

        private string _postalCode;

        private string _region;
    
        /// <summary>
        /// Attaches a given Order to this Customer by setting the reference property.
        /// </summary>
        private void AttachOrders(Order entity)
        {
            // Order.Customer's setter also copies this customer's CustomerID into the order, so
            // the foreign key keeps pace with the link.
            entity.Customer = this;
        }
    
        /// <summary>
        /// Detaches a given Order from this Customer by resetting the reference property.
        /// </summary>
        private void DetachOrders(Order entity)
        {
            // Clearing the reference also sets the order's CustomerID to null through
            // Order.Customer's setter.
            entity.Customer = null;
        }

        private bool FilterOrders(Order entity)
        {
            // object.Equals compares by value and handles nulls. For example, an order with
            // CustomerID "ABCDE" matches a customer keyed "ABCDE". When both IDs are null they
            // also match.
            return (object.Equals(entity.CustomerID, this.CustomerID));
        }
    
        /// <summary>
        /// Implementation of GetIdentity
        /// </summary>
        public override object GetIdentity()
        {
            // Returns the raw key, so identity is null until CustomerID has been set.
            return this._customerID;
        }
    }
    
    /// <summary>
    /// The 'Order' entity class.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/SilverlightApplication1.Web")]
    public sealed class Order : Entity
    {
        
        /// <summary>
        /// Reference to the owning customer. IsForeignKey marks Order.CustomerID as the column that
        /// holds the link.
        /// </summary>
        [Association("Customer_Order", "CustomerID", "CustomerID", IsForeignKey=true)]
        [XmlIgnore()]
        public Customer Customer
        {
            get
            {
                return this._customer;
            }
            set
            {
                // Assigning the same customer again is a no-op, so CustomerID is not rewritten.
                if ((this._customer != value))
                {
                    this.ValidateProperty("Customer", value);
                    this._customer = value;
                    // Keeps the foreign key in step with the reference. A customer with ID "ABCDE"
                    // sets CustomerID to "ABCDE", and null clears it to null.
                    this.CustomerID = ((value != null) ? value.CustomerID : default(string));
                    this.RaisePropertyChanged("Customer");
                }
            }
        }
        
        /// <summary>
        /// Foreign key, limited to the same 5 characters as Customer.CustomerID. It is not
        /// Required, so an order may have no customer.
        /// </summary>
        [DataMember()]
        [StringLength(5)]
        public string CustomerID
        {
            get
            {
                return this._customerID;
            }
            set
            {
                if ((this._customerID != value))
                {
                    this.RaiseDataMemberChanging("CustomerID");
                    this.ValidateProperty("CustomerID", value);
                    this._customerID = value;
                    this.RaiseDataMemberChanged("CustomerID");
                }
            }
        }
        
        /// <summary>
        /// Key of the order, settable only as an initial value. It is returned as the identity by
        /// GetIdentity.
        /// </summary>
        [Editable(false, AllowInitialValue=true)]
        [Key()]
        [RoundtripOriginal()]
        [DataMember()]
        public int OrderID
        {
            get
            {
                return this._orderID;
            }
            set
            {
                if ((this._orderID != value))
                {
                    this.ValidateProperty("OrderID", value);
                    this._orderID = value;
                    this.RaisePropertyChanged("OrderID");
                }
            }
        }

        private Customer _customer;

        private string _customerID;

        private int _orderID;
    
        /// <summary>
        /// Implementation of GetIdentity
        /// </summary>
        public override object GetIdentity()
        {
            // The int key is boxed as the identity; an order that was never assigned an ID has
            // identity 0.
            return this._orderID;
        }
    }
    
    /// <summary>
    /// The 'Order_Detail' entity class.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/SilverlightApplication1.Web")]
    public sealed class Order_Detail : Entity
    {
        
        /// <summary>
        /// First half of a composite key. OrderID and ProductID together identify one detail row.
        /// </summary>
        [Editable(false, AllowInitialValue=true)]
        [Key()]
        [RoundtripOriginal()]
        [DataMember()]
        public int OrderID
        {
            get
            {
                return this._orderID;
            }
            set
            {
                if ((this._orderID != value))
                {
                    this.ValidateProperty("OrderID", value);
                    this._orderID = value;
                    this.RaisePropertyChanged("OrderID");
                }
            }
        }
        
        [Editable(false, AllowInitialValue=true)]
        [Key()]
        [RoundtripOriginal()]
        [DataMember()]
        public int ProductID
        {
            get
            {
                return this._productID;
            }
            set
            {
                if ((this._productID != value))
                {
                    this.ValidateProperty("ProductID", value);
                    this._productID = value;
                    this.RaisePropertyChanged("ProductID");
                }
            }
        }

        private int _orderID;

        private int _productID;
    
        /// <summary>
        /// Implementation of GetIdentity
        /// </summary>
        public override object GetIdentity()
        {
            // The composite key makes (10248, 11) and (10248, 42) separate entities, while two
            // details that share both values have the same identity.
            return EntityKey.Create(this._orderID, this._productID);
        }
    }
    
    /// <summary>
    /// The 'OrdersAndOrderDetails' entity class.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/SilverlightApplication1.Web")]
    public sealed class OrdersAndOrderDetails : Entity
    {
        
        /// <summary>
        /// Same composite OrderID/ProductID key as Order_Detail. This type's entity set is created
        /// without add, edit or remove operations.
        /// </summary>
        [Editable(false, AllowInitialValue=true)]
        [Key()]
        [RoundtripOriginal()]
        [DataMember()]
        public int OrderID
        {
            get
            {
                return this._orderID;
            }
            set
            {
                if ((this._orderID != value))
                {
                    this.ValidateProperty("OrderID", value);
                    this._orderID = value;
                    this.RaisePropertyChanged("OrderID");
                }
            }
        }
        
        [Editable(false, AllowInitialValue=true)]
        [Key()]
        [RoundtripOriginal()]
        [DataMember()]
        public int ProductID
        {
            get
            {
                return this._productID;
            }
            set
            {
                if ((this._productID != value))
                {
                    this.ValidateProperty("ProductID", value);
                    this._productID = value;
                    this.RaisePropertyChanged("ProductID");
                }
            }
        }

        private int _orderID;

        private int _productID;
    
        /// <summary>
        /// Implementation of GetIdentity
        /// </summary>
        public override object GetIdentity()
        {
            // Identity combines both key parts, in the same way as Order_Detail.
            return EntityKey.Create(this._orderID, this._productID);
        }
    }
    
    /// <summary>
    /// The 'NorthwindDomainContext' DomainContext.
    /// </summary>
    public sealed class NorthwindDomainContext : DomainContext
    {
        
        /// <summary>
        /// Initializes a new instance of the NorthwindDomainContext class.
        /// </summary>
        public NorthwindDomainContext() : 
                this(new WebDomainClient<INorthwindDomainServiceContract>(new Uri("SilverlightApplication1-Web-NorthwindDomainService.svc", UriKind.Relative)))
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the NorthwindDomainContext class with
        /// the specified service URI.
        /// </summary>
        /// <param name="serviceUri">URI of the service.</param>
        public NorthwindDomainContext(Uri serviceUri) : 
                this(new WebDomainClient<INorthwindDomainServiceContract>(serviceUri))
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the NorthwindDomainContext class with
        /// the specified DomainClient.
        /// </summary>
        /// <param name="domainClient">The DomainClient instance to use for this context.</param>
        public NorthwindDomainContext(DomainClient domainClient) : 
                base(domainClient)
        {
        }
        
        /// <summary>
        /// Gets the set of Customers entities on this context.
        /// </summary>
        public EntitySet<Customer> Customers
        {
            get
            {
                // Returns the set that NorthwindDomainContextEntityContainer registered for this
                // type, so loaded Customer entities accumulate here.
                return base.EntityContainer.GetEntitySet<Customer>();
            }
        }
        
        /// <summary>
        /// Gets the set of Order_Details entities on this context.
        /// </summary>
        public EntitySet<Order_Detail> Order_Details
        {
            get
            {
                // Returns the container's Order_Detail set.
                return base.EntityContainer.GetEntitySet<Order_Detail>();
            }
        }
        
        /// <summary>
        /// Gets the set of Orders entities on this context.
        /// </summary>
        public EntitySet<Order> Orders
        {
            get
            {
                // Returns the container's Order set, which Customer.Orders filters by CustomerID.
                return base.EntityContainer.GetEntitySet<Order>();
            }
        }
        
        /// <summary>
        /// Gets the set of OrdersAndOrderDetails entities on this context.
        /// </summary>
        public EntitySet<OrdersAndOrderDetails> OrdersAndOrderDetails
        {
            get
            {
                // This set was created with EntitySetOperations.None, so it supports loading only.
                return base.EntityContainer.GetEntitySet<OrdersAndOrderDetails>();
            }
        }
        
        /// <summary>
        /// Gets an EntityQuery instance that can be used to load Customer entities using
        /// the 'GetCustomers' query.
        /// </summary>
        public EntityQuery<Customer> GetCustomersQuery()
        {
            // Checks the method by name before the query is built; null means it takes no
            // parameters.
            this.ValidateMethod("GetCustomersQuery", null);
            // "GetCustomers" must match BeginGetCustomers/EndGetCustomers in the contract. The
            // false marks the query as free of side effects, which suits its WebGet operation, and
            // the true lets callers compose Where or OrderBy clauses onto the query.
            return base.CreateQuery<Customer>("GetCustomers", null, false, true);
        }
        
        /// <summary>
        /// Gets an EntityQuery instance that can be used to load Order_Detail entities using
        /// the 'GetOrder_Details' query.
        /// </summary>
        public EntityQuery<Order_Detail> GetOrder_DetailsQuery()
        {
            this.ValidateMethod("GetOrder_DetailsQuery", null);
            // Same pattern, bound to BeginGetOrder_Details/EndGetOrder_Details.
            return base.CreateQuery<Order_Detail>("GetOrder_Details", null, false, true);
        }
        
        /// <summary>
        /// Gets an EntityQuery instance that can be used to load Order entities using
        /// the 'GetOrders' query.
        /// </summary>
        public EntityQuery<Order> GetOrdersQuery()
        {
            this.ValidateMethod("GetOrdersQuery", null);
            // Same pattern, bound to BeginGetOrders/EndGetOrders.
            return base.CreateQuery<Order>("GetOrders", null, false, true);
        }
        
        /// <summary>
        /// Gets an EntityQuery instance that can be used to load OrdersAndOrderDetails entities using
        /// the 'GetOrdersAndOrderDetails' query.
        /// </summary>
        public EntityQuery<OrdersAndOrderDetails> GetOrdersAndOrderDetailsQuery()
        {
            this.ValidateMethod("GetOrdersAndOrderDetailsQuery", null);
            // Same pattern. The results are read-only because of the set's
            // EntitySetOperations.None.
            return base.CreateQuery<OrdersAndOrderDetails>("GetOrdersAndOrderDetails", null, false, true);
        }
        
        /// <summary>
        /// Creates new EntityContainer to represent this DomainContext's
        /// EntitySets and QueryMethods.
        /// </summary>
        protected override EntityContainer CreateEntityContainer()
        {
            // The base DomainContext calls this override to build the container that holds the
            // entity sets.
            return new NorthwindDomainContextEntityContainer();
        }

        /// <summary>
        /// The EntityContainer holding the entity sets of this context.
        /// </summary>
        internal sealed class NorthwindDomainContextEntityContainer : EntityContainer
        {
            /// <summary>
            /// Registers one entity set for each of the four entity types. The entity set
            /// properties and the query results depend on this registration.
            /// </summary>
            public NorthwindDomainContextEntityContainer()
            {
                this.CreateEntitySet<Customer>(EntitySetOperations.All);
                this.CreateEntitySet<Order>(EntitySetOperations.All);
                this.CreateEntitySet<Order_Detail>(EntitySetOperations.All);
                // With None, OrdersAndOrderDetails entities can be loaded but not added, edited or
                // removed on the client.
                this.CreateEntitySet<OrdersAndOrderDetails>(EntitySetOperations.None);
            }
        }
        
        /// <summary>
        /// The 'NorthwindDomainServiceContract' ServiceContract.
        /// </summary>
        [ServiceContractAttribute()]
        public interface INorthwindDomainServiceContract
        {
            
            /// <summary>
            /// Asynchronous Begin/End pair for the GetCustomers query. WebGet exposes it as an HTTP
            /// GET operation, and errors come back as DomainServiceFault.
            /// </summary>
            [OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/NorthwindDomainService/GetCustomers", ReplyAction="http://tempuri.org/NorthwindDomainService/GetCustomersResponse")]
            [WebGetAttribute()]
            [FaultContractAttribute(typeof(DomainServiceFault), Action="http://tempuri.org/NorthwindDomainService/GetCustomersDomainServiceFault", Name="DomainServiceFault", Namespace="DomainServices")]
            IAsyncResult BeginGetCustomers(AsyncCallback callback, object asyncState);
            
            /// <summary>
            /// Completes the call started by BeginGetCustomers and returns the loaded customers
            /// wrapped in a QueryResult.
            /// </summary>
            QueryResult<Customer> EndGetCustomers(IAsyncResult result);
            
            [OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/NorthwindDomainService/GetOrder_Details", ReplyAction="http://tempuri.org/NorthwindDomainService/GetOrder_DetailsResponse")]
            [WebGetAttribute()]
            [FaultContractAttribute(typeof(DomainServiceFault), Action="http://tempuri.org/NorthwindDomainService/GetOrder_DetailsDomainServiceFault", Name="DomainServiceFault", Namespace="DomainServices")]
            IAsyncResult BeginGetOrder_Details(AsyncCallback callback, object asyncState);
            
            QueryResult<Order_Detail> EndGetOrder_Details(IAsyncResult result);
            
            [OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/NorthwindDomainService/GetOrders", ReplyAction="http://tempuri.org/NorthwindDomainService/GetOrdersResponse")]
            [WebGetAttribute()]
            [FaultContractAttribute(typeof(DomainServiceFault), Action="http://tempuri.org/NorthwindDomainService/GetOrdersDomainServiceFault", Name="DomainServiceFault", Namespace="DomainServices")]
            IAsyncResult BeginGetOrders(AsyncCallback callback, object asyncState);
            
            QueryResult<Order> EndGetOrders(IAsyncResult result);
            
            [OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/NorthwindDomainService/GetOrdersAndOrderDetails", ReplyAction="http://tempuri.org/NorthwindDomainService/GetOrdersAndOrderDetailsResponse")]
            [WebGetAttribute()]
            [FaultContractAttribute(typeof(DomainServiceFault), Action="http://tempuri.org/NorthwindDomainService/GetOrdersAndOrderDetailsDomainServiceFault", Name="DomainServiceFault", Namespace="DomainServices")]
            IAsyncResult BeginGetOrdersAndOrderDetails(AsyncCallback callback, object asyncState);
            
            QueryResult<OrdersAndOrderDetails> EndGetOrdersAndOrderDetails(IAsyncResult result);

            /// <summary>
            /// Submits the client's change set. It has no WebGet attribute, unlike the query
            /// operations.
            /// </summary>
            [OperationContractAttribute(AsyncPattern = true, Action = "http://tempuri.org/NorthwindDomainService/SubmitChanges", ReplyAction = "http://tempuri.org/NorthwindDomainService/SubmitChangesResponse")]
            [FaultContractAttribute(typeof(DomainServiceFault), Action = "http://tempuri.org/NorthwindDomainService/SubmitChangesDomainServiceFault", Name = "DomainServiceFault", Namespace = "DomainServices")]
            IAsyncResult BeginSubmitChanges(IEnumerable<ChangeSetEntry> changeSet, AsyncCallback callback, object asyncState);

            /// <summary>
            /// Completes the submit and returns the change set entries sent back by the service.
            /// </summary>
            IEnumerable<ChangeSetEntry> EndSubmitChanges(IAsyncResult result);
        }
    }
}

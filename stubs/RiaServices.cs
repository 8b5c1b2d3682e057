// Stand-in for the WCF RIA Services client library (System.ServiceModel.DomainServices.Client) and WCF's
// WebGetAttribute. WebDomainClient stands in for the WCF channel: it calls the service registered for its Uri
// and passes every request and answer through a DataContractSerializer round trip.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace System.ServiceModel.Web
{
    public sealed class WebGetAttribute : Attribute { }
}

namespace System.ServiceModel.DomainServices.Client.ApplicationServices
{
    public abstract class WebContextBase
    {
        private static WebContextBase current;
        protected WebContextBase() { current = this; }
        public static WebContextBase Current => current ?? throw new InvalidOperationException("There is no current WebContext.");
    }
}

namespace System.ServiceModel.DomainServices.Client
{
    public enum EntityState { Detached, Unmodified, Modified, New, Deleted }
    [Flags] public enum EntitySetOperations { None = 0, Add = 1, Edit = 2, Remove = 4, All = 7 }
    public enum EntityOperationType { None, Insert, Update, Delete }
    public sealed class RoundtripOriginalAttribute : Attribute { }
    [DataContract] public sealed class DomainServiceFault { }

    public static class EntityKey
    {
        public static object Create<T1, T2>(T1 key1, T2 key2) => Tuple.Create(key1, key2);
    }

    [DataContract]
    public abstract class Entity : INotifyPropertyChanged
    {
        internal EntitySet EntitySet;
        public event PropertyChangedEventHandler PropertyChanged;
        public EntityState EntityState { get; internal set; }
        public abstract object GetIdentity();

        protected void ValidateProperty(string propertyName, object value)
        {
            EditableAttribute editable = this.GetType().GetProperty(propertyName).GetCustomAttribute<EditableAttribute>();
            bool initial = this.EntityState == EntityState.Detached || this.EntityState == EntityState.New;
            if (editable != null && !editable.AllowEdit && !(initial && editable.AllowInitialValue))
                throw new InvalidOperationException($"The property '{propertyName}' is read-only.");
            Validator.ValidateProperty(value, new ValidationContext(this) { MemberName = propertyName });
        }

        protected void RaisePropertyChanged(string propertyName) => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        protected void RaiseDataMemberChanging(string propertyName) { if (this.EntityState == EntityState.Unmodified) this.EntityState = EntityState.Modified; }
        protected void RaiseDataMemberChanged(string propertyName) => this.RaisePropertyChanged(propertyName);
    }

    public class EntitySet : IEnumerable
    {
        internal readonly List<Entity> Entities = new List<Entity>(), Deleted = new List<Entity>();
        internal readonly EntityContainer Container;
        private readonly EntitySetOperations operations;
        internal EntitySet(EntityContainer container, EntitySetOperations operations) { this.Container = container; this.operations = operations; }

        public void Add(Entity entity) { this.Require(EntitySetOperations.Add); this.Attach(entity, EntityState.New); }

        public void Remove(Entity entity)
        {
            this.Require(EntitySetOperations.Remove);
            this.Entities.Remove(entity);
            if (entity.EntityState == EntityState.New) this.Attach(entity, EntityState.Detached);
            else { entity.EntityState = EntityState.Deleted; this.Deleted.Add(entity); }
        }

        // A loaded entity joins the set unless one of its identity is there, which is kept.
        internal Entity Merge(Entity entity) =>
            this.Entities.FirstOrDefault(e => object.Equals(e.GetIdentity(), entity.GetIdentity())) ?? this.Attach(entity, EntityState.Unmodified);

        internal void AcceptChanges()
        {
            this.Entities.ForEach(e => e.EntityState = EntityState.Unmodified);
            this.Deleted.ForEach(e => this.Attach(e, EntityState.Detached));
            this.Deleted.Clear();
        }

        private Entity Attach(Entity entity, EntityState state)
        {
            entity.EntityState = state;
            entity.EntitySet = state == EntityState.Detached ? null : this;
            if (entity.EntitySet != null) this.Entities.Add(entity);
            return entity;
        }

        private void Require(EntitySetOperations operation)
        {
            if ((this.operations & operation) == 0) throw new NotSupportedException($"This EntitySet does not support the '{operation}' operation.");
        }

        IEnumerator IEnumerable.GetEnumerator() => this.Entities.GetEnumerator();
    }

    public sealed class EntitySet<T> : EntitySet, IEnumerable<T> where T : Entity
    {
        internal EntitySet(EntityContainer container, EntitySetOperations operations) : base(container, operations) { }
        public IEnumerator<T> GetEnumerator() => this.Entities.Cast<T>().GetEnumerator();
    }

    public abstract class EntityContainer
    {
        private readonly Dictionary<Type, EntitySet> entitySets = new Dictionary<Type, EntitySet>();
        internal IEnumerable<EntitySet> EntitySets => this.entitySets.Values;
        protected void CreateEntitySet<T>(EntitySetOperations operations) where T : Entity => this.entitySets[typeof(T)] = new EntitySet<T>(this, operations);
        public EntitySet<T> GetEntitySet<T>() where T : Entity => (EntitySet<T>)this.entitySets[typeof(T)];
    }

    // The entities of the parent's context that pass the filter; one added here joins that context.
    public sealed class EntityCollection<T> : IEnumerable<T> where T : Entity
    {
        private readonly Entity parent;
        private readonly Func<T, bool> filter;
        private readonly Action<T> attach, detach;

        public EntityCollection(Entity parent, string memberName, Func<T, bool> entityPredicate, Action<T> attachAction, Action<T> detachAction)
        {
            this.parent = parent;
            this.filter = entityPredicate;
            this.attach = attachAction;
            this.detach = detachAction;
        }

        private IEnumerable<T> Set => this.parent.EntitySet?.Container.GetEntitySet<T>() ?? Enumerable.Empty<T>();

        public void Add(T entity)
        {
            this.attach(entity);
            if (entity.EntityState == EntityState.Detached) (this.Set as EntitySet)?.Add(entity);
        }

        public void Remove(T entity) => this.detach(entity);
        public IEnumerator<T> GetEnumerator() => this.Set.Where(this.filter).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
    }

    public sealed class EntityQuery<T> where T : Entity
    {
        internal EntityQuery(string queryName) { this.QueryName = queryName; }
        public string QueryName { get; }
        public int Skip { get; set; }
        public int Take { get; set; } // 0 takes all
    }

    public sealed class LoadOperation<T> where T : Entity
    {
        internal LoadOperation(List<T> entities, int totalEntityCount) { this.Entities = entities; this.TotalEntityCount = totalEntityCount; }
        public IEnumerable<T> Entities { get; }
        public int TotalEntityCount { get; }
    }

    public abstract class DomainContext
    {
        private readonly DomainClient domainClient;
        private EntityContainer entityContainer;
        protected DomainContext(DomainClient domainClient) { this.domainClient = domainClient; }
        public EntityContainer EntityContainer => this.entityContainer ??= this.CreateEntityContainer();
        protected abstract EntityContainer CreateEntityContainer();

        // Checks a query method's parameters against their attributes; the queries here take none.
        protected void ValidateMethod(string methodName, IDictionary<string, object> parameters) { }

        protected EntityQuery<T> CreateQuery<T>(string queryName, IDictionary<string, object> parameters, bool hasSideEffects, bool isComposable) where T : Entity =>
            new EntityQuery<T>(queryName);

        // Completes at once; the loaded entities merge into their sets by identity.
        public LoadOperation<T> Load<T>(EntityQuery<T> query) where T : Entity
        {
            QueryResult<T> result = this.domainClient.Query<T>(query.QueryName, query.Skip, query.Take);
            return new LoadOperation<T>(result.RootResults.Select(e => (T)this.EntityContainer.GetEntitySet<T>().Merge(e)).ToList(), result.TotalCount);
        }

        // Throws ValidationException, before anything is sent, for a changed entity that breaks its rules.
        public void SubmitChanges()
        {
            List<ChangeSetEntry> changeSet = new List<ChangeSetEntry>();
            foreach (EntitySet set in this.EntityContainer.EntitySets)
            {
                foreach (Entity entity in set.Entities.Where(e => e.EntityState == EntityState.New || e.EntityState == EntityState.Modified))
                {
                    Validator.ValidateObject(entity, new ValidationContext(entity), true);
                    EntityOperationType operation = entity.EntityState == EntityState.New ? EntityOperationType.Insert : EntityOperationType.Update;
                    changeSet.Add(new ChangeSetEntry { Operation = operation, Entity = entity });
                }
                changeSet.AddRange(set.Deleted.Select(e => new ChangeSetEntry { Operation = EntityOperationType.Delete, Entity = e }));
            }
            this.domainClient.Submit(changeSet);
            foreach (EntitySet set in this.EntityContainer.EntitySets) set.AcceptChanges();
        }
    }

    public abstract class DomainClient
    {
        internal static readonly Dictionary<Uri, object> Services = new Dictionary<Uri, object>();
        // The web server stand-in serves a service Uri through this.
        public static void RegisterService(Uri serviceUri, object service) => Services[serviceUri] = service;
        internal abstract QueryResult<T> Query<T>(string queryName, int skip, int take) where T : Entity;
        internal abstract void Submit(List<ChangeSetEntry> changeSet);
    }

    public sealed class WebDomainClient<TContract> : DomainClient where TContract : class
    {
        private readonly Uri serviceUri;
        private readonly Type[] knownTypes = typeof(TContract).GetMethods().Select(m => m.ReturnType)
            .Where(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(QueryResult<>)).Select(t => t.GetGenericArguments()[0]).ToArray();
        public WebDomainClient(Uri serviceUri) { this.serviceUri = serviceUri; }

        // The service pages the results; the total count is taken before.
        internal override QueryResult<T> Query<T>(string queryName, int skip, int take)
        {
            QueryResult<T> result = (QueryResult<T>)this.Call(queryName);
            result.RootResults = result.RootResults.Skip(skip).Take(take > 0 ? take : int.MaxValue).ToList();
            return (QueryResult<T>)this.Wire(result);
        }

        internal override void Submit(List<ChangeSetEntry> changeSet) => this.Wire(this.Call("SubmitChanges", this.Wire(changeSet)));

        // Begin<operation>, then End<operation>, of the contract on the registered service.
        private object Call(string operation, params object[] arguments)
        {
            object service = Services[this.serviceUri];
            object asyncResult = typeof(TContract).GetMethod("Begin" + operation).Invoke(service, BindingFlags.DoNotWrapExceptions, null, arguments.Concat(new object[2]).ToArray(), null);
            return typeof(TContract).GetMethod("End" + operation).Invoke(service, BindingFlags.DoNotWrapExceptions, null, new[] { asyncResult }, null);
        }

        private object Wire(object value)
        {
            DataContractSerializer serializer = new DataContractSerializer(value.GetType(), this.knownTypes);
            using MemoryStream stream = new MemoryStream();
            serializer.WriteObject(stream, value);
            stream.Position = 0;
            return serializer.ReadObject(stream);
        }
    }

    [DataContract]
    public sealed class QueryResult<T> where T : Entity
    {
        public QueryResult(IEnumerable<T> results) { this.RootResults = results.ToList(); this.TotalCount = this.RootResults.Count; }
        [DataMember] public List<T> RootResults { get; set; }
        [DataMember] public int TotalCount { get; set; }
    }

    [DataContract]
    public sealed class ChangeSetEntry
    {
        [DataMember] public EntityOperationType Operation { get; set; }
        [DataMember] public Entity Entity { get; set; }
    }
}

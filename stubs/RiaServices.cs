// Stand-in for the WCF RIA Services client library. WebDomainClient stands in for the WCF channel: it calls the
// service registered for its Uri, passing each request and answer through a DataContractSerializer round trip.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace System.ServiceModel.DomainServices.Client;

public enum EntityState { Detached, Unmodified, Modified, New, Deleted }
[Flags] public enum EntitySetOperations { None = 0, Add = 1, Edit = 2, Remove = 4, All = 7 }
public enum EntityOperationType { None, Insert, Update, Delete }
public sealed class RoundtripOriginalAttribute : Attribute { }
public sealed class DomainServiceFault { }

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
        EditableAttribute editable = GetType().GetProperty(propertyName).GetCustomAttribute<EditableAttribute>();
        bool initial = EntityState == EntityState.Detached || EntityState == EntityState.New;
        if (editable != null && !editable.AllowEdit && !(initial && editable.AllowInitialValue))
            throw new InvalidOperationException($"The property '{propertyName}' is read-only.");
        Validator.ValidateProperty(value, new ValidationContext(this) { MemberName = propertyName });
    }

    protected void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    protected void RaiseDataMemberChanging(string propertyName) { if (EntityState == EntityState.Unmodified) EntityState = EntityState.Modified; }
    protected void RaiseDataMemberChanged(string propertyName) => RaisePropertyChanged(propertyName);
}

public class EntitySet(EntityContainer container, EntitySetOperations operations) : IEnumerable
{
    internal readonly List<Entity> Entities = new List<Entity>();
    internal readonly EntityContainer Container = container;

    public void Add(Entity entity) { Require(EntitySetOperations.Add); Attach(entity, EntityState.New); }

    public void Remove(Entity entity)
    {
        Require(EntitySetOperations.Remove);
        entity.EntityState = entity.EntityState == EntityState.New ? EntityState.Detached : EntityState.Deleted;
        Entities.RemoveAll(e => e.EntityState == EntityState.Detached);
    }

    // A loaded entity joins the set unless one of its identity is there, which is kept.
    internal Entity Merge(Entity entity) =>
        Entities.FirstOrDefault(e => object.Equals(e.GetIdentity(), entity.GetIdentity())) ?? Attach(entity, EntityState.Unmodified);

    internal void AcceptChanges()
    {
        Entities.ForEach(e => e.EntityState = e.EntityState == EntityState.Deleted ? EntityState.Detached : EntityState.Unmodified);
        Entities.RemoveAll(e => e.EntityState == EntityState.Detached);
    }

    private Entity Attach(Entity entity, EntityState state)
    {
        entity.EntityState = state;
        entity.EntitySet = this;
        Entities.Add(entity);
        return entity;
    }

    private void Require(EntitySetOperations operation)
    {
        if ((operations & operation) == 0) throw new NotSupportedException($"This EntitySet does not support the '{operation}' operation.");
    }

    internal IEnumerable<Entity> Live => Entities.Where(e => e.EntityState != EntityState.Deleted);
    IEnumerator IEnumerable.GetEnumerator() => Live.GetEnumerator();
}

public sealed class EntitySet<T>(EntityContainer container, EntitySetOperations operations) : EntitySet(container, operations), IEnumerable<T> where T : Entity
{
    public IEnumerator<T> GetEnumerator() => Live.Cast<T>().GetEnumerator();
}

public abstract class EntityContainer
{
    private readonly Dictionary<Type, EntitySet> entitySets = new Dictionary<Type, EntitySet>();
    internal IEnumerable<EntitySet> EntitySets => entitySets.Values;
    protected void CreateEntitySet<T>(EntitySetOperations operations) where T : Entity => entitySets[typeof(T)] = new EntitySet<T>(this, operations);
    public EntitySet<T> GetEntitySet<T>() where T : Entity => (EntitySet<T>)entitySets[typeof(T)];
}

// The entities of the parent's context that pass the filter; one added here joins that context.
public sealed class EntityCollection<T>(Entity parent, string memberName, Func<T, bool> entityPredicate, Action<T> attachAction, Action<T> detachAction)
    : IEnumerable<T> where T : Entity
{
    private IEnumerable<T> Set => parent.EntitySet?.Container.GetEntitySet<T>() ?? Enumerable.Empty<T>();

    public void Add(T entity)
    {
        attachAction(entity);
        if (entity.EntityState == EntityState.Detached) (Set as EntitySet)?.Add(entity);
    }

    public IEnumerator<T> GetEnumerator() => Set.Where(entityPredicate).GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public sealed class EntityQuery<T>(string queryName) where T : Entity
{
    public string QueryName => queryName;
    /// <summary>
    /// Paging is held in settable Skip and Take here; RIA Services' EntityQuery has no such
    /// properties and is paged by composing the Skip and Take query operators onto it.
    /// </summary>
    public int Skip { get; set; }
    public int Take { get; set; } // 0 takes all
}

public sealed class LoadOperation<T> where T : Entity
{
    public IEnumerable<T> Entities { get; internal set; }
    public int TotalEntityCount { get; internal set; }
}

public abstract class DomainContext(DomainClient domainClient)
{
    private EntityContainer entityContainer;
    public EntityContainer EntityContainer => entityContainer ??= CreateEntityContainer();
    protected abstract EntityContainer CreateEntityContainer();

    // Would check a query's parameters; the queries here take none.
    protected void ValidateMethod(string methodName, IDictionary<string, object> parameters) { }

    /// <summary>
    /// The parameters, hasSideEffects and isComposable arguments are dropped here; RIA Services
    /// keeps them on the EntityQuery it builds.
    /// </summary>
    protected EntityQuery<T> CreateQuery<T>(string queryName, IDictionary<string, object> parameters, bool hasSideEffects, bool isComposable) where T : Entity =>
        new EntityQuery<T>(queryName);

    // Completes at once; the loaded entities merge into their sets by identity.
    public LoadOperation<T> Load<T>(EntityQuery<T> query) where T : Entity
    {
        QueryResult<T> result = domainClient.Query<T>(query.QueryName, query.Skip, query.Take);
        return new LoadOperation<T> { Entities = result.RootResults.Select(e => (T)EntityContainer.GetEntitySet<T>().Merge(e)).ToList(), TotalEntityCount = result.TotalCount };
    }

    // A changed entity that breaks its rules throws ValidationException before anything is sent.
    public void SubmitChanges()
    {
        List<ChangeSetEntry> changeSet = new List<ChangeSetEntry>();
        foreach (Entity entity in EntityContainer.EntitySets.SelectMany(s => s.Entities).Where(e => e.EntityState != EntityState.Unmodified))
        {
            if (entity.EntityState != EntityState.Deleted) Validator.ValidateObject(entity, new ValidationContext(entity), true);
            EntityOperationType operation = entity.EntityState switch { EntityState.New => EntityOperationType.Insert, EntityState.Modified => EntityOperationType.Update, _ => EntityOperationType.Delete };
            changeSet.Add(new ChangeSetEntry { Operation = operation, Entity = entity });
        }
        // Submitting is synchronous here and returns nothing, while RIA Services' SubmitChanges
        // returns a SubmitOperation that completes later.
        domainClient.Submit(changeSet);
        foreach (EntitySet set in EntityContainer.EntitySets) set.AcceptChanges();
    }
}

public abstract class DomainClient
{
    internal static readonly Dictionary<Uri, object> Services = new Dictionary<Uri, object>();
    public static void RegisterService(Uri serviceUri, object service) => Services[serviceUri] = service;
    internal abstract QueryResult<T> Query<T>(string queryName, int skip, int take) where T : Entity;
    internal abstract void Submit(List<ChangeSetEntry> changeSet);
}

public sealed class WebDomainClient<TContract>(Uri serviceUri) : DomainClient where TContract : class
{
    private readonly Type[] knownTypes = typeof(TContract).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(Entity))).ToArray();

    // The service pages the results; the total count is taken before.
    internal override QueryResult<T> Query<T>(string queryName, int skip, int take)
    {
        QueryResult<T> result = (QueryResult<T>)Call(queryName);
        result.RootResults = result.RootResults.Skip(skip).Take(take > 0 ? take : int.MaxValue).ToList();
        return (QueryResult<T>)Wire(result);
    }

    internal override void Submit(List<ChangeSetEntry> changeSet) => Wire(Call("SubmitChanges", Wire(changeSet)));

    // Begin<operation>, then End<operation>, of the contract on the registered service.
    private object Call(string operation, params object[] arguments)
    {
        object service = Services[serviceUri];
        object asyncResult = typeof(TContract).GetMethod("Begin" + operation).Invoke(service, BindingFlags.DoNotWrapExceptions, null, arguments.Concat(new object[2]).ToArray(), null);
        return typeof(TContract).GetMethod("End" + operation).Invoke(service, BindingFlags.DoNotWrapExceptions, null, new[] { asyncResult }, null);
    }

    private object Wire(object value)
    {
        DataContractSerializer serializer = new DataContractSerializer(value.GetType(), knownTypes);
        using MemoryStream stream = new MemoryStream();
        serializer.WriteObject(stream, value);
        stream.Position = 0;
        return serializer.ReadObject(stream);
    }
}

[DataContract]
public sealed class QueryResult<T> where T : Entity
{
    public QueryResult(IEnumerable<T> results) { RootResults = results.ToList(); TotalCount = RootResults.Count; }
    [DataMember] public List<T> RootResults { get; set; }
    [DataMember] public int TotalCount { get; set; }
}

[DataContract]
public sealed class ChangeSetEntry
{
    [DataMember] public EntityOperationType Operation { get; set; }
    [DataMember] public Entity Entity { get; set; }
}

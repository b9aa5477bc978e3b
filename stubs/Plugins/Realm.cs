// Stand-in for Realm (the Realms package), the app's local object database, which no registry
// reachable here serves. One store kept in memory for the life of the app: every instance sees it,
// and the objects put in stay the same objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Realms
{
    public class RealmObject
    {
    }

    public class RealmConfiguration
    {
        public RealmConfiguration(string optionalPath = null)
        {
        }

        public bool ShouldDeleteIfMigrationNeeded { get; set; }
    }

    public class Realm : IDisposable
    {
        static readonly Dictionary<Type, List<RealmObject>> store = new Dictionary<Type, List<RealmObject>>();

        public static Realm GetInstance(RealmConfiguration configuration) => new Realm();

        public void Write(Action action)
        {
            lock (store)
                action();
        }

        /// <summary>Adding an object already stored changes nothing.</summary>
        public void Add(RealmObject obj, bool update = false)
        {
            var objects = Objects(obj.GetType());
            if (!objects.Contains(obj))
                objects.Add(obj);
        }

        public void RemoveAll<T>() where T : RealmObject => Objects(typeof(T)).Clear();

        public IQueryable<T> All<T>() where T : RealmObject
        {
            lock (store)
                return Objects(typeof(T)).Cast<T>().ToList().AsQueryable();
        }

        /// <summary>The store lives as long as the app, so an instance holds nothing to close.</summary>
        public void Dispose()
        {
        }

        static List<RealmObject> Objects(Type type)
        {
            if (!store.TryGetValue(type, out var objects))
                store[type] = objects = new List<RealmObject>();
            return objects;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoredAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class PreserveAttribute : Attribute
    {
    }
}

namespace Realms.Schema
{
    public static class RealmSchema
    {
        /// <summary>This store keeps any RealmObject, so there is no schema to build.</summary>
        public static void AddDefaultTypes(IEnumerable<Type> types)
        {
        }
    }
}

// Stands in for the maker's serialization library "raksha": items that belong to a root, the
// databases registered in it, and the id caches the databases build for their `*_id` links.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace raksha
{
    /// <summary>Marks a class whose subtypes are chosen by a tag on the wire (see its static ReadAndCreate).</summary>
    public interface DerivedRakshaItem
    {
    }

    public class RakshaItem : ProtoItem
    {
        static readonly Dictionary<Type, FieldInfo> idFields = new Dictionary<Type, FieldInfo>();

        internal RakshaRoot _root;

        public RakshaItem()
        {
        }

        public RakshaItem(RakshaRoot root)
        {
            _root = root;
        }

        /// <summary>
        /// The database of type T registered in this item's root. An item made by hand (no root),
        /// or read into a root that holds no such database, uses the one registered last anywhere.
        /// </summary>
        public T GetDb<T>() where T : RakshaDatabase
        {
            return (_root == null ? null : _root.GetDb<T>()) ?? RakshaRoot.LastRegistered<T>();
        }

        /// <summary>
        /// True when a cached link must be looked up again: nothing is cached yet, or the cached
        /// item's id is no longer the one the `*_id` field names.
        /// </summary>
        protected bool _IsPropertyDirty(object cached, string id)
        {
            if (cached == null)
            {
                return true;
            }
            FieldInfo field = IdField(cached.GetType());
            return field != null && (string)field.GetValue(cached) != id;
        }

        static FieldInfo IdField(Type type)
        {
            lock (idFields)
            {
                FieldInfo field;
                if (!idFields.TryGetValue(type, out field))
                {
                    field = type.GetField("id", BindingFlags.Instance | BindingFlags.Public);
                    if (field != null && field.FieldType != typeof(string))
                    {
                        field = null;
                    }
                    idFields[type] = field;
                }
                return field;
            }
        }
    }

    /// <summary>A top-level data set (game config, news, ...) that items find through their root.</summary>
    public class RakshaDatabase : RakshaItem
    {
        public RakshaDatabase()
        {
        }

        public RakshaDatabase(RakshaRoot root) : base(root)
        {
        }

        /// <summary>The root this data set was read into or registered to (null if none).</summary>
        public RakshaRoot Root
        {
            get { return _root; }
        }

        public virtual string GetVersion()
        {
            return string.Empty;
        }

        public virtual void SetVersion(string ver)
        {
        }

        public void RegisterToRoot(RakshaRoot root)
        {
            _root = root;
            if (root != null)
            {
                root.Register(this);
            }
        }
    }

    /// <summary>Holds one database per type; items resolve their `*_id` links through it.</summary>
    public class RakshaRoot
    {
        static readonly Dictionary<Type, RakshaDatabase> lastRegistered = new Dictionary<Type, RakshaDatabase>();

        readonly Dictionary<Type, RakshaDatabase> databases = new Dictionary<Type, RakshaDatabase>();

        public void Register(RakshaDatabase db)
        {
            if (db != null)
            {
                databases[db.GetType()] = db;
                lock (lastRegistered)
                {
                    lastRegistered[db.GetType()] = db;
                }
            }
        }

        internal static T LastRegistered<T>() where T : RakshaDatabase
        {
            lock (lastRegistered)
            {
                RakshaDatabase db;
                return lastRegistered.TryGetValue(typeof(T), out db) ? (T)db : null;
            }
        }

        public T GetDb<T>() where T : RakshaDatabase
        {
            RakshaDatabase db;
            return databases.TryGetValue(typeof(T), out db) ? (T)db : null;
        }
    }

    /// <summary>An id lookup built over one array; IsValidFor tells whether it still matches the array a field holds.</summary>
    public class ArrayByIdCache : Dictionary<string, object>
    {
        readonly Array array;

        public ArrayByIdCache(Array array, int capacity) : base(capacity)
        {
            this.array = array;
        }

        public bool IsValidFor(Array other)
        {
            return ReferenceEquals(array, other);
        }
    }
}

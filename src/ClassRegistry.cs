/*
 * Keeps a two-way map between keys and concrete types, so objects can be created from a key and
 * mapped back to their key.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ClassRegistry<ClassKey, ClassType> where ClassType : class
{
    bool emptyConstructorCheck = false;

    Dictionary<ClassKey, Type> keyToType = new Dictionary<ClassKey, Type> ();
    Dictionary<Type, ClassKey> typeToKey = new Dictionary<Type, ClassKey> ();

    public ClassRegistry (bool emptyConstructorCheck = true)
    {
        this.emptyConstructorCheck = emptyConstructorCheck;
    }

    public void Register<T>(ClassKey key) where T : ClassType
    {
        Type classType = typeof(T);

        // Later registrations overwrite both maps, but re-registering a type under a new key
        // leaves the old key still mapping to it.
        keyToType[key] = classType;
        typeToKey[classType] = key;
    }

    public Type GetType(ClassKey key)
    {
        Type classType = null;
        keyToType.TryGetValue (key, out classType);
        return classType;
    }

    public ClassType Create(ClassKey key)
    {
        Type classType = GetType(key);

        if (classType != null)
        {
            // Activator.CreateInstance needs a public parameterless constructor and throws
            // otherwise.
            return (ClassType)Activator.CreateInstance (classType);
        }

        Logger.WarnCh("comms", "Failed to find class mapping for ", key);
        return null;

    }

    public ClassKey GetKey(ClassType obj)
    {
        ClassKey key;
        // Looks up the exact runtime type, so an unregistered type, including a subclass of a
        // registered one, yields default(ClassKey).
        typeToKey.TryGetValue(obj.GetType(), out key);

        return key;
    }
}

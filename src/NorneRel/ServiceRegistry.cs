/*
 * Type-keyed service locator in which each Type maps to at most one object. Registration either
 * refuses or replaces an existing entry, and lookups return the type's default value with a
 * warning when nothing is registered. Dispose empties the map and drops it, after which every
 * other call throws NullReferenceException.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NorneRel
{
    public class ServiceRegistry : IServiceRegistry
    {
        private IDictionary<Type, object> serviceRegistry;

        public ServiceRegistry()
        {
            serviceRegistry = new Dictionary<Type, object>();
        }

        public void Dispose()
        {
            if (serviceRegistry != null)
            {
                serviceRegistry.Clear();
            }

            serviceRegistry = null;
        }

        /// <summary>
        /// Without overwriteExisting, a second registration for the same type logs a warning and
        /// returns false, leaving the first service in place; with it, the old entry is removed
        /// first so Add cannot throw.
        /// </summary>
        public bool RegisterService(Type type, object service, bool overwriteExisting = false)
        {
            if (serviceRegistry.ContainsKey(type))
            {
                if (overwriteExisting)
                {
                    serviceRegistry.Remove(type);
                }
                else
                {
                    Debug.LogWarning("ServiceRegistry | Service of type '" + service.GetType() + "' already registered");
                    return false;
                }
            }

            serviceRegistry.Add(type, service);
            return true;
        }

        /// <summary>
        /// Looks up by exact typeof(T), so a service registered under an interface must be
        /// requested by that interface; a stored object not castable to T throws
        /// InvalidCastException.
        /// </summary>
        public T GetService<T>()
        {
            try
            {
                return (T)serviceRegistry[typeof(T)];
            }
            catch (KeyNotFoundException)
            {
                Debug.LogWarning("ServiceRegistry | Service of type '" + typeof(T) + "' not registered");
                return default(T);
            }
        }

        public void RemoveService<T>()
        {
            try
            {
                serviceRegistry.Remove(typeof(T));
            }
            catch (KeyNotFoundException)
            {
                Debug.LogWarning("ServiceRegistry | Service of type '" + typeof(T) + "' not registered");
            }
        }
    }
}

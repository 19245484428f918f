/*
 * Keeps one listener list per listener interface type in a shared static map, creating each
 * registry the first time it is requested. GetInstance validates the key type and returns the
 * single registry for it, and each instance adds, removes and copies out listeners under its own
 * lock. AddListenersFromModule subscribes a module to every interface it reports, and DeleteAll
 * empties every registry and drops them all from the map.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.Core
{
    public class ListenerRegistry : IListenerRegistry
    {
        #region static method
        /// <summary>
        /// Shared process-wide, and also used as the lock for creating and deleting registries.
        /// </summary>
        static Dictionary<Type, ListenerRegistry> listenerRegistry = new Dictionary<Type,ListenerRegistry>();

        public static IListenerRegistry GetInstance(Type key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            //implements IEventListener check
            Type[] interfaces = key.GetInterfaces();
            // GetInterfaces lists what the key implements or extends but not the key itself, so
            // typeof(IEventListener) fails this check while an interface derived from it passes.
            bool isListener = false;
            foreach (var i in interfaces)
            {
                if (i == typeof(IEventListener))
                {
                    isListener = true;
                    break;
                }
            }
            if (!isListener)
            {
                throw new ArgumentException("is not subclass of IEventListener");
            }

            // The existence check and the add share one lock, so two callers asking for the same
            // key get the same registry.
            lock (listenerRegistry)
            {
                if (!listenerRegistry.ContainsKey(key))
                {
                    listenerRegistry.Add(key, new ListenerRegistry(key));
                }
                return listenerRegistry[key];
            }
        }

        public static Type[] GetKeys()
        {
            // The returned array is a copy, so later registrations do not change it.
            Type[] typeArray = new Type[listenerRegistry.Keys.Count];
            
            listenerRegistry.Keys.CopyTo(typeArray, 0);

            return typeArray;
        }

        public static void DeleteAll()
        {
            try
            {
                lock (listenerRegistry)
                {
                    // Each list is cleared before the map drops it, so callers still holding an
                    // instance see it empty.
                    foreach (var key in listenerRegistry.Keys)
                    {
                        listenerRegistry[key].RemoveAll();
                    }
                    listenerRegistry.Clear();
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region InstanceMethod
        private List<IEventListener> listenerList = new List<IEventListener>();

        private ListenerRegistry(Type key)
        {
            this.key = key;
        }

        public Type Key
        {
            get { return key; }
        }
        Type key;

        public void AddListener(IEventListener listener)
        {
            lock (listenerList)
            {
                listenerList.Add(listener);
            }
        }

        public void RemoveListener(IEventListener listener)
        {
            lock (listenerList)
            {
                listenerList.Remove(listener);
            }
        }

        public IEventListener[] Listeners()
        {
            IEventListener[] retList;
            lock (listenerList)
            {
                // Copying under the lock lets callers iterate the result while others add or
                // remove listeners.
                retList = new IEventListener[listenerList.Count];
                listenerList.CopyTo(retList);
            }

            return retList;
        }

        private void RemoveAll()
        {
            listenerList.Clear();
        }
        #endregion

        //public method
        public static void AddListenersFromModule(IModule item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            Type[] itemTypes = item.GetListenerInterface();
            if (itemTypes == null || itemTypes.Length < 1)
            {
                return;
            }

            // The module itself must implement IEventListener, or this cast throws
            // InvalidCastException; each reported type must also pass GetInstance's check.
            IEventListener listener = (IEventListener)item;
            foreach (Type type in itemTypes)
            {
                GetInstance(type).AddListener(listener);
            }
                
        }
        
    }
}

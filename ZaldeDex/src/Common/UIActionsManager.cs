/*
 * Maps integer codes to UI actions per target type and dispatches a code to the first action found
 * along a target's inheritance chain. Action definitions live in a static, name-keyed registry
 * shared by every manager; each instance holds its own table from type to UIActionsMapping. Only
 * code/name pairs are serialized. Restoring them resolves the names through the registry, so
 * definitions must be registered with AddActionDefinition before a manager is deserialized.
 */
using CommonUtils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ZaldeDex.Common
{
    [Serializable]
    public class UIActionsManager : ISerializable
    {
        /// <summary>
        /// Keyed by action name; the first definition registered under a name is the one kept.
        /// </summary>
        static Dictionary<string, IUIAction> actions = new Dictionary<string, IUIAction>();

        [NonSerialized]
        Dictionary<Type, UIActionsMapping> m_maps = new Dictionary<Type, UIActionsMapping>();

        /// <summary>
        /// Goes up on each add and down on each remove, so overwriting an existing code still
        /// counts as an add. It only sets the initial capacity of the Mapping list.
        /// </summary>
        int m_count = 0;
        #region Serialization
        public UIActionsManager()
        {
        }

        public UIActionsManager(SerializationInfo info, StreamingContext ctxt)
        {
            // Each restored pair goes through MapAction, so a name missing from the registry makes
            // the dictionary lookup throw KeyNotFoundException.
            Mapping  = (EventedList<Pair<int, String>>)info.GetValue("Mapping", typeof(EventedList<Pair<int, String>>));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            info.AddValue("Mapping", Mapping);
        }

        [XmlArray]
        public EventedList<Pair<int, String>> Mapping
        {
            get
            {
                // Builds a fresh list on every read. The ItemAdded handler is attached only after
                // the copy is filled, so the copied pairs are not mapped again. Pairs added to the
                // returned list later are mapped into this manager.
                EventedList<Pair<int, String>> list = new EventedList<Pair<int, String>>(m_count);
                list.ItemAdded -= list_mapping_ItemAdded;

                foreach (var map in m_maps.Values)
                {
                    foreach (var pair in map.m_mapping)
                        list.Add(new Pair<int, string>(pair.Key, pair.Value.Name));
                }

                list.ItemAdded += list_mapping_ItemAdded;

                return list;
            }
            set
            {
                foreach (var item in value)
                    MapAction(item.First, item.Second);
            }
        }

        private void list_mapping_ItemAdded(Pair<int, String> item)
        {
            MapAction(item.First, item.Second);
        }

        #endregion

        public bool IsEmpty()
        {
            return m_maps.Count == 0;
        }

        bool GetMappingCrawlingThruInheritanceTree(Type type, out UIActionsMapping mapping)
        {
            mapping = null; bool found = true;
            // Walks from type through its base types and stops at the first one that has a map.
            // Here found means "not found yet", so the method returns true with that map, or false
            // with null once the chain runs out.
            for (; type != null && (found = !m_maps.TryGetValue(type, out mapping)); type = type.BaseType) ;
            return !found;
        }

        public UIActionsMapping GetMapping(Type type)
        {
            UIActionsMapping map;
            // Returns the map for the exact type. If none exists yet, a new empty map is created
            // for it.
            if (!m_maps.TryGetValue(type, out map)) m_maps[type] = map = new UIActionsMapping();
            return map;
        }

        public static bool AddActionDefinition<T>(UIActionDelegate<T> method, string name) where T : class
        {
            IUIAction action;
            if (!actions.TryGetValue(name, out action))
            {
                actions[name] = new UIAction<T>(method, name);
                return true;
            }
            return false;
        }

        public static bool AddActionDefinition<T>(UIActionDelegate<T> method, string name, string description, bool terminateMsg) where T : class
        {
            IUIAction action;
            if (!actions.TryGetValue(name, out action))
            {
                actions[name] = new UIAction<T>(method, name, description, terminateMsg);
                return true;
            }
            return false;
        }

        public static LinkedList<Pair<string, string>> GetListOfActionsDescription()
        {
            LinkedList<Pair<string, string>> lst = new LinkedList<Pair<string, string>>();

            foreach (var action in actions.Values)
            {
                lst.AddLast(new Pair<string, string>(action.Name, action.Description));
            }

            return lst;
        }

        public void MapAction(int code, string name)
        {
            // Throws KeyNotFoundException if the name was never registered.
            AddAction(code, actions[name]);
        }

        public void AddAction<T>(int code, string name, UIActionDelegate<T> methodToCall) where T : class
        {
            AddAction(code, name, methodToCall, false, null);
        }

        public void AddAction<T>(int code, string name, UIActionDelegate<T> methodToCall, bool terminatesMessageChain, string description) where T : class
        {
            m_count++;
            // Stored under the exact type T; through InvokeAction's walk up base types, it also
            // serves targets derived from T.
            GetMapping(typeof(T)).AddAction(code, new UIAction<T>(methodToCall, name, description, terminatesMessageChain));
        }

        public void AddAction(int code, IUIAction action)
        {
            m_count++;
            GetMapping(action.TargetInstanceType).AddAction(code, action);
        }

        public void RemoveAction<T>(int code)
        {
            m_count--;
            // Affects only the exact type's map, and creates an empty map if none exists.
            GetMapping(typeof(T)).RemoveAction(code);
        }

        public bool InvokeAction(int code, object target, UIActionDelegateArgs arg = null)
        {
            // The target must not be null. For example, with maps for Control and Button and code
            // 5 only in Control's map, a Button target checks Button, then ButtonBase, then
            // Control, and runs Control's action.
            Type type = target.GetType();
            UIActionsMapping map;
            for (Type t = type; t != null; t = t.BaseType)
                if (m_maps.TryGetValue(t, out map) && map.m_mapping.ContainsKey(code))
                    return map.InvokeAction(code, target, arg);
            // Reached when no type in the chain maps the code, so the call returns false. If no
            // map exists at all, an empty one is created for the target's type, after which
            // IsEmpty returns false.
            if (!GetMappingCrawlingThruInheritanceTree(type, out map)) map = GetMapping(type);
            return map.InvokeAction(code, target, arg);
        }
    }
}

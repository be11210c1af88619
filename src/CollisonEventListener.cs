/*
 * Lets other code attach callbacks to a GameObject's Unity physics and mouse messages, keyed by
 * the exact message name such as "OnTriggerEnter". Get finds or adds the component, AddEvent1 or
 * AddEvent_Mouse store a CollisonEvent under that name, and each Unity message method looks up its
 * own name and invokes the stored entry. Collision and trigger messages call only the two-argument
 * callback, and mouse messages call only the one-argument callback. The map is created in Awake,
 * so registration depends on Awake having run.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using XLua;

namespace LuaFramework
{
    [Hotfix]
    [LuaCallCSharp(GenFlag.No)]
    public class CollisonEventListener : MonoBehaviour
    {
        readonly public object EMPTY_ARG = new object();
        // 定义委托
        public delegate void VoidDelegate();
        /// <summary>
        /// Collision and trigger callbacks receive the registered context object as arg0 and the
        /// Collision or Collider as arg1.
        /// </summary>
        public delegate void ObjectDelegate(object arg0, object arg1);
        /// <summary>
        /// Mouse callbacks receive only the registered context object.
        /// </summary>
        public delegate void ObjectDelegate_void(object arg0);
        // 缓存注册事件Map
        private Dictionary<string, CollisonEvent> eventsMap;

        private StringBuilder strBuilder;

        /// <summary>
        /// Returns null for a null GameObject; otherwise it reuses an existing listener, so
        /// repeated calls on one object share a single map.
        /// </summary>
        public static CollisonEventListener Get(GameObject go)
        {
            if (go == null)
            {
                return null;
            }
            var listener = go.GetComponent<CollisonEventListener>();
            if (listener == null)
            {
                listener = go.AddComponent<CollisonEventListener>();
            }
            return listener;
        }


        private void Awake()
        {
            this.strBuilder = new StringBuilder();
            eventsMap = new Dictionary<string, CollisonEvent>();
        }

        private void OnCollisionEnter(Collision collision)
        {
            CollisonEvent collisonHandle;
            // The key must match the message name exactly; a misspelled registration is stored but
            // never dispatched.
            if (eventsMap.TryGetValue("OnCollisionEnter", out collisonHandle))
            {
                collisonHandle.Invoke(collision);
            }
        }

        private void OnCollisionExit(Collision collision)
        {
            CollisonEvent collisonHandle;
            if (eventsMap.TryGetValue("OnCollisionExit", out collisonHandle))
            {
                collisonHandle.Invoke(collision);
            }
        }

        private void OnCollisionStay(Collision collision)
        {
            CollisonEvent collisonHandle;
            if (eventsMap.TryGetValue("OnCollisionStay", out collisonHandle))
            {
                collisonHandle.Invoke(collision);
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            CollisonEvent collisonHandle;
            if (eventsMap.TryGetValue("OnTriggerEnter", out collisonHandle))
            {
                collisonHandle.Invoke(other);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            CollisonEvent collisonHandle;
            if (eventsMap.TryGetValue("OnTriggerExit", out collisonHandle))
            {
                collisonHandle.Invoke(other);
            }
        }

        private void OnTriggerStay(Collider other)
        {
            CollisonEvent collisonHandle;
            if (eventsMap.TryGetValue("OnTriggerStay", out collisonHandle))
            {
                collisonHandle.Invoke(other);
            }
        }

        private void OnMouseDown()
        {
            CollisonEvent collisonHandle;
            if (eventsMap.TryGetValue("OnMouseDown", out collisonHandle))
            {
                // Mouse messages carry no Unity argument, so this reaches only a callback added
                // through AddEvent_Mouse.
                collisonHandle.Invoke();
            }
        }

        private void OnMouseEnter()
        {
            CollisonEvent collisonHandle;
            if (eventsMap.TryGetValue("OnMouseEnter", out collisonHandle))
            {
                collisonHandle.Invoke();
            }
        }

        private void OnMouseDrag()
        {
            CollisonEvent collisonHandle;
            if (eventsMap.TryGetValue("OnMouseDrag", out collisonHandle))
            {
                collisonHandle.Invoke();
            }
        }
        private void OnMouseExit()
        {
            CollisonEvent collisonHandle;
            if (eventsMap.TryGetValue("OnMouseExit", out collisonHandle))
            {
                collisonHandle.Invoke();
            }
        }

        private void OnMouseUpAsButton()
        {
            CollisonEvent collisonHandle;
            if (eventsMap.TryGetValue("OnMouseUpAsButton", out collisonHandle))
            {
                collisonHandle.Invoke();
            }
        }

        private void OnMouseOver()
        {
            CollisonEvent collisonHandle;
            if (eventsMap.TryGetValue("OnMouseOver", out collisonHandle))
            {
                collisonHandle.Invoke();
            }
        }

        private void OnMouseUp()
        {
            CollisonEvent collisonHandle;
            if (eventsMap.TryGetValue("OnMouseUp", out collisonHandle))
            {
                collisonHandle.Invoke();
            }
        }

        /// <summary>
        /// Both branches store the entry and return true, so a second registration under the same
        /// name replaces the first and this never reports failure.
        /// </summary>
        private bool _AddEvent(string collisonName, CollisonEvent eventParam)
        {
            if (!eventsMap.ContainsKey(collisonName))
            {
                eventsMap[collisonName] = eventParam;
                return true;
            }
            else
            {
                eventsMap[collisonName] = eventParam;
            }
            return true;
        }



        /// <summary>
        /// An existing entry is overwritten, not extended: AddEvent1("OnTriggerEnter", f, a)
        /// followed by AddEvent1("OnTriggerEnter", g, b) leaves only g, so a trigger calls g(b,
        /// other).
        /// </summary>
        public bool AddEvent1(string collisonName, ObjectDelegate callback, object arg0)
        {
            CollisonEvent collisonHandle = null;
            if (eventsMap.TryGetValue(collisonName, out collisonHandle))
            {
                collisonHandle.AddListener(arg0, callback);
                return true;
            }
            else
            {
                collisonHandle = new CollisonEvent(arg0, callback);
                collisonHandle.collisonName = collisonName;
                return _AddEvent(collisonName, collisonHandle);
            }
        }
        /// <summary>
        /// Registering a mouse callback under a collision or trigger name stores it but it never
        /// fires, because those messages call only the two-argument callback.
        /// </summary>
        public bool AddEvent_Mouse(string collisonName, ObjectDelegate_void callback, object arg0)
        {
            CollisonEvent collisonHandle = null;
            if (eventsMap.TryGetValue(collisonName, out collisonHandle))
            {
                // The context object is shared by both callback kinds of an entry, so this also
                // changes the arg0 passed to any two-argument callback already stored under this
                // name.
                collisonHandle.AddListener(arg0, callback);
                return true;
            }
            else
            {
                collisonHandle = new CollisonEvent(arg0, callback);
                collisonHandle.collisonName = collisonName;
                return _AddEvent(collisonName, collisonHandle);
            }
        }

        /// <summary>
        /// Nulls every callback but keeps the entries, so later registrations reuse them; the null
        /// check covers a component whose Awake never ran.
        /// </summary>
        public void ClearEventsMap()
        {
            if (eventsMap == null)
            {
                return;
            }
            foreach (var item in eventsMap)
            {
                item.Value.RemoveAllListeners();
            }
        }

        private void OnDestroy()
        {
            ClearEventsMap();
        }

        /// <summary>
        /// Logs only the registered names, including entries whose callbacks were cleared.
        /// </summary>
        public void Print()
        {
            foreach (var item in eventsMap)
            {
                Debug.LogFormat("eventName:{0}",item.Key);
            }
        }


        /// <summary>
        /// Holds at most one callback of each kind plus one context object for a single message
        /// name.
        /// </summary>
        public class CollisonEvent
        {
            private object arg0;
            public string collisonName;
            event ObjectDelegate m_objectEvent;
            event ObjectDelegate_void m_objectEvent_void;
            public CollisonEvent(object arg0,ObjectDelegate callback)
            {
                this.arg0 = arg0;
                this.m_objectEvent = callback;
            }

            public CollisonEvent(object arg0, ObjectDelegate_void callback)
            {
                this.arg0 = arg0;
                this.m_objectEvent_void = callback;
            }



            /// <summary>
            /// Does nothing when only a mouse callback was set.
            /// </summary>
            public void Invoke(Collision collision)
            {
                if (m_objectEvent != null)
                {
                    m_objectEvent(this.arg0, collision);
                }
            }

            public void Invoke(Collider other)
            {
                if (m_objectEvent != null)
                {
                    m_objectEvent(this.arg0, other);
                }
            }

            public void Invoke()
            {
                if (m_objectEvent_void != null)
                {
                    m_objectEvent_void(this.arg0);
                }
            }

            /// <summary>
            /// Replaces the stored callback and context rather than adding a second subscriber.
            /// </summary>
            public void AddListener(object arg0, ObjectDelegate callback)
            {
                this.arg0 = arg0;
                this.m_objectEvent = callback;
            }

            public void AddListener(object arg0, ObjectDelegate_void callback)
            {
                this.arg0 = arg0;
                this.m_objectEvent_void = callback;
            }

            /// <summary>
            /// Clears whatever two-argument callback is stored, regardless of which delegate is
            /// passed in.
            /// </summary>
            public void RemoveListener(ObjectDelegate callback)
            {
                this.m_objectEvent = null;
            }

            /// <summary>
            /// Clears the stored one-argument callback whichever delegate is given.
            /// </summary>
            public void RemoveListener(ObjectDelegate_void callback)
            {
                this.m_objectEvent_void = null;
            }

            /// <summary>
            /// Leaves arg0 in place; it is replaced on the next registration.
            /// </summary>
            public void RemoveAllListeners()
            {
                this.m_objectEvent = null;
                this.m_objectEvent_void = null;
            }
        }
    }
}

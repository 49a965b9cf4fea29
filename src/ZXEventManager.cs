/*
 * Dispatches string-keyed events to lists of handlers. RegisterEvent creates a list on demand and
 * appends to it, and RunEvent calls the handlers in registration order. OnDestory sets the
 * dictionary to null, so every method except Init then throws until Init builds a new one.
 */
using System.Collections.Generic;

namespace MelneLix
{
    public class ZXEventManager : Singleton<ZXEventManager>
    {
        private Dictionary<string, List<ZXEventHandler>> _EventDict = new Dictionary<string, List<ZXEventHandler>>();

        public void Init()
        {
            _EventDict = new Dictionary<string, List<ZXEventHandler>>();
        }

        public void OnDestory()
        {
            _EventDict.Clear();
            _EventDict = null;
        }

        public void RunEvent(string eId, System.EventArgs args = null)
        {
            if (_EventDict.ContainsKey(eId))
            {
                // Iterating a copy lets handlers register or unregister during dispatch; a handler
                // removed mid-dispatch still runs in this pass.
                List<ZXEventHandler> list = new List<ZXEventHandler>(_EventDict[eId]);
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] != null)
                    {
                        list[i](eId, args);
                    }
                }
            }
        }

        /// <summary>
        /// A null handler only ensures an empty list for the ID. Duplicates are not checked, so a
        /// handler registered twice runs twice.
        /// </summary>
        public void RegisterEvent(string eId, ZXEventHandler handler = null)
        {
            if (handler == null)
            {
                List<ZXEventHandler> list = new List<ZXEventHandler>();
                if (!_EventDict.ContainsKey(eId))
                {
                    _EventDict.Add(eId, list);
                }
                return;
            }
            if (!_EventDict.ContainsKey(eId))
            {
                RegisterEvent(eId, null);
            }
            _EventDict[eId].Add(handler);
        }

        /// <summary>
        /// Unlike the public overload, this removes the key itself.
        /// </summary>
        void UnRegisterEvent(string eId)
        {
            if (!_EventDict.ContainsKey(eId))
            {
                return;
            }
            _EventDict[eId].Clear();
            _EventDict.Remove(eId);
        }

        /// <summary>
        /// List.Remove drops only the first match, so a twice-registered handler needs two calls. A
        /// null handler empties the list but keeps the key.
        /// </summary>
        public void UnRegisterEvent(string eId, ZXEventHandler handler = null)
        {
            if (handler == null)
            {
                if (_EventDict.ContainsKey(eId))
                {
                    _EventDict[eId].Clear();
                }
                return;
            }
            if (_EventDict.ContainsKey(eId) && _EventDict[eId].Contains(handler))
            {
                _EventDict[eId].Remove(handler);
            }
        }

        public void UnRegisterAllHandler(string eId)
        {
            if (_EventDict.ContainsKey(eId))
            {
                _EventDict[eId].Clear();
            }
        }
    }
}

/*
 * Keeps a list of IClientEventListener objects for each ClientEventType and calls each listener's
 * OnClientEventHandler when that type is dispatched. UI canvases register in Awake and unregister
 * in OnDestroy on the shared instance reached through GlobalObject<EventManager>.Instance. Other
 * code then opens or hides them by calling DispatchClientEvent with a type and optional arguments.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GarlaDex
{
    public class EventManager : GlobalObject<EventManager>
    {
        /// <summary>
        /// 事件列表
        /// </summary>
        private Dictionary<ClientEventType, List<IClientEventListener>> _clientEventListener = new Dictionary<ClientEventType, List<IClientEventListener>>();
        /// <summary>
        /// 注册监听事件
        /// </summary>
        public void RegisterClientEventListener(ClientEventType type, IClientEventListener listener)
        {
            // Listeners are compared by reference, so the same object registered twice for one
            // type is logged and stored only once.
            if (_clientEventListener.ContainsKey(type))
            {
                bool isExist = false;
                for (int i = 0; i < _clientEventListener[type].Count; i++)
                {
                    if (_clientEventListener[type][i] == listener)
                    {
                        isExist = true;
                        break;
                    }
                }

                if (!isExist)
                {
                    _clientEventListener[type].Add(listener);
                }
                else
                {
                    Debug.Log(string.Format("The listener({0}) has been registered for Client Event({1}).", listener, type));
                }
            }
            else
            {
                _clientEventListener.Add(type, new List<IClientEventListener>() { listener });
            }
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        public void UnRegisterClientEventListener(ClientEventType type, IClientEventListener listener)
        {
            if (_clientEventListener.ContainsKey(type))
            {
                for (int i = 0; i < _clientEventListener[type].Count; i++)
                {
                    if (_clientEventListener[type][i] == listener)
                    {
                        _clientEventListener[type].RemoveAt(i);
                        break;
                    }
                }
            }
        }

        public void DispatchClientEvent(ClientEventType type, params object[] param)
        {
            if (_clientEventListener.ContainsKey(type) && _clientEventListener[type] != null)
            {
                // The loop walks backwards so that a listener removing itself inside its handler
                // does not cause the next listener to be skipped. Listeners added during dispatch
                // go to the end of the list and are not called in this pass.
                for (int i = _clientEventListener[type].Count - 1; i >= 0; i--)
                {
                    _clientEventListener[type][i].OnClientEventHandler(type, param);
                }
            }
        }
    }
}

/*
 * Keeps process-wide singletons and persistent GameObjects in two static lists so they can be torn
 * down together. GlobalObject<T>.Instance builds each singleton on first access, runs Init, then
 * registers it with GlobalObjectManager. GlobalObjectManager.Release calls Release on every
 * registered object, destroys every retained GameObject, empties both lists and asks Unity to
 * unload unused assets. After that, the next Instance access builds and registers a fresh
 * singleton.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace GarlaDex
{
    /// <summary>
    /// 全局对象管理器
    /// </summary>
    public class GlobalObjectManager
    {
        /// <summary>
        /// Both lists are created on the first Retain call, so Release checks each one for null in
        /// case nothing was ever registered.
        /// </summary>
        private static List<IGlobalObject> _globalObjects;
        private static List<GameObject> _gameObjects;

        public static void Retain(IGlobalObject go)
        {
            if (_globalObjects == null)
            {
                _globalObjects = new List<IGlobalObject>();
            }
            _globalObjects.Add(go);
        }

        public static void Retain(GameObject go)
        {
            // DontDestroyOnLoad keeps the object alive across scene loads, so Release is where it
            // gets destroyed.
            Object.DontDestroyOnLoad(go);

            if (_gameObjects == null)
            {
                _gameObjects = new List<GameObject>();
            }
            _gameObjects.Add(go);
        }
     
        /// <summary>
        /// 清除所有非自动释放的全局对象。一般在异常场景或仍有需要存活的全局对象时使用。
        /// </summary>
        public static void Release()
        {
            if (_globalObjects != null)
            {
                // Each object's Release runs before the list is cleared. For GlobalObject<T> this
                // nulls its static instance, so a later Instance call builds a new object instead
                // of returning the released one.
                for (int i = 0; i < _globalObjects.Count; i++)
                {
                    _globalObjects[i].Release();
                }
            }

            if (_gameObjects != null)
            {
                for (int i = 0; i < _gameObjects.Count; i++)
                {
                    GameObject.Destroy(_gameObjects[i]);
                }
            }

            if (_globalObjects != null)
            {
                _globalObjects.Clear();
            }
            if (_gameObjects != null)
            {
                _gameObjects.Clear();
            }

            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// 清除unity当前无用的资源
        /// </summary>
        public static void ResourcesCleanUp()
        {
            Resources.UnloadUnusedAssets();
        }

    }

    /// <summary>
    /// 全局对象基类，全局对象只能通过单例方式访问。
    /// note: 这种方式方便我们扫描当前有多少个全局对象，以及全局对象的情况。便于进行资源管理和悬空引用检查。
    /// </summary>
    public abstract class GlobalObject<T> : IGlobalObject where T : GlobalObject<T>, new()
    {
        /// <summary>
        /// Each closed generic type has its own copy of this field, so every T keeps its own single
        /// instance.
        /// </summary>
        protected static T _instance;
        
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Init runs once per created object, before the object is registered and
                    // returned. A Release followed by another Instance access runs Init again on
                    // the new object.
                    _instance = new T();
                    _instance.Init();
                    GlobalObjectManager.Retain(_instance);
                }
                return _instance;
            }
        }

        protected GlobalObject()
        {
            // Takes a stack trace that skips nine frames and checks whether its first remaining
            // line names a generic get_Instance accessor. If it does not, the check only logs a
            // message, so construction through new T() elsewhere still succeeds.
            var stackTrace = new StackTrace(9).ToString();
            var strs = stackTrace.Split(new[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
            if (strs.Length == 0 ||  strs[0].IndexOf("Culture=neutral, PublicKeyToken=null]].get_"+ "Instance()") < 0)
            {
              UnityEngine.Debug.Log(string.Format("请必须通过Instance方法来实例化{0}类", typeof(T).FullName));
            }
        }

        /// <summary>
        /// 第一次实例化全局对象的时候回调，可以在加载后进行回调
        /// </summary>
        protected virtual void Init()
        {
        }
        
        public virtual void Active()
        {
        }
        
        public virtual void Release()
        {
            // Clearing the field lets the next Instance access build a new object. Overrides
            // should call base.Release to keep that behaviour.
            _instance = null;
        }
    }
}

// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaRunnable) and
// UnityEngine.Android.Permission: not Unity's code, a stand-in written from the game's calls. There is no Java
// VM: every call is recorded in StandIn.HostAndroid.Calls and answers default(T) (or what the host's Responder
// gives, else the stand-in of the SDK the Java class belongs to); a Java object asked for (currentActivity,
// getWindow ...) is another recording stand-in object.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        internal readonly string m_Path;
        internal AndroidJavaObject(string path) { m_Path = path; }

        public void Call(string methodName, params object[] args) => HostAndroid.Answer<object>(this, methodName, args);
        public T Call<T>(string methodName, params object[] args) => HostAndroid.Answer<T>(this, methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => HostAndroid.Answer<T>(this, methodName, args);
        public T Get<T>(string fieldName) => HostAndroid.Answer<T>(this, fieldName, null, true);
        public T GetStatic<T>(string fieldName) => HostAndroid.Answer<T>(this, fieldName, null, true);
        public void Dispose() { }
        public override string ToString() => m_Path;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.Android
{
    public struct Permission
    {
        public const string ExternalStorageWrite = "android.permission.WRITE_EXTERNAL_STORAGE";

        public static bool HasUserAuthorizedPermission(string permission) => HostAndroid.Granted.Contains(permission);
        // The system dialog is answered at once by the host's GrantOnRequest.
        public static void RequestUserPermission(string permission)
        {
            HostAndroid.Calls.Add(new HostAndroid.Call("Permission", "RequestUserPermission", new object[] { permission }));
            if (HostAndroid.GrantOnRequest) HostAndroid.Granted.Add(permission);
        }
    }
}

namespace StandIn
{
    /// <summary>Host side (not Unity API): the Java calls the game made, and what the device answers.</summary>
    public static class HostAndroid
    {
        public sealed class Call
        {
            /// <summary>The Java class, or the object's path ("com.unity3d.player.UnityPlayer.currentActivity").</summary>
            public readonly string Target;
            /// <summary>Method or field name ("new" for a constructor).</summary>
            public readonly string Member;
            public readonly object[] Args;
            /// <summary>A field read (Get/GetStatic) rather than a method call.</summary>
            public readonly bool IsField;
            public Call(string target, string member, object[] args, bool isField = false) { Target = target; Member = member; Args = args ?? new object[0]; IsField = isField; }
            public override string ToString() => Target + "." + Member + (IsField ? "" : "(" + string.Join(", ", Args.Select(a => a?.ToString() ?? "null")) + ")");
        }

        public static readonly List<Call> Calls = new List<Call>();
        /// <summary>Answers a call (null: the default of the type asked for).</summary>
        public static Func<Call, object> Responder;
        /// <summary>SDK stand-ins' answers for their Java classes, by class name (asked when the Responder gives null).</summary>
        internal static readonly Dictionary<string, Func<Call, object>> Classes = new Dictionary<string, Func<Call, object>>();
        /// <summary>Permissions the user has granted.</summary>
        public static readonly HashSet<string> Granted = new HashSet<string>();
        /// <summary>Whether the user allows a permission when asked (default true).</summary>
        public static bool GrantOnRequest = true;

        internal static T Answer<T>(UnityEngine.AndroidJavaObject target, string member, object[] args, bool isField = false)
        {
            var call = new Call(target.m_Path, member, args, isField);
            Calls.Add(call);
            // Android runs the runnable on its UI thread; here on the next frame.
            if (member == "runOnUiThread" && call.Args.FirstOrDefault() is UnityEngine.AndroidJavaRunnable run) PlatformLoop.NextFrame(() => run());
            var answer = Responder?.Invoke(call) ?? (Classes.TryGetValue(call.Target, out var sdk) ? sdk(call) : null);
            if (answer is T t) return t;
            if (answer == null && typeof(T) == typeof(UnityEngine.AndroidJavaObject)) return (T)(object)new UnityEngine.AndroidJavaObject(call.Target + "." + member);
            if (answer != null && typeof(T) != typeof(object)) return (T)Convert.ChangeType(answer, typeof(T));
            return default;
        }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() => Engine.ResetHooks += () => { Calls.Clear(); Responder = null; Granted.Clear(); GrantOnRequest = true; };
    }
}

// Stand-in for Unity's Debug: not Unity's code. Messages go to standard output and to StandIn.Engine.Log.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Fixed false; Unity gives true in the Editor and development builds.
        /// </summary>
        public static bool isDebugBuild => false; // the host runs as a release player
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);
        static void Write(string kind, object message)
        {
            var line = kind + (message is Object o && !o ? "null" : message?.ToString() ?? "Null");
            StandIn.Engine.Log.Add(line);
            if (StandIn.Engine.Echo) Console.WriteLine(line);
        }
    }
}

namespace StandIn
{
    public static partial class Engine
    {
        /// <summary>Every line written through Debug (the host's `log` command shows them).</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>Whether Debug lines are also printed to standard output.</summary>
        public static bool Echo = true;
    }
}

// Stand-in for the Unity engine's UnityEngine.Debug: the console that Unity shows is this process's own.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// Context is ignored here; Unity highlights it.
        /// </summary>
        public static void Log(object message, GameObject context)
        {
            Log(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        //Unity pauses its editor here; outside Unity there is nothing to pause
        public static void Break()
        {
        }
    }
}

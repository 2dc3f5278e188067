// Stand-in for the Unity engine's UnityEngine.Application.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        //Unity gives a folder kept per app; here the folder the running program was loaded from
        public static string persistentDataPath
        {
            get { return Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory); }
        }
    }
}

/*
 * Routes log messages to the Unity console and to in-memory buffers, and FlushLog later appends
 * those buffers to a text file under the persistent data path. A level threshold and a category
 * bitmask decide which messages are kept. Console output can be wrapped in rich-text color tags.
 * Calls flagged isSync go into a list guarded by a lock, while other calls append to a list with
 * no lock. When file output is on, ResetLog deletes the log file if its creation date is not today
 * and then creates an empty one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using UnityEngine;


/// <summary>
/// Lower values are more severe. Log drops any level whose value exceeds OutputLevel, so the
/// default INFO lets all three through.
/// </summary>
public enum DEBUG_LEVEL
{
    ERROR,
    DEBUG,
    INFO,

}

public enum DEBUG_CATEGORY
{
    /// <summary>
    /// Each value is both a bit position in OutputFlags and an index into colors. For example, LUA
    /// = 15 tests bit 1&lt;&lt;15 and uses colors[15], the last entry.
    /// </summary>
    GENERAL = 3,
    NETWORK = 4,
    LOADER = 5,
    CONFIG = 6,
    DATA = 7,
    LOGIC = 8,
    SCENE = 9,
    ANIMATION = 10,
    PLAYER = 11,
    AI = 12,
    FIGHT = 13,
    AUDIO = 14,
    LUA = 15,
}

public static class QDebug
{
    /// <summary>
    /// Indexed by category value, or by ERROR (0) for error messages. No category maps to entries 1
    /// and 2.
    /// </summary>
    static readonly string[] colors = new string[]
    {
        "FF0000",		//红色
        "FF9933",		//橙色
        "FFFFFF",		//白色
        "FFFFFF",
        "52CC29",		//绿色
        "66FFCC",
        "99CCFF",
        "E38B81",
        "FFFF00",
        "CC6699",
        "CC6699",
        "CC6699",
        "E38B81",
        "52CC29",		//绿色
        "66FFCC",
        "FF9933",		//橙色
    };

    public static bool IsOutputConsole = true;
    public static bool IsOutputFile = true;
    public static bool IsUseColor = true;
    public static DEBUG_LEVEL OutputLevel = DEBUG_LEVEL.INFO;
    /// <summary>
    /// All bits are set, so every category is enabled.
    /// </summary>
    public static int OutputFlags = ~0;
    public static string logPath = Application.persistentDataPath + "/log.txt";

    static readonly List<string> listCache = new List<string>();

    
    static readonly List<string> listCacheNeedLock = new List<string>();

    //用来锁定
    static readonly object objLock = new object();

    public static bool IsOutputCategory(DEBUG_CATEGORY category)
    {
        // NETWORK (4), for example, checks bit 16 of OutputFlags.
        return (IsOutputConsole || IsOutputFile) && ((1 << (int) category) & OutputFlags) != 0;
    }

    /// <summary>
    /// The Lua variants skip the level, category and output switches and go straight to the Unity
    /// console. string.Format throws if the message names more placeholders than there are args.
    /// </summary>
    public static void LogLua(string msg, params object[] args)
    {
        msg = string.Format(msg, args);
        UnityEngine.Debug.Log(msg);
    }

    public static void WarningLua(string msg, params object[] args)
    {
        msg = string.Format(msg, args);
        UnityEngine.Debug.LogWarning(msg);
    }

    public static void ErrorLua(string msg, params object[] args)
    {
        msg = string.Format(msg, args);
        UnityEngine.Debug.LogError(msg);
    }


    public static void Log(string msg, bool isSync = false)
    {
        if (IsOutputConsole || IsOutputFile)
        {
            Log(DEBUG_LEVEL.INFO, msg, DEBUG_CATEGORY.GENERAL, null, isSync);
        }
    }

    public static void Log(DEBUG_LEVEL level, string msg, bool isSync = false)
    {
        if (IsOutputConsole || IsOutputFile)
        {
            Log(level, msg, DEBUG_CATEGORY.GENERAL, null, isSync);
        }
    }

    public static void Log(DEBUG_LEVEL level, string msg, DEBUG_CATEGORY category, bool isSync = false)
    {
        if (IsOutputConsole || IsOutputFile)
        {
            Log(level, msg, category, null, isSync);
        }
    }

    public static void Log(DEBUG_LEVEL level, string msg, DEBUG_CATEGORY category, GameObject context, bool isSync = false)
    {
        if (!IsOutputConsole && !IsOutputFile)
            return;
        if (level > OutputLevel)
            return;
        // Errors still pass when their category is disabled.
        if (!IsOutputCategory(category) && level > DEBUG_LEVEL.ERROR)
            return;

        string s = category.ToString();
        if (IsOutputConsole)
        {
            if(!IsUseColor)
                UnityEngine.Debug.Log(s + "> " + msg, context);
            else
            {
                // Errors always take colors[0], whatever their category.
                var color = level == DEBUG_LEVEL.ERROR ? colors[(int)DEBUG_LEVEL.ERROR] : colors[(int)category];
                string m = "<color=#" + color + ">[" + s + "] " + msg + "</color>";
                UnityEngine.Debug.Log(m, context);
            }
        }

        if (IsOutputFile)
        {
            // The timestamp uses the current culture's default date format.
            string m = DateTime.Now.ToString() + "[" + s + "] " + msg;
            if (isSync)
            {
                // Only this list is locked; listCache is appended to and cleared without the lock.
                lock (objLock)
                {
                    listCacheNeedLock.Add(m);
                }
            }
            else
            {
                listCache.Add(m);
            }
        }
    }

    public static void FlushLog()
    {
        // Opens the file in append mode, creating it if absent. The unlocked buffer is written
        // first, so synced messages land after the others from the same interval.
        StreamWriter file = new StreamWriter(logPath, true);
        for (int i = 0; i < listCache.Count; i++)
        {
            file.WriteLine(listCache[i]);
        }
        listCache.Clear();

        // The count is read outside the lock as a quick empty check. Writing and clearing happen
        // inside the lock.
        if (listCacheNeedLock.Count > 0)
        {
            lock (objLock)
            {
                int size = listCacheNeedLock.Count;
                for (int i = 0; i < size; i++)
                {
                    file.WriteLine(listCacheNeedLock[i]);
                }
                listCacheNeedLock.Clear();
            }
        }

        file.Flush();
        file.Close();
    }

    public static void ResetLog()
    {
        if (IsOutputFile)
        {
            bool needCreate = true;
            FileInfo info = new FileInfo(logPath);
            if (info.Exists)
            {
                // A file created on an earlier day is replaced, while one created today is kept so
                // that appends continue.
                if (info.CreationTime.Date != DateTime.Now.Date)
                {
                    info.Delete();
                }
                else
                {
                    needCreate = false;
                }
            }

            if (needCreate)
            {
                FileInfo newInfo = new FileInfo(logPath);
                var file = newInfo.CreateText();
                file.Close();
            }
        }
    }

    /// <summary>
    /// Calls to this method, including evaluation of their arguments, are removed unless
    /// UNITY_EDITOR is defined.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    public static void Assert(bool condition)
    {
        if (!condition)
        {
            UnityEngine.Debug.LogError("");
            UnityEngine.Debug.Break();
        }
    }

    [Conditional("UNITY_EDITOR")]
    public static void Assert(bool condition, string message)
    {
        if (!condition)
        {
            UnityEngine.Debug.LogError(message);
            UnityEngine.Debug.Break();
        }
    }
}

/*
 * Runs one game session through QDebug: it resets the log file, logs lines at several levels and
 * categories, logs one line from a second thread with a final true, then logs a formatted line and
 * a failing assert.
 */
using System;
using System.Threading;

//The game's part: what its code does with QDebug over one run
public static class Program
{
    public static void Main()
    {
        QDebug.ResetLog();
        QDebug.Log("game started");
        QDebug.Log(DEBUG_LEVEL.DEBUG, "config loaded", DEBUG_CATEGORY.CONFIG);
        QDebug.Log(DEBUG_LEVEL.INFO, "connected", DEBUG_CATEGORY.NETWORK);
        QDebug.Log(DEBUG_LEVEL.ERROR, "scene missing", DEBUG_CATEGORY.SCENE);

        var loader = new Thread(() => QDebug.Log(DEBUG_LEVEL.INFO, "assets loaded", DEBUG_CATEGORY.LOADER, true));
        loader.Start();
        loader.Join();

        QDebug.LogLua("player {0} has {1} hp", "hero", 100);
        QDebug.Assert(1 + 1 == 3, "1 + 1 is not 3");

        // The tests read the log file only after FlushLog, so the lines are flushed before the
        // path is printed.
        QDebug.FlushLog();
        Console.WriteLine("log file: " + QDebug.logPath);
    }
}

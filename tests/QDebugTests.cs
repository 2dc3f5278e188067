/*
 * Checks QDebug's console and file output against redirected console writers and a temporary log
 * file. Each test's constructor swaps Console.Out and Console.Error for StringWriters and points
 * logPath at a new temp file. Dispose sets the switches, level and flags back, flushes, deletes
 * the file, and restores the saved path and console. Lines splits what reached a writer, and
 * FlushedLines flushes and then reads the file.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

//QDebug is static and the tests redirect the console: one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class QDebugTests : IDisposable
{
    readonly TextWriter stdout = Console.Out, stderr = Console.Error;
    readonly StringWriter output = new StringWriter(), errors = new StringWriter();
    /// <summary>
    /// This is read when the instance is created, before the constructor body replaces logPath, so
    /// Dispose can put the program's path back.
    /// </summary>
    readonly string savedLogPath = QDebug.logPath;

    public QDebugTests()
    {
        Console.SetOut(output);
        Console.SetError(errors);
        QDebug.logPath = Path.GetTempFileName();
    }

    public void Dispose()
    {
        // Tests turn these off, while the others expect colour, both outputs, level INFO and every
        // category.
        QDebug.IsOutputConsole = QDebug.IsOutputFile = QDebug.IsUseColor = true;
        QDebug.OutputLevel = DEBUG_LEVEL.INFO;
        QDebug.OutputFlags = ~0;
        // Pending lines are flushed into the temp file before it is deleted.
        QDebug.FlushLog();
        File.Delete(QDebug.logPath);
        QDebug.logPath = savedLogPath;
        Console.SetOut(stdout);
        Console.SetError(stderr);
    }

    static string[] Lines(StringWriter writer)
    {
        // Empty entries are dropped, so the trailing newline adds no blank element.
        return writer.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
    }

    //the lines in the log file, each from its '[' on: the time before it changes
    static string[] FlushedLines()
    {
        QDebug.FlushLog();
        // A line is cut at its '[', so a time-stamped line ends up as, for example, "[LOGIC]
        // plain".
        return Array.ConvertAll(File.ReadAllLines(QDebug.logPath), line => line.Substring(line.IndexOf('[')));
    }

    [Fact]
    public void ConsoleLogColoursEachLineByCategoryAndErrorsInRed()
    {
        QDebug.Log("a");
        QDebug.Log(DEBUG_LEVEL.INFO, "b");
        QDebug.Log(DEBUG_LEVEL.INFO, "msg", DEBUG_CATEGORY.NETWORK);
        QDebug.Log(DEBUG_LEVEL.ERROR, "bad", DEBUG_CATEGORY.NETWORK, new GameObject());
        QDebug.IsUseColor = false;
        QDebug.Log(DEBUG_LEVEL.INFO, "msg", DEBUG_CATEGORY.NETWORK);

        Assert.Equal(new[] { "<color=#FFFFFF>[GENERAL] a</color>", "<color=#FFFFFF>[GENERAL] b</color>",
            "<color=#52CC29>[NETWORK] msg</color>", "<color=#FF0000>[NETWORK] bad</color>", "NETWORK> msg" }, Lines(output));
    }

    [Fact]
    public void FlushLogAppendsPlainAndSyncLinesOnce()
    {
        QDebug.Log(DEBUG_LEVEL.INFO, "plain", DEBUG_CATEGORY.LOGIC);
        var thread = new Thread(() => QDebug.Log(DEBUG_LEVEL.INFO, "sync", DEBUG_CATEGORY.LOGIC, true));
        thread.Start();
        thread.Join();

        Assert.Equal(new[] { "[LOGIC] plain", "[LOGIC] sync" }, FlushedLines());
        // A second flush adds nothing, so the lines already written are not appended twice.
        Assert.Equal(2, FlushedLines().Length);
    }

    [Fact]
    public void ResetLogEmptiesOnlyAFileFromAnEarlierDay()
    {
        // When there is no file, ResetLog leaves an empty file at the path.
        File.Delete(QDebug.logPath);
        QDebug.ResetLog();
        Assert.Equal("", File.ReadAllText(QDebug.logPath));

        File.WriteAllText(QDebug.logPath, "today");
        QDebug.ResetLog();
        Assert.Equal("today", File.ReadAllText(QDebug.logPath));

        // Moving the creation time back one day makes the content count as from an earlier day, so
        // ResetLog empties it.
        File.SetCreationTime(QDebug.logPath, DateTime.Now.AddDays(-1));
        QDebug.ResetLog();
        Assert.Equal("", File.ReadAllText(QDebug.logPath));
    }

    [Fact]
    public void LuaLogFormatsAndPassesOnAsLogWarningAndError()
    {
        QDebug.LogLua("hp {0}", 5);
        QDebug.WarningLua("low {0}", "mp");
        QDebug.ErrorLua("dead {0}", 0);

        // LogLua reaches Console.Out through Debug.Log, while the warning and the error reach
        // Console.Error with the stub's prefixes.
        Assert.Equal(new[] { "hp 5" }, Lines(output));
        Assert.Equal(new[] { "Warning: low mp", "Error: dead 0" }, Lines(errors));
    }

    [Fact]
    public void AssertLogsAnErrorOnlyWhenTheConditionIsFalse()
    {
        QDebug.Assert(true, "kept");
        QDebug.Assert(false, "m");
        QDebug.Assert(false);

        // Assert(false) with no message still logs, leaving nothing after the prefix, and the true
        // case logs nothing.
        Assert.Equal(new[] { "Error: m", "Error: " }, Lines(errors));
    }

    [Fact]
    public void OutputLevelAndOutputSwitchesDropLinesFromConsoleAndFile()
    {
        // At level ERROR the INFO and DEBUG lines are dropped, and later, with both outputs off,
        // even an error is dropped.
        QDebug.OutputLevel = DEBUG_LEVEL.ERROR;
        QDebug.Log(DEBUG_LEVEL.INFO, "info");
        QDebug.Log(DEBUG_LEVEL.DEBUG, "debug");
        QDebug.Log(DEBUG_LEVEL.ERROR, "error");
        QDebug.IsOutputConsole = QDebug.IsOutputFile = false;
        QDebug.Log(DEBUG_LEVEL.ERROR, "off");
        QDebug.IsOutputFile = true;

        // Only the single error line logged while both outputs were on reaches the console and the
        // file.
        Assert.Equal(new[] { "<color=#FF0000>[GENERAL] error</color>" }, Lines(output));
        Assert.Equal(new[] { "[GENERAL] error" }, FlushedLines());
    }

    [Fact]
    public void OutputFlagsDropsCategoriesButNotErrors()
    {
        // Only the LOGIC bit is set, so the NETWORK info line is dropped while the NETWORK error
        // still appears in both outputs.
        QDebug.OutputFlags = 1 << (int)DEBUG_CATEGORY.LOGIC;
        QDebug.Log(DEBUG_LEVEL.INFO, "hidden", DEBUG_CATEGORY.NETWORK);
        QDebug.Log(DEBUG_LEVEL.ERROR, "error", DEBUG_CATEGORY.NETWORK);
        QDebug.Log(DEBUG_LEVEL.INFO, "shown", DEBUG_CATEGORY.LOGIC);

        Assert.Equal(new[] { "<color=#FF0000>[NETWORK] error</color>", "<color=#FFFF00>[LOGIC] shown</color>" }, Lines(output));
        Assert.Equal(new[] { "[NETWORK] error", "[LOGIC] shown" }, FlushedLines());
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the example's scene in a working directory of its own, as a person does with the example's
/// commands, and fails the test if a script threw.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// What a first launch saves; a later launch starts from it.
    /// </summary>
    private const string LaterLaunch = "firstGame=1 statPower=1 statDefense=1 statHealth=1 statRegen=1 season0=1 season1=1 season2=1";
    private readonly string folder = Directory.CreateTempSubdirectory("boxing").FullName;

    protected GameTest()
    {
        Directory.SetCurrentDirectory(folder);
        UnityEngine.Random.InitState(7);
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
    }

    /// <summary>
    /// A first launch with no save, or a later one whose save has these keys changed.
    /// </summary>
    protected static void Launch(string changes = null)
    {
        if (changes != null)
        {
            Dictionary<string, string> save = (LaterLaunch + " " + changes).Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('='))
                .GroupBy(p => p[0]).ToDictionary(g => g.Key, g => g.Last()[1]);
            File.WriteAllLines("playerprefs.txt", save.Select(p => p.Key + "=" + p.Value));
        }
        Program.Launch();
    }

    /// <summary>
    /// Runs the commands and gives the screen after them.
    /// </summary>
    protected static string Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Assert.Equal("", Program.Execute(command));
        }
        return Program.Execute("show");
    }

    protected static string StartFight(int tournament)
    {
        return Do("tap Play", "tap Tournaments", "tap Play" + tournament, "wait 2.1");
    }

    protected static string Saved(string key)
    {
        return File.ReadAllLines("playerprefs.txt").Select(l => l.Split('=')).Where(p => p[0] == key).Select(p => p[1]).FirstOrDefault();
    }

    /// <summary>
    /// The line that shows the named object, without its indent.
    /// </summary>
    protected static string Line(string screen, string name)
    {
        return screen.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith(name + " ") || l.StartsWith(name + ":"));
    }

    public void Dispose()
    {
        Directory.SetCurrentDirectory(Path.GetTempPath());
        Directory.Delete(folder, true);
        Assert.Equal(0, PlayerLoop.Exceptions);
    }
}

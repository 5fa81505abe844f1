using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as play/ does, on a data folder of its own, and reads back its state.</summary>
static class Game
{
    public static string NewDataFolder() => Directory.CreateTempSubdirectory("ftd").FullName;

    public static LevelManager Start(string dataFolder = null, bool internet = true)
    {
        Environment.SetEnvironmentVariable("FTD_DATA_PATH", dataFolder ?? NewDataFolder());
        Environment.SetEnvironmentVariable("FTD_NO_INTERNET", internet ? null : "1");
        Scenes.Load();
        Player.Frame();
        Run("wait 2");
        return Camera.main.GetComponent<LevelManager>();
    }

    public static void Run(params string[] commands)
    {
        foreach (var command in commands)
            Program.Run(command);
    }

    public static LevelManager.LocalFtd Save()
    {
        using var file = File.OpenRead(Path.Combine(Application.persistentDataPath, "local_ftd.dat"));
        return (LevelManager.LocalFtd)new BinaryFormatter().Deserialize(file);
    }

    /// <summary>Runs test while a file beside the sheet is out of reach.</summary>
    public static void Without(string file, Action test)
    {
        string path = Path.Combine(AppContext.BaseDirectory, "Sheets", "Find The Difference", file);
        File.Move(path, path + ".away", true);
        try { test(); }
        finally { File.Move(path + ".away", path); }
    }

    /// <summary>The sprite that child i of an image shows, or null.</summary>
    public static string Shows(Component image, int i) => image.transform.GetChild(i).GetComponent<UnityEngine.UI.Image>().sprite?.name;

    public static List<GameObject> Children(Component parent) =>
        Enumerable.Range(0, parent.transform.childCount).Select(i => parent.transform.GetChild(i).gameObject).ToList();
}

using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
    static bool registered;

    // a fresh world: new save folder, no objects, the Menu loaded
    public static void Fresh()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
        Restart();
    }

    // as a restart of the program: same save folder, no objects or game state, the Menu loaded
    public static void Restart()
    {
        Engine.Reset();
        Persistence.GameData = new Persistence.SavedGame();
        if (!registered)
        {
            Scenes.RegisterAll();
            registered = true;
        }
        Load("Menu");
    }

    public static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    public static string Run(string commands)
    {
        string output = "";
        foreach (string line in commands.Split('\n'))
        {
            output += Commands.Run(line);
        }
        return output;
    }

    // the scene open after the commands
    public static string SceneAfter(string commands)
    {
        Run(commands);
        return SceneManager.GetActiveScene().name;
    }
}

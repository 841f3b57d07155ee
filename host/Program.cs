// Stands in for the Unity player: loads the Menu, then runs frames from the commands typed on standard input.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        Debug.Verbose = Array.IndexOf(args, "-v") >= 0;
        Scenes.RegisterAll();
        SceneManager.LoadScene("Menu");
        Engine.Frame();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                Console.Write(Commands.Run(line));
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
        }
    }
}

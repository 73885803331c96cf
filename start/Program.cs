using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: loads Splash, runs frames and reads typed commands from a file or standard input.
public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.Register();
        SceneManager.LoadScene("Splash");
        Engine.Step();
        TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        Commands commands = new Commands(Console.Out);
        string line;
        while (!commands.QuitRequested && !Engine.QuitRequested && (line = input.ReadLine()) != null)
        {
            commands.Execute(line);
        }
        Console.Out.Flush();
        return 0;
    }
}

// Starts a scene ("zombie" or "dragon") and runs it on the typed commands of standard input.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        int scene = args.Length == 1 && args[0] == "zombie" ? Scenes.Zombie : args.Length == 1 && args[0] == "dragon" ? Scenes.Dragon : -1;
        if (scene < 0)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- zombie|dragon  (commands on standard input)");
            return 2;
        }
        Scenes.Register();
        Host.Paced = true;
        Engine.LoadScene(scene);
        string line;
        while ((line = Console.ReadLine()) != null) Host.Run(line);
        return 0;
    }
}

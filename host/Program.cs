// The start (host, a stand-in for the engine's launch): builds the game as the engine does at
// launch, shows the title, then reads the typed commands from standard input (see Commands).
// Debug.Log goes to standard error.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        GameBuilder.Build();
        string line;
        while (!Application.isQuitRequested && (line = Console.ReadLine()) != null)
        {
            string output = Commands.Execute(line);
            if (output == null)
            {
                break;
            }
            Console.Write(output);
        }
        return 0;
    }
}

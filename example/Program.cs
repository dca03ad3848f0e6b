using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Usage: Example &lt;input script&gt; [first scene index, default 0: the build's first scene] [Random seed, default 0]
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.WriteLine("usage: Example <input script> [first scene index] [seed]");
            return 1;
        }
        Engine.LogHandler = Console.WriteLine;
        Host.Start(args.Length > 1 ? int.Parse(args[1]) : 0, args.Length > 2 ? int.Parse(args[2]) : 0);
        Host.Run(File.ReadAllLines(args[0]));
        return 0;
    }
}

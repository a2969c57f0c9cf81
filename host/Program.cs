// The start: loads scene 0 and plays the game from typed commands, one a line (see README.md).
using System;

public static class Program
{
    public static void Main()
    {
        Commands.Boot();
        string line;
        while ((line = Console.ReadLine()) != null && Commands.Run(line)) { }
    }
}

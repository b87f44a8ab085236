/*
 * Starts the game on the engine stand-in, reading commands from standard input.
 */
using System;

public static class Program
{
    public static void Main()
    {
        GameHost.Run(Console.In, Console.Out);
    }
}

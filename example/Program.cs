using System;

/// <summary>
/// The start: builds the scene, launches it and runs the commands typed on standard input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scene.Build();
        string Line;
        while ((Line = Console.ReadLine()) != null)
        {
            Commands.Run(Line);
        }
    }
}

using System;

/// <summary>
/// The start: registers the scenes a build would hold, loads scene 0 and runs frames from the
/// commands typed on standard input, one a line.
/// </summary>
public static class Program
{
    public static void Main()
    {
        GameScenes.Register();
        var commands = new HostCommands(Console.Out);
        commands.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
            commands.Run(line);
    }
}

// The start: builds the scenes, loads TitleScene (or the scene named on the command line), then
// plays the commands read from standard input, one a line.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        Runner.Start(args.Length > 0 ? args[0] : SceneNames.TitleScene);
        string line;
        while ((line = Console.ReadLine()) != null) Runner.Execute(line, Console.Out);
    }
}

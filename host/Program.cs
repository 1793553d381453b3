using System;

/// <summary>
/// Starts the game on the title scene and reads typed commands from standard input, one a line.
/// </summary>
public static class Program
{
    public static void Main()
    {
        GameHost.Boot();
        bool echo = Console.IsInputRedirected;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (echo) Console.WriteLine("> " + line);
            try
            {
                if (!GameHost.Execute(line)) break;
            }
            catch (Exception e)
            {
                Console.WriteLine("Command failed: " + (e.InnerException ?? e).Message);
            }
        }
    }
}

using System;

namespace Host
{
    /// <summary>
    /// Starts the game as the Unity player would, then reads one command a line from standard input
    /// until the game quits, the input ends or the command is quit.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var host = new GameHost();
            host.Start();
            Console.WriteLine(host.Execute("scene"));
            string line;
            while (!host.Ended && (line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                Console.WriteLine(host.Execute(line));
            }
            host.Stop();
        }
    }
}

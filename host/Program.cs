/*
 * Parses the arguments into a scene name and an optional server URL, and stops with exit code 1
 * and a usage message if the scene is missing or unknown. Otherwise it builds a Session and feeds
 * it standard input one line at a time.
 */
using System;
using System.IO;

namespace Host
{
    /// <summary>
    /// The start: `dotnet run --project host -- SCENE [--server URL]` builds the scene, runs its first
    /// frame, then carries out the commands read from standard input, one a line.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = null;
            string server = null;
            for (int i = 0; i < args.Length; i++)
            {
                // A trailing "--server" with nothing after it is taken as the scene name. Every
                // other argument overwrites scene, so the last one wins: "a b" gives "b".
                if (args[i] == "--server" && i + 1 < args.Length)
                {
                    server = args[++i];
                }
                else
                {
                    scene = args[i];
                }
            }

            if (scene == null || Session.FindScene(scene) == null)
            {
                Console.WriteLine((scene == null ? "usage: Host SCENE [--server URL]" : "unknown scene: " + scene)
                    + "\nscenes: " + string.Join(", ", Session.SceneNames()));
                return 1;
            }

            Console.WriteLine("scene " + Session.FindScene(scene).Name + "; commands: " + Session.Commands);
            Session session = new Session(scene, server);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    // When Execute returns false, the loop ends and the program exits with 0.
                    if (!session.Execute(line, Console.Out))
                    {
                        break;
                    }
                }
                catch (Exception e)
                {
                    // An exception from one command is printed, and reading goes on with the next
                    // line.
                    Console.WriteLine("exception: " + e);
                }
            }
            return 0;
        }
    }
}

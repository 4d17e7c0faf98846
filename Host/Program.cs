using System;
using System.Collections.Generic;
using System.IO;

namespace Host
{
    /// <summary>
    /// The start: dotnet run --project Host -- [SCENE] [--data DIR] [--online KEY=VALUE]… [--platform NAME] [--tv]
    /// Builds scene 0 (Splash) or the named scene, then carries out the commands read from standard
    /// input, one a line, until quit or the end of input, printing the log.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            UnityEngine.Engine.Output = Console.WriteLine;
            Start(args);
            string line;
            while (!UnityEngine.Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                Console.WriteLine("> " + line.Trim());
                UnityEngine.Engine.Output = null;
                string said = Session.Run(line);
                UnityEngine.Engine.Output = Console.WriteLine;
                if (said.Length > 0) Console.WriteLine(said);
            }
            return 0;
        }

        /// <summary>Starts the game as the start line's arguments say.</summary>
        public static void Start(string[] args)
        {
            string scene = null, data = "data";
            var online = new Dictionary<string, string>();
            var platform = UnityEngine.RuntimePlatform.Android;
            bool tv = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--online" && i + 1 < args.Length)
                {
                    string[] kv = args[++i].Split('=', 2);
                    online[kv[0]] = kv.Length > 1 ? kv[1] : "";
                }
                else if (args[i] == "--platform" && i + 1 < args.Length)
                    platform = Enum.Parse<UnityEngine.RuntimePlatform>(args[++i], true);
                else if (args[i] == "--tv") tv = true;
                else scene = args[i];
            }
            Session.Start(scene, Path.GetFullPath(data), online, platform, tv);
        }
    }
}

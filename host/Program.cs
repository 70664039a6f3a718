// The start: plays the engine player's part. It declares the build scenes, creates the app root (or,
// with --scene NAME, starts that one scene alone), runs frames at 30 per second and reads the user's
// commands from standard input between frames.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using EngineHost;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int sceneArg = Array.IndexOf(args, "--scene");
            GameScenes.Declare();
            if (sceneArg >= 0 && sceneArg + 1 < args.Length) GameScenes.StartScene(args[sceneArg + 1]);
            else GameScenes.StartApp();

            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();

            var clock = Stopwatch.StartNew();
            long frames = 0;
            Action frame = () =>
            {
                Player.Frame();
                frames++;
                long due = (long)(frames * Player.FrameTime * 1000) - clock.ElapsedMilliseconds;
                if (due > 0) Thread.Sleep((int)due);
            };
            var commands = new HostCommands(frame);
            while (!lines.IsCompleted)
            {
                while (lines.TryTake(out string line))
                {
                    string output = commands.Run(line);
                    if (output == null) return 0;
                    if (output.Length > 0) Console.WriteLine(output);
                }
                frame();
            }
            return 0;
        }
    }
}

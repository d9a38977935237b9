using System;
using SceneGeneratorPluginInterface;

namespace RoadExample
{
    /// <summary>
    /// Does the host program's part: loads the plug-in, initializes it, hands it the settings
    /// given as name=value after the road file, and creates the road.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: RoadExample.exe <road file> [name=value ...]");
                return 1;
            }

            ISceneGeneratorPlugin plugin = new torneTec.MotionDesk.RoadGeometryGenerator.RoadGeometryGenerator();
            plugin.Initialize();
            for (int i = 1; i < args.Length; i++)
            {
                string[] setting = args[i].Split(new[] { '=' }, 2);
                plugin.SetValue(setting[0], setting.Length > 1 ? setting[1] : "");
            }

            bool created = plugin.Create(args[0]);
            Console.WriteLine(created ? "Create succeeded: " + args[0] : "Create failed: " + args[0]);
            return created ? 0 : 1;
        }
    }
}

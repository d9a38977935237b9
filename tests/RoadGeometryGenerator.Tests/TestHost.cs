/*
 * Plays the host's part around the plug-in. It sets up a root folder per run in the system temp
 * path and copies in TextureMapping.xml, found by walking up from the test binaries. It points
 * TORNETEC_ROOT and TEMP into that folder for the whole process. The usual path runs Roads.Write,
 * which writes an XML road file under Root, then Create, which initializes a plug-in, runs its
 * Create and loads the exported .dae from Library into a Dae. Capture collects console output so
 * tests can check the plug-in's messages. Root is touched first, by Roads.Write or any member
 * here, and that runs the static constructor once before any test code uses the folders.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

// The plug-in keeps static state, so its tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RoadGeometryGenerator.Tests
{
    /// <summary>
    /// Does the host's part for the tests: a host root of its own with the repository's
    /// TextureMapping.xml, TEMP, the plug-in's messages, and small road files.
    /// </summary>
    internal static class TestHost
    {
        /// <summary>
        /// A fresh GUID per run keeps runs from sharing or colliding on folders.
        /// </summary>
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "road-tests-" + Guid.NewGuid().ToString("N"));
        public static readonly string Temp = Path.Combine(Root, "temp");
        /// <summary>
        /// Create looks for exported files here, named after the road file.
        /// </summary>
        public static readonly string Library = Path.Combine(Root, "MotionDesk", "Library", "CustomerObjects");

        static TestHost()
        {
            // Starts at the test binaries' folder and moves up one level at a time until it finds
            // the repository's MotionDesk/Assets/TextureMapping.xml. If no ancestor holds it, the
            // path runs out and the constructor throws.
            string repository = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(repository, "MotionDesk", "Assets", "TextureMapping.xml")))
            {
                // BaseDirectory ends with a separator; without TrimEnd, GetDirectoryName would
                // return the same folder and the loop would never move up.
                repository = Path.GetDirectoryName(repository.TrimEnd(Path.DirectorySeparatorChar));
            }
            Directory.CreateDirectory(Path.Combine(Root, "MotionDesk", "Assets"));
            Directory.CreateDirectory(Temp);
            File.Copy(Path.Combine(repository, "MotionDesk", "Assets", "TextureMapping.xml"), Path.Combine(Root, "MotionDesk", "Assets", "TextureMapping.xml"));
            // Process-wide environment settings, made before any plug-in is created through this
            // class.
            Environment.SetEnvironmentVariable("TORNETEC_ROOT", Root);
            UseTemp(Temp);
        }

        /// <summary>
        /// Points TEMP at folder for the whole process; public so a test can redirect it.
        /// </summary>
        public static void UseTemp(string folder)
        {
            Environment.SetEnvironmentVariable("TEMP", folder);
        }

        /// <summary>
        /// Runs action and returns what it wrote to standard output, the plug-in's messages among it.
        /// </summary>
        public static string Capture(Action action)
        {
            // Console.Out is restored in finally, so a throwing action still leaves output as it
            // was; the exception then propagates and the captured text is lost.
            TextWriter before = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(before);
            }
            return output.ToString();
        }

        /// <summary>
        /// A new plug-in as the host joins it: created, then initialized.
        /// </summary>
        public static torneTec.MotionDesk.RoadGeometryGenerator.RoadGeometryGenerator Plugin()
        {
            var plugin = new torneTec.MotionDesk.RoadGeometryGenerator.RoadGeometryGenerator();
            // Initialization output is captured and dropped.
            Capture(plugin.Initialize);
            return plugin;
        }

        /// <summary>
        /// Creates the road through the plug-in and reads the COLLADA file it imported.
        /// </summary>
        public static Dae Create(string roadFile, out string messages)
        {
            // Every call builds and initializes a new plug-in.
            var plugin = Plugin();
            bool created = false;
            // The captured messages double as the failure text, so a failed Create shows what the
            // plug-in printed.
            messages = Capture(() => created = plugin.Create(roadFile));
            Assert.True(created, messages);
            // For example, roads/heights.xml is read back from Library/heights.dae.
            return Dae.Load(Path.Combine(Library, Path.GetFileNameWithoutExtension(roadFile) + ".dae"));
        }

        public static Dae Create(string roadFile)
        {
            string messages;
            return Create(roadFile, out messages);
        }

        /// <summary>
        /// Generates the road geometry alone, without export.
        /// </summary>
        public static torneTec.MotionDesk.RoadGeometryGenerator.Road Generate(string roadFile, out string messages)
        {
            torneTec.MotionDesk.RoadGeometryGenerator.Road road = new torneTec.MotionDesk.RoadGeometryGenerator.Road();
            // Creates and initializes a plug-in only for what Initialize sets up; the instance
            // itself is discarded.
            Plugin();
            messages = Capture(() =>
            {
                // These static plot lists would otherwise carry points from earlier generations
                // into this one.
                SceneGenerator.Geometries.Source.LaneSection.LPlots.Clear();
                SceneGenerator.Geometries.Source.LaneSection.RPlots.Clear();
                SceneGenerator.Geometries.Source.LaneSection.L1Plots.Clear();
                SceneGenerator.Geometries.Source.LaneSection.R1Plots.Clear();
                road.GenerateRoadGeometry(roadFile);
            });
            return road;
        }

        /// <summary>
        /// The items, which must be there, so that an assertion over them all is not empty.
        /// </summary>
        public static List<T> NotEmpty<T>(this IEnumerable<T> items)
        {
            // Materializes once, so the check and the caller's assertions see the same items, even
            // from a lazy query.
            List<T> list = items.ToList();
            Assert.NotEmpty(list);
            return list;
        }

        public static string Code(int code)
        {
            // Code(10) gives "RoadGeometryGenerator 31.9.10", formatted with the invariant
            // culture.
            return "RoadGeometryGenerator 31.9." + code.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Writes small road files. Every part has a plain default: a straight road of 100 m at height
    /// 0 with no slope, one section of two 3.5 m lanes and a 0.2 m centre, and one embankment.
    /// </summary>
    internal static class Roads
    {
        public const string Straight100 = "<Segment xsi:type=\"Straight\"><Length>100</Length></Segment>";

        /// <summary>
        /// Each part left null gets the default named in the class summary. extra goes in unchanged
        /// just before &lt;/Road&gt;. A file with the same name is overwritten. The xsi namespace
        /// is declared so the xsi:type attributes that parts use are valid.
        /// </summary>
        public static string Write(string name, string segments = Straight100, string heights = null, string slopes = null, string sections = null, string environment = null, string extra = "")
        {
            string path = Path.Combine(TestHost.Root, "roads", name + ".xml");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path,
                "<Road xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">" +
                "<StartParameter><X>0</X><Y>0</Y><Tangent>0</Tangent></StartParameter>" +
                "<Segments>" + segments + "</Segments>" +
                "<Heights>" + (heights ?? Height(0, 0, 0)) + "</Heights>" +
                "<LateralSlopes>" + (slopes ?? Slope(0, 0)) + "</LateralSlopes>" +
                "<LaneSections>" + (sections ?? Section(100, 0)) + "</LaneSections>" +
                "<EnvironmentSection>" + (environment ?? Environment(100, 1, 2)) + "</EnvironmentSection>" +
                extra + "</Road>");
            return path;
        }

        /// <summary>
        /// radius is text, so a value such as "INF" can be written as it is.
        /// </summary>
        public static string Segment(string type, double length, string radius = null)
        {
            return "<Segment xsi:type=\"" + type + "\"><Length>" + N(length) + "</Length>" +
                   (radius == null ? "" : "<Radius>" + radius + "</Radius>") + "</Segment>";
        }

        public static string Height(double s, double h, double transition)
        {
            return "<Height><S>" + N(s) + "</S><H>" + N(h) + "</H><TransitionLength>" + N(transition) + "</TransitionLength></Height>";
        }

        public static string Slope(double s, double angle)
        {
            return "<LateralSlope><S>" + N(s) + "</S><Angle>" + N(angle) + "</Angle></LateralSlope>";
        }

        /// <summary>
        /// A lane section; lanes default to lanes -1 and 1, 3.5 m wide, with solid lines.
        /// </summary>
        public static string Section(double length, double transition, string lanes = null, double border = 0.5, double offset = 0, string centreLine = null)
        {
            // The same line property serves as both the centre lane's left and right line.
            string line = centreLine ?? Line(0.1, "Solid");
            return "<LaneSection><BorderWidth>" + N(border) + "</BorderWidth><Length>" + N(length) + "</Length>" +
                   "<OffsetReferenceLine>" + N(offset) + "</OffsetReferenceLine><TransitionLength>" + N(transition) + "</TransitionLength>" +
                   "<CenterLane><LaneIndex>0</LaneIndex><Width>0.2</Width>" +
                   "<LeftLineProperty>" + line + "</LeftLineProperty><RightLineProperty>" + line + "</RightLineProperty></CenterLane>" +
                   "<Lanes>" + (lanes ?? Lane(-1, 3.5) + Lane(1, 3.5)) + "</Lanes></LaneSection>";
        }

        public static string Lane(int index, double width, string line = null)
        {
            return "<Lane><LaneIndex>" + index + "</LaneIndex><Width>" + N(width) + "</Width>" +
                   "<OuterLineProperty>" + (line ?? Line(0.1, "Solid")) + "</OuterLineProperty></Lane>";
        }

        /// <summary>
        /// A line property's elements; length, gap and ratio are left out when not given.
        /// </summary>
        public static string Line(double width, string type, string color = "White", double length = 0, double gap = 0, string ratio = null, string additional = null)
        {
            // A length or gap of 0 or less leaves its element out.
            return "<Width>" + N(width) + "</Width><LineType>" + type + "</LineType><LineColor>" + color + "</LineColor>" +
                   (length > 0 ? "<Length>" + N(length) + "</Length>" : "") + (gap > 0 ? "<Gap>" + N(gap) + "</Gap>" : "") +
                   (ratio == null ? "" : "<LineDistanceRatio>" + ratio + "</LineDistanceRatio>") +
                   (additional == null ? "" : "<AdditionalOuterLineProperty>" + additional + "</AdditionalOuterLineProperty>");
        }

        public static string Environment(double length, double height, double margin)
        {
            return "<Section xsi:type=\"Batter\"><Length>" + N(length) + "</Length><Height>" + N(height) + "</Height><Margin>" + N(margin) + "</Margin></Section>";
        }

        /// <summary>
        /// The invariant culture always writes a decimal point, whatever the current culture (see
        /// the de-DE loader test).
        /// </summary>
        public static string N(double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The geometries of an exported COLLADA file.
    /// </summary>
    internal class Dae
    {
        /// <summary>
        /// The COLLADA 1.4 namespace; the Attribute elements read in Load are looked up with no
        /// namespace.
        /// </summary>
        private static readonly XNamespace C = "http://www.collada.org/2005/11/COLLADASchema";

        public class Geometry
        {
            public string Name;
            public List<double[]> Positions = new List<double[]>();
            public List<double[]> Colors = new List<double[]>();
            public List<int> Triangles = new List<int>();
            /// <summary>
            /// The z translation of the nearest transform above the geometry.
            /// </summary>
            public double Lift;
        }

        /// <summary>
        /// One entry per instance_geometry, so a geometry instanced twice appears twice.
        /// </summary>
        public List<Geometry> Geometries = new List<Geometry>();
        public Dictionary<string, string> Attributes = new Dictionary<string, string>();

        public static Dae Load(string file)
        {
            XDocument document = XDocument.Load(file);
            Dae dae = new Dae();
            foreach (XElement instance in document.Descendants(C + "instance_geometry"))
            {
                // Instances refer to geometries by "#id"; Single throws if no geometry or more
                // than one matches.
                XElement geometry = document.Descendants(C + "geometry").Single(g => "#" + (string)g.Attribute("id") == (string)instance.Attribute("url"));
                // Walks up through the enclosing nodes to the nearest one with a matrix; First
                // throws if none has one.
                XElement matrix = instance.Ancestors(C + "node").Select(n => n.Element(C + "matrix")).First(m => m != null);
                dae.Geometries.Add(new Geometry
                {
                    Name = (string)geometry.Attribute("name"),
                    Positions = Vectors(geometry, "positions", 3),
                    Colors = Vectors(geometry, "colors", 4),
                    Triangles = geometry.Descendants(C + "triangles").Select(t => (int)t.Attribute("count")).ToList(),
                    Lift = Numbers(matrix.Value)[11]
                });
            }
            // Reads only Attribute elements with no namespace; a repeated name keeps the last
            // value.
            foreach (XElement attribute in document.Descendants("Attribute"))
            {
                dae.Attributes[(string)attribute.Attribute("name")] = attribute.Value;
            }
            return dae;
        }

        public IEnumerable<Geometry> Named(string name)
        {
            return Geometries.Where(g => g.Name == name);
        }

        private static List<double[]> Vectors(XElement geometry, string source, int width)
        {
            // Picks the source whose id ends in "-positions" or "-colors". With none it yields an
            // empty list, and with more than one SingleOrDefault throws.
            XElement array = geometry.Descendants(C + "source").Where(s => ((string)s.Attribute("id")).EndsWith("-" + source)).Select(s => s.Element(C + "float_array")).SingleOrDefault();
            double[] numbers = array == null ? new double[0] : Numbers(array.Value);
            // Groups the numbers into vectors of width; any remainder is dropped, so 7 numbers at
            // width 3 give 2 vectors.
            return Enumerable.Range(0, numbers.Length / width).Select(i => Enumerable.Range(0, width).Select(k => numbers[i * width + k]).ToArray()).ToList();
        }

        private static double[] Numbers(string text)
        {
            // Splits on spaces only.
            return text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(n => double.Parse(n, CultureInfo.InvariantCulture)).ToArray();
        }
    }
}

// Stand-in for the scene-graph library's file module (osg.osgDB). readImageFile only says whether
// the image file is there; writeNodeFile writes the node tree as a COLLADA 1.4.1 document, which
// is the plug-in's result.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace osg
{
    public static class osgDB
    {
        private static readonly XNamespace Collada = "http://www.collada.org/2005/11/COLLADASchema";

        /// <summary>
        /// An Image for an existing file, otherwise null.
        /// </summary>
        public static Image readImageFile(string file)
        {
            // Only checks that the file exists and hands back an Image with no pixel data,
            // whatever the file holds; the library's readImageFile decodes the file through an
            // image plug-in and gives null when no plug-in can read it.
            return File.Exists(file) ? new Image() : null;
        }

        /// <summary>
        /// Writes node and everything under it to file as COLLADA: each node with its name (a
        /// transform with its matrix), each geometry with its name, its sources and one triangles
        /// element per primitive set, and the options' "xmlAttributes" under an extra element.
        /// False when the file can't be written.
        /// </summary>
        public static bool writeNodeFile(Node node, string file, Options options)
        {
            XElement geometries = new XElement(Collada + "library_geometries");
            XElement scene = new XElement(Collada + "visual_scene", new XAttribute("id", "scene"), WriteNode(node, geometries));
            string attributes = options.getPluginStringData("xmlAttributes");
            XElement document = new XElement(Collada + "COLLADA", new XAttribute("version", "1.4.1"),
                new XElement(Collada + "asset",
                    new XElement(Collada + "created", DateTime.UtcNow.ToString("s")),
                    new XElement(Collada + "modified", DateTime.UtcNow.ToString("s")),
                    new XElement(Collada + "up_axis", "Y_UP")),
                geometries,
                new XElement(Collada + "library_visual_scenes", scene),
                new XElement(Collada + "scene", new XElement(Collada + "instance_visual_scene", new XAttribute("url", "#scene"))),
                new XElement(Collada + "extra", new XElement(Collada + "technique", new XAttribute("profile", "SceneGenerator"),
                    new XElement(Collada + "xmlAttributes", attributes.Length > 0 ? XElement.Parse(attributes) : null))));
            try
            {
                // Writes XML COLLADA whatever the file's extension; the library's writeNodeFile
                // picks a writer plug-in by the extension and fails when none handles it.
                new XDocument(document).Save(file);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        private static XElement WriteNode(Node node, XElement geometries)
        {
            XElement element = new XElement(Collada + "node", new XAttribute("name", node.getName()));
            MatrixTransform transform = node as MatrixTransform;
            if (transform != null)
            {
                element.Add(new XElement(Collada + "matrix", Numbers(transform.Matrix.m.Cast<double>())));
            }
            Geode geode = node as Geode;
            if (geode != null)
            {
                foreach (Geometry geometry in geode.Drawables.OfType<Geometry>())
                {
                    string id = "geometry" + geometries.Elements().Count();
                    geometries.Add(WriteGeometry(geometry, id));
                    element.Add(new XElement(Collada + "instance_geometry", new XAttribute("url", "#" + id)));
                }
            }
            Group group = node as Group;
            if (group != null)
            {
                foreach (Node child in group.Children)
                {
                    element.Add(WriteNode(child, geometries));
                }
            }
            return element;
        }

        /// <summary>
        /// Vertices, normals, unit-0 texture coordinates and colours become sources. A source with
        /// one entry a vertex is an input of every triangles element; the others (such as a colour
        /// bound overall) are written as sources only.
        /// </summary>
        private static XElement WriteGeometry(Geometry geometry, string id)
        {
            XElement mesh = new XElement(Collada + "mesh");
            int vertexCount = geometry.Vertices == null ? 0 : (int)geometry.Vertices.size();
            List<XElement> inputs = new List<XElement>();
            Array texCoords;
            geometry.TexCoords.TryGetValue(0, out texCoords);
            var sources = new[]
            {
                new { Semantic = "POSITION", Name = "positions", Data = (Array)geometry.Vertices, Params = "XYZ" },
                new { Semantic = "NORMAL", Name = "normals", Data = (Array)geometry.Normals, Params = "XYZ" },
                new { Semantic = "TEXCOORD", Name = "texcoords", Data = texCoords, Params = "ST" },
                new { Semantic = "COLOR", Name = "colors", Data = (Array)geometry.Colors, Params = "RGBA" }
            };
            foreach (var source in sources.Where(s => s.Data != null))
            {
                string sourceId = id + "-" + source.Name;
                int count = (int)source.Data.size();
                mesh.Add(new XElement(Collada + "source", new XAttribute("id", sourceId),
                    new XElement(Collada + "float_array", new XAttribute("id", sourceId + "-array"), new XAttribute("count", count * source.Data.Width),
                        Numbers(source.Data.Components.SelectMany(c => c))),
                    new XElement(Collada + "technique_common",
                        new XElement(Collada + "accessor", new XAttribute("source", "#" + sourceId + "-array"), new XAttribute("count", count), new XAttribute("stride", source.Data.Width),
                            source.Params.Select(p => new XElement(Collada + "param", new XAttribute("name", p.ToString()), new XAttribute("type", "float")))))));
                if (source.Semantic != "POSITION" && count == vertexCount)
                {
                    inputs.Add(new XElement(Collada + "input", new XAttribute("semantic", source.Semantic), new XAttribute("source", "#" + sourceId), new XAttribute("offset", 0)));
                }
            }
            mesh.Add(new XElement(Collada + "vertices", new XAttribute("id", id + "-vertices"),
                new XElement(Collada + "input", new XAttribute("semantic", "POSITION"), new XAttribute("source", "#" + id + "-positions"))));
            inputs.Insert(0, new XElement(Collada + "input", new XAttribute("semantic", "VERTEX"), new XAttribute("source", "#" + id + "-vertices"), new XAttribute("offset", 0)));
            foreach (DrawArrays primitives in geometry.PrimitiveSets)
            {
                XElement triangles = new XElement(Collada + "triangles", new XAttribute("count", primitives.Count / 3), inputs);
                if (primitives.Count > 0)
                {
                    triangles.Add(new XElement(Collada + "p", string.Join(" ", Enumerable.Range(primitives.First, primitives.Count))));
                }
                mesh.Add(triangles);
            }
            return new XElement(Collada + "geometry", new XAttribute("id", id), new XAttribute("name", geometry.getName()), mesh);
        }

        private static string Numbers(IEnumerable<double> numbers)
        {
            return string.Join(" ", numbers.Select(n => n.ToString("R", CultureInfo.InvariantCulture)));
        }
    }
}

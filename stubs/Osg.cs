// Stand-in for the scene-graph library's .NET wrapper (namespace osg). It is a renderer, so only
// what the plug-in calls is here: nodes, geodes, groups, transforms, geometries, vectors and
// arrays hold what they are given, for osgDB.writeNodeFile to export; state sets, textures,
// images, shaders, programs, uniforms, materials, depth and blend settings only take their calls.
using System;
using System.Collections.Generic;

namespace osg
{
    /// <summary>
    /// The library's module-level functions.
    /// </summary>
    public static class osg
    {
        public static double DegreesToRadians(double angle)
        {
            return angle * Math.PI / 180.0;
        }
    }

    public class Vec2d
    {
        public double[] v;
        public Vec2d(double x, double y) { v = new[] { x, y }; }
    }

    public class Vec3d
    {
        public double[] v;
        public Vec3d(double x, double y, double z) { v = new[] { x, y, z }; }
    }

    public class Vec3f
    {
        private readonly float[] m_v;
        public Vec3f(float x, float y, float z) { m_v = new[] { x, y, z }; }
        public float x() { return m_v[0]; }
        public float y() { return m_v[1]; }
        public float z() { return m_v[2]; }
    }

    public class Vec4f
    {
        public double[] v = new double[4];
        public Vec4f() { }
        public Vec4f(float r, float g, float b, float a) { set(r, g, b, a); }
        public void set(float r, float g, float b, float a) { v = new double[] { r, g, b, a }; }
    }

    /// <summary>
    /// An array of vectors; Components gives each vector's numbers for the export.
    /// </summary>
    public abstract class Array
    {
        public abstract int Width { get; }
        public abstract List<double[]> Components { get; }
        public uint size() { return (uint)Components.Count; }
    }

    public class Vec2dArray : Array
    {
        private readonly List<double[]> m_Items = new List<double[]>();
        public override int Width { get { return 2; } }
        public override List<double[]> Components { get { return m_Items; } }
        public void push_back(Vec2d item) { m_Items.Add(item.v); }
    }

    public class Vec3dArray : Array
    {
        private readonly List<double[]> m_Items = new List<double[]>();
        public override int Width { get { return 3; } }
        public override List<double[]> Components { get { return m_Items; } }
        public void push_back(Vec3d item) { m_Items.Add(item.v); }
    }

    public class Vec4Array : Array
    {
        private readonly List<double[]> m_Items = new List<double[]>();
        public override int Width { get { return 4; } }
        public override List<double[]> Components { get { return m_Items; } }
        public void push_back(Vec4f item) { m_Items.Add(item.v); }
    }

    public class Node
    {
        private string m_Name = "";
        public void setName(string name) { m_Name = name; }
        public string getName() { return m_Name; }
        /// <summary>
        /// The state set is dropped in this stub and the node keeps none, unlike the scene-graph
        /// library, where setStateSet attaches it to the node.
        /// </summary>
        public void setStateSet(StateSet stateSet) { }
    }

    public class Group : Node
    {
        public readonly List<Node> Children = new List<Node>();
        /// <summary>
        /// Every call here appends the child, null included, and returns true, unlike the
        /// scene-graph library, which refuses a null child and returns false.
        /// </summary>
        public bool addChild(Node child) { Children.Add(child); return true; }
    }

    public class Matrixd
    {
        /// <summary>
        /// Row-major, acting on column vectors: the translation is the last column.
        /// </summary>
        public double[,] m = { { 1, 0, 0, 0 }, { 0, 1, 0, 0 }, { 0, 0, 1, 0 }, { 0, 0, 0, 1 } };

        public void makeTranslate(double x, double y, double z)
        {
            // The translation goes into the last column here, unlike the scene-graph library,
            // whose matrices act on row vectors and keep the translation in the last row.
            m = new double[,] { { 1, 0, 0, x }, { 0, 1, 0, y }, { 0, 0, 1, z }, { 0, 0, 0, 1 } };
        }

        /// <summary>
        /// Sets the rotation part from the quaternion and keeps the translation.
        /// </summary>
        public void setRotate(Quat q)
        {
            double x = q.x, y = q.y, z = q.z, w = q.w;
            m[0, 0] = 1 - 2 * (y * y + z * z); m[0, 1] = 2 * (x * y - z * w); m[0, 2] = 2 * (x * z + y * w);
            m[1, 0] = 2 * (x * y + z * w); m[1, 1] = 1 - 2 * (x * x + z * z); m[1, 2] = 2 * (y * z - x * w);
            m[2, 0] = 2 * (x * z - y * w); m[2, 1] = 2 * (y * z + x * w); m[2, 2] = 1 - 2 * (x * x + y * y);
        }
    }

    public class Quat
    {
        public double x, y, z, w;

        /// <summary>
        /// The rotation by angle radians about axis.
        /// </summary>
        public Quat(double angle, Vec3f axis)
        {
            double length = Math.Sqrt(axis.x() * axis.x() + axis.y() * axis.y() + axis.z() * axis.z());
            // A zero-length axis divides by zero here and gives NaN components, unlike the
            // scene-graph library, which yields the identity rotation for such an axis.
            double sin = Math.Sin(angle / 2) / length;
            x = axis.x() * sin;
            y = axis.y() * sin;
            z = axis.z() * sin;
            w = Math.Cos(angle / 2);
        }
    }

    public class MatrixTransform : Group
    {
        public Matrixd Matrix = new Matrixd();
        public void setMatrix(Matrixd matrix) { Matrix = matrix; }
    }

    public class Drawable : Node
    {
    }

    public class Geode : Node
    {
        public readonly List<Drawable> Drawables = new List<Drawable>();
        public bool addDrawable(Drawable drawable) { Drawables.Add(drawable); return true; }
        public uint getNumDrawables() { return (uint)Drawables.Count; }
    }

    public class PrimitiveSet
    {
        public enum Mode
        {
            TRIANGLES = 4
        }
    }

    public class DrawArrays : PrimitiveSet
    {
        public uint DrawMode;
        public int First;
        public int Count;

        public DrawArrays() { }

        public DrawArrays(uint mode, int first, int count)
        {
            DrawMode = mode;
            First = first;
            Count = count;
        }
    }

    public class Geometry : Drawable
    {
        public enum AttributeBinding
        {
            BindOverall,
            BindPerVertex
        }

        public Vec3dArray Vertices;
        public Vec3dArray Normals;
        public Vec4Array Colors;
        public readonly Dictionary<uint, Array> TexCoords = new Dictionary<uint, Array>();
        public readonly List<DrawArrays> PrimitiveSets = new List<DrawArrays>();

        public void setVertexArray(Vec3dArray array) { Vertices = array; }
        public void setNormalArray(Vec3dArray array) { Normals = array; }
        /// <summary>
        /// The binding is ignored in this stub, unlike the scene-graph library, where it sets how
        /// normals map to vertices; setColorBinding likewise ignores it.
        /// </summary>
        public void setNormalBinding(AttributeBinding binding) { }
        public void setColorArray(Vec4Array array) { Colors = array; }
        public void setColorBinding(AttributeBinding binding) { }
        public void setTexCoordArray(uint unit, Array array) { TexCoords[unit] = array; }
        /// <summary>
        /// The array is dropped here and never reaches the export, unlike the scene-graph library,
        /// which attaches it at that attribute index.
        /// </summary>
        public void setVertexAttribArray(uint index, Array array) { }
        public void setVertexAttribBinding(uint index, AttributeBinding binding) { }
        public bool addPrimitiveSet(DrawArrays primitiveSet) { PrimitiveSets.Add(primitiveSet); return true; }
    }

    public class StateAttribute
    {
        public enum GLMode
        {
            CULL_FACE = 0x0B44,
            BLEND = 0x0BE2
        }

        public enum Values
        {
            OFF = 0x0,
            ON = 0x1
        }
    }

    public class StateSet
    {
        public void setName(string name) { }
        public void setMode(int mode, int value) { }
        public void setAttribute(StateAttribute attribute, int value = (int)StateAttribute.Values.ON) { }
        public void setAttributeAndModes(StateAttribute attribute, int value = (int)StateAttribute.Values.ON) { }
        public void setTextureAttributeAndModes(uint unit, StateAttribute attribute, int value) { }
        public void addUniform(Uniform uniform) { }
    }

    public class Image
    {
    }

    public class Texture : StateAttribute
    {
        public enum FilterParameter { MIN_FILTER, MAG_FILTER }
        public enum FilterMode { LINEAR = 0x2601 }
        public enum WrapParameter { WRAP_S, WRAP_T }
        public enum WrapMode { CLAMP = 0x2900, REPEAT = 0x2901 }

        public void setFilter(FilterParameter parameter, FilterMode mode) { }
        public void setWrap(WrapParameter parameter, WrapMode mode) { }
    }

    public class Texture2D : Texture
    {
        public void setImage(Image image) { }
    }

    public class Uniform
    {
        public Uniform(string name, int value) { }
    }

    public class Shader
    {
        public enum Type { VERTEX, FRAGMENT }
        public Shader(Type type, string source) { }
    }

    public class Program : StateAttribute
    {
        public bool addShader(Shader shader) { return true; }
    }

    public class Material : StateAttribute
    {
        public enum Face { FRONT_AND_BACK }
        public void setAmbient(Face face, Vec4f color) { }
        public void setDiffuse(Face face, Vec4f color) { }
        public void setEmission(Face face, Vec4f color) { }
        public void setSpecular(Face face, Vec4f color) { }
        public void setShininess(Face face, float shininess) { }
    }

    public class Depth : StateAttribute
    {
        public enum Function { LESS = 0x0201 }
        public Depth(Function function, double zNear, double zFar) { }
    }

    public class BlendFunc : StateAttribute
    {
        public BlendFunc(int source, int destination) { }
    }

    /// <summary>
    /// Options handed to a reader or writer plug-in.
    /// </summary>
    public class Options
    {
        private readonly Dictionary<string, string> m_PluginStringData = new Dictionary<string, string>();
        public void setPluginStringData(string name, string value) { m_PluginStringData[name] = value; }

        public string getPluginStringData(string name)
        {
            string value;
            return m_PluginStringData.TryGetValue(name, out value) ? value : "";
        }
    }
}

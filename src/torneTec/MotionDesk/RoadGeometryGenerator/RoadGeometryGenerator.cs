/*
 * Builds a road scene from a road network file with OpenSceneGraph, writes it as a COLLADA .dae
 * file to TEMP, imports that file into the 3D library, and reports each outcome through
 * MessageManager. Initialize loads the texture mapping data once, SetValue stores sampling
 * settings, and Create does the work. In Create, a Road fills geodes from the file, and depth and
 * blend state sets are attached. The geodes are then nested under rotation and offset transforms,
 * and SetStateSetValues adds textures, shaders and material. An attribute set describing the
 * shader uniforms is handed to the writer. Lane section data lives in static lists, which Create
 * clears both before and after building.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using System.IO;
using System.Linq;

using torneTec.MotionDesk.RoadPlugin.Messages;

using SceneGeneratorPluginInterface;
using torneTec.Messages;


using torneTec.MotionDesk.Automation;

using osg;
using System.Windows;



namespace torneTec.MotionDesk.RoadGeometryGenerator
{
    /// <summary>
    /// An instance keeps the last road built by Create and the settings given to SetValue. Assets
    /// are read from under the TORNETEC_ROOT environment variable, and the export goes to the TEMP
    /// folder.
    /// </summary>
    public class RoadGeometryGenerator : SceneGeneratorPluginInterface.ISceneGeneratorPlugin
    {
        /// <summary>
        /// Created anew in Create just before the library import; its customer objects location is
        /// the folder the dae is imported into.
        /// </summary>
        torneTec.LibraryConfigurationProvider.LibraryConfigurationProvider libraryConfig;

        /// <summary>
        /// Cleared at the start of each Create and given the single Road built there, so it holds
        /// at most one road afterwards. The road is added before export, so it stays here even when
        /// export or import later fails.
        /// </summary>
        public List<Road> m_vpRoads = new List<Road>();

        /// <summary>
        /// Filled by parseXml with the loader's result; it stays null until a file that exists has
        /// been parsed.
        /// </summary>
        public ArrayList alRoadDefinition;

        /// <summary>
        /// Defaults to 1 level; the four int settings here are written only by SetValue, and the
        /// others start at 0.
        /// </summary>
        private int mLODLevels = 1;
        private int mStandardLength;
        private int mStandardSamples;
        private int mTransitionSlice;

        public void Initialize()
        {
            // The initialization message is submitted before the mapping file is read, so it is
            // sent even if that read throws.
            MessageManager.Instance.Submit(new torneTec.Messages.IDS_PLUGIN_INITIALIZED());
            // TextureMapping.xml is read from TORNETEC_ROOT once at initialization, before any
            // road is created.
            RoadGeometry.Xml.XLSReader.readLineDataFromXML(Environment.GetEnvironmentVariable("TORNETEC_ROOT") + "\\MotionDesk\\Assets\\TextureMapping.xml");
        }

        /// <summary>
        /// This function parses the Xml File and fills the Road Network Information
        /// </summary>
        /// <param name="RoadNetworkXmlfile">Input Xml File</param>
        private void parseXml(string RoadNetworkXmlfile)
        {
            // When the file does not exist, alRoadDefinition keeps its previous value and no error
            // is reported.
            if (File.Exists(RoadNetworkXmlfile)) //Check for File Existence
            {
                torneTec.MotionDesk.RoadGeometryGenerator.Xml.XmlRoadLoader xmlRoadLoader = new torneTec.MotionDesk.RoadGeometryGenerator.Xml.XmlRoadLoader();
                alRoadDefinition = xmlRoadLoader.parseRoadNetworkFile(RoadNetworkXmlfile);
            }
        }
        public void Test()
        {
            Console.Write("test");
        }

        /// <summary>
        /// Adds up to four textures, the sampler uniforms, a shader program, blending and one
        /// material to the given state sets. The state sets are already attached to geodes when
        /// Create calls this, so what is set here reaches geometry built earlier. Each texture is
        /// added only if its image loads; an image that fails to load leaves its unit unset. The
        /// method returns true in every case.
        /// </summary>
        private bool SetStateSetValues(ref StateSet rootstateset, ref StateSet roadstateset, ref StateSet bumpstateset, ref StateSet surfacemapstateset)
        {
            //Road surface material
            Image srimg = osgDB.readImageFile(Environment.GetEnvironmentVariable("TORNETEC_ROOT") + "\\MotionDesk\\Assets\\Asphalt_DIF.png");

            // Unit 0 gets the asphalt texture on both the road and bump state sets. It repeats in
            // S and T, so texture coordinates beyond 0..1 tile it.
            if (srimg != null)
            {
                Texture2D srtex = new Texture2D();
                srtex.setImage(srimg);
                srtex.setFilter(Texture.FilterParameter.MIN_FILTER, Texture.FilterMode.LINEAR);
                srtex.setFilter(Texture.FilterParameter.MAG_FILTER, Texture.FilterMode.LINEAR); ;
                srtex.setWrap(Texture.WrapParameter.WRAP_S, Texture.WrapMode.REPEAT);
                srtex.setWrap(Texture.WrapParameter.WRAP_T, Texture.WrapMode.REPEAT);
                roadstateset.setTextureAttributeAndModes(0, srtex, (int)StateAttribute.Values.ON);
                bumpstateset.setTextureAttributeAndModes(0, srtex, (int)StateAttribute.Values.ON);
            }
            //Road lane decal map
            Image decimg = osgDB.readImageFile(Environment.GetEnvironmentVariable("TORNETEC_ROOT") + "\\MotionDesk\\Assets\\Linien.tga");
            // Unit 1 is set only on the road state set. It clamps, so coordinates outside 0..1
            // take edge texels instead of repeating.
            if (decimg != null)
            {
                Texture2D dectex = new Texture2D();
                dectex.setImage(decimg);
                dectex.setFilter(Texture.FilterParameter.MIN_FILTER, Texture.FilterMode.LINEAR);
                dectex.setFilter(Texture.FilterParameter.MAG_FILTER, Texture.FilterMode.LINEAR); ;
                dectex.setWrap(Texture.WrapParameter.WRAP_S, Texture.WrapMode.CLAMP);
                dectex.setWrap(Texture.WrapParameter.WRAP_T, Texture.WrapMode.CLAMP);
                roadstateset.setTextureAttributeAndModes(1, dectex, (int)StateAttribute.Values.ON);
            }


            //Road reading surface details map
            Image surfaceimg = osgDB.readImageFile(Environment.GetEnvironmentVariable("TORNETEC_ROOT") + "\\MotionDesk\\Assets\\Oberflaechen.tga");
            // Units 2 and 3 go on the root state set, so every geode below inherits them unless
            // its own state set binds those units.
            if (surfaceimg != null)
            {
                Texture2D surfacetex = new Texture2D();
                surfacetex.setImage(surfaceimg);
                surfacetex.setFilter(Texture.FilterParameter.MIN_FILTER, Texture.FilterMode.LINEAR);
                surfacetex.setFilter(Texture.FilterParameter.MAG_FILTER, Texture.FilterMode.LINEAR); ;
                surfacetex.setWrap(Texture.WrapParameter.WRAP_S, Texture.WrapMode.REPEAT);
                surfacetex.setWrap(Texture.WrapParameter.WRAP_T, Texture.WrapMode.REPEAT);
                rootstateset.setTextureAttributeAndModes(2, surfacetex, (int)StateAttribute.Values.ON);
            }
            //Road surface wetness map
            Image surfacemapimg = osgDB.readImageFile(Environment.GetEnvironmentVariable("TORNETEC_ROOT") + "\\MotionDesk\\Assets\\Zustaende.tga");
            if (surfacemapimg != null)
            {
                Texture2D texSurface = new Texture2D();
                texSurface.setImage(surfacemapimg);
                texSurface.setFilter(Texture.FilterParameter.MIN_FILTER, Texture.FilterMode.LINEAR);
                texSurface.setFilter(Texture.FilterParameter.MAG_FILTER, Texture.FilterMode.LINEAR); ;
                texSurface.setWrap(Texture.WrapParameter.WRAP_S, Texture.WrapMode.REPEAT);
                texSurface.setWrap(Texture.WrapParameter.WRAP_T, Texture.WrapMode.REPEAT);
                rootstateset.setTextureAttributeAndModes(3, texSurface, (int)StateAttribute.Values.ON);
            }

            // Each uniform tells the shaders which texture unit a sampler reads. The numbers must
            // match the units bound above and the uniform attributes Create writes for the export.
            rootstateset.addUniform(new Uniform("baseTexture", 0));
            rootstateset.addUniform(new Uniform("decalMap", 1));
            rootstateset.addUniform(new Uniform("batterTexture", 2));
            rootstateset.addUniform(new Uniform("roadSurfaceTexture", 3));

            // Blending is turned on at the root. The road and main bump state sets in Create turn
            // it off for their geodes, and the bump state set turns it on again with the same
            // blend function values.
            Program program = new Program();
            rootstateset.setAttribute(program);
            rootstateset.setMode((int)StateAttribute.GLMode.BLEND, (int)StateAttribute.Values.ON);
            rootstateset.setAttributeAndModes(new BlendFunc(770, 771));

            // If TORNETEC_ROOT is unset, the null variable concatenates as an empty string, so the
            // path starts with a backslash. If a shader file is missing, its source stays empty
            // and the Shader is still created from it.
            string vtxfile = "";
            if (File.Exists(Environment.GetEnvironmentVariable("TORNETEC_ROOT") + "\\MotionDesk\\Assets\\VtxShader.vert"))
            {
                StreamReader vtxstream = new StreamReader(Environment.GetEnvironmentVariable("TORNETEC_ROOT") + "\\MotionDesk\\Assets\\VtxShader.vert");
                vtxfile = vtxstream.ReadToEnd();
                vtxstream.Close();
            }

            string pixfile = "";
            if (File.Exists(Environment.GetEnvironmentVariable("TORNETEC_ROOT") + "\\MotionDesk\\Assets\\PixShader.frag"))
            {
                StreamReader pixstream = new StreamReader(Environment.GetEnvironmentVariable("TORNETEC_ROOT") + "\\MotionDesk\\Assets\\PixShader.frag");
                pixfile = pixstream.ReadToEnd();
                pixstream.Close();
            }


            Shader vertexShader = new Shader(Shader.Type.VERTEX, vtxfile);
            Shader fragmentShader = new Shader(Shader.Type.FRAGMENT, pixfile);

            program.addShader(vertexShader);
            program.addShader(fragmentShader);

            rootstateset.setAttributeAndModes(program, (int)StateAttribute.Values.ON);

            // One material instance is shared by the root, bump and road state sets.
            Material surfacematerial = new Material();
            surfacematerial.setAmbient(Material.Face.FRONT_AND_BACK, new Vec4f(.3f, .3f, .3f, 1f));
            surfacematerial.setDiffuse(Material.Face.FRONT_AND_BACK, new Vec4f(.9f, .9f, .9f, 1f));
            surfacematerial.setEmission(Material.Face.FRONT_AND_BACK, new Vec4f(.1f, .1f, .1f, 1f));
            surfacematerial.setSpecular(Material.Face.FRONT_AND_BACK, new Vec4f(0.6f, 0.6f, 0.6f, 1f));
            surfacematerial.setShininess(Material.Face.FRONT_AND_BACK, 128f);
            rootstateset.setAttribute(surfacematerial, (int)StateAttribute.Values.ON);
            bumpstateset.setAttribute(surfacematerial, (int)StateAttribute.Values.ON);
            roadstateset.setAttribute(surfacematerial, (int)StateAttribute.Values.ON);

            return true;
        }

        /// <summary>
        /// Returns false after submitting an error message when the file is missing, when the dae
        /// writer fails or throws, or when the library import fails or throws. It returns true
        /// otherwise, including when no library manager is found and the dae is left in TEMP.
        /// </summary>
        public bool Create(string networkXmlfile)
        {
            // The lane section lists and heading are static, so they persist across calls and
            // instances. They are reset here before the road reads the file.
            m_vpRoads.Clear();

            //Dispose Reference Line
            SceneGenerator.Geometries.Source.LaneSection.ReferenceLine.Clear();

            //Swap Plots
            SceneGenerator.Geometries.Source.LaneSection.BatterPlots.Clear();
            SceneGenerator.Geometries.Source.LaneSection.LPlots.Clear();
            SceneGenerator.Geometries.Source.LaneSection.RPlots.Clear();

            //Reset Heading
            SceneGenerator.Geometries.Source.LaneSection.InitialHeading = 0;

            // These defaults are replaced by the road's surface indices once its geometry is
            // generated. They end up as uniform attributes; for example, an index of 6 becomes the
            // value "uniform,int,6".
            int indexX = 6;
            int indexY = 6;


            Group _LODGroup = new Group();

            // Carries the attribute XML to the dae writer.
            Options ExportOptions = new Options();

            // These state sets are attached to geodes below but filled by SetStateSetValues only
            // at the end, once the whole tree is built.
            StateSet RoadgeometryStateSet = new StateSet();
            StateSet MainbumpgeometryStateSet = new StateSet();
            StateSet SurfaceMapStateSet = new StateSet();

            if (_LODGroup != null)
            {
                if (File.Exists(networkXmlfile)) //Check for File Existence
                {
                    Road osgRoad = new Road();

                    // The Node variables start as empty placeholders and are later reassigned to
                    // the matching geodes, which are what get added to the tree.
                    Node _RoadgeometriesNode = new Node();
                    Node _BattergeometriesNode = new Node();
                    Node _MainbumpGeometryNode = new Node();
                    Node _BumpGeometryNode = new Node();
                    Node _SurfMapGeometryNode = new Node();

                    Geode _RoadGeode = new Geode();
                    Geode _RoadGeodeRightArrow = new Geode();
                    Geode _RoadGeodeLeftArrow = new Geode();
                    Geode _RoadGeodeSpline = new Geode();

                    Geode _BatterGeode = new Geode();
                    Geode _BatterGeodeRightArrow = new Geode();
                    Geode _BatterGeodeLeftArrow = new Geode();
                    Geode _BatterGeodeSpline = new Geode();

                    Geode _MainbumpGeode = new Geode();
                    Geode _MainbumpGeodeRightArrow = new Geode();
                    Geode _MainbumpGeodeLeftArrow = new Geode();
                    Geode _MainbumpGeodeSpline = new Geode();


                    Geode _BumpGeode = new Geode();
                    Geode _BumpGeodeRightArrow = new Geode();
                    Geode _BumpGeodeLeftArrow = new Geode();
                    Geode _BumpGeodeSpline = new Geode();


                    Geode _SurfMapGeode = new Geode();
                    Geode _SurfMapGeodeRightArrow = new Geode();
                    Geode _SurfMapGeodeLeftArrow = new Geode();
                    Geode _SurfMapGeodeSpline = new Geode();

                    _RoadgeometriesNode.setName("_road_geode_");
                    _MainbumpGeometryNode.setName("_mainbump_geode_");
                    _BumpGeometryNode.setName("_bump_geode_");
                    _BattergeometriesNode.setName("_batter_geode_");
                    _SurfMapGeometryNode.setName("_map_geode_");

                    _RoadGeode.setName("_road_geode_");
                    _RoadGeodeRightArrow.setName("_road_geode_");
                    _RoadGeodeLeftArrow.setName("_road_geode_");
                    _RoadGeodeSpline.setName("_road_geode_");
                    _BatterGeode.setName("_batter_geode_");
                    _BatterGeodeRightArrow.setName("_batter_geode_");
                    _BatterGeodeLeftArrow.setName("_batter_geode_");
                    _BatterGeodeSpline.setName("_batter_geode_");

                    _MainbumpGeode.setName("_mainbump_geode_");
                    _MainbumpGeodeRightArrow.setName("_mainbump_geode_");
                    _MainbumpGeodeLeftArrow.setName("_mainbump_geode_");
                    _MainbumpGeodeSpline.setName("_mainbump_geode_");
                    _BumpGeode.setName("_bump_geode_");
                    _BumpGeodeRightArrow.setName("_bump_geode_");
                    _BumpGeodeLeftArrow.setName("_bump_geode_");
                    _BumpGeodeSpline.setName("_bump_geode_");
                    if (_RoadgeometriesNode != null)
                    {
                        // The surface indices and the road, batter and surface map geometry are
                        // taken from the Road after GenerateRoadGeometry has built it from the
                        // file.
                        osgRoad.GenerateRoadGeometry(networkXmlfile);
                        indexX = osgRoad.roadSurfaceIndexX;
                        indexY = osgRoad.roadSurfaceIndexY;
                        osgRoad.GetGeometry(ref _RoadGeode, ref _MainbumpGeode, ref _BumpGeode, 1);
                        osgRoad.GetBatterGeometry(ref _BatterGeode, 1);
                        osgRoad.GetConditionMapGeometry(ref _SurfMapGeode, 1);

                        // A LESS depth test over the full 0..1 range draws a fragment only if it
                        // is nearer than the stored depth. Road, batter and surface map geodes
                        // share this state set, and blending is off so they draw opaque although
                        // the root turns it on.
                        Depth dep = new Depth(Depth.Function.LESS, 0.0, 1.0);
                        RoadgeometryStateSet.setAttributeAndModes(dep, (int)StateAttribute.Values.ON);
                        RoadgeometryStateSet.setMode((int)StateAttribute.GLMode.BLEND, (int)StateAttribute.Values.OFF);
                        RoadgeometryStateSet.setName("_road_material");
                        _RoadGeode.setStateSet(RoadgeometryStateSet);
                        _RoadGeodeRightArrow.setStateSet(RoadgeometryStateSet);
                        _RoadGeodeLeftArrow.setStateSet(RoadgeometryStateSet);
                        _RoadGeodeSpline.setStateSet(RoadgeometryStateSet);

                        _BatterGeode.setStateSet(RoadgeometryStateSet);
                        _BatterGeodeRightArrow.setStateSet(RoadgeometryStateSet);
                        _BatterGeodeLeftArrow.setStateSet(RoadgeometryStateSet);
                        _BatterGeodeSpline.setStateSet(RoadgeometryStateSet);

                        _SurfMapGeode.setStateSet(RoadgeometryStateSet);
                        _SurfMapGeodeRightArrow.setStateSet(RoadgeometryStateSet);
                        _SurfMapGeodeLeftArrow.setStateSet(RoadgeometryStateSet);
                        _SurfMapGeodeSpline.setStateSet(RoadgeometryStateSet);

                        Depth mainbumdep = new Depth(Depth.Function.LESS, 0.0, 1.0);
                        MainbumpgeometryStateSet.setAttributeAndModes(mainbumdep, (int)StateAttribute.Values.ON);
                        MainbumpgeometryStateSet.setMode((int)StateAttribute.GLMode.BLEND, (int)StateAttribute.Values.OFF);
                        MainbumpgeometryStateSet.setName("_mainbump_material");
                        _MainbumpGeode.setStateSet(MainbumpgeometryStateSet);
                        _MainbumpGeodeRightArrow.setStateSet(MainbumpgeometryStateSet);
                        _MainbumpGeodeLeftArrow.setStateSet(MainbumpgeometryStateSet);
                        _MainbumpGeodeSpline.setStateSet(MainbumpgeometryStateSet);

                        // The bump state set and its shaders are made only when the Road put
                        // drawables into the bump geode.
                        if (_BumpGeode.getNumDrawables() > 0)
                        {

                            string bumpvtxfile = "";
                            if (File.Exists(Environment.GetEnvironmentVariable("TORNETEC_ROOT") + "\\MotionDesk\\Assets\\BumpBaseShader.vert"))
                            {
                                StreamReader vtxstream = new StreamReader(Environment.GetEnvironmentVariable("TORNETEC_ROOT") + "\\MotionDesk\\Assets\\BumpBaseShader.vert");
                                bumpvtxfile = vtxstream.ReadToEnd();
                                vtxstream.Close();
                            }

                            string bumppixfile = "";
                            if (File.Exists(Environment.GetEnvironmentVariable("TORNETEC_ROOT") + "\\MotionDesk\\Assets\\BumpBaseShader.frag"))
                            {
                                StreamReader pixstream = new StreamReader(Environment.GetEnvironmentVariable("TORNETEC_ROOT") + "\\MotionDesk\\Assets\\BumpBaseShader.frag");
                                bumppixfile = pixstream.ReadToEnd();
                                pixstream.Close();
                            }
                            StateSet MainBumpGeometryShaderStateSet = new StateSet();
                            // A far value of 0.99996 squeezes this geometry's depth into
                            // 0..0.99996. At the same spot it therefore stores a slightly smaller
                            // depth than the road and tends to pass the LESS test over it, while
                            // blending mixes it with what lies beneath.
                            Depth bumdep = new Depth(Depth.Function.LESS, 0.0, .99996);
                            MainBumpGeometryShaderStateSet.setAttributeAndModes(bumdep, (int)StateAttribute.Values.ON);
                            MainBumpGeometryShaderStateSet.setMode((int)StateAttribute.GLMode.BLEND, (int)StateAttribute.Values.ON);
                            MainBumpGeometryShaderStateSet.setAttributeAndModes(new BlendFunc(770, 771));
                            MainBumpGeometryShaderStateSet.setName("_bumpbase_material");
                            _BumpGeode.setStateSet(MainBumpGeometryShaderStateSet);
                            _BumpGeodeRightArrow.setStateSet(MainBumpGeometryShaderStateSet);
                            _BumpGeodeLeftArrow.setStateSet(MainBumpGeometryShaderStateSet);
                            _BumpGeodeSpline.setStateSet(MainBumpGeometryShaderStateSet);


                            Program bumpprogram = new Program();
                            Shader bumpvertexShader = new Shader(Shader.Type.VERTEX, bumpvtxfile);
                            Shader bumpfragmentShader = new Shader(Shader.Type.FRAGMENT, bumppixfile);

                            bumpprogram.addShader(bumpvertexShader);
                            bumpprogram.addShader(bumpfragmentShader);

                            MainBumpGeometryShaderStateSet.setAttribute(bumpprogram);

                            MainBumpGeometryShaderStateSet.setAttributeAndModes(bumpprogram, (int)StateAttribute.Values.ON);

                            // From here on, the node variable refers to the filled geode, and that
                            // geode is what is added to the offset group.
                            _BumpGeometryNode = _BumpGeode;
                        }
                        _RoadgeometriesNode = _RoadGeode;
                        _BattergeometriesNode = _BatterGeode;
                        if (_MainbumpGeode.getNumDrawables() > 0)
                        {
                            _MainbumpGeometryNode = _MainbumpGeode;
                        }
                        // Shifts its children by 0.0115 along their local z axis. Because the
                        // group sits inside the rotation transform, the shift is in the road's own
                        // coordinates before the rotation.
                        MatrixTransform zOffSet = new MatrixTransform();
                        Matrixd zOffSetMtrix = new Matrixd();
                        zOffSetMtrix.makeTranslate(0, 0, 0.0115);
                        zOffSet.setMatrix(zOffSetMtrix);

                        // The bump geode is added only together with a non-empty main bump geode.
                        // A bump geode with drawables is left out if the main bump geode is empty.
                        if (_MainbumpGeode.getNumDrawables() > 0)
                        {
                            zOffSet.addChild(_MainbumpGeometryNode);
                            if (_BumpGeode.getNumDrawables() > 0)
                            {
                                zOffSet.addChild(_BumpGeometryNode);
                            }
                        }
                        _SurfMapGeometryNode = _SurfMapGeode;
                        if (_SurfMapGeode.getNumDrawables() > 0)
                        {
                            zOffSet.addChild(_SurfMapGeometryNode);
                        }

                        // A rotation of -90 degrees about the X axis applies to everything in the
                        // road, including the z offset group nested inside it.
                        MatrixTransform xOffSet = new MatrixTransform();
                        Matrixd xOffSetMtrix = new Matrixd();
                        Quat quat = new Quat(osg.osg.DegreesToRadians(-90), new Vec3f(1.0f, 0.0f, 0.0f));
                        xOffSetMtrix.setRotate(quat);
                        xOffSet.setMatrix(xOffSetMtrix);

                        xOffSet.addChild(_RoadgeometriesNode);
                        xOffSet.addChild(_BattergeometriesNode);
                        // The offset group is attached only when it has at least one child; a
                        // surface map alone is enough.
                        if ((_MainbumpGeode.getNumDrawables() > 0) || (_SurfMapGeode.getNumDrawables() > 0))
                        {
                            xOffSet.addChild(zOffSet);
                        }

                        _LODGroup.addChild(xOffSet);

                        m_vpRoads.Add(osgRoad);
                    }
                    else
                    {
                        MessageManager.Instance.Submit(new torneTec.Messages.IDS_ERROR_COLLADAFILE_GENERATION("osg failed while creating osg.Geode"));

                        return false;

                    }

                }
                else
                {
                    MessageManager.Instance.Submit(new torneTec.Messages.IDS_ERROR_COLLADAFILE_GENERATION(networkXmlfile + " File not found "));
                    return false;
                }
            }
            else
            {
                MessageManager.Instance.Submit(new torneTec.Messages.IDS_ERROR_COLLADAFILE_GENERATION("osg failed while creating osg.node"));
                return false;
            }

            // Face culling is off for the whole tree, so both sides of every triangle are drawn.
            StateSet LODGroupStateSet = new StateSet();
            _LODGroup.setStateSet(LODGroupStateSet);
            LODGroupStateSet.setMode((int)osg.StateAttribute.GLMode.CULL_FACE, (int)osg.StateAttribute.Values.OFF);


            // Textures, shaders and material are added only now, after the geodes already hold
            // these state sets.
            SetStateSetValues(ref LODGroupStateSet, ref RoadgeometryStateSet, ref MainbumpgeometryStateSet, ref SurfaceMapStateSet);

            // The attribute set describes the exported object: a name, a zero rotation, and one
            // string attribute per shader uniform. Each uniform value has the form
            // kind,type,value, for example "uniform,sampler2D,0". The sampler values repeat the
            // texture units bound in SetStateSetValues.
            var sProvider = new torneTec.Common.ServiceProvider.ServiceProvider();
            var attMan = sProvider.GetService(typeof(torneTec.AttributeManagement.IAttributeManager).GUID) as torneTec.AttributeManagement.IAttributeManager;
            var xmlFrag0 = attMan.GetDefaultAttributeSetAsXmlFragment(6); //6 from the ordinal that represents a static prop
            var attSetCollada = attMan.GetAttributeSetFromFragment(xmlFrag0);

            float[] rotation = new float[3];
            rotation[0] = 0;
            rotation[1] = 0;
            rotation[2] = 0;

            attSetCollada.GetAttribute("name").SetValue("asm_road");
            attSetCollada.GetAttribute("rotation").SetValue(rotation);
            attSetCollada.AddAttribute("basetexture", "uniform,sampler2D,0", "string");
            attSetCollada.AddAttribute("decalMap", "uniform,sampler2D,1", "string");
            attSetCollada.AddAttribute("batterTexture", "uniform,sampler2D,2", "string");
            attSetCollada.AddAttribute("roadSurfaceTexture", "uniform,sampler2D,3", "string");

            // These pass the built road's surface indices into the export as int uniforms.
            attSetCollada.AddAttribute("roadSurfaceTexX", "uniform,int," + indexX.ToString(), "string");
            attSetCollada.AddAttribute("roadSurfaceTexY", "uniform,int," + indexY.ToString(), "string");

            xmlFrag0 = attSetCollada.GetAsXmlFragment();


            // The lane plot lists are cleared once geometry is built, so the static lists do not
            // carry this road's data into the next call.
            SceneGenerator.Geometries.Source.LaneSection.LPlots.Clear();
            SceneGenerator.Geometries.Source.LaneSection.L1Plots.Clear();
            SceneGenerator.Geometries.Source.LaneSection.RPlots.Clear();
            SceneGenerator.Geometries.Source.LaneSection.R1Plots.Clear();

            // Only the file name is kept, with the extension .dae, and it is placed in TEMP. For
            // example, C:\n\a.xml becomes %TEMP%\a.dae.
            string _dae_file = System.IO.Path.ChangeExtension(networkXmlfile, ".dae");
            _dae_file = Environment.GetEnvironmentVariable("TEMP") + "\\" + System.IO.Path.GetFileName(_dae_file);

            // A false return and an exception from the writer both produce the same error message
            // and a false result. The attribute XML reaches the writer through the plugin string
            // data.
            try
            {
                ExportOptions.setPluginStringData("xmlAttributes", xmlFrag0);
                if (!osgDB.writeNodeFile(_LODGroup, _dae_file, ExportOptions))
                {
                    MessageManager.Instance.Submit(new torneTec.Messages.IDS_ERROR_COLLADAFILE_GENERATION("Error at osg Writing to dae file"));
                    return false;
                }
            }
            catch
            {
                MessageManager.Instance.Submit(new torneTec.Messages.IDS_ERROR_COLLADAFILE_GENERATION("Error at osg Writing to dae file"));
                return false;
            }


            try
            {
                // Characteristic GUID for Library Manager
                IMoLibraryManager _LibraryManager = sProvider.GetService(typeof(IMoLibraryManager).GUID) as IMoLibraryManager;

                // The library configuration supplies the target folder, and an element already
                // there with the same name is overwritten.
                libraryConfig = new torneTec.LibraryConfigurationProvider.LibraryConfigurationProvider();

                string _entrypath = libraryConfig.CustomerObjectsLocation;
                bool _OverWriteDuplicate = true;
                // With a library manager present, a failed import returns false and leaves the dae
                // file in TEMP.
                if (_LibraryManager != null)
                {
                    if (!_LibraryManager.ImportElement(_dae_file, _entrypath, string.Empty,_OverWriteDuplicate))
                    {
                        MessageManager.Instance.Submit(new torneTec.Messages.IDS_LIBRARYMANAGER_IMPORT_ERROR());
                        return false;
                    }

                    // After a successful import, the temporary dae and any files with these
                    // texture names in the same folder are deleted if present.
                    if (File.Exists(_dae_file))
                    {
                        File.Delete(_dae_file);
                    }
                    if (File.Exists(Path.GetDirectoryName(_dae_file) + "\\Asphalt_DIF.png"))
                    {
                        File.Delete(Path.GetDirectoryName(_dae_file) + "\\Asphalt_DIF.png");
                    }
                    if (File.Exists(Path.GetDirectoryName(_dae_file) + "\\Linien.tga"))
                    {
                        File.Delete(Path.GetDirectoryName(_dae_file) + "\\Linien.tga");
                    }
                    if (File.Exists(Path.GetDirectoryName(_dae_file) + "\\Merkmale.tga"))
                    {
                        File.Delete(Path.GetDirectoryName(_dae_file) + "\\Merkmale.tga");
                    }
                    if (File.Exists(Path.GetDirectoryName(_dae_file) + "\\Oberflaechen.tga"))
                    {
                        File.Delete(Path.GetDirectoryName(_dae_file) + "\\Oberflaechen.tga");
                    }
                    if (File.Exists(Path.GetDirectoryName(_dae_file) + "\\Zustaende.tga"))
                    {
                        File.Delete(Path.GetDirectoryName(_dae_file) + "\\Zustaende.tga");
                    }
                    // The reported path is the library folder plus the dae file name, for example
                    // the library folder followed by \a.dae.
                    MessageManager.Instance.Submit(new torneTec.Messages.IDS_COLLADAFILE_GENERATED(_entrypath + "\\" + System.IO.Path.GetFileName(_dae_file)));
                }
                else
                {
                    // When no library manager is available, the export stays in TEMP and its path
                    // is reported.
                    MessageManager.Instance.Submit(new torneTec.Messages.IDS_ERROR_COLLADAFILE_GENERATION("LibraryManager access error for Importing"));
                    MessageManager.Instance.Submit(new torneTec.Messages.IDS_COLLADAFILE_GENERATED(_dae_file));
                }


            }
            catch
            {
                // Any exception in this block ends here with false. That covers the service
                // lookup, the configuration, the import, and the file deletions that follow a
                // successful import.
                MessageManager.Instance.Submit(new torneTec.Messages.IDS_ERROR_COLLADAFILE_GENERATION("Error at importing dae to 3DLibrary"));
                return false;
            }

            return true;

        }

        /// <summary>
        /// Stores one named setting parsed from a string. Names are case-sensitive, unknown names
        /// are ignored, and the result is true unless a conversion throws. Non-numeric text throws
        /// FormatException, a value out of range throws OverflowException, and a null value
        /// converts to 0.
        /// </summary>
        public bool SetValue(string name, string value)
        {
            switch (name)
            {
                // The four int settings are kept in fields of this instance.
                case "LOD":
                    mLODLevels = Convert.ToInt32(value);
                    break;
                case "StandardLength":
                    mStandardLength = Convert.ToInt32(value);
                    break;
                case "StandardSamples":
                    mStandardSamples = Convert.ToInt32(value);
                    break;
                case "TransitionSlice":
                    mTransitionSlice = Convert.ToInt32(value);
                    break;
                case "LineSegmentSample":
                    SceneGenerator.Geometries.Source.RoadSegment.mLineSegmentSample = Convert.ToDouble(value);
                    break;
                case "CircleSegmentSample":
                    SceneGenerator.Geometries.Source.RoadSegment.mCircleSegmentSample = Convert.ToDouble(value);
                    break;
                case "ClothoidSegmentSample":
                    SceneGenerator.Geometries.Source.RoadSegment.mClothoidSegmentSample = Convert.ToDouble(value);
                    break;
                case "SplineSegmentSample":
                    SceneGenerator.Geometries.Source.RoadSegment.mSplineSegmentSample = Convert.ToDouble(value);
                    break;
                case "HeadingSample":
                    SceneGenerator.Geometries.Source.RoadSegment.mHeadingSample = Convert.ToDouble(value);
                    break;
                case "SlopeSample":
                    SceneGenerator.Geometries.Source.RoadSegment.mSlopeSample = Convert.ToDouble(value);
                    break;
                default:
                    break;
            }

            return true;
        }


    }
}

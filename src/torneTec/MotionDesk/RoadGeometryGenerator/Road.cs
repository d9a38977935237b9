/*
 * Builds the renderable road from an XML road description. GenerateRoadGeometry reads the file
 * through XmlRoadLoader and chains straight, arc, clothoid and spline segments into a reference
 * line. It then thins that line, merges in slope and batter points and stores the height-adjusted
 * result in the static LaneSection.ReferenceLine. Next it turns each parsed lane section into a
 * LaneSection with sorted lateral line offsets, generates their lanes in order, builds batter
 * plots and, for closed roads, snaps the end onto the start. GetGeometry, GetBatterGeometry and
 * GetConditionMapGeometry copy what that run produced into OSG arrays and attach geometries to the
 * caller's Geode objects, so GenerateRoadGeometry has to run first. Much of the shared state is
 * static on LaneSection and Plot, including Plot.Tollerance, which each stage sets before
 * generating points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using osg;
using torneTec.MotionDesk.RoadGeometryGenerator.Math;
using torneTec.MotionDesk.RoadGeometryGenerator.Xml;
using SceneGenerator.Math;
using SceneGenerator.Geometries.Source;
using Vec3 = SceneGenerator.Math.Vec3;

namespace torneTec.MotionDesk.RoadGeometryGenerator
{
    /// <summary>
    /// One instance holds the parsed XML, the managers and lane sections of one road, plus the OSG
    /// arrays that the Get methods append to.
    /// </summary>
    public class Road
    {
        /// <summary>
        /// class to hold geometry data, normal, vertices & texture coordinates
        /// </summary>
        public class RoadGeometryData
        {
            /// <summary>
            /// Parallel pools: entry i of each list belongs to the same vertex, which is how
            /// GetGeometry and GetConditionMapGeometry read them; those readers use only x and y of
            /// textCoordPool and colorPool.
            /// </summary>
            public List<Vec3> vertexPool = new List<Vec3>();
            public List<Vec3> normalPool = new List<Vec3>();
            public List<Vec3> textCoordPool = new List<Vec3>();
            public List<Vec3> textCoord1Pool = new List<Vec3>();
            public List<Vec3> colorPool = new List<Vec3>();
        };

        //Heights Manager to manage height of the road
        HeightsManager m_HeightsManager = new HeightsManager();
        //Maintains the slopes in the xml
        SlopeManager m_SlopeManager = new SlopeManager();
        /// <summary>
        /// Filled from the XML in parseXml, passed to every GenerateLanes call and, at LOD 1,
        /// supplies the bump and bump-base vertex data in GetGeometry.
        /// </summary>
        BumpsManager m_BumpsManager = new BumpsManager();
        public string m_strName;

        //hold Lanesections
        public List<LaneSection> m_vpLaneSections = new List<LaneSection>();
        /// <summary>
        /// Road surface texture tile, written by parseXml through GetRoadSurfaceTextureIndex.
        /// </summary>
        public int roadSurfaceIndexX;
        public int roadSurfaceIndexY;
        public string fileContent;
        /// <summary>
        /// Curvature at the end of the last processed segment: 0 after straights and splines,
        /// 1/radius after arcs, the end curvature after clothoids; the next clothoid uses it as its
        /// start curvature.
        /// </summary>
        private double prevCurvature;
        /// <summary>
        /// Height of the first reference-line point after height processing; set only by
        /// AddHeights.
        /// </summary>
        private double initialHeight;
        /// <summary>
        /// Read from the XML; when true, GenerateRoadGeometry finishes with closeRoad.
        /// </summary>
        private bool roadclosed;

        /// <summary>
        /// Parsed XML content, replaced on every parseXml call; GenerateRoadGeometry may merge or
        /// remove entries of lstLaneSection.
        /// </summary>
        public List<XmlRoadLoader.XmllaneSection> lstLaneSection;
        public XmlRoadLoader.StartParameter objStartParameterParsed;
        public List<XmlRoadLoader.XmlRoadSegment> lstSegments;
        public List<XmlRoadLoader.XmlEnvironmentSection> listBatter;
        public List<XmlRoadLoader.xmlSurfaceConditionMaps> listSurfaceMap;

        /// <summary>
        /// One ConditionMap per surface map entry, built in parseXml and meshed by
        /// GetConditionMapGeometry.
        /// </summary>
        public List<Math.ConditionMap> m_vpConditionMaps = new List<Math.ConditionMap>();

        #region public members

        /// <summary>
        /// holds the OSG geometry of road
        /// </summary>
        public Geometry roadGeometry = new Geometry();
        /// <summary>
        /// Road mesh buffers filled by GetGeometry; roadColorArray and roadSecColorArray hold
        /// per-vertex values divided by 1000 rather than colors, and roadSecColorArray is bound as
        /// vertex attribute 4.
        /// </summary>
        public DrawArrays roadDrawArray = new DrawArrays();
        public Vec3dArray roadVtxArray = new Vec3dArray();
        public Vec3dArray roadNrmArray = new Vec3dArray();
        public Vec2dArray roadTextCoordArray = new Vec2dArray();
        public Vec2dArray roadTextCoord1Array = new Vec2dArray();
        public Vec4Array roadColorArray = new Vec4Array();
        public Vec4Array roadSecColorArray = new Vec4Array();

        /// <summary>
        /// Bump and bump-base buffers, filled by GetGeometry only at LOD 1; bumpGeometry takes
        /// bumpbaseColorArray as its overall color.
        /// </summary>
        public Geometry bumpGeometry = new Geometry();
        public Geometry bumpbaseGeometry = new Geometry();
        public Vec3dArray bumpbaseVtxArray = new Vec3dArray();
        public Vec3dArray bumpbaseNrmArray = new Vec3dArray();
        public Vec2dArray bumpbaseTextCoordArray = new Vec2dArray();
        public Vec4Array bumpbaseColorArray = new Vec4Array();
        public Vec3dArray bumpVtxArray = new Vec3dArray();
        public Vec3dArray bumpNrmArray = new Vec3dArray();
        public Vec2dArray bumpTextCoordArray = new Vec2dArray();

        /// <summary>
        /// Batter mesh buffers filled by GetBatterGeometry.
        /// </summary>
        public Geometry batterGeometry = new Geometry();
        public DrawArrays batterDrawArray = new DrawArrays();
        public Vec3dArray batterVtxArray = new Vec3dArray();
        public Vec3dArray batterNrmArray = new Vec3dArray();
        public Vec2dArray batterTextCoordArray = new Vec2dArray();
        public Vec4Array batterColorArray = new Vec4Array();

        #endregion
        #region ReadWriteOps

        /// <summary>
        /// Parses the road description file.
        /// </summary>
        /// <param name="xmlFileName"></param>
        private void parseXml(string xmlFileName)
        {
            // A single loader reads the file, and each call below extracts one part of it. The
            // heights, bumps and slopes managers are handed over by ref so the loader works on
            // this road's own manager fields.
            XmlRoadLoader objXmlRoadLoader = new XmlRoadLoader(xmlFileName);
            lstSegments = objXmlRoadLoader.parseSegments();
            lstLaneSection = objXmlRoadLoader.parseLaneSections();
            listBatter = objXmlRoadLoader.parseEnvironmentSection();
            listSurfaceMap = objXmlRoadLoader.GetSurfaceCoditionMaps();
            objXmlRoadLoader.AddHeights(ref m_HeightsManager);
            objXmlRoadLoader.AddBumps(ref m_BumpsManager);
            objXmlRoadLoader.AddSlopes(ref m_SlopeManager);
            objStartParameterParsed = objXmlRoadLoader.parseStartParameter();
            objXmlRoadLoader.GetRoadSurfaceTextureIndex(ref roadSurfaceIndexX, ref roadSurfaceIndexY);
            roadclosed = objXmlRoadLoader.IsRoadClosed();

            // Each surface map entry becomes its own ConditionMap, appended in file order to
            // m_vpConditionMaps.
            for (int i = 0; i < listSurfaceMap.Count; i++ )
            {
                Math.ConditionMap objConditionMap = new Math.ConditionMap();
                objConditionMap.AddConditionMap(listSurfaceMap[i].X, listSurfaceMap[i].Y, listSurfaceMap[i].length, listSurfaceMap[i].width, listSurfaceMap[i].textureIndexX, listSurfaceMap[i].textureIndexY);
                m_vpConditionMaps.Add(objConditionMap);
            }
        }

        /// <summary>
        /// Sorts indices ascending and applies every swap to widths and index as well, so the three
        /// lists stay aligned. The i = 1 pass leaves the largest index at position 1, and each
        /// later pass inserts indices[i] into the sorted prefix. For example, [3,1,2] becomes
        /// [1,3,2] after i = 1 and [1,2,3] after i = 2.
        /// </summary>
        private void SortWidths(ref List<int> indices, ref List<double> widths, ref List<int>index)
        {
            
            for (int i = 1; i < indices.Count; i++)
            {
                for (int j = 0; j < indices.Count; j++)
                {
                    if (indices[i] < indices[j])
                    {
                        int tempIndex = indices[i];
                        indices[i] = indices[j];
                        indices[j] = tempIndex;

                        double widthVal = widths[i];
                        widths[i] = widths[j];
                        widths[j] = widthVal;

                        tempIndex = index[i];
                        index[i] = index[j];
                        index[j] = tempIndex;
                    }
                }
            }
        }


        /// <summary>
        /// Maps a line color name to the code stored in the x component of each line color entry,
        /// White 1 through Blue 5; matching is case-sensitive, and any other name, null included,
        /// gives 1.
        /// </summary>
        public int getTextureValue(string color)
        {
            int value = 1;
            switch (color)
            {
                case "White": { value = 1; break; }
                case "Yellow": { value = 2; break; }
                case "Red": { value = 3; break; }
                case "Green": { value = 4; break; }
                case "Blue": { value = 5; break; }
                default: { value = 1; break; }

            }

            return value;

        }
        /// <summary>
        /// Calculate offsets of each lane w.r.t reference (center lane)
        /// </summary>
        /// <param name="laneSection"></param>
        private void CalculateLaneWidths(XmlRoadLoader.XmllaneSection laneSection, ref List<double> widths, ref List<Vec3f> Tindex, ref List<Vec3f> TScale, ref List<int> LIndex, ref List<Vec3f> LTextColor)
        {
            //Get Width of all left lanes
            List<int> leftIndices = new List<int>();
            // Produces one entry per line boundary across the section. widths holds lateral
            // offsets from the reference line. Tindex (texture X, texture Y, line width), TScale
            // (line length, 1 when an additional outer line exists, rotation) and LTextColor
            // (color code, 0, 0) hold that boundary's line data in the same order.
            List<int> rightIndices = new List<int>();
            List<int> rightTextIndex = new List<int>();
            List<int> leftTextIndex = new List<int>();
            // Per-boundary data is keyed by the offset itself and read back after the offsets are
            // sorted, so two boundaries at the same offset, as a zero-width lane would give, make
            // Dictionary.Add throw.
            Dictionary<double, Vec3f> TextureIndex = new Dictionary<double, Vec3f>();
            List<double> tempWidthsLeft = new List<double>();
            List<double> tempWidthsRight = new List<double>();

            Dictionary<double, Vec3f> TextureScale = new Dictionary<double, Vec3f>();
            Dictionary<double, Vec3f> LineColor = new Dictionary<double, Vec3f>();

            // 0 stands for the center lane; LIndex gets every lane index after it and is sorted at
            // the end.
            LIndex.Add(0);
            /// First compute the widths of left and right lanes
            for (int i = 0; i < laneSection.lstLane.Count; i++)
            {
                double laneWidth = laneSection.lstLane[i].width;
                // laneindex decides the side, above 0 left and 0 or below right; i records the
                // lane's position in lstLane so its line properties can still be found after
                // sorting.
                int index = laneSection.lstLane[i].laneindex;
                LIndex.Add(index);
                if (index > 0)
                {
                    tempWidthsLeft.Add(laneWidth);
                    leftIndices.Add(index);
                    leftTextIndex.Add(i);
                }
                else
                {
                    tempWidthsRight.Add(laneWidth);
                    rightIndices.Add(index);
                    rightTextIndex.Add(i);
                }
            }

            
            //Sort left widths uisng indices
            SortWidths(ref leftIndices, ref tempWidthsLeft, ref leftTextIndex);
            //sort right widths uisng indices
            SortWidths(ref rightIndices, ref tempWidthsRight, ref rightTextIndex);

            //Compute Final Widths from top to down 
            //Write Left Widths line by line 
            //Add Center Lane widths
            double leftMaxy = laneSection.centerLane.width / 2 + laneSection.offsetReferenceLine;
            // The center lane spans from leftMaxy down to rightMaxy; e.g. width 0.2 and
            // offsetReferenceLine 0.5 give 0.6 and 0.4, and both edges then grow outward as lanes
            // are stacked.
            double rightMaxy = leftMaxy - laneSection.centerLane.width;

            // The upper center edge takes the left line's texture index, length (held in
            // rightScale), rotation and color; the lower edge takes the right line's.
            Vec3f rightIndex = new Vec3f((float)laneSection.centerLane.rightLineProperty.textureIndex.X, (float)laneSection.centerLane.rightLineProperty.textureIndex.Y, (float)laneSection.centerLane.rightLineProperty.width);
            Vec3f leftIndex = new Vec3f((float)laneSection.centerLane.leftLineProperty.textureIndex.X, (float)laneSection.centerLane.leftLineProperty.textureIndex.Y, (float)laneSection.centerLane.leftLineProperty.width);
            double leftScale = laneSection.centerLane.rightLineProperty.length;
            double rightScale = laneSection.centerLane.leftLineProperty.length;
            widths.Add(leftMaxy);
            TextureIndex.Add(leftMaxy, leftIndex);
            float roadOuterLines = 0;
            if (laneSection.centerLane.leftLineProperty.additionalOuterLineProperty != null)
            {
                roadOuterLines = 1.0f;
            }
            TextureScale.Add(leftMaxy, new Vec3f((float)rightScale, roadOuterLines, (float)laneSection.centerLane.leftLineProperty.textureRotation));
            int color = getTextureValue(laneSection.centerLane.leftLineProperty.LineColor);
            LineColor.Add(leftMaxy, new Vec3f(color, 0, 0));
            widths.Add(rightMaxy);
            TextureIndex.Add(rightMaxy, rightIndex);
            //outer lines
            roadOuterLines = 0;
            if (laneSection.centerLane.rightLineProperty.additionalOuterLineProperty != null)
            {
                roadOuterLines = 1.0f;
            }            
            TextureScale.Add(rightMaxy, new Vec3f((float)leftScale, roadOuterLines, (float)laneSection.centerLane.rightLineProperty.textureRotation));
            color = getTextureValue(laneSection.centerLane.rightLineProperty.LineColor);
            LineColor.Add(rightMaxy, new Vec3f(color, 0, 0));
            //write texture index for all lanes
            for (int i = 0; i < tempWidthsLeft.Count; i++)
            {
                leftMaxy += tempWidthsLeft[i];
                widths.Add(leftMaxy);
                int index = leftTextIndex[i];
                Vec3f tempIndex = new Vec3f((float)laneSection.lstLane[index].outerLineProperty.textureIndex.X, (float)laneSection.lstLane[index].outerLineProperty.textureIndex.Y, (float)laneSection.lstLane[index].outerLineProperty.width);

                TextureIndex.Add(leftMaxy, tempIndex);
                float outerLineScale = (float)(laneSection.lstLane[index].outerLineProperty.length);
                roadOuterLines = 0;
                if (laneSection.lstLane[index].outerLineProperty.additionalOuterLineProperty != null)
                {
                    roadOuterLines = 1.0f;
                }
                //outer lines
                TextureScale.Add(leftMaxy, new Vec3f(outerLineScale, roadOuterLines, (float)laneSection.lstLane[index].outerLineProperty.textureRotation));
                color = getTextureValue(laneSection.lstLane[index].outerLineProperty.LineColor);
                LineColor.Add(leftMaxy, new Vec3f(color, 0, 0));
            }
            // Right lanes are walked from the end of their ascending order, so the index nearest
            // 0, say -1, is placed next to the center and -2 further out; each width is subtracted
            // from the lower edge.
            for (int i = tempWidthsRight.Count - 1; i >= 0; i--)
            {
                rightMaxy -= tempWidthsRight[i];
                widths.Add(rightMaxy);
                int index = rightTextIndex[i];
                Vec3f tempIndex = new Vec3f((float)laneSection.lstLane[index].outerLineProperty.textureIndex.X, (float)laneSection.lstLane[index].outerLineProperty.textureIndex.Y, (float)laneSection.lstLane[index].outerLineProperty.width);
                TextureIndex.Add(rightMaxy, tempIndex);
                float outerlinescale = (float)(laneSection.lstLane[index].outerLineProperty.length);
                roadOuterLines = 0;
                if (laneSection.lstLane[index].outerLineProperty.additionalOuterLineProperty != null)
                {
                    roadOuterLines = 1.0f;
                }
                TextureScale.Add(rightMaxy, new Vec3f(outerlinescale, roadOuterLines, (float)laneSection.lstLane[index].outerLineProperty.textureRotation));
                color = getTextureValue(laneSection.lstLane[index].outerLineProperty.LineColor);
                LineColor.Add(rightMaxy, new Vec3f(color, 0, 0));


            }

            // A border width of 0 is replaced by 0.1, so the outermost boundaries never coincide
            // with the outer lane lines and their dictionary keys stay distinct.
            if (laneSection.Leftborderwidth == 0)
            {
                laneSection.Leftborderwidth = 0.1;
            }
            if (laneSection.Rightborderwidth == 0)
            {
                laneSection.Rightborderwidth = 0.1;
            }
            leftMaxy += laneSection.Leftborderwidth;

            //add border lane widths at the end
            widths.Add(leftMaxy);
            // Border boundaries carry texture index (-1, -1) with line width 0, scale (1, 0, 0)
            // and color code 0.
            TextureIndex.Add(leftMaxy, new Vec3f(-1, -1, 0));
            TextureScale.Add(leftMaxy, new Vec3f(1, 0, 0));
            LineColor.Add(leftMaxy, new Vec3f(0, 0, 0));
            rightMaxy -= laneSection.Rightborderwidth;

            widths.Add(rightMaxy);
            TextureIndex.Add(rightMaxy, new Vec3f(-1, -1, 0));
            TextureScale.Add(rightMaxy, new Vec3f(1, 0, 0));
            LineColor.Add(rightMaxy, new Vec3f(0, 0, 0));

            // Sorting puts the offsets in ascending order, rightmost border first and leftmost
            // border last; the three data lists are then rebuilt in that order by dictionary
            // lookup.
            widths.Sort();
            LIndex.Sort();
            for (int i = 0; i < widths.Count; i++)
            {
                Tindex.Add(TextureIndex[widths[i]]);
                TScale.Add(TextureScale[widths[i]]);
                LTextColor.Add(LineColor[widths[i]]);
            }

        }

        /// <summary>
        /// Add Height to the reference line.
        /// </summary>
        /// <param name="RefLineFinal"></param>
        private void AddHeights(ref List<Vec3> RefLineFinal)
        {
            // Validates transition lengths, lets the heights manager turn the merged points into
            // roadData.points, and replaces the static LaneSection.ReferenceLine with them.
            // Plot.Tollerance is static, so the 0.5 set here applies until another stage sets its
            // own value. initialHeight takes the first result point's z.
            Plot roadData = new Plot();
            m_HeightsManager.ValidateTransitionLength();
            m_HeightsManager.Calculate(ref RefLineFinal, ref roadData.points);
            LaneSection.ReferenceLine.Clear();
            Plot.Tollerance = 0.5;
            roadData.AppendPointsTo(ref LaneSection.ReferenceLine);
            initialHeight = roadData.points[0].z;
            return;
        }

        private void AddBatter(ref List<Vec3> plainRefLine, ref List<Vec3> batterRefLine, ref List<double> battersvalues)
        {
            // Walks the plain reference line, summing planar distances into s1. Each time s1
            // passes the cumulative end of a batter section, it inserts two points, one at that
            // section end and one 0.6 further, with their distances in battersvalues. The last
            // listed section gets no points, and listBatter must hold at least one entry.
            int j = 0;
            double s1 = 0;
            double preX = plainRefLine[0].x;
            double preY = plainRefLine[0].y;
            double prevs = 0;
            double batterlength = listBatter[j].length;

            for (int i = 1; i < plainRefLine.Count; i++)
            {
                double deltaX = preX - plainRefLine[i].x;
                double deltaY = preY - plainRefLine[i].y;
                s1 += System.Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
                while (s1 > batterlength)
                {
                    if (j >= (listBatter.Count - 1))
                    {
                        break;
                    }
                    // Linear interpolation between the previous point (at prevs) and the current
                    // one (at s1); e.g. prevs 10, s1 14 and a section end at 12 give xs2 = 2 and
                    // xs3 = 2, the midpoint.
                    double xs2 = batterlength - prevs;
                    double xs3 = s1 - batterlength;
                    double xnew = ((xs2) * plainRefLine[i].x + (xs3) * preX) / (xs2 + xs3);
                    double ynew = ((xs2) * plainRefLine[i].y + (xs3) * preY) / (xs2 + xs3);
                    batterRefLine.Add(new Vec3(xnew, ynew));
                    battersvalues.Add(batterlength);
                    xs2 = batterlength + 0.6 - prevs;
                    xs3 = s1 - batterlength - 0.6;
                    xnew = ((xs2) * plainRefLine[i].x + (xs3) * preX) / (xs2 + xs3);
                    ynew = ((xs2) * plainRefLine[i].y + (xs3) * preY) / (xs2 + xs3);
                    batterRefLine.Add(new Vec3(xnew, ynew));
                    battersvalues.Add(batterlength + 0.6);
                    // The second point becomes the new interpolation start, so a further section
                    // end within the same step is measured from it.
                    prevs = batterlength + 0.6;

                    preX = xnew;
                    preY = ynew;
                    j++;
                    batterlength = batterlength + listBatter[j].length;
                }

                prevs = s1;
                preX = plainRefLine[i].x;
                preY = plainRefLine[i].y;
            }
           
        }

        private void AddSlopes(ref List<Vec3> plainRefLine, ref List<Vec3> slopeRefLine, ref List<double> slopes, ref List<char> slopePoints)
        {
            // With fewer than two points nothing is added.
            if (plainRefLine.Count < 2)
            {
                return;
            }
            // InsertSlopePoints writes the line with slope points inserted into slopeRefLine and
            // flags into slopePoints; OptimizeReferenceLine reads one flag per slopeRefLine point
            // and always keeps points flagged 'S'.
            m_SlopeManager.InsertSlopePoints(ref plainRefLine, ref slopeRefLine, ref m_SlopeManager, ref slopePoints);


            Vec3 p1 = slopeRefLine[0];
            Vec3 p2 = slopeRefLine[1];
            double deltaS = 0;
            // One elevation angle is added per point, which keeps slopes index-aligned with
            // slopeRefLine for the thinning step.
            for (int i = 0; i < slopeRefLine.Count; i++)
            {
                Vec3 p3 = slopeRefLine[i];

                double theta = m_SlopeManager.GetElevationAngle(ref deltaS, p1, p2);

                slopes.Add(theta);
                p1 = p2;
                p2 = p3;
            }
        }

        private void OptimizeReferenceLine(ref List<Vec3> plainRefLine, ref List<char> segmentEndPoints)
        {
            // Thins the plain reference line, merges it with slope and batter points and applies
            // heights. Every point is keyed by its distance from the start. Kept heading points go
            // in first, then thinned slope points and batter points only where that distance is
            // new, and the sorted merge goes to AddHeights. The caller's plainRefLine and
            // segmentEndPoints are cleared along the way, so the result is available only through
            // LaneSection.ReferenceLine.
            double preAngle = 0;
            double s1 = 0;
            double prevslope = 0;
            List<double> plainS = new List<double>(); 
            List<Vec3> heightPoints = new List<Vec3>();
            List<Vec3> heightoptimizePoints = new List<Vec3>();
            List<double> heightoptimizePoints_S = new List<double>();
            Dictionary<double, Vec3> heightsDbase = new Dictionary<double, Vec3>();
            Dictionary<double, Vec3> slopeDbase = new Dictionary<double, Vec3>();
            List<Vec3> slopedReferenceLine = new List<Vec3>();
            List<double> slopedReferenceLine_S = new List<double>();
            List<char> slopedReferenceLine_Flag = new List<char>();
            List<Vec3> slopedoptimizedReferenceLine = new List<Vec3>();
            List<double> slopedoptimizedReferenceLine_S = new List<double>();
            List<Vec3> batterReferenceLine = new List<Vec3>();
            List<double> batterReferenceLine_S = new List<double>();

            plainS.Add(0);
            // plainS[i] is the running distance to point i, built by Plot.GetS from the point
            // carried in tempPoint.
            Vec3 tempPoint = plainRefLine[0].Clone();
            for (int i = 1; i < plainRefLine.Count; i++)
            {
                Plot.GetS(ref tempPoint, ref plainRefLine, i, ref s1);
                plainS.Add(s1);
            }

            // The z of each plain reference-line point is treated here as a heading in radians.
            preAngle = plainRefLine[0].z;
            heightPoints.Add(plainRefLine[0].Clone());
            heightoptimizePoints_S.Add(plainS[0]);
            // A point is kept when its heading differs from the last kept one by at least
            // mHeadingSample degrees, or when segmentEndPoints flags it 'T'; the first point is
            // always kept.
            for (int i = 1; i < plainRefLine.Count; i++)
            {
                if (System.Math.Abs(plainRefLine[i].z - preAngle) < RoadSegment.mHeadingSample * System.Math.PI / 180)
                {
                    if (segmentEndPoints[i] == 'T')
                    {
                        preAngle = plainRefLine[i].z;
                        heightPoints.Add(plainRefLine[i].Clone());
                        heightoptimizePoints_S.Add(plainS[i]);
                    }
                }
                else
                {
                    preAngle = plainRefLine[i].z;
                    heightPoints.Add(plainRefLine[i].Clone());
                    heightoptimizePoints_S.Add(plainS[i]);

                }
            }
            segmentEndPoints.Clear();
            // The last point is always appended; if it was already kept, its distance repeats and
            // the next loop skips it.
            heightPoints.Add(plainRefLine[plainRefLine.Count - 1].Clone());
            heightoptimizePoints_S.Add(plainS[plainS.Count - 1]);

            heightsDbase.Add(0, heightPoints[0].Clone());
            s1 = 0;
            double tempS = 0;
            // Points whose distance equals the previously stored one, or is 0 like the first
            // point's, are skipped through tempS, so Dictionary.Add never gets a repeated key from
            // this loop.
            for (int i = 1; i < heightPoints.Count; i++)
            {
                s1 = heightoptimizePoints_S[i];
                if (tempS != s1)
                {


                    heightsDbase.Add(heightoptimizePoints_S[i], heightPoints[i].Clone());

                    tempS = s1;
                }
            }
            heightPoints.Clear();
            heightoptimizePoints_S.Clear();

            // Batter points are taken from the plain line before it is cleared below.
            AddBatter(ref plainRefLine, ref batterReferenceLine, ref batterReferenceLine_S);

            // SLopes
            AddSlopes(ref plainRefLine, ref slopedReferenceLine, ref slopedReferenceLine_S, ref slopedReferenceLine_Flag);
            // From here the caller's reference line list is empty, and plainS is reused for
            // distances along the slope line.
            plainRefLine.Clear();
            plainS.Clear();
            plainS.Add(0);
            s1 = 0;
            tempS = 0;
            tempPoint = slopedReferenceLine[0].Clone();
            for (int i = 1; i < slopedReferenceLine.Count; i++)
            {
                Plot.GetS(ref tempPoint, ref slopedReferenceLine, i, ref s1);
                plainS.Add(s1);
            }

            // Same thinning as for headings, now on the slope angle against mSlopeSample degrees,
            // with 'S' flags forcing a point in.
            prevslope = slopedReferenceLine_S[0];
            slopedoptimizedReferenceLine.Add(slopedReferenceLine[0].Clone());
            slopedoptimizedReferenceLine_S.Add(plainS[0]);
            for (int i = 1; i < slopedReferenceLine.Count; i++)
            {
                if (System.Math.Abs(slopedReferenceLine_S[i] - prevslope) < RoadSegment.mSlopeSample * System.Math.PI / 180)
                {
                    if (slopedReferenceLine_Flag[i] == 'S')
                    {
                        prevslope = slopedReferenceLine_S[i];
                        slopedoptimizedReferenceLine.Add(slopedReferenceLine[i].Clone());
                        slopedoptimizedReferenceLine_S.Add(plainS[i]);
                    }
                }
                else
                {
                    prevslope = slopedReferenceLine_S[i];
                    slopedoptimizedReferenceLine.Add(slopedReferenceLine[i].Clone());
                    slopedoptimizedReferenceLine_S.Add(plainS[i]);
                }
            }

            // The last slope point is always appended; a repeated distance is skipped when
            // building slopeDbase.
            slopedoptimizedReferenceLine.Add(slopedReferenceLine[slopedReferenceLine.Count - 1].Clone());
            slopedoptimizedReferenceLine_S.Add(plainS[plainS.Count - 1]);

            plainS.Clear();
            slopedReferenceLine.Clear();
            slopedReferenceLine_S.Clear();
            slopedReferenceLine_Flag.Clear();
            slopeDbase.Add(0, slopedoptimizedReferenceLine[0].Clone());
            s1 = 0;
            tempS = 0;
            for (int i = 1; i < slopedoptimizedReferenceLine.Count; i++)
            {
                s1 = slopedoptimizedReferenceLine_S[i];
                if (tempS != s1)
                {

                    slopeDbase.Add(slopedoptimizedReferenceLine_S[i], slopedoptimizedReferenceLine[i].Clone());
                    tempS = s1;
                }
            }

            slopedoptimizedReferenceLine.Clear();
            slopedoptimizedReferenceLine_S.Clear();

            //NOTE: as key of dictionary is distance from start address,
            //here, lower index will have lower value of key, and
            //higher index will have higher value of key
            //so, based on the value of key, all points will me added in the ascending order tow ads end point

            //Insert all points from slopeDbase, only if the similar key does not exist in heightsDbase, so no points are replaced
            foreach (KeyValuePair<double, Vec3> entry in slopeDbase)
            {
                if (!heightsDbase.ContainsKey(entry.Key))
                {
                    heightsDbase.Add(entry.Key, entry.Value);
                }
            }

            // Batter points are merged last and only at new distances, so at an equal distance a
            // heading or slope point wins.
            for (int i = 0; i < batterReferenceLine_S.Count; i++)
            {
                if (!heightsDbase.ContainsKey(batterReferenceLine_S[i]))
                {
                    heightsDbase.Add(batterReferenceLine_S[i], batterReferenceLine[i]);
                }
            }


            // Dictionary enumeration order is not defined by key, so the keys are sorted to
            // rebuild the merged line in distance order.
            List<double> keys = new List<double>(heightsDbase.Keys);
            keys.Sort();

            foreach (double key in keys)
            {
                Vec3 value = heightsDbase[key];
                heightoptimizePoints.Add(value.Clone());
            }

            heightsDbase.Clear();
            slopeDbase.Clear();
            // AddHeights replaces LaneSection.ReferenceLine with the height-adjusted merged line
            // and sets initialHeight.
            AddHeights(ref heightoptimizePoints);
            heightoptimizePoints.Clear();
            
            
        }



        /// <summary>
        /// loads already created road,
        /// directly poplutes the reference lne and lanesecitons from the relevant files
        /// </summary>
        /// <param name="xmlfile"></param>
        public bool GenerateRoadGeometry(string xmlfile)
        {
            // Resets this road's lane sections and segments and the static reference line and Plot
            // buffers, so a new file starts from empty shared state.
            m_vpLaneSections.Clear();
            if (lstSegments != null)
            {
                lstSegments.Clear();
            }
            LaneSection.ReferenceLine.Clear();
            Plot.SValues.Clear();
            Plot.PreciseRefLine.Clear();

            parseXml(xmlfile);

            List<Vec3> referenceLine = new List<Vec3>();
            RoadSegment rs = new RoadSegment();
            Vec3 InitialPoints = new Vec3();
            List<char> segmentEndPoints = new List<char>();

            // Start position and tangent strings are parsed with the invariant culture, so a dot
            // is the decimal separator whatever the machine locale; the tangent is in degrees.
            InitialPoints.x = Convert.ToDouble(objStartParameterParsed.X, System.Globalization.CultureInfo.InvariantCulture);
            InitialPoints.y = Convert.ToDouble(objStartParameterParsed.Y, System.Globalization.CultureInfo.InvariantCulture);
            InitialPoints.z = initialHeight;
            double heading = Convert.ToDouble(objStartParameterParsed.Tangent, System.Globalization.CultureInfo.InvariantCulture);
            heading = osg.osg.DegreesToRadians(heading);
            Vec3 P0 = new Vec3(InitialPoints.x, InitialPoints.y, InitialPoints.z);
            double currentheading = heading;
            double deltas = 0;
            double totalLength = 0;
            double length = 0;
            //write initial heaing unit into the static variable for future heaidng correction.
            LaneSection.InitialHeading = heading;
            referenceLine.Add(P0);
            // segmentEndPoints holds one flag per reference-line point; '_' marks the start point,
            // and the segment builders add flags for the points they append.
            segmentEndPoints.Add('_');
            // Each segment appends points from P0 at currentheading; afterwards P0 moves to the
            // last appended point and the heading advances by deltas radians.
            for (int i = 0; i < lstSegments.Count; i++)
            {
                if (lstSegments[i].type.Equals("Straight"))
                {
                    // A straight keeps the heading and resets the carried curvature to 0.
                    length = lstSegments[i].length;

                    rs.AddLine(currentheading, ref P0, length, ref referenceLine, ref segmentEndPoints);

                    deltas = 0;

                    prevCurvature = 0;

                }
                else if (lstSegments[i].type.Equals("Circular"))
                {
                    double arcLength = lstSegments[i].length;
                    length = arcLength;
                    double radius = lstSegments[i].radius;

                    rs.AddCircularArc(currentheading, ref P0, arcLength, radius, ref referenceLine, ref segmentEndPoints);

                    prevCurvature = 1 / radius;

                    // An arc of length L on radius R turns the heading by L/R radians; e.g. 50 m
                    // on radius 100 adds 0.5 rad, and a negative radius turns the other way.
                    deltas = arcLength / radius;

                }
                else if (lstSegments[i].type.Equals("Clothoid"))
                {
                    double length_c = lstSegments[i].length;
                    length = length_c;
                    double prevCurv = prevCurvature;

                    double currentCurv = 0;
                    double curvRad = lstSegments[i].radius;
                    bool linearClothoid = false;

                    double headingChange = 0;

                    // A radius string of INF means the clothoid ends at zero curvature; otherwise
                    // its end curvature is 1/radius.
                    if (!lstSegments[i].sradius.Equals("INF"))
                    {
                        currentCurv = 1 / lstSegments[i].radius;
                        linearClothoid = false;
                    }
                    else
                    {
                        linearClothoid = true;
                    }

                    // With equal start and end curvature the clothoid degenerates: a line when
                    // both are zero in the INF case, otherwise an arc on this segment's radius.
                    if (prevCurv == currentCurv)
                    {
                        if (linearClothoid)
                        {
                            rs.AddLine(currentheading, ref P0, length_c, ref referenceLine, ref segmentEndPoints);
                            deltas = 0;
                            prevCurvature = 0;
                        }
                        else
                        {
                            rs.AddCircularArc(currentheading, ref P0, length_c, curvRad, ref referenceLine, ref segmentEndPoints);
                            deltas = length_c / curvRad;
                            prevCurvature = 1 / curvRad;
                        }
                    }
                    else
                    {
                        // AddClothoid reports the heading change it produced, which becomes
                        // deltas, and the end curvature carries over to the next segment.
                        rs.AddClothoid(currentheading, ref P0, length_c, prevCurv, currentCurv, ref headingChange, ref referenceLine, ref segmentEndPoints);
                        deltas = headingChange;
                        prevCurvature = currentCurv;
                    }
                }
                else if (lstSegments[i].type.Equals("Spline"))
                {
                    // The spline's heading change is the third component of relativeEndVector,
                    // converted from degrees; only x and y of the A to D coefficients are passed
                    // to AddSpline.
                    double angle = lstSegments[i].relativeEndVector.ElementAt(2);
                    double length_s = lstSegments[i].length;
                    length = length_s;
                    deltas = angle * System.Math.PI / 180.0;

                    double ax, ay, bx, by, cx, cy, dx, dy;
                    SceneGenerator.Math.Vec3[] ABCD = new SceneGenerator.Math.Vec3[4];

                    ax = lstSegments[i].A.ElementAt(0);
                    ay = lstSegments[i].A.ElementAt(1);

                    bx = lstSegments[i].B.ElementAt(0);
                    by = lstSegments[i].B.ElementAt(1);

                    cx = lstSegments[i].C.ElementAt(0);
                    cy = lstSegments[i].C.ElementAt(1);

                    dx = lstSegments[i].D.ElementAt(0);
                    dy = lstSegments[i].D.ElementAt(1);

                    ABCD[0] = new SceneGenerator.Math.Vec3(ax, ay);
                    ABCD[1] = new SceneGenerator.Math.Vec3(bx, by);
                    ABCD[2] = new SceneGenerator.Math.Vec3(cx, cy);
                    ABCD[3] = new SceneGenerator.Math.Vec3(dx, dy);

                    rs.AddSpline(currentheading, ref P0, length_s, ref ABCD, ref referenceLine, ref segmentEndPoints);

                    prevCurvature = 0;
                }
                P0 = referenceLine[referenceLine.Count - 1];
                currentheading += deltas;
                deltas = 0;
                // totalLength sums all segment lengths and is compared with the lane sections'
                // running total below.
                totalLength += length;
            }

            // Thins and merges the line, applies heights and stores the result in
            // LaneSection.ReferenceLine; referenceLine itself is emptied by this call.
            OptimizeReferenceLine(ref referenceLine, ref segmentEndPoints);

            // Merge a very short last lane section into the previous one
            if (lstLaneSection[lstLaneSection.Count - 1].length <= 0.5)
            {
                // The merge needs at least two lane sections.
                lstLaneSection[lstLaneSection.Count - 2].length += lstLaneSection[lstLaneSection.Count - 1].length;
                lstLaneSection.RemoveAt(lstLaneSection.Count - 1);
            }

            // Lane generation restarts from the start point with the height found by AddHeights.
            P0 = InitialPoints.Clone();
            P0.z = initialHeight;

            currentheading = heading;

            // iterate over all lane sections to get their lengths and add to road length,
            // so as to get perfect tolerance
            LaneSection previousLaneSection = null;
            // index is threaded through GenerateLanes, which returns the value for the next
            // section.
            int index = 1;
            double accumulatedLength = 0;
            double totalSectionLength = 0;
            LaneSection currentLaneSection = null;
            for (int ls = 0; ls < lstLaneSection.Count; ls++)
            {
                LaneSection laneSection = new LaneSection();
                if (currentLaneSection != null)
                {
                    // Each new section gets the previous section's Lanes as PrevLanes.
                    laneSection.PrevLanes = currentLaneSection.Lanes;
                }
                currentLaneSection = laneSection;
                m_vpLaneSections.Add(currentLaneSection);

                List<double> widths = new List<double>();
                List<Vec3f> Tindex = new List<Vec3f>();
                List<Vec3f> Tscale = new List<Vec3f>();
                List<int> LaneIndex = new List<int>();
                List<Vec3f> LineColor = new List<Vec3f>();

                double totalLaneWidths = 0;

                // Fills the offset list and the matching texture index, scale, lane index and
                // color lists for this section.
                CalculateLaneWidths(lstLaneSection[ls], ref widths, ref Tindex, ref Tscale, ref LaneIndex, ref LineColor);

                m_vpLaneSections[ls].ListLaneIndex = new List<int>(LaneIndex);
                m_vpLaneSections[ls].Length = lstLaneSection[ls].length;
                m_vpLaneSections[ls].TransitionLength = lstLaneSection[ls].transitionLength;
                m_vpLaneSections[ls].lanesectionoffset = lstLaneSection[ls].offsetReferenceLine;

                //accumulated lane section length
                totalSectionLength += m_vpLaneSections[ls].Length;
                // The first section has nothing to blend from, so its transition is forced to 0,
                // with a message when it had one.
                if(ls == 0 && m_vpLaneSections[0].TransitionLength != 0)
                {
                    m_vpLaneSections[0].TransitionLength = 0.0;
                    torneTec.MotionDesk.RoadPlugin.Messages.MessageManager.Instance.Submit(new torneTec.Messages.IDS_FIRSTLANESECTIONTRANSITIONLENGTH_ISSUE());
                }
                //writing all lanes widths, texture index and texture scale
                for (int w = 0; w < widths.Count; w++)
                {

                    m_vpLaneSections[ls].AddLane(widths[w], Tindex[w], Tscale[w], LineColor[w]);

                    // LaneSectionWidth is the sum of absolute boundary offsets, not the distance
                    // between the outermost ones; e.g. offsets -3.7, -0.1, 0.1 and 3.7 give 7.6.
                    if (widths[w] > 0)
                    {
                        totalLaneWidths = totalLaneWidths + widths[w];
                    }
                    else
                    {
                        totalLaneWidths += (-1 * widths[w]);
                    }

                }
                m_vpLaneSections[ls].LaneSectionWidth = totalLaneWidths;
                //writing all lanes drwaing points int road
                index = m_vpLaneSections[ls].GenerateLanes(ref previousLaneSection, ref P0, index, ref m_SlopeManager, (accumulatedLength + m_vpLaneSections[ls].TransitionLength), m_BumpsManager);
                previousLaneSection = m_vpLaneSections[ls];

                //incrementing overall road length for next lane sections
                accumulatedLength += m_vpLaneSections[ls].Length + m_vpLaneSections[ls].TransitionLength;

                // Sections after the point where section lengths exactly equal the segment total
                // are skipped; the comparison is exact, so rounding can carry the loop to the last
                // section.
                if (totalSectionLength == totalLength)
                {
                    break;
                }
            }

            // Batter plots are built from the slope manager and batter list once all lane sections
            // exist; closeRoad then edits them.
            LaneSection.GenerateBatterPlots(ref m_SlopeManager, ref listBatter);

                if (roadclosed == true)
                {
                    closeRoad();
                }
            
            return true;
        }

        private void closeRoad()
        {
            // p10 and p11 are the first points of batter plots 0 and 3, p20 and p21 those of plots
            // 1 and 2, so at least four batter plots are needed.
            Vec3 p10 = new Vec3(LaneSection.BatterPlots[0].points[0].x, LaneSection.BatterPlots[0].points[0].y, LaneSection.BatterPlots[0].points[0].z);
            Vec3 p20 = new Vec3(LaneSection.BatterPlots[1].points[0].x, LaneSection.BatterPlots[1].points[0].y, LaneSection.BatterPlots[1].points[0].z);
            Vec3 p21 = new Vec3(LaneSection.BatterPlots[2].points[0].x, LaneSection.BatterPlots[2].points[0].y, LaneSection.BatterPlots[2].points[0].z);
            Vec3 p11 = new Vec3(LaneSection.BatterPlots[3].points[0].x, LaneSection.BatterPlots[3].points[0].y, LaneSection.BatterPlots[3].points[0].z);

            // lastIndex and beforeLastIndex come from plot 0 and are also used on plot 3, so both
            // plots need the same point count.
            int lastIndex = LaneSection.BatterPlots[0].points.Count - 1;
            int beforeLastIndex = LaneSection.BatterPlots[0].points.Count - 2;


            Vec3 p30 = new Vec3(LaneSection.BatterPlots[0].points[lastIndex].x, LaneSection.BatterPlots[0].points[lastIndex].y, LaneSection.BatterPlots[0].points[lastIndex].z);
            Vec3 p31 = new Vec3(LaneSection.BatterPlots[3].points[lastIndex].x, LaneSection.BatterPlots[3].points[lastIndex].y, LaneSection.BatterPlots[3].points[lastIndex].z);

            Vec3 p00 = new Vec3(LaneSection.BatterPlots[0].points[beforeLastIndex].x, LaneSection.BatterPlots[0].points[beforeLastIndex].y, LaneSection.BatterPlots[0].points[beforeLastIndex].z);
            Vec3 p01 = new Vec3(LaneSection.BatterPlots[3].points[beforeLastIndex].x, LaneSection.BatterPlots[3].points[beforeLastIndex].y, LaneSection.BatterPlots[3].points[beforeLastIndex].z);

            // The end points of plots 0 and 3 are moved to the point Vec3.Intersect returns for
            // the pair p10 to p11 and that plot's last segment.
            Vec3 temp11 = Vec3.Intersect(ref p10, ref p11, ref p01, ref p31);
            Vec3 temp01 = Vec3.Intersect(ref p10, ref p11, ref p00, ref p30);

            LaneSection.BatterPlots[0].points[lastIndex].x = temp01.x;
            LaneSection.BatterPlots[0].points[lastIndex].y = temp01.y;
            LaneSection.BatterPlots[0].points[lastIndex].z = temp01.z;

            LaneSection.BatterPlots[3].points[lastIndex].x = temp11.x;
            LaneSection.BatterPlots[3].points[lastIndex].y = temp11.y;
            LaneSection.BatterPlots[3].points[lastIndex].z = temp11.z;
            // With a single lane section, the ends of plots 0 and 3 and of every lane plot are
            // then set equal to their own first points, replacing the intersection just computed
            // for plots 0 and 3.
            if (lstLaneSection.Count == 1)
            {
                int lastIndex0 = LaneSection.BatterPlots[0].points.Count - 1;
                int lastIndex3 = LaneSection.BatterPlots[3].points.Count - 1;

                LaneSection.BatterPlots[0].points[lastIndex0].x = LaneSection.BatterPlots[0].points[0].x;
                LaneSection.BatterPlots[0].points[lastIndex0].y = LaneSection.BatterPlots[0].points[0].y;
                LaneSection.BatterPlots[0].points[lastIndex0].z = LaneSection.BatterPlots[0].points[0].z;

                LaneSection.BatterPlots[3].points[lastIndex3].x = LaneSection.BatterPlots[3].points[0].x;
                LaneSection.BatterPlots[3].points[lastIndex3].y = LaneSection.BatterPlots[3].points[0].y;
                LaneSection.BatterPlots[3].points[lastIndex3].z = LaneSection.BatterPlots[3].points[0].z;
                for (int j = 0; j < m_vpLaneSections[0].Plots.Count; j++)
                {
                    int a = m_vpLaneSections[0].Plots[j].points.Count - 1;
                    Vec3 p = m_vpLaneSections[0].Plots[j].points[0];
                    m_vpLaneSections[0].Plots[j].points[a].x = p.x;
                    m_vpLaneSections[0].Plots[j].points[a].y = p.y;
                    m_vpLaneSections[0].Plots[j].points[a].z = p.z;
                }

            }
            else
            {
                // With several sections, each lane plot of the last section has its end moved to
                // the point Vec3.Intersect returns for p20 to p21 and the plot's last segment.
                for (int j = 0; j < m_vpLaneSections[(lstLaneSection.Count - 1)].Plots.Count; j++)
                {
                    int n = m_vpLaneSections[(lstLaneSection.Count - 1)].Plots[j].Points.Count - 1;
                    Vec3 PP = m_vpLaneSections[(lstLaneSection.Count - 1)].Plots[j].Points[n];
                    Vec3 PP1 = m_vpLaneSections[(lstLaneSection.Count - 1)].Plots[j].Points[n - 1];
                    Vec3 p = Vec3.Intersect(ref p20, ref p21, ref PP, ref PP1);
                    m_vpLaneSections[(lstLaneSection.Count - 1)].Plots[j].Points[n].x = p.x;
                    m_vpLaneSections[(lstLaneSection.Count - 1)].Plots[j].Points[n].y = p.y;
                    m_vpLaneSections[(lstLaneSection.Count - 1)].Plots[j].Points[n].z = p.z;
                }
            }
        }

        public void GetBatterGeometry(ref Geode batterGeod, int LOD = 1)
        {

            // LaneSection fills the batter lists from its static batter plots for the given LOD;
            // vertices, normals and texture coordinates are read in parallel, and only x and y of
            // each texture coordinate are used.
            int index = 0;
            List<Vec3> batterVertices = new List<Vec3>();
            List<Vec3> batterNormals = new List<Vec3>();
            List<Vec3> batterTextCoords = new List<Vec3>();
            List<Vec3> batterCoordArray = new List<Vec3>();
            List<Vec3> batterColor = new List<Vec3>();
            LaneSection.AddBatterVertices_Normal_TextureCoord_Color(ref batterVertices, ref batterNormals, ref batterTextCoords, ref batterCoordArray, ref batterColor, LOD, ref index);

            for (int i = 0; i < batterVertices.Count; i++)
            {
                double x = batterVertices[i].x;
                double y = batterVertices[i].y;
                double z = batterVertices[i].z;
                Vec3d temp = new Vec3d(x, y, z);
                batterVtxArray.push_back(temp);


                x = batterTextCoords[i].x;
                y = batterTextCoords[i].y;
                z = batterTextCoords[i].z;
                Vec2d tempTexture = new Vec2d(x, y);
                batterTextCoordArray.push_back(tempTexture);


                x = batterNormals[i].x;
                y = batterNormals[i].y;
                z = batterNormals[i].z;
                Vec3d batterNrm = new Vec3d(x, y, z);
                batterNrmArray.push_back(batterNrm);
            }

            batterGeometry.setVertexArray(batterVtxArray);
            batterGeometry.setNormalArray(batterNrmArray);
            batterGeometry.setNormalBinding(Geometry.AttributeBinding.BindPerVertex);
               
            // A single overall color (0, 0, 0, 0) is bound, and all vertices form one TRIANGLES
            // primitive, so every three consecutive vertices make one triangle.
            Vec4f colorTemp = new Vec4f();
            colorTemp.set(0, 0, 0, 0);

            batterGeometry.setTexCoordArray(0, batterTextCoordArray);
            batterColorArray.push_back(colorTemp);
            batterGeometry.setColorArray(batterColorArray);
            batterGeometry.setColorBinding(Geometry.AttributeBinding.BindOverall);
            batterGeometry.addPrimitiveSet(new DrawArrays((uint)PrimitiveSet.Mode.TRIANGLES, 0, (int)batterVtxArray.size()));
            batterGeometry.setName("_batter_geometry");
            batterGeod.addDrawable(batterGeometry);
            batterVertices.Clear();
            batterNormals.Clear();
            batterTextCoords.Clear();
            batterCoordArray.Clear();
            batterColor.Clear();
        }
        public void GetGeometry(ref Geode roadGeod, ref Geode bumpGeod, ref Geode bumpbaseGeod, int LOD = 1)
        {
            // Collects per-vertex data from every lane section into parallel lists, adds bump and
            // bump-base meshes at LOD 1, packs per-vertex values into color and attribute arrays
            // and attaches the geometries to the given Geode objects.
            int index = 0;
            uint noOfVertices = 0;
            List<Vec3> vertices = new List<Vec3>();
            List<Vec3> normals = new List<Vec3>();
            List<Vec3> textcoords = new List<Vec3>();
            List<Vec3> textcoord1 = new List<Vec3>();
            List<Vec3> secColor = new List<Vec3>();
            double totalLength = 0;
            // Plot.Tollerance is static; 0.65 applies while lane sections generate vertex data,
            // 0.04 while bumps do.
            Plot.Tollerance = 0.65;
            for (int i = 0; i < m_vpLaneSections.Count; i++)
            {
                // index carries on from one section to the next; textcoords z, textcoord1 and
                // secColor entries are later packed into the color arrays.
                m_vpLaneSections[i].AddVertexData(ref vertices, ref normals, ref textcoords, ref textcoord1, ref secColor, LOD, ref index);
                totalLength += m_vpLaneSections[i].Length;
            }
            // The road vertex count is taken before the bumps manager, which receives vertices by
            // ref, runs; it becomes the road's draw count.
            noOfVertices = (uint)vertices.Count;
            List<uint> bumpbasevertices = new List<uint>();
            List<uint> primitivevertices = new List<uint>();
            RoadGeometryData geomdata = new RoadGeometryData();
            int numbOfBumpbaseVertices = 0;
            int numbOfBumpVertices = 0;

            List<Vec3> bumpVertices = new List<Vec3>();
            List<Vec3> bumpNormals = new List<Vec3>();
            List<Vec3> bumpTextureIndex = new List<Vec3>();
            List<Vec3> bumpRoadNormals = new List<Vec3>();
            List<Vec3> bumpColors = new List<Vec3>();

            if (LOD == 1)
            {
                Plot.Tollerance = 0.04;
                m_BumpsManager.AddVertexData(ref bumpVertices, ref vertices, ref bumpNormals, ref bumpTextureIndex, ref bumpRoadNormals, ref bumpColors, ref geomdata, ref m_SlopeManager, LOD);
                // primitivevertices starts with the road vertex count, and the entries
                // GetBumpBaseSize appends are used below as consecutive bump-base draw ranges;
                // GetBumpSize fills bumpbasevertices with the ranges drawn for the bump geometry.
                primitivevertices.Add(noOfVertices);

                m_BumpsManager.GetBumpBaseSize(ref primitivevertices);
                m_BumpsManager.GetBumpSize(ref bumpbasevertices);
                for (int i = 0; i < geomdata.vertexPool.Count; i++)
                {
                    double x = geomdata.vertexPool[i].x;
                    double y = geomdata.vertexPool[i].y;
                    double z = geomdata.vertexPool[i].z;
                    Vec3d tempvertices = new Vec3d(x, y, z);
                    bumpbaseVtxArray.push_back(tempvertices);

                    x = geomdata.normalPool[i].x;
                    y = geomdata.normalPool[i].y;
                    z = geomdata.normalPool[i].z;
                    Vec3d tempnormal = new Vec3d(x, y, z);
                    bumpbaseNrmArray.push_back(tempnormal);

                    x = geomdata.textCoordPool[i].x;
                    y = geomdata.textCoordPool[i].y;
                    Vec2d tempvtxCoord = new Vec2d(x, y);
                    bumpbaseTextCoordArray.push_back(tempvtxCoord);
                }
                bumpbaseColorArray.push_back(new Vec4f(0.0f, 0, 0.0f, 0.1f));
                bumpbaseGeometry.setVertexArray(bumpbaseVtxArray);
                bumpbaseGeometry.setTexCoordArray(0, bumpbaseTextCoordArray);
                bumpbaseGeometry.setNormalArray(bumpbaseNrmArray);
                bumpbaseGeometry.setNormalBinding(Geometry.AttributeBinding.BindPerVertex);
                // Sum(item => 1) is the element count.
                numbOfBumpbaseVertices = geomdata.vertexPool.Sum(item => 1);
                geomdata.vertexPool.Clear();
                geomdata.normalPool.Clear();
                geomdata.textCoordPool.Clear();
                geomdata.textCoord1Pool.Clear();
                geomdata.colorPool.Clear();
                for (int i = 0; i < bumpVertices.Count; i++)
                {
                    double x = bumpVertices[i].x;
                    double y = bumpVertices[i].y;
                    double z = bumpVertices[i].z;
                    Vec3d tempvtxArray = new Vec3d(x, y, z);
                    bumpVtxArray.push_back(tempvtxArray);

                    x = bumpNormals[i].x;
                    y = bumpNormals[i].y;
                    z = bumpNormals[i].z;
                    Vec3d tempnrmArray = new Vec3d(x, y, z);
                    bumpNrmArray.push_back(tempnrmArray);


                    x = bumpTextureIndex[i].x;
                    y = bumpTextureIndex[i].y;
                    Vec2d temptextCoordArray = new Vec2d(x, y);
                    bumpTextCoordArray.push_back(temptextCoordArray);
                }
                bumpGeometry.setVertexArray(bumpVtxArray);
                bumpGeometry.setTexCoordArray(0, bumpTextCoordArray);
                // bumpGeometry shares bumpbaseColorArray as one overall color (0, 0, 0, 0.1);
                // bumpbaseGeometry gets no color array.
                bumpGeometry.setColorArray(bumpbaseColorArray);
                bumpGeometry.setColorBinding(Geometry.AttributeBinding.BindOverall);
                bumpGeometry.setNormalArray(bumpNrmArray);
                bumpGeometry.setNormalBinding(Geometry.AttributeBinding.BindPerVertex);
                numbOfBumpVertices = bumpVertices.Sum(item1 => 1);
                bumpVertices.Clear();
                bumpNormals.Clear();
                bumpTextureIndex.Clear();
                bumpRoadNormals.Clear();
                bumpColors.Clear();
            }
            // AddTextCoordData yields texture indices that the loop below reads by vertex index,
            // as it does normals, textcoords, textcoord1 and secColor, so all these lists must be
            // as long as vertices.
            List<Vec3> textureIndex = new List<Vec3>();
            int LanesWidth = 0;
            for (int i = 0; i < m_vpLaneSections.Count; i++)
            {
                m_vpLaneSections[i].AddTextCoordData(ref textureIndex, ref LanesWidth, 1, LOD);
            }
            for (int i = 0; i < vertices.Count; i++)
            {
                double x = vertices[i].x;
                double y = vertices[i].y;
                double z = vertices[i].z;
                Vec3d tempVtcArray = new Vec3d(x, y, z);
                roadVtxArray.push_back(tempVtcArray);

                x = normals[i].x;
                y = normals[i].y;
                z = normals[i].z;
                Vec3d tempNrmArray = new Vec3d(x, y, z);
                roadNrmArray.push_back(tempNrmArray);

                x = textcoords[i].x;
                y = textcoords[i].y;
                z = textcoords[i].z;
                Vec2d tempTextureIndex = new Vec2d(x, y);
                roadTextCoordArray.push_back(tempTextureIndex);
                double width = textcoord1[i].x;
                y = textcoord1[i].y;
                double LaneID = textcoord1[i].z;

                // The primary color packs secColor x and y and the texture coordinate z, each
                // divided by 1000, with w fixed at 0.1; e.g. secColor (500, 250) gives 0.5 and
                // 0.25.
                float textscaleX = (float)secColor[i].x / 1000.0f;
                float textscaleY = (float)secColor[i].y / 1000.0f;
                float isLaneSection = (float)z / 1000.0f;
                float IsLine = 0.1f; // ith lane is a line or not
                roadColorArray.push_back(new Vec4f(textscaleX, textscaleY, isLaneSection, IsLine));

                // A width of 0 is stored as 1, so the packed width is never 0.
                if (width == 0)
                {
                    width = 1;
                }

                textscaleX = (float)x / 1000.0f;
                textscaleY = (float)LaneID / 1000.0f;
                isLaneSection = (float)width / 1000.0f;
                IsLine = 0.0f;
                if(secColor[i].z < 0)
                {
                    IsLine = 1.0f;
                }
                x = textureIndex[i].x;
                y = textureIndex[i].y;
                Vec2d texturesIndex = new Vec2d(x, y);
                roadTextCoord1Array.push_back(texturesIndex);

                // Attribute 4 ends up as (texture index x, lane id, width, texture index y), each
                // divided by 1000; e.g. index (3, 2), lane id 2 and width 0 give (0.003, 0.002,
                // 0.001, 0.002).
                textscaleX = (float)x/1000;
                IsLine = (float)y/1000;
                roadSecColorArray.push_back(new Vec4f(textscaleX, textscaleY, isLaneSection, IsLine));

            }
            roadGeometry.setVertexArray(roadVtxArray);
            roadGeometry.setNormalArray(roadNrmArray);
            roadGeometry.setNormalBinding(Geometry.AttributeBinding.BindPerVertex);
            roadGeometry.setTexCoordArray(0, roadTextCoordArray);
            roadGeometry.setColorArray(roadColorArray);
            roadGeometry.setColorBinding(Geometry.AttributeBinding.BindPerVertex);
            roadGeometry.setVertexAttribArray(4, roadSecColorArray);
            roadGeometry.setVertexAttribBinding(4, Geometry.AttributeBinding.BindPerVertex);
            roadGeometry.setNormalArray(roadNrmArray);
            roadGeometry.setNormalBinding(Geometry.AttributeBinding.BindPerVertex);

            index = 0;

            // Primitive sets are added only at LOD 1: the road draws its first
            // primitivevertices[0] vertices, later entries become back-to-back TRIANGLES ranges of
            // the bump-base geometry from vertex 0, and bumpbasevertices does the same for the
            // bump geometry.
            if (LOD == 1)
            {

                roadGeometry.addPrimitiveSet(new DrawArrays((uint)PrimitiveSet.Mode.TRIANGLES, index, (int)primitivevertices[0]));
                for (int i = 1; i < primitivevertices.Count; i++)
                {
                    bumpbaseGeometry.addPrimitiveSet(new DrawArrays((uint)PrimitiveSet.Mode.TRIANGLES, index, (int)primitivevertices[i]));
                    index += (int)primitivevertices[i];
                }
                index = 0;
                for (int i = 0; i < bumpbasevertices.Count; i++)
                {
                    bumpGeometry.addPrimitiveSet(new DrawArrays((uint)PrimitiveSet.Mode.TRIANGLES, index, (int)bumpbasevertices[i]));
                    index += (int)bumpbasevertices[i];
                }
            }

            roadGeometry.setName("_road_geometry");
            roadGeod.addDrawable(roadGeometry);
            // Bump geometry is attached only when bumps produced vertices, and bump-base geometry
            // only in that case and when it has vertices of its own.
            if (LOD == 1)
            {
                if (numbOfBumpVertices > 0)
                {
                    bumpGeod.addDrawable(bumpGeometry);
                    bumpGeometry.setName("_bump_geometry");
                    if (numbOfBumpbaseVertices > 0)
                    {
                        bumpbaseGeod.addDrawable(bumpbaseGeometry);
                        bumpbaseGeometry.setName("_bumpbase_geometry");
                    }
                }
            }
            vertices.Clear();
            normals.Clear();
            textcoords.Clear();
            textcoord1.Clear();
            secColor.Clear();

        }

        private Geometry conditionMapGeometry = new Geometry();
        private DrawArrays conditionMapDrawArray = new DrawArrays();
        private Vec3dArray conditionMapVtxArray = new Vec3dArray();
        private Vec3dArray conditionMapNrmArray = new Vec3dArray();
        private Vec2dArray conditionMapTextCoordArray = new Vec2dArray();
        private Vec4Array conditionMapColorArray = new Vec4Array();

        public void GetConditionMapGeometry(ref Geode ConditionMapGeod, int LOD = 1)
        {
            // All condition maps append to one shared RoadGeometryData, so their vertices form a
            // single geometry.
            RoadGeometryData geomdata = new RoadGeometryData();
            int index = 0;


            Plot.Tollerance = 0.04;

            for (int i = 0; i < m_vpConditionMaps.Count; i++)
            {
                m_vpConditionMaps[i].AddVertexData(ref geomdata, ref m_SlopeManager , LOD, 1);
            }

            for (int i = 0; i < geomdata.vertexPool.Count; i++)
            {
                double x = geomdata.vertexPool[i].x;
                double y = geomdata.vertexPool[i].y;
                double z = geomdata.vertexPool[i].z;
                Vec3d tempvertices = new Vec3d(x, y, z);
                conditionMapVtxArray.push_back(tempvertices);

                x = geomdata.normalPool[i].x;
                y = geomdata.normalPool[i].y;
                z = geomdata.normalPool[i].z;
                Vec3d tempnormal = new Vec3d(x, y, z);
                conditionMapNrmArray.push_back(tempnormal);

                x = geomdata.textCoordPool[i].x;
                y = geomdata.textCoordPool[i].y;
                Vec2d tempvtxCoord = new Vec2d(x, y);
                conditionMapTextCoordArray.push_back(tempvtxCoord);

                // The color carries colorPool x and y divided by 1000, with z 0 and w 0.2.
                double textScaleX = (geomdata.colorPool[i].x / 1000.0);
                double textScaleY = (geomdata.colorPool[i].y / 1000.0);

                conditionMapColorArray.push_back(new osg.Vec4f((float)textScaleX, (float)textScaleY, 0.0f, 0.2f));
            }

            conditionMapGeometry.setVertexArray(conditionMapVtxArray);
            conditionMapGeometry.setTexCoordArray(0, conditionMapTextCoordArray);
            conditionMapGeometry.setColorArray(conditionMapColorArray);
            conditionMapGeometry.setColorBinding(Geometry.AttributeBinding.BindPerVertex);
            conditionMapGeometry.setNormalArray(conditionMapNrmArray);
            conditionMapGeometry.setNormalBinding(Geometry.AttributeBinding.BindPerVertex);

            // vertexPool is cleared last because its count sizes the draw range below.
            geomdata.normalPool.Clear();
            geomdata.textCoordPool.Clear();
            geomdata.textCoord1Pool.Clear();
            geomdata.colorPool.Clear();
            index = 0;

            if (LOD == 1)
            {
                // Only at LOD 1 does the geometry get its TRIANGLES primitive over all vertices.
                conditionMapGeometry.addPrimitiveSet(new DrawArrays((uint)PrimitiveSet.Mode.TRIANGLES, index, geomdata.vertexPool.Count));
            }

            geomdata.vertexPool.Clear();
            // The name is the same one the road geometry uses.
            conditionMapGeometry.setName("_road_geometry");

            // The geometry is attached only when the XML listed surface maps.
            if (listSurfaceMap.Count > 0)
            {
                ConditionMapGeod.addDrawable(conditionMapGeometry);
            }

        }

        #endregion
    }
}

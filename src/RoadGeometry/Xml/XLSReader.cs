/*
 * Loads texture-atlas lookup tables from an XML file into two static lists and answers lookups
 * against them. readLineDataFromXML empties both lists, parses the file, then fills the line table
 * from the children of LinesGroup elements and the surface table from the children of
 * RoadSurfaceGroup elements. The get methods scan those lists in document order and return the
 * first match's atlas cell or rotation as text. The loader must therefore run before any lookup
 * can return something other than "".
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using SceneGenerator.Math;
using SceneGenerator.Geometries.Source;
namespace RoadGeometry.Xml
{
   public class XLSReader
    {
        #region  Local store
        /// <summary>
        /// Static, so one copy is shared by every caller. Document order decides which record wins
        /// when several match a lookup.
        /// </summary>
        public static List<LineData> atlasLineData = new List<LineData>();
        public static List<RoadData> atlasRoadSurfaceData = new List<RoadData>();
        #endregion

        #region Public Methods
        /// <summary>
        /// Both lists are emptied before the file is opened. If opening or parsing throws, the
        /// exception propagates and the tables stay empty rather than keeping their earlier
        /// contents.
        /// </summary>
        public static void readLineDataFromXML(string filename)
        {
            atlasLineData.Clear();
            atlasRoadSurfaceData.Clear();
            XDocument xDoc;
            XmlReaderSettings settings = new XmlReaderSettings();
            // DTD declarations are skipped instead of processed, and no resolver is set, so
            // loading fetches nothing the document refers to.
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;
            using (XmlReader reader = XmlReader.Create(filename, settings))
            {
                xDoc = XDocument.Load(reader);
            }
            if (xDoc != null)
            {
                // Each reader only appends, so these calls rely on the clears above to avoid
                // duplicate records.
                readLineData(xDoc);
                // Road surface details parsing
                readRoadSurfaceData(xDoc);
            }
        }

        /// <summary>
        /// Turns each child of every RoadSurfaceGroup, found at any depth, into one RoadData and
        /// appends it. Names are matched on their local part only, so namespace prefixes are
        /// ignored. This method does not clear the list itself, so calling it directly adds to what
        /// is already loaded.
        /// </summary>
        public static void readRoadSurfaceData(XDocument xdoc)
        {
            var vSurfaceData = from x in xdoc.Descendants()
                               where x.Name.LocalName == "RoadSurfaceGroup"
                               from XElement y in x.Elements()
                               select y;
            var roadSurfaceData = vSurfaceData.ToList<XElement>();
            foreach (var item in roadSurfaceData)
            {
                var surfaceProLine = from x in item.Elements()
                                     select x;
                RoadData tempRoadData = new RoadData();
                // Unknown child names are ignored, and a repeated name overwrites the earlier
                // value. Values are kept as raw text, not parsed.
                for (int count = 0; count < surfaceProLine.Count<XElement>(); count++)
                {
                    switch (surfaceProLine.ElementAt<XElement>(count).Name.LocalName)
                    {
                        case "Item":    tempRoadData.mRoadType = surfaceProLine.ElementAt<XElement>(count).Value; break;

                        case "SurfaceCondition":    tempRoadData.mRoadsurfaceCondition = surfaceProLine.ElementAt<XElement>(count).Value; break;

                        case "AtlasIndexRow":       tempRoadData.mRoadAtlasRowIndex = surfaceProLine.ElementAt<XElement>(count).Value; break;

                        case "AtlasIndexColumn":    tempRoadData.mRoadAtlasColumnIndex = surfaceProLine.ElementAt<XElement>(count).Value; break;

                        case "Rotatedeg":           tempRoadData.mRoadTextureRotation = surfaceProLine.ElementAt<XElement>(count).Value; break;

                        default: break;
                    }
                }
                // A record is added even when none of its children matched.
                atlasRoadSurfaceData.Add(tempRoadData);
            }
        }

        /// <summary>
        /// Same scheme for LinesGroup children, filling LineData. The rotation tag read here is
        /// Rotate, while the surface reader reads Rotatedeg.
        /// </summary>
        public static void readLineData(XDocument xdoc)
        {
            var vLineData = from x in xdoc.Descendants()
                            where x.Name.LocalName == "LinesGroup"
                            from XElement y in x.Elements()
                            select y;
            var lineData = vLineData.ToList<XElement>();
            foreach (var item in lineData)
            {
                var lineColumnData = from x in item.Elements()
                                     select x;
                LineData tempLineData = new LineData();
                for (int i = 0; i < lineColumnData.Count<XElement>(); i++)
                {
                    switch (lineColumnData.ElementAt<XElement>(i).Name.LocalName)
                    {
                        case "LineType":               tempLineData.mLineType = lineColumnData.ElementAt<XElement>(i).Value;              break;

                        case "LineDistanceRatio":      tempLineData.mLineDistanceRation = lineColumnData.ElementAt<XElement>(i).Value;    break;

                        case "AtlasIndexRow":          tempLineData.mLineAtlasRowIndex = lineColumnData.ElementAt<XElement>(i).Value;     break;

                        case "AtlasIndexColumn":       tempLineData.mLineAtlasColumnIndex = lineColumnData.ElementAt<XElement>(i).Value;  break;

                        case "Rotate":                 tempLineData.mLineTextureRotation = lineColumnData.ElementAt<XElement>(i).Value;   break;

                        default: break;
                    }
                }
                atlasLineData.Add(tempLineData);
            }
        }

        /// <summary>
        /// Only Linetype and LineDistanceratio are compared; the other four parameters are never
        /// read. A match on row 2, column 5 yields "2.5"; no match yields "".
        /// </summary>
        public static string getTextureIndex(string Group, string Item, string Color, string Linecolor, string Linetype, string LineDistanceratio)
        {
            string result = "";
            try
            {
                foreach (var item in atlasLineData)
                {
                    // string.Equals compares ordinally and case-sensitively, so "Solid" and
                    // "solid" do not match.
                    if (string.Equals(item.mLineType, Linetype) && string.Equals(item.mLineDistanceRation, LineDistanceratio))
                    {
                        result = item.mLineAtlasRowIndex + "." + item.mLineAtlasColumnIndex;
                        break;
                    }
                }
                
            }
            catch (Exception)
            {

            }

            return result;
        }

        /// <summary>
        /// Same first-match scan as getTextureIndex, returning the rotation text unchanged. Any
        /// exception is swallowed and result is returned as it stood.
        /// </summary>
        public static string getTextureRotation(string Group, string Item, string Color, string Linecolor, string Linetype, string LineDistanceratio)
        {
            string result = "";
            try
            {
                foreach (var item in atlasLineData)
                {
                    if (string.Equals(item.mLineType, Linetype) && string.Equals(item.mLineDistanceRation, LineDistanceratio))
                    {
                        result = item.mLineTextureRotation;
                        break;
                    }
                }
            }
            catch (Exception)
            {

            }

            return result;
        }

        /// <summary>
        /// Matches on surface condition alone; Item is not compared, so the earlier of two records
        /// with the same condition wins.
        /// </summary>
        public static string getRoadSurfaceTextureIndex(string Item, string RoadsurfaceCondition)
        {
            string result = "";

            try
            {
                foreach (var item in atlasRoadSurfaceData)
                {
                    if (string.Equals(item.mRoadsurfaceCondition, RoadsurfaceCondition))
                    {
                        result = item.mRoadAtlasRowIndex + "." + item.mRoadAtlasColumnIndex;
                        break;
                    }
                }
            }
            catch (Exception)
            {

            }

            return result;
        }
        #endregion
    }
}

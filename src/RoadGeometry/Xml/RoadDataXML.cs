/*
 * Two plain structs hold line-marking and road-surface attributes as raw strings (type, atlas row
 * and column, texture rotation), with no parsing or checks here.
 */
using System;
using RoadGeometry.Xml;

namespace RoadGeometry.Xml
{
    public struct LineData
    {
        public String mLineType;
        public String mLineDistanceRation;
        public String mLineAtlasRowIndex;
        public String mLineAtlasColumnIndex;
        public String mLineTextureRotation;
    }

    public struct RoadData
    {
        public String mRoadType;
        public String mRoadsurfaceCondition;
        public String mRoadAtlasRowIndex;
        public String mRoadAtlasColumnIndex;
        public String mRoadTextureRotation;
    }
}

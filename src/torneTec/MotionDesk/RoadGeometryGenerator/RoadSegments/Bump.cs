using System.Collections.Generic;
using SceneGenerator.Math;
using torneTec.MotionDesk.RoadGeometryGenerator.Math;

namespace torneTec.MotionDesk.RoadGeometryGenerator.RoadSegments
{
    /// <summary>
    /// A bump placed on the road. S is where it starts on the reference line, in metres; a Height
    /// of -1 marks a bump with negative heights, which also gets a recessed base surface.
    /// BumpSize and BumpBaseSize count the vertices AddVertexData added for the bump and its base.
    /// </summary>
    abstract class Bump
    {
        public double S;
        public double Height;
        public uint BumpSize;
        public uint BumpBaseSize;

        public abstract void AddVertexData(ref List<Vec3> vertexPool, ref List<Vec3> vertexPoolBase,
            ref List<Vec3> normalPool, ref List<Vec3> textCoordPool, ref List<Vec3> textCoord1Pool, ref List<Vec3> colorPool,
            // ReSharper disable once InconsistentNaming
            ref Road.RoadGeometryData bumpbasedata, ref SlopeManager slopeManager, ref int hint, int LOD = 1);
    }
}

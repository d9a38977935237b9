using SceneGenerator.Math;

namespace torneTec.MotionDesk.RoadGeometryGenerator.Math
{
    /// <summary>
    /// A surface-condition patch on the road: from s = x along the reference line over length,
    /// width wide around the lateral offset y, drawn with one cell of the condition atlas.
    /// </summary>
    public class ConditionMap
    {
        private double m_X;
        private double m_Y;
        private double m_Length;
        private double m_Width;
        private int m_TextureIndexX;
        private int m_TextureIndexY;

        public void AddConditionMap(double x, double y, double length, double width, int textureIndexX, int textureIndexY)
        {
            m_X = x;
            m_Y = y;
            m_Length = length;
            m_Width = width;
            m_TextureIndexX = textureIndexX;
            m_TextureIndexY = textureIndexY;
        }

        /// <summary>
        /// Walks the precise reference line from s = x over length and adds the quads between the
        /// patch's two edges, which follow the road's height and lateral slope.
        /// </summary>
        public void AddVertexData(ref Road.RoadGeometryData data, ref SlopeManager slopeManager, int LOD, int lineIndex)
        {
            int hint = 1;
            Vec3 start = Plot.GetPrecisePoint(m_X, ref hint);
            double heading = start.GetAngle(Plot.PreciseRefLine[hint + 1]);

            Plot centre = new Plot();
            centre.Clamp(ref start, heading, m_Length, ref Plot.PreciseRefLine, hint + 1, m_X);

            Plot right = new Plot();
            Plot left = new Plot();
            right.Clone(ref centre, m_Y - m_Width / 2, heading, m_X, ref slopeManager);
            left.Clone(ref centre, m_Y + m_Width / 2, heading, m_X, ref slopeManager);
            right.textX = left.textX = m_TextureIndexX;
            right.textY = left.textY = m_TextureIndexY;

            int numPoints = right.points.Count;
            int step = 1 << (LOD - 1);
            for (int j = 0; j < numPoints; j += step)
            {
                int end = System.Math.Min(j + step, numPoints - 1);
                if (j != end)
                    right.AddQuad(left, j, end, lineIndex, ref data.vertexPool, ref data.normalPool, ref data.textCoordPool, ref data.textCoord1Pool, ref data.colorPool);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using SceneGenerator.Math;
using torneTec.MotionDesk.RoadGeometryGenerator.RoadSegments;

namespace torneTec.MotionDesk.RoadGeometryGenerator.Math
{
    /// <summary>
    /// Holds the road's bumps in the order they were added and builds their geometry.
    /// </summary>
    public class BumpsManager
    {
        private List<Bump> m_vBumps = new List<Bump>();

        /// <summary>
        /// A bump from a height table: its s-values are the S table's values in order, its
        /// d-values the D table's values moved by the lateral offset y. The height table holds
        /// heightRows s-values of heightColumns d-values each.
        /// </summary>
        public void AddCustomBump(double x, double y, int sColumns, int sRows, double[,] sTable, int dColumns, int dRows, double[,] dTable, int heightRows, int heightColumns, double[,] heightTable)
        {
            List<double> sValues = sTable.Cast<double>().ToList();
            List<double> dValues = dTable.Cast<double>().Select(d => d + y).ToList();

            CustomBump bump = new CustomBump();
            bump.S = x;
            bump.SetInfo(sValues, dValues);
            for (int i = 0; i < heightRows; i++)
            {
                for (int j = 0; j < heightColumns; j++)
                {
                    bump.AddHeight(i, j, heightTable[i, j]);
                }
            }
            m_vBumps.Add(bump);
        }

        /// <summary>
        /// profileCount sine bumps one after another: height·sin(pi·u/length) at u metres into
        /// each.
        /// </summary>
        public void AddSineBump(double x, double y, double length, double width, double distance, double height, double initialOffset, int profileCount, double profileLength)
        {
            AddProfileBumps(x, y, length, width, distance, initialOffset, profileCount, profileLength,
                u => height * System.Math.Sin(System.Math.PI * u / length));
        }

        /// <summary>
        /// profileCount trapezoid bumps one after another: each rises to height over a ramp of
        /// |height|/tan(angle in degrees), at most half its length, and falls over the same ramp.
        /// </summary>
        public void AddTrapezoidBump(double x, double y, double length, double width, double distance, double height, double initialOffset, int profileCount, double profileLength, double angle)
        {
            double ramp = System.Math.Min(System.Math.Abs(height) / System.Math.Tan(angle * System.Math.PI / 180), length / 2);
            AddProfileBumps(x, y, length, width, distance, initialOffset, profileCount, profileLength,
                u => height * System.Math.Min(1, System.Math.Min(u, length - u) / ramp), ramp, length - ramp);
        }

        /// <summary>
        /// Adds each bump's vertices in order, handing the reference-line hint from bump to bump.
        /// </summary>
        public void AddVertexData(ref List<Vec3> vertexPool, ref List<Vec3> vertexPoolBase, ref List<Vec3> normalPool, ref List<Vec3> textCoordPool, ref List<Vec3> textCoord1Pool, ref List<Vec3> colorPool, ref Road.RoadGeometryData bumpbasedata, ref SlopeManager slopeManager, int LOD)
        {
            int hint = 1;
            foreach (Bump bump in m_vBumps)
            {
                bump.AddVertexData(ref vertexPool, ref vertexPoolBase, ref normalPool, ref textCoordPool, ref textCoord1Pool, ref colorPool, ref bumpbasedata, ref slopeManager, ref hint, LOD);
            }
        }

        public void GetBumpBaseSize(ref List<uint> sizes)
        {
            sizes.AddRange(m_vBumps.Select(b => b.BumpBaseSize));
        }

        public void GetBumpSize(ref List<uint> sizes)
        {
            sizes.AddRange(m_vBumps.Select(b => b.BumpSize));
        }

        /// <summary>
        /// Bump k starts at x + initialOffset + k·(length + distance), is width wide around the
        /// lateral offset y and is sampled every profileLength (length/8 when that is not above 0),
        /// and at the corners given.
        /// </summary>
        private void AddProfileBumps(double x, double y, double length, double width, double distance, double initialOffset, int profileCount, double profileLength, Func<double, double> profile, params double[] corners)
        {
            double step = profileLength > 0 ? profileLength : length / 8;
            int count = System.Math.Max(1, (int)System.Math.Ceiling(length / step));
            List<double> sValues = Enumerable.Range(0, count + 1).Select(i => length * i / count).Union(corners).OrderBy(s => s).ToList();
            List<double> dValues = new List<double> { y - width / 2, y + width / 2 };

            for (int k = 0; k < profileCount; k++)
            {
                CustomBump bump = new CustomBump();
                bump.S = x + initialOffset + k * (length + distance);
                bump.SetInfo(sValues, dValues);
                for (int i = 0; i < sValues.Count; i++)
                {
                    for (int j = 0; j < dValues.Count; j++)
                    {
                        bump.AddHeight(i, j, profile(sValues[i]));
                    }
                }
                m_vBumps.Add(bump);
            }
        }
    }
}

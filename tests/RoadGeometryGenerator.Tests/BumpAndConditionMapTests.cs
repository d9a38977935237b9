/*
 * Tests bump shapes and condition-map patches on a straight, flat 100 m reference line, which the
 * constructor writes into Plot's static lists. xUnit builds a new instance for each test, so every
 * test starts from that line. Bump tests add bumps to a BumpsManager and run Build, which fills
 * m_Vertices with bump vertices and m_Base with any base geometry. Profile then reduces those
 * vertices to one height per x. The condition-map test feeds m_Base and m_Slopes straight to
 * ConditionMap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SceneGenerator.Math;
using torneTec.MotionDesk.RoadGeometryGenerator;
using torneTec.MotionDesk.RoadGeometryGenerator.Math;
using Xunit;

namespace RoadGeometryGenerator.Tests
{
    /// <summary>
    /// Bump profiles and condition-map patches on a flat straight reference line along x.
    /// </summary>
    public class BumpAndConditionMapTests
    {
        private readonly List<Vec3> m_Vertices = new List<Vec3>();
        /// <summary>
        /// Not readonly because it is passed by ref: C# refuses ref to a readonly field outside a
        /// constructor.
        /// </summary>
        private Road.RoadGeometryData m_Base = new Road.RoadGeometryData();
        private SlopeManager m_Slopes = new SlopeManager();

        public BumpAndConditionMapTests()
        {
            Plot.SValues.Clear();
            Plot.PreciseRefLine.Clear();
            for (int x = 0; x <= 100; x++)
            {
                Plot.SValues.Add(x);
                Plot.PreciseRefLine.Add(new Vec3(x, 0, 0));
            }
            Plot.Tollerance = 0.04;
        }

        private void Build(BumpsManager bumps)
        {
            List<Vec3> road = new List<Vec3>(), normals = new List<Vec3>(), textCoords = new List<Vec3>(), textCoords1 = new List<Vec3>(), colors = new List<Vec3>();
            // m_Vertices is readonly, so it goes through a local; the tests see the vertices only
            // if AddVertexData adds to the list it is given rather than assigning a new one.
            List<Vec3> vertices = m_Vertices;
            bumps.AddVertexData(ref vertices, ref road, ref normals, ref textCoords, ref textCoords1, ref colors, ref m_Base, ref m_Slopes, 1);
        }

        /// <summary>
        /// The highest vertex at each x: the bump's profile along the road.
        /// </summary>
        private Dictionary<double, double> Profile()
        {
            // Rounding x to 6 places merges positions that differ only by floating-point noise,
            // and the largest z for each x is the top of the bump there.
            return m_Vertices.GroupBy(v => Math.Round(v.x, 6)).ToDictionary(g => g.Key, g => Math.Round(g.Max(v => v.z), 6));
        }

        [Fact]
        public void SineBumpPeaksInItsMiddle()
        {
            BumpsManager bumps = new BumpsManager();
            bumps.AddSineBump(10, 0, 4, 2, 0, 0.2, 0, 1, 0.5);
            Build(bumps);

            Dictionary<double, double> profile = Profile();
            // Nine samples, 10 to 14 at 0.5 apart; at x = 12 the expected height is 0.2·sin(π/2) =
            // 0.2, and at 10 and 14 it is 0.
            Assert.Equal(Enumerable.Range(0, 9).Select(i => 10 + i * 0.5), profile.Keys.OrderBy(x => x));
            Assert.All(profile, p => Assert.Equal(0.2 * Math.Sin(Math.PI * (p.Key - 10) / 4), p.Value, 6));
        }

        [Fact]
        public void TrapezoidBumpRampsUpToItsPlateau()
        {
            BumpsManager bumps = new BumpsManager();
            bumps.AddTrapezoidBump(10, 0, 4, 2, 0, 0.1, 0, 1, 0.5, 45);
            Build(bumps);

            Dictionary<double, double> profile = Profile();
            // The ramps rise the full 0.1 within 0.1 of x, from 10 to 10.1 and from 13.9 down to
            // 14.
            Assert.Equal(0, profile[10]);
            Assert.Equal(0.1, profile[10.1]);
            Assert.All(profile.Where(p => p.Key >= 10.1 && p.Key <= 13.9).NotEmpty(), p => Assert.Equal(0.1, p.Value));
            Assert.Equal(0.1, profile[13.9]);
            Assert.Equal(0, profile[14]);
        }

        [Fact]
        public void CustomBumpTakesItsHeightsFromTheTableAndANegativeOneGetsABase()
        {
            BumpsManager bumps = new BumpsManager();
            double[,] s = { { 0, 1, 2 } };
            double[,] d = { { -1, 0, 1 } };
            // Both grids put their middle entry at s = 1 and d = 0. The first bump, placed at 10
            // and 2, is therefore expected to peak at (11, 2, 0.3), and the second, at 20 and 0,
            // to dip to (21, 0, -0.3).
            bumps.AddCustomBump(10, 2, 1, 3, s, 1, 3, d, 3, 3, new double[,] { { 0, 0, 0 }, { 0, 0.3, 0 }, { 0, 0, 0 } });
            bumps.AddCustomBump(20, 0, 1, 3, s, 1, 3, d, 3, 3, new double[,] { { 0, 0, 0 }, { 0, -0.3, 0 }, { 0, 0, 0 } });
            Build(bumps);

            Vec3 top = m_Vertices.OrderByDescending(v => v.z).First();
            Assert.Equal(new double[] { 11, 2, 0.3 }, new[] { top.x, top.y, top.z }.Select(n => Math.Round(n, 6)));
            Vec3 bottom = m_Vertices.OrderBy(v => v.z).First();
            Assert.Equal(new double[] { 21, 0, -0.3 }, new[] { bottom.x, bottom.y, bottom.z }.Select(n => Math.Round(n, 6)));

            List<uint> bumpSizes = new List<uint>(), baseSizes = new List<uint>();
            bumps.GetBumpSize(ref bumpSizes);
            bumps.GetBumpBaseSize(ref baseSizes);
            // All bump vertices are counted in the bump sizes; only the dipping bump is expected
            // to add base vertices, and these are all of m_Base's vertices.
            Assert.Equal(m_Vertices.Count, bumpSizes.Sum(n => n));
            Assert.Equal(0u, baseSizes[0]);
            Assert.True(baseSizes[1] > 0);
            Assert.Equal(m_Base.vertexPool.Count, (int)baseSizes[1]);
        }

        [Fact]
        public void ConditionMapPatchFollowsTheRoadAndCarriesItsAtlasCell()
        {
            m_Slopes.Add(0, 5);
            ConditionMap map = new ConditionMap();
            map.AddConditionMap(20, 1, 10, 4, 3, 4);

            map.AddVertexData(ref m_Base, ref m_Slopes, 1, 1);

            Assert.Equal(new double[] { 20, 30, -1, 3 }, new[] { m_Base.vertexPool.Min(v => v.x), m_Base.vertexPool.Max(v => v.x), m_Base.vertexPool.Min(v => v.y), m_Base.vertexPool.Max(v => v.y) }.Select(n => Math.Round(n, 6)));
            // With the single slope key of 5 at s = 0, each vertex is expected at z = y·tan 5°, so
            // y = 3 gives about 0.262.
            Assert.All(m_Base.vertexPool, v => Assert.Equal(v.y * Math.Tan(5 * Math.PI / 180), v.z, 6));
            Assert.All(m_Base.colorPool, c => Assert.Equal(new double[] { 3, 4 }, new[] { c.x, c.y }));
        }
    }
}

/*
 * Builds small road files with Roads, has the plug-in export each one through TestHost.Create, and
 * checks the COLLADA read back through Dae. Each vertex is (x, y, z), with x along the road, y
 * across it (positive to the left) and z the height. The tests check heights, lateral slope, lane
 * widths and marking colours, the embankment edge, bump maps, and the surface-condition attributes
 * with the tire-map patch. Each test writes its own named road file, but every test runs a fresh
 * plug-in in one process whose static state is shared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace RoadGeometryGenerator.Tests
{
    /// <summary>
    /// What a road file's parts do to the exported road: heights, slopes, lanes and markings,
    /// embankment, bumps and surface condition. The roads run along x from x = 0.
    /// </summary>
    public class RoadFilePartsTests
    {
        /// <summary>
        /// Takes the first geometry with this name in document order; a tire map adds a second,
        /// lifted "_road_geometry" (see the last test).
        /// </summary>
        private static List<double[]> Surface(Dae dae)
        {
            return dae.Named("_road_geometry").First().Positions;
        }

        [Fact]
        public void HeightsRaiseTheRoadAlongS()
        {
            string messages;
            // The height rises from 0 at s = 0 to 3 at s = 60 and stays at 3 until s = 100, so the
            // grade is 3 / 60 = 0.05; at x = 40 the surface sits at z = 2.
            Dae dae = TestHost.Create(Roads.Write("heights",
                heights: Roads.Height(0, 0, 5) + Roads.Height(60, 3, 10) + Roads.Height(100, 3, 0)), out messages);

            // Expects the plug-in's info message with code 10, "Info RoadGeometryGenerator
            // 31.9.10", somewhere in the captured output.
            Assert.Contains("Info " + TestHost.Code(10), messages);
            // NotEmpty keeps Assert.All from passing on an empty set; the transition around s = 60
            // is left out of both range checks.
            Assert.All(Surface(dae).Where(v => v[0] <= 50).NotEmpty(), v => Assert.Equal(0.05 * v[0], v[2], 6));
            Assert.All(Surface(dae).Where(v => v[0] >= 70).NotEmpty(), v => Assert.Equal(3, v[2], 6));
            // Only requires vertices inside the transition; their heights are not checked.
            Assert.Contains(Surface(dae), v => v[0] > 50 && v[0] < 70);
        }

        [Fact]
        public void LateralSlopeRaisesTheLeftAndLowersTheRight()
        {
            // A 5° slope from s = 0 on the default road gives z = y·tan 5°, so the left edge at y
            // = 4.1 rises by about 0.359 and the right edge drops by the same amount.
            Dae dae = TestHost.Create(Roads.Write("slopes", slopes: Roads.Slope(0, 5)));

            Assert.All(Surface(dae).NotEmpty(), v => Assert.Equal(v[1] * Math.Tan(5 * Math.PI / 180), v[2], 6));
            // 4.1 is half the 0.2 centre lane, plus one 3.5 lane, plus the 0.5 border.
            Assert.Equal(4.1, Surface(dae).Max(v => v[1]), 6);
        }

        [Fact]
        public void LaneSectionsSetTheRoadWidthAndTheMarkings()
        {
            string dashed = Roads.Line(0.15, "Dashed", length: 3, gap: 6, ratio: "1:2");
            // The first section keeps the default lanes. The second adds lane -2 and widens over a
            // 20 m transition from s = 50 to s = 70, so the right edge moves from -4.1 to -(0.1 +
            // 3.5 + 3.5 + 0.5) = -7.6.
            Dae dae = TestHost.Create(Roads.Write("lanes",
                sections: Roads.Section(50, 0, centreLine: dashed) +
                          Roads.Section(50, 20, Roads.Lane(-2, 3.5) + Roads.Lane(-1, 3.5) + Roads.Lane(1, 3.5))));

            List<double[]> surface = Surface(dae);
            Assert.Equal(-4.1, surface.Where(v => v[0] < 50).Min(v => v[1]), 6);
            Assert.Equal(-7.6, surface.Where(v => v[0] > 70).Min(v => v[1]), 6);
            Assert.Equal(4.1, surface.Max(v => v[1]), 6);
            // The dashed line's atlas cell is row 1, column 2: x = column - 1, y = 5 - row - 1.
            List<double[]> colors = dae.Named("_road_geometry").First().Colors;
            // The colour's first two channels hold the cell in thousandths: column 2 gives 0.001
            // and row 1 gives 0.003.
            Assert.Contains(colors, c => Math.Abs(c[0] - 0.001) < 1e-9 && Math.Abs(c[1] - 0.003) < 1e-9);
        }

        [Fact]
        public void EmbankmentSectionsMoveTheOuterEdge()
        {
            // The road is flat at height 5; the first 50 m use batter height 2 and margin 4, the
            // last 50 m use height -1 and margin 1.
            Dae dae = TestHost.Create(Roads.Write("embankment",
                heights: Roads.Height(0, 5, 0),
                environment: Roads.Environment(50, 2, 4) + Roads.Environment(50, -1, 1)));

            List<double[]> batter = dae.Named("_batter_geometry").Single().Positions;
            // Inner batter vertices lie on the road edge at |y| = 4.1; all other vertices count as
            // the outer edge.
            List<double[]> outer = batter.Where(v => Math.Abs(Math.Abs(v[1]) - 4.1) > 0.01).ToList();
            Assert.All(batter.Except(outer).NotEmpty(), v => Assert.Equal(5, v[2], 6));
            // Outer edge over the first section: |y| = 4.1 + 4 = 8.1 at z = 3. Vertices within 1 m
            // of the section change at x = 50 are not checked.
            Assert.All(outer.Where(v => v[0] < 49).NotEmpty(), v => Assert.Equal(new[] { 8.1, 3 }, new[] { Math.Round(Math.Abs(v[1]), 6), Math.Round(v[2], 6) }));
            Assert.All(outer.Where(v => v[0] > 51).NotEmpty(), v => Assert.Equal(new[] { 5.1, 0 }, new[] { Math.Round(Math.Abs(v[1]), 6), Math.Round(v[2], 6) }));
        }

        [Fact]
        public void BumpsLieOnTheRoadOnePrimitiveSetEach()
        {
            string sine = "<Map xsi:type=\"HeightSineMap\"><StartPoint><X>20</X><Y>-1.75</Y></StartPoint><Length>4</Length><Width>3</Width>" +
                          "<Distance>2</Distance><Height>0.1</Height><InitialOffset>1</InitialOffset><ProfileCount>2</ProfileCount><ProfileLength>0.5</ProfileLength></Map>";
            Dae dae = TestHost.Create(Roads.Write("bumps", heights: Roads.Height(0, 1, 0), extra: "<Maps>" + sine + "</Maps>"));

            Dae.Geometry bumps = dae.Named("_bump_geometry").Single();
            // Expects two triangle sets; the highest bump vertex is the road's height of 1 plus
            // the map's 0.1.
            Assert.Equal(0.0115, bumps.Lift, 9);
            Assert.Equal(2, bumps.Triangles.Count);
            Assert.Equal(1.1, bumps.Positions.Max(v => v[2]), 6);
            // Bumps start at x = 21, the map's start of 20 plus its initial offset of 1.
            Assert.Equal(21, bumps.Positions.Min(v => v[0]), 6);
            Assert.Equal(31, bumps.Positions.Max(v => v[0]), 6);
            Assert.All(bumps.Positions, v => Assert.InRange(v[1], -3.25 - 1e-9, -0.25 + 1e-9));
            // A height sine map produces no "_bumpbase_geometry".
            Assert.Empty(dae.Named("_bumpbase_geometry"));
        }

        [Fact]
        public void SurfaceConditionPicksTheSurfaceCellAndTireMapsGetTheirPatch()
        {
            string condition = "<SurfaceCondition><Friction>0.2</Friction><TireParameter>Ice</TireParameter></SurfaceCondition>";
            string tireMap = "<Map xsi:type=\"TireMap\"><StartPoint><X>20</X><Y>1</Y></StartPoint><Length>10</Length><Width>2</Width><Tireparameter>Wet</Tireparameter></Map>";
            Dae dae = TestHost.Create(Roads.Write("surface", extra: condition + "<Maps>" + tireMap + "</Maps>"));

            // The surface cell chosen for the road surface is exported as two uniform int
            // attributes.
            Assert.Equal("uniform,int,3", dae.Attributes["roadSurfaceTexX"]);
            Assert.Equal("uniform,int,4", dae.Attributes["roadSurfaceTexY"]);
            // The tire-map patch is the one road geometry with a positive lift. A 2 m width around
            // Y = 1 puts it within y 0..2, and a length of 10 from X = 20 puts it within x 20..30.
            Dae.Geometry patch = dae.Named("_road_geometry").Single(g => g.Lift > 0);
            Assert.All(patch.Positions.NotEmpty(), v => Assert.True(v[0] >= 20 - 1e-9 && v[0] <= 30 + 1e-9 && v[1] >= -1e-9 && v[1] <= 2 + 1e-9, string.Join(",", v)));
            // Each patch colour, rounded to 6 places, must be exactly (0.001, 0.002, 0, 0.2).
            Assert.All(patch.Colors, c => Assert.Equal(new[] { 0.001, 0.002, 0, 0.2 }, c.Select(n => Math.Round(n, 6))));
        }
    }
}

/*
 * Builds roads from XML made by Roads and run through TestHost.Generate, then checks the lane
 * sections' edges, mark plots, transitions and the messages that were captured. Messages are
 * matched by the codes TestHost.Code gives. One test calls Plot.GenerateTransition directly on a
 * hand-made line. The closed-road test also reads the static LaneSection.BatterPlots, so it
 * depends on the road built just before the check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SceneGenerator.Geometries.Source;
using SceneGenerator.Math;
using torneTec.MotionDesk.RoadGeometryGenerator;
using torneTec.MotionDesk.RoadGeometryGenerator.Math;
using Xunit;

namespace RoadGeometryGenerator.Tests
{
    /// <summary>
    /// Lane edges, transitions between sections, their messages, and the embankment of a closed
    /// road.
    /// </summary>
    public class LaneSectionTests
    {
        [Fact]
        public void LaneEdgesRunFromRightToLeftWithBordersOffsetAndMarks()
        {
            string dashed = Roads.Line(0.15, "Dashed", length: 3, gap: 6, ratio: "1:2");
            string yellow = Roads.Line(0.2, "Solid", "Yellow", additional: Roads.Line(0.1, "Solid"));
            string messages;
            Road road = TestHost.Generate(Roads.Write("edges", sections: Roads.Section(100, 5, Roads.Lane(1, 3, yellow) + Roads.Lane(-1, 3.5, dashed), offset: 1)), out messages);

            LaneSection section = road.m_vpLaneSections.Single();
            // Edges follow from offset 1. The centre edges are 0.9 and 1.1; the 3.5 wide right
            // lane ends at 0.9 − 3.5 = −2.6 and the 3 wide left lane at 1.1 + 3 = 4.1. A further
            // 0.5 lies outside each.
            Assert.Equal(new[] { -3.1, -2.6, 0.9, 1.1, 4.1, 4.6 }, section.Lanes.Select(l => Math.Round(l.width, 9)));
            Assert.Equal(new[] { -1, 1, 1, 1, 1, -1 }, section.Lanes.Select(l => l.mark.textIndxX));
            Assert.Equal(new[] { -1, 2, 1, 1, 1, -1 }, section.Lanes.Select(l => l.mark.textIndxY));
            // The dashed mark's length 9 is its 3 long dash plus its 6 gap.
            Assert.Equal(new double[] { 1, 9, 1, 1, 1, 1 }, section.Lanes.Select(l => l.mark.length));
            Assert.Equal(new[] { 0, 1, 1, 1, 2, 0 }, section.Lanes.Select(l => l.mark.color));
            // The double yellow edge is 0.3 wide, its 0.2 line plus the 0.1 additional line.
            Assert.Equal(new[] { 0, 0.15, 0.1, 0.1, 0.3, 0 }, section.Lanes.Select(l => Math.Round(l.mark.width, 6)));
            Assert.Equal(new[] { false, false, false, false, true, false }, section.Lanes.Select(l => l.mark.isDoubleLine));
            // A marked edge is drawn as two plots, half the mark's width to each side.
            Assert.Equal(new[] { -3.1, -2.675, -2.525, 0.85, 0.95, 1.05, 1.15, 3.95, 4.25, 4.6 }, section.Plots.Select(p => Math.Round(p.points[0].y, 6)));
            Assert.Contains("Info " + TestHost.Code(11), messages);
        }

        [Fact]
        public void TransitionBlendsTheEdgesIntoASectionWithMoreLanes()
        {
            string messages;
            Road road = TestHost.Generate(Roads.Write("transition",
                sections: Roads.Section(50, 0) + Roads.Section(50, 20, Roads.Lane(-2, 3.5) + Roads.Lane(-1, 3.5) + Roads.Lane(1, 3.5))), out messages);

            LaneSection second = road.m_vpLaneSections[1];
            Plot right = second.TransitionPlots.First();
            Plot left = second.TransitionPlots.Last();
            // The right outer edge starts at the first section's −4.1 at s = 50. It is expected to
            // reach −7.6, 3.5 further out for the added lane, at 50 + 20 = 70. The left side keeps
            // one lane and stays at 4.1.
            Assert.Equal(new[] { 50, -4.1 }, new[] { right.points.First().x, right.points.First().y }.Select(n => Math.Round(n, 6)));
            Assert.Equal(new[] { 70, -7.6 }, new[] { right.points.Last().x, right.points.Last().y }.Select(n => Math.Round(n, 6)));
            Assert.All(left.points, p => Assert.Equal(4.1, p.y, 6));
            // The second section's own plots start where its transition ends.
            Assert.Equal(-7.6, second.Plots.First().points.First().y, 6);
            Assert.Equal(70, second.Plots.First().points.First().x, 6);
        }

        [Fact]
        public void TransitionEdgeKeepsItsTextureRowAndTakesTheSlopeAtItsEnd()
        {
            // The last step of the line is 3 m long; the slope angle in degrees is s up to s = 20.
            List<Vec3> line = Enumerable.Range(0, 10).Select(x => new Vec3(x, 0)).Concat(new[] { new Vec3(12, 0) }).ToList();
            SlopeManager slopes = new SlopeManager();
            slopes.Add(0, 0);
            slopes.Add(20, 20);
            Plot edge = new Plot();
            // The same Plot is run twice, and the counts must still equal the line's 11 points, so
            // a second call has to replace the points and texture coordinates rather than add to
            // them.
            for (int run = 0; run < 2; run++)
            {
                edge.GenerateTransition(0, 12, ref line, 1, 2, 0, ref slopes, 0, 0, true);

                Assert.Equal(new[] { line.Count, line.Count }, new[] { edge.points.Count, edge.textcoord.Count });
                // The expected height 2·tan 12° ≈ 0.425 uses 12°, the slope at the end s = 12,
                // interpolated between the keys 0 at 0 and 20 at 20.
                Assert.Equal(2 * Math.Tan(12 * Math.PI / 180), edge.points.Last().z, 9);
                Assert.All(edge.textcoord, t => Assert.Equal(2, t.y));
            }
        }

        [Fact]
        public void LinesLeftOutOfTheFileAreUnmarkedEdges()
        {
            // The backreference makes each closing tag match its own opening name, and the lazy
            // match stops at the first closing tag.
            string section = Regex.Replace(Roads.Section(100, 0), "<(Left|Right|Outer)LineProperty>.*?</\\1LineProperty>", "");
            string messages;
            Road road = TestHost.Generate(Roads.Write("unmarked", sections: section), out messages);

            LaneSection unmarked = road.m_vpLaneSections.Single();
            // With no marks, the centre edges sit at ±0.1 and the 3.5 wide lanes and 0.5 borders
            // give ±3.6 and ±4.1.
            Assert.Equal(new[] { -4.1, -3.6, -0.1, 0.1, 3.6, 4.1 }, unmarked.Lanes.Select(l => Math.Round(l.width, 9)));
            Assert.All(unmarked.Lanes, l => Assert.Equal(0, l.mark.width));
        }

        [Fact]
        public void ShortSectionsShortTransitionsAndWideMarksAreReported()
        {
            string messages;
            Road road = TestHost.Generate(Roads.Write("reported",
                sections: Roads.Section(1.2, 0) + Roads.Section(60, 1, centreLine: Roads.Line(0.5, "Solid"))), out messages);

            // The 1.2 long section is expected to come out 1 long with an Info message, and the
            // second section's transition of 1 to come out as 2 with its own message.
            Assert.Equal(1, road.m_vpLaneSections[0].Length);
            Assert.Contains("Info " + TestHost.Code(7), messages);
            Assert.Equal(2, road.m_vpLaneSections[1].TransitionLength);
            Assert.Contains(TestHost.Code(8), messages);
            // The left centre mark of 0.5 on the edge at 0.1 reaches past the edge at -0.1: it is
            // drawn 0.2 wide.
            Assert.Contains(TestHost.Code(12), messages);
            // The right centre mark of 0.5 at −0.1 spans −0.35 to 0.15, while the clipped left
            // mark at 0.1, drawn 0.2 wide, spans 0 to 0.2.
            Assert.Equal(new[] { -0.35, 0.15, 0, 0.2 }, road.m_vpLaneSections[1].Plots.Skip(3).Take(4).Select(p => Math.Round(p.points.Last().y, 6)));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ClosedRoadEndsWhereItStarts(bool closed)
        {
            // A circle of radius 50 this long makes one full turn, so the road's last point falls
            // on its first.
            double length = 2 * Math.PI * 50;
            string messages;
            Road road = TestHost.Generate(Roads.Write("closed", Roads.Segment("Circular", length, "50"),
                sections: Roads.Section(length, 0), environment: Roads.Environment(length, 1, 2),
                extra: "<RoadClosed>" + closed + "</RoadClosed>"), out messages);

            var plots = road.m_vpLaneSections[0].Plots.Concat(new[] { LaneSection.BatterPlots[0], LaneSection.BatterPlots[3] });
            // For each plot, this is the summed distance between its first and last points on all
            // three axes. A closed road must match exactly, while an open one keeps a
            // floating-point gap above 1e-6.
            double gap = plots.Max(p => Math.Abs(p.points.First().x - p.points.Last().x) + Math.Abs(p.points.First().y - p.points.Last().y) + Math.Abs(p.points.First().z - p.points.Last().z));
            if (closed)
                Assert.Equal(0, gap);
            else
                Assert.True(gap > 1e-6);
        }
    }
}

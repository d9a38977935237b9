/*
 * Calls RoadSegment directly. AddLine, AddCircularArc, AddSpline and AddClothoid append sampled
 * points to a point list and one flag character per point to a flag list. Each point's z holds the
 * heading there rather than a height. xUnit creates a new instance for each test, so m_Line and
 * m_Flags start empty every time. Only the sample spacing, a static field, outlives a test, so the
 * test that changes it restores it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SceneGenerator.Geometries.Source;
using SceneGenerator.Math;
using Xunit;

namespace RoadGeometryGenerator.Tests
{
    /// <summary>
    /// Tracing of the reference line: z of each traced point is the heading there.
    /// </summary>
    public class RoadSegmentTests
    {
        private readonly RoadSegment m_Segment = new RoadSegment();
        private List<Vec3> m_Line = new List<Vec3>();
        private List<char> m_Flags = new List<char>();

        /// <summary>
        /// Checks only the last traced point, to 6 decimal places, including its heading in z.
        /// </summary>
        private void AssertEnd(double x, double y, double heading)
        {
            Vec3 end = m_Line.Last();
            Assert.Equal(x, end.x, 6);
            Assert.Equal(y, end.y, 6);
            Assert.Equal(heading, end.z, 6);
        }

        [Fact]
        public void EachSegmentEndsAtItsEndPointWithItsEndHeading()
        {
            Vec3 start = new Vec3(1, 2, 0);
            // The expected arc ends below are still measured from (1, 2), so start stays at (1, 2)
            // across these calls.
            m_Segment.AddLine(0.3, ref start, 10, ref m_Line, ref m_Flags);
            AssertEnd(1 + 10 * Math.Cos(0.3), 2 + 10 * Math.Sin(0.3), 0.3);

            // A positive radius turns left, a negative one right.
            m_Segment.AddCircularArc(0, ref start, 10, 20, ref m_Line, ref m_Flags);
            // An arc of length 10 on radius 20 turns by 10 / 20 = 0.5 rad: it ends at (1 + 20 sin
            // 0.5, 2 + 20(1 - cos 0.5)).
            AssertEnd(1 + 20 * Math.Sin(0.5), 2 + 20 * (1 - Math.Cos(0.5)), 0.5);
            m_Segment.AddCircularArc(0, ref start, 10, -20, ref m_Line, ref m_Flags);
            AssertEnd(1 + 20 * Math.Sin(0.5), 2 - 20 * (1 - Math.Cos(0.5)), -0.5);

            // P(p) = (10p, 3p² - p³) in the frame turned by the heading: it ends at (10, 2) with
            // the direction (10, 3).
            Vec3[] abcd = { new Vec3(0, 0), new Vec3(10, 0), new Vec3(0, 3), new Vec3(0, -1) };
            m_Segment.AddSpline(Math.PI / 2, ref start, 10, ref abcd, ref m_Line, ref m_Flags);
            // Turned by π/2, the local end (10, 2) becomes (-2, 10), which is added to the start
            // (1, 2). P'(1) = (10, 6 - 3) = (10, 3) adds atan2(3, 10) to the heading.
            AssertEnd(1 - 2, 2 + 10, Math.PI / 2 + Math.Atan2(3, 10));
        }

        [Theory]
        [InlineData(0.0, 0.02)]
        [InlineData(0.02, -0.01)]
        [InlineData(0.1, 0.5)]
        public void ClothoidFollowsTheIntegralOfItsHeading(double k0, double k1)
        {
            const double length = 100, h0 = 0.4;
            Vec3 start = new Vec3(5, -3, 0);
            double headingChange = 0;
            m_Segment.AddClothoid(h0, ref start, length, k0, k1, ref headingChange, ref m_Line, ref m_Flags);

            // Curvature runs linearly from k0 to k1, so the heading changes by the mean curvature
            // times the length: for (0, 0.02) over 100 m that is 1 rad.
            Assert.Equal((k0 + k1) * length / 2, headingChange, 9);
            Func<double, double> heading = s => h0 + k0 * s + (k1 - k0) / length * s * s / 2;
            // Checks every 25th point, starting from the 25th.
            for (int index = 24; index < m_Line.Count; index += 25)
            {
                Vec3 point = m_Line[index];
                // Point i lies at s = length·(i + 1)/Count, so points are evenly spaced and the
                // last one sits at s = length.
                double s = length * (index + 1) / m_Line.Count;
                // Simpson's rule over 2000 steps.
                double x = 0, y = 0;
                for (int i = 0; i <= 2000; i++)
                {
                    // Simpson weights 1, 4, 2, …, 4, 1 times step/3; 2000 is even, as the rule
                    // needs.
                    double weight = (i == 0 || i == 2000 ? 1 : (i % 2 == 1 ? 4 : 2)) * s / 2000 / 3;
                    x += weight * Math.Cos(heading(s * i / 2000));
                    y += weight * Math.Sin(heading(s * i / 2000));
                }
                // Positions are checked to 4 decimals against the numeric integral, but the
                // heading is checked to 9 decimals against the exact formula.
                Assert.Equal(5 + x, point.x, 4);
                Assert.Equal(-3 + y, point.y, 4);
                Assert.Equal(heading(s), point.z, 9);
            }
        }

        [Fact]
        public void RepeatedPointsStayWhereTheyAre()
        {
            Vec3 point = new Vec3(3, 4, 1), same = new Vec3(3, 4, 1);
            double length = 0;
            // Clamp reports false for two identical points and leaves point unchanged.
            Assert.False(point.Clamp(ref same, ref length));
            // With both neighbours equal to the point, the joint keeps its x and y.
            Vec3 joint = new Vec3(3, 4, 1).GetEdgeJoint(ref same, ref same, 2);

            Assert.Equal(new double[] { 3, 4, 3, 4 }, new[] { point.x, point.y, joint.x, joint.y });
        }

        [Fact]
        public void PointsKeepToTheSampleAndOnlySegmentEndsAreFlagged()
        {
            Vec3 start = new Vec3();
            // Seeds the list with one point and flag, so the line's points start at index 1.
            m_Line.Add(start);
            m_Flags.Add('_');
            // This is static and shared by every RoadSegment, so the finally block restores 1 even
            // if tracing throws.
            RoadSegment.mLineSegmentSample = 2.5;
            try
            {
                m_Segment.AddLine(0, ref start, 9, ref m_Line, ref m_Flags);
                Vec3 end = m_Line.Last();
                m_Segment.AddCircularArc(0, ref end, 3, 10, ref m_Line, ref m_Flags);
            }
            finally
            {
                RoadSegment.mLineSegmentSample = 1;
            }

            // 9 m at a sample of at most 2.5 needs 4 steps of 2.25. The seed plus four line points
            // gives these five x values.
            Assert.Equal(new[] { 0, 2.25, 4.5, 6.75, 9 }, m_Line.Take(5).Select(p => Math.Round(p.x, 9)));
            Assert.Equal(5 + 3, m_Line.Count);
            // The line adds four points and the arc adds three, and only the last point of each is
            // flagged 'T'.
            Assert.Equal("____T__T", new string(m_Flags.ToArray()));
        }
    }
}

/*
 * Builds XmlRoadLoader directly on road files from Roads and checks what parseLaneSections and
 * parseSegments return, with no export. The lane-section tests create a plug-in first, as the host
 * would. The culture test swaps the thread culture and restores it in finally.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using torneTec.MotionDesk.RoadGeometryGenerator.Xml;
using Xunit;

namespace RoadGeometryGenerator.Tests
{
    /// <summary>
    /// Reading a road file: lane widths by line interpretation, segment radii, and line properties
    /// with their texture look-ups.
    /// </summary>
    public class XmlRoadLoaderTests
    {
        [Theory]
        [InlineData("torneTec", new[] { 3.0, 3.5, 3.5, 0.2, 0.5, 0.5 })]
        [InlineData("Other", new[] { 3.15, 3.6, 3.6, 0.3, 0.55, 0.6 })]
        public void OtherLineInterpretationWidensLanesByHalfTheirLines(string interpretation, double[] widths)
        {
            // Under "Other", each width grows by half of every line on its edges. Lane -2 gets 3 +
            // 0.2/2 + 0.1/2 = 3.15, the centre lane gets 0.2 + 0.05 + 0.05 = 0.3, and the right
            // border takes half of lane -2's 0.2 line to reach 0.6.
            string lanes = Roads.Lane(-2, 3, Roads.Line(0.2, "Solid")) + Roads.Lane(-1, 3.5) + Roads.Lane(1, 3.5);
            TestHost.Plugin();
            XmlRoadLoader loader = new XmlRoadLoader(Roads.Write("interpretation", sections: Roads.Section(100, 0, lanes),
                extra: "<LineInterpretation>" + interpretation + "</LineInterpretation>"));

            XmlRoadLoader.XmllaneSection section = loader.parseLaneSections().Single();
            // Order checked: lanes -2, -1, 1, then the centre lane, the left border and the right
            // border.
            Assert.Equal(widths, section.lstLane.Select(l => l.width).Concat(new[] { section.centerLane.width, section.Leftborderwidth, section.Rightborderwidth }).Select(w => Math.Round(w, 6)));
        }

        [Fact]
        public void ClothoidRadiusOfInfIsKeptApart()
        {
            XmlRoadLoader loader = new XmlRoadLoader(Roads.Write("radius", Roads.Segment("Clothoid", 10, "INF") + Roads.Segment("Clothoid", 10, "250")));

            var segments = loader.parseSegments();
            // "INF" is kept as text with radius 0; a numeric radius leaves the text empty.
            Assert.Equal(new[] { "INF", "" }, segments.Select(s => s.sradius));
            Assert.Equal(new[] { 0.0, 250 }, segments.Select(s => s.radius));
        }

        [Fact]
        public void NumbersAreReadWithAPointWhateverTheCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // de-DE uses a decimal comma, so a culture-bound parse of "12.5" would not give 12.5.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                XmlRoadLoader loader = new XmlRoadLoader(Roads.Write("culture", Roads.Segment("Circular", 12.5, "250.5")));

                var segment = loader.parseSegments().Single();
                Assert.Equal(new[] { 12.5, 250.5 }, new[] { segment.length, segment.radius });
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void LinePropertiesAddTheGapAndLookUpTheirTexture()
        {
            // The dashed line's length 3 plus gap 6 gives 9.
            string lanes = Roads.Lane(-2, 3, Roads.Line(0.1, "Dashed", length: 3, gap: 6, ratio: "1:2")) +
                           Roads.Lane(-1, 3, Roads.Line(0.1, "Double", gap: 2)) +
                           Roads.Lane(1, 3, Roads.Line(0.1, "Zigzag"));
            TestHost.Plugin();
            // The centre line has only a gap, so its length ends up as the gap, 4.
            XmlRoadLoader loader = new XmlRoadLoader(Roads.Write("lines", sections: Roads.Section(100, 0, lanes, centreLine: Roads.Line(0.1, "Solid", gap: 4))));

            XmlRoadLoader.XmllaneSection section = loader.parseLaneSections().Single();
            var lines = section.lstLane.Select(l => l.outerLineProperty).ToList();
            Assert.Equal(new[] { 9.0, 3, 1 }, lines.Select(l => l.length));
            Assert.Equal(4, section.centerLane.leftLineProperty.length);
            // Lines without a ratio read back as "-".
            Assert.Equal(new[] { "1:2", "-", "-" }, lines.Select(l => l.LineDistanceRatio));
            // Zigzag gets texture index (-1, -1), while the double line's cell (2, 1) comes with a
            // 90° rotation.
            Assert.Equal(new[] { "1,2", "2,1", "-1,-1" }, lines.Select(l => l.textureIndex.X + "," + l.textureIndex.Y));
            Assert.Equal(new[] { 0, 90, 0 }, lines.Select(l => l.textureRotation));
            Assert.Equal("1,1", section.centerLane.rightLineProperty.textureIndex.X + "," + section.centerLane.rightLineProperty.textureIndex.Y);
        }
    }
}

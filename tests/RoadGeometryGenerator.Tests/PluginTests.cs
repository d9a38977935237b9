/*
 * Drives the plug-in as the host does, capturing its messages through TestHost. It checks the
 * static state the plug-in leaves behind: XLSReader's tables, RoadSegment's sample settings,
 * LaneSection.ReferenceLine and ServiceProvider.Services. Tests that change such shared state put
 * it back in finally blocks so later tests see it unchanged. Create exports a dae file into
 * TestHost.Temp and imports it through the IMoLibraryManager service.
 */
using System;
using System.IO;
using System.Linq;
using RoadGeometry.Xml;
using SceneGenerator.Geometries.Source;
using torneTec.Common.ServiceProvider;
using torneTec.MotionDesk.Automation;
using Xunit;

namespace RoadGeometryGenerator.Tests
{
    /// <summary>
    /// The calls the host makes: Initialize, SetValue, Create and its errors, Test.
    /// </summary>
    public class PluginTests
    {
        [Fact]
        public void InitializeSubmitsItsMessageAndLoadsTheTextureTables()
        {
            var plugin = new torneTec.MotionDesk.RoadGeometryGenerator.RoadGeometryGenerator();
            // Without clearing, tables loaded by an earlier test could satisfy the assertions even
            // if Initialize loaded nothing.
            XLSReader.atlasLineData.Clear();

            string messages = TestHost.Capture(plugin.Initialize);

            Assert.Contains("Info " + TestHost.Code(1), messages);
            Assert.Equal("1.2", XLSReader.getTextureIndex("Lines", "not req", "White", "White", "Dashed", "1:2"));
            Assert.Equal("90", XLSReader.getTextureRotation("Lines", "not req", "White", "White", "Double", "-"));
            Assert.Equal("3.4", XLSReader.getRoadSurfaceTextureIndex(" ", "Ice"));
        }

        [Fact]
        public void SampleSettingsReachTheTracerAndChangeTheLine()
        {
            string road = Roads.Write("settings", Roads.Segment("Circular", 100, "100"));
            var plugin = TestHost.Plugin();
            try
            {
                // A first Create with the current samples records the point count that the coarser
                // settings must fall below.
                TestHost.Capture(() => plugin.Create(road));
                int finePoints = LaneSection.ReferenceLine.Count;

                Assert.True(plugin.SetValue("LineSegmentSample", "2"));
                Assert.True(plugin.SetValue("CircleSegmentSample", "20"));
                Assert.True(plugin.SetValue("ClothoidSegmentSample", "3"));
                Assert.True(plugin.SetValue("SplineSegmentSample", "4"));
                Assert.True(plugin.SetValue("HeadingSample", "5"));
                Assert.True(plugin.SetValue("SlopeSample", "6"));
                // A name that isn't a known setting is still accepted.
                Assert.True(plugin.SetValue("NoSuchSetting", "7"));
                Assert.Equal(new double[] { 2, 20, 3, 4, 5, 6 }, new[] { RoadSegment.mLineSegmentSample, RoadSegment.mCircleSegmentSample, RoadSegment.mClothoidSegmentSample, RoadSegment.mSplineSegmentSample, RoadSegment.mHeadingSample, RoadSegment.mSlopeSample });

                TestHost.Capture(() => plugin.Create(road));
                Assert.True(LaneSection.ReferenceLine.Count < finePoints, LaneSection.ReferenceLine.Count + " of " + finePoints);
            }
            finally
            {
                // The settings are static, so every one is set back to 1 for the tests that build
                // roads after this one.
                RoadSegment.mLineSegmentSample = RoadSegment.mCircleSegmentSample = RoadSegment.mClothoidSegmentSample = RoadSegment.mSplineSegmentSample = 1;
                RoadSegment.mHeadingSample = RoadSegment.mSlopeSample = 1;
            }
        }

        [Fact]
        public void CreateExportsTheRoadAndImportsItIntoTheLibrary()
        {
            string road = Roads.Write("create",
                Roads.Segment("Straight", 30) + Roads.Segment("Clothoid", 20, "50") + Roads.Segment("Circular", 20, "50") +
                Roads.Segment("Clothoid", 20, "INF") +
                "<Segment xsi:type=\"Spline\"><Length>20</Length><A><X>0</X><Y>0</Y></A><B><X>20</X><Y>0</Y></B><C><X>0</X><Y>2</Y></C><D><X>0</X><Y>-1</Y></D>" +
                "<RelativeEndVector><X>20</X><Y>1</Y><Angle>2.86</Angle></RelativeEndVector></Segment>",
                sections: Roads.Section(110, 0), environment: Roads.Environment(110, 1, 2));

            string messages;
            Dae dae = TestHost.Create(road, out messages);

            Dae.Geometry surface = dae.Named("_road_geometry").Single();
            Assert.True(surface.Triangles.Single() > 0);
            // Three positions per triangle: the surface shares no vertices between triangles.
            Assert.Equal(3 * surface.Triangles.Single(), surface.Positions.Count);
            Assert.Equal("asm_road", dae.Attributes["name"]);
            Assert.Equal("uniform,sampler2D,3", dae.Attributes["roadSurfaceTexture"]);
            // The import target lies under TORNETEC_ROOT's library folder, and the temporary
            // export is expected to be deleted after the import.
            Assert.Contains(TestHost.Code(2) + " | " + Environment.GetEnvironmentVariable("TORNETEC_ROOT") + "\\MotionDesk\\Library\\CustomerObjects\\create.dae", messages);
            Assert.False(File.Exists(Path.Combine(TestHost.Temp, "create.dae")));
            // The clothoids turn the line by 0.2 rad each, the arc by 0.4 rad and the spline by 0.05 rad.
            var line = LaneSection.ReferenceLine;
            // The expected turn is 0.2 + 0.4 + 0.2 + 0.05 = 0.85 rad, with 0.03 allowed either way
            // for sampling.
            Assert.InRange(line[line.Count - 2].GetAngle(line[line.Count - 1]), 0.82, 0.88);
        }

        /// <summary>
        /// Refuses every import, to drive Create's import-failure path.
        /// </summary>
        private class RefusingLibrary : IMoLibraryManager
        {
            public bool ImportElement(string file, string entryPath, string name, bool overwrite)
            {
                return false;
            }
        }

        [Fact]
        public void CreateErrorsSubmitTheirMessage()
        {
            string road = Roads.Write("errors");
            var plugin = TestHost.Plugin();
            Guid library = typeof(IMoLibraryManager).GUID;
            object realLibrary = ServiceProvider.Services[library];
            bool created = true;
            try
            {
                string messages = TestHost.Capture(() => created = plugin.Create(road + ".missing"));
                Assert.False(created);
                Assert.Contains("Error " + TestHost.Code(3) + " | " + road + ".missing File not found", messages);

                // In a missing folder, the stub's writeNodeFile catches the
                // DirectoryNotFoundException, which is an IOException, and returns false.
                TestHost.UseTemp(Path.Combine(TestHost.Root, "no-such-folder"));
                messages = TestHost.Capture(() => created = plugin.Create(road));
                Assert.False(created);
                Assert.Contains("Error at osg Writing to dae file", messages);
                TestHost.UseTemp(TestHost.Temp);

                ServiceProvider.Services[library] = new RefusingLibrary();
                messages = TestHost.Capture(() => created = plugin.Create(road));
                Assert.False(created);
                Assert.Contains(TestHost.Code(9), messages);

                // With the service removed, GetService gives null, yet Create is expected to
                // succeed, report the access error and leave the dae in the temporary folder.
                ServiceProvider.Services.Remove(library);
                messages = TestHost.Capture(() => created = plugin.Create(road));
                Assert.True(created);
                Assert.Contains("LibraryManager access error for Importing", messages);
                Assert.True(File.Exists(Path.Combine(TestHost.Temp, "errors.dae")));
            }
            finally
            {
                TestHost.UseTemp(TestHost.Temp);
                // Services is static and shared, so the real library manager must go back even
                // when an assertion fails.
                ServiceProvider.Services[library] = realLibrary;
            }
        }

        [Fact]
        public void TestWritesTest()
        {
            var plugin = new torneTec.MotionDesk.RoadGeometryGenerator.RoadGeometryGenerator();
            Assert.Equal("test", TestHost.Capture(plugin.Test));
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using SceneGenerator.Math;
using torneTec.MotionDesk.RoadGeometryGenerator.Math;
using Xunit;

namespace RoadGeometryGenerator.Tests
{
    /// <summary>
    /// Heights along s with their transitions, and lateral slopes.
    /// </summary>
    public class HeightsAndSlopesTests
    {
        private static List<Vec3> StraightLine(int length)
        {
            return Enumerable.Range(0, length + 1).Select(x => new Vec3(x, 0)).ToList();
        }

        private static List<Vec3> Calculate(int length, string messagesExpected, params double[] heights)
        {
            HeightsManager manager = new HeightsManager();
            for (int i = 0; i < heights.Length; i += 3)
            {
                manager.Add(heights[i], heights[i + 1], heights[i + 2]);
            }
            List<Vec3> plain = StraightLine(length);
            List<Vec3> result = new List<Vec3>();
            string messages = TestHost.Capture(() =>
            {
                manager.ValidateTransitionLength();
                manager.Calculate(ref plain, ref result);
            });
            Assert.Equal(messagesExpected, string.Join(",", messages.Split('\n').Where(m => m.Length > 0).Select(m => m.Substring(m.LastIndexOf('.') + 1).Trim())));
            return result;
        }

        private static double HeightAt(List<Vec3> line, double x)
        {
            return line.OrderBy(p => Math.Abs(p.x - x)).First().z;
        }

        [Fact]
        public void TransitionParabolaMeetsBothNeighbouringSlopes()
        {
            List<Vec3> result = Calculate(200, "", 0, 0, 0, 100, 10, 20, 200, 10, 0);

            Assert.Equal(5, HeightAt(result, 50), 6);
            Assert.Equal(8, HeightAt(result, 80), 6);
            Assert.Equal(9.5, HeightAt(result, 100), 6);
            Assert.Equal(10, HeightAt(result, 120), 6);
            Assert.Equal(10, HeightAt(result, 160), 6);
            Assert.Equal(8.1, HeightAt(result, 81), 2);
            Assert.Equal(10, HeightAt(result, 119), 2);
        }
    
        [Fact]
        public void OverlappingTransitionsAreShortenedWithTheirWarnings()
        {
            // The zone 40..60 of s = 50 reaches past s = 55, where the next one starts: the
            // latter is cut to start at 60, so the bend at 80 from slope 0.1 to 0 is 20 long.
            List<Vec3> result = Calculate(150, "13", 0, 0, 0, 50, 5, 10, 80, 8, 25, 150, 8, 0);
            Assert.Equal(7.5, HeightAt(result, 80), 6);

            // The zone 20..80 of s = 50 reaches past s = 60 itself: it is cut back to end there
            // and both get half of what is left, 5.
            result = Calculate(150, "14", 0, 0, 0, 50, 5, 30, 60, 7, 10, 150, 7, 0);
            Assert.Equal(5.125, HeightAt(result, 50), 6);
            Assert.Equal(6.75, HeightAt(result, 60), 6);
        }

        [Fact]
        public void TransitionOnTheFirstHeightIsResetWithItsMessage()
        {
            List<Vec3> result = Calculate(100, "10", 0, 2, 10, 100, 12, 0);
            Assert.Equal(2, HeightAt(result, 0), 6);
            Assert.Equal(7, HeightAt(result, 50), 6);
        }
    
        [Fact]
        public void SlopeIsInterpolatedBetweenKeysRampsUpToTheFirstAndHoldsAfterTheLast()
        {
            SlopeManager slopes = new SlopeManager();
            slopes.Add(10, 2);
            slopes.Add(30, 6);
            Vec3 point = new Vec3();
            Func<double, double> angleAt = s => Math.Atan(slopes.GetElevation(ref s, point, point, 1)) * 180 / Math.PI;

            Assert.Equal(1, angleAt(5), 9);
            Assert.Equal(4, angleAt(20), 9);
            Assert.Equal(0, angleAt(40), 9);

            // The road's reference line runs to s = 50: the last angle is held to its end.
            List<Vec3> plain = StraightLine(50);
            List<Vec3> sloped = new List<Vec3>();
            List<char> flags = new List<char>();
            slopes.InsertSlopePoints(ref plain, ref sloped, ref slopes, ref flags);
            Assert.Equal(6, angleAt(40), 9);
            // Each key inside the line splits it once.
            Assert.Equal(2, flags.Count(f => f == 'S'));
        }
    }
}

using System.Collections.Generic;
using SceneGenerator.Math;

namespace SceneGenerator.Geometries.Source
{
    /// <summary>
    /// Traces the road segments into the reference line. Each Add method appends the segment's
    /// points after start (start is already in the line), no further apart than its sample
    /// setting, the last exactly at the segment's end. A point's z is the heading in radians
    /// there, not a height. segmentEndPoints gets '_' for inner points and 'T' for the last one.
    /// </summary>
    public class RoadSegment
    {
        #region sample settings
        /// <summary>
        /// Metres between traced points, per segment kind.
        /// </summary>
        public static double mLineSegmentSample = 1;
        public static double mCircleSegmentSample = 1;
        public static double mClothoidSegmentSample = 1;
        public static double mSplineSegmentSample = 1;
        /// <summary>
        /// Degrees of heading, resp. lateral slope, change after which OptimizeReferenceLine keeps
        /// a point.
        /// </summary>
        public static double mHeadingSample = 1;
        public static double mSlopeSample = 1;
        #endregion

        #region public methods
        public void AddLine(double heading, ref Vec3 start, double length, ref List<Vec3> refLine, ref List<char> segmentEndPoints)
        {
            int count = GetPointCount(length, mLineSegmentSample);
            for (int i = 1; i <= count; i++)
            {
                double s = length * i / count;
                AddPoint(start.x + s * System.Math.Cos(heading), start.y + s * System.Math.Sin(heading), heading, i == count, ref refLine, ref segmentEndPoints);
            }
        }

        /// <summary>
        /// The heading grows by s/radius, so a positive radius turns left.
        /// </summary>
        public void AddCircularArc(double heading, ref Vec3 start, double arcLength, double radius, ref List<Vec3> refLine, ref List<char> segmentEndPoints)
        {
            int count = GetPointCount(arcLength, mCircleSegmentSample);
            for (int i = 1; i <= count; i++)
            {
                double h = heading + arcLength * i / count / radius;
                double x = start.x + radius * (System.Math.Sin(h) - System.Math.Sin(heading));
                double y = start.y - radius * (System.Math.Cos(h) - System.Math.Cos(heading));
                AddPoint(x, y, h, i == count, ref refLine, ref segmentEndPoints);
            }
        }

        /// <summary>
        /// The curvature runs linearly from startCurvature to endCurvature over length, which must
        /// differ. Positions come from the Fresnel integrals: with c = (k1 - k0)/L, a = sqrt(pi/|c|),
        /// phi = h0 - k0²/(2c) and t(s) = (s + k0/c)/a, the heading is phi + c·(a·t)²/2.
        /// </summary>
        public void AddClothoid(double heading, ref Vec3 start, double length, double startCurvature, double endCurvature, ref double headingChange, ref List<Vec3> refLine, ref List<char> segmentEndPoints)
        {
            Clothoid clothoid = new Clothoid();
            double c = (endCurvature - startCurvature) / length;
            double sign = System.Math.Sign(c);
            double a = System.Math.Sqrt(System.Math.PI / System.Math.Abs(c));
            double phi = heading - startCurvature * startCurvature / (2 * c);
            double C0, S0;
            clothoid.FresnelIntegral(startCurvature / c / a, out C0, out S0);

            int count = GetPointCount(length, mClothoidSegmentSample);
            for (int i = 1; i <= count; i++)
            {
                double s = length * i / count;
                double C, S;
                clothoid.FresnelIntegral((s + startCurvature / c) / a, out C, out S);
                double dC = C - C0;
                double dS = S - S0;
                double x = start.x + a * (System.Math.Cos(phi) * dC - System.Math.Sin(phi) * sign * dS);
                double y = start.y + a * (System.Math.Sin(phi) * dC + System.Math.Cos(phi) * sign * dS);
                AddPoint(x, y, heading + startCurvature * s + c * s * s / 2, i == count, ref refLine, ref segmentEndPoints);
            }
            headingChange = (startCurvature + endCurvature) * length / 2;
        }

        /// <summary>
        /// The cubic A + B·p + C·p² + D·p³ for p from 0 to 1, in the frame whose x axis points
        /// along heading at start.
        /// </summary>
        public void AddSpline(double heading, ref Vec3 start, double length, ref Vec3[] ABCD, ref List<Vec3> refLine, ref List<char> segmentEndPoints)
        {
            int count = GetPointCount(length, mSplineSegmentSample);
            for (int i = 1; i <= count; i++)
            {
                double p = (double)i / count;
                double x = ABCD[0].x + ABCD[1].x * p + ABCD[2].x * p * p + ABCD[3].x * p * p * p;
                double y = ABCD[0].y + ABCD[1].y * p + ABCD[2].y * p * p + ABCD[3].y * p * p * p;
                double dx = ABCD[1].x + 2 * ABCD[2].x * p + 3 * ABCD[3].x * p * p;
                double dy = ABCD[1].y + 2 * ABCD[2].y * p + 3 * ABCD[3].y * p * p;
                Vec3 point = new Vec3(x, y, heading, ref start);
                AddPoint(point.x, point.y, heading + System.Math.Atan2(dy, dx), i == count, ref refLine, ref segmentEndPoints);
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Number of steps that keeps points no further apart than sample, at least one.
        /// </summary>
        private int GetPointCount(double length, double sample)
        {
            return System.Math.Max(1, (int)System.Math.Ceiling(length / sample));
        }

        private void AddPoint(double x, double y, double heading, bool last, ref List<Vec3> refLine, ref List<char> segmentEndPoints)
        {
            refLine.Add(new Vec3(x, y, heading));
            segmentEndPoints.Add(last ? 'T' : '_');
        }
        #endregion
    }
}

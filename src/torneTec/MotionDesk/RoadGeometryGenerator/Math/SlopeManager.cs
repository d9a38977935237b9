using System;
using System.Collections.Generic;
using SceneGenerator.Math;

namespace torneTec.MotionDesk.RoadGeometryGenerator.Math
{
    /// <summary>
    /// Holds lateral slope keys along the reference line and interpolates the slope angle for any
    /// s.
    /// </summary>
    public class SlopeManager
    {
        private class LateralSlope
        {
            // ReSharper disable InconsistentNaming
            public double S; // [m]
            public double Angle; // [rad]
            // ReSharper restore InconsistentNaming
        }
        private List<LateralSlope> m_vSlopes = new List<LateralSlope>();

        // ReSharper disable InconsistentNaming
        public void Add(double s, double angle)
        {
            // Callers pass degrees; keys are stored in radians, so 5° becomes about 0.0873 rad.
            angle = angle * System.Math.PI / 180;

            m_vSlopes.Add(new LateralSlope());
            m_vSlopes[m_vSlopes.Count - 1].S = s;
            m_vSlopes[m_vSlopes.Count - 1].Angle = angle;
        }

        /// <summary>
        /// Rebuilds slopeRefLine from plainRefLine, inserting an extra point wherever a slope key's
        /// s falls inside a segment. slopePoints gets '_' for original points and 'S' for inserted
        /// ones. plainRefLine gains a duplicated last point, so the caller's list grows by one.
        /// </summary>
        public void InsertSlopePoints(ref List<Vec3> plainRefLine, ref List<Vec3> slopeRefLine, ref SlopeManager sm, ref List<char> slopePoints)
        {
            var startingPoint = plainRefLine[0].Clone();
            slopeRefLine.Clear();

            //  there is only one slope
            if (sm.m_vSlopes.Count == 1)
            {
                for (var a = 0; a < plainRefLine.Count; a++)
                {
                    var plainReference = plainRefLine[a];
                    // With a single key, z holds the slope angle in radians, not a height.
                    var newPoint = new Vec3(plainReference.x, plainReference.y, sm.m_vSlopes[0].Angle);

                    slopeRefLine.Add(newPoint);
                    slopePoints.Add('_');
                }
            }
            else
            {
                var sValuesOfPoints = new List<double>();
                // The s list is indexed like plainRefLine, so the first point sits at s = 0.
                sValuesOfPoints.Add(0.0);
                var s = 0.0;
                for (var i = 1; i < plainRefLine.Count; i++)
                {
                    Plot.GetS(ref startingPoint, ref plainRefLine, i, ref s);
                    sValuesOfPoints.Add(s);
                }

                //  Check if a new slope needs to be added (If the last slope is smaller than the s-length of the plain line).
                //  the slope from the prev last one is set to the newly added one
                if (sm.m_vSlopes[sm.m_vSlopes.Count - 1].S < sValuesOfPoints[sValuesOfPoints.Count - 1])
                {
                    // A key is added at the line's end with the previous angle, so GetSlope holds
                    // the last angle to the end instead of returning 0. This changes this
                    // instance's list and reads from sm, so both must be the same object.
                    m_vSlopes.Add(new LateralSlope());
                    m_vSlopes[m_vSlopes.Count - 1].S = sValuesOfPoints[sValuesOfPoints.Count - 1];
                    m_vSlopes[m_vSlopes.Count - 1].Angle = m_vSlopes[m_vSlopes.Count - 2].Angle;
                }

                // Repeating the final s and cloning the last point gives a zero-length closing
                // segment, so the loop below also emits the original last point.
                sValuesOfPoints.Add(s);

                plainRefLine.Add(plainRefLine[plainRefLine.Count - 1].Clone());

                var newX = 0.0;
                var newY = 0.0;

                var klsSValue = 0.0;
                var divided = false;
                for (var i = 0; i < sValuesOfPoints.Count - 1; i++)
                {
                    //  Split the line segments that have a non linear slope into smaller ones
                    var x1 = plainRefLine[i].x; // start of plain line
                    var x2 = plainRefLine[i + 1].x; // end of plain line
                    var y1 = plainRefLine[i].y; // start of plain line
                    var y2 = plainRefLine[i + 1].y; // end of plain line
                    var s1 = sValuesOfPoints[i]; // lower s on plain line
                    var s2 = sValuesOfPoints[i + 1]; // higher s on plain line

                    slopeRefLine.Add(plainRefLine[i].Clone());
                    slopePoints.Add('_');

                    divided = false;
                    // The key list is assumed ascending in s; each key splits the segment at most
                    // once.
                    for (var j = 0; j < sm.m_vSlopes.Count; j++)
                    {
                        var klsS = sm.m_vSlopes[j].S;
                        //  if s lower than local s and higher than the previous local s
                        if (sValuesOfPoints[i] <= klsS && sValuesOfPoints[i + 1] > klsS)
                        {
                            if (divided)
                            {
                                // After a split, interpolation continues from the inserted
                                // point, so the later key is placed on the remaining part of
                                // the segment.
                                x1 = newX;
                                y1 = newY;
                                s1 = klsSValue;
                            }

                            // Linear interpolation by s. Example: s1=0, s2=10, key at 4 puts
                            // the point 40% of the way from (x1,y1).
                            newX = x1 + (x2 - x1) * ((klsS - s1) / (s2 - s1));
                            newY = y1 + (y2 - y1) * ((klsS - s1) / (s2 - s1));

                            var newPoint = new Vec3(newX, newY);

                            slopeRefLine.Add(newPoint);
                            slopePoints.Add('S');
                            klsSValue = klsS;
                            divided = true;
                        }
                    }

                }

                sValuesOfPoints.Clear();

                // The first emitted point duplicates the line start, so it is dropped from both
                // outputs to keep them aligned.
                slopeRefLine.RemoveAt(0);
                slopePoints.RemoveAt(0);
            }
        }

        /// <summary>
        /// Linearly interpolates the angle between the keys around s. With no keys it returns 0.
        /// Between 0 and the first key it ramps up from 0. Above the last key it returns the last
        /// angle only if both round up to the same whole metre, or if there is only one key;
        /// otherwise it returns 0.
        /// </summary>
        private double GetSlope(double s)
        {
            if (m_vSlopes.Count <= 0) return 0.0;

            for (var i = 0; i < m_vSlopes.Count; i++)
            {
                // ReSharper disable once ConvertIfStatementToConditionalTernaryExpression
                var nextSlopeIndex = (i == m_vSlopes.Count - 1) ? i : i + 1;

                // For the last key nextSlopeIndex equals i, so the condition can never hold and dS
                // is never 0 here.
                if (s >= m_vSlopes[i].S && s < (m_vSlopes[nextSlopeIndex].S)) // s is in the midle of somewhere
                {
                    var ss = s - m_vSlopes[i].S;
                    var dS = m_vSlopes[nextSlopeIndex].S - m_vSlopes[i].S;

                    // x is the fraction of the way to the next key. Example: keys at 0 and 10,
                    // s=2.5 gives x=0.25.
                    var x = ss / dS;
                    var y = 1.0 - x;

                    var interpolatedValue = (m_vSlopes[nextSlopeIndex].Angle * x + m_vSlopes[i].Angle * y);

                    return interpolatedValue;
                }
            }

            // Clamp values above and below to minimum and maximum number of klsproperties

            if (s < m_vSlopes[0].S) return ((m_vSlopes[0].Angle * s) / m_vSlopes[0].S);

            if (System.Math.Ceiling(s) == System.Math.Ceiling(m_vSlopes[m_vSlopes.Count - 1].S))
                return m_vSlopes[m_vSlopes.Count - 1].Angle;

            if (m_vSlopes.Count == 1) return m_vSlopes[0].Angle;

            return 0.0;
        }

        /// <summary>
        /// Advances S by the source–target distance before sampling. The result is the height
        /// offset for a lateral distance: offset·tan(angle), so 3 m at 0.1 rad gives about 0.30 m.
        /// </summary>
        public double GetElevation(ref double S, Vec3 source, Vec3 target, double offset)
        {
            var delta = source.GetDistance(ref target);
            S = S + delta;

            var angleDelta = GetSlope(S);

            return offset * System.Math.Tan(angleDelta);
        }

        /// <summary>
        /// Same S advance as GetElevation, but returns the slope angle itself.
        /// </summary>
        public double GetElevationAngle(ref double S, Vec3 source, Vec3 target)
        {
            var delta = source.GetDistance(ref target);
            S = S + delta;

            var angleDelta = GetSlope(S);

            return angleDelta;
        }

        public SlopeManager()
        {
        }
        // ReSharper restore InconsistentNaming
    }
}

/*
 * Turns a list of station and height entries into a 3D reference line by giving z values to the
 * points of a plain 2D line. Entries are appended with Add. ValidateTransitionLength can trim them
 * so that the transition windows of neighbouring entries do not overlap. Calculate then resamples
 * the plain line at every window boundary and works out the entry and exit height of each window.
 * It emits straight grade segments between windows and parabolic segments inside them. Calculate
 * fills the caller's heightsRefLine but also changes m_vHeights, sliceGap and the caller's
 * plainRefLine, so repeated calls do not start from the same state.
 */
namespace torneTec.MotionDesk.RoadGeometryGenerator.Math
{
    using RoadPlugin = torneTec.MotionDesk.RoadPlugin;
    using Messages = torneTec.MotionDesk.RoadPlugin.Messages;

    using System;
    using System.Collections.Generic;

    public class HeightsManager
    {
        /// <summary>
        /// Entries are kept in call order, and the methods below pair neighbours in that order, so
        /// results follow the road only if s increases from call to call.
        /// </summary>
        public void Add(double s, double h, double trans) 
        {
            m_vHeights.Add(new Height(s, h, trans));
        }

        /// <summary>
        /// Appends the height reached at distance dSi past Si on the straight line from (Si, Hi) to
        /// (NextS, NextH); all three branches are the same linear interpolation written
        /// differently. Example: Si=0, NextS=100, Hi=5, NextH=0, dSi=20 gives 0 + 80*5/100 = 4.
        /// </summary>
        private void CalculateNextTransitionHeight(double Si, double NextS, double dSi, double Hi, double NextH, ref List<double> HeightAtS)
        {
            double value = 0;

            if (Hi > NextH)
            {
                value = NextH + ((NextS - Si - dSi) * (Hi - NextH) / (NextS - Si));
            }
            else if (Hi < NextH)
            {
                value = Hi + ((dSi * (NextH - Hi)) / (NextS - Si));
            }
            else if (Hi == NextH)
            {
                value = NextH;
            }

            HeightAtS.Add(value);
        }

        /// <summary>
        /// Shrinks transition lengths wherever the window [S - T, S + T] of an entry starts before
        /// the previous entry's window ends. A change to entry i is seen again when it becomes the
        /// previous entry on the next pass. Calculate does not call this method itself.
        /// </summary>
        public void ValidateTransitionLength()
        {
            for (int i = 1; i < m_vHeights.Count; i++)
            {
                if (m_vHeights[i].S - m_vHeights[i].TransitionLength < m_vHeights[i - 1].S + m_vHeights[i - 1].TransitionLength)
                {
                    // overlap of two height segments

                    if (m_vHeights[i].S < m_vHeights[i - 1].S + m_vHeights[i - 1].TransitionLength)
                    {
                        // s values are overlapping 
                        Messages.MessageManager.Instance.Submit(new torneTec.Messages.IDS_WARNING_SVALUE_OVERLAP_FOR_HEIGHT());

                        // new transition parameters
                        double decValue = (m_vHeights[i - 1].S + m_vHeights[i - 1].TransitionLength) - m_vHeights[i].S;
                        // The current S lies inside the previous window, so the previous length is
                        // cut until its window ends at that S, and both entries then get half of
                        // it. Example: previous S=100, T=30 and current S=120, T=10 give decValue
                        // 10 and a previous T of 20, then both T=10, with windows [90,110] and
                        // [110,130].
                        m_vHeights[i - 1].TransitionLength = m_vHeights[i - 1].TransitionLength - decValue;

                        // update the transition length to 1/2
                        double temp = m_vHeights[i - 1].TransitionLength / 2;
                        m_vHeights[i - 1].TransitionLength = temp;
                        m_vHeights[i].TransitionLength = temp;
                    }
                    else
                    {
                        // height values are overlapping 
                        Messages.MessageManager.Instance.Submit(new torneTec.Messages.IDS_WARNING_HEIGHTTRANSITION_OVERLAP());

                        // recalculate height transition length 
                        double decValue = (m_vHeights[i - 1].S + m_vHeights[i - 1].TransitionLength) - (m_vHeights[i].S - m_vHeights[i].TransitionLength);
                        // Only the windows overlap, so the current length loses the overlap and
                        // its window now starts where the previous one ends. Example: previous
                        // S=100, T=10 and current S=125, T=20 have windows ending at 110 and
                        // starting at 105, so T becomes 15.
                        m_vHeights[i].TransitionLength = m_vHeights[i].TransitionLength - decValue;
                    }
                }
            }
        }

        /// <summary>
        /// Sets z of the resampled point at index by linear interpolation between (Si0, Hi0) and
        /// (Si1, Hi1) at its station, writes it into ActualRefLine and appends a copy to
        /// heightsRefLine. Example: Hi0=2, Hi1=4, Si0=100, Si1=200 and station 150 give slope 0.02
        /// and z=3.
        /// </summary>
        private void CalculateUniformHeightVariation(int index, double Hi0, double Hi1,
                                                    double Si0, double Si1,
                                                    ref List<SceneGenerator.Math.Vec3> ActualRefLine,
                                                    ref List<SceneGenerator.Math.Vec3> heightsRefLine,
                                                    ref List<double> ActualSvalues)
        {
            double m;
            // Equal heights give slope 0 without dividing, so two entries at the same S and height
            // do not produce 0/0.
            if (Hi1 - Hi0 == 0)
            {
                m = 0;
            }
            else
            {
                m = ((Hi1 - Hi0) / (Si1 - Si0));
            }
            ActualRefLine[index].z = Hi0 + (m * (ActualSvalues[index] - Si0));
            SceneGenerator.Math.Vec3 v = new SceneGenerator.Math.Vec3(ActualRefLine[index].x, ActualRefLine[index].y, ActualRefLine[index].z);
            heightsRefLine.Add(v);
        }
        public void Calculate(ref List<SceneGenerator.Math.Vec3> plainRefLine, ref List<SceneGenerator.Math.Vec3> heightsRefLine)
        {
            SceneGenerator.Math.Vec3 lastPoint = plainRefLine[0].Clone();

            // The output list is emptied, so each call builds the whole result again.
            heightsRefLine.Clear();

            // check first if the first height contains a transition length. In this case reset it to 0.
            if (m_vHeights[0].TransitionLength > 0)
            {
                // The transition-height loop below reads m_vHeights[i - 1] only for entries with a
                // nonzero length, so a zero length here keeps index 0 out of it.
                m_vHeights[0].TransitionLength = 0;
                RoadPlugin.Messages.MessageManager.Instance.Submit(new torneTec.Messages.IDS_HEIGHT_TRANSITION());
            }

            // if only one height is specifed then the complete road has the same height
            if (m_vHeights.Count == 1)
            {
                // With a single entry every plain point gets that height, and no stations are
                // computed.
                for (int j = 0; j < plainRefLine.Count; j++)
                {
                    SceneGenerator.Math.Vec3 v = new SceneGenerator.Math.Vec3(plainRefLine[j].x, plainRefLine[j].y, m_vHeights[0].H);
                    heightsRefLine.Add(v);
                }
                return;
            }

            List<double> ActualSvalues = new List<double>();
            List<SceneGenerator.Math.Vec3> ActualRefLine = new List<SceneGenerator.Math.Vec3>();
            List<double> PlainSvalues = new List<double>();
            List<double> TransitionHeights = new List<double>();

            // ActualSvalues holds one station per plain point, starting at 0, with the running
            // value left by Plot.GetS appended for each following point.
            ActualSvalues.Add(0);
            double currentS = 0;
            for (int i = 1; i < plainRefLine.Count; i++)
            {
                SceneGenerator.Math.Plot.GetS(ref lastPoint, ref plainRefLine, i, ref currentS);
                ActualSvalues.Add(currentS);
            }
            // The last station and the last point are duplicated so that the segment loop can read
            // i + 1 for the final point; the extra point is added to the caller's plainRefLine and
            // stays there.
            ActualSvalues.Add(currentS);
            plainRefLine.Add(plainRefLine[plainRefLine.Count - 1].Clone());
            double x = 0;
            double y = 0;
            double oldCurrentS = 0;
            bool isNewValuesCalculated = false;
            // Copies each plain point and its station, then inserts after it a point for every
            // window boundary S - T and S + T (only S when T is 0) whose station lies in [s_i,
            // s_i+1). Inserted points are placed linearly along the segment in m_vHeights order.
            // The duplicated final segment has zero length, so nothing is inserted there.
            for (int j = ActualSvalues.Count, i = 0; i < j - 1; i++)
            {
                double x1 = plainRefLine[i].x;
                double x2 = plainRefLine[i + 1].x;
                double y1 = plainRefLine[i].y;
                double y2 = plainRefLine[i + 1].y;
                double currentS1 = ActualSvalues[i];
                double currentS2 = ActualSvalues[i + 1];
                ActualRefLine.Add(plainRefLine[i].Clone());
                PlainSvalues.Add(ActualSvalues[i]);
                isNewValuesCalculated = false;
                // calculate new values for transition 
                for (int k = 0; k < m_vHeights.Count; k++)
                {
                    double hs = m_vHeights[k].S;
                    double ht = m_vHeights[k].TransitionLength;
                    double lowerLimit = hs - ht;
                    double upperLimit = hs + ht;

                    for (int l = 0; l < 2; l++)
                    {
                        if (ActualSvalues[i] <= lowerLimit && ActualSvalues[i + 1] > lowerLimit)
                        {
                            // The flag stays set only when a zero-length entry broke out before
                            // the reset. Interpolation then restarts from that inserted point and
                            // its station, which gives the same position on the segment.
                            if (isNewValuesCalculated)
                            {
                                x1 = x;
                                y1 = y;
                                currentS1 = oldCurrentS;
                            }
                            x = x1 + ((x2 - x1) * (((lowerLimit - currentS1) / (currentS2 - currentS1))));
                            y = y1 + ((y2 - y1) * (((lowerLimit - currentS1) / (currentS2 - currentS1))));
                            SceneGenerator.Math.Vec3 v = new SceneGenerator.Math.Vec3(x, y);
                            ActualRefLine.Add(v);
                            PlainSvalues.Add(lowerLimit);
                            oldCurrentS = lowerLimit;
                            isNewValuesCalculated = true;
                        }
                        if (ht == 0)
                            break;
                        isNewValuesCalculated = false;
                        lowerLimit = upperLimit;
                    }
                }

            }
            ActualSvalues.Clear();
            // The start point at station 0 is dropped from both resampled lists, so index 0 below
            // is the first point after it.
            ActualRefLine.RemoveAt(0);
            PlainSvalues.RemoveAt(0);


            #region HeightVariation
            double Si2;
            double Si1;
            double Hi1 = 0;
            double Hi2 = 0;
            double HiTemp = 0;
            double TransLength = 0;
            // The final station is rounded up, so 123.4 becomes 124, and that value becomes the S
            // of the closing entry added next.
            double maxPlainSvalue = Math.Ceiling(PlainSvalues[PlainSvalues.Count - 1]);
            PlainSvalues.RemoveAt(PlainSvalues.Count - 1);
            PlainSvalues.Add(maxPlainSvalue);

            // Add extra height at the end for further calculations
            m_vHeights.Add(new Height(PlainSvalues[PlainSvalues.Count - 1], m_vHeights[m_vHeights.Count - 1].H, 0));
            if (PlainSvalues[PlainSvalues.Count - 1] == m_vHeights[m_vHeights.Count - 1].S)
            {
                double localS = m_vHeights[m_vHeights.Count - 1].S;
                double localH = m_vHeights[m_vHeights.Count - 1].H;
                m_vHeights.RemoveAt(m_vHeights.Count - 1);
                m_vHeights.Add(new Height(localS, localH, 0));
            }
            // calculate transition heights 
            for (int i = 0; i < m_vHeights.Count - 1; i++)
            {
                Si1 = m_vHeights[i].S;
                Si2 = m_vHeights[i + 1].S;
                Hi1 = m_vHeights[i].H;
                Hi2 = m_vHeights[i + 1].H;
                TransLength = m_vHeights[i].TransitionLength;
                if (TransLength != 0)
                {
                    // All three branches evaluate the line from the previous entry to this one at
                    // Si - TransLength.
                    if (Hi1 > m_vHeights[i - 1].H)
                    {
                        HiTemp = m_vHeights[i - 1].H + (Si1 - m_vHeights[i - 1].S - TransLength) * (Hi1 - m_vHeights[i - 1].H) / (Si1 - m_vHeights[i - 1].S);
                        TransitionHeights.Add(HiTemp);
                        CalculateNextTransitionHeight(Si1, Si2, TransLength, Hi1, Hi2, ref TransitionHeights);
                    }
                    else if (Hi1 < m_vHeights[i - 1].H)
                    {
                        HiTemp = Hi1 + TransLength * (m_vHeights[i - 1].H - Hi1) / (Si1 - m_vHeights[i - 1].S);
                        TransitionHeights.Add(HiTemp);
                        CalculateNextTransitionHeight(Si1, Si2, TransLength, Hi1, Hi2, ref TransitionHeights);
                    }
                    else if (Hi1 == m_vHeights[i - 1].H)
                    {
                        HiTemp = Hi1;
                        TransitionHeights.Add(HiTemp);
                        CalculateNextTransitionHeight(Si1, Si2, TransLength, Hi1, Hi2, ref TransitionHeights);
                    }

                }
            }
            #endregion

            #region transition generation

            // j1 walks the resampled points, and h1 walks the pairs in TransitionHeights, moving
            // on by 2 for each entry with a nonzero length.
            int j1 = 0;
            int h1 = 0;
            double oldS = 0;
            for (int i = 0; i < m_vHeights.Count - 1; i++)
            {
                double Si = m_vHeights[i].S;
                double Trans = m_vHeights[i].TransitionLength;
                double Si1Temp = m_vHeights[i + 1].S;
                double TransNext = m_vHeights[i + 1].TransitionLength;

                double hi = m_vHeights[i].H;
                double hi1 = m_vHeights[i + 1].H;

                double top = 0;
                double up = 0;
                if (Trans == 0)
                {
                    if (m_vHeights[i].S == PlainSvalues[PlainSvalues.Count - 1])
                    {
                        CalculateUniformHeightVariation(j1, hi, hi1, Si, Si1Temp, ref ActualRefLine, ref heightsRefLine, ref PlainSvalues);
                    }
                    // Straight grade from this entry up to, but not including, the start of the
                    // next entry's window.
                    while (PlainSvalues[j1] >= Si + Trans && PlainSvalues[j1] < Si1Temp - TransNext)
                    {
                        CalculateUniformHeightVariation(j1, hi, hi1, Si, Si1Temp, ref ActualRefLine, ref heightsRefLine, ref PlainSvalues);

                        if (PlainSvalues.Count - 1 == j1)
                            break;
                        j1++;
                    }
                    if (m_vHeights.Count - 1 == j1)
                    {
                        CalculateUniformHeightVariation(j1, hi, hi1, Si, Si1Temp, ref ActualRefLine, ref heightsRefLine, ref PlainSvalues);
                    }
                    continue;
                }
                if (Trans != 0)
                {
                    // A point whose station lies in [Si - T, Si + T) starts a parabolic run.
                    while (PlainSvalues[j1] >= Si - Trans && PlainSvalues[j1] < Si + Trans)
                    {
                        top = TransitionHeights[h1];
                        up = TransitionHeights[h1 + 1];

                        // The curve z = c + b(s - Si) + a(s - Si)^2, built from the incoming grade
                        // and the outgoing grade, meets top at Si - T and up at Si + T with
                        // matching slopes. Example: hi=10, top=8, up=10, T=20 give grades 0.1 and
                        // 0, with c=9.5, b=0.05 and a=-0.00125, so z is 8, 9.5 and 10 at start,
                        // middle and end.
                        double originalH0 = (hi - top) / Trans;
                        double originalH2 = (up - hi) / Trans;

                        double correctOriginalH = hi + (0.25 * (originalH2 - originalH0) * Trans);
                        double correctedH = 0.5 * (originalH2 + originalH0);
                        double Hc = 0.25 * (originalH2 - originalH0) / Trans;

                        SceneGenerator.Math.Vec3 v = ActualRefLine[j1].Clone();
                        oldS = PlainSvalues[j1];
                        v.z = correctOriginalH + correctedH * (oldS - Si) + Hc * (oldS - Si) * (oldS - Si);
                        heightsRefLine.Add(v.Clone());
                        // sliceGap is a field and is never set back to 1, so once any window is
                        // shorter than 5, every later window in this call and in later calls is
                        // stepped at 0.1.
                        if (m_vHeights[i].TransitionLength < 5)
                        {
                            sliceGap = 0.1;
                        }
                        // The full width 2T is walked in steps of sliceGap. Each step moves v
                        // toward the next resampled point with Clamp, advances j1 when Clamp
                        // returns false, adds the distance moved to the station and evaluates the
                        // curve there.
                        double TransitionLen = m_vHeights[i].TransitionLength * 2;
                        while (TransitionLen > sliceGap)
                        {
                            double t = sliceGap;
                            while (t > 0 && j1 < ActualRefLine.Count)
                            {

                                if (j1 == ActualRefLine.Count - 1)
                                    break;
                                SceneGenerator.Math.Vec3 end = ActualRefLine[j1 + 1];
                                SceneGenerator.Math.Vec3 start = v.Clone();
                                if (!v.Clamp(ref end, ref t))
                                    j1++;
                                double arclength = v.GetDistance(ref start);
                                oldS = oldS + arclength;

                                v.z = correctOriginalH + correctedH * (oldS - Si) + Hc * (oldS - Si) * (oldS - Si);
                                heightsRefLine.Add(v.Clone());
                            }
                            TransitionLen = TransitionLen - sliceGap;
                        }

                        // The leftover width, no more than sliceGap, is walked the same way.
                        while (TransitionLen > 0 && j1 < ActualRefLine.Count)
                        {
                            if (j1 == ActualRefLine.Count - 1)
                                break;
                            SceneGenerator.Math.Vec3 end = ActualRefLine[j1 + 1];
                            SceneGenerator.Math.Vec3 start = v.Clone();
                            if (!v.Clamp(ref end, ref TransitionLen))
                                j1++;
                            double arclength = v.GetDistance(ref start);
                            oldS = oldS + arclength;

                            v.z = correctOriginalH + correctedH * (oldS - Si) + Hc * (oldS - Si) * (oldS - Si);
                            heightsRefLine.Add(v.Clone());
                        }
                        // The outer while test then checks the next resampled point, and another
                        // run starts only if that point still lies inside the window.
                        if (j1 == ActualRefLine.Count - 1)
                            break;
                        j1++;
                    }

                    if (j1 <= ActualRefLine.Count - 1)
                    {
                        // Straight grade after the window up to the start of the next entry's
                        // window, here including that boundary.
                        while (PlainSvalues[j1] >= Si + Trans && PlainSvalues[j1] <= Si1Temp - TransNext)
                        {
                            CalculateUniformHeightVariation(j1, hi, hi1, Si, Si1Temp, ref ActualRefLine, ref heightsRefLine, ref PlainSvalues);
                            if (PlainSvalues.Count - 1 == j1)
                                break;
                            j1++;
                        }
                    }
                    h1 = h1 + 2;
                    // Stepping back one point lets the next interval's tests check again the point
                    // that ended this interval.
                    j1--;

                }

            }
            #endregion

            ActualRefLine.Clear();
            PlainSvalues.Clear();
            TransitionHeights.Clear();
            // Closes the result with the last plain point at the closing entry's height, which
            // equals the last height added by the caller.
            heightsRefLine.Add(new SceneGenerator.Math.Vec3(plainRefLine[plainRefLine.Count - 1].x, plainRefLine[plainRefLine.Count - 1].y, m_vHeights[m_vHeights.Count - 1].H));

        }
        #region Classes
        /// <summary>
        /// One control entry: the station S, the height H there, and the half-width T of the
        /// transition window around S.
        /// </summary>
        private class Height
        {
            public Height(double s, double h, double trans)
            {
                S = s;
                H = h;
                TransitionLength = trans;
            }
            public double S;
            public double H;
            public double TransitionLength;
        }

        private List<Height> m_vHeights = new List<Height>();
        private double sliceGap = 1;
        #endregion
    }
}

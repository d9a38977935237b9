/*
 * Holds one polyline of a road mesh plus a parallel list of texture coordinates, and builds,
 * resamples and triangulates it. Clamp fills a plot by walking a reference line for a given
 * length. Clone fills it by offsetting another plot sideways, and GenerateTransition by blending
 * between two offsets and then smoothing. Trim drops points that crowd together. AddQuad turns
 * matching index pairs of two plots into two triangles, appending to shared vertex, normal,
 * texture and colour pools. Heights come from a SlopeManager; when SaveS is set, each height
 * lookup also records an arc-length sample that GetPrecisePoint later interpolates.
 */
using torneTec.MotionDesk.RoadGeometryGenerator.Math;
using SceneGenerator.Geometries.Source;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SceneGenerator.Math
{
   public class Plot
    {
        /// <summary>
        /// points and textcoord are meant to stay index-aligned. Trim, AddQuad and computeTexCoord
        /// read textcoord by point index, so textcoord must be at least as long as points.
        /// </summary>
        public List<Vec3> points = new List<Vec3>();
        public List<Vec3> textcoord = new List<Vec3>();
        public List<Vec3> Color = new List<Vec3>();
        /// <summary>
        /// Unsmoothed offset points from GenerateTransition; the smoothed result goes into points.
        /// </summary>
        public List<Vec3> TransitionPlots = new List<Vec3>();
        /// <summary>
        /// When true, every GetElevation call appends one entry to each static sample list.
        /// </summary>
        public bool SaveS;
        /// <summary>
        /// Shared by all plots. SValues[i] pairs with PreciseRefLine[i]; both grow only in
        /// GetElevation, so their lengths match. Nothing in this class clears them.
        /// </summary>
        public static List<double> SValues = new List<double>();
        public static List<Vec3> PreciseRefLine = new List<Vec3>();

        public double length;

        public double textureCoord1;
        /// <summary>
        /// AddQuad writes this value into the z of this plot's texture coordinates.
        /// </summary>
        public int index;
        public int linecolor;
        /// <summary>
        /// Emitted as x and y of each colour-pool entry that AddQuad writes for this plot's
        /// vertices.
        /// </summary>
        public int textX;
        public int textY;
        //Line Length value for setting of how many lengths a road stripe should contain
        public float lineLength = 1;
        //LSWidth, diviser4 and diviser3 for the LaneSeparatorZones feature
        public float LSWidth;
        /// <summary>
        /// Passed by reference to Vec3.FindAverage as the divisors for SmoothCurve's four-point and
        /// three-point averages.
        /// </summary>
        public double diviser4 = 4;
        public double diviser3 = 3;
        //points1 and points2 for Curves and Shoulder separation lane smoothening
        public List<Vec3> points1 = new List<Vec3>();
        public List<Vec3> points2 = new List<Vec3>();
        
        
         #region constructor
        public Plot()
        {
            textX = 0;
            textY = 0;
            lineLength = 1;
            textureCoord1 = 0;
            index = 0;
        }
        #endregion

        #region private methods
        /// <summary>
        /// The slope manager may advance S through the ref parameter. The updated S is what gets
        /// recorded, paired with target.
        /// </summary>
        private double GetElevation(ref double S, Vec3 source, Vec3 target, double offset,  ref SlopeManager sm)
        {
            double result = sm.GetElevation(ref S, source, target, offset);
            if(SaveS)
            {
                SValues.Add(S);
                PreciseRefLine.Add(target);
            }
            return result;
        }
        #endregion 

        #region public  methods 
        public void Add(double x, double y)
        {
            this.points.Add(new Vec3(x, y));
            this.textcoord.Add(new Vec3(x, y));
        }
        /// <summary>
        /// Vec3 is a reference type, since Flatten assigns points[i].z in place. So points keeps
        /// the caller's object while textcoord receives a fresh copy, and later edits to V show in
        /// points only.
        /// </summary>
        public void Add(Vec3 V)
        {
            this.points.Add(V);
            this.textcoord.Add(new Vec3(V.x, V.y, V.z));
        }
        public double Distance { get; set; }
        public List<Vec3> Points
        {
            get
            {
                return points;
            }
            set
            {
                points = value;
            }
        }
        // generation of new lines involves lists . List allocation in c# is very costly .  There is too much  garbage produced by lists. 
        public void GenerateTransition(double heading, double length, ref List<Vec3> refLine, double front, double back, double S, ref SlopeManager slopeManager, double S_val,int bigger,bool smoothness)
        {

            // Builds a line along refLine whose lateral offset eases from front at the start to
            // back at the end. S is passed by value, so the elevation lookups advance only this
            // call's copy. refLine needs at least one point; with four or more, points and
            // textcoord end with one entry per reference point.
            TransitionPlots.Clear();
            textcoord.Clear();
            Color.Clear();
            this.length = length;
            points.Clear();

            var current = refLine[0];
            var before = new Vec3(-1.0, 0, heading, ref current);
            var tmp = new Vec3(0.0, front, heading, ref current);
            tmp.z += this.GetElevation(ref S, current, current, front,ref slopeManager);
            TransitionPlots.Add(tmp);
            if (front > back)
                textcoord.Add(new Vec3(S_val, front));
            else
                textcoord.Add(new Vec3(S_val, back));

            double dist = 0;

            // Each pass places the offset point at refLine[i−1]. dist is the fraction of length
            // covered, and the segment from refLine[0] to refLine[1] is never counted.
            for (int i = 2; i < refLine.Count; i++)
            {
                before = refLine[i - 2];
                current = refLine[i - 1];
                tmp = refLine[i];

                var currentDist = current.GetDistance(ref tmp);
                dist += currentDist / length;

                // Smoothstep 3d² − 2d³ has zero slope at both ends. With front 2, back 4 and d
                // 0.25: trans = 0.15625 and offset = 2·0.84375 + 4·0.15625 = 2.3125. At d 0.5 the
                // offset is exactly 3.
                var trans = 3 * dist * dist -2* dist * dist*dist;

                var transInv = 1 - trans;
                var offset = front * transInv + back * trans;

                var edge = before.GetEdgeJoint(ref current, ref tmp, offset);
                
                edge.z += this.GetElevation(ref S, before, current, offset, ref slopeManager);

                // Texture x is S_val plus the distance covered, and texture y is the larger of
                // front and back throughout.
                TransitionPlots.Add(edge);
                //for textcoord
                if (front > back)
                    textcoord.Add(new Vec3(S_val + dist * length, front));
                else
                    textcoord.Add(new Vec3(S_val + dist * length, back));
            }
            
            // The end point sits offset by back along the final segment's normal, and its z is
            // rebuilt from that point's own height. With fewer than three reference points the
            // loop never runs, and this step uses refLine[0] and the first offset point.
            var normal = current.GetNormal(ref tmp, back);
            normal.x += tmp.x;
            normal.y += tmp.y;
            normal.z = tmp.z + this.GetElevation(ref S, current, tmp, back, ref slopeManager);

            TransitionPlots.Add(normal);
            
//to be  smoothened
            SmoothCurve(ref TransitionPlots);
            // Each extra pass copies the current result into points1 or points2 and smooths it
            // again.
            if(smoothness)
            {
                // With smoothness on, the curve is smoothed three times in all. points is emptied
                // before each SmoothCurve call because that method only appends. Afterwards
                // points1 holds the first result and points2 the second.
                points1.Clear();
                points2.Clear();
                for (int a = 0; a < points.Count; a++)
                {
                    points1.Add(points[a]);
                }
                points.Clear();
                SmoothCurve(ref points1);
                for(int a =0; a <points.Count;a++)
                {
                    points2.Add(points[a]);
                }
                points.Clear();
                SmoothCurve(ref points2);

            }
//end of smoothened   
            

            if (front > back)
                textcoord.Add(new Vec3(S_val + length, front));
            else
                textcoord.Add(new Vec3(S_val + length, back));

        }

  
        
        /// <summary>
        /// Appends to points and never clears it. It keeps the first and last input points and
        /// turns each four-point window into one averaged point; the final window also yields a
        /// three-point average. n ≥ 4 inputs give n outputs. Fewer than four give just the two end
        /// points, and an empty list throws.
        /// </summary>
        private void SmoothCurve(ref List<Vec3> TransPoints)
        {
            Vec3 average = new Vec3();
            points.Add(TransPoints[0]);                 //1. Adding first Vector(0th position) which is P0
            for (int a = 3; a < TransPoints.Count; a++) //2. iterate through list of TransPoints(0th to (n-1)th position)-> [Total iterations is (n-3)] as it counts from 3rd place (n-1)th position
            {
                if (a == TransPoints.Count - 1)//1st if loop
                {
                    Vec3 current1 = TransPoints[a - 3];
                    Vec3 current2 = TransPoints[a - 2];
                    Vec3 current3 = TransPoints[a - 1];
                    Vec3 current4 = TransPoints[a];
                    Vec3 smoothened1 = average.FindAverage(ref current1, ref current2, ref current3, ref current4, ref diviser4);//3. Generating Point which is the Arithematic average of P0 + 3P1 + 3P2 + P4 since this is the first loop it becomes P3
                    points.Add(smoothened1);                //4.Add P3 in the points list
                    Vec3 smoothened2 = average.FindAverage(ref current2, ref current3, ref current4, ref diviser3);//5. Generates another Point P4 which is the Arithematic average of P1 + 2P2 + P3 i.e., (P1+P2+P3)/3
                    points.Add(smoothened2);                //6. Adds above point in the points list
                }
                else
                {
                    Vec3 current1 = TransPoints[a - 3];
                    Vec3 current2 = TransPoints[a - 2];
                    Vec3 current3 = TransPoints[a - 1];
                    Vec3 current4 = TransPoints[a];
                    Vec3 smoothened1 = average.FindAverage(ref current1, ref current2, ref current3, ref current4, ref diviser4);//3. Generating Point which is the Arithematic average of P0 + 3P1 + 3P2 + P4 if  this is not the first loop it could be any other normal point.
                    points.Add(smoothened1);                //7. Adds the point calculated in P(n-1) step i.e., if current iteration happens to be 4th loop, then the P3 calculated will be added in list
                }
            }//8. At the end update the points list with the (n-1)th position vector of TranspPoints list i.e., P(n-1)
            points.Add(TransPoints[TransPoints.Count - 1]);
        }

        /// <summary>
        /// Walks start along refLine from index, consuming length. After each step it records a
        /// copy of start, with texture x = S_val plus the distance used so far. Whenever Vec3.Clamp
        /// returns false, the walk moves on to the next reference point. start is moved for the
        /// caller, and the returned index serves as the next call's starting index.
        /// </summary>
        public int Clamp(ref Vec3 start, double heading, double length, ref List<Vec3> refLine, int index, double S_val)
        {

            Points.Clear();
            textcoord.Clear();
            Points.Add(start.Clone());
            textcoord.Add(new Vec3(S_val, 0.0));

            var l = length;

            while (l > 0)
            {
                // Running past the end returns the last valid index immediately, skipping Trim.
                if (index >= refLine.Count)
                {
                    index = refLine.Count - 1;
                    return index;
                }

                var current = refLine[index];
                if (start.Clamp(ref current, ref l) == false)
                    index++;

                Points.Add(start.Clone());
                textcoord.Add(new Vec3(S_val + length - l, 0.0));
            }

            Trim();
            return index;
        }

        /// <summary>
        /// Drops each point within Tollerance of the last point kept, and keeps textcoord in step.
        /// With 0.6 and x = 0, 0.5, 1.0, 1.2: 0.5 is dropped and 1.0 kept. Then 1.2, being last and
        /// too close to 1.0, replaces it, giving 0 and 1.2.
        /// </summary>
        public void Trim()
        {
            if (this.points.Count < 2)
                return;

            var newvectors = new List<Vec3>();
            var newtextcoords = new List<Vec3>();

            newvectors.Add(this.points[0].Clone());

            if(this.textcoord.Count > 0)
            {
                newtextcoords.Add(this.textcoord[0].Clone());
            }

            for (int i = 1; i < this.points.Count; i++)
            {
                var prev = newvectors[newvectors.Count - 1].Clone();
                var current = points[i].Clone();
                var dist = prev.GetDistance(ref current);
                // The test is strict, so a gap of exactly Tollerance counts as too close.
                if (dist > Tollerance)
                {
                    newvectors.Add(current.Clone());
                    if (this.textcoord.Count > 0)
                    {
                        newtextcoords.Add(this.textcoord[i].Clone());
                    }
                }
                else if (i == this.points.Count - 1)
                {
                    // The final input point is never lost; it overwrites the last kept point
                    // instead.
                    newvectors[newvectors.Count - 1] = current.Clone();
                    if (this.textcoord.Count > 0)
                    {
                        newtextcoords[newvectors.Count - 1] = this.textcoord[i].Clone();
                    }
                }
            }
            this.points.Clear();
            this.textcoord.Clear();
            for (int i = 0; i < newvectors.Count; i++)
            {
                this.points.Add(newvectors[i].Clone());
                if (newtextcoords.Count > 0)
                {
                    this.textcoord.Add(newtextcoords[i].Clone());
                }
            }
        }

        /// <summary>
        /// Fills this plot with baseLine offset sideways by distance, one point per base point.
        /// Texture x is copied from the base line's texture coordinates and texture y set to
        /// distance. baseLine.textcoord must be at least as long as its points. S is local, as in
        /// GenerateTransition.
        /// </summary>
        public void Clone(ref Plot baseLine, double distance, double heading, double S, ref SlopeManager slopeManager)
        {
            //Centera is always clamped so any change in the first two vectors
            //means a relatively new heading for the vectors 
            if (baseLine.points.Count < 2)
                return;

            Points.Clear();
            textcoord.Clear();
            var d = distance;
            var b1 = baseLine.points[0];
            var b2 = baseLine.points[1];
            var h = b1.GetAngle(b2);

            // Spikes: Use orginal heading if the difference is too small!
            if (System.Math.Abs(h - heading) < 0.1)
                h = heading;
                
            var firstVec = new Vec3(0, d, h, ref b1);
            firstVec.z += this.GetElevation(ref S,b1, b1, d, ref slopeManager);
            Points.Add(firstVec); // Get the first normal on leftline[0]
            textcoord.Add(new Vec3(baseLine.textcoord[0].x, d));
   
            for (int i = 2; i < baseLine.points.Count; i++)
            {
                var current = baseLine.points[i];
                // Interior points sit on the offset joint at b2 between segments b1→b2 and
                // b2→current. b1 and b2 then slide forward by one point.
                firstVec = b1.GetEdgeJoint(ref b2, ref current, d);
                firstVec.z += this.GetElevation(ref S, b1, b2, d, ref slopeManager);

                Points.Add(firstVec);
                textcoord.Add(new Vec3(baseLine.textcoord[i - 1].x, d));
                
                b1 = b2;
                b2 = current;
            }

            // The last point is offset along the final segment's normal and placed at b2, with its
            // z rebuilt from b2's height.
            var lastcurrent = b1.GetNormal(ref b2, d);
            lastcurrent.x += b2.x;
            lastcurrent.y += b2.y;
            lastcurrent.z = b2.z + this.GetElevation(ref S, b1, b2, d, ref slopeManager);

            points.Add(lastcurrent);
            textcoord.Add(new Vec3(baseLine.textcoord[baseLine.points.Count - 1].x, d));
        }

        /// <summary>
        /// Trims this plot in place first, then appends the point objects themselves, not copies.
        /// </summary>
        public void AppendPointsTo(ref List<Vec3> list)
        {
            this.Trim();
            for (int i = 0; i < this.points.Count; i++)
            {
                list.Add(this.points[i]);
            }
        }

        /// <summary>
        /// Moves start through list from hint, adding segment lengths to S until nextS, and returns
        /// the index to resume from. On overshoot, start ends on the point clamped to exactly
        /// nextS.
        /// </summary>
        public static int GetNextIndex(ref Vec3 start, int hint, double S, double nextS, ref List<Vec3> list)
        {
            int index = hint;
            var dist = 0.0;
            Vec3 tmp = start.Clone();

            while (S < nextS && index < list.Count)
            {
                tmp = start.Clone();

                start = list[index++].Clone();

                dist = start.GetDistance(ref tmp);
                S += dist;
                // Within the last 1% short of nextS the walk stops; for example, nextS 100 and S
                // 99.5 stop here. start goes back to its position before this step.
                if (S > nextS * .99 && S < nextS)
                {
                    start = tmp;
                    return index - 1;
                }
            }

            if (S > nextS || index == list.Count)
            {
                // tp locates nextS within the last step. A previous S of 95 and a step of 10 give
                // S = 105 and tp = 10 − 105 + 100 = 5.
                var tp = dist - S + nextS;
                tmp.Clamp(ref start, ref tp);
                start = tmp.Clone();
                return index - 1;
            }

            return index;
        }

        /// <summary>
        /// Returns the index just before the first SValues entry above s. It searches from hint to
        /// the end, then from 1 up to hint, and returns 0 if none exceeds s. With SValues 0, 10,
        /// 20, 30 and s = 15 it returns 1.
        /// </summary>
        public static int GetNextIndex(double s, int hint)
        {
            for (int i = hint; i < PreciseRefLine.Count; i++)
            {
                if (SValues[i] > s)
                {
                    return i - 1;
                }
            }
            for (int i = 1; i < hint; i++)
            {
                if (SValues[i] > s)
                {
                    return i - 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Moves start to list[i] and adds the distance covered to Sval.
        /// </summary>
        public static void GetS(ref Vec3 start, ref List<Vec3> list, int i, ref double Sval)
        {
            Vec3 temp = start.Clone();

            start = list[i].Clone();

            double dist = start.GetDistance(ref temp);

            Sval = Sval + dist;

        }

        /// <summary>
        /// Gives the point at arc position s on the recorded line and updates hint, so rising s
        /// values resume nearby. With SValues 0, 10, 20 and s = 15, hint becomes 1 and sample 1 is
        /// clamped 5 toward sample 2. If the found index is the last sample, a copy of the last
        /// point is returned.
        /// </summary>
        public static Vec3 GetPrecisePoint(double s, ref int hint)
        {
            hint = GetNextIndex(s, hint);
            if (hint >= PreciseRefLine.Count - 1)
            {
                return PreciseRefLine[PreciseRefLine.Count - 1].Clone();
            }

            double t = SValues[hint];
            double t1 = s - t;
            Vec3 p0 = PreciseRefLine[hint].Clone();
            Vec3 p1 = PreciseRefLine[hint + 1].Clone();
            p0.Clamp(ref p1, ref t1);
            return p0;
        }

        /// <summary>
        /// We flatten the roads out 
        /// </summary>
        public void Flatten(double z)
        {
            // Heights are set on the shared objects, so lists holding them, such as those filled
            // by AppendPointsTo, see the change.
            for (int i = 0; i < points.Count; i++)
            {
                points[i].z = z;
            }
        }
        /// <summary>
        /// Sets the y coord of the TextCoord vector of each Plot point to the given width for the "Line Width" feature
        /// </summary>
        public void computeTexCoord(double width)
        {
            // Loops over points but writes textcoord, so textcoord must be at least as long as
            // points.
            for (int i = 0; i < points.Count; i++)
            {
                this.textcoord[i].y = width;
            }
        }

        /// <summary>
        /// Emits the quad between this plot and plot at index1 and index2 as the triangles
        /// (current, next, prev) and (prev, next, next1). Each of the five pools gets six entries,
        /// keeping them aligned. The texture vectors pushed are the plots' own textcoord objects,
        /// so the edits below change the plots too.
        /// </summary>
        public void AddQuad(Plot plot, int index1, int index2, int LineIndex, ref List<Vec3> vertexPool, ref List<Vec3> normalPool, ref List<Vec3> textCoordPool, ref List<Vec3> textCoord1Pool, ref List<Vec3> colorPool, int type=0)
        {
            Vec3 current = this.points[index1];
            Vec3 prev = plot.points[index1];
            Vec3 next = this.points[index2];
            Vec3 next1 = plot.points[index2];

            Vec3 normal = new Vec3();
            Vec3 normal1 = new Vec3();
            // The factor is −1 for every type, so both normals are always flipped.
            double factor = -1;
            if(type ==2)
            {
                factor = -1;
            }
            Vec3 currentTextCoord = this.textcoord[index1];
            Vec3 prevTextCoord = plot.textcoord[index1];
            Vec3 nextTextCoord = this.textcoord[index2];
            Vec3 nextTextCoord1 = plot.textcoord[index2];
            // Type 3 puts texture y at 0 on this plot's side and 1 on the other plot's side,
            // swapped when LineIndex is not 0.
            if(type == 3)
            {
                if(LineIndex==0)
                {
                    currentTextCoord.y = 0;
                    prevTextCoord.y = 1;
                    nextTextCoord.y = 0;
                    nextTextCoord1.y = 1;
                }
                else
                {
                    currentTextCoord.y = 1;
                    prevTextCoord.y = 0;
                    nextTextCoord.y = 1;
                    nextTextCoord1.y = 0;
                }                
            }
                
            currentTextCoord.z = index;
            prevTextCoord.z = plot.index;
            nextTextCoord.z = index;
            nextTextCoord1.z = plot.index;

            //triangle 1
            vertexPool.Add(current);
            vertexPool.Add(next);
            vertexPool.Add(prev);
            //calculate normals
            normal.vector_normal(ref normal, current, prev, next);
            normal.StarEqual(factor);
            normalPool.Add(normal);
            normalPool.Add(normal);
            normalPool.Add(normal);

            //triangle 2 
            vertexPool.Add(prev);
            vertexPool.Add(next);
            vertexPool.Add(next1);
            //calculate normals
            normal1.vector_normal(ref normal1, next, prev, next1);
            normal1.StarEqual(factor);
            normalPool.Add(normal1);
            normalPool.Add(normal1);
            normalPool.Add(normal1);

            textCoordPool.Add(currentTextCoord);
            textCoordPool.Add(nextTextCoord);
            textCoordPool.Add(prevTextCoord);

            textCoordPool.Add(prevTextCoord);
            textCoordPool.Add(nextTextCoord);
            textCoordPool.Add(nextTextCoord1);

            // Each vertex gets (lineLength, 0, linecolor) from the plot that owns it.
            Vec3 lineLength1 = new Vec3(this.lineLength, 0, linecolor);
            Vec3 lineLength2 = new Vec3(plot.lineLength, 0, plot.linecolor);
            Vec3 lineLength3 = new Vec3(this.lineLength, 0, linecolor);
            Vec3 lineLength4 = new Vec3(plot.lineLength, 0, plot.linecolor);

            textCoord1Pool.Add(lineLength1);
            textCoord1Pool.Add(lineLength3);
            textCoord1Pool.Add(lineLength2);

            textCoord1Pool.Add(lineLength2);
            textCoord1Pool.Add(lineLength3);
            textCoord1Pool.Add(lineLength4);

            Vec3 color = new Vec3(textX, textY);
            Vec3 color2 = new Vec3(plot.textX, plot.textY);
            Vec3 color3 = new Vec3(textX, textY);
            Vec3 color4 = new Vec3(plot.textX, plot.textY);
            //If lane separator zones or shoulder separator zone then assigned -1 as z value for texture mapping
            if (type ==3)
            {
                color.z = -1;
                color2.z = -1;
                color3.z = -1;
                color4.z = -1;
            }


            // Colours follow the vertex order: this, this, plot, then plot, this, plot.
            colorPool.Add(color);
            colorPool.Add(color3);
            colorPool.Add(color2);

            colorPool.Add(color2);

            colorPool.Add(color3);
            colorPool.Add(color4);



        }

        /// <summary>
        /// Same triangulation, but between plot1 and plot2. This plot contributes only the
        /// linecolor used for plot1's vertices.
        /// </summary>
        public void AddQuad(Plot plot1, Plot plot2, int index1, int index2, ref List<Vec3> vertexPool, ref List<Vec3> normalPool, ref List<Vec3> textCoordPool, ref List<Vec3> textCoord1Pool, ref List<Vec3> colorPool)
        {
            Vec3 prev = plot1.points[index1];
            Vec3 prev1 = plot2.points[index1];
            Vec3 next = plot1.points[index2];
            Vec3 next1 = plot2.points[index2];

            Vec3 normal = new Vec3();
            Vec3 normal1 = new Vec3();

            //triangle 1
            vertexPool.Add(prev);
            vertexPool.Add(next);
            vertexPool.Add(prev1);
            //calculate normals
            normal.vector_normal(ref normal, prev, prev1, next);
            normal.StarEqual(-1.0);
            normalPool.Add(normal);
            normalPool.Add(normal);
            normalPool.Add(normal);

            //triangle 2 
            vertexPool.Add(prev1);
            vertexPool.Add(next);
            vertexPool.Add(next1);
            //calculate normals
            normal1.vector_normal(ref normal1, next, prev1, next1);
            normal1.StarEqual(-1.0);
            normalPool.Add(normal1);
            normalPool.Add(normal1);
            normalPool.Add(normal1);

            Vec3 currentTextCoord = plot1.textcoord[index1];
            Vec3 prevTextCoord = plot2.textcoord[index1];
            Vec3 nextTextCoord = plot1.textcoord[index2];
            Vec3 nextTextCoord1 = plot2.textcoord[index2];
            // Texture y is overwritten with z on the plots' own textcoord objects, so the change
            // outlasts the call.
            currentTextCoord.y = currentTextCoord.z;
            prevTextCoord.y = prevTextCoord.z;
            nextTextCoord.y = nextTextCoord.z;
            nextTextCoord1.y = nextTextCoord1.z;
            textCoordPool.Add(currentTextCoord);
            textCoordPool.Add(nextTextCoord);
            textCoordPool.Add(prevTextCoord);
            textCoordPool.Add(prevTextCoord);
            textCoordPool.Add(nextTextCoord);
            textCoordPool.Add(nextTextCoord1);

            Vec3 lineLength1 = new Vec3(plot1.lineLength, 0, linecolor);
            Vec3 lineLength2 = new Vec3(plot2.lineLength, 0, plot2.linecolor);
            Vec3 lineLength3 = new Vec3(plot1.lineLength, 0, linecolor);
            Vec3 lineLength4 = new Vec3(plot2.lineLength, 0, plot2.linecolor);

            textCoord1Pool.Add(lineLength1);
            textCoord1Pool.Add(lineLength3);
            textCoord1Pool.Add(lineLength2);

            textCoord1Pool.Add(lineLength2);
            textCoord1Pool.Add(lineLength3);
            textCoord1Pool.Add(lineLength4);

                    Vec3 color = new Vec3(plot1.textX, plot1.textY);
                    Vec3 color2 = new Vec3(plot2.textX, plot2.textY);
                    Vec3 color3 = new Vec3(plot1.textX, plot1.textY);
                    Vec3 color4 = new Vec3(plot2.textX, plot2.textY);

            colorPool.Add(color);
            colorPool.Add(color3);
            colorPool.Add(color2);

            colorPool.Add(color2);

            colorPool.Add(color3);
            colorPool.Add(color4);
        }

        /// <summary>
        /// Emits six texture coordinates in AddQuad's vertex order. x and z come from textcoord and
        /// y from each plot's textureCoord1; new vectors are built, so the plots stay unchanged.
        /// </summary>
        public void AddQuadTextCoord(Plot plot, int index1, int index2, ref List<Vec3> textcoord, int level)
        {
            Vec3 TextCoord = new Vec3(this.textcoord[index1].x,this.textureCoord1,this.textcoord[index1].z);
            Vec3 prevText = new Vec3(plot.textcoord[index1].x, plot.textureCoord1, plot.textcoord[index1].z);
            Vec3 nextText = new Vec3(this.textcoord[index2].x, this.textureCoord1, this.textcoord[index2].z);
            Vec3 next1Text = new Vec3(plot.textcoord[index2].x, plot.textureCoord1, plot.textcoord[index2].z);
            textcoord.Add(TextCoord);
            textcoord.Add(nextText);
            textcoord.Add(prevText);

            textcoord.Add(prevText);
            textcoord.Add(nextText);
            textcoord.Add(next1Text);
        }
            
        /// <summary>
        /// TransitionPlots, points1, points2 and the static sample lists are left untouched.
        /// </summary>
        public void Clear()
        {
            points.Clear();
            textcoord.Clear();
            Color.Clear();
        }
        /// <summary>
        /// Static, so one minimum spacing governs Trim for every plot.
        /// </summary>
        public static double Tollerance = .6;
        
         #endregion

    }
}

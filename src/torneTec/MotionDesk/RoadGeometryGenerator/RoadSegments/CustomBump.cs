/*
 * Builds the mesh of a bump whose top is a height grid the caller supplies. SetInfo lays out rows
 * along d and columns along s, AddHeight fills in the heights, and AddVertexData turns the grid
 * into vertices. SetInfo must run before AddHeight, because AddHeight only indexes rows and
 * columns that already exist. AddVertexData places the grid rows along the reference line at the
 * bump's start S, writes the top surface through AddCustomQuad, and closes the shape with four
 * walls from CalculateSides. Each wall runs between a height profile and a flat profile. A
 * negative height also makes the bump write a flat base surface into the separate base data.
 */
using System.Collections.Generic;
using System.Linq;
using SceneGenerator.Math;
using torneTec.MotionDesk.RoadGeometryGenerator.Math;
using ShapeModifier = torneTec.MotionDesk.RoadGeometryGenerator.Math.ShapeModifier;

namespace torneTec.MotionDesk.RoadGeometryGenerator.RoadSegments
{
    class CustomBump : Bump
    {
        /// <summary>
        /// Replaces the grid: the map is rebuilt over the given d and s values.
        /// </summary>
        public void SetInfo(List<double> sValues, List<double> dValues)
        {
            // Every list is cleared first so that a second call leaves no rows or columns from an
            // earlier grid.
            m_sValues.Clear();
            m_dValues.Clear();
            m_vvMap.Clear();
            m_vvMapActual.Clear();
            m_vvMap0.Clear();
            m_vvMapBase.Clear();
            for (int i = 0; i < sValues.Count; i++)
                m_sValues.Add(sValues[i]);

            for (int j = 0; j < dValues.Count; j++)
                m_dValues.Add(dValues[j]);

            //  Create the map
            for (int j = 0; j < m_dValues.Count; j++)
            {
                // The four maps share the same layout: row j holds d = m_dValues[j] and point i
                // holds s = m_sValues[i]. For example, 3 d values and 4 s values give four maps of
                // 3 rows with 4 points each.
                m_vvMap.Add(new Plot());
                m_vvMapActual.Add(new Plot());
                m_vvMap0.Add(new Plot());
                m_vvMapBase.Add(new Plot());

                var d = m_dValues[j];
                for (int i = 0; i < m_sValues.Count; i++)
                {
                    var s = m_sValues[i];
                    m_vvMap[j].Add(new Vec3(s, d, 0.0f));
                    m_vvMapActual[j].Add(new Vec3(s, d, 0.0f));
                    m_vvMap0[j].Add(new Vec3(s, d));
                    m_vvMapBase[j].Add(new Vec3(s, d));
                }
            }
        }

        /// <summary>
        /// Sets one grid height. col picks the s column and row picks the d row, and both must lie
        /// inside the grid that SetInfo built. The two height maps get the value and the two flat
        /// maps get zero. A height below zero sets Height to -1, which AddVertexData checks before
        /// it writes the base surface. Nothing here sets Height back.
        /// </summary>
        public void AddHeight(int col, int row, double height)
        {
            //  <0.0 == negative height
            if (height < 0.0) Height = -1.0f;

            //  store values
            m_vvMap[(row)].points[col].z = height;
            m_vvMapActual[row].points[col].z = height;
            m_vvMap0[row].points[col].z = 0.0f;
            m_vvMapBase[row].points[col].z = 0.0f;
        }

        public override void AddVertexData(ref List<Vec3> vertexPool, ref List<Vec3> vertexPoolBase,
            ref List<Vec3> normalPool, ref List<Vec3> textCoordPool, ref List<Vec3> textCoord1Pool, ref List<Vec3> colorPool,
            // ReSharper disable once InconsistentNaming
            ref Road.RoadGeometryData bumpbasedata, ref SlopeManager slopeManager, ref int hint, int LOD = 1)
        {

            // GetPrecisePoint updates hint1 from its starting value of 1. hint1 + 1 is then used
            // as the reference-line index just past the start point, and the final value goes back
            // to the caller through hint.
            var hint1 = 1;
            uint startIndex = 0;
            uint startIndex2 = 0;
            //  Calculate start transform
            Vec3 startingPoint = Plot.GetPrecisePoint(S, ref hint1);

            // This is the direction from the start point to the next reference-line point. Every
            // profile below is cloned with this one angle.
            var angle = startingPoint.GetAngle(Plot.PreciseRefLine[hint1 + 1]);

            var beforeTollerance = Plot.Tollerance;
            var beforeError = Vec3.Error;

            // Plot.Tollerance and Vec3.Error are reduced to one hundredth while the bump is built
            // and are restored at the end of the method.
            Plot.Tollerance = beforeTollerance * 0.01;
            Vec3.Error = beforeError * 0.01;

            //  Calculate 4 shape edges
            var z0 = m_vvMap[(m_vvMap.Count - 1)].points[0].y;
            // z0 and z1 are the d offsets (y) of the last and first rows, which are the grid's two
            // long edges.
            var z1 = m_vvMap[0].points[0].y;

            var line = new Plot();

            var shapemodifier0 = new ShapeModifier();
            var shapemodifier1 = new ShapeModifier();
            var shapemodifier2 = new ShapeModifier();

            // This makes a flat copy of the last row, with the same s and d and zero height, to
            // serve as the base of the long walls.
            for (var i = 0; i < m_vvMap[(m_vvMap.Count - 1)].points.Count(); i++)
            {
                line.Add(new Vec3(m_vvMap[(m_vvMap.Count - 1)].points[i].x, m_vvMap[(m_vvMap.Count - 1)].points[i].y, 0.0f));
            }

            // creates the line of the last segment at the origin and at the correct rotation
            shapemodifier0.Transform(ref line.points, ref Plot.PreciseRefLine, startingPoint.Clone(), hint1 + 1);
            // The last and first height rows are placed the same way as the flat line, so each
            // long wall gets a height profile that matches its base.
            shapemodifier1.Transform(ref m_vvMap[(m_vvMap.Count - 1)].points, ref Plot.PreciseRefLine, startingPoint.Clone(), hint1 + 1);
            shapemodifier2.Transform(ref m_vvMap[0].points, ref Plot.PreciseRefLine, startingPoint.Clone(), hint1 + 1);

            var horizontalPlot = new Plot();
            horizontalPlot.Clone(ref shapemodifier1.modifiedShape, z0, angle, S, ref slopeManager);
            var horizontalPlot3 = new Plot();
            horizontalPlot3.Clone(ref shapemodifier2.modifiedShape, z1, angle, S, ref slopeManager);
            var verticalPlot = new Plot();
            // The flat line is cloned twice, at z0 and at z1, to give a base for both long walls.
            verticalPlot.Clone(ref shapemodifier0.modifiedShape, z0, angle, S, ref slopeManager);
            var verticalPlot2 = new Plot();
            verticalPlot2.Clone(ref shapemodifier0.modifiedShape, z1, angle, S, ref slopeManager);

            //  Add the 4 sides
            startIndex2 = (uint)vertexPool.Count;

            var side0 = new Plot();
            var side0Base = new Plot();
            // Side 0 is the wall along the last row and side 1 is the wall along the first row.
            // The side argument sets the index order of their quads.
            CalculateSides(horizontalPlot.points, verticalPlot.points,
                           ref side0, ref side0Base,
                           ref vertexPool, ref normalPool, ref textCoordPool, ref textCoord1Pool, ref colorPool, 0);

            var side1 = new Plot();
            var side1Base = new Plot();
            CalculateSides(horizontalPlot3.points, verticalPlot2.points,
                           ref side1, ref side1Base,
                           ref vertexPool, ref normalPool, ref textCoordPool, ref textCoord1Pool, ref colorPool, 1);

            //  Add the walls of the shape
            var helpLinePoints = new List<Vec3>();
            // border is false here, so helpLinePoints stays empty. Only the rows of the actual map
            // are placed, and AddCustomQuad then turns them into the top surface.
            CalculateModifiedPoints(ref m_vvMapActual, ref Plot.PreciseRefLine, ref helpLinePoints, ref helpLinePoints, ref startingPoint, hint1, angle, S, ref slopeManager);

            AddCustomQuad(ref  m_vvMapActual, ref vertexPool, ref normalPool, ref textCoordPool, ref textCoord1Pool, ref colorPool);

            //  Base roadsurface
            startIndex = (uint)vertexPoolBase.Count;

            BumpBaseSize = (uint)(vertexPoolBase.Count - (int)startIndex);

            // Recording the base-data size here lets BumpBaseSize count only the vertices this
            // call adds there. It stays 0 when no height was negative.
            startIndex = (uint)bumpbasedata.vertexPool.Count;
            if (Height == -1.0f)
            {
                CalculateModifiedPoints(ref m_vvMapBase, ref Plot.PreciseRefLine, ref helpLinePoints, ref helpLinePoints, ref startingPoint, hint1, angle, S, ref slopeManager);
                AddCustomQuad(ref m_vvMapBase, ref bumpbasedata.vertexPool, ref bumpbasedata.normalPool, ref bumpbasedata.textCoordPool, ref bumpbasedata.textCoord1Pool, ref bumpbasedata.colorPool);
            }
            BumpBaseSize = (uint)(bumpbasedata.vertexPool.Count - (int)startIndex);

            //  Sides
            var border0HgtPoints = new List<Vec3>();
            var border1HgtPoints = new List<Vec3>();
            var border0 = new List<Vec3>();
            var border1 = new List<Vec3>();
            // With border set, the first and last placed point of each row are collected. border0
            // and border1 therefore run across d at the first and last s, giving the two end
            // walls. m_vvMap0 gives their zero-height base and m_vvMap gives their heights.
            CalculateModifiedPoints(ref m_vvMap0, ref Plot.PreciseRefLine, ref border0, ref border1, ref startingPoint, hint1, angle, S, ref slopeManager, true);
            CalculateModifiedPoints(ref m_vvMap, ref Plot.PreciseRefLine, ref border0HgtPoints, ref border1HgtPoints, ref startingPoint, hint1, angle, S, ref slopeManager, true);

            var side0Main = new Plot();
            var side0Line = new Plot();
            CalculateSides(border0HgtPoints, border0, ref side0Main, ref side0Line, ref vertexPool, ref normalPool, ref textCoordPool, ref textCoord1Pool, ref colorPool,0);

            var side1Main = new Plot();
            var side1Line = new Plot();
            CalculateSides(border1HgtPoints, border1, ref side1Main, ref side1Line, ref vertexPool, ref normalPool, ref textCoordPool, ref textCoord1Pool, ref colorPool, 1);

            // BumpSize counts every vertex this call added to vertexPool: the long walls, the top
            // and the end walls.
            BumpSize = (uint)(vertexPool.Count - (int)startIndex2);

            hint = hint1;

            Plot.Tollerance = beforeTollerance;
            Vec3.Error = beforeError;
        }

        /// <summary>
        /// Writes one quad for each cell between neighbouring rows and neighbouring points. For
        /// example, 3 rows of 4 points give 2 × 3 = 6 quads. The point count comes from the later
        /// row of each pair, and a map with fewer than two rows or two points writes nothing.
        /// </summary>
        private void AddCustomQuad(ref List<Plot> PlotMap, ref List<Vec3> vertexPool, ref List<Vec3> normalPool,
            ref List<Vec3> textCoordPool, ref List<Vec3> textCoord1Pool, ref List<Vec3> colorPool)
        {
            for (var i = 1; i < PlotMap.Count; i++)
            {
                var numPoints = PlotMap[i].points.Count;
                for (var j = 1; j < numPoints; j++)
                {
                    var prevPlot = PlotMap[i - 1];
                    var plot = PlotMap[i];
                    prevPlot.AddQuad(plot, j - 1, j, j, ref vertexPool, ref normalPool, ref textCoordPool, ref textCoord1Pool, ref colorPool, 0);
                }
            }
        }

        /// <summary>
        /// Places each row of PlotMap along the reference line from its own copy of start, then
        /// replaces the row with the result at that row's offset m_dValues[i]. PlotMap must
        /// therefore have no more rows than m_dValues. With border set, copies of each row's first
        /// and last placed point are added to Border0Hgt and Border1Hgt.
        /// </summary>
        private void CalculateModifiedPoints(ref List<Plot> PlotMap,
            ref List<Vec3> PreciseRefLine, ref List<Vec3> Border0Hgt, ref List<Vec3> Border1Hgt,
            ref Vec3 start, int hint1, double angle, double S, ref SlopeManager slopeManager, bool border = false)
        {
            for (var i = 0; i < PlotMap.Count; i++)
            {
                var shapeModifier = new ShapeModifier();
                var up = start.Clone();
                shapeModifier.Transform(ref PlotMap[i].points, ref PreciseRefLine, up, hint1 + 1);

                PlotMap[i].Clone(ref shapeModifier.modifiedShape, m_dValues[i], angle, S, ref slopeManager);

                if (border)
                {
                    Border0Hgt.Add(PlotMap[i].points[0].Clone());
                    Border1Hgt.Add(PlotMap[i].points[PlotMap[i].points.Count - 1].Clone());
                }
            }
        }

        /// <summary>
        /// Builds one wall between a height line and a base line that must be at least as long. It
        /// then writes a quad for each consecutive pair of output points, so LineOut.points.Count −
        /// 1 quads.
        /// </summary>
        private void CalculateSides(List<Vec3> Linepoints, List<Vec3> BaseLinepoints, ref Plot LineOut, ref Plot BaseLineOut,
            ref List<Vec3> vertexPool, ref List<Vec3> normalPool, ref List<Vec3> textCoordPool, ref List<Vec3> textCoord1Pool, ref List<Vec3> colorPool, int side = 0)
        {
            var isUp = false;
            var isUp1 = false;
            var indexP = 0;
            var indexS = 0;

            for (int i = 1; i < Linepoints.Count; i++)
            {
                // isUp and isUp1 tell whether the height line lies above the base at points i-1
                // and i. Both start false, and an equal z leaves a flag at its previous value.
                if (Linepoints[i - 1].z > BaseLinepoints[i - 1].z)
                    isUp = true;
                else if (Linepoints[i - 1].z < BaseLinepoints[i - 1].z)
                    isUp = false;

                if (Linepoints[i].z > BaseLinepoints[i].z)
                    isUp1 = true;
                else if (Linepoints[i].z < BaseLinepoints[i].z)
                    isUp1 = false;

                // If both ends are on the same side, only point i-1 is kept. Otherwise the lines
                // cross inside the segment, so the crossing from Vec3.Intersect_Z is added to both
                // outputs after i-1. For example, heights 0.2 then -0.1 over a zero base add point
                // i-1 and then the crossing.
                if (isUp == isUp1)
                {
                    //non-crossing
                    LineOut.points.Add(Linepoints[i - 1].Clone());
                    LineOut.textcoord.Add(Linepoints[i - 1].Clone());

                    BaseLineOut.points.Add(BaseLinepoints[i - 1].Clone());
                    BaseLineOut.textcoord.Add(BaseLinepoints[i - 1].Clone());
                }
                else
                {
                    var h1 = Linepoints[i - 1];
                    var h2 = Linepoints[i];
                    var b1 = BaseLinepoints[i - 1];
                    var b2 = BaseLinepoints[i];
                    var intersect = Vec3.Intersect_Z(ref h2, ref h1, ref b2, ref  b1);

                    //new point
                    LineOut.points.Add(Linepoints[i - 1].Clone());
                    LineOut.textcoord.Add(Linepoints[i - 1].Clone());
                    LineOut.points.Add(intersect.Clone());
                    LineOut.textcoord.Add(intersect.Clone());


                    BaseLineOut.points.Add(BaseLinepoints[i - 1].Clone());
                    BaseLineOut.textcoord.Add(BaseLinepoints[i - 1].Clone());
                    BaseLineOut.points.Add(intersect.Clone());
                    BaseLineOut.textcoord.Add(intersect.Clone());
                }
            }

            // The loop only adds points up to i-1, so the last point is appended here. An empty
            // input adds nothing, and no quads follow.
            if (Linepoints.Count > 0)
            {
                LineOut.points.Add(Linepoints[Linepoints.Count - 1].Clone());
                LineOut.textcoord.Add(Linepoints[Linepoints.Count - 1].Clone());

                BaseLineOut.points.Add(BaseLinepoints[BaseLinepoints.Count - 1].Clone());
                BaseLineOut.textcoord.Add(BaseLinepoints[BaseLinepoints.Count - 1].Clone());
            }

            var getPreciselane = new Plot();
            for (var k = 1; k < LineOut.points.Count; k++)
            {
                // Side 0 passes (k-1, k) to AddQuad and side 1 passes (k, k-1), reversing the
                // point order for the opposite wall.
                switch (side)
                {
                    case 0:
                        indexP = k - 1;
                        indexS = k;
                        break;
                    case 1:
                        indexP = k;
                        indexS = k - 1;
                        break;
                }

                getPreciselane.AddQuad(LineOut, BaseLineOut, indexP, indexS, ref vertexPool, ref normalPool, ref textCoordPool, ref textCoord1Pool, ref colorPool);
            }
        }

        /// <summary>
        /// m_sValues and m_dValues hold the grid's column s values and row d values.
        /// </summary>
        private List<double> m_sValues = new List<double>();
        private List<double> m_dValues = new List<double>();
        /// <summary>
        /// m_vvMap holds the heights used for the walls and m_vvMapActual the same heights for the
        /// top surface. m_vvMap0 and m_vvMapBase stay flat, giving the wall bases and the base
        /// surface that is written when a height is negative.
        /// </summary>
        private List<Plot> m_vvMap = new List<Plot>();
        private List<Plot> m_vvMap0 = new List<Plot>();
        private List<Plot> m_vvMapBase = new List<Plot>();
        private List<Plot> m_vvMapActual = new List<Plot>();
    }
}

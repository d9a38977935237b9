/*
 * Lays a height profile over a base polyline. The start point is walked along baseShape with
 * Vec3.Clamp, and each step appends a copy whose z adds the profile height interpolated over the
 * current heightMap span, measured by that span's x difference. start is moved in place, and
 * modifiedShape is not cleared between calls. An empty heightMap makes the first index access
 * throw.
 */
using System.Collections.Generic;
using SceneGenerator.Math;

namespace torneTec.MotionDesk.RoadGeometryGenerator.Math
{
  internal class ShapeModifier
  {
    public Plot modifiedShape = new Plot();

    public void Transform(ref List<Vec3> heightMap, ref List<Vec3> baseShape, Vec3 start, int next)
    {
      Vec3 p = start.Clone();
      p.z += heightMap[0].z;
      this.modifiedShape.Add(p.Clone());

      for (int i = 1; i < heightMap.Count && next < baseShape.Count; i++)
      {
        double oldHeight = heightMap[i - 1].z;
        double targetHeight = heightMap[i].z;
        double replicaDistance = heightMap[i].x - heightMap[i - 1].x;
        double distLeft = replicaDistance;
        while (distLeft > 0 && next < baseShape.Count)
        {
          Vec3 target = baseShape[next].Clone();
          if (!start.Clamp(ref target, ref distLeft))
            next++;
          // Share of the span still ahead: a full span gives oldHeight, none left gives
          // targetHeight, and a zero-length span uses oldHeight.
          double fractionToNextShape = replicaDistance != 0 ? distLeft / replicaDistance : 1;
          double fractionToLastShape = 1 - fractionToNextShape;
          p = start.Clone();
          p.z += oldHeight * fractionToNextShape + targetHeight * fractionToLastShape;
          this.modifiedShape.Add(p.Clone());
        }
      }

      this.modifiedShape.Trim();
    }
  }
}

/*
 * Mutable point and vector type with public x, y and z, plus the math used to offset, intersect
 * and walk polylines. Most operations work in the xy plane and keep, copy or interpolate z, while
 * Lerp, FindAverage and the vector_ helpers combine all three axes. GetEdgeJoint builds on
 * GetParallel, GetNormal, RoundOff and Intersect to place an offset corner. Clamp steps a point
 * toward a target using GetDistance, GetUnitVector and the shared Error tolerance. Several methods
 * change the instance or their ref arguments instead of returning new objects.
 */
using System;
using System.Linq;

namespace SceneGenerator.Math
{
  /// <summary>
  /// This is a Vec equivalent to Osg::Vec3.  Osg already has a Vec3 structure,
  /// so we sometimes have naming ambiguity issues because of this.
  /// </summary>
	public class Vec3
	{
    /// <summary>
    /// Static and writable, so one value applies to every instance: Clamp treats a length within
    /// this much of the remaining distance as arriving.
    /// </summary>
    public static double Error = 0.02;

		public double x;
		public double y;
    public double z;

  
    public Vec3 ()
		{
			x = 0.0;
			y = 0.0;
			z = 0.0;
		}
		
		public Vec3 (double x1, double y1)
		{
			x = x1;
			y = y1;
			z = 0.0;
		}
		
		public Vec3 (double x1, double y1, double z1)
		{
			x = x1;
			y = y1;
			z = z1;
		}
    /// <summary>
    /// Maps local (x1, y1) into offset's frame and takes offset's z; for example (1, 0) with theta
    /// π/2 and offset (5, 5, 2) gives about (5, 6, 2).
    /// </summary>
    public Vec3(double x1, double y1, double theta, ref Vec3 offset)
    {
      x = x1;
      y = y1;
      z = offset.z;
      Transform(theta, ref offset);
    }

    public double GetAngle (Vec3 target)
		{
			return System.Math.Atan2 (target.y - y, target.x - x);
		}
		
		public double GetDistance (ref Vec3 target)
		{
			double dx = x - target.x;
			double dy = y - target.y;
			return System.Math.Sqrt (dx * dx + dy * dy);
		}

    /// <summary>
    /// Crosses line A–B with line C–D in xy and returns A + t·(B − A), with z interpolated from A
    /// to B by the same t, which may fall outside 0..1. Example: A (0,0), B (2,0), C (1,−1), D
    /// (1,1) give t = 0.5 and (1, 0).
    /// </summary>
    public static Vec3 Intersect (ref Vec3 A, ref Vec3 B, ref Vec3 C, ref Vec3 D)
    {
      Vec3 Result = new Vec3();
      double TotalDistanceX  = D.x - A.x;
      double TotalDistanceY  = D.y - A.y;
      double totalDistanceX3 = D.x - C.x;
      double totalDistanceY3 = D.y - C.y;
      double totalDistanceX2 = A.x - B.x;
      double totalDistanceY2 = A.y - B.y;

      if (totalDistanceX3 * totalDistanceY2 != totalDistanceY3 * totalDistanceX2)
      {
        double FactorIntersect = (TotalDistanceX * totalDistanceY3 - TotalDistanceY * totalDistanceX3) / (totalDistanceY2 * totalDistanceX3 - totalDistanceX2 * totalDistanceY3);
        Result.x = A.x - FactorIntersect * totalDistanceX2;
        Result.y = A.y - FactorIntersect * totalDistanceY2;
        Result.z = A.z + FactorIntersect * (B.z - A.z);
        return Result;
      }
      else
      {
        // Equal cross products mean parallel or collinear lines, so a copy of B is returned; in
        // GetEdgeJoint that argument is the offset of the shared corner.
        Result = B.Clone ();
        return Result;
      }

    }

    /// <summary>
    /// lật ngược hàm intersect qua trục y thay vào trục z
    /// </summary>
    public static Vec3 Intersect_Z(ref Vec3 A, ref Vec3 B, ref Vec3 C, ref Vec3 D)
    {
      // Solves the crossing in x and z instead of x and y, and carries y from A to B with the
      // factor t that places the result on line A–B.
      Vec3 Result = new Vec3();
      double TotalDistanceX = D.x - A.x;
      double TotalDistanceY = D.z - A.z;
      double totalDistanceX3 = D.x - C.x;
      double totalDistanceY3 = D.z - C.z;
      double totalDistanceX2 = A.x - B.x;
      double totalDistanceY2 = A.z - B.z;

      if (totalDistanceX3 * totalDistanceY2 != totalDistanceY3 * totalDistanceX2)
      {
        double FactorIntersect = (TotalDistanceX * totalDistanceY3 - TotalDistanceY * totalDistanceX3) / (totalDistanceY2 * totalDistanceX3 - totalDistanceX2 * totalDistanceY3);
        Result.x = A.x - FactorIntersect * totalDistanceX2;
        Result.z = A.z - FactorIntersect * totalDistanceY2;
        Result.y = A.y + FactorIntersect * (B.y - A.y);
        return Result;
      }
      else
      {
        Result = B.Clone();
        return Result;
      }

    }
    /// <summary>
    /// Rotates x and y counterclockwise by theta radians about the origin, then adds offset's x and
    /// y; z is kept.
    /// </summary>
    public void Transform (double theta, ref Vec3 offset)
		{
			double cos = System.Math.Cos (theta);
			double sin = System.Math.Sin (theta);
			double tempX = cos * x - sin * y;
			double tempY =  sin * x + cos * y;
			x = tempX + offset.x;
			y = tempY + offset.y;
		}

    /// <summary>
    /// Rounds x and y to four decimals, halves up: 1.23456 gives floor(12345.6 + 0.5) / 10000 =
    /// 1.2346; z is untouched.
    /// </summary>
    public void RoundOff()
    {
      x = System.Math.Floor(x * 10000 + 0.5);
      x /= 10000;
      y = System.Math.Floor(y * 10000 + 0.5);
      y /= 10000;
    }

    /// <summary>
    /// Takes this point, A and B as consecutive path points and returns the corner at A of the path
    /// shifted by width to the left of travel; in the two fallbacks below the result's z comes from
    /// A.
    /// </summary>
    public Vec3 GetEdgeJoint(ref Vec3 A, ref Vec3 B, double width)
    {
      Vec3 Result;

      // With no outgoing direction (A equals B in xy) the incoming segment this→A sets the offset;
      // with no incoming direction (this equals A) the outgoing segment A→B does.
      if ((A.x == B.x) && (A.y == B.y))
      {
        Result = GetNormal(ref A, width);
        Result = new Vec3(A.x + Result.x, A.y + Result.y, A.z); //calculer des nouvelles coordonnées en fonx de a (donc x-a) .new vec(xa + x...) se déplace du vecteur normal de A
      }
      else
      {
        if ((this.x == A.x) && (this.y == A.y))
        {
          Result = A.GetNormal(ref B, width);
          Result = new Vec3(A.x + Result.x, A.y + Result.y, A.z);
        }
        else
        {
          Vec3 _Cpara = new Vec3();
          Vec3 _Dpara = new Vec3();
          GetParallel(ref A, width, ref _Cpara, ref _Dpara);

          Vec3 _Apara = new Vec3();
          Vec3 _Bpara = new Vec3();
          A.GetParallel(ref B, width, ref _Apara, ref _Bpara);
          _Cpara.RoundOff();
          _Dpara.RoundOff();
          _Apara.RoundOff();
          _Bpara.RoundOff();
          // _Dpara and _Apara are both offsets of A, one per segment. When the product of their x
          // and y gaps is under 0.0004 (for example, gaps 0.01 and 0.03 give 0.0003), _Dpara
          // becomes the same object as _Apara.
          if (System.Math.Abs(_Apara.x - _Dpara.x) * System.Math.Abs(_Apara.y - _Dpara.y) < 0.0004)
          {
            _Dpara = _Apara;
          }
          // The two offset lines cross at the joint; collinear segments make Intersect return
          // _Dpara.
          Result = Vec3.Intersect(ref _Cpara, ref _Dpara, ref _Apara, ref _Bpara);
        }
      }
      return Result;
    }




   /// <summary>
   /// Shifts segment this→target sideways by distance along GetNormal, writing the new start into P
   /// and the new end into Q, each with its own endpoint's z.
   /// </summary>
   private void GetParallel (ref Vec3 target, double distance, ref Vec3 P, ref Vec3 Q)
		{
			Vec3 tempVector = GetNormal (ref target, distance);
			P.x = x + tempVector.x;
			P.y = y + tempVector.y;
			P.z = z;
			Q.x = target.x + tempVector.x;
			Q.y = target.y + tempVector.y;
			Q.z = target.z;
		}
		
		/// <summary>
		/// Perpendicular of the xy direction to target, turned left by 90 degrees and scaled to
		/// length, with target's z. Equal points have no direction and give a zero offset.
		/// </summary>
		public Vec3 GetNormal (ref Vec3 target, double length)
		{
			double directionX = target.x - x;
			double directionY = target.y - y;

			double normalX = -directionY;
			double normalY = directionX;
			double norm = System.Math.Sqrt (normalX * normalX + normalY * normalY);
			if (norm == 0)
			{
				return new Vec3 (0.0, 0.0, target.z);
			}
			normalX *= length / norm;
			normalY *= length / norm;
			
			return new Vec3 (normalX, normalY, target.z);
		}
		
		public Vec3 Polar (double theta, double radius)
		{
			double polarX = radius * System.Math.Cos (theta);
			double polarY = radius * System.Math.Sin (theta);
			return new Vec3 (polarX, polarY);
		}
		
		public Vec3 GetUnitVector (ref Vec3 target)
		{
			double tempCos = target.x - x;
			double tempSin = target.y - y;
			double tempNorm = System.Math.Sqrt (tempCos * tempCos + tempSin * tempSin);
			return new Vec3 (tempCos /  tempNorm , tempSin / tempNorm);
			
		}
		
		public Vec3 Plus (ref Vec3 v)
		{
			return new Vec3 (x + v.x, y + v.y);
		}
		
		public Vec3 PlusEqual (ref Vec3 v)
		{
			x += v.x;
			y += v.y;
			return this;
		}

		public Vec3 Minus (ref Vec3 v)
		{
			return new Vec3 (x - v.x, y - v.y);
		}

		public Vec3 MinusEqual (ref Vec3 v)
		{
			x -= v.x;
			y -= v.y;
			return this;
		}
		
		public Vec3 Star (double scale)
		{
			return new Vec3 (x * scale, y * scale);
		}
		
		public Vec3 StarEqual (double scale)
		{
			x *= scale;
			y *= scale;
      z *= scale;
			return this;
		}

    public static Vec3 Lerp(Vec3 A, Vec3 B, double p)
    {
      double q = 1 - p;
      return new Vec3(A.x * q + B.x * p, A.y * q + B.y * p, A.z * q + B.z * p);
    }
		
		public Vec3 Clone ()
		{
			return new Vec3 (x, y, z);
		}
		/// <summary>
		/// Moves this point toward target by at most length and subtracts the distance covered.
		/// Returns true only when it stopped short with length used up; false means target was
		/// reached, which ShapeModifier.Transform takes as the cue to advance. From (0, 0, 0)
		/// toward (3, 4, 10): length 2 gives (1.2, 1.6, 4) and true, length 7 lands on target
		/// leaving 2, and length 5.01 is within Error, ending at (3.006, 4.008, 10) with length 0.
		/// </summary>
		public bool Clamp (ref Vec3 target, ref double length)
		{
			// Same xy but another height: only z jumps to target, at no cost to length.
			if ((x == target.x) && (y == target.y) && (z != target.z))
			{
				z = target.z;
				return false;
			}
			else{
				double distance = GetDistance (ref target);
				Vec3 UnitVector = GetUnitVector (ref target);


				if (length < distance)
				{
					x += length * UnitVector.x;
					y += length * UnitVector.y;
					if (distance != 0)
					  z += (target.z - z) * length / distance;
					length = 0;
					return true;
				}
				// Within Error of arriving, the point moves by length rather than distance, so xy
				// may end slightly off target while z snaps exactly. The distance check skips the
				// NaN direction that GetUnitVector gives for equal points.
				double temp = System.Math.Abs (length - distance);
				if (temp < SceneGenerator.Math.Vec3.Error)
				{
					if (distance != 0)
					{
						x += length * UnitVector.x;
						y += length * UnitVector.y;
					}
					z = target.z;
					length = 0;
					return false;
				}
				length = length - distance;
				x = target.x;
				y = target.y;
				z = target.z;
				return false;
			}
		}

    public Vec3 FindAverage(ref Vec3 V1, ref Vec3 V2, ref Vec3 V3, ref Vec3 V4, ref double diviser)
    {
      //average of 4 vectors
      Vec3 z1 = new Vec3();
      Vec3 z2 = new Vec3();
      z1.x = V1.x + V2.x + V3.x + V4.x;
      z1.y = V1.y + V2.y + V3.y + V4.y;
      z1.z = V1.z + V2.z + V3.z + V4.z;
      z2.x = z1.x / diviser;
      z2.y = z1.y / diviser;
      z2.z = z1.z / diviser;
      return z2;
    }

    public Vec3 FindAverage(ref Vec3 V1, ref Vec3 V2, ref Vec3 V3, ref double diviser)
    {
      //average of 3 vectors
      Vec3 z1 = new Vec3();
      Vec3 z2 = new Vec3();
      z1.x = V1.x + V2.x + V3.x;
      z1.y = V1.y + V2.y + V3.y;
      z1.z = V1.z + V2.z + V3.z;
      z2.x = z1.x / diviser;
      z2.y = z1.y / diviser;
      z2.z = z1.z / diviser;
      return z2;
    }
    /// <summary>
    /// Writes into o the unit normal of triangle a, b, c as (c − b) × (a − b); swapping a and c
    /// flips it. Example: a (1,0,0), b at the origin, c (0,1,0) gives (0,0,−1).
    /// </summary>
    public void vector_normal(ref Vec3 o, Vec3 a, Vec3 b, Vec3 c)
    {

      Vec3 d1 = new Vec3();
      Vec3 d2 = new Vec3();
      vector_sub(ref d2, c, b);
      vector_sub(ref d1, a, b);
      vector_cross(ref o, d2, d1);
      vector_normalize(ref o);
    }

    private void vector_sub(ref Vec3 c, Vec3 a, Vec3 b)
    {

      c.x = a.x - b.x;
      c.y = a.y - b.y;
      c.z = a.z - b.z;
    }


    private void vector_cross(ref Vec3 c, Vec3 a, Vec3 b)
    {
      c.x = a.y * b.z - a.z * b.y;
      c.y = a.z * b.x - a.x * b.z;
      c.z = a.x * b.y - a.y * b.x;
    }

    /// <summary>
    /// Vectors shorter than 0.00001 are not divided but replaced by a unit axis picked by the
    /// largest signed component, ties going to x then y; a zero vector becomes (1, 0, 0).
    /// </summary>
    private void vector_normalize(ref Vec3 c)
    {

      double length = System.Math.Sqrt(c.x * c.x + c.y * c.y + c.z * c.z);
      if (System.Math.Abs(length) < 0.00001)
      {
        if (c.x >= c.y && c.x >= c.z)
        {
          c.x = 1.0;
          c.z = c.y = 0.0;
          return;
        }
        if (c.y >= c.z)
        {
          c.y = 1.0;
          c.z = c.x = 0.0;
          return;
        }
        c.z = 1.0;
        c.y = c.x = 0.0;
        return;
      }
      double inverseLength = 1.0 / length;
      c.x *= inverseLength;
      c.y *= inverseLength;
      c.z *= inverseLength;
    }



   }
}

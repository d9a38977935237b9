/*
 * Declares SineBump, an empty internal class with no fields or methods.
 */
using SceneGenerator;
using System.Runtime.CompilerServices;
using SceneGenerator.Math;
using torneTec.MotionDesk.RoadGeometryGenerator.Math;

namespace SceneGenerator.Geometries.Source
{
  internal class SineBump
  {
  }
}

/*
 * Declares an internal class whose only constructor is private, takes four doubles and stores
 * nothing.
 */
namespace SceneGenerator.Geometries.Source 
{
    using SceneGenerator.Math;

    internal class TrapezoidBump
    {
        #region Constructors
        private TrapezoidBump(double length, double amplitude, double gap, double angle)
        {
        }
        #endregion
    }
}

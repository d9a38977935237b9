/*
 * Evaluates the Fresnel integrals C(s) and S(s), choosing a method by u = |s|. Below 1.8 it sums a
 * power series. Up to 10 it uses ratios of polynomials built from the four static tables, and
 * beyond that a short asymptotic series. The last two methods both produce auxiliary values ff and
 * gg and combine them with the sine and cosine of πu²/2. No state is kept between calls, and the
 * sign of s is applied last.
 */
using System;
using System.Linq;
using SceneGenerator.Math;
using SceneGenerator.Geometries.Source;
namespace SceneGenerator.Geometries.Source
{
    class Clothoid
    {
        /// <summary>
        /// Caps each asymptotic series at three terms, whatever the tolerance allows.
        /// </summary>
        private static readonly double FRESNEL_INT_MAX_ITER = 3;
        private static readonly double FRESNEL_INT_EPS = 1e-10;
        /// <summary>
        /// FN over FD gives ff and GN over GD gives gg. Each denominator table has one more entry,
        /// so the denominators are one degree higher in u.
        /// </summary>
        private static readonly double[] FRESNEL_INT_FN = new double[11]
        {
            0.49999988085884733, 1.3511177791210716,
            1.317540783616866, 1.1861149300293854,
            0.7709627298888346, 0.4173874338787964,
            0.19044202705272903, 0.06655998896627698,
            0.022789258616785716, 0.004011668935850795,
            0.0012192036851249883
        };
        private static readonly double[] FRESNEL_INT_FD = new double[12]
        {
             1, 2.702230577240026,
             4.205926815143849, 4.522188284010771,
             3.724035228163036, 2.458928625467815,
             1.3125491629443704, 0.5997685720120933,
             0.2090768075037885, 0.07159621634657902,
             0.012602969513793714, 0.003830242351293125
        };
        private static readonly double[] FRESNEL_INT_GN = new double[11]
        {
             0.5000001439270635, 0.03234643492534913,
             0.17619325157863255, 0.03860627317070649,
             0.023693692309257726, 0.007092018516845034,
             0.0012492123212412087, 0.0004402304089477847,
             -8.802668274761725e-06, -1.4033554916580019e-08,
             2.3509221782155474e-10
         };
        private static readonly double[] FRESNEL_INT_GD = new double[12]
        {
             1, 2.06469874970196, 
             2.910931176694803, 2.6561936751333035,
             2.019556398317727, 1.1167891129189365,
             0.5726787475597317, 0.1940848116959307,
             0.07634808341431248, 0.011573247407207866,
             0.004409927369306731, -9.070958410429994e-05
        };
        /// <summary>
        /// Computes the Fresnel integrals C(s) and S(s), adapted from a Fortran "FRESNEL" routine.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="FresnelC"></param>
        /// <param name="FresnelS"></param>
        public void FresnelIntegral(double s, out double FresnelC, out double FresnelS)
        {
           double u = System.Math.Abs(s);
           double x1;
            // x1 = πu²/2, and both sums are Horner forms in x2 = x1². For u = 0.1 the leading
            // terms give C ≈ 0.1 and S ≈ 0.1·0.0157/3 ≈ 0.00052.
            if (u < 1.8)
            {
                x1 = System.Math.PI / 2 * u * u;
                double x2 = x1 * x1;

                FresnelS = u * x1 * (0.3333333333333333 + (-0.023809523809523808 + (0.0007575757575757576 + (-1.3227513227513228e-05 + (1.4503852223150468e-07 + (-1.0892221037148573e-09 + (5.9477940136376354e-12 + (-2.466827010264457e-14 + (8.032735012415773e-17 + (-2.107855191442136e-19 + (4.5518467589282e-22 + (-8.230149299214221e-25 + (1.2641078988989164e-27 + (-1.669761793417372e-30 + 1.9169428621097826e-33 * x2) * x2) * x2) * x2) * x2) * x2) * x2) * x2) * x2) * x2) * x2) * x2) * x2) * x2);
                FresnelC = u * (1 + (-0.1 + (0.004629629629629629 + (-0.00010683760683760684 + (1.4589169000933706e-06 + (-1.3122532963802806e-08 + (8.35070279514724e-11 + (-3.9554295164585257e-13 + (1.4483264643598138e-15 + (-4.221407288807088e-18 + (1.0025164934907719e-20 + (-1.977064753877905e-23 + (3.289260349175752e-26 + (-4.6784835155184856e-29 + 5.754191643982172e-32 * x2) * x2) * x2) * x2) * x2) * x2) * x2) * x2) * x2) * x2) * x2) * x2) * x2) * x2);
            }
            else
            {
                double t1;
                double f;
                double g;
                double t2;
                double sx;
                double cx;
                double ff;
                double gg;

                if (u <= 10)
                {
                    // Seeding the denominators with entry 11 and the numerators with 0 lets a
                    // single loop over n = 10..0 run all four Horner evaluations together.
                    t1 = 0;
                    f = FRESNEL_INT_FD[11];
                    t2 = 0;
                    g = FRESNEL_INT_GD[11];

                    for (int n = 10; n >= 0; n--)
                    {
                        t1 = FRESNEL_INT_FN[n] + u * t1;
                        f = FRESNEL_INT_FD[n] + u * f;
                        t2 = FRESNEL_INT_GN[n] + u * t2;
                        g = FRESNEL_INT_GD[n] + u * g;
                    }
                    ff = t1 / f;
                    gg = t2 / g;
                    x1 = System.Math.PI / 2 * u * u;
                    sx = System.Math.Sin(x1);
                    cx = System.Math.Cos(x1);
                    // With x1 = πu²/2, S = 1/2 − ff·cos x1 − gg·sin x1 and C = 1/2 + ff·sin x1 −
                    // gg·cos x1. The asymptotic branch below repeats this step.
                    FresnelS = 0.5 - ff * cx - gg * sx;
                    FresnelC = 0.5 + ff * sx - gg * cx;
                }
                else
                {
                    double f0;
                    double g0;
                    double pu = System.Math.PI * u;
                    double q = pu * u;
                    // q = −1/(πu²)². Each new term is the previous term times f(f−2)q or f(f+2)q,
                    // with f = 3, 7, 11, …, so the first terms are 3q and 15q.
                    q = -1 / (q * q);
                    f = -1;
                    t1 = 1;
                    f0 = 1;
                    double arPrev = 1;
                    double r = 10;
                    t2 = 1;
                    g0 = 1;
                    double aiPrev = 1;
                    double s1 = 10;
                    int k;
                    double ar;
                    double ai;

                    // The loop runs only while both relative term sizes exceed the tolerance, so
                    // it stops when either series settles.
                    for (k = 0; k < FRESNEL_INT_MAX_ITER && (r > FRESNEL_INT_EPS && s1 > FRESNEL_INT_EPS); k++)
                    {
                        f += 4;
                        t1 = t1 * f * (f - 2) * q;
                        f0 += t1;
                        ar = System.Math.Abs(t1);
                        r = System.Math.Abs(t1 / f0);
                        // A term larger than the previous one means the series is diverging.
                        // Forcing r to the tolerance ends the loop after this pass, with the term
                        // already added.
                        if (arPrev < ar) r = FRESNEL_INT_EPS;
                        arPrev = ar;

                        t2 = t2 * f * (f + 2) * q;
                        g0 += t2;
                        ai = System.Math.Abs(t2);
                        s1 = System.Math.Abs(t2 / g0);
                        if (aiPrev < ai) s1 = FRESNEL_INT_EPS;
                        aiPrev = ai;
                    }

                    // ff = f0/(πu) and gg = g0/(π²u³).
                    ff = f0 / pu;
                    gg = g0 / (pu * pu * u);
                    x1 = System.Math.PI / 2 * u * u;
                    sx = System.Math.Sin(x1);
                    cx = System.Math.Cos(x1);
                    FresnelS = 0.5 - ff * cx - gg * sx;
                    FresnelC = 0.5 + ff * sx - gg * cx;
                }
            }

            // Both integrals are odd functions, so s = −2 returns the values for 2 with their
            // signs flipped.
            if (s < 0)
            {
                FresnelS = -FresnelS;
                FresnelC = -FresnelC;
            }
        }
    }
}

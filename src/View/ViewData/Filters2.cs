using System;
using System.Linq;
using NComplex = System.Numerics.Complex;

namespace VelteTor.View.ViewData
{
    /// <summary>
    /// Digital filter design and response for the curve charts.
    /// </summary>
    public static class Filters2
    {
        /// <summary>
        /// The kind of filter a design makes.
        /// </summary>
        public enum TBQType
        {
            bqLowPass,
            bqHighPass,
        }

        /// <summary>
        /// A digital biquad filter; the crossover chart names the type and takes nothing from it.
        /// </summary>
        public class DigitalBiQuadFilterParam
        {
        }

        /// <summary>
        /// Adds the magnitude in dB of the biquad b[0..2] / a[0..2] at n points into y and returns
        /// y; cosw[i] is cos w, w = 2 pi f / fs. |B|^2 = b0^2 + b1^2 + b2^2 + 2 (b0 b1 + b1 b2) cos w
        /// + 2 b0 b2 cos 2w, and |A|^2 likewise.
        /// </summary>
        public static double[] iirfreqz(double[] b, double[] a, int n, double[] cosw, double[] y)
        {
            for (int i = 0; i < n; i++)
                y[i] += 10 * Math.Log10(SquaredMagnitude(b, cosw[i]) / SquaredMagnitude(a, cosw[i]));
            return y;
        }

        private static double SquaredMagnitude(double[] c, double cosw)
        {
            return c[0] * c[0] + c[1] * c[1] + c[2] * c[2] + 2 * (c[0] * c[1] + c[1] * c[2]) * cosw + 2 * c[0] * c[2] * (2 * cosw * cosw - 1);
        }

        /// <summary>
        /// Designs an order-n Bessel high-pass (bqHighPass) or low-pass whose magnitude is -3 dB at
        /// fc, through the bilinear transform with the corner prewarped to tan(pi fc / fs), as
        /// cascaded sections in sos: each row b0, b1, b2, a0, a1, a2 with a0 = 1, and for odd n the
        /// first section of first order. Section 0 also carries the gain g (dB). Returns the number
        /// of sections, (n + 1) / 2.
        /// </summary>
        public static int bessels(int n, int fc, int fs, TBQType type, double g, float[,] sos)
        {
            bool highPass = type == TBQType.bqHighPass;
            double wd = Math.Tan(Math.PI * fc / fs);
            // One pole of each conjugate pair, the real pole of an odd order first.
            NComplex[] poles = BesselPoles(n).Where(p => p.Imaginary > -1e-9).OrderBy(p => Math.Abs(p.Imaginary)).ToArray();
            for (int k = 0; k < poles.Length; k++)
            {
                // The analog pole of the corner wd: the low-pass prototype's pole scaled by wd, or
                // for a high-pass mapped by s -> wd / s.
                NComplex p = highPass ? wd / poles[k] : poles[k] * wd;
                double[] row;
                if (Math.Abs(p.Imaginary) < 1e-9)
                {
                    // -p / (s - p) or s / (s - p), with s = (1 - 1/z) / (1 + 1/z)
                    double r = p.Real;
                    row = highPass ? new[] { 1, -1, 0, 1 - r, -1 - r, 0 } : new[] { -r, -r, 0, 1 - r, -1 - r, 0 };
                }
                else
                {
                    // |p|^2 / (s^2 - 2 Re p s + |p|^2) or s^2 / (s^2 - 2 Re p s + |p|^2)
                    double m = p.Magnitude * p.Magnitude;
                    double re2 = 2 * p.Real;
                    row = highPass ? new[] { 1, -2, 1, 1 - re2 + m, 2 * m - 2, 1 + re2 + m } : new[] { m, 2 * m, m, 1 - re2 + m, 2 * m - 2, 1 + re2 + m };
                }
                double gain = k == 0 ? Math.Pow(10, g / 20) : 1;
                for (int j = 0; j < 6; j++)
                    sos[k, j] = (float)(row[j] / row[3] * (j < 3 ? gain : 1));
            }
            return poles.Length;
        }

        /// <summary>
        /// The poles of the order-n Bessel low-pass with its -3 dB point at 1 rad/s: the roots of
        /// the reverse Bessel polynomial, sum of a_k s^k with a_k = (2n-k)! / (2^(n-k) k! (n-k)!),
        /// found by Durand-Kerner iteration, divided by the frequency where a0 / |theta(jw)| falls
        /// to 1 / sqrt(2).
        /// </summary>
        private static NComplex[] BesselPoles(int n)
        {
            double[] a = new double[n + 1];
            for (int k = 0; k <= n; k++)
                a[k] = Factorial(2 * n - k) / (Math.Pow(2, n - k) * Factorial(k) * Factorial(n - k));
            NComplex[] roots = new NComplex[n];
            for (int k = 0; k < n; k++)
                roots[k] = NComplex.Pow(new NComplex(0.4, 0.9), k);
            for (int iteration = 0; iteration < 200; iteration++)
            {
                for (int k = 0; k < n; k++)
                {
                    NComplex den = 1;
                    for (int j = 0; j < n; j++)
                    {
                        if (j != k)
                            den *= roots[k] - roots[j];
                    }
                    roots[k] -= Polynomial(a, roots[k]) / den;
                }
            }
            double low = 0, high = 2 * n;
            for (int iteration = 0; iteration < 60; iteration++)
            {
                double w = (low + high) / 2;
                if (Polynomial(a, new NComplex(0, w)).Magnitude < Math.Sqrt(2) * a[0])
                    low = w;
                else
                    high = w;
            }
            return roots.Select(r => r / low).ToArray();
        }

        private static NComplex Polynomial(double[] a, NComplex s)
        {
            NComplex value = 0;
            for (int k = a.Length - 1; k >= 0; k--)
                value = value * s + a[k];
            return value;
        }

        private static double Factorial(int n)
        {
            double result = 1;
            for (int i = 2; i <= n; i++)
                result *= i;
            return result;
        }
    }
}

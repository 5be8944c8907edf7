using System;

namespace VelteTor
{
    /// <summary>
    /// A complex number whose parts can be set, as the filter response charts use it.
    /// </summary>
    public class Complex
    {
        public Complex(double real, double imaginary)
        {
            Real = real;
            Imaginary = imaginary;
        }

        public double Real { get; set; }

        public double Imaginary { get; set; }

        /// <summary>The modulus, sqrt(re^2 + im^2).</summary>
        public double GetModul()
        {
            return Math.Sqrt(Real * Real + Imaginary * Imaginary);
        }

        public static Complex operator +(Complex a, Complex b)
        {
            return new Complex(a.Real + b.Real, a.Imaginary + b.Imaginary);
        }

        public static Complex operator *(Complex a, Complex b)
        {
            return new Complex(a.Real * b.Real - a.Imaginary * b.Imaginary, a.Real * b.Imaginary + a.Imaginary * b.Real);
        }

        public static Complex operator /(Complex a, Complex b)
        {
            double den = b.Real * b.Real + b.Imaginary * b.Imaginary;
            return new Complex((a.Real * b.Real + a.Imaginary * b.Imaginary) / den, (a.Imaginary * b.Real - a.Real * b.Imaginary) / den);
        }
    }
}

using System;
using VelteTor.View.ViewData;
using Xunit;

namespace VelteTor.Tests
{
    public class FilterTests
    {
        [Fact]
        public void IirfreqzAddsABiquadsMagnitudeInDecibelsToTheCurve()
        {
            // (1 + 2/z + 1/z^2) / 4: |H| = cos^2(w / 2), 0 dB at w = 0, -6.02 dB at w = pi / 2
            double[] curve = { 1, 1 };
            double[] result = Filters2.iirfreqz(new[] { 0.25, 0.5, 0.25 }, new[] { 1.0, 0, 0 }, 2, new[] { 1.0, 0 }, curve);
            Assert.Same(curve, result);
            Assert.Equal(1, curve[0], 6);
            Assert.Equal(1 + 20 * Math.Log10(0.5), curve[1], 6);
        }

        [Theory]
        [InlineData(Filters2.TBQType.bqHighPass, 16000)]
        [InlineData(Filters2.TBQType.bqLowPass, 20)]
        public void BesselCrossoverIsThreeDecibelsDownAtTheCornerForEveryOrder(Filters2.TBQType type, double passFreq)
        {
            for (int order = 1; order <= 8; order++)
            {
                float[,] sos = new float[4, 6];
                int sections = Filters2.bessels(order, 1000, 48000, type, 0, sos);
                Assert.Equal((order + 1) / 2, sections);
                Assert.Equal(-3.01, Magnitude(sos, sections, 1000), 2);
                Assert.Equal(0, Magnitude(sos, sections, passFreq), 1);
            }
        }

        /// <summary>The cascade's magnitude in dB at f, summed section by section as the charts do.</summary>
        private static double Magnitude(float[,] sos, int sections, double f)
        {
            double[] y = { 0 };
            for (int k = 0; k < sections; k++)
                Filters2.iirfreqz(new double[] { sos[k, 0], sos[k, 1], sos[k, 2] }, new double[] { sos[k, 3], sos[k, 4], sos[k, 5] }, 1, new[] { Math.Cos(2 * Math.PI * f / 48000) }, y);
            return y[0];
        }
    }
}

/*
 * Checks the core value types the mesh code relies on. An OBJ write-and-read round trip must give
 * back bit-equal points under a comma-decimal culture. RGB to HSV and back must give the same
 * colour, and HSV averaging must blend hue. Unitizing a zero vector must differ from unitizing a
 * non-zero one. Index sorting of points must agree with the operators and comparers. The only
 * shared state touched is the thread culture, which the first test restores in its finally block.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Numbers;
using Weaverbird.Storage;
using Xunit;

namespace Weaverbird.Tests
{
    // The rules the core's value types carry and the mesh jobs rest on.
    public class CoreValueTests
    {
        [Fact]
        public void LongTextReadsBackAsTheSamePointAsTheObjReaderParsesIt()
        {
            var saved = Thread.CurrentThread.CurrentCulture;
            // German culture formats decimals with a comma, so the round trip would fail if the
            // OBJ writer or reader followed the thread culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // These values need full precision or exponent notation to read back exactly: a
                // repeating fraction, float.MaxValue, the smallest subnormal and 1e-7.
                var points = new[]
                {
                    new Wb3fPoint(0.1f, 1f / 3f, -123456.79f),
                    new Wb3fPoint(1e-7f, float.MaxValue, float.Epsilon),
                    new Wb3fPoint(2.5f, 0f, 0f),
                };
                var stream = new MemoryStream();
                ObjDocumentFormat.GroupingInstance.WriteGeometries(new IGeometry[] { new Wesh(points, new[] { new WeshFace(0, 1, 2) }) }, stream);
                // Reading starts at the stream's current position, which is at the end after
                // writing.
                stream.Position = 0;
                var back = (Wesh)ObjDocumentFormat.GroupingInstance.ReadDocument(stream)[0].Geometry;
                for (int i = 0; i < points.Length; i++)
                {
                    // Equality is exact, not within a tolerance; the message shows the expected
                    // point in its "long" text form.
                    Assert.True(back.VertexAt(i) == points[i], points[i].ToString("long"));
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [Fact]
        public void RgbToHsvAndBackGivesTheSameColourAndHsvAveragesHue()
        {
            var translator = new WbDeepHsvColorInstantiator();
            // All three steps divide 255, so each channel reaches both 0 and 255: 18 × 16 × 6 =
            // 1728 colours.
            for (int r = 0; r <= 255; r += 15)
                for (int g = 0; g <= 255; g += 17)
                    for (int b = 0; b <= 255; b += 51)
                    {
                        // The alpha of 200 checks that alpha survives the conversion too.
                        var rgb = new WbDeepRgbColor(200, r, g, b);
                        var back = translator.Retrieve(translator.Retrieve(rgb));
                        Assert.Equal(rgb.Value, back.Value);
                    }

            // Red and green meet at yellow in HSV, not at the dark olive of an RGB average.
            WbDeepHsvColor red = translator.Retrieve(new WbDeepRgbColor(255, 255, 0, 0));
            WbDeepHsvColor green = translator.Retrieve(new WbDeepRgbColor(255, 0, 255, 0));
            // Red has hue 0 and green has hue 120, so the average hue is 60, which is yellow at
            // full saturation and value.
            WbDeepHsvColor mid = NumberUtil.Average(red, green);
            Assert.Equal(System.Drawing.Color.FromArgb(255, 255, 255, 0), translator.Retrieve(mid).Value);
        }

        [Fact]
        public void UnitizeOfZeroVectorIsNotFiniteWhileTryUnitizeRefusesAndKeepsIt()
        {
            var zero = new Wb3fPoint();
            // TryUnitize reports failure and leaves the vector unchanged.
            Assert.False(zero.TryUnitize());
            Assert.True(zero == Wb3fPoint.Origin);
            // Unitize divides by the zero length anyway, so the components are no longer finite.
            zero.Unitize();
            Assert.False(zero.IsValid);

            var v = new Wb3fPoint(3, 4, 0);
            Assert.True(v.TryUnitize());
            // The length of (3, 4, 0) is 5, so it becomes (0.6, 0.8, 0).
            Assert.Equal(1.0, v.PreciseLength, 6);

            var d = new Wb3dPoint();
            Assert.False(d.TryUnitize());
            d.Unitize();
            Assert.False(d.IsValid);
        }

        [Fact]
        public void WelderSortOrdersIndicesByXThenYThenZAndLeavesThePointsAlone()
        {
            var points = new[]
            {
                new Wb3fPoint(1, 0, 0), new Wb3fPoint(0, 2, 1), new Wb3fPoint(0, 2, 0),
                new Wb3fPoint(1, 0, 0), new Wb3fPoint(-1, 5, 5), new Wb3fPoint(0, 1, 9),
            };
            var copy = (Wb3fPoint[])points.Clone();
            int[] order = NumberUtil.FillNewIntegerArray(points.Length);
            ImmutableSorter.SortIndices(points, order, Wb3fComparer.New(Wb3fComparer.Distribution.Exact), ImmutableSorter.SorterAlgorithm.QuickSort);

            // Trace: x = -1 gives index 4 first. Among x = 0, y = 1 puts 5 before indices 2 (z =
            // 0) and 1 (z = 1). Then x = 1 gives the equal points 0 and 3, which keep their input
            // order.
            Assert.Equal(new[] { 4, 5, 2, 1, 0, 3 }, order);
            Assert.Equal(copy, points);
            // The less-than operator and CompareTo follow the same order as the comparers.
            for (int i = 1; i < order.Length; i++)
            {
                Wb3fPoint a = points[order[i - 1]], b = points[order[i]];
                Assert.False(b < a);
                Assert.True(a.CompareTo(b) <= 0);
                // Only the signs are compared, since the comparers may return magnitudes other
                // than ±1.
                Assert.Equal(Math.Sign(a.CompareTo(b)), Math.Sign(Wb3fComparer.New(Wb3fComparer.Distribution.MostEqual).Compare(a, b)));
                Assert.Equal(Math.Sign(a.CompareTo(b)), Math.Sign(Wb3fComparer.New(Wb3fComparer.Distribution.SomeEqual).Compare(a, b)));
            }
        }
    }
}

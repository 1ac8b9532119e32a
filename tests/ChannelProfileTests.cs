/*
 * Round-trip tests of ChannelProfile. A profile is written into a simulated RSS-WL register memory
 * and read back, or sent as RS-232 text and parsed back. It is refused whole when it is too large,
 * or cut to its shape's own parameters. A last test reads X/Y pairs from CSV lines. Lengths are
 * multiplied by a page-to-device factor on write and by its inverse on read, for example 1000 and
 * 0.001 for metres to millimetres.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalveVio;
using Xunit;

namespace TalveVio.Tests
{
    public class ChannelProfileTests
    {
        private static void AssertClose(double[] expected, double[] actual)
        {
            Assert.Equal(expected.Length, actual.Length);
            for (int i = 0; i < expected.Length; i++)
            {
                // Compares to six decimal places, because the values pass through whole register
                // units and back.
                Assert.Equal(expected[i], actual[i], 6);
            }
        }

        [Fact]
        public void ThirtyPairProfileSavedToTheWLRegistersIsReadBackWhole()
        {
            // Thirty pairs: levels from 0.05 to 1.5 m and k-factors from 0.805 to 0.95; the tenth
            // pair is level 0.5 and k-factor 0.85.
            double[] levels = Enumerable.Range(1, 30).Select(i => i * 0.05).ToArray();
            double[] kFactors = Enumerable.Range(1, 30).Select(i => 0.8 + i * 0.005).ToArray();
            ChannelProfile saved = new ChannelProfile
            {
                shapeNumber = 0,
                xOffset = 0.5,
                yOffset = 1.5,
                xCoordinates = new[] { 0.0, 1.0, 2.0 },
                yCoordinates = new[] { 0.8, 0.0, 0.8 },
                levels = levels,
                kFactors = kFactors
            };

            // A device memory written as the page sends it: metres to millimetres and back.
            RSSWL device = new RSSWL();
            // Maps each register address to the last value written to it; Read gives 0 for any
            // address that was never written.
            Dictionary<int, ushort> memory = new Dictionary<int, ushort>();
            // Each write is a block of addresses with their values, applied in order as the device
            // would store them.
            foreach ((int[] registers, ushort[] values) in saved.GetRegisterWrites(device, 1000))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    memory[registers[i]] = values[i];
                }
            }
            ushort[] Read(int[] registers) => registers.Select(r => memory.TryGetValue(r, out ushort v) ? v : (ushort)0).ToArray();

            ushort[] flowParams = Read(device.GetFlowParamsRegisters());
            // The first five flow parameters hold shape 0, three coordinate points, thirty level
            // pairs, and the offsets 0.5 m and 1.5 m as 500 and 1500 mm.
            Assert.Equal(new ushort[] { 0, 3, 30, 500, 1500 }, flowParams[..5]);
            // The tenth pair's k-factor, 0.8 + 10 × 0.005 = 0.85, is stored as 850.
            Assert.Equal((ushort)850, Read(device.GetKFactorRegisters())[9]);

            // 0.001 turns millimetres back into metres, and "m" is recorded as the profile's unit.
            ChannelProfile read = ChannelProfile.FromRegisterValues(flowParams, Read(device.GetXCoordinatesRegisters()), Read(device.GetYCoordinatesRegisters()),
                Read(device.GetLevelRegisters()), Read(device.GetKFactorRegisters()), 0.001, "m");
            Assert.Equal("m", read.unit);
            Assert.Equal(0.5, read.xOffset, 6);
            Assert.Equal(1.5, read.yOffset, 6);
            AssertClose(saved.xCoordinates, read.xCoordinates);
            AssertClose(saved.yCoordinates, read.yCoordinates);
            AssertClose(levels, read.levels);
            AssertClose(kFactors, read.kFactors);
        }

        [Fact]
        public void ProfileLargerThanTheRegisterMapIsRefusedWhole()
        {
            // One pair more than the device has level registers.
            int pairs = new RSSWL().GetLevelRegisters().Length + 1;
            ChannelProfile profile = new ChannelProfile
            {
                shapeNumber = 3,
                parameters = new[] { 1.2 },
                levels = Enumerable.Repeat(0.5, pairs).ToArray(),
                kFactors = Enumerable.Repeat(0.9, pairs).ToArray()
            };

            // Null means nothing is written at all, rather than a truncated profile.
            Assert.Null(profile.GetRegisterWrites(new RSSWL(), 1000));
        }

        [Fact]
        public void PredefinedShapeKeepsOnlyItsOwnParametersFromTheRegisterBlock()
        {
            // A circle (shape 3) has one parameter; the block read back holds every address of the
            // flow parameter registers, the unused ones zero.
            ushort[] flowParams = { 3, 0, 0, 1000, 2500, 1200, 0, 0, 0, 0 };

            ChannelProfile read = ChannelProfile.FromRegisterValues(flowParams, new ushort[0], new ushort[0], new ushort[0], new ushort[0], 0.001, "m");

            Assert.Equal(3, read.shapeNumber);
            AssertClose(new[] { 1.2 }, read.parameters);
            // With zero point and pair counts, these arrays stay null rather than empty.
            Assert.Null(read.xCoordinates);
            Assert.Null(read.levels);
        }

        [Fact]
        public void ProfileSentAsRS232TextIsReadBackUnchanged()
        {
            ChannelProfile saved = new ChannelProfile
            {
                shapeNumber = 7,
                xOffset = 150,
                yOffset = 320,
                parameters = new[] { 50.0, 100, 60, 240, 110 },
                levels = new[] { 20.0, 80 },
                kFactors = new[] { 0.8, 0.925 }
            };

            // centimetres on the page, millimetres on the device
            string text = saved.ToRS232String(10);
            // Eight fields separated by ';': the shape; the offsets and five parameters times 10;
            // empty x and y coordinate fields; the levels times 10; and the k-factors with three
            // decimals and no scaling.
            Assert.Equal("7;1500;3200;500,1000,600,2400,1100;;;200,800;0.800,0.925", text);

            // 0.1 reverses the factor of 10 used when the text was built.
            ChannelProfile read = ChannelProfile.FromRS232String(text, 0.1, "cm");
            Assert.Equal(7, read.shapeNumber);
            Assert.Equal(150, read.xOffset, 6);
            Assert.Equal(320, read.yOffset, 6);
            AssertClose(saved.parameters, read.parameters);
            Assert.Null(read.xCoordinates);
            Assert.Null(read.yCoordinates);
            AssertClose(saved.levels, read.levels);
            AssertClose(saved.kFactors, read.kFactors);
        }

        /// <summary>
        /// The first text has six fields instead of eight; the second has eight, but its y offset
        /// is not a number.
        /// </summary>
        [Theory]
        [InlineData("0;500;1500;;0,1000;800,0")]
        [InlineData("0;500;high;;0,1000;800,0;;")]
        public void MalformedRS232ProfileTextIsRejected(string text)
        {
            Assert.Null(ChannelProfile.FromRS232String(text, 0.001, "m"));
        }

        [Fact]
        public void CsvProfileIsReadByItsFirstLinesDelimiterWithoutHeaderAndInvalidRows()
        {
            // The ';' in the first line makes ';' the delimiter, so commas act as decimal points.
            // The header, "note" and "1;abc" give no pair, which leaves three rows.
            string[] lines = { "x;y", "0;1,5", "0,5;0", "note", "1;abc", "1,25;1,5" };
            double[] x = new double[lines.Length];
            double[] y = new double[lines.Length];

            // Fills x and y from index 0 and returns how many pairs were read.
            int count = WL_ProfileCsvImportExport.ReadXYValues(lines, x, y);

            Assert.Equal(3, count);
            AssertClose(new[] { 0.0, 0.5, 1.25 }, x[..count]);
            AssertClose(new[] { 1.5, 0.0, 1.5 }, y[..count]);

            // Without ';', tab, '|' or '#' in the first line the values are comma-separated.
            lines = new[] { "0,2.0", "1.0,0.0", "2.0,2.0" };
            // Here ',' separates the fields and '.' is the decimal point.
            count = WL_ProfileCsvImportExport.ReadXYValues(lines, x, y);

            Assert.Equal(3, count);
            AssertClose(new[] { 0.0, 1.0, 2.0 }, x[..count]);
            AssertClose(new[] { 2.0, 0.0, 2.0 }, y[..count]);
        }
    }
}

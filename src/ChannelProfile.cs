using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TalveVio
{
    /// <summary>
    /// Plain data passed from page to page through the wizard. The entries in parameters follow the
    /// order of the shape's input fields.
    /// </summary>
    public class ChannelProfile
    {
        public int shapeNumber { get; set; }
        public string unit { get; set; }
        public double[] parameters { get; set; }
        public double[] xCoordinates { get; set; }
        public double[] yCoordinates { get; set; }
        public double xOffset { get; set; }
        public double yOffset { get; set; }
        public double[] levels { get; set; }
        public double[] kFactors { get; set; }

        /// <summary>
        /// The device keeps lengths in millimetres and k-factors in thousandths, each in one
        /// unsigned 16-bit register (0..65535 mm, k 0..65.535).
        /// </summary>
        public const double KFactorScale = 1000;

        /// <summary>
        /// Flow parameter block, one value per address of GetFlowParamsRegisters: shape number,
        /// number of x/y points, number of level/k-factor pairs, x offset, y offset, then the shape
        /// parameters. toMm converts the profile's unit to millimetres.
        /// </summary>
        public ushort[] GetFlowParamsRegisterValues(double toMm)
        {
            double[] shapeParams = parameters ?? new double[0];
            ushort[] values = new ushort[5 + shapeParams.Length];
            values[0] = (ushort)shapeNumber;
            values[1] = (ushort)(xCoordinates == null ? 0 : xCoordinates.Length);
            values[2] = (ushort)(levels == null ? 0 : levels.Length);
            values[3] = ToRegister(xOffset, toMm);
            values[4] = ToRegister(yOffset, toMm);
            for (int i = 0; i < shapeParams.Length; i++)
            {
                values[5 + i] = ToRegister(shapeParams[i], toMm);
            }
            return values;
        }

        /// <summary>
        /// Lengths (coordinates, levels) as register values in millimetres.
        /// </summary>
        public static ushort[] GetLengthRegisterValues(double[] lengths, double toMm)
        {
            return (lengths ?? new double[0]).Select(v => ToRegister(v, toMm)).ToArray();
        }

        public ushort[] GetKFactorRegisterValues()
        {
            return (kFactors ?? new double[0]).Select(k => (ushort)Math.Round(k * KFactorScale)).ToArray();
        }

        /// <summary>
        /// Every register write of the profile on the device's map, in the order they are sent:
        /// the flow parameter block, x and y coordinates, levels and k-factors, each from the first
        /// address of its block. Null when any of them holds more values than its block has
        /// addresses, so that nothing is written.
        /// </summary>
        public List<(int[] registers, ushort[] values)> GetRegisterWrites(RalsatraDevice device, double toMm)
        {
            List<(int[] registers, ushort[] values)> writes = new List<(int[] registers, ushort[] values)>
            {
                (device.GetFlowParamsRegisters(), GetFlowParamsRegisterValues(toMm)),
                (device.GetXCoordinatesRegisters(), GetLengthRegisterValues(xCoordinates, toMm)),
                (device.GetYCoordinatesRegisters(), GetLengthRegisterValues(yCoordinates, toMm)),
                (device.GetLevelRegisters(), GetLengthRegisterValues(levels, toMm)),
                (device.GetKFactorRegisters(), GetKFactorRegisterValues())
            };
            return writes.All(w => w.values.Length <= w.registers.Length) ? writes : null;
        }

        /// <summary>
        /// Builds a profile from register values read back from the device. flowParams follows
        /// GetFlowParamsRegisterValues; the other arrays hold at least as many values as the counts
        /// in flowParams. fromMm converts millimetres to the given unit.
        /// </summary>
        public static ChannelProfile FromRegisterValues(ushort[] flowParams, ushort[] x, ushort[] y, ushort[] levelValues, ushort[] kValues, double fromMm, string unit)
        {
            int nPoints = flowParams[1];
            int nKFactors = flowParams[2];
            ChannelProfile profile = new ChannelProfile();
            profile.shapeNumber = flowParams[0];
            profile.unit = unit;
            profile.xOffset = flowParams[3] * fromMm;
            profile.yOffset = flowParams[4] * fromMm;
            profile.parameters = flowParams.Skip(5).Take(ShapeParameterCount(profile.shapeNumber)).Select(v => v * fromMm).ToArray();
            if (nPoints > 0)
            {
                profile.xCoordinates = x.Take(nPoints).Select(v => v * fromMm).ToArray();
                profile.yCoordinates = y.Take(nPoints).Select(v => v * fromMm).ToArray();
            }
            if (nKFactors > 0)
            {
                profile.levels = levelValues.Take(nKFactors).Select(v => v * fromMm).ToArray();
                profile.kFactors = kValues.Take(nKFactors).Select(v => v / KFactorScale).ToArray();
            }
            return profile;
        }

        /// <summary>
        /// Number of geometry fields of each predefined shape: 1 trapezoid (top width, bottom width,
        /// height), 2 triangle (top width, height), 3 circle (radius), 4 circle with parallel legs
        /// (radius, leg height), 5 circle with legs inwards (radius, leg height, top width), 6 and 8
        /// (radius, trapezoid height, joint height, width), 7 and 9 (radius, trapezoid height, joint
        /// height, top width, bottom width). Shape 0, the user-defined polygon, has none.
        /// </summary>
        public static int ShapeParameterCount(int shapeNumber)
        {
            int[] counts = { 0, 3, 2, 1, 2, 3, 4, 5, 4, 5 };
            return shapeNumber >= 0 && shapeNumber < counts.Length ? counts[shapeNumber] : 0;
        }

        /// <summary>
        /// Text form used on the RS-232 link: "shape;xOffset;yOffset;params;x;y;levels;kFactors",
        /// lists comma separated, lengths in whole millimetres and k-factors with a decimal point,
        /// e.g. "0;500;1500;;0,1000,2000;800,0,800;100,400;0.85,0.9".
        /// </summary>
        public string ToRS232String(double toMm)
        {
            string[] fields =
            {
                shapeNumber.ToString(CultureInfo.InvariantCulture),
                ToRegister(xOffset, toMm).ToString(CultureInfo.InvariantCulture),
                ToRegister(yOffset, toMm).ToString(CultureInfo.InvariantCulture),
                string.Join(",", GetLengthRegisterValues(parameters, toMm)),
                string.Join(",", GetLengthRegisterValues(xCoordinates, toMm)),
                string.Join(",", GetLengthRegisterValues(yCoordinates, toMm)),
                string.Join(",", GetLengthRegisterValues(levels, toMm)),
                string.Join(",", (kFactors ?? new double[0]).Select(k => k.ToString("0.000", CultureInfo.InvariantCulture)))
            };
            return string.Join(";", fields);
        }

        /// <summary>
        /// Reads the text form written by ToRS232String. Returns null when the text does not have
        /// the eight fields or a value is not a number. Empty lists give null arrays.
        /// </summary>
        public static ChannelProfile FromRS232String(string text, double fromMm, string unit)
        {
            string[] fields = text.Trim().Split(';');
            if (fields.Length != 8)
            {
                return null;
            }
            try
            {
                ChannelProfile profile = new ChannelProfile();
                profile.unit = unit;
                profile.shapeNumber = int.Parse(fields[0], CultureInfo.InvariantCulture);
                profile.xOffset = double.Parse(fields[1], CultureInfo.InvariantCulture) * fromMm;
                profile.yOffset = double.Parse(fields[2], CultureInfo.InvariantCulture) * fromMm;
                profile.parameters = ParseList(fields[3], fromMm) ?? new double[0];
                profile.xCoordinates = ParseList(fields[4], fromMm);
                profile.yCoordinates = ParseList(fields[5], fromMm);
                profile.levels = ParseList(fields[6], fromMm);
                profile.kFactors = ParseList(fields[7], 1);
                return profile;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// True when the profile holds a geometry: a predefined shape or at least one point.
        /// </summary>
        public bool HasGeometry()
        {
            return shapeNumber != 0 || (xCoordinates != null && xCoordinates.Length > 0);
        }

        private static double[] ParseList(string field, double ratio)
        {
            if (field.Trim() == "")
            {
                return null;
            }
            return field.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture) * ratio).ToArray();
        }

        private static ushort ToRegister(double value, double toMm)
        {
            return (ushort)Math.Round(value * toMm);
        }
    }
}

/*
 * Describes one radar level sensor model to the rest of the program. It supplies fixed name and
 * description text, baud rate lists for each serial line, a few register numbers, and the label
 * strings that appear in the device's text replies. SetMyDevice does most of the work: it turns
 * the first reported firmware version into a plain integer and sets up either an RS-232 or a
 * Modbus connection on the passed device. It then registers measurements, an NMEA sentence layout
 * and settings, depending on that integer, the connection type and the hz10 flag. The class has no
 * fields, so its getters share no state and can be called in any order, and every array-returning
 * method builds a new array on each call. Inside SetMyDevice the measurements must be added before
 * the NMEA layout, because that layout is built from the values their AddProperty calls return.
 */
using System;
using System.Collections.Generic;
using static TalveVio.App_SerialInterface;

namespace TalveVio
{
    /// <summary>
    /// Supplies the LX-80 specifics for RalsatraDevice. Every getter returns a constant or a
    /// freshly built array. SetMyDevice is the only method here that changes anything, and it only
    /// changes the MyDevice instance the caller passes in.
    /// </summary>
    public class LX80 : RalsatraDevice
    {
        /// <summary>
        /// SetMyDevice passes this constant model name to SetInfo, together with GetDescription and
        /// the connection label chosen there.
        /// </summary>
        public string GetName()
        {
            return "LX-80";
        }

        /// <summary>
        /// SetMyDevice passes this description as the first argument to SetInfo, ahead of the model
        /// name.
        /// </summary>
        public string GetDescription()
        {
            return "Level Sensor Radar";
        }

        /// <summary>
        /// Lists 115200 first, followed by the remaining rates in ascending order. The RS-232 baud
        /// rate setting's text gives 115200 bps as the instrument default. SetMyDevice passes this
        /// exact order to RS232ConnectionType. MostLikelyRS232BaudRateFirst builds a reordered copy
        /// from a fresh call to this method. A new array is built on every call, so a caller that
        /// changes the returned array does not affect later calls.
        /// </summary>
        public int[] GetRS232Baudrate()

        {
            int[] baudrates =
            {
                115200,
                9600,
                19200,
                38400,
                57600
            };
            return baudrates;
        }
        /// <summary>
        /// Lists the RS-485 rates in strictly ascending order, from 1200 to 115200. This order
        /// differs from the RS-232 list: 9600, which the RS-485 baud rate setting's text names as
        /// the default, is second rather than first. A new array is built on every call.
        /// </summary>
        public int[] GetRS485Baudrate()

        {
            int[] baudrates =
            {
                1200,
                9600,
                19200,
                38400,
                57600,
                115200
            };
            return baudrates;
        }

        /// <summary>
        /// Returns the RS-232 rates with the given rate moved to the front and the rest in their
        /// GetRS232Baudrate order. For example, 38400 gives {38400, 115200, 9600, 19200, 57600},
        /// and 115200 gives the list unchanged. The output array has exactly as many slots as the
        /// source list, so the result is a true reordering only when the given rate is one of the
        /// listed values.
        /// </summary>
        public int[] MostLikelyRS232BaudRateFirst(int baudrate)
        {
            int[] baudrates = GetRS232Baudrate();
            int[] output = new int[baudrates.Length];
            // Slot 0 is filled before the loop runs, so the loop begins writing the other rates at
            // index 1.
            output[0] = baudrate;
            int n = 1;
            // The loop copies every rate except the one equal to baudrate, and skipping that one
            // entry is what keeps the count at five. If baudrate is not in the list, nothing is
            // skipped. The fifth copy then targets index 5 of a five-slot array, and an
            // IndexOutOfRangeException is thrown.
            for (int i = 0; i < baudrates.Length; i++)
            {
                if (baudrates[i] != baudrate)
                {
                    output[n] = baudrates[i];
                    n++;
                }
            }
            return output;
        }

        /// <summary>
        /// Returns a single register number for the firmware version. SetMyDevice uses the same
        /// number, 23, for the RS-232 Firmware version property.
        /// </summary>
        public int[] GetRequestModbusFirmwareVersionRegister()
        {
            return new int[] { 23 };
        }

        /// <summary>
        /// This getter and the seven after it each return a new empty array. The model therefore
        /// reports no numbers for flow parameters, coordinates, level, K factor or the dynamic flow
        /// profiler through these methods, and a loop over any of their results runs zero times.
        /// </summary>
        public int[] GetFlowParamsRegisters()
        {
            return new int[] { };
        }

        public int[] GetXCoordinatesRegisters()
        {
            return new int[] { };
        }

        public int[] GetYCoordinatesRegisters()
        {
            return new int[] { };
        }

        public int[] GetLevelRegisters()
        {
            return new int[] { };
        }

        public int[] GetKFactorRegisters()
        {
            return new int[] { };
        }

        public int[] GetDynamicFlowProfilerStatusRegisters()
        {
            return new int[] { };
        }

        public int[] GetDynamicFlowProfilerIncomingRegisters()
        {

            return new int[] { };
        }

        public int[] GetDynamicFlowProfilerOutgoingRegisters()
        {
            return new int[] { };
        }

        /// <summary>
        /// Returns a single int instead of an array, unlike the register getters above it.
        /// </summary>
        public int GetFreqAndRangeRegister()
        {
            return 7;
        }

        /// <summary>
        /// Returns 9, the same number SetMyDevice passes in the numeric slot of the Device type
        /// property.
        /// </summary>
        public int GetDeviceTypeRegister()
        {
            return 9;
        }

        /// <summary>
        /// Returns one request: the get_info command with a CR LF pair on each side. SetMyDevice
        /// sets its local request from an identical literal rather than calling this method, so
        /// editing one does not change the other.
        /// </summary>
        public string[] GetRequestStrings()
        {
            return new string[] {
                "\r\n#get_info\r\n"
            };
        }

        /// <summary>
        /// Returns two strings. The second, "firmware", is also the text SetMyDevice passes to
        /// RS232ConnectionType.
        /// </summary>
        public string[] GetReceiveStrings()
        {
            return new string[] { "# device_type:997", "firmware" };
        }

        /// <summary>
        /// Returns four entries that begin with the "firmware:" label and a CR LF. The same word,
        /// without the colon, appears in GetReceiveStrings and in the RS-232 connection setup.
        /// </summary>
        public string[] GetFirmwareVersionTags()
        {
            return new string[] { "firmware:", "\r\n", "", "\r\n" };
        }

        /// <summary>
        /// Returns a label and the CR LF that follows it. The label text, with a "# " prefix and no
        /// colon, is also the tag of the Serial number property added in SetMyDevice.
        /// </summary>
        public string[] GetSerialNumberTags()
        {
            return new string[] { "serial_number:", "\r\n" };
        }
        /// <summary>
        /// Follows the same label-plus-CR-LF shape. The label matches the "# measurement_frequency"
        /// tag of the RS-232 Measurement frequency property.
        /// </summary>
        public string[] GetMeasurementFrequencyTags()
        {
            return new string[] { "measurement_frequency:", "\r\n" };
        }
        /// <summary>
        /// Follows the same shape. The label matches the "# level_range" tag used by the RS-232
        /// Device range property.
        /// </summary>
        public string[] GetRangeTags()
        {
            return new string[] { "level_range:", "\r\n" };
        }

        /// <summary>
        /// Configures the passed device in a fixed order: firmware integer, connection, identity,
        /// measurements, NMEA layout, then settings. The versions array must hold at least one
        /// element, and only its first element is read. modbusID defaults to 1 and is used only
        /// when the connection is not RS-232. device is passed by reference, but the method only
        /// calls members on it and never assigns a new instance to the parameter.
        /// </summary>
        public void SetMyDevice(ref MyDevice device, Version[] versions, App_SerialInterface.ConnectionType connectionType, bool second420, string specialType, bool hz10, int modbusID = 1)
        {
            // This text is passed as the request argument to the RS-232 connection and to most
            // AddProperty calls below. It is identical to the string GetRequestStrings returns.
            string request = "\r\n#get_info\r\n";
            // After the connection branch, exactly one of isRS232 and isModbus is true. Nearly
            // every AddProperty call below receives these two flags, so each property is
            // configured for the single interface in use.
            string communication_type = "";
            bool isRS232 = false;
            bool isModbus = false;
            // Only the first version is considered. An empty array throws IndexOutOfRangeException
            // here, before the device is touched.
            Version ver = versions[0];
            // Joins the decimal text of Major, Minor and Build and parses the result. For example,
            // 2.3.7 becomes "237" and then 237, the form that every threshold below (229, 233,
            // 236, 237, 240, 241, 260) is compared against. A two-digit part makes the number
            // longer, so 2.10.1 becomes 2101. A Version built from only two parts has Build −1,
            // which produces text such as "23-1", and Convert.ToInt32 rejects that with a
            // FormatException.
            int firmwareNumber = Convert.ToInt32(ver.Major.ToString() + ver.Minor.ToString() + ver.Build.ToString());
            // Stores the concatenated integer on the device, not the Version object, so code
            // reading device.Version sees values such as 237.
            device.Version = (firmwareNumber);
            // Only ConnectionType.RS232 takes this branch. Every other connection type, whatever
            // its value, gets the Modbus setup in the else branch.
            if (connectionType == ConnectionType.RS232)
            {
                // Passes the full RS-232 baud list in its default order (115200 first), not the
                // reordered list from MostLikelyRS232BaudRateFirst. It also passes the get_info
                // request, the word "firmware" and a CR LF terminator.
                RS232ConnectionType rect = new RS232ConnectionType(5, GetRS232Baudrate(), request, "firmware", "\r\n");
                device.SetupConnection(rect);
                communication_type = "RS 232";
                isRS232 = true;
            }
            else
            {
                // Uses the caller's modbusID. Every number passed as the thirteenth AddProperty
                // argument in this method appears in this list, so a property added later with a
                // new number in that slot has no matching entry here unless the list is extended
                // too.
                RS485ConnectionType rect = new RS485ConnectionType(5, modbusID, new int[] { 0, 1, 2, 3, 4, 5, 6, 9, 10, 11, 12, 13, 14, 15, 16, 17, 20, 21, 22,23, 25, 26, 27, 29, 30, 31, 32, 33, 35, 36, 39, 40, 41, 42, 43, 44, 45, 49, 50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67, 68, 69, 70, 71, 72, 73, 74, 75, 76, 77, 78, 79, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 91, 92, 93, 94, 95, 96, 97, 98, 99 });
                device.SetupConnection(rect);
                communication_type = "Modbus";
                isModbus = true;
            }
            // Sets the description, name and the "RS 232" or "Modbus" label, and marks the device
            // identified, before any property is added.
            device.SetInfo(GetDescription(), GetName(), communication_type);
            device.DeviceIdentified = true;
            // The six measurements from here to Current distance are added for every firmware
            // number, because they sit outside any version check. Each return value is kept in a
            // local because those locals make up the $LVX value list further down. They use 32,
            // 31, 26, 25, 1 and 0 in the numeric slot.
            double avlevel = device.AddProperty<double, System.Collections.Generic.List<double>>("Average level","# average_level","Average relative detected level",new System.Collections.Generic.List<double> { -30_000, 30_000 },BoundriesList.MergedBoundry,PropertyType.Measurement,SettingOrDataType.DataVisible,UnitDisplayed.NotDisplayed,"",isRS232,"",false,32,isModbus,0,false);
            double curLevel = device.AddProperty<double, System.Collections.Generic.List<double>>("Current level", "# current_level","Current relative detected level", new System.Collections.Generic.List<double> { -30_000, 30_000 }, BoundriesList.MergedBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 31, isModbus, 0, false);
            double snr = device.AddProperty<double, System.Collections.Generic.List<double>>("SNR", "# snr", "Measurement SNR in dBm", new System.Collections.Generic.List<double> { -20_000, 20_000 }, BoundriesList.MergedBoundry, PropertyType.Measurement, SettingOrDataType.DataVisible, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 26, isModbus, 0, false);
            // Temperature has its own range, −100 to 255, rather than the ±30 000 used by the
            // level and distance values around it.
            double temp = device.AddProperty<double, System.Collections.Generic.List<double>>("Device temperature","# device_temp","Device temeprature in °C", new System.Collections.Generic.List<double> { -100, 255 }, BoundriesList.MergedBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 25, isModbus, 0, false);
            double avDis = device.AddProperty<double, System.Collections.Generic.List<double>>("Average distance", "# average_distance", "Average distance from sensor to water", new System.Collections.Generic.List<double> { -30_000, 30_000 }, BoundriesList.MergedBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 1, isModbus, 0, false);
            // curLev holds the Current distance result and is the first $LVX value. Unlike the
            // five calls before it, it passes BoundriesList.NoBoundry with its ±30 000 list.
            double curLev = device.AddProperty<double, System.Collections.Generic.List<double>>("Current distance", "# current_distance", "Current distance from sensor to water", new System.Collections.Generic.List<double> { -30_000, 30_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 0, isModbus, 0, false);
            
            // Every local from here to wa4_6 starts at 0 to satisfy C#'s definite-assignment rule:
            // each is assigned only inside a version-gated block but is referenced in the NMEA
            // lists below. The NMEA branch chosen for a given firmware number lists only locals
            // whose blocks ran for that same number, so these initial zeros never appear in a
            // chosen list.
            double stdDev = 0;
            double xangl = 0;
            double yangl = 0;
            double significantWaveAverage = 0;
            double significantWave = 0;
            double significantWaveSpectral = 0;
            double zeroCrossPeriod = 0;
            double zeroCross = 0;
            double crestTime = 0;
            double crestPower = 0;
            double wavePeak = 0;
            double minWaterLevel = 0;
            double maxWaterLevel = 0;
            double meanWaterLevel = 0;
            double medianWaterLevel = 0;
            // wa1_1 to wa4_6 are 38 locals, one for each number from 62 to 99 used below. They are
            // grouped 10, 12, 10 and 6 to match the $WA1, $WA2, $WA3 and $WA4 value lists.
            double wa1_1 = 0;
            double wa1_2 = 0;
            double wa1_3 = 0;
            double wa1_4 = 0;
            double wa1_5 = 0;
            double wa1_6 = 0;
            double wa1_7 = 0;
            double wa1_8 = 0;
            double wa1_9 = 0;
            double wa1_10 = 0;
            double wa2_1 = 0;
            double wa2_2 = 0;
            double wa2_3 = 0;
            double wa2_4 = 0;
            double wa2_5 = 0;
            double wa2_6 = 0;
            double wa2_7 = 0;
            double wa2_8 = 0;
            double wa2_9 = 0;
            double wa2_10 = 0;
            double wa2_11 = 0;
            double wa2_12 = 0;
            double wa3_1 = 0;
            double wa3_2 = 0;
            double wa3_3 = 0;
            double wa3_4 = 0;
            double wa3_5 = 0;
            double wa3_6 = 0;
            double wa3_7 = 0;
            double wa3_8 = 0;
            double wa3_9 = 0;
            double wa3_10 = 0;
            double wa4_1 = 0;
            double wa4_2 = 0;
            double wa4_3 = 0;
            double wa4_4 = 0;
            double wa4_5 = 0;
            double wa4_6 = 0;
            // The checks are nested, so each tier adds to the ones outside it. A firmware number
            // of 260 or more receives all of them: standard deviation from 233, tilt angles from
            // 236, twelve wave values from 237 and 38 advanced values from 260. For example, 236
            // receives only standard deviation and the two angles.
            if (firmwareNumber >= 233)
            {
                // Uses a ±200 000 list with NoBoundry. Unlike its neighbours, it passes false
                // rather than isModbus after its number 40, so that argument does not follow the
                // connection type.
                stdDev = device.AddProperty<double, System.Collections.Generic.List<double>>("Standard deviation", "# std_dev", "Standard deviation", new System.Collections.Generic.List<double> { -200_000, 200_000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 40, false, 0, false);
                if (firmwareNumber >= 236)
                {
                    // The ±360 limits are float literals, which convert implicitly to double when
                    // added to the list. Both angles use MergedBoundry and DataVisible.
                    xangl = device.AddProperty<double, System.Collections.Generic.List<double>>("X tilt angle", "# x_tilt_angle", "Angle of radar in x direction.",new System.Collections.Generic.List<double> { -360f, 360f }, BoundriesList.MergedBoundry, PropertyType.Measurement, SettingOrDataType.DataVisible, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 41, isModbus, 0, false);
                    yangl = device.AddProperty<double, System.Collections.Generic.List<double>>("Y tilt angle", "# y_tilt_angle", "Angle of radar in y direction.",new System.Collections.Generic.List<double> { -360f, 360f }, BoundriesList.MergedBoundry, PropertyType.Measurement, SettingOrDataType.DataVisible, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 42, isModbus, 0, false);
                    if (firmwareNumber >= 237)
                    {
                        // The twelve wave properties take numbers 50 to 61 in the same order as
                        // the $WAV value list. Only Significant wave height is DataVisible and
                        // Zero up-crossing period is DataCollapsed; the other ten are
                        // DataNotShown. Those two are also the only ones passing
                        // LevelUnitDisplayed.
                        significantWaveAverage = device.AddProperty<double, System.Collections.Generic.List<double>>("Significant wave height - average", "# significant_wave_height_avg", "Significant wave height as an average of 1/3 of the highest waves. The original method for calculating the significant wave height analyses the time-domain water level measurements. From the time-domain water level measurements, it calculates the individual wave heights, and then takes one-third of the highest individual waves and calculates the average value of the highest one-third waves.", new System.Collections.Generic.List<double>{ 0, 30000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataNotShown, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 50, isModbus, 0, false);
                        significantWave = device.AddProperty<double, System.Collections.Generic.List<double>>("Significant wave height", "# significant_wave_height", "Significant wave height calculated from standard deviation data. A more modern method calculates the wave height from the time-domain water level measurement data by calculating the standard deviation of the water level measurements, and multiplying the standard deviation by 4.", new System.Collections.Generic.List<double>{ 0, 30000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataVisible, UnitDisplayed.LevelUnitDisplayed, "", isRS232, "", false, 51, isModbus, 0, false);
                        significantWaveSpectral = device.AddProperty<double, System.Collections.Generic.List<double>>("Significant wave height - spectral moment", "# significant_wave_height_spectral_moment", "Significant wave height calculated from spectral moment. The third method for significant wave height calculation uses zero moment of the power spectrum.", new System.Collections.Generic.List<double> { 0, 30000 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataNotShown, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 52, isModbus, 0, false);
                        zeroCrossPeriod = device.AddProperty<double, System.Collections.Generic.List<double>>("Zero up-crossing period", "# zero_up_crossing_period", "Zero up-crossing period, from time-domain data. The zero up-crossing period can be calculated from time-domain measurements of the water level data, by counting the number of times that the water level crosses the mean level upwards, and then diving the total measurement time by the number of counter zero up-crosses.", new System.Collections.Generic.List<double> { 0, 3600 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataCollapsed, UnitDisplayed.LevelUnitDisplayed, "", isRS232, "", false, 53, isModbus, 0, false);
                        zeroCross = device.AddProperty<double, System.Collections.Generic.List<double>>("Zero up-crossing period - spectrum", "# zero_up_crossing_period_spectrum", "Zero up-crossing period, from power spectrum. The zero up-crossing period can be calculated from the power spectrum as the square root of M0/M2, where M0 and M2 are the zeroth and second spectral moment.", new System.Collections.Generic.List<double> { 0, 3600 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataNotShown, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 54, isModbus, 0, false);
                        crestTime = device.AddProperty<double, System.Collections.Generic.List<double>>("Crest period - time", "# crest_period_time", "The crest period is calculated from the time-domain measurements of the water level data by counting the numbers of crests (local maxima) and then dividing the total measurement time by the number of crests.", new System.Collections.Generic.List<double> { 0, 3600 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataNotShown, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 55, isModbus, 0, false);
                        crestPower = device.AddProperty<double, System.Collections.Generic.List<double>>("Crest period - power spectrum", "# crest_period_power_spectrum", "The crest period is calculated from the power spectrum of the water level measurements as M0 divided by M1, where M0 and M1 are the zeroth and first spectral moment.", new System.Collections.Generic.List<double> { 0, 3600 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataNotShown, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 56, isModbus, 0, false);
                        wavePeak = device.AddProperty<double, System.Collections.Generic.List<double>>("Peak wave period", "# peak_wave_period", "The peak wave period is the period contributing the most energy to the power spectrum of the water level measurements. It is calculated by performing the FFT on the water level measurements, and then detecting the FFT point with the largest absolute value and returning the corresponding period.", new System.Collections.Generic.List<double> { 0, 3600 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataNotShown, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 57, isModbus, 0, false);
                        // The four water level statistics use −32768 to 32767, the limits of a
                        // signed 16-bit integer, with NoBoundry, unlike the 0 to 30000 and 0 to
                        // 3600 lists used above.
                        minWaterLevel = device.AddProperty<double, System.Collections.Generic.List<double>>("Minimum water level", "# min_water_level", "This is the minimum water level as measured by the level radar, within the time period defined by the 'Wave analysis length' parameter.", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataNotShown, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 58, isModbus, 0, false);
                        maxWaterLevel = device.AddProperty<double, System.Collections.Generic.List<double>>("Maximum water level", "# max_water_level", "This is the maximum water level as measured by the level radar, within the time period defined by the 'Wave analysis length' parameter.", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataNotShown, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 59, isModbus, 0, false);
                        meanWaterLevel = device.AddProperty<double, System.Collections.Generic.List<double>>("Mean water level", "# mean_water_level", "This is the average water level as measured by the level radar, within the time period defined by the 'Wave analysis length' parameter.", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataNotShown, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 60, isModbus, 0, false);
                        medianWaterLevel = device.AddProperty<double, System.Collections.Generic.List<double>>("Median water level", "# median_water_level", "This is the median water level as measured by the level radar, within the time period defined by the 'Wave analysis length' parameter.", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.DataNotShown, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 61, isModbus, 0, false);
                        // Adds 38 properties numbered consecutively from 62 to 99. Each one passes
                        // AdvancedWaveParameter and the same −32768 to 32767 list with NoBoundry,
                        // and each display name equals its tag without the "# " prefix.
                        if (firmwareNumber >= 260)
                        {
                            wa1_1 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa1_1", "# wa1_1", "Average height of all waves", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 62, isModbus, 0, false);
                            wa1_2 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa1_2", "# wa1_2", "Average height of the highest 1/10 of all waves", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 63, isModbus, 0, false);
                            wa1_3 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa1_3", "# wa1_3", "Average height of the highest 1/50 of all waves", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 64, isModbus, 0, false);
                            wa1_4 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa1_4", "# wa1_4", "Height of the highest wave", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 65, isModbus, 0, false);
                            wa1_5 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa1_5", "# wa1_5", "Total number of identified waves", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 66, isModbus, 0, false);
                            wa1_6 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa1_6", "# wa1_6", "Standard deviation of the wave heights", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 67, isModbus, 0, false);
                            wa1_7 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa1_7", "# wa1_7", "Average water level over last 10 seconds", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 68, isModbus, 0, false);
                            wa1_8 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa1_8", "# wa1_8", "Average water level over last 1 minute", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 69, isModbus, 0, false);
                            wa1_9 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa1_9", "# wa1_9", "Average water level over last 5 minutes", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 70, isModbus, 0, false);
                            wa1_10 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa1_10", "# wa1_10", "Average water level over last 10 minutes", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 71, isModbus, 0, false);
                            wa2_1 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa2_1", "# wa2_1", "Average period of the higest 1/3 of waves", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 72, isModbus, 0, false);
                            wa2_2 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa2_2", "# wa2_2", "Average period of the longest 1/3 of waves", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 73, isModbus, 0, false);
                            wa2_3 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa2_3", "# wa2_3", "Standard deviation of the wave periods", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 74, isModbus, 0, false);
                            wa2_4 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa2_4", "# wa2_4", "Period of the longest wave", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 75, isModbus, 0, false);
                            wa2_5 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa2_5", "# wa2_5", "Period of the highest wave", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 76, isModbus, 0, false);
                            wa2_6 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa2_6", "# wa2_6", "Sum of periods of waves divided by analyis period duration", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 77, isModbus, 0, false);
                            wa2_7 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa2_7", "# wa2_7", "Number of valid sub-series of the signal in the vertical direction", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 78, isModbus, 0, false);
                            wa2_8 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa2_8", "# wa2_8", "Percentage of data points without error codes", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 79, isModbus, 0, false);
                            wa2_9 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa2_9", "# wa2_9", "Number of valid data points that are rejected due to 0-sigma errors", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 80, isModbus, 0, false);
                            wa2_10 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa2_10", "# wa2_10", "Number of valid data points that are rejected due to 4-sigma errors", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 81, isModbus, 0, false);
                            wa2_11 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa2_11", "# wa2_11", "Number of valid data points that are rejected due to 4-delta errors", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 82, isModbus, 0, false);
                            wa2_12 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa2_12", "# wa2_12", "Number of interpolated or extrapolated data points", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 83, isModbus, 0, false);
                            wa3_1 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa3_1", "# wa3_1", "Number of degrees of freedom in the energy density spectrum", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 84, isModbus, 0, false);
                            wa3_2 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa3_2", "# wa3_2", "Significant wave height in the range 30-1000 mHz", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 85, isModbus, 0, false);
                            wa3_3 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa3_3", "# wa3_3", "Average period in the range 30-500 mHz", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 86, isModbus, 0, false);
                            wa3_4 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa3_4", "# wa3_4", "Average period in the range 30-1000 mHz", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 87, isModbus, 0, false);
                            wa3_5 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa3_5", "# wa3_5", "Band energy in the range 30-500 mHz", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 88, isModbus, 0, false);
                            wa3_6 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa3_6", "# wa3_6", "Band energy in the range 30-1000 mHz", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 89, isModbus, 0, false);
                            wa3_7 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa3_7", "# wa3_7", "Band energy in the range 500-1000 mHz", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 90, isModbus, 0, false);
                            wa3_8 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa3_8", "# wa3_8", "Band energy in the range 200-500 mHz", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 91, isModbus, 0, false);
                            wa3_9 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa3_9", "# wa3_9", "Band energy in the range 200-1000 mHz", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 92, isModbus, 0, false);
                            wa3_10 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa3_10", "# wa3_10", "Band energy in the range 100-200 mHz", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 93, isModbus, 0, false);
                            wa4_1 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa4_1", "# wa4_1", "Frequency with highest energy in the range 30-500 mHz", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 94, isModbus, 0, false);
                            wa4_2 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa4_2", "# wa4_2", "Frequency with highest energy in the range 30-1000 mHz", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 95, isModbus, 0, false);
                            wa4_3 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa4_3", "# wa4_3", "Minus first moment period in the range 30-500 mHz", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 96, isModbus, 0, false);
                            wa4_4 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa4_4", "# wa4_4", "Minus first moment period in the range 30-1000 mHz", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 97, isModbus, 0, false);
                            wa4_5 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa4_5", "# wa4_5", "Significant wave height in the range 30-100 mHz", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 98, isModbus, 0, false);
                            wa4_6 = device.AddProperty<double, System.Collections.Generic.List<double>>("wa4_6", "# wa4_6", "Significant wave height in the range 30-142.5 mHz", new System.Collections.Generic.List<double> { -32768, 32767 }, BoundriesList.NoBoundry, PropertyType.Measurement, SettingOrDataType.AdvancedWaveParameter, UnitDisplayed.NotDisplayed, "", isRS232, "", false, 99, isModbus, 0, false);
                        }

                    }
                }
            }
            // The five conditions form contiguous ranges (below 233, 233–235, 236, 237–259, 260
            // and up) that together cover every integer, so exactly one NMEA setup runs. The first
            // argument lists sentence headers, and the second holds one value list per header at
            // the same position. The value order here, starting with current distance and average
            // distance, is set by these lists and not by the order in which the properties were
            // added.
            if (firmwareNumber < 233)
            {
                device.Interfaces.NMEA.SetUp(new System.Collections.Generic.List<string>() { "$LVX" }, new System.Collections.Generic.List<System.Collections.Generic.List<double>>() { new System.Collections.Generic.List<double>() { curLev, avDis, temp, curLevel, avlevel, snr } });
            }
            else if (firmwareNumber >= 233 && firmwareNumber < 236)
            {
                // Identical to the branch above except that stdDev becomes the seventh $LVX value.
                device.Interfaces.NMEA.SetUp(new System.Collections.Generic.List<string>() { "$LVX" }, new System.Collections.Generic.List<System.Collections.Generic.List<double>>() { new System.Collections.Generic.List<double>() { curLev, avDis, temp, curLevel, avlevel, snr, stdDev } });
            }
            else if (firmwareNumber >= 236 && firmwareNumber < 237)
            {
                // Applies only to firmware 236, because the next branch starts at 237. It adds
                // $ANG with the two tilt angles, x then y.
                device.Interfaces.NMEA.SetUp(new System.Collections.Generic.List<string>() { "$LVX", "$ANG"}, new System.Collections.Generic.List<System.Collections.Generic.List<double>>() { new System.Collections.Generic.List<double>() { curLev, avDis, temp, curLevel, avlevel, snr, stdDev }, new System.Collections.Generic.List<double>() { xangl, yangl } });
            }
            else if (firmwareNumber >= 237 && firmwareNumber < 260)
            {
                // Adds $WAV as a third sentence, with the twelve wave values in the order of their
                // numbers, 50 to 61.
                device.Interfaces.NMEA.SetUp(new System.Collections.Generic.List<string>() { "$LVX", "$ANG", "$WAV" }, new System.Collections.Generic.List<System.Collections.Generic.List<double>>() { new System.Collections.Generic.List<double>() { curLev, avDis, temp, curLevel, avlevel, snr, stdDev }, new System.Collections.Generic.List<double>() { xangl, yangl }, new System.Collections.Generic.List<double>() { significantWaveAverage, significantWave, significantWaveSpectral, zeroCrossPeriod, zeroCross, crestTime, crestPower, wavePeak, minWaterLevel, maxWaterLevel, meanWaterLevel, medianWaterLevel } });
            }
            else if (firmwareNumber >= 260)
            {
                // Sets seven headers and seven value lists holding 7, 2, 12, 10, 12, 10 and 6
                // entries. The four $WA lists follow numbers 62 to 99 in order, so adding or
                // moving an advanced value means changing both its group here and its local above.
                device.Interfaces.NMEA.SetUp(new System.Collections.Generic.List<string>() { "$LVX", "$ANG", "$WAV", "$WA1", "$WA2", "$WA3", "$WA4" }, new System.Collections.Generic.List<System.Collections.Generic.List<double>>() { new System.Collections.Generic.List<double>() { curLev, avDis, temp, curLevel, avlevel, snr, stdDev }, new System.Collections.Generic.List<double>() { xangl, yangl }, new System.Collections.Generic.List<double>() { significantWaveAverage, significantWave, significantWaveSpectral, zeroCrossPeriod, zeroCross, crestTime, crestPower, wavePeak, minWaterLevel, maxWaterLevel, meanWaterLevel, medianWaterLevel },new List<double>() {wa1_1,wa1_2,wa1_3,wa1_4,wa1_5,wa1_6,wa1_7,wa1_8,wa1_9,wa1_10 }, new List<double>() {wa2_1,wa2_2,wa2_3,wa2_4,wa2_5,wa2_6,wa2_7,wa2_8,wa2_9,wa2_10,wa2_11,wa2_12 }, new List<double>() { wa3_1,wa3_2,wa3_3,wa3_4,wa3_5,wa3_6,wa3_7,wa3_8,wa3_9,wa3_10}, new List<double>() { wa4_1,wa4_2,wa4_3,wa4_4,wa4_5,wa4_6} });
            }
            // On RS-232 the identity items are string properties that take the request text:
            // firmware version with number 23 (matching GetRequestModbusFirmwareVersionRegister),
            // serial number, device range and measurement frequency. On Modbus the serial number
            // is split into three int properties numbered 20, 21 and 22, with an empty list and no
            // RS-232 flag.
            if (isRS232)
            {
                device.AddProperty<string, string>("Firmware version","# firmware","The current firmware version on the instrument.","", BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, isRS232, "", false, 23, isModbus,0,false);
                // Passes "#set_serial_number=" as its command text but false in the flag that
                // follows. The configurable settings below pass isRS232 in that position.
                device.AddProperty<string, string>("Serial number","# serial_number", "This is the unique serial number of the device, which is made up of up to six printable characters. Use this serial number when reporting any problems back to the manufacturer.", "", BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_serial_number=", false, 0, false, 0, false);
                device.AddProperty<string, string>("Device range", "# level_range", "Device range", "", BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, isRS232, "", false, 0, false, 0, false);
                device.AddProperty<string, string>("Measurement frequency", "# measurement_frequency", "Measurement frequency", "", BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, isRS232, "", false, 0, false, 0, false);
            }
            else
            {
                device.AddProperty<int, System.Collections.Generic.List<int>>("Serial number", "# serial_number", "This is the unique serial number of the device, which is made up of up to six printable characters. Use this serial number when reporting any problems back to the manufacturer.", new System.Collections.Generic.List<int> {  }, BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, false, "", false, 20, isModbus, 0, false);
                device.AddProperty<int, System.Collections.Generic.List<int>>("Serial number1", "# serial_number1", "This is the unique serial number of the device, which is made up of up to six printable characters. Use this serial number when reporting any problems back to the manufacturer.", new System.Collections.Generic.List<int> {  }, BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, false, "", false, 21, isModbus, 0, false);
                device.AddProperty<int, System.Collections.Generic.List<int>>("Serial number2", "# serial_number2", "This is the unique serial number of the device, which is made up of up to six printable characters. Use this serial number when reporting any problems back to the manufacturer.", new System.Collections.Generic.List<int> {  }, BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, false, "", false, 22, isModbus, 0, false);
            }

            // Shows the pattern the user settings follow: a set command, then isRS232, then the
            // same number in both numeric slots, each followed by isModbus. Read-only entries
            // instead pass an empty command, false, and 0 with false in the later slot. The
            // enum-backed settings use ArrayBoundry with a new CustomEnumClass of their value
            // enum.
            device.AddProperty<string, CustomEnumClass>("Level unit","# unit_type","The measurement unit used to report the measured level value. The default measurement unit is millimetres. When changing the measurement unit, make sure that other parameters which depend on the measurement unit (such as active zone parameters) are also changed to the new unit.",new CustomEnumClass<LX_levelUnitEnum>(),BoundriesList.ArrayBoundry,PropertyType.UserConfigEnum,SettingOrDataType.MeasurementSetting,UnitDisplayed.NotDisplayed,request,isRS232,"#set_unit=",isRS232,30,isModbus,30,isModbus);
            // The RS-232 baud rate setting is added on both connection types. On a Modbus
            // connection it is reached through number 2.
            device.AddProperty<string, CustomEnumClass>("RS-232 baud rate","# baud_rate","Configures the baud rate (bits per second) for serial communication on RS-232 data line. This setting controls how many bits are sent on the communication line in one second. The available values are standardized. Using higher baud rates over longer lines may introduce errors in transferred data. The default instrument RS-232 baud rate is 115200 bps.",new CustomEnumClass<LX_RS232BaudRateEnum>(),BoundriesList.ArrayBoundry,PropertyType.UserConfigEnum,SettingOrDataType.InterfacesSetting,UnitDisplayed.NotDisplayed,request,isRS232,"#set_baud_rate=",isRS232,2,isModbus,2,isModbus);
            // Under the concatenation above, 240 corresponds to version 2.4.0, the first one above
            // the 2.3.9 named in the setting's text. Older firmware therefore gets no NMEA
            // protocol flags entry.
            if (firmwareNumber >= 240)
            {
                device.AddProperty<string, CustomEnumClass>("RS-232 settings", "# nmea_protocol_flags", "Configures which parts of NMEA output is available over the interface. This setting is available on devices with firmware versions above 2.3.9. By default the flags parameter is 0, which enables all NMEA sentences. This parameter can be any of the following values:\n\n0 - All NMEA sentences are sent over the interface\n\n1 - $WAV NMEA sentence is not sent over the interface\n\n2 - $ANG NMEA sentence is not sent over the interface\n\n3 - Both $WAV and $ANG are not sent over the interface", new CustomEnumClass<LX_NMEAProtocolFlagsEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_nmea_protocol_flags=", isRS232, 44, isModbus, 44, isModbus);
            }
            // The RS-485 baud rate is likewise added on both connection types and uses number 4.
            // Its set command text is "#set_modbus_baud_rate=".
            device.AddProperty<string, CustomEnumClass>("RS-485 baud rate","# rs485_baud_rate","Configures the baud rate (bits per second) for serial communication on RS-485 data line. This setting controls how many bits are sent on the communication line in one second. The available values are standardized. Using higher baud rates over longer lines may introduce errors in transferred data. The default instrument RS-485 baud rate is 9600 bps.",new CustomEnumClass<LX_RS485BaudRateEnum>(),BoundriesList.ArrayBoundry,PropertyType.UserConfigEnum,SettingOrDataType.InterfacesSetting,UnitDisplayed.NotDisplayed,request,isRS232,"#set_modbus_baud_rate=",isRS232,4,isModbus,4,isModbus);
            // Limited to 1 to 247 with MergedBoundry. 247 is the highest individual slave address
            // in Modbus RTU.
            device.AddProperty<int, System.Collections.Generic.List<int>>("Modbus ID","# modbus_id","Configures the device (slave) ID to be used for Modbus RTU protocol. Modbus RTU uses request/response format and allows multiple instruments to be connected on the same bus. When a remote master transmits the request message, it will use the device ID as a device address. All instruments will receive the request, but only the instrument with a matching device ID will answer to the received request.", new System.Collections.Generic.List<int> { 1, 247 }, BoundriesList.MergedBoundry, PropertyType.UserConfigNumber, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_modbus_id=", isRS232, 3, isModbus, 3, isModbus);
            // A read-only value with 0 to 255 limits. It passes 29 in the thirteenth slot and 41
            // with false in the later slot.
            device.AddProperty<int, System.Collections.Generic.List<int>>("IWR status","# iwr_status","", new System.Collections.Generic.List<int> { 0, 255 }, BoundriesList.MergedBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, isRS232, "", false, 29, isModbus, 41, false);
            // RS-232 exposes parity and stop bits as two separate enum settings, each with 0 and
            // false in both numeric slots. Modbus instead gets one combined enum at number 5 with
            // an empty set command.
            if (isRS232)
            {
                device.AddProperty<string, CustomEnumClass>("Modbus parity", "# rs485_parity", "Parity is used in serial communication for basic error detection. When parity is set to 'None', no parity is used, and no error detection is possible on bit level. When parity is set to 'Odd parity', an additional bit is added to the communication that will be set to 1 when there is an odd number of bits with value 1 in the 8-bit payload byte. Similarly, when parity is set to 'Even parity', an additional bit is added to the communication that will be set to 1 when there is an even number of bits with value 1 in the 8-bit payload byte. Generally, all bytes on the receiver side where the parity bit is not matching the message will be discarded. Default setting on most devices that use Modbus is even parity.", new CustomEnumClass<ModbusParityEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_modbus_parity=", isRS232, 0, false, 0, false);
                device.AddProperty<string, CustomEnumClass>("Modbus stop bits", "# rs485_stopbits", "Stop bits are added to the end of each data byte transferred over serial communication, to allow pause between two bytes. One or two bits may be used. The default setting on most Modbus RTU devices is one stop bit, but some data loggers may require that the instrument is configured to use two stop bits.", new CustomEnumClass<ModbusStopbitsEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_modbus_stopbits=", isRS232, 0, false, 0, false);
            }
            else
            {
                device.AddProperty<string, CustomEnumClass>("Modbus settings", "# rs485_settings", "Parity is used in serial communication for basic error detection. When parity is set to 'None', no parity is used, and no error detection is possible on bit level. When parity is set to 'Odd parity', an additional bit is added to the communication that will be set to 1 when there is an odd number of bits with value 1 in the 8-bit payload byte. Similarly, when parity is set to 'Even parity', an additional bit is added to the communication that will be set to 1 when there is an even number of bits with value 1 in the 8-bit payload byte. Generally, all bytes on the receiver side where the parity bit is not matching the message will be discarded. Default setting on most devices that use Modbus is even parity.\n\nStop bits are added to the end of each data byte transferred over serial communication, to allow pause between two bytes. One or two bits may be used. The default setting on most Modbus RTU devices is one stop bit, but some data loggers may require that the instrument is configured to use two stop bits.", new CustomEnumClass<ModbusParityAndStopbitsEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, isRS232, "", false, 5, isModbus, 5, isModbus);
            }
            // The SDI-12 address is limited to 0 to 61 with MergedBoundry, and its set command is
            // "#set_sdi_id=".
            device.AddProperty<int, System.Collections.Generic.List<int>>("SDI-12 ID", "# sdi12_id", "Configures the SDI-12 device ID to be used on SDI-12 interface. In SDI-12 request/response protocol, this ID will be used to define the instrument address, and the instrument will respond only to requests with a matching ID.", new System.Collections.Generic.List<int> { 0, 61 }, BoundriesList.MergedBoundry, PropertyType.UserConfigNumber, SettingOrDataType.InterfacesSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_sdi_id=", isRS232, 6, isModbus, 6, isModbus);
            // Exactly one Filter type property is added. All three variants share the tag, the
            // command and number 27; only the enum type and the description change. For example,
            // 231 selects FilterTypeEnum229, and any number from 233 up, including 260 and above,
            // selects FilterTypeEnum233_640.
            if (firmwareNumber < 229)
            {
                device.AddProperty<string, CustomEnumClass>("Filter type","# filter_type","Changing the type of filter used for smoothing measured data. For most applications, it is recommended to use moving average filter.\n\nNo filter - No filtering is used and raw measurements are reported.\n\n\n\nMoving average - The moving average filter calculates the average value of a number of raw measurements. The length for the moving average filter is configured separately through the 'Filter length' parameter.",new CustomEnumClass<FilterTypeEnum>(),BoundriesList.ArrayBoundry,PropertyType.UserConfigEnum,SettingOrDataType.ProcessingSetting,UnitDisplayed.NotDisplayed,request,isRS232,"#set_filter_type=",isRS232,27,isModbus,27,isModbus);
            }
            else if (firmwareNumber >= 229 && firmwareNumber < 233)
            {
                device.AddProperty<string, CustomEnumClass>("Filter type", "# filter_type", "Changing the type of filter used for smoothing measured data. For most applications, it is recommended to use moving average filter or median filter.\n\nNo filter - No filtering is used and raw measurements are reported.\n\nMoving average - The moving average filter calculates the average value of a number of raw measurements. The length for the moving average filter is configured separately through the 'Filter length' parameter.\n\nMedian - The median filter finds the median value from a number of raw measurements. The length for the median filter is configured separately through the 'Filter length' parameter.",new CustomEnumClass<FilterTypeEnum229>(),BoundriesList.ArrayBoundry,PropertyType.UserConfigEnum,SettingOrDataType.ProcessingSetting,UnitDisplayed.NotDisplayed,request,isRS232,"#set_filter_type=",isRS232,27,isModbus,27,isModbus);
            }
            else
            {
                device.AddProperty<string, CustomEnumClass>("Filter type", "# filter_type", "Changing the type of filter used for smoothing measured data. For most applications, it is recommended to use moving average filter or standard deviation filter.\n\nNo filter - No filtering is used and raw measurements are reported.\n\nMoving average - The moving average filter calculates the average value of a number of raw measurements. The length for the moving average filter is configured separately through the 'Filter length' parameter.\n\nMedian - The median filter finds the median value from a number of raw measurements. The length for the median filter is configured separately through the 'Filter length' parameter.\n\nStandard deviation - This type of filter is similar to the moving average filter. It takes a number of raw measurements (as defined by the 'Filter length' parameter), then removes 20% of outliers, and calculates the average of the remaining 80% of values. This type of filter gives best results.", new CustomEnumClass<FilterTypeEnum233_640>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.ProcessingSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_filter_type=", isRS232, 27, isModbus, 27, isModbus);
            }
            // hz10 selects only the description, which quotes 1 reading per second or 10 readings
            // per second. The range (1 to 300), command and number 10 are the same in both calls.
            if (!hz10)
            {
                device.AddProperty<int, System.Collections.Generic.List<int>>("Filter length","# averaging_frame_number","The length of the averaging filter, in number of readings, to smooth the measured values. The instrument performs 1 reading per second, so a filter length value of 10 will result in 10 seconds integration time. When using longer filter lengths, more measured values are used for filtering, and the resulting data will be smoother. However, when the water level changes, it will take more time for the new measurement to be reported. Typically, this parameter should be set to a value between 10 and 50. For highly turbulent water, longer filter length is recommended.", new System.Collections.Generic.List<int> { 1, 300 }, BoundriesList.MergedBoundry, PropertyType.UserConfigNumber, SettingOrDataType.ProcessingSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_frame_number=", isRS232, 10, isModbus, 10, isModbus);
            }
            else
            {
                device.AddProperty<int, System.Collections.Generic.List<int>>("Filter length", "# averaging_frame_number", "The length of the averaging filter, in number of readings, to smooth the measured values. The instrument performs 10 readings per second, so a filter length value of 50 will result in 5 second integration time. When using longer filter lengths, more measured values are used for filtering, and the resulting data will be smoother. However, when the water level changes, it will take more time for the new measurement to be reported. Typically, this parameter should be set to a value between 10 and 50. For highly turbulent water, longer filter length is recommended.", new System.Collections.Generic.List<int> { 1, 300 }, BoundriesList.MergedBoundry, PropertyType.UserConfigNumber, SettingOrDataType.ProcessingSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_frame_number=", isRS232, 10, isModbus, 10, isModbus);
            }
            // Number 9 matches GetDeviceTypeRegister. Unlike the other read-only entries, this one
            // passes isRS232 rather than false after its empty command text.
            device.AddProperty<int, System.Collections.Generic.List<int>>("Device type","# device_type","Device type", new System.Collections.Generic.List<int> {  }, BoundriesList.NoBoundry, PropertyType.Administrator, SettingOrDataType.NotASetting, UnitDisplayed.NotDisplayed, request, isRS232, "", isRS232, 9, isModbus, 0, false);
            // Both active zone limits use a 0 to 30000 list with MergedBoundry and show the level
            // unit. They use numbers 12 and 13.
            device.AddProperty<double, System.Collections.Generic.List<double>>("Active zone min.", "# deadzone_min", "This parameter limits the operational range of the instrument. The instrument will detect water level only within the range set by the 'Active zone min.' and 'Active zone max.' parameters. This parameter is the best way to filter unwanted radar reflections from other structures and objects that are present on the monitoring site, that could cause false instrument readings. It is strongly recommended to set the 'Active zone min.' value to the minimum possible distance between the water and the instrument at the specific monitoring site.", new System.Collections.Generic.List<double> { 0, 30000 }, BoundriesList.MergedBoundry, PropertyType.UserInputNumber, SettingOrDataType.MeasurementSetting, UnitDisplayed.LevelUnitDisplayed, request, isRS232, "#set_deadzone_min=", isRS232, 12, isModbus, 12, isModbus);
            device.AddProperty<double, System.Collections.Generic.List<double>>("Active zone max.","# deadzone_max","This parameter limits the operational range of the instrument. The instrument will detect water level only within the range set by the 'Active zone min.' and 'Active zone max.' parameters. This parameter is the best way to filter unwanted radar reflections from other structures and objects that are present on the monitoring site, that could cause false instrument readings. It is strongly recommended to set the 'Active zone max.' value to the maximum possible distance between the water and the instrument at the specific monitoring site. Typically, this is the distance between the instrument and the lowest point in the channel.", new System.Collections.Generic.List<double> { 0, 30000 }, BoundriesList.MergedBoundry, PropertyType.UserInputNumber, SettingOrDataType.MeasurementSetting, UnitDisplayed.LevelUnitDisplayed, request, isRS232, "#set_deadzone_max=", isRS232, 13, isModbus, 13, isModbus);
            // The 4-20 mA limits take the same 0 to 30000 list but with NoBoundry. They use
            // numbers 14 and 15.
            device.AddProperty<double, System.Collections.Generic.List<double>>("4-20 mA min.","# analog_output_min","To configure the 4-20 mA output range, the minimum measured value which will correspond to 4 mA analog output needs to be set. The value is set in the currently configured measurement unit.\n\nExample: if values measured by the instrument are expected to be within the range of 700 mm up to 5000 mm, it is recommended to configure the minimum value to slightly below 700 mm (for example 500 mm). Alternatively, if the resolution is not critical, then the minimum value for 4-20 mA output can be left to the instrument minimum of 0 mm.", new System.Collections.Generic.List<double> { 0, 30000 }, BoundriesList.NoBoundry, PropertyType.UserInputNumber, SettingOrDataType.InterfacesSetting, UnitDisplayed.LevelUnitDisplayed, request, isRS232, "#set_analog_min=", isRS232, 14, isModbus, 14, isModbus);
            device.AddProperty<double, System.Collections.Generic.List<double>>("4-20 mA max.","# analog_output_max","To configure the 4-20 mA output range, the maximum measured value which will correspond to 20 mA analog output needs to be set. The value is set in the currently configured measurement unit.\n\nExample: if values measured by the instrument are expected to be within the range of 700 mm up to 5000 mm, it is recommended to configure the maximum value to slightly above 5000 mm (for example 6000 mm). Alternatively, if the resolution is not critical, then the maximum value for 4-20 mA output can be left to the instrument maximum.", new System.Collections.Generic.List<double> { 0, 30000 }, BoundriesList.NoBoundry, PropertyType.UserInputNumber, SettingOrDataType.InterfacesSetting, UnitDisplayed.LevelUnitDisplayed, request, isRS232, "#set_analog_max=", isRS232, 15, isModbus, 15, isModbus);
            device.AddProperty<double, System.Collections.Generic.List<double>>("Sensor height","# sensor_height","The height of the instrument needs to be set above the water zero-level (gauge-zero). The instrument will output relative measurement of the actual water level based on its height above the water zero-level.\n\nExample: if the instrument is mounted exactly 5 metres above the gauge-zero level, then this parameter should be set to 5 metres. Then, if the instrument measures that the distance between the instrument and the water is 4 metres, it will report that the water level is 1 metre, because the water is 1 metre above the gauge-zero level. For user convenience, this parameter can also be indirectly set by inputting the current staff gauge reading, by clicking on 'Enter staff gauge reading' button.", new System.Collections.Generic.List<double> { 0, 30000 }, BoundriesList.NoBoundry, PropertyType.UserInputNumber, SettingOrDataType.MeasurementSetting, UnitDisplayed.LevelUnitDisplayed, request, isRS232, "#set_sensor_height=", isRS232, 33, isModbus, 33, isModbus);
            // Staff gauge is marked NotASetting and has a wider 0 to 200000 list. It passes 0 with
            // false in the thirteenth and fourteenth slots and 34 with isModbus in the last two,
            // the reverse of the read-only pattern.
            device.AddProperty<double, System.Collections.Generic.List<double>>("Staff gauge", "# staff_gauge", "Setting the sensor height relative to the measurement is done using staff gauge. The sensor will output relative measurements of the actual water level based on its height above the riverbed.", new System.Collections.Generic.List<double> { 0, 200000 }, BoundriesList.NoBoundry, PropertyType.UserInputNumber, SettingOrDataType.NotASetting, UnitDisplayed.LevelUnitDisplayed, request, isRS232, "#set_staff_gauge=", isRS232, 0, false, 34, isModbus);
            // Power management and operation mode exist only from 229, at numbers 35 and 36. The
            // peak detector and wave analysis length checks are nested inside this block, so they
            // also need at least 229.
            if (firmwareNumber >= 229)
            {
                device.AddProperty<string, CustomEnumClass>("Power management", "# sdi_sleep","Switching the device between continuous scanning mode and SDI-12 mode.\n\nIn continuous scanning mode the device constantly performs measurements, which are transmitted over RS-232 interface and made available over Modbus and SDI-12 interfaces. The device is always available over RS-232 and Modbus interfaces.\n\nIn SDI-12 mode, the device remains in sleep mode until SDI-12 Measure (aM!) command is received. While in sleep mode, the device will not be able to connect to Modbus or RS-232 interface. For the reconfiguration of the device which is set to operate in SDI-12 mode, it's necessary to power-cycle the device, and then use this application to connect to the device within 1 minute after power-up. If there is no attempt to connect to the device over RS-232 within one minute, the device will automatically go back to the sleep mode. While the device is in sleep mode, it consumes only 0,03 W.", new CustomEnumClass<LX_PowerManagementEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.MeasurementSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_sdi_sleep=", isRS232, 35, isModbus,35,isModbus);
                device.AddProperty<string, CustomEnumClass>("Operation mode", "# power_save","Switching the device from operating mode to standby mode and back. While the device is in standby mode, it will communicate through communication interfaces, but no measurements will be made. In operating mode, the device continuously performs measurements. In standby mode, the power consumption is reduced by 50%.",new CustomEnumClass<LX_OperationModeEnum>(),BoundriesList.ArrayBoundry,PropertyType.UserConfigEnum,SettingOrDataType.MeasurementSetting,UnitDisplayed.NotDisplayed,request,isRS232,"#set_power_save=",isRS232,36,isModbus,36,isModbus);
                if (firmwareNumber >= 233)
                {
                    // Firmware from 241 up uses PeakDetectionEnum241, while 233 to 240 use
                    // PeakDetectionEnum. Both variants share the tag, the command and number 39.
                    if (firmwareNumber >= 241)
                    {
                        device.AddProperty<string, CustomEnumClass>("Peak detector type", "# peak_detector", "Configuring the type of algorithm which is used to detect the peaks in the radar echo curve. The default setting should be 'Maximum peak'. In specific cases, such as when the water level needs to be measured, but there is a lot of vegetation protruding from the water surface, 'Last peak' detector type should be used.", new CustomEnumClass<PeakDetectionEnum241>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.ProcessingSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_peak_detector=", isRS232, 39, isModbus, 39, isModbus);
                    }
                    else
                    {
                        device.AddProperty<string, CustomEnumClass>("Peak detector type", "# peak_detector", "Configuring the type of algorithm which is used to detect the peaks in the radar echo curve. The default setting should be 'Maximum peak'. In specific cases, such as when the water level needs to be measured, but there is a lot of vegetation protruding from the water surface, 'Last peak' detector type should be used.", new CustomEnumClass<PeakDetectionEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.ProcessingSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_peak_detector=", isRS232, 39, isModbus, 39, isModbus);
                    }
                    // The single & evaluates both bool operands, which gives the same result as &&
                    // here because neither operand has side effects. Both 237 or higher and hz10
                    // must hold. With hz10 false, no Wave analysis length entry is added, even
                    // though the wave measurements were registered from 237.
                    if (firmwareNumber >= 237 & hz10)
                    {
                        device.AddProperty<int, System.Collections.Generic.List<int>>("Wave analysis length", "# wave_analysis_lenght", "The value can be any number between 0 and 3600. If the value is set to zero, the device will not calculate any wave parameters. The value specifies the number of water level reading points to be used for wave parameter calculation. As the radar is making 10 measurements per second, the total time window in seconds for wave analysis will be equal to the wave analysis length divided by 10. For example, if the wave analysis length is set to 3600, which is the maximum possible value, that will correspond to 360 seconds of data, or 6 minutes of data. When the radar is turned on, and if it is not operating in SDI-12 mode, the oceanographic wave measurements will be available over RS-232 NMEA protocol and over Modbus protocol immediately – if the total number of collected data samples is less than the specified wave analysis length, then a smaller number of data points will be used for the analysis. After the specified number of data points are collected, the radar will discard older measurements as the new measurements are made, and the wave parameters will be calculated from exactly the specified number of data points. When the radar operates in SDI-12 mode, then this parameter affects the duration returned to aM1! And aM2! Commands – for more information on SDI-12 protocol, see the related section in the user manual.", new System.Collections.Generic.List<int> { 1, 3600 }, BoundriesList.MergedBoundry, PropertyType.UserConfigNumber, SettingOrDataType.ProcessingSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#set_wave_analysis_length=", isRS232, 49, isModbus, 49, isModbus);
                    }
                }
            }
            // Added from 240 (2.4.0) at number 45. Its command text is "#force_calibration=",
            // without the "set_" used by the other settings.
            if (firmwareNumber >= 240)
            {
                device.AddProperty<string, CustomEnumClass>("Continuous calibration", "# force_calibration", "The radar level sensor needs to be periodically recalibrated. Under normal operation, the radar recalibrates itself every time after it is powered-up, and every minute while it is operating. If force continuous calibration is turned on, the radar will recalibrate itself every second. Under normal conditions, it is not required to force continuous calibration but if the radar measurements are not accurate turning on continuous calibration will improve the radar accuracy. When continuous calibration is turned on, the radar power consumption will increase by approximately 20%. This setting is available on devices with firmware versions above 2.3.9.", new CustomEnumClass<LX_ForceCalibrationEnum>(), BoundriesList.ArrayBoundry, PropertyType.UserConfigEnum, SettingOrDataType.MeasurementSetting, UnitDisplayed.NotDisplayed, request, isRS232, "#force_calibration=", isRS232, 45, isModbus, 45, isModbus);
            }
        }
    }
}

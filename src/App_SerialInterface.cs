/*
 * Holds the connection state and device data for one radar device link, together with the UI pages
 * that show it. The full constructor stores the page references and registers the instance in the
 * main window's interface list. It also builds a table from four-character command prefixes to
 * their handler methods. The two shorter constructors only set the connection type and leave the
 * pages and the command table null. Connection flags, settings strings, Modbus register buffers
 * and version data are public fields open to any caller. Nested types describe plotted points,
 * marked areas, connection kinds, device families and models.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Windows.Media.Effects;



namespace TalveVio
{
    /// <summary>
    /// Provides an interface for interacting with the Ralsatra radar device over a serial port.
    /// Supports both text-based and Modbus RTU communication protocols.
    /// </summary>
    public partial class App_SerialInterface
    {
        /// <summary>
        /// Read from the application's main window when the instance is created, before any
        /// constructor body runs. If the main window is not an App_MainWindow the cast throws. If
        /// there is no main window the field is null, and the full constructor then fails at
        /// mw.Interfaces.Add.
        /// </summary>
        private App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;

        //tabs
        private WL_TabsPage TabsPage { get; set; }
        /// <summary>
        /// Like TabsPage above, these page references are filled only by the full constructor and
        /// stay null after the two shorter ones.
        /// </summary>
        private WL_NewDataPage NewDataPage { get; set; }
        private WL_NewSettingsPage NewSettingsPage { get; set; }
        public WL_ChannelProfilePage WL_ChannelProfilePage { get; set; }
        public Radar_EchoCurvePage EchoCurvePage { get; set; }
        public RawViewPage RawViewPage { get; set; }
        private WL_SelectOrDefineShapePage SelectOrDefinePage { get; set; }
        /// <summary>
        /// A public field, not a property. The full constructor copies it from the tabs page's
        /// WL_DFPPage at construction time, so a later reassignment on the tabs page is not seen
        /// here.
        /// </summary>
        public WL_DFPPage DynamicFlowProfilerPage;

        //connection and communication
        public bool IsConnected { get; set; }
        /// <summary>
        /// Every constructor sets this; the parameterless one picks BasicConnection.
        /// </summary>
        public ConnectionType Connection { get; set; }
        /// <summary>
        /// Created unopened with SerialPort's default settings; nothing in these constructors
        /// configures or opens it.
        /// </summary>
        public SerialPort SerialPort = new SerialPort();
        /// <summary>
        /// Maps a three-letter prefix plus a trailing space, such as "gsn ", to the method that
        /// handles it. It stays null unless the full constructor ran.
        /// </summary>
        public Dictionary<string, Action<string>> CommandActions;
        public Thread compactDataThread;
        public bool readCompactData = false;
        public bool CalibratingExecution = false;
        

        //settings
        public string guiVersion;
        public string settingsString = "";
        public bool valueChangedFromGUI = false;
        public bool invalidLogintudeTimestamp = false;
        public string SettingsMemory = "";
        public bool CompactDataEnabled = false;
        public List<DeviceProperty> Properties = new List<DeviceProperty>();
        public List<short> modbusSettings = new List<short>();
        /// <summary>
        /// A fixed buffer of 54 shorts, all zero at creation, separate from the growable
        /// modbusSettings list above. The constructors fill neither, and nothing here keeps the two
        /// in step.
        /// </summary>
        public short[] modbusSettingsArray = new short[54];


        //device info;
        public string ConnectedDevice = "";
        public string FWVersion = "";
        public Dictionary<string, string> VersionDictionary = new Dictionary<string, string>();



        /// <summary>
        /// Parameterless constructor of SerialInterface class
        /// </summary>
        public App_SerialInterface()
        {
            // Picks the text protocol. No pages, no command table and no registration in the main
            // window's interface list happen here.
            IsConnected = false;
            Connection = ConnectionType.BasicConnection;
        }


        /// <summary>
        /// Constructor of SerialInterface class
        /// </summary>
        /// <param name="connectionType">Type of connection - text or modbus connection</param>
        public App_SerialInterface(ConnectionType connectionType)
        {
            // Same as the parameterless form, but with the caller's connection type.
            IsConnected = false;
            Connection = connectionType;
        }


        /// <summary>
        /// Constructor of SerialInterface class
        /// </summary>
        /// <param name="connection">Type of connection - text or modbus connection</param>
        /// <param name="tabs">Reference to WL_TabsPage</param>
        /// <param name="newDataPage">Reference to WL_NewDataPage</param>
        /// <param name="newSettingsPage">Reference to WL_NewSettingsPage</param>
        /// <param name="channelProfilePage">Reference to WL_ChannelProfilePage</param>
        /// <param name="pageEchoCurve">Reference to Radar_EchoCurvePage</param>
        /// <param name="rawViewPage">Reference to RawViewPage</param>
        /// <param name="selectOrDefinePage">Reference to WL_SelectOrDefineShapePage</param>
        /// <param name="properties">List of Device properties</param>
        public App_SerialInterface(
            ConnectionType connection, 
            WL_TabsPage tabs,
            WL_NewDataPage newDataPage, 
            WL_NewSettingsPage newSettingsPage,
            WL_ChannelProfilePage channelProfilePage,
            Radar_EchoCurvePage pageEchoCurve,
            RawViewPage rawViewPage,
            WL_SelectOrDefineShapePage selectOrDefinePage,
            List<DeviceProperty> properties)
        {
            // Page references are stored first. tabs must not be null, because its WL_DFPPage is
            // read at the end of this block.
            this.TabsPage = tabs;
            this.NewDataPage = newDataPage;
            this.NewSettingsPage = newSettingsPage;
            this.WL_ChannelProfilePage = channelProfilePage;
            this.EchoCurvePage = pageEchoCurve;
            this.RawViewPage = rawViewPage;
            this.SelectOrDefinePage = selectOrDefinePage;
            this.DynamicFlowProfilerPage = tabs.WL_DFPPage;

            this.Properties = properties;
            Connection = connection;
            // Adds this instance to the main window's interface list on every call, so
            // constructing twice registers it twice.
            mw.Interfaces.Add(this);
            IsConnected = false;

            // Keys keep their trailing space, so a lookup must use the four-character form. A
            // collection initializer calls Add, which throws ArgumentException on a repeated key,
            // so a duplicate entry makes construction fail.
            CommandActions = new Dictionary<string, Action<string>>
            {
                { "gsn ", ProcessGsn },
                { "gen ", ProcessGen },
                { "gch ", ProcessGch },
                { "gtl ", ProcessGtl },
                { "ghr ", ProcessGhr },
                { "gsr ", ProcessGsr },
                { "gio ", ProcessGio },
                { "gms ", ProcessGms },
                { "gmu ", ProcessGmu },
                { "maf ", ProcessMaf },
                { "gmt ", ProcessGmt },
                { "grs ", ProcessGrs },
                { "gr3 ", ProcessGr3 },
                { "gbs ", ProcessGbs },
                { "gas ", ProcessGas },
                { "twv ", ProcessTwv },
                { "twm ", ProcessTwm },
                { "tlv ", ProcessTlv },
                { "tgp ", ProcessTgp },
                { "tlp ", ProcessTlp },
                { "gna ", ProcessGna },
                { "gtn ", ProcessGtn },
                { "ghi ", ProcessGhi },
                { "gmo ", ProcessGmo },
                { "rma ", ProcessRma },
                { "ttp ", ProcessTtp },
                { "hds ", ProcessHds },
                { "gsv ", ProcessGsv },
                { "gv3 ", ProcessGv3 },
                { "gmp ", ProcessGmp },
                { "gtp ", ProcessGtp },
                { "gfc ", ProcessGfc },
                { "gfa ", ProcessGfa },
                { "gse ", ProcessGse },
                { "cmd ", ProcessCmd }
            };

        }

        /// <summary>
        /// Constants are copied into each caller at compile time, so changing them means rebuilding
        /// the code that uses them.
        /// </summary>
        public const int canvasWidth = 730;
        public const int canvasHeight = 460;


        /// <summary>
        /// A mutable plot point; every property starts at its type's default except z.
        /// </summary>
        public class PointData
        {
            public double x { get; set; }
            public double y { get; set; }            
            /// <summary>
            /// Each new point starts with z = √(692² + 592²) = √(478864 + 350464) = √829328 ≈
            /// 910.67 until a caller assigns it.
            /// </summary>
            public double z { get; set; } = Math.Sqrt(Math.Pow(692, 2) + Math.Pow(592, 2));
            public int w { get; set; }
            public double Range { get; set; }
            public double Velocity { get; set; }
            public double Amplitude { get; set; }
            public int SpeedRange { get; set; }
            public int Direction { get; set; }
            public int Area_id { get; set; }
        }


        /// <summary>
        /// Area_marker is a reference inside a struct. Copying an AreaData copies only the list
        /// reference, so both copies share one list. A default AreaData has the list null.
        /// </summary>
        public struct AreaData
        {
            public int Water_level;
            public int Surface_velocity;
            public List<System.Windows.Point> Area_marker;
        }


        /// <summary>
        /// BasicConnection is the text protocol on a serial port (RS-232); callers name it
        /// RS232Connection, RS232 or Port. USBConnection is a link of its own, which no connection
        /// of this program opens.
        /// </summary>
        public enum ConnectionType
        {
            /// <summary>
            /// Values run BasicConnection 0, PROConnection 1, RS485ModbusConnection 2,
            /// USBConnection 3. The three aliases are also 0, so they compare equal to
            /// BasicConnection, and Enum.ToString may print any of those names for that value.
            /// </summary>
            BasicConnection,
            PROConnection,
            RS485ModbusConnection,
            USBConnection,
            RS232Connection = BasicConnection,
            RS232 = BasicConnection,
            Port = BasicConnection
        }


        public enum SmartObserverDevice
        {
            /// <summary>
            /// Members take the values 0 to 11 in declaration order, so inserting or reordering
            /// changes the number behind existing names.
            /// </summary>
            SO2_Pro,
            SO2_Basic,
            SO3_Pro,
            SO3_Basic,
            SO2_Combo,
            SO3_Combo,
            SO2_Pro2,
            SO3_Pro2,
            Ceros,
            Ceros2,
            SO3_Radar,
            WLQ
        }


        public enum Model
        {
            /// <summary>
            /// Values are 0 to 5 in declaration order, with UndefinedDevice last at 5.
            /// </summary>
            Pro,
            Basic,
            SM4W,
            FloodObserver,
            CombinationProBasic,
            UndefinedDevice
        }
    }
}

using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using static TalveVio.App_SettingsPage;

namespace TalveVio
{
    /// <summary>
    /// What the settings view models of the radar sensors (LX, RSS-2-300 W and WL) share: the
    /// interface, processing and measurement groups, the factory reset, and the staff gauge,
    /// which has no row (it is set in App_StaffGaugeWindow).
    /// </summary>
    public abstract class Radar_NewSettingsPage_ViewModel : App_NewSettingsPage_ViewModel
    {
        public ObservableCollection<App_Setting_ViewModel> InterfacesSettings => GetGroup(SettingOrDataType.InterfacesSetting);
        public ObservableCollection<App_Setting_ViewModel> ProcessingSettings => GetGroup(SettingOrDataType.ProcessingSetting);
        public ObservableCollection<App_Setting_ViewModel> MeasurementSettings => GetGroup(SettingOrDataType.MeasurementSetting);

        public Visibility InterfacesVisibility => GetGroupVisibility(SettingOrDataType.InterfacesSetting);
        public Visibility ProcessingVisibility => GetGroupVisibility(SettingOrDataType.ProcessingSetting);
        public Visibility MeasurementVisibility => GetGroupVisibility(SettingOrDataType.MeasurementSetting);
        public string InterfacesHeader => GetGroupHeader("t_interfaces_btn", SettingOrDataType.InterfacesSetting);
        public string ProcessingHeader => GetGroupHeader("t_processing_btn", SettingOrDataType.ProcessingSetting);
        public string MeasurementHeader => GetGroupHeader("t_measurement_btn", SettingOrDataType.MeasurementSetting);
        public string ResetHeader => App_LocalizationProvider.GetLocalizedString("t_factory_reset_btn");

        public ICommand ToggleInterfacesCommand { get; }
        public ICommand ToggleProcessingCommand { get; }
        public ICommand ToggleMeasurementCommand { get; }
        public ICommand ResetCommand { get; }

        protected Radar_NewSettingsPage_ViewModel()
        {
            ToggleInterfacesCommand = new RelayCommand(_ => ToggleGroup(SettingOrDataType.InterfacesSetting));
            ToggleProcessingCommand = new RelayCommand(_ => ToggleGroup(SettingOrDataType.ProcessingSetting));
            ToggleMeasurementCommand = new RelayCommand(_ => ToggleGroup(SettingOrDataType.MeasurementSetting));
            ResetCommand = new RelayCommand(_ => App_SettingsPage.ResetDevice(DeviceType, SerialInterface));
        }

        /// <summary>
        /// Device name in the export file (and in the messages of the serial interface).
        /// </summary>
        protected abstract string DeviceName { get; }
        protected abstract DeviceTypeEnum DeviceType { get; }
        protected abstract App_SerialInterface SerialInterface { get; }

        /// <summary>
        /// Index of this device in the main window's per-device lists: the tab whose settings page
        /// is this one, or -1.
        /// </summary>
        protected abstract int GetDeviceIndex();

        protected override SettingOrDataType[] GroupTypes { get; } = { SettingOrDataType.InterfacesSetting, SettingOrDataType.ProcessingSetting, SettingOrDataType.MeasurementSetting };

        protected override void UpdateFirmware() => App_SettingsPage.UpdateDevice(DeviceType, SerialInterface);

        /// <summary>
        /// Over Modbus a new device address, once sent, also becomes the address the interface
        /// polls; the CAN ID is set over RS-232 only and is no Modbus address.
        /// </summary>
        protected void FollowModbusId(DeviceProperty dP, double value)
        {
            if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection && dP.GetIdentification() == "# modbus_id")
            {
                System.Threading.Thread.Sleep(1000);
                SerialInterface.ChangeModbusId(SerialInterface.COMPort, System.Convert.ToInt32(value), DeviceName);
            }
        }

        /// <summary>
        /// The local port follows a new baud rate, parity or stop bits once the device has been
        /// told at the old ones: 250 ms after the RS-232 command has gone out, which waits for the
        /// sets before it (App_Slot.SetNewProperty), and after the Modbus write at the next poll.
        /// The wait runs off the UI thread, which the poll needs to hand over its values.
        /// </summary>
        protected void FollowPortSettings(int baudrate, System.IO.Ports.Parity parity, System.IO.Ports.StopBits stopBits)
        {
            bool isModbus = SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection;
            SerialInterface.BaudrateSent.Reset();
            System.Threading.Tasks.Task.Run(() =>
            {
                if (isModbus)
                {
                    System.Threading.Thread.Sleep(1000);
                    WaitForModbusWrite(SerialInterface, SerialInterface.ModbusID);
                }
                else
                {
                    SerialInterface.BaudrateSent.Wait(15000);
                    System.Threading.Thread.Sleep(250);
                }
                SerialInterface.ChangeBaudrate(baudrate, SerialInterface.COMPort, isModbus, parity, stopBits, DeviceName);
            });
        }

        /// <summary>
        /// Builds the rows of the three groups from Properties and shows them.
        /// </summary>
        protected void InitGroups()
        {
            BuildRows();

            OnPropertyChanged(nameof(InterfacesSettings));
            OnPropertyChanged(nameof(ProcessingSettings));
            OnPropertyChanged(nameof(MeasurementSettings));
            RefreshLocalization();
        }

        protected override bool HasRow(DeviceProperty dP)
        {
            return dP.GetIdentification() != "# staff_gauge";
        }

        public override void RefreshLocalization()
        {
            base.RefreshLocalization();
            OnPropertyChanged(nameof(ResetHeader));
        }

        protected override void OnGroupsChanged()
        {
            OnPropertyChanged(nameof(InterfacesVisibility));
            OnPropertyChanged(nameof(ProcessingVisibility));
            OnPropertyChanged(nameof(MeasurementVisibility));
            OnPropertyChanged(nameof(InterfacesHeader));
            OnPropertyChanged(nameof(ProcessingHeader));
            OnPropertyChanged(nameof(MeasurementHeader));
        }

        protected override void ExportParameters()
        {
            WriteParameters(DeviceName, SerialInterface.FWVersion,
                (App_LocalizationProvider.GetLocalizedString("t_interfaces_btn"), InterfacesSettings),
                (App_LocalizationProvider.GetLocalizedString("t_processing_btn"), ProcessingSettings),
                (App_LocalizationProvider.GetLocalizedString("t_measurement_btn"), MeasurementSettings));
        }
    }
}

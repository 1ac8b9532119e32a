using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace TalveVio
{
    /// <summary>
    /// The main window's part that connects devices: it opens a slot for the chosen port, builds
    /// the pages of a device the slot has found and lists it on the left, forwards settings to the
    /// slot and closes the slot when its last device is disconnected.
    /// </summary>
    public partial class App_MainWindow
    {
        public List<App_SerialInterface> Interfaces = new List<App_SerialInterface>();

        // Devices shown in the connected devices list, by device key.
        private Dictionary<string, App_NewConnectedDevice_ViewModel> DeviceViewModels = new Dictionary<string, App_NewConnectedDevice_ViewModel>();
        private ConnectingProgressBarWindow ConnectingWindow;

        /// <summary>
        /// Starts looking for a device on comPort in a slot of its own.
        /// </summary>
        public void ConnectDevice(RalsatraDevice ralsatraDevice, string comPort, App_SerialInterface.ConnectionType connectionType, App_SerialInterface serialInterface,
                                  Parity parity, StopBits stopBits, int modbusId, int baudrate)
        {
            // The connected devices list keeps one device per COM port (IDList is keyed by the port).
            if (slotKeys.ContainsKey(comPort))
            {
                ShowMessage(App_LocalizationProvider.GetLocalizedString("t_comport_in_use"));
                return;
            }

            Effect = new BlurEffect();
            ConnectingWindow = new ConnectingProgressBarWindow();
            ConnectingWindow.progressBar_connect.IsIndeterminate = true;
            ConnectingWindow.Show();

            App_Slot slot = new App_Slot();
            slot.OnNewStatus += Slot_OnNewStatus;
            slots.Add(slot.SlotKey, slot);
            slotKeys[comPort] = slot.SlotKey;
            slot.TryConnect(comPort, ralsatraDevice, connectionType, serialInterface, parity, stopBits, modbusId, baudrate);
        }

        /// <summary>
        /// A device on comPort answers to a new Modbus ID now: the ID list and the slot's device follow.
        /// </summary>
        public void ModbusIdChanged(string comPort, int oldId, int newId)
        {
            if (IDList.ContainsKey(comPort) && IDList[comPort] == oldId)
            {
                IDList[comPort] = newId;
            }
            if (slotKeys.TryGetValue(comPort, out string slotKey) && slots.ContainsKey(slotKey))
            {
                slots[slotKey].ChangeModbusId(oldId, newId);
            }
        }

        private void Slot_OnNewStatus(object myObject, NewSlotConnectionStatusArgs e)
        {
            App_Slot slot = (App_Slot)myObject;
            // The slot reports from its connection thread; the pages are built on the UI thread.
            Dispatcher.BeginInvoke((Action)(() => HandleSlotStatus(slot, e)));
        }

        private void HandleSlotStatus(App_Slot slot, NewSlotConnectionStatusArgs e)
        {
            // A status that arrives after its slot was closed has nothing left to update.
            if (!slots.ContainsKey(slot.SlotKey))
            {
                return;
            }
            bool deviceShown = e.DeviceKey != "" && DeviceViewModels.ContainsKey(e.DeviceKey);
            switch (e.Status)
            {
                case SlotStatus.WantedDeviceFound:
                    EndConnecting();
                    AddConnectedDevice(slot, e.Device);
                    break;
                case SlotStatus.LvlDisconnected:
                    ShowMessage(App_LocalizationProvider.GetLocalizedString("t_lvl_sensor_disconnected"));
                    break;
                case SlotStatus.DeviceNotFoundDelete:
                    ConnectingFailed(slot, "t_device_not_found");
                    break;
                case SlotStatus.DeviceNotSupported:
                    ConnectingFailed(slot, "t_device_not_supported");
                    break;
                case SlotStatus.CameraInBootMode:
                case SlotStatus.LoggerInBootMode:
                    ConnectingFailed(slot, "t_check_device_connection");
                    break;
                case SlotStatus.ErrorWithCOMPORT:
                    if (deviceShown)
                    {
                        DeviceViewModels[e.DeviceKey].ComportError = true;
                        MarkConnection(DeviceViewModels[e.DeviceKey], false);
                    }
                    else
                    {
                        ConnectingFailed(slot, "t_error_with_comport");
                    }
                    break;
                case SlotStatus.InUseAndTimeout:
                case SlotStatus.InUseButDisconnected:
                case SlotStatus.RxDisconnected:
                case SlotStatus.ForceDisconnect:
                    if (deviceShown)
                    {
                        MarkConnection(DeviceViewModels[e.DeviceKey], false);
                    }
                    break;
                case SlotStatus.InUseAndConnected:
                    if (deviceShown)
                    {
                        DeviceViewModels[e.DeviceKey].ComportError = false;
                        MarkConnection(DeviceViewModels[e.DeviceKey], true);
                    }
                    break;
            }
        }

        /// <summary>
        /// A lost connection is shown in red; once the device answers again the entry gets the
        /// colour of a selected or unselected entry back.
        /// </summary>
        private void MarkConnection(App_NewConnectedDevice_ViewModel vm, bool connected)
        {
            if (!connected)
            {
                vm.ConnectionForeground = Brushes.Red;
                vm.ComPortForeground = Brushes.Red;
            }
            else if (vm.ConnectionForeground == Brushes.Red)
            {
                SolidColorBrush brush = (ConnectedDevicesVM.IndexOf(vm) == SelectedDeviceIndex) ? Brushes.White : new SolidColorBrush(Color.FromArgb(118, 255, 255, 255));
                vm.ConnectionForeground = brush;
                vm.ComPortForeground = brush;
            }
        }

        private void EndConnecting()
        {
            if (ConnectingWindow != null)
            {
                ConnectingWindow.Close();
                ConnectingWindow = null;
            }
            Effect = null;
        }

        private void ConnectingFailed(App_Slot slot, string messageKey)
        {
            EndConnecting();
            ShowMessage(App_LocalizationProvider.GetLocalizedString(messageKey));
            if (slot.Devices.Count == 0)
            {
                RemoveSlot(slot);
            }
        }

        /// <summary>
        /// Shows a message over the blurred main window.
        /// </summary>
        public void ShowMessage(string message)
        {
            Effect = new BlurEffect();
            App_MessageBoxWindow.Show("", message, App_MessageBoxWindow.MessageBoxButton.OK);
            Effect = null;
            Activate();
        }

        private void RemoveSlot(App_Slot slot)
        {
            slot.OnNewStatus -= Slot_OnNewStatus;
            slot.CloseSlot();
            slots.Remove(slot.SlotKey);
            foreach (KeyValuePair<string, string> key in new Dictionary<string, string>(slotKeys))
            {
                if (key.Value == slot.SlotKey)
                {
                    slotKeys.Remove(key.Key);
                }
            }
        }

        /// <summary>
        /// Builds the pages of the device the slot has found, lists it on the left and shows its
        /// tabs page.
        /// </summary>
        private void AddConnectedDevice(App_Slot slot, MyDevice device)
        {
            App_SerialInterface serial = slot.Serial;
            List<DeviceProperty> properties = device.Properties;
            int modbusId = (device.ConnectionRS485 != null) ? device.ConnectionRS485.ModbusID : serial.ModbusID;

            App_NewConnectedDevice_ViewModel vm = new App_NewConnectedDevice_ViewModel(serial, properties, slot.SlotKey);
            vm.DeviceText = device.Name;
            vm.OnDisconnection += ConnectedDevice_OnDisconnection;
            DeviceViewModels[device.DeviceKey] = vm;
            ConnectedDevices.Add(new RalsatraFactory().GetDevice(GetRalsatraType(device.Name)));
            if (serial.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
            {
                ModbusDevices[serial.COMPort] = modbusId;
                ModbusDeviceConnected = true;
            }
            DeviceCnt++;
            ConnectedDevicesVM.Add(vm);
            textblock_ConnectedDevices.Visibility = Visibility.Visible;
            StopChristmasEgg();

            switch (device.Name)
            {
                case "RSS-2-300 W":
                    {
                        W_NewDataPage dataPage = new W_NewDataPage(serial, properties);
                        W_NewSettingsPage settingsPage = new W_NewSettingsPage(serial, properties, dataPage, slot.SlotKey, device.DeviceKey);
                        settingsPage.OnRequestProperties += SettingsPage_OnRequestProperties;
                        vm.InitRSSWTabs(dataPage, settingsPage, new Radar_EchoCurvePage(serial, properties, serial.FWVersion, device.Name, modbusId),
                            new RawViewPage(device, serial));
                    }
                    break;
                case "LX-80":
                case "LX-80S":
                    {
                        bool isSnow = device.Name == "LX-80S";
                        LX_NewDataPage dataPage = new LX_NewDataPage(serial, properties, isSnow);
                        LX_NewSettingsPage settingsPage = new LX_NewSettingsPage(serial, properties, dataPage, slot.SlotKey, device.DeviceKey, isSnow);
                        settingsPage.OnRequestProperties += SettingsPage_OnRequestProperties;
                        vm.InitLXTabs(dataPage, settingsPage, new LX_WaveParametersPage(properties),
                            new Radar_EchoCurvePage(serial, properties, serial.FWVersion, device.Name, modbusId), new RawViewPage(device, serial), isSnow);
                    }
                    break;
                case "RSS-2-300 WL":
                    {
                        WL_NewDataPage dataPage = new WL_NewDataPage(serial, properties);
                        WL_NewSettingsPage settingsPage = new WL_NewSettingsPage(serial, properties, dataPage, slot.SlotKey, device.DeviceKey);
                        settingsPage.OnRequestProperties += SettingsPage_OnRequestProperties;
                        WL_ChannelProfilePage channelProfilePage = new WL_ChannelProfilePage(serial);
                        vm.InitRSSWLTabs(settingsPage, dataPage, new Radar_EchoCurvePage(serial, properties, serial.FWVersion, device.Name, modbusId),
                            new RawViewPage(device, serial), new WL_SelectOrDefineShapePage(channelProfilePage, serial.FWVersion), channelProfilePage,
                            new WL_DFPPage(serial, settingsPage, properties, channelProfilePage, modbusId));
                    }
                    break;
                case "SDI-12 Adapter":
                    vm.InitSDI12Tabs(new SDI12SettingsPage(properties, serial), new SDI12_ConsolePage(serial));
                    break;
                case "HydroCam":
                    {
                        HydroCam_NewSettingsPage settingsPage = new HydroCam_NewSettingsPage(serial, properties, slot.SlotKey, device.DeviceKey);
                        settingsPage.OnRequestProperties += SettingsPage_OnRequestProperties;
                        vm.InitHydroCamTabs(settingsPage, new HydroCam_ImagePage(serial, settingsPage), new HydroCam_TestCameraPage(serial));
                    }
                    break;
                case "SmartObserver":
                    {
                        SmartObserver_NewSettingsPage settingsPage = new SmartObserver_NewSettingsPage(serial, properties, slot.SlotKey, device.DeviceKey);
                        settingsPage.OnRequestProperties += SettingsPage_OnRequestProperties;
                        RawViewPage rawViewPage = new RawViewPage(device, serial);
                        vm.InitSOTabs(settingsPage, new SmartObserver_StatusPage(serial, rawViewPage), rawViewPage);
                    }
                    break;
                case "SmartObserverPlus":
                    {
                        SmartObserverPlus_NewSettingsPage settingsPage = new SmartObserverPlus_NewSettingsPage(serial, properties, slot.SlotKey, device.DeviceKey);
                        settingsPage.OnRequestProperties += SettingsPage_OnRequestProperties;
                        vm.InitSOPTabs(settingsPage, new SmartObserverPlus_DevicesPage(serial, properties), new SmartObserverPlus_DataUploadPage(serial, properties),
                            new SmartObserverPlus_DataStoragePage(serial, settingsPage), new SmartObserverPlus_CustomScriptPage(serial));
                    }
                    break;
            }
        }

        /// <summary>
        /// The device type whose name the device carries (the names RalsatraDevice.GetName gives).
        /// </summary>
        public static RalsatraType GetRalsatraType(string deviceName)
        {
            switch (deviceName)
            {
                case "RSS-2-300 W":
                    return RalsatraType.RSSW;
                case "LX-80":
                    return RalsatraType.LX80;
                case "LX-80S":
                    return RalsatraType.LX80S;
                case "RSS-2-300 WL":
                    return RalsatraType.RSSWL;
                case "SDI-12 Adapter":
                    return RalsatraType.SDIAdptr;
                case "HydroCam":
                    return RalsatraType.HydroCam;
                case "SmartObserver":
                    return RalsatraType.SmartObserver;
                case "SmartObserverPlus":
                    return RalsatraType.SmartObserverPlus;
                default:
                    throw new NotSupportedException(deviceName);
            }
        }

        /// <summary>
        /// A settings page asks for a new value: the slot writes it to the device. The write waits
        /// for the device's answer, so it runs off the UI thread.
        /// </summary>
        private void SettingsPage_OnRequestProperties(object sender, RequestPropertiesViewArgs e)
        {
            if (e.Tag == EventTag.SetProperty && slots.ContainsKey(e.SlotKey))
            {
                App_Slot slot = slots[e.SlotKey];
                Task.Run(() => slot.SetNewProperty(e.DeviceKey, e.PropertyID, e.NewPropertyValue));
            }
        }

        /// <summary>
        /// The view model has taken the device off the list; the slot drops it and is closed,
        /// with its port, once no device is left on it.
        /// </summary>
        private void ConnectedDevice_OnDisconnection(object sender, DisconnecingArgs e)
        {
            if (!slots.ContainsKey(e.SlotKey))
            {
                return;
            }
            App_Slot slot = slots[e.SlotKey];
            string deviceKey = slot.GetDeviceKey(e.ModbusID);
            DeviceViewModels.Remove(deviceKey);
            if (slot.RemoveDeviceAnyLeft(deviceKey))
            {
                RemoveSlot(slot);
            }
        }

        /// <summary>
        /// On closing, every device is disconnected without asking, and every slot still open is
        /// closed with its port.
        /// </summary>
        private void DisconnectAllDevices()
        {
            WindowCloseButtonClicked = true;
            while (ConnectedDevicesVM.Count > 0)
            {
                int count = ConnectedDevicesVM.Count;
                SelectedDeviceIndex = 0;
                ConnectedDevicesVM[0].Disconnect();
                if (ConnectedDevicesVM.Count == count)
                {
                    // The user chose to wait for pending Modbus writes.
                    break;
                }
            }
            foreach (App_Slot slot in new List<App_Slot>(slots.Values))
            {
                RemoveSlot(slot);
            }
        }
    }
}

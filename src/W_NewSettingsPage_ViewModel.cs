/*
 * Binds the shared RSS settings view model to one W settings page. The device name and type are
 * fixed here. The serial interface, parameter sending, help content and device-index lookup all
 * read the stored page. Init therefore stores the page before building the rows, and it must run
 * before any of those members is used.
 */
using System.Collections.Generic;
using static TalveVio.App_SettingsPage;

namespace TalveVio
{
    /// <summary>
    /// View model of W_NewSettingsPage (RSS-2-300 W): the settings of RSS_NewSettingsPage_ViewModel,
    /// whose velocity unit and direction filter the data page reads.
    /// </summary>
    public class W_NewSettingsPage_ViewModel : RSS_NewSettingsPage_ViewModel
    {
        public W_NewSettingsPage SettingsPage { get; private set; }

        public void Init(W_NewSettingsPage settingsPage, List<DeviceProperty> properties)
        {
            SettingsPage = settingsPage;
            InitRows(properties);
        }

        protected override string DeviceName => "RSS-2-300 W";
        protected override DeviceTypeEnum DeviceType => DeviceTypeEnum.W;
        protected override App_SerialInterface SerialInterface => SettingsPage.SerialInterface;

        protected override App_Setting_ViewModel CreateRow(DeviceProperty dP) => App_Setting_ViewModelFactory.Create(dP, this);
        protected override bool SendNewParameter(string param, DeviceProperty dP) => SettingsPage.SendNewParameter(param, dP);
        protected override object GetHelpContent(string id) => SettingsPage.GetHelpContent(id);

        protected override int GetDeviceIndex()
        {
            // Picks the device whose W_TabsPage holds this very page, compared by reference, so
            // the page must be the instance that the tabs page was built with.
            return FindDeviceIndex(page => page is W_TabsPage tabsPage && tabsPage.NewSettingsPage == SettingsPage);
        }
    }
}

using System.Collections.Generic;
using System.Windows.Controls;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for WL_NewSettingsPage.xaml: the settings of the RSS-2-300 WL level and flow
    /// radar. The rows live in the view model; this page sends changed values to the device.
    /// </summary>
    public partial class WL_NewSettingsPage : Page
    {
        public delegate void RequestPropertiesViewHandler(object sender, RequestPropertiesViewArgs e);
        public event RequestPropertiesViewHandler OnRequestProperties;
        public readonly WL_NewSettingsPage_ViewModel _viewModel;
        public App_SerialInterface SerialInterface;
        public List<DeviceProperty> Properties;
        public WL_NewDataPage DataPage;
        public string SlotKey;
        public string DeviceKey;

        /// <summary>
        /// The slot and device keys are copied into every request, so the receiver can route it to
        /// the right device.
        /// </summary>
        public WL_NewSettingsPage(App_SerialInterface serialInterface, List<DeviceProperty> properties, WL_NewDataPage dataPage, string slotKey, string deviceKey)
        {
            InitializeComponent();
            this.SerialInterface = serialInterface;
            this.Properties = properties;
            this.DataPage = dataPage;
            this.SlotKey = slotKey;
            this.DeviceKey = deviceKey;
            App_MainWindow.LanguageChanged += OnLanguageChanged;

            // The view model is created by the XAML Page.DataContext element during
            // InitializeComponent, so this cast only works after that call.
            _viewModel = (WL_NewSettingsPage_ViewModel)this.DataContext;
            _viewModel.Init(this, this.Properties);
        }

        private void RaiseSetProperty(DeviceProperty dP, object value)
        {
            // With no subscribers, nothing reaches the device.
            OnRequestProperties?.Invoke(this, RSS_NewSettingsPage_Helper.SetPropertyArgs(this.SlotKey, this.DeviceKey, dP, value));
        }

        /// <summary>
        /// Converts param to the type the property expects and raises OnRequestProperties; false
        /// only when a numeric value cannot be parsed (see RSS_NewSettingsPage_Helper).
        /// </summary>
        public bool SendNewParameter(string param, DeviceProperty dP)
        {
            return RSS_NewSettingsPage_Helper.SendNewParameter(param, dP, this.SerialInterface, RaiseSetProperty);
        }

        public object GetHelpContent(string id)
        {
            return RSS_NewSettingsPage_Helper.GetHelpContent(this, id, App_SettingsPage.DeviceTypeEnum.WL);
        }

        private void OnLanguageChanged()
        {
            _viewModel.RefreshLocalization();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using static TalveVio.App_SettingsPage;

namespace TalveVio
{
    /// <summary>
    /// What the view models of the X_NewSettingsPage pages share. Init of a view model builds one
    /// row per setting of its groups through App_Setting_ViewModelFactory (BuildRows); the rows call
    /// back MouseDown and the Set*Value methods, which check the new value and hand it to the
    /// page's SendNewParameter. The Get* methods give the factory the texts, units and widths of a
    /// row. A view model gives its groups, its page and what its device shows or sends otherwise.
    /// </summary>
    public abstract class App_NewSettingsPage_ViewModel : INotifyPropertyChanged
    {
        protected const double TextboxWidth = 245;
        protected const double TextboxWithUnitWidth = 195;

        public List<DeviceProperty> Properties { get; set; } = new List<DeviceProperty>();

        public string UpdateHeader => App_LocalizationProvider.GetLocalizedString("t_update_firmware_btn");
        public string ExportParamsHeader => App_LocalizationProvider.GetLocalizedString("t_export_params_btn");

        // Help panel of the selected row
        private App_Setting_ViewModel _activeRow;
        private string _selectedPropertyName = "";
        private string _selectedPropertyDescription = "";
        private object _helpContent;
        private bool _rowSelected;
        public string SelectedPropertyName { get => _selectedPropertyName; set { _selectedPropertyName = value; OnPropertyChanged(nameof(SelectedPropertyName)); } }
        public string SelectedPropertyDescription { get => _selectedPropertyDescription; set { _selectedPropertyDescription = value; OnPropertyChanged(nameof(SelectedPropertyDescription)); } }
        public object HelpContent { get => _helpContent; set { _helpContent = value; OnPropertyChanged(nameof(HelpContent)); } }
        public Visibility NAVisibility => _rowSelected ? Visibility.Collapsed : Visibility.Visible;
        public string NAText => App_LocalizationProvider.GetLocalizedString("t_not_available");
        public SolidColorBrush DescriptionBackground => _rowSelected ? HighlightBrush : BackgroundBrush;

        private SolidColorBrush _backgroundBrush;
        private SolidColorBrush _highlightBrush;
        /// <summary>
        /// Background of an unselected row, the same colour as the page. The HydroCam page's canvas
        /// handlers find the selected row by the highlight colour.
        /// </summary>
        public SolidColorBrush BackgroundBrush => _backgroundBrush ?? (_backgroundBrush = new SolidColorBrush(Color.FromArgb(255, 19, 37, 67)));
        public SolidColorBrush HighlightBrush => _highlightBrush ?? (_highlightBrush = new SolidColorBrush(Color.FromArgb(255, 39, 59, 93)));

        public ICommand UpdateCommand { get; }
        public ICommand ExportParamsCommand { get; }

        /// <summary>
        /// Rows of each group, by the setting type that puts a property in it; null until Init.
        /// </summary>
        private Dictionary<SettingOrDataType, ObservableCollection<App_Setting_ViewModel>> _groups;
        private readonly HashSet<SettingOrDataType> _expandedGroups = new HashSet<SettingOrDataType>();

        protected App_NewSettingsPage_ViewModel()
        {
            UpdateCommand = new RelayCommand(_ => UpdateFirmware());
            ExportParamsCommand = new RelayCommand(_ => ExportParameters());
        }

        #region What each page gives

        /// <summary>
        /// Setting types of the page's groups, in the order the page shows them.
        /// </summary>
        protected abstract SettingOrDataType[] GroupTypes { get; }

        /// <summary>
        /// The row of a property: App_Setting_ViewModelFactory.Create(dP, this), so the factory
        /// takes the overload of the page's view model.
        /// </summary>
        protected abstract App_Setting_ViewModel CreateRow(DeviceProperty dP);
        protected abstract bool SendNewParameter(string param, DeviceProperty dP);
        protected abstract object GetHelpContent(string id);

        /// <summary>
        /// Raises PropertyChanged for the headers and visibilities of the page's groups.
        /// </summary>
        protected abstract void OnGroupsChanged();
        protected abstract void UpdateFirmware();
        protected abstract void ExportParameters();

        #endregion

        #region Init, Refresh, localization

        /// <summary>
        /// Builds the rows of the groups from Properties: every property of a group that gets a
        /// row (HasRow) and for which the factory gives one.
        /// </summary>
        protected void BuildRows()
        {
            _groups = new Dictionary<SettingOrDataType, ObservableCollection<App_Setting_ViewModel>>();
            foreach (SettingOrDataType type in GroupTypes)
                _groups[type] = new ObservableCollection<App_Setting_ViewModel>();

            foreach (DeviceProperty dP in Properties)
            {
                ObservableCollection<App_Setting_ViewModel> group = GetGroup(dP.GetSettingOrDataType());
                if (group == null || !HasRow(dP))
                    continue;

                App_Setting_ViewModel row = CreateRow(dP);
                if (row == null)
                    continue;
                OnRowCreated(row, dP);
                group.Add(row);
            }
        }

        protected virtual bool HasRow(DeviceProperty dP)
        {
            return true;
        }

        /// <summary>
        /// Called for each new row before it is added to its group.
        /// </summary>
        protected virtual void OnRowCreated(App_Setting_ViewModel row, DeviceProperty dP)
        {
        }

        /// <summary>
        /// Reads every row back from its device property and hides its Set button.
        /// </summary>
        public void Refresh()
        {
            if (!HasRows)
                return;

            Application.Current.Dispatcher.Invoke(() =>
            {
                foreach (App_Setting_ViewModel row in AllRows())
                {
                    DeviceProperty dP = FindProperty(row.Id);
                    if (dP != null)
                        ResetRow(row, dP);
                }
                OnRefreshed();
            });
        }

        /// <summary>
        /// Called on the dispatcher after Refresh has reset the rows.
        /// </summary>
        protected virtual void OnRefreshed()
        {
        }

        public virtual void RefreshLocalization()
        {
            if (HasRows)
            {
                foreach (App_Setting_ViewModel row in AllRows())
                {
                    row.Name = GetRowName(row);
                    row.Description = App_LocalizationProvider.GetLocalizedString(row.DescKey);
                }
            }
            if (_activeRow != null)
                RefreshActiveRow(_activeRow);

            OnGroupsChanged();
            OnPropertyChanged(nameof(UpdateHeader));
            OnPropertyChanged(nameof(ExportParamsHeader));
            OnPropertyChanged(nameof(NAText));
        }

        protected virtual string GetRowName(App_Setting_ViewModel row)
        {
            return App_LocalizationProvider.GetLocalizedString(row.NameKey);
        }

        /// <summary>
        /// The help panel of the selected row follows a language change.
        /// </summary>
        protected virtual void RefreshActiveRow(App_Setting_ViewModel activeRow)
        {
            ShowHelp(activeRow);
        }

        #endregion

        #region Values shown in the rows (used by App_Setting_ViewModelFactory)

        /// <summary>
        /// Slider position of an integer setting; shown as it is unless the device keeps it in
        /// other units.
        /// </summary>
        public virtual double GetIntValue(string id, int value)
        {
            return value;
        }

        /// <summary>
        /// Text under the slider for the current value.
        /// </summary>
        public virtual string GetIntValueText(string id, int value)
        {
            return value.ToString();
        }

        /// <summary>
        /// Text of a text row for a value received from the device; shown as received unless the
        /// device shows it otherwise.
        /// </summary>
        public virtual string GetValueText(string id, string value)
        {
            return value;
        }

        /// <summary>
        /// Unit label of a text row, e.g. "[V]"; empty when the setting shows no unit.
        /// </summary>
        public virtual string GetUnit(string id)
        {
            DeviceProperty dP = FindProperty(id);
            if (dP == null)
                return "";
            return GetUnitText(dP.GetUnitDisplayed());
        }

        /// <summary>
        /// Unit label of a kind of unit; the view models add the units their device sets (level,
        /// velocity, ...).
        /// </summary>
        protected virtual string GetUnitText(UnitDisplayed unit)
        {
            switch (unit)
            {
                case UnitDisplayed.CurrentUnitDisplayed:
                    return "[A]";
                case UnitDisplayed.VoltageUnitDisplayed:
                    return "[V]";
                case UnitDisplayed.TemperatureUnitDisplayed:
                    return "[°C]";
                case UnitDisplayed.FileSizeUnitDisplayed:
                    return "[kB]";
                case UnitDisplayed.BatteryChargeUnitDisplayed:
                    return "[mAh]";
                case UnitDisplayed.MinutesDisplayed:
                    return "[min]";
                case UnitDisplayed.PercentageDisplayed:
                    return "[%]";
                default:
                    return "";
            }
        }

        public Visibility GetVisibility(string id)
        {
            return GetUnit(id) != "" ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Text boxes with a unit label are narrower, so the row keeps its width.
        /// </summary>
        public double GetWidth(string id)
        {
            return GetUnit(id) != "" ? TextboxWithUnitWidth : TextboxWidth;
        }

        /// <summary>
        /// Only merged boundaries are checked (the property gives no limits for the others), both
        /// limits inclusive. Text that is not a number passes here and is refused when it is sent.
        /// </summary>
        public bool CheckBoundary(DeviceProperty dP, string param)
        {
            if (dP.GetBoundaryType() != BoundriesList.MergedBoundry)
                return true;

            if (dP.GetValueType() == typeof(int))
            {
                if (dP.TryGetMinMaxMergedValues(out int min, out int max) && int.TryParse(param, out int value))
                    return value >= min && value <= max;
            }
            else if (dP.GetValueType() == typeof(double))
            {
                if (dP.TryGetMinMaxMergedValues(out double min, out double max) && App_RegexFloatMatch.IsFloat(param, out double value))
                    return value >= min && value <= max;
            }
            return true;
        }

        #endregion

        #region Row callbacks (commands built by App_Setting_ViewModelFactory)

        /// <summary>
        /// Selecting a row first settles unsent edits in the other rows, then highlights it and
        /// shows its help.
        /// </summary>
        public void MouseDown(App_Setting_ViewModel vm)
        {
            if (vm == _activeRow || CheckPendingRows(vm))
            {
                ShowHelp(vm);
            }
        }

        public virtual void SetComboboxValue(App_SettingWithCombobox_ViewModel vm, DeviceProperty dP, string selectedOption)
        {
            if (selectedOption == null)
                return;

            Send(vm, selectedOption, dP);
        }

        public virtual void SetScrollbarValue(App_SettingWithScollbar_ViewModel vm, DeviceProperty dP, double value)
        {
            string param = dP.GetValueType() == typeof(int) ? Convert.ToInt32(value).ToString() : value.ToString();
            Send(vm, param, dP);
        }

        /// <summary>
        /// An empty text or a decimal in an integer setting is refused and the row gets the device
        /// value back; a number outside the setting's limits is refused and stays for correction.
        /// </summary>
        public virtual void SetTextBoxValue(App_SettingWithTextbox_ViewModel vm, DeviceProperty dP, string text)
        {
            if (!CheckTextInput(vm, dP, text))
                return;
            text = GetTextToSend(dP.GetIdentification(), text);
            if (!CheckBoundary(dP, text))
            {
                RefuseText("t_value_out_of_bounds");
                return;
            }
            Send(vm, text, dP);
        }

        /// <summary>
        /// Refuses an empty text, and a decimal in an integer setting, giving the row the device
        /// value back.
        /// </summary>
        private bool CheckTextInput(App_SettingWithTextbox_ViewModel vm, DeviceProperty dP, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                RefuseText("t_no_input_value", vm, dP);
                return false;
            }
            if (dP.GetValueType() == typeof(int) && (text.Contains(".") || text.Contains(",")))
            {
                RefuseText("t_input_value_must_be_int", vm, dP);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Text sent for a typed text; sent as typed unless the device keeps it in other units.
        /// </summary>
        protected virtual string GetTextToSend(string id, string text)
        {
            return text;
        }

        /// <summary>
        /// Shows why a value is refused. Given the row, the row gets the device value back;
        /// otherwise the text stays for correction.
        /// </summary>
        protected void RefuseText(string messageKey, App_Setting_ViewModel vm = null, DeviceProperty dP = null)
        {
            ShowMessage(App_LocalizationProvider.GetLocalizedString(messageKey));
            if (vm != null)
                ResetRow(vm, dP);
        }

        /// <summary>
        /// Hands a value to the page; true when it was sent, after OnValueSent.
        /// </summary>
        protected bool Send(App_Setting_ViewModel vm, string param, DeviceProperty dP)
        {
            if (!SendNewParameter(param, dP))
                return false;
            OnValueSent(vm, dP);
            return true;
        }

        /// <summary>
        /// A sent value hides the row's Set button.
        /// </summary>
        protected virtual void OnValueSent(App_Setting_ViewModel vm, DeviceProperty dP)
        {
            vm.ButtonVisibility = Visibility.Collapsed;
        }

        #endregion

        #region Groups and checks before leaving the page

        private bool HasRows => _groups != null;

        protected ObservableCollection<App_Setting_ViewModel> GetGroup(SettingOrDataType type)
        {
            if (_groups != null && _groups.TryGetValue(type, out ObservableCollection<App_Setting_ViewModel> group))
                return group;
            return null;
        }

        protected IEnumerable<App_Setting_ViewModel> AllRows()
        {
            foreach (SettingOrDataType type in GroupTypes)
            {
                foreach (App_Setting_ViewModel row in _groups[type]) yield return row;
            }
        }

        protected bool IsExpanded(SettingOrDataType type)
        {
            return _expandedGroups.Contains(type);
        }

        protected Visibility GetGroupVisibility(SettingOrDataType type)
        {
            return IsExpanded(type) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Text of a group button from a localization key: an arrow that tells whether the group
        /// is open, then the name.
        /// </summary>
        protected string GetGroupHeader(string key, SettingOrDataType type)
        {
            return GetGroupHeaderText(App_LocalizationProvider.GetLocalizedString(key), type);
        }

        protected string GetGroupHeaderText(string text, SettingOrDataType type)
        {
            return (IsExpanded(type) ? " ⮜  " : " ⮞  ") + text;
        }

        /// <summary>
        /// Opens a closed group; closes an open one unless one of its rows holds an edit the user
        /// keeps.
        /// </summary>
        protected void ToggleGroup(SettingOrDataType type)
        {
            ObservableCollection<App_Setting_ViewModel> group = GetGroup(type);
            if (group == null)
                return;
            if (IsExpanded(type))
            {
                if (!CheckGroup(group))
                    return;
                _expandedGroups.Remove(type);
            }
            else
            {
                _expandedGroups.Add(type);
            }
            OnGroupsChanged();
        }

        /// <summary>
        /// True when no row holds an unsent edit, or the user discards them; false when the user
        /// keeps an edit, so the caller stays on the settings page.
        /// </summary>
        public bool CheckAllSettings()
        {
            return CheckPendingRows(null);
        }

        /// <summary>
        /// Rows whose Set button stays shown (a clock row) hold no edit to check.
        /// </summary>
        protected virtual bool KeepsButton(App_Setting_ViewModel row)
        {
            return false;
        }

        private bool CheckPendingRows(App_Setting_ViewModel except)
        {
            if (!HasRows)
                return true;

            foreach (App_Setting_ViewModel row in AllRows())
            {
                if (row == except || KeepsButton(row))
                    continue;

                if (row.ButtonVisibility == Visibility.Visible)
                {
                    mw.Effect = new BlurEffect();
                    App_MessageBoxWindow.MessageBoxResult result = App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_setting_not_changed"), App_MessageBoxWindow.MessageBoxButton.DiscardKeep);
                    mw.Effect = null;
                    mw.Activate();
                    if (result != App_MessageBoxWindow.MessageBoxResult.Discard)
                    {
                        ShowHelp(row);
                        return false;
                    }
                    DeviceProperty dP = FindProperty(row.Id);
                    if (dP != null)
                        ResetRow(row, dP);
                    row.ButtonVisibility = Visibility.Collapsed;
                }
                if (row == _activeRow)
                {
                    ClearHelp();
                }
            }
            return true;
        }

        /// <summary>
        /// A group closes only when none of its rows holds an edit the user keeps.
        /// </summary>
        private bool CheckGroup(ObservableCollection<App_Setting_ViewModel> group)
        {
            foreach (App_Setting_ViewModel row in group)
            {
                if (row.ButtonVisibility == Visibility.Visible && !KeepsButton(row))
                    return CheckPendingRows(null);
            }
            foreach (App_Setting_ViewModel row in group)
            {
                if (row == _activeRow)
                    ClearHelp();
            }
            return true;
        }

        #endregion

        #region Export

        /// <summary>
        /// Writes the device name, firmware and every setting of the given groups (title, rows) to
        /// a text file chosen by the user.
        /// </summary>
        protected void WriteParameters(string deviceName, string firmware, params (string Title, ObservableCollection<App_Setting_ViewModel> Rows)[] groups)
        {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog
            {
                Filter = "Text file (*.txt)|*.txt",
                FileName = deviceName + "_parameters.txt"
            };
            if (dialog.ShowDialog() != true)
                return;

            using (StreamWriter writer = new StreamWriter(dialog.FileName))
            {
                writer.WriteLine(deviceName);
                writer.WriteLine("FW: " + firmware);
                foreach ((string title, ObservableCollection<App_Setting_ViewModel> rows) in groups)
                {
                    writer.WriteLine("\n" + title + "\n");
                    foreach (App_Setting_ViewModel row in rows)
                    {
                        string unit = row.Unit != null && row.Unit != "" ? " " + row.Unit : "";
                        writer.WriteLine("\t" + row.Name + ": " + GetExportValue(row) + unit);
                    }
                }
                WriteMoreParameters(writer);
            }
            ShowMessage(App_LocalizationProvider.GetLocalizedString("t_exported_successfully"));
        }

        /// <summary>
        /// Sections a device writes after its groups of settings.
        /// </summary>
        protected virtual void WriteMoreParameters(StreamWriter writer)
        {
        }

        protected virtual string GetExportValue(App_Setting_ViewModel row)
        {
            if (row is App_SettingWithCombobox_ViewModel combobox)
                return combobox.SelectedOption;
            if (row is App_SettingWithScollbar_ViewModel scrollbar)
                return scrollbar.ValueText;
            if (row is App_SettingWithTextbox_ViewModel textbox)
                return textbox.Text;
            DeviceProperty dP = FindProperty(row.Id);
            return dP != null ? dP.GetValueString() : "";
        }

        #endregion

        #region Helpers

        protected App_MainWindow mw => (App_MainWindow)Application.Current.MainWindow;

        protected DeviceProperty FindProperty(string id)
        {
            if (Properties == null)
                return null;
            foreach (DeviceProperty dP in Properties)
            {
                if (dP.GetIdentification() == id)
                    return dP;
            }
            return null;
        }

        /// <summary>
        /// Puts the device value back into a row and hides its Set button.
        /// </summary>
        protected virtual void ResetRow(App_Setting_ViewModel row, DeviceProperty dP)
        {
            string id = dP.GetIdentification();
            if (row is App_SettingWithCombobox_ViewModel combobox)
            {
                if (dP.TryGetValueDescription(dP.GetValueString(), out string selected))
                    combobox.SelectedOption = selected;
            }
            else if (row is App_SettingWithScollbar_ViewModel scrollbar)
            {
                if (dP.GetValueType() == typeof(int) && dP.GetValue(out int intValue))
                {
                    scrollbar.Value = GetIntValue(id, intValue);
                    scrollbar.ValueText = GetIntValueText(id, Convert.ToInt32(scrollbar.Value));
                }
                else if (dP.GetValueType() == typeof(double) && dP.GetValue(out double doubleValue))
                {
                    scrollbar.Value = doubleValue;
                }
            }
            else if (row is App_SettingWithTextbox_ViewModel textbox)
            {
                textbox.Text = GetValueText(id, dP.GetValueString());
                textbox.Unit = GetUnit(id);
            }
            row.ButtonVisibility = Visibility.Collapsed;
        }

        private void ShowHelp(App_Setting_ViewModel vm)
        {
            foreach (App_Setting_ViewModel row in AllRows())
            {
                row.Background = row == vm ? HighlightBrush : BackgroundBrush;
            }
            _activeRow = vm;
            _rowSelected = true;
            SelectedPropertyName = vm.Name;
            SelectedPropertyDescription = GetHelpDescription(vm);
            HelpContent = GetHelpContent(vm.Id);
            OnHelpShown(vm);
            OnPropertyChanged(nameof(NAVisibility));
            OnPropertyChanged(nameof(DescriptionBackground));
        }

        protected virtual string GetHelpDescription(App_Setting_ViewModel vm)
        {
            return vm.Description;
        }

        protected virtual void OnHelpShown(App_Setting_ViewModel vm)
        {
        }

        private void ClearHelp()
        {
            if (_activeRow != null)
                _activeRow.Background = BackgroundBrush;
            _activeRow = null;
            _rowSelected = false;
            SelectedPropertyName = "";
            SelectedPropertyDescription = "";
            HelpContent = null;
            OnHelpCleared();
            OnPropertyChanged(nameof(NAVisibility));
            OnPropertyChanged(nameof(DescriptionBackground));
        }

        protected virtual void OnHelpCleared()
        {
        }

        /// <summary>
        /// Unit labels of the text rows follow a unit change; the values themselves come anew
        /// from the device in the new unit.
        /// </summary>
        protected void RefreshUnits()
        {
            foreach (App_Setting_ViewModel row in AllRows())
            {
                if (row is App_SettingWithTextbox_ViewModel)
                    row.Unit = GetUnit(row.Id);
            }
        }

        /// <summary>
        /// Index of this device in the main window's per-device lists: the first tab for which
        /// isThisDevice holds (the tab whose settings page is this one), or -1.
        /// </summary>
        protected int FindDeviceIndex(Predicate<Page> isThisDevice)
        {
            for (int i = 0; i < mw.TabsPages.Count; i++)
            {
                if (isThisDevice(mw.TabsPages[i]))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Stores a unit of the device in one of the main window's per-device lists, which the
        /// data pages read.
        /// </summary>
        protected static void StoreUnit(List<string> list, int deviceIndex, string value)
        {
            if (deviceIndex >= 0 && deviceIndex < list.Count)
                list[deviceIndex] = value;
        }

        protected void ShowMessage(string text)
        {
            mw.Effect = new BlurEffect();
            App_MessageBoxWindow.Show("", text, App_MessageBoxWindow.MessageBoxButton.OK);
            mw.Effect = null;
            mw.Activate();
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}

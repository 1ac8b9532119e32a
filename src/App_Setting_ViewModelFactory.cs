/*
 * Builds the row view models of a device settings page from DeviceProperty objects, with one
 * public Create overload for each page view model type. C# picks the overload from the
 * compile-time type of settingsVM. Each Create switches on the property kind and hands off to
 * private helpers of the same names, overloaded the same way. Those helpers build a combobox,
 * slider, textbox or system-time row. Each helper reads the device's current value, converts it
 * through the page view model where that page defines a conversion, and resolves localized name
 * and description keys. It then wires commands that call back into the page with the row and the
 * property. Unhandled kinds yield null, so callers must skip null rows.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace TalveVio
{
    /// <summary>
    /// All members are static and the class keeps no state. Every row it returns holds references
    /// to the DeviceProperty and to the page view model through its command closures, so those
    /// objects stay alive as long as the row does.
    /// </summary>
    public static class App_Setting_ViewModelFactory
    {
        // W_NewSettingsPage_ViewModel
        public static App_Setting_ViewModel Create(DeviceProperty dP, W_NewSettingsPage_ViewModel settingsVM)
        {
            // dP.GetType() is compared against PropertyType constants, so it is the property's own
            // kind accessor and not System.Object.GetType. Only the listed kinds produce a row.
            switch (dP.GetType())
            {
                // An enumerated configuration value becomes a combobox row whose options come from
                // the property's list of possible value descriptions.
                case PropertyType.UserConfigEnum:
                    return CreateEnumViewModel(dP, settingsVM);

                // A numeric configuration value becomes a slider row; the helper further splits on
                // the value's CLR type.
                case PropertyType.UserConfigNumber:
                    return CreateNumberViewModel(dP, settingsVM);

                // Both free-input kinds, numeric and string, share the textbox row, so numeric
                // input is edited as text and converted later by the page's SetTextBoxValue.
                case PropertyType.UserInputNumber:
                case PropertyType.UserInputString:
                    return CreateInputViewModel(dP, settingsVM);

                // Any other kind, such as SystemTime for this page, yields no row, and the caller
                // has to handle the null.
                default:
                    return null;
            }
        }
        /// <summary>
        /// Builds the combobox row: the selected option and the option list are both descriptions
        /// derived from the current value string, not the raw value.
        /// </summary>
        private static App_SettingWithCombobox_ViewModel CreateEnumViewModel(DeviceProperty dP, W_NewSettingsPage_ViewModel settingsVM)
        {
            // The raw value string is the lookup key for both description calls below, so both see
            // the same snapshot of the device value.
            string valueString = dP.GetValueString();
            dP.TryGetValueDescription(valueString, out string selectedOption);
            // The boolean results of both Try calls are ignored. possibleValues must come back as
            // a non-null array, because the ObservableCollection constructor below copies it and
            // rejects null.
            dP.TryGetAllPosibleValuesDescription(valueString, out string[] possibleValues);

            // ButtonVisibility starts Collapsed for every row the combobox helpers build. The
            // background brush is read once from the page, so a later change to the page brush
            // does not reach rows already built.
            var vm = new App_SettingWithCombobox_ViewModel
            {
                Id = dP.GetIdentification(),
                NameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()),
                DescKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetDescription()),
                Options = new ObservableCollection<string>(possibleValues),
                SelectedOption = selectedOption,
                ButtonVisibility = Visibility.Collapsed,
                Background = settingsVM.BackgroundBrush,
            };
            // Name and Description have to be set after the initializer, because they look up the
            // keys that the initializer has just stored on vm.
            vm.Name = App_LocalizationProvider.GetLocalizedString(vm.NameKey);
            vm.Description = App_LocalizationProvider.GetLocalizedString(vm.DescKey);
            // Both lambdas capture vm and dP, so each row's commands act on its own property even
            // when many rows are built from the same page.
            vm.MouseDownCommand = new RelayCommand(_ => settingsVM.MouseDown(vm));
            // vm.SelectedOption is read when the command executes, not when it is created, so the
            // page receives whatever the user has selected at that moment.
            vm.SetValueCommand = new RelayCommand(_ => settingsVM.SetComboboxValue(vm, dP, vm.SelectedOption));
            return vm;
        }
        /// <summary>
        /// Builds the slider row. Only int and double value types are handled; any other value type
        /// returns null, just as an unhandled kind does in Create.
        /// </summary>
        private static App_SettingWithScollbar_ViewModel CreateNumberViewModel(DeviceProperty dP, W_NewSettingsPage_ViewModel settingsVM)
        {
            double intDoubleMin = 0;
            double intDoubleMax = 0;
            double intDoubleValue = 0;
            int min = 0;
            int max = 0;
            int value = 0;

            // The value type decides which out-overloads of TryGetMinMaxMergedValues and GetValue
            // run, so the int and double locals are filled only in their own branch.
            Type type = dP.GetValueType();
            if (type == typeof(int))
            {
                // The result of the Try call is ignored. If it fails, min and max keep whatever it
                // leaves in them, and 0 is the declared starting value of both.
                dP.TryGetMinMaxMergedValues(out min, out max);
                dP.GetValue(out value);

                // For this page each raw integer passes through settingsVM.GetIntValue keyed by
                // the property id. Min, Max and Value therefore hold what the page returns for
                // that id, not necessarily the device numbers. IsSnow is fixed to false.
                var vm = new App_SettingWithScollbar_ViewModel
                {
                    Id = dP.GetIdentification(),
                    IsSnow = false,
                    NameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()),
                    DescKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetDescription()),
                    Min = settingsVM.GetIntValue(dP.GetIdentification(), min),
                    Max = settingsVM.GetIntValue(dP.GetIdentification(), max),
                    Value = settingsVM.GetIntValue(dP.GetIdentification(), value),
                    ButtonVisibility = Visibility.Collapsed,
                    Background = settingsVM.BackgroundBrush,
                };
                vm.Name = App_LocalizationProvider.GetLocalizedString(vm.NameKey);
                vm.Description = App_LocalizationProvider.GetLocalizedString(vm.DescKey);

                vm.MinText = vm.Min.ToString();
                vm.MaxText = vm.Max.ToString();
                // MinText and MaxText show the converted numbers as plain strings, but ValueText
                // goes through the page's own formatter. Convert.ToInt32 rounds a fractional Value
                // to the nearest integer with ties to even: 7.5 gives 8 and 6.5 gives 6. It throws
                // on values outside the Int32 range.
                vm.ValueText = settingsVM.GetIntValueText(dP.GetIdentification(), Convert.ToInt32(vm.Value));

                vm.MouseDownCommand = new RelayCommand(_ => settingsVM.MouseDown(vm));
                // The slider value is read at execution time, so dragging the slider and then
                // firing the command sends the final position.
                vm.SetValueCommand = new RelayCommand(_ => settingsVM.SetScrollbarValue(vm, dP, vm.Value));
                return vm;
            }
            else if (type == typeof(double))
            {
                dP.TryGetMinMaxMergedValues(out intDoubleMin, out intDoubleMax);
                dP.GetValue(out intDoubleValue);

                var vm = new App_SettingWithScollbar_ViewModel
                {
                    Id = dP.GetIdentification(),
                    NameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()),
                    DescKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetDescription()),
                    Min = intDoubleMin,
                    Max = intDoubleMax,
                    Value = intDoubleValue,
                    ButtonVisibility = Visibility.Collapsed,
                    Background = settingsVM.BackgroundBrush,
                };
                vm.Name = App_LocalizationProvider.GetLocalizedString(vm.NameKey);
                vm.Description = App_LocalizationProvider.GetLocalizedString(vm.DescKey);

                vm.MouseDownCommand = new RelayCommand(_ => settingsVM.MouseDown(vm));
                vm.SetValueCommand = new RelayCommand(_ => settingsVM.SetScrollbarValue(vm, dP, vm.Value));
                return vm;
            }
            // Reached when the value type is neither int nor double; Create then returns this null
            // to its caller.
            return null;
        }
        /// <summary>
        /// Builds the textbox row. Unit text, unit visibility and field width all come from the
        /// page, keyed by the property id, so one page method controls the layout of every input
        /// field.
        /// </summary>
        private static App_SettingWithTextbox_ViewModel CreateInputViewModel(DeviceProperty dP, W_NewSettingsPage_ViewModel settingsVM)
        {
            // The raw value string is passed through the page's GetValueText before display, so
            // the textbox may show something other than the device's literal string.
            string textValue = settingsVM.GetValueText(dP.GetIdentification(), dP.GetValueString());
            string unit = settingsVM.GetUnit(dP.GetIdentification());
            Visibility unitVisibility = settingsVM.GetVisibility(dP.GetIdentification());
            double width = settingsVM.GetWidth(dP.GetIdentification());
            var vm = new App_SettingWithTextbox_ViewModel
            {
                Id = dP.GetIdentification(),
                NameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()),
                DescKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetDescription()),
                Text = textValue,
                Unit = unit,
                Width = width,
                UnitVisibility = unitVisibility,
                ButtonVisibility = Visibility.Collapsed,
                Background = settingsVM.BackgroundBrush,
                IsReadOnly = false,
            };
            vm.Name = App_LocalizationProvider.GetLocalizedString(vm.NameKey);
            vm.Description = App_LocalizationProvider.GetLocalizedString(vm.DescKey);

            vm.MouseDownCommand = new RelayCommand(_ => settingsVM.MouseDown(vm));
            // vm.Text is read when the command runs, so the page receives the edited text and the
            // property to write it to.
            vm.SetValueCommand = new RelayCommand(_ => settingsVM.SetTextBoxValue(vm, dP, vm.Text));
            return vm;
        }


        // LX_NewSettingsPage_ViewModel
        public static App_Setting_ViewModel Create(DeviceProperty dP, LX_NewSettingsPage_ViewModel settingsVM)
        {
            // Same dispatch as the other page types; only the helpers it reaches differ in how the
            // slider and textbox rows are filled.
            switch (dP.GetType())
            {
                case PropertyType.UserConfigEnum:
                    return CreateEnumViewModel(dP, settingsVM);

                case PropertyType.UserConfigNumber:
                    return CreateNumberViewModel(dP, settingsVM);

                case PropertyType.UserInputNumber:
                case PropertyType.UserInputString:
                    return CreateInputViewModel(dP, settingsVM);

                default:
                    return null;
            }
        }
        private static App_SettingWithCombobox_ViewModel CreateEnumViewModel(DeviceProperty dP, LX_NewSettingsPage_ViewModel settingsVM)
        {
            string valueString = dP.GetValueString();
            dP.TryGetValueDescription(valueString, out string selectedOption);
            dP.TryGetAllPosibleValuesDescription(valueString, out string[] possibleValues);

            var vm = new App_SettingWithCombobox_ViewModel
            {
                Id = dP.GetIdentification(),
                NameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()),
                DescKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetDescription()),
                Options = new ObservableCollection<string>(possibleValues),
                SelectedOption = selectedOption,
                ButtonVisibility = Visibility.Collapsed,
                Background = settingsVM.BackgroundBrush,
            };
            vm.Name = App_LocalizationProvider.GetLocalizedString(vm.NameKey);
            vm.Description = App_LocalizationProvider.GetLocalizedString(vm.DescKey);
            vm.MouseDownCommand = new RelayCommand(_ => settingsVM.MouseDown(vm));
            vm.SetValueCommand = new RelayCommand(_ => settingsVM.SetComboboxValue(vm, dP, vm.SelectedOption));
            return vm;
        }
        /// <summary>
        /// Slider builder for this page. Unlike the other pages, its integer rows copy snow and 10
        /// Hz flags from the page's SettingsPage and serial interface, so both must be non-null
        /// when a row is built.
        /// </summary>
        private static App_SettingWithScollbar_ViewModel CreateNumberViewModel(DeviceProperty dP, LX_NewSettingsPage_ViewModel settingsVM)
        {
            double intDoubleMin = 0;
            double intDoubleMax = 0;
            double intDoubleValue = 0;
            int min = 0;
            int max = 0;
            int value = 0;

            Type type = dP.GetValueType();
            if (type == typeof(int))
            {
                dP.TryGetMinMaxMergedValues(out min, out max);
                dP.GetValue(out value);

                // IsSnow and Hz10 are copied once at creation. Changing them on the settings page
                // later does not update rows that already exist.
                var vm = new App_SettingWithScollbar_ViewModel
                {
                    Id = dP.GetIdentification(),
                    IsSnow = settingsVM.SettingsPage.IsSnow,
                    Hz10 = settingsVM.SettingsPage.SerialInterface.Hz10,
                    NameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()),
                    DescKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetDescription()),
                    Min = settingsVM.GetIntValue(dP.GetIdentification(), min),
                    Max = settingsVM.GetIntValue(dP.GetIdentification(), max),
                    Value = settingsVM.GetIntValue(dP.GetIdentification(), value),
                    ButtonVisibility = Visibility.Collapsed,
                    Background = settingsVM.BackgroundBrush,
                };
                vm.Name = App_LocalizationProvider.GetLocalizedString(vm.NameKey);
                vm.Description = App_LocalizationProvider.GetLocalizedString(vm.DescKey);

                // This page formats the slider bounds with GetMinMaxText instead of ToString. Each
                // bound is first converted with Convert.ToInt32, so a bound of 2.5 is passed as 2.
                vm.MinText = settingsVM.GetMinMaxText(dP.GetIdentification(), Convert.ToInt32(vm.Min));
                vm.MaxText = settingsVM.GetMinMaxText(dP.GetIdentification(), Convert.ToInt32(vm.Max));
                vm.ValueText = settingsVM.GetIntValueText(dP.GetIdentification(), Convert.ToInt32(vm.Value));

                vm.MouseDownCommand = new RelayCommand(_ => settingsVM.MouseDown(vm));
                vm.SetValueCommand = new RelayCommand(_ => settingsVM.SetScrollbarValue(vm, dP, vm.Value));
                return vm;
            }
            else if (type == typeof(double))
            {
                // The double branch skips the page's integer conversions and sets no MinText,
                // MaxText, ValueText or IsSnow, so those keep the row type's defaults.
                dP.TryGetMinMaxMergedValues(out intDoubleMin, out intDoubleMax);
                dP.GetValue(out intDoubleValue);

                var vm = new App_SettingWithScollbar_ViewModel
                {
                    Id = dP.GetIdentification(),
                    NameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()),
                    DescKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetDescription()),
                    Min = intDoubleMin,
                    Max = intDoubleMax,
                    Value = intDoubleValue,
                    ButtonVisibility = Visibility.Collapsed,
                    Background = settingsVM.BackgroundBrush,
                };
                vm.Name = App_LocalizationProvider.GetLocalizedString(vm.NameKey);
                vm.Description = App_LocalizationProvider.GetLocalizedString(vm.DescKey);

                vm.MouseDownCommand = new RelayCommand(_ => settingsVM.MouseDown(vm));
                vm.SetValueCommand = new RelayCommand(_ => settingsVM.SetScrollbarValue(vm, dP, vm.Value));
                return vm;
            }
            return null;
        }
        /// <summary>
        /// Textbox builder for this page. It shows the raw value string without any page
        /// conversion, while unit, visibility and width still come from the page.
        /// </summary>
        private static App_SettingWithTextbox_ViewModel CreateInputViewModel(DeviceProperty dP, LX_NewSettingsPage_ViewModel settingsVM)
        {
            // No GetValueText call here, so the text is exactly what the device reports.
            string textValue = dP.GetValueString();
            string unit = settingsVM.GetUnit(dP.GetIdentification());
            Visibility unitVisibility = settingsVM.GetVisibility(dP.GetIdentification());
            double width = settingsVM.GetWidth(dP.GetIdentification());
            var vm = new App_SettingWithTextbox_ViewModel
            {
                Id = dP.GetIdentification(),
                NameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()),
                DescKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetDescription()),
                Text = textValue,
                Unit = unit,
                Width = width,
                UnitVisibility = unitVisibility,
                ButtonVisibility = Visibility.Collapsed,
                Background = settingsVM.BackgroundBrush,
                IsReadOnly = false,
            };
            vm.Name = App_LocalizationProvider.GetLocalizedString(vm.NameKey);
            vm.Description = App_LocalizationProvider.GetLocalizedString(vm.DescKey);

            vm.MouseDownCommand = new RelayCommand(_ => settingsVM.MouseDown(vm));
            vm.SetValueCommand = new RelayCommand(_ => settingsVM.SetTextBoxValue(vm, dP, vm.Text));
            return vm;
        }


        // WL_NewSettingsPage_ViewModel
        public static App_Setting_ViewModel Create(DeviceProperty dP, WL_NewSettingsPage_ViewModel settingsVM)
        {
            // Dispatch for this page mirrors the first overload, and its helpers behave the same
            // way, including the GetValueText conversion of textbox values.
            switch (dP.GetType())
            {
                case PropertyType.UserConfigEnum:
                    return CreateEnumViewModel(dP, settingsVM);

                case PropertyType.UserConfigNumber:
                    return CreateNumberViewModel(dP, settingsVM);

                case PropertyType.UserInputNumber:
                case PropertyType.UserInputString:
                    return CreateInputViewModel(dP, settingsVM);

                default:
                    return null;
            }
        }
            /// <summary>
            /// Combobox rows for this page are built exactly as for the other simple pages:
            /// descriptions of the current value and of all possible values.
            /// </summary>
            private static App_SettingWithCombobox_ViewModel CreateEnumViewModel(DeviceProperty dP, WL_NewSettingsPage_ViewModel settingsVM)
            {
                string valueString = dP.GetValueString();
                dP.TryGetValueDescription(valueString, out string selectedOption);
                dP.TryGetAllPosibleValuesDescription(valueString, out string[] possibleValues);

                var vm = new App_SettingWithCombobox_ViewModel
                {
                    Id = dP.GetIdentification(),
                    NameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()),
                    DescKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetDescription()),
                    Options = new ObservableCollection<string>(possibleValues),
                    SelectedOption = selectedOption,
                    ButtonVisibility = Visibility.Collapsed,
                    Background = settingsVM.BackgroundBrush,
                };
                vm.Name = App_LocalizationProvider.GetLocalizedString(vm.NameKey);
                vm.Description = App_LocalizationProvider.GetLocalizedString(vm.DescKey);
                vm.MouseDownCommand = new RelayCommand(_ => settingsVM.MouseDown(vm));
                vm.SetValueCommand = new RelayCommand(_ => settingsVM.SetComboboxValue(vm, dP, vm.SelectedOption));
                return vm;
            }
            /// <summary>
            /// Slider rows for this page apply GetIntValue to the integer bounds and value, and
            /// GetIntValueText to the displayed value, in the same way as the first page.
            /// </summary>
            private static App_SettingWithScollbar_ViewModel CreateNumberViewModel(DeviceProperty dP, WL_NewSettingsPage_ViewModel settingsVM)
            {
                double intDoubleMin = 0;
                double intDoubleMax = 0;
                double intDoubleValue = 0;
                int min = 0;
                int max = 0;
                int value = 0;

                Type type = dP.GetValueType();
                if (type == typeof(int))
                {
                    dP.TryGetMinMaxMergedValues(out min, out max);
                    dP.GetValue(out value);

                    var vm = new App_SettingWithScollbar_ViewModel
                    {
                        Id = dP.GetIdentification(),
                        IsSnow = false,
                        NameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()),
                        DescKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetDescription()),
                        Min = settingsVM.GetIntValue(dP.GetIdentification(), min),
                        Max = settingsVM.GetIntValue(dP.GetIdentification(), max),
                        Value = settingsVM.GetIntValue(dP.GetIdentification(), value),
                        ButtonVisibility = Visibility.Collapsed,
                        Background = settingsVM.BackgroundBrush,
                    };
                    vm.Name = App_LocalizationProvider.GetLocalizedString(vm.NameKey);
                    vm.Description = App_LocalizationProvider.GetLocalizedString(vm.DescKey);

                    vm.MinText = vm.Min.ToString();
                    vm.MaxText = vm.Max.ToString();
                    // The value text is formatted by the page from the rounded integer of the
                    // converted value, while the bound texts are plain ToString results.
                    vm.ValueText = settingsVM.GetIntValueText(dP.GetIdentification(), Convert.ToInt32(vm.Value));

                    vm.MouseDownCommand = new RelayCommand(_ => settingsVM.MouseDown(vm));
                    vm.SetValueCommand = new RelayCommand(_ => settingsVM.SetScrollbarValue(vm, dP, vm.Value));
                    return vm;
                }
                else if (type == typeof(double))
                {
                    dP.TryGetMinMaxMergedValues(out intDoubleMin, out intDoubleMax);
                    dP.GetValue(out intDoubleValue);

                    var vm = new App_SettingWithScollbar_ViewModel
                    {
                        Id = dP.GetIdentification(),
                        NameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()),
                        DescKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetDescription()),
                        Min = intDoubleMin,
                        Max = intDoubleMax,
                        Value = intDoubleValue,
                        ButtonVisibility = Visibility.Collapsed,
                        Background = settingsVM.BackgroundBrush,
                    };
                    vm.Name = App_LocalizationProvider.GetLocalizedString(vm.NameKey);
                    vm.Description = App_LocalizationProvider.GetLocalizedString(vm.DescKey);

                    vm.MouseDownCommand = new RelayCommand(_ => settingsVM.MouseDown(vm));
                    vm.SetValueCommand = new RelayCommand(_ => settingsVM.SetScrollbarValue(vm, dP, vm.Value));
                    return vm;
                }
                return null;
            }
            /// <summary>
            /// Textbox rows for this page convert the raw value through GetValueText before showing
            /// it.
            /// </summary>
            private static App_SettingWithTextbox_ViewModel CreateInputViewModel(DeviceProperty dP, WL_NewSettingsPage_ViewModel settingsVM)
            {
                string textValue = settingsVM.GetValueText(dP.GetIdentification(), dP.GetValueString());
                string unit = settingsVM.GetUnit(dP.GetIdentification());
                Visibility unitVisibility = settingsVM.GetVisibility(dP.GetIdentification());
                double width = settingsVM.GetWidth(dP.GetIdentification());
                var vm = new App_SettingWithTextbox_ViewModel
                {
                    Id = dP.GetIdentification(),
                    NameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()),
                    DescKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetDescription()),
                    Text = textValue,
                    Unit = unit,
                    Width = width,
                    UnitVisibility = unitVisibility,
                    ButtonVisibility = Visibility.Collapsed,
                    Background = settingsVM.BackgroundBrush,
                    IsReadOnly = false,
                };
                vm.Name = App_LocalizationProvider.GetLocalizedString(vm.NameKey);
                vm.Description = App_LocalizationProvider.GetLocalizedString(vm.DescKey);

                vm.MouseDownCommand = new RelayCommand(_ => settingsVM.MouseDown(vm));
                vm.SetValueCommand = new RelayCommand(_ => settingsVM.SetTextBoxValue(vm, dP, vm.Text));
                return vm;
            }


        // HydroCam_NewSettingsPage_ViewModel
        public static App_Setting_ViewModel Create(DeviceProperty dP, HydroCam_NewSettingsPage_ViewModel settingsVM)
        {
            // This page also routes point and area selections to the textbox row, and it handles
            // split values whose parts arrive as separate properties.
            switch (dP.GetType())
            {
                case PropertyType.UserConfigEnum:
                    return CreateEnumViewModel(dP, settingsVM);

                case PropertyType.UserConfigNumber:
                    return CreateNumberViewModel(dP, settingsVM);

                case PropertyType.UserInputNumber:
                case PropertyType.UserInputString:
                // Point and area selections have no dedicated editor in this factory and are shown
                // as editable text.
                case PropertyType.SelectPoint:
                case PropertyType.SelectArea:
                    return CreateInputViewModel(dP, settingsVM);

                // A split value arrives as several properties, one per component, and only the
                // first component of each group gets a row.
                case PropertyType.UserValueSplit:
                    // Only "#resolution_x" gets a combobox here; the != test beside it holds
                    // whenever the == test does. In the next condition && binds tighter than ||,
                    // so each group again reduces to its equality test. Only "#autofocus_point_x",
                    // "#autoexposure_region_x" and "#wb_offset_r" become textbox rows. Any other
                    // component, such as "#autoexposure_region_w", returns null and gets no row.
                    if (dP.GetIdentification() == "#resolution_x" && dP.GetIdentification() != "#resolution_y") return CreateEnumViewModel(dP, settingsVM);
                    else if (dP.GetIdentification() == "#autofocus_point_x" && dP.GetIdentification() != "#autofocus_point_y" ||
                        dP.GetIdentification() == "#autoexposure_region_x" &&
                        dP.GetIdentification() != "#autoexposure_region_y" &&
                        dP.GetIdentification() != "#autoexposure_region_w" &&
                        dP.GetIdentification() != "#autoexposure_region_h" ||
                        dP.GetIdentification() == "#wb_offset_r" &&
                        dP.GetIdentification() != "wb_offset_g" &&
                        dP.GetIdentification() != "wb_offset_b") return CreateInputViewModel(dP, settingsVM);
                    else return null;
                    
                // Unlisted kinds yield null, as in the other overloads.
                default:
                    return null;
            }
        }
            /// <summary>
            /// Combobox builder for this page. The resolution row shows the width and height
            /// combined, even though its options are the descriptions from the width property
            /// alone.
            /// </summary>
            private static App_SettingWithCombobox_ViewModel CreateEnumViewModel(DeviceProperty dP, HydroCam_NewSettingsPage_ViewModel settingsVM)
            {
                string valueString = dP.GetValueString();
                // Starts empty and is only filled when a height property is found below.
                string resolutionY = "";
                dP.TryGetValueDescription(valueString, out string selectedOption);
                dP.TryGetAllPosibleValuesDescription(valueString, out string[] possibleValues);

                // Only the width component triggers the scan for its height partner; every other
                // enum property keeps its plain description.
                if (dP.GetIdentification() == "#resolution_x")
                {
                    // The scan walks all properties of the settings page. If several are named
                    // "#resolution_y", the last one wins; if none is found, selectedOption keeps
                    // the description from TryGetValueDescription.
                    foreach (DeviceProperty property in settingsVM.SettingsPage.Properties)
                    {
                        if (property.GetIdentification() == "#resolution_y")
                        {
                            resolutionY = property.GetValueString();
                            // Joins the raw width string, a lowercase x and the raw height string:
                            // width "1920" and height "1080" give "1920x1080". This replaces the
                            // description lookup for this row.
                            selectedOption = valueString + "x" + resolutionY;
                        }
                    }
                }

                var vm = new App_SettingWithCombobox_ViewModel
                {
                    Id = dP.GetIdentification(),
                    NameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()),
                    DescKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetDescription()),
                    Options = new ObservableCollection<string>(possibleValues),
                    SelectedOption = selectedOption,
                    ButtonVisibility = Visibility.Collapsed,
                    Background = settingsVM.BackgroundBrush,
                };
                vm.Name = App_LocalizationProvider.GetLocalizedString(vm.NameKey);
                vm.Description = App_LocalizationProvider.GetLocalizedString(vm.DescKey);
                vm.MouseDownCommand = new RelayCommand(_ => settingsVM.MouseDown(vm));
                // Selecting an option sends the combined string, as the combobox shows it, to the
                // page's SetComboboxValue together with the width property.
                vm.SetValueCommand = new RelayCommand(_ => settingsVM.SetComboboxValue(vm, dP, vm.SelectedOption));
                return vm;
            }
            /// <summary>
            /// Slider builder for this page. It uses the device's integer bounds and value
            /// directly, with no page conversion.
            /// </summary>
            private static App_SettingWithScollbar_ViewModel CreateNumberViewModel(DeviceProperty dP, HydroCam_NewSettingsPage_ViewModel settingsVM)
            {
                double intDoubleMin = 0;
                double intDoubleMax = 0;
                double intDoubleValue = 0;
                int min = 0;
                int max = 0;
                int value = 0;

                Type type = dP.GetValueType();
                if (type == typeof(int))
                {
                    dP.TryGetMinMaxMergedValues(out min, out max);
                    dP.GetValue(out value);

                    // Min, Max and Value are the raw device integers, so the slider range matches
                    // the device range exactly.
                    var vm = new App_SettingWithScollbar_ViewModel
                    {
                        Id = dP.GetIdentification(),
                        IsSnow = false,
                        NameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()),
                        DescKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetDescription()),
                        Min = min,
                        Max = max,
                        Value = value,
                        ButtonVisibility = Visibility.Collapsed,
                        Background = settingsVM.BackgroundBrush,
                    };
                    vm.Name = App_LocalizationProvider.GetLocalizedString(vm.NameKey);
                    vm.Description = App_LocalizationProvider.GetLocalizedString(vm.DescKey);
                    vm.MinText = vm.Min.ToString();
                    vm.MaxText = vm.Max.ToString();
                    // The value text is the rounded integer in plain form: a Value of 12 shows
                    // "12". No page formatter is involved.
                    vm.ValueText = Convert.ToInt32(vm.Value).ToString();

                    vm.MouseDownCommand = new RelayCommand(_ => settingsVM.MouseDown(vm));
                    vm.SetValueCommand = new RelayCommand(_ => settingsVM.SetScrollbarValue(vm, dP, vm.Value));
                    return vm;
                }
                else if (type == typeof(double))
                {
                    dP.TryGetMinMaxMergedValues(out intDoubleMin, out intDoubleMax);
                    dP.GetValue(out intDoubleValue);

                    var vm = new App_SettingWithScollbar_ViewModel
                    {
                        Id = dP.GetIdentification(),
                        NameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()),
                        DescKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetDescription()),
                        Min = intDoubleMin,
                        Max = intDoubleMax,
                        Value = intDoubleValue,
                        ButtonVisibility = Visibility.Collapsed,
                        Background = settingsVM.BackgroundBrush,
                    };
                    vm.Name = App_LocalizationProvider.GetLocalizedString(vm.NameKey);
                    vm.Description = App_LocalizationProvider.GetLocalizedString(vm.DescKey);

                    vm.MouseDownCommand = new RelayCommand(_ => settingsVM.MouseDown(vm));
                    vm.SetValueCommand = new RelayCommand(_ => settingsVM.SetScrollbarValue(vm, dP, vm.Value));
                    return vm;
                }
                return null;
            }
            /// <summary>
            /// Textbox builder for this page. It reads the raw value first and converts it through
            /// GetValueText only after fetching unit, visibility and width.
            /// </summary>
            private static App_SettingWithTextbox_ViewModel CreateInputViewModel(DeviceProperty dP, HydroCam_NewSettingsPage_ViewModel settingsVM)
            {
                string textValue = dP.GetValueString();
                string unit = settingsVM.GetUnit(dP.GetIdentification());
                Visibility unitVisibility = settingsVM.GetVisibility(dP.GetIdentification());
                double width = settingsVM.GetWidth(dP.GetIdentification());
                // Overwrites the raw string with the page's display form. Nothing between the read
                // and this line uses the raw value, so the order has no effect on the result.
                textValue = settingsVM.GetValueText(dP.GetIdentification(), textValue);
                var vm = new App_SettingWithTextbox_ViewModel
                {
                    Id = dP.GetIdentification(),
                    NameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()),
                    DescKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetDescription()),
                    Text = textValue,
                    Unit = unit,
                    Width = width,
                    UnitVisibility = unitVisibility,
                    ButtonVisibility = Visibility.Collapsed,
                    Background = settingsVM.BackgroundBrush,
                    IsReadOnly = false,
                };
                vm.Name = App_LocalizationProvider.GetLocalizedString(vm.NameKey);
                vm.Description = App_LocalizationProvider.GetLocalizedString(vm.DescKey);

                vm.MouseDownCommand = new RelayCommand(_ => settingsVM.MouseDown(vm));
                vm.SetValueCommand = new RelayCommand(_ => settingsVM.SetTextBoxValue(vm, dP, vm.Text));
                return vm;
            }


        // SmartObserver_NewSettingsPage_ViewModel
        public static App_Setting_ViewModel Create(DeviceProperty dP, SmartObserver_NewSettingsPage_ViewModel settingsVM)
        {
            // Dispatch for this page covers only the four basic kinds; any other kind yields null.
            switch (dP.GetType())
            {
                case PropertyType.UserConfigEnum:
                    return CreateEnumViewModel(dP, settingsVM);

                case PropertyType.UserConfigNumber:
                    return CreateNumberViewModel(dP, settingsVM);

                case PropertyType.UserInputNumber:
                case PropertyType.UserInputString:
                    return CreateInputViewModel(dP, settingsVM);

                default:
                    return null;
            }
        }
            /// <summary>
            /// Combobox rows here are built in the same way as on the simple pages, with no extra
            /// handling.
            /// </summary>
            private static App_SettingWithCombobox_ViewModel CreateEnumViewModel(DeviceProperty dP, SmartObserver_NewSettingsPage_ViewModel settingsVM)
            {
                string valueString = dP.GetValueString();
                dP.TryGetValueDescription(valueString, out string selectedOption);
                dP.TryGetAllPosibleValuesDescription(valueString, out string[] possibleValues);

                var vm = new App_SettingWithCombobox_ViewModel
                {
                    Id = dP.GetIdentification(),
                    NameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()),
                    DescKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetDescription()),
                    Options = new ObservableCollection<string>(possibleValues),
                    SelectedOption = selectedOption,
                    ButtonVisibility = Visibility.Collapsed,
                    Background = settingsVM.BackgroundBrush,
                };
                vm.Name = App_LocalizationProvider.GetLocalizedString(vm.NameKey);
                vm.Description = App_LocalizationProvider.GetLocalizedString(vm.DescKey);
                vm.MouseDownCommand = new RelayCommand(_ => settingsVM.MouseDown(vm));
                vm.SetValueCommand = new RelayCommand(_ => settingsVM.SetComboboxValue(vm, dP, vm.SelectedOption));
                return vm;
            }
            /// <summary>
            /// Slider builder for this page, using the raw device bounds and value with no page
            /// conversion.
            /// </summary>
            private static App_SettingWithScollbar_ViewModel CreateNumberViewModel(DeviceProperty dP, SmartObserver_NewSettingsPage_ViewModel settingsVM)
            {
                double intDoubleMin = 0;
                double intDoubleMax = 0;
                double intDoubleValue = 0;
                int min = 0;
                int max = 0;
                int value = 0;

                Type type = dP.GetValueType();
                if (type == typeof(int))
                {
                    dP.TryGetMinMaxMergedValues(out min, out max);
                    dP.GetValue(out value);

                    // IsSnow is forced to false and the numbers are the device's own, so the int
                    // and double branches differ only in the texts.
                    var vm = new App_SettingWithScollbar_ViewModel
                    {
                        Id = dP.GetIdentification(),
                        IsSnow = false,
                        NameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()),
                        DescKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetDescription()),
                        Min = min,
                        Max = max,
                        Value = value,
                        ButtonVisibility = Visibility.Collapsed,
                        Background = settingsVM.BackgroundBrush,
                    };
                    vm.Name = App_LocalizationProvider.GetLocalizedString(vm.NameKey);
                    vm.Description = App_LocalizationProvider.GetLocalizedString(vm.DescKey);
                    vm.MinText = vm.Min.ToString();
                    vm.MaxText = vm.Max.ToString();
                    vm.ValueText = Convert.ToInt32(vm.Value).ToString();

                    vm.MouseDownCommand = new RelayCommand(_ => settingsVM.MouseDown(vm));
                    vm.SetValueCommand = new RelayCommand(_ => settingsVM.SetScrollbarValue(vm, dP, vm.Value));
                    return vm;
                }
                else if (type == typeof(double))
                {
                    dP.TryGetMinMaxMergedValues(out intDoubleMin, out intDoubleMax);
                    dP.GetValue(out intDoubleValue);

                    var vm = new App_SettingWithScollbar_ViewModel
                    {
                        Id = dP.GetIdentification(),
                        NameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()),
                        DescKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetDescription()),
                        Min = intDoubleMin,
                        Max = intDoubleMax,
                        Value = intDoubleValue,
                        ButtonVisibility = Visibility.Collapsed,
                        Background = settingsVM.BackgroundBrush,
                    };
                    vm.Name = App_LocalizationProvider.GetLocalizedString(vm.NameKey);
                    vm.Description = App_LocalizationProvider.GetLocalizedString(vm.DescKey);

                    vm.MouseDownCommand = new RelayCommand(_ => settingsVM.MouseDown(vm));
                    vm.SetValueCommand = new RelayCommand(_ => settingsVM.SetScrollbarValue(vm, dP, vm.Value));
                    return vm;
                }
                return null;
            }
            /// <summary>
            /// Textbox builder for this page. Its value conversion goes through the page's GetValue
            /// rather than GetValueText.
            /// </summary>
            private static App_SettingWithTextbox_ViewModel CreateInputViewModel(DeviceProperty dP, SmartObserver_NewSettingsPage_ViewModel settingsVM)
            {
                // The page's GetValue takes the property id and the raw string and returns the
                // text to display.
                string textValue = settingsVM.GetValue(dP.GetIdentification(), dP.GetValueString());
                string unit = settingsVM.GetUnit(dP.GetIdentification());
                Visibility unitVisibility = settingsVM.GetVisibility(dP.GetIdentification());
                double width = settingsVM.GetWidth(dP.GetIdentification());
                var vm = new App_SettingWithTextbox_ViewModel
                {
                    Id = dP.GetIdentification(),
                    NameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()),
                    DescKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetDescription()),
                    Text = textValue,
                    Unit = unit,
                    Width = width,
                    UnitVisibility = unitVisibility,
                    ButtonVisibility = Visibility.Collapsed,
                    Background = settingsVM.BackgroundBrush,
                    IsReadOnly = false,
                };
                vm.Name = App_LocalizationProvider.GetLocalizedString(vm.NameKey);
                vm.Description = App_LocalizationProvider.GetLocalizedString(vm.DescKey);

                vm.MouseDownCommand = new RelayCommand(_ => settingsVM.MouseDown(vm));
                vm.SetValueCommand = new RelayCommand(_ => settingsVM.SetTextBoxValue(vm, dP, vm.Text));
                return vm;
            }

            // SmartObserverPlus_NewSettingsPage_ViewModel
            public static App_Setting_ViewModel Create(DeviceProperty dP, SmartObserverPlus_NewSettingsPage_ViewModel settingsVM)
            {
                // This page's dispatch adds a SystemTime kind with its own row type, which no
                // other overload builds.
                switch (dP.GetType())
                {
                    case PropertyType.UserConfigEnum:
                        return CreateEnumViewModel(dP, settingsVM);

                    case PropertyType.UserConfigNumber:
                        return CreateNumberViewModel(dP, settingsVM);

                    case PropertyType.UserInputNumber:
                    case PropertyType.UserInputString:
                        return CreateInputViewModel(dP, settingsVM);

                    // System time gets a dedicated row with a visible button that starts the
                    // page's time-setting action.
                    case PropertyType.SystemTime:
                        return CreateSysTimeViewModel(dP, settingsVM);

                    default:
                        return null;
                }
            }
            /// <summary>
            /// Combobox builder for this page. Besides building the row, it can hide the page's
            /// slot buttons, so building rows changes page state.
            /// </summary>
            private static App_SettingWithCombobox_ViewModel CreateEnumViewModel(DeviceProperty dP, SmartObserverPlus_NewSettingsPage_ViewModel settingsVM)
            {
                string valueString = dP.GetValueString();
                dP.TryGetValueDescription(valueString, out string selectedOption);
                dP.TryGetAllPosibleValuesDescription(valueString, out string[] possibleValues);

                var vm = new App_SettingWithCombobox_ViewModel
                {
                    Id = dP.GetIdentification(),
                    NameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()),
                    DescKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetDescription()),
                    Options = new ObservableCollection<string>(possibleValues),
                    SelectedOption = selectedOption,
                    ButtonVisibility = Visibility.Collapsed,
                    Background = settingsVM.BackgroundBrush,
                };
                vm.Name = App_LocalizationProvider.GetLocalizedString(vm.NameKey);
                vm.Description = App_LocalizationProvider.GetLocalizedString(vm.DescKey);
                vm.MouseDownCommand = new RelayCommand(_ => settingsVM.MouseDown(vm));
                vm.SetValueCommand = new RelayCommand(_ => settingsVM.SetComboboxValue(vm, dP, vm.SelectedOption));
                // The ids include a trailing colon, so they must match exactly as the device
                // reports them.
                if (dP.GetIdentification() == "#slot_a:")
                {
                    // The selected description is mapped back to a localization key in the current
                    // language, so the check works whatever the display language is. A slot set to
                    // "t_ENUM_none" hides its button. This code only ever collapses the button and
                    // never makes it visible again.
                    if (App_LocalizationProvider.GetLocalizationKeyFromCurrentLanguage(selectedOption) == "t_ENUM_none") settingsVM.SlotAButtonVisibility = Visibility.Collapsed;
                }
                else if (dP.GetIdentification() == "#slot_b:")
                {
                    if (App_LocalizationProvider.GetLocalizationKeyFromCurrentLanguage(selectedOption) == "t_ENUM_none") settingsVM.SlotBButtonVisibility = Visibility.Collapsed;
                }
                return vm;
            }
            /// <summary>
            /// Slider builder for this page, using the raw device bounds and value with no page
            /// conversion.
            /// </summary>
            private static App_SettingWithScollbar_ViewModel CreateNumberViewModel(DeviceProperty dP, SmartObserverPlus_NewSettingsPage_ViewModel settingsVM)
            {
                double intDoubleMin = 0;
                double intDoubleMax = 0;
                double intDoubleValue = 0;
                int min = 0;
                int max = 0;
                int value = 0;

                Type type = dP.GetValueType();
                if (type == typeof(int))
                {
                    dP.TryGetMinMaxMergedValues(out min, out max);
                    dP.GetValue(out value);

                    var vm = new App_SettingWithScollbar_ViewModel
                    {
                        Id = dP.GetIdentification(),
                        IsSnow = false,
                        NameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()),
                        DescKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetDescription()),
                        Min = min,
                        Max = max,
                        Value = value,
                        ButtonVisibility = Visibility.Collapsed,
                        Background = settingsVM.BackgroundBrush,
                    };
                    vm.Name = App_LocalizationProvider.GetLocalizedString(vm.NameKey);
                    vm.Description = App_LocalizationProvider.GetLocalizedString(vm.DescKey);
                    vm.MinText = vm.Min.ToString();
                    vm.MaxText = vm.Max.ToString();
                    // Convert.ToInt32 rounds a fractional Value before display: 3.5 gives 4 and
                    // 4.5 gives 4.
                    vm.ValueText = Convert.ToInt32(vm.Value).ToString();

                    vm.MouseDownCommand = new RelayCommand(_ => settingsVM.MouseDown(vm));
                    vm.SetValueCommand = new RelayCommand(_ => settingsVM.SetScrollbarValue(vm, dP, vm.Value));
                    return vm;
                }
                else if (type == typeof(double))
                {
                    dP.TryGetMinMaxMergedValues(out intDoubleMin, out intDoubleMax);
                    dP.GetValue(out intDoubleValue);

                    var vm = new App_SettingWithScollbar_ViewModel
                    {
                        Id = dP.GetIdentification(),
                        NameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()),
                        DescKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetDescription()),
                        Min = intDoubleMin,
                        Max = intDoubleMax,
                        Value = intDoubleValue,
                        ButtonVisibility = Visibility.Collapsed,
                        Background = settingsVM.BackgroundBrush,
                    };
                    vm.Name = App_LocalizationProvider.GetLocalizedString(vm.NameKey);
                    vm.Description = App_LocalizationProvider.GetLocalizedString(vm.DescKey);

                    vm.MouseDownCommand = new RelayCommand(_ => settingsVM.MouseDown(vm));
                    vm.SetValueCommand = new RelayCommand(_ => settingsVM.SetScrollbarValue(vm, dP, vm.Value));
                    return vm;
                }
                return null;
            }
            /// <summary>
            /// Textbox builder for this page. The row's name is derived from the property's value
            /// by the page instead of being localized from the property name, and the row is shown
            /// in bold.
            /// </summary>
            private static App_SettingWithTextbox_ViewModel CreateInputViewModel(DeviceProperty dP, SmartObserverPlus_NewSettingsPage_ViewModel settingsVM)
            {
                string textValue = dP.GetValueString();
                // GetName receives the raw value before GetValueText converts it below, so the
                // name is derived from the device string, not from the display text.
                string textValueName = settingsVM.GetName(dP, textValue);
                string unit = settingsVM.GetUnit(dP.GetIdentification());
                Visibility unitVisibility = settingsVM.GetVisibility(dP.GetIdentification());
                double width = settingsVM.GetWidth(dP.GetIdentification());
                // Read-only state is chosen per property id by the page, unlike the other pages,
                // where textbox rows are always editable.
                bool isReadOnly = settingsVM.GetIsReadOnly(dP.GetIdentification());
                // Only after the name has been derived does the text take its display form. Moving
                // this line above GetName would change what GetName receives.
                textValue = settingsVM.GetValueText(dP.GetIdentification(), textValue);
                // Name is set here from the page, and NameKey is still stored but not used to
                // localize the name.
                var vm = new App_SettingWithTextbox_ViewModel
                {
                    Id = dP.GetIdentification(),
                    NameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()),
                    DescKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetDescription()),
                    Name = textValueName,
                    Text = textValue,
                    Unit = unit,
                    Width = width,
                    UnitVisibility = unitVisibility,
                    ButtonVisibility = Visibility.Collapsed,
                    Background = settingsVM.BackgroundBrush,
                    IsReadOnly = isReadOnly,
                    FontWeight = FontWeights.Bold,
                };

                // Only the description is localized, because the name was already supplied by the
                // page.
                vm.Description = App_LocalizationProvider.GetLocalizedString(vm.DescKey);

                vm.MouseDownCommand = new RelayCommand(_ => settingsVM.MouseDown(vm));
                vm.SetValueCommand = new RelayCommand(_ => settingsVM.SetTextBoxValue(vm, dP, vm.Text));
                return vm;
            }
            /// <summary>
            /// Builds the system-time row. Its text is the page's formatted time, and its button
            /// runs the page's SetTime action.
            /// </summary>
            private static App_SettingWithSystemTime_ViewModel CreateSysTimeViewModel(DeviceProperty dP, SmartObserverPlus_NewSettingsPage_ViewModel settingsVM)
            {
                // The raw value string is formatted by the page before any other use, so
                // everything below sees the display form of the time.
                string textValue = settingsVM.FormatTime(dP.GetValueString());
                // Unlike the textbox path, GetName here receives the already formatted time, not
                // the raw device string.
                string textValueName = settingsVM.GetName(dP, textValue);
                double width = settingsVM.GetWidth(dP.GetIdentification());
                bool isReadOnly = settingsVM.GetIsReadOnly(dP.GetIdentification());

                // This is the only row in the factory built with ButtonVisibility Visible. It has
                // no SetValueCommand, so the time is changed only through the button.
                var vm = new App_SettingWithSystemTime_ViewModel
                {
                    Id = dP.GetIdentification(),
                    NameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()),
                    DescKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetDescription()),
                    Name = textValueName,
                    Text = textValue,
                    ButtonVisibility = Visibility.Visible,
                    Background = settingsVM.BackgroundBrush,
                    FontWeight = FontWeights.Normal,
                };

                vm.Description = App_LocalizationProvider.GetLocalizedString(vm.DescKey);

                vm.MouseDownCommand = new RelayCommand(_ => settingsVM.MouseDown(vm));
                // SetTime takes no arguments, so the command does not tell the page which row or
                // property was used.
                vm.SetTimeCommand = new RelayCommand(_ => settingsVM.SetTime());

                return vm;
            }
    }
}

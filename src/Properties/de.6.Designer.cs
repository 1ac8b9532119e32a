namespace TalveVio.Properties {
    internal partial class de {
        
        internal static string t_water_level_outside_bounds {
            get {
                return ResourceManager.GetString("t_water_level_outside_bounds", resourceCulture);
            }
        }
        
        internal static string t_wave_height_avg_series_title {
            get {
                return ResourceManager.GetString("t_wave_height_avg_series_title", resourceCulture);
            }
        }
        
        internal static string t_wave_height_help {
            get {
                return ResourceManager.GetString("t_wave_height_help", resourceCulture);
            }
        }
        
        internal static string t_wave_height_spectral_series_title {
            get {
                return ResourceManager.GetString("t_wave_height_spectral_series_title", resourceCulture);
            }
        }
        
        internal static string t_wave_height_std_dev_series_title {
            get {
                return ResourceManager.GetString("t_wave_height_std_dev_series_title", resourceCulture);
            }
        }
        
        internal static string t_wave_params_graph_title {
            get {
                return ResourceManager.GetString("t_wave_params_graph_title", resourceCulture);
            }
        }
        
        internal static string t_wave_params_tab {
            get {
                return ResourceManager.GetString("t_wave_params_tab", resourceCulture);
            }
        }
        
        internal static string t_wave_period_spectrum_series_title {
            get {
                return ResourceManager.GetString("t_wave_period_spectrum_series_title", resourceCulture);
            }
        }
        
        internal static string t_wave_period_time_series_title {
            get {
                return ResourceManager.GetString("t_wave_period_time_series_title", resourceCulture);
            }
        }
        
        internal static string t_wave_periods_graph_title {
            get {
                return ResourceManager.GetString("t_wave_periods_graph_title", resourceCulture);
            }
        }
        
        internal static string t_wl_420_max_desc {
            get {
                return ResourceManager.GetString("t_wl_420_max_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_420_max_name {
            get {
                return ResourceManager.GetString("t_wl_420_max_name", resourceCulture);
            }
        }
        
        internal static string t_wl_420_min_desc {
            get {
                return ResourceManager.GetString("t_wl_420_min_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_420_min_name {
            get {
                return ResourceManager.GetString("t_wl_420_min_name", resourceCulture);
            }
        }
        
        internal static string t_wl_420_output_desc {
            get {
                return ResourceManager.GetString("t_wl_420_output_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_420_output_name {
            get {
                return ResourceManager.GetString("t_wl_420_output_name", resourceCulture);
            }
        }
        
        internal static string t_wl_amplitude_thresh_desc {
            get {
                return ResourceManager.GetString("t_wl_amplitude_thresh_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_amplitude_thresh_name {
            get {
                return ResourceManager.GetString("t_wl_amplitude_thresh_name", resourceCulture);
            }
        }
        
        internal static string t_wl_area_desc {
            get {
                return ResourceManager.GetString("t_wl_area_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_area_name {
            get {
                return ResourceManager.GetString("t_wl_area_name", resourceCulture);
            }
        }
        
        internal static string t_wl_area_unit_desc {
            get {
                return ResourceManager.GetString("t_wl_area_unit_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_area_unit_name {
            get {
                return ResourceManager.GetString("t_wl_area_unit_name", resourceCulture);
            }
        }
        
        internal static string t_wl_average_distance_desc {
            get {
                return ResourceManager.GetString("t_wl_average_distance_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_average_distance_name {
            get {
                return ResourceManager.GetString("t_wl_average_distance_name", resourceCulture);
            }
        }
        
        internal static string t_wl_average_level_desc {
            get {
                return ResourceManager.GetString("t_wl_average_level_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_average_level_desc2 {
            get {
                return ResourceManager.GetString("t_wl_average_level_desc2", resourceCulture);
            }
        }
        
        internal static string t_wl_average_level_name {
            get {
                return ResourceManager.GetString("t_wl_average_level_name", resourceCulture);
            }
        }
        
        internal static string t_wl_average_velocity_desc {
            get {
                return ResourceManager.GetString("t_wl_average_velocity_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_average_velocity_desc2 {
            get {
                return ResourceManager.GetString("t_wl_average_velocity_desc2", resourceCulture);
            }
        }
        
        internal static string t_wl_average_velocity_name {
            get {
                return ResourceManager.GetString("t_wl_average_velocity_name", resourceCulture);
            }
        }
        
        internal static string t_wl_average_velocity_snr_desc {
            get {
                return ResourceManager.GetString("t_wl_average_velocity_snr_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_average_velocity_snr_name {
            get {
                return ResourceManager.GetString("t_wl_average_velocity_snr_name", resourceCulture);
            }
        }
        
        internal static string t_wl_baud_rate_desc {
            get {
                return ResourceManager.GetString("t_wl_baud_rate_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_baud_rate_name {
            get {
                return ResourceManager.GetString("t_wl_baud_rate_name", resourceCulture);
            }
        }
        
        internal static string t_wl_below_min_trehs_vel_desc {
            get {
                return ResourceManager.GetString("t_wl_below_min_trehs_vel_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_below_min_trehs_vel_name {
            get {
                return ResourceManager.GetString("t_wl_below_min_trehs_vel_name", resourceCulture);
            }
        }
        
        internal static string t_wl_connect_success {
            get {
                return ResourceManager.GetString("t_wl_connect_success", resourceCulture);
            }
        }
        
        internal static string t_wl_current_distance_desc {
            get {
                return ResourceManager.GetString("t_wl_current_distance_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_current_distance_name {
            get {
                return ResourceManager.GetString("t_wl_current_distance_name", resourceCulture);
            }
        }
        
        internal static string t_wl_current_level_desc {
            get {
                return ResourceManager.GetString("t_wl_current_level_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_current_level_desc2 {
            get {
                return ResourceManager.GetString("t_wl_current_level_desc2", resourceCulture);
            }
        }
        
        internal static string t_wl_current_level_name {
            get {
                return ResourceManager.GetString("t_wl_current_level_name", resourceCulture);
            }
        }
        
        internal static string t_wl_current_velocity_desc {
            get {
                return ResourceManager.GetString("t_wl_current_velocity_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_current_velocity_desc2 {
            get {
                return ResourceManager.GetString("t_wl_current_velocity_desc2", resourceCulture);
            }
        }
        
        internal static string t_wl_current_velocity_name {
            get {
                return ResourceManager.GetString("t_wl_current_velocity_name", resourceCulture);
            }
        }
        
        internal static string t_wl_current_velocity_snr_desc {
            get {
                return ResourceManager.GetString("t_wl_current_velocity_snr_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_current_velocity_snr_name {
            get {
                return ResourceManager.GetString("t_wl_current_velocity_snr_name", resourceCulture);
            }
        }
        
        internal static string t_wl_device_id_desc {
            get {
                return ResourceManager.GetString("t_wl_device_id_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_device_id_name {
            get {
                return ResourceManager.GetString("t_wl_device_id_name", resourceCulture);
            }
        }
        
        internal static string t_wl_device_temp_desc {
            get {
                return ResourceManager.GetString("t_wl_device_temp_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_device_temp_name {
            get {
                return ResourceManager.GetString("t_wl_device_temp_name", resourceCulture);
            }
        }
        
        internal static string t_wl_device_type_desc {
            get {
                return ResourceManager.GetString("t_wl_device_type_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_device_type_name {
            get {
                return ResourceManager.GetString("t_wl_device_type_name", resourceCulture);
            }
        }
        
        internal static string t_wl_dfp_desc {
            get {
                return ResourceManager.GetString("t_wl_dfp_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_dfp_level_snr_thresh_desc {
            get {
                return ResourceManager.GetString("t_wl_dfp_level_snr_thresh_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_dfp_level_snr_thresh_name {
            get {
                return ResourceManager.GetString("t_wl_dfp_level_snr_thresh_name", resourceCulture);
            }
        }
        
        internal static string t_wl_dfp_name {
            get {
                return ResourceManager.GetString("t_wl_dfp_name", resourceCulture);
            }
        }
        
        internal static string t_wl_dfp_velocity_snr_thresh_desc {
            get {
                return ResourceManager.GetString("t_wl_dfp_velocity_snr_thresh_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_dfp_velocity_snr_thresh_name {
            get {
                return ResourceManager.GetString("t_wl_dfp_velocity_snr_thresh_name", resourceCulture);
            }
        }
        
        internal static string t_wl_direction_filter_desc {
            get {
                return ResourceManager.GetString("t_wl_direction_filter_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_direction_filter_name {
            get {
                return ResourceManager.GetString("t_wl_direction_filter_name", resourceCulture);
            }
        }
        
        internal static string t_wl_discharge_desc {
            get {
                return ResourceManager.GetString("t_wl_discharge_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_discharge_name {
            get {
                return ResourceManager.GetString("t_wl_discharge_name", resourceCulture);
            }
        }
        
        internal static string t_wl_discharge_unit_desc {
            get {
                return ResourceManager.GetString("t_wl_discharge_unit_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_discharge_unit_name {
            get {
                return ResourceManager.GetString("t_wl_discharge_unit_name", resourceCulture);
            }
        }
        
        internal static string t_wl_extra_fast_desc {
            get {
                return ResourceManager.GetString("t_wl_extra_fast_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_extra_fast_name {
            get {
                return ResourceManager.GetString("t_wl_extra_fast_name", resourceCulture);
            }
        }
        
        internal static string t_wl_filter_len_desc {
            get {
                return ResourceManager.GetString("t_wl_filter_len_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_filter_len_name {
            get {
                return ResourceManager.GetString("t_wl_filter_len_name", resourceCulture);
            }
        }
        
        internal static string t_wl_firmware_desc {
            get {
                return ResourceManager.GetString("t_wl_firmware_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_firmware_name {
            get {
                return ResourceManager.GetString("t_wl_firmware_name", resourceCulture);
            }
        }
        
        internal static string t_wl_flow_direction_desc {
            get {
                return ResourceManager.GetString("t_wl_flow_direction_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_flow_direction_name {
            get {
                return ResourceManager.GetString("t_wl_flow_direction_name", resourceCulture);
            }
        }
        
        internal static string t_wl_fw_not_valid {
            get {
                return ResourceManager.GetString("t_wl_fw_not_valid", resourceCulture);
            }
        }
        
        internal static string t_wl_glzima_desc {
            get {
                return ResourceManager.GetString("t_wl_glzima_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_glzima_name {
            get {
                return ResourceManager.GetString("t_wl_glzima_name", resourceCulture);
            }
        }
        
        internal static string t_wl_iir_constant_desc {
            get {
                return ResourceManager.GetString("t_wl_iir_constant_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_iir_constant_desc2 {
            get {
                return ResourceManager.GetString("t_wl_iir_constant_desc2", resourceCulture);
            }
        }
        
        internal static string t_wl_iir_constant_name {
            get {
                return ResourceManager.GetString("t_wl_iir_constant_name", resourceCulture);
            }
        }
        
        internal static string t_wl_level_and_flow_meter {
            get {
                return ResourceManager.GetString("t_wl_level_and_flow_meter", resourceCulture);
            }
        }
        
        internal static string t_wl_level_unit_desc {
            get {
                return ResourceManager.GetString("t_wl_level_unit_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_level_unit_name {
            get {
                return ResourceManager.GetString("t_wl_level_unit_name", resourceCulture);
            }
        }
        
        internal static string t_wl_lvl_420_max_desc {
            get {
                return ResourceManager.GetString("t_wl_lvl_420_max_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_lvl_420_max_name {
            get {
                return ResourceManager.GetString("t_wl_lvl_420_max_name", resourceCulture);
            }
        }
        
        internal static string t_wl_lvl_420_min_desc {
            get {
                return ResourceManager.GetString("t_wl_lvl_420_min_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_lvl_420_min_name {
            get {
                return ResourceManager.GetString("t_wl_lvl_420_min_name", resourceCulture);
            }
        }
        
        internal static string t_wl_lvl_active_zone_max_desc {
            get {
                return ResourceManager.GetString("t_wl_lvl_active_zone_max_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_lvl_active_zone_max_name {
            get {
                return ResourceManager.GetString("t_wl_lvl_active_zone_max_name", resourceCulture);
            }
        }
        
        internal static string t_wl_lvl_active_zone_min_desc {
            get {
                return ResourceManager.GetString("t_wl_lvl_active_zone_min_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_lvl_active_zone_min_name {
            get {
                return ResourceManager.GetString("t_wl_lvl_active_zone_min_name", resourceCulture);
            }
        }
        
        internal static string t_wl_lvl_filter_len_desc {
            get {
                return ResourceManager.GetString("t_wl_lvl_filter_len_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_lvl_filter_len_name {
            get {
                return ResourceManager.GetString("t_wl_lvl_filter_len_name", resourceCulture);
            }
        }
        
        internal static string t_wl_lvl_filter_type_desc {
            get {
                return ResourceManager.GetString("t_wl_lvl_filter_type_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_lvl_filter_type_desc2 {
            get {
                return ResourceManager.GetString("t_wl_lvl_filter_type_desc2", resourceCulture);
            }
        }
        
        internal static string t_wl_lvl_filter_type_name {
            get {
                return ResourceManager.GetString("t_wl_lvl_filter_type_name", resourceCulture);
            }
        }
        
        internal static string t_wl_lvl_sensor_height_desc {
            get {
                return ResourceManager.GetString("t_wl_lvl_sensor_height_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_lvl_sensor_height_name {
            get {
                return ResourceManager.GetString("t_wl_lvl_sensor_height_name", resourceCulture);
            }
        }
        
        internal static string t_wl_lvl_snr_desc {
            get {
                return ResourceManager.GetString("t_wl_lvl_snr_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_lvl_snr_name {
            get {
                return ResourceManager.GetString("t_wl_lvl_snr_name", resourceCulture);
            }
        }
        
        internal static string t_wl_main_output_val_desc {
            get {
                return ResourceManager.GetString("t_wl_main_output_val_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_main_output_val_name {
            get {
                return ResourceManager.GetString("t_wl_main_output_val_name", resourceCulture);
            }
        }
        
        internal static string t_wl_max_dfp_level_desc {
            get {
                return ResourceManager.GetString("t_wl_max_dfp_level_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_max_dfp_level_name {
            get {
                return ResourceManager.GetString("t_wl_max_dfp_level_name", resourceCulture);
            }
        }
        
        internal static string t_wl_min_dfp_level_desc {
            get {
                return ResourceManager.GetString("t_wl_min_dfp_level_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_min_dfp_level_name {
            get {
                return ResourceManager.GetString("t_wl_min_dfp_level_name", resourceCulture);
            }
        }
        
        internal static string t_wl_modbus_settings_desc {
            get {
                return ResourceManager.GetString("t_wl_modbus_settings_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_modbus_settings_name {
            get {
                return ResourceManager.GetString("t_wl_modbus_settings_name", resourceCulture);
            }
        }
        
        internal static string t_wl_peak_detector_desc {
            get {
                return ResourceManager.GetString("t_wl_peak_detector_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_peak_detector_name {
            get {
                return ResourceManager.GetString("t_wl_peak_detector_name", resourceCulture);
            }
        }
        
        internal static string t_wl_peak_width_desc {
            get {
                return ResourceManager.GetString("t_wl_peak_width_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_peak_width_name {
            get {
                return ResourceManager.GetString("t_wl_peak_width_name", resourceCulture);
            }
        }
        
        internal static string t_wl_pga_gain_desc {
            get {
                return ResourceManager.GetString("t_wl_pga_gain_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_pga_gain_name {
            get {
                return ResourceManager.GetString("t_wl_pga_gain_name", resourceCulture);
            }
        }
        
        internal static string t_wl_pga_sensitivity_desc {
            get {
                return ResourceManager.GetString("t_wl_pga_sensitivity_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_pga_sensitivity_name {
            get {
                return ResourceManager.GetString("t_wl_pga_sensitivity_name", resourceCulture);
            }
        }
        
        internal static string t_wl_power_management_desc {
            get {
                return ResourceManager.GetString("t_wl_power_management_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_power_management_name {
            get {
                return ResourceManager.GetString("t_wl_power_management_name", resourceCulture);
            }
        }
        
        internal static string t_wl_qos_angle_desc {
            get {
                return ResourceManager.GetString("t_wl_qos_angle_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_qos_angle_name {
            get {
                return ResourceManager.GetString("t_wl_qos_angle_name", resourceCulture);
            }
        }
        
        internal static string t_wl_qos_signal_desc {
            get {
                return ResourceManager.GetString("t_wl_qos_signal_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_qos_signal_name {
            get {
                return ResourceManager.GetString("t_wl_qos_signal_name", resourceCulture);
            }
        }
        
        internal static string t_wl_ratio_desc {
            get {
                return ResourceManager.GetString("t_wl_ratio_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_ratio_filter_desc {
            get {
                return ResourceManager.GetString("t_wl_ratio_filter_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_ratio_filter_name {
            get {
                return ResourceManager.GetString("t_wl_ratio_filter_name", resourceCulture);
            }
        }
        
        internal static string t_wl_ratio_name {
            get {
                return ResourceManager.GetString("t_wl_ratio_name", resourceCulture);
            }
        }
        
        internal static string t_wl_rs232_protocol_desc {
            get {
                return ResourceManager.GetString("t_wl_rs232_protocol_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_rs232_protocol_name {
            get {
                return ResourceManager.GetString("t_wl_rs232_protocol_name", resourceCulture);
            }
        }
        
        internal static string t_wl_rs485_protocol_desc {
            get {
                return ResourceManager.GetString("t_wl_rs485_protocol_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_rs485_protocol_desc2 {
            get {
                return ResourceManager.GetString("t_wl_rs485_protocol_desc2", resourceCulture);
            }
        }
        
        internal static string t_wl_rs485_protocol_name {
            get {
                return ResourceManager.GetString("t_wl_rs485_protocol_name", resourceCulture);
            }
        }
        
        internal static string t_wl_second_420_max_desc {
            get {
                return ResourceManager.GetString("t_wl_second_420_max_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_second_420_max_name {
            get {
                return ResourceManager.GetString("t_wl_second_420_max_name", resourceCulture);
            }
        }
        
        internal static string t_wl_second_420_min_desc {
            get {
                return ResourceManager.GetString("t_wl_second_420_min_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_second_420_min_name {
            get {
                return ResourceManager.GetString("t_wl_second_420_min_name", resourceCulture);
            }
        }
        
        internal static string t_wl_second_420_output_desc {
            get {
                return ResourceManager.GetString("t_wl_second_420_output_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_second_420_output_name {
            get {
                return ResourceManager.GetString("t_wl_second_420_output_name", resourceCulture);
            }
        }
        
        internal static string t_wl_sensitivity_level_desc {
            get {
                return ResourceManager.GetString("t_wl_sensitivity_level_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_sensitivity_level_name {
            get {
                return ResourceManager.GetString("t_wl_sensitivity_level_name", resourceCulture);
            }
        }
        
        internal static string t_wl_serial_number_desc {
            get {
                return ResourceManager.GetString("t_wl_serial_number_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_serial_number_name {
            get {
                return ResourceManager.GetString("t_wl_serial_number_name", resourceCulture);
            }
        }
        
        internal static string t_wl_signal_level_desc {
            get {
                return ResourceManager.GetString("t_wl_signal_level_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_signal_level_name {
            get {
                return ResourceManager.GetString("t_wl_signal_level_name", resourceCulture);
            }
        }
        
        internal static string t_wl_snr_thresh_desc {
            get {
                return ResourceManager.GetString("t_wl_snr_thresh_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_snr_thresh_name {
            get {
                return ResourceManager.GetString("t_wl_snr_thresh_name", resourceCulture);
            }
        }
        
        internal static string t_wl_staff_gauge_desc {
            get {
                return ResourceManager.GetString("t_wl_staff_gauge_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_staff_gauge_name {
            get {
                return ResourceManager.GetString("t_wl_staff_gauge_name", resourceCulture);
            }
        }
        
        internal static string t_wl_std_dev_desc {
            get {
                return ResourceManager.GetString("t_wl_std_dev_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_std_dev_name {
            get {
                return ResourceManager.GetString("t_wl_std_dev_name", resourceCulture);
            }
        }
        
        internal static string t_wl_tilt_angle_desc {
            get {
                return ResourceManager.GetString("t_wl_tilt_angle_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_tilt_angle_name {
            get {
                return ResourceManager.GetString("t_wl_tilt_angle_name", resourceCulture);
            }
        }
        
        internal static string t_wl_total_volume_active_time_desc {
            get {
                return ResourceManager.GetString("t_wl_total_volume_active_time_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_total_volume_active_time_name {
            get {
                return ResourceManager.GetString("t_wl_total_volume_active_time_name", resourceCulture);
            }
        }
        
        internal static string t_wl_total_volume_desc {
            get {
                return ResourceManager.GetString("t_wl_total_volume_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_total_volume_name {
            get {
                return ResourceManager.GetString("t_wl_total_volume_name", resourceCulture);
            }
        }
        
        internal static string t_wl_totalizer_calc_desc {
            get {
                return ResourceManager.GetString("t_wl_totalizer_calc_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_totalizer_calc_name {
            get {
                return ResourceManager.GetString("t_wl_totalizer_calc_name", resourceCulture);
            }
        }
        
        internal static string t_wl_totalizer_hard_save_desc {
            get {
                return ResourceManager.GetString("t_wl_totalizer_hard_save_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_totalizer_hard_save_name {
            get {
                return ResourceManager.GetString("t_wl_totalizer_hard_save_name", resourceCulture);
            }
        }
        
        internal static string t_wl_totalizer_unit_desc {
            get {
                return ResourceManager.GetString("t_wl_totalizer_unit_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_totalizer_unit_name {
            get {
                return ResourceManager.GetString("t_wl_totalizer_unit_name", resourceCulture);
            }
        }
        
        internal static string t_wl_velocity_max_desc {
            get {
                return ResourceManager.GetString("t_wl_velocity_max_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_velocity_max_name {
            get {
                return ResourceManager.GetString("t_wl_velocity_max_name", resourceCulture);
            }
        }
        
        internal static string t_wl_velocity_min_desc {
            get {
                return ResourceManager.GetString("t_wl_velocity_min_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_velocity_min_name {
            get {
                return ResourceManager.GetString("t_wl_velocity_min_name", resourceCulture);
            }
        }
        
        internal static string t_wl_velocity_unit_desc {
            get {
                return ResourceManager.GetString("t_wl_velocity_unit_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_velocity_unit_name {
            get {
                return ResourceManager.GetString("t_wl_velocity_unit_name", resourceCulture);
            }
        }
        
        internal static string t_wl_warm_up_time_desc {
            get {
                return ResourceManager.GetString("t_wl_warm_up_time_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_warm_up_time_name {
            get {
                return ResourceManager.GetString("t_wl_warm_up_time_name", resourceCulture);
            }
        }
        
        internal static string t_wl_x_tilt_angle_desc {
            get {
                return ResourceManager.GetString("t_wl_x_tilt_angle_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_x_tilt_angle_name {
            get {
                return ResourceManager.GetString("t_wl_x_tilt_angle_name", resourceCulture);
            }
        }
        
        internal static string t_wl_y_tilt_angle_desc {
            get {
                return ResourceManager.GetString("t_wl_y_tilt_angle_desc", resourceCulture);
            }
        }
        
        internal static string t_wl_y_tilt_angle_name {
            get {
                return ResourceManager.GetString("t_wl_y_tilt_angle_name", resourceCulture);
            }
        }
        
        internal static string t_writing_modbus_not_finished {
            get {
                return ResourceManager.GetString("t_writing_modbus_not_finished", resourceCulture);
            }
        }
        
        internal static string t_writing_modbus_not_finished2 {
            get {
                return ResourceManager.GetString("t_writing_modbus_not_finished2", resourceCulture);
            }
        }
        
        internal static string t_writing_to_file {
            get {
                return ResourceManager.GetString("t_writing_to_file", resourceCulture);
            }
        }
        
        internal static string t_wrong_input_format {
            get {
                return ResourceManager.GetString("t_wrong_input_format", resourceCulture);
            }
        }
        
        internal static string t_wrong_input_format_warning {
            get {
                return ResourceManager.GetString("t_wrong_input_format_warning", resourceCulture);
            }
        }
        
        internal static string t_x_angle_help {
            get {
                return ResourceManager.GetString("t_x_angle_help", resourceCulture);
            }
        }
        
        internal static string t_x_axis_num_points {
            get {
                return ResourceManager.GetString("t_x_axis_num_points", resourceCulture);
            }
        }
        
        internal static string t_x_min_must_be_zero {
            get {
                return ResourceManager.GetString("t_x_min_must_be_zero", resourceCulture);
            }
        }
        
        internal static string t_x_offset_outside_bounds {
            get {
                return ResourceManager.GetString("t_x_offset_outside_bounds", resourceCulture);
            }
        }
        
        internal static string t_y_angle_help {
            get {
                return ResourceManager.GetString("t_y_angle_help", resourceCulture);
            }
        }
        
        internal static string t_y_axis_num_points {
            get {
                return ResourceManager.GetString("t_y_axis_num_points", resourceCulture);
            }
        }
        
        internal static string t_y_offset_outside_bounds {
            get {
                return ResourceManager.GetString("t_y_offset_outside_bounds", resourceCulture);
            }
        }
        
        internal static string t_yes {
            get {
                return ResourceManager.GetString("t_yes", resourceCulture);
            }
        }
        
        internal static string t_zip_with_database_confirm {
            get {
                return ResourceManager.GetString("t_zip_with_database_confirm", resourceCulture);
            }
        }
        
        internal static string t_zoom_finished {
            get {
                return ResourceManager.GetString("t_zoom_finished", resourceCulture);
            }
        }
        
        internal static string t_zoom_in_progress {
            get {
                return ResourceManager.GetString("t_zoom_in_progress", resourceCulture);
            }
        }
        
        internal static string t_zoom_in_progress_capital {
            get {
                return ResourceManager.GetString("t_zoom_in_progress_capital", resourceCulture);
            }
        }
        
        internal static string t_zoom_in_progress_wait {
            get {
                return ResourceManager.GetString("t_zoom_in_progress_wait", resourceCulture);
            }
        }
        
        internal static string t_zoom_in_progress2 {
            get {
                return ResourceManager.GetString("t_zoom_in_progress2", resourceCulture);
            }
        }
        
        internal static string t_zoom_or_focus_not_changed {
            get {
                return ResourceManager.GetString("t_zoom_or_focus_not_changed", resourceCulture);
            }
        }
        
        internal static string t_zoom_position {
            get {
                return ResourceManager.GetString("t_zoom_position", resourceCulture);
            }
        }
    }
}

namespace TalveVio.Properties {
    using System.Resources;
    using System.Runtime.CompilerServices;


    internal partial class de {
        
        internal static string t_lx_wa3_1_desc {
            get {
                return ResourceManager.GetString("t_lx_wa3_1_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa3_10_desc {
            get {
                return ResourceManager.GetString("t_lx_wa3_10_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_wa3_2_desc {
            get {
                return ResourceManager.GetString("t_lx_wa3_2_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_wa3_3_desc {
            get {
                return ResourceManager.GetString("t_lx_wa3_3_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa3_4_desc {
            get {
                return ResourceManager.GetString("t_lx_wa3_4_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa3_5_desc {
            get {
                return ResourceManager.GetString("t_lx_wa3_5_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa3_6_desc {
            get {
                return ResourceManager.GetString("t_lx_wa3_6_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa3_7_desc {
            get {
                return ResourceManager.GetString("t_lx_wa3_7_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa3_8_desc {
            get {
                return ResourceManager.GetString("t_lx_wa3_8_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa3_9_desc {
            get {
                return ResourceManager.GetString("t_lx_wa3_9_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa4_1_desc {
            get {
                return ResourceManager.GetString("t_lx_wa4_1_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa4_2_desc {
            get {
                return ResourceManager.GetString("t_lx_wa4_2_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa4_3_desc {
            get {
                return ResourceManager.GetString("t_lx_wa4_3_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa4_4_desc {
            get {
                return ResourceManager.GetString("t_lx_wa4_4_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa4_5_desc {
            get {
                return ResourceManager.GetString("t_lx_wa4_5_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa4_6_desc {
            get {
                return ResourceManager.GetString("t_lx_wa4_6_desc", resourceCulture);
            }
        }

        internal static string t_lx_wave_analysis_len_desc {
            get {
                return ResourceManager.GetString("t_lx_wave_analysis_len_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_wave_analysis_len_name {
            get {
                return ResourceManager.GetString("t_lx_wave_analysis_len_name", resourceCulture);
            }
        }
        

        internal static string t_lx_wave_height_avg_desc {
            get {
                return ResourceManager.GetString("t_lx_wave_height_avg_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_wave_height_avg_name {
            get {
                return ResourceManager.GetString("t_lx_wave_height_avg_name", resourceCulture);
            }
        }
        

        internal static string t_lx_wave_height_desc {
            get {
                return ResourceManager.GetString("t_lx_wave_height_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_wave_height_name {
            get {
                return ResourceManager.GetString("t_lx_wave_height_name", resourceCulture);
            }
        }
        

        internal static string t_lx_wave_height_spectral_desc {
            get {
                return ResourceManager.GetString("t_lx_wave_height_spectral_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_wave_height_spectral_name {
            get {
                return ResourceManager.GetString("t_lx_wave_height_spectral_name", resourceCulture);
            }
        }
        
        internal static string t_lx_x_tilt_angle_desc {
            get {
                return ResourceManager.GetString("t_lx_x_tilt_angle_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_x_tilt_angle_name {
            get {
                return ResourceManager.GetString("t_lx_x_tilt_angle_name", resourceCulture);
            }
        }
        

        internal static string t_lx_y_tilt_angle_desc {
            get {
                return ResourceManager.GetString("t_lx_y_tilt_angle_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_y_tilt_angle_name {
            get {
                return ResourceManager.GetString("t_lx_y_tilt_angle_name", resourceCulture);
            }
        }
        

        internal static string t_lxs_420_max_desc {
            get {
                return ResourceManager.GetString("t_lxs_420_max_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_420_max_name {
            get {
                return ResourceManager.GetString("t_lxs_420_max_name", resourceCulture);
            }
        }
        

        internal static string t_lxs_420_min_desc {
            get {
                return ResourceManager.GetString("t_lxs_420_min_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_420_min_name {
            get {
                return ResourceManager.GetString("t_lxs_420_min_name", resourceCulture);
            }
        }
        

        internal static string t_lxs_active_zone_max_desc {
            get {
                return ResourceManager.GetString("t_lxs_active_zone_max_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_active_zone_max_name {
            get {
                return ResourceManager.GetString("t_lxs_active_zone_max_name", resourceCulture);
            }
        }
        

        internal static string t_lxs_active_zone_min_desc {
            get {
                return ResourceManager.GetString("t_lxs_active_zone_min_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_active_zone_min_name {
            get {
                return ResourceManager.GetString("t_lxs_active_zone_min_name", resourceCulture);
            }
        }

        internal static string t_lxs_average_distance_desc {
            get {
                return ResourceManager.GetString("t_lxs_average_distance_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_average_distance_name {
            get {
                return ResourceManager.GetString("t_lxs_average_distance_name", resourceCulture);
            }
        }
        

        internal static string t_lxs_average_level_desc {
            get {
                return ResourceManager.GetString("t_lxs_average_level_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_average_level_name {
            get {
                return ResourceManager.GetString("t_lxs_average_level_name", resourceCulture);
            }
        }

        internal static string t_lxs_connect_success {
            get {
                return ResourceManager.GetString("t_lxs_connect_success", resourceCulture);
            }
        }

        internal static string t_lxs_continuous_calibration_desc {
            get {
                return ResourceManager.GetString("t_lxs_continuous_calibration_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_continuous_calibration_name {
            get {
                return ResourceManager.GetString("t_lxs_continuous_calibration_name", resourceCulture);
            }
        }

        internal static string t_lxs_current_distance_desc {
            get {
                return ResourceManager.GetString("t_lxs_current_distance_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_current_distance_name {
            get {
                return ResourceManager.GetString("t_lxs_current_distance_name", resourceCulture);
            }
        }
        
        internal static string t_lxs_current_level_desc {
            get {
                return ResourceManager.GetString("t_lxs_current_level_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_current_level_name {
            get {
                return ResourceManager.GetString("t_lxs_current_level_name", resourceCulture);
            }
        }
        
        internal static string t_lxs_device_range_desc {
            get {
                return ResourceManager.GetString("t_lxs_device_range_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_device_range_name {
            get {
                return ResourceManager.GetString("t_lxs_device_range_name", resourceCulture);
            }
        }
        

        internal static string t_lxs_device_temp_desc {
            get {
                return ResourceManager.GetString("t_lxs_device_temp_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_device_temp_name {
            get {
                return ResourceManager.GetString("t_lxs_device_temp_name", resourceCulture);
            }
        }
        
        internal static string t_lxs_device_type_desc {
            get {
                return ResourceManager.GetString("t_lxs_device_type_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_device_type_name {
            get {
                return ResourceManager.GetString("t_lxs_device_type_name", resourceCulture);
            }
        }
        
        internal static string t_lxs_filter_len_desc {
            get {
                return ResourceManager.GetString("t_lxs_filter_len_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_filter_len_name {
            get {
                return ResourceManager.GetString("t_lxs_filter_len_name", resourceCulture);
            }
        }
        
        internal static string t_lxs_filter_type_desc {
            get {
                return ResourceManager.GetString("t_lxs_filter_type_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_filter_type_name {
            get {
                return ResourceManager.GetString("t_lxs_filter_type_name", resourceCulture);
            }
        }
        
        internal static string t_lxs_firmware_desc {
            get {
                return ResourceManager.GetString("t_lxs_firmware_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_firmware_name {
            get {
                return ResourceManager.GetString("t_lxs_firmware_name", resourceCulture);
            }
        }
        
        internal static string t_lxs_fw_not_valid {
            get {
                return ResourceManager.GetString("t_lxs_fw_not_valid", resourceCulture);
            }
        }
        
        internal static string t_lxs_iir_constant_desc {
            get {
                return ResourceManager.GetString("t_lxs_iir_constant_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_iir_constant_desc2 {
            get {
                return ResourceManager.GetString("t_lxs_iir_constant_desc2", resourceCulture);
            }
        }
        
        internal static string t_lxs_iir_constant_name {
            get {
                return ResourceManager.GetString("t_lxs_iir_constant_name", resourceCulture);
            }
        }
        
        internal static string t_lxs_iwr_status_desc {
            get {
                return ResourceManager.GetString("t_lxs_iwr_status_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_iwr_status_name {
            get {
                return ResourceManager.GetString("t_lxs_iwr_status_name", resourceCulture);
            }
        }
        
        internal static string t_lxs_level_offset_desc {
            get {
                return ResourceManager.GetString("t_lxs_level_offset_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_level_offset_name {
            get {
                return ResourceManager.GetString("t_lxs_level_offset_name", resourceCulture);
            }
        }
        
        internal static string t_lxs_level_unit_desc {
            get {
                return ResourceManager.GetString("t_lxs_level_unit_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_level_unit_name {
            get {
                return ResourceManager.GetString("t_lxs_level_unit_name", resourceCulture);
            }
        }
        
        internal static string t_lxs_modbus_id_desc {
            get {
                return ResourceManager.GetString("t_lxs_modbus_id_desc", resourceCulture);
            }
        }

        internal static string t_lxs_modbus_id_name {
            get {
                return ResourceManager.GetString("t_lxs_modbus_id_name", resourceCulture);
            }
        }

        internal static string t_lxs_modbus_parity_desc {
            get {
                return ResourceManager.GetString("t_lxs_modbus_parity_desc", resourceCulture);
            }
        }

        internal static string t_lxs_modbus_parity_name {
            get {
                return ResourceManager.GetString("t_lxs_modbus_parity_name", resourceCulture);
            }
        }

        internal static string t_lxs_modbus_settings_desc {
            get {
                return ResourceManager.GetString("t_lxs_modbus_settings_desc", resourceCulture);
            }
        }

        internal static string t_lxs_modbus_settings_name {
            get {
                return ResourceManager.GetString("t_lxs_modbus_settings_name", resourceCulture);
            }
        }

        internal static string t_lxs_modbus_stopbits_desc {
            get {
                return ResourceManager.GetString("t_lxs_modbus_stopbits_desc", resourceCulture);
            }
        }

        internal static string t_lxs_modbus_stopbits_name {
            get {
                return ResourceManager.GetString("t_lxs_modbus_stopbits_name", resourceCulture);
            }
        }

        internal static string t_lxs_msr_freq_desc {
            get {
                return ResourceManager.GetString("t_lxs_msr_freq_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_msr_freq_name {
            get {
                return ResourceManager.GetString("t_lxs_msr_freq_name", resourceCulture);
            }
        }
        
        internal static string t_lxs_operation_mode_desc {
            get {
                return ResourceManager.GetString("t_lxs_operation_mode_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_operation_mode_name {
            get {
                return ResourceManager.GetString("t_lxs_operation_mode_name", resourceCulture);
            }
        }
        
        internal static string t_lxs_peak_detector_type_desc {
            get {
                return ResourceManager.GetString("t_lxs_peak_detector_type_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_peak_detector_type_name {
            get {
                return ResourceManager.GetString("t_lxs_peak_detector_type_name", resourceCulture);
            }
        }
        
        internal static string t_lxs_power_management_desc {
            get {
                return ResourceManager.GetString("t_lxs_power_management_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_power_management_name {
            get {
                return ResourceManager.GetString("t_lxs_power_management_name", resourceCulture);
            }
        }
        
        internal static string t_lxs_rs232_baud_rate_desc {
            get {
                return ResourceManager.GetString("t_lxs_rs232_baud_rate_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_rs232_baud_rate_name {
            get {
                return ResourceManager.GetString("t_lxs_rs232_baud_rate_name", resourceCulture);
            }
        }

        internal static string t_lxs_rs485_baud_rate_desc {
            get {
                return ResourceManager.GetString("t_lxs_rs485_baud_rate_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_rs485_baud_rate_name {
            get {
                return ResourceManager.GetString("t_lxs_rs485_baud_rate_name", resourceCulture);
            }
        }
        
        internal static string t_lxs_sdi12_id_desc {
            get {
                return ResourceManager.GetString("t_lxs_sdi12_id_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_sdi12_id_name {
            get {
                return ResourceManager.GetString("t_lxs_sdi12_id_name", resourceCulture);
            }
        }
        
        internal static string t_lxs_sensor_height_desc {
            get {
                return ResourceManager.GetString("t_lxs_sensor_height_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_sensor_height_name {
            get {
                return ResourceManager.GetString("t_lxs_sensor_height_name", resourceCulture);
            }
        }
        
        internal static string t_lxs_serial_number_desc {
            get {
                return ResourceManager.GetString("t_lxs_serial_number_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_serial_number_name {
            get {
                return ResourceManager.GetString("t_lxs_serial_number_name", resourceCulture);
            }
        }

        internal static string t_lxs_snow_detection_radar {
            get {
                return ResourceManager.GetString("t_lxs_snow_detection_radar", resourceCulture);
            }
        }
        
        internal static string t_lxs_snr_desc {
            get {
                return ResourceManager.GetString("t_lxs_snr_desc", resourceCulture);
            }
        }

        internal static string t_lxs_snr_name {
            get {
                return ResourceManager.GetString("t_lxs_snr_name", resourceCulture);
            }
        }

        internal static string t_lxs_staff_gauge_desc {
            get {
                return ResourceManager.GetString("t_lxs_staff_gauge_desc", resourceCulture);
            }
        }

        
        internal static string t_lxs_staff_gauge_name {
            get {
                return ResourceManager.GetString("t_lxs_staff_gauge_name", resourceCulture);
            }
        }
        
        internal static string t_lxs_std_dev_desc {
            get {
                return ResourceManager.GetString("t_lxs_std_dev_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_std_dev_name {
            get {
                return ResourceManager.GetString("t_lxs_std_dev_name", resourceCulture);
            }
        }
        
        internal static string t_lxs_x_tilt_angle_desc {
            get {
                return ResourceManager.GetString("t_lxs_x_tilt_angle_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_x_tilt_angle_name {
            get {
                return ResourceManager.GetString("t_lxs_x_tilt_angle_name", resourceCulture);
            }
        }
        
        internal static string t_lxs_y_tilt_angle_desc {
            get {
                return ResourceManager.GetString("t_lxs_y_tilt_angle_desc", resourceCulture);
            }
        }
        
        internal static string t_lxs_y_tilt_angle_name {
            get {
                return ResourceManager.GetString("t_lxs_y_tilt_angle_name", resourceCulture);
            }
        }

        internal static string t_max_num_of_devices {
            get {
                return ResourceManager.GetString("t_max_num_of_devices", resourceCulture);
            }
        }
        
        internal static string t_max_regions {
            get {
                return ResourceManager.GetString("t_max_regions", resourceCulture);
            }
        }
        
        internal static string t_max_vertices {
            get {
                return ResourceManager.GetString("t_max_vertices", resourceCulture);
            }
        }
        
        internal static string t_max_water_level_series_title {
            get {
                return ResourceManager.GetString("t_max_water_level_series_title", resourceCulture);
            }
        }

        internal static string t_maximum {
            get {
                return ResourceManager.GetString("t_maximum", resourceCulture);
            }
        }
                
        internal static string t_mean {
            get {
                return ResourceManager.GetString("t_mean", resourceCulture);
            }
        }
        
        internal static string t_mean_water_level_series_title {
            get {
                return ResourceManager.GetString("t_mean_water_level_series_title", resourceCulture);
            }
        }

        internal static string t_measurement {
            get {
                return ResourceManager.GetString("t_measurement", resourceCulture);
            }
        }

        internal static string t_measurement_averaging {
            get {
                return ResourceManager.GetString("t_measurement_averaging", resourceCulture);
            }
        }
        
        internal static string t_measurement_averaging_colon {
            get {
                return ResourceManager.GetString("t_measurement_averaging_colon", resourceCulture);
            }
        }
        
        internal static string t_measurement_btn {
            get {
                return ResourceManager.GetString("t_measurement_btn", resourceCulture);
            }
        }
        
        internal static string t_measurement_duration {
            get {
                return ResourceManager.GetString("t_measurement_duration", resourceCulture);
            }
        }
        
        internal static string t_measurement_duration_colon {
            get {
                return ResourceManager.GetString("t_measurement_duration_colon", resourceCulture);
            }
        }
        
        internal static string t_measurement_duration_help {
            get {
                return ResourceManager.GetString("t_measurement_duration_help", resourceCulture);
            }
        }

        internal static string t_measurement_mode {
            get {
                return ResourceManager.GetString("t_measurement_mode", resourceCulture);
            }
        }

        internal static string t_measurement_mode_colon {
            get {
                return ResourceManager.GetString("t_measurement_mode_colon", resourceCulture);
            }
        }
        
        internal static string t_measurement_name {
            get {
                return ResourceManager.GetString("t_measurement_name", resourceCulture);
            }
        }
        
        internal static string t_measurement_name_colon {
            get {
                return ResourceManager.GetString("t_measurement_name_colon", resourceCulture);
            }
        }
        
        internal static string t_measurement_properties {
            get {
                return ResourceManager.GetString("t_measurement_properties", resourceCulture);
            }
        }
        
        internal static string t_measurement_properties_updated {
            get {
                return ResourceManager.GetString("t_measurement_properties_updated", resourceCulture);
            }
        }
        
        internal static string t_measurement_type {
            get {
                return ResourceManager.GetString("t_measurement_type", resourceCulture);
            }
        }
        
        internal static string t_measurement_type_colon {
            get {
                return ResourceManager.GetString("t_measurement_type_colon", resourceCulture);
            }
        }
        
        internal static string t_measurement_unit {
            get {
                return ResourceManager.GetString("t_measurement_unit", resourceCulture);
            }
        }
        
        internal static string t_measurement_unit_colon {
            get {
                return ResourceManager.GetString("t_measurement_unit_colon", resourceCulture);
            }
        }
        
        internal static string t_measurements {
            get {
                return ResourceManager.GetString("t_measurements", resourceCulture);
            }
        }

        internal static string t_median {
            get {
                return ResourceManager.GetString("t_median", resourceCulture);
            }
        }

        internal static string t_median_water_level_series_title {
            get {
                return ResourceManager.GetString("t_median_water_level_series_title", resourceCulture);
            }
        }
        
        internal static string t_message {
            get {
                return ResourceManager.GetString("t_message", resourceCulture);
            }
        }
        
        internal static string t_message_sent {
            get {
                return ResourceManager.GetString("t_message_sent", resourceCulture);
            }
        }

        internal static string t_min_water_level_series_title {
            get {
                return ResourceManager.GetString("t_min_water_level_series_title", resourceCulture);
            }
        }

        internal static string t_modbus_address {
            get {
                return ResourceManager.GetString("t_modbus_address", resourceCulture);
            }
        }
        
        internal static string t_modbus_address_help {
            get {
                return ResourceManager.GetString("t_modbus_address_help", resourceCulture);
            }
        }
        
        internal static string t_modbus_address_occupied {
            get {
                return ResourceManager.GetString("t_modbus_address_occupied", resourceCulture);
            }
        }
        
        internal static string t_modbus_address_range {
            get {
                return ResourceManager.GetString("t_modbus_address_range", resourceCulture);
            }
        }
        
        internal static string t_modbus_address2 {
            get {
                return ResourceManager.GetString("t_modbus_address2", resourceCulture);
            }
        }
        
        internal static string t_modbus_address2_colon {
            get {
                return ResourceManager.GetString("t_modbus_address2_colon", resourceCulture);
            }
        }
        
        internal static string t_modbus_baud_rate {
            get {
                return ResourceManager.GetString("t_modbus_baud_rate", resourceCulture);
            }
        }
        
        internal static string t_modbus_baud_rate_must_be_int {
            get {
                return ResourceManager.GetString("t_modbus_baud_rate_must_be_int", resourceCulture);
            }
        }
        
        internal static string t_modbus_baudrate_help {
            get {
                return ResourceManager.GetString("t_modbus_baudrate_help", resourceCulture);
            }
        }
        
        internal static string t_modbus_data_type_help {
            get {
                return ResourceManager.GetString("t_modbus_data_type_help", resourceCulture);
            }
        }
        
        internal static string t_modbus_device_id {
            get {
                return ResourceManager.GetString("t_modbus_device_id", resourceCulture);
            }
        }
        
        internal static string t_modbus_id {
            get {
                return ResourceManager.GetString("t_modbus_id", resourceCulture);
            }
        }
        
        internal static string t_modbus_id_must_be_int {
            get {
                return ResourceManager.GetString("t_modbus_id_must_be_int", resourceCulture);
            }
        }
        
        internal static string t_modbus_id_range {
            get {
                return ResourceManager.GetString("t_modbus_id_range", resourceCulture);
            }
        }
        
        internal static string t_modbus_msr_name_help {
            get {
                return ResourceManager.GetString("t_modbus_msr_name_help", resourceCulture);
            }
        }
        
        internal static string t_modbus_msr_unit_help {
            get {
                return ResourceManager.GetString("t_modbus_msr_unit_help", resourceCulture);
            }
        }
        
        internal static string t_modbus_multiplier_help {
            get {
                return ResourceManager.GetString("t_modbus_multiplier_help", resourceCulture);
            }
        }
        
        internal static string t_modbus_offset_help {
            get {
                return ResourceManager.GetString("t_modbus_offset_help", resourceCulture);
            }
        }
        
        internal static string t_modbus_parity_help {
            get {
                return ResourceManager.GetString("t_modbus_parity_help", resourceCulture);
            }
        }
        
        internal static string t_modbus_port_help {
            get {
                return ResourceManager.GetString("t_modbus_port_help", resourceCulture);
            }
        }
        
        internal static string t_modbus_port_occupied {
            get {
                return ResourceManager.GetString("t_modbus_port_occupied", resourceCulture);
            }
        }
        
        internal static string t_modbus_reg_address_help {
            get {
                return ResourceManager.GetString("t_modbus_reg_address_help", resourceCulture);
            }
        }
        
        internal static string t_modbus_reg_type_help {
            get {
                return ResourceManager.GetString("t_modbus_reg_type_help", resourceCulture);
            }
        }
        
        internal static string t_modbus_register {
            get {
                return ResourceManager.GetString("t_modbus_register", resourceCulture);
            }
        }
        
        internal static string t_modbus_register_address {
            get {
                return ResourceManager.GetString("t_modbus_register_address", resourceCulture);
            }
        }
        
        internal static string t_modbus_settings_btn {
            get {
                return ResourceManager.GetString("t_modbus_settings_btn", resourceCulture);
            }
        }
        
        internal static string t_modbus_settings_changed {
            get {
                return ResourceManager.GetString("t_modbus_settings_changed", resourceCulture);
            }
        }
        
        internal static string t_modbus_stopbits_help {
            get {
                return ResourceManager.GetString("t_modbus_stopbits_help", resourceCulture);
            }
        }
        
        internal static string t_modbus_unit_conversion_help {
            get {
                return ResourceManager.GetString("t_modbus_unit_conversion_help", resourceCulture);
            }
        }
        
        internal static string t_modem_a {
            get {
                return ResourceManager.GetString("t_modem_a", resourceCulture);
            }
        }
        
        internal static string t_modem_b {
            get {
                return ResourceManager.GetString("t_modem_b", resourceCulture);
            }
        }
        
        internal static string t_modem_not_connected {
            get {
                return ResourceManager.GetString("t_modem_not_connected", resourceCulture);
            }
        }
        
        internal static string t_modem_signal {
            get {
                return ResourceManager.GetString("t_modem_signal", resourceCulture);
            }
        }
        
        internal static string t_modify_instrumnent_connection_help {
            get {
                return ResourceManager.GetString("t_modify_instrumnent_connection_help", resourceCulture);
            }
        }
        
        internal static string t_modify_measurement_properties_help {
            get {
                return ResourceManager.GetString("t_modify_measurement_properties_help", resourceCulture);
            }
        }
        
        internal static string t_more_discharge_params_needed {
            get {
                return ResourceManager.GetString("t_more_discharge_params_needed", resourceCulture);
            }
        }
        
        internal static string t_more_than_128_points {
            get {
                return ResourceManager.GetString("t_more_than_128_points", resourceCulture);
            }
        }
        
        internal static string t_move_focus {
            get {
                return ResourceManager.GetString("t_move_focus", resourceCulture);
            }
        }
        
        internal static string t_move_zoom {
            get {
                return ResourceManager.GetString("t_move_zoom", resourceCulture);
            }
        }
        
        internal static string t_msr_name_and_unit_warning {
            get {
                return ResourceManager.GetString("t_msr_name_and_unit_warning", resourceCulture);
            }
        }
        
        internal static string t_msrs_can_be_cleared {
            get {
                return ResourceManager.GetString("t_msrs_can_be_cleared", resourceCulture);
            }
        }
        
        internal static string t_msrs_can_be_cleared2 {
            get {
                return ResourceManager.GetString("t_msrs_can_be_cleared2", resourceCulture);
            }
        }
        
        internal static string t_msrs_corresponding_to {
            get {
                return ResourceManager.GetString("t_msrs_corresponding_to", resourceCulture);
            }
        }
        
        internal static string t_msrs_need_to_be_reset {
            get {
                return ResourceManager.GetString("t_msrs_need_to_be_reset", resourceCulture);
            }
        }
        
        internal static string t_msrs_reset {
            get {
                return ResourceManager.GetString("t_msrs_reset", resourceCulture);
            }
        }
        
        internal static string t_msrs_saved_fail {
            get {
                return ResourceManager.GetString("t_msrs_saved_fail", resourceCulture);
            }
        }
        
        internal static string t_msrs_saved_success {
            get {
                return ResourceManager.GetString("t_msrs_saved_success", resourceCulture);
            }
        }
        
        internal static string t_multiplier {
            get {
                return ResourceManager.GetString("t_multiplier", resourceCulture);
            }
        }
        
        internal static string t_multiplier_and_offset_warning {
            get {
                return ResourceManager.GetString("t_multiplier_and_offset_warning", resourceCulture);
            }
        }
        
        internal static string t_multiplier_warning {
            get {
                return ResourceManager.GetString("t_multiplier_warning", resourceCulture);
            }
        }

        internal static string t_multiplier2 {
            get {
                return ResourceManager.GetString("t_multiplier2", resourceCulture);
            }
        }
        
        internal static string t_multiplier2_colon {
            get {
                return ResourceManager.GetString("t_multiplier2_colon", resourceCulture);
            }
        }

        internal static string t_name {
            get {
                return ResourceManager.GetString("t_name", resourceCulture);
            }
        }

        internal static string t_name_last_region {
            get {
                return ResourceManager.GetString("t_name_last_region", resourceCulture);
            }
        }
        
        internal static string t_network_parameters_btn {
            get {
                return ResourceManager.GetString("t_network_parameters_btn", resourceCulture);
            }
        }
        
        internal static string t_new_device_added {
            get {
                return ResourceManager.GetString("t_new_device_added", resourceCulture);
            }
        }
        
        internal static string t_new_image_attempt_capital {
            get {
                return ResourceManager.GetString("t_new_image_attempt_capital", resourceCulture);
            }
        }
        
        internal static string t_new_save_image_attempt_capital {
            get {
                return ResourceManager.GetString("t_new_save_image_attempt_capital", resourceCulture);
            }
        }
        
        internal static string t_new_snapshot_attempt_capital {
            get {
                return ResourceManager.GetString("t_new_snapshot_attempt_capital", resourceCulture);
            }
        }

        internal static string t_next {
            get {
                return ResourceManager.GetString("t_next", resourceCulture);
            }
        }
        
        internal static string t_no {
            get {
                return ResourceManager.GetString("t_no", resourceCulture);
            }
        }
        
        internal static string t_no_com_ports_detected {
            get {
                return ResourceManager.GetString("t_no_com_ports_detected", resourceCulture);
            }
        }
        
        internal static string t_no_config_on_device {
            get {
                return ResourceManager.GetString("t_no_config_on_device", resourceCulture);
            }
        }
        
        internal static string t_no_config_on_device2 {
            get {
                return ResourceManager.GetString("t_no_config_on_device2", resourceCulture);
            }
        }
        
        internal static string t_no_confirmation {
            get {
                return ResourceManager.GetString("t_no_confirmation", resourceCulture);
            }
        }
        
        internal static string t_no_confirmation_try_again {
            get {
                return ResourceManager.GetString("t_no_confirmation_try_again", resourceCulture);
            }
        }
        
        internal static string t_no_devices_found {
            get {
                return ResourceManager.GetString("t_no_devices_found", resourceCulture);
            }
        }
        
        internal static string t_no_discharge_parameters_defined {
            get {
                return ResourceManager.GetString("t_no_discharge_parameters_defined", resourceCulture);
            }
        }
        
        internal static string t_no_image_to_save {
            get {
                return ResourceManager.GetString("t_no_image_to_save", resourceCulture);
            }
        }
        
        internal static string t_no_input_value {
            get {
                return ResourceManager.GetString("t_no_input_value", resourceCulture);
            }
        }
        
        internal static string t_no_msrs_defined_help {
            get {
                return ResourceManager.GetString("t_no_msrs_defined_help", resourceCulture);
            }
        }
        
        internal static string t_no_msrs_for_level {
            get {
                return ResourceManager.GetString("t_no_msrs_for_level", resourceCulture);
            }
        }
        
        internal static string t_no_profile_geometry_defined {
            get {
                return ResourceManager.GetString("t_no_profile_geometry_defined", resourceCulture);
            }
        }
        
        internal static string t_no_readings {
            get {
                return ResourceManager.GetString("t_no_readings", resourceCulture);
            }
        }

        internal static string t_no_response {
            get {
                return ResourceManager.GetString("t_no_response", resourceCulture);
            }
        }

        internal static string t_no_response_capital {
            get {
                return ResourceManager.GetString("t_no_response_capital", resourceCulture);
            }
        }
    }
}

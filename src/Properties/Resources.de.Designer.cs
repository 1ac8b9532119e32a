namespace TalveVio.Properties {
    internal partial class de {
        
        internal static string t_import_msrs_success {
            get {
                return ResourceManager.GetString("t_import_msrs_success", resourceCulture);
            }
        }

        internal static string t_import_new_script {
            get {
                return ResourceManager.GetString("t_import_new_script", resourceCulture);
            }
        }
        
        internal static string t_import_script {
            get {
                return ResourceManager.GetString("t_import_script", resourceCulture);
            }
        }
        
        internal static string t_imported_msrs_will_be_appended {
            get {
                return ResourceManager.GetString("t_imported_msrs_will_be_appended", resourceCulture);
            }
        }
                
        internal static string t_importing_msr {
            get {
                return ResourceManager.GetString("t_importing_msr", resourceCulture);
            }
        }
        
        internal static string t_importing_msrs_for_level {
            get {
                return ResourceManager.GetString("t_importing_msrs_for_level", resourceCulture);
            }
        }
        
        internal static string t_in {
            get {
                return ResourceManager.GetString("t_in", resourceCulture);
            }
        }

        internal static string t_incoming_velocity {
            get {
                return ResourceManager.GetString("t_incoming_velocity", resourceCulture);
            }
        }

        internal static string t_incomingH0 {
            get {
                return ResourceManager.GetString("t_incomingH0", resourceCulture);
            }
        }

        internal static string t_incomingH1 {
            get {
                return ResourceManager.GetString("t_incomingH1", resourceCulture);
            }
        }

        internal static string t_incomingH2 {
            get {
                return ResourceManager.GetString("t_incomingH2", resourceCulture);
            }
        }

        internal static string t_incomingH3 {
            get {
                return ResourceManager.GetString("t_incomingH3", resourceCulture);
            }
        }

        internal static string t_incomingH4 {
            get {
                return ResourceManager.GetString("t_incomingH4", resourceCulture);
            }
        }
        
        internal static string t_initializing {
            get {
                return ResourceManager.GetString("t_initializing", resourceCulture);
            }
        }
        
        internal static string t_input {
            get {
                return ResourceManager.GetString("t_input", resourceCulture);
            }
        }
        
        internal static string t_input_value_must_be_int {
            get {
                return ResourceManager.GetString("t_input_value_must_be_int", resourceCulture);
            }
        }
        
        internal static string t_input_voltage {
            get {
                return ResourceManager.GetString("t_input_voltage", resourceCulture);
            }
        }
        
        internal static string t_instrument {
            get {
                return ResourceManager.GetString("t_instrument", resourceCulture);
            }
        }
        
        internal static string t_instrument_desc_help {
            get {
                return ResourceManager.GetString("t_instrument_desc_help", resourceCulture);
            }
        }
        
        internal static string t_instrument_description {
            get {
                return ResourceManager.GetString("t_instrument_description", resourceCulture);
            }
        }

        internal static string t_instrument_description_colon {
            get {
                return ResourceManager.GetString("t_instrument_description_colon", resourceCulture);
            }
        }

        internal static string t_instrument_exported_to {
            get {
                return ResourceManager.GetString("t_instrument_exported_to", resourceCulture);
            }
        }
        
        internal static string t_instrument_imported_from {
            get {
                return ResourceManager.GetString("t_instrument_imported_from", resourceCulture);
            }
        }
        
        internal static string t_instrument_properties {
            get {
                return ResourceManager.GetString("t_instrument_properties", resourceCulture);
            }
        }
        
        internal static string t_instrument_properties_updated {
            get {
                return ResourceManager.GetString("t_instrument_properties_updated", resourceCulture);
            }
        }

        internal static string t_instrument_settings_not_saved {
            get {
                return ResourceManager.GetString("t_instrument_settings_not_saved", resourceCulture);
            }
        }
        
        internal static string t_instrument_type {
            get {
                return ResourceManager.GetString("t_instrument_type", resourceCulture);
            }
        }
        
        internal static string t_instrument_type_and_desc_cannot_be_empty {
            get {
                return ResourceManager.GetString("t_instrument_type_and_desc_cannot_be_empty", resourceCulture);
            }
        }

        internal static string t_instrument_type_colon {
            get {
                return ResourceManager.GetString("t_instrument_type_colon", resourceCulture);
            }
        }

        internal static string t_instrument_type_help {
            get {
                return ResourceManager.GetString("t_instrument_type_help", resourceCulture);
            }
        }

        internal static string t_instrument_with_same_analog_port {
            get {
                return ResourceManager.GetString("t_instrument_with_same_analog_port", resourceCulture);
            }
        }
        
        internal static string t_instrument_with_same_digital_port {
            get {
                return ResourceManager.GetString("t_instrument_with_same_digital_port", resourceCulture);
            }
        }
        
        internal static string t_instrument_with_same_modbus_address {
            get {
                return ResourceManager.GetString("t_instrument_with_same_modbus_address", resourceCulture);
            }
        }
        
        internal static string t_instrument_with_same_modbus_port {
            get {
                return ResourceManager.GetString("t_instrument_with_same_modbus_port", resourceCulture);
            }
        }
        
        internal static string t_instrument_with_same_sdi12_address {
            get {
                return ResourceManager.GetString("t_instrument_with_same_sdi12_address", resourceCulture);
            }
        }
        
        internal static string t_instrument_with_same_sdi12_port {
            get {
                return ResourceManager.GetString("t_instrument_with_same_sdi12_port", resourceCulture);
            }
        }
        
        internal static string t_interface {
            get {
                return ResourceManager.GetString("t_interface", resourceCulture);
            }
        }
        
        internal static string t_interfaces_btn {
            get {
                return ResourceManager.GetString("t_interfaces_btn", resourceCulture);
            }
        }
        
        internal static string t_internal_storage {
            get {
                return ResourceManager.GetString("t_internal_storage", resourceCulture);
            }
        }
        
        internal static string t_interval {
            get {
                return ResourceManager.GetString("t_interval", resourceCulture);
            }
        }
        
        internal static string t_interval_colon {
            get {
                return ResourceManager.GetString("t_interval_colon", resourceCulture);
            }
        }
        
        internal static string t_interval_help {
            get {
                return ResourceManager.GetString("t_interval_help", resourceCulture);
            }
        }
        
        internal static string t_io_settings_btn {
            get {
                return ResourceManager.GetString("t_io_settings_btn", resourceCulture);
            }
        }
        
        internal static string t_is_in_use {
            get {
                return ResourceManager.GetString("t_is_in_use", resourceCulture);
            }
        }
        
        internal static string t_is_in_use_restart {
            get {
                return ResourceManager.GetString("t_is_in_use_restart", resourceCulture);
            }
        }
        
        internal static string t_jpeg_image_quality {
            get {
                return ResourceManager.GetString("t_jpeg_image_quality", resourceCulture);
            }
        }
        
        internal static string t_jpeg_image_quality_colon {
            get {
                return ResourceManager.GetString("t_jpeg_image_quality_colon", resourceCulture);
            }
        }
        
        internal static string t_jpeg_image_quality_help {
            get {
                return ResourceManager.GetString("t_jpeg_image_quality_help", resourceCulture);
            }
        }
        
        internal static string t_k_factor {
            get {
                return ResourceManager.GetString("t_k_factor", resourceCulture);
            }
        }
        
        internal static string t_k_factor_estimation_warning {
            get {
                return ResourceManager.GetString("t_k_factor_estimation_warning", resourceCulture);
            }
        }
        
        internal static string t_k_factor_estimation_warning2 {
            get {
                return ResourceManager.GetString("t_k_factor_estimation_warning2", resourceCulture);
            }
        }
        
        internal static string t_k_factor_range_warning {
            get {
                return ResourceManager.GetString("t_k_factor_range_warning", resourceCulture);
            }
        }
        
        internal static string t_keep_editing {
            get {
                return ResourceManager.GetString("t_keep_editing", resourceCulture);
            }
        }
        
        internal static string t_keep_last_block_confirm {
            get {
                return ResourceManager.GetString("t_keep_last_block_confirm", resourceCulture);
            }
        }
        
        internal static string t_last {
            get {
                return ResourceManager.GetString("t_last", resourceCulture);
            }
        }
        
        internal static string t_last_data {
            get {
                return ResourceManager.GetString("t_last_data", resourceCulture);
            }
        }
        
        internal static string t_last_timestamp {
            get {
                return ResourceManager.GetString("t_last_timestamp", resourceCulture);
            }
        }
        
        internal static string t_leave_without_saving {
            get {
                return ResourceManager.GetString("t_leave_without_saving", resourceCulture);
            }
        }
        
        internal static string t_leave_without_uploading {
            get {
                return ResourceManager.GetString("t_leave_without_uploading", resourceCulture);
            }
        }

        internal static string t_legend_background {
            get {
                return ResourceManager.GetString("t_legend_background", resourceCulture);
            }
        }

        internal static string t_legend_echo_curve {
            get {
                return ResourceManager.GetString("t_legend_echo_curve", resourceCulture);
            }
        }

        internal static string t_legend_incoming {
            get {
                return ResourceManager.GetString("t_legend_incoming", resourceCulture);
            }
        }

        internal static string t_legend_outgoing {
            get {
                return ResourceManager.GetString("t_legend_outgoing", resourceCulture);
            }
        }

        internal static string t_level {
            get {
                return ResourceManager.GetString("t_level", resourceCulture);
            }
        }
        
        internal static string t_level_and_flow_meter {
            get {
                return ResourceManager.GetString("t_level_and_flow_meter", resourceCulture);
            }
        }
        
        internal static string t_level_range_warning {
            get {
                return ResourceManager.GetString("t_level_range_warning", resourceCulture);
            }
        }

        internal static string t_level_range_warning2 {
            get {
                return ResourceManager.GetString("t_level_range_warning2", resourceCulture);
            }
        }

        internal static string t_level_snr_graph_title {
            get {
                return ResourceManager.GetString("t_level_snr_graph_title", resourceCulture);
            }
        }
        
        internal static string t_little_endian_ieee {
            get {
                return ResourceManager.GetString("t_little_endian_ieee", resourceCulture);
            }
        }

        internal static string t_little_endian_swapped {
            get {
                return ResourceManager.GetString("t_little_endian_swapped", resourceCulture);
            }
        }
        
        internal static string t_load_all_msrs_fail {
            get {
                return ResourceManager.GetString("t_load_all_msrs_fail", resourceCulture);
            }
        }
        
        internal static string t_load_config_fail {
            get {
                return ResourceManager.GetString("t_load_config_fail", resourceCulture);
            }
        }
        
        internal static string t_load_config_success {
            get {
                return ResourceManager.GetString("t_load_config_success", resourceCulture);
            }
        }
        
        internal static string t_load_configuration {
            get {
                return ResourceManager.GetString("t_load_configuration", resourceCulture);
            }
        }
        
        internal static string t_load_echo_curve {
            get {
                return ResourceManager.GetString("t_load_echo_curve", resourceCulture);
            }
        }
        
        internal static string t_load_msr_fail {
            get {
                return ResourceManager.GetString("t_load_msr_fail", resourceCulture);
            }
        }
        
        internal static string t_load_msr_success {
            get {
                return ResourceManager.GetString("t_load_msr_success", resourceCulture);
            }
        }

        internal static string t_load_privacy_regions_fail {
            get {
                return ResourceManager.GetString("t_load_privacy_regions_fail", resourceCulture);
            }
        }

        internal static string t_load_script_fail {
            get {
                return ResourceManager.GetString("t_load_script_fail", resourceCulture);
            }
        }
        
        internal static string t_load_script_success {
            get {
                return ResourceManager.GetString("t_load_script_success", resourceCulture);
            }
        }
        
        internal static string t_loading_config {
            get {
                return ResourceManager.GetString("t_loading_config", resourceCulture);
            }
        }
        
        internal static string t_loading_echo_curve {
            get {
                return ResourceManager.GetString("t_loading_echo_curve", resourceCulture);
            }
        }
        
        internal static string t_loading_params_fail {
            get {
                return ResourceManager.GetString("t_loading_params_fail", resourceCulture);
            }
        }

        internal static string t_loading_params_success {
            get {
                return ResourceManager.GetString("t_loading_params_success", resourceCulture);
            }
        }
        
        internal static string t_loading_profile_params {
            get {
                return ResourceManager.GetString("t_loading_profile_params", resourceCulture);
            }
        }

        internal static string t_loading_script {
            get {
                return ResourceManager.GetString("t_loading_script", resourceCulture);
            }
        }
        
        internal static string t_local_time {
            get {
                return ResourceManager.GetString("t_local_time", resourceCulture);
            }
        }
        
        internal static string t_log {
            get {
                return ResourceManager.GetString("t_log", resourceCulture);
            }
        }
        
        internal static string t_log_saved_to {
            get {
                return ResourceManager.GetString("t_log_saved_to", resourceCulture);
            }
        }
        
        internal static string t_logger_id {
            get {
                return ResourceManager.GetString("t_logger_id", resourceCulture);
            }
        }

        internal static string t_logger_settings_btn {
            get {
                return ResourceManager.GetString("t_logger_settings_btn", resourceCulture);
            }
        }
        
        internal static string t_low {
            get {
                return ResourceManager.GetString("t_low", resourceCulture);
            }
        }
        
        internal static string t_lvl_sensor_disconnected {
            get {
                return ResourceManager.GetString("t_lvl_sensor_disconnected", resourceCulture);
            }
        }
        
        internal static string t_lx_420_max_desc {
            get {
                return ResourceManager.GetString("t_lx_420_max_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_420_max_name {
            get {
                return ResourceManager.GetString("t_lx_420_max_name", resourceCulture);
            }
        }
        
        internal static string t_lx_420_min_desc {
            get {
                return ResourceManager.GetString("t_lx_420_min_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_420_min_name {
            get {
                return ResourceManager.GetString("t_lx_420_min_name", resourceCulture);
            }
        }
        
        internal static string t_lx_active_zone_max_desc {
            get {
                return ResourceManager.GetString("t_lx_active_zone_max_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_active_zone_max_name {
            get {
                return ResourceManager.GetString("t_lx_active_zone_max_name", resourceCulture);
            }
        }
        
        internal static string t_lx_active_zone_min_desc {
            get {
                return ResourceManager.GetString("t_lx_active_zone_min_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_active_zone_min_name {
            get {
                return ResourceManager.GetString("t_lx_active_zone_min_name", resourceCulture);
            }
        }
        
        internal static string t_lx_average_distance_desc {
            get {
                return ResourceManager.GetString("t_lx_average_distance_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_average_distance_name {
            get {
                return ResourceManager.GetString("t_lx_average_distance_name", resourceCulture);
            }
        }

        internal static string t_lx_average_level_desc {
            get {
                return ResourceManager.GetString("t_lx_average_level_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_average_level_name {
            get {
                return ResourceManager.GetString("t_lx_average_level_name", resourceCulture);
            }
        }
        
        internal static string t_lx_connect_success {
            get {
                return ResourceManager.GetString("t_lx_connect_success", resourceCulture);
            }
        }
        
        internal static string t_lx_continuous_calibration_desc {
            get {
                return ResourceManager.GetString("t_lx_continuous_calibration_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_continuous_calibration_name {
            get {
                return ResourceManager.GetString("t_lx_continuous_calibration_name", resourceCulture);
            }
        }
        
        internal static string t_lx_crest_period_spectrum_desc {
            get {
                return ResourceManager.GetString("t_lx_crest_period_spectrum_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_crest_period_spectrum_name {
            get {
                return ResourceManager.GetString("t_lx_crest_period_spectrum_name", resourceCulture);
            }
        }
        
        internal static string t_lx_crest_period_time_desc {
            get {
                return ResourceManager.GetString("t_lx_crest_period_time_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_crest_period_time_name {
            get {
                return ResourceManager.GetString("t_lx_crest_period_time_name", resourceCulture);
            }
        }
        
        internal static string t_lx_crossing_period_desc {
            get {
                return ResourceManager.GetString("t_lx_crossing_period_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_crossing_period_name {
            get {
                return ResourceManager.GetString("t_lx_crossing_period_name", resourceCulture);
            }
        }
        
        internal static string t_lx_crossing_period_spectrum_desc {
            get {
                return ResourceManager.GetString("t_lx_crossing_period_spectrum_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_crossing_period_spectrum_name {
            get {
                return ResourceManager.GetString("t_lx_crossing_period_spectrum_name", resourceCulture);
            }
        }
        
        internal static string t_lx_current_distance_desc {
            get {
                return ResourceManager.GetString("t_lx_current_distance_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_current_distance_name {
            get {
                return ResourceManager.GetString("t_lx_current_distance_name", resourceCulture);
            }
        }
        
        internal static string t_lx_current_level_desc {
            get {
                return ResourceManager.GetString("t_lx_current_level_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_current_level_name {
            get {
                return ResourceManager.GetString("t_lx_current_level_name", resourceCulture);
            }
        }
        
        internal static string t_lx_device_range_desc {
            get {
                return ResourceManager.GetString("t_lx_device_range_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_device_range_name {
            get {
                return ResourceManager.GetString("t_lx_device_range_name", resourceCulture);
            }
        }
        
        internal static string t_lx_device_temp_desc {
            get {
                return ResourceManager.GetString("t_lx_device_temp_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_device_temp_name {
            get {
                return ResourceManager.GetString("t_lx_device_temp_name", resourceCulture);
            }
        }
        
        internal static string t_lx_device_type_desc {
            get {
                return ResourceManager.GetString("t_lx_device_type_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_device_type_name {
            get {
                return ResourceManager.GetString("t_lx_device_type_name", resourceCulture);
            }
        }
        
        internal static string t_lx_filter_len_desc {
            get {
                return ResourceManager.GetString("t_lx_filter_len_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_filter_len_desc2 {
            get {
                return ResourceManager.GetString("t_lx_filter_len_desc2", resourceCulture);
            }
        }
        
        internal static string t_lx_filter_len_name {
            get {
                return ResourceManager.GetString("t_lx_filter_len_name", resourceCulture);
            }
        }
        
        internal static string t_lx_filter_type_desc {
            get {
                return ResourceManager.GetString("t_lx_filter_type_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_filter_type_desc2 {
            get {
                return ResourceManager.GetString("t_lx_filter_type_desc2", resourceCulture);
            }
        }
        
        internal static string t_lx_filter_type_desc3 {
            get {
                return ResourceManager.GetString("t_lx_filter_type_desc3", resourceCulture);
            }
        }
        
        internal static string t_lx_filter_type_name {
            get {
                return ResourceManager.GetString("t_lx_filter_type_name", resourceCulture);
            }
        }
        
        internal static string t_lx_firmware_desc {
            get {
                return ResourceManager.GetString("t_lx_firmware_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_firmware_name {
            get {
                return ResourceManager.GetString("t_lx_firmware_name", resourceCulture);
            }
        }
        
        internal static string t_lx_fw_not_valid {
            get {
                return ResourceManager.GetString("t_lx_fw_not_valid", resourceCulture);
            }
        }
        
        internal static string t_lx_iir_constant_desc {
            get {
                return ResourceManager.GetString("t_lx_iir_constant_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_iir_constant_desc2 {
            get {
                return ResourceManager.GetString("t_lx_iir_constant_desc2", resourceCulture);
            }
        }
        
        internal static string t_lx_iir_constant_name {
            get {
                return ResourceManager.GetString("t_lx_iir_constant_name", resourceCulture);
            }
        }
        
        internal static string t_lx_iwr_status_desc {
            get {
                return ResourceManager.GetString("t_lx_iwr_status_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_iwr_status_name {
            get {
                return ResourceManager.GetString("t_lx_iwr_status_name", resourceCulture);
            }
        }
        
        internal static string t_lx_level_offset_desc {
            get {
                return ResourceManager.GetString("t_lx_level_offset_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_level_offset_name {
            get {
                return ResourceManager.GetString("t_lx_level_offset_name", resourceCulture);
            }
        }
        
        internal static string t_lx_level_sensor_radar {
            get {
                return ResourceManager.GetString("t_lx_level_sensor_radar", resourceCulture);
            }
        }
        
        internal static string t_lx_level_unit_desc {
            get {
                return ResourceManager.GetString("t_lx_level_unit_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_level_unit_name {
            get {
                return ResourceManager.GetString("t_lx_level_unit_name", resourceCulture);
            }
        }
        
        internal static string t_lx_max_water_level_desc {
            get {
                return ResourceManager.GetString("t_lx_max_water_level_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_max_water_level_name {
            get {
                return ResourceManager.GetString("t_lx_max_water_level_name", resourceCulture);
            }
        }
        
        internal static string t_lx_mean_water_level_desc {
            get {
                return ResourceManager.GetString("t_lx_mean_water_level_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_mean_water_level_name {
            get {
                return ResourceManager.GetString("t_lx_mean_water_level_name", resourceCulture);
            }
        }
        
        internal static string t_lx_median_water_level_desc {
            get {
                return ResourceManager.GetString("t_lx_median_water_level_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_median_water_level_name {
            get {
                return ResourceManager.GetString("t_lx_median_water_level_name", resourceCulture);
            }
        }
        
        internal static string t_lx_min_water_level_desc {
            get {
                return ResourceManager.GetString("t_lx_min_water_level_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_min_water_level_name {
            get {
                return ResourceManager.GetString("t_lx_min_water_level_name", resourceCulture);
            }
        }
        
        internal static string t_lx_modbus_id_desc {
            get {
                return ResourceManager.GetString("t_lx_modbus_id_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_modbus_id_name {
            get {
                return ResourceManager.GetString("t_lx_modbus_id_name", resourceCulture);
            }
        }
        
        internal static string t_lx_modbus_parity_desc {
            get {
                return ResourceManager.GetString("t_lx_modbus_parity_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_modbus_parity_name {
            get {
                return ResourceManager.GetString("t_lx_modbus_parity_name", resourceCulture);
            }
        }
        
        internal static string t_lx_modbus_settings_desc {
            get {
                return ResourceManager.GetString("t_lx_modbus_settings_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_modbus_settings_name {
            get {
                return ResourceManager.GetString("t_lx_modbus_settings_name", resourceCulture);
            }
        }
        
        internal static string t_lx_modbus_stopbits_desc {
            get {
                return ResourceManager.GetString("t_lx_modbus_stopbits_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_modbus_stopbits_name {
            get {
                return ResourceManager.GetString("t_lx_modbus_stopbits_name", resourceCulture);
            }
        }
        
        internal static string t_lx_msr_freq_desc {
            get {
                return ResourceManager.GetString("t_lx_msr_freq_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_msr_freq_name {
            get {
                return ResourceManager.GetString("t_lx_msr_freq_name", resourceCulture);
            }
        }
        
        internal static string t_lx_operation_mode_desc {
            get {
                return ResourceManager.GetString("t_lx_operation_mode_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_operation_mode_name {
            get {
                return ResourceManager.GetString("t_lx_operation_mode_name", resourceCulture);
            }
        }
        
        internal static string t_lx_peak_detector_type_desc {
            get {
                return ResourceManager.GetString("t_lx_peak_detector_type_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_peak_detector_type_desc2 {
            get {
                return ResourceManager.GetString("t_lx_peak_detector_type_desc2", resourceCulture);
            }
        }
        
        internal static string t_lx_peak_detector_type_name {
            get {
                return ResourceManager.GetString("t_lx_peak_detector_type_name", resourceCulture);
            }
        }
        
        internal static string t_lx_peak_wave_period_desc {
            get {
                return ResourceManager.GetString("t_lx_peak_wave_period_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_peak_wave_period_name {
            get {
                return ResourceManager.GetString("t_lx_peak_wave_period_name", resourceCulture);
            }
        }
        
        internal static string t_lx_power_management_desc {
            get {
                return ResourceManager.GetString("t_lx_power_management_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_power_management_name {
            get {
                return ResourceManager.GetString("t_lx_power_management_name", resourceCulture);
            }
        }
        
        internal static string t_lx_rs232_baud_rate_desc {
            get {
                return ResourceManager.GetString("t_lx_rs232_baud_rate_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_rs232_baud_rate_name {
            get {
                return ResourceManager.GetString("t_lx_rs232_baud_rate_name", resourceCulture);
            }
        }
        
        internal static string t_lx_rs232_settings_desc {
            get {
                return ResourceManager.GetString("t_lx_rs232_settings_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_rs232_settings_desc2 {
            get {
                return ResourceManager.GetString("t_lx_rs232_settings_desc2", resourceCulture);
            }
        }
        
        internal static string t_lx_rs232_settings_name {
            get {
                return ResourceManager.GetString("t_lx_rs232_settings_name", resourceCulture);
            }
        }
        
        internal static string t_lx_rs485_baud_rate_desc {
            get {
                return ResourceManager.GetString("t_lx_rs485_baud_rate_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_rs485_baud_rate_name {
            get {
                return ResourceManager.GetString("t_lx_rs485_baud_rate_name", resourceCulture);
            }
        }
        
        internal static string t_lx_sdi12_id_desc {
            get {
                return ResourceManager.GetString("t_lx_sdi12_id_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_sdi12_id_name {
            get {
                return ResourceManager.GetString("t_lx_sdi12_id_name", resourceCulture);
            }
        }
        
        internal static string t_lx_sensor_height_desc {
            get {
                return ResourceManager.GetString("t_lx_sensor_height_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_sensor_height_name {
            get {
                return ResourceManager.GetString("t_lx_sensor_height_name", resourceCulture);
            }
        }
        
        internal static string t_lx_serial_number_desc {
            get {
                return ResourceManager.GetString("t_lx_serial_number_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_serial_number_name {
            get {
                return ResourceManager.GetString("t_lx_serial_number_name", resourceCulture);
            }
        }
        
        internal static string t_lx_snr_desc {
            get {
                return ResourceManager.GetString("t_lx_snr_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_snr_name {
            get {
                return ResourceManager.GetString("t_lx_snr_name", resourceCulture);
            }
        }
        
        internal static string t_lx_staff_gauge_desc {
            get {
                return ResourceManager.GetString("t_lx_staff_gauge_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_staff_gauge_name {
            get {
                return ResourceManager.GetString("t_lx_staff_gauge_name", resourceCulture);
            }
        }
        
        internal static string t_lx_std_dev_desc {
            get {
                return ResourceManager.GetString("t_lx_std_dev_desc", resourceCulture);
            }
        }
        
        internal static string t_lx_std_dev_name {
            get {
                return ResourceManager.GetString("t_lx_std_dev_name", resourceCulture);
            }
        }

        internal static string t_lx_wa1_1_desc {
            get {
                return ResourceManager.GetString("t_lx_wa1_1_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa1_10_desc {
            get {
                return ResourceManager.GetString("t_lx_wa1_10_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa1_2_desc {
            get {
                return ResourceManager.GetString("t_lx_wa1_2_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa1_3_desc {
            get {
                return ResourceManager.GetString("t_lx_wa1_3_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa1_4_desc {
            get {
                return ResourceManager.GetString("t_lx_wa1_4_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa1_5_desc {
            get {
                return ResourceManager.GetString("t_lx_wa1_5_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa1_6_desc {
            get {
                return ResourceManager.GetString("t_lx_wa1_6_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa1_7_desc {
            get {
                return ResourceManager.GetString("t_lx_wa1_7_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa1_8_desc {
            get {
                return ResourceManager.GetString("t_lx_wa1_8_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa1_9_desc {
            get {
                return ResourceManager.GetString("t_lx_wa1_9_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa2_1_desc {
            get {
                return ResourceManager.GetString("t_lx_wa2_1_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa2_10_desc {
            get {
                return ResourceManager.GetString("t_lx_wa2_10_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa2_11_desc {
            get {
                return ResourceManager.GetString("t_lx_wa2_11_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa2_12_desc {
            get {
                return ResourceManager.GetString("t_lx_wa2_12_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa2_2_desc {
            get {
                return ResourceManager.GetString("t_lx_wa2_2_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa2_3_desc {
            get {
                return ResourceManager.GetString("t_lx_wa2_3_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa2_4_desc {
            get {
                return ResourceManager.GetString("t_lx_wa2_4_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa2_5_desc {
            get {
                return ResourceManager.GetString("t_lx_wa2_5_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa2_6_desc {
            get {
                return ResourceManager.GetString("t_lx_wa2_6_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa2_7_desc {
            get {
                return ResourceManager.GetString("t_lx_wa2_7_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa2_8_desc {
            get {
                return ResourceManager.GetString("t_lx_wa2_8_desc", resourceCulture);
            }
        }

        internal static string t_lx_wa2_9_desc {
            get {
                return ResourceManager.GetString("t_lx_wa2_9_desc", resourceCulture);
            }
        }
    }
}

namespace TalveVio.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class de {
        
        internal static string t_sop_max_charge_voltage_desc {
            get {
                return ResourceManager.GetString("t_sop_max_charge_voltage_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_max_charge_voltage_name {
            get {
                return ResourceManager.GetString("t_sop_max_charge_voltage_name", resourceCulture);
            }
        }
        
        internal static string t_sop_mobile_operator_lock_desc {
            get {
                return ResourceManager.GetString("t_sop_mobile_operator_lock_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_mobile_operator_lock_name {
            get {
                return ResourceManager.GetString("t_sop_mobile_operator_lock_name", resourceCulture);
            }
        }
        
        internal static string t_sop_modem_a_desc {
            get {
                return ResourceManager.GetString("t_sop_modem_a_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_modem_a_name {
            get {
                return ResourceManager.GetString("t_sop_modem_a_name", resourceCulture);
            }
        }
        
        internal static string t_sop_modem_b_desc {
            get {
                return ResourceManager.GetString("t_sop_modem_b_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_modem_b_name {
            get {
                return ResourceManager.GetString("t_sop_modem_b_name", resourceCulture);
            }
        }
        
        internal static string t_sop_modem_connection_desc {
            get {
                return ResourceManager.GetString("t_sop_modem_connection_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_modem_connection_name {
            get {
                return ResourceManager.GetString("t_sop_modem_connection_name", resourceCulture);
            }
        }
        
        internal static string t_sop_modem_status_desc {
            get {
                return ResourceManager.GetString("t_sop_modem_status_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_modem_status_name {
            get {
                return ResourceManager.GetString("t_sop_modem_status_name", resourceCulture);
            }
        }
        
        internal static string t_sop_mppt_voltage_desc {
            get {
                return ResourceManager.GetString("t_sop_mppt_voltage_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_mppt_voltage_name {
            get {
                return ResourceManager.GetString("t_sop_mppt_voltage_name", resourceCulture);
            }
        }
        
        internal static string t_sop_no_charge_temp_desc {
            get {
                return ResourceManager.GetString("t_sop_no_charge_temp_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_no_charge_temp_name {
            get {
                return ResourceManager.GetString("t_sop_no_charge_temp_name", resourceCulture);
            }
        }
        
        internal static string t_sop_password_desc {
            get {
                return ResourceManager.GetString("t_sop_password_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_password_name {
            get {
                return ResourceManager.GetString("t_sop_password_name", resourceCulture);
            }
        }
        
        internal static string t_sop_rssi_desc {
            get {
                return ResourceManager.GetString("t_sop_rssi_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_rssi_name {
            get {
                return ResourceManager.GetString("t_sop_rssi_name", resourceCulture);
            }
        }
        
        internal static string t_sop_scan_interval_desc {
            get {
                return ResourceManager.GetString("t_sop_scan_interval_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_scan_interval_name {
            get {
                return ResourceManager.GetString("t_sop_scan_interval_name", resourceCulture);
            }
        }
        
        internal static string t_sop_sd_card_desc {
            get {
                return ResourceManager.GetString("t_sop_sd_card_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_sd_card_info_desc {
            get {
                return ResourceManager.GetString("t_sop_sd_card_info_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_sd_card_info_name {
            get {
                return ResourceManager.GetString("t_sop_sd_card_info_name", resourceCulture);
            }
        }
        
        internal static string t_sop_sd_card_name {
            get {
                return ResourceManager.GetString("t_sop_sd_card_name", resourceCulture);
            }
        }
        
        internal static string t_sop_sd_card_store_desc {
            get {
                return ResourceManager.GetString("t_sop_sd_card_store_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_sd_card_store_name {
            get {
                return ResourceManager.GetString("t_sop_sd_card_store_name", resourceCulture);
            }
        }
        
        internal static string t_sop_subnet_mask_desc {
            get {
                return ResourceManager.GetString("t_sop_subnet_mask_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_subnet_mask_name {
            get {
                return ResourceManager.GetString("t_sop_subnet_mask_name", resourceCulture);
            }
        }
        
        internal static string t_sop_system_time_desc {
            get {
                return ResourceManager.GetString("t_sop_system_time_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_system_time_name {
            get {
                return ResourceManager.GetString("t_sop_system_time_name", resourceCulture);
            }
        }
        
        internal static string t_sop_usb_desc {
            get {
                return ResourceManager.GetString("t_sop_usb_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_usb_flash_info_desc {
            get {
                return ResourceManager.GetString("t_sop_usb_flash_info_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_usb_flash_info_name {
            get {
                return ResourceManager.GetString("t_sop_usb_flash_info_name", resourceCulture);
            }
        }
        
        internal static string t_sop_usb_name {
            get {
                return ResourceManager.GetString("t_sop_usb_name", resourceCulture);
            }
        }
        
        internal static string t_sop_usb_store_desc {
            get {
                return ResourceManager.GetString("t_sop_usb_store_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_usb_store_name {
            get {
                return ResourceManager.GetString("t_sop_usb_store_name", resourceCulture);
            }
        }
        
        internal static string t_sop_username_desc {
            get {
                return ResourceManager.GetString("t_sop_username_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_username_name {
            get {
                return ResourceManager.GetString("t_sop_username_name", resourceCulture);
            }
        }
        
        internal static string t_start {
            get {
                return ResourceManager.GetString("t_start", resourceCulture);
            }
        }
        
        internal static string t_start_recording_data {
            get {
                return ResourceManager.GetString("t_start_recording_data", resourceCulture);
            }
        }
        
        internal static string t_start1 {
            get {
                return ResourceManager.GetString("t_start1", resourceCulture);
            }
        }
        
        internal static string t_starting_download {
            get {
                return ResourceManager.GetString("t_starting_download", resourceCulture);
            }
        }
        
        internal static string t_status {
            get {
                return ResourceManager.GetString("t_status", resourceCulture);
            }
        }
        
        internal static string t_status_connected {
            get {
                return ResourceManager.GetString("t_status_connected", resourceCulture);
            }
        }
        
        internal static string t_status_connecting {
            get {
                return ResourceManager.GetString("t_status_connecting", resourceCulture);
            }
        }
        
        internal static string t_status_disconnected {
            get {
                return ResourceManager.GetString("t_status_disconnected", resourceCulture);
            }
        }
        
        internal static string t_status_disconnecting {
            get {
                return ResourceManager.GetString("t_status_disconnecting", resourceCulture);
            }
        }
        
        internal static string t_status_report_tab {
            get {
                return ResourceManager.GetString("t_status_report_tab", resourceCulture);
            }
        }
        
        internal static string t_status_tab {
            get {
                return ResourceManager.GetString("t_status_tab", resourceCulture);
            }
        }
        
        internal static string t_statusH0 {
            get {
                return ResourceManager.GetString("t_statusH0", resourceCulture);
            }
        }
        
        internal static string t_statusH1 {
            get {
                return ResourceManager.GetString("t_statusH1", resourceCulture);
            }
        }
        
        internal static string t_statusH2 {
            get {
                return ResourceManager.GetString("t_statusH2", resourceCulture);
            }
        }
        
        internal static string t_statusH3 {
            get {
                return ResourceManager.GetString("t_statusH3", resourceCulture);
            }
        }
        
        internal static string t_statusH4 {
            get {
                return ResourceManager.GetString("t_statusH4", resourceCulture);
            }
        }
        
        internal static string t_statusH5 {
            get {
                return ResourceManager.GetString("t_statusH5", resourceCulture);
            }
        }
        
        internal static string t_statusH6 {
            get {
                return ResourceManager.GetString("t_statusH6", resourceCulture);
            }
        }
        
        internal static string t_statusH7 {
            get {
                return ResourceManager.GetString("t_statusH7", resourceCulture);
            }
        }
        
        internal static string t_statusH8 {
            get {
                return ResourceManager.GetString("t_statusH8", resourceCulture);
            }
        }
        
        internal static string t_std_dev_help {
            get {
                return ResourceManager.GetString("t_std_dev_help", resourceCulture);
            }
        }
        
        internal static string t_std_dev_snow_help {
            get {
                return ResourceManager.GetString("t_std_dev_snow_help", resourceCulture);
            }
        }
        
        internal static string t_stop {
            get {
                return ResourceManager.GetString("t_stop", resourceCulture);
            }
        }
        
        internal static string t_stop_bits2 {
            get {
                return ResourceManager.GetString("t_stop_bits2", resourceCulture);
            }
        }
        
        internal static string t_stop_bits2_colon {
            get {
                return ResourceManager.GetString("t_stop_bits2_colon", resourceCulture);
            }
        }
        
        internal static string t_stop_cycle {
            get {
                return ResourceManager.GetString("t_stop_cycle", resourceCulture);
            }
        }
        
        internal static string t_stop_recording_data {
            get {
                return ResourceManager.GetString("t_stop_recording_data", resourceCulture);
            }
        }
        
        internal static string t_stop1 {
            get {
                return ResourceManager.GetString("t_stop1", resourceCulture);
            }
        }
        
        internal static string t_stopbits {
            get {
                return ResourceManager.GetString("t_stopbits", resourceCulture);
            }
        }
        
        internal static string t_stopbits_one {
            get {
                return ResourceManager.GetString("t_stopbits_one", resourceCulture);
            }
        }
        
        internal static string t_stopbits_two {
            get {
                return ResourceManager.GetString("t_stopbits_two", resourceCulture);
            }
        }
        
        internal static string t_storage_downloaded {
            get {
                return ResourceManager.GetString("t_storage_downloaded", resourceCulture);
            }
        }
        
        internal static string t_storage_empty {
            get {
                return ResourceManager.GetString("t_storage_empty", resourceCulture);
            }
        }
        
        internal static string t_storage_overview_btn {
            get {
                return ResourceManager.GetString("t_storage_overview_btn", resourceCulture);
            }
        }
        
        internal static string t_store_to_sd_cars {
            get {
                return ResourceManager.GetString("t_store_to_sd_cars", resourceCulture);
            }
        }
        
        internal static string t_store_to_usb {
            get {
                return ResourceManager.GetString("t_store_to_usb", resourceCulture);
            }
        }
        
        internal static string t_sure_to_remove {
            get {
                return ResourceManager.GetString("t_sure_to_remove", resourceCulture);
            }
        }
        
        internal static string t_sure_to_remove_all {
            get {
                return ResourceManager.GetString("t_sure_to_remove_all", resourceCulture);
            }
        }
        
        internal static string t_surface_velocity_radar {
            get {
                return ResourceManager.GetString("t_surface_velocity_radar", resourceCulture);
            }
        }
        
        internal static string t_switch_to_rs232_for_continuous_mode {
            get {
                return ResourceManager.GetString("t_switch_to_rs232_for_continuous_mode", resourceCulture);
            }
        }
        
        internal static string t_take_snapshot {
            get {
                return ResourceManager.GetString("t_take_snapshot", resourceCulture);
            }
        }
        
        internal static string t_take_snapshot_fail_capital {
            get {
                return ResourceManager.GetString("t_take_snapshot_fail_capital", resourceCulture);
            }
        }
        
        internal static string t_take_snapshot_fail_reset_capital {
            get {
                return ResourceManager.GetString("t_take_snapshot_fail_reset_capital", resourceCulture);
            }
        }
        
        internal static string t_take_snapshot_wait {
            get {
                return ResourceManager.GetString("t_take_snapshot_wait", resourceCulture);
            }
        }
        
        internal static string t_taken_at {
            get {
                return ResourceManager.GetString("t_taken_at", resourceCulture);
            }
        }
        
        internal static string t_temperature_graph_title {
            get {
                return ResourceManager.GetString("t_temperature_graph_title", resourceCulture);
            }
        }
        
        internal static string t_the_file {
            get {
                return ResourceManager.GetString("t_the_file", resourceCulture);
            }
        }
        
        internal static string t_tilt_angle_graph_title {
            get {
                return ResourceManager.GetString("t_tilt_angle_graph_title", resourceCulture);
            }
        }
        
        internal static string t_time_source {
            get {
                return ResourceManager.GetString("t_time_source", resourceCulture);
            }
        }
        
        internal static string t_time_source_help {
            get {
                return ResourceManager.GetString("t_time_source_help", resourceCulture);
            }
        }
        
        internal static string t_to_fw_version {
            get {
                return ResourceManager.GetString("t_to_fw_version", resourceCulture);
            }
        }
        
        internal static string t_total_count {
            get {
                return ResourceManager.GetString("t_total_count", resourceCulture);
            }
        }
        
        internal static string t_total_volume_help {
            get {
                return ResourceManager.GetString("t_total_volume_help", resourceCulture);
            }
        }
        
        internal static string t_two_point_calibration {
            get {
                return ResourceManager.GetString("t_two_point_calibration", resourceCulture);
            }
        }
        
        internal static string t_two_point_calibration_help {
            get {
                return ResourceManager.GetString("t_two_point_calibration_help", resourceCulture);
            }
        }
        
        internal static string t_two_point_calibration_help2 {
            get {
                return ResourceManager.GetString("t_two_point_calibration_help2", resourceCulture);
            }
        }
        
        internal static string t_type {
            get {
                return ResourceManager.GetString("t_type", resourceCulture);
            }
        }
        
        internal static string t_unit {
            get {
                return ResourceManager.GetString("t_unit", resourceCulture);
            }
        }
        
        internal static string t_unit_conversion {
            get {
                return ResourceManager.GetString("t_unit_conversion", resourceCulture);
            }
        }
        
        internal static string t_unit_conversion_colon {
            get {
                return ResourceManager.GetString("t_unit_conversion_colon", resourceCulture);
            }
        }
        
        internal static string t_unit1 {
            get {
                return ResourceManager.GetString("t_unit1", resourceCulture);
            }
        }
        
        internal static string t_unix_timestamp {
            get {
                return ResourceManager.GetString("t_unix_timestamp", resourceCulture);
            }
        }
        
        internal static string t_unsigned {
            get {
                return ResourceManager.GetString("t_unsigned", resourceCulture);
            }
        }
        
        internal static string t_update_changes {
            get {
                return ResourceManager.GetString("t_update_changes", resourceCulture);
            }
        }
        
        internal static string t_update_firmware_btn {
            get {
                return ResourceManager.GetString("t_update_firmware_btn", resourceCulture);
            }
        }
        
        internal static string t_update_to_define_profile {
            get {
                return ResourceManager.GetString("t_update_to_define_profile", resourceCulture);
            }
        }
        
        internal static string t_updating_config {
            get {
                return ResourceManager.GetString("t_updating_config", resourceCulture);
            }
        }
        
        internal static string t_upload_name {
            get {
                return ResourceManager.GetString("t_upload_name", resourceCulture);
            }
        }
        
        internal static string t_upload_python_script {
            get {
                return ResourceManager.GetString("t_upload_python_script", resourceCulture);
            }
        }
        
        internal static string t_upload_script {
            get {
                return ResourceManager.GetString("t_upload_script", resourceCulture);
            }
        }
        
        internal static string t_upload_script_fail {
            get {
                return ResourceManager.GetString("t_upload_script_fail", resourceCulture);
            }
        }
        
        internal static string t_upload_script_success {
            get {
                return ResourceManager.GetString("t_upload_script_success", resourceCulture);
            }
        }
        
        internal static string t_uploading_script {
            get {
                return ResourceManager.GetString("t_uploading_script", resourceCulture);
            }
        }
        
        internal static string t_url {
            get {
                return ResourceManager.GetString("t_url", resourceCulture);
            }
        }
        
        internal static string t_url_help {
            get {
                return ResourceManager.GetString("t_url_help", resourceCulture);
            }
        }
        
        internal static string t_use_checksums {
            get {
                return ResourceManager.GetString("t_use_checksums", resourceCulture);
            }
        }
        
        internal static string t_use_checksums_colon {
            get {
                return ResourceManager.GetString("t_use_checksums_colon", resourceCulture);
            }
        }
        
        internal static string t_use_this_page_to_configure_instruments {
            get {
                return ResourceManager.GetString("t_use_this_page_to_configure_instruments", resourceCulture);
            }
        }
        
        internal static string t_used {
            get {
                return ResourceManager.GetString("t_used", resourceCulture);
            }
        }
        
        internal static string t_username {
            get {
                return ResourceManager.GetString("t_username", resourceCulture);
            }
        }
        
        internal static string t_username_help {
            get {
                return ResourceManager.GetString("t_username_help", resourceCulture);
            }
        }
        
        internal static string t_value {
            get {
                return ResourceManager.GetString("t_value", resourceCulture);
            }
        }
        
        internal static string t_value_must_be_number {
            get {
                return ResourceManager.GetString("t_value_must_be_number", resourceCulture);
            }
        }
        
        internal static string t_value_out_of_bounds {
            get {
                return ResourceManager.GetString("t_value_out_of_bounds", resourceCulture);
            }
        }
        
        internal static string t_velocity {
            get {
                return ResourceManager.GetString("t_velocity", resourceCulture);
            }
        }
        
        internal static string t_velocity_distribution {
            get {
                return ResourceManager.GetString("t_velocity_distribution", resourceCulture);
            }
        }
        
        internal static string t_very_low {
            get {
                return ResourceManager.GetString("t_very_low", resourceCulture);
            }
        }
        
        internal static string t_view_config_diagram {
            get {
                return ResourceManager.GetString("t_view_config_diagram", resourceCulture);
            }
        }
        
        internal static string t_view_graph {
            get {
                return ResourceManager.GetString("t_view_graph", resourceCulture);
            }
        }
        
        internal static string t_view_properties {
            get {
                return ResourceManager.GetString("t_view_properties", resourceCulture);
            }
        }
        
        internal static string t_virtual_measurement_properties {
            get {
                return ResourceManager.GetString("t_virtual_measurement_properties", resourceCulture);
            }
        }
        
        internal static string t_virtual_measurements {
            get {
                return ResourceManager.GetString("t_virtual_measurements", resourceCulture);
            }
        }
        
        internal static string t_virtual_msr_imported_from {
            get {
                return ResourceManager.GetString("t_virtual_msr_imported_from", resourceCulture);
            }
        }
        
        internal static string t_virtual_msr_name_help {
            get {
                return ResourceManager.GetString("t_virtual_msr_name_help", resourceCulture);
            }
        }
        
        internal static string t_virtual_msr_unit_help {
            get {
                return ResourceManager.GetString("t_virtual_msr_unit_help", resourceCulture);
            }
        }
        
        internal static string t_virtual_msrs_exported_to {
            get {
                return ResourceManager.GetString("t_virtual_msrs_exported_to", resourceCulture);
            }
        }
        
        internal static string t_virtual_msrs_exported_to_fail {
            get {
                return ResourceManager.GetString("t_virtual_msrs_exported_to_fail", resourceCulture);
            }
        }
        
        internal static string t_voltage {
            get {
                return ResourceManager.GetString("t_voltage", resourceCulture);
            }
        }
        
        internal static string t_voltage_range {
            get {
                return ResourceManager.GetString("t_voltage_range", resourceCulture);
            }
        }
        
        internal static string t_voltage_range_colon {
            get {
                return ResourceManager.GetString("t_voltage_range_colon", resourceCulture);
            }
        }
        
        internal static string t_w_420_max_desc {
            get {
                return ResourceManager.GetString("t_w_420_max_desc", resourceCulture);
            }
        }
        
        internal static string t_w_420_max_name {
            get {
                return ResourceManager.GetString("t_w_420_max_name", resourceCulture);
            }
        }
        
        internal static string t_w_420_min_desc {
            get {
                return ResourceManager.GetString("t_w_420_min_desc", resourceCulture);
            }
        }
        
        internal static string t_w_420_min_name {
            get {
                return ResourceManager.GetString("t_w_420_min_name", resourceCulture);
            }
        }
        
        internal static string t_w_420_output_desc {
            get {
                return ResourceManager.GetString("t_w_420_output_desc", resourceCulture);
            }
        }
        
        internal static string t_w_420_output_name {
            get {
                return ResourceManager.GetString("t_w_420_output_name", resourceCulture);
            }
        }
        
        internal static string t_w_average_snr_desc {
            get {
                return ResourceManager.GetString("t_w_average_snr_desc", resourceCulture);
            }
        }
        
        internal static string t_w_average_snr_name {
            get {
                return ResourceManager.GetString("t_w_average_snr_name", resourceCulture);
            }
        }
        
        internal static string t_w_average_velocity_desc {
            get {
                return ResourceManager.GetString("t_w_average_velocity_desc", resourceCulture);
            }
        }
        
        internal static string t_w_average_velocity_modbus_desc {
            get {
                return ResourceManager.GetString("t_w_average_velocity_modbus_desc", resourceCulture);
            }
        }
        
        internal static string t_w_average_velocity_name {
            get {
                return ResourceManager.GetString("t_w_average_velocity_name", resourceCulture);
            }
        }
        
        internal static string t_w_baud_rate_desc {
            get {
                return ResourceManager.GetString("t_w_baud_rate_desc", resourceCulture);
            }
        }
        
        internal static string t_w_baud_rate_name {
            get {
                return ResourceManager.GetString("t_w_baud_rate_name", resourceCulture);
            }
        }
        
        internal static string t_w_connect_success {
            get {
                return ResourceManager.GetString("t_w_connect_success", resourceCulture);
            }
        }
        
        internal static string t_w_current_snr_desc {
            get {
                return ResourceManager.GetString("t_w_current_snr_desc", resourceCulture);
            }
        }
        
        internal static string t_w_current_snr_name {
            get {
                return ResourceManager.GetString("t_w_current_snr_name", resourceCulture);
            }
        }
        
        internal static string t_w_current_velocity_desc {
            get {
                return ResourceManager.GetString("t_w_current_velocity_desc", resourceCulture);
            }
        }
        
        internal static string t_w_current_velocity_modbus_desc {
            get {
                return ResourceManager.GetString("t_w_current_velocity_modbus_desc", resourceCulture);
            }
        }
        
        internal static string t_w_current_velocity_name {
            get {
                return ResourceManager.GetString("t_w_current_velocity_name", resourceCulture);
            }
        }
        
        internal static string t_w_device_id_desc {
            get {
                return ResourceManager.GetString("t_w_device_id_desc", resourceCulture);
            }
        }
        
        internal static string t_w_device_id_name {
            get {
                return ResourceManager.GetString("t_w_device_id_name", resourceCulture);
            }
        }
        
        internal static string t_w_device_type_desc {
            get {
                return ResourceManager.GetString("t_w_device_type_desc", resourceCulture);
            }
        }
        
        internal static string t_w_device_type_name {
            get {
                return ResourceManager.GetString("t_w_device_type_name", resourceCulture);
            }
        }
        
        internal static string t_w_direction_filter_desc {
            get {
                return ResourceManager.GetString("t_w_direction_filter_desc", resourceCulture);
            }
        }
        
        internal static string t_w_direction_filter_name {
            get {
                return ResourceManager.GetString("t_w_direction_filter_name", resourceCulture);
            }
        }
        
        internal static string t_w_extra_fast_desc {
            get {
                return ResourceManager.GetString("t_w_extra_fast_desc", resourceCulture);
            }
        }
        
        internal static string t_w_extra_fast_name {
            get {
                return ResourceManager.GetString("t_w_extra_fast_name", resourceCulture);
            }
        }
        
        internal static string t_w_filter_len_name {
            get {
                return ResourceManager.GetString("t_w_filter_len_name", resourceCulture);
            }
        }
        
        internal static string t_w_filter_name_desc {
            get {
                return ResourceManager.GetString("t_w_filter_name_desc", resourceCulture);
            }
        }
        
        internal static string t_w_firmware_desc {
            get {
                return ResourceManager.GetString("t_w_firmware_desc", resourceCulture);
            }
        }
        
        internal static string t_w_firmware_name {
            get {
                return ResourceManager.GetString("t_w_firmware_name", resourceCulture);
            }
        }
        
        internal static string t_w_flow_direction_desc {
            get {
                return ResourceManager.GetString("t_w_flow_direction_desc", resourceCulture);
            }
        }
        
        internal static string t_w_flow_direction_name {
            get {
                return ResourceManager.GetString("t_w_flow_direction_name", resourceCulture);
            }
        }
        
        internal static string t_w_fw_not_valid {
            get {
                return ResourceManager.GetString("t_w_fw_not_valid", resourceCulture);
            }
        }
        
        internal static string t_w_glzima_desc {
            get {
                return ResourceManager.GetString("t_w_glzima_desc", resourceCulture);
            }
        }
        
        internal static string t_w_glzima_name {
            get {
                return ResourceManager.GetString("t_w_glzima_name", resourceCulture);
            }
        }
        
        internal static string t_w_modbus_settings_desc {
            get {
                return ResourceManager.GetString("t_w_modbus_settings_desc", resourceCulture);
            }
        }
        
        internal static string t_w_modbus_settings_name {
            get {
                return ResourceManager.GetString("t_w_modbus_settings_name", resourceCulture);
            }
        }
        
        internal static string t_w_peak_width_desc {
            get {
                return ResourceManager.GetString("t_w_peak_width_desc", resourceCulture);
            }
        }
        
        internal static string t_w_peak_width_name {
            get {
                return ResourceManager.GetString("t_w_peak_width_name", resourceCulture);
            }
        }
        
        internal static string t_w_pga_gain_desc {
            get {
                return ResourceManager.GetString("t_w_pga_gain_desc", resourceCulture);
            }
        }
        
        internal static string t_w_pga_gain_name {
            get {
                return ResourceManager.GetString("t_w_pga_gain_name", resourceCulture);
            }
        }
        
        internal static string t_w_pga_sensitivity_desc {
            get {
                return ResourceManager.GetString("t_w_pga_sensitivity_desc", resourceCulture);
            }
        }
        
        internal static string t_w_pga_sensitivity_name {
            get {
                return ResourceManager.GetString("t_w_pga_sensitivity_name", resourceCulture);
            }
        }
        
        internal static string t_w_qos_angle_desc {
            get {
                return ResourceManager.GetString("t_w_qos_angle_desc", resourceCulture);
            }
        }
        
        internal static string t_w_qos_angle_name {
            get {
                return ResourceManager.GetString("t_w_qos_angle_name", resourceCulture);
            }
        }
        
        internal static string t_w_qos_signal_desc {
            get {
                return ResourceManager.GetString("t_w_qos_signal_desc", resourceCulture);
            }
        }
        
        internal static string t_w_qos_signal_name {
            get {
                return ResourceManager.GetString("t_w_qos_signal_name", resourceCulture);
            }
        }
        
        internal static string t_w_rs232_protocol_desc {
            get {
                return ResourceManager.GetString("t_w_rs232_protocol_desc", resourceCulture);
            }
        }
        
        internal static string t_w_rs232_protocol_name {
            get {
                return ResourceManager.GetString("t_w_rs232_protocol_name", resourceCulture);
            }
        }
        
        internal static string t_w_rs485_protocol_desc {
            get {
                return ResourceManager.GetString("t_w_rs485_protocol_desc", resourceCulture);
            }
        }
        
        internal static string t_w_rs485_protocol_name {
            get {
                return ResourceManager.GetString("t_w_rs485_protocol_name", resourceCulture);
            }
        }
        
        internal static string t_w_second_420_max_desc {
            get {
                return ResourceManager.GetString("t_w_second_420_max_desc", resourceCulture);
            }
        }
        
        internal static string t_w_second_420_max_name {
            get {
                return ResourceManager.GetString("t_w_second_420_max_name", resourceCulture);
            }
        }
        
        internal static string t_w_second_420_min_desc {
            get {
                return ResourceManager.GetString("t_w_second_420_min_desc", resourceCulture);
            }
        }
        
        internal static string t_w_second_420_min_name {
            get {
                return ResourceManager.GetString("t_w_second_420_min_name", resourceCulture);
            }
        }
        
        internal static string t_w_second_420_output_desc {
            get {
                return ResourceManager.GetString("t_w_second_420_output_desc", resourceCulture);
            }
        }
        
        internal static string t_w_second_420_output_name {
            get {
                return ResourceManager.GetString("t_w_second_420_output_name", resourceCulture);
            }
        }
        
        internal static string t_w_sensitivity_level_desc {
            get {
                return ResourceManager.GetString("t_w_sensitivity_level_desc", resourceCulture);
            }
        }
        
        internal static string t_w_sensitivity_level_name {
            get {
                return ResourceManager.GetString("t_w_sensitivity_level_name", resourceCulture);
            }
        }
        
        internal static string t_w_serial_number_desc {
            get {
                return ResourceManager.GetString("t_w_serial_number_desc", resourceCulture);
            }
        }
        
        internal static string t_w_serial_number_name {
            get {
                return ResourceManager.GetString("t_w_serial_number_name", resourceCulture);
            }
        }
        
        internal static string t_w_signal_level_desc {
            get {
                return ResourceManager.GetString("t_w_signal_level_desc", resourceCulture);
            }
        }
        
        internal static string t_w_signal_level_name {
            get {
                return ResourceManager.GetString("t_w_signal_level_name", resourceCulture);
            }
        }
        
        internal static string t_w_snr_thresh_desc {
            get {
                return ResourceManager.GetString("t_w_snr_thresh_desc", resourceCulture);
            }
        }
        
        internal static string t_w_snr_thresh_name {
            get {
                return ResourceManager.GetString("t_w_snr_thresh_name", resourceCulture);
            }
        }
        
        internal static string t_w_tilt_angle_desc {
            get {
                return ResourceManager.GetString("t_w_tilt_angle_desc", resourceCulture);
            }
        }
        
        internal static string t_w_tilt_angle_name {
            get {
                return ResourceManager.GetString("t_w_tilt_angle_name", resourceCulture);
            }
        }
        
        internal static string t_w_velocity_max_desc {
            get {
                return ResourceManager.GetString("t_w_velocity_max_desc", resourceCulture);
            }
        }
        
        internal static string t_w_velocity_max_name {
            get {
                return ResourceManager.GetString("t_w_velocity_max_name", resourceCulture);
            }
        }
        
        internal static string t_w_velocity_min_desc {
            get {
                return ResourceManager.GetString("t_w_velocity_min_desc", resourceCulture);
            }
        }
        
        internal static string t_w_velocity_min_name {
            get {
                return ResourceManager.GetString("t_w_velocity_min_name", resourceCulture);
            }
        }
        
        internal static string t_w_velocity_radar {
            get {
                return ResourceManager.GetString("t_w_velocity_radar", resourceCulture);
            }
        }
        
        internal static string t_w_velocity_unit_desc {
            get {
                return ResourceManager.GetString("t_w_velocity_unit_desc", resourceCulture);
            }
        }
        
        internal static string t_w_velocity_unit_name {
            get {
                return ResourceManager.GetString("t_w_velocity_unit_name", resourceCulture);
            }
        }
        
        internal static string t_w_warm_up_time_desc {
            get {
                return ResourceManager.GetString("t_w_warm_up_time_desc", resourceCulture);
            }
        }
        
        internal static string t_w_warm_up_time_name {
            get {
                return ResourceManager.GetString("t_w_warm_up_time_name", resourceCulture);
            }
        }
        
        internal static string t_wake_up {
            get {
                return ResourceManager.GetString("t_wake_up", resourceCulture);
            }
        }
        
        internal static string t_wake_up_colon {
            get {
                return ResourceManager.GetString("t_wake_up_colon", resourceCulture);
            }
        }
        
        internal static string t_warm_up_time {
            get {
                return ResourceManager.GetString("t_warm_up_time", resourceCulture);
            }
        }
        
        internal static string t_warm_up_time_colon {
            get {
                return ResourceManager.GetString("t_warm_up_time_colon", resourceCulture);
            }
        }
        
        internal static string t_warning {
            get {
                return ResourceManager.GetString("t_warning", resourceCulture);
            }
        }
        
        internal static string t_water_level_graph_title {
            get {
                return ResourceManager.GetString("t_water_level_graph_title", resourceCulture);
            }
        }
    }
}

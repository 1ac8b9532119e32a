namespace TalveVio.Properties {
    internal partial class de {
        
        internal static string t_reset_msrs_success {
            get {
                return ResourceManager.GetString("t_reset_msrs_success", resourceCulture);
            }
        }
        
        internal static string t_reset_storage_btn {
            get {
                return ResourceManager.GetString("t_reset_storage_btn", resourceCulture);
            }
        }
        
        internal static string t_reset_storage_confirm {
            get {
                return ResourceManager.GetString("t_reset_storage_confirm", resourceCulture);
            }
        }
        
        internal static string t_reset_storage_no_confirmation {
            get {
                return ResourceManager.GetString("t_reset_storage_no_confirmation", resourceCulture);
            }
        }
        
        internal static string t_reset_storage_success {
            get {
                return ResourceManager.GetString("t_reset_storage_success", resourceCulture);
            }
        }
        
        internal static string t_reset_total_volume_confirm {
            get {
                return ResourceManager.GetString("t_reset_total_volume_confirm", resourceCulture);
            }
        }
        
        internal static string t_response_field_index {
            get {
                return ResourceManager.GetString("t_response_field_index", resourceCulture);
            }
        }
        
        internal static string t_response_field_index_colon {
            get {
                return ResourceManager.GetString("t_response_field_index_colon", resourceCulture);
            }
        }
        
        internal static string t_resume_recording_data {
            get {
                return ResourceManager.GetString("t_resume_recording_data", resourceCulture);
            }
        }
        
        internal static string t_rms {
            get {
                return ResourceManager.GetString("t_rms", resourceCulture);
            }
        }
        
        internal static string t_rs232_device_type_help {
            get {
                return ResourceManager.GetString("t_rs232_device_type_help", resourceCulture);
            }
        }
        
        internal static string t_rs232_port_help {
            get {
                return ResourceManager.GetString("t_rs232_port_help", resourceCulture);
            }
        }
        
        internal static string t_rs232_port_occupied {
            get {
                return ResourceManager.GetString("t_rs232_port_occupied", resourceCulture);
            }
        }
        
        internal static string t_run_cycle {
            get {
                return ResourceManager.GetString("t_run_cycle", resourceCulture);
            }
        }
        
        internal static string t_save {
            get {
                return ResourceManager.GetString("t_save", resourceCulture);
            }
        }
        
        internal static string t_save_changes {
            get {
                return ResourceManager.GetString("t_save_changes", resourceCulture);
            }
        }
        
        internal static string t_save_changes_fail {
            get {
                return ResourceManager.GetString("t_save_changes_fail", resourceCulture);
            }
        }
        
        internal static string t_save_config_fail {
            get {
                return ResourceManager.GetString("t_save_config_fail", resourceCulture);
            }
        }
        
        internal static string t_save_config_success {
            get {
                return ResourceManager.GetString("t_save_config_success", resourceCulture);
            }
        }
        
        internal static string t_save_configuration {
            get {
                return ResourceManager.GetString("t_save_configuration", resourceCulture);
            }
        }
        
        internal static string t_save_data_upload_config {
            get {
                return ResourceManager.GetString("t_save_data_upload_config", resourceCulture);
            }
        }
        
        internal static string t_save_echo_curve {
            get {
                return ResourceManager.GetString("t_save_echo_curve", resourceCulture);
            }
        }
        
        internal static string t_save_image {
            get {
                return ResourceManager.GetString("t_save_image", resourceCulture);
            }
        }
        
        internal static string t_save_image_fail_capital {
            get {
                return ResourceManager.GetString("t_save_image_fail_capital", resourceCulture);
            }
        }
        
        internal static string t_save_image_success_capital {
            get {
                return ResourceManager.GetString("t_save_image_success_capital", resourceCulture);
            }
        }
        
        internal static string t_save_log {
            get {
                return ResourceManager.GetString("t_save_log", resourceCulture);
            }
        }
        
        internal static string t_save_log_fail {
            get {
                return ResourceManager.GetString("t_save_log_fail", resourceCulture);
            }
        }
        
        internal static string t_save_modbus_registers_fail {
            get {
                return ResourceManager.GetString("t_save_modbus_registers_fail", resourceCulture);
            }
        }
        
        internal static string t_save_to_file_fail {
            get {
                return ResourceManager.GetString("t_save_to_file_fail", resourceCulture);
            }
        }
        
        internal static string t_save_without_dicharge_params {
            get {
                return ResourceManager.GetString("t_save_without_dicharge_params", resourceCulture);
            }
        }
        
        internal static string t_save_without_geometry {
            get {
                return ResourceManager.GetString("t_save_without_geometry", resourceCulture);
            }
        }
        
        internal static string t_script_not_uploaded {
            get {
                return ResourceManager.GetString("t_script_not_uploaded", resourceCulture);
            }
        }
        
        internal static string t_sdi_12_address {
            get {
                return ResourceManager.GetString("t_sdi_12_address", resourceCulture);
            }
        }
        
        internal static string t_sdi_12_address_colon {
            get {
                return ResourceManager.GetString("t_sdi_12_address_colon", resourceCulture);
            }
        }
        
        internal static string t_sdi_12_id {
            get {
                return ResourceManager.GetString("t_sdi_12_id", resourceCulture);
            }
        }
        
        internal static string t_sdi_12_position {
            get {
                return ResourceManager.GetString("t_sdi_12_position", resourceCulture);
            }
        }
        
        internal static string t_sdi_baud_rate_desc {
            get {
                return ResourceManager.GetString("t_sdi_baud_rate_desc", resourceCulture);
            }
        }
        
        internal static string t_sdi_baud_rate_name {
            get {
                return ResourceManager.GetString("t_sdi_baud_rate_name", resourceCulture);
            }
        }
        
        internal static string t_sdi_connect_success {
            get {
                return ResourceManager.GetString("t_sdi_connect_success", resourceCulture);
            }
        }
        
        internal static string t_sdi_device_type_desc {
            get {
                return ResourceManager.GetString("t_sdi_device_type_desc", resourceCulture);
            }
        }
        
        internal static string t_sdi_device_type_name {
            get {
                return ResourceManager.GetString("t_sdi_device_type_name", resourceCulture);
            }
        }
        
        internal static string t_sdi_firmware_desc {
            get {
                return ResourceManager.GetString("t_sdi_firmware_desc", resourceCulture);
            }
        }
        
        internal static string t_sdi_firmware_name {
            get {
                return ResourceManager.GetString("t_sdi_firmware_name", resourceCulture);
            }
        }
        
        internal static string t_sdi_num_devices_desc {
            get {
                return ResourceManager.GetString("t_sdi_num_devices_desc", resourceCulture);
            }
        }
        
        internal static string t_sdi_num_devices_name {
            get {
                return ResourceManager.GetString("t_sdi_num_devices_name", resourceCulture);
            }
        }
        
        internal static string t_sdi_sd12_adapter {
            get {
                return ResourceManager.GetString("t_sdi_sd12_adapter", resourceCulture);
            }
        }
        
        internal static string t_sdi_serial_number_desc {
            get {
                return ResourceManager.GetString("t_sdi_serial_number_desc", resourceCulture);
            }
        }
        
        internal static string t_sdi_serial_number_name {
            get {
                return ResourceManager.GetString("t_sdi_serial_number_name", resourceCulture);
            }
        }
        
        internal static string t_sdi12_address {
            get {
                return ResourceManager.GetString("t_sdi12_address", resourceCulture);
            }
        }
        
        internal static string t_sdi12_address_help {
            get {
                return ResourceManager.GetString("t_sdi12_address_help", resourceCulture);
            }
        }
        
        internal static string t_sdi12_address_occupied {
            get {
                return ResourceManager.GetString("t_sdi12_address_occupied", resourceCulture);
            }
        }
        
        internal static string t_sdi12_command {
            get {
                return ResourceManager.GetString("t_sdi12_command", resourceCulture);
            }
        }
        
        internal static string t_sdi12_command_colon {
            get {
                return ResourceManager.GetString("t_sdi12_command_colon", resourceCulture);
            }
        }
        
        internal static string t_sdi12_command_help {
            get {
                return ResourceManager.GetString("t_sdi12_command_help", resourceCulture);
            }
        }
        
        internal static string t_sdi12_console_tab {
            get {
                return ResourceManager.GetString("t_sdi12_console_tab", resourceCulture);
            }
        }
        
        internal static string t_sdi12_custom_command_help {
            get {
                return ResourceManager.GetString("t_sdi12_custom_command_help", resourceCulture);
            }
        }
        
        internal static string t_sdi12_id_range {
            get {
                return ResourceManager.GetString("t_sdi12_id_range", resourceCulture);
            }
        }
        
        internal static string t_sdi12_msr_name_help {
            get {
                return ResourceManager.GetString("t_sdi12_msr_name_help", resourceCulture);
            }
        }
        
        internal static string t_sdi12_msr_unit_help {
            get {
                return ResourceManager.GetString("t_sdi12_msr_unit_help", resourceCulture);
            }
        }
        
        internal static string t_sdi12_multiplier_help {
            get {
                return ResourceManager.GetString("t_sdi12_multiplier_help", resourceCulture);
            }
        }
        
        internal static string t_sdi12_offset_help {
            get {
                return ResourceManager.GetString("t_sdi12_offset_help", resourceCulture);
            }
        }
        
        internal static string t_sdi12_port_help {
            get {
                return ResourceManager.GetString("t_sdi12_port_help", resourceCulture);
            }
        }
        
        internal static string t_sdi12_port_occupied {
            get {
                return ResourceManager.GetString("t_sdi12_port_occupied", resourceCulture);
            }
        }
        
        internal static string t_sdi12_response_field_index_help {
            get {
                return ResourceManager.GetString("t_sdi12_response_field_index_help", resourceCulture);
            }
        }
        
        internal static string t_sdi12_unit_conversion_help {
            get {
                return ResourceManager.GetString("t_sdi12_unit_conversion_help", resourceCulture);
            }
        }
        
        internal static string t_sdi12_use_checksums_help {
            get {
                return ResourceManager.GetString("t_sdi12_use_checksums_help", resourceCulture);
            }
        }
        
        internal static string t_second_point {
            get {
                return ResourceManager.GetString("t_second_point", resourceCulture);
            }
        }
        
        internal static string t_select_a_mapped_device {
            get {
                return ResourceManager.GetString("t_select_a_mapped_device", resourceCulture);
            }
        }
        
        internal static string t_select_another_address {
            get {
                return ResourceManager.GetString("t_select_another_address", resourceCulture);
            }
        }
        
        internal static string t_select_another_port {
            get {
                return ResourceManager.GetString("t_select_another_port", resourceCulture);
            }
        }
        
        internal static string t_select_category {
            get {
                return ResourceManager.GetString("t_select_category", resourceCulture);
            }
        }
        
        internal static string t_select_channel_material {
            get {
                return ResourceManager.GetString("t_select_channel_material", resourceCulture);
            }
        }
        
        internal static string t_select_debug_flags {
            get {
                return ResourceManager.GetString("t_select_debug_flags", resourceCulture);
            }
        }
        
        internal static string t_select_device {
            get {
                return ResourceManager.GetString("t_select_device", resourceCulture);
            }
        }
        
        internal static string t_select_interval {
            get {
                return ResourceManager.GetString("t_select_interval", resourceCulture);
            }
        }
        
        internal static string t_select_num_of_latest_msrs_to_display {
            get {
                return ResourceManager.GetString("t_select_num_of_latest_msrs_to_display", resourceCulture);
            }
        }
        
        internal static string t_select_num_of_latest_msrs_to_export {
            get {
                return ResourceManager.GetString("t_select_num_of_latest_msrs_to_export", resourceCulture);
            }
        }
        
        internal static string t_select_or_define_profile {
            get {
                return ResourceManager.GetString("t_select_or_define_profile", resourceCulture);
            }
        }
        
        internal static string t_select_profile_shape {
            get {
                return ResourceManager.GetString("t_select_profile_shape", resourceCulture);
            }
        }
        
        internal static string t_select_profile_shape_title {
            get {
                return ResourceManager.GetString("t_select_profile_shape_title", resourceCulture);
            }
        }
        
        internal static string t_select_qty {
            get {
                return ResourceManager.GetString("t_select_qty", resourceCulture);
            }
        }
        
        internal static string t_select_shape {
            get {
                return ResourceManager.GetString("t_select_shape", resourceCulture);
            }
        }
        
        internal static string t_select_unit {
            get {
                return ResourceManager.GetString("t_select_unit", resourceCulture);
            }
        }
        
        internal static string t_select_unit_before_proceeding {
            get {
                return ResourceManager.GetString("t_select_unit_before_proceeding", resourceCulture);
            }
        }
        
        internal static string t_select_unit_type {
            get {
                return ResourceManager.GetString("t_select_unit_type", resourceCulture);
            }
        }
        
        internal static string t_select_xml_files_to_import {
            get {
                return ResourceManager.GetString("t_select_xml_files_to_import", resourceCulture);
            }
        }
        
        internal static string t_selected_address_occupied {
            get {
                return ResourceManager.GetString("t_selected_address_occupied", resourceCulture);
            }
        }
        
        internal static string t_selected_file_incorrect_format {
            get {
                return ResourceManager.GetString("t_selected_file_incorrect_format", resourceCulture);
            }
        }
        
        internal static string t_send {
            get {
                return ResourceManager.GetString("t_send", resourceCulture);
            }
        }
        
        internal static string t_send_every_time {
            get {
                return ResourceManager.GetString("t_send_every_time", resourceCulture);
            }
        }
        
        internal static string t_send_every_time_colon {
            get {
                return ResourceManager.GetString("t_send_every_time_colon", resourceCulture);
            }
        }
        
        internal static string t_send_every_time_help {
            get {
                return ResourceManager.GetString("t_send_every_time_help", resourceCulture);
            }
        }
        
        internal static string t_send_sms {
            get {
                return ResourceManager.GetString("t_send_sms", resourceCulture);
            }
        }
        
        internal static string t_send_sys_time {
            get {
                return ResourceManager.GetString("t_send_sys_time", resourceCulture);
            }
        }
        
        internal static string t_send_to_number {
            get {
                return ResourceManager.GetString("t_send_to_number", resourceCulture);
            }
        }
        
        internal static string t_sensor_must_be_higher {
            get {
                return ResourceManager.GetString("t_sensor_must_be_higher", resourceCulture);
            }
        }
        
        internal static string t_sensor_must_be_lower {
            get {
                return ResourceManager.GetString("t_sensor_must_be_lower", resourceCulture);
            }
        }
        
        internal static string t_sensor_position_not_set {
            get {
                return ResourceManager.GetString("t_sensor_position_not_set", resourceCulture);
            }
        }
        
        internal static string t_sensor_x_offset {
            get {
                return ResourceManager.GetString("t_sensor_x_offset", resourceCulture);
            }
        }
        
        internal static string t_sensor_y_offset {
            get {
                return ResourceManager.GetString("t_sensor_y_offset", resourceCulture);
            }
        }
        
        internal static string t_server_address {
            get {
                return ResourceManager.GetString("t_server_address", resourceCulture);
            }
        }
        
        internal static string t_server_address_help {
            get {
                return ResourceManager.GetString("t_server_address_help", resourceCulture);
            }
        }
        
        internal static string t_server_port {
            get {
                return ResourceManager.GetString("t_server_port", resourceCulture);
            }
        }
        
        internal static string t_server_port_help {
            get {
                return ResourceManager.GetString("t_server_port_help", resourceCulture);
            }
        }
        
        internal static string t_server_port_must_be_number {
            get {
                return ResourceManager.GetString("t_server_port_must_be_number", resourceCulture);
            }
        }
        
        internal static string t_set {
            get {
                return ResourceManager.GetString("t_set", resourceCulture);
            }
        }
        
        internal static string t_set_background {
            get {
                return ResourceManager.GetString("t_set_background", resourceCulture);
            }
        }
        
        internal static string t_set_radar_x_offset {
            get {
                return ResourceManager.GetString("t_set_radar_x_offset", resourceCulture);
            }
        }
        
        internal static string t_set_radar_y_offset {
            get {
                return ResourceManager.GetString("t_set_radar_y_offset", resourceCulture);
            }
        }
        
        internal static string t_set_sys_time_fail {
            get {
                return ResourceManager.GetString("t_set_sys_time_fail", resourceCulture);
            }
        }
        
        internal static string t_set_sys_time_success {
            get {
                return ResourceManager.GetString("t_set_sys_time_success", resourceCulture);
            }
        }
        
        internal static string t_set_to_computer_time {
            get {
                return ResourceManager.GetString("t_set_to_computer_time", resourceCulture);
            }
        }
        
        internal static string t_set_y_offset_before_proceeding {
            get {
                return ResourceManager.GetString("t_set_y_offset_before_proceeding", resourceCulture);
            }
        }
        
        internal static string t_setting_not_changed {
            get {
                return ResourceManager.GetString("t_setting_not_changed", resourceCulture);
            }
        }
        
        internal static string t_settings_tab {
            get {
                return ResourceManager.GetString("t_settings_tab", resourceCulture);
            }
        }
        
        internal static string t_sftp {
            get {
                return ResourceManager.GetString("t_sftp", resourceCulture);
            }
        }
        
        internal static string t_shape_selection_not_available {
            get {
                return ResourceManager.GetString("t_shape_selection_not_available", resourceCulture);
            }
        }
        
        internal static string t_shift_and_zoom {
            get {
                return ResourceManager.GetString("t_shift_and_zoom", resourceCulture);
            }
        }
        
        internal static string t_show_log {
            get {
                return ResourceManager.GetString("t_show_log", resourceCulture);
            }
        }
        
        internal static string t_signal_level_help {
            get {
                return ResourceManager.GetString("t_signal_level_help", resourceCulture);
            }
        }
        
        internal static string t_signal_level_series_title {
            get {
                return ResourceManager.GetString("t_signal_level_series_title", resourceCulture);
            }
        }
        
        internal static string t_signal_status {
            get {
                return ResourceManager.GetString("t_signal_status", resourceCulture);
            }
        }
        
        internal static string t_signal_status_colon {
            get {
                return ResourceManager.GetString("t_signal_status_colon", resourceCulture);
            }
        }
        
        internal static string t_signal_strength {
            get {
                return ResourceManager.GetString("t_signal_strength", resourceCulture);
            }
        }
        
        internal static string t_signal_strength_status {
            get {
                return ResourceManager.GetString("t_signal_strength_status", resourceCulture);
            }
        }
        
        internal static string t_signed {
            get {
                return ResourceManager.GetString("t_signed", resourceCulture);
            }
        }
        
        internal static string t_significant_wave_height_graph_title {
            get {
                return ResourceManager.GetString("t_significant_wave_height_graph_title", resourceCulture);
            }
        }
        
        internal static string t_size {
            get {
                return ResourceManager.GetString("t_size", resourceCulture);
            }
        }
        
        internal static string t_skipping_connectiong_to_server {
            get {
                return ResourceManager.GetString("t_skipping_connectiong_to_server", resourceCulture);
            }
        }
        
        internal static string t_snapshot_taken {
            get {
                return ResourceManager.GetString("t_snapshot_taken", resourceCulture);
            }
        }
        
        internal static string t_snapshot_taken_swith_to_rs232 {
            get {
                return ResourceManager.GetString("t_snapshot_taken_swith_to_rs232", resourceCulture);
            }
        }
        
        internal static string t_snow_level_graph_title {
            get {
                return ResourceManager.GetString("t_snow_level_graph_title", resourceCulture);
            }
        }
        
        internal static string t_snow_level_sensor {
            get {
                return ResourceManager.GetString("t_snow_level_sensor", resourceCulture);
            }
        }
        
        internal static string t_snr_error_help {
            get {
                return ResourceManager.GetString("t_snr_error_help", resourceCulture);
            }
        }
        
        internal static string t_snr_graph_title {
            get {
                return ResourceManager.GetString("t_snr_graph_title", resourceCulture);
            }
        }
        
        internal static string t_snr_help {
            get {
                return ResourceManager.GetString("t_snr_help", resourceCulture);
            }
        }
        
        internal static string t_snr_series_title {
            get {
                return ResourceManager.GetString("t_snr_series_title", resourceCulture);
            }
        }
        
        internal static string t_so_apn_desc {
            get {
                return ResourceManager.GetString("t_so_apn_desc", resourceCulture);
            }
        }
        
        internal static string t_so_apn_name {
            get {
                return ResourceManager.GetString("t_so_apn_name", resourceCulture);
            }
        }
        
        internal static string t_so_charge_current_desc {
            get {
                return ResourceManager.GetString("t_so_charge_current_desc", resourceCulture);
            }
        }
        
        internal static string t_so_charge_current_name {
            get {
                return ResourceManager.GetString("t_so_charge_current_name", resourceCulture);
            }
        }
        
        internal static string t_so_connect_success {
            get {
                return ResourceManager.GetString("t_so_connect_success", resourceCulture);
            }
        }
        
        internal static string t_so_data_logger {
            get {
                return ResourceManager.GetString("t_so_data_logger", resourceCulture);
            }
        }
        
        internal static string t_so_dns_desc {
            get {
                return ResourceManager.GetString("t_so_dns_desc", resourceCulture);
            }
        }
        
        internal static string t_so_dns_name {
            get {
                return ResourceManager.GetString("t_so_dns_name", resourceCulture);
            }
        }
        
        internal static string t_so_enable_charge_desc {
            get {
                return ResourceManager.GetString("t_so_enable_charge_desc", resourceCulture);
            }
        }
        
        internal static string t_so_enable_charge_name {
            get {
                return ResourceManager.GetString("t_so_enable_charge_name", resourceCulture);
            }
        }
        
        internal static string t_so_firmware_desc {
            get {
                return ResourceManager.GetString("t_so_firmware_desc", resourceCulture);
            }
        }
        
        internal static string t_so_firmware_name {
            get {
                return ResourceManager.GetString("t_so_firmware_name", resourceCulture);
            }
        }
        
        internal static string t_so_fw_not_valid {
            get {
                return ResourceManager.GetString("t_so_fw_not_valid", resourceCulture);
            }
        }
        
        internal static string t_so_logger_id_desc {
            get {
                return ResourceManager.GetString("t_so_logger_id_desc", resourceCulture);
            }
        }
        
        internal static string t_so_logger_id_name {
            get {
                return ResourceManager.GetString("t_so_logger_id_name", resourceCulture);
            }
        }
        
        internal static string t_so_max_charge_voltage_desc {
            get {
                return ResourceManager.GetString("t_so_max_charge_voltage_desc", resourceCulture);
            }
        }
        
        internal static string t_so_max_charge_voltage_name {
            get {
                return ResourceManager.GetString("t_so_max_charge_voltage_name", resourceCulture);
            }
        }
        
        internal static string t_so_mobile_operator_lock_desc {
            get {
                return ResourceManager.GetString("t_so_mobile_operator_lock_desc", resourceCulture);
            }
        }
        
        internal static string t_so_mobile_operator_lock_name {
            get {
                return ResourceManager.GetString("t_so_mobile_operator_lock_name", resourceCulture);
            }
        }
        
        internal static string t_so_modem_connection_desc {
            get {
                return ResourceManager.GetString("t_so_modem_connection_desc", resourceCulture);
            }
        }
        
        internal static string t_so_modem_connection_name {
            get {
                return ResourceManager.GetString("t_so_modem_connection_name", resourceCulture);
            }
        }
        
        internal static string t_so_mppt_voltage_desc {
            get {
                return ResourceManager.GetString("t_so_mppt_voltage_desc", resourceCulture);
            }
        }
        
        internal static string t_so_mppt_voltage_name {
            get {
                return ResourceManager.GetString("t_so_mppt_voltage_name", resourceCulture);
            }
        }
        
        internal static string t_so_no_charge_temp_desc {
            get {
                return ResourceManager.GetString("t_so_no_charge_temp_desc", resourceCulture);
            }
        }
        
        internal static string t_so_no_charge_temp_name {
            get {
                return ResourceManager.GetString("t_so_no_charge_temp_name", resourceCulture);
            }
        }
        
        internal static string t_so_password_desc {
            get {
                return ResourceManager.GetString("t_so_password_desc", resourceCulture);
            }
        }
        
        internal static string t_so_password_name {
            get {
                return ResourceManager.GetString("t_so_password_name", resourceCulture);
            }
        }
        
        internal static string t_so_script_path_desc {
            get {
                return ResourceManager.GetString("t_so_script_path_desc", resourceCulture);
            }
        }
        
        internal static string t_so_script_path_name {
            get {
                return ResourceManager.GetString("t_so_script_path_name", resourceCulture);
            }
        }
        
        internal static string t_so_send_alert_desc {
            get {
                return ResourceManager.GetString("t_so_send_alert_desc", resourceCulture);
            }
        }
        
        internal static string t_so_send_alert_name {
            get {
                return ResourceManager.GetString("t_so_send_alert_name", resourceCulture);
            }
        }
        
        internal static string t_so_server_address_desc {
            get {
                return ResourceManager.GetString("t_so_server_address_desc", resourceCulture);
            }
        }
        
        internal static string t_so_server_address_name {
            get {
                return ResourceManager.GetString("t_so_server_address_name", resourceCulture);
            }
        }
        
        internal static string t_so_username_desc {
            get {
                return ResourceManager.GetString("t_so_username_desc", resourceCulture);
            }
        }
        
        internal static string t_so_username_name {
            get {
                return ResourceManager.GetString("t_so_username_name", resourceCulture);
            }
        }
        
        internal static string t_some_devices_not_compatible {
            get {
                return ResourceManager.GetString("t_some_devices_not_compatible", resourceCulture);
            }
        }
        
        internal static string t_sop_accumulation_period_desc {
            get {
                return ResourceManager.GetString("t_sop_accumulation_period_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_accumulation_period_name {
            get {
                return ResourceManager.GetString("t_sop_accumulation_period_name", resourceCulture);
            }
        }
        
        internal static string t_sop_address_assignment_desc {
            get {
                return ResourceManager.GetString("t_sop_address_assignment_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_address_assignment_name {
            get {
                return ResourceManager.GetString("t_sop_address_assignment_name", resourceCulture);
            }
        }
        
        internal static string t_sop_apn_desc {
            get {
                return ResourceManager.GetString("t_sop_apn_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_apn_name {
            get {
                return ResourceManager.GetString("t_sop_apn_name", resourceCulture);
            }
        }
        
        internal static string t_sop_battery_charge_current_desc {
            get {
                return ResourceManager.GetString("t_sop_battery_charge_current_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_battery_charge_current_name {
            get {
                return ResourceManager.GetString("t_sop_battery_charge_current_name", resourceCulture);
            }
        }
        
        internal static string t_sop_battery_discharge_current_desc {
            get {
                return ResourceManager.GetString("t_sop_battery_discharge_current_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_battery_discharge_current_name {
            get {
                return ResourceManager.GetString("t_sop_battery_discharge_current_name", resourceCulture);
            }
        }
        
        internal static string t_sop_battery_voltage_desc {
            get {
                return ResourceManager.GetString("t_sop_battery_voltage_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_battery_voltage_name {
            get {
                return ResourceManager.GetString("t_sop_battery_voltage_name", resourceCulture);
            }
        }
        
        internal static string t_sop_charge_current_desc {
            get {
                return ResourceManager.GetString("t_sop_charge_current_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_charge_current_name {
            get {
                return ResourceManager.GetString("t_sop_charge_current_name", resourceCulture);
            }
        }
        
        internal static string t_sop_connect_success {
            get {
                return ResourceManager.GetString("t_sop_connect_success", resourceCulture);
            }
        }
        
        internal static string t_sop_data_logger {
            get {
                return ResourceManager.GetString("t_sop_data_logger", resourceCulture);
            }
        }
        
        internal static string t_sop_device_type_desc {
            get {
                return ResourceManager.GetString("t_sop_device_type_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_device_type_name {
            get {
                return ResourceManager.GetString("t_sop_device_type_name", resourceCulture);
            }
        }
        
        internal static string t_sop_dns_addresses_desc {
            get {
                return ResourceManager.GetString("t_sop_dns_addresses_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_dns_addresses_name {
            get {
                return ResourceManager.GetString("t_sop_dns_addresses_name", resourceCulture);
            }
        }
        
        internal static string t_sop_dns_desc {
            get {
                return ResourceManager.GetString("t_sop_dns_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_dns_name {
            get {
                return ResourceManager.GetString("t_sop_dns_name", resourceCulture);
            }
        }
        
        internal static string t_sop_enable_charge_desc {
            get {
                return ResourceManager.GetString("t_sop_enable_charge_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_enable_charge_name {
            get {
                return ResourceManager.GetString("t_sop_enable_charge_name", resourceCulture);
            }
        }
        
        internal static string t_sop_eth_dhcp_ip_address_desc {
            get {
                return ResourceManager.GetString("t_sop_eth_dhcp_ip_address_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_eth_dhcp_ip_address_name {
            get {
                return ResourceManager.GetString("t_sop_eth_dhcp_ip_address_name", resourceCulture);
            }
        }
        
        internal static string t_sop_firmware_desc {
            get {
                return ResourceManager.GetString("t_sop_firmware_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_firmware_name {
            get {
                return ResourceManager.GetString("t_sop_firmware_name", resourceCulture);
            }
        }
        
        internal static string t_sop_full_charge_capacity_desc {
            get {
                return ResourceManager.GetString("t_sop_full_charge_capacity_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_full_charge_capacity_name {
            get {
                return ResourceManager.GetString("t_sop_full_charge_capacity_name", resourceCulture);
            }
        }
        
        internal static string t_sop_fw_not_valid {
            get {
                return ResourceManager.GetString("t_sop_fw_not_valid", resourceCulture);
            }
        }
        
        internal static string t_sop_gateway_address_desc {
            get {
                return ResourceManager.GetString("t_sop_gateway_address_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_gateway_address_name {
            get {
                return ResourceManager.GetString("t_sop_gateway_address_name", resourceCulture);
            }
        }
        
        internal static string t_sop_humidity_desc {
            get {
                return ResourceManager.GetString("t_sop_humidity_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_humidity_name {
            get {
                return ResourceManager.GetString("t_sop_humidity_name", resourceCulture);
            }
        }
        
        internal static string t_sop_input_voltage_desc {
            get {
                return ResourceManager.GetString("t_sop_input_voltage_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_input_voltage_name {
            get {
                return ResourceManager.GetString("t_sop_input_voltage_name", resourceCulture);
            }
        }
        
        internal static string t_sop_internal_storage_desc {
            get {
                return ResourceManager.GetString("t_sop_internal_storage_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_internal_storage_name {
            get {
                return ResourceManager.GetString("t_sop_internal_storage_name", resourceCulture);
            }
        }
        
        internal static string t_sop_ip_address_desc {
            get {
                return ResourceManager.GetString("t_sop_ip_address_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_ip_address_name {
            get {
                return ResourceManager.GetString("t_sop_ip_address_name", resourceCulture);
            }
        }
        
        internal static string t_sop_logger_id_desc {
            get {
                return ResourceManager.GetString("t_sop_logger_id_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_logger_id_name {
            get {
                return ResourceManager.GetString("t_sop_logger_id_name", resourceCulture);
            }
        }
        
        internal static string t_sop_logger_temp_desc {
            get {
                return ResourceManager.GetString("t_sop_logger_temp_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_logger_temp_name {
            get {
                return ResourceManager.GetString("t_sop_logger_temp_name", resourceCulture);
            }
        }
        
        internal static string t_sop_mac_address_desc {
            get {
                return ResourceManager.GetString("t_sop_mac_address_desc", resourceCulture);
            }
        }
        
        internal static string t_sop_mac_address_name {
            get {
                return ResourceManager.GetString("t_sop_mac_address_name", resourceCulture);
            }
        }
    }
}

namespace TalveVio.Properties {
    internal partial class de {
        
        internal static string t_console_sdi12_address_help {
            get {
                return ResourceManager.GetString("t_console_sdi12_address_help", resourceCulture);
            }
        }
        
        internal static string t_console_sdi12_position_help {
            get {
                return ResourceManager.GetString("t_console_sdi12_position_help", resourceCulture);
            }
        }
        
        internal static string t_console_type_help {
            get {
                return ResourceManager.GetString("t_console_type_help", resourceCulture);
            }
        }
        
        internal static string t_contact_ralsatra_support {
            get {
                return ResourceManager.GetString("t_contact_ralsatra_support", resourceCulture);
            }
        }
        
        internal static string t_contact_ralsatra_with_fws {
            get {
                return ResourceManager.GetString("t_contact_ralsatra_with_fws", resourceCulture);
            }
        }
        
        internal static string t_continue_with_update {
            get {
                return ResourceManager.GetString("t_continue_with_update", resourceCulture);
            }
        }
        
        internal static string t_continuous_mode_desc {
            get {
                return ResourceManager.GetString("t_continuous_mode_desc", resourceCulture);
            }
        }
        
        internal static string t_continuous_mode_tab {
            get {
                return ResourceManager.GetString("t_continuous_mode_tab", resourceCulture);
            }
        }
        
        internal static string t_converted_value {
            get {
                return ResourceManager.GetString("t_converted_value", resourceCulture);
            }
        }
        
        internal static string t_could_not_save_to_file {
            get {
                return ResourceManager.GetString("t_could_not_save_to_file", resourceCulture);
            }
        }
        
        internal static string t_create_custom {
            get {
                return ResourceManager.GetString("t_create_custom", resourceCulture);
            }
        }
        
        internal static string t_crest_period_spectrum_series_title {
            get {
                return ResourceManager.GetString("t_crest_period_spectrum_series_title", resourceCulture);
            }
        }
        
        internal static string t_crest_period_time_series_title {
            get {
                return ResourceManager.GetString("t_crest_period_time_series_title", resourceCulture);
            }
        }
        
        internal static string t_crossing_period_help {
            get {
                return ResourceManager.GetString("t_crossing_period_help", resourceCulture);
            }
        }
        
        internal static string t_current_420 {
            get {
                return ResourceManager.GetString("t_current_420", resourceCulture);
            }
        }
        
        internal static string t_current_distance_help {
            get {
                return ResourceManager.GetString("t_current_distance_help", resourceCulture);
            }
        }
        
        internal static string t_current_distance_snow_help {
            get {
                return ResourceManager.GetString("t_current_distance_snow_help", resourceCulture);
            }
        }
        
        internal static string t_current_fw {
            get {
                return ResourceManager.GetString("t_current_fw", resourceCulture);
            }
        }
        
        internal static string t_current_level_equal_to {
            get {
                return ResourceManager.GetString("t_current_level_equal_to", resourceCulture);
            }
        }
        
        internal static string t_current_level_help {
            get {
                return ResourceManager.GetString("t_current_level_help", resourceCulture);
            }
        }
        
        internal static string t_current_level_series_title {
            get {
                return ResourceManager.GetString("t_current_level_series_title", resourceCulture);
            }
        }
        
        internal static string t_current_level_snow_help {
            get {
                return ResourceManager.GetString("t_current_level_snow_help", resourceCulture);
            }
        }
        
        internal static string t_current_snr_help {
            get {
                return ResourceManager.GetString("t_current_snr_help", resourceCulture);
            }
        }
        
        internal static string t_current_velocity_equal_to {
            get {
                return ResourceManager.GetString("t_current_velocity_equal_to", resourceCulture);
            }
        }
        
        internal static string t_current_velocity_help {
            get {
                return ResourceManager.GetString("t_current_velocity_help", resourceCulture);
            }
        }
        
        internal static string t_current_velocity_series_title {
            get {
                return ResourceManager.GetString("t_current_velocity_series_title", resourceCulture);
            }
        }
        
        internal static string t_custom {
            get {
                return ResourceManager.GetString("t_custom", resourceCulture);
            }
        }
        
        internal static string t_custom_command {
            get {
                return ResourceManager.GetString("t_custom_command", resourceCulture);
            }
        }
        
        internal static string t_custom_command_warning {
            get {
                return ResourceManager.GetString("t_custom_command_warning", resourceCulture);
            }
        }
        
        internal static string t_custom_command2 {
            get {
                return ResourceManager.GetString("t_custom_command2", resourceCulture);
            }
        }
        
        internal static string t_custom_command2_colon {
            get {
                return ResourceManager.GetString("t_custom_command2_colon", resourceCulture);
            }
        }
        
        internal static string t_custom_python_script {
            get {
                return ResourceManager.GetString("t_custom_python_script", resourceCulture);
            }
        }
        
        internal static string t_custom_python_script_help {
            get {
                return ResourceManager.GetString("t_custom_python_script_help", resourceCulture);
            }
        }
        
        internal static string t_custom_script_tab {
            get {
                return ResourceManager.GetString("t_custom_script_tab", resourceCulture);
            }
        }
        
        internal static string t_cycle_running {
            get {
                return ResourceManager.GetString("t_cycle_running", resourceCulture);
            }
        }
        
        internal static string t_cycle_running_custom {
            get {
                return ResourceManager.GetString("t_cycle_running_custom", resourceCulture);
            }
        }
        
        internal static string t_cycle_sleeping {
            get {
                return ResourceManager.GetString("t_cycle_sleeping", resourceCulture);
            }
        }
        
        internal static string t_cycle_stopped {
            get {
                return ResourceManager.GetString("t_cycle_stopped", resourceCulture);
            }
        }
        
        internal static string t_cycle_stopping {
            get {
                return ResourceManager.GetString("t_cycle_stopping", resourceCulture);
            }
        }
        
        internal static string t_data_count {
            get {
                return ResourceManager.GetString("t_data_count", resourceCulture);
            }
        }
        
        internal static string t_data_format {
            get {
                return ResourceManager.GetString("t_data_format", resourceCulture);
            }
        }
        
        internal static string t_data_format_help {
            get {
                return ResourceManager.GetString("t_data_format_help", resourceCulture);
            }
        }
        
        internal static string t_data_interface {
            get {
                return ResourceManager.GetString("t_data_interface", resourceCulture);
            }
        }
        
        internal static string t_data_interface_colon {
            get {
                return ResourceManager.GetString("t_data_interface_colon", resourceCulture);
            }
        }
        
        internal static string t_data_interface_help {
            get {
                return ResourceManager.GetString("t_data_interface_help", resourceCulture);
            }
        }
        
        internal static string t_data_logger {
            get {
                return ResourceManager.GetString("t_data_logger", resourceCulture);
            }
        }
        
        internal static string t_data_storage_tab {
            get {
                return ResourceManager.GetString("t_data_storage_tab", resourceCulture);
            }
        }
        
        internal static string t_data_tab {
            get {
                return ResourceManager.GetString("t_data_tab", resourceCulture);
            }
        }
        
        internal static string t_data_type {
            get {
                return ResourceManager.GetString("t_data_type", resourceCulture);
            }
        }
        
        internal static string t_data_type_colon {
            get {
                return ResourceManager.GetString("t_data_type_colon", resourceCulture);
            }
        }
        
        internal static string t_data_upload {
            get {
                return ResourceManager.GetString("t_data_upload", resourceCulture);
            }
        }
        
        internal static string t_data_upload_settings_not_saved {
            get {
                return ResourceManager.GetString("t_data_upload_settings_not_saved", resourceCulture);
            }
        }
        
        internal static string t_data_upload_tab {
            get {
                return ResourceManager.GetString("t_data_upload_tab", resourceCulture);
            }
        }
        
        internal static string t_database_download_fail {
            get {
                return ResourceManager.GetString("t_database_download_fail", resourceCulture);
            }
        }
        
        internal static string t_database_download_success {
            get {
                return ResourceManager.GetString("t_database_download_success", resourceCulture);
            }
        }
        
        internal static string t_date_time_format {
            get {
                return ResourceManager.GetString("t_date_time_format", resourceCulture);
            }
        }
        
        internal static string t_date_time_format_help {
            get {
                return ResourceManager.GetString("t_date_time_format_help", resourceCulture);
            }
        }
        
        internal static string t_default_interface {
            get {
                return ResourceManager.GetString("t_default_interface", resourceCulture);
            }
        }
        
        internal static string t_default_interface_help {
            get {
                return ResourceManager.GetString("t_default_interface_help", resourceCulture);
            }
        }
        
        internal static string t_default_k_factor_values {
            get {
                return ResourceManager.GetString("t_default_k_factor_values", resourceCulture);
            }
        }
        
        internal static string t_define {
            get {
                return ResourceManager.GetString("t_define", resourceCulture);
            }
        }
        
        internal static string t_define_discharge_params_before_dfp_warning {
            get {
                return ResourceManager.GetString("t_define_discharge_params_before_dfp_warning", resourceCulture);
            }
        }
        
        internal static string t_define_manually {
            get {
                return ResourceManager.GetString("t_define_manually", resourceCulture);
            }
        }
        
        internal static string t_define_one_point {
            get {
                return ResourceManager.GetString("t_define_one_point", resourceCulture);
            }
        }
        
        internal static string t_define_qty_and_unit {
            get {
                return ResourceManager.GetString("t_define_qty_and_unit", resourceCulture);
            }
        }
        
        internal static string t_define_qty_and_unit_title {
            get {
                return ResourceManager.GetString("t_define_qty_and_unit_title", resourceCulture);
            }
        }
        
        internal static string t_define1 {
            get {
                return ResourceManager.GetString("t_define1", resourceCulture);
            }
        }
        
        internal static string t_defining_privacy_regions_title {
            get {
                return ResourceManager.GetString("t_defining_privacy_regions_title", resourceCulture);
            }
        }
        
        internal static string t_defining_privacy_text1 {
            get {
                return ResourceManager.GetString("t_defining_privacy_text1", resourceCulture);
            }
        }
        
        internal static string t_defining_privacy_text2 {
            get {
                return ResourceManager.GetString("t_defining_privacy_text2", resourceCulture);
            }
        }
        
        internal static string t_defining_privacy_text3 {
            get {
                return ResourceManager.GetString("t_defining_privacy_text3", resourceCulture);
            }
        }
        
        internal static string t_defining_privacy_text4 {
            get {
                return ResourceManager.GetString("t_defining_privacy_text4", resourceCulture);
            }
        }
        
        internal static string t_defining_privacy_text5 {
            get {
                return ResourceManager.GetString("t_defining_privacy_text5", resourceCulture);
            }
        }
        
        internal static string t_delete {
            get {
                return ResourceManager.GetString("t_delete", resourceCulture);
            }
        }
        
        internal static string t_delete_config_confirm {
            get {
                return ResourceManager.GetString("t_delete_config_confirm", resourceCulture);
            }
        }
        
        internal static string t_delete_config_success {
            get {
                return ResourceManager.GetString("t_delete_config_success", resourceCulture);
            }
        }
        
        internal static string t_delete_instrument {
            get {
                return ResourceManager.GetString("t_delete_instrument", resourceCulture);
            }
        }
        
        internal static string t_delete_instrument_confirm {
            get {
                return ResourceManager.GetString("t_delete_instrument_confirm", resourceCulture);
            }
        }
        
        internal static string t_delete_measurement {
            get {
                return ResourceManager.GetString("t_delete_measurement", resourceCulture);
            }
        }
        
        internal static string t_delete_measurement_confirm {
            get {
                return ResourceManager.GetString("t_delete_measurement_confirm", resourceCulture);
            }
        }
        
        internal static string t_delete_profile {
            get {
                return ResourceManager.GetString("t_delete_profile", resourceCulture);
            }
        }
        
        internal static string t_delete_profile_confirm {
            get {
                return ResourceManager.GetString("t_delete_profile_confirm", resourceCulture);
            }
        }
        
        internal static string t_delete_profile_success {
            get {
                return ResourceManager.GetString("t_delete_profile_success", resourceCulture);
            }
        }
        
        internal static string t_depth_graph_title {
            get {
                return ResourceManager.GetString("t_depth_graph_title", resourceCulture);
            }
        }
        
        internal static string t_description {
            get {
                return ResourceManager.GetString("t_description", resourceCulture);
            }
        }
        
        internal static string t_device {
            get {
                return ResourceManager.GetString("t_device", resourceCulture);
            }
        }
        
        internal static string t_device_name {
            get {
                return ResourceManager.GetString("t_device_name", resourceCulture);
            }
        }
        
        internal static string t_device_name_must_have {
            get {
                return ResourceManager.GetString("t_device_name_must_have", resourceCulture);
            }
        }
        
        internal static string t_device_name_must_start_with {
            get {
                return ResourceManager.GetString("t_device_name_must_start_with", resourceCulture);
            }
        }
        
        internal static string t_device_not_found {
            get {
                return ResourceManager.GetString("t_device_not_found", resourceCulture);
            }
        }
        
        internal static string t_device_not_in_upgrade_mode {
            get {
                return ResourceManager.GetString("t_device_not_in_upgrade_mode", resourceCulture);
            }
        }
        
        internal static string t_device_not_supported {
            get {
                return ResourceManager.GetString("t_device_not_supported", resourceCulture);
            }
        }
        
        internal static string t_device_opeartion_settings_btn {
            get {
                return ResourceManager.GetString("t_device_opeartion_settings_btn", resourceCulture);
            }
        }
        
        internal static string t_device_removed {
            get {
                return ResourceManager.GetString("t_device_removed", resourceCulture);
            }
        }
        
        internal static string t_device_temp_graph_title {
            get {
                return ResourceManager.GetString("t_device_temp_graph_title", resourceCulture);
            }
        }
        
        internal static string t_device_temp_help {
            get {
                return ResourceManager.GetString("t_device_temp_help", resourceCulture);
            }
        }
        
        internal static string t_device_temp_series_title {
            get {
                return ResourceManager.GetString("t_device_temp_series_title", resourceCulture);
            }
        }
        
        internal static string t_device_type {
            get {
                return ResourceManager.GetString("t_device_type", resourceCulture);
            }
        }
        
        internal static string t_device_type_colon {
            get {
                return ResourceManager.GetString("t_device_type_colon", resourceCulture);
            }
        }
        
        internal static string t_devices_tab {
            get {
                return ResourceManager.GetString("t_devices_tab", resourceCulture);
            }
        }
        
        internal static string t_dfp_parameters {
            get {
                return ResourceManager.GetString("t_dfp_parameters", resourceCulture);
            }
        }
        
        internal static string t_dfp_tab {
            get {
                return ResourceManager.GetString("t_dfp_tab", resourceCulture);
            }
        }
        
        internal static string t_digital_in_msr_duration_help {
            get {
                return ResourceManager.GetString("t_digital_in_msr_duration_help", resourceCulture);
            }
        }
        
        internal static string t_digital_in_msr_mode_help {
            get {
                return ResourceManager.GetString("t_digital_in_msr_mode_help", resourceCulture);
            }
        }
        
        internal static string t_digital_in_msr_name_help {
            get {
                return ResourceManager.GetString("t_digital_in_msr_name_help", resourceCulture);
            }
        }
        
        internal static string t_digital_in_msr_unit_help {
            get {
                return ResourceManager.GetString("t_digital_in_msr_unit_help", resourceCulture);
            }
        }
        
        internal static string t_digital_in_multiplier_help {
            get {
                return ResourceManager.GetString("t_digital_in_multiplier_help", resourceCulture);
            }
        }
        
        internal static string t_digital_in_port_help {
            get {
                return ResourceManager.GetString("t_digital_in_port_help", resourceCulture);
            }
        }
        
        internal static string t_digital_in_port_occupied {
            get {
                return ResourceManager.GetString("t_digital_in_port_occupied", resourceCulture);
            }
        }
        
        internal static string t_digital_in_pulse_counter_mode_help {
            get {
                return ResourceManager.GetString("t_digital_in_pulse_counter_mode_help", resourceCulture);
            }
        }
        
        internal static string t_digital_in_pulse_counting_help {
            get {
                return ResourceManager.GetString("t_digital_in_pulse_counting_help", resourceCulture);
            }
        }
        
        internal static string t_digital_in_signal_status_help {
            get {
                return ResourceManager.GetString("t_digital_in_signal_status_help", resourceCulture);
            }
        }
        
        internal static string t_digital_in_wake_up_help {
            get {
                return ResourceManager.GetString("t_digital_in_wake_up_help", resourceCulture);
            }
        }
        
        internal static string t_digital_state {
            get {
                return ResourceManager.GetString("t_digital_state", resourceCulture);
            }
        }
        
        internal static string t_direction_help {
            get {
                return ResourceManager.GetString("t_direction_help", resourceCulture);
            }
        }
        
        internal static string t_discard_change {
            get {
                return ResourceManager.GetString("t_discard_change", resourceCulture);
            }
        }
        
        internal static string t_discard_changes {
            get {
                return ResourceManager.GetString("t_discard_changes", resourceCulture);
            }
        }
        
        internal static string t_discharge_graph_title {
            get {
                return ResourceManager.GetString("t_discharge_graph_title", resourceCulture);
            }
        }
        
        internal static string t_discharge_help {
            get {
                return ResourceManager.GetString("t_discharge_help", resourceCulture);
            }
        }
        
        internal static string t_discharge_parameters {
            get {
                return ResourceManager.GetString("t_discharge_parameters", resourceCulture);
            }
        }
        
        internal static string t_discharge_params_not_defined_warning {
            get {
                return ResourceManager.GetString("t_discharge_params_not_defined_warning", resourceCulture);
            }
        }
        
        internal static string t_disconnect {
            get {
                return ResourceManager.GetString("t_disconnect", resourceCulture);
            }
        }
        
        internal static string t_disconnect_yes_no {
            get {
                return ResourceManager.GetString("t_disconnect_yes_no", resourceCulture);
            }
        }
        
        internal static string t_dot_net_version_warning {
            get {
                return ResourceManager.GetString("t_dot_net_version_warning", resourceCulture);
            }
        }
        
        internal static string t_download_database {
            get {
                return ResourceManager.GetString("t_download_database", resourceCulture);
            }
        }
        
        internal static string t_download_storage_btn {
            get {
                return ResourceManager.GetString("t_download_storage_btn", resourceCulture);
            }
        }
        
        internal static string t_download_storage_fail {
            get {
                return ResourceManager.GetString("t_download_storage_fail", resourceCulture);
            }
        }
        
        internal static string t_downloading_storage {
            get {
                return ResourceManager.GetString("t_downloading_storage", resourceCulture);
            }
        }
        
        internal static string t_dpt_baud_rate_desc {
            get {
                return ResourceManager.GetString("t_dpt_baud_rate_desc", resourceCulture);
            }
        }
        
        internal static string t_dpt_baud_rate_name {
            get {
                return ResourceManager.GetString("t_dpt_baud_rate_name", resourceCulture);
            }
        }
        
        internal static string t_dpt_decimal_point_offset_desc {
            get {
                return ResourceManager.GetString("t_dpt_decimal_point_offset_desc", resourceCulture);
            }
        }
        
        internal static string t_dpt_decimal_point_offset_name {
            get {
                return ResourceManager.GetString("t_dpt_decimal_point_offset_name", resourceCulture);
            }
        }
        
        internal static string t_dpt_density_value_desc {
            get {
                return ResourceManager.GetString("t_dpt_density_value_desc", resourceCulture);
            }
        }
        
        internal static string t_dpt_density_value_name {
            get {
                return ResourceManager.GetString("t_dpt_density_value_name", resourceCulture);
            }
        }
        
        internal static string t_dpt_depth_desc {
            get {
                return ResourceManager.GetString("t_dpt_depth_desc", resourceCulture);
            }
        }
        
        internal static string t_dpt_depth_name {
            get {
                return ResourceManager.GetString("t_dpt_depth_name", resourceCulture);
            }
        }
        
        internal static string t_dpt_device_id_desc {
            get {
                return ResourceManager.GetString("t_dpt_device_id_desc", resourceCulture);
            }
        }
        
        internal static string t_dpt_device_id_name {
            get {
                return ResourceManager.GetString("t_dpt_device_id_name", resourceCulture);
            }
        }
        
        internal static string t_dpt_linear_correction_desc {
            get {
                return ResourceManager.GetString("t_dpt_linear_correction_desc", resourceCulture);
            }
        }
        
        internal static string t_dpt_linear_correction_name {
            get {
                return ResourceManager.GetString("t_dpt_linear_correction_name", resourceCulture);
            }
        }
        
        internal static string t_dpt_measurement_desc {
            get {
                return ResourceManager.GetString("t_dpt_measurement_desc", resourceCulture);
            }
        }
        
        internal static string t_dpt_measurement_name {
            get {
                return ResourceManager.GetString("t_dpt_measurement_name", resourceCulture);
            }
        }
        
        internal static string t_dpt_parity_desc {
            get {
                return ResourceManager.GetString("t_dpt_parity_desc", resourceCulture);
            }
        }
        
        internal static string t_dpt_parity_name {
            get {
                return ResourceManager.GetString("t_dpt_parity_name", resourceCulture);
            }
        }
        
        internal static string t_dpt_temperature_desc {
            get {
                return ResourceManager.GetString("t_dpt_temperature_desc", resourceCulture);
            }
        }
        
        internal static string t_dpt_temperature_name {
            get {
                return ResourceManager.GetString("t_dpt_temperature_name", resourceCulture);
            }
        }
        
        internal static string t_dpt_unit_desc {
            get {
                return ResourceManager.GetString("t_dpt_unit_desc", resourceCulture);
            }
        }
        
        internal static string t_dpt_unit_name {
            get {
                return ResourceManager.GetString("t_dpt_unit_name", resourceCulture);
            }
        }
        
        internal static string t_dpt_zero_offset_desc {
            get {
                return ResourceManager.GetString("t_dpt_zero_offset_desc", resourceCulture);
            }
        }
        
        internal static string t_dpt_zero_offset_name {
            get {
                return ResourceManager.GetString("t_dpt_zero_offset_name", resourceCulture);
            }
        }
        
        internal static string t_echo_curve_error {
            get {
                return ResourceManager.GetString("t_echo_curve_error", resourceCulture);
            }
        }
        
        internal static string t_echo_curve_fail {
            get {
                return ResourceManager.GetString("t_echo_curve_fail", resourceCulture);
            }
        }
        
        internal static string t_echo_curve_loaded {
            get {
                return ResourceManager.GetString("t_echo_curve_loaded", resourceCulture);
            }
        }
        
        internal static string t_echo_curve_lx_fw {
            get {
                return ResourceManager.GetString("t_echo_curve_lx_fw", resourceCulture);
            }
        }
        
        internal static string t_echo_curve_rs485 {
            get {
                return ResourceManager.GetString("t_echo_curve_rs485", resourceCulture);
            }
        }
        
        internal static string t_echo_curve_save_fail {
            get {
                return ResourceManager.GetString("t_echo_curve_save_fail", resourceCulture);
            }
        }
        
        internal static string t_echo_curve_tab {
            get {
                return ResourceManager.GetString("t_echo_curve_tab", resourceCulture);
            }
        }
        
        internal static string t_echo_curve_w_fw {
            get {
                return ResourceManager.GetString("t_echo_curve_w_fw", resourceCulture);
            }
        }
        
        internal static string t_edit_privacy_regions {
            get {
                return ResourceManager.GetString("t_edit_privacy_regions", resourceCulture);
            }
        }
        
        internal static string t_editing_privacy_regions_title {
            get {
                return ResourceManager.GetString("t_editing_privacy_regions_title", resourceCulture);
            }
        }
        
        internal static string t_editing_privacy_text1 {
            get {
                return ResourceManager.GetString("t_editing_privacy_text1", resourceCulture);
            }
        }
        
        internal static string t_editing_privacy_text2 {
            get {
                return ResourceManager.GetString("t_editing_privacy_text2", resourceCulture);
            }
        }
        
        internal static string t_editing_privacy_text3 {
            get {
                return ResourceManager.GetString("t_editing_privacy_text3", resourceCulture);
            }
        }
        
        internal static string t_editing_privacy_text4 {
            get {
                return ResourceManager.GetString("t_editing_privacy_text4", resourceCulture);
            }
        }
        
        internal static string t_editing_privacy_text5 {
            get {
                return ResourceManager.GetString("t_editing_privacy_text5", resourceCulture);
            }
        }
        
        internal static string t_empty {
            get {
                return ResourceManager.GetString("t_empty", resourceCulture);
            }
        }
        
        internal static string t_enter_desired_k_factor_num {
            get {
                return ResourceManager.GetString("t_enter_desired_k_factor_num", resourceCulture);
            }
        }
        
        internal static string t_enter_radar_offset {
            get {
                return ResourceManager.GetString("t_enter_radar_offset", resourceCulture);
            }
        }
        
        internal static string t_enter_staff_gauge {
            get {
                return ResourceManager.GetString("t_enter_staff_gauge", resourceCulture);
            }
        }
        
        internal static string t_enter_staff_gauge_btn {
            get {
                return ResourceManager.GetString("t_enter_staff_gauge_btn", resourceCulture);
            }
        }
        
        internal static string t_ENUM_115200 {
            get {
                return ResourceManager.GetString("t_ENUM_115200", resourceCulture);
            }
        }
        
        internal static string t_ENUM_1200 {
            get {
                return ResourceManager.GetString("t_ENUM_1200", resourceCulture);
            }
        }
        
        internal static string t_ENUM_14400 {
            get {
                return ResourceManager.GetString("t_ENUM_14400", resourceCulture);
            }
        }
        
        internal static string t_ENUM_19200 {
            get {
                return ResourceManager.GetString("t_ENUM_19200", resourceCulture);
            }
        }
        
        internal static string t_ENUM_2400 {
            get {
                return ResourceManager.GetString("t_ENUM_2400", resourceCulture);
            }
        }
        
        internal static string t_ENUM_38400 {
            get {
                return ResourceManager.GetString("t_ENUM_38400", resourceCulture);
            }
        }
        
        internal static string t_ENUM_420discharge {
            get {
                return ResourceManager.GetString("t_ENUM_420discharge", resourceCulture);
            }
        }
        
        internal static string t_ENUM_420level {
            get {
                return ResourceManager.GetString("t_ENUM_420level", resourceCulture);
            }
        }
        
        internal static string t_ENUM_420none {
            get {
                return ResourceManager.GetString("t_ENUM_420none", resourceCulture);
            }
        }
        
        internal static string t_ENUM_420velocity {
            get {
                return ResourceManager.GetString("t_ENUM_420velocity", resourceCulture);
            }
        }
        
        internal static string t_ENUM_4800 {
            get {
                return ResourceManager.GetString("t_ENUM_4800", resourceCulture);
            }
        }
        
        internal static string t_ENUM_57600 {
            get {
                return ResourceManager.GetString("t_ENUM_57600", resourceCulture);
            }
        }
        
        internal static string t_ENUM_9600 {
            get {
                return ResourceManager.GetString("t_ENUM_9600", resourceCulture);
            }
        }
        
        internal static string t_ENUM_auto {
            get {
                return ResourceManager.GetString("t_ENUM_auto", resourceCulture);
            }
        }
        
        internal static string t_ENUM_avg_vel_val {
            get {
                return ResourceManager.GetString("t_ENUM_avg_vel_val", resourceCulture);
            }
        }
        
        internal static string t_ENUM_bar {
            get {
                return ResourceManager.GetString("t_ENUM_bar", resourceCulture);
            }
        }
        
        internal static string t_ENUM_bothdir {
            get {
                return ResourceManager.GetString("t_ENUM_bothdir", resourceCulture);
            }
        }
        
        internal static string t_ENUM_c {
            get {
                return ResourceManager.GetString("t_ENUM_c", resourceCulture);
            }
        }
        
        internal static string t_ENUM_cm {
            get {
                return ResourceManager.GetString("t_ENUM_cm", resourceCulture);
            }
        }
        
        internal static string t_ENUM_cm2 {
            get {
                return ResourceManager.GetString("t_ENUM_cm2", resourceCulture);
            }
        }
        
        internal static string t_ENUM_cmH2O {
            get {
                return ResourceManager.GetString("t_ENUM_cmH2O", resourceCulture);
            }
        }
        
        internal static string t_ENUM_cms {
            get {
                return ResourceManager.GetString("t_ENUM_cms", resourceCulture);
            }
        }
        
        internal static string t_ENUM_day {
            get {
                return ResourceManager.GetString("t_ENUM_day", resourceCulture);
            }
        }
        
        internal static string t_ENUM_default {
            get {
                return ResourceManager.GetString("t_ENUM_default", resourceCulture);
            }
        }
        
        internal static string t_ENUM_dfp_vel_val {
            get {
                return ResourceManager.GetString("t_ENUM_dfp_vel_val", resourceCulture);
            }
        }
        
        internal static string t_ENUM_dhcp {
            get {
                return ResourceManager.GetString("t_ENUM_dhcp", resourceCulture);
            }
        }
        
        internal static string t_ENUM_disable_roaming {
            get {
                return ResourceManager.GetString("t_ENUM_disable_roaming", resourceCulture);
            }
        }
        
        internal static string t_ENUM_disabled {
            get {
                return ResourceManager.GetString("t_ENUM_disabled", resourceCulture);
            }
        }
        
        internal static string t_ENUM_do_not_send_alert {
            get {
                return ResourceManager.GetString("t_ENUM_do_not_send_alert", resourceCulture);
            }
        }
        
        internal static string t_ENUM_enabled {
            get {
                return ResourceManager.GetString("t_ENUM_enabled", resourceCulture);
            }
        }
        
        internal static string t_ENUM_even {
            get {
                return ResourceManager.GetString("t_ENUM_even", resourceCulture);
            }
        }
        
        internal static string t_ENUM_even1 {
            get {
                return ResourceManager.GetString("t_ENUM_even1", resourceCulture);
            }
        }
        
        internal static string t_ENUM_even2 {
            get {
                return ResourceManager.GetString("t_ENUM_even2", resourceCulture);
            }
        }
        
        internal static string t_ENUM_flash {
            get {
                return ResourceManager.GetString("t_ENUM_flash", resourceCulture);
            }
        }
        
        internal static string t_ENUM_fpm {
            get {
                return ResourceManager.GetString("t_ENUM_fpm", resourceCulture);
            }
        }
        
        internal static string t_ENUM_fps {
            get {
                return ResourceManager.GetString("t_ENUM_fps", resourceCulture);
            }
        }
        
        internal static string t_ENUM_ft {
            get {
                return ResourceManager.GetString("t_ENUM_ft", resourceCulture);
            }
        }
        
        internal static string t_ENUM_ft2 {
            get {
                return ResourceManager.GetString("t_ENUM_ft2", resourceCulture);
            }
        }
        
        internal static string t_ENUM_ft3 {
            get {
                return ResourceManager.GetString("t_ENUM_ft3", resourceCulture);
            }
        }
        
        internal static string t_ENUM_ft3s {
            get {
                return ResourceManager.GetString("t_ENUM_ft3s", resourceCulture);
            }
        }
        
        internal static string t_ENUM_glzima {
            get {
                return ResourceManager.GetString("t_ENUM_glzima", resourceCulture);
            }
        }
        
        internal static string t_ENUM_gprs {
            get {
                return ResourceManager.GetString("t_ENUM_gprs", resourceCulture);
            }
        }
        
        internal static string t_ENUM_gprs_lte {
            get {
                return ResourceManager.GetString("t_ENUM_gprs_lte", resourceCulture);
            }
        }
        
        internal static string t_ENUM_gsm {
            get {
                return ResourceManager.GetString("t_ENUM_gsm", resourceCulture);
            }
        }
        
        internal static string t_ENUM_hs {
            get {
                return ResourceManager.GetString("t_ENUM_hs", resourceCulture);
            }
        }
        
        internal static string t_ENUM_iir_filter {
            get {
                return ResourceManager.GetString("t_ENUM_iir_filter", resourceCulture);
            }
        }
        
        internal static string t_ENUM_in2 {
            get {
                return ResourceManager.GetString("t_ENUM_in2", resourceCulture);
            }
        }
        
        internal static string t_ENUM_inch {
            get {
                return ResourceManager.GetString("t_ENUM_inch", resourceCulture);
            }
        }
        
        internal static string t_ENUM_indir {
            get {
                return ResourceManager.GetString("t_ENUM_indir", resourceCulture);
            }
        }
        
        internal static string t_ENUM_kgpcm2 {
            get {
                return ResourceManager.GetString("t_ENUM_kgpcm2", resourceCulture);
            }
        }
        
        internal static string t_ENUM_kmh {
            get {
                return ResourceManager.GetString("t_ENUM_kmh", resourceCulture);
            }
        }
        
        internal static string t_ENUM_kpa {
            get {
                return ResourceManager.GetString("t_ENUM_kpa", resourceCulture);
            }
        }
        
        internal static string t_ENUM_liters {
            get {
                return ResourceManager.GetString("t_ENUM_liters", resourceCulture);
            }
        }
        
        internal static string t_ENUM_litershour {
            get {
                return ResourceManager.GetString("t_ENUM_litershour", resourceCulture);
            }
        }
    }
}

namespace TalveVio.Properties {
    internal partial class en {
        
        internal static string t_ENUM_literss {
            get {
                return ResourceManager.GetString("t_ENUM_literss", resourceCulture);
            }
        }
        
        internal static string t_ENUM_lock_to_operator {
            get {
                return ResourceManager.GetString("t_ENUM_lock_to_operator", resourceCulture);
            }
        }
        
        internal static string t_ENUM_lte {
            get {
                return ResourceManager.GetString("t_ENUM_lte", resourceCulture);
            }
        }
        
        internal static string t_ENUM_m {
            get {
                return ResourceManager.GetString("t_ENUM_m", resourceCulture);
            }
        }
        
        internal static string t_ENUM_m2 {
            get {
                return ResourceManager.GetString("t_ENUM_m2", resourceCulture);
            }
        }
        
        internal static string t_ENUM_m3 {
            get {
                return ResourceManager.GetString("t_ENUM_m3", resourceCulture);
            }
        }
        
        internal static string t_ENUM_m3s {
            get {
                return ResourceManager.GetString("t_ENUM_m3s", resourceCulture);
            }
        }
        
        internal static string t_ENUM_manual {
            get {
                return ResourceManager.GetString("t_ENUM_manual", resourceCulture);
            }
        }
        
        internal static string t_ENUM_mbar {
            get {
                return ResourceManager.GetString("t_ENUM_mbar", resourceCulture);
            }
        }
        
        internal static string t_ENUM_median_filter {
            get {
                return ResourceManager.GetString("t_ENUM_median_filter", resourceCulture);
            }
        }
        
        internal static string t_ENUM_mH2O {
            get {
                return ResourceManager.GetString("t_ENUM_mH2O", resourceCulture);
            }
        }
        
        internal static string t_ENUM_mm {
            get {
                return ResourceManager.GetString("t_ENUM_mm", resourceCulture);
            }
        }
        
        internal static string t_ENUM_mm2 {
            get {
                return ResourceManager.GetString("t_ENUM_mm2", resourceCulture);
            }
        }
        
        internal static string t_ENUM_mmH2O {
            get {
                return ResourceManager.GetString("t_ENUM_mmH2O", resourceCulture);
            }
        }
        
        internal static string t_ENUM_mms {
            get {
                return ResourceManager.GetString("t_ENUM_mms", resourceCulture);
            }
        }
        
        internal static string t_ENUM_modbus_rtu {
            get {
                return ResourceManager.GetString("t_ENUM_modbus_rtu", resourceCulture);
            }
        }
        
        internal static string t_ENUM_mode0 {
            get {
                return ResourceManager.GetString("t_ENUM_mode0", resourceCulture);
            }
        }
        
        internal static string t_ENUM_mode1 {
            get {
                return ResourceManager.GetString("t_ENUM_mode1", resourceCulture);
            }
        }
        
        internal static string t_ENUM_mode2 {
            get {
                return ResourceManager.GetString("t_ENUM_mode2", resourceCulture);
            }
        }
        
        internal static string t_ENUM_mode3 {
            get {
                return ResourceManager.GetString("t_ENUM_mode3", resourceCulture);
            }
        }
        
        internal static string t_ENUM_moving_averag_filter {
            get {
                return ResourceManager.GetString("t_ENUM_moving_averag_filter", resourceCulture);
            }
        }
        
        internal static string t_ENUM_mpa {
            get {
                return ResourceManager.GetString("t_ENUM_mpa", resourceCulture);
            }
        }
        
        internal static string t_ENUM_mph {
            get {
                return ResourceManager.GetString("t_ENUM_mph", resourceCulture);
            }
        }
        
        internal static string t_ENUM_ms {
            get {
                return ResourceManager.GetString("t_ENUM_ms", resourceCulture);
            }
        }
        
        internal static string t_ENUM_narrow {
            get {
                return ResourceManager.GetString("t_ENUM_narrow", resourceCulture);
            }
        }
        
        internal static string t_ENUM_night {
            get {
                return ResourceManager.GetString("t_ENUM_night", resourceCulture);
            }
        }
        
        internal static string t_ENUM_nmea {
            get {
                return ResourceManager.GetString("t_ENUM_nmea", resourceCulture);
            }
        }
        
        internal static string t_ENUM_nmea_all {
            get {
                return ResourceManager.GetString("t_ENUM_nmea_all", resourceCulture);
            }
        }
        
        internal static string t_ENUM_nmea_ang {
            get {
                return ResourceManager.GetString("t_ENUM_nmea_ang", resourceCulture);
            }
        }
        
        internal static string t_ENUM_nmea_no {
            get {
                return ResourceManager.GetString("t_ENUM_nmea_no", resourceCulture);
            }
        }
        
        internal static string t_ENUM_nmea_wav {
            get {
                return ResourceManager.GetString("t_ENUM_nmea_wav", resourceCulture);
            }
        }
        
        internal static string t_ENUM_no {
            get {
                return ResourceManager.GetString("t_ENUM_no", resourceCulture);
            }
        }
        
        internal static string t_ENUM_no_filter {
            get {
                return ResourceManager.GetString("t_ENUM_no_filter", resourceCulture);
            }
        }
        
        internal static string t_ENUM_no1 {
            get {
                return ResourceManager.GetString("t_ENUM_no1", resourceCulture);
            }
        }
        
        internal static string t_ENUM_no2 {
            get {
                return ResourceManager.GetString("t_ENUM_no2", resourceCulture);
            }
        }
        
        internal static string t_ENUM_none {
            get {
                return ResourceManager.GetString("t_ENUM_none", resourceCulture);
            }
        }
        
        internal static string t_ENUM_normal {
            get {
                return ResourceManager.GetString("t_ENUM_normal", resourceCulture);
            }
        }
        
        internal static string t_ENUM_odd {
            get {
                return ResourceManager.GetString("t_ENUM_odd", resourceCulture);
            }
        }
        
        internal static string t_ENUM_odd1 {
            get {
                return ResourceManager.GetString("t_ENUM_odd1", resourceCulture);
            }
        }
        
        internal static string t_ENUM_odd2 {
            get {
                return ResourceManager.GetString("t_ENUM_odd2", resourceCulture);
            }
        }
        
        internal static string t_ENUM_off {
            get {
                return ResourceManager.GetString("t_ENUM_off", resourceCulture);
            }
        }
        
        internal static string t_ENUM_on {
            get {
                return ResourceManager.GetString("t_ENUM_on", resourceCulture);
            }
        }
        
        internal static string t_ENUM_op_mode_deep {
            get {
                return ResourceManager.GetString("t_ENUM_op_mode_deep", resourceCulture);
            }
        }
        
        internal static string t_ENUM_op_mode_normal {
            get {
                return ResourceManager.GetString("t_ENUM_op_mode_normal", resourceCulture);
            }
        }
        
        internal static string t_ENUM_op_mode_operating {
            get {
                return ResourceManager.GetString("t_ENUM_op_mode_operating", resourceCulture);
            }
        }
        
        internal static string t_ENUM_op_mode_sleep {
            get {
                return ResourceManager.GetString("t_ENUM_op_mode_sleep", resourceCulture);
            }
        }
        
        internal static string t_ENUM_op_mode_standby {
            get {
                return ResourceManager.GetString("t_ENUM_op_mode_standby", resourceCulture);
            }
        }
        
        internal static string t_ENUM_opeartional_mode {
            get {
                return ResourceManager.GetString("t_ENUM_opeartional_mode", resourceCulture);
            }
        }
        
        internal static string t_ENUM_outdir {
            get {
                return ResourceManager.GetString("t_ENUM_outdir", resourceCulture);
            }
        }
        
        internal static string t_ENUM_pa {
            get {
                return ResourceManager.GetString("t_ENUM_pa", resourceCulture);
            }
        }
        
        internal static string t_ENUM_peak_detect_first {
            get {
                return ResourceManager.GetString("t_ENUM_peak_detect_first", resourceCulture);
            }
        }
        
        internal static string t_ENUM_peak_detect_last {
            get {
                return ResourceManager.GetString("t_ENUM_peak_detect_last", resourceCulture);
            }
        }
        
        internal static string t_ENUM_peak_detect_max {
            get {
                return ResourceManager.GetString("t_ENUM_peak_detect_max", resourceCulture);
            }
        }
        
        internal static string t_ENUM_pga_g1 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_g1", resourceCulture);
            }
        }
        
        internal static string t_ENUM_pga_g10 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_g10", resourceCulture);
            }
        }
        
        internal static string t_ENUM_pga_g100 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_g100", resourceCulture);
            }
        }
        
        internal static string t_ENUM_pga_g2 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_g2", resourceCulture);
            }
        }
        
        internal static string t_ENUM_pga_g20 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_g20", resourceCulture);
            }
        }
        
        internal static string t_ENUM_pga_g200 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_g200", resourceCulture);
            }
        }
        
        internal static string t_ENUM_pga_g5 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_g5", resourceCulture);
            }
        }
        
        internal static string t_ENUM_pga_g50 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_g50", resourceCulture);
            }
        }
        
        internal static string t_ENUM_pga_s0 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_s0", resourceCulture);
            }
        }
        
        internal static string t_ENUM_pga_s1 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_s1", resourceCulture);
            }
        }
        
        internal static string t_ENUM_pga_s2 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_s2", resourceCulture);
            }
        }
        
        internal static string t_ENUM_pga_s3 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_s3", resourceCulture);
            }
        }
        
        internal static string t_ENUM_pga_s4 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_s4", resourceCulture);
            }
        }
        
        internal static string t_ENUM_pga_s5 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_s5", resourceCulture);
            }
        }
        
        internal static string t_ENUM_pga_s6 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_s6", resourceCulture);
            }
        }
        
        internal static string t_ENUM_pga_s7 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_s7", resourceCulture);
            }
        }
        
        internal static string t_ENUM_pga_s8 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_s8", resourceCulture);
            }
        }
        
        internal static string t_ENUM_pm_cont {
            get {
                return ResourceManager.GetString("t_ENUM_pm_cont", resourceCulture);
            }
        }
        
        internal static string t_ENUM_pm_sleep {
            get {
                return ResourceManager.GetString("t_ENUM_pm_sleep", resourceCulture);
            }
        }
        
        internal static string t_ENUM_psi {
            get {
                return ResourceManager.GetString("t_ENUM_psi", resourceCulture);
            }
        }
        
        internal static string t_ENUM_read_only {
            get {
                return ResourceManager.GetString("t_ENUM_read_only", resourceCulture);
            }
        }
        
        internal static string t_ENUM_read_write {
            get {
                return ResourceManager.GetString("t_ENUM_read_write", resourceCulture);
            }
        }
        
        internal static string t_ENUM_res0 {
            get {
                return ResourceManager.GetString("t_ENUM_res0", resourceCulture);
            }
        }
        
        internal static string t_ENUM_res1 {
            get {
                return ResourceManager.GetString("t_ENUM_res1", resourceCulture);
            }
        }
        
        internal static string t_ENUM_res2 {
            get {
                return ResourceManager.GetString("t_ENUM_res2", resourceCulture);
            }
        }
        
        internal static string t_ENUM_res3 {
            get {
                return ResourceManager.GetString("t_ENUM_res3", resourceCulture);
            }
        }
        
        internal static string t_ENUM_res4 {
            get {
                return ResourceManager.GetString("t_ENUM_res4", resourceCulture);
            }
        }
        
        internal static string t_ENUM_res5 {
            get {
                return ResourceManager.GetString("t_ENUM_res5", resourceCulture);
            }
        }
        
        internal static string t_ENUM_res6 {
            get {
                return ResourceManager.GetString("t_ENUM_res6", resourceCulture);
            }
        }
        
        internal static string t_ENUM_res7 {
            get {
                return ResourceManager.GetString("t_ENUM_res7", resourceCulture);
            }
        }
        
        internal static string t_ENUM_res8 {
            get {
                return ResourceManager.GetString("t_ENUM_res8", resourceCulture);
            }
        }
        
        internal static string t_ENUM_res9 {
            get {
                return ResourceManager.GetString("t_ENUM_res9", resourceCulture);
            }
        }
        
        internal static string t_ENUM_sb1 {
            get {
                return ResourceManager.GetString("t_ENUM_sb1", resourceCulture);
            }
        }
        
        internal static string t_ENUM_sb2 {
            get {
                return ResourceManager.GetString("t_ENUM_sb2", resourceCulture);
            }
        }
        
        internal static string t_ENUM_send_alert {
            get {
                return ResourceManager.GetString("t_ENUM_send_alert", resourceCulture);
            }
        }
        
        internal static string t_ENUM_sleep_mode {
            get {
                return ResourceManager.GetString("t_ENUM_sleep_mode", resourceCulture);
            }
        }
        
        internal static string t_ENUM_std_dev_filter {
            get {
                return ResourceManager.GetString("t_ENUM_std_dev_filter", resourceCulture);
            }
        }
        
        internal static string t_ENUM_vnarrow {
            get {
                return ResourceManager.GetString("t_ENUM_vnarrow", resourceCulture);
            }
        }
        
        internal static string t_ENUM_wide {
            get {
                return ResourceManager.GetString("t_ENUM_wide", resourceCulture);
            }
        }
        
        internal static string t_ENUM_x0001 {
            get {
                return ResourceManager.GetString("t_ENUM_x0001", resourceCulture);
            }
        }
        
        internal static string t_ENUM_x001 {
            get {
                return ResourceManager.GetString("t_ENUM_x001", resourceCulture);
            }
        }
        
        internal static string t_ENUM_x01 {
            get {
                return ResourceManager.GetString("t_ENUM_x01", resourceCulture);
            }
        }
        
        internal static string t_ENUM_x1 {
            get {
                return ResourceManager.GetString("t_ENUM_x1", resourceCulture);
            }
        }
        
        internal static string t_erasing_flash {
            get {
                return ResourceManager.GetString("t_erasing_flash", resourceCulture);
            }
        }
        
        internal static string t_error_capital {
            get {
                return ResourceManager.GetString("t_error_capital", resourceCulture);
            }
        }
        
        internal static string t_error_info {
            get {
                return ResourceManager.GetString("t_error_info", resourceCulture);
            }
        }
        
        internal static string t_error_loading_profile {
            get {
                return ResourceManager.GetString("t_error_loading_profile", resourceCulture);
            }
        }
        
        internal static string t_error_moving_focus {
            get {
                return ResourceManager.GetString("t_error_moving_focus", resourceCulture);
            }
        }
        
        internal static string t_error_moving_zoom {
            get {
                return ResourceManager.GetString("t_error_moving_zoom", resourceCulture);
            }
        }
        
        internal static string t_error_with_comport {
            get {
                return ResourceManager.GetString("t_error_with_comport", resourceCulture);
            }
        }
        
        internal static string t_estimate {
            get {
                return ResourceManager.GetString("t_estimate", resourceCulture);
            }
        }
        
        internal static string t_estimate_k_factors {
            get {
                return ResourceManager.GetString("t_estimate_k_factors", resourceCulture);
            }
        }
        
        internal static string t_ethernet_btn {
            get {
                return ResourceManager.GetString("t_ethernet_btn", resourceCulture);
            }
        }
        
        internal static string t_excellent {
            get {
                return ResourceManager.GetString("t_excellent", resourceCulture);
            }
        }
        
        internal static string t_expand {
            get {
                return ResourceManager.GetString("t_expand", resourceCulture);
            }
        }
        
        internal static string t_expand_k_factors {
            get {
                return ResourceManager.GetString("t_expand_k_factors", resourceCulture);
            }
        }
        
        internal static string t_export {
            get {
                return ResourceManager.GetString("t_export", resourceCulture);
            }
        }
        
        internal static string t_export_all_msrs {
            get {
                return ResourceManager.GetString("t_export_all_msrs", resourceCulture);
            }
        }
        
        internal static string t_export_all_msrs_and_update {
            get {
                return ResourceManager.GetString("t_export_all_msrs_and_update", resourceCulture);
            }
        }
        
        internal static string t_export_all_msrs_fail {
            get {
                return ResourceManager.GetString("t_export_all_msrs_fail", resourceCulture);
            }
        }
        
        internal static string t_export_all_msrs_success {
            get {
                return ResourceManager.GetString("t_export_all_msrs_success", resourceCulture);
            }
        }
        
        internal static string t_export_all_msrs_success2 {
            get {
                return ResourceManager.GetString("t_export_all_msrs_success2", resourceCulture);
            }
        }
        
        internal static string t_export_config {
            get {
                return ResourceManager.GetString("t_export_config", resourceCulture);
            }
        }
        
        internal static string t_export_dfp_before_update {
            get {
                return ResourceManager.GetString("t_export_dfp_before_update", resourceCulture);
            }
        }
        
        internal static string t_export_measurements {
            get {
                return ResourceManager.GetString("t_export_measurements", resourceCulture);
            }
        }
        
        internal static string t_export_modbus_registers {
            get {
                return ResourceManager.GetString("t_export_modbus_registers", resourceCulture);
            }
        }
        
        internal static string t_export_modbus_registers_success {
            get {
                return ResourceManager.GetString("t_export_modbus_registers_success", resourceCulture);
            }
        }
        
        internal static string t_export_msrs_fail {
            get {
                return ResourceManager.GetString("t_export_msrs_fail", resourceCulture);
            }
        }
        
        internal static string t_export_params_btn {
            get {
                return ResourceManager.GetString("t_export_params_btn", resourceCulture);
            }
        }
        
        internal static string t_export_params_fail {
            get {
                return ResourceManager.GetString("t_export_params_fail", resourceCulture);
            }
        }
        
        internal static string t_export_to_xml {
            get {
                return ResourceManager.GetString("t_export_to_xml", resourceCulture);
            }
        }
        
        internal static string t_exported_successfully {
            get {
                return ResourceManager.GetString("t_exported_successfully", resourceCulture);
            }
        }
        
        internal static string t_exporting_measurement {
            get {
                return ResourceManager.GetString("t_exporting_measurement", resourceCulture);
            }
        }
        
        internal static string t_exporting_msrs_for_level {
            get {
                return ResourceManager.GetString("t_exporting_msrs_for_level", resourceCulture);
            }
        }
        
        internal static string t_external_storage {
            get {
                return ResourceManager.GetString("t_external_storage", resourceCulture);
            }
        }
        
        internal static string t_factory_reset_btn {
            get {
                return ResourceManager.GetString("t_factory_reset_btn", resourceCulture);
            }
        }
        
        internal static string t_factory_reset_finished {
            get {
                return ResourceManager.GetString("t_factory_reset_finished", resourceCulture);
            }
        }
        
        internal static string t_factory_reset_rs232 {
            get {
                return ResourceManager.GetString("t_factory_reset_rs232", resourceCulture);
            }
        }
        
        internal static string t_failed_to_add_device {
            get {
                return ResourceManager.GetString("t_failed_to_add_device", resourceCulture);
            }
        }
        
        internal static string t_failed_to_add_value {
            get {
                return ResourceManager.GetString("t_failed_to_add_value", resourceCulture);
            }
        }
        
        internal static string t_failed_to_communicate {
            get {
                return ResourceManager.GetString("t_failed_to_communicate", resourceCulture);
            }
        }
        
        internal static string t_failed_to_export_config_to {
            get {
                return ResourceManager.GetString("t_failed_to_export_config_to", resourceCulture);
            }
        }
        
        internal static string t_failed_to_export_instrument_to {
            get {
                return ResourceManager.GetString("t_failed_to_export_instrument_to", resourceCulture);
            }
        }
        
        internal static string t_failed_to_get_chunk {
            get {
                return ResourceManager.GetString("t_failed_to_get_chunk", resourceCulture);
            }
        }
        
        internal static string t_failed_to_get_image {
            get {
                return ResourceManager.GetString("t_failed_to_get_image", resourceCulture);
            }
        }
        
        internal static string t_failed_to_get_image_try_again {
            get {
                return ResourceManager.GetString("t_failed_to_get_image_try_again", resourceCulture);
            }
        }
        
        internal static string t_failed_to_get_snapshot {
            get {
                return ResourceManager.GetString("t_failed_to_get_snapshot", resourceCulture);
            }
        }
        
        internal static string t_failed_to_get_storage {
            get {
                return ResourceManager.GetString("t_failed_to_get_storage", resourceCulture);
            }
        }
        
        internal static string t_failed_to_load_parameters {
            get {
                return ResourceManager.GetString("t_failed_to_load_parameters", resourceCulture);
            }
        }
        
        internal static string t_failed_to_remove_all_devices {
            get {
                return ResourceManager.GetString("t_failed_to_remove_all_devices", resourceCulture);
            }
        }
        
        internal static string t_failed_to_remove_device {
            get {
                return ResourceManager.GetString("t_failed_to_remove_device", resourceCulture);
            }
        }
        
        internal static string t_failed_to_remove_value {
            get {
                return ResourceManager.GetString("t_failed_to_remove_value", resourceCulture);
            }
        }
        
        internal static string t_file_contains_following_fw {
            get {
                return ResourceManager.GetString("t_file_contains_following_fw", resourceCulture);
            }
        }
        
        internal static string t_file_has_0_msrs {
            get {
                return ResourceManager.GetString("t_file_has_0_msrs", resourceCulture);
            }
        }
        
        internal static string t_file_not_in_correct_format_for_import {
            get {
                return ResourceManager.GetString("t_file_not_in_correct_format_for_import", resourceCulture);
            }
        }
        
        internal static string t_file_system {
            get {
                return ResourceManager.GetString("t_file_system", resourceCulture);
            }
        }
        
        internal static string t_fill_all_fields_before_add {
            get {
                return ResourceManager.GetString("t_fill_all_fields_before_add", resourceCulture);
            }
        }
        
        internal static string t_fill_all_fields_before_add_virtual {
            get {
                return ResourceManager.GetString("t_fill_all_fields_before_add_virtual", resourceCulture);
            }
        }
        
        internal static string t_fill_all_fields_before_set {
            get {
                return ResourceManager.GetString("t_fill_all_fields_before_set", resourceCulture);
            }
        }
        
        internal static string t_fill_in_all_fields {
            get {
                return ResourceManager.GetString("t_fill_in_all_fields", resourceCulture);
            }
        }
        
        internal static string t_fill_the_table_to_define {
            get {
                return ResourceManager.GetString("t_fill_the_table_to_define", resourceCulture);
            }
        }
        
        internal static string t_fill_whole_table {
            get {
                return ResourceManager.GetString("t_fill_whole_table", resourceCulture);
            }
        }
        
        internal static string t_finish_adding_k_factor {
            get {
                return ResourceManager.GetString("t_finish_adding_k_factor", resourceCulture);
            }
        }
        
        internal static string t_finish_adding_point {
            get {
                return ResourceManager.GetString("t_finish_adding_point", resourceCulture);
            }
        }
        
        internal static string t_finished {
            get {
                return ResourceManager.GetString("t_finished", resourceCulture);
            }
        }
        
        internal static string t_firmware_version {
            get {
                return ResourceManager.GetString("t_firmware_version", resourceCulture);
            }
        }
        
        internal static string t_first_data {
            get {
                return ResourceManager.GetString("t_first_data", resourceCulture);
            }
        }
        
        internal static string t_first_point {
            get {
                return ResourceManager.GetString("t_first_point", resourceCulture);
            }
        }
        
        internal static string t_first_timestamp {
            get {
                return ResourceManager.GetString("t_first_timestamp", resourceCulture);
            }
        }
        
        internal static string t_float_format {
            get {
                return ResourceManager.GetString("t_float_format", resourceCulture);
            }
        }
        
        internal static string t_float_format_help {
            get {
                return ResourceManager.GetString("t_float_format_help", resourceCulture);
            }
        }
        
        internal static string t_flow_velocity_graph_title {
            get {
                return ResourceManager.GetString("t_flow_velocity_graph_title", resourceCulture);
            }
        }
        
        internal static string t_focus_step {
            get {
                return ResourceManager.GetString("t_focus_step", resourceCulture);
            }
        }
        
        internal static string t_forbidden_id {
            get {
                return ResourceManager.GetString("t_forbidden_id", resourceCulture);
            }
        }
        
        internal static string t_freq_counter {
            get {
                return ResourceManager.GetString("t_freq_counter", resourceCulture);
            }
        }
        
        internal static string t_ftp {
            get {
                return ResourceManager.GetString("t_ftp", resourceCulture);
            }
        }
        
        internal static string t_ftp_status_disabled {
            get {
                return ResourceManager.GetString("t_ftp_status_disabled", resourceCulture);
            }
        }
        
        internal static string t_ftp_status_login_failed {
            get {
                return ResourceManager.GetString("t_ftp_status_login_failed", resourceCulture);
            }
        }
        
        internal static string t_ftp_status_no_file {
            get {
                return ResourceManager.GetString("t_ftp_status_no_file", resourceCulture);
            }
        }
        
        internal static string t_ftp_status_no_server {
            get {
                return ResourceManager.GetString("t_ftp_status_no_server", resourceCulture);
            }
        }
        
        internal static string t_ftp_status_no_upload {
            get {
                return ResourceManager.GetString("t_ftp_status_no_upload", resourceCulture);
            }
        }
        
        internal static string t_ftp_status_success {
            get {
                return ResourceManager.GetString("t_ftp_status_success", resourceCulture);
            }
        }
        
        internal static string t_ftp_upload_name_help {
            get {
                return ResourceManager.GetString("t_ftp_upload_name_help", resourceCulture);
            }
        }
        
        internal static string t_fw_upgrade_fail2 {
            get {
                return ResourceManager.GetString("t_fw_upgrade_fail2", resourceCulture);
            }
        }
        
        internal static string t_fw_upgrade_sop_success {
            get {
                return ResourceManager.GetString("t_fw_upgrade_sop_success", resourceCulture);
            }
        }
        
        internal static string t_fw_upgrade_success {
            get {
                return ResourceManager.GetString("t_fw_upgrade_success", resourceCulture);
            }
        }
        
        internal static string t_fw_upgrade_success2 {
            get {
                return ResourceManager.GetString("t_fw_upgrade_success2", resourceCulture);
            }
        }
        
        internal static string t_fw_upgrade_success3 {
            get {
                return ResourceManager.GetString("t_fw_upgrade_success3", resourceCulture);
            }
        }
        
        internal static string t_ralsatra_support_contacted {
            get {
                return ResourceManager.GetString("t_ralsatra_support_contacted", resourceCulture);
            }
        }
        
        internal static string t_get {
            get {
                return ResourceManager.GetString("t_get", resourceCulture);
            }
        }
        
        internal static string t_get_image {
            get {
                return ResourceManager.GetString("t_get_image", resourceCulture);
            }
        }
        
        internal static string t_get_image_fail_taken_at_capital {
            get {
                return ResourceManager.GetString("t_get_image_fail_taken_at_capital", resourceCulture);
            }
        }
        
        internal static string t_get_msr_for_one_level {
            get {
                return ResourceManager.GetString("t_get_msr_for_one_level", resourceCulture);
            }
        }
        
        internal static string t_get_msr_status_for_all_levels {
            get {
                return ResourceManager.GetString("t_get_msr_status_for_all_levels", resourceCulture);
            }
        }
        
        internal static string t_getting_msr_status {
            get {
                return ResourceManager.GetString("t_getting_msr_status", resourceCulture);
            }
        }
        
        internal static string t_getting_status_report {
            get {
                return ResourceManager.GetString("t_getting_status_report", resourceCulture);
            }
        }
        
        internal static string t_good {
            get {
                return ResourceManager.GetString("t_good", resourceCulture);
            }
        }
        
        internal static string t_gprs_settings_btn {
            get {
                return ResourceManager.GetString("t_gprs_settings_btn", resourceCulture);
            }
        }
        
        internal static string t_gps_time {
            get {
                return ResourceManager.GetString("t_gps_time", resourceCulture);
            }
        }
        
        internal static string t_grass {
            get {
                return ResourceManager.GetString("t_grass", resourceCulture);
            }
        }
        
        internal static string t_gravel {
            get {
                return ResourceManager.GetString("t_gravel", resourceCulture);
            }
        }
        
        internal static string t_hide_log {
            get {
                return ResourceManager.GetString("t_hide_log", resourceCulture);
            }
        }
        
        internal static string t_holding {
            get {
                return ResourceManager.GetString("t_holding", resourceCulture);
            }
        }
        
        internal static string t_http_generic {
            get {
                return ResourceManager.GetString("t_http_generic", resourceCulture);
            }
        }
        
        internal static string t_http_hydroview {
            get {
                return ResourceManager.GetString("t_http_hydroview", resourceCulture);
            }
        }
        
        internal static string t_http_server_date_header {
            get {
                return ResourceManager.GetString("t_http_server_date_header", resourceCulture);
            }
        }
        
        internal static string t_http_upload_name_help {
            get {
                return ResourceManager.GetString("t_http_upload_name_help", resourceCulture);
            }
        }
        
        internal static string t_hydrocam_reconnected {
            get {
                return ResourceManager.GetString("t_hydrocam_reconnected", resourceCulture);
            }
        }
        
        internal static string t_hydroview_server {
            get {
                return ResourceManager.GetString("t_hydroview_server", resourceCulture);
            }
        }
        
        internal static string t_id {
            get {
                return ResourceManager.GetString("t_id", resourceCulture);
            }
        }
        
        internal static string t_identifier {
            get {
                return ResourceManager.GetString("t_identifier", resourceCulture);
            }
        }
        
        internal static string t_identifier_colon {
            get {
                return ResourceManager.GetString("t_identifier_colon", resourceCulture);
            }
        }
        
        internal static string t_identifier_help {
            get {
                return ResourceManager.GetString("t_identifier_help", resourceCulture);
            }
        }
        
        internal static string t_image_not_available_on_rs485 {
            get {
                return ResourceManager.GetString("t_image_not_available_on_rs485", resourceCulture);
            }
        }
        
        internal static string t_image_resolution {
            get {
                return ResourceManager.GetString("t_image_resolution", resourceCulture);
            }
        }
        
        internal static string t_image_resolution_colon {
            get {
                return ResourceManager.GetString("t_image_resolution_colon", resourceCulture);
            }
        }
        
        internal static string t_image_resolution_help {
            get {
                return ResourceManager.GetString("t_image_resolution_help", resourceCulture);
            }
        }
        
        internal static string t_image_saved_fail {
            get {
                return ResourceManager.GetString("t_image_saved_fail", resourceCulture);
            }
        }
        
        internal static string t_image_saved_success {
            get {
                return ResourceManager.GetString("t_image_saved_success", resourceCulture);
            }
        }
        
        internal static string t_image_tab {
            get {
                return ResourceManager.GetString("t_image_tab", resourceCulture);
            }
        }
        
        internal static string t_import {
            get {
                return ResourceManager.GetString("t_import", resourceCulture);
            }
        }
        
        internal static string t_import_all_msrs_fail {
            get {
                return ResourceManager.GetString("t_import_all_msrs_fail", resourceCulture);
            }
        }
        
        internal static string t_import_all_msrs_success {
            get {
                return ResourceManager.GetString("t_import_all_msrs_success", resourceCulture);
            }
        }
        
        internal static string t_import_config {
            get {
                return ResourceManager.GetString("t_import_config", resourceCulture);
            }
        }
        
        internal static string t_import_csv {
            get {
                return ResourceManager.GetString("t_import_csv", resourceCulture);
            }
        }
        
        internal static string t_import_instrument {
            get {
                return ResourceManager.GetString("t_import_instrument", resourceCulture);
            }
        }
        
        internal static string t_import_measurement {
            get {
                return ResourceManager.GetString("t_import_measurement", resourceCulture);
            }
        }
        
        internal static string t_import_measurements {
            get {
                return ResourceManager.GetString("t_import_measurements", resourceCulture);
            }
        }
        
        internal static string t_import_msrs {
            get {
                return ResourceManager.GetString("t_import_msrs", resourceCulture);
            }
        }
        
        internal static string t_import_msrs_fail {
            get {
                return ResourceManager.GetString("t_import_msrs_fail", resourceCulture);
            }
        }
    }
}

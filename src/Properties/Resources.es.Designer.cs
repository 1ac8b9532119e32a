namespace TalveVio.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class es {
        
        internal static string t_no_response_try_again {
            get {
                return ResourceManager.GetString("t_no_response_try_again", resourceCulture);
            }
        }
        
        internal static string t_no_response_try_again_capital {
            get {
                return ResourceManager.GetString("t_no_response_try_again_capital", resourceCulture);
            }
        }
        
        internal static string t_no_script_comment_1 {
            get {
                return ResourceManager.GetString("t_no_script_comment_1", resourceCulture);
            }
        }
        
        internal static string t_no_script_comment_2 {
            get {
                return ResourceManager.GetString("t_no_script_comment_2", resourceCulture);
            }
        }
        
        internal static string t_no_script_comment_3 {
            get {
                return ResourceManager.GetString("t_no_script_comment_3", resourceCulture);
            }
        }
        
        internal static string t_no_script_on_device {
            get {
                return ResourceManager.GetString("t_no_script_on_device", resourceCulture);
            }
        }
        
        internal static string t_no_signal {
            get {
                return ResourceManager.GetString("t_no_signal", resourceCulture);
            }
        }
        
        internal static string t_no_staff_gaguge_entered {
            get {
                return ResourceManager.GetString("t_no_staff_gaguge_entered", resourceCulture);
            }
        }
        
        internal static string t_no_valid_firmware {
            get {
                return ResourceManager.GetString("t_no_valid_firmware", resourceCulture);
            }
        }
        
        internal static string t_no_values_click_to_add {
            get {
                return ResourceManager.GetString("t_no_values_click_to_add", resourceCulture);
            }
        }
        
        internal static string t_not_available {
            get {
                return ResourceManager.GetString("t_not_available", resourceCulture);
            }
        }
        
        internal static string t_not_in_correct_format {
            get {
                return ResourceManager.GetString("t_not_in_correct_format", resourceCulture);
            }
        }
        
        internal static string t_ntp_server {
            get {
                return ResourceManager.GetString("t_ntp_server", resourceCulture);
            }
        }
        
        internal static string t_ntp_server_address {
            get {
                return ResourceManager.GetString("t_ntp_server_address", resourceCulture);
            }
        }
        
        internal static string t_ntp_server_address_help {
            get {
                return ResourceManager.GetString("t_ntp_server_address_help", resourceCulture);
            }
        }
        
        internal static string t_num_k_factors {
            get {
                return ResourceManager.GetString("t_num_k_factors", resourceCulture);
            }
        }
        
        internal static string t_num_k_factors_warning {
            get {
                return ResourceManager.GetString("t_num_k_factors_warning", resourceCulture);
            }
        }
        
        internal static string t_num_of_msrs_to_export {
            get {
                return ResourceManager.GetString("t_num_of_msrs_to_export", resourceCulture);
            }
        }
        
        internal static string t_num_points_and_k_factors_positive_int {
            get {
                return ResourceManager.GetString("t_num_points_and_k_factors_positive_int", resourceCulture);
            }
        }
        
        internal static string t_number_format {
            get {
                return ResourceManager.GetString("t_number_format", resourceCulture);
            }
        }
        
        internal static string t_number_format_helo {
            get {
                return ResourceManager.GetString("t_number_format_helo", resourceCulture);
            }
        }
        
        internal static string t_number_of_devices {
            get {
                return ResourceManager.GetString("t_number_of_devices", resourceCulture);
            }
        }
        
        internal static string t_number_of_measurements {
            get {
                return ResourceManager.GetString("t_number_of_measurements", resourceCulture);
            }
        }
        
        internal static string t_official_fw_warning {
            get {
                return ResourceManager.GetString("t_official_fw_warning", resourceCulture);
            }
        }
        
        internal static string t_offset {
            get {
                return ResourceManager.GetString("t_offset", resourceCulture);
            }
        }
        
        internal static string t_offset2 {
            get {
                return ResourceManager.GetString("t_offset2", resourceCulture);
            }
        }
        
        internal static string t_offset2_colon {
            get {
                return ResourceManager.GetString("t_offset2_colon", resourceCulture);
            }
        }
        
        internal static string t_ok {
            get {
                return ResourceManager.GetString("t_ok", resourceCulture);
            }
        }
        
        internal static string t_only_one_msr_can_be_defined {
            get {
                return ResourceManager.GetString("t_only_one_msr_can_be_defined", resourceCulture);
            }
        }
        
        internal static string t_out {
            get {
                return ResourceManager.GetString("t_out", resourceCulture);
            }
        }
        
        internal static string t_outgoing_velocity {
            get {
                return ResourceManager.GetString("t_outgoing_velocity", resourceCulture);
            }
        }
        
        internal static string t_outgoingH0 {
            get {
                return ResourceManager.GetString("t_outgoingH0", resourceCulture);
            }
        }
        
        internal static string t_outgoingH1 {
            get {
                return ResourceManager.GetString("t_outgoingH1", resourceCulture);
            }
        }
        
        internal static string t_outgoingH2 {
            get {
                return ResourceManager.GetString("t_outgoingH2", resourceCulture);
            }
        }
        
        internal static string t_outgoingH3 {
            get {
                return ResourceManager.GetString("t_outgoingH3", resourceCulture);
            }
        }
        
        internal static string t_outgoingH4 {
            get {
                return ResourceManager.GetString("t_outgoingH4", resourceCulture);
            }
        }
        
        internal static string t_params_saved {
            get {
                return ResourceManager.GetString("t_params_saved", resourceCulture);
            }
        }
        
        internal static string t_parity {
            get {
                return ResourceManager.GetString("t_parity", resourceCulture);
            }
        }
        
        internal static string t_parity_even {
            get {
                return ResourceManager.GetString("t_parity_even", resourceCulture);
            }
        }
        
        internal static string t_parity_none {
            get {
                return ResourceManager.GetString("t_parity_none", resourceCulture);
            }
        }
        
        internal static string t_parity_odd {
            get {
                return ResourceManager.GetString("t_parity_odd", resourceCulture);
            }
        }
        
        internal static string t_parity2 {
            get {
                return ResourceManager.GetString("t_parity2", resourceCulture);
            }
        }
        
        internal static string t_parity2_colon {
            get {
                return ResourceManager.GetString("t_parity2_colon", resourceCulture);
            }
        }
        
        internal static string t_password {
            get {
                return ResourceManager.GetString("t_password", resourceCulture);
            }
        }
        
        internal static string t_password_help {
            get {
                return ResourceManager.GetString("t_password_help", resourceCulture);
            }
        }
        
        internal static string t_pattern {
            get {
                return ResourceManager.GetString("t_pattern", resourceCulture);
            }
        }
        
        internal static string t_peak_wave_period_series_title {
            get {
                return ResourceManager.GetString("t_peak_wave_period_series_title", resourceCulture);
            }
        }
        
        internal static string t_pga_gain_help {
            get {
                return ResourceManager.GetString("t_pga_gain_help", resourceCulture);
            }
        }
        
        internal static string t_port {
            get {
                return ResourceManager.GetString("t_port", resourceCulture);
            }
        }
        
        internal static string t_port_colon {
            get {
                return ResourceManager.GetString("t_port_colon", resourceCulture);
            }
        }
        
        internal static string t_power_connection {
            get {
                return ResourceManager.GetString("t_power_connection", resourceCulture);
            }
        }
        
        internal static string t_power_connection_colon {
            get {
                return ResourceManager.GetString("t_power_connection_colon", resourceCulture);
            }
        }
        
        internal static string t_power_connection_help {
            get {
                return ResourceManager.GetString("t_power_connection_help", resourceCulture);
            }
        }
        
        internal static string t_preparing_to_acquire_msrs {
            get {
                return ResourceManager.GetString("t_preparing_to_acquire_msrs", resourceCulture);
            }
        }
        
        internal static string t_preparing_to_clear_script {
            get {
                return ResourceManager.GetString("t_preparing_to_clear_script", resourceCulture);
            }
        }
        
        internal static string t_preparing_to_export_msrs {
            get {
                return ResourceManager.GetString("t_preparing_to_export_msrs", resourceCulture);
            }
        }
        
        internal static string t_preparing_to_get_image {
            get {
                return ResourceManager.GetString("t_preparing_to_get_image", resourceCulture);
            }
        }
        
        internal static string t_preparing_to_get_msr_statuses {
            get {
                return ResourceManager.GetString("t_preparing_to_get_msr_statuses", resourceCulture);
            }
        }
        
        internal static string t_preparing_to_import_msrs {
            get {
                return ResourceManager.GetString("t_preparing_to_import_msrs", resourceCulture);
            }
        }
        
        internal static string t_preparing_to_load_config {
            get {
                return ResourceManager.GetString("t_preparing_to_load_config", resourceCulture);
            }
        }
        
        internal static string t_preparing_to_load_script {
            get {
                return ResourceManager.GetString("t_preparing_to_load_script", resourceCulture);
            }
        }
        
        internal static string t_preparing_to_update {
            get {
                return ResourceManager.GetString("t_preparing_to_update", resourceCulture);
            }
        }
        
        internal static string t_preparing_to_update_config {
            get {
                return ResourceManager.GetString("t_preparing_to_update_config", resourceCulture);
            }
        }
        
        internal static string t_preparing_to_upload_script {
            get {
                return ResourceManager.GetString("t_preparing_to_upload_script", resourceCulture);
            }
        }
        
        internal static string t_priority {
            get {
                return ResourceManager.GetString("t_priority", resourceCulture);
            }
        }
        
        internal static string t_priority_can_be_0_or_1 {
            get {
                return ResourceManager.GetString("t_priority_can_be_0_or_1", resourceCulture);
            }
        }
        
        internal static string t_priority_level {
            get {
                return ResourceManager.GetString("t_priority_level", resourceCulture);
            }
        }
        
        internal static string t_privacy_continue_wo_saving {
            get {
                return ResourceManager.GetString("t_privacy_continue_wo_saving", resourceCulture);
            }
        }
        
        internal static string t_privacy_mode {
            get {
                return ResourceManager.GetString("t_privacy_mode", resourceCulture);
            }
        }
        
        internal static string t_privacy_region_fill {
            get {
                return ResourceManager.GetString("t_privacy_region_fill", resourceCulture);
            }
        }
        
        internal static string t_privacy_region_name_warning {
            get {
                return ResourceManager.GetString("t_privacy_region_name_warning", resourceCulture);
            }
        }
        
        internal static string t_privacy_region_unique_name_warning {
            get {
                return ResourceManager.GetString("t_privacy_region_unique_name_warning", resourceCulture);
            }
        }
        
        internal static string t_privacy_regions_update_fail {
            get {
                return ResourceManager.GetString("t_privacy_regions_update_fail", resourceCulture);
            }
        }
        
        internal static string t_privacy_regions_update_success {
            get {
                return ResourceManager.GetString("t_privacy_regions_update_success", resourceCulture);
            }
        }
        
        internal static string t_privacy_setting_changed_success {
            get {
                return ResourceManager.GetString("t_privacy_setting_changed_success", resourceCulture);
            }
        }
        
        internal static string t_privacy_settings {
            get {
                return ResourceManager.GetString("t_privacy_settings", resourceCulture);
            }
        }
        
        internal static string t_privacy_settings_desc {
            get {
                return ResourceManager.GetString("t_privacy_settings_desc", resourceCulture);
            }
        }
        
        internal static string t_problem_in_communication {
            get {
                return ResourceManager.GetString("t_problem_in_communication", resourceCulture);
            }
        }
        
        internal static string t_processing_btn {
            get {
                return ResourceManager.GetString("t_processing_btn", resourceCulture);
            }
        }
        
        internal static string t_profile_has_been_changed {
            get {
                return ResourceManager.GetString("t_profile_has_been_changed", resourceCulture);
            }
        }
        
        internal static string t_profile_has_changed {
            get {
                return ResourceManager.GetString("t_profile_has_changed", resourceCulture);
            }
        }
        
        internal static string t_profile_tab {
            get {
                return ResourceManager.GetString("t_profile_tab", resourceCulture);
            }
        }
        
        internal static string t_properties {
            get {
                return ResourceManager.GetString("t_properties", resourceCulture);
            }
        }
        
        internal static string t_proprietary {
            get {
                return ResourceManager.GetString("t_proprietary", resourceCulture);
            }
        }
        
        internal static string t_protocol_type {
            get {
                return ResourceManager.GetString("t_protocol_type", resourceCulture);
            }
        }
        
        internal static string t_protocol_type_help {
            get {
                return ResourceManager.GetString("t_protocol_type_help", resourceCulture);
            }
        }
        
        internal static string t_pulse_counter {
            get {
                return ResourceManager.GetString("t_pulse_counter", resourceCulture);
            }
        }
        
        internal static string t_pulse_counter_mode {
            get {
                return ResourceManager.GetString("t_pulse_counter_mode", resourceCulture);
            }
        }
        
        internal static string t_pulse_counter_mode_colon {
            get {
                return ResourceManager.GetString("t_pulse_counter_mode_colon", resourceCulture);
            }
        }
        
        internal static string t_pulse_counting {
            get {
                return ResourceManager.GetString("t_pulse_counting", resourceCulture);
            }
        }
        
        internal static string t_pulse_counting_colon {
            get {
                return ResourceManager.GetString("t_pulse_counting_colon", resourceCulture);
            }
        }
        
        internal static string t_python_script {
            get {
                return ResourceManager.GetString("t_python_script", resourceCulture);
            }
        }
        
        internal static string t_python_script_clear_confirm {
            get {
                return ResourceManager.GetString("t_python_script_clear_confirm", resourceCulture);
            }
        }
        
        internal static string t_python_script_help {
            get {
                return ResourceManager.GetString("t_python_script_help", resourceCulture);
            }
        }
        
        internal static string t_python_script_upload_confirm {
            get {
                return ResourceManager.GetString("t_python_script_upload_confirm", resourceCulture);
            }
        }
        
        internal static string t_qos_angle_help {
            get {
                return ResourceManager.GetString("t_qos_angle_help", resourceCulture);
            }
        }
        
        internal static string t_qos_signal_help {
            get {
                return ResourceManager.GetString("t_qos_signal_help", resourceCulture);
            }
        }
        
        internal static string t_qty_acceleration {
            get {
                return ResourceManager.GetString("t_qty_acceleration", resourceCulture);
            }
        }
        
        internal static string t_qty_air_pressure {
            get {
                return ResourceManager.GetString("t_qty_air_pressure", resourceCulture);
            }
        }
        
        internal static string t_qty_air_quality {
            get {
                return ResourceManager.GetString("t_qty_air_quality", resourceCulture);
            }
        }
        
        internal static string t_qty_air_temp {
            get {
                return ResourceManager.GetString("t_qty_air_temp", resourceCulture);
            }
        }
        
        internal static string t_qty_alkalinity {
            get {
                return ResourceManager.GetString("t_qty_alkalinity", resourceCulture);
            }
        }
        
        internal static string t_qty_and_unit {
            get {
                return ResourceManager.GetString("t_qty_and_unit", resourceCulture);
            }
        }
        
        internal static string t_qty_and_unit_colon {
            get {
                return ResourceManager.GetString("t_qty_and_unit_colon", resourceCulture);
            }
        }
        
        internal static string t_qty_and_unit_help {
            get {
                return ResourceManager.GetString("t_qty_and_unit_help", resourceCulture);
            }
        }
        
        internal static string t_qty_and_unit_not_defined {
            get {
                return ResourceManager.GetString("t_qty_and_unit_not_defined", resourceCulture);
            }
        }
        
        internal static string t_qty_baro_pressure {
            get {
                return ResourceManager.GetString("t_qty_baro_pressure", resourceCulture);
            }
        }
        
        internal static string t_qty_bod {
            get {
                return ResourceManager.GetString("t_qty_bod", resourceCulture);
            }
        }
        
        internal static string t_qty_ch4 {
            get {
                return ResourceManager.GetString("t_qty_ch4", resourceCulture);
            }
        }
        
        internal static string t_qty_chl_a {
            get {
                return ResourceManager.GetString("t_qty_chl_a", resourceCulture);
            }
        }
        
        internal static string t_qty_chl_flourescence {
            get {
                return ResourceManager.GetString("t_qty_chl_flourescence", resourceCulture);
            }
        }
        
        internal static string t_qty_cl2 {
            get {
                return ResourceManager.GetString("t_qty_cl2", resourceCulture);
            }
        }
        
        internal static string t_qty_cloud_base_height {
            get {
                return ResourceManager.GetString("t_qty_cloud_base_height", resourceCulture);
            }
        }
        
        internal static string t_qty_cloud_cover {
            get {
                return ResourceManager.GetString("t_qty_cloud_cover", resourceCulture);
            }
        }
        
        internal static string t_qty_cloud_optical_thickness {
            get {
                return ResourceManager.GetString("t_qty_cloud_optical_thickness", resourceCulture);
            }
        }
        
        internal static string t_qty_cloud_top_height {
            get {
                return ResourceManager.GetString("t_qty_cloud_top_height", resourceCulture);
            }
        }
        
        internal static string t_qty_cloud_water_path {
            get {
                return ResourceManager.GetString("t_qty_cloud_water_path", resourceCulture);
            }
        }
        
        internal static string t_qty_co {
            get {
                return ResourceManager.GetString("t_qty_co", resourceCulture);
            }
        }
        
        internal static string t_qty_co2 {
            get {
                return ResourceManager.GetString("t_qty_co2", resourceCulture);
            }
        }
        
        internal static string t_qty_cod {
            get {
                return ResourceManager.GetString("t_qty_cod", resourceCulture);
            }
        }
        
        internal static string t_qty_cond {
            get {
                return ResourceManager.GetString("t_qty_cond", resourceCulture);
            }
        }
        
        internal static string t_qty_crack_width {
            get {
                return ResourceManager.GetString("t_qty_crack_width", resourceCulture);
            }
        }
        
        internal static string t_qty_current_weather {
            get {
                return ResourceManager.GetString("t_qty_current_weather", resourceCulture);
            }
        }
        
        internal static string t_qty_deformation {
            get {
                return ResourceManager.GetString("t_qty_deformation", resourceCulture);
            }
        }
        
        internal static string t_qty_displacement {
            get {
                return ResourceManager.GetString("t_qty_displacement", resourceCulture);
            }
        }
        
        internal static string t_qty_do {
            get {
                return ResourceManager.GetString("t_qty_do", resourceCulture);
            }
        }
        
        internal static string t_qty_evap_rate {
            get {
                return ResourceManager.GetString("t_qty_evap_rate", resourceCulture);
            }
        }
        
        internal static string t_qty_evapotransp {
            get {
                return ResourceManager.GetString("t_qty_evapotransp", resourceCulture);
            }
        }
        
        internal static string t_qty_fog_density {
            get {
                return ResourceManager.GetString("t_qty_fog_density", resourceCulture);
            }
        }
        
        internal static string t_qty_groundwater_level {
            get {
                return ResourceManager.GetString("t_qty_groundwater_level", resourceCulture);
            }
        }
        
        internal static string t_qty_h2s {
            get {
                return ResourceManager.GetString("t_qty_h2s", resourceCulture);
            }
        }
        
        internal static string t_qty_hardness {
            get {
                return ResourceManager.GetString("t_qty_hardness", resourceCulture);
            }
        }
        
        internal static string t_qty_leaf_wetness {
            get {
                return ResourceManager.GetString("t_qty_leaf_wetness", resourceCulture);
            }
        }
        
        internal static string t_qty_lightning_cnt {
            get {
                return ResourceManager.GetString("t_qty_lightning_cnt", resourceCulture);
            }
        }
        
        internal static string t_qty_load_stress {
            get {
                return ResourceManager.GetString("t_qty_load_stress", resourceCulture);
            }
        }
        
        internal static string t_qty_nh3 {
            get {
                return ResourceManager.GetString("t_qty_nh3", resourceCulture);
            }
        }
        
        internal static string t_qty_nh4plus {
            get {
                return ResourceManager.GetString("t_qty_nh4plus", resourceCulture);
            }
        }
        
        internal static string t_qty_no2 {
            get {
                return ResourceManager.GetString("t_qty_no2", resourceCulture);
            }
        }
        
        internal static string t_qty_no2minus {
            get {
                return ResourceManager.GetString("t_qty_no2minus", resourceCulture);
            }
        }
        
        internal static string t_qty_no3minus {
            get {
                return ResourceManager.GetString("t_qty_no3minus", resourceCulture);
            }
        }
        
        internal static string t_qty_o3 {
            get {
                return ResourceManager.GetString("t_qty_o3", resourceCulture);
            }
        }
        
        internal static string t_qty_orp {
            get {
                return ResourceManager.GetString("t_qty_orp", resourceCulture);
            }
        }
        
        internal static string t_qty_percip {
            get {
                return ResourceManager.GetString("t_qty_percip", resourceCulture);
            }
        }
        
        internal static string t_qty_percip_intensity {
            get {
                return ResourceManager.GetString("t_qty_percip_intensity", resourceCulture);
            }
        }
        
        internal static string t_qty_percip_type {
            get {
                return ResourceManager.GetString("t_qty_percip_type", resourceCulture);
            }
        }
        
        internal static string t_qty_ph {
            get {
                return ResourceManager.GetString("t_qty_ph", resourceCulture);
            }
        }
        
        internal static string t_qty_phyto_biomass {
            get {
                return ResourceManager.GetString("t_qty_phyto_biomass", resourceCulture);
            }
        }
        
        internal static string t_qty_pm1 {
            get {
                return ResourceManager.GetString("t_qty_pm1", resourceCulture);
            }
        }
        
        internal static string t_qty_pm10 {
            get {
                return ResourceManager.GetString("t_qty_pm10", resourceCulture);
            }
        }
        
        internal static string t_qty_pm2_5 {
            get {
                return ResourceManager.GetString("t_qty_pm2_5", resourceCulture);
            }
        }
        
        internal static string t_qty_po43minus {
            get {
                return ResourceManager.GetString("t_qty_po43minus", resourceCulture);
            }
        }
        
        internal static string t_qty_rel_hum {
            get {
                return ResourceManager.GetString("t_qty_rel_hum", resourceCulture);
            }
        }
        
        internal static string t_qty_river_stage {
            get {
                return ResourceManager.GetString("t_qty_river_stage", resourceCulture);
            }
        }
        
        internal static string t_qty_road_icing {
            get {
                return ResourceManager.GetString("t_qty_road_icing", resourceCulture);
            }
        }
        
        internal static string t_qty_road_temp {
            get {
                return ResourceManager.GetString("t_qty_road_temp", resourceCulture);
            }
        }
        
        internal static string t_qty_rotation {
            get {
                return ResourceManager.GetString("t_qty_rotation", resourceCulture);
            }
        }
        
        internal static string t_qty_salinity {
            get {
                return ResourceManager.GetString("t_qty_salinity", resourceCulture);
            }
        }
        
        internal static string t_qty_seawater_density {
            get {
                return ResourceManager.GetString("t_qty_seawater_density", resourceCulture);
            }
        }
        
        internal static string t_qty_sediment_conc {
            get {
                return ResourceManager.GetString("t_qty_sediment_conc", resourceCulture);
            }
        }
        
        internal static string t_qty_settlement {
            get {
                return ResourceManager.GetString("t_qty_settlement", resourceCulture);
            }
        }
        
        internal static string t_qty_snow_depth {
            get {
                return ResourceManager.GetString("t_qty_snow_depth", resourceCulture);
            }
        }
        
        internal static string t_qty_so2 {
            get {
                return ResourceManager.GetString("t_qty_so2", resourceCulture);
            }
        }
        
        internal static string t_qty_soil_cond {
            get {
                return ResourceManager.GetString("t_qty_soil_cond", resourceCulture);
            }
        }
        
        internal static string t_qty_soil_moisture {
            get {
                return ResourceManager.GetString("t_qty_soil_moisture", resourceCulture);
            }
        }
        
        internal static string t_qty_soil_salinity {
            get {
                return ResourceManager.GetString("t_qty_soil_salinity", resourceCulture);
            }
        }
        
        internal static string t_qty_soil_temp {
            get {
                return ResourceManager.GetString("t_qty_soil_temp", resourceCulture);
            }
        }
        
        internal static string t_qty_solar_irradiance {
            get {
                return ResourceManager.GetString("t_qty_solar_irradiance", resourceCulture);
            }
        }
        
        internal static string t_qty_solar_rad {
            get {
                return ResourceManager.GetString("t_qty_solar_rad", resourceCulture);
            }
        }
        
        internal static string t_qty_strain {
            get {
                return ResourceManager.GetString("t_qty_strain", resourceCulture);
            }
        }
        
        internal static string t_qty_stream_velocity {
            get {
                return ResourceManager.GetString("t_qty_stream_velocity", resourceCulture);
            }
        }
        
        internal static string t_qty_stress {
            get {
                return ResourceManager.GetString("t_qty_stress", resourceCulture);
            }
        }
        
        internal static string t_qty_swe {
            get {
                return ResourceManager.GetString("t_qty_swe", resourceCulture);
            }
        }
        
        internal static string t_qty_tds {
            get {
                return ResourceManager.GetString("t_qty_tds", resourceCulture);
            }
        }
        
        internal static string t_qty_temp {
            get {
                return ResourceManager.GetString("t_qty_temp", resourceCulture);
            }
        }
        
        internal static string t_qty_thermal_expansion {
            get {
                return ResourceManager.GetString("t_qty_thermal_expansion", resourceCulture);
            }
        }
        
        internal static string t_qty_tidal_range {
            get {
                return ResourceManager.GetString("t_qty_tidal_range", resourceCulture);
            }
        }
        
        internal static string t_qty_tidal_velocity {
            get {
                return ResourceManager.GetString("t_qty_tidal_velocity", resourceCulture);
            }
        }
        
        internal static string t_qty_total_flow {
            get {
                return ResourceManager.GetString("t_qty_total_flow", resourceCulture);
            }
        }
        
        internal static string t_qty_totphos {
            get {
                return ResourceManager.GetString("t_qty_totphos", resourceCulture);
            }
        }
        
        internal static string t_qty_tss {
            get {
                return ResourceManager.GetString("t_qty_tss", resourceCulture);
            }
        }
        
        internal static string t_qty_turbidity_fnu {
            get {
                return ResourceManager.GetString("t_qty_turbidity_fnu", resourceCulture);
            }
        }
        
        internal static string t_qty_turbidity_ntu {
            get {
                return ResourceManager.GetString("t_qty_turbidity_ntu", resourceCulture);
            }
        }
        
        internal static string t_qty_uv_index {
            get {
                return ResourceManager.GetString("t_qty_uv_index", resourceCulture);
            }
        }
        
        internal static string t_qty_vibration_freq {
            get {
                return ResourceManager.GetString("t_qty_vibration_freq", resourceCulture);
            }
        }
        
        internal static string t_qty_visibility {
            get {
                return ResourceManager.GetString("t_qty_visibility", resourceCulture);
            }
        }
        
        internal static string t_qty_water_discharge {
            get {
                return ResourceManager.GetString("t_qty_water_discharge", resourceCulture);
            }
        }
        
        internal static string t_qty_water_distance {
            get {
                return ResourceManager.GetString("t_qty_water_distance", resourceCulture);
            }
        }
        
        internal static string t_qty_water_flow {
            get {
                return ResourceManager.GetString("t_qty_water_flow", resourceCulture);
            }
        }
        
        internal static string t_qty_water_level {
            get {
                return ResourceManager.GetString("t_qty_water_level", resourceCulture);
            }
        }
        
        internal static string t_qty_water_temp {
            get {
                return ResourceManager.GetString("t_qty_water_temp", resourceCulture);
            }
        }
        
        internal static string t_qty_wave_height {
            get {
                return ResourceManager.GetString("t_qty_wave_height", resourceCulture);
            }
        }
        
        internal static string t_qty_wave_period {
            get {
                return ResourceManager.GetString("t_qty_wave_period", resourceCulture);
            }
        }
        
        internal static string t_qty_wind_dir {
            get {
                return ResourceManager.GetString("t_qty_wind_dir", resourceCulture);
            }
        }
        
        internal static string t_qty_wind_gust {
            get {
                return ResourceManager.GetString("t_qty_wind_gust", resourceCulture);
            }
        }
        
        internal static string t_qty_wind_speed {
            get {
                return ResourceManager.GetString("t_qty_wind_speed", resourceCulture);
            }
        }
        
        internal static string t_radar_level_sensor {
            get {
                return ResourceManager.GetString("t_radar_level_sensor", resourceCulture);
            }
        }
        
        internal static string t_radar_offset_invalid {
            get {
                return ResourceManager.GetString("t_radar_offset_invalid", resourceCulture);
            }
        }
        
        internal static string t_radar_offset_not_set {
            get {
                return ResourceManager.GetString("t_radar_offset_not_set", resourceCulture);
            }
        }
        
        internal static string t_radar_position {
            get {
                return ResourceManager.GetString("t_radar_position", resourceCulture);
            }
        }
        
        internal static string t_radar_signals_graph_title {
            get {
                return ResourceManager.GetString("t_radar_signals_graph_title", resourceCulture);
            }
        }
        
        internal static string t_rate {
            get {
                return ResourceManager.GetString("t_rate", resourceCulture);
            }
        }
        
        internal static string t_raw_data_view_tab {
            get {
                return ResourceManager.GetString("t_raw_data_view_tab", resourceCulture);
            }
        }
        
        internal static string t_readout_time {
            get {
                return ResourceManager.GetString("t_readout_time", resourceCulture);
            }
        }
        
        internal static string t_readout_time_must_be_int {
            get {
                return ResourceManager.GetString("t_readout_time_must_be_int", resourceCulture);
            }
        }
        
        internal static string t_readout_time_s {
            get {
                return ResourceManager.GetString("t_readout_time_s", resourceCulture);
            }
        }
        
        internal static string t_recalibrate_radar_btn {
            get {
                return ResourceManager.GetString("t_recalibrate_radar_btn", resourceCulture);
            }
        }
        
        internal static string t_recalibration_finished {
            get {
                return ResourceManager.GetString("t_recalibration_finished", resourceCulture);
            }
        }
        
        internal static string t_reconnect_hydrocam {
            get {
                return ResourceManager.GetString("t_reconnect_hydrocam", resourceCulture);
            }
        }
        
        internal static string t_register_address {
            get {
                return ResourceManager.GetString("t_register_address", resourceCulture);
            }
        }
        
        internal static string t_register_address_colon {
            get {
                return ResourceManager.GetString("t_register_address_colon", resourceCulture);
            }
        }
        
        internal static string t_register_type {
            get {
                return ResourceManager.GetString("t_register_type", resourceCulture);
            }
        }
        
        internal static string t_register_type2 {
            get {
                return ResourceManager.GetString("t_register_type2", resourceCulture);
            }
        }
        
        internal static string t_register_type2_colon {
            get {
                return ResourceManager.GetString("t_register_type2_colon", resourceCulture);
            }
        }
        
        internal static string t_reload {
            get {
                return ResourceManager.GetString("t_reload", resourceCulture);
            }
        }
        
        internal static string t_reload_config {
            get {
                return ResourceManager.GetString("t_reload_config", resourceCulture);
            }
        }
        
        internal static string t_reload_echo_curve {
            get {
                return ResourceManager.GetString("t_reload_echo_curve", resourceCulture);
            }
        }
        
        internal static string t_reload_profile {
            get {
                return ResourceManager.GetString("t_reload_profile", resourceCulture);
            }
        }
        
        internal static string t_reload_script {
            get {
                return ResourceManager.GetString("t_reload_script", resourceCulture);
            }
        }
        
        internal static string t_reloading {
            get {
                return ResourceManager.GetString("t_reloading", resourceCulture);
            }
        }
        
        internal static string t_remove {
            get {
                return ResourceManager.GetString("t_remove", resourceCulture);
            }
        }
        
        internal static string t_reported_value {
            get {
                return ResourceManager.GetString("t_reported_value", resourceCulture);
            }
        }
        
        internal static string t_request_type {
            get {
                return ResourceManager.GetString("t_request_type", resourceCulture);
            }
        }
        
        internal static string t_request_type_help {
            get {
                return ResourceManager.GetString("t_request_type_help", resourceCulture);
            }
        }
        
        internal static string t_reset {
            get {
                return ResourceManager.GetString("t_reset", resourceCulture);
            }
        }
        
        internal static string t_reset_all_msrs {
            get {
                return ResourceManager.GetString("t_reset_all_msrs", resourceCulture);
            }
        }
        
        internal static string t_reset_all_msrs_confirm {
            get {
                return ResourceManager.GetString("t_reset_all_msrs_confirm", resourceCulture);
            }
        }
        
        internal static string t_reset_hydrocam {
            get {
                return ResourceManager.GetString("t_reset_hydrocam", resourceCulture);
            }
        }
        
        internal static string t_reset_msr_for_level_confirm {
            get {
                return ResourceManager.GetString("t_reset_msr_for_level_confirm", resourceCulture);
            }
        }
        
        internal static string t_reset_msrs_fail {
            get {
                return ResourceManager.GetString("t_reset_msrs_fail", resourceCulture);
            }
        }
    }
}

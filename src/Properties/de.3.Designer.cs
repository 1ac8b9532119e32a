namespace TalveVio.Properties {
    /// <summary>
    ///   Třída pro vyhledání lokalizovaných zdrojů.
    /// </summary>
    internal partial class de {

        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_literss.
        /// </summary>
        internal static string t_ENUM_literss {
            get {
                return ResourceManager.GetString("t_ENUM_literss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_lock_to_operator.
        /// </summary>
        internal static string t_ENUM_lock_to_operator {
            get {
                return ResourceManager.GetString("t_ENUM_lock_to_operator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_lte.
        /// </summary>
        internal static string t_ENUM_lte {
            get {
                return ResourceManager.GetString("t_ENUM_lte", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_m.
        /// </summary>
        internal static string t_ENUM_m {
            get {
                return ResourceManager.GetString("t_ENUM_m", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_m2.
        /// </summary>
        internal static string t_ENUM_m2 {
            get {
                return ResourceManager.GetString("t_ENUM_m2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_m3.
        /// </summary>
        internal static string t_ENUM_m3 {
            get {
                return ResourceManager.GetString("t_ENUM_m3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_m3s.
        /// </summary>
        internal static string t_ENUM_m3s {
            get {
                return ResourceManager.GetString("t_ENUM_m3s", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_manual.
        /// </summary>
        internal static string t_ENUM_manual {
            get {
                return ResourceManager.GetString("t_ENUM_manual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_mbar.
        /// </summary>
        internal static string t_ENUM_mbar {
            get {
                return ResourceManager.GetString("t_ENUM_mbar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_median_filter.
        /// </summary>
        internal static string t_ENUM_median_filter {
            get {
                return ResourceManager.GetString("t_ENUM_median_filter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_mH2O.
        /// </summary>
        internal static string t_ENUM_mH2O {
            get {
                return ResourceManager.GetString("t_ENUM_mH2O", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_mm.
        /// </summary>
        internal static string t_ENUM_mm {
            get {
                return ResourceManager.GetString("t_ENUM_mm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_mm2.
        /// </summary>
        internal static string t_ENUM_mm2 {
            get {
                return ResourceManager.GetString("t_ENUM_mm2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_mmH2O.
        /// </summary>
        internal static string t_ENUM_mmH2O {
            get {
                return ResourceManager.GetString("t_ENUM_mmH2O", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_mms.
        /// </summary>
        internal static string t_ENUM_mms {
            get {
                return ResourceManager.GetString("t_ENUM_mms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_modbus_rtu.
        /// </summary>
        internal static string t_ENUM_modbus_rtu {
            get {
                return ResourceManager.GetString("t_ENUM_modbus_rtu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_mode0.
        /// </summary>
        internal static string t_ENUM_mode0 {
            get {
                return ResourceManager.GetString("t_ENUM_mode0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_mode1.
        /// </summary>
        internal static string t_ENUM_mode1 {
            get {
                return ResourceManager.GetString("t_ENUM_mode1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_mode2.
        /// </summary>
        internal static string t_ENUM_mode2 {
            get {
                return ResourceManager.GetString("t_ENUM_mode2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_mode3.
        /// </summary>
        internal static string t_ENUM_mode3 {
            get {
                return ResourceManager.GetString("t_ENUM_mode3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_moving_averag_filter.
        /// </summary>
        internal static string t_ENUM_moving_averag_filter {
            get {
                return ResourceManager.GetString("t_ENUM_moving_averag_filter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_mpa.
        /// </summary>
        internal static string t_ENUM_mpa {
            get {
                return ResourceManager.GetString("t_ENUM_mpa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_mph.
        /// </summary>
        internal static string t_ENUM_mph {
            get {
                return ResourceManager.GetString("t_ENUM_mph", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_ms.
        /// </summary>
        internal static string t_ENUM_ms {
            get {
                return ResourceManager.GetString("t_ENUM_ms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_narrow.
        /// </summary>
        internal static string t_ENUM_narrow {
            get {
                return ResourceManager.GetString("t_ENUM_narrow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_night.
        /// </summary>
        internal static string t_ENUM_night {
            get {
                return ResourceManager.GetString("t_ENUM_night", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_nmea.
        /// </summary>
        internal static string t_ENUM_nmea {
            get {
                return ResourceManager.GetString("t_ENUM_nmea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_nmea_all.
        /// </summary>
        internal static string t_ENUM_nmea_all {
            get {
                return ResourceManager.GetString("t_ENUM_nmea_all", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_nmea_ang.
        /// </summary>
        internal static string t_ENUM_nmea_ang {
            get {
                return ResourceManager.GetString("t_ENUM_nmea_ang", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_nmea_no.
        /// </summary>
        internal static string t_ENUM_nmea_no {
            get {
                return ResourceManager.GetString("t_ENUM_nmea_no", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_nmea_wav.
        /// </summary>
        internal static string t_ENUM_nmea_wav {
            get {
                return ResourceManager.GetString("t_ENUM_nmea_wav", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_no.
        /// </summary>
        internal static string t_ENUM_no {
            get {
                return ResourceManager.GetString("t_ENUM_no", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_no_filter.
        /// </summary>
        internal static string t_ENUM_no_filter {
            get {
                return ResourceManager.GetString("t_ENUM_no_filter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_no1.
        /// </summary>
        internal static string t_ENUM_no1 {
            get {
                return ResourceManager.GetString("t_ENUM_no1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_no2.
        /// </summary>
        internal static string t_ENUM_no2 {
            get {
                return ResourceManager.GetString("t_ENUM_no2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_none.
        /// </summary>
        internal static string t_ENUM_none {
            get {
                return ResourceManager.GetString("t_ENUM_none", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_normal.
        /// </summary>
        internal static string t_ENUM_normal {
            get {
                return ResourceManager.GetString("t_ENUM_normal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_odd.
        /// </summary>
        internal static string t_ENUM_odd {
            get {
                return ResourceManager.GetString("t_ENUM_odd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_odd1.
        /// </summary>
        internal static string t_ENUM_odd1 {
            get {
                return ResourceManager.GetString("t_ENUM_odd1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_odd2.
        /// </summary>
        internal static string t_ENUM_odd2 {
            get {
                return ResourceManager.GetString("t_ENUM_odd2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_off.
        /// </summary>
        internal static string t_ENUM_off {
            get {
                return ResourceManager.GetString("t_ENUM_off", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_on.
        /// </summary>
        internal static string t_ENUM_on {
            get {
                return ResourceManager.GetString("t_ENUM_on", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_op_mode_deep.
        /// </summary>
        internal static string t_ENUM_op_mode_deep {
            get {
                return ResourceManager.GetString("t_ENUM_op_mode_deep", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_op_mode_normal.
        /// </summary>
        internal static string t_ENUM_op_mode_normal {
            get {
                return ResourceManager.GetString("t_ENUM_op_mode_normal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_op_mode_operating.
        /// </summary>
        internal static string t_ENUM_op_mode_operating {
            get {
                return ResourceManager.GetString("t_ENUM_op_mode_operating", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_op_mode_sleep.
        /// </summary>
        internal static string t_ENUM_op_mode_sleep {
            get {
                return ResourceManager.GetString("t_ENUM_op_mode_sleep", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_op_mode_standby.
        /// </summary>
        internal static string t_ENUM_op_mode_standby {
            get {
                return ResourceManager.GetString("t_ENUM_op_mode_standby", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_opeartional_mode.
        /// </summary>
        internal static string t_ENUM_opeartional_mode {
            get {
                return ResourceManager.GetString("t_ENUM_opeartional_mode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_outdir.
        /// </summary>
        internal static string t_ENUM_outdir {
            get {
                return ResourceManager.GetString("t_ENUM_outdir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_pa.
        /// </summary>
        internal static string t_ENUM_pa {
            get {
                return ResourceManager.GetString("t_ENUM_pa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_peak_detect_first.
        /// </summary>
        internal static string t_ENUM_peak_detect_first {
            get {
                return ResourceManager.GetString("t_ENUM_peak_detect_first", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_peak_detect_last.
        /// </summary>
        internal static string t_ENUM_peak_detect_last {
            get {
                return ResourceManager.GetString("t_ENUM_peak_detect_last", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_peak_detect_max.
        /// </summary>
        internal static string t_ENUM_peak_detect_max {
            get {
                return ResourceManager.GetString("t_ENUM_peak_detect_max", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_pga_g1.
        /// </summary>
        internal static string t_ENUM_pga_g1 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_g1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_pga_g10.
        /// </summary>
        internal static string t_ENUM_pga_g10 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_g10", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_pga_g100.
        /// </summary>
        internal static string t_ENUM_pga_g100 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_g100", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_pga_g2.
        /// </summary>
        internal static string t_ENUM_pga_g2 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_g2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_pga_g20.
        /// </summary>
        internal static string t_ENUM_pga_g20 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_g20", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_pga_g200.
        /// </summary>
        internal static string t_ENUM_pga_g200 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_g200", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_pga_g5.
        /// </summary>
        internal static string t_ENUM_pga_g5 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_g5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_pga_g50.
        /// </summary>
        internal static string t_ENUM_pga_g50 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_g50", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_pga_s0.
        /// </summary>
        internal static string t_ENUM_pga_s0 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_s0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_pga_s1.
        /// </summary>
        internal static string t_ENUM_pga_s1 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_s1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_pga_s2.
        /// </summary>
        internal static string t_ENUM_pga_s2 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_s2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_pga_s3.
        /// </summary>
        internal static string t_ENUM_pga_s3 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_s3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_pga_s4.
        /// </summary>
        internal static string t_ENUM_pga_s4 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_s4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_pga_s5.
        /// </summary>
        internal static string t_ENUM_pga_s5 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_s5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_pga_s6.
        /// </summary>
        internal static string t_ENUM_pga_s6 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_s6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_pga_s7.
        /// </summary>
        internal static string t_ENUM_pga_s7 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_s7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_pga_s8.
        /// </summary>
        internal static string t_ENUM_pga_s8 {
            get {
                return ResourceManager.GetString("t_ENUM_pga_s8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_pm_cont.
        /// </summary>
        internal static string t_ENUM_pm_cont {
            get {
                return ResourceManager.GetString("t_ENUM_pm_cont", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_pm_sleep.
        /// </summary>
        internal static string t_ENUM_pm_sleep {
            get {
                return ResourceManager.GetString("t_ENUM_pm_sleep", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_psi.
        /// </summary>
        internal static string t_ENUM_psi {
            get {
                return ResourceManager.GetString("t_ENUM_psi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_read_only.
        /// </summary>
        internal static string t_ENUM_read_only {
            get {
                return ResourceManager.GetString("t_ENUM_read_only", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_read_write.
        /// </summary>
        internal static string t_ENUM_read_write {
            get {
                return ResourceManager.GetString("t_ENUM_read_write", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_res0.
        /// </summary>
        internal static string t_ENUM_res0 {
            get {
                return ResourceManager.GetString("t_ENUM_res0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_res1.
        /// </summary>
        internal static string t_ENUM_res1 {
            get {
                return ResourceManager.GetString("t_ENUM_res1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_res2.
        /// </summary>
        internal static string t_ENUM_res2 {
            get {
                return ResourceManager.GetString("t_ENUM_res2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_res3.
        /// </summary>
        internal static string t_ENUM_res3 {
            get {
                return ResourceManager.GetString("t_ENUM_res3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_res4.
        /// </summary>
        internal static string t_ENUM_res4 {
            get {
                return ResourceManager.GetString("t_ENUM_res4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_res5.
        /// </summary>
        internal static string t_ENUM_res5 {
            get {
                return ResourceManager.GetString("t_ENUM_res5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_res6.
        /// </summary>
        internal static string t_ENUM_res6 {
            get {
                return ResourceManager.GetString("t_ENUM_res6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_res7.
        /// </summary>
        internal static string t_ENUM_res7 {
            get {
                return ResourceManager.GetString("t_ENUM_res7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_res8.
        /// </summary>
        internal static string t_ENUM_res8 {
            get {
                return ResourceManager.GetString("t_ENUM_res8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_res9.
        /// </summary>
        internal static string t_ENUM_res9 {
            get {
                return ResourceManager.GetString("t_ENUM_res9", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_sb1.
        /// </summary>
        internal static string t_ENUM_sb1 {
            get {
                return ResourceManager.GetString("t_ENUM_sb1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_sb2.
        /// </summary>
        internal static string t_ENUM_sb2 {
            get {
                return ResourceManager.GetString("t_ENUM_sb2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_send_alert.
        /// </summary>
        internal static string t_ENUM_send_alert {
            get {
                return ResourceManager.GetString("t_ENUM_send_alert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_sleep_mode.
        /// </summary>
        internal static string t_ENUM_sleep_mode {
            get {
                return ResourceManager.GetString("t_ENUM_sleep_mode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_std_dev_filter.
        /// </summary>
        internal static string t_ENUM_std_dev_filter {
            get {
                return ResourceManager.GetString("t_ENUM_std_dev_filter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_vnarrow.
        /// </summary>
        internal static string t_ENUM_vnarrow {
            get {
                return ResourceManager.GetString("t_ENUM_vnarrow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_wide.
        /// </summary>
        internal static string t_ENUM_wide {
            get {
                return ResourceManager.GetString("t_ENUM_wide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_x0001.
        /// </summary>
        internal static string t_ENUM_x0001 {
            get {
                return ResourceManager.GetString("t_ENUM_x0001", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_x001.
        /// </summary>
        internal static string t_ENUM_x001 {
            get {
                return ResourceManager.GetString("t_ENUM_x001", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_x01.
        /// </summary>
        internal static string t_ENUM_x01 {
            get {
                return ResourceManager.GetString("t_ENUM_x01", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ENUM_x1.
        /// </summary>
        internal static string t_ENUM_x1 {
            get {
                return ResourceManager.GetString("t_ENUM_x1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_erasing_flash.
        /// </summary>
        internal static string t_erasing_flash {
            get {
                return ResourceManager.GetString("t_erasing_flash", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_error_capital.
        /// </summary>
        internal static string t_error_capital {
            get {
                return ResourceManager.GetString("t_error_capital", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_error_info.
        /// </summary>
        internal static string t_error_info {
            get {
                return ResourceManager.GetString("t_error_info", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_error_loading_profile.
        /// </summary>
        internal static string t_error_loading_profile {
            get {
                return ResourceManager.GetString("t_error_loading_profile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_error_moving_focus.
        /// </summary>
        internal static string t_error_moving_focus {
            get {
                return ResourceManager.GetString("t_error_moving_focus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_error_moving_zoom.
        /// </summary>
        internal static string t_error_moving_zoom {
            get {
                return ResourceManager.GetString("t_error_moving_zoom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_error_with_comport.
        /// </summary>
        internal static string t_error_with_comport {
            get {
                return ResourceManager.GetString("t_error_with_comport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_estimate.
        /// </summary>
        internal static string t_estimate {
            get {
                return ResourceManager.GetString("t_estimate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_estimate_k_factors.
        /// </summary>
        internal static string t_estimate_k_factors {
            get {
                return ResourceManager.GetString("t_estimate_k_factors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ethernet_btn.
        /// </summary>
        internal static string t_ethernet_btn {
            get {
                return ResourceManager.GetString("t_ethernet_btn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_excellent.
        /// </summary>
        internal static string t_excellent {
            get {
                return ResourceManager.GetString("t_excellent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_expand.
        /// </summary>
        internal static string t_expand {
            get {
                return ResourceManager.GetString("t_expand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_expand_k_factors.
        /// </summary>
        internal static string t_expand_k_factors {
            get {
                return ResourceManager.GetString("t_expand_k_factors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_export.
        /// </summary>
        internal static string t_export {
            get {
                return ResourceManager.GetString("t_export", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_export_all_msrs.
        /// </summary>
        internal static string t_export_all_msrs {
            get {
                return ResourceManager.GetString("t_export_all_msrs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_export_all_msrs_and_update.
        /// </summary>
        internal static string t_export_all_msrs_and_update {
            get {
                return ResourceManager.GetString("t_export_all_msrs_and_update", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_export_all_msrs_fail.
        /// </summary>
        internal static string t_export_all_msrs_fail {
            get {
                return ResourceManager.GetString("t_export_all_msrs_fail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_export_all_msrs_success.
        /// </summary>
        internal static string t_export_all_msrs_success {
            get {
                return ResourceManager.GetString("t_export_all_msrs_success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_export_all_msrs_success2.
        /// </summary>
        internal static string t_export_all_msrs_success2 {
            get {
                return ResourceManager.GetString("t_export_all_msrs_success2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_export_config.
        /// </summary>
        internal static string t_export_config {
            get {
                return ResourceManager.GetString("t_export_config", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_export_dfp_before_update.
        /// </summary>
        internal static string t_export_dfp_before_update {
            get {
                return ResourceManager.GetString("t_export_dfp_before_update", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_export_measurements.
        /// </summary>
        internal static string t_export_measurements {
            get {
                return ResourceManager.GetString("t_export_measurements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_export_modbus_registers.
        /// </summary>
        internal static string t_export_modbus_registers {
            get {
                return ResourceManager.GetString("t_export_modbus_registers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_export_modbus_registers_success.
        /// </summary>
        internal static string t_export_modbus_registers_success {
            get {
                return ResourceManager.GetString("t_export_modbus_registers_success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_export_msrs_fail.
        /// </summary>
        internal static string t_export_msrs_fail {
            get {
                return ResourceManager.GetString("t_export_msrs_fail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_export_params_btn.
        /// </summary>
        internal static string t_export_params_btn {
            get {
                return ResourceManager.GetString("t_export_params_btn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_export_params_fail.
        /// </summary>
        internal static string t_export_params_fail {
            get {
                return ResourceManager.GetString("t_export_params_fail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_export_to_xml.
        /// </summary>
        internal static string t_export_to_xml {
            get {
                return ResourceManager.GetString("t_export_to_xml", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_exported_successfully.
        /// </summary>
        internal static string t_exported_successfully {
            get {
                return ResourceManager.GetString("t_exported_successfully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_exporting_measurement.
        /// </summary>
        internal static string t_exporting_measurement {
            get {
                return ResourceManager.GetString("t_exporting_measurement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_exporting_msrs_for_level.
        /// </summary>
        internal static string t_exporting_msrs_for_level {
            get {
                return ResourceManager.GetString("t_exporting_msrs_for_level", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_external_storage.
        /// </summary>
        internal static string t_external_storage {
            get {
                return ResourceManager.GetString("t_external_storage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_factory_reset_btn.
        /// </summary>
        internal static string t_factory_reset_btn {
            get {
                return ResourceManager.GetString("t_factory_reset_btn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_factory_reset_finished.
        /// </summary>
        internal static string t_factory_reset_finished {
            get {
                return ResourceManager.GetString("t_factory_reset_finished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_factory_reset_rs232.
        /// </summary>
        internal static string t_factory_reset_rs232 {
            get {
                return ResourceManager.GetString("t_factory_reset_rs232", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_failed_to_add_device.
        /// </summary>
        internal static string t_failed_to_add_device {
            get {
                return ResourceManager.GetString("t_failed_to_add_device", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_failed_to_add_value.
        /// </summary>
        internal static string t_failed_to_add_value {
            get {
                return ResourceManager.GetString("t_failed_to_add_value", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_failed_to_communicate.
        /// </summary>
        internal static string t_failed_to_communicate {
            get {
                return ResourceManager.GetString("t_failed_to_communicate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_failed_to_export_config_to.
        /// </summary>
        internal static string t_failed_to_export_config_to {
            get {
                return ResourceManager.GetString("t_failed_to_export_config_to", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_failed_to_export_instrument_to.
        /// </summary>
        internal static string t_failed_to_export_instrument_to {
            get {
                return ResourceManager.GetString("t_failed_to_export_instrument_to", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_failed_to_get_chunk.
        /// </summary>
        internal static string t_failed_to_get_chunk {
            get {
                return ResourceManager.GetString("t_failed_to_get_chunk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_failed_to_get_image.
        /// </summary>
        internal static string t_failed_to_get_image {
            get {
                return ResourceManager.GetString("t_failed_to_get_image", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_failed_to_get_image_try_again.
        /// </summary>
        internal static string t_failed_to_get_image_try_again {
            get {
                return ResourceManager.GetString("t_failed_to_get_image_try_again", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_failed_to_get_snapshot.
        /// </summary>
        internal static string t_failed_to_get_snapshot {
            get {
                return ResourceManager.GetString("t_failed_to_get_snapshot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_failed_to_get_storage.
        /// </summary>
        internal static string t_failed_to_get_storage {
            get {
                return ResourceManager.GetString("t_failed_to_get_storage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_failed_to_load_parameters.
        /// </summary>
        internal static string t_failed_to_load_parameters {
            get {
                return ResourceManager.GetString("t_failed_to_load_parameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_failed_to_remove_all_devices.
        /// </summary>
        internal static string t_failed_to_remove_all_devices {
            get {
                return ResourceManager.GetString("t_failed_to_remove_all_devices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_failed_to_remove_device.
        /// </summary>
        internal static string t_failed_to_remove_device {
            get {
                return ResourceManager.GetString("t_failed_to_remove_device", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_failed_to_remove_value.
        /// </summary>
        internal static string t_failed_to_remove_value {
            get {
                return ResourceManager.GetString("t_failed_to_remove_value", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_file_contains_following_fw.
        /// </summary>
        internal static string t_file_contains_following_fw {
            get {
                return ResourceManager.GetString("t_file_contains_following_fw", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_file_has_0_msrs.
        /// </summary>
        internal static string t_file_has_0_msrs {
            get {
                return ResourceManager.GetString("t_file_has_0_msrs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_file_not_in_correct_format_for_import.
        /// </summary>
        internal static string t_file_not_in_correct_format_for_import {
            get {
                return ResourceManager.GetString("t_file_not_in_correct_format_for_import", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_file_system.
        /// </summary>
        internal static string t_file_system {
            get {
                return ResourceManager.GetString("t_file_system", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_fill_all_fields_before_add.
        /// </summary>
        internal static string t_fill_all_fields_before_add {
            get {
                return ResourceManager.GetString("t_fill_all_fields_before_add", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_fill_all_fields_before_add_virtual.
        /// </summary>
        internal static string t_fill_all_fields_before_add_virtual {
            get {
                return ResourceManager.GetString("t_fill_all_fields_before_add_virtual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_fill_all_fields_before_set.
        /// </summary>
        internal static string t_fill_all_fields_before_set {
            get {
                return ResourceManager.GetString("t_fill_all_fields_before_set", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_fill_in_all_fields.
        /// </summary>
        internal static string t_fill_in_all_fields {
            get {
                return ResourceManager.GetString("t_fill_in_all_fields", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_fill_the_table_to_define.
        /// </summary>
        internal static string t_fill_the_table_to_define {
            get {
                return ResourceManager.GetString("t_fill_the_table_to_define", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_fill_whole_table.
        /// </summary>
        internal static string t_fill_whole_table {
            get {
                return ResourceManager.GetString("t_fill_whole_table", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_finish_adding_k_factor.
        /// </summary>
        internal static string t_finish_adding_k_factor {
            get {
                return ResourceManager.GetString("t_finish_adding_k_factor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_finish_adding_point.
        /// </summary>
        internal static string t_finish_adding_point {
            get {
                return ResourceManager.GetString("t_finish_adding_point", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_finished.
        /// </summary>
        internal static string t_finished {
            get {
                return ResourceManager.GetString("t_finished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_firmware_version.
        /// </summary>
        internal static string t_firmware_version {
            get {
                return ResourceManager.GetString("t_firmware_version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_first_data.
        /// </summary>
        internal static string t_first_data {
            get {
                return ResourceManager.GetString("t_first_data", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_first_point.
        /// </summary>
        internal static string t_first_point {
            get {
                return ResourceManager.GetString("t_first_point", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_first_timestamp.
        /// </summary>
        internal static string t_first_timestamp {
            get {
                return ResourceManager.GetString("t_first_timestamp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_float_format.
        /// </summary>
        internal static string t_float_format {
            get {
                return ResourceManager.GetString("t_float_format", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_float_format_help.
        /// </summary>
        internal static string t_float_format_help {
            get {
                return ResourceManager.GetString("t_float_format_help", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_flow_velocity_graph_title.
        /// </summary>
        internal static string t_flow_velocity_graph_title {
            get {
                return ResourceManager.GetString("t_flow_velocity_graph_title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_focus_step.
        /// </summary>
        internal static string t_focus_step {
            get {
                return ResourceManager.GetString("t_focus_step", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_forbidden_id.
        /// </summary>
        internal static string t_forbidden_id {
            get {
                return ResourceManager.GetString("t_forbidden_id", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_freq_counter.
        /// </summary>
        internal static string t_freq_counter {
            get {
                return ResourceManager.GetString("t_freq_counter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ftp.
        /// </summary>
        internal static string t_ftp {
            get {
                return ResourceManager.GetString("t_ftp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ftp_status_disabled.
        /// </summary>
        internal static string t_ftp_status_disabled {
            get {
                return ResourceManager.GetString("t_ftp_status_disabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ftp_status_login_failed.
        /// </summary>
        internal static string t_ftp_status_login_failed {
            get {
                return ResourceManager.GetString("t_ftp_status_login_failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ftp_status_no_file.
        /// </summary>
        internal static string t_ftp_status_no_file {
            get {
                return ResourceManager.GetString("t_ftp_status_no_file", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ftp_status_no_server.
        /// </summary>
        internal static string t_ftp_status_no_server {
            get {
                return ResourceManager.GetString("t_ftp_status_no_server", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ftp_status_no_upload.
        /// </summary>
        internal static string t_ftp_status_no_upload {
            get {
                return ResourceManager.GetString("t_ftp_status_no_upload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ftp_status_success.
        /// </summary>
        internal static string t_ftp_status_success {
            get {
                return ResourceManager.GetString("t_ftp_status_success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ftp_upload_name_help.
        /// </summary>
        internal static string t_ftp_upload_name_help {
            get {
                return ResourceManager.GetString("t_ftp_upload_name_help", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_fw_upgrade_fail2.
        /// </summary>
        internal static string t_fw_upgrade_fail2 {
            get {
                return ResourceManager.GetString("t_fw_upgrade_fail2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_fw_upgrade_sop_success.
        /// </summary>
        internal static string t_fw_upgrade_sop_success {
            get {
                return ResourceManager.GetString("t_fw_upgrade_sop_success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_fw_upgrade_success.
        /// </summary>
        internal static string t_fw_upgrade_success {
            get {
                return ResourceManager.GetString("t_fw_upgrade_success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_fw_upgrade_success2.
        /// </summary>
        internal static string t_fw_upgrade_success2 {
            get {
                return ResourceManager.GetString("t_fw_upgrade_success2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_fw_upgrade_success3.
        /// </summary>
        internal static string t_fw_upgrade_success3 {
            get {
                return ResourceManager.GetString("t_fw_upgrade_success3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_ralsatra_support_contacted.
        /// </summary>
        internal static string t_ralsatra_support_contacted {
            get {
                return ResourceManager.GetString("t_ralsatra_support_contacted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_get.
        /// </summary>
        internal static string t_get {
            get {
                return ResourceManager.GetString("t_get", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_get_image.
        /// </summary>
        internal static string t_get_image {
            get {
                return ResourceManager.GetString("t_get_image", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_get_image_fail_taken_at_capital.
        /// </summary>
        internal static string t_get_image_fail_taken_at_capital {
            get {
                return ResourceManager.GetString("t_get_image_fail_taken_at_capital", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_get_msr_for_one_level.
        /// </summary>
        internal static string t_get_msr_for_one_level {
            get {
                return ResourceManager.GetString("t_get_msr_for_one_level", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_get_msr_status_for_all_levels.
        /// </summary>
        internal static string t_get_msr_status_for_all_levels {
            get {
                return ResourceManager.GetString("t_get_msr_status_for_all_levels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_getting_msr_status.
        /// </summary>
        internal static string t_getting_msr_status {
            get {
                return ResourceManager.GetString("t_getting_msr_status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_getting_status_report.
        /// </summary>
        internal static string t_getting_status_report {
            get {
                return ResourceManager.GetString("t_getting_status_report", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_good.
        /// </summary>
        internal static string t_good {
            get {
                return ResourceManager.GetString("t_good", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_gprs_settings_btn.
        /// </summary>
        internal static string t_gprs_settings_btn {
            get {
                return ResourceManager.GetString("t_gprs_settings_btn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_gps_time.
        /// </summary>
        internal static string t_gps_time {
            get {
                return ResourceManager.GetString("t_gps_time", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_grass.
        /// </summary>
        internal static string t_grass {
            get {
                return ResourceManager.GetString("t_grass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_gravel.
        /// </summary>
        internal static string t_gravel {
            get {
                return ResourceManager.GetString("t_gravel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_hide_log.
        /// </summary>
        internal static string t_hide_log {
            get {
                return ResourceManager.GetString("t_hide_log", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_holding.
        /// </summary>
        internal static string t_holding {
            get {
                return ResourceManager.GetString("t_holding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_http_generic.
        /// </summary>
        internal static string t_http_generic {
            get {
                return ResourceManager.GetString("t_http_generic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_http_hydroview.
        /// </summary>
        internal static string t_http_hydroview {
            get {
                return ResourceManager.GetString("t_http_hydroview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_http_server_date_header.
        /// </summary>
        internal static string t_http_server_date_header {
            get {
                return ResourceManager.GetString("t_http_server_date_header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_http_upload_name_help.
        /// </summary>
        internal static string t_http_upload_name_help {
            get {
                return ResourceManager.GetString("t_http_upload_name_help", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_hydrocam_reconnected.
        /// </summary>
        internal static string t_hydrocam_reconnected {
            get {
                return ResourceManager.GetString("t_hydrocam_reconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_hydroview_server.
        /// </summary>
        internal static string t_hydroview_server {
            get {
                return ResourceManager.GetString("t_hydroview_server", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_id.
        /// </summary>
        internal static string t_id {
            get {
                return ResourceManager.GetString("t_id", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_identifier.
        /// </summary>
        internal static string t_identifier {
            get {
                return ResourceManager.GetString("t_identifier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_identifier_colon.
        /// </summary>
        internal static string t_identifier_colon {
            get {
                return ResourceManager.GetString("t_identifier_colon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_identifier_help.
        /// </summary>
        internal static string t_identifier_help {
            get {
                return ResourceManager.GetString("t_identifier_help", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_image_not_available_on_rs485.
        /// </summary>
        internal static string t_image_not_available_on_rs485 {
            get {
                return ResourceManager.GetString("t_image_not_available_on_rs485", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_image_resolution.
        /// </summary>
        internal static string t_image_resolution {
            get {
                return ResourceManager.GetString("t_image_resolution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_image_resolution_colon.
        /// </summary>
        internal static string t_image_resolution_colon {
            get {
                return ResourceManager.GetString("t_image_resolution_colon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_image_resolution_help.
        /// </summary>
        internal static string t_image_resolution_help {
            get {
                return ResourceManager.GetString("t_image_resolution_help", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_image_saved_fail.
        /// </summary>
        internal static string t_image_saved_fail {
            get {
                return ResourceManager.GetString("t_image_saved_fail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_image_saved_success.
        /// </summary>
        internal static string t_image_saved_success {
            get {
                return ResourceManager.GetString("t_image_saved_success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_image_tab.
        /// </summary>
        internal static string t_image_tab {
            get {
                return ResourceManager.GetString("t_image_tab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_import.
        /// </summary>
        internal static string t_import {
            get {
                return ResourceManager.GetString("t_import", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_import_all_msrs_fail.
        /// </summary>
        internal static string t_import_all_msrs_fail {
            get {
                return ResourceManager.GetString("t_import_all_msrs_fail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_import_all_msrs_success.
        /// </summary>
        internal static string t_import_all_msrs_success {
            get {
                return ResourceManager.GetString("t_import_all_msrs_success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_import_config.
        /// </summary>
        internal static string t_import_config {
            get {
                return ResourceManager.GetString("t_import_config", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_import_csv.
        /// </summary>
        internal static string t_import_csv {
            get {
                return ResourceManager.GetString("t_import_csv", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_import_instrument.
        /// </summary>
        internal static string t_import_instrument {
            get {
                return ResourceManager.GetString("t_import_instrument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_import_measurement.
        /// </summary>
        internal static string t_import_measurement {
            get {
                return ResourceManager.GetString("t_import_measurement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_import_measurements.
        /// </summary>
        internal static string t_import_measurements {
            get {
                return ResourceManager.GetString("t_import_measurements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_import_msrs.
        /// </summary>
        internal static string t_import_msrs {
            get {
                return ResourceManager.GetString("t_import_msrs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec, který odpovídá t_import_msrs_fail.
        /// </summary>
        internal static string t_import_msrs_fail {
            get {
                return ResourceManager.GetString("t_import_msrs_fail", resourceCulture);
            }
        }
    }
}

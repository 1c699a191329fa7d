// Simulated in-memory stand-in for the YK motion card's vendor API (YKCat2), not the real driver.
namespace YKCat2
{
    // All structs are unmanaged: callers embed them in packed shared-memory records.

    public struct YKS_SysProfile
    {
        /// <summary>
        /// Zero-terminated name; the simulated card points it at a static native string.
        /// </summary>
        public unsafe sbyte* config_name;
        public uint config_axis_num;
    }

    public struct YKS_BusStatus
    {
        public YKE_BUS_STATUS bus_status;
    }

    public struct YKS_EmgStopInput
    {
        public YKE_BOOL enable;
        public YKE_BOOL inv;
        public YKE_BOOL value;
    }

    public struct YKS_HardEmgProfile
    {
        public YKS_EmgStopInput emg_stop_input0;
    }

    public struct YKS_AxisConfigBase
    {
        public YKE_AXIS_PHY phy_type;
    }

    public struct YKS_AxisHomeConfig
    {
        public YKE_HOME_MODE mode;
        public double acceleration;
        public double vel_high;
        public double vel_low;
        public double probe_move;
        public double switch_move;
    }

    public struct YKS_AxisProfileBase
    {
        public YKE_EMG_AXIS_BEGAVIOR emg_behavior;
        public double max_acceleration;
        public double max_velocity;
        public double max_jerk;
        public double stop_dec_smooth;
        public double stop_dec_limitsoft;
        public double stop_dec_emg;
        public double stop_dec_jerk;
    }

    /// <summary>
    /// active bits: 0 idle, 1 absolute/relative move, 2 homing, 4 velocity move, 0x400 sync move,
    /// 0x8000 multi-axis linear move. The other fields are 0 or 1, ids are numbers.
    /// </summary>
    public struct YKS_AxisStatusBase
    {
        public uint power_on;
        public uint active;
        public uint home_done;
        public uint home_error;
        public uint home_switch;
        public uint limit_switch_pos;
        public uint limit_switch_neg;
        public uint limit_soft_pos;
        public uint limit_soft_neg;
        public uint drv_error_id;
        public uint axis_warn_id;
        public uint warnning;
    }

    public struct YKS_AxisStatusPosition
    {
        public double actual_position;
        public double command_position;
        public double target_position;
        public double position_lag;
        public double actual_velocity;
        public double command_velocity;
    }

    public struct YKS_AxisStatusFollow
    {
        public uint gantry_follow;
        public uint soft_follow;
    }

    public struct YKS_GroupDelayConfig
    {
        public double delay_ms;
        public uint mark;
    }

    public struct YKS_GroupDoConfig
    {
        public uint byte_index;
        public uint bit_offset;
        public YKE_BOOL value;
        public YKE_GROUP_COMPARE_MODE cmp_mode;
        public YKE_AXIS_COMPARE_TYPE cmp_src;
        public YKE_GROUP_DO_MODE out_mode;
        public double time_dist_rate;
        public double single_time_dist;
        public uint number;
        public double time_dist_on;
        public double time_dist_off;
        public YKE_BOOL alter_unit;
        public uint span;
        public uint mark;
    }

    public struct YKS_GroupStatusBase
    {
        public uint running;
        public uint done;
        public uint running_mark;
        public uint buffer_idel;
    }

    // Callers only embed the following five in shared records; no field is named anywhere.
    public struct YKS_GroupStatusKin
    {
    }

    public struct YKS_GroupKin002Config
    {
    }

    public struct YKS_GroupKin003Config
    {
    }

    public struct YKS_GroupKin004Config
    {
    }

    public struct YKS_GroupKin005Config
    {
    }

    public struct YKS_GroupKin006Config
    {
    }

    public struct YKS_EncoderConfig
    {
        public YKE_ENCODER_MODE mode;
        public YKE_BOOL polarity_a;
        public YKE_BOOL polarity_b;
    }

    public struct YKS_CompareConfig
    {
        public YKE_BOOL ena_bit0;
        public YKE_COMPARE_MODE mode;
        public double keep_time;
        public uint number;
    }

    public struct YKS_CompareItemData
    {
        public YKE_BOOL out_bit0;
        public int value1;
    }

    /// <summary>
    /// hd_idel: free slots in the compare buffer; hd_remain: values still waiting.
    /// </summary>
    public struct YKS_CompareStatus
    {
        public uint running;
        public uint hd_idel;
        public uint hd_remain;
    }

    public struct YKS_CaptureConfig
    {
        public YKE_CAPTURE_SOURCE source_type;
        public YKE_BOOL edge;
        public YKE_CAPTURE_TRIG trig_type;
    }

    public struct YKS_PwmConfig
    {
        public double duty;
        public double freq;
    }

    public struct YKS_SdoStatus
    {
        public YKE_BOOL valid;
        public uint data;
    }

    public struct NES_ApiBufferStatus
    {
        public uint running;
        public uint count;
    }
}

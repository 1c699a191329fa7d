// Simulated in-memory stand-in for the YK motion card's vendor API (YKCat2), not the real driver.
namespace YKCat2
{
    /// <summary>
    /// Result of every ProCon function. 0 is success.
    /// </summary>
    public enum YKE_RESULT_CODE
    {
        YKE_OK = 0,
        YKE_ERR_INVALID_PARAM = 1,
        YKE_ERR_AXIS_NOT_POWERED = 2,
        YKE_ERR_AXIS_ALARM = 3,
        YKE_ERR_EMERGENCY = 4,
        YKE_ERR_BUFFER_FULL = 5,
    }

    /// <summary>
    /// Result of every NoExt function. 0 is success.
    /// </summary>
    public enum NEE_RESULT_CODE
    {
        NEE_OK = 0,
        NEE_ERR_INVALID_PARAM = 1,
    }

    public enum YKE_BOOL
    {
        YKE_BOOL_FALSE = 0,
        YKE_BOOL_TRUE = 1,
    }

    public enum YKE_DIRECTION
    {
        YKE_DIRECTION_INC = 0,
        YKE_DIRECTION_DEC = 1,
    }

    public enum YKE_BUS_STATUS
    {
        YKE_BUS_RUN = 0,
        YKE_BUS_STATUS_ALL_DOWN = 1,
    }

    public enum YKE_NODE
    {
        YKE_NODE_0 = 0,
        YK_NODE_SLAVE = 1,
    }

    /// <summary>
    /// The simulated card stops at once whatever the mode.
    /// </summary>
    public enum YKE_STOP_DEC
    {
        YK_STOP_DEC1 = 0,
    }

    public enum YKE_CAPTURE_SOURCE
    {
        YKE_CAPTURE_SOURCE_IDX = 0,
    }

    public enum YKE_CAPTURE_TRIG
    {
        YKE_CAPTURE_TRIG_ONEBYONE = 0,
    }

    public enum YKE_COMPARE_MODE
    {
        YKE_CMP_MODE_POINT = 0,
    }

    public enum YKE_ENCODER_MODE
    {
        YKE_ENCODER_MODE_INC = 0,
    }

    /// <summary>
    /// How a group digital output item drives its bit: NORMAL writes the value, PULSE writes it
    /// and inverts it after single_time_dist ms, ALTERNATE then toggles number times using
    /// time_dist_on / time_dist_off ms.
    /// </summary>
    public enum YKE_GROUP_DO_MODE
    {
        YKE_GROUP_DO_NORMAL = 0,
        YKE_GROUP_DO_PULSE = 1,
        YKE_GROUP_DO_ALTERNATE = 2,
    }

    /// <summary>
    /// Numbered like Group.GROUP_COMPARE_MODE (0..9), which callers cast across. The simulated
    /// card stores it but does not use it.
    /// </summary>
    public enum YKE_GROUP_COMPARE_MODE
    {
        YKE_GROUP_COMPARE_START_IMMEDIATELY = 0,
        YKE_GROUP_COMPARE_END_IMMEDIATELY = 1,
        YKE_GROUP_COMPARE_COMPLETED_TIME = 2,
        YKE_GROUP_COMPARE_COMPLETED_DIST = 3,
        YKE_GROUP_COMPARE_REMAINING_TIME = 4,
        YKE_GROUP_COMPARE_REMAINING_DIST = 5,
        YKE_GROUP_COMPARE_COMPLETED_RATE = 6,
        YKE_GROUP_COMPARE_COMPLETED_DIST_PULSE = 7,
        YKE_GROUP_COMPARE_COMPLETED_TIME_PULSE = 8,
        YKE_GROUP_COMPARE_COMPLETED_DIST_ALTERNATE = 9,
    }

    public enum YKE_AXIS_COMPARE_TYPE
    {
        YKE_AXIS_COMPARE_FEEDBACK_POS = 0,
    }

    public enum YKE_SYNC_AXIS_MODE
    {
        YKE_SYNC_AXIS_ABS = 0,
    }

    public enum YKE_HOME_MODE
    {
        HOME_MODE_ABS_BIN_FORWARD_MC = 0,
    }

    public enum YKE_EMG_AXIS_BEGAVIOR
    {
        EMG_DEC_MC = 0,
    }

    /// <summary>
    /// Callers only read and store it; no member is named anywhere.
    /// </summary>
    public enum YKE_AXIS_PHY
    {
    }
}

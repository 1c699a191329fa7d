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

    /// <summary>
    /// The callers spell false and true in several ways; each spelling is an alias.
    /// </summary>
    public enum YKE_BOOL
    {
        YKE_BOOL_FALSE = 0,
        YKE_FALSE = 0,
        YK_FALSE = 0,
        YKD_FALSE = 0,
        YKE_BOOL_TRUE = 1,
        YKE_TRUE = 1,
        YK_TRUE = 1,
        YKD_TRUE = 1,
        YKD_BOOL_TRUE = 1,
        YKE_BOOL_1 = 1,
    }

    public enum YKE_DIRECTION
    {
        YKE_DIRECTION_INC = 0,
        YKE_DIRECTION_FWD = 0,
        YK_FORWARD = 0,
        POSITIVE = 0,
        YK_DIRECTION_POSITIVE = 0,
        YKE_DIRECTION_DEC = 1,
        YKE_DIRECTION_REV = 1,
        YK_BACKWARD = 1,
        NEGATIVE = 1,
        YK_DIRECTION_NEGATIVE = 1,
    }

    public enum YKE_BUS_STATUS
    {
        YKE_BUS_RUN = 0,
        YKD_BUS_READY = 0,
        YKE_BUS_STATUS_ALL_DOWN = 1,
    }

    public enum YKE_NODE
    {
        YKE_NODE_0 = 0,
        YKD_NODE_CONTROLLER = 0,
        YK_NODE_CONTROLER = 0,
        LOCAL_NODE = 0,
        YK_NODE_SLAVE = 1,
    }

    /// <summary>
    /// The simulated card stops at once whatever the mode.
    /// </summary>
    public enum YKE_STOP_DEC
    {
        STOP_DEC_SMOOTH = 0,
        YKD_STOP_DEC = 0,
        YK_STOP_DEC1 = 0,
        Dec_Curve = 0,
        YKE_STOP_DEC2 = 1,
        YKE_STOP_USER = 1,
        NO_SMOOTH = 2,
        YK_STOP_DEC_QUICK = 2,
    }

    public enum YKE_CAPTURE_SOURCE
    {
        YKE_CAPTURE_SOURCE_IDX = 0,
        YKD_CAPTURE_ORG = 0,
    }

    public enum YKE_CAPTURE_TRIG
    {
        YKE_CAPTURE_TRIG_ONEBYONE = 0,
        YKD_CAPTURE_NEXT = 0,
    }

    public enum YKE_COMPARE_MODE
    {
        YKE_CMP_MODE_POINT = 0,
        YKD_COMPARE_ABS_MIN = 0,
    }

    public enum YKE_ENCODER_MODE
    {
        YKE_ENCODER_MODE_INC = 0,
        YKD_ENCODER_FOUR_MUL = 0,
    }

    /// <summary>
    /// How a group digital output item drives its bit: NORMAL writes the value, PULSE writes it
    /// and inverts it after single_time_dist ms, ALTERNATE then toggles number times using
    /// time_dist_on / time_dist_off ms.
    /// </summary>
    public enum YKE_GROUP_DO_MODE
    {
        YKE_GROUP_DO_NORMAL = 0,
        YK_GROUP_DO_NORMAL = 0,
        YKE_GROUP_DO_PULSE = 1,
        YKE_GROUP_DO_PLUSE = 1,
        YK_GROUP_DO_SINGLE_PULSE = 1,
        GroupDigitalOutput = 1,
        YKE_GROUP_DO_ALTERNATE = 2,
        YK_GROUP_DO_PULBES = 2,
        GroupPluseOutput = 2,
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
        YK_GROUP_CMP_PASS = 2,
        AlterPoint = 2,
        YKE_GROUP_COMPARE_COMPLETED_DIST = 3,
        YK_GROUP_CMP_POINT = 3,
        ManhattanDistance = 3,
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
        YK_AXIS_CMP_ACT = 0,
        XYAPositionFeedBack = 0,
        YKE_AXIS_COMPARE_PRE = 1,
    }

    public enum YKE_SYNC_AXIS_MODE
    {
        SYNC_AXIS_MODE_1 = 0,
        MASTER_SLAVE = 0,
        YKE_SYNC_AXIS_ABS = 0,
    }

    public enum YKE_HOME_MODE
    {
        HOME_MODE_ABS_BIN_FORWARD_MC = 0,
        YKD_HOME_0x23 = 0,
        LIMIT_SWITCH = 0,
    }

    public enum YKE_EMG_AXIS_BEGAVIOR
    {
        EMG_DEC_MC = 0,
        YKD_EMGAB_STOP = 0,
    }

    /// <summary>
    /// Callers only read and store it; no member is named anywhere.
    /// </summary>
    public enum YKE_AXIS_PHY
    {
    }
}

/*
 * Drives one coordinated motion group on a YK motion controller for dispensing, in three variants
 * that bind two, three or five axes to a group index. Each class sends commands through YKM_ calls
 * with a first argument of 0 and its GroupIndex: start, queued delay, path-triggered digital
 * output, pause, resume and stop. Every result code goes to PLC.Data.PLC.ErrProcess together with
 * the call's name. GetState reads the group status into the shared table
 * YK_Controler.DisBase.Bit_Base at slot GroupIndex. GroupStatus, Busy, GetFreeBuffer and
 * GetCurMark read only that cached slot, so they show the controller as of the last GetState call.
 */
using PLC.Data;
using System;
using YKCat2;
using static YKCat2.ProCon;

namespace PLC.YKM
{
    /// <summary>
    /// Two-axis variant; ToGroup builds its group from X then Y.
    /// </summary>
    public class DispensingXY
    {
        /// <summary>
        /// Serves both as the group argument of every YKM_ call and as the slot in the shared
        /// status table, so commands and status always refer to the same group.
        /// </summary>
        public readonly uint GroupIndex;
        public YK_Axis AxisX;
        public YK_Axis AxisY;
        public double CornerDistance = 0.2;
        public DispensingXY(uint GroupIndex, YK_Axis AxisX, YK_Axis AxisY, double CornerDistance = 0.2)
        {
            this.GroupIndex = GroupIndex;
            this.CornerDistance = CornerDistance;
            this.AxisX = AxisX;
            this.AxisY = AxisY;
        }
        /// <summary>
        /// Returns a new Group on each call, passing the axis numbers in X, Y order.
        /// </summary>
        public Group ToGroup()
        {
            return new Group(GroupIndex, new uint[] { AxisX.Num, AxisY.Num });
        }
        /// <summary>
        /// Reads the cached slot for GroupIndex without querying the controller; call GetState
        /// first when a current value is needed.
        /// </summary>
        unsafe public YKS_GroupStatusBase GroupStatus
        {
            get => YK_Controler.DisBase.Bit_Base[GroupIndex].GroupStatus;
        }
        /// <summary>
        /// True while the cached done flag is zero. Setting false requests Stop, which itself
        /// refreshes status first; setting true does nothing.
        /// </summary>
        public bool Busy
        {
            get => !Convert.ToBoolean(GroupStatus.done);
            set { if (!value) Stop(); }
        }
        /// <summary>
        /// A delay of exactly 0 returns without any call, so no entry is sent. BufDelay(200, 5)
        /// sends delay_ms 200 tagged with mark 5.
        /// </summary>
        public void BufDelay(double delayTime, uint mark)
        {
            if (delayTime == 0) return;
            YKS_GroupDelayConfig tmp = new YKS_GroupDelayConfig();
            tmp.delay_ms = delayTime;
            tmp.mark = mark;
            YKE_RESULT_CODE ret = YKM_GroupDelay(0, GroupIndex, tmp);
            PLC.Data.PLC.ErrProcess("YKM_GroupDelay", ret);
        }


        /// <summary>
        /// Builds one group output command from the output's channel (byte index) and bit number,
        /// compared against feedback position. It adds the mode-specific fields from the switch and
        /// sends the command through Curve_Set_Cur_Trig_Output.
        /// </summary>
        public void Output_Out(YK_Y Out, bool Value, double TimeDistRate, Group.GROUP_COMPARE_MODE Mode, uint Span = 0,
        uint Count = 0, double TimeDistOn = 0, double TimeDistOff = 0, uint mark = 0)
        {
            YKS_GroupDoConfig obm3000_Group_Do_config;
            obm3000_Group_Do_config = new YKS_GroupDoConfig();
            obm3000_Group_Do_config.byte_index = (uint)Out.ActualAddr.CH;
            obm3000_Group_Do_config.bit_offset = (uint)Out.ActualAddr.No;
            // Convert.ToUInt32 maps true to 1 and false to 0 before the cast to YKE_BOOL.
            obm3000_Group_Do_config.value = (YKE_BOOL)Convert.ToUInt32(Value);
            obm3000_Group_Do_config.span = Span;
            obm3000_Group_Do_config.mark = mark;
            obm3000_Group_Do_config.cmp_src = YKE_AXIS_COMPARE_TYPE.YKE_AXIS_COMPARE_FEEDBACK_POS;
            obm3000_Group_Do_config.time_dist_rate = TimeDistRate;
            obm3000_Group_Do_config.alter_unit = YKE_BOOL.YK_FALSE;
            // The three combined modes each split into a controller compare mode plus an output
            // mode. Any other value is cast numerically, so its value must line up with
            // YKE_GROUP_COMPARE_MODE.
            switch (Mode)
            {
                // Alternating output is the only case that uses Count and TimeDistOff. Count 3,
                // TimeDistOn 1.0 and TimeDistOff 0.5 give number 3, time_dist_on 1.0 and
                // time_dist_off 0.5.
                case Group.GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_DIST_ALTERNATE:
                    obm3000_Group_Do_config.cmp_mode = YKE_GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_DIST;
                    obm3000_Group_Do_config.out_mode = YKE_GROUP_DO_MODE.YKE_GROUP_DO_ALTERNATE;
                    obm3000_Group_Do_config.number = Count;
                    obm3000_Group_Do_config.time_dist_on = TimeDistOn;
                    obm3000_Group_Do_config.time_dist_off = TimeDistOff;
                    break;
                // A single pulse by completed distance. TimeDistOn is reused as single_time_dist,
                // while Count and TimeDistOff are ignored and their fields zeroed.
                case Group.GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_DIST_PULSE:
                    obm3000_Group_Do_config.cmp_mode = YKE_GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_DIST;
                    obm3000_Group_Do_config.out_mode = YKE_GROUP_DO_MODE.YKE_GROUP_DO_PULSE;
                    obm3000_Group_Do_config.single_time_dist = TimeDistOn;
                    obm3000_Group_Do_config.number = 0;
                    obm3000_Group_Do_config.time_dist_on = 0;
                    obm3000_Group_Do_config.time_dist_off = 0;
                    break;
                // Same as the distance pulse, except the compare mode is completed time, so
                // TimeDistOn goes to single_time_dist under that mode.
                case Group.GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_TIME_PULSE:
                    obm3000_Group_Do_config.cmp_mode = YKE_GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_TIME;
                    obm3000_Group_Do_config.out_mode = YKE_GROUP_DO_MODE.YKE_GROUP_DO_PULSE;
                    obm3000_Group_Do_config.single_time_dist = TimeDistOn;
                    obm3000_Group_Do_config.number = 0;
                    obm3000_Group_Do_config.time_dist_on = 0;
                    obm3000_Group_Do_config.time_dist_off = 0;
                    break;
                // Normal output with the passed mode cast directly. Count, TimeDistOn and
                // TimeDistOff are all ignored here.
                default:
                    obm3000_Group_Do_config.cmp_mode = (YKE_GROUP_COMPARE_MODE)Mode;
                    obm3000_Group_Do_config.out_mode = YKE_GROUP_DO_MODE.YKE_GROUP_DO_NORMAL;
                    obm3000_Group_Do_config.number = 0;
                    obm3000_Group_Do_config.time_dist_on = 0;
                    obm3000_Group_Do_config.time_dist_off = 0;
                    break;
            }
            Curve_Set_Cur_Trig_Output(obm3000_Group_Do_config);
        }
        /// <summary>
        /// Starts the group with YKM_StartGroup, the same call Resume sends.
        /// </summary>
        public void Execute()
        {
            YKE_RESULT_CODE ret = YKM_StartGroup(0, GroupIndex);
            PLC.Data.PLC.ErrProcess("YKM_StartGroup", ret);
        }

        /// <summary>
        /// Refreshes status, then returns true when the done flag is nonzero, which is the inverse
        /// of Busy after a fresh read.
        /// </summary>
        public bool CheckBufferOK()
        {
            GetState();
            return Convert.ToBoolean(GroupStatus.done);
        }

        /// <summary>
        /// True only when neither axis reports busy. This reads each axis's own Busy, not the group
        /// status.
        /// </summary>
        bool AxisFree()
        {
            return !AxisX.Busy && !AxisY.Busy;
        }

        /// <summary>
        /// The out argument writes straight into the shared table slot, so every reader of that
        /// slot sees the new status, including other objects built with the same GroupIndex.
        /// </summary>
        unsafe public void GetState()
        {
            YKE_RESULT_CODE ret = YKM_ReadGroupStatusBase(0, GroupIndex, out YK_Controler.DisBase.Bit_Base[(int)GroupIndex].GroupStatus);
            PLC.Data.PLC.ErrProcess("YKM_ReadGroupStatusBase", ret);
        }

        /// <summary>
        /// Returns buffer_idel from the cached status and does not refresh it, so pair it with
        /// GetState.
        /// </summary>
        public uint GetFreeBuffer()
        {
            return GroupStatus.buffer_idel;
        }

        /// <summary>
        /// Returns running_mark from the cached status. Marks come from the mark values passed to
        /// BufDelay and Output_Out.
        /// </summary>
        public uint GetCurMark()
        {
            return GroupStatus.running_mark;
        }



        /// <summary>
        /// Sends the built output command for this group and hands the result code to ErrProcess.
        /// </summary>
        void Curve_Set_Cur_Trig_Output(YKS_GroupDoConfig config)
        {
            YKE_RESULT_CODE ret = YKM_GroupDigitalOutput(0, GroupIndex, config);
            PLC.Data.PLC.ErrProcess("YKM_GroupDigitalOutput", ret);
        }
        /// <summary>
        /// Refreshes before the check so Busy reads current status; a group already done gets no
        /// stop command. Uses deceleration mode YKE_STOP_DEC2.
        /// </summary>
        void Stop()
        {
            GetState();
            if (!Busy) return;
            YKE_RESULT_CODE ret = YKM_StopGroup(0, GroupIndex, YKE_STOP_DEC.YKE_STOP_DEC2);
            PLC.Data.PLC.ErrProcess("YKM_StopGroup", ret);
        }
        /// <summary>
        /// Pauses only when the refreshed status shows the group not done; otherwise it returns
        /// without a call.
        /// </summary>
        public void Pause()
        {
            GetState();
            if (!Busy) return;
            YKE_RESULT_CODE ret = YKM_PauseGroup(0, GroupIndex);
            PLC.Data.PLC.ErrProcess("YKM_PauseGroup", ret);
        }
        /// <summary>
        /// Guarded the same way, then reuses YKM_StartGroup, so a group that reports done is not
        /// restarted here.
        /// </summary>
        public void Resume()
        {
            GetState();
            if (!Busy) return;

            YKE_RESULT_CODE ret = YKM_StartGroup(0, GroupIndex);
            PLC.Data.PLC.ErrProcess("YKM_StartGroup", ret);
        }

    }
    /// <summary>
    /// Three-axis variant with the same command set as the two-axis class, plus Path_Param. ToGroup
    /// uses X, Y, Z order.
    /// </summary>
    public class DispensingXYZ
    {
        /// <summary>
        /// Group argument for every call and slot in the shared status table.
        /// </summary>
        public readonly uint GroupIndex;
        public YK_Axis AxisX;
        public YK_Axis AxisY;
        public YK_Axis AxisZ;

        public double CornerDistance = 0.2;
        public DispensingXYZ(uint GroupIndex, YK_Axis AxisX, YK_Axis AxisY, YK_Axis AxisZ, double CornerDistance = 0.2)
        {
            this.GroupIndex = GroupIndex;
            this.CornerDistance = CornerDistance;
            this.AxisX = AxisX;
            this.AxisY = AxisY;
            this.AxisZ = AxisZ;
        }

        public Group ToGroup()
        {
            return new Group(GroupIndex, new uint[] { AxisX.Num, AxisY.Num, AxisZ.Num });
        }
        
        /// <summary>
        /// Cached slot only; refresh with GetState before reading.
        /// </summary>
        unsafe public YKS_GroupStatusBase GroupStatus
        {
            get => YK_Controler.DisBase.Bit_Base[GroupIndex].GroupStatus;
        }
        /// <summary>
        /// Not-done flag from the cache; assigning false stops the group through Stop.
        /// </summary>
        public bool Busy
        {
            get => !Convert.ToBoolean(GroupStatus.done);
            set { if (!value) Stop(); }
        }
        /// <summary>
        /// Zero delay sends nothing; otherwise it queues delay_ms with the given mark.
        /// </summary>
        public void BufDelay(double delayTime, uint mark)
        {
            if (delayTime == 0) return;
            YKS_GroupDelayConfig tmp = new YKS_GroupDelayConfig();
            tmp.delay_ms = delayTime;
            tmp.mark = mark;
            YKE_RESULT_CODE ret = YKM_GroupDelay(0, GroupIndex, tmp);
            PLC.Data.PLC.ErrProcess("YKM_GroupDelay", ret);
        }


        /// <summary>
        /// Same mapping as the two-axis class. Mode selects which of Count, TimeDistOn and
        /// TimeDistOff reach the controller.
        /// </summary>
        public void Output_Out(YK_Y Out, bool Value, double TimeDistRate, Group.GROUP_COMPARE_MODE Mode, uint Span = 0,
        uint Count = 0, double TimeDistOn = 0, double TimeDistOff = 0, uint mark = 0)
        {
            YKS_GroupDoConfig obm3000_Group_Do_config;
            obm3000_Group_Do_config = new YKS_GroupDoConfig();
            obm3000_Group_Do_config.byte_index = (uint)Out.ActualAddr.CH;
            obm3000_Group_Do_config.bit_offset = (uint)Out.ActualAddr.No;
            obm3000_Group_Do_config.value = (YKE_BOOL)Convert.ToUInt32(Value);
            obm3000_Group_Do_config.span = Span;
            obm3000_Group_Do_config.mark = mark;
            obm3000_Group_Do_config.cmp_src = YKE_AXIS_COMPARE_TYPE.YKE_AXIS_COMPARE_FEEDBACK_POS;
            obm3000_Group_Do_config.time_dist_rate = TimeDistRate;
            obm3000_Group_Do_config.alter_unit = YKE_BOOL.YK_FALSE;
            // Only the alternating case passes Count and TimeDistOff; the pulse cases put
            // TimeDistOn into single_time_dist.
            switch (Mode)
            {
                case Group.GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_DIST_ALTERNATE:
                    obm3000_Group_Do_config.cmp_mode = YKE_GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_DIST;
                    obm3000_Group_Do_config.out_mode = YKE_GROUP_DO_MODE.YKE_GROUP_DO_ALTERNATE;
                    obm3000_Group_Do_config.number = Count;
                    obm3000_Group_Do_config.time_dist_on = TimeDistOn;
                    obm3000_Group_Do_config.time_dist_off = TimeDistOff;
                    break;
                case Group.GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_DIST_PULSE:
                    obm3000_Group_Do_config.cmp_mode = YKE_GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_DIST;
                    obm3000_Group_Do_config.out_mode = YKE_GROUP_DO_MODE.YKE_GROUP_DO_PULSE;
                    obm3000_Group_Do_config.single_time_dist = TimeDistOn;
                    obm3000_Group_Do_config.number = 0;
                    obm3000_Group_Do_config.time_dist_on = 0;
                    obm3000_Group_Do_config.time_dist_off = 0;
                    break;
                case Group.GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_TIME_PULSE:
                    obm3000_Group_Do_config.cmp_mode = YKE_GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_TIME;
                    obm3000_Group_Do_config.out_mode = YKE_GROUP_DO_MODE.YKE_GROUP_DO_PULSE;
                    obm3000_Group_Do_config.single_time_dist = TimeDistOn;
                    obm3000_Group_Do_config.number = 0;
                    obm3000_Group_Do_config.time_dist_on = 0;
                    obm3000_Group_Do_config.time_dist_off = 0;
                    break;
                default:
                    obm3000_Group_Do_config.cmp_mode = (YKE_GROUP_COMPARE_MODE)Mode;
                    obm3000_Group_Do_config.out_mode = YKE_GROUP_DO_MODE.YKE_GROUP_DO_NORMAL;
                    obm3000_Group_Do_config.number = 0;
                    obm3000_Group_Do_config.time_dist_on = 0;
                    obm3000_Group_Do_config.time_dist_off = 0;
                    break;
            }
            Curve_Set_Cur_Trig_Output(obm3000_Group_Do_config);
        }
        public void Execute()
        {
            YKE_RESULT_CODE ret = YKM_StartGroup(0, GroupIndex);
            PLC.Data.PLC.ErrProcess("YKM_StartGroup", ret);
        }

        /// <summary>
        /// Calls InitGroup on the YK_Controler.Groups entry at this index with false and 64 * 64 =
        /// 4096; those arguments take their meaning from InitGroup.
        /// </summary>
        public void Path_Param()
        {
            YK_Controler.Groups[(int)GroupIndex].InitGroup(false, 64 * 64);
        }

        /// <summary>
        /// True once the freshly read status reports done.
        /// </summary>
        public bool CheckBufferOK()
        {
            GetState();
            return Convert.ToBoolean(GroupStatus.done);
        }

        /// <summary>
        /// True only when X, Y and Z all report not busy.
        /// </summary>
        bool AxisFree()
        {
            return !AxisX.Busy && !AxisY.Busy && !AxisZ.Busy;
        }

        /// <summary>
        /// Writes the fresh status into the shared slot that GroupStatus reads.
        /// </summary>
        unsafe public void GetState()
        {
            YKE_RESULT_CODE ret = YKM_ReadGroupStatusBase(0, GroupIndex, out YK_Controler.DisBase.Bit_Base[(int)GroupIndex].GroupStatus);
            PLC.Data.PLC.ErrProcess("YKM_ReadGroupStatusBase", ret);
        }

        public uint GetFreeBuffer()
        {
            return GroupStatus.buffer_idel;
        }

        public uint GetCurMark()
        {
            return GroupStatus.running_mark;
        }



        void Curve_Set_Cur_Trig_Output(YKS_GroupDoConfig config)
        {
            YKE_RESULT_CODE ret = YKM_GroupDigitalOutput(0, GroupIndex, config);
            PLC.Data.PLC.ErrProcess("YKM_GroupDigitalOutput", ret);
        }
        /// <summary>
        /// Refreshes status, sends YKM_StopGroup with YKE_STOP_DEC2 only while not done.
        /// </summary>
        void Stop()
        {
            GetState();
            if (!Busy) return;
            YKE_RESULT_CODE ret = YKM_StopGroup(0, GroupIndex, YKE_STOP_DEC.YKE_STOP_DEC2);
            PLC.Data.PLC.ErrProcess("YKM_StopGroup", ret);
        }
        /// <summary>
        /// No pause call when the refreshed status already shows done.
        /// </summary>
        public void Pause()
        {
            GetState();
            if (!Busy) return;
            YKE_RESULT_CODE ret = YKM_PauseGroup(0, GroupIndex);
            PLC.Data.PLC.ErrProcess("YKM_PauseGroup", ret);
        }
        /// <summary>
        /// Restart via YKM_StartGroup, sent only while the refreshed status is not done.
        /// </summary>
        public void Resume()
        {
            GetState();
            if (!Busy) return;

            YKE_RESULT_CODE ret = YKM_StartGroup(0, GroupIndex);
            PLC.Data.PLC.ErrProcess("YKM_StartGroup", ret);
        }

    }

    /// <summary>
    /// Five-axis variant; ToGroup passes axis numbers in X, Y, Z, C, A order, and Path_Param
    /// initializes the group entry like the three-axis class.
    /// </summary>
    public class DispensingXYZCA
    {
        public readonly uint GroupIndex;
        public YK_Axis AxisX;
        public YK_Axis AxisY;
        public YK_Axis AxisZ;
        public YK_Axis AxisC;
        public YK_Axis AxisA;

        public double CornerDistance = 0.2;
        public DispensingXYZCA(uint GroupIndex, YK_Axis AxisX, YK_Axis AxisY, YK_Axis AxisZ, YK_Axis AxisC, YK_Axis AxisA, double CornerDistance = 0.2)
        {
            this.GroupIndex = GroupIndex;
            this.CornerDistance = CornerDistance;
            this.AxisX = AxisX;
            this.AxisY = AxisY;
            this.AxisZ = AxisZ;
            this.AxisC = AxisC;
            this.AxisA = AxisA;
        }

        public Group ToGroup()
        {
            return new Group(GroupIndex, new uint[] { AxisX.Num, AxisY.Num, AxisZ.Num, AxisC.Num, AxisA.Num });
        }
        
        unsafe public YKS_GroupStatusBase GroupStatus
        {
            // Cached slot only; GetState must run first for a current value.
            get => YK_Controler.DisBase.Bit_Base[GroupIndex].GroupStatus;
        }
        public bool Busy
        {
            get => !Convert.ToBoolean(GroupStatus.done);
            // Assigning false routes to Stop; true is ignored.
            set { if (!value) Stop(); }
        }
        /// <summary>
        /// Skips the call for a zero delay; otherwise queues delay_ms tagged with mark.
        /// </summary>
        public void BufDelay(double delayTime, uint mark)
        {
            if (delayTime == 0) return;
            YKS_GroupDelayConfig tmp = new YKS_GroupDelayConfig();
            tmp.delay_ms = delayTime;
            tmp.mark = mark;
            YKE_RESULT_CODE ret = YKM_GroupDelay(0, GroupIndex, tmp);
            PLC.Data.PLC.ErrProcess("YKM_GroupDelay", ret);
        }


        /// <summary>
        /// Same output-command mapping as the other variants, sent for this group index.
        /// </summary>
        public void Output_Out(YK_Y Out, bool Value, double TimeDistRate, Group.GROUP_COMPARE_MODE Mode, uint Span = 0,
        uint Count = 0, double TimeDistOn = 0, double TimeDistOff = 0, uint mark = 0)
        {
            YKS_GroupDoConfig obm3000_Group_Do_config;
            obm3000_Group_Do_config = new YKS_GroupDoConfig();
            obm3000_Group_Do_config.byte_index = (uint)Out.ActualAddr.CH;
            obm3000_Group_Do_config.bit_offset = (uint)Out.ActualAddr.No;
            obm3000_Group_Do_config.value = (YKE_BOOL)Convert.ToUInt32(Value);
            obm3000_Group_Do_config.span = Span;
            obm3000_Group_Do_config.mark = mark;
            obm3000_Group_Do_config.cmp_src = YKE_AXIS_COMPARE_TYPE.YKE_AXIS_COMPARE_FEEDBACK_POS;
            obm3000_Group_Do_config.time_dist_rate = TimeDistRate;
            obm3000_Group_Do_config.alter_unit = YKE_BOOL.YK_FALSE;
            switch (Mode)
            {
                case Group.GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_DIST_ALTERNATE:
                    obm3000_Group_Do_config.cmp_mode = YKE_GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_DIST;
                    obm3000_Group_Do_config.out_mode = YKE_GROUP_DO_MODE.YKE_GROUP_DO_ALTERNATE;
                    obm3000_Group_Do_config.number = Count;
                    obm3000_Group_Do_config.time_dist_on = TimeDistOn;
                    obm3000_Group_Do_config.time_dist_off = TimeDistOff;
                    break;
                case Group.GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_DIST_PULSE:
                    obm3000_Group_Do_config.cmp_mode = YKE_GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_DIST;
                    obm3000_Group_Do_config.out_mode = YKE_GROUP_DO_MODE.YKE_GROUP_DO_PULSE;
                    obm3000_Group_Do_config.single_time_dist = TimeDistOn;
                    obm3000_Group_Do_config.number = 0;
                    obm3000_Group_Do_config.time_dist_on = 0;
                    obm3000_Group_Do_config.time_dist_off = 0;
                    break;
                case Group.GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_TIME_PULSE:
                    obm3000_Group_Do_config.cmp_mode = YKE_GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_TIME;
                    obm3000_Group_Do_config.out_mode = YKE_GROUP_DO_MODE.YKE_GROUP_DO_PULSE;
                    obm3000_Group_Do_config.single_time_dist = TimeDistOn;
                    obm3000_Group_Do_config.number = 0;
                    obm3000_Group_Do_config.time_dist_on = 0;
                    obm3000_Group_Do_config.time_dist_off = 0;
                    break;
                default:
                    obm3000_Group_Do_config.cmp_mode = (YKE_GROUP_COMPARE_MODE)Mode;
                    obm3000_Group_Do_config.out_mode = YKE_GROUP_DO_MODE.YKE_GROUP_DO_NORMAL;
                    obm3000_Group_Do_config.number = 0;
                    obm3000_Group_Do_config.time_dist_on = 0;
                    obm3000_Group_Do_config.time_dist_off = 0;
                    break;
            }
            Curve_Set_Cur_Trig_Output(obm3000_Group_Do_config);
        }
        public void Execute()
        {
            YKE_RESULT_CODE ret = YKM_StartGroup(0, GroupIndex);
            PLC.Data.PLC.ErrProcess("YKM_StartGroup", ret);
        }

        public void Path_Param()
        {
            // Same InitGroup call as in the three-axis class: false and a size argument of 4096.
            YK_Controler.Groups[(int)GroupIndex].InitGroup(false, 64 * 64);
        }

        /// <summary>
        /// Refresh, then report the done flag as true or false.
        /// </summary>
        public bool CheckBufferOK()
        {
            GetState();
            return Convert.ToBoolean(GroupStatus.done);
        }

        /// <summary>
        /// Checks only X, Y and Z; the C and A axes are not consulted.
        /// </summary>
        bool AxisFree()
        {
            return !AxisX.Busy && !AxisY.Busy && !AxisZ.Busy;
        }

        /// <summary>
        /// Fills the shared slot read by GroupStatus, GetFreeBuffer and GetCurMark.
        /// </summary>
        unsafe public void GetState()
        {
            YKE_RESULT_CODE ret = YKM_ReadGroupStatusBase(0, GroupIndex, out YK_Controler.DisBase.Bit_Base[(int)GroupIndex].GroupStatus);
            PLC.Data.PLC.ErrProcess("YKM_ReadGroupStatusBase", ret);
        }

        public uint GetFreeBuffer()
        {
            return GroupStatus.buffer_idel;
        }

        public uint GetCurMark()
        {
            return GroupStatus.running_mark;
        }



        void Curve_Set_Cur_Trig_Output(YKS_GroupDoConfig config)
        {
            YKE_RESULT_CODE ret = YKM_GroupDigitalOutput(0, GroupIndex, config);
            PLC.Data.PLC.ErrProcess("YKM_GroupDigitalOutput", ret);
        }
        /// <summary>
        /// Stops with YKE_STOP_DEC2 only when the refreshed status is not done.
        /// </summary>
        void Stop()
        {
            GetState();
            if (!Busy) return;
            YKE_RESULT_CODE ret = YKM_StopGroup(0, GroupIndex, YKE_STOP_DEC.YKE_STOP_DEC2);
            PLC.Data.PLC.ErrProcess("YKM_StopGroup", ret);
        }
        /// <summary>
        /// Pause is skipped when the refreshed status already shows done.
        /// </summary>
        public void Pause()
        {
            GetState();
            if (!Busy) return;
            YKE_RESULT_CODE ret = YKM_PauseGroup(0, GroupIndex);
            PLC.Data.PLC.ErrProcess("YKM_PauseGroup", ret);
        }
        /// <summary>
        /// Resumes with YKM_StartGroup only while the group still reports not done.
        /// </summary>
        public void Resume()
        {
            GetState();
            if (!Busy) return;

            YKE_RESULT_CODE ret = YKM_StartGroup(0, GroupIndex);
            PLC.Data.PLC.ErrProcess("YKM_StartGroup", ret);
        }

    }
}

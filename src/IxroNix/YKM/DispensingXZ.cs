using IxroNix.Data;
using System;
using static IxroNix.YKM.YK_Controler;

namespace IxroNix.YKM
{
    /// <summary>
    /// Group functions
    /// </summary>
    public class DispensingXZ
    {
        /// <summary>
        /// Index of the group, it is very important
        /// </summary>
        public readonly UInt32 GroupIndex;

        /// <summary>
        /// Distance of corner
        /// </summary>
        public double CornerDistance = 0.2;

        /// <summary>
        /// Axis X: speed and others for group
        /// </summary>
        public YK_Axis AxisX;

        /// <summary>
        /// Axis Z: speed and others for group
        /// </summary>
        public YK_Axis AxisZ;

        /// <summary>
        /// Create XZ group with axisis
        /// </summary>
        public DispensingXZ(UInt32 GroupIndex, YK_Axis AxisX, YK_Axis AxisZ, double CornerDistance = 0.2)
        {
            this.GroupIndex = GroupIndex;
            this.CornerDistance = CornerDistance;
            this.AxisX = AxisX;
            this.AxisZ = AxisZ;
        }

        /// <summary>
        /// Create group object with axisis
        /// </summary>
        public Group ToGroup()
        {
            // The axis order is X then Z.
            return new Group(GroupIndex, new UInt32[] { AxisX.Num, AxisZ.Num });
        }

        /// <summary>
        /// Read group status
        /// </summary>
        public unsafe YKCat2.YKS_GroupStatusBase GroupStatus
        {
            // This returns the status cached in the shared DisBase array at GroupIndex, which only
            // GetState refreshes, so it may be stale until GetState is called. GroupIndex must be
            // a valid index into Bit_Base.
            get { return YK_Controler.DisBase.Bit_Base[(Int32)GroupIndex].GroupStatus; }
        }

        /// <summary>
        /// Check if the group is busy
        /// </summary>
        public bool Busy
        {
            // This reads the cached status without refreshing it. A done value of zero counts as
            // busy.
            get { return Convert.ToBoolean(GroupStatus.done) == false; }
            // Setting false stops the group, and setting true does nothing. Stop refreshes the
            // status first, so an idle group gets no stop command.
            set { if (!value) Stop(); }
        }

        /// <summary>
        /// Delay, ms, using ms, not s
        /// </summary>
        public void BufDelay(double delayTime, UInt32 mark)
        {
            // Only an exact zero is skipped, and then nothing is queued.
            if (delayTime == 0) return;
            YKCat2.YKS_GroupDelayConfig ydd = new YKCat2.YKS_GroupDelayConfig()
            {
                delay_ms = delayTime,  //单位:毫秒
                mark = mark,        //占位标记
            };
            var re = YKCat2.ProCon.YKM_GroupDelay(0, GroupIndex, ydd);
            PLC.ErrProcess("BufDelay", re);
        }

        /// <summary>
        /// Add dispensing signal to the group, cannot start, just bring the cmd ahead
        /// </summary>
        public void Output_Out(DigitalOutput Out, bool Value, double TimeDistRate, 
            Group.GROUP_COMPARE_MODE Mode, 
            UInt32 Span = 0, UInt32 Count = 0, double TimeDistOn = 0, double TimeDistOff = 0, UInt32 mark = 0)
        {
            YKCat2.YKS_GroupDoConfig ydd;
            ydd = new YKCat2.YKS_GroupDoConfig();
            {
                ydd.byte_index = (UInt32)Out.ActualAddr.CH;          //IO端口的byte偏移, 从0开始
                ydd.bit_offset = (UInt32)Out.ActualAddr.No;          //从0开始
                ydd.value = (YKCat2.YKE_BOOL)Convert.ToUInt32(Value);                   //输出值   

                ydd.span = Span;                       //超时时间/平滑周期数
                ydd.mark = mark;                        //占位标记
                // All modes compare against position feedback.
                ydd.cmp_src = YKCat2.YKE_AXIS_COMPARE_TYPE.YKE_AXIS_COMPARE_FEEDBACK_POS;       //比较的目标位置
                ydd.time_dist_rate = TimeDistRate;        //两端距离比例
                ydd.alter_unit = default(YKCat2.YKE_BOOL);
            }
            switch (Mode)
            {
                case Group.GROUP_COMPARE_MODE.SINGLE_TIME_DIST:
                    {
                        ydd.cmp_mode = YKCat2.YKE_GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_DIST;
                        ydd.out_mode = YKCat2.YKE_GROUP_DO_MODE.YKE_GROUP_DO_PULSE;
                        // In the single modes TimeDistOn is used as the one trigger time or
                        // distance. Count and TimeDistOff are ignored.
                        ydd.single_time_dist = TimeDistOn;
                        ydd.number = 0;
                        ydd.time_dist_on = 0;
                        ydd.time_dist_off = 0;
                        break;
                    }
                case Group.GROUP_COMPARE_MODE.AT_SINGLE_TIME_DIST:
                    {
                        ydd.cmp_mode = YKCat2.YKE_GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_TIME;
                        ydd.out_mode = YKCat2.YKE_GROUP_DO_MODE.YKE_GROUP_DO_PULSE;
                        ydd.single_time_dist = TimeDistOn;
                        ydd.number = 0;
                        ydd.time_dist_on = 0;
                        ydd.time_dist_off = 0;
                        break;
                    }
                case Group.GROUP_COMPARE_MODE.DASH:
                    {
                        ydd.cmp_mode = YKCat2.YKE_GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_DIST;
                        ydd.out_mode = YKCat2.YKE_GROUP_DO_MODE.YKE_GROUP_DO_ALTERNATE;
                        // Count, TimeDistOn and TimeDistOff apply only in pulse (DASH) mode.
                        ydd.number = Count;
                        ydd.time_dist_on = TimeDistOn;
                        ydd.time_dist_off = TimeDistOff;
                        break;
                    }
                default:
                    {
                        // Other modes go through unchanged as the compare mode, with the output
                        // mode at its default and no pulse count or on/off times. single_time_dist
                        // keeps its default here.
                        ydd.cmp_mode = (YKCat2.YKE_GROUP_COMPARE_MODE)Mode;
                        ydd.out_mode = default(YKCat2.YKE_GROUP_DO_MODE);
                        ydd.number = 0;
                        ydd.time_dist_on = 0;
                        ydd.time_dist_off = 0;
                        break;
                    }
            }
            // This only queues the output. Execute must be called to run the buffer.
            Out_Out(ydd);
        }

        /// <summary>
        /// start the group buffer
        /// </summary>
        public void Execute()
        {
            var re = YKCat2.ProCon.YKM_StartGroup(0, GroupIndex);
            PLC.ErrProcess("Execute", re);
        }

        /// <summary>
        /// check for the finish of all commands
        /// </summary>
        public bool CheckBufferOK()
        {
            GetState();
            return Convert.ToBoolean(GroupStatus.done);
        }

        /// <summary>
        /// check if both axes are idle
        /// </summary>
        bool isIdle()
        {
            return !AxisX.Busy && !AxisZ.Busy;
        }

        /// <summary>
        /// read the state of the group
        /// </summary>
        public unsafe void GetState()
        {
            // The read writes straight into the shared Bit_Base entry, so every later read of
            // GroupStatus, Busy, GetFreeBuffer and GetCurMark sees this snapshot.
            var re = YKCat2.ProCon.YKM_ReadGroupStatusBase(0, GroupIndex, ref YK_Controler.DisBase.Bit_Base[(Int32)GroupIndex].GroupStatus);
            PLC.ErrProcess("GetState", re);
        }

        /// <summary>
        /// Get free buffer
        /// </summary>
        public uint GetFreeBuffer()
        {
            // This is cached, so call GetState first to get the current value.
            return GroupStatus.buffer_idel;
        }

        /// <summary>
        /// Get current mark
        /// </summary>
        public uint GetCurMark()
        {
            return GroupStatus.running_mark;
        }

        /// <summary>
        /// Add command to buffer
        /// </summary>
        private void Out_Out(YKCat2.YKS_GroupDoConfig o)
        {
            var re = YKCat2.ProCon.YKM_GroupDigitalOutput(0, GroupIndex, o);
            PLC.ErrProcess("Out_Out", re);
        }

        /// <summary>
        /// Stop bufffer
        /// </summary>
        private void Stop()
        {
            GetState();
            // The status is refreshed before the check, so the stop decision never rests on a
            // stale snapshot.
            if (!Busy) return;
            var re = YKCat2.ProCon.YKM_StopGroup(0, GroupIndex, YKCat2.YKE_STOP_DEC.YK_STOP_DEC1);
            PLC.ErrProcess("Stop", re);
        }

        /// <summary>
        /// Pause
        /// </summary>
        public void Pause()
        {
            GetState();
            if (!Busy) return;
            var re = YKCat2.ProCon.YKM_PauseGroup(0, GroupIndex);
            PLC.ErrProcess("Pause", re);
        }

        /// <summary>
        /// Resume buffer
        /// </summary>
        public void Resume()
        {
            GetState();
            // Resume sends the same start command as Execute, and only when the freshly read
            // status shows the group is not done.
            if (!Busy) return;
            //パラメータリストはコマンド実行時と同じ
            var re = YKCat2.ProCon.YKM_StartGroup(0, GroupIndex);
            PLC.ErrProcess("Resume", re); 
        }
    }
}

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
            YKCat2.YKS_GroupDelayConfig config = new YKCat2.YKS_GroupDelayConfig()
            {
                delay_ms = delayTime,  //单位:毫秒
                mark = mark,        //占位标记
            };
            var re = YKCat2.ProCon.YKM_GroupDelay(0, GroupIndex, config);
            PLC.ErrProcess("BufDelay", re);
        }

        /// <summary>
        /// Add dispensing signal to the group, cannot start, just bring the cmd ahead
        /// </summary>
        public void Output_Out(DigitalOutput Out, bool Value, double TimeDistRate, 
            Group.GROUP_COMPARE_MODE Mode, 
            UInt32 Span = 0, UInt32 Count = 0, double TimeDistOn = 0, double TimeDistOff = 0, UInt32 mark = 0)
        {
            YKCat2.YKS_GroupDoConfig config;
            config = new YKCat2.YKS_GroupDoConfig();
            {
                config.byte_index = (UInt32)Out.ActualAddr.CH;          //IO端口的byte偏移, 从0开始
                config.bit_offset = (UInt32)Out.ActualAddr.No;          //从0开始
                config.value = (YKCat2.YKE_BOOL)Convert.ToUInt32(Value);                   //输出值   

                config.span = Span;                       //超时时间/平滑周期数
                config.mark = mark;                        //占位标记
                // All modes compare against position feedback.
                config.cmp_src = YKCat2.YKE_AXIS_COMPARE_TYPE.YKE_AXIS_COMPARE_FEEDBACK_POS;       //比较的目标位置
                config.time_dist_rate = TimeDistRate;        //两端距离比例
                config.alter_unit = default(YKCat2.YKE_BOOL);
            }
            switch (Mode)
            {
                case Group.GROUP_COMPARE_MODE.SINGLE_TIME_DIST:
                    {
                        config.cmp_mode = YKCat2.YKE_GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_DIST;
                        config.out_mode = YKCat2.YKE_GROUP_DO_MODE.YKE_GROUP_DO_PULSE;
                        // In the single modes TimeDistOn is used as the one trigger time or
                        // distance. Count and TimeDistOff are ignored.
                        config.single_time_dist = TimeDistOn;
                        config.number = 0;
                        config.time_dist_on = 0;
                        config.time_dist_off = 0;
                        break;
                    }
                case Group.GROUP_COMPARE_MODE.AT_SINGLE_TIME_DIST:
                    {
                        config.cmp_mode = YKCat2.YKE_GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_TIME;
                        config.out_mode = YKCat2.YKE_GROUP_DO_MODE.YKE_GROUP_DO_PULSE;
                        config.single_time_dist = TimeDistOn;
                        config.number = 0;
                        config.time_dist_on = 0;
                        config.time_dist_off = 0;
                        break;
                    }
                case Group.GROUP_COMPARE_MODE.DASH:
                    {
                        config.cmp_mode = YKCat2.YKE_GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_DIST;
                        config.out_mode = YKCat2.YKE_GROUP_DO_MODE.YKE_GROUP_DO_ALTERNATE;
                        // Count, TimeDistOn and TimeDistOff apply only in pulse (DASH) mode.
                        config.number = Count;
                        config.time_dist_on = TimeDistOn;
                        config.time_dist_off = TimeDistOff;
                        break;
                    }
                default:
                    {
                        // Other modes go through unchanged as the compare mode, with the output
                        // mode at its default and no pulse count or on/off times. single_time_dist
                        // keeps its default here.
                        config.cmp_mode = (YKCat2.YKE_GROUP_COMPARE_MODE)Mode;
                        config.out_mode = default(YKCat2.YKE_GROUP_DO_MODE);
                        config.number = 0;
                        config.time_dist_on = 0;
                        config.time_dist_off = 0;
                        break;
                    }
            }
            // This only queues the output. Execute must be called to run the buffer.
            Out_Out(config);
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

/*
 * Drives one controller interpolation group of five axes: X, Y, Z, C and A. Buffered delays and
 * compared digital outputs, start, pause, stop and resume are each sent to ProCon with GroupIndex,
 * and each result code goes to PLC.ErrProcess. Group status lives in the Bit_Base slot at
 * GroupIndex and is shared with any other user of that index. GetState and CheckBufferOK refresh
 * it; the other status members only read it. Path_Param re-initializes the group entry at the same
 * index.
 */
using IxroNix.Data;
using IxroNix.Data.Main;
using System;
using System.Runtime.CompilerServices;
using YKCat2;

namespace IxroNix.YKM
{
    public class DispensingXYZCA
    {
        /// <summary>
        /// One index serves as the ProCon group argument, the Bit_Base status slot and the Groups
        /// entry.
        /// </summary>
        public readonly uint GroupIndex;
        public double CornerDistance = 0.2;
        public YK_Axis AxisX;
        public YK_Axis AxisY;
        public YK_Axis AxisZ;
        public YK_Axis AxisC;
        public YK_Axis AxisA;

        [MethodImpl(MethodImplOptions.NoInlining)]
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

        /// <summary>
        /// Axis numbers go in X, Y, Z, C, A order; only a description is built and nothing is sent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Group ToGroup() => new Group(GroupIndex, new uint[] { AxisX.Num, AxisY.Num, AxisZ.Num, AxisC.Num, AxisA.Num });


        public unsafe YKS_GroupStatusBase GroupStatus
        {
            // Returns the cached status as last written by GetState; there is no controller read
            // here.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => YK_Controler.DisBase.Bit_Base[GroupIndex].GroupStatus;
        }


        /// <summary>
        /// 组合插补是否忙碌 set=false会有stop_update,停止
        /// </summary>
        public bool Busy
        {
            // Not done in the cached status counts as busy, and stays stale until the next
            // GetState.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Convert.ToBoolean(GroupStatus.done) == false;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Setting true has no effect. Setting false calls stop_update, which refreshes
                // first and stops only a busy group.
                if (value == false) stop_update();
            }
        }


        /// <summary>
        /// 延时 注意单位是ms
        /// </summary>
        /// <param name="delayTime"></param>
        /// <param name="mark"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BufDelay(double delayTime, uint mark)
        {
            // A delay of exactly zero is skipped entirely, mark included.
            if (delayTime == 0) return;
            YKS_GroupDelayConfig cfg = new YKS_GroupDelayConfig { delay_ms = delayTime, mark = mark };
            var r = ProCon.YKM_GroupDelay(0, GroupIndex, cfg);
            PLC.ErrProcess(223, r);
        }

        /// <summary>
        /// All modes share address, value, span, mark, feedback position comparison, TimeDistRate
        /// and alter_unit off. The switch fills in the compare mode, output mode and timing fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Output_Out(DigitalOutput Out, bool Value, double TimeDistRate, Group.GROUP_COMPARE_MODE Mode, uint Span = 0, uint Count = 0, double TimeDistOn = 0, double TimeDistOff = 0, uint mark = 0)
        {
            YKS_GroupDoConfig pos = default(YKS_GroupDoConfig);
            pos.byte_index = (uint)Out.ActualAddr.CH;
            pos.bit_offset = (uint)Out.ActualAddr.No;
            pos.value = (YKE_BOOL)Convert.ToUInt32(Value);
            pos.span = Span;
            pos.mark = mark;
            pos.cmp_src = YKE_AXIS_COMPARE_TYPE.YKE_AXIS_COMPARE_FEEDBACK_POS;
            pos.time_dist_rate = TimeDistRate;
            pos.alter_unit = YKE_BOOL.YKE_BOOL_FALSE;
            switch (Mode)
            {
                // Sends one pulse of TimeDistOn after completed distance; PASS_ON differs only by
                // comparing completed time. Count and TimeDistOff are not used here.
                case Group.GROUP_COMPARE_MODE.POINT_ON:
                    pos.cmp_mode = YKE_GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_DIST;
                    pos.out_mode = YKE_GROUP_DO_MODE.YKE_GROUP_DO_PULSE;
                    pos.single_time_dist = TimeDistOn;
                    pos.number = 0;
                    pos.time_dist_on = 0;
                    pos.time_dist_off = 0;
                    break;
                case Group.GROUP_COMPARE_MODE.PASS_ON:
                    pos.cmp_mode = YKE_GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_TIME;
                    pos.out_mode = YKE_GROUP_DO_MODE.YKE_GROUP_DO_PULSE;
                    pos.single_time_dist = TimeDistOn;
                    pos.number = 0;
                    pos.time_dist_on = 0;
                    pos.time_dist_off = 0;
                    break;
                // Alternates the output Count times. For example, Count=4, TimeDistOn=1.5,
                // TimeDistOff=0.5 is sent unchanged, and single_time_dist keeps its default 0.
                case Group.GROUP_COMPARE_MODE.POINT_PLUSE:
                    pos.cmp_mode = YKE_GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_DIST;
                    pos.out_mode = YKE_GROUP_DO_MODE.YKE_GROUP_DO_ALTERNATE;
                    pos.number = Count;
                    pos.time_dist_on = TimeDistOn;
                    pos.time_dist_off = TimeDistOff;
                    break;

                // The mode's numeric value is reused as the controller compare mode, so both enums
                // must agree; the output mode is normal.
                default:
                    pos.cmp_mode = (YKE_GROUP_COMPARE_MODE)Mode;
                    pos.out_mode = YKE_GROUP_DO_MODE.YKE_GROUP_DO_NORMAL;
                    pos.number = 0;
                    pos.time_dist_on = 0;
                    pos.time_dist_off = 0;
                    break;
            }
            Output_Out(pos);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Execute()
        {
            var r = ProCon.YKM_StartGroup(0, GroupIndex);
            PLC.ErrProcess(255, r);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Path_Param()
        {
            // Re-initializes the Groups entry at GroupIndex with fixed arguments.
            YK_Controler.Groups[(int)GroupIndex].InitGroup(false, 4096);
        }


        /// <summary>
        /// 校验缓冲是否完成
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CheckBufferOK()
        {
            // Refreshes before reading done, so the answer is current.
            GetState();
            return Convert.ToBoolean(GroupStatus.done);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckSingleAxisIsIdel() => !AxisX.Busy && !AxisY.Busy && !AxisZ.Busy;

        /// <summary>
        /// 获取组合状态
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public unsafe void GetState()
        {
            // The refresh targets the same shared slot that GroupStatus and all the getters read.
            var r = ProCon.YKM_ReadGroupStatusBase(0, GroupIndex, ref YK_Controler.DisBase.Bit_Base[GroupIndex].GroupStatus);
            PLC.ErrProcess(287, r);
        }

        /// <summary>
        /// 获取当前缓冲空闲数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetFreeBuffer() => GroupStatus.buffer_idel;
        /// <summary>
        /// 获取当前缓冲标识号
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetCurMark() => GroupStatus.running_mark;



        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Output_Out(YKS_GroupDoConfig pos)
        {
            var r = ProCon.YKM_GroupDigitalOutput(0, GroupIndex, pos);
            PLC.ErrProcess(337, r);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void stop_update()
        {
            GetState();
            if (Busy == false) return;
            // Stops with the YK_STOP_DEC1 option, reached only when the refreshed status is not
            // done.
            var r = ProCon.YKM_StopGroup(0, GroupIndex, YKE_STOP_DEC.YK_STOP_DEC1);
            PLC.ErrProcess(385, r);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Pause()
        {
            GetState();
            if (Busy == false) return;
            var r = ProCon.YKM_PauseGroup(0, GroupIndex);
            PLC.ErrProcess(415, r);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Resume()
        {
            // Refreshes and restarts with the Execute call only while the group is not done.
            GetState();
            if (Busy == false) return;
            var r = ProCon.YKM_StartGroup(0, GroupIndex);
            PLC.ErrProcess(255, r);
        }

    }
}

/*
 * Drives a two-axis X/Z dispensing group on a motion controller through ProCon calls, passing each
 * result code to PLC.Data.PLC.ErrProcess with the call's name. The group's status is kept in the
 * shared YK_Controler.DisBase.Bit_Base slot at GroupIndex. GetState refreshes that slot, while
 * Busy, GetFreeBuffer and GetCurMark only read the cached copy, so call GetState or CheckBufferOK
 * first to get current values. BufDelay and Output_Out add delays and trajectory-triggered outputs
 * to the group, and Execute starts it. Pause, Resume and Stop act only while the freshly read
 * status shows the group as not done.
 */
using System;
using YKCat2;
using PLC.Data;

namespace PLC.YKM
{
    /// <summary>
    /// 点胶XZ(激光测距非接触) 点胶
    /// </summary>
    public class DispensingXZ
    {
        /// <summary>
        /// 来源于构建 Group类时指定的数组索引
        /// </summary>
        public readonly uint GroupIndex;

        /// <summary>
        /// ToGroup reads each axis's Num, X first, and AxisFree reads each axis's Busy flag.
        /// </summary>
        public YK_Axis AxisX, AxisZ;

        /// <summary>
        /// X轴 角点距离（米）
        /// </summary>
        public double CornerDistance = 0.2;

        /// <summary>
        /// GroupIndex selects the status slot in YK_Controler.DisBase.Bit_Base and is the group
        /// index passed to every controller call; the CornerDistance argument replaces the field's
        /// initial value, and both default to 0.2.
        /// </summary>
        public DispensingXZ(uint GroupIndex, YK_Axis AxisX, YK_Axis AxisZ, double CornerDistance = 0.2)
        {
            this.GroupIndex = GroupIndex;
            this.CornerDistance = CornerDistance;
            this.AxisX = AxisX;//X
            this.AxisZ = AxisZ;//Z
        }

        /// <summary>
        /// 转为Group
        /// </summary>
        /// <returns></returns>
        public Group ToGroup()
        {
            // Axis numbers are listed X then Z, and the new Group copies them into its own list.
            return new Group(GroupIndex, new uint[] { AxisX.Num, AxisZ.Num });
        }

        #region 基础方法
        /// <summary>
        /// Group配置状态
        /// </summary>
        public YKS_GroupStatusBase GroupStatus
        {
            get
            {
                // Reads the cached struct without refreshing it, so the value is only as recent as
                // the last GetState or CheckBufferOK call.
                return YK_Controler.DisBase.Bit_Base[(int)GroupIndex].GroupStatus;
            }
        }

        /// <summary>
        /// 组忙状态
        /// </summary>
        /// <returns></returns>
        public bool Busy
        {
            get
            {
                // A done value of 0 means busy and any nonzero value means idle, judged from the
                // cached status.
                return !Convert.ToBoolean(GroupStatus.done);
            }
            set
            {
                // Assigning false calls Stop, which refreshes status and returns early if the
                // group is already done; assigning true has no effect.
                if (!value)
                    Stop();
            }
        }

        /// <summary>
        /// 设置插补轨迹末端的缓冲延时
        /// </summary>
        /// <param name="delayTime"></param>
        /// <param name="mark"></param>
        public void BufDelay(double delayTime, uint mark)
        {
            // A zero delay returns before anything is sent, so no delay entry and no mark is added
            // for it.
            if (delayTime == 0) return;
            YKS_GroupDelayConfig DelayConfig = new YKS_GroupDelayConfig();
            DelayConfig.delay_ms = delayTime;
            DelayConfig.mark = mark;
            YKE_RESULT_CODE ErrCode = ProCon.YKM_GroupDelay(0, GroupIndex, DelayConfig);
            PLC.Data.PLC.ErrProcess("YKM_GroupDelay", ErrCode);
        }

        /// <summary>
        /// 生成点位
        /// </summary>
        /// <param name="Out">输出</param>
        /// <param name="Value">值</param>
        /// <param name="TimeDistRate">时间--距离输出比率(0~1)</param>
        /// <param name="Mode">修改模式</param>
        /// <param name="Span">持续时间的长度ms（默认输出0）</param>
        /// <param name="Count">输出切换次数  (仅Mode=YKE_GROUP_COMPARE_COMPLETED_DIST_ALTERNATE时有效)</param>
        /// <param name="TimeDistOn">选择输出方式后 On 有效输出时间(单位ms)用户单位(mm 或 pulse 或 角度)) (仅Mode=YKE_GROUP_COMPARE_COMPLETED_DIST_ALTERNATE | YKE_GROUP_COMPARE_COMPLETED_TIME_PULSE有效)</param>
        /// <param name="TimeDistOff">选择输出方式后Off 有效输出时间(单位ms)用户单位(mm 或 pulse 或 角度)) (仅Mode=YKE_GROUP_COMPARE_COMPLETED_DIST_ALTERNATE | YKE_GROUP_COMPARE_COMPLETED_TIME_PULSE有效)</param>
        /// <param name="mark">IO触发编号（可选）</param>
        public void Output_Out(YK_Y Out, bool Value, double TimeDistRate, Group.GROUP_COMPARE_MODE Mode, uint Span = 0, uint Count = 0, double TimeDistOn = 0, double TimeDistOff = 0, uint mark = 0)
        {
            YKS_GroupDoConfig OutConfig = new YKS_GroupDoConfig();
            // The output's channel becomes the byte index and its number becomes the bit offset;
            // for example, CH 2 and No 5 address bit 5 of byte 2.
            OutConfig.byte_index = (uint)Out.ActualAddr.CH;
            OutConfig.bit_offset = (uint)Out.ActualAddr.No;
            OutConfig.value = (YKE_BOOL)Convert.ToUInt32(Value);//0-低电平 1-高电平
            OutConfig.span = Span;
            OutConfig.mark = mark;
            OutConfig.cmp_src = YKE_AXIS_COMPARE_TYPE.YKE_AXIS_COMPARE_PRE;
            OutConfig.time_dist_rate = TimeDistRate;
            OutConfig.alter_unit = default(YKE_BOOL);

            #region 特殊计算
            // The three composite modes are split into a controller compare mode plus an output
            // mode. ALTERNATE keeps Count, TimeDistOn and TimeDistOff, while both PULSE modes move
            // TimeDistOn into single_time_dist and zero number and the on/off lengths.
            switch (Mode)
            {
                case Group.GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_DIST_ALTERNATE://移动指定距离交替输出(用户单位)
                    OutConfig.cmp_mode = YKE_GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_DIST;
                    OutConfig.out_mode = YKE_GROUP_DO_MODE.YKE_GROUP_DO_ALTERNATE;
                    OutConfig.number = Count;
                    OutConfig.time_dist_on = TimeDistOn;
                    OutConfig.time_dist_off = TimeDistOff;
                    break;
                case Group.GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_DIST_PULSE://移动指定距离单脉冲输出(用户单位)
                    OutConfig.cmp_mode = YKE_GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_DIST;
                    OutConfig.out_mode = YKE_GROUP_DO_MODE.YKE_GROUP_DO_PLUSE;
                    OutConfig.single_time_dist = TimeDistOn;
                    OutConfig.number = 0;
                    OutConfig.time_dist_on = 0;
                    OutConfig.time_dist_off = 0;
                    break;
                case Group.GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_TIME_PULSE://移动指定时间单脉冲输出(用户单位)
                    OutConfig.cmp_mode = YKE_GROUP_COMPARE_MODE.YKE_GROUP_COMPARE_COMPLETED_TIME;
                    OutConfig.out_mode = YKE_GROUP_DO_MODE.YKE_GROUP_DO_PLUSE;
                    OutConfig.single_time_dist = TimeDistOn;
                    OutConfig.number = 0;
                    OutConfig.time_dist_on = 0;
                    OutConfig.time_dist_off = 0;
                    break;
                default:
                    // Other modes are cast by numeric value, so YKE_GROUP_COMPARE_COMPLETED_RATE
                    // (6) becomes controller mode 6 with a normal output, and Count, TimeDistOn
                    // and TimeDistOff are ignored.
                    OutConfig.cmp_mode = (YKE_GROUP_COMPARE_MODE)Mode;
                    OutConfig.out_mode = YKE_GROUP_DO_MODE.YKE_GROUP_DO_NORMAL;
                    OutConfig.number = 0;
                    OutConfig.time_dist_on = 0;
                    OutConfig.time_dist_off = 0;
                    break;
            }
            #endregion

            // The finished config is passed straight to YKM_GroupDigitalOutput for this group.
            Curve_Set_Cur_Trig_Output(OutConfig);
        }

        #endregion

        /// <summary>
        /// 组运行
        /// </summary>
        public void Execute()
        {
            YKE_RESULT_CODE ErrCode = ProCon.YKM_StartGroup(0, GroupIndex);
            PLC.Data.PLC.ErrProcess("YKM_StartGroup", ErrCode);
        }

        /// <summary>
        /// 检查插补戏缓存是否运行完成
        /// </summary>
        /// <returns>True 结束 / False 未结束</returns>
        public bool CheckBufferOK()
        {
            // The refresh comes first, so unlike Busy this reflects the controller's current
            // state; it returns true once done is nonzero.
            GetState();
            return Convert.ToBoolean(GroupStatus.done);
        }

        /// <summary>
        /// 轴是否可用
        /// </summary>
        /// <returns></returns>
        private bool AxisFree()
        {
            // If either axis reports busy, the pair is treated as unavailable.
            if (AxisX.Busy || AxisZ.Busy)
                return false;
            return true;
        }

        /// <summary>
        /// 刷新插补状态
        /// </summary>
        public unsafe void GetState()
        {
            #region 插补状态
            // The controller writes straight into the shared slot that GroupStatus reads, so every
            // DispensingXZ with the same GroupIndex sees this refresh.
            YKE_RESULT_CODE ErrCode = ProCon.YKM_ReadGroupStatusBase(0, GroupIndex, out YK_Controler.DisBase.Bit_Base[(int)GroupIndex].GroupStatus);
            PLC.Data.PLC.ErrProcess("YKM_ReadGroupStatusBase", ErrCode);
            #endregion
        }

        /// <summary>
        /// 剩余缓存(空闲缓存)
        /// </summary>
        /// <returns></returns>
        public uint GetFreeBuffer()
        {
            // Returns the cached buffer_idel and issues no controller read.
            return GroupStatus.buffer_idel;
        }

        /// <summary>
        /// 当前编号(mark)
        /// </summary>
        /// <returns></returns>
        public uint GetCurMark()
        {
            // Returns the cached running_mark, which is only as recent as the last refresh.
            return GroupStatus.running_mark;
        }

        /// <summary>
        /// 配置插补输出(错位指定用于连续曲线、点队列等插补中指定轨迹位置输出状态的切换,对单段指令无效)
        /// </summary>
        /// <param name="config">输出配置结构</param>
        private void Curve_Set_Cur_Trig_Output(YKS_GroupDoConfig config)
        {
            YKE_RESULT_CODE ErrCode = ProCon.YKM_GroupDigitalOutput(0, GroupIndex, config);
            PLC.Data.PLC.ErrProcess("YKM_GroupDigitalOutput", ErrCode);
        }

        #region 启停控制
        private void Stop()
        {
            GetState();
            // Busy here reads the status just refreshed, so a group that is already done gets no
            // stop call.
            if (!Busy)
                return;
            YKE_STOP_DEC StopDec = YKE_STOP_DEC.YKE_STOP_USER;//停止模式用户运动参数
            YKE_RESULT_CODE ErrCode = ProCon.YKM_StopGroup(0, GroupIndex, StopDec);
            PLC.Data.PLC.ErrProcess("YKM_StopGroup", ErrCode);
        }

        public void Pause()
        {
            GetState();
            if (!Busy)
                return;
            // Pause shares Stop's guard: with a refreshed status showing done, no pause is sent.
            YKE_RESULT_CODE ErrCode = ProCon.YKM_PauseGroup(0, GroupIndex);
            PLC.Data.PLC.ErrProcess("YKM_PauseGroup", ErrCode);
        }

        /// <summary>
        /// 恢复组运动
        /// </summary>
        public void Resume()
        {
            GetState();
            if (!Busy)
                return;
            // This is the same YKM_StartGroup call that Execute makes, but it is reached only when
            // the refreshed status shows the group as not done.
            YKE_RESULT_CODE ErrCode = ProCon.YKM_StartGroup(0, GroupIndex);
            PLC.Data.PLC.ErrProcess("YKM_StartGroup", ErrCode);
        }
        #endregion
    }
}

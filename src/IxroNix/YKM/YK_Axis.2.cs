using IxroNix;
using IxroNix.Data;
using IxroNix.Data.Main.BaseStructure;
using IxroNix.YKM.Attribute;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using YKCat2;


namespace IxroNix.YKM
{
    /// <summary>
    /// 雲科軸控制
    /// </summary>
    public unsafe partial class YK_Axis
    {
        /// <summary>
        /// 狀態
        /// </summary>
        public enum AxisActive : uint
        {
            /// <summary>
            /// 閒置
            /// </summary>
            Idle = 0x0000,
            /// <summary>
            /// 增量 or 絕對(需參考設定)
            /// </summary>
            IncAbs = 0x0001,
            /// <summary>
            /// 歸零
            /// </summary>
            Home = 0x0002,
            /// <summary>
            /// 速度
            /// </summary>
            Velocity = 0x0004,
            /// <summary>
            /// 軟體跟隨
            /// </summary>
            SoftFollow = 0x0008,
            /// <summary>
            /// PVT
            /// </summary>
            PVT = 0x0010,
            /// <summary>
            /// 力矩
            /// </summary>
            Torque = 0x0020,
            /// <summary>
            /// 硬體跟隨
            /// </summary>
            HardwareFollow = 0x0040,
            /// <summary>
            /// 驅動報警清除
            /// </summary>
            DriverAlarmClean = 0x0080,
            /// <summary>
            /// 群組
            /// </summary>
            Group = 0x0100,
            /// <summary>
            /// 改變位置
            /// </summary>
            ChangePos = 0x0200,
            /// <summary>
            /// Each member is a single bit. IsMove compares Active with equality, not with a bit
            /// test.
            /// </summary>
            Sync = 0x0400,
            FPGA = 0x0800,
            Pitch = 0x1000,
            Map = 0x2000,
            Power = 0x4000,
            Multi = 0x8000
        }

        #region Basic operation
        /// <summary>
        /// Is Homed change事件
        /// </summary>
        /// <param name="Axis"></param>
        public delegate void IsHomedChangeEventHandler(YK_Axis Axis);

        /// <summary>
        /// Is Homed change事件
        /// </summary>
        public event IsHomedChangeEventHandler IsHomedChange;

        /// <summary>
        /// 清除 IsHomed change 委派
        /// </summary>
        public void IsHomedChangeClear()
        {
            // Assigning null removes every subscriber, including those added by other parts of the
            // program.
            IsHomedChange = null;
        }

        /// <summary>
        /// Is Homeing change事件
        /// </summary>
        /// <param name="Axis"></param>
        public delegate void HomeingChangeEventHandler(YK_Axis Axis);

        /// <summary>
        /// Is Homeing change事件
        /// </summary>
        public event HomeingChangeEventHandler HomeingChange;

        /// <summary>
        /// 清除 Is Homeing change 委派
        /// </summary>
        public void HomeingChangeClear()
        {
            HomeingChange = null;
        }

        /// <summary>
        /// Power On change事件
        /// </summary>
        /// <param name="Axis"></param>
        public delegate void PowerOnChangeEventHandler(YK_Axis Axis);

        /// <summary>
        /// Power On change事件
        /// </summary>
        public event PowerOnChangeEventHandler PowerOnChange;

        /// <summary>
        /// 清除 Power On change 委派
        /// </summary>
        public void PowerOnChangeClear()
        {
            PowerOnChange = null;
        }

        /// <summary>
        /// 停板Flag change事件
        /// </summary>
        /// <param name="Axis"></param>
        public delegate void DotFlagChangeEventHandler(YK_Axis Axis, int Num);

        /// <summary>
        /// 停板Flag change事件
        /// </summary>
        public event DotFlagChangeEventHandler DotFlagChange;

        /// <summary>
        /// 清除 停板Flag change 委派
        /// </summary>
        public void DotFlagChangeClear()
        {
            DotFlagChange = null;
        }

        /// <summary>
        /// 壽命儀表
        /// </summary>
        public Life_Base* Life { get { return (Life_Base*)((byte*)YK_Controler.AxisLifeBase.Bit_Base + (sizeof(Life_Base) * Num)); } }

        /// <summary>
        /// 總移動距離
        /// </summary>
        public double TotalRunDistance { get { return (*Life).CurrentValue / (double)EnCoderSubdivide * TurnDistance; } }

        /// <summary>
        /// 設定預設參數
        /// </summary>
        public void SetDefaultParameter()
        {
            (*((YK_Controler.Axis_Base*)((byte*)YK_Controler.AxisBase.Bit_Base + (sizeof(YK_Controler.Axis_Base) * Num)))) = new YK_Controler.Axis_Base()
            {
                INP_Tolerance = 0.05,
                Jog_Fast = 20,
                Jog_Slow = 1,
                EnCoderSubdivide = 10000,
                Subdivide = 10000,
                TurnDistance = 20,
                HomeConfig = new YKCat2.YKS_AxisHomeConfig()
                {
                    acceleration = 5000,
                    mode = YKCat2.YKE_HOME_MODE.YKD_HOME_0x23,
                    vel_high = 50,
                    vel_low = 1,
                    probe_move = 5000,
                    switch_move = 5000
                },
                AxisProfile = new YKCat2.YKS_AxisProfileBase()
                {
                    emg_behavior = YKCat2.YKE_EMG_AXIS_BEGAVIOR.YKD_EMGAB_STOP,
                    max_acceleration = 5000,
                    max_velocity = 3000,
                    max_jerk = 150000,
                    stop_dec_smooth = 5000,
                    stop_dec_limitsoft = 50000,
                    stop_dec_emg = 50000,
                    stop_dec_jerk = 50000000,
                }
            };
            // This runs after the record is replaced, so it sees the new defaults.
            SetBaseParameter();
        }
        #endregion

        #region Bit define
        /// <summary>
        /// Num indexes the per-axis shared records and is the axis number passed to the card calls.
        /// The alarm table column is (byte)Num.
        /// </summary>
        public readonly uint Num;

        /// <summary>
        /// 該axis是否是master(節點)
        /// </summary>
        public readonly bool IsMaster;
        #endregion

        internal Bit8_Base StatusBits = new Bit8_Base();

        /// <summary>
        /// 停板位置數量
        /// </summary>
        public const int DotCount = 32;

        #region 手動相關
        /// <summary>
        /// 軸物理類型
        /// </summary>
        public YKCat2.YKE_AXIS_PHY Mode { get { return AxisConfig.phy_type; } }
        /// <summary>
        /// JOG 速度是否快速
        /// </summary>
        public static bool JOG_Fast_Flag
        {
            get
            {
                return PLC.SysBase.Bit_Base->JOG_Fast_Flag;
            }
            set
            {
                // This flag is static, so it sets the jog speed for every axis at once. It is
                // written only when it changes.
                if (PLC.SysBase.Bit_Base->JOG_Fast_Flag != value) PLC.SysBase.Bit_Base->JOG_Fast_Flag = value;
            }
        }
        #endregion

        #region 狀態檢測
        /// <summary>
        /// 原點訊號
        /// </summary>
        public bool HomeSwitch { get { return AxisStatus.home_switch != 0; } }
        /// <summary>
        /// 軸正限位
        /// </summary>
        public bool LimitSwitchPos { get { return AxisStatus.limit_switch_pos != 0; } }
        /// <summary>
        /// 軸負限位
        /// </summary>
        public bool LimitSwitchNeg { get { return AxisStatus.limit_switch_neg != 0; } }
        /// <summary>
        /// 軟體正限位
        /// </summary>
        public bool LimitSoftPos { get { return AxisStatus.limit_soft_pos != 0; } }
        /// <summary>
        /// 軟體負限位
        /// </summary>
        public bool LimitSoftNeg { get { return AxisStatus.limit_soft_neg != 0; } }
        /// <summary>
        /// 正向極限
        /// </summary>
        public bool LimitPos { get { return LimitSwitchPos || LimitSoftPos; } }
        /// <summary>
        /// 負向極限
        /// </summary>
        public bool LimitNeg { get { return LimitSwitchNeg || LimitSoftNeg; } }
        /// <summary>
        /// 該軸是否跟隨其他軸
        /// </summary>
        public bool IsFollow { get { return IsGantryFollow || IsSoftFollow; } }
        /// <summary>
        /// 該軸是否上使能
        /// </summary>
        public bool PowerOn
        {
            get
            {
                return AxisStatus.power_on != 0;
            }
            set
            {
                // The card is called only when the requested state differs from the reported one.
                // This keeps repeated assignments from resending power commands.
                if (PowerOn != value)
                {
                    if (value)
                    {
                        YKE_RESULT_CODE result = YKCat2.ProCon.YKM_PowerOn(0, Num);
                        PLC.ErrProcess(Messages.ErrorMessages.CkNgIEXSXM(1462), result, true, (YKE_RESULT_CODE[])null);
                    }
                    else
                    {
                        YKE_RESULT_CODE result = YKCat2.ProCon.YKM_PowerOff(0, Num);
                        PLC.ErrProcess(Messages.ErrorMessages.CkNgIEXSXM(1488), result, true, (YKE_RESULT_CODE[])null);
                    }
                }
            }
        }
        /// <summary>
        /// 在運動控制指令 YKM_MC 函數組中才可用此標志
        /// </summary>
        public bool IsMove
        {
            get
            {
                // Active must equal exactly one enum value to match a case. A combined value, or
                // any state not listed, falls through to the default branch.
                switch (Active)
                {
                    case AxisActive.IncAbs:
                    case AxisActive.Home:
                    case AxisActive.Velocity:
                    case AxisActive.PVT:
                    case AxisActive.Torque:
                    case AxisActive.Group:
                    case AxisActive.Sync:
                    case AxisActive.Multi:
                        return true;
                    default:
                        return UCOGkXcb2();
                }
            }
        }
        /// <summary>
        /// 定位誤差小於容許誤差
        /// </summary>
        public bool INP { get { return Math.Abs(AxisStatusPosition.position_lag) < INP_Tolerance; } }
        /// <summary>
        /// 停機開關
        /// </summary>
        public bool StopEnable { get { return !PowerOn || ALM || LimitPos || LimitNeg; } }
        /// <summary>
        /// 驅動器警報
        /// </summary>
        public bool ALM
        {
            get
            {
                return AxisStatus.drv_error_id != 0;
            }
            set
            {
                // Only assigning false does anything: it asks the card to clear the driver
                // warning. The getter still reports drv_error_id until the card clears it.
                if (!value)
                {
                    YKE_RESULT_CODE result = YKCat2.ProCon.YKM_ClearDrvWarn(0, Num);
                    PLC.ErrProcess(Messages.ErrorMessages.CkNgIEXSXM(706), result, false, (YKE_RESULT_CODE[])null);
                }
            }
        }
        /// <summary>
        /// 軸警報
        /// </summary>
        public bool Warnning
        {
            get
            {
                return AxisStatus.warnning != 0;
            }
            set
            {
                // Only assigning false does anything: it asks the card to clear the axis warning.
                if (!value)
                {
                    YKE_RESULT_CODE result = YKCat2.ProCon.YKM_ClearAxisWarn(0, Num);
                    PLC.ErrProcess(Messages.ErrorMessages.CkNgIEXSXM(668), result, false, (YKE_RESULT_CODE[])null);
                }
            }
        }
        /// <summary>
        /// 忙碌中
        /// </summary>
        public bool Busy
        {
            get
            {
                return IsMove;
            }
            set
            {
                // Only assigning false has an effect, a decelerated stop. Gantry-follow axes are
                // never stopped from here. Assigning true is ignored.
                if (!IsGantryFollow && !value)
                {
                    YKE_RESULT_CODE result = YKCat2.ProCon.YKM_StopAxis(0, Num, YKCat2.YKE_STOP_DEC.YKD_STOP_DEC);
                    PLC.ErrProcess(Messages.ErrorMessages.CkNgIEXSXM(1634), result, true, (YKE_RESULT_CODE[])null);
                }
            }
        }
        /// <summary>
        /// 是否可以命令
        /// </summary>
        public bool CommandReady { get { return true; } }
        #endregion

        #region 宣告
        /// <summary>
        /// 不觸發警報的驅動器錯誤碼
        /// </summary>
        public List<uint> ExErrorID = new List<uint>();
        #endregion

        #region 輔助函數
        #region 停板檢測
        /// <summary>
        /// 所有停板Flag復位
        /// </summary>
        public void DotRunReset()
        {
            for (int i = 0; i < DotCount; i++)
            {
                DotRun[i] = false;
            }
        }
        /// <summary>
        /// 停板Flag(依準位是否穩態)，1軸停止(準位已穩態，並非單純脈衝)
        /// </summary>
        /// <param name="Num">0~31</param>
        public bool DotFlag(int Num)
        {
            // This is true only when the axis is homed, within tolerance and not moving. A
            // position passed at speed does not raise the flag.
            return PositionQE(DotPosition[Num], true) && IsHomed && !IsMove;
        }
        /// <summary>
        /// 停板Flag(依位移是否在範圍內)，不限制任何條件
        /// </summary>
        /// <param name="Num">0~31</param>
        /// <param name="Range">可偏差的範圍( + - / 2 )</param>
        public bool DotFlag(int Num, double Range)
        {
            // Range is the full window width. For example, dot 100 and Range 0.2 accept 99.9 to
            // 100.1. Motion state is not checked here, only IsHomed.
            return Math.Round(Position, 4) >= DotPosition[Num] - (Range / 2) && Math.Round(Position, 4) <= DotPosition[Num] + (Range / 2) && IsHomed;
        }
        /// <summary>
        /// 確認執行完成(是否在範圍內)
        /// </summary>
        /// <param name="Position">位置</param>
        /// <param name="BusyEN">在BUSY時要檢查是否啟用</param>
        public bool PositionQE(double Position, bool BusyEN = true)
        {
            // The tolerance is one subdivision step, TurnDistance / Subdivide. When BusyEN is
            // false, the motion state is ignored.
            return Math.Round(Math.Abs(this.Position - Position), 4) <= TurnDistance / Subdivide && (!Busy || !BusyEN);
        }
        /// <summary>
        /// 判斷位置是否在停板Flag設定的位置計量誤差範圍內(四捨五入至小數第4位)
        /// </summary>
        /// <param name="P1">比較位置1</param>
        /// <param name="P2">比較位置2</param>
        public bool DecQE(double P1, double P2)
        {
            return Math.Round(Math.Abs(P1 - P2), 4) <= TurnDistance / Subdivide;
        }
        /// <summary>
        /// 軸位置大於"等於" Num dot
        /// </summary>
        /// <param name="Num">0~31</param>
        /// <param name="Offset">偏移固定值</param>
        public bool Dot_GE(int Num, double Offset = 0)
        {
            // All four Dot comparisons return false when the axis is not homed. So GE and LT can
            // both be false at the same time.
            return Math.Round(Position, 4) >= DotPosition[Num] + Offset && IsHomed;
        }
        /// <summary>
        /// 軸位置大於 Num dot
        /// </summary>
        /// <param name="Num">0~31</param>
        /// <param name="Offset">偏移固定值</param>
        public bool Dot_GT(int Num, double Offset = 0)
        {
            return Math.Round(Position, 4) > DotPosition[Num] + Offset && IsHomed;
        }
        /// <summary>
        /// 軸位置小於"等於" Num dot
        /// </summary>
        /// <param name="Num">0~31</param>
        /// <param name="Offset">偏移固定值</param>
        public bool Dot_LE(int Num, double Offset = 0)
        {
            return Math.Round(Position, 4) <= DotPosition[Num] + Offset && IsHomed;
        }
        /// <summary>
        /// 軸位置小於 Num dot
        /// </summary>
        /// <param name="Num">0~31</param>
        /// <param name="Offset">偏移固定值</param>
        public bool Dot_LT(int Num, double Offset = 0)
        {
            return Math.Round(Position, 4) < DotPosition[Num] + Offset && IsHomed;
        }
        #endregion
        #endregion

        /// <summary>
        /// JOG 連動軸
        /// </summary>
        public List<YK_Axis> Jog_Link_Axis = new List<YK_Axis>();
        /// <summary>
        /// UpdateAxisState reads this list directly, so it must not be null when a dot run is
        /// active.
        /// </summary>
        internal List<YK_Axis> linkedAxes;
        /// <summary>
        /// 該軸是否啟用馬達電流
        /// </summary>
        public bool EnableTorque;

        /// <summary>
        /// 運行時間
        /// </summary>
        public ulong RunTime
        {
            get { return runTimeValue; }
        }

        #region 屬性
        internal ulong RunTimeCounter
        {
            get
            {
                return runTimeCounter;
            }
            set
            {
                // runTimeChanged is set on every assignment, even when the value is unchanged.
                runTimeCounter = value;
                runTimeChanged = true;
            }
        }
        #endregion
        private long lastEncoder;
        /// <summary>
        /// 該軸程式編號
        /// </summary>
        public ushort PorgramNum;
        internal bool runTimeChanged;
        internal ulong runTimeValue;
        private ulong runTimeCounter;

        internal unsafe void UpdateAxisState()
        {
            #region 警報
            if (ALM)
            {
                // Alarms 0 and 3 are latched here. They are set but never cleared in this method.
                // Alarms 1 and 2 follow the live state on every scan.
                if (!PLC.Alm[0, (byte)Num])
                {
                    // A driver error id listed in ExErrorID does not raise alarm 0, though ALM
                    // stays true.
                    if (ExErrorID.Count == 0 || !ExErrorID.Contains(AxisStatus.drv_error_id)) PLC.Alm[0, (byte)Num] = true;
                }
            }
            if (HomeErr)
            {
                if (!PLC.Alm[3, (byte)Num])
                {
                    PLC.Alm[3, (byte)Num] = true;
                }
            }
            PLC.Alm[1, (byte)Num] = Warnning;
            // The limit alarm is suppressed while homing is in progress.
            PLC.Alm[2, (byte)Num] = (LimitPos || LimitNeg) && !Homeing;

            // Only a jog toward the limit that was hit is stopped. Jogging away from that limit
            // keeps running.
            if (Jog_P && Busy && LimitPos)
            {
                Jog_P = false;
                Busy = false;
            }
            if (Jog_N && Busy && LimitNeg)
            {
                Jog_N = false;
                Busy = false;
            }
            #endregion
            #region 復位
            // An emergency stop, a driver alarm or power-off drops all pending dot runs and the
            // homing state.
            if (YK_Controler.Card.EMG || ALM || !PowerOn)
            {
                DotRunReset();//所有DotFlag復位
                Homeing = false;
            }
            // Loss of homed state at power-off is optional and depends on PowerOffClearIsHomed.
            if (IsHomed && !PowerOn && PowerOffClearIsHomed)
            {
                IsHomed = false;
            }
            #endregion
            #region 事件
            if (PLC.DFN(IsHomed))
            {
                // Software limits are switched off whenever IsHomed becomes false.
                if (!IsHomed) LimitSoftEN = false;//復歸為false
                IsHomedChange?.Invoke(this);
            }
            #region 位置壽命
            // lastEncoder moves only while power is on. Any encoder change during power-off is
            // added as one delta on the first powered scan.
            if (PowerOn && lastEncoder != Encoder)
            {
                // Life counts distance in both directions, so only the size of the change is
                // added, never its sign.
                long delta = Math.Abs(Encoder - lastEncoder);
                if (delta > int.MaxValue)
                {
                    if (Encoder > lastEncoder)
                    {
                        // A jump larger than int.MaxValue counts is treated as the 32-bit encoder
                        // count wrapping past its limit, not as real travel. Each wrap direction
                        // has its own formula.
                        Life->CurrentValue += (ulong)Encoder + (ulong)(lastEncoder - int.MinValue);
                    }
                    else
                    {
                        Life->CurrentValue += (ulong)(int.MaxValue - lastEncoder) - (ulong)Encoder;
                    }
                }
                else
                {
                    Life->CurrentValue += (ulong)delta;
                }
                lastEncoder = Encoder;
            }
            #endregion
            if (PLC.DFN(PowerOn))
            {
                PowerOnChange?.Invoke(this);
            }
            if (PLC.DFN(Homeing))
            {
                HomeingChange?.Invoke(this);
            }
            // All 32 dot flags are checked every scan. The handler receives the dot index.
            for (int i = 0; i < DotCount; i++)
            {
                if (PLC.DFN(DotFlag(i))) DotFlagChange?.Invoke(this, i);
            }
            #endregion
            YK_Controler.tcIVp8clL(this);
            #region 停板檢測
            // The first dot whose DotRun is set and whose flag is reached clears every DotRun
            // flag, not just its own. linkedAxes must be assigned before any DotRun flag is set,
            // because Count is read here.
            for (int dot = 0; dot <= 31; dot++)
            {
                if (DotRun[dot])
                {
                    if (linkedAxes.Count == 0)
                    {
                        // 沒有跟隨/同步軸，直接檢測此軸
                        if (DotFlag(dot))
                        {
                            DotRunReset(); // 此軸於停板Flag → 停止運行
                        }
                    }
                    else
                    {
                        // 有跟隨/同步軸，需所有同步軸也到位
                        bool allReached = DotFlag(dot);
                        // With linked axes, all of them must report DotFlag for the same dot index
                        // in the same scan before the run stops.
                        for (int j = 0; j < linkedAxes.Count; j++)
                        {
                            allReached = allReached && linkedAxes[j].DotFlag(dot);
                        }

                        if (allReached)
                        {
                            DotRunReset(); // 全部同步軸都到位 → 停止運行
                        }
                    }
                }
            }
            #endregion
        }
    }
}

/*
 * Wraps one axis of the motion card behind ProCon calls. It reads the axis state from AxisStatus
 * and AxisStatusPosition and its settings from YK_Controler.AxisBase at index Num. Properties
 * either read status fields or, when assigned, send a card command (enable, stop, clear warnings),
 * and each command's result code goes to PLC.ErrProcess. Ex raises per-axis flags in PLC.Alm,
 * stops jogs at limits, cancels homing and dot runs on emergency stop, alarm or loss of enable,
 * and hands homing to YK_Controler.Homeing. It clears DotRun once this axis, and every axis in
 * Vector_AxisList, reaches the requested dot, with positions rounded to four decimals.
 */
using PLC.Data;
using PLC.Data.Main.AlmControler;
using PLC.Data.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using YKCat2;

namespace PLC.YKM 
{
    using PLC = PLC.Data.PLC;

    /// <summary>
    /// 轴
    /// </summary>
    public partial class YK_Axis
    {
        public const int DotCount = 32;


        /// <summary>
        /// Each value is a single bit, but IsMove matches Active against single values, so a
        /// combination such as IncAbs | HomeMode (3) counts as not moving.
        /// </summary>
        public enum AxisActive : uint
        {
            /// <summary>
            /// 未运行
            /// </summary>
            Idle = 0,

            /// <summary>
            /// 增量定位运行/绝对定位运行
            /// </summary>
            IncAbs = 1,

            /// <summary>
            /// 归零运行
            /// </summary>
            HomeMode = 2,

            /// <summary>
            /// 速度运行
            /// </summary>
            VelocityMode = 4,

            /// <summary>
            /// 从轴跟随运行 
            /// </summary>
            FollowMode = 8,

            /// <summary>
            /// 持续运行
            /// </summary>
            ContMode = 16,

            /// <summary>
            /// 力矩运行
            /// </summary>
            TorqueMode = 32,

            /// <summary>
            /// 从轴联动 
            /// </summary>
            Follow = 64,

            /// <summary>
            /// 驱动器告警消除
            /// </summary>
            DriverAlarmClean = 128,

            /// <summary>
            /// 组合运动中
            /// </summary>
            GroupMode = 256,

            /// <summary>
            /// 虚拟轴动作 
            /// </summary>
            Setup = 512,

            /// <summary>
            /// 同步模式 
            /// </summary>
            Sync = 1024,

            /// <summary>
            /// FPGA模式 
            /// </summary>
            FPGA = 2048,

            /// <summary>
            /// 机械误差补偿模式
            /// </summary>
            MechanicalCompensation = 4096,

            /// <summary>
            /// LTC模式 
            /// </summary>
            AlarmClear = 8192,

            /// <summary>
            /// 补偿模式 
            /// </summary>
            EquivalentChange = 16384,

            /// <summary>
            /// 等效轴变换误差补偿模式
            /// </summary>
            PositionBuffer = 32768
        }

        /// <summary>
        /// 轴ID
        /// </summary>
        public readonly uint Num;

        /// <summary>
        /// 是否主轴
        /// </summary>
        public readonly bool IsMaster;

        internal Data.Main.BaseStructure.Bit8_Base S;

        /// <summary>
        /// 异常ID
        /// </summary>
        public List<uint> ExErrorID;

        /// <summary>
        /// Jog联动组
        /// </summary>
        public List<YK_Axis> Jog_Link_Axis;

        /// <summary>
        /// 当前所在联动轴
        /// </summary>
        internal List<YK_Axis> Vector_AxisList;

        /// <summary>
        /// 程序编号
        /// </summary>
        public ushort PorgramNum;


        /// <summary>
        /// 配置轴参数
        /// </summary>
        public unsafe void SetDefaultParameter()
        {
            // Replaces this axis's whole AxisBase entry, so earlier values are overwritten,
            // including any not listed here. The defaults pair Subdivide 10000 with TurnDistance
            // 20 and set a 0.05 in-position tolerance for INP, limit-switch homing at a high speed
            // of 50 and a low speed of 1, and jog speeds of 20 and 1.
            YK_Controler.AxisBase.Bit_Base[Num] = new()
            {
                INP_Tolerance = 0.05,
                Jog_Fast = 20,
                Jog_Slow = 1,

                EnCoderSubdivide = 10000,
                Subdivide = 10000,
                TurnDistance = 20,
                HomeConfig = new()
                {
                    acceleration = 5000,
                    mode = YKE_HOME_MODE.LIMIT_SWITCH,
                    vel_high = 50,
                    vel_low = 1,
                },
                AxisProfile = new()
                {
                    max_velocity = 3000,
                    max_acceleration = 5000,
                    max_jerk = 150000,
                    stop_dec_smooth = 5000
                }
            };

            SetBaseParameter();
        }

        /// <summary>
        /// 类型
        /// </summary>
        public YKE_AXIS_PHY Mode => AxisConfig.phy_type;

        /// <summary>
        /// JOG 快速模式
        /// </summary>
        public static unsafe bool JOG_Fast_Flag
        {
            // Static and stored in the shared PLC.SysBase block, so every axis sees the same flag.
            get => PLC.SysBase.Bit_Base->JOG_Fast_Flag;
            set
            {
                if (PLC.SysBase.Bit_Base->JOG_Fast_Flag != value)
                {
                    PLC.SysBase.Bit_Base->JOG_Fast_Flag = value;
                }
            }
        }

        /// <summary>
        /// 原点信号
        /// </summary>
        public bool HomeSwitch => (AxisStatus.home_switch != 0);

        /// <summary>
        /// 正限位
        /// </summary>
        public bool LimitSwitchPos => (AxisStatus.limit_switch_pos != 0);

        /// <summary>
        /// 负限位
        /// </summary>
        public bool LimitSwitchNeg => (AxisStatus.limit_switch_neg != 0);

        /// <summary>
        /// 软正限位
        /// </summary>
        public bool LimitSoftPos => (AxisStatus.limit_soft_pos != 0);

        /// <summary>
        /// 软负限位
        /// </summary>
        public bool LimitSoftNeg => (AxisStatus.limit_soft_neg != 0);

        /// <summary>
        /// 任意限位
        /// </summary>
        public bool LimitPos => LimitSwitchPos || LimitSoftPos;

        /// <summary>
        /// 任意限位
        /// </summary>
        public bool LimitNeg => LimitSwitchNeg || LimitSoftNeg;

        /// <summary>
        /// 使能
        /// </summary>
        public bool PowerOn
        {
            get => AxisStatus.power_on != 0;

            set
            {
                // A command is sent only when the requested state differs from the reported
                // power_on state, so assigning the current state makes no card call.
                if (PowerOn != value)
                {
                    YKE_RESULT_CODE Code;
                    if (value)
                    {
                        Code = ProCon.YKM_PowerOn(0, this.Num);
                        PLC.ErrProcess("YKM_PowerOn", Code);
                    }
                    else
                    {
                        Code = ProCon.YKM_PowerOff(0, this.Num);
                        PLC.ErrProcess("YKM_PowerOff",Code);
                    }
                }
            }
        }

        /// <summary>
        /// 轴运动标记
        /// </summary>
        public bool IsMove
        {
            get
            {
                // Only these exact values count as motion. Idle, DriverAlarmClean, Setup,
                // AlarmClear, EquivalentChange and any combined value return false.
                switch (Active)
                {
                    case AxisActive.IncAbs:
                    case AxisActive.HomeMode:
                    case AxisActive.VelocityMode:
                    case AxisActive.FollowMode:
                    case AxisActive.ContMode:
                    case AxisActive.TorqueMode:
                    case AxisActive.Follow:
                    case AxisActive.GroupMode:
                    case AxisActive.Sync:
                    case AxisActive.FPGA:
                    case AxisActive.MechanicalCompensation:
                    case AxisActive.PositionBuffer: return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 到位偏差
        /// </summary>
        public bool INP => Math.Abs(AxisStatusPosition.position_lag) < INP_Tolerance;

        /// <summary>
        /// 是否允许停机
        /// </summary>
        public bool StopEnable => !(PowerOn && !ALM && !LimitPos) || LimitNeg;

        /// <summary>
        /// 轴异常
        /// </summary>
        public bool ALM
        {
            // Any non-zero driver error ID counts as an alarm.
            get => AxisStatus.drv_error_id != 0;

            set
            {
                // Only false acts: it sends YKM_ClearDrvWarn. ALM reads false again only once
                // drv_error_id reports zero.
                if (!value)
                {
                    YKE_RESULT_CODE Code = ProCon.YKM_ClearDrvWarn(0, Num);
                    PLC.ErrProcess("YKM_ClearDrvWarn", Code, false);
                }    
            }
        }

        /// <summary>
        /// 告警信号
        /// </summary>
        public bool Warnning
        {
            get => AxisStatus.warnning != 0;

            set
            {
                // Same pattern as ALM, sending YKM_ClearAxisWarn; assigning true does nothing.
                if (!value)
                {
                    YKE_RESULT_CODE Code = ProCon.YKM_ClearAxisWarn(0, Num);
                    PLC.ErrProcess("YKM_ClearAxisWarn", Code, false);
                }
            }
        }

        /// <summary>
        /// 忙
        /// </summary>
        public bool Busy
        {
            get => IsMove;
            set
            {
                // False stops the axis without smoothing even when IsMove is already false,
                // because nothing is checked first. Assigning true is ignored.
                if (!value)
                {
                    YKE_RESULT_CODE Code = ProCon.YKM_StopAxis(0, Num, YKE_STOP_DEC.NO_SMOOTH);
                    PLC.ErrProcess("YKM_StopAxis", Code);
                }
            }
        }

        /// <summary>
        /// 轴的执行指令是否可读
        /// </summary>
        public bool CommandReady => true;



    }

    //  Dot
    partial class YK_Axis
    {
        public unsafe void DotRunReset()
        {
            for (int i = 0; i < DotCount; i++) DotRun[i] = false;
        }

        public unsafe bool DotFlag(int Num)
        {
            // A dot counts as reached when the axis is within the PositionQE tolerance of it, not
            // Busy, and homed.
            return PositionQE(DotPosition[Num]) && IsHomed;
        }

        public unsafe bool DotFlag(int Num,double Range)
        {
            // Position is rounded to four decimals before the window test, so 100.00004 counts as
            // 100.0. The window is Range wide and centred on the dot.
            return Math.Round(Position, 4) >= DotPosition[Num] - Range / 2 && Math.Round(Position, 4) <= DotPosition[Num] + Range / 2 && IsHomed;
        }

        public bool PositionQE(double Position,bool BusyEN = true)
        {
            // The difference is rounded to four decimals before it is compared with TurnDistance /
            // Subdivide, so 0.00204 becomes 0.002. The test Busy != BusyEN lets a busy axis pass
            // only when BusyEN is false.
            return Math.Round(Math.Abs(this.Position - Position), 4) <= TurnDistance / Subdivide && (!Busy || Busy != BusyEN);
        }

        public bool DecQE(double P1, double P2)
        {
            // Uses the same rounded tolerance as PositionQE but applies it to two given values.
            return Math.Round(Math.Abs(P1 - P2), 4) <= TurnDistance / Subdivide;
        }

        public unsafe bool Dot_GE(int Num, double Offset = 0)
        {
            // There is no tolerance band and no Busy test; only the rounded position is compared
            // with the dot plus Offset, so 99.99996 counts as at least 100.
            return (Math.Round(Position, 4) >= DotPosition[Num] + Offset) && IsHomed;
        }

        public unsafe bool Dot_GT(int Num, double Offset = 0)
        {
            return (Math.Round(Position, 4) > DotPosition[Num] + Offset) && IsHomed;
        }

        public unsafe bool Dot_LE(int Num, double Offset = 0)
        {
            // Dot_GT, Dot_LE and Dot_LT follow the same rule, differing only in the comparison.
            return (Math.Round(Position, 4) <= DotPosition[Num] + Offset) && IsHomed;
        }

        public unsafe bool Dot_LT(int Num, double Offset = 0)
        {
            return (Math.Round(Position, 4) < DotPosition[Num] + Offset && IsHomed);
        }

    }

    partial class YK_Axis
    {
        internal bool IsRunning;

        internal ulong _RunTime;
        public ulong RunTime => _RunTime;

        private ulong _BusyTickCount;
        internal ulong BusyTickCount
        {
            get => _BusyTickCount;

            set
            {
                // Assigning a tick count also marks the axis as running.
                _BusyTickCount = value;
                IsRunning = true;
            }
        }


        /// <summary>
        /// PLC 逻辑
        /// </summary>
        internal unsafe void Ex()
        {
            // The PLC.Alm flags are only set here, never cleared. A driver error whose ID appears
            // in ExErrorID raises no POS alarm, although ALM itself still reads true.
            if (ALM && !PLC.Alm[AlmType.POS, (byte)Num] && (ExErrorID.Count == 0 || !ExErrorID.Contains(AxisStatus.drv_error_id))) PLC.Alm[AlmType.POS, (byte)Num] = true;
            if (Warnning && !PLC.Alm[AlmType.WARN, (byte)Num]) PLC.Alm[AlmType.WARN, (byte)Num] = true;
            // Limit alarms are held back while Homeing is true. Both hardware and soft limits
            // count.
            if ((LimitPos || LimitNeg) && !Homeing && !PLC.Alm[AlmType.LIMIT, (byte)Num]) PLC.Alm[AlmType.LIMIT, (byte)Num] = true;
            if (HomeErr && !PLC.Alm[AlmType.HOME, (byte)Num]) PLC.Alm[AlmType.HOME, (byte)Num] = true;


            //  处理限制传感器
            if (Jog_P && Busy && LimitPos)
            {
                // Jogging into a limit in the jog direction, hardware or soft, clears the jog
                // flag. Busy = false then sends a stop without smoothing.
                Jog_P = false;
                Busy = false;
            }
            if (Jog_N && Busy && LimitNeg)
            {
                Jog_N = false;
                Busy = false;
            }

            //  错误清除
            if (YK_Controler.Card.EMG || ALM || !PowerOn)
            {
                // An emergency stop, an alarm or loss of enable drops every dot request and
                // cancels homing.
                DotRunReset();
                Homeing = false;
            }

            //  已回原信号
            if (IsHomed && !PowerOn && PowerOffClearIsHomed)
            {
                // With PowerOffClearIsHomed set, losing enable clears the homed state, so every
                // dot test reads false until the axis is homed again.
                IsHomed = false;
            }

            //  原点处理
            if (PLC.DN(IsHomed))
            {
                // LimitSoftEN is cleared whenever PLC.DN(IsHomed) returns true.
                LimitSoftEN = false;
            }

            // YK_Controler.Homeing is called once per Ex call, after the cancel and reset steps
            // above.
            YK_Controler.Homeing(this);

            //  到位信号
            for (int i = 0; i <= 31; i++)
            {
                if (DotRun[i])
                {
                    // A lone axis clears DotRun when it reaches its own dot. In a linked move,
                    // every axis in Vector_AxisList must also report the same dot index before
                    // anything is cleared.
                    if (Vector_AxisList.Count == 0)
                    {
                        if (DotFlag(i)) DotRunReset();
                    }
                    else
                    {
                        bool OK = DotFlag(i);
                        for (int k = 0; k < Vector_AxisList.Count; k++)
                        {
                            OK &= Vector_AxisList[k].DotFlag(i);
                        }

                        if (OK)
                        {
                            DotRunReset();
                        }
                    }
                }
            }
        }
    }
}

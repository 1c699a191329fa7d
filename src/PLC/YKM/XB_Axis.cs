/*
 * Wraps one pulse axis of a P04A module by reading and writing that axis's entries in the module's
 * AxisParameter, AxisData and AxisOut buffers, and pushing output changes through WriteOut,
 * WriteAcc, WriteDec, WriteVel and WritePos. Motion requests are bits in AxisOut OutBit: bit 0
 * sets the direction, bits 1 and 2 the position or velocity mode, bit 3 zero setting, bit 5 stop
 * and bit 6 homing, while Ex and Busy clear bit 4. Ex retires those request bits when the module's
 * Status responds or when one of three PLC.T slots gives Out, finishes homing and clears the
 * DotRun flags once a dot is reached. Busy combines Status with the Busy_ latch that a homing
 * start sets.
 */
using System;
using YKCat2;
using PLC.Data;
using PLC.Data.Main.AlmControler;

namespace PLC.YKM
{
    using PLC = PLC.Data.PLC;

    /// <summary>
    /// 脉冲轴
    /// </summary>
    public partial class XB_Axis
    {
        /// <summary>
        /// Number of dot slots that DotRunReset clears; Ex walks indexes 0 to 31 directly, so the
        /// two must stay equal.
        /// </summary>
        public const int DotCount = 32;

        public Data.Main.BaseStructure.Bit8_Base S;

        /// <summary>
        /// 轴号
        /// </summary>
        public readonly int AxisNum;

        /// <summary>
        /// 全局编号
        /// </summary>
        public readonly int Num;

        /// <summary>
        /// 模块
        /// </summary>
        public readonly P04A Module;

        /// <summary>
        /// 模块编号
        /// </summary>
        public int ModuleNum => Module.Num;

        /// <summary>
        /// PDO索引 
        /// 1 - 起始
        /// 2 - OUT_Group
        /// 3 - IN_Group
        /// </summary>
        public uint uIndex => Module.uIndex;

        /// <summary>
        /// 输入组数
        /// </summary>
        public uint InGIndex => Module.InGIndex;

        /// <summary>
        /// 输出组数
        /// </summary>
        public uint OutGIndex => Module.OutGIndex;

        /// <summary>
        /// 主索引
        /// </summary>
        public uint MainIndex => Module.MainIndex;


        /// <summary>
        /// 脉冲轴构造函数
        /// </summary>
        /// <param name="Num"> 编号 </param>
        /// <param name="AxisNum"> 轴号 </param>
        /// <param name="Module"> PDO模块 </param>
        public XB_Axis(int Num, int AxisNum, P04A Module)
        {
            // Num indexes Module.AxisParameter (Name, Unit), while AxisNum indexes the module's
            // AxisData and AxisOut entries and sets the PDO offset in WriteAcc and WriteDec.
            this.Num = Num;
            this.AxisNum = AxisNum;
            this.Module = Module;
        }


        /// <summary>
        /// Optional enable output; while it is null, PowerOn reads as true and writes to PowerOn
        /// are dropped.
        /// </summary>
        public YK_Y PowerOnY;

        /// <summary>
        /// Optional alarm input; while it is null, ALM is always false.
        /// </summary>
        public YK_X AlmX;

        /// <summary>
        /// Wires the enable output and the alarm input after construction; until this is called,
        /// PowerOn and ALM keep their null-case results.
        /// </summary>
        public void Init(YK_Y PowerOnY, YK_X AlmX)
        {
            this.PowerOnY = PowerOnY;
            this.AlmX = AlmX;

        }


        /// <summary>
        /// 使能
        /// </summary>
        public bool PowerOn
        {
            // A missing output counts as enabled, so the !PowerOn check in Ex never cancels homing
            // on an axis that has no enable output.
            get => PowerOnY == null || PowerOnY.Out;
            set
            {
                // The Out setter is reached only when the state actually changes, and never when
                // no output is wired.
                if (PowerOnY != null && PowerOnY.Out != value)
                {
                    PowerOnY.Out = value;
                }
            }
        }

        /// <summary>
        /// 报警信号
        /// </summary>
        public bool ALM => AlmX != null && !AlmX.Input;


        /// <summary>
        /// Converts a distance or speed in user units to pulses as value × Subdivide /
        /// TurnDistance, rounded to the nearest integer, with midpoints going to even as Math.Round
        /// does by default. With Subdivide 10000 and TurnDistance 20, 5 units gives 2500. This
        /// unsigned form feeds RunVelocity, and SetRunVelocity calls it only with positive values.
        /// </summary>
        private uint To_Para(double value)
        {
            return (uint)Math.Round((double)value * Subdivide / TurnDistance);
        }

        /// <summary>
        /// Signed form of To_Para, used for RunPosition so that targets below zero keep their sign:
        /// with the same settings, -5 units gives -2500.
        /// </summary>
        private int To_Pls(double value)
        {
            return (int)Math.Round((double)value * Subdivide / TurnDistance);
        }

        /// <summary>
        /// Inverse of To_Para: 2500 pulses × 20 / 10000 = 5 units. Because To_Para rounds, a round
        /// trip can shift a value by up to half a pulse.
        /// </summary>
        private double To_Unit(uint value)
        {
            return ((double)value * TurnDistance) / Subdivide;
        }

        /// <summary>
        /// Signed inverse, used by TargetPosition to turn RunPosition back into units.
        /// </summary>
        private double To_Unit(int value)
        {
            return ((double)value * TurnDistance) / Subdivide;
        }
    }

    //  Parameter
    partial class XB_Axis
    {
        /// <summary>
        /// 轴名称
        /// </summary>
        public unsafe string Name
        {
            // Indexed by the global Num, not by AxisNum as the AxisData and AxisOut members are.
            get => Module.AxisParameter.Bit_Base[Num].Name;
            set
            {
                if (Name != value)
                {
                    Module.AxisParameter.Bit_Base[Num].Name = value;
                }
            }
        }

        /// <summary>
        /// Kept as a raw value in the parameter entry, with no unit conversion applied.
        /// </summary>
        public unsafe ulong Unit
        {
            get => Module.AxisParameter.Bit_Base[Num].Unit;
            set
            {
                if (Module.AxisParameter.Bit_Base[Num].Unit != value)
                {
                    Module.AxisParameter.Bit_Base[Num].Unit = value;
                }
            }
        }

        /// <summary>
        /// These read-only values come from GetAxisPara. Only the two homing speeds pass through
        /// To_Unit; the others are returned raw or cast to the module's enums.
        /// </summary>
        public P04A.PulseMode PulseMode => (P04A.PulseMode)GetAxisPara(P04A.AxisPara.PulseMode);

        public uint StopTime => GetAxisPara(P04A.AxisPara.StopTime); 

        public double HomeVelHigh => To_Unit(GetAxisPara(P04A.AxisPara.HomeVelHigh));

        public double HomeVelLow => To_Unit(GetAxisPara(P04A.AxisPara.HomeVelLow));

        public P04A.HomeMode HomingMode => (P04A.HomeMode)GetAxisPara(P04A.AxisPara.HomingMode);

        public unsafe double HomeOffset
        {
            // Held per AxisNum in AxisData, in user units. When the PLC.DF(IsHomed_) check in Ex
            // comes true, this value decides between an extra relative move and setting zero at
            // once.
            get => Module.AxisData.Bit_Base[AxisNum].HomeOffset;
            set
            {
                if (HomeOffset != value)
                {
                    Module.AxisData.Bit_Base[AxisNum].HomeOffset = value;
                }
            }
        }
    }


    //  Control
    partial class XB_Axis
    {
        /// <summary>
        /// JOG+
        /// </summary>
        public unsafe bool Jog_P
        {
            // The jog flags live in AxisData, not AxisOut, so setting them triggers no WriteOut.
            // Ex clears them when the limit switch in that direction is active while the axis is
            // Busy.
            get => Module.AxisData.Bit_Base[AxisNum].Jog_P;

            set
            {
                if (Jog_P != value)
                {
                    Module.AxisData.Bit_Base[AxisNum].Jog_P = value;
                }
            }
        }

        /// <summary>
        /// JOG-
        /// </summary>
        public unsafe bool Jog_N
        {
            get => Module.AxisData.Bit_Base[AxisNum].Jog_N;

            set
            {
                if (Jog_N != value)
                {
                    Module.AxisData.Bit_Base[AxisNum].Jog_N = value;
                }
            }
        }

        /// <summary>
        /// 原点动作
        /// </summary>
        public unsafe bool Homeing
        {
            set
            {
                // Any value that differs from bit 6 is written to bit 6; false cancels homing. On a
                // start IsHomed is cleared at once, and Busy_ keeps Busy true until the module
                // reports a status other than None.
                if (value != Module.AxisOut.Bit_Base[AxisNum].OutBit[6])
                {
                    if (value) IsHomed1_ = false;
                    Busy_ = value;
                    Module.AxisOut.Bit_Base[AxisNum].OutBit[6] = value;
                    WriteOut();
                }
            }
        }
        

        /// <summary>
        /// 置为相对运动模式
        /// </summary>
        public unsafe bool RelPositionMode
        {
            // Only true acts. It clears velocity bit 2 and sets bit 1, then runs WriteOut even if
            // the bits were already in that state. Assigning false changes nothing.
            set
            {
                if (value)
                {
                    Module.AxisOut.Bit_Base[AxisNum].OutBit[2] = false;
                    Module.AxisOut.Bit_Base[AxisNum].OutBit[1] = true;
                    WriteOut();
                }
            }
        }

        /// <summary>
        /// 置为绝对运动模式
        /// </summary>
        public unsafe bool AbsPositionMode
        {
            // Same as RelPositionMode but with bit 1 cleared, so absolute mode means bits 1 and 2
            // are both false.
            set
            {
                if (value)
                {
                    Module.AxisOut.Bit_Base[AxisNum].OutBit[2] = false;
                    Module.AxisOut.Bit_Base[AxisNum].OutBit[1] = false;
                    WriteOut();
                }
            }
        }

        /// <summary>
        /// 置为速度模式
        /// </summary>
        public unsafe bool VelocityMode
        {
            set
            {
                // Unlike the two position modes, this writes only on a change and also accepts
                // false; bit 1 is left as it was.
                if (Module.AxisOut.Bit_Base[AxisNum].OutBit[2] != value)
                {
                    Module.AxisOut.Bit_Base[AxisNum].OutBit[2] = value;
                    WriteOut();
                }
            }
        }

        /// <summary>
        /// 运动方向
        /// </summary>
        public unsafe YKE_DIRECTION RunDirection
        {
            get
            {
                // Bit 0 set means positive and clear means negative, so every state reads as one
                // of the two directions.
                if (Module.AxisOut.Bit_Base[AxisNum].OutBit[0]) return YKE_DIRECTION.POSITIVE;
                else return YKE_DIRECTION.NEGATIVE;
            }

            set
            {
                // Values other than NEGATIVE and POSITIVE match no case and write nothing.
                if (RunDirection != value)
                {
                    switch (value)
                    {
                        case YKE_DIRECTION.NEGATIVE:
                            Module.AxisOut.Bit_Base[AxisNum].OutBit[0] = false;
                            WriteOut();
                            break;

                        case YKE_DIRECTION.POSITIVE:
                            Module.AxisOut.Bit_Base[AxisNum].OutBit[0] = true;
                            WriteOut();
                            break;
                    }
                }

            }
        }        

        /// <summary>
        /// 是否已回原点
        /// </summary>
        public bool IsHomed => IsHomed1_;


        /// <summary>
        /// 加减速时间
        /// </summary>
        public unsafe ushort Acc
        {
            get => Module.AxisOut.Bit_Base[AxisNum].AccelerationTime;

            set
            {
                // Zero is rejected, so this setter can never send a time of 0. The new value is
                // stored in AxisOut first, and WriteAcc then copies it out.
                if (value > 0 && Acc != value)
                { 
                     Module.AxisOut.Bit_Base[AxisNum].AccelerationTime = value; 
                    WriteAcc(); 
                }
            }
        }

        internal unsafe void WriteAcc()
        {
            ushort[] Acc =
            {
                Module.AxisOut.Bit_Base[AxisNum].AccelerationTime
            };

            // Each axis occupies six consecutive PDO entries after OutGIndex, and acceleration
            // sits at offset 2. With OutGIndex 10 and AxisNum 1, the entry is 10 + 6 + 2 = 18.
            // Only this one word is written, and the result code is passed to PLC.ErrProcess.
            YKE_RESULT_CODE Code = ProCon.YKM_WritePDOIndex(0, 0, uIndex, (uint)(OutGIndex + AxisNum * 6 + 2), Acc, (uint)Acc.Length);
            PLC.ErrProcess("YKM_WritePDOIndex", Code);
        }


        /// <summary>
        /// 减速时间
        /// </summary>
        public unsafe ushort Dec
        {
            get => Module.AxisOut.Bit_Base[AxisNum].DecelerationTime;

            set
            {
                if (value > 0 && Dec != value)
                { 
                    Module.AxisOut.Bit_Base[AxisNum].DecelerationTime = value;
                    WriteDec();
                }
            }
        }

        internal unsafe void WriteDec()
        {
            ushort[] Dec =
            {
                Module.AxisOut.Bit_Base[AxisNum].DecelerationTime
            };

            // Deceleration sits one entry after acceleration, at OutGIndex + AxisNum × 6 + 3; that
            // is 19 for OutGIndex 10 and axis 1.
            YKE_RESULT_CODE Code = ProCon.YKM_WritePDOIndex(0, 0, uIndex, (uint)(OutGIndex + AxisNum * 6 + 3), Dec, (uint)Dec.Length);
            PLC.ErrProcess("YKM_WritePDOIndex", Code);
        }

        /// <summary>
        /// 运行速度
        /// </summary>
        public unsafe void SetRunVelocity(double value)
        {
            // Zero and negative speeds are ignored. The comparison is done in pulses, so a new
            // speed that rounds to the current pulse rate causes no write.
            if (value > 0 && Module.AxisOut.Bit_Base[AxisNum].RunVelocity != To_Para(value))
            {
                Module.AxisOut.Bit_Base[AxisNum].RunVelocity = To_Para(value);
                WriteVel();
            }

        }

        /// <summary>
        /// 零点设定
        /// </summary>
        public unsafe void SetZero()
        {
            // Accepted only while Status is None. Bit 3 then stays set until Ex sees Position
            // reach exactly 0, or until the first of its PLC.T slots gives Out.
            if (Status == P04A.PulseStatus.None)
            {
                Module.AxisOut.Bit_Base[AxisNum].OutBit[3] = true;
                WriteOut();
            }
        }

        /// <summary>
        /// 定制定位目标位置
        /// </summary>
        public unsafe double TargetPosition
        {
            get => To_Unit(Module.AxisOut.Bit_Base[AxisNum].RunPosition);

            set
            {
                // The comparison is done after conversion, so a target that rounds to the stored
                // pulse count causes no WritePos.
                if (Module.AxisOut.Bit_Base[AxisNum].RunPosition != To_Pls(value))
                {
                    Module.AxisOut.Bit_Base[AxisNum].RunPosition = To_Pls(value);
                    WritePos();
                }
            }
        }

        /// <summary>
        /// 忙
        /// </summary>
        public unsafe bool Busy
        {
            // Busy_ covers the gap between a homing start and Status leaving None, so callers see
            // the axis as busy from the moment Homeing is set.
            get => Status != P04A.PulseStatus.None || Busy_;

            set
            {
                // Only false acts, and only while Status is not None. It drops the homing, zero
                // and bit 4 requests and raises stop bit 5, all in one WriteOut. While the axis is
                // idle this does nothing, so it cannot clear Busy_.
                if (!value && Status != P04A.PulseStatus.None)
                {
                    Module.AxisOut.Bit_Base[AxisNum].OutBit[6] = false;
                    Module.AxisOut.Bit_Base[AxisNum].OutBit[3] = false;
                    Module.AxisOut.Bit_Base[AxisNum].OutBit[4] = false;
                    Module.AxisOut.Bit_Base[AxisNum].OutBit[5] = true;
                    WriteOut();
                }
            }
        }

    }

    //  Dot
    partial class XB_Axis
    {
        public unsafe void DotRunReset()
        {
            for (int i = 0; i < DotCount; i++) DotRun[i] = false;
        }

        /// <summary>
        /// A dot counts as reached when the axis is within the PositionQE tolerance of it, not Busy
        /// (BusyEN defaults to true), and homed.
        /// </summary>
        public unsafe bool DotFlag(int Num)
        {
            return PositionQE(DotPosition[Num]) && IsHomed;
        }

        /// <summary>
        /// Range is the full width of a window centred on the dot: dot 100 with Range 0.2 accepts
        /// 99.9 to 100.1. Busy is not checked here.
        /// </summary>
        public unsafe bool DotFlag(int Num, double Range)
        {
            return (Position >= DotPosition[Num] - Range / 2 && Position <= DotPosition[Num] + Range / 2) && IsHomed;
        }

        public bool PositionQE(double Position, bool BusyEN = true)
        {
            // The tolerance is TurnDistance / Subdivide. With BusyEN false the Busy test is
            // skipped, so a moving axis can still match.
            return Math.Abs(this.Position - Position) <= TurnDistance / Subdivide && (!Busy || !BusyEN);
        }

        public bool DecQE(double P1, double P2)
        {
            // Uses the same tolerance as PositionQE but applies it to two given values without
            // looking at the axis.
            return Math.Abs(P1 - P2) <= TurnDistance / Subdivide;
        }

        public unsafe bool Dot_GE(int Num, double Offset = 0)
        {
            // True when the axis is at or past the dot plus Offset, where "at" uses the PositionQE
            // tolerance. That path also needs !Busy, so a moving axis that is within tolerance but
            // not yet past the dot reads false.
            return (PositionQE(DotPosition[Num] + Offset) || Position > DotPosition[Num] + Offset) && IsHomed;
        }

        public unsafe bool Dot_GT(int Num, double Offset = 0)
        {
            // Strict comparison, with no tolerance and no Busy test; Dot_LT works the same way.
            return Position > DotPosition[Num] + Offset && IsHomed;
        }

        public unsafe bool Dot_LE(int Num, double Offset = 0)
        {
            // Mirror of Dot_GE on the low side.
            return (PositionQE(DotPosition[Num] + Offset) || Position < DotPosition[Num] + Offset) && IsHomed;
        }

        public unsafe bool Dot_LT(int Num, double Offset = 0)
        {
            return (Position < DotPosition[Num] + Offset && IsHomed);
        }
    }

    partial class XB_Axis
    {
        /// <summary>
        /// Set when homing starts. It is cleared when Status leaves None, when Homeing is set to
        /// false while bit 6 is set, or when the first PLC.T slot in Ex gives Out.
        /// </summary>
        internal bool Busy_;

        internal bool IsRunning;

        internal ulong _RunTime;
        public ulong RunTime => _RunTime;

        private ulong _BusyTickCount;
        internal ulong BusyTickCount
        {
            get => _BusyTickCount;

            set
            {
                _BusyTickCount = value;
                // Assigning a tick count also marks the axis as running.
                IsRunning = true;
            }
        }

        /// <summary>
        /// Backs IsHomed. Ex sets it when homing completes, and a new homing start clears it.
        /// </summary>
        private bool IsHomed1_;


        /// <summary>
        /// PLC 逻辑
        /// </summary>
        internal unsafe void Ex()
        {
            // Ex works with the three PLC.T slots starting at InternalTimAddr. Tim_Internal is set
            // for the body of Ex and cleared at the end, where InternalTimAddr moves on by three
            // so the next call uses the next three slots.
            PLC.Tim_Internal = true;

            //  处理限制传感器
            if (Jog_P && Busy && LimitSwitchPos)
            {
                // Jogging while the limit switch in the same direction is active drops the jog
                // flag. Through Busy = false it also raises the stop bit if the module still
                // reports motion.
                Jog_P = false;
                Busy = false;
            }
            if (Jog_N && Busy && LimitSwitchNeg)
            {
                Jog_N = false;
                Busy = false;
            }

            //  轴运动已启动
            if (Status != P04A.PulseStatus.None)
            {
                // Once Status is not None, bit 4 is cleared and Busy_ is released, because Busy
                // now stays true through Status alone.
                if (Module.AxisOut.Bit_Base[AxisNum].OutBit[4])
                {
                    Module.AxisOut.Bit_Base[AxisNum].OutBit[4] = false;
                    WriteOut();
                }

                Busy_ = false;
            }

            //  停止指令复位
            if (Status == P04A.PulseStatus.None)
            {
                // Stop bit 5 is held while the module reports motion and cleared once Status is
                // None.
                if (Module.AxisOut.Bit_Base[AxisNum].OutBit[5])
                {
                    Module.AxisOut.Bit_Base[AxisNum].OutBit[5] = false;
                    WriteOut();
                }
            }

            //  自动置0
            if (Position == 0)
            {
                // Zero request bit 3 is dropped only when Position equals 0 exactly. Any small
                // leftover offset leaves the bit to the PLC.T check below.
                if (Module.AxisOut.Bit_Base[AxisNum].OutBit[3])
                {
                    Module.AxisOut.Bit_Base[AxisNum].OutBit[3] = false;
                    WriteOut();
                }
            }
            

            // While bit 4 or bit 3 stays set with Status None, this slot is passed true with 300.
            // When its Out is true, both bits and Busy_ are cleared, so a request the module never
            // acts on cannot hold Busy.
            PLC.T[PLC.InternalTimAddr].Tim((Module.AxisOut.Bit_Base[AxisNum].OutBit[4] || Module.AxisOut.Bit_Base[AxisNum].OutBit[3]) && Status == P04A.PulseStatus.None, 300);
            if (PLC.T[PLC.InternalTimAddr].Out)
            {
                Module.AxisOut.Bit_Base[AxisNum].OutBit[4] = false;
                Module.AxisOut.Bit_Base[AxisNum].OutBit[3] = false;
                Busy_ = false;
                WriteOut();
            }

            // Same pattern for stop bit 5 while Status is not None: once the slot's Out is true,
            // the bit is dropped.
            PLC.T[PLC.InternalTimAddr + 1].Tim(Module.AxisOut.Bit_Base[AxisNum].OutBit[5] && Status != P04A.PulseStatus.None, 300);
            if (PLC.T[PLC.InternalTimAddr + 1].Out)
            {
                Module.AxisOut.Bit_Base[AxisNum].OutBit[5] = false;
                WriteOut();
            }

            //  原点超时
            PLC.T[PLC.InternalTimAddr + 2].Tim(Module.AxisOut.Bit_Base[AxisNum].OutBit[6] && Status != P04A.PulseStatus.None, 1200);
            // Dropping bit 6 here also stops the LocationArrival check below from completing
            // homing, because that check needs bit 6.
            if (PLC.T[PLC.InternalTimAddr + 2].Out)
            {
                Module.AxisOut.Bit_Base[AxisNum].OutBit[6] = false;
                WriteOut();
            }


            // An emergency stop, an alarm or loss of enable drops all dot requests and cancels
            // homing; Homeing = false writes only if bit 6 is set.
            if (YK_Controler.Card.EMG || ALM || !PowerOn)
            {
                DotRunReset();
                Homeing = false;
            }


            //  原回点逻辑
            if (PLC.DF(IsHomed_))
            {
                // With a non-zero HomeOffset, the axis first moves relatively by HomeOffset at
                // HomeVelHigh with bit 6 still set, and the LocationArrival block finishes homing
                // afterwards. With offset 0, zero is set and homing is marked done at once.
                if (HomeOffset != 0)
                {
                    P04A.PMove(this, HomeVelHigh, HomeOffset, Acc, YK_Controler.Posi_Mode.相对);
                }
                else
                {
                    SetZero();
                    Module.AxisOut.Bit_Base[AxisNum].OutBit[6] = false;
                    WriteOut();
                    IsHomed1_ = true;
                }
            }

            //  原点脉冲轴处理
            if (PLC.DF(LocationArrival && Module.AxisOut.Bit_Base[AxisNum].OutBit[6] && !Busy))
            {
                // Finishes a homing that ended with the offset move. Arrival while bit 6 is set
                // and the axis is not Busy sets zero, clears bit 6 and marks the axis homed.
                SetZero();
                Module.AxisOut.Bit_Base[AxisNum].OutBit[6] = false;
                WriteOut();
                IsHomed1_ = true;
            }


            //  到位信号
            for (int i = 0; i <= 31; i++)
            {
                // Once any requested dot is reached, every DotRun flag is cleared, not only that
                // one.
                if (DotRun[i])
                {
                    if (DotFlag(i)) DotRunReset();
                }
            }

            PLC.Tim_Internal = false;
            PLC.InternalTimAddr += 3;
        }
    }
}

/*
 * Wraps one pulse axis of an AxisModule. Parameters come from record Num of the module's
 * AxisParameter table, picked per axis by AxisNum; live state comes from the AxisIn input image
 * and commands go to the AxisOut output image. Setters change the output image and then push the
 * changed words to the card with YKM_WritePDOIndex, and positions and speeds are converted between
 * user units and pulses through Subdivide and TurnDistance. Each RunCycle call acknowledges or
 * times out the Start, Stop, ResetPosition and Homeing bits, stops jogs at the limits, finishes
 * two-stage homing and clears the point table once a requested point is reached. Busy, IsHomed and
 * the Dot* checks depend on the state RunCycle keeps.
 */
using System;
using IxroNix.Data;
using IxroNix.Data.Main.BaseStructure;
using YKCat2;

namespace IxroNix.YKM
{
    public unsafe class XB_Axis
    {
        /// <summary>
        /// Size of each point table (DotRun, DotPosition, DotMaxVel); DotRunReset and the loop in
        /// RunCycle both walk exactly this many entries.
        /// </summary>
        public const int DotCount = 32;

        public Bit8_Base Bits;
        /// <summary>
        /// Selects this axis's slot in the per-axis parameter arrays and its AxisData, AxisIn and
        /// AxisOut records, while Num selects the AxisParameter record.
        /// </summary>
        public readonly int AxisNum;
        public readonly int Num;
        public readonly AxisModule Module;
        public DigitalOutput PowerOnY;
        public DigitalInput AlmX;
        public int ModuleNum { get { return Module.Num; } }
        public uint uIndex { get { return Module.uIndex; } }
        public uint InGIndex { get { return Module.InGIndex; } }
        public uint OutGIndex { get { return Module.OutGIndex; } }
        public uint MainIndex { get { return Module.MainIndex; } }

        public XB_Axis(int Num, int AxisNum, AxisModule Module)
        {
            this.Num = Num;
            this.AxisNum = AxisNum;
            this.Module = Module;
        }

        public void Init(DigitalOutput PowerOnY, DigitalInput AlmX)
        {
            this.PowerOnY = PowerOnY;
            this.AlmX = AlmX;
        }

        /// <summary>
        /// 电源
        /// </summary>
        public bool PowerOn
        {
            // With no power output assigned, the axis counts as powered and the setter does
            // nothing; otherwise the output is written only when its state changes.
            get { return PowerOnY != null ? PowerOnY.Out : true; }
            set { if (PowerOnY != null && PowerOnY.Out != value) PowerOnY.Out = value; }
        }
        /// <summary>
        /// 报警
        /// </summary>
        public bool ALM { get { return AlmX != null ? !AlmX.Input : false; } }

        /// <summary>
        /// Converts user units to pulses as value * Subdivide / TurnDistance, rounded; e.g.
        /// Subdivide 10000 and TurnDistance 5 turn 12.5 into 25000 pulses. The reverse pair divides
        /// by Subdivide without rounding, so a round trip can differ by up to half a pulse.
        /// </summary>
        private uint TargetPositionToUInt32(double value) { return (uint)Math.Round(value * Subdivide / TurnDistance); }
        private int TargetPositionToInt32(double value) { return (int)Math.Round(value * Subdivide / TurnDistance); }
        private double UInt32ToTargetPosition(uint value) { return value * TurnDistance / Subdivide; }
        private double Int32ToTargetPosition(int value) { return value * TurnDistance / Subdivide; }

        public string Name
        {
            get { return Module.AxisParameter.Bit_Base[Num].Name; }
            set { if (Name != value) Module.AxisParameter.Bit_Base[Num].Name = value; }
        }
        public ulong Unit
        {
            get { return Module.AxisParameter.Bit_Base[Num].Unit; }
            set { if (Module.AxisParameter.Bit_Base[Num].Unit != value) Module.AxisParameter.Bit_Base[Num].Unit = value; }
        }
        /// <summary>
        /// 细分数、转动距离、最大速度、JOG速度：第 Num 条参数记录中按 AxisNum 取 4 轴数组的一项
        /// </summary>
        public uint Subdivide
        {
            get { return Module.AxisParameter.Bit_Base[Num].Subdivide[AxisNum]; }
            set { if (Subdivide != value) Module.AxisParameter.Bit_Base[Num].Subdivide[AxisNum] = value; }
        }
        public double TurnDistance
        {
            get { return Module.AxisParameter.Bit_Base[Num].TurnDistance[AxisNum]; }
            set { if (TurnDistance != value) Module.AxisParameter.Bit_Base[Num].TurnDistance[AxisNum] = value; }
        }
        public double MaxVelocity
        {
            get { return Module.AxisParameter.Bit_Base[Num].MaxVelocity[AxisNum]; }
            set { if (MaxVelocity != value) Module.AxisParameter.Bit_Base[Num].MaxVelocity[AxisNum] = value; }
        }
        public double Jog_Fast
        {
            get { return Module.AxisParameter.Bit_Base[Num].Jog_Fast[AxisNum]; }
            set { if (Jog_Fast != value) Module.AxisParameter.Bit_Base[Num].Jog_Fast[AxisNum] = value; }
        }
        public double Jog_Slow
        {
            get { return Module.AxisParameter.Bit_Base[Num].Jog_Slow[AxisNum]; }
            set { if (Jog_Slow != value) Module.AxisParameter.Bit_Base[Num].Jog_Slow[AxisNum] = value; }
        }

        /// <summary>
        /// 模块参数（SDO，主索引 MainIndex）：子索引排列同 AxisParameter[26]，PulseMode、StopTime
        /// 为模块共用的 0、1，其余每轴 6 个（StartSpeed..Scaling）从 2 + AxisNum * 6 起。
        /// 读不到有效值时为 0。
        /// </summary>
        public uint GetAxisPara(AxisModule.AxisPara Para)
        {
            // Module-wide parameters use the enum value directly as the sub-index; per-axis ones
            // count from StartSpeed. E.g. AxisNum 1 and the third entry after StartSpeed give 2 +
            // 6 + 3 = 11.
            uint subIndex = Para <= AxisModule.AxisPara.StopTime ? (uint)Para : (uint)(2 + AxisNum * 6 + (Para - AxisModule.AxisPara.StartSpeed));
            uint value;
            // ReadSdo runs on every call, so each read-only property below reads the module again
            // each time it is read.
            Module.ReadSdo(uIndex, MainIndex, subIndex, out value);
            return value;
        }

        #region ro属性
        /// <summary>
        /// 脉冲模式设定
        /// </summary>
        public AxisModule.PulseMode PulseMode { get { return (AxisModule.PulseMode)GetAxisPara(AxisModule.AxisPara.PulseMode); } }
        /// <summary>
        /// 到终点检出延时
        /// </summary>
        public uint StopTime { get { return GetAxisPara(AxisModule.AxisPara.StopTime); } }
        /// <summary>
        /// 搜索原点High速度
        /// </summary>
        public double HomeVelHigh { get { return UInt32ToTargetPosition(GetAxisPara(AxisModule.AxisPara.HomeVelHigh)); } }
        /// <summary>
        /// 搜索原点Low速度
        /// </summary>
        public double HomeVelLow { get { return UInt32ToTargetPosition(GetAxisPara(AxisModule.AxisPara.HomeVelLow)); } }
        /// <summary>
        /// 搜索原点动作模式
        /// </summary>
        public AxisModule.HomeMode HomingMode { get { return (AxisModule.HomeMode)GetAxisPara(AxisModule.AxisPara.HomingMode); } }
        #endregion

        #region r/w属性
        /// <summary>
        /// 原点修正量
        /// </summary>
        public double HomeOffset
        {
            // Kept in AxisData record AxisNum. When the home input comes on, RunCycle turns a
            // non-zero offset into a relative move by this amount before zeroing the position.
            get { return Module.AxisData.Bit_Base[AxisNum].HomeOffset; }
            set { if (HomeOffset != value) Module.AxisData.Bit_Base[AxisNum].HomeOffset = value; }
        }

        /// <summary>
        /// Jog requests live in AxisData. RunCycle clears Jog_P together with Busy when the
        /// positive limit is hit while moving, and Jog_N likewise at the negative limit.
        /// </summary>
        public bool Jog_P { get { return Module.AxisData.Bit_Base[AxisNum].Jog_P; } set { if (Jog_P != value) Module.AxisData.Bit_Base[AxisNum].Jog_P = value; } }
        public bool Jog_N { get { return Module.AxisData.Bit_Base[AxisNum].Jog_N; } set { if (Jog_N != value) Module.AxisData.Bit_Base[AxisNum].Jog_N = value; } }
        #endregion

        #region IO输入/InBit
        /// <summary>
        /// 模块输入映像（AxisIn 唯一一条记录）中本轴的输入字，位号见 AxisModule.InputIndex
        /// </summary>
        private bool InBit(AxisModule.InputIndex Index) { return (Module.AxisIn.Bit_Base->InBit[AxisNum] & (1 << (int)Index)) != 0; }
        /// <summary>
        /// 脉冲状态：输入位 1、2
        /// </summary>
        public AxisModule.PulseStatus Status { get { return (AxisModule.PulseStatus)((Module.AxisIn.Bit_Base->InBit[AxisNum] >> (int)AxisModule.InputIndex.PulseStatusFlag1) & 3); } }
        public bool LimitSwitchPos { get { return InBit(AxisModule.InputIndex.PositiveLimit); } }
        public bool LimitSwitchNeg { get { return InBit(AxisModule.InputIndex.NegativeLimit); } }
        public bool LocationArrival { get { return InBit(AxisModule.InputIndex.LocationArrival); } }
        /// <summary>
        /// 模块回原完成（输入位 IsHomed）
        /// </summary>
        private bool GetHomingFlag() { return InBit(AxisModule.InputIndex.IsHomed); }
        /// <summary>
        /// 回原输出仍在时，模块已回原才可定位（原点偏移）
        /// </summary>
        internal bool CheckHoming() { return GetHomingFlag(); }
        /// <summary>
        /// 当前位置：PositionSpeed 每轴两项（位置、速度），位置为第 AxisNum * 2 项
        /// </summary>
        public double Position { get { return Int32ToTargetPosition(Module.AxisIn.Bit_Base->PositionSpeed[AxisNum * 2]); } }
        #endregion

        #region IO输出/OutBit
        /// <summary>
        /// There is no getter: the current request is the Homeing output bit, which RunCycle, Busy
        /// = false and the emergency path can also clear.
        /// </summary>
        public bool Homeing
        {
            set
            {
                // Any change writes bit 6; false cancels homing. On a start homed and startPending
                // are set first so Busy reads true before the card reports motion.
                if (value != Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.Homeing])
                {
                    if (value) homed = false;
                    startPending = value;
                    Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.Homeing] = value;
                    WriteOutBits();
                }
            }
        }
        /// <summary>
        /// Only true has an effect: it leaves velocity mode and sets relative targets, while false
        /// is ignored. Both bits are written even if they already held these values.
        /// </summary>
        public bool RelPositionMode
        {
            set
            {
                if (value)
                {
                    Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.VelocityMode] = false;
                    Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.RelativeMode] = true;
                    WriteOutBits();
                }
            }
        }
        /// <summary>
        /// Only true has an effect: it clears both the velocity and relative bits, so
        /// TargetPosition is taken as absolute.
        /// </summary>
        public bool AbsPositionMode
        {
            set
            {
                if (value)
                {
                    Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.VelocityMode] = false;
                    Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.RelativeMode] = false;
                    WriteOutBits();
                }
            }
        }
        /// <summary>
        /// Written only on change; the relative bit is not touched.
        /// </summary>
        public bool VelocityMode
        {
            set
            {
                if (Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.VelocityMode] != value)
                {
                    Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.VelocityMode] = value;
                    WriteOutBits();
                }
            }
        }
        public YKCat2.YKE_DIRECTION RunDirection
        {
            // A false direction bit reads as YKE_DIRECTION_INC and a true one as
            // YKE_DIRECTION_DEC. Any other enum value falls through the switch without a write.
            get { return Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.Direction] == false ? YKCat2.YKE_DIRECTION.YKE_DIRECTION_INC : YKCat2.YKE_DIRECTION.YKE_DIRECTION_DEC; }
            set
            {
                if (RunDirection != value)
                {
                    switch (value)
                    {
                        case YKCat2.YKE_DIRECTION.YKE_DIRECTION_INC:
                            Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.Direction] = false;
                            WriteOutBits();
                            break;
                        case YKCat2.YKE_DIRECTION.YKE_DIRECTION_DEC:
                            Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.Direction] = true;
                            WriteOutBits();
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Set only by RunCycle when homing completes and cleared when a new homing starts; every
        /// Dot* check requires it.
        /// </summary>
        public bool IsHomed { get { return homed; } }
        public ushort Acc
        {
            get { return Module.AxisOut.Bit_Base[AxisNum].AccelerationTime; }
            set
            {
                // Zero is ignored, and the PDO is written only when the value changes; Dec follows
                // the same rule.
                if (value > 0 && Acc != value)
                {
                    Module.AxisOut.Bit_Base[AxisNum].AccelerationTime = value;
                    WriteAccelerationTime();
                }
            }
        }
        public ushort Dec
        {
            get { return Module.AxisOut.Bit_Base[AxisNum].DecelerationTime; }
            set
            {
                if (value > 0 && Dec != value)
                {
                    Module.AxisOut.Bit_Base[AxisNum].DecelerationTime = value;
                    WriteDecelerationTime();
                }
            }
        }
        public void SetRunVelocity(double value)
        {
            // Non-positive speeds are ignored. The comparison is done in pulses, so a change that
            // rounds to the same pulse value writes nothing.
            if (value > 0 && Module.AxisOut.Bit_Base[AxisNum].RunVelocity != TargetPositionToUInt32(value))
            {
                Module.AxisOut.Bit_Base[AxisNum].RunVelocity = TargetPositionToUInt32(value);
                WriteRunVelocity();
            }
        }
        public void SetZero()
        {
            // Acts only while the card reports no motion. The ResetPosition bit stays set until
            // RunCycle sees Position read exactly 0 or its timeout clears it.
            if (Status == AxisModule.PulseStatus.None)
            {
                Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.ResetPosition] = true;
                WriteOutBits();
            }
        }
        public double TargetPosition
        {
            get { return Int32ToTargetPosition(Module.AxisOut.Bit_Base[AxisNum].RunPosition); }
            set
            {
                // Compared after conversion to pulses, so a target that rounds to the stored pulse
                // value is not rewritten. The Start bit is not set here.
                if (Module.AxisOut.Bit_Base[AxisNum].RunPosition != TargetPositionToInt32(value))
                {
                    Module.AxisOut.Bit_Base[AxisNum].RunPosition = TargetPositionToInt32(value);
                    WriteRunPosition();
                }
            }
        }
        public bool Busy
        {
            // startPending bridges the gap until RunCycle sees the card report motion or the start
            // times out, so a freshly issued homing already reads as busy.
            get { return Status != AxisModule.PulseStatus.None || startPending; }
            set
            {
                // Only false while moving has an effect: it drops Homeing, ResetPosition and Start
                // and raises Stop in a single write. RunCycle clears Stop once the card reports
                // idle.
                if (value == false && Status != AxisModule.PulseStatus.None)
                {
                    Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.Homeing] = false;
                    Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.ResetPosition] = false;
                    Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.Start] = false;
                    Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.Stop] = true;
                    WriteOutBits();
                }
            }
        }
        internal void WriteAccelerationTime()
        {
            // Acceleration time goes to word 2 of the axis's 6-word block and deceleration time to
            // word 3. Each write result is passed to PLC.ErrProcess.
            ushort[] Data = new ushort[] { Module.AxisOut.Bit_Base[AxisNum].AccelerationTime };
            YKE_RESULT_CODE Result;
            unsafe { Result = ProCon.YKM_WritePDOIndex(0, YKE_NODE.YKE_NODE_0, uIndex, (uint)(OutGIndex + AxisNum * 6 + 2), Data, (uint)Data.Length); }
            PLC.ErrProcess(Messages.ErrorMessages.GetMessage(594), Result, true);
        }
        internal void WriteDecelerationTime()
        {
            ushort[] Data = new ushort[] { Module.AxisOut.Bit_Base[AxisNum].DecelerationTime };
            YKE_RESULT_CODE Result;
            unsafe { Result = ProCon.YKM_WritePDOIndex(0, YKE_NODE.YKE_NODE_0, uIndex, (uint)(OutGIndex + AxisNum * 6 + 3), Data, (uint)Data.Length); }
            PLC.ErrProcess(Messages.ErrorMessages.GetMessage(594), Result, true);
        }
        internal void WriteOutBits()
        {
            ushort[] Data = new ushort[] { Module.AxisOut.Bit_Base[AxisNum].OutBit.Byte[0] };
            YKE_RESULT_CODE Result;
            // The output bits are word 0 of the axis's 6-word block (word 1 is unused).
            unsafe { Result = ProCon.YKM_WritePDOIndex(0, YKE_NODE.YKE_NODE_0, uIndex, (uint)(OutGIndex + AxisNum * 6 + 0), Data, (uint)Data.Length); }
            PLC.ErrProcess(Messages.ErrorMessages.GetMessage(594), Result, true);
        }
        internal void WriteRunVelocity()
        {
            ushort[] Data = AxisModule.G_ArrayCopy<uint, ushort>(new uint[] { Module.AxisOut.Bit_Base[AxisNum].RunVelocity });
            YKE_RESULT_CODE Result;
            // The run velocity is entry 4 of the axis's block, two words, low word first.
            unsafe { Result = ProCon.YKM_WritePDOIndex(0, YKE_NODE.YKE_NODE_0, uIndex, (uint)(OutGIndex + AxisNum * 6 + 4), Data, (uint)Data.Length); }
            PLC.ErrProcess(Messages.ErrorMessages.GetMessage(594), Result, true);
        }
        internal void WriteRunPosition()
        {
            ushort[] Data = AxisModule.G_ArrayCopy<int, ushort>(new int[] { Module.AxisOut.Bit_Base[AxisNum].RunPosition });
            YKE_RESULT_CODE Result;
            // The run position is entry 5 of the axis's block, two words, low word first.
            unsafe { Result = ProCon.YKM_WritePDOIndex(0, YKE_NODE.YKE_NODE_0, uIndex, (uint)(OutGIndex + AxisNum * 6 + 5), Data, (uint)Data.Length); }
            PLC.ErrProcess(Messages.ErrorMessages.GetMessage(594), Result, true);
        }
        /// <summary>
        /// 启动位已置：把输出位写给模块
        /// </summary>
        internal void MarkStarted() { WriteOutBits(); }
        #endregion

        #region 原点复归
        /// <summary>
        /// Set only at homing completion in RunCycle and cleared by a homing start; read through
        /// IsHomed.
        /// </summary>
        private bool homed;
        /// <summary>
        /// The Homeing setter sets this to the requested value. RunCycle clears it once motion is
        /// seen or the start times out, and being internal it can also be set from elsewhere in the
        /// assembly.
        /// </summary>
        internal bool startPending;
        #endregion

        #region IO批量运动定位
        /// <summary>
        /// 点位表：AxisData 第 AxisNum 条记录
        /// </summary>
        public bool* DotRun { get { return Module.AxisData.Bit_Base[AxisNum].DotRun; } }
        public double* DotPosition { get { return Module.AxisData.Bit_Base[AxisNum].DotPosition; } }
        public double* DotMaxVel { get { return Module.AxisData.Bit_Base[AxisNum].DotMaxVel; } }
        /// <summary>
        /// Clears all DotCount requests. RunCycle calls it on EMG, alarm or power loss, and when
        /// any requested point is reached.
        /// </summary>
        public void DotRunReset()
        { for (int i = 0; i < DotCount; i++)DotRun[i] = false; }
        /// <summary>
        /// True when the axis is within one pulse distance (TurnDistance / Subdivide) of the point,
        /// not busy and homed; e.g. TurnDistance 5 and Subdivide 10000 give a 0.0005 window.
        /// </summary>
        public bool DotFlag(int Num) { return PositionQE(DotPosition[Num]) && IsHomed; }
        /// <summary>
        /// Uses a window of width Range centred on the point, e.g. Range 1 accepts ±0.5. Unlike the
        /// overload above, it ignores Busy.
        /// </summary>
        public bool DotFlag(int Num, double Range) { return (Position >= DotPosition[Num] - Range / 2 && Position <= DotPosition[Num] + Range / 2) && IsHomed; }
        /// <summary>
        /// With BusyEN false the not-busy requirement is dropped, leaving only the one-pulse
        /// distance test.
        /// </summary>
        public bool PositionQE(double Position, bool BusyEN = true)
        {
            return Math.Abs(this.Position - Position) <= TurnDistance / Subdivide && (!Busy || !BusyEN);
        }
        /// <summary>
        /// Applies the same one-pulse tolerance to two arbitrary positions.
        /// </summary>
        public bool DecQE(double P1, double P2)
        {
            return Math.Abs(P1 - P2) <= TurnDistance / Subdivide;
        }

        /// <summary>
        /// GE and LE accept the point itself within one pulse only when the axis is idle, because
        /// they go through PositionQE, but they accept any position strictly beyond it even while
        /// moving. GT and LT have no tolerance, and all four require IsHomed.
        /// </summary>
        public bool Dot_GE(int Num, double Offset = 0) { return (PositionQE(DotPosition[Num] + Offset) || Position > DotPosition[Num] + Offset) && IsHomed; }
        public bool Dot_GT(int Num, double Offset = 0) { return Position > DotPosition[Num] + Offset && IsHomed; }
        public bool Dot_LE(int Num, double Offset = 0) { return (PositionQE(DotPosition[Num] + Offset) || Position < DotPosition[Num] + Offset) && IsHomed; }
        public bool Dot_LT(int Num, double Offset = 0) { return Position < DotPosition[Num] + Offset && IsHomed; }
        #endregion

        #region 运行时间检测
        /// <summary>
        /// 运行时间
        /// </summary>
        public ulong RunTime { get { return runTime; } }

        private ulong runCounter;
        internal bool timingActive;

        internal ulong GetRunCounter()
        {
            return runCounter;
        }

        /// <summary>
        /// Stores the counter and sets timingActive; GetRunCounter returns the stored value
        /// unchanged.
        /// </summary>
        internal void SetRunCounter(ulong value)
        {
            runCounter = value;
            timingActive = true;
        }
        internal ulong runTime;
        #endregion

        internal void RunCycle()
        {
            // PLC.Tim_Internal is held true for the whole call and reset at the end. The three
            // PLC.T entries starting at InternalTimAddr belong to this call, and the address
            // advances by three at the end so the next RunCycle call uses the following three.
            PLC.Tim_Internal = true;
            // A jog that runs into its active limit switch is ended by clearing the jog request
            // and stopping through Busy = false.
            if (Jog_P && Busy && LimitSwitchPos) { Jog_P = false; Busy = false; }
            if (Jog_N && Busy && LimitSwitchNeg) { Jog_N = false; Busy = false; }
            // Once the card reports motion, the start bit 4 is acknowledged and the start is no
            // longer pending.
            if (Status != AxisModule.PulseStatus.None)
            {
                if (Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.Start]) { Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.Start] = false; WriteOutBits(); }
                startPending = false;
            }
            // Stop is dropped as soon as the card reports idle, and ResetPosition as soon as
            // Position reads exactly 0.
            if (Status == AxisModule.PulseStatus.None && Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.Stop]) { Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.Stop] = false; WriteOutBits(); }
            if (Position == 0 && Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.ResetPosition]) { Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.ResetPosition] = false; WriteOutBits(); }
            // The first entry gets a condition that is true while Start or ResetPosition is still
            // set but the card shows no motion, with 300. When its Out is set, both bits and
            // startPending are cleared, so a start the card never acts on does not leave Busy
            // true.
            PLC.T[PLC.InternalTimAddr].Tim((Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.Start] || Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.ResetPosition]) && Status == AxisModule.PulseStatus.None, 300);
            if (PLC.T[PLC.InternalTimAddr].Out) { Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.Start] = false; Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.ResetPosition] = false; startPending = false; WriteOutBits(); }
            // The second entry watches Stop still set while the card moves, with 300, and then
            // drops Stop. The third watches Homeing set while moving, with 1200, and then drops
            // Homeing.
            PLC.T[PLC.InternalTimAddr + 1].Tim(Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.Stop] && Status != AxisModule.PulseStatus.None, 300);
            if (PLC.T[PLC.InternalTimAddr + 1].Out) { Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.Stop] = false; WriteOutBits(); }
            PLC.T[PLC.InternalTimAddr + 2].Tim(Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.Homeing] && Status != AxisModule.PulseStatus.None, 1200);
            if (PLC.T[PLC.InternalTimAddr + 2].Out) { Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.Homeing] = false; WriteOutBits(); }

            // Emergency stop, alarm or lost power cancels every point request and any homing
            // request.
            if (YK_Controler.Card.EMG || ALM || !PowerOn)//EMG/报警/电源异常
            { DotRunReset(); Homeing = false; }

            #region 原点双速处理
            // When PLC.DF of the module's homed input returns true, a non-zero HomeOffset starts a
            // relative move by that offset at HomeVelHigh, with the Homeing bit still set. With no
            // offset, the axis is zeroed and marked homed at once.
            if (PLC.DF(GetHomingFlag()))
            {
                if (HomeOffset != 0) AxisModule.PMove(this, HomeVelHigh, HomeOffset, Acc, YK_Controler.Posi_Mode.相对);
                else { SetZero(); Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.Homeing] = false; WriteOutBits(); homed = true; }
            }
            // Completes the offset case: arrival with Homeing still set and the axis idle zeroes
            // the position, drops Homeing and sets homed. SetZero sets its bit only when the card
            // shows no motion.
            if (PLC.DF(LocationArrival && Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.Homeing] && !Busy))//启动Offset的部分
            { SetZero(); Module.AxisOut.Bit_Base[AxisNum].OutBit[(int)AxisModule.OutputIndex.Homeing] = false; WriteOutBits(); homed = true; }
            #endregion
            #region 批量运动定位
            // Reaching any requested point (through DotFlag, so idle and homed) clears the whole
            // table, not only that entry.
            for (int i = 0; i < DotCount; i++)
            {
                if (DotRun[i])
                    if (DotFlag(i))
                        DotRunReset();
            }
            #endregion
            PLC.Tim_Internal = false;
            PLC.InternalTimAddr += 3;
        }
    }
}

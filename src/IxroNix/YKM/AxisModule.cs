using System;
using System.Collections.Generic;
using IxroNix.Data;
using YKCat2;
using IxroNix.Data.Main;
using static IxroNix.Data.PLC;
using static IxroNix.Data.StopWatch;
using static IxroNix.YKM.YK_Controler;

namespace IxroNix.YKM
{
    /// <summary>
    /// Marked unsafe because the packed records use fixed buffers, and OnInputWork and the Name
    /// property work through raw pointers.
    /// </summary>
    public unsafe class AxisModule
    {
        /// <summary>
        /// 轴状态信号
        /// </summary>
        public enum InputIndex { PulseDirection, PulseStatusFlag1, PulseStatusFlag2, Homing, PositionMode, VelocityMode, IsHomed, LocationArrival, VelocityArrival, PositiveLimit, NegativeLimit, HomeSignal, StopSignal, Reserved0, Reserved1, Reserved2 };
        /// <summary>
        /// 轴输出信号
        /// </summary>
        public enum OutputIndex { Direction, RelativeMode, VelocityMode, ResetPosition, Start, Stop, Homeing }
        /// <summary>
        /// 脉冲模式选择（Pa0.0）
        /// </summary>
        public enum PulseMode : uint { PulDir, CW_CCW }
        /// <summary>
        /// 原点模式（Pa3）
        /// </summary>
        public enum HomeMode : uint { Fwd_HS, Rev_HS, Fwd_LS, Rev_LS }
        /// <summary>
        /// 逻辑选择（Pa6.0）
        /// </summary>
        public enum InputLogic : uint { LimitNo_BrakeNo, LimitNo_BrakeNC, LimitNC_BrakeNo, LimitNC_BrakeNC }
        /// <summary>
        /// 脉冲状态
        /// </summary>
        public enum PulseStatus { None, Acc, Dec, Uniform }
        /// <summary>
        /// 轴参数
        /// </summary>
        public enum AxisPara { PulseMode, StopTime, StartSpeed, HomingMode, HomeVelHigh, HomeVelLow, InputLogic, Scaling }

        /// <summary>
        /// Reads one parameter of slave uIndex as a request followed by polling. YKM_ReadSDOCmd
        /// queues the read and returns a handle, and YKM_ReadSDOStatus is then polled with that
        /// handle until the reply is flagged valid. It returns true with the reply data, or false
        /// with value 0 after 1000 polls with a 1 ms sleep between them, so a missing reply blocks
        /// the caller for about a second or longer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool ReadSdo(uint uIndex, uint mainIndex, uint subIndex, out uint value)
        {
            YKE_RESULT_CODE result;

            // Filled by the command call; it is the only link between the request and the status
            // polls that follow.
            uint sdoHandle = 0;

            result = ProCon.YKM_ReadSDOCmd(0, YKE_NODE.YK_NODE_SLAVE, uIndex, mainIndex, subIndex, 4, ref sdoHandle);
            PLC.ErrProcess("MZrNcON46tYMQrePYlFNIloOromvBjbGjUJnygqfSAk0asSnsSmfRdKIsBFgmgcw", result);
            // Set before polling so the out parameter already holds 0 if the loop runs out without
            // a valid reply.
            value = 0;
            // 轮询读到值或超时
            for (int i = 0; i < 1000; i++)
            {
                YKS_SdoStatus status = default(YKS_SdoStatus);
                result = ProCon.YKM_ReadSDOStatus(0, YKE_NODE.YK_NODE_SLAVE, sdoHandle, ref status);
                PLC.ErrProcess("aQLXig4qyFIQQ7iMtgdIz5JzF5xssXiG37n20d0Qbt9mR0eZYR9uAxw0Xd2p", result);
                // Only a reply flagged valid ends the loop early; any other status falls through
                // to the sleep and the next poll.
                if (status.valid == YKE_BOOL.YKE_BOOL_TRUE)
                {
                    value = status.data;
                    return true;
                }
                // One millisecond between polls; with 1000 iterations this puts the timeout at
                // roughly one second, more if the thread oversleeps.
                System.Threading.Thread.Sleep(1);
            }
            return false;
        }

        /// <summary>
        /// Queues a write of value to mainIndex:subIndex on slave uIndex and returns as soon as the
        /// command call has been made. Unlike ReadSdo it does not poll the status, so the returned
        /// handle is dropped and completion is not confirmed here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void WriteSdo(uint uIndex, uint mainIndex, uint subIndex, uint value)
        {
            YKE_RESULT_CODE result;

            uint sdoHandle = 0;

            result = ProCon.YKM_WriteSDOCmd(0, YKE_NODE.YK_NODE_SLAVE, uIndex, mainIndex, subIndex, 4, value, ref sdoHandle);
            PLC.ErrProcess("LYMHdIEai5kfYUqIMt153ET6giCmOwhb5piIgHgBCRPBeJVK8lzH9BDMBd8Q", result);
        }

        /// <summary>
        /// Per-axis operator data; the constructor allocates four of these records in one shared
        /// block. Sequential layout with Pack = 1 keeps the field offsets fixed with no padding, so
        /// every process mapping the block sees the same bytes.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
        public struct AxisStruct
        {
            public bool Jog_P;                     // 触摸屏正向点动
            public bool Jog_N;                     // 触摸屏负向点动
            public int TargetPosition;             // 目标位置
            public double HomeOffset;              // 原点偏移量
            /// <summary>
            /// There are thirty-two taught points per axis, so a point number passed as RunNum or
            /// AxisZ_WaitPos must lie in 0 to 31. DotMaxVel and DotRun use the same index.
            /// </summary>
            public unsafe fixed double DotPosition[32]; // 点位目标位置
            public unsafe fixed double DotMaxVel[32];   // 点位目标速度
            public unsafe fixed bool DotRun[32];        // 点位驱动信号
        }


        /// <summary>
        /// Per-axis output image, allocated four times per module and indexed by XB_Axis.AxisNum.
        /// The motion commands below set the OutBit entry at OutputIndex.Start and test the Start,
        /// Homeing and ResetPosition entries.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
        public struct AxisOutStruct
        {
            public IxroNix.Data.Main.BaseStructure.Bit8_Base OutBit; // PLC输出给驱动器的信号
            public ushort AccelerationTime;       // 加速时间
            public ushort DecelerationTime;       // 减速时间
            public uint RunVelocity;              // 运行速度
            public int RunPosition;               // 运动绝对、相对距离
        }

        /// <summary>
        /// Whole-module input image, allocated once per module. Its packed size is 4×2 + 4×2 + 8×4
        /// = 48 bytes, which is the amount OnInputWork reads and copies.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
        public struct AxissInStruct
        {

            /// <summary>
            /// InputIndex names 16 signals, as many as the bits of one short.
            /// </summary>
            public unsafe fixed short InBit[4];         // 驱动器输出给PLC的信号
            public unsafe fixed short Error[4];         // 驱动器错误状态
            public unsafe fixed int PositionSpeed[8];   // 位移距离、轴运行速度
        }

        /// <summary>
        /// 伺服电机故障代码
        /// </summary>
        public enum ErrorCode : short
        {
            /// <summary>
            /// Each code is a single bit, so one Error word can carry several faults at once; test
            /// them with a bitwise AND, not with equality. Example: 0x0011 means both
            /// StartupSpeed_LT_RunSpeed and RunSpeed_LT_200000.
            /// </summary>
            StartupSpeed_LT_RunSpeed = 0x01,
            StartupSpeed_LT_HomeVelHigh = 0x02,
            StartupSpeed_LT_HomeVelLow = 0x04,
            HomeVelLow_LT_HomeVelHigh = 0x08,
            RunSpeed_LT_200000 = 0x10,
            Position_LT_UpperLimit = 0x20,
            StartupSpeed_LT_200000 = 0x40,
            HomeVelHigh_LT_200000 = 0x80,
            HomeVelLow_LT_200000 = 0x0100,
            Acc_OutOfRange = 0x0200,
            Dec_OutOfRange = 0x0400,
            LimitSwitchPos = 0x1000,
            LimitSwitchNeg = 0x2000
        }

        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
        public struct AxisParameterStruct
        {
            public uint StartupSpeed;
            public uint HomingMode;
            public uint HomeVelHigh;
            public uint HomeVelLow;
            /// <summary>
            /// InputLogic has uint as its underlying type, so this field is four bytes like its
            /// neighbours and the packed record is 6 × 4 = 24 bytes.
            /// </summary>
            public InputLogic InputLogic;
            public uint Scaling;
        }

        /// <summary>
        /// Per-module parameter record. Its packed size is 400 bytes (104 + 32 + 32 + 16 + 32 + 32
        /// + 8 + 8 + 8 + 128), so changing any field's type, count or order shifts every later
        /// offset in the shared block.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
        public struct AxissParameterStruct
        {
            public unsafe fixed uint AxisParameter[26];      // 轴参数
            public unsafe fixed double Jog_Fast[4];          // JOG运动速度（快速）
            public unsafe fixed double Jog_Slow[4];          // JOG运动速度（慢速）

            public unsafe fixed uint Subdivide[4];           // 细分数
            public unsafe fixed double TurnDistance[4];      // 转动距离
            public unsafe fixed double MaxVelocity[4];       // 最大允许速度（JOG/点位）

            public unsafe fixed ushort Acc[4];
            public unsafe fixed ushort Dec[4];

            public ulong Unit;
            /// <summary>
            /// Holds Name: up to 127 bytes of UTF-8 text plus room for the terminating zero.
            /// </summary>
            internal unsafe fixed byte Reserved[128];

            /// <summary>
            /// 轴名称：存于 Reserved，UTF-8，以 0 结尾（最多 127 字节）
            /// </summary>
            public string Name
            {
                // Counts bytes up to the first zero but stops at 127, so a buffer without a
                // terminator still decodes to at most 127 bytes. Example: after setting "AB",
                // bytes 0 and 1 hold the text and byte 2 is zero, so n = 2.
                get
                {
                    // fixed yields a pointer to the inline buffer; the struct holds the bytes
                    // itself, so there is no separate array behind it.
                    fixed (byte* p = Reserved)
                    {
                        int n = 0;
                        while (n < 127 && p[n] != 0) n++;
                        return System.Text.Encoding.UTF8.GetString(p, n);
                    }
                }
                set
                {
                    // A null value is stored as an empty name, which writes only the terminator at
                    // byte 0.
                    byte[] b = System.Text.Encoding.UTF8.GetBytes(value ?? "");
                    // Long names are cut at 127 bytes so the terminator written at p[n] stays
                    // inside the 128-byte buffer.
                    int n = Math.Min(b.Length, 127);
                    fixed (byte* p = Reserved)
                    {
                        // Bytes after the terminator keep whatever they held before; the getter
                        // never reads past the first zero, so they do not show. Because this is a
                        // struct, setting Name on a copy changes only that copy.
                        for (int i = 0; i < n; i++) p[i] = b[i];
                        p[n] = 0;
                    }
                }
            }
        }


        /// <summary>
        /// Every module built in this process, in creation order. Num is read from Count before
        /// Add, so while modules are added only by the constructor, Module[k].Num equals k.
        /// </summary>
        public static List<AxisModule> Module = new List<AxisModule>();
        /// <summary>
        /// Global axis list shared by all modules. Each constructor appends four axes, so when axes
        /// are added only there, module k owns entries 4k to 4k+3 and each axis's global number
        /// equals its index.
        /// </summary>
        public static List<XB_Axis> Axis = new List<XB_Axis>();

        public PlcBase<AxisStruct> AxisData;
        /// <summary>
        /// Set from Module.Count, so it counts modules, not axes; it is also part of every
        /// shared-memory block name this module maps.
        /// </summary>
        public readonly int Num;                 // 轴序号
        public PlcBase<AxissInStruct> AxisIn;
        public PlcBase<AxisOutStruct> AxisOut;
        public PlcBase<AxissParameterStruct> AxisParameter;

        /// <summary>
        /// Slave index passed both to the SDO helpers and to the PDO read in OnInputWork.
        /// </summary>
        public readonly uint uIndex; // 配置参数用的
        public readonly uint InGIndex;// 配置参数用的
        public readonly uint OutGIndex;// 配置参数用的
        public readonly uint MainIndex;// 配置参数用的

        /// <summary>
        /// 脉冲轴模块（4 轴）：uIndex 从站号，InGIndex/OutGIndex 为 PDO 输入/输出起始索引，MainIndex 为
        /// 参数的 SDO 主索引。模块按建立次序编号；4 个 XB_Axis 的 Num 为 Axis 表中的全局序号，AxisNum 为 0~3。
        /// 主站把输入读取和各轴的 RunCycle 挂到扫描上。
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AxisModule(ShareMemoryType MemoryType, string ProcessName, bool IsMaster, uint uIndex, uint InGIndex, uint OutGIndex, uint MainIndex)
        {
            // Shared-memory names are built from Num, so a process attaches to the blocks of
            // whichever module it built k-th. Processes must build their modules in the same order
            // to agree on which hardware a block belongs to.
            Num = Module.Count;
            this.uIndex = uIndex;
            this.InGIndex = InGIndex;
            this.OutGIndex = OutGIndex;
            this.MainIndex = MainIndex;
            // The taught points and the parameters are kept, like the card's axis tables; the
            // parameter table has a record for every Num up to this module's last axis.
            AxisData = new PlcBase<AxisStruct>(MemoryType, ProcessName, "AxisModule" + Num + "_AxisData", 4, IsMaster, IsMaster);
            // One record is enough, since OnInputWork copies the whole module's input image into a
            // single AxissInStruct.
            AxisIn = new PlcBase<AxissInStruct>(MemoryType, ProcessName, "AxisModule" + Num + "_AxisIn", 1, IsMaster);
            // Four records, indexed by XB_Axis.AxisNum in Vmove and PMove.
            AxisOut = new PlcBase<AxisOutStruct>(MemoryType, ProcessName, "AxisModule" + Num + "_AxisOut", 4, IsMaster);
            // Axis.Count is read before this module's axes are appended. Example: for the second
            // module Axis.Count is 4, so the block gets 8 records, covering global numbers 0 to 7.
            AxisParameter = new PlcBase<AxissParameterStruct>(MemoryType, ProcessName, "AxisModule" + Num + "_AxisParameter", Axis.Count + 4, IsMaster, IsMaster);
            Module.Add(this);
            for (int i = 0; i < 4; i++)
            {
                Axis.Add(new XB_Axis(Axis.Count, i, this));
            }
            if (IsMaster)
            {
                // Scan handlers are attached only in the master process; a non-master instance
                // only maps the shared blocks and creates its axes.
                PLC.InputWork += OnInputWork;
                PLC.OutputWork += OnOutputWork;
            }
        }

        /// <summary>
        /// 每次扫描读入模块的输入映像（AxissInStruct 的 48 字节）
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void OnInputWork()
        {
            // sizeof(AxissInStruct) / 2 = 48 / 2 = 24 words, the size of the whole input image.
            ushort[] Data = new ushort[sizeof(AxissInStruct) / 2];
            // Data.Length, 24, is passed as the word count to read from the module's PDO input
            // data starting at InGIndex.
            YKE_RESULT_CODE result = ProCon.YKM_ReadPDOIndex(0, YKE_NODE.YKE_NODE_0, uIndex, InGIndex, Data, (uint)Data.Length);
            PLC.ErrProcess("YKM_ReadPDOIndex", result, true);
            fixed (ushort* p = Data)
            {
                // Copies all 48 bytes over the first AxisIn record, so the image reflects only the
                // latest read. The copy length matches both the buffer and the record.
                Buffer.MemoryCopy(p, AxisIn.Bit_Base, sizeof(AxissInStruct), sizeof(AxissInStruct));
            }
        }

        /// <summary>
        /// 每次扫描处理本模块各轴（回原、到位、超时复位）
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void OnOutputWork()
        {
            // Each module's handler walks the full global list and picks out its own axes by
            // reference. As a result, each axis's RunCycle runs once per pass, in list order, from
            // its own module's handler.
            for (int i = 0; i < Axis.Count; i++)
            {
                if (Axis[i].Module == this) Axis[i].RunCycle();
            }
        }

        /// <summary>
        /// Reinterprets the bytes of an unmanaged array as another element type. The result length
        /// is the byte count divided by sizeof(T1), rounded down, so the byte count must be a
        /// multiple of sizeof(T1) for BlockCopy to fit. Example: four ushorts are 8 bytes and
        /// become two uints.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static unsafe T1[] G_ArrayCopy<T0, T1>(T0[] o)
            where T0 : unmanaged
            where T1 : unmanaged
        {
            int nSize = o.Length * sizeof(T0);
            T1[] result = new T1[nSize / sizeof(T1)];
            Buffer.BlockCopy(o, 0, result, 0, nSize);
            return result;
        }

        /// <summary>
        /// Jogs one axis from its Jog_P and Jog_N flags, each gated by EN and by the limit switch
        /// on its own side. When DFN of a direction request is true, a request that is on issues a
        /// relative PMove of L or −L at Jog_Fast, and one that is off clears Busy. Each request
        /// also feeds one T entry with Delay, and when DF of that entry's Out is true, a continuous
        /// Vmove starts in that direction.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void JogAxis(bool EN, XB_Axis Axis, double L = 0.01, uint Delay = 20)
        {
            Tim_Internal = true;
            // Only the positive limit switch blocks the positive request, and only the negative
            // one blocks the negative request, so the axis can still be jogged away from an active
            // limit.
            bool jogP = Axis.Jog_P && EN && !Axis.LimitSwitchPos;
            bool jogN = Axis.Jog_N && EN && !Axis.LimitSwitchNeg;

            Tim_Internal = true;
            T[InternalTimAddr].Tim(jogP, Delay, Tim_Type.OnDelay);
            T[InternalTimAddr + 1].Tim(jogN, Delay, Tim_Type.OnDelay);
            Tim_Internal = false;

            if (DFN(jogP))
            {
                if (jogP)
                {
                    // A relative move needs no homing, unlike an absolute PMove, so the short jog
                    // step also works on an unhomed axis.
                    PMove(Axis, Axis.Jog_Fast, L, Axis.Acc, YK_Controler.Posi_Mode.相对);
                }
                else
                {
                    // Clearing Busy lets the next Vmove or PMove on this axis pass the Busy check.
                    Axis.Busy = false;
                }
            }


            if (DFN(jogN))
            {
                if (jogN)
                {
                    PMove(Axis, Axis.Jog_Fast, -L, Axis.Acc, YK_Controler.Posi_Mode.相对);
                }
                else
                {
                    Axis.Busy = false;
                }

            }

            if (DF(T[InternalTimAddr].Out))
            {
                // JOG_Fast_Flag is a static member of YK_Axis, so one setting picks fast or slow
                // continuous jog for every axis jogged here.
                if (YK_Axis.JOG_Fast_Flag == true)
                {
                    Vmove(Axis, YKE_DIRECTION.YKE_DIRECTION_INC, Axis.Jog_Fast, Axis.Acc);
                }
                else
                {
                    Vmove(Axis, YKE_DIRECTION.YKE_DIRECTION_INC, Axis.Jog_Slow, Axis.Acc);
                }
            }
            if (DF(T[InternalTimAddr + 1].Out))
            {
                if (YK_Axis.JOG_Fast_Flag == true)
                {
                    Vmove(Axis, YKE_DIRECTION.YKE_DIRECTION_DEC, Axis.Jog_Fast, Axis.Acc);
                }
                else
                {
                    Vmove(Axis, YKE_DIRECTION.YKE_DIRECTION_DEC, Axis.Jog_Slow, Axis.Acc);
                }
            }

            Tim_Internal = false;

            // Each call consumes the two T entries at InternalTimAddr and InternalTimAddr + 1 and
            // then moves on by two. Each JogAxis call site therefore keeps its own pair only if
            // the calls run in the same order on every scan.
            InternalTimAddr += 2;
        }


        /// <summary>
        /// 速度运动
        /// </summary>
        /// <param name="Axis">轴</param>
        /// <param name="Dir">运动方向</param>
        /// <param name="Vel">速度</param>
        /// <param name="Acc">运动加速度/减速度</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static unsafe bool Vmove(XB_Axis Axis, YKE_DIRECTION Dir, double Vel, ushort Acc)
        {
            // These refusals come before the velocity check, so an invalid Vel throws only when
            // the axis is otherwise ready to start.
            if (!PLCRun || !Axis.PowerOn)
            {
                return false;
            }
            if (Axis.Busy)
            {
                return false;
            }

            // If Start, Homeing or ResetPosition is still set in the output image, the command is
            // refused, so a new move is not layered over one already signalled.
            if (Axis.Module.AxisOut.Bit_Base[Axis.AxisNum].OutBit[(int)AxisModule.OutputIndex.Start])
            {
                return false;
            }
            if (Axis.Module.AxisOut.Bit_Base[Axis.AxisNum].OutBit[(int)AxisModule.OutputIndex.Homeing])
            {
                return false;
            }
            if (Axis.Module.AxisOut.Bit_Base[Axis.AxisNum].OutBit[(int)AxisModule.OutputIndex.ResetPosition])
            {
                return false;
            }
            // Direction comes from Dir, so Vel must be a positive magnitude; zero or a negative
            // value throws ArgumentException.
            if (Vel <= 0)
            {
                throw new ArgumentException("FLCBeKODORPsh4HiDt0lLrCOV9yLXi3bfPmePkmSHo0=");
            }
            // The single Acc value sets both acceleration and deceleration.
            Axis.Acc = Acc;
            Axis.Dec = Acc;
            // Speeds above MaxVelocity are clamped rather than refused. Example: Vel 500 with
            // MaxVelocity 300 sets a run velocity of 300.
            if (Vel > Axis.MaxVelocity)
            {
                Axis.SetRunVelocity(Axis.MaxVelocity);
            }
            else
            {
                Axis.SetRunVelocity(Vel);
            }


            // Direction and mode are written before the Start bit is raised, so they are already
            // in place when Start appears.
            Axis.RunDirection = Dir;
            Axis.VelocityMode = true;
            Axis.Module.AxisOut.Bit_Base[Axis.AxisNum].OutBit[(int)AxisModule.OutputIndex.Start] = true;
            Axis.MarkStarted();
            Axis.startPending = true;

            // true means the command was written to the output image, not that the motion has
            // finished.
            return true;
        }

        /// <summary>
        /// 定位运动（绝对/相对）
        /// </summary>
        /// <param name="Axis">轴</param>
        /// <param name="Vel">速度</param>
        /// <param name="TargetPos">目标位置</param>
        /// <param name="Acc">运动加速度/减速度</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static unsafe bool PMove(XB_Axis Axis, double Vel, double TargetPos, ushort Acc, YK_Controler.Posi_Mode Posi_Mode = YK_Controler.Posi_Mode.绝对)
        {
            // Same refusal order as Vmove, except that a set Homeing bit refuses the move only
            // when CheckHoming returns false.
            if (!PLCRun || !Axis.PowerOn)
            {
                return false;
            }
            if (Axis.Busy)
            {
                return false;
            }
            if (Axis.Module.AxisOut.Bit_Base[Axis.AxisNum].OutBit[(int)AxisModule.OutputIndex.Start])
            {
                return false;
            }
            if (Axis.Module.AxisOut.Bit_Base[Axis.AxisNum].OutBit[(int)AxisModule.OutputIndex.Homeing])
            {
                if (!Axis.CheckHoming())
                {
                    return false;
                }
            }
            if (Axis.Module.AxisOut.Bit_Base[Axis.AxisNum].OutBit[(int)AxisModule.OutputIndex.ResetPosition])
            {
                return false;
            }
            // Absolute moves require a homed axis; relative moves do not. Example: an unhomed axis
            // refuses a 绝对 move to 100 but accepts a 相对 move of 100.
            if (!Axis.IsHomed && Posi_Mode == YK_Controler.Posi_Mode.绝对)
            {
                return false;
            }

            if (Vel <= 0)
            {
                throw new ArgumentException("FLCBeKODORPsh4HiDt0lLrCOV9yLXi3bfPmePkmSHo0=");
            }
            Axis.Acc = Acc;
            Axis.Dec = Acc;
            if (Vel > Axis.MaxVelocity)
            {
                Axis.SetRunVelocity(Axis.MaxVelocity);
            }
            else
            {
                Axis.SetRunVelocity(Vel);
            }

            // In 相对 mode TargetPosition holds the distance to travel, in 绝对 mode the destination.
            // SetRunCounter records the start time that DotMove later subtracts from GetTimestamp
            // to get runTime.
            if (Posi_Mode == YK_Controler.Posi_Mode.相对)
            {
                Axis.TargetPosition = TargetPos;
                Axis.RelPositionMode = true;
                Axis.startPending = true;
                Axis.SetRunCounter(GetTimestamp());
                Axis.Module.AxisOut.Bit_Base[Axis.AxisNum].OutBit[(int)AxisModule.OutputIndex.Start] = true;
                Axis.MarkStarted();

                return true;
            }
            else if (Posi_Mode == YK_Controler.Posi_Mode.绝对)
            {
                Axis.TargetPosition = TargetPos;
                Axis.AbsPositionMode = true;
                Axis.startPending = true;
                Axis.SetRunCounter(GetTimestamp());
                Axis.Module.AxisOut.Bit_Base[Axis.AxisNum].OutBit[(int)AxisModule.OutputIndex.Start] = true;
                Axis.MarkStarted();

                return true;
            }
            // A Posi_Mode other than the two handled ones returns false here, after Acc, Dec and
            // the run velocity have already been written.
            return false;
        }


        /// <summary>
        /// 单轴Dot运动
        /// </summary>
        /// <param name="Axis">轴</param>
        /// <param name="RunNum">运动通道号</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static unsafe void DotMove(XB_Axis Axis, int RunNum)
        {
            // Called every scan for one taught point. While DotFlag(RunNum) is true, it calls
            // DotRunReset and, if timing was active, stores runTime as the current timestamp minus
            // the PMove start counter. Otherwise it issues an absolute PMove to
            // DotPosition[RunNum] at DotMaxVel[RunNum] whenever the point is not marked running or
            // the axis is not busy. It marks DotRun[RunNum] once PMove accepts the move; a refused
            // PMove, for example on an unhomed axis, is tried again on the next scan.
            if (!PLCRun)
            {
                return;
            }
            if (Axis.DotFlag(RunNum))
            {
                Axis.DotRunReset();
                if (Axis.timingActive)
                {
                    // timingActive is cleared first, so runTime is computed once per completion
                    // and not again on later scans while DotFlag stays true.
                    Axis.timingActive = false;
                    Axis.runTime = GetTimestamp() - Axis.GetRunCounter();
                }
            }
            else
            {
                if (!Axis.DotRun[RunNum] || !Axis.Busy)
                {
                    if (!Axis.DotFlag(RunNum))
                    {
                        if (PMove(Axis, Axis.DotMaxVel[RunNum], Axis.DotPosition[RunNum], Axis.Acc, YK_Controler.Posi_Mode.绝对))
                        {
                            Axis.DotRunReset();
                            Axis.DotRun[RunNum] = true;
                            return;
                        }
                    }
                }
                else if (Axis.DotRun[RunNum] && !Axis.DecQE(Axis.DotPosition[RunNum], Axis.TargetPosition))
                {
                    // Reached while the point is marked running and the axis is busy. If DecQE of
                    // DotPosition[RunNum] and TargetPosition is false, the mark is cleared, so a
                    // later scan can issue PMove again once the axis is no longer busy.
                    Axis.DotRun[RunNum] = false;
                }
            }
        }




        /// <summary>
        /// 单轴屏蔽内部时间<br />
        /// 按下启动	外部按钮判断转接<br />
        /// RunNum    点位状态寄存器
        /// EN    释放	屏蔽启动<br />
        /// Run   启动
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Dot_PRun(XB_Axis Axis, ushort RunNum, bool EN, bool Run)
        {

            // Returning here also skips StepIndex++, so while PLCRun is false no call advances it.
            if (!PLCRun)
            {
                return;
            }
            // Dropping EN clears this sequence's step bits, frees DotBusy if it was running, and
            // discards Run for this scan.
            if (!EN)
            {
                // DotBusy is released only when this sequence had step bits set, so dropping EN on
                // an idle sequence does not free a lock held by another one.
                if (DotStates[StepIndex].Byte[0] != 0) DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            // A start needs Run, EN, a clear DotBusy and this sequence's bits 0–2 all clear. So
            // among these methods only one non-linked sequence can be running at a time, and a
            // running one cannot be restarted.
            if (Run && !DotBusy && EN && !DotStates[StepIndex][0] && !DotStates[StepIndex][1] && !DotStates[StepIndex][2])
            {
                DotBusy = true;
                DotStates[StepIndex][0] = true;
            }

            if (DotStates[StepIndex][0] && EN)
            {
                DotMove(Axis, RunNum);
                // Completion is judged by the axis's DotFlag right after DotMove; it clears the
                // whole step byte together with DotBusy.
                if (Axis.DotFlag(RunNum))
                {
                    DotStates[StepIndex].Byte[0] = 0;
                    DotBusy = false;
                }
            }
            // StepIndex advances once per call, so each Dot_PRun or Dot_Run call site owns one
            // DotStates byte by its position in the scan; reordering or skipping calls hands the
            // byte to another sequence.
            StepIndex++;
        }






        /// <summary>
        /// 双轴屏蔽内部时间<br />
        /// 按下启动	外部按钮判断转接<br />
        /// RunNum    点位状态寄存器
        /// EN    释放	屏蔽启动<br />
        /// Run   启动
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Dot_PRun(YK_Axis Axis1, XB_Axis Axis2, ushort RunNum, bool EN, bool Run)
        {
            if (!PLCRun)
            {
                return;
            }
            if (!EN)
            {
                if (DotStates[StepIndex].Byte[0] != 0) DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (Run && !DotBusy && EN && !DotStates[StepIndex][0] && !DotStates[StepIndex][1] && !DotStates[StepIndex][2])
            {
                DotBusy = true;
                DotStates[StepIndex][0] = true;
            }

            if (DotStates[StepIndex][0] && EN)
            {
                // The YK_Axis goes through YK_Controler.DotMove and the XB_Axis through this
                // class's DotMove. Both are called every scan until both report DotFlag, so the
                // axis that arrives first keeps being called while the other finishes.
                YK_Controler.DotMove(Axis1, RunNum);
                DotMove(Axis2, RunNum);

                if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum))
                {
                    DotStates[StepIndex].Byte[0] = 0;
                    DotBusy = false;
                }
            }
            StepIndex++;
        }

        /// <summary>
        /// 三轴屏蔽内部时间<br />
        /// 按下启动	外部按钮判断转接<br />
        /// RunNum    点位状态寄存器
        /// EN    释放	屏蔽启动<br />
        /// Run   启动
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Dot_PRun(YK_Axis Axis1, YK_Axis Axis2, XB_Axis Axis3, ushort RunNum, bool EN, bool Run, bool Link = false)
        {
            if (!PLCRun)
            {
                return;
            }
            if (!EN)
            {
                // A linked sequence never takes or releases DotBusy, so dropping its EN leaves the
                // lock with whichever sequence holds it.
                if (!Link && DotStates[StepIndex].Byte[0] != 0) DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }

            if (Link)
            {
                // A linked sequence starts only while DotBusy is already set, and its start does
                // not change DotBusy.
                if (Run && DotBusy && EN && !DotStates[StepIndex][0] && !DotStates[StepIndex][1] && !DotStates[StepIndex][2])
                {
                    DotStates[StepIndex][0] = true;
                }
                if (DotStates[StepIndex][0] && EN)
                {
                    // In linked mode Axis1 and Axis2 go through the two-axis YK_Controler.DotMove
                    // overload; the non-linked branch calls the single-axis overload for each of
                    // them.
                    YK_Controler.DotMove(Axis1, Axis2, RunNum);
                    DotMove(Axis3, RunNum);
                    if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum))
                    {
                        // Completion clears only this step byte; DotBusy stays with its holder.
                        DotStates[StepIndex].Byte[0] = 0;
                    }
                }
            }
            else
            {
                if (Run && !DotBusy && EN && !DotStates[StepIndex][0] && !DotStates[StepIndex][1] && !DotStates[StepIndex][2])
                {
                    DotBusy = true;
                    DotStates[StepIndex][0] = true;
                }
                if (DotStates[StepIndex][0] && EN)
                {
                    YK_Controler.DotMove(Axis1, RunNum);
                    YK_Controler.DotMove(Axis2, RunNum);
                    DotMove(Axis3, RunNum);
                    if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum))
                    {
                        DotStates[StepIndex].Byte[0] = 0;
                        DotBusy = false;
                    }
                }
            }

            StepIndex++;
        }


        /// <summary>
        /// 包含抓，放料轴的点动运动<br />
        /// X轴运动前先运动Z轴,到指定位置后返回初始位置<br />
        /// AxisZ_WaitPos    Z轴上升等待位
        /// RunNum    点位状态寄存器
        /// EN    释放	屏蔽启动<br />
        /// Run   启动
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Dot_Run(YK_Axis AxisX, XB_Axis AxisZ, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            if (!PLCRun)
            {
                return;
            }
            if (!EN)
            {
                if (DotStates[StepIndex].Byte[0] != 0) DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (Run && !DotStates[StepIndex][0] && !DotStates[StepIndex][1] && !DotStates[StepIndex][2] && !DotBusy && EN)
            {
                DotBusy = true;
                DotStates[StepIndex][0] = true;
            }
            // Bit 0 moves Z to point AxisZ_WaitPos, bit 1 moves X to point RunNum, and bit 2,
            // reached only when Drop is true, moves Z to point RunNum. Example with AxisZ_WaitPos
            // 0, RunNum 5 and Drop true: Z goes to point 0, then X to point 5, then Z to point 5,
            // and the byte is cleared together with DotBusy.
            if (DotStates[StepIndex][0] && EN)
            {
                DotMove(AxisZ, AxisZ_WaitPos);
                if (AxisZ.DotFlag(AxisZ_WaitPos))
                {
                    // Bit 0 hands over to bit 1 within the same call, and the bit-1 block below is
                    // checked right after, so X's DotMove is first called in the same scan that Z
                    // reports its wait point.
                    DotStates[StepIndex][0] = false;
                    DotStates[StepIndex][1] = true;
                }
            }

            if (DotStates[StepIndex][1] && EN)
            {
                YK_Controler.DotMove(AxisX, RunNum);

                if (AxisX.DotFlag(RunNum))
                {
                    DotStates[StepIndex][1] = false;
                    // Without Drop the sequence ends when X arrives, leaving Z at its wait point.
                    if (Drop)
                    {
                        DotStates[StepIndex][2] = true;
                    }
                    else
                    {
                        DotStates[StepIndex].Byte[0] = 0;
                        DotBusy = false;
                    }
                }
            }

            if (DotStates[StepIndex][2] && EN)
            {
                // Z's second target is point RunNum of the Z axis, the same number used for X;
                // both AxisZ_WaitPos and RunNum index the Z axis's own taught points.
                DotMove(AxisZ, RunNum);

                if (AxisZ.DotFlag(RunNum))
                {
                    DotStates[StepIndex].Byte[0] = 0;
                    DotBusy = false;
                }
            }
            // Advancing even when EN is false or the sequence is idle keeps the byte numbering of
            // the call sites that follow stable.
            StepIndex++;
        }




        /// <summary>
        /// 包含抓，放料轴的点动运动<br />
        /// X轴运动前先运动Z轴,到指定位置后返回初始位置<br />
        /// AxisZ_WaitPos    Z轴上升等待位
        /// RunNum    点位状态寄存器
        /// EN    释放	屏蔽启动<br />
        /// Run   启动
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, XB_Axis AxisZ, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            if (!PLCRun)
            {
                return;
            }
            if (!EN)
            {
                if (DotStates[StepIndex].Byte[0] != 0) DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (Run && !DotStates[StepIndex][0] && !DotStates[StepIndex][1] && !DotStates[StepIndex][2] && !DotBusy && EN)
            {
                DotBusy = true;
                DotStates[StepIndex][0] = true;
            }
            if (DotStates[StepIndex][0] && EN)
            {
                DotMove(AxisZ, AxisZ_WaitPos);
                if (AxisZ.DotFlag(AxisZ_WaitPos))
                {
                    DotStates[StepIndex][0] = false;
                    DotStates[StepIndex][1] = true;
                }
            }

            if (DotStates[StepIndex][1] && EN)
            {
                // X and Y move together through the two-axis YK_Controler.DotMove overload, and
                // step 1 ends only when both report DotFlag.
                YK_Controler.DotMove(AxisX, AxisY, RunNum);

                if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum))
                {
                    DotStates[StepIndex][1] = false;
                    if (Drop)
                    {
                        DotStates[StepIndex][2] = true;
                    }
                    else
                    {
                        DotStates[StepIndex].Byte[0] = 0;
                        DotBusy = false;
                    }
                }
            }

            if (DotStates[StepIndex][2] && EN)
            {
                DotMove(AxisZ, RunNum);

                if (AxisZ.DotFlag(RunNum))
                {
                    DotStates[StepIndex].Byte[0] = 0;
                    DotBusy = false;
                }
            }
            StepIndex++;
        }


        /// <summary>
        /// 包含抓，放料轴的点动运动<br />
        /// X轴运动前先运动Z轴,到指定位置后返回初始位置<br />
        /// AxisZ_WaitPos    Z轴上升等待位
        /// RunNum    点位状态寄存器
        /// EN    释放	屏蔽启动<br />
        /// Run   启动
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Dot_Run(YK_Axis AxisX, XB_Axis AxisC, YK_Axis AxisZ, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            if (!PLCRun)
            {
                return;
            }
            if (!EN)
            {
                if (DotStates[StepIndex].Byte[0] != 0) DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (Run && !DotStates[StepIndex][0] && !DotStates[StepIndex][1] && !DotStates[StepIndex][2] && !DotBusy && EN)
            {
                DotBusy = true;
                DotStates[StepIndex][0] = true;
            }

            if (DotStates[StepIndex][0] && EN)
            {
                // Here Z is a YK_Axis, so its wait and drop moves go through YK_Controler.DotMove,
                // while C is an XB_Axis moved alongside X in step 1.
                YK_Controler.DotMove(AxisZ, AxisZ_WaitPos);
                if (AxisZ.DotFlag(AxisZ_WaitPos))
                {
                    DotStates[StepIndex][0] = false;
                    DotStates[StepIndex][1] = true;
                }
            }

            if (DotStates[StepIndex][1] && EN)
            {
                YK_Controler.DotMove(AxisX, RunNum);
                DotMove(AxisC, RunNum);
                // Step 1 waits for both X and C, so neither moving first nor arriving first ends
                // the step early.
                if (AxisX.DotFlag(RunNum) && AxisC.DotFlag(RunNum))
                {
                    DotStates[StepIndex][1] = false;
                    if (Drop)
                    {
                        DotStates[StepIndex][2] = true;
                    }
                    else
                    {
                        DotStates[StepIndex].Byte[0] = 0;
                        DotBusy = false;
                    }
                }
            }

            if (DotStates[StepIndex][2] && EN)
            {
                YK_Controler.DotMove(AxisZ, RunNum);

                if (AxisZ.DotFlag(RunNum))
                {
                    DotStates[StepIndex].Byte[0] = 0;
                    DotBusy = false;
                }
            }
            StepIndex++;
        }



        /// <summary>
        /// 包含抓，放料轴的点动运动<br />
        /// X轴运动前先运动Z轴,到指定位置后返回初始位置<br />
        /// AxisZ_WaitPos    Z轴上升等待位
        /// RunNum    点位状态寄存器
        /// EN    释放	屏蔽启动<br />
        /// Run   启动
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, YK_Axis AxisZ, XB_Axis AxisC, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            if (!PLCRun)
            {
                return;
            }
            if (!EN)
            {
                if (DotStates[StepIndex].Byte[0] != 0) DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (Run && !DotStates[StepIndex][0] && !DotStates[StepIndex][1] && !DotStates[StepIndex][2] && !DotBusy && EN)
            {
                DotBusy = true;
                DotStates[StepIndex][0] = true;
            }
            if (DotStates[StepIndex][0] && EN)
            {
                YK_Controler.DotMove(AxisZ, AxisZ_WaitPos);
                if (AxisZ.DotFlag(AxisZ_WaitPos))
                {
                    DotStates[StepIndex][0] = false;
                    DotStates[StepIndex][1] = true;
                }
            }

            if (DotStates[StepIndex][1] && EN)
            {
                // X and Y go through the two-axis overload and C through this class's DotMove;
                // step 1 waits for all three.
                YK_Controler.DotMove(AxisX, AxisY, RunNum);
                DotMove(AxisC, RunNum);
                if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum) && AxisC.DotFlag(RunNum))
                {
                    DotStates[StepIndex][1] = false;
                    {
                        if (Drop)
                        {
                            DotStates[StepIndex][2] = true;
                        }
                        else
                        {
                            DotStates[StepIndex].Byte[0] = 0;
                            DotBusy = false;
                        }
                    }
                }
            }

            if (DotStates[StepIndex][2] && EN)
            {
                YK_Controler.DotMove(AxisZ, RunNum);
                if (AxisZ.DotFlag(RunNum))
                {
                    DotStates[StepIndex].Byte[0] = 0;
                    DotBusy = false;
                }
            }

            StepIndex++;
        }
    }
}

/*
 * Drives the axes of a pulse-output module from a PLC-style scan loop. JOG, Vmove and PMove check
 * an XB_Axis, put the speed, ramp and target into its output data, set its start bit and call
 * WriteOut. DotMove wraps PMove to reach a stored point, and the Dot_PRun and Dot_Run overloads
 * step several axes through a sequence one scan at a time, pairing XB_Axis moves here with YK_Axis
 * moves in YK_Controler. Two static counters, PLC.InternalTimAddr and YK_Controler.SNum, advance
 * on every call, so these methods must be called in the same order each scan. PLC.DotBusy lets
 * only one point sequence hold motion at a time, and the nested structs and enums give the packed
 * layouts and bit meanings of the module's data areas.
 */
using PLC.Data;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using YKCat2;


namespace PLC.YKM
{
    using PLC = global::PLC.Data.PLC;

    /// <summary>
    /// One instance stands for one module: it holds that module's four data areas and the fixed
    /// indices used to reach it, while the static lists give scan code access to every module and
    /// axis.
    /// </summary>
    public unsafe class P04A
    {
        /// <summary>
        /// Per-axis setup data read by the motion code: jog inputs, target, home offset and up to
        /// 32 stored points (see AxisStruct).
        /// </summary>
        public PlcBase<AxisStruct> AxisData;
        /// <summary>
        /// Status area of the module: input bits, error words and position/speed values (see
        /// AxissInStruct).
        /// </summary>
        public PlcBase<AxissInStruct> AxisIn;
        /// <summary>
        /// Command area of the module; Vmove and PMove reach it through Axis.Module and index
        /// Bit_Base by Axis.Num, so each axis number has its own OutBit set.
        /// </summary>
        public PlcBase<AxisOutStruct> AxisOut;
        /// <summary>
        /// Parameter area of the module: the raw parameter words plus per-axis jog speeds, scaling
        /// and ramp values (see AxissParameterStruct).
        /// </summary>
        public PlcBase<AxissParameterStruct> AxisParameter;
        public readonly int Num;
        /// <summary>
        /// ReadSdo and WriteSdo each take a parameter with this same name, so inside those methods
        /// uIndex means the argument and not this field.
        /// </summary>
        public readonly uint uIndex;
        public readonly uint InGIndex;
        public readonly uint OutGIndex;
        public readonly uint MainIndex;

        /// <summary>
        /// A static list shared by all code, so it holds modules across every instance;
        /// XB_Axis.Module points back into one of these instances.
        /// </summary>
        public static List<P04A> Module = new List<P04A>();
        /// <summary>
        /// Sends one 4-byte SDO read request to device 0,0, then polls its status by sequence
        /// number until the data is valid. Returns true with the data, or false with value 0 when
        /// no valid status arrives in time.
        /// </summary>
        public bool ReadSdo(uint uIndex, uint mainIndex, uint subIndex, out uint value)
        {
            // ulSeqRd is the sequence number of this request, and the status calls below use it so
            // they read back this request's answer only.
            YKE_RESULT_CODE Result = ProCon.YKM_ReadSDOCmd(0, 0, uIndex, mainIndex, subIndex, (uint)sizeof(uint), out uint ulSeqRd);
            PLC.ErrProcess("YKM_ReadSDOCmd", Result, true);
            // Preset so that the out parameter already holds 0 if the loop times out.
            value = 0;

            // Up to 1000 polls with Thread.Sleep(1) between them, so the wait lasts at least about
            // one second before the method gives up; it blocks the calling thread for that whole
            // time.
            for (int i = 0; i < 1000; i++)
            {
                YKS_SdoStatus sStatus;
                Result = ProCon.YKM_ReadSDOStatus(0, 0, ulSeqRd, out sStatus);
                PLC.ErrProcess("YKM_ReadSDOStatus", Result, true);
                if (sStatus.valid == YKE_BOOL.YKE_TRUE)
                {
                    value = sStatus.data;
                    return true;
                }
                System.Threading.Thread.Sleep(1);

            }

            // Timeout path; value keeps the 0 set above.
            return false;
        }
        /// <summary>
        /// Queues a 4-byte SDO write and returns at once, unlike ReadSdo: the sequence number is
        /// dropped and no status is polled, so the caller gets no sign that the write took effect.
        /// </summary>
        public void WriteSdo(uint uIndex, uint mainIndex, uint subIndex, uint value)
        {
            YKE_RESULT_CODE Result = ProCon.YKM_WriteSDOCmd(0, 0, uIndex, mainIndex, subIndex, (uint)sizeof(uint), value, out uint ulSeqWr);
            PLC.ErrProcess("YKM_WriteSDOCmd", Result, true);

        }

        /// <summary>
        /// Copies the raw bytes of one array into a new array of another element type.
        /// Buffer.BlockCopy only accepts arrays of primitive element types, so T1 and T2 must be
        /// primitives and not custom structs.
        /// </summary>
        static T2[] Arr2Arr4<T1, T2>(T1[] from)
                    where T1 : unmanaged
            where T2 : unmanaged
        {
            int byteLen = from.Length * sizeof(T1);
            // The new length is the byte count divided by the target size, for example 4 ushorts
            // give 8 bytes and so 2 uints.
            var to = new T2[byteLen / sizeof(T2)];
            Buffer.BlockCopy(from, 0, to, 0, byteLen);
            return to;
        }


        /// <summary>
        /// Static list of XB_Axis objects, shared in the same way as Module.
        /// </summary>
        public static List<XB_Axis> Axis = new List<XB_Axis>();



        #region 运动指令

        /// <summary>
        /// 点动
        /// </summary>
        /// <param name="EN">使能</param>
        /// <param name="Axis">轴</param>
        /// <param name="L">距离（mm）</param>
        /// <param name="Delay">延时(毫秒)</param>
        public static void JOG(bool EN, XB_Axis Axis, double L = 0.01, uint Delay = 20)
        {
            // Tim_Internal is set before the two timer calls and cleared right after them, so only
            // these calls run in internal-timer mode.
            PLC.Tim_Internal = true;
            // & binds tighter than &&, so this reads (Jog_P & EN) && !LimitSwitchPos; an active
            // limit blocks jogging only in its own direction.
            bool PosJOG = Axis.Jog_P & EN && !Axis.LimitSwitchPos;
            bool NegJOG = Axis.Jog_N & EN && !Axis.LimitSwitchNeg;
            PLC.Tim_Internal = true;
            // Each direction gets its own on-delay timer that runs while the jog request is held.
            // The InternalTimAddr slot and the one after it belong to this call.
            PLC.T[PLC.InternalTimAddr].Tim(PosJOG, Delay);
            PLC.T[PLC.InternalTimAddr + 1].Tim(NegJOG, Delay);
            PLC.Tim_Internal = false;
            // The DFN branch handles both a true PosJOG, by sending one relative step of L, and a
            // false one, by clearing Busy. A short tap therefore moves the axis by L only, for
            // example 0.01 with the defaults.
            if (PLC.DFN(PosJOG))//点动刚按下时会动一下
            {
                if (PosJOG)
                    PMove(Axis, Axis.Jog_Fast, L, Axis.Acc, YK_Controler.Posi_Mode.相对);
                else
                    Axis.Busy = false;

            }
            // Same edge handling for the negative direction, with a step of -L.
            if (PLC.DFN(NegJOG))//点动刚按下时会动一下
            {
                if (NegJOG)
                    PMove(Axis, Axis.Jog_Fast, -L, Axis.Acc, YK_Controler.Posi_Mode.相对);
                else
                    Axis.Busy = false;

            }
            // When the request has been held for Delay milliseconds, 20 by default, the edge on
            // the timer output starts a continuous velocity move.
            if (PLC.DF(PLC.T[PLC.InternalTimAddr].Out))
            {
                // JOG_Fast_Flag is a static flag on YK_Axis, so one switch picks fast or slow jog
                // speed for every axis jogged this way.
                if (YK_Axis.JOG_Fast_Flag)
                    Vmove(Axis, YKE_DIRECTION.YKE_DIRECTION_FWD, Axis.Jog_Fast, Axis.Acc);
                else
                    Vmove(Axis, YKE_DIRECTION.YKE_DIRECTION_FWD, Axis.Jog_Slow, Axis.Acc);

            }
            if (PLC.DF(PLC.T[PLC.InternalTimAddr + 1].Out))
            {
                if (YK_Axis.JOG_Fast_Flag)
                    Vmove(Axis, YKE_DIRECTION.YKE_DIRECTION_REV, Axis.Jog_Fast, Axis.Acc);
                else
                    Vmove(Axis, YKE_DIRECTION.YKE_DIRECTION_REV, Axis.Jog_Slow, Axis.Acc);
            }
            PLC.Tim_Internal = false;
            // Each JOG call uses two timer slots and moves the address on by two, so the order of
            // JOG calls in a scan decides which timers each axis gets.
            PLC.InternalTimAddr += 2;
        }

        /// <summary>
        /// 速度透传
        /// </summary>
        /// <param name="Dir">方向</param>
        /// <param name="Vel">速度 (<see cref="Axis.Unit"/>/s)</param>
        /// <param name="Axis">轴</param>
        /// <param name="Acc">加速度时间(毫秒)</param>
        public static bool Vmove(XB_Axis Axis,
                           YKE_DIRECTION Dir,
                           double Vel,
                           ushort Acc)
        {
            // All the guards return false before the speed check, so a bad speed on an idle or
            // unpowered axis does not throw.
            if (!PLC.PLCRun || !Axis.PowerOn) return false;    //如果没上电就跳出
            if (Axis.Busy) return false; //如果已经开始动作跳出
            // OutBit indices 3, 4 and 6 match ResetPosition, Start and Homeing in OutputIndex; if
            // any of them is still set, no new velocity move is taken.
            if (Axis.Module.AxisOut.Bit_Base[Axis.Num].OutBit[4]) return false;
            if (Axis.Module.AxisOut.Bit_Base[Axis.Num].OutBit[6]) return false;
            if (Axis.Module.AxisOut.Bit_Base[Axis.Num].OutBit[3]) return false;
            if (Vel <= 0) throw new ArgumentException("Vmove速度必须>0.....  ");
            // One ramp time is used for both acceleration and deceleration.
            Axis.Acc = Acc;
            Axis.Dec = Acc;
            // The speed is capped at MaxVelocity; for example Vel 500 with MaxVelocity 300 runs at
            // 300.
            if (Vel > Axis.MaxVelocity)//内部速度单位始终为 每秒毫米
                Axis.SetRunVelocity(Axis.MaxVelocity);
            else
                Axis.SetRunVelocity(Vel);
            Axis.RunDirection = Dir;
            Axis.VelocityMode = true;
            // The start bit is set only after speed, direction and mode are in place, so WriteOut
            // sends them all together with the start request.
            Axis.Module.AxisOut.Bit_Base[Axis.Num].OutBit[4] = true;
            Axis.WriteOut();
            // Busy_ is set once the command is written; it is not cleared here, so later moves
            // stay blocked until other code clears it.
            Axis.Busy_ = true;
            return true;
        }

        /// <summary>
        /// 定位
        /// </summary>
        /// <param name="Axis">轴</param>
        /// <param name="Vel">最大速度 (<see cref="Axis.Unit"/>/s)</param>
        /// <param name="TargetPos">目标位置</param>
        /// <param name="Acc">加减速时间(毫秒)</param>
        /// <param name="Posi_Mode">定位模式</param>
        public static bool PMove(XB_Axis Axis,
                          double Vel,
                          double TargetPos,
                          ushort Acc,
         YK_Controler.Posi_Mode Posi_Mode = YK_Controler.Posi_Mode.绝对)
        {
            if (!PLC.PLCRun || !Axis.PowerOn) return false;    //如果没上电就跳出
            if (Axis.Busy) return false; //如果已经开始动作跳出
            if (Axis.Module.AxisOut.Bit_Base[Axis.Num].OutBit[4]) return false;//PMove不能连续定位
            // A set homing bit blocks the move only while IsHomed_ is false, so a move may follow
            // once homing is done even if the bit is still set.
            if (Axis.Module.AxisOut.Bit_Base[Axis.Num].OutBit[6] && !Axis.IsHomed_) return false;//PMove不能连续定位
            if (Axis.Module.AxisOut.Bit_Base[Axis.Num].OutBit[3]) return false;//PMove不能连续定位
            // Relative moves are allowed on an axis that has not been homed; absolute moves are
            // refused until it has.
            if (!Axis.IsHomed && Posi_Mode == YK_Controler.Posi_Mode.绝对) return false; //没有复位的绝对运动不动作
            // As in Vmove, the guards come before the speed check, so a refused move never throws.
            if (Vel <= 0) throw new ArgumentException("PMove速度必须>0.....  ");
            Axis.Acc = Acc;
            Axis.Dec = Acc;
            if (Vel > Axis.MaxVelocity)//内部速度单位始终为 每秒毫米
                Axis.SetRunVelocity(Axis.MaxVelocity);
            else
                Axis.SetRunVelocity(Vel);
            // The two cases differ only in which mode flag they set; TargetPosition is a distance
            // in relative mode and an absolute coordinate in absolute mode.
            switch (Posi_Mode)
            {
                case YK_Controler.Posi_Mode.绝对:
                    Axis.TargetPosition = TargetPos;
                    Axis.AbsPositionMode = true;
                    Axis.Busy_ = true;
                    // DotMove later reads this timestamp to work out how long the move took.
                    Axis.BusyTickCount = StopWatch.GetTimestamp();
                    Axis.Module.AxisOut.Bit_Base[Axis.Num].OutBit[4] = true;
                    Axis.WriteOut();
                    return true;
                case YK_Controler.Posi_Mode.相对:
                    Axis.TargetPosition = TargetPos;
                    Axis.RelPositionMode = true;
                    Axis.Busy_ = true;
                    Axis.BusyTickCount = StopWatch.GetTimestamp();
                    Axis.Module.AxisOut.Bit_Base[Axis.Num].OutBit[4] = true;
                    Axis.WriteOut();
                    return true;
            }
            // Any other Posi_Mode value writes nothing and reports that no move was started.
            return false;

        }
        /// <summary>
        /// 单轴点位运动
        /// </summary>
        /// <param name="Axis"></param>
        public static void DotMove(XB_Axis Axis, int RunNum)
        {
            // Meant to be called every scan. It issues PMove once for point RunNum, then waits,
            // and it issues the move again only when the axis is free or the stored point changes.
            if (!PLC.PLCRun) return;
            if (Axis.DotFlag(RunNum))//如果到达位置停止发指令
            {
                // When the point is reached, the run time is recorded once: IsRunning is cleared
                // after the first arrival scan, so later scans leave _RunTime as it is.
                Axis.DotRunReset();
                if (Axis.IsRunning)
                {
                    Axis.IsRunning = false;
                    // The difference is in GetTimestamp ticks, not milliseconds.
                    Axis._RunTime = StopWatch.GetTimestamp() - Axis.BusyTickCount;
                }
            }
            else if ((!Axis.DotRun[RunNum] || !Axis.Busy) && !Axis.DotFlag(RunNum))
            {
                // PMove runs in absolute mode here, so an axis that has not been homed returns
                // false. DotRun then stays clear and the move is tried again on every scan.
                if (PMove(Axis, Axis.DotMaxVel[RunNum], Axis.DotPosition[RunNum], Axis.Acc))
                {
                    Axis.DotRunReset();
                    // Marks this point as issued, so while the axis is Busy the next scans take
                    // the last branch instead of sending the command again.
                    Axis.DotRun[RunNum] = true;
                }
            }
            else if (Axis.DotRun[RunNum])
                if (!Axis.DecQE(Axis.DotPosition[RunNum], Axis.TargetPosition))
                {
                    // When DecQE of the stored point and the commanded target is false, the run
                    // flag is dropped, so the next scan sends a new PMove to the updated point.
                    Axis.DotRun[RunNum] = false;
                }

        }

        /// <summary>
        /// 点位运动
        /// </summary>
        /// <param name="Axis"></param>
        /// <param name="RunNum"></param>
        /// <param name="EN"></param>
        /// <param name="Run"></param>
        public static void Dot_PRun(XB_Axis Axis, ushort RunNum, bool EN, bool Run)
        {
            // Each call owns slot Dot_S[SNum] and then increments SNum, so slots are bound to call
            // order. The call must run every scan in a fixed order, also while EN is false, or
            // later calls read another call's step bits. PLC.DotBusy lets only one point sequence
            // start at a time across all slots; it is taken on start and released when the point
            // is reached or EN drops mid-sequence.
            if (!PLC.PLCRun) return;
            // When EN drops, DotBusy is released only if this slot had a step active, so a
            // disabled idle slot cannot free a lock held by another slot. Run is forced false so
            // no new start can happen in the same call.
            if (!EN)
            {
                if (YK_Controler.Dot_S[YK_Controler.SNum].Byte[0] != 0) PLC.DotBusy = false;
                YK_Controler.Dot_S[YK_Controler.SNum].Byte[0] = 0;
                Run = false;
            }
            // A start needs all three step bits clear, so a running sequence cannot restart
            // itself, and DotBusy must be free.
            if (Run && !PLC.DotBusy && EN
                && !YK_Controler.Dot_S[YK_Controler.SNum][0]
                && !YK_Controler.Dot_S[YK_Controler.SNum][1]
                && !YK_Controler.Dot_S[YK_Controler.SNum][2])
            {
                PLC.DotBusy = true;
                YK_Controler.Dot_S[YK_Controler.SNum][0] = true;
            }
            // Step 0 calls DotMove on every scan until the point is reached, then zeroes Byte[0]
            // and releases DotBusy in the same call.
            if (YK_Controler.Dot_S[YK_Controler.SNum][0] && EN)
            {
                DotMove(Axis, RunNum);
                if (Axis.DotFlag(RunNum))
                {
                    YK_Controler.Dot_S[YK_Controler.SNum].Byte[0] = 0;
                    PLC.DotBusy = false;
                }
            }
            // Moves on to the next call's slot; skipping a call in a scan would shift every later
            // slot by one.
            YK_Controler.SNum++;
        }
        /// <summary>
        /// 2个轴点位运动
        /// </summary>
        /// <param name="Axis1"></param>
        /// <param name="Axis2"></param>
        /// <param name="RunNum"></param>
        /// <param name="EN"></param>
        /// <param name="Run"></param>
        public static void Dot_PRun(YK_Axis Axis1, XB_Axis Axis2, ushort RunNum, bool EN, bool Run)
        {
            // Same slot and lock rules as the single-axis overload, but the sequence ends only
            // when both axes report point RunNum reached.
            if (!PLC.PLCRun) return;
            if (!EN)
            {
                if (YK_Controler.Dot_S[YK_Controler.SNum].Byte[0] != 0) PLC.DotBusy = false;
                YK_Controler.Dot_S[YK_Controler.SNum].Byte[0] = 0;
                Run = false;
            }
            if (Run && !PLC.DotBusy && EN
                && !YK_Controler.Dot_S[YK_Controler.SNum][0]
                && !YK_Controler.Dot_S[YK_Controler.SNum][1]
                && !YK_Controler.Dot_S[YK_Controler.SNum][2])
            {
                PLC.DotBusy = true;
                YK_Controler.Dot_S[YK_Controler.SNum][0] = true;
            }
            if (YK_Controler.Dot_S[YK_Controler.SNum][0] && EN)
            {
                // The YK_Axis moves through YK_Controler.DotMove and the XB_Axis through this
                // class's DotMove; both are driven in the same scan, so the two axes move
                // together.
                YK_Controler.DotMove(Axis1, RunNum);
                DotMove(Axis2, RunNum);
                if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum))
                {
                    YK_Controler.Dot_S[YK_Controler.SNum].Byte[0] = 0;
                    PLC.DotBusy = false;
                }
            }
            YK_Controler.SNum++;
        }
        /// <summary>
        /// With Link set, the point is a transfer point inside a sequence that already holds
        /// DotBusy. It never takes or frees the lock, and it starts only while DotBusy is true, so
        /// it needs an earlier sequence that is still holding it.
        /// </summary>
        public static void Dot_PRun(YK_Axis Axis1, YK_Axis Axis2, XB_Axis Axis3, ushort RunNum, bool EN, bool Run, bool Link = false)
        {
            if (!PLC.PLCRun) return;
            if (!EN)
            {
                // A linked slot does not own DotBusy, so dropping EN clears only its own step
                // bits.
                if (!Link && YK_Controler.Dot_S[YK_Controler.SNum].Byte[0] != 0) PLC.DotBusy = false;
                YK_Controler.Dot_S[YK_Controler.SNum].Byte[0] = 0;
                Run = false;
            }
            if (Link)//转接点直接运行，不需要抬
            {
                if (Run && PLC.DotBusy && EN
              && !YK_Controler.Dot_S[YK_Controler.SNum][0]
              && !YK_Controler.Dot_S[YK_Controler.SNum][1]
              && !YK_Controler.Dot_S[YK_Controler.SNum][2])
                {
                    YK_Controler.Dot_S[YK_Controler.SNum][0] = true;
                }
                if (YK_Controler.Dot_S[YK_Controler.SNum][0] && EN)
                {
                    // On a linked point, the two YK axes go through the two-axis
                    // YK_Controler.DotMove overload, while the non-link path below drives them one
                    // at a time.
                    YK_Controler.DotMove(Axis1, Axis2, RunNum);
                    DotMove(Axis3, RunNum);
                    if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum)
                        && Axis3.DotFlag(RunNum))
                    {
                        // When all three axes arrive, the linked step ends but DotBusy is left set
                        // for the sequence that follows.
                        YK_Controler.Dot_S[YK_Controler.SNum].Byte[0] = 0;
                    }
                }
            }
            else
            {
                // The non-link path behaves like the other overloads: it takes DotBusy at start
                // and frees it when all three axes report the point reached.
                if (Run && !PLC.DotBusy && EN
              && !YK_Controler.Dot_S[YK_Controler.SNum][0]
              && !YK_Controler.Dot_S[YK_Controler.SNum][1]
              && !YK_Controler.Dot_S[YK_Controler.SNum][2])
                {
                    PLC.DotBusy = true;
                    YK_Controler.Dot_S[YK_Controler.SNum][0] = true;
                }
                if (YK_Controler.Dot_S[YK_Controler.SNum][0] && EN)
                {
                    YK_Controler.DotMove(Axis1, RunNum);
                    YK_Controler.DotMove(Axis2, RunNum);
                    DotMove(Axis3, RunNum);
                    if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum)
                        && Axis3.DotFlag(RunNum))
                    {
                        YK_Controler.Dot_S[YK_Controler.SNum].Byte[0] = 0;
                        PLC.DotBusy = false;
                    }
                }
            }

            YK_Controler.SNum++;
        }
        /// <summary>
        /// X轴 点位 ，Z轴抬落
        /// </summary>
        /// <param name="AxisX"></param>
        /// <param name="AxisZ"></param>
        /// <param name="RunNum"></param>
        /// <param name="EN"></param>
        /// <param name="Run"></param>
        public static void Dot_Run(YK_Axis AxisX, XB_Axis AxisZ, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            // Runs a sequence of up to three steps: Z to its wait point, then X to RunNum, then,
            // if Drop is set, Z down to RunNum. For example, with wait point 0, RunNum 5 and Drop
            // true, Z goes to its point 0, X to point 5, then Z to its point 5, and only then is
            // DotBusy freed.
            if (!PLC.PLCRun) return;
            if (!EN)
            {
                if (YK_Controler.Dot_S[YK_Controler.SNum].Byte[0] != 0) PLC.DotBusy = false;
                YK_Controler.Dot_S[YK_Controler.SNum].Byte[0] = 0;
                Run = false;
            }
            // Start conditions are the same as in Dot_PRun, only listed in another order.
            if (Run && !YK_Controler.Dot_S[YK_Controler.SNum][0]
                && !YK_Controler.Dot_S[YK_Controler.SNum][1]
                && !YK_Controler.Dot_S[YK_Controler.SNum][2]
            && !PLC.DotBusy
            && EN)
            {
                PLC.DotBusy = true;
                YK_Controler.Dot_S[YK_Controler.SNum][0] = true;
            }
            if (YK_Controler.Dot_S[YK_Controler.SNum][0] && EN)
            {
                // AxisZ_WaitPos is a point index into Z's own stored points, not a position value.
                DotMove(AxisZ, AxisZ_WaitPos);
                if (AxisZ.DotFlag(AxisZ_WaitPos))
                {
                    YK_Controler.Dot_S[YK_Controler.SNum][0] = false;
                    // Step 1 is checked later in this same call, so X's move is sent on the same
                    // scan that Z reports its wait point.
                    YK_Controler.Dot_S[YK_Controler.SNum][1] = true;
                }
            }
            if (YK_Controler.Dot_S[YK_Controler.SNum][1] && EN)
            {
                YK_Controler.DotMove(AxisX, RunNum);
                if (AxisX.DotFlag(RunNum))
                {
                    YK_Controler.Dot_S[YK_Controler.SNum][1] = false;
                    // Without Drop, the sequence ends after X arrives and Z stays at its wait
                    // point.
                    if (Drop)
                        YK_Controler.Dot_S[YK_Controler.SNum][2] = true;
                    else
                    {
                        YK_Controler.Dot_S[YK_Controler.SNum].Byte[0] = 0;
                        PLC.DotBusy = false;
                    }
                }
            }
            // The drop step sends Z to its stored point with the same RunNum that X used.
            if (YK_Controler.Dot_S[YK_Controler.SNum][2] && EN)
            {
                DotMove(AxisZ, RunNum);
                if (AxisZ.DotFlag(RunNum))
                {
                    YK_Controler.Dot_S[YK_Controler.SNum].Byte[0] = 0;
                    PLC.DotBusy = false;
                }
            }
            YK_Controler.SNum++;
        }
        /// <summary>
        /// X轴Y轴 点位 ，Z轴抬落
        /// </summary>
        /// <param name="AxisX"></param>
        /// <param name="AxisY"></param>
        /// <param name="AxisZ"></param>
        /// <param name="RunNum"></param>
        /// <param name="EN"></param>
        /// <param name="Run"></param>
        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, XB_Axis AxisZ, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            if (!PLC.PLCRun) return;
            if (!EN)
            {
                if (YK_Controler.Dot_S[YK_Controler.SNum].Byte[0] != 0) PLC.DotBusy = false;
                YK_Controler.Dot_S[YK_Controler.SNum].Byte[0] = 0;
                Run = false;
            }
            if (Run
                && !YK_Controler.Dot_S[YK_Controler.SNum][0]
                && !YK_Controler.Dot_S[YK_Controler.SNum][1]
                && !YK_Controler.Dot_S[YK_Controler.SNum][2]
                     && EN
             && !PLC.DotBusy)
            {
                PLC.DotBusy = true;
                YK_Controler.Dot_S[YK_Controler.SNum][0] = true;
            }
            if (YK_Controler.Dot_S[YK_Controler.SNum][0] && EN)
            {
                // Z is an XB_Axis in this overload, so it goes through this class's DotMove, while
                // X and Y go through YK_Controler.
                DotMove(AxisZ, AxisZ_WaitPos);
                if (AxisZ.DotFlag(AxisZ_WaitPos))
                {
                    YK_Controler.Dot_S[YK_Controler.SNum][0] = false;
                    YK_Controler.Dot_S[YK_Controler.SNum][1] = true;
                }
            }
            if (YK_Controler.Dot_S[YK_Controler.SNum][1] && EN)
            {
                // X and Y are sent together through the two-axis YK_Controler overload, and step 1
                // ends only when both report arrival.
                YK_Controler.DotMove(AxisX, AxisY, RunNum);
                if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum))
                {
                    YK_Controler.Dot_S[YK_Controler.SNum][1] = false;
                    if (Drop)
                        YK_Controler.Dot_S[YK_Controler.SNum][2] = true;
                    else
                    {
                        YK_Controler.Dot_S[YK_Controler.SNum].Byte[0] = 0;
                        PLC.DotBusy = false;
                    }
                }
            }
            if (YK_Controler.Dot_S[YK_Controler.SNum][2] && EN)
            {
                DotMove(AxisZ, RunNum);
                if (AxisZ.DotFlag(RunNum))
                {
                    YK_Controler.Dot_S[YK_Controler.SNum].Byte[0] = 0;
                    PLC.DotBusy = false;
                }
            }
            YK_Controler.SNum++;
        }


        /// <summary>
        /// X轴旋转 点位 ，Z轴抬落
        /// </summary>
        /// <param name="AxisX"></param>
        /// <param name="AxisC"></param>
        /// <param name="AxisZ"></param>
        /// <param name="RunNum"></param>
        /// <param name="EN"></param>
        /// <param name="Run"></param>
        public static void Dot_Run(YK_Axis AxisX, XB_Axis AxisC, YK_Axis AxisZ, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            if (!PLC.PLCRun) return;
            if (!EN)
            {
                if (YK_Controler.Dot_S[YK_Controler.SNum].Byte[0] != 0) PLC.DotBusy = false;
                YK_Controler.Dot_S[YK_Controler.SNum].Byte[0] = 0;
                Run = false;
            }
            if (Run
                && !YK_Controler.Dot_S[YK_Controler.SNum][0]
                && !YK_Controler.Dot_S[YK_Controler.SNum][1]
                && !YK_Controler.Dot_S[YK_Controler.SNum][2]
                     && EN
             && !PLC.DotBusy)
            {
                PLC.DotBusy = true;
                YK_Controler.Dot_S[YK_Controler.SNum][0] = true;
            }
            if (YK_Controler.Dot_S[YK_Controler.SNum][0] && EN)
            {
                // Here Z is a YK_Axis, so both of its moves go through YK_Controler.DotMove, and
                // the rotary axis C is the XB_Axis moved in this class.
                YK_Controler.DotMove(AxisZ, AxisZ_WaitPos);
                if (AxisZ.DotFlag(AxisZ_WaitPos))
                {
                    YK_Controler.Dot_S[YK_Controler.SNum][0] = false;
                    YK_Controler.Dot_S[YK_Controler.SNum][1] = true;
                }
            }
            if (YK_Controler.Dot_S[YK_Controler.SNum][1] && EN)
            {
                YK_Controler.DotMove(AxisX, RunNum);
                // C turns during the same step as X's travel, and the step waits for both to
                // arrive.
                DotMove(AxisC, RunNum);
                if (AxisX.DotFlag(RunNum) && AxisC.DotFlag(RunNum))
                {
                    YK_Controler.Dot_S[YK_Controler.SNum][1] = false;
                    if (Drop)
                        YK_Controler.Dot_S[YK_Controler.SNum][2] = true;
                    else
                    {
                        YK_Controler.Dot_S[YK_Controler.SNum].Byte[0] = 0;
                        PLC.DotBusy = false;
                    }
                }
            }
            if (YK_Controler.Dot_S[YK_Controler.SNum][2] && EN)
            {
                YK_Controler.DotMove(AxisZ, RunNum);
                if (AxisZ.DotFlag(RunNum))
                {
                    YK_Controler.Dot_S[YK_Controler.SNum].Byte[0] = 0;
                    PLC.DotBusy = false;
                }
            }
            YK_Controler.SNum++;
        }

        /// <summary>
        /// X轴Y轴旋转 点位 ，Z轴抬落
        /// </summary>
        /// <param name="AxisX"></param>
        /// <param name="AxisY"></param>
        /// <param name="AxisZ"></param>
        /// <param name="AxisC"></param>
        /// <param name="RunNum"></param>
        /// <param name="EN"></param>
        /// <param name="Run"></param>
        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, YK_Axis AxisZ, XB_Axis AxisC, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            if (!PLC.PLCRun) return;
            if (!EN)
            {
                if (YK_Controler.Dot_S[YK_Controler.SNum].Byte[0] != 0) PLC.DotBusy = false;
                YK_Controler.Dot_S[YK_Controler.SNum].Byte[0] = 0;
                Run = false;
            }
            if (Run
                && !YK_Controler.Dot_S[YK_Controler.SNum][0]
                && !YK_Controler.Dot_S[YK_Controler.SNum][1]
                && !YK_Controler.Dot_S[YK_Controler.SNum][2]
                     && EN
             && !PLC.DotBusy)
            {
                PLC.DotBusy = true;
                YK_Controler.Dot_S[YK_Controler.SNum][0] = true;
            }
            if (YK_Controler.Dot_S[YK_Controler.SNum][0] && EN)
            {
                YK_Controler.DotMove(AxisZ, AxisZ_WaitPos);
                if (AxisZ.DotFlag(AxisZ_WaitPos))
                {
                    YK_Controler.Dot_S[YK_Controler.SNum][0] = false;
                    YK_Controler.Dot_S[YK_Controler.SNum][1] = true;
                }
            }
            if (YK_Controler.Dot_S[YK_Controler.SNum][1] && EN)
            {
                // X and Y move through YK_Controler and C through this class, all in step 1; the
                // step needs all three to report the point reached.
                YK_Controler.DotMove(AxisX, AxisY, RunNum);
                DotMove(AxisC, RunNum);
                if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum) && AxisC.DotFlag(RunNum))
                {
                    YK_Controler.Dot_S[YK_Controler.SNum][1] = false;
                    if (Drop)
                        YK_Controler.Dot_S[YK_Controler.SNum][2] = true;
                    else
                    {
                        YK_Controler.Dot_S[YK_Controler.SNum].Byte[0] = 0;
                        PLC.DotBusy = false;
                    }
                }
            }
            if (YK_Controler.Dot_S[YK_Controler.SNum][2] && EN)
            {
                YK_Controler.DotMove(AxisZ, RunNum);
                if (AxisZ.DotFlag(RunNum))
                {
                    YK_Controler.Dot_S[YK_Controler.SNum].Byte[0] = 0;
                    PLC.DotBusy = false;
                }
            }
            YK_Controler.SNum++;
        }
        #endregion

        #region 结构体以及枚举
        /// <summary>
        /// 输入运动指令的结构体
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public unsafe struct AxisOutStruct
        {
            /// <summary>
            /// Packed with Pack = 1 so that the fields sit back to back with no padding. OutBit
            /// holds the command bits numbered by OutputIndex.
            /// </summary>
            public Main.BaseStructure.Bit8_Base OutBit;
            public ushort AccelerationTime;
            public ushort DecelerationTime;
            /// <summary>
            /// Speed and position are whole-number units here, while the XB_Axis methods take
            /// double values in its own units.
            /// </summary>
            public uint RunVelocity;
            public int RunPosition;
        }


        /// <summary>
        /// Numbers the parameter kinds from PulseMode = 0 to Scaling = 7.
        /// </summary>
        public enum AxisPara : int
        {
            /// <summary>
            /// 0：PUL+DIR；
            /// 1：CW+CCW；
            /// </summary>
            PulseMode, 
            StopTime, 
            StartSpeed, 
            HomingMode, 
            HomeVelHigh, 
            HomeVelLow,
            /// <summary>
            /// 0：Limit And Brake Input Is No No；
            /// 1：Limit Input Is No，Brake Input Is NC；
            /// 2：Limit Input Is NC，Brake Input Is No；
            /// 3：Limit And Brake Input Is NC；
            /// </summary>
            InputLogic, 
            Scaling, 
        }

        /// <summary>
        /// 运动参数设置的结构体
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public unsafe struct AxisParameterStruct
        {
            /// <summary>
            /// Unpacked view of a few settings. InputLogic is a uint-backed enum, so every field
            /// here is 4 bytes.
            /// </summary>
            public uint StartupSpeed;
            public uint HomingMode;
            public uint HomeVelHigh;
            public uint HomeVelLow;
            public InputLogic InputLogic;
            public uint Scaling;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public unsafe struct AxisStruct
        {
            public bool Jog_P;
            public bool Jog_N;
            public int TargetPosition;
            public double HomeOffset;
            /// <summary>
            /// Each fixed buffer keeps 32 point entries, so valid point indices run from 0 to 31.
            /// </summary>
            public fixed double DotPosition[32];
            public fixed double DotMaxVel[32];
            public fixed bool DotRun[32];
        }

        /// <summary>
        /// 伺服工作状态值（除信息区外，其余信息以“1”表示有效；）
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public unsafe struct AxissInStruct
        {
            /// <summary>
            /// The InBit entries are shorts, so each one has 16 bits, matching the 16 InputIndex
            /// members from 0 to 15; ErrorCode is short-backed, so its flags fit one Error entry.
            /// </summary>
            public fixed short InBit[4];
            public fixed short Error[4];
            /// <summary>
            /// Eight ints against four entries in each of the other arrays, so there are two values
            /// per entry.
            /// </summary>
            public fixed int PositionSpeed[8];
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public unsafe struct AxissParameterStruct
        {
            /// <summary>
            /// The raw parameter block, 26 uint words.
            /// </summary>
            public fixed uint AxisParameter[26];
            /// <summary>
            /// Returns the address of the first AxisParameter word, taken inside a fixed statement,
            /// for calls that need a pointer to the block.
            /// </summary>
            public IntPtr AxisParameterIntPtr
            {
                get
                {
                    fixed (uint* p = AxisParameter)
                        return (IntPtr)p;
                }
            }

            /// <summary>
            /// The per-axis settings are four-entry arrays, the same count as the InBit and Error
            /// arrays.
            /// </summary>
            public fixed double Jog_Fast[4];
            public fixed double Jog_Slow[4];
            public fixed uint Subdivide[4];
            public fixed double TurnDistance[4];
            public fixed double MaxVelocity[4];
            public fixed ushort Acc[4];
            public fixed ushort Dec[4];
            public ulong Unit;
            /// <summary>
            /// A 128-byte inline buffer kept inside the packed struct, so the layout has a fixed
            /// size.
            /// </summary>
            internal fixed byte NameBytes[128];

        }
        /// <summary>
        /// YKM_AXIS_ErrorStatus的值
        /// </summary>
        public enum ErrorCode : short
        {
            /// <summary>
            /// Flag values that can be combined; bit 11 has no member. For example, 0x3000 = 4096 +
            /// 8192 means both limit flags are set.
            /// </summary>
            StartupSpeed_LT_RunSpeed = 1 << 0,     //启动速度>最大速度
            StartupSpeed_LT_HomeVelHigh = 1 << 1,     //启动速度>回零高速
            StartupSpeed_LT_HomeVelLow = 1 << 2,     //启动速度>回零低速
            HomeVelLow_LT_HomeVelHigh = 1 << 3,     //回零高速>回零低速
            RunSpeed_LT_200000 = 1 << 4,     //最大速度>200000
            Position_LT_UpperLimit = 1 << 5,     //位置>600000
            StartupSpeed_LT_200000 = 1 << 6,     //启动速度>200000
            HomeVelHigh_LT_200000 = 1 << 7,     //回零高速>200000
            HomeVelLow_LT_200000 = 1 << 8,     //回零低速>200000
            Acc_OutOfRange = 1 << 9,     //加速度设置值超出范围
            Dec_OutOfRange = 1 << 10,    //减速度设置值超出范围
            LimitSwitchPos = 1 << 12,    //正限位信号已经有效
            LimitSwitchNeg = 1 << 13,    //负限位信号已经有效

        }
        /// <summary>
        /// HomingMode values 0 to 3 choose the direction and the high or low speed used for homing.
        /// </summary>
        public enum HomeMode : uint
        {
            Fwd_HS = 0,//默认
            Rev_HS = 1,
            Fwd_LS = 2,
            Rev_LS = 3,

        }
        /// <summary>
        /// 运动方式
        /// </summary>
        public enum PulseMode : uint
        {
            /// <summary>
            /// PUL+DIR
            /// </summary>
            PulDir = 0,//默认
            /// <summary>
            /// CW+CCW方式；
            /// </summary>
            CW_CCW = 1,
        }
        /// <summary>
        /// Uint-backed so that it fills one 4-byte field in AxisParameterStruct.
        /// </summary>
        public enum InputLogic : uint
        {
            /// <summary>
            /// 限位输入信号常开，刹车输入信号常开；(默认)
            /// </summary>
            LimitNo_BrakeNo,
            /// <summary>
            /// 限位输入信号常开，刹车输入信号常闭
            /// </summary>
            LimitNo_BrakeNC,
            /// <summary>
            /// 限位输入信号常闭，刹车输入信号常开；
            /// </summary>
            LimitNC_BrakeNo,
            /// <summary>
            /// 限位输入信号常闭，刹车输入信号常闭；
            /// </summary>
            LimitNC_BrakeNC,
        }



        /// <summary>
        /// 运动指令的状态（除信息区外，其余信息以“1”表示有效）
        /// </summary>
        public enum InputIndex : int
        {
            /// <summary>
            /// Members count from 0 as bit numbers of an input word. The two PulseStatusFlag bits
            /// together can hold the four PulseStatus values.
            /// </summary>
            PulseDirection, PulseStatusFlag1, PulseStatusFlag2,
            /// <summary>
            /// 正在回零
            /// </summary>
            Homing,
            /// <summary>
            /// 位置模式
            /// </summary>
            PositionMode,
            /// <summary>
            /// 速度模式
            /// </summary>
            VelocityMode,
            /// <summary>
            /// 已经复位
            /// </summary>
            IsHomed,
            /// <summary>
            /// 定位停止
            /// </summary>
            LocationArrival,
            /// <summary>
            /// 速度模式停止
            /// </summary>
            VelocityArrival,
            /// <summary>
            /// 正限位
            /// </summary>
            PositiveLimit,
            /// <summary>
            /// 负限位
            /// </summary>
            NegativeLimit,
            /// <summary>
            /// 原点信号
            /// </summary>
            HomeSignal,
            /// <summary>
            /// 急停
            /// </summary>
            StopSignal, Reserved0, Reserved1, Reserved2,
        }

        /// <summary>
        /// 运动指令（除信息区外，其余信息以“1”表示有效）
        /// </summary>
        public enum OutputIndex : int
        {
            /// <summary>
            /// 方向：⏫1，⏬0 
            /// </summary>
            Direction    ,
            /// <summary>
            /// Command bit numbers 0 to 6. Vmove and PMove check bits 3, 4 and 6, and set bit 4 to
            /// start a move.
            /// </summary>
            RelativeMode ,
            /// <summary>
            /// 速度模式
            /// </summary>
            VelocityMode ,
            /// <summary>
            /// 复位位置
            /// </summary>
            ResetPosition,
            /// <summary>
            /// 伺服轴动作命令产生信号 
            /// </summary>
            Start        ,
            Stop         ,
            /// <summary>
            /// 启动回零信号
            /// </summary>
            Homeing      ,
        }

        #endregion
        /// <summary>
        /// 0:已经停止
        /// 1:加速中
        /// 2:减速中
        /// 3:匀速中
        /// </summary>
        public enum PulseStatus : int
        {
            /// <summary>
            /// Values 0 to 3, so they fit in two bits.
            /// </summary>
            None, Acc, Dec, Uniform,
        }
    }
}

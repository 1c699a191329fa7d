/*
 * Runs a multi-phase move-and-drop sequence, with one overload per axis and cylinder layout. Each
 * overload first clears the Z side, by retracting cylinders or parking Z axes at a wait position.
 * It then moves the positioning axes to target RunNum and, if Drop is set, extends a cylinder or
 * lowers a Z axis. Each call works on its own slot, DotStates[StepIndex], where bits 0, 1 and 2
 * mark the phases and Byte[0] == 0 means idle, then increments StepIndex for the next call. The
 * shared flag Data.PLC.DotBusy lets only one sequence start at a time across all calls. The
 * methods must be called every pass, in the same order each pass, so that each call keeps its slot
 * while feedback (Off, On, DotFlag) advances the phases.
 */
using IxroNix.Data.Main.BaseStructure;
using IxroNix.Data.Mem;
using System.Runtime.CompilerServices;

namespace IxroNix.YKM
{
    public static unsafe partial class YK_Controler
    {
        /// <summary>
        /// Two-cylinder overload: phase 0 retracts both cylinders, phase 1 moves Axis to RunNum,
        /// and phase 2 extends the cylinder chosen by DropNum when Drop is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_Run(YK_Axis Axis, Cylinder AxisZ1, Cylinder AxisZ2, int DropNum, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            // Returns before touching anything, StepIndex included, so while PLCRun is false no
            // slot is read, written or advanced.
            if (!Data.PLC.PLCRun)
            {
                return;
            }
            // Disabling, a stop on the axis or an alarm on either cylinder clears all three phase
            // bits in one write. A running sequence holds DotBusy, so it is released here too;
            // otherwise only the DF check below or a finished sequence releases it.
            if ((!EN || Axis.StopEnable) || AxisZ1.ALM || AxisZ2.ALM)
            {
                if (DotStates[StepIndex].Byte[0] != 0) Data.PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                // Run is a value parameter; forcing it false only stops the start check below from
                // firing in this same call, so a reset and a fresh start cannot happen in one
                // pass.
                Run = false;
            }
            // A second release path keyed on Data.PLC.DF of the stop and alarm expression. It does
            // not look at this slot's bits, so it can also clear a DotBusy held by another Dot_Run
            // slot.
            if (Data.PLC.DF(Axis.StopEnable || AxisZ1.ALM || AxisZ2.ALM) && Data.PLC.DotBusy)
            {
                Data.PLC.DotBusy = false;
            }
            // Start rule: Run is requested, no sequence holds DotBusy, this slot is idle (Byte[0]
            // == 0) and EN is true. Example: if two calls see Run true in the same pass, the first
            // sets DotBusy and bit 0, and the second finds DotBusy true and waits until the first
            // sequence releases it.
            if ((Run && !Data.PLC.DotBusy && DotStates[StepIndex].Byte[0] == 0) & EN)
            {
                Data.PLC.DotBusy = true;
                DotStates[StepIndex][0] = true;
            }
            // The phases are plain ifs in order, so a bit set by one phase is acted on by the next
            // phase in the same call. For example, when both cylinders already read Off, bit 1 is
            // set and DotMove is issued before this call returns.
            if (DotStates[StepIndex][0] && EN)
            {
                // The valves are written false on every pass while phase 0 holds, not just once.
                // The phase advances only when both Off inputs confirm.
                AxisZ1.Valve = false;
                AxisZ2.Valve = false;
                if (AxisZ1.Off && AxisZ2.Off)
                {
                    DotStates[StepIndex][0] = false;
                    DotStates[StepIndex][1] = true;
                }
            }
            if (DotStates[StepIndex][1] && EN)
            {
                // DotMove is called each pass while phase 1 holds, and the phase ends only when
                // Axis.DotFlag(RunNum) is true.
                DotMove(Axis, RunNum);
                if (Axis.DotFlag(RunNum))
                {
                    DotStates[StepIndex][1] = false;
                    // Drop is read only at the moment the move finishes, so its value at that pass
                    // decides whether a drop follows. Without Drop, clearing Byte[0] returns the
                    // slot to idle and DotBusy is released for the next caller.
                    if (Drop)
                    {
                        DotStates[StepIndex][2] = true;
                    }
                    else
                    {
                        DotStates[StepIndex].Byte[0] = 0;
                        Data.PLC.DotBusy = false;
                    }
                }
            }
            if (DotStates[StepIndex][2] && EN)
            {
                // DropNum picks the cylinder to extend: 0 gives AxisZ1 and 1 gives AxisZ2. Any
                // other value matches no case, so bit 2 stays set and DotBusy stays held until a
                // disable, stop or alarm clears them.
                switch (DropNum)
                {
                    case 0:
                        AxisZ1.Valve = true;
                        if (AxisZ1.On)
                        {
                            DotStates[StepIndex].Byte[0] = 0;
                            Data.PLC.DotBusy = false;
                        }
                        break;
                    case 1:
                        AxisZ2.Valve = true;
                        if (AxisZ2.On)
                        {
                            DotStates[StepIndex].Byte[0] = 0;
                            Data.PLC.DotBusy = false;
                        }
                        break;
                }
            }
            // Advances to the next slot even when no phase ran, so every call made while PLCRun is
            // true uses exactly one DotStates entry.
            StepIndex++;
        }

        /// <summary>
        /// Same sequence as the two-cylinder overload with a third cylinder: all three are
        /// retracted and must read Off before the move, and the reset and release checks also
        /// include AxisZ3.ALM.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_Run(YK_Axis Axis, Cylinder AxisZ1, Cylinder AxisZ2, Cylinder AxisZ3, int DropNum, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            if (!Data.PLC.PLCRun)
            {
                return;
            }
            if ((!EN || Axis.StopEnable) || AxisZ1.ALM || AxisZ2.ALM || AxisZ3.ALM)
            {
                if (DotStates[StepIndex].Byte[0] != 0) Data.PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (Data.PLC.DF(Axis.StopEnable || AxisZ1.ALM || AxisZ2.ALM || AxisZ3.ALM) && Data.PLC.DotBusy)
            {
                Data.PLC.DotBusy = false;
            }
            if ((Run && !Data.PLC.DotBusy && DotStates[StepIndex].Byte[0] == 0) & EN)
            {
                Data.PLC.DotBusy = true;
                DotStates[StepIndex][0] = true;
            }
            if (DotStates[StepIndex][0] && EN)
            {
                AxisZ1.Valve = false;
                AxisZ2.Valve = false;
                AxisZ3.Valve = false;
                // All three Off inputs must be true in the same call; one slow cylinder holds the
                // whole sequence in phase 0.
                if (AxisZ1.Off && AxisZ2.Off && AxisZ3.Off)
                {
                    DotStates[StepIndex][0] = false;
                    DotStates[StepIndex][1] = true;
                }
            }
            if (DotStates[StepIndex][1] && EN)
            {
                DotMove(Axis, RunNum);
                if (Axis.DotFlag(RunNum))
                {
                    DotStates[StepIndex][1] = false;
                    if (Drop)
                    {
                        DotStates[StepIndex][2] = true;
                    }
                    else
                    {
                        DotStates[StepIndex].Byte[0] = 0;
                        Data.PLC.DotBusy = false;
                    }
                }
            }
            if (DotStates[StepIndex][2] && EN)
            {
                // DropNum values 0, 1 and 2 map to AxisZ1, AxisZ2 and AxisZ3. Any other value
                // leaves phase 2 pending, as in the two-cylinder overload.
                switch (DropNum)
                {
                    case 0:
                        AxisZ1.Valve = true;
                        if (AxisZ1.On)
                        {
                            DotStates[StepIndex].Byte[0] = 0;
                            Data.PLC.DotBusy = false;
                        }
                        break;
                    case 1:
                        AxisZ2.Valve = true;
                        if (AxisZ2.On)
                        {
                            DotStates[StepIndex].Byte[0] = 0;
                            Data.PLC.DotBusy = false;
                        }
                        break;
                    case 2:
                        AxisZ3.Valve = true;
                        if (AxisZ3.On)
                        {
                            DotStates[StepIndex].Byte[0] = 0;
                            Data.PLC.DotBusy = false;
                        }
                        break;
                }
            }
            StepIndex++;
        }

        /// <summary>
        /// Servo-Z overload: phase 0 parks AxisZ at AxisZ_WaitPos, phase 1 moves Axis to RunNum,
        /// and phase 2 (Drop only) sends AxisZ to the same RunNum target. Resets come from EN or
        /// either axis's StopEnable; there is no cylinder alarm here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_Run(YK_Axis Axis, YK_Axis AxisZ, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            if (!Data.PLC.PLCRun)
            {
                return;
            }
            if (!EN || Axis.StopEnable || AxisZ.StopEnable)
            {
                if (DotStates[StepIndex].Byte[0] != 0) Data.PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            // The DF argument does not include EN, so disabling alone releases DotBusy only
            // through the block above, and only when this slot was active.
            if (Data.PLC.DF(Axis.StopEnable || AxisZ.StopEnable) && Data.PLC.DotBusy)
            {
                Data.PLC.DotBusy = false;
            }
            if ((Run && DotStates[StepIndex].Byte[0] == 0 && !Data.PLC.DotBusy) & EN)
            {
                Data.PLC.DotBusy = true;
                DotStates[StepIndex][0] = true;
            }
            if (DotStates[StepIndex][0] && EN)
            {
                // The move on Axis in phase 1 is not issued until AxisZ reports DotFlag for the
                // wait position.
                DotMove(AxisZ, AxisZ_WaitPos);
                if (AxisZ.DotFlag(AxisZ_WaitPos))
                {
                    DotStates[StepIndex][0] = false;
                    DotStates[StepIndex][1] = true;
                }
            }
            if (DotStates[StepIndex][1] && EN)
            {
                DotMove(Axis, RunNum);
                if (Axis.DotFlag(RunNum))
                {
                    DotStates[StepIndex][1] = false;
                    if (Drop)
                    {
                        DotStates[StepIndex][2] = true;
                    }
                    else
                    {
                        DotStates[StepIndex].Byte[0] = 0;
                        Data.PLC.DotBusy = false;
                    }
                }
            }
            if (DotStates[StepIndex][2] && EN)
            {
                // The drop reuses RunNum for AxisZ, so the Z target shares its number with the
                // target given to Axis in phase 1.
                DotMove(AxisZ, RunNum);
                if (AxisZ.DotFlag(RunNum))
                {
                    DotStates[StepIndex].Byte[0] = 0;
                    Data.PLC.DotBusy = false;
                }
            }
            StepIndex++;
        }

        /// <summary>
        /// XY-only overload with a single phase. Bit 0 drives both axes through the two-axis
        /// DotMove, and the slot returns to idle once both report DotFlag(RunNum). Bits 1 and 2 are
        /// never set, and there is no Drop step.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, ushort RunNum, bool EN, bool Run)
        {
            if (!Data.PLC.PLCRun)
            {
                return;
            }
            if (!EN || AxisX.StopEnable || AxisY.StopEnable)
            {
                if (DotStates[StepIndex].Byte[0] != 0) Data.PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (Data.PLC.DF(AxisX.StopEnable || AxisY.StopEnable) && Data.PLC.DotBusy)
            {
                Data.PLC.DotBusy = false;
            }
            if ((Run && DotStates[StepIndex].Byte[0] == 0 && !Data.PLC.DotBusy) & EN)
            {
                Data.PLC.DotBusy = true;
                DotStates[StepIndex][0] = true;
            }
            if (DotStates[StepIndex][0] && EN)
            {
                DotMove(AxisX, AxisY, RunNum);
                // Both flags must be true in the same call. If one axis arrives first, DotMove
                // keeps being called each pass until the other arrives too.
                if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum))
                {
                    DotStates[StepIndex].Byte[0] = 0;
                    Data.PLC.DotBusy = false;
                }
            }
            StepIndex++;
        }

        /// <summary>
        /// XY plus servo Z: phase 0 parks AxisZ at AxisZ_WaitPos, phase 1 moves X and Y together to
        /// RunNum, and phase 2 (Drop only) sends AxisZ to RunNum.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, YK_Axis AxisZ, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            if (!Data.PLC.PLCRun)
            {
                return;
            }
            if (!EN || AxisX.StopEnable || AxisY.StopEnable || AxisZ.StopEnable)
            {
                if (DotStates[StepIndex].Byte[0] != 0) Data.PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (Data.PLC.DF(AxisX.StopEnable || AxisY.StopEnable || AxisZ.StopEnable) && Data.PLC.DotBusy)
            {
                Data.PLC.DotBusy = false;
            }
            if ((Run && DotStates[StepIndex].Byte[0] == 0 && !Data.PLC.DotBusy) & EN)
            {
                Data.PLC.DotBusy = true;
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
                // X and Y go through the two-axis DotMove call, and the phase waits on both
                // DotFlag results.
                DotMove(AxisX, AxisY, RunNum);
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
                        Data.PLC.DotBusy = false;
                    }
                }
            }
            if (DotStates[StepIndex][2] && EN)
            {
                DotMove(AxisZ, RunNum);
                if (AxisZ.DotFlag(RunNum))
                {
                    DotStates[StepIndex].Byte[0] = 0;
                    Data.PLC.DotBusy = false;
                }
            }
            StepIndex++;
        }

        /// <summary>
        /// XY plus one cylinder: phase 0 retracts AxisZ until it reads Off, phase 1 moves X and Y
        /// to RunNum, and phase 2 extends AxisZ until it reads On when Drop is set. The cylinder's
        /// ALM counts as a stop alongside the axes' StopEnable flags.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, Cylinder AxisZ, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            if (!Data.PLC.PLCRun)
            {
                return;
            }
            if (!EN || AxisX.StopEnable || AxisY.StopEnable || AxisZ.ALM)
            {
                if (DotStates[StepIndex].Byte[0] != 0) Data.PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (Data.PLC.DF(AxisX.StopEnable || AxisY.StopEnable || AxisZ.ALM) && Data.PLC.DotBusy)
            {
                Data.PLC.DotBusy = false;
            }
            if ((Run && DotStates[StepIndex].Byte[0] == 0 && !Data.PLC.DotBusy) & EN)
            {
                Data.PLC.DotBusy = true;
                DotStates[StepIndex][0] = true;
            }
            if (DotStates[StepIndex][0] && EN)
            {
                AxisZ.Valve = false;
                if (AxisZ.Off)
                {
                    DotStates[StepIndex][0] = false;
                    DotStates[StepIndex][1] = true;
                }
            }
            if (DotStates[StepIndex][1] && EN)
            {
                DotMove(AxisX, AxisY, RunNum);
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
                        Data.PLC.DotBusy = false;
                    }
                }
            }
            if (DotStates[StepIndex][2] && EN)
            {
                // In this method the valve is written false again only in phase 0 of a later run,
                // so it stays true after the sequence ends.
                AxisZ.Valve = true;
                if (AxisZ.On)
                {
                    DotStates[StepIndex].Byte[0] = 0;
                    Data.PLC.DotBusy = false;
                }
            }
            StepIndex++;
        }

        /// <summary>
        /// Differs from the XY-cylinder overload only in phase 1: AxisX and AxisC each get their
        /// own single-axis DotMove call instead of the two-axis call, and both must report
        /// DotFlag(RunNum).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_Run1(YK_Axis AxisX, YK_Axis AxisC, Cylinder AxisZ, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            if (!Data.PLC.PLCRun)
            {
                return;
            }
            if (!EN || AxisX.StopEnable || AxisC.StopEnable || AxisZ.ALM)
            {
                if (DotStates[StepIndex].Byte[0] != 0) Data.PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (Data.PLC.DF(AxisX.StopEnable || AxisC.StopEnable || AxisZ.ALM) && Data.PLC.DotBusy)
            {
                Data.PLC.DotBusy = false;
            }
            if ((Run && DotStates[StepIndex].Byte[0] == 0 && !Data.PLC.DotBusy) & EN)
            {
                Data.PLC.DotBusy = true;
                DotStates[StepIndex][0] = true;
            }
            if (DotStates[StepIndex][0] && EN)
            {
                AxisZ.Valve = false;
                if (AxisZ.Off)
                {
                    DotStates[StepIndex][0] = false;
                    DotStates[StepIndex][1] = true;
                }
            }
            if (DotStates[StepIndex][1] && EN)
            {
                // Both moves are issued each pass before either flag is checked.
                DotMove(AxisX, RunNum);
                DotMove(AxisC, RunNum);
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
                        Data.PLC.DotBusy = false;
                    }
                }
            }
            if (DotStates[StepIndex][2] && EN)
            {
                AxisZ.Valve = true;
                if (AxisZ.On)
                {
                    DotStates[StepIndex].Byte[0] = 0;
                    Data.PLC.DotBusy = false;
                }
            }
            StepIndex++;
        }

        /// <summary>
        /// XYC plus cylinder: phase 1 drives X and Y with the two-axis call and C with a
        /// single-axis call, then waits for all three DotFlag results. Phases 0 and 2 handle the
        /// cylinder as in the XY-cylinder overload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, YK_Axis AxisC, Cylinder AxisZ, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            if (!Data.PLC.PLCRun)
            {
                return;
            }
            if (!EN || AxisX.StopEnable || AxisY.StopEnable || AxisC.StopEnable || AxisZ.ALM)
            {
                if (DotStates[StepIndex].Byte[0] != 0) Data.PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (Data.PLC.DF(AxisX.StopEnable || AxisY.StopEnable || AxisC.StopEnable || AxisZ.ALM) && Data.PLC.DotBusy)
            {
                Data.PLC.DotBusy = false;
            }
            if ((Run && DotStates[StepIndex].Byte[0] == 0 && !Data.PLC.DotBusy) & EN)
            {
                Data.PLC.DotBusy = true;
                DotStates[StepIndex][0] = true;
            }
            if (DotStates[StepIndex][0] && EN)
            {
                AxisZ.Valve = false;
                if (AxisZ.Off)
                {
                    DotStates[StepIndex][0] = false;
                    DotStates[StepIndex][1] = true;
                }
            }
            if (DotStates[StepIndex][1] && EN)
            {
                DotMove(AxisX, AxisY, RunNum);
                DotMove(AxisC, RunNum);
                // A single axis that has not reported DotFlag keeps all three axes' DotMove calls
                // repeating each pass.
                if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum) && AxisC.DotFlag(RunNum))
                {
                    DotStates[StepIndex][1] = false;
                    if (Drop)
                    {
                        DotStates[StepIndex][2] = true;
                    }
                    else
                    {
                        DotStates[StepIndex].Byte[0] = 0;
                        Data.PLC.DotBusy = false;
                    }
                }
            }
            if (DotStates[StepIndex][2] && EN)
            {
                AxisZ.Valve = true;
                if (AxisZ.On)
                {
                    DotStates[StepIndex].Byte[0] = 0;
                    Data.PLC.DotBusy = false;
                }
            }
            StepIndex++;
        }

        /// <summary>
        /// Here AxisZ1 is a servo axis and AxisZ2 a cylinder. Phase 0 retracts AxisZ2 and sends
        /// AxisZ1 to RunNum, with no separate wait position; phase 1 moves X, Y and C; and phase 2
        /// only extends AxisZ2, leaving AxisZ1 where phase 0 put it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, YK_Axis AxisC, YK_Axis AxisZ1, Cylinder AxisZ2, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            if (!Data.PLC.PLCRun)
            {
                return;
            }
            if (!EN || AxisX.StopEnable || AxisY.StopEnable || AxisC.StopEnable || AxisZ1.StopEnable || AxisZ2.ALM)
            {
                if (DotStates[StepIndex].Byte[0] != 0) Data.PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (Data.PLC.DF(AxisX.StopEnable || AxisY.StopEnable || AxisC.StopEnable || AxisZ1.StopEnable || AxisZ2.ALM) && Data.PLC.DotBusy)
            {
                Data.PLC.DotBusy = false;
            }
            if ((Run && DotStates[StepIndex].Byte[0] == 0 && !Data.PLC.DotBusy) & EN)
            {
                Data.PLC.DotBusy = true;
                DotStates[StepIndex][0] = true;
            }
            if (DotStates[StepIndex][0] && EN)
            {
                AxisZ2.Valve = false;
                DotMove(AxisZ1, RunNum);
                // Both conditions must hold in the same call: AxisZ1 at RunNum and the cylinder
                // reading Off.
                if (AxisZ1.DotFlag(RunNum) && AxisZ2.Off)
                {
                    DotStates[StepIndex][0] = false;
                    DotStates[StepIndex][1] = true;
                }
            }
            if (DotStates[StepIndex][1] && EN)
            {
                DotMove(AxisX, AxisY, RunNum);
                DotMove(AxisC, RunNum);
                if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum) && AxisC.DotFlag(RunNum))
                {
                    DotStates[StepIndex][1] = false;
                    if (Drop)
                    {
                        DotStates[StepIndex][2] = true;
                    }
                    else
                    {
                        DotStates[StepIndex].Byte[0] = 0;
                        Data.PLC.DotBusy = false;
                    }
                }
            }
            if (DotStates[StepIndex][2] && EN)
            {
                AxisZ2.Valve = true;
                if (AxisZ2.On)
                {
                    DotStates[StepIndex].Byte[0] = 0;
                    Data.PLC.DotBusy = false;
                }
            }
            StepIndex++;
        }

        /// <summary>
        /// Two servo Z axes: phase 0 parks both at AxisZ_WaitPos, phase 1 moves X and Y to RunNum,
        /// and phase 2 (Drop only) lowers the Z axes chosen by AxisZ_Num.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, YK_Axis AxisZ1, YK_Axis AxisZ2, ushort AxisZ_Num, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            if (!Data.PLC.PLCRun)
            {
                return;
            }
            if (!EN || AxisX.StopEnable || AxisY.StopEnable || AxisZ1.StopEnable || AxisZ2.StopEnable)
            {
                if (DotStates[StepIndex].Byte[0] != 0) Data.PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (Data.PLC.DF(AxisX.StopEnable || AxisY.StopEnable || AxisZ1.StopEnable || AxisZ2.StopEnable) && Data.PLC.DotBusy)
            {
                Data.PLC.DotBusy = false;
            }
            if ((Run && DotStates[StepIndex].Byte[0] == 0 && !Data.PLC.DotBusy) & EN)
            {
                Data.PLC.DotBusy = true;
                DotStates[StepIndex][0] = true;
            }
            if (DotStates[StepIndex][0] && EN)
            {
                // Both Z axes are commanded each pass, and the phase waits until both report
                // DotFlag for the wait position.
                DotMove(AxisZ1, AxisZ_WaitPos);
                DotMove(AxisZ2, AxisZ_WaitPos);
                if (AxisZ1.DotFlag(AxisZ_WaitPos) && AxisZ2.DotFlag(AxisZ_WaitPos))
                {
                    DotStates[StepIndex][0] = false;
                    DotStates[StepIndex][1] = true;
                }
            }
            if (DotStates[StepIndex][1] && EN)
            {
                DotMove(AxisX, AxisY, RunNum);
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
                        Data.PLC.DotBusy = false;
                    }
                }
            }
            if (DotStates[StepIndex][2] && EN)
            {
                // AxisZ_Num 0 moves only AxisZ1 and 1 moves only AxisZ2 to RunNum. Unlike the
                // DropNum switches, the default covers every other value by moving both and
                // waiting for both flags, so AxisZ_Num 2 or 7 drives the pair.
                switch (AxisZ_Num)
                {
                    case 0:
                        DotMove(AxisZ1, RunNum);
                        if (AxisZ1.DotFlag(RunNum))
                        {
                            DotStates[StepIndex].Byte[0] = 0;
                            Data.PLC.DotBusy = false;
                        }
                        break;
                    case 1:
                        DotMove(AxisZ2, RunNum);
                        if (AxisZ2.DotFlag(RunNum))
                        {
                            DotStates[StepIndex].Byte[0] = 0;
                            Data.PLC.DotBusy = false;
                        }
                        break;
                    default:
                        DotMove(AxisZ1, RunNum);
                        DotMove(AxisZ2, RunNum);
                        if (AxisZ1.DotFlag(RunNum) && AxisZ2.DotFlag(RunNum))
                        {
                            DotStates[StepIndex].Byte[0] = 0;
                            Data.PLC.DotBusy = false;
                        }
                        break;
                }
            }
            StepIndex++;
        }

        /// <summary>
        /// Same as the two-Z overload but with two X axes: AxisX1 is paired with AxisY in the
        /// two-axis DotMove, AxisX2 gets its own call, and a stop on any of the five axes resets
        /// the slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_Run(YK_Axis AxisX1, YK_Axis AxisX2, YK_Axis AxisY, YK_Axis AxisZ1, YK_Axis AxisZ2, ushort AxisZ_Num, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            if (!Data.PLC.PLCRun)
            {
                return;
            }
            if (!EN || AxisX1.StopEnable || AxisX2.StopEnable || AxisY.StopEnable || AxisZ1.StopEnable || AxisZ2.StopEnable)
            {
                if (DotStates[StepIndex].Byte[0] != 0) Data.PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (Data.PLC.DF(AxisX1.StopEnable || AxisX2.StopEnable || AxisY.StopEnable || AxisZ1.StopEnable || AxisZ2.StopEnable) && Data.PLC.DotBusy)
            {
                Data.PLC.DotBusy = false;
            }
            if ((Run && DotStates[StepIndex].Byte[0] == 0 && !Data.PLC.DotBusy) & EN)
            {
                Data.PLC.DotBusy = true;
                DotStates[StepIndex][0] = true;
            }
            if (DotStates[StepIndex][0] && EN)
            {
                DotMove(AxisZ1, AxisZ_WaitPos);
                DotMove(AxisZ2, AxisZ_WaitPos);
                if (AxisZ1.DotFlag(AxisZ_WaitPos) && AxisZ2.DotFlag(AxisZ_WaitPos))
                {
                    DotStates[StepIndex][0] = false;
                    DotStates[StepIndex][1] = true;
                }
            }
            if (DotStates[StepIndex][1] && EN)
            {
                DotMove(AxisX1, AxisY, RunNum);
                DotMove(AxisX2, RunNum);
                // Phase 1 ends only when AxisX1, AxisX2 and AxisY all report DotFlag(RunNum) in
                // the same call.
                if (AxisX1.DotFlag(RunNum) && AxisX2.DotFlag(RunNum) && AxisY.DotFlag(RunNum))
                {
                    DotStates[StepIndex][1] = false;
                    if (Drop)
                    {
                        DotStates[StepIndex][2] = true;
                    }
                    else
                    {
                        DotStates[StepIndex].Byte[0] = 0;
                        Data.PLC.DotBusy = false;
                    }
                }
            }
            if (DotStates[StepIndex][2] && EN)
            {
                // Same Z selection as the other two-Z overload: 0 moves AxisZ1, 1 moves AxisZ2,
                // and any other value moves both.
                switch (AxisZ_Num)
                {
                    case 0:
                        DotMove(AxisZ1, RunNum);
                        if (AxisZ1.DotFlag(RunNum))
                        {
                            DotStates[StepIndex].Byte[0] = 0;
                            Data.PLC.DotBusy = false;
                        }
                        break;
                    case 1:
                        DotMove(AxisZ2, RunNum);
                        if (AxisZ2.DotFlag(RunNum))
                        {
                            DotStates[StepIndex].Byte[0] = 0;
                            Data.PLC.DotBusy = false;
                        }
                        break;
                    default:
                        DotMove(AxisZ1, RunNum);
                        DotMove(AxisZ2, RunNum);
                        if (AxisZ1.DotFlag(RunNum) && AxisZ2.DotFlag(RunNum))
                        {
                            DotStates[StepIndex].Byte[0] = 0;
                            Data.PLC.DotBusy = false;
                        }
                        break;
                }
            }
            StepIndex++;
        }
    }
}

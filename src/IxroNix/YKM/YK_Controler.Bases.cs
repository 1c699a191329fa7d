/*
 * Defines byte-packed structs for card data, axis settings and axis runtime values, plus a set of
 * Dot_Run and Dot_Run1 overloads. Each overload advances one multi-axis point-move sequence by one
 * step check per call. Each call reads and writes the state slot DotStates[StepIndex] and then
 * increments StepIndex, so the slot a sequence uses depends on its position in the call order. The
 * shared flag PLC.DotBusy acts as a lock: a sequence sets it when it starts and clears it when it
 * finishes or is aborted, so a new one cannot start while another holds it. Most overloads first
 * send their Z axes to AxisZ_WaitPos, then move the other axes to RunNum, and lower Z to RunNum
 * only when Drop asks for it. Nothing runs while PLC.PLCRun is false.
 */
using IxroNix.Data;
using IxroNix.Data.Main.BaseStructure;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using YKCat2;

namespace IxroNix.YKM
{
    public static unsafe partial class YK_Controler
    {
        /// <summary>
        /// Sequential layout with Pack = 1 places the fields back to back with no padding. Field
        /// order and field types therefore fix the byte layout, and adding, removing or reordering
        /// a field shifts every later offset.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Card_Base
        {
            public YKS_BusStatus BusStatus;
            public YKS_SysProfile SysConfig;
            /// <summary>
            /// Y_EX and Y_Keep are inline arrays of 1000 one-byte bools each, so their indices run
            /// from 0 to 999. Fixed-buffer element access is not bounds-checked, so an index
            /// outside that range reads or writes neighbouring memory.
            /// </summary>
            public unsafe fixed bool Y_EX[1000];
            public unsafe fixed bool Y_Keep[1000];
        }
        /// <summary>
        /// Packed the same way as Card_Base: the three configuration structs come first, followed
        /// by the scalar settings in declaration order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Axis_Base
        {
            public YKS_AxisConfigBase AxisConfig;
            public YKS_AxisHomeConfig HomeConfig;
            public YKS_AxisProfileBase AxisProfile;
            public ulong EnCoderSubdivide;
            public ulong Subdivide;
            public double TurnDistance;
            public double LimitSoftPosPosition;
            public double LimitSoftNegPosition;
            public double Jog_Fast;
            public double Jog_Slow;
            public double HomePos;
            public ulong Unit;
            public double INP_Tolerance;
        }
        /// <summary>
        /// Packed runtime block for one axis. Because StateBytes is 128 bytes and there is no
        /// padding, Active starts at offset 128 and ActualPosition at offset 132, right after the
        /// 4-byte uint.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct AxisEx_Base
        {
            /// <summary>
            /// StateBytes is internal while the other fields are public, so only code in the same
            /// assembly can reach these raw 128 bytes.
            /// </summary>
            internal unsafe fixed byte StateBytes[128];
            public uint Active;
            public double ActualPosition;
            public double AxisVelocity;
            public double AxisTorque;
            public double AxisLoadRate;
            public double AxisCommandPosition;
            public double AxisTargetPosition;
            public double AxisCommandVelocity;
            public double AxisCommandTorque;
            public bool LimitSoftEN;
            public bool Busy;
            public bool PowerOffClearIsHomed;
            public bool IsHomed;
            public bool Homeing;
            public bool HomeErr;
            public bool Jog_P;
            public bool Jog_N;
            public bool Update;
            /// <summary>
            /// DotPosition, DotMaxVel and DotRun are 32-entry buffers that share the index range 0
            /// to 31. The two double buffers take 256 bytes each and DotRun takes 32 bytes, and
            /// none of them is bounds-checked.
            /// </summary>
            public unsafe fixed double DotPosition[32];
            public unsafe fixed double DotMaxVel[32];
            public unsafe fixed bool DotRun[32];
            public YKS_AxisStatusBase AxisStatus;
            public YKS_AxisStatusPosition AxisStatusPosition;
            public YKS_AxisStatusFollow FollowStatus;
        }
        /// <summary>
        /// Runs up to three steps. Step 0 sends both Z axes to AxisZ_WaitPos. Step 1 moves the
        /// Axis1X/Axis1Y pair, Axis2X and AxisC to RunNum. Step 2, only when Drop is true, lowers
        /// both Z axes to RunNum. Progress is kept in DotStates[StepIndex] rather than in locals,
        /// so a call must land on the same slot on each scan to continue where it left off.
        /// </summary>
        public static void Dot_Run1(YK_Axis Axis1X, YK_Axis Axis1Y, YK_Axis Axis1Z, YK_Axis Axis2X, YK_Axis Axis2Z, YK_Axis AxisC, Enum AxisZ_WaitPos, bool Drop, Enum RunNum, bool EN, bool Run)
        {
            // While PLCRun is false nothing is changed, and StepIndex is not advanced either.
            if (PLC.PLCRun)
            {
                // Clearing EN, or any of the six axes reporting StopEnable, aborts the sequence
                // and clears the slot at once. DotBusy is released only if this slot was active,
                // so an idle call cannot free a lock held by another sequence.
                if (!EN || Axis1X.StopEnable || Axis1Y.StopEnable || Axis1Z.StopEnable || Axis2X.StopEnable || Axis2Z.StopEnable || AxisC.StopEnable)
                {
                    if (YK_Controler.DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                    YK_Controler.DotStates[StepIndex].Byte[0] = 0;
                    // Run is a by-value parameter, so clearing it only blocks the start check
                    // further down in this same call; the caller's value is unchanged.
                    Run = false;
                }
                // PLC.DF is evaluated before DotBusy, so it is called on every scan whatever the
                // lock state. Apart from a normal finish, this and the branch above, which frees
                // DotBusy when it clears a running slot, are the only places that release it.
                if (PLC.DF(Axis1X.StopEnable || Axis1Y.StopEnable || Axis1Z.StopEnable || Axis2X.StopEnable || Axis2Z.StopEnable || AxisC.StopEnable) && PLC.DotBusy)
                {
                    PLC.DotBusy = false;
                }
                // Starting needs Run to be true, not a change in Run. If Run stays true, then once
                // the sequence finishes and clears the slot and DotBusy, this check passes again
                // on the next call and step 0 begins anew, unless another sequence has taken
                // DotBusy first.
                if (Run && YK_Controler.DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy && EN)
                {
                    // The lock and step bit 0 are set together in the same call, so any later call
                    // in the same scan already sees DotBusy and cannot start its own sequence.
                    PLC.DotBusy = true;
                    YK_Controler.DotStates[StepIndex][0] = true;
                }
                // The step blocks are evaluated top to bottom in one call. A step that finishes
                // sets the next bit, and the next step issues its move in the same call instead of
                // waiting for the following scan.
                if (YK_Controler.DotStates[StepIndex][0] && EN)
                {
                    // DotMove is issued again on every call while bit 0 is set. Only
                    // DotFlag(AxisZ_WaitPos) being true on both Z axes in the same call ends the
                    // step.
                    YK_Controler.DotMove(Axis1Z, AxisZ_WaitPos);
                    YK_Controler.DotMove(Axis2Z, AxisZ_WaitPos);
                    if (Axis1Z.DotFlag(AxisZ_WaitPos) && Axis2Z.DotFlag(AxisZ_WaitPos))
                    {
                        YK_Controler.DotStates[StepIndex][0] = false;
                        YK_Controler.DotStates[StepIndex][1] = true;
                    }
                }
                if (YK_Controler.DotStates[StepIndex][1] && EN)
                {
                    YK_Controler.DotMove(Axis1X, Axis1Y, RunNum);
                    YK_Controler.DotMove(Axis2X, RunNum);
                    YK_Controler.DotMove(AxisC, RunNum);
                    // All four axes must report DotFlag(RunNum) in the same call before step 1
                    // ends; an axis that arrives early simply waits for the others.
                    if (Axis1X.DotFlag(RunNum) && Axis1Y.DotFlag(RunNum))
                    {
                        if (Axis2X.DotFlag(RunNum) && AxisC.DotFlag(RunNum))
                        {
                            YK_Controler.DotStates[StepIndex][1] = false;
                            // With Drop false the sequence ends here and leaves the Z axes at the
                            // wait position; with Drop true it continues to step 2.
                            if (Drop)
                            {
                                YK_Controler.DotStates[StepIndex][2] = true;
                            }
                            else
                            {
                                // The code treats Byte[0] as holding all of its step bits: zeroing
                                // it ends the sequence, and a non-zero value is what the abort
                                // branch reads as active. Every finish and abort in these methods
                                // resets the slot this way.
                                YK_Controler.DotStates[StepIndex].Byte[0] = 0;
                                PLC.DotBusy = false;
                            }
                        }
                    }
                }
                // The lock is released only when both Z axes have reached RunNum.
                if (YK_Controler.DotStates[StepIndex][2] && EN)
                {
                    YK_Controler.DotMove(Axis1Z, RunNum);
                    YK_Controler.DotMove(Axis2Z, RunNum);
                    if (Axis1Z.DotFlag(RunNum) && Axis2Z.DotFlag(RunNum))
                    {
                        YK_Controler.DotStates[StepIndex].Byte[0] = 0;
                        PLC.DotBusy = false;
                    }
                }
                // StepIndex is incremented on every call made while PLCRun is true, whether this
                // sequence is active or idle, so each call uses exactly one slot.
                StepIndex++;
            }
        }
        /// <summary>
        /// Follows the same three-step pattern as the six-axis Dot_Run1. The difference is that the
        /// second gantry moves as an Axis2X/Axis2Y pair through the two-axis DotMove, and there is
        /// no C axis.
        /// </summary>
        public static void Dot_Run(YK_Axis Axis1X, YK_Axis Axis1Y, YK_Axis Axis1Z, YK_Axis Axis2X, YK_Axis Axis2Y, YK_Axis Axis2Z, Enum AxisZ_WaitPos, bool Drop, Enum RunNum, bool EN, bool Run)
        {
            if (PLC.PLCRun)
            {
                // The abort and release checks cover all six axes passed in, so a stop on any one
                // of them, including an axis that is not moving in the current step, ends the
                // sequence.
                if (!EN || Axis1X.StopEnable || Axis1Y.StopEnable || Axis1Z.StopEnable || Axis2X.StopEnable || Axis2Y.StopEnable || Axis2Z.StopEnable)
                {
                    if (YK_Controler.DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                    YK_Controler.DotStates[StepIndex].Byte[0] = 0;
                    Run = false;
                }
                if (PLC.DF(Axis1X.StopEnable || Axis1Y.StopEnable || Axis1Z.StopEnable || Axis2X.StopEnable || Axis2Y.StopEnable || Axis2Z.StopEnable) && PLC.DotBusy)
                {
                    PLC.DotBusy = false;
                }
                if (Run && YK_Controler.DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy && EN)
                {
                    PLC.DotBusy = true;
                    YK_Controler.DotStates[StepIndex][0] = true;
                }
                if (YK_Controler.DotStates[StepIndex][0] && EN)
                {
                    YK_Controler.DotMove(Axis1Z, AxisZ_WaitPos);
                    YK_Controler.DotMove(Axis2Z, AxisZ_WaitPos);
                    if (Axis1Z.DotFlag(AxisZ_WaitPos) && Axis2Z.DotFlag(AxisZ_WaitPos))
                    {
                        YK_Controler.DotStates[StepIndex][0] = false;
                        YK_Controler.DotStates[StepIndex][1] = true;
                    }
                }
                if (YK_Controler.DotStates[StepIndex][1] && EN)
                {
                    YK_Controler.DotMove(Axis1X, Axis1Y, RunNum);
                    YK_Controler.DotMove(Axis2X, Axis2Y, RunNum);
                    if (Axis1X.DotFlag(RunNum) && Axis1Y.DotFlag(RunNum))
                    {
                        // Step 1 ends only when both X/Y pairs report DotFlag(RunNum) in the same
                        // call.
                        if (Axis2X.DotFlag(RunNum) && Axis2Y.DotFlag(RunNum))
                        {
                            YK_Controler.DotStates[StepIndex][1] = false;
                            if (Drop)
                            {
                                YK_Controler.DotStates[StepIndex][2] = true;
                            }
                            else
                            {
                                YK_Controler.DotStates[StepIndex].Byte[0] = 0;
                                PLC.DotBusy = false;
                            }
                        }
                    }
                }
                if (YK_Controler.DotStates[StepIndex][2] && EN)
                {
                    YK_Controler.DotMove(Axis1Z, RunNum);
                    YK_Controler.DotMove(Axis2Z, RunNum);
                    if (Axis1Z.DotFlag(RunNum) && Axis2Z.DotFlag(RunNum))
                    {
                        YK_Controler.DotStates[StepIndex].Byte[0] = 0;
                        PLC.DotBusy = false;
                    }
                }
                StepIndex++;
            }
        }
        /// <summary>
        /// Has a single step and no Z handling. The AxisX/AxisY pair, Axis1X and Axis2X all move to
        /// RunNum together. There is no Drop input, so the sequence ends as soon as all four axes
        /// arrive.
        /// </summary>
        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, YK_Axis Axis1X, YK_Axis Axis2X, Enum RunNum, bool EN, bool Run)
        {
            if (PLC.PLCRun)
            {
                if (!EN || AxisX.StopEnable || AxisY.StopEnable || Axis1X.StopEnable || Axis2X.StopEnable)
                {
                    if (YK_Controler.DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                    YK_Controler.DotStates[StepIndex].Byte[0] = 0;
                    Run = false;
                }
                if (PLC.DF(AxisX.StopEnable || AxisY.StopEnable || Axis1X.StopEnable || Axis2X.StopEnable) && PLC.DotBusy)
                {
                    PLC.DotBusy = false;
                }
                if (Run && YK_Controler.DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy && EN)
                {
                    PLC.DotBusy = true;
                    YK_Controler.DotStates[StepIndex][0] = true;
                }
                if (YK_Controler.DotStates[StepIndex][0] && EN)
                {
                    YK_Controler.DotMove(AxisX, AxisY, RunNum);
                    YK_Controler.DotMove(Axis1X, RunNum);
                    YK_Controler.DotMove(Axis2X, RunNum);
                    // For example, if AxisX, AxisY and Axis1X arrive on one scan and Axis2X two
                    // scans later, the moves keep being reissued until that later scan, when the
                    // slot is cleared and DotBusy is released.
                    if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum) && Axis1X.DotFlag(RunNum) && Axis2X.DotFlag(RunNum))
                    {
                        YK_Controler.DotStates[StepIndex].Byte[0] = 0;
                        PLC.DotBusy = false;
                    }
                }
                StepIndex++;
            }
        }
        /// <summary>
        /// Sends AxisZ1 and AxisZ2 to AxisZ_WaitPos, then moves AxisX with AxisY1 and AxisY2
        /// through the three-axis DotMove, plus AxisC1 and AxisC2. Drop is an int here and selects
        /// which Z axes are lowered afterwards.
        /// </summary>
        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY1, YK_Axis AxisY2, YK_Axis AxisZ1, YK_Axis AxisZ2, YK_Axis AxisC1, YK_Axis AxisC2, Enum AxisZ_WaitPos, int Drop, Enum RunNum, bool EN, bool Run)
        {
            if (PLC.PLCRun)
            {
                if (!EN || AxisX.StopEnable || AxisY1.StopEnable || AxisY2.StopEnable || AxisZ1.StopEnable || AxisZ2.StopEnable || AxisC1.StopEnable || AxisC2.StopEnable)
                {
                    if (YK_Controler.DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                    YK_Controler.DotStates[StepIndex].Byte[0] = 0;
                    Run = false;
                }
                if (PLC.DF(AxisX.StopEnable || AxisY1.StopEnable || AxisY2.StopEnable || AxisZ1.StopEnable || AxisZ2.StopEnable || AxisC1.StopEnable || AxisC2.StopEnable) && PLC.DotBusy)
                {
                    PLC.DotBusy = false;
                }
                if (Run && YK_Controler.DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy && EN)
                {
                    PLC.DotBusy = true;
                    YK_Controler.DotStates[StepIndex][0] = true;
                }
                if (YK_Controler.DotStates[StepIndex][0] && EN)
                {
                    YK_Controler.DotMove(AxisZ1, AxisZ_WaitPos);
                    YK_Controler.DotMove(AxisZ2, AxisZ_WaitPos);
                    if (AxisZ1.DotFlag(AxisZ_WaitPos) && AxisZ2.DotFlag(AxisZ_WaitPos))
                    {
                        YK_Controler.DotStates[StepIndex][0] = false;
                        YK_Controler.DotStates[StepIndex][1] = true;
                    }
                }
                if (YK_Controler.DotStates[StepIndex][1] && EN)
                {
                    YK_Controler.DotMove(AxisX, AxisY1, AxisY2, RunNum);
                    YK_Controler.DotMove(AxisC1, RunNum);
                    YK_Controler.DotMove(AxisC2, RunNum);
                    if (AxisX.DotFlag(RunNum) && AxisY1.DotFlag(RunNum) && AxisY2.DotFlag(RunNum))
                    {
                        if (AxisC1.DotFlag(RunNum) && AxisC2.DotFlag(RunNum))
                        {
                            // A Drop of zero or less finishes the sequence here; any positive
                            // value enters step 2.
                            if (Drop > 0)
                            {
                                // Bit 1 is cleared explicitly only on the Drop path; on the finish
                                // path, zeroing Byte[0] clears it anyway.
                                YK_Controler.DotStates[StepIndex][1] = false;
                                YK_Controler.DotStates[StepIndex][2] = true;
                            }
                            else
                            {
                                YK_Controler.DotStates[StepIndex].Byte[0] = 0;
                                PLC.DotBusy = false;
                            }
                        }
                    }
                }
                if (YK_Controler.DotStates[StepIndex][2] && EN)
                {
                    // Drop 1 lowers only AxisZ1 and Drop 2 lowers only AxisZ2, leaving the other Z
                    // axis at AxisZ_WaitPos. Drop 3 lowers both and waits for both to arrive.
                    switch (Drop)
                    {
                        case 1:
                            YK_Controler.DotMove(AxisZ1, RunNum);
                            if (AxisZ1.DotFlag(RunNum))
                            {
                                YK_Controler.DotStates[StepIndex].Byte[0] = 0;
                                PLC.DotBusy = false;
                            }
                            break;
                        case 2:
                            YK_Controler.DotMove(AxisZ2, RunNum);
                            if (AxisZ2.DotFlag(RunNum))
                            {
                                YK_Controler.DotStates[StepIndex].Byte[0] = 0;
                                PLC.DotBusy = false;
                            }
                            break;
                        case 3:
                            YK_Controler.DotMove(AxisZ1, RunNum);
                            YK_Controler.DotMove(AxisZ2, RunNum);
                            if (AxisZ1.DotFlag(RunNum) && AxisZ2.DotFlag(RunNum))
                            {
                                YK_Controler.DotStates[StepIndex].Byte[0] = 0;
                                PLC.DotBusy = false;
                            }
                            break;
                        // Any other positive Drop, 4 for example, matches no case. No move is
                        // issued, bit 2 stays set, and DotBusy stays held until EN goes false or
                        // an axis reports StopEnable.
                        default:
                            break;
                    }
                }
                StepIndex++;
            }
        }
        /// <summary>
        /// After AxisZ reaches the wait position, the order of the X/Y move and the C/A move
        /// depends on AxisA's position at that moment. Either order ends at step 7 when Drop is
        /// true.
        /// </summary>
        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, YK_Axis AxisZ, YK_Axis AxisC, YK_Axis AxisA, Enum AxisZ_WaitPos, bool Drop, Enum RunNum, bool EN, bool Run)
        {
            if (PLC.PLCRun)
            {
                if (!EN || AxisX.StopEnable || AxisY.StopEnable || AxisZ.StopEnable || AxisC.StopEnable || AxisA.StopEnable)
                {
                    if (YK_Controler.DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                    YK_Controler.DotStates[StepIndex].Byte[0] = 0;
                    Run = false;
                }
                if (PLC.DF(AxisX.StopEnable || AxisY.StopEnable || AxisZ.StopEnable || AxisC.StopEnable || AxisA.StopEnable) && PLC.DotBusy)
                {
                    PLC.DotBusy = false;
                }
                if (Run && YK_Controler.DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy && EN)
                {
                    PLC.DotBusy = true;
                    YK_Controler.DotStates[StepIndex][0] = true;
                }
                if (YK_Controler.DotStates[StepIndex][0] && EN)
                {
                    YK_Controler.DotMove(AxisZ, AxisZ_WaitPos);
                    if (AxisZ.DotFlag(AxisZ_WaitPos))
                    {
                        YK_Controler.DotStates[StepIndex][0] = false;
                        // Read once, on the call in which step 0 finishes. If |AxisA.Position| <=
                        // 5.0, X/Y moves first (bits 1 then 2); otherwise C/A moves first (bits 3
                        // then 4). For example, a position of -3.0 gives 3.0 and goes to bit 1, a
                        // position of 5.5 goes to bit 3, and exactly 5.0 takes the first path.
                        if (System.Math.Abs(AxisA.Position) <= 5.0)
                        {
                            YK_Controler.DotStates[StepIndex][1] = true;
                        }
                        else
                        {
                            YK_Controler.DotStates[StepIndex][3] = true;
                        }
                    }
                }
                if (YK_Controler.DotStates[StepIndex][1] && EN)
                {
                    YK_Controler.DotMove(AxisX, AxisY, RunNum);
                    if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum))
                    {
                        YK_Controler.DotStates[StepIndex][1] = false;
                        YK_Controler.DotStates[StepIndex][2] = true;
                    }
                }
                // Bit 2 is reached only from bit 1, so on this path C and A move only after X and
                // Y have arrived.
                if (YK_Controler.DotStates[StepIndex][2] && EN)
                {
                    YK_Controler.DotMove(AxisC, RunNum);
                    YK_Controler.DotMove(AxisA, RunNum);
                    if (AxisC.DotFlag(RunNum) && AxisA.DotFlag(RunNum))
                    {
                        YK_Controler.DotStates[StepIndex][2] = false;
                        if (Drop)
                        {
                            // Bit 7 is the lowering step that both paths share; bits 5 and 6 are
                            // never set by this method.
                            YK_Controler.DotStates[StepIndex][7] = true;
                        }
                        else
                        {
                            YK_Controler.DotStates[StepIndex].Byte[0] = 0;
                            PLC.DotBusy = false;
                        }
                    }
                }
                // Issues the same C/A moves as bit 2, but on completion it hands over to bit 4
                // (X/Y) instead of finishing.
                if (YK_Controler.DotStates[StepIndex][3] && EN)
                {
                    YK_Controler.DotMove(AxisC, RunNum);
                    YK_Controler.DotMove(AxisA, RunNum);
                    if (AxisC.DotFlag(RunNum) && AxisA.DotFlag(RunNum))
                    {
                        YK_Controler.DotStates[StepIndex][3] = false;
                        YK_Controler.DotStates[StepIndex][4] = true;
                    }
                }
                if (YK_Controler.DotStates[StepIndex][4] && EN)
                {
                    YK_Controler.DotMove(AxisX, AxisY, RunNum);
                    if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum))
                    {
                        YK_Controler.DotStates[StepIndex][4] = false;
                        if (Drop)
                        {
                            YK_Controler.DotStates[StepIndex][7] = true;
                        }
                        else
                        {
                            YK_Controler.DotStates[StepIndex].Byte[0] = 0;
                            PLC.DotBusy = false;
                        }
                    }
                }
                // Lowers AxisZ to RunNum; the slot and the lock are freed only once AxisZ reports
                // arrival.
                if (YK_Controler.DotStates[StepIndex][7] && EN)
                {
                    YK_Controler.DotMove(AxisZ, RunNum);
                    if (AxisZ.DotFlag(RunNum))
                    {
                        YK_Controler.DotStates[StepIndex].Byte[0] = 0;
                        PLC.DotBusy = false;
                    }
                }
                StepIndex++;
            }
        }
        /// <summary>
        /// Works like the five-axis overload above, with AxisX1/AxisY1 moved as a second pair
        /// alongside AxisX/AxisY in both X/Y steps (bits 1 and 4). The AxisA threshold and the bit
        /// 7 lowering step are unchanged.
        /// </summary>
        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, YK_Axis AxisZ, YK_Axis AxisC, YK_Axis AxisA, YK_Axis AxisX1, YK_Axis AxisY1, Enum AxisZ_WaitPos, bool Drop, Enum RunNum, bool EN, bool Run)
        {
            if (PLC.PLCRun)
            {
                if (!EN || AxisX.StopEnable || AxisY.StopEnable || AxisZ.StopEnable || AxisC.StopEnable || AxisA.StopEnable || AxisX1.StopEnable || AxisY1.StopEnable)
                {
                    if (YK_Controler.DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                    YK_Controler.DotStates[StepIndex].Byte[0] = 0;
                    Run = false;
                }
                if (PLC.DF(AxisX.StopEnable || AxisY.StopEnable || AxisZ.StopEnable || AxisC.StopEnable || AxisA.StopEnable || AxisX1.StopEnable || AxisY1.StopEnable) && PLC.DotBusy)
                {
                    PLC.DotBusy = false;
                }
                if (Run && YK_Controler.DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy && EN)
                {
                    PLC.DotBusy = true;
                    YK_Controler.DotStates[StepIndex][0] = true;
                }
                if (YK_Controler.DotStates[StepIndex][0] && EN)
                {
                    YK_Controler.DotMove(AxisZ, AxisZ_WaitPos);
                    if (AxisZ.DotFlag(AxisZ_WaitPos))
                    {
                        YK_Controler.DotStates[StepIndex][0] = false;
                        // Uses the same 5.0 threshold on |AxisA.Position| to choose between bits 1
                        // and 3.
                        if (System.Math.Abs(AxisA.Position) <= 5.0)
                        {
                            YK_Controler.DotStates[StepIndex][1] = true;
                        }
                        else
                        {
                            YK_Controler.DotStates[StepIndex][3] = true;
                        }
                    }
                }
                if (YK_Controler.DotStates[StepIndex][1] && EN)
                {
                    YK_Controler.DotMove(AxisX, AxisY, RunNum);
                    YK_Controler.DotMove(AxisX1, AxisY1, RunNum);
                    // All four planar axes must report DotFlag(RunNum) in the same call before C
                    // and A are moved.
                    if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum) && AxisX1.DotFlag(RunNum) && AxisY1.DotFlag(RunNum))
                    {
                        YK_Controler.DotStates[StepIndex][1] = false;
                        YK_Controler.DotStates[StepIndex][2] = true;
                    }
                }
                if (YK_Controler.DotStates[StepIndex][2] && EN)
                {
                    YK_Controler.DotMove(AxisC, RunNum);
                    YK_Controler.DotMove(AxisA, RunNum);
                    if (AxisC.DotFlag(RunNum) && AxisA.DotFlag(RunNum))
                    {
                        YK_Controler.DotStates[StepIndex][2] = false;
                        if (Drop)
                        {
                            YK_Controler.DotStates[StepIndex][7] = true;
                        }
                        else
                        {
                            YK_Controler.DotStates[StepIndex].Byte[0] = 0;
                            PLC.DotBusy = false;
                        }
                    }
                }
                if (YK_Controler.DotStates[StepIndex][3] && EN)
                {
                    YK_Controler.DotMove(AxisC, RunNum);
                    YK_Controler.DotMove(AxisA, RunNum);
                    if (AxisC.DotFlag(RunNum) && AxisA.DotFlag(RunNum))
                    {
                        YK_Controler.DotStates[StepIndex][3] = false;
                        YK_Controler.DotStates[StepIndex][4] = true;
                    }
                }
                if (YK_Controler.DotStates[StepIndex][4] && EN)
                {
                    YK_Controler.DotMove(AxisX, AxisY, RunNum);
                    YK_Controler.DotMove(AxisX1, AxisY1, RunNum);
                    // On the C/A-first path this is the last planar move; with Drop false the lock
                    // is released here.
                    if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum) && AxisX1.DotFlag(RunNum) && AxisY1.DotFlag(RunNum))
                    {
                        YK_Controler.DotStates[StepIndex][4] = false;
                        if (Drop)
                        {
                            YK_Controler.DotStates[StepIndex][7] = true;
                        }
                        else
                        {
                            YK_Controler.DotStates[StepIndex].Byte[0] = 0;
                            PLC.DotBusy = false;
                        }
                    }
                }
                if (YK_Controler.DotStates[StepIndex][7] && EN)
                {
                    YK_Controler.DotMove(AxisZ, RunNum);
                    if (AxisZ.DotFlag(RunNum))
                    {
                        YK_Controler.DotStates[StepIndex].Byte[0] = 0;
                        PLC.DotBusy = false;
                    }
                }
                StepIndex++;
            }
        }
        /// <summary>
        /// Uses a single Z axis. After AxisZ reaches AxisZ_WaitPos, the X/Y pair, AxisA and the
        /// three C axes all move to RunNum in one step, followed by an optional lowering of AxisZ.
        /// It differs from the other Dot_Run1 overload by its parameter count, which is how
        /// overload resolution picks it.
        /// </summary>
        public static void Dot_Run1(YK_Axis AxisX, YK_Axis AxisY, YK_Axis AxisZ, YK_Axis AxisA, YK_Axis AxisC1, YK_Axis AxisC2, YK_Axis AxisC3, Enum AxisZ_WaitPos, bool Drop, Enum RunNum, bool EN, bool Run)
        {
            if (PLC.PLCRun)
            {
                if (!EN || AxisX.StopEnable || AxisY.StopEnable || AxisZ.StopEnable || AxisA.StopEnable || AxisC1.StopEnable || AxisC2.StopEnable || AxisC3.StopEnable)
                {
                    if (YK_Controler.DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                    YK_Controler.DotStates[StepIndex].Byte[0] = 0;
                    Run = false;
                }
                if (PLC.DF(AxisX.StopEnable || AxisY.StopEnable || AxisZ.StopEnable || AxisA.StopEnable || AxisC1.StopEnable || AxisC2.StopEnable || AxisC3.StopEnable) && PLC.DotBusy)
                {
                    PLC.DotBusy = false;
                }
                if (Run && YK_Controler.DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy && EN)
                {
                    PLC.DotBusy = true;
                    YK_Controler.DotStates[StepIndex][0] = true;
                }
                if (YK_Controler.DotStates[StepIndex][0] && EN)
                {
                    YK_Controler.DotMove(AxisZ, AxisZ_WaitPos);
                    if (AxisZ.DotFlag(AxisZ_WaitPos))
                    {
                        YK_Controler.DotStates[StepIndex][0] = false;
                        YK_Controler.DotStates[StepIndex][1] = true;
                    }
                }
                if (YK_Controler.DotStates[StepIndex][1] && EN)
                {
                    YK_Controler.DotMove(AxisX, AxisY, RunNum);
                    YK_Controler.DotMove(AxisA, RunNum);
                    YK_Controler.DotMove(AxisC1, RunNum);
                    YK_Controler.DotMove(AxisC2, RunNum);
                    YK_Controler.DotMove(AxisC3, RunNum);
                    // All six axes must report DotFlag(RunNum) in the same call; until then every
                    // move is reissued on each call.
                    if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum) && AxisA.DotFlag(RunNum) && AxisC1.DotFlag(RunNum) && AxisC2.DotFlag(RunNum) && AxisC3.DotFlag(RunNum))
                    {
                        YK_Controler.DotStates[StepIndex][1] = false;
                        if (Drop)
                        {
                            YK_Controler.DotStates[StepIndex][2] = true;
                        }
                        else
                        {
                            YK_Controler.DotStates[StepIndex].Byte[0] = 0;
                            PLC.DotBusy = false;
                        }
                    }
                }
                // Reached only when Drop was true at the end of step 1.
                if (YK_Controler.DotStates[StepIndex][2] && EN)
                {
                    YK_Controler.DotMove(AxisZ, RunNum);
                    if (AxisZ.DotFlag(RunNum))
                    {
                        YK_Controler.DotStates[StepIndex].Byte[0] = 0;
                        PLC.DotBusy = false;
                    }
                }
                // StepIndex advances here so the next call in the order uses the following slot.
                StepIndex++;
            }
        }
    }
}

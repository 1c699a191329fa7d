/*
 * Drives point-to-point moves for groups of one to eight YK_Axis objects toward a numbered stored
 * point, one step per call, so a sequence only advances over repeated calls. Each call returns at
 * once when PLC.PLCRun is false, and multi-axis forms also return while any axis is Busy. When
 * every axis reports DotFlag for the point, the call resets run state and may record a run time on
 * the first axis. Otherwise it issues one absolute move: PMove for one axis, LineN for DotMove
 * groups, SyncN with YKE_SYNC_AXIS_ABS for DotSyncMove groups. The state lives on the axes:
 * DotRun, DotPosition, DotMaxVel, runTimeChanged and runTime.
 */
using System;
using System.Runtime.CompilerServices;
using IxroNix.Data;
using YKCat2;

namespace IxroNix.YKM
{
    public static unsafe partial class YK_Controler
    {
        /// <summary>
        /// Eight-axis DotMove built on Line8; DotSyncMove further down has the same steps but calls
        /// Sync8. RunNum indexes DotRun, DotPosition and DotMaxVel on every axis, so it must be
        /// within the range of all eight axes' tables.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void DotMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, YK_Axis Axis6, YK_Axis Axis7, YK_Axis Axis8, ushort RunNum)
        {
            // With the PLC stopped, no flag is read and no state changes, so the group stays in
            // whatever step it had reached.
            if (!PLC.PLCRun) return;
            // A single busy axis skips the whole step, the completion check included; the group
            // waits until all eight axes are idle before anything is decided.
            if (Axis1.Busy || Axis2.Busy || Axis3.Busy || Axis4.Busy || Axis5.Busy || Axis6.Busy || Axis7.Busy || Axis8.Busy) return;
            // Every axis reporting DotFlag for this point is the completion case; it holds on
            // later calls too, so the resets below repeat on each call while the flags stay set.
            if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) && Axis5.DotFlag(RunNum) && Axis6.DotFlag(RunNum) && Axis7.DotFlag(RunNum) && Axis8.DotFlag(RunNum))
            {
                // Every axis in the group is reset, not just Axis1, so no axis carries run state
                // from this point into the next command.
                Axis1.DotRunReset(); Axis2.DotRunReset(); Axis3.DotRunReset(); Axis4.DotRunReset(); Axis5.DotRunReset(); Axis6.DotRunReset(); Axis7.DotRunReset(); Axis8.DotRunReset();
                // runTimeChanged is cleared before runTime is written, so only the first completed
                // call after it is set records a time. For example, a GetRunTimeValue of 1000 and
                // a GetTimestamp of 4500 give a runTime of 3500, in StopWatch's units. Only Axis1
                // holds the group's time.
                if (Axis1.runTimeChanged) { Axis1.runTimeChanged = false; Axis1.runTime = StopWatch.GetTimestamp() - Axis1.GetRunTimeValue(); }
                return;
            }
            // A new move is issued unless Axis1 is both marked running and Busy, or its own flag
            // is set, while every other axis's flag is set too. A single axis without its flag is
            // enough to reissue.
            if ((!(Axis1.DotRun[RunNum] && Axis1.Busy) && !Axis1.DotFlag(RunNum))
                || !Axis2.DotFlag(RunNum) || !Axis3.DotFlag(RunNum) || !Axis4.DotFlag(RunNum) || !Axis5.DotFlag(RunNum) || !Axis6.DotFlag(RunNum) || !Axis7.DotFlag(RunNum) || !Axis8.DotFlag(RunNum))
            {
                // Every axis gets its own DotPosition entry for this point, but the path speed is
                // Axis1.DotMaxVel alone, so the DotMaxVel values on the other axes are not read
                // here. If Line8 returns false, nothing is marked and the next call tries again.
                if (Line8(Axis1, Axis2, Axis3, Axis4, Axis5, Axis6, Axis7, Axis8, Axis1.DotPosition[RunNum], Axis2.DotPosition[RunNum], Axis3.DotPosition[RunNum], Axis4.DotPosition[RunNum], Axis5.DotPosition[RunNum], Axis6.DotPosition[RunNum], Axis7.DotPosition[RunNum], Axis8.DotPosition[RunNum], Axis1.DotMaxVel[RunNum], Posi_Mode.绝对))
                {
                    // The resets come before the mark is set, and Axis1 is the only axis whose
                    // DotRun entry this method sets, so later checks read the group's running
                    // state from Axis1 alone.
                    Axis1.DotRunReset(); Axis2.DotRunReset(); Axis3.DotRunReset(); Axis4.DotRunReset(); Axis5.DotRunReset(); Axis6.DotRunReset(); Axis7.DotRunReset(); Axis8.DotRunReset();
                    Axis1.DotRun[RunNum] = true;
                }
            }
            else
            {
                // Only an Axis1 mark set by a successful move command leads to the check below.
                if (Axis1.DotRun[RunNum])
                {
                    // If DecQE fails for any axis between its stored DotPosition and its current
                    // TargetPosition, the Axis1 mark is cleared. A later call whose first test
                    // passes then issues the move again.
                    if (!Axis1.DecQE(Axis1.DotPosition[RunNum], Axis1.TargetPosition) || !Axis2.DecQE(Axis2.DotPosition[RunNum], Axis2.TargetPosition) || !Axis3.DecQE(Axis3.DotPosition[RunNum], Axis3.TargetPosition) || !Axis4.DecQE(Axis4.DotPosition[RunNum], Axis4.TargetPosition) || !Axis5.DecQE(Axis5.DotPosition[RunNum], Axis5.TargetPosition) || !Axis6.DecQE(Axis6.DotPosition[RunNum], Axis6.TargetPosition) || !Axis7.DecQE(Axis7.DotPosition[RunNum], Axis7.TargetPosition) || !Axis8.DecQE(Axis8.DotPosition[RunNum], Axis8.TargetPosition)) Axis1.DotRun[RunNum] = false;
                }
            }
        }

        /// <summary>
        /// Two-axis form of the cycle above, using a YKE_SYNC_AXIS_ABS Sync2 move with the same
        /// arrival, retry and run-time rules. RunNum is an int here and a ushort in the wider
        /// forms, so a negative value cannot index DotRun or DotPosition.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void DotSyncMove(YK_Axis Axis1, YK_Axis Axis2, int RunNum)
        {
            // As in the other forms, a stopped PLC leaves every flag and mark untouched.
            if (!PLC.PLCRun) return;

            // While either axis is busy, the call neither checks completion nor issues a move.
            if (Axis1.Busy || Axis2.Busy) { return; }
            if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum))
            {
                Axis1.DotRunReset();
                Axis2.DotRunReset();
                // The time is recorded once per runTimeChanged setting, because the flag is
                // cleared before the subtraction.
                if (Axis1.runTimeChanged) { Axis1.runTimeChanged = false; Axis1.runTime = StopWatch.GetTimestamp() - Axis1.GetRunTimeValue(); }
                return;
            }
            if ((!(Axis1.DotRun[RunNum] && Axis1.Busy) && !Axis1.DotFlag(RunNum)) || !Axis2.DotFlag(RunNum))
            {
                // Sync2 takes both target positions but a single speed, Axis1's DotMaxVel for this
                // point, plus the sync mode YKE_SYNC_AXIS_ABS and Posi_Mode.绝对. A false return
                // leaves the marks unchanged, so the next call tries again.
                if (Sync2(Axis1, Axis2, Axis1.DotPosition[RunNum], Axis2.DotPosition[RunNum], Axis1.DotMaxVel[RunNum], YKE_SYNC_AXIS_MODE.YKE_SYNC_AXIS_ABS, Posi_Mode.绝对))
                {
                    Axis1.DotRunReset();
                    Axis2.DotRunReset();
                    // Axis1 alone holds the group's running mark for this point.
                    Axis1.DotRun[RunNum] = true;
                }
            }
            else
            {
                if (Axis1.DotRun[RunNum])
                {
                    // Either axis failing DecQE between its stored point and its TargetPosition
                    // clears the mark, which lets a later call reissue Sync2.
                    if (!Axis1.DecQE(Axis1.DotPosition[RunNum], Axis1.TargetPosition) || !Axis2.DecQE(Axis2.DotPosition[RunNum], Axis2.TargetPosition)) Axis1.DotRun[RunNum] = false;
                }
            }
        }

        /// <summary>
        /// Three-axis form: same gate, completion and issue steps, using Sync3 with Axis1's
        /// DotMaxVel.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void DotSyncMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, ushort RunNum)
        {
            if (!PLC.PLCRun) return;
            if (Axis1.Busy || Axis2.Busy || Axis3.Busy) { return; }
            if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum))
            {
                Axis1.DotRunReset();
                Axis2.DotRunReset();
                Axis3.DotRunReset();
                if (Axis1.runTimeChanged) { Axis1.runTimeChanged = false; Axis1.runTime = StopWatch.GetTimestamp() - Axis1.GetRunTimeValue(); }
                return;
            }
            if ((!(Axis1.DotRun[RunNum] && Axis1.Busy) && !Axis1.DotFlag(RunNum)) || !Axis2.DotFlag(RunNum) || !Axis3.DotFlag(RunNum))
            {
                // A false return from Sync3 sets nothing, so the move is retried on the next call.
                if (Sync3(Axis1, Axis2, Axis3, Axis1.DotPosition[RunNum], Axis2.DotPosition[RunNum], Axis3.DotPosition[RunNum], Axis1.DotMaxVel[RunNum], YKE_SYNC_AXIS_MODE.YKE_SYNC_AXIS_ABS, Posi_Mode.绝对))
                {
                    Axis1.DotRunReset();
                    Axis2.DotRunReset();
                    Axis3.DotRunReset();
                    Axis1.DotRun[RunNum] = true;
                }
            }
            else
            {
                if (Axis1.DotRun[RunNum])
                {
                    if (!Axis1.DecQE(Axis1.DotPosition[RunNum], Axis1.TargetPosition) || !Axis2.DecQE(Axis2.DotPosition[RunNum], Axis2.TargetPosition) || !Axis3.DecQE(Axis3.DotPosition[RunNum], Axis3.TargetPosition)) Axis1.DotRun[RunNum] = false;
                }
            }
        }

        /// <summary>
        /// Four-axis form of the same step, issuing Sync4 with the four stored positions for
        /// RunNum.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void DotSyncMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, ushort RunNum)
        {
            if (!PLC.PLCRun) return;
            if (Axis1.Busy || Axis2.Busy || Axis3.Busy || Axis4.Busy) { return; }
            if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum))
            {
                Axis1.DotRunReset();
                Axis2.DotRunReset();
                Axis3.DotRunReset();
                Axis4.DotRunReset();
                if (Axis1.runTimeChanged) { Axis1.runTimeChanged = false; Axis1.runTime = StopWatch.GetTimestamp() - Axis1.GetRunTimeValue(); }
                return;
            }
            if ((!(Axis1.DotRun[RunNum] && Axis1.Busy) && !Axis1.DotFlag(RunNum)) || !Axis2.DotFlag(RunNum) || !Axis3.DotFlag(RunNum) || !Axis4.DotFlag(RunNum))
            {
                if (Sync4(Axis1, Axis2, Axis3, Axis4, Axis1.DotPosition[RunNum], Axis2.DotPosition[RunNum], Axis3.DotPosition[RunNum], Axis4.DotPosition[RunNum], Axis1.DotMaxVel[RunNum], YKE_SYNC_AXIS_MODE.YKE_SYNC_AXIS_ABS, Posi_Mode.绝对))
                {
                    Axis1.DotRunReset();
                    Axis2.DotRunReset();
                    Axis3.DotRunReset();
                    Axis4.DotRunReset();
                    Axis1.DotRun[RunNum] = true;
                }
            }
            else
            {
                if (Axis1.DotRun[RunNum])
                {
                    if (!Axis1.DecQE(Axis1.DotPosition[RunNum], Axis1.TargetPosition) || !Axis2.DecQE(Axis2.DotPosition[RunNum], Axis2.TargetPosition) || !Axis3.DecQE(Axis3.DotPosition[RunNum], Axis3.TargetPosition) || !Axis4.DecQE(Axis4.DotPosition[RunNum], Axis4.TargetPosition)) Axis1.DotRun[RunNum] = false;
                }
            }
        }

        /// <summary>
        /// Five-axis form of the same step, issuing Sync5; completion needs DotFlag on all five
        /// axes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void DotSyncMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, ushort RunNum)
        {
            if (!PLC.PLCRun) return;
            if (Axis1.Busy || Axis2.Busy || Axis3.Busy || Axis4.Busy || Axis5.Busy) { return; }
            if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) && Axis5.DotFlag(RunNum))
            {
                Axis1.DotRunReset();
                Axis2.DotRunReset();
                Axis3.DotRunReset();
                Axis4.DotRunReset();
                Axis5.DotRunReset();
                if (Axis1.runTimeChanged) { Axis1.runTimeChanged = false; Axis1.runTime = StopWatch.GetTimestamp() - Axis1.GetRunTimeValue(); }
                return;
            }
            if ((!(Axis1.DotRun[RunNum] && Axis1.Busy) && !Axis1.DotFlag(RunNum)) || !Axis2.DotFlag(RunNum) || !Axis3.DotFlag(RunNum) || !Axis4.DotFlag(RunNum) || !Axis5.DotFlag(RunNum))
            {
                if (Sync5(Axis1, Axis2, Axis3, Axis4, Axis5, Axis1.DotPosition[RunNum], Axis2.DotPosition[RunNum], Axis3.DotPosition[RunNum], Axis4.DotPosition[RunNum], Axis5.DotPosition[RunNum], Axis1.DotMaxVel[RunNum], YKE_SYNC_AXIS_MODE.YKE_SYNC_AXIS_ABS, Posi_Mode.绝对))
                {
                    Axis1.DotRunReset();
                    Axis2.DotRunReset();
                    Axis3.DotRunReset();
                    Axis4.DotRunReset();
                    Axis5.DotRunReset();
                    Axis1.DotRun[RunNum] = true;
                }
            }
            else
            {
                if (Axis1.DotRun[RunNum])
                {
                    if (!Axis1.DecQE(Axis1.DotPosition[RunNum], Axis1.TargetPosition) || !Axis2.DecQE(Axis2.DotPosition[RunNum], Axis2.TargetPosition) || !Axis3.DecQE(Axis3.DotPosition[RunNum], Axis3.TargetPosition) || !Axis4.DecQE(Axis4.DotPosition[RunNum], Axis4.TargetPosition) || !Axis5.DecQE(Axis5.DotPosition[RunNum], Axis5.TargetPosition)) Axis1.DotRun[RunNum] = false;
                }
            }
        }

        /// <summary>
        /// Six-axis form of the same step, issuing Sync6 with the shared YKE_SYNC_AXIS_ABS mode.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void DotSyncMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, YK_Axis Axis6, ushort RunNum)
        {
            if (!PLC.PLCRun) return;
            if (Axis1.Busy || Axis2.Busy || Axis3.Busy || Axis4.Busy || Axis5.Busy || Axis6.Busy) { return; }
            if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) && Axis5.DotFlag(RunNum) && Axis6.DotFlag(RunNum))
            {
                Axis1.DotRunReset();
                Axis2.DotRunReset();
                Axis3.DotRunReset();
                Axis4.DotRunReset();
                Axis5.DotRunReset();
                Axis6.DotRunReset();
                if (Axis1.runTimeChanged) { Axis1.runTimeChanged = false; Axis1.runTime = StopWatch.GetTimestamp() - Axis1.GetRunTimeValue(); }
                return;
            }
            if ((!(Axis1.DotRun[RunNum] && Axis1.Busy) && !Axis1.DotFlag(RunNum)) || !Axis2.DotFlag(RunNum) || !Axis3.DotFlag(RunNum) || !Axis4.DotFlag(RunNum) || !Axis5.DotFlag(RunNum) || !Axis6.DotFlag(RunNum))
            {
                if (Sync6(Axis1, Axis2, Axis3, Axis4, Axis5, Axis6, Axis1.DotPosition[RunNum], Axis2.DotPosition[RunNum], Axis3.DotPosition[RunNum], Axis4.DotPosition[RunNum], Axis5.DotPosition[RunNum], Axis6.DotPosition[RunNum], Axis1.DotMaxVel[RunNum], YKE_SYNC_AXIS_MODE.YKE_SYNC_AXIS_ABS, Posi_Mode.绝对))
                {
                    Axis1.DotRunReset();
                    Axis2.DotRunReset();
                    Axis3.DotRunReset();
                    Axis4.DotRunReset();
                    Axis5.DotRunReset();
                    Axis6.DotRunReset();
                    Axis1.DotRun[RunNum] = true;
                }
            }
            else
            {
                if (Axis1.DotRun[RunNum])
                {
                    if (!Axis1.DecQE(Axis1.DotPosition[RunNum], Axis1.TargetPosition) || !Axis2.DecQE(Axis2.DotPosition[RunNum], Axis2.TargetPosition) || !Axis3.DecQE(Axis3.DotPosition[RunNum], Axis3.TargetPosition) || !Axis4.DecQE(Axis4.DotPosition[RunNum], Axis4.TargetPosition) || !Axis5.DecQE(Axis5.DotPosition[RunNum], Axis5.TargetPosition) || !Axis6.DecQE(Axis6.DotPosition[RunNum], Axis6.TargetPosition)) Axis1.DotRun[RunNum] = false;
                }
            }
        }

        /// <summary>
        /// Seven-axis form of the same step, issuing Sync7; again only Axis1 keeps the DotRun mark
        /// and run time.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void DotSyncMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, YK_Axis Axis6, YK_Axis Axis7, ushort RunNum)
        {
            if (!PLC.PLCRun) return;
            if (Axis1.Busy || Axis2.Busy || Axis3.Busy || Axis4.Busy || Axis5.Busy || Axis6.Busy || Axis7.Busy) { return; }
            if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) && Axis5.DotFlag(RunNum) && Axis6.DotFlag(RunNum) && Axis7.DotFlag(RunNum))
            {
                Axis1.DotRunReset();
                Axis2.DotRunReset();
                Axis3.DotRunReset();
                Axis4.DotRunReset();
                Axis5.DotRunReset();
                Axis6.DotRunReset();
                Axis7.DotRunReset();
                if (Axis1.runTimeChanged) { Axis1.runTimeChanged = false; Axis1.runTime = StopWatch.GetTimestamp() - Axis1.GetRunTimeValue(); }
                return;
            }
            if ((!(Axis1.DotRun[RunNum] && Axis1.Busy) && !Axis1.DotFlag(RunNum)) || !Axis2.DotFlag(RunNum) || !Axis3.DotFlag(RunNum) || !Axis4.DotFlag(RunNum) || !Axis5.DotFlag(RunNum) || !Axis6.DotFlag(RunNum) || !Axis7.DotFlag(RunNum))
            {
                if (Sync7(Axis1, Axis2, Axis3, Axis4, Axis5, Axis6, Axis7, Axis1.DotPosition[RunNum], Axis2.DotPosition[RunNum], Axis3.DotPosition[RunNum], Axis4.DotPosition[RunNum], Axis5.DotPosition[RunNum], Axis6.DotPosition[RunNum], Axis7.DotPosition[RunNum], Axis1.DotMaxVel[RunNum], YKE_SYNC_AXIS_MODE.YKE_SYNC_AXIS_ABS, Posi_Mode.绝对))
                {
                    Axis1.DotRunReset();
                    Axis2.DotRunReset();
                    Axis3.DotRunReset();
                    Axis4.DotRunReset();
                    Axis5.DotRunReset();
                    Axis6.DotRunReset();
                    Axis7.DotRunReset();
                    Axis1.DotRun[RunNum] = true;
                }
            }
            else
            {
                if (Axis1.DotRun[RunNum])
                {
                    if (!Axis1.DecQE(Axis1.DotPosition[RunNum], Axis1.TargetPosition) || !Axis2.DecQE(Axis2.DotPosition[RunNum], Axis2.TargetPosition) || !Axis3.DecQE(Axis3.DotPosition[RunNum], Axis3.TargetPosition) || !Axis4.DecQE(Axis4.DotPosition[RunNum], Axis4.TargetPosition) || !Axis5.DecQE(Axis5.DotPosition[RunNum], Axis5.TargetPosition) || !Axis6.DecQE(Axis6.DotPosition[RunNum], Axis6.TargetPosition) || !Axis7.DecQE(Axis7.DotPosition[RunNum], Axis7.TargetPosition)) Axis1.DotRun[RunNum] = false;
                }
            }
        }

        /// <summary>
        /// Eight-axis synchronized form: it matches the eight-axis DotMove at the top, except that
        /// the move goes through Sync8 rather than Line8.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void DotSyncMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, YK_Axis Axis6, YK_Axis Axis7, YK_Axis Axis8, ushort RunNum)
        {
            if (!PLC.PLCRun) return;
            if (Axis1.Busy || Axis2.Busy || Axis3.Busy || Axis4.Busy || Axis5.Busy || Axis6.Busy || Axis7.Busy || Axis8.Busy) { return; }
            if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) && Axis5.DotFlag(RunNum) && Axis6.DotFlag(RunNum) && Axis7.DotFlag(RunNum) && Axis8.DotFlag(RunNum))
            {
                Axis1.DotRunReset();
                Axis2.DotRunReset();
                Axis3.DotRunReset();
                Axis4.DotRunReset();
                Axis5.DotRunReset();
                Axis6.DotRunReset();
                Axis7.DotRunReset();
                Axis8.DotRunReset();
                if (Axis1.runTimeChanged) { Axis1.runTimeChanged = false; Axis1.runTime = StopWatch.GetTimestamp() - Axis1.GetRunTimeValue(); }
                return;
            }
            if ((!(Axis1.DotRun[RunNum] && Axis1.Busy) && !Axis1.DotFlag(RunNum)) || !Axis2.DotFlag(RunNum) || !Axis3.DotFlag(RunNum) || !Axis4.DotFlag(RunNum) || !Axis5.DotFlag(RunNum) || !Axis6.DotFlag(RunNum) || !Axis7.DotFlag(RunNum) || !Axis8.DotFlag(RunNum))
            {
                if (Sync8(Axis1, Axis2, Axis3, Axis4, Axis5, Axis6, Axis7, Axis8, Axis1.DotPosition[RunNum], Axis2.DotPosition[RunNum], Axis3.DotPosition[RunNum], Axis4.DotPosition[RunNum], Axis5.DotPosition[RunNum], Axis6.DotPosition[RunNum], Axis7.DotPosition[RunNum], Axis8.DotPosition[RunNum], Axis1.DotMaxVel[RunNum], YKE_SYNC_AXIS_MODE.YKE_SYNC_AXIS_ABS, Posi_Mode.绝对))
                {
                    Axis1.DotRunReset(); Axis2.DotRunReset(); Axis3.DotRunReset(); Axis4.DotRunReset(); Axis5.DotRunReset(); Axis6.DotRunReset(); Axis7.DotRunReset(); Axis8.DotRunReset();
                    Axis1.DotRun[RunNum] = true;
                }
            }
            else
            {
                if (Axis1.DotRun[RunNum])
                {
                    if (!Axis1.DecQE(Axis1.DotPosition[RunNum], Axis1.TargetPosition) || !Axis2.DecQE(Axis2.DotPosition[RunNum], Axis2.TargetPosition) || !Axis3.DecQE(Axis3.DotPosition[RunNum], Axis3.TargetPosition) || !Axis4.DecQE(Axis4.DotPosition[RunNum], Axis4.TargetPosition) || !Axis5.DecQE(Axis5.DotPosition[RunNum], Axis5.TargetPosition) || !Axis6.DecQE(Axis6.DotPosition[RunNum], Axis6.TargetPosition) || !Axis7.DecQE(Axis7.DotPosition[RunNum], Axis7.TargetPosition) || !Axis8.DecQE(Axis8.DotPosition[RunNum], Axis8.TargetPosition)) Axis1.DotRun[RunNum] = false;
                }
            }
        }

        /// <summary>
        /// Single-axis form keyed by an enum value. Convert.ToInt32 turns the enum into its
        /// underlying integer to index the axis tables; an underlying value outside the int range
        /// throws OverflowException. Unlike the group forms, there is no early return on Busy, so a
        /// moving axis still reaches the running-mark checks below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DotMove(YK_Axis Axis, Enum RunNum)
        {
            if (!PLC.PLCRun) return;
            // DotFlag takes the enum itself, while the tables below are indexed by its converted
            // integer, so both must refer to the same point.
            if (Axis.DotFlag(RunNum))
            {
                Axis.DotRunReset();
                // Same one-time run-time capture as the group forms, on the single axis.
                if (Axis.runTimeChanged) { Axis.runTimeChanged = false; Axis.runTime = StopWatch.GetTimestamp() - Axis.GetRunTimeValue(); }
                return;
            }
            else
            {
                // A move is issued when the axis is not both marked running and Busy and its flag
                // is off. A moving axis with its mark set falls through to the else branch instead
                // of getting a second command.
                if (!(Axis.DotRun[Convert.ToInt32(RunNum)] && Axis.Busy) && !Axis.DotFlag(RunNum))
                {
                    // PMove takes the speed before the position, unlike the Line and Sync calls,
                    // which put the positions first and the speed last.
                    if (PMove(Axis, Axis.DotMaxVel[Convert.ToInt32(RunNum)], Axis.DotPosition[Convert.ToInt32(RunNum)], Posi_Mode.绝对))
                    {
                        // The reset comes before the mark is set; the explicit return makes no
                        // difference, since nothing follows in the method.
                        Axis.DotRunReset();
                        Axis.DotRun[Convert.ToInt32(RunNum)] = true;
                        return;
                    }
                }
                else
                {
                    // Here either the mark is set with the axis Busy, or the flag is set; only the
                    // marked case is checked.
                    if (Axis.DotRun[Convert.ToInt32(RunNum)])
                    {
                        // If DecQE fails while the axis is still moving, the mark is cleared. On
                        // the next call, !(false && Busy) is true, so with the flag still off
                        // PMove is issued again even though the axis is Busy.
                        if (!Axis.DecQE(Axis.DotPosition[Convert.ToInt32(RunNum)], Axis.TargetPosition))
                            Axis.DotRun[Convert.ToInt32(RunNum)] = false;
                    }
                }
            }
        }

        /// <summary>
        /// Two-axis enum form: the same group step as the DotSyncMove forms, but issuing Line2
        /// instead of a Sync call, with each table indexed by Convert.ToInt32(RunNum).
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void DotMove(YK_Axis Axis1, YK_Axis Axis2, Enum RunNum)
        {
            if (!PLC.PLCRun) return;
            if (Axis1.Busy || Axis2.Busy) { return; }
            if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum))
            {
                Axis1.DotRunReset();
                Axis2.DotRunReset();
                if (Axis1.runTimeChanged) { Axis1.runTimeChanged = false; Axis1.runTime = StopWatch.GetTimestamp() - Axis1.GetRunTimeValue(); }
                return;
            }
            // Each table access converts the enum again; all the conversions give the same index,
            // because RunNum does not change during the call.
            if ((!(Axis1.DotRun[Convert.ToInt32(RunNum)] && Axis1.Busy) && !Axis1.DotFlag(RunNum)) || !Axis2.DotFlag(RunNum))
            {
                // Line2 takes Axis1's speed for both axes; a false return leaves the mark clear,
                // so the next call retries.
                if (Line2(Axis1, Axis2, Axis1.DotPosition[Convert.ToInt32(RunNum)], Axis2.DotPosition[Convert.ToInt32(RunNum)], Axis1.DotMaxVel[Convert.ToInt32(RunNum)], Posi_Mode.绝对))
                {
                    Axis1.DotRunReset();
                    Axis2.DotRunReset();
                    Axis1.DotRun[Convert.ToInt32(RunNum)] = true;
                }
            }
            else
            {
                if (Axis1.DotRun[Convert.ToInt32(RunNum)])
                {
                    // A DecQE failure on either axis clears the Axis1 mark, so a later call can
                    // issue Line2 again.
                    if (!Axis1.DecQE(Axis1.DotPosition[Convert.ToInt32(RunNum)], Axis1.TargetPosition) || !Axis2.DecQE(Axis2.DotPosition[Convert.ToInt32(RunNum)], Axis2.TargetPosition)) Axis1.DotRun[Convert.ToInt32(RunNum)] = false;
                }
            }
        }

        /// <summary>
        /// Three-axis enum form, issuing Line3; completion needs DotFlag on all three axes, and
        /// Axis1 keeps the mark and the run time.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void DotMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, Enum RunNum)
        {
            if (!PLC.PLCRun) return;
            if (Axis1.Busy || Axis2.Busy || Axis3.Busy) { return; }
            if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum))
            {
                Axis1.DotRunReset();
                Axis2.DotRunReset();
                Axis3.DotRunReset();
                if (Axis1.runTimeChanged) { Axis1.runTimeChanged = false; Axis1.runTime = StopWatch.GetTimestamp() - Axis1.GetRunTimeValue(); }
                return;
            }
            if ((!(Axis1.DotRun[Convert.ToInt32(RunNum)] && Axis1.Busy) && !Axis1.DotFlag(RunNum)) || !Axis2.DotFlag(RunNum) || !Axis3.DotFlag(RunNum))
            {
                // Line3 receives the three stored positions for the converted index and
                // Posi_Mode.绝对; only Axis1's DotMaxVel is read.
                if (Line3(Axis1, Axis2, Axis3, Axis1.DotPosition[Convert.ToInt32(RunNum)], Axis2.DotPosition[Convert.ToInt32(RunNum)], Axis3.DotPosition[Convert.ToInt32(RunNum)], Axis1.DotMaxVel[Convert.ToInt32(RunNum)], Posi_Mode.绝对))
                {
                    Axis1.DotRunReset();
                    Axis2.DotRunReset();
                    Axis3.DotRunReset();
                    Axis1.DotRun[Convert.ToInt32(RunNum)] = true;
                }
            }
            else
            {
                if (Axis1.DotRun[Convert.ToInt32(RunNum)])
                {
                    // The mark on Axis1 is cleared when any of the three axes fails DecQE against
                    // its TargetPosition.
                    if (!Axis1.DecQE(Axis1.DotPosition[Convert.ToInt32(RunNum)], Axis1.TargetPosition) || !Axis2.DecQE(Axis2.DotPosition[Convert.ToInt32(RunNum)], Axis2.TargetPosition) || !Axis3.DecQE(Axis3.DotPosition[Convert.ToInt32(RunNum)], Axis3.TargetPosition)) Axis1.DotRun[Convert.ToInt32(RunNum)] = false;
                }
            }
        }
    }
}

/*
 * Runs moves to numbered stored points as steps of a program that is polled every scan. The
 * DotSyncMove overloads for six to eight axes send one synchronous absolute move through Sync6,
 * Sync7 or Sync8, each axis going to its own stored point. They record in Axis1.DotRun that the
 * move was issued. The Dot_PRun overloads and Dot_Run wrap a move in a step latch kept in
 * DotStates[StepIndex], guarded by the shared PLC.DotBusy flag, so a step can start only while no
 * other such step holds it. Each step call uses the current DotStates slot and then advances
 * StepIndex, so a step keeps its state across scans only if the calls run in the same order every
 * scan.
 */
using System;
using IxroNix;
using IxroNix.Data;
using IxroNix.Data.Main;
using IxroNix.Data.Mem;
using YKCat2;
using System.Runtime.CompilerServices;

namespace IxroNix.YKM
{
    public static unsafe partial class YK_Controler
    {
        /// <summary>
        /// Meant to be called repeatedly. When every axis reports DotFlag for RunNum, the point
        /// counts as reached, and Axis1's run time is captured. Otherwise it issues the Sync6 move.
        /// Only when Sync6 returns true does it reset the DotRun marks and set
        /// Axis1.DotRun[RunNum], recording that the move was issued. RunNum goes through
        /// Convert.ToInt32 and indexes each axis's DotPosition, DotMaxVel and DotRun arrays, so its
        /// value must be within those arrays.
        /// </summary>
        public static void DotSyncMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, YK_Axis Axis6, Enum RunNum)
        {
            // When PLC.PLCRun is false, every method here returns without touching any axis, slot
            // or flag.
            if (PLC.PLCRun == false) return;
            // Returning while any axis is Busy means no move is issued on top of one in progress.
            // The reached test below is also only made once all the axes are idle.
            if (Axis1.Busy || Axis2.Busy || Axis3.Busy || Axis4.Busy || Axis5.Busy || Axis6.Busy) return;
            if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) && Axis5.DotFlag(RunNum) && Axis6.DotFlag(RunNum))
            {
                Axis1.DotRunReset(); Axis2.DotRunReset(); Axis3.DotRunReset(); Axis4.DotRunReset(); Axis5.DotRunReset(); Axis6.DotRunReset();
                // runTime is the time since the move was issued: GetRunTimeValue() holds its start
                // timestamp. For example, a start of 9500 at timestamp 10000 gives 500 ticks.
                if (Axis1.runTimeChanged) { Axis1.runTimeChanged = false; Axis1.runTime = StopWatch.GetTimestamp() - Axis1.GetRunTimeValue(); }
                return;
            }
            // The Busy return above already holds here, so Axis1's clause reduces to its DotFlag
            // being false. The move is therefore issued whenever any axis has not reached its
            // point.
            if (((Axis1.DotRun[Convert.ToInt32(RunNum)] == false || Axis1.Busy == false) && Axis1.DotFlag(RunNum) == false) || Axis2.DotFlag(RunNum) == false || Axis3.DotFlag(RunNum) == false || Axis4.DotFlag(RunNum) == false || Axis5.DotFlag(RunNum) == false || Axis6.DotFlag(RunNum) == false)
            {
                // Each axis takes its target from its own DotPosition table, but the whole group
                // runs at Axis1.DotMaxVel for this point, in YKE_SYNC_AXIS_ABS mode with Posi_Mode.绝对.
                if (Sync6(Axis1, Axis2, Axis3, Axis4, Axis5, Axis6, Axis1.DotPosition[Convert.ToInt32(RunNum)], Axis2.DotPosition[Convert.ToInt32(RunNum)], Axis3.DotPosition[Convert.ToInt32(RunNum)], Axis4.DotPosition[Convert.ToInt32(RunNum)], Axis5.DotPosition[Convert.ToInt32(RunNum)], Axis6.DotPosition[Convert.ToInt32(RunNum)], Axis1.DotMaxVel[Convert.ToInt32(RunNum)], YKE_SYNC_AXIS_MODE.YKE_SYNC_AXIS_ABS, Posi_Mode.绝对))
                {
                    // If Sync6 returns false, none of these resets happen and DotRun is left as it
                    // was, so the next call simply tries the move again.
                    Axis1.DotRunReset(); Axis2.DotRunReset(); Axis3.DotRunReset(); Axis4.DotRunReset(); Axis5.DotRunReset(); Axis6.DotRunReset();
                    Axis1.DotRun[Convert.ToInt32(RunNum)] = true; return;
                }
            }
            else
            {
                // With Axis1.DotRun set, DecQE is checked on each axis between its stored point
                // and its TargetPosition. A false result on any axis clears the mark, so a later
                // call can issue the move again.
                if (Axis1.DotRun[Convert.ToInt32(RunNum)])
                {
                    if (Axis1.DecQE(Axis1.DotPosition[Convert.ToInt32(RunNum)], Axis1.TargetPosition) == false || Axis2.DecQE(Axis2.DotPosition[Convert.ToInt32(RunNum)], Axis2.TargetPosition) == false || Axis3.DecQE(Axis3.DotPosition[Convert.ToInt32(RunNum)], Axis3.TargetPosition) == false || Axis4.DecQE(Axis4.DotPosition[Convert.ToInt32(RunNum)], Axis4.TargetPosition) == false || Axis5.DecQE(Axis5.DotPosition[Convert.ToInt32(RunNum)], Axis5.TargetPosition) == false || Axis6.DecQE(Axis6.DotPosition[Convert.ToInt32(RunNum)], Axis6.TargetPosition) == false) { Axis1.DotRun[Convert.ToInt32(RunNum)] = false; }
                }
            }
        }

        /// <summary>
        /// Same sequence as the six-axis overload, with a seventh axis added to every Busy,
        /// DotFlag, reset and DecQE test and the move sent through Sync7.
        /// </summary>
        public static void DotSyncMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, YK_Axis Axis6, YK_Axis Axis7, Enum RunNum)
        {
            if (PLC.PLCRun == false) return;
            if (Axis1.Busy || Axis2.Busy || Axis3.Busy || Axis4.Busy || Axis5.Busy || Axis6.Busy || Axis7.Busy) return;
            if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) && Axis5.DotFlag(RunNum) && Axis6.DotFlag(RunNum) && Axis7.DotFlag(RunNum))
            {
                Axis1.DotRunReset(); Axis2.DotRunReset(); Axis3.DotRunReset(); Axis4.DotRunReset(); Axis5.DotRunReset(); Axis6.DotRunReset(); Axis7.DotRunReset();
                // The run time is taken only while runTimeChanged is set, and the flag is cleared
                // here. So it is captured once, by the first call that sees all axes reached,
                // until something sets the flag again.
                if (Axis1.runTimeChanged) { Axis1.runTimeChanged = false; Axis1.runTime = StopWatch.GetTimestamp() - Axis1.GetRunTimeValue(); }
                return;
            }
            if (((Axis1.DotRun[Convert.ToInt32(RunNum)] == false || Axis1.Busy == false) && Axis1.DotFlag(RunNum) == false) || Axis2.DotFlag(RunNum) == false || Axis3.DotFlag(RunNum) == false || Axis4.DotFlag(RunNum) == false || Axis5.DotFlag(RunNum) == false || Axis6.DotFlag(RunNum) == false || Axis7.DotFlag(RunNum) == false)
            {
                // As in the six-axis form, all seven axes run at Axis1.DotMaxVel for this point.
                if (Sync7(Axis1, Axis2, Axis3, Axis4, Axis5, Axis6, Axis7, Axis1.DotPosition[Convert.ToInt32(RunNum)], Axis2.DotPosition[Convert.ToInt32(RunNum)], Axis3.DotPosition[Convert.ToInt32(RunNum)], Axis4.DotPosition[Convert.ToInt32(RunNum)], Axis5.DotPosition[Convert.ToInt32(RunNum)], Axis6.DotPosition[Convert.ToInt32(RunNum)], Axis7.DotPosition[Convert.ToInt32(RunNum)], Axis1.DotMaxVel[Convert.ToInt32(RunNum)], YKE_SYNC_AXIS_MODE.YKE_SYNC_AXIS_ABS, Posi_Mode.绝对))
                {
                    Axis1.DotRunReset(); Axis2.DotRunReset(); Axis3.DotRunReset(); Axis4.DotRunReset(); Axis5.DotRunReset(); Axis6.DotRunReset(); Axis7.DotRunReset();
                    Axis1.DotRun[Convert.ToInt32(RunNum)] = true; return;
                }
            }
            else
            {
                if (Axis1.DotRun[Convert.ToInt32(RunNum)])
                {
                    if (Axis1.DecQE(Axis1.DotPosition[Convert.ToInt32(RunNum)], Axis1.TargetPosition) == false || Axis2.DecQE(Axis2.DotPosition[Convert.ToInt32(RunNum)], Axis2.TargetPosition) == false || Axis3.DecQE(Axis3.DotPosition[Convert.ToInt32(RunNum)], Axis3.TargetPosition) == false || Axis4.DecQE(Axis4.DotPosition[Convert.ToInt32(RunNum)], Axis4.TargetPosition) == false || Axis5.DecQE(Axis5.DotPosition[Convert.ToInt32(RunNum)], Axis5.TargetPosition) == false || Axis6.DecQE(Axis6.DotPosition[Convert.ToInt32(RunNum)], Axis6.TargetPosition) == false || Axis7.DecQE(Axis7.DotPosition[Convert.ToInt32(RunNum)], Axis7.TargetPosition) == false) { Axis1.DotRun[Convert.ToInt32(RunNum)] = false; }
                }
            }
        }

        /// <summary>
        /// Eight-axis form of the same sequence, using Sync8. Every test and reset covers all eight
        /// axes.
        /// </summary>
        public static void DotSyncMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, YK_Axis Axis6, YK_Axis Axis7, YK_Axis Axis8, Enum RunNum)
        {
            if (PLC.PLCRun == false) return;
            if (Axis1.Busy || Axis2.Busy || Axis3.Busy || Axis4.Busy || Axis5.Busy || Axis6.Busy || Axis7.Busy || Axis8.Busy) return;
            if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) && Axis5.DotFlag(RunNum) && Axis6.DotFlag(RunNum) && Axis7.DotFlag(RunNum) && Axis8.DotFlag(RunNum))
            {
                Axis1.DotRunReset(); Axis2.DotRunReset(); Axis3.DotRunReset(); Axis4.DotRunReset(); Axis5.DotRunReset(); Axis6.DotRunReset(); Axis7.DotRunReset(); Axis8.DotRunReset();
                if (Axis1.runTimeChanged) { Axis1.runTimeChanged = false; Axis1.runTime = StopWatch.GetTimestamp() - Axis1.GetRunTimeValue(); }
                return;
            }
            if (((Axis1.DotRun[Convert.ToInt32(RunNum)] == false || Axis1.Busy == false) && Axis1.DotFlag(RunNum) == false) || Axis2.DotFlag(RunNum) == false || Axis3.DotFlag(RunNum) == false || Axis4.DotFlag(RunNum) == false || Axis5.DotFlag(RunNum) == false || Axis6.DotFlag(RunNum) == false || Axis7.DotFlag(RunNum) == false || Axis8.DotFlag(RunNum) == false)
            {
                if (Sync8(Axis1, Axis2, Axis3, Axis4, Axis5, Axis6, Axis7, Axis8, Axis1.DotPosition[Convert.ToInt32(RunNum)], Axis2.DotPosition[Convert.ToInt32(RunNum)], Axis3.DotPosition[Convert.ToInt32(RunNum)], Axis4.DotPosition[Convert.ToInt32(RunNum)], Axis5.DotPosition[Convert.ToInt32(RunNum)], Axis6.DotPosition[Convert.ToInt32(RunNum)], Axis7.DotPosition[Convert.ToInt32(RunNum)], Axis8.DotPosition[Convert.ToInt32(RunNum)], Axis1.DotMaxVel[Convert.ToInt32(RunNum)], YKE_SYNC_AXIS_MODE.YKE_SYNC_AXIS_ABS, Posi_Mode.绝对))
                {
                    Axis1.DotRunReset(); Axis2.DotRunReset(); Axis3.DotRunReset(); Axis4.DotRunReset(); Axis5.DotRunReset(); Axis6.DotRunReset(); Axis7.DotRunReset(); Axis8.DotRunReset();
                    Axis1.DotRun[Convert.ToInt32(RunNum)] = true; return;
                }
            }
            else
            {
                if (Axis1.DotRun[Convert.ToInt32(RunNum)])
                {
                    if (Axis1.DecQE(Axis1.DotPosition[Convert.ToInt32(RunNum)], Axis1.TargetPosition) == false || Axis2.DecQE(Axis2.DotPosition[Convert.ToInt32(RunNum)], Axis2.TargetPosition) == false || Axis3.DecQE(Axis3.DotPosition[Convert.ToInt32(RunNum)], Axis3.TargetPosition) == false || Axis4.DecQE(Axis4.DotPosition[Convert.ToInt32(RunNum)], Axis4.TargetPosition) == false || Axis5.DecQE(Axis5.DotPosition[Convert.ToInt32(RunNum)], Axis5.TargetPosition) == false || Axis6.DecQE(Axis6.DotPosition[Convert.ToInt32(RunNum)], Axis6.TargetPosition) == false || Axis7.DecQE(Axis7.DotPosition[Convert.ToInt32(RunNum)], Axis7.TargetPosition) == false || Axis8.DecQE(Axis8.DotPosition[Convert.ToInt32(RunNum)], Axis8.TargetPosition) == false) { Axis1.DotRun[Convert.ToInt32(RunNum)] = false; }
                }
            }
        }

        /// <summary>
        /// One program step that moves Axis to point RunNum through DotMove. Run requests the step.
        /// It starts only while EN is true, no other step holds PLC.DotBusy and this step's slot is
        /// clear; it then claims DotBusy and sets bit 0 of its slot. While bit 0 stays set and EN
        /// holds, DotMove is called on each call. When Axis.DotFlag(RunNum) reports the point
        /// reached, the slot is zeroed and DotBusy is released. The PLCRun return exits before
        /// ++StepIndex, so StepIndex is not advanced by that call.
        /// </summary>
        public static void Dot_PRun(YK_Axis Axis, ushort RunNum, bool EN, bool Run)
        {
            if (PLC.PLCRun == false) return;
            // Dropping EN, or a StopEnable on the axis, aborts the step. DotBusy is released only
            // if this slot was active, so an idle step does not free a lock held by another step.
            // Run is forced false so the step cannot restart in the same call.
            if (EN == false || Axis.StopEnable)
            {
                if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            // Frees the shared busy flag on PLC.DF of the stop condition, so another step can take
            // the move after a stop. The stop above frees it only when this step was running.
            if (PLC.DF(Axis.StopEnable)) if (PLC.DotBusy) PLC.DotBusy = false;
            // Example: Run true, DotBusy false, a zero slot and EN true give DotBusy true and bit
            // 0 set. The next statement then calls DotMove in this same call.
            if (Run && PLC.DotBusy == false && DotStates[StepIndex].Byte[0] == 0 && EN) { PLC.DotBusy = true; DotStates[StepIndex][0] = true; }
            if (DotStates[StepIndex][0] && EN) { DotMove(Axis, RunNum); if (Axis.DotFlag(RunNum)) { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; } }
            // Moves to the slot used by the next step call. Skipping a call in one scan shifts
            // every later step onto another step's state.
            ++StepIndex;
        }

        /// <summary>
        /// Two-axis form of the step. A StopEnable on either axis aborts it, the move goes through
        /// DotSyncMove for both axes, and the step ends only when both axes report DotFlag for
        /// RunNum.
        /// </summary>
        public static void Dot_PRun(YK_Axis Axis1, YK_Axis Axis2, ushort RunNum, bool EN, bool Run)
        {
            if (PLC.PLCRun == false) return;
            if (EN == false || Axis1.StopEnable || Axis2.StopEnable)
            {
                if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (PLC.DF(Axis1.StopEnable || Axis2.StopEnable)) if (PLC.DotBusy) PLC.DotBusy = false;
            if (Run && PLC.DotBusy == false && EN && DotStates[StepIndex].Byte[0] == 0) { PLC.DotBusy = true; DotStates[StepIndex][0] = true; }
            if (DotStates[StepIndex][0] && EN) { DotSyncMove(Axis1, Axis2, RunNum); if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum)) { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; } }
            ++StepIndex;
        }

        /// <summary>
        /// Three-axis form. Any one axis's StopEnable aborts the step, and completion needs DotFlag
        /// on all three axes.
        /// </summary>
        public static void Dot_PRun(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, ushort RunNum, bool EN, bool Run)
        {
            if (PLC.PLCRun == false) return;
            if (EN == false || Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable)
            {
                if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (PLC.DF(Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable)) if (PLC.DotBusy) PLC.DotBusy = false;
            if (Run && PLC.DotBusy == false && EN && DotStates[StepIndex].Byte[0] == 0) { PLC.DotBusy = true; DotStates[StepIndex][0] = true; }
            if (DotStates[StepIndex][0] && EN) { DotSyncMove(Axis1, Axis2, Axis3, RunNum); if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum)) { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; } }
            ++StepIndex;
        }

        /// <summary>
        /// Four-axis form, with the stop and completion tests over all four axes.
        /// </summary>
        public static void Dot_PRun(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, ushort RunNum, bool EN, bool Run)
        {
            if (PLC.PLCRun == false) return;
            if (EN == false || Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable || Axis4.StopEnable)
            {
                if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (PLC.DF(Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable || Axis4.StopEnable)) if (PLC.DotBusy) PLC.DotBusy = false;
            if (Run && PLC.DotBusy == false && EN && DotStates[StepIndex].Byte[0] == 0) { PLC.DotBusy = true; DotStates[StepIndex][0] = true; }
            if (DotStates[StepIndex][0] && EN) { DotSyncMove(Axis1, Axis2, Axis3, Axis4, RunNum); if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum)) { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; } }
            ++StepIndex;
        }

        /// <summary>
        /// Five-axis form, with the stop and completion tests over all five axes.
        /// </summary>
        public static void Dot_PRun(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, ushort RunNum, bool EN, bool Run)
        {
            if (PLC.PLCRun == false) return;
            if (EN == false || Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable || Axis4.StopEnable || Axis5.StopEnable)
            {
                if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (PLC.DF(Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable || Axis4.StopEnable || Axis5.StopEnable)) if (PLC.DotBusy) PLC.DotBusy = false;
            if (Run && PLC.DotBusy == false && EN && DotStates[StepIndex].Byte[0] == 0) { PLC.DotBusy = true; DotStates[StepIndex][0] = true; }
            if (DotStates[StepIndex][0] && EN) { DotSyncMove(Axis1, Axis2, Axis3, Axis4, Axis5, RunNum); if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) && Axis5.DotFlag(RunNum)) { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; } }
            ++StepIndex;
        }

        /// <summary>
        /// Six-axis form. It calls the synchronous move for the six axes and ends only when all six
        /// report DotFlag.
        /// </summary>
        public static void Dot_PRun(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, YK_Axis Axis6, ushort RunNum, bool EN, bool Run)
        {
            if (PLC.PLCRun == false) return;
            if (EN == false || Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable || Axis4.StopEnable || Axis5.StopEnable || Axis6.StopEnable)
            {
                if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (PLC.DF(Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable || Axis4.StopEnable || Axis5.StopEnable || Axis6.StopEnable)) if (PLC.DotBusy) PLC.DotBusy = false;
            if (Run && PLC.DotBusy == false && EN && DotStates[StepIndex].Byte[0] == 0) { PLC.DotBusy = true; DotStates[StepIndex][0] = true; }
            if (DotStates[StepIndex][0] && EN) { DotSyncMove(Axis1, Axis2, Axis3, Axis4, Axis5, Axis6, RunNum); if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) && Axis5.DotFlag(RunNum) && Axis6.DotFlag(RunNum)) { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; } }
            ++StepIndex;
        }

        /// <summary>
        /// Seven-axis form, with the stop and completion tests over all seven axes.
        /// </summary>
        public static void Dot_PRun(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, YK_Axis Axis6, YK_Axis Axis7, ushort RunNum, bool EN, bool Run)
        {
            if (PLC.PLCRun == false) return;
            if (EN == false || Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable || Axis4.StopEnable || Axis5.StopEnable || Axis6.StopEnable || Axis7.StopEnable)
            {
                if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (PLC.DF(Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable || Axis4.StopEnable || Axis5.StopEnable || Axis6.StopEnable || Axis7.StopEnable)) if (PLC.DotBusy) PLC.DotBusy = false;
            if (Run && PLC.DotBusy == false && EN && DotStates[StepIndex].Byte[0] == 0) { PLC.DotBusy = true; DotStates[StepIndex][0] = true; }
            if (DotStates[StepIndex][0] && EN) { DotSyncMove(Axis1, Axis2, Axis3, Axis4, Axis5, Axis6, Axis7, RunNum); if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) && Axis5.DotFlag(RunNum) && Axis6.DotFlag(RunNum) && Axis7.DotFlag(RunNum)) { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; } }
            ++StepIndex;
        }

        /// <summary>
        /// Eight-axis form, with the stop and completion tests over all eight axes.
        /// </summary>
        public static void Dot_PRun(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, YK_Axis Axis6, YK_Axis Axis7, YK_Axis Axis8, ushort RunNum, bool EN, bool Run)
        {
            if (PLC.PLCRun == false) return;
            if (EN == false || Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable || Axis4.StopEnable || Axis5.StopEnable || Axis6.StopEnable || Axis7.StopEnable || Axis8.StopEnable)
            {
                if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (PLC.DF(Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable || Axis4.StopEnable || Axis5.StopEnable || Axis6.StopEnable || Axis7.StopEnable || Axis8.StopEnable)) if (PLC.DotBusy) PLC.DotBusy = false;
            if (Run && PLC.DotBusy == false && EN && DotStates[StepIndex].Byte[0] == 0) { PLC.DotBusy = true; DotStates[StepIndex][0] = true; }
            if (DotStates[StepIndex][0] && EN) { DotSyncMove(Axis1, Axis2, Axis3, Axis4, Axis5, Axis6, Axis7, Axis8, RunNum); if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) && Axis5.DotFlag(RunNum) && Axis6.DotFlag(RunNum) && Axis7.DotFlag(RunNum) && Axis8.DotFlag(RunNum)) { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; } }
            ++StepIndex;
        }

        /// <summary>
        /// Step that moves Axis together with the Cylinder AxisZ in phases held as bits of its
        /// slot. Bit 0 sets AxisZ.Valve false and waits for AxisZ.Off. Bit 1 runs DotMove until
        /// Axis.DotFlag(RunNum). If Drop is true, bit 2 then sets AxisZ.Valve true and waits for
        /// AxisZ.On. An AxisZ.ALM aborts the step the same way a StopEnable does. PLC.DotBusy stays
        /// held until the last phase ends.
        /// </summary>
        public static void Dot_Run(YK_Axis Axis, Cylinder AxisZ, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            if (PLC.PLCRun == false) return;
            if (EN == false || Axis.StopEnable || AxisZ.ALM)
            {
                if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            // DotBusy is also released on PLC.DF of the combined stop-or-alarm condition, not just
            // of StopEnable.
            if (PLC.DF(Axis.StopEnable || AxisZ.ALM)) if (PLC.DotBusy) PLC.DotBusy = false;
            if (Run && PLC.DotBusy == false && DotStates[StepIndex].Byte[0] == 0 && EN) { PLC.DotBusy = true; DotStates[StepIndex][0] = true; }
            // The phases are tested in order within one call, so a phase that sets the next bit
            // lets that phase run at once. For example, with AxisZ.Off already true, DotMove is
            // called in the same call that starts the step.
            if (DotStates[StepIndex][0] && EN) { AxisZ.Valve = false; if (AxisZ.Off) { DotStates[StepIndex][0] = false; DotStates[StepIndex][1] = true; } }
            // With Drop false the step ends right after the move. With Drop true, bit 1 hands over
            // to bit 2 and DotBusy stays held.
            if (DotStates[StepIndex][1] && EN) { DotMove(Axis, RunNum); if (Axis.DotFlag(RunNum)) { DotStates[StepIndex][1] = false; if (Drop) DotStates[StepIndex][2] = true; else { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; } } }
            // The step ends by zeroing Byte[0], the same value the abort test above treats as
            // active, and by releasing DotBusy.
            if (DotStates[StepIndex][2] && EN) { AxisZ.Valve = true; if (AxisZ.On) { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; } }
            ++StepIndex;
        }
    }
}

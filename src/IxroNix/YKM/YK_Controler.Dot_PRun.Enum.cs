/*
 * Runs point-to-point motion sequences for servo axes and pneumatic cylinders as small step
 * machines that are called again on every pass of the control loop. Each call returns at once when
 * PLC.PLCRun is false. Otherwise it works on the state slot DotStates[StepIndex] and advances
 * StepIndex at the end, so a call site keeps the same slot only while the calls run in the same
 * order on every pass. A start needs Run and EN true, an idle slot (Byte[0] == 0) and PLC.DotBusy
 * clear; the call then sets DotBusy, so only one of these sequences runs at a time across the
 * calls in this file. Later calls repeat the move or valve command of the active step and go on to
 * the next step once DotFlag, On or Off reports arrival; finishing zeroes the slot and releases
 * DotBusy, and EN going false or a stop flag zeroes it as well.
 */
using IxroNix.Data;
using IxroNix.Data.Main;
using IxroNix.Data.Mem;
using System;
using System.Runtime.CompilerServices;

namespace IxroNix.YKM
{
    public static unsafe partial class YK_Controler
    {
        /// <summary>
        /// 移动到指定点位
        /// </summary>
        /// <param name="AxisX">X轴</param>
        /// <param name="AxisY">Y轴</param>
        /// <param name="AxisZ">Z轴</param>
        /// <param name="AxisA">A轴</param>
        /// <param name="AxisC1">C轴1</param>
        /// <param name="AxisC2">C轴2</param>
        /// <param name="AxisC3">C轴3</param>
        /// <param name="AxisZ_WaitPos">Z轴等待点位</param>
        /// <param name="Drop">放料</param>
        /// <param name="RunNum">坐标点位</param>
        /// <param name="EN">使能</param>
        /// <param name="Run">启动</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_Run1(YK_Axis AxisX, YK_Axis AxisY, YK_Axis AxisZ, YK_Axis AxisA, YK_Axis AxisC1, YK_Axis AxisC2,YK_Axis AxisC3, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            // The early return comes before StepIndex++, so while the controller is not running
            // this slot's step bits and DotBusy stay exactly as they were.
            if (!IxroNix.Data.PLC.PLCRun)
                return;
            // An abort zeroes the slot whatever step it was in. An idle slot leaves DotBusy alone,
            // so a call site whose EN is false does not free a sequence that a different call site
            // is running.
            if (!EN || AxisX.StopEnable|| AxisY.StopEnable || AxisZ.StopEnable || AxisA.StopEnable || AxisC1.StopEnable || AxisC2.StopEnable || AxisC3.StopEnable)
            {
                if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                // Run is a value parameter, so clearing it only stops the start check below from
                // firing later in this same call; the caller's own flag is untouched.
                Run = false;
            }
            // DotBusy is shared by every sequence call, so a stop has to release it or no other
            // sequence could start afterwards. This release follows PLC.DF of the combined stop
            // flags, not this slot's own bits; the branch above frees it when it clears a running
            // slot.
            if (PLC.DF(AxisX.StopEnable || AxisY.StopEnable || AxisZ.StopEnable || AxisA.StopEnable || AxisC1.StopEnable || AxisC2.StopEnable || AxisC3.StopEnable) && PLC.DotBusy)
            {
                PLC.DotBusy = false;
            }
            // All four conditions are needed. A Run that arrives while another sequence holds
            // DotBusy is not latched, so the start only happens on a later call where Run is still
            // true and DotBusy has cleared.
            if ((Run && DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy) && EN)
            {
                PLC.DotBusy = true;
                // The step blocks below run in the same call, so the first move command is issued
                // on the start call itself.
                DotStates[StepIndex][0] = true;
            }
            if (DotStates[StepIndex][0] && EN)
            {
                // Z goes to its wait point before any other axis moves, and the move is issued
                // again on every call until DotFlag reports arrival.
                DotMove(AxisZ, AxisZ_WaitPos);
                if (AxisZ.DotFlag(AxisZ_WaitPos))
                {
                    // Switching from step 0 to step 1 in place lets the step 1 block run in this
                    // same call. For example, if Z already reports AxisZ_WaitPos, a single call
                    // starts, leaves step 0 and issues the X/Y, A and C moves.
                    DotStates[StepIndex][0] = false;
                    DotStates[StepIndex][1] = true;
                }
            }
            if (DotStates[StepIndex][1] && EN)
            {
                // X and Y share one two-axis DotMove call while A and C1 to C3 each get their own;
                // Z is not commanded in this step and is not part of the arrival check.
                DotMove(AxisX, AxisY, RunNum);
                DotMove(AxisA, RunNum);
                DotMove(AxisC1, RunNum);
                DotMove(AxisC2, RunNum);
                DotMove(AxisC3, RunNum);
                // The step ends only when all six axes report RunNum; one lagging axis keeps the
                // step, and with it DotBusy, held.
                if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum) && AxisA.DotFlag(RunNum) && AxisC1.DotFlag(RunNum) && AxisC2.DotFlag(RunNum) && AxisC3.DotFlag(RunNum))
                {
                    DotStates[StepIndex][1] = false;
                    // Drop picks the last step: true moves on to step 2 for Z, false ends the
                    // sequence here by zeroing the slot and releasing DotBusy.
                    if (Drop)
                        DotStates[StepIndex][2] = true;
                    else
                    {
                        DotStates[StepIndex].Byte[0] = 0;
                        PLC.DotBusy = false;
                    }
                }
            }
            if (DotStates[StepIndex][2] && EN)
            {
                // Z is sent to the same point number RunNum as the other axes, not to
                // AxisZ_WaitPos.
                DotMove(AxisZ, RunNum);
                if (AxisZ.DotFlag(RunNum))
                {
                    // Writing 0 to Byte[0] clears every step bit at once and returns the slot to
                    // idle, ready for the next Run.
                    DotStates[StepIndex].Byte[0] = 0;
                    PLC.DotBusy = false;
                }
            }
            // StepIndex advances even when nothing ran, so every call uses exactly one slot per
            // pass whatever its state.
            StepIndex++;
        }
        /// <summary>
        /// 移动带料轴到指定点位
        /// </summary>
        /// <param name="Axis">Y轴</param>
        /// <param name="RunNum">坐标点位</param>
        /// <param name="EN">使能</param>
        /// <param name="Run">启动</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_PRun(YK_Axis Axis, Enum RunNum, bool EN, bool Run)
        {
            if (!IxroNix.Data.PLC.PLCRun)
                return;
            // Only this axis's stop flag and EN can abort this overload.
            if (!EN || Axis.StopEnable)
            {
                if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (PLC.DF(Axis.StopEnable) && PLC.DotBusy)
            {
                PLC.DotBusy = false;
            }
            if ((Run &&  !PLC.DotBusy && DotStates[StepIndex].Byte[0] == 0) && EN)
            {
                PLC.DotBusy = true;
                DotStates[StepIndex][0] = true;
            }
            if (DotStates[StepIndex][0] && EN)
            {
                // This overload has a single step: the axis is commanded toward the enum point
                // RunNum on each call until DotFlag confirms it, then the slot goes idle in the
                // same call.
                DotMove(Axis, RunNum);
                if (Axis.DotFlag(RunNum))
                {
                    // Every finish in this file pairs these two writes, so an idle slot never
                    // keeps DotBusy held on its own.
                    DotStates[StepIndex].Byte[0] = 0;
                    PLC.DotBusy = false;
                }
            }
            StepIndex++;
        }
        /// <summary>
        /// 移动带料轴到指定点位
        /// </summary>
        /// <param name="Axis1">X轴</param>
        /// <param name="Axis2">Y轴</param>
        /// <param name="RunNum">坐标点位</param>
        /// <param name="EN">使能</param>
        /// <param name="Run">启动</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_PRun(YK_Axis Axis1, YK_Axis Axis2, Enum RunNum, bool EN, bool Run)
        {
            if (!IxroNix.Data.PLC.PLCRun)
                return;
            if (!EN || Axis1.StopEnable || Axis2.StopEnable)
            {
                if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (PLC.DF(Axis1.StopEnable || Axis2.StopEnable) && PLC.DotBusy)
            {
                PLC.DotBusy = false;
            }
            // This is the same start rule as the other overloads with the slot check placed last;
            // the && chain gives the same result in any order.
            if ((Run && !PLC.DotBusy) && EN && DotStates[StepIndex].Byte[0] == 0)
            {
                PLC.DotBusy = true;
                DotStates[StepIndex][0] = true;
            }
            if (DotStates[StepIndex][0] && EN)
            {
                // Unlike the single-axis overload, the axes go through one DotSyncMove call and
                // completion needs DotFlag from both; if either stop flag rises first, the abort
                // branch above ends the sequence instead.
                DotSyncMove(Axis1, Axis2, RunNum);
                if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum))
                {
                    DotStates[StepIndex].Byte[0] = 0;
                    PLC.DotBusy = false;
                }
            }
            StepIndex++;
        }
        /// <summary>
        /// 移动带料轴到指定点位
        /// </summary>
        /// <param name="Axis1">X轴</param>
        /// <param name="Axis2">Y轴</param>
        /// <param name="Axis3">Z轴</param>
        /// <param name="RunNum">坐标点位</param>
        /// <param name="EN">使能</param>
        /// <param name="Run">启动</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_PRun(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3,  Enum RunNum, bool EN, bool Run)
        {
            if (!IxroNix.Data.PLC.PLCRun)
                return;
            if (!EN || Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable)
            {
                if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (PLC.DF(Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable) && PLC.DotBusy)
            {
                PLC.DotBusy = false;
            }
            if ((Run && !PLC.DotBusy) && EN && DotStates[StepIndex].Byte[0] == 0)
            {
                PLC.DotBusy = true;
                DotStates[StepIndex][0] = true;
            }
            if (DotStates[StepIndex][0] && EN)
            {
                // Three axes share one DotSyncMove call, and arrival is the AND of all three
                // DotFlag results.
                DotSyncMove(Axis1, Axis2, Axis3, RunNum);
                if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum))
                {
                    DotStates[StepIndex].Byte[0] = 0;
                    PLC.DotBusy = false;
                }
            }
            StepIndex++;
        }
        /// <summary>
        /// 移动带料轴到指定点位
        /// </summary>
        /// <param name="Axis1">X轴</param>
        /// <param name="Axis2">Y轴</param>
        /// <param name="Axis3">Z轴</param>
        /// <param name="Axis4">A轴</param>
        /// <param name="RunNum">坐标点位</param>
        /// <param name="EN">使能</param>
        /// <param name="Run">启动</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_PRun(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4,  Enum RunNum, bool EN, bool Run)
        {
            if (!IxroNix.Data.PLC.PLCRun)
                return;
            if (!EN || Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable || Axis4.StopEnable)
            {
                if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (PLC.DF(Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable || Axis4.StopEnable) && PLC.DotBusy)
            {
                PLC.DotBusy = false;
            }
            if ((Run && !PLC.DotBusy) && EN && DotStates[StepIndex].Byte[0] == 0)
            {
                PLC.DotBusy = true;
                DotStates[StepIndex][0] = true;
            }
            if (DotStates[StepIndex][0] && EN)
            {
                DotSyncMove(Axis1, Axis2, Axis3, Axis4, RunNum);
                // All four axes must report RunNum before the slot clears; until then DotBusy
                // keeps every other sequence from starting.
                if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum))
                {
                    DotStates[StepIndex].Byte[0] = 0;
                    PLC.DotBusy = false;
                }
            }
            StepIndex++;
        }
        /// <summary>
        /// 移动带料轴到指定点位
        /// </summary>
        /// <param name="Axis1">X轴</param>
        /// <param name="Axis2">Y轴</param>
        /// <param name="Axis3">Z轴</param>
        /// <param name="Axis4">A轴</param>
        /// <param name="Axis5">C1轴</param>
        /// <param name="RunNum">坐标点位</param>
        /// <param name="EN">使能</param>
        /// <param name="Run">启动</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_PRun(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4,YK_Axis Axis5, Enum RunNum, bool EN, bool Run)
        {
            if (!IxroNix.Data.PLC.PLCRun)
                return;
            // Any of the five stop flags aborts, and PLC.DF is given the OR of the same five, so
            // the release below depends on the group and not on which axis stopped.
            if (!EN || Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable || Axis4.StopEnable || Axis5.StopEnable)
            {
                if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (PLC.DF(Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable || Axis4.StopEnable || Axis5.StopEnable) && PLC.DotBusy)
            {
                PLC.DotBusy = false;
            }
            if ((Run && !PLC.DotBusy) && EN && DotStates[StepIndex].Byte[0] == 0)
            {
                PLC.DotBusy = true;
                DotStates[StepIndex][0] = true;
            }
            if (DotStates[StepIndex][0] && EN)
            {
                DotSyncMove(Axis1, Axis2, Axis3, Axis4, Axis5, RunNum);
                if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum)&&Axis5.DotFlag(RunNum))
                {
                    DotStates[StepIndex].Byte[0] = 0;
                    PLC.DotBusy = false;
                }
            }
            StepIndex++;
        }
        /// <summary>
        /// 移动带料轴到指定点位
        /// </summary>
        /// <param name="Axis1">X轴</param>
        /// <param name="Axis2">Y轴</param>
        /// <param name="Axis3">Z轴</param>
        /// <param name="Axis4">A轴</param>
        /// <param name="Axis5">C1轴</param>
        /// <param name="Axis6">C2轴</param>
        /// <param name="RunNum">坐标点位</param>
        /// <param name="EN">使能</param>
        /// <param name="Run">启动</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_PRun(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, YK_Axis Axis6, Enum RunNum, bool EN, bool Run)
        {
            if (!IxroNix.Data.PLC.PLCRun)
                return;
            if (!EN || Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable || Axis4.StopEnable || Axis5.StopEnable || Axis6.StopEnable)
            {
                if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (PLC.DF(Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable || Axis4.StopEnable || Axis5.StopEnable || Axis6.StopEnable) && PLC.DotBusy)
            {
                PLC.DotBusy = false;
            }
            if ((Run && !PLC.DotBusy) && EN && DotStates[StepIndex].Byte[0] == 0)
            {
                PLC.DotBusy = true;
                DotStates[StepIndex][0] = true;
            }
            if (DotStates[StepIndex][0] && EN)
            {
                // The Dot_PRun overloads differ only in how many axes they pass to the move call
                // and check for arrival; this one handles six.
                DotSyncMove(Axis1, Axis2, Axis3, Axis4, Axis5,Axis6, RunNum);
                if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) && Axis5.DotFlag(RunNum)&&Axis6.DotFlag(RunNum))
                {
                    DotStates[StepIndex].Byte[0] = 0;
                    PLC.DotBusy = false;
                }
            }
            StepIndex++;
        }
        /// <summary>
        /// 移动带料轴到指定点位
        /// </summary>
        /// <param name="Axis1">X轴</param>
        /// <param name="Axis2">Y轴</param>
        /// <param name="Axis3">Z轴</param>
        /// <param name="Axis4">A轴</param>
        /// <param name="Axis5">C1轴</param>
        /// <param name="Axis6">C2轴</param>
        /// <param name="Axis7">C3轴</param>
        /// <param name="RunNum">坐标点位</param>
        /// <param name="EN">使能</param>
        /// <param name="Run">启动</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_PRun(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5,YK_Axis Axis6, YK_Axis Axis7, Enum RunNum, bool EN, bool Run)
        {
            if (!IxroNix.Data.PLC.PLCRun)
                return;
            if (!EN || Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable || Axis4.StopEnable || Axis5.StopEnable || Axis6.StopEnable || Axis7.StopEnable)
            {
                if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            // The abort test and the PLC.DF argument list the same seven flags; editing one list
            // without the other would let an abort and the busy release disagree.
            if (PLC.DF(Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable || Axis4.StopEnable || Axis5.StopEnable || Axis6.StopEnable || Axis7.StopEnable) && PLC.DotBusy)
            {
                PLC.DotBusy = false;
            }
            if ((Run && !PLC.DotBusy) && EN && DotStates[StepIndex].Byte[0] == 0)
            {
                PLC.DotBusy = true;
                DotStates[StepIndex][0] = true;
            }
            if (DotStates[StepIndex][0] && EN)
            {
                DotSyncMove(Axis1, Axis2, Axis3, Axis4, Axis5, Axis6, Axis7, RunNum);
                if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) && Axis5.DotFlag(RunNum) && Axis6.DotFlag(RunNum) && Axis7.DotFlag(RunNum))
                {
                    DotStates[StepIndex].Byte[0] = 0;
                    PLC.DotBusy = false;
                }
            }
            StepIndex++;
        }
        /// <summary>
        /// 移动带料轴到指定点位
        /// </summary>
        /// <param name="Axis1">X轴</param>
        /// <param name="Axis2">Y轴</param>
        /// <param name="Axis3">Z轴</param>
        /// <param name="Axis4">A轴</param>
        /// <param name="Axis5">C1轴</param>
        /// <param name="Axis6">C2轴</param>
        /// <param name="Axis7">C3轴</param>
        /// <param name="Axis8">第8轴</param>
        /// <param name="RunNum">坐标点位</param>
        /// <param name="EN">使能</param>
        /// <param name="Run">启动</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_PRun(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5,YK_Axis Axis6, YK_Axis Axis7, YK_Axis Axis8, Enum RunNum, bool EN, bool Run)
        {
            if (!IxroNix.Data.PLC.PLCRun)
                return;
            if (!EN || Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable || Axis4.StopEnable || Axis5.StopEnable || Axis6.StopEnable || Axis7.StopEnable || Axis8.StopEnable)
            {
                if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (PLC.DF(Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable || Axis4.StopEnable || Axis5.StopEnable || Axis6.StopEnable || Axis7.StopEnable || Axis8.StopEnable) && PLC.DotBusy)
            {
                PLC.DotBusy = false;
            }
            if ((Run && !PLC.DotBusy) && EN && DotStates[StepIndex].Byte[0] == 0)
            {
                PLC.DotBusy = true;
                DotStates[StepIndex][0] = true;
            }
            if (DotStates[StepIndex][0] && EN)
            {
                // With eight axes in one DotSyncMove, the finish still waits for every DotFlag,
                // and the slot uses the same single step 0 as the smaller overloads.
                DotSyncMove(Axis1, Axis2, Axis3, Axis4, Axis5,Axis6, Axis7, Axis8, RunNum);
                if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) && Axis5.DotFlag(RunNum) && Axis6.DotFlag(RunNum) && Axis7.DotFlag(RunNum) && Axis8.DotFlag(RunNum))
                {
                    DotStates[StepIndex].Byte[0] = 0;
                    PLC.DotBusy = false;
                }
            }
            StepIndex++;
        }
        /// <summary>
        /// 移动带料轴到指定带气缸的点位
        /// </summary>
        /// <param name="Axis">Y轴</param>
        /// <param name="AxisZ">Z轴</param>
        /// <param name="Drop">放料</param>
        /// <param name="RunNum">坐标点位</param>
        /// <param name="EN">使能</param>
        /// <param name="Run">启动</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_Run(YK_Axis Axis,  Cylinder AxisZ, bool Drop,  Enum RunNum, bool EN, bool Run)
        {
            if (!IxroNix.Data.PLC.PLCRun)
                return;
            // For the cylinder the abort condition is its ALM flag rather than a stop flag.
            if (!EN || Axis.StopEnable || AxisZ.ALM)
            {
                if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (PLC.DF(Axis.StopEnable || AxisZ.ALM) && PLC.DotBusy)
            {
                PLC.DotBusy = false;
            }
            if ((Run && !PLC.DotBusy&& DotStates[StepIndex].Byte[0] == 0) && EN)
            {
                PLC.DotBusy = true;
                DotStates[StepIndex][0] = true;
            }
            if (DotStates[StepIndex][0] && EN)
            {
                // Valve is written false on every call in step 0, and the axis does not move until
                // Off reports true.
                AxisZ.Valve = false;
                if (AxisZ.Off)
                {
                    // Moving to step 1 in place lets DotMove run in this same call when Off is
                    // already true.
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
                    // With Drop false the sequence ends with the valve still off; with Drop true,
                    // step 2 turns it on at the point.
                    if (Drop)
                        DotStates[StepIndex][2] = true;
                    else
                    {
                        DotStates[StepIndex].Byte[0] = 0;
                        PLC.DotBusy = false;
                    }
                }
            }
            if (DotStates[StepIndex][2] && EN)
            {
                // Valve stays true after the sequence ends; it is only written false again when a
                // later start runs step 0.
                AxisZ.Valve = true;
                // The slot only finishes once On arrives; until then DotBusy stays held unless EN
                // goes false or ALM or the axis stop flag rises.
                if (AxisZ.On)
                {
                    DotStates[StepIndex].Byte[0] = 0;
                    PLC.DotBusy = false;
                }
            }
            StepIndex++;
        }
        /// <summary>
        /// 移动带料轴到指定带气缸的点位
        /// </summary>
        /// <param name="Axis">Y轴</param>
        /// <param name="AxisZ1">Z1轴</param>
        /// <param name="AxisZ2">Z2轴</param>
        /// <param name="DropNum">放料气缸</param>
        /// <param name="Drop">放料</param>
        /// <param name="RunNum">坐标点位</param>
        /// <param name="EN">使能</param>
        /// <param name="Run">启动</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_Run(YK_Axis Axis, Cylinder AxisZ1, Cylinder AxisZ2, Enum DropNum, bool Drop, Enum RunNum, bool EN, bool Run)
        {
            if (!IxroNix.Data.PLC.PLCRun)
                return;
            if (!EN || Axis.StopEnable || AxisZ1.ALM || AxisZ2.ALM)
            {
                if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (PLC.DF(Axis.StopEnable || AxisZ1.ALM || AxisZ2.ALM) && PLC.DotBusy)
            {
                PLC.DotBusy = false;
            }
            if ((Run && !PLC.DotBusy && DotStates[StepIndex].Byte[0] == 0) && EN)
            {
                PLC.DotBusy = true;
                DotStates[StepIndex][0] = true;
            }
            if (DotStates[StepIndex][0] && EN)
            {
                // Both cylinders are switched off, and both Off signals are needed before the axis
                // moves, whichever cylinder DropNum picks later.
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
                DotMove(Axis, RunNum);
                if (Axis.DotFlag(RunNum))
                {
                    DotStates[StepIndex][1] = false;
                    if (Drop)
                        DotStates[StepIndex][2] = true;
                    else
                    {
                        DotStates[StepIndex].Byte[0] = 0;
                        PLC.DotBusy = false;
                    }
                }
            }
            if (DotStates[StepIndex][2] && EN)
            {
                // DropNum is turned into its enum's numeric value: 0 picks AxisZ1 and 1 picks
                // AxisZ2. For example, a member with value 1 turns on AxisZ2 and waits for
                // AxisZ2.On. Any other value matches no case, so the slot stays in step 2 and
                // DotBusy stays set until EN goes false or a stop or alarm aborts.
                switch (Convert.ToInt32(DropNum))
                {
                    case 0:
                        AxisZ1.Valve = true;
                        if (AxisZ1.On)
                        {
                            DotStates[StepIndex].Byte[0] = 0;
                            PLC.DotBusy = false;
                        }
                        break;
                    case 1:
                        AxisZ2.Valve = true;
                        if (AxisZ2.On)
                        {
                            DotStates[StepIndex].Byte[0] = 0;
                            PLC.DotBusy = false;
                        }
                        break;
                }
            }
            StepIndex++;
        }
        /// <summary>
        /// 移动带料轴到指定带气缸的点位
        /// </summary>
        /// <param name="Axis">Y轴</param>
        /// <param name="AxisZ1">Z1轴</param>
        /// <param name="AxisZ2">Z2轴</param>
        /// <param name="AxisZ3">Z3轴</param>
        /// <param name="DropNum">放料气缸</param>
        /// <param name="Drop">放料</param>
        /// <param name="RunNum">坐标点位</param>
        /// <param name="EN">使能</param>
        /// <param name="Run">启动</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_Run(YK_Axis Axis, Cylinder AxisZ1, Cylinder AxisZ2, Cylinder AxisZ3, Enum DropNum, bool Drop,  Enum RunNum, bool EN, bool Run)
        {
            if (!IxroNix.Data.PLC.PLCRun)
                return;
            // The axis stop flag and all three cylinder alarms abort this sequence.
            if (!EN || Axis.StopEnable || AxisZ1.ALM || AxisZ2.ALM|| AxisZ3.ALM)
            {
                if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (PLC.DF(Axis.StopEnable || AxisZ1.ALM || AxisZ2.ALM || AxisZ3.ALM) && PLC.DotBusy)
            {
                PLC.DotBusy = false;
            }
            if ((Run && !PLC.DotBusy && DotStates[StepIndex].Byte[0] == 0) && EN)
            {
                PLC.DotBusy = true;
                DotStates[StepIndex][0] = true;
            }
            if (DotStates[StepIndex][0] && EN)
            {
                AxisZ1.Valve = false;
                AxisZ2.Valve = false;
                AxisZ3.Valve = false;
                // All three Off signals are needed before the axis moves.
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
                        DotStates[StepIndex][2] = true;
                    else
                    {
                        DotStates[StepIndex].Byte[0] = 0;
                        PLC.DotBusy = false;
                    }
                }
            }
            if (DotStates[StepIndex][2] && EN)
            {
                // Values 0, 1 and 2 pick AxisZ1, AxisZ2 and AxisZ3; only the chosen cylinder is
                // switched on, and the other two stay off from step 0.
                switch (Convert.ToInt32(DropNum))
                {
                    case 0:
                        AxisZ1.Valve = true;
                        if (AxisZ1.On)
                        {
                            DotStates[StepIndex].Byte[0] = 0;
                            PLC.DotBusy = false;
                        }
                        break;
                    case 1:
                        AxisZ2.Valve = true;
                        if (AxisZ2.On)
                        {
                            DotStates[StepIndex].Byte[0] = 0;
                            PLC.DotBusy = false;
                        }
                        break;
                    case 2:
                        AxisZ3.Valve = true;
                        if (AxisZ3.On)
                        {
                            DotStates[StepIndex].Byte[0] = 0;
                            PLC.DotBusy = false;
                        }
                        break;
                }
            }
            StepIndex++;
        }
        /// <summary>
        /// 移动带料轴到指定点位
        /// </summary>
        /// <param name="Axis">Y轴</param>
        /// <param name="AxisZ">Z轴</param>
        /// <param name="AxisZ_WaitPos">Z轴等待点位</param>
        /// <param name="RunNum">坐标点位</param>
        /// <param name="EN">使能</param>
        /// <param name="Run">启动</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_Run(YK_Axis Axis, YK_Axis AxisZ, ushort AxisZ_WaitPos, bool Drop,  Enum RunNum, bool EN, bool Run)
        {
            if (!IxroNix.Data.PLC.PLCRun)
                return;
            if (!EN || Axis.StopEnable || AxisZ.StopEnable)
            {
                if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (PLC.DF(Axis.StopEnable || AxisZ.StopEnable) && PLC.DotBusy)
            {
                PLC.DotBusy = false;
            }
            if ((Run && DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy) && EN)
            {
                PLC.DotBusy = true;
                DotStates[StepIndex][0] = true;
            }
            if (DotStates[StepIndex][0] && EN)
            {
                // This follows the same three-step pattern as Dot_Run1 with one travel axis:
                // AxisZ_WaitPos is a ushort point number while RunNum is an enum, and DotMove and
                // DotFlag are given both kinds.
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
                        DotStates[StepIndex][2] = true;
                    else
                    {
                        DotStates[StepIndex].Byte[0] = 0;
                        PLC.DotBusy = false;
                    }
                }
            }
            if (DotStates[StepIndex][2] && EN)
            {
                // In step 2, Z goes to RunNum, the same enum point the travel axis used, not to
                // the wait point.
                DotMove(AxisZ, RunNum);
                if (AxisZ.DotFlag(RunNum))
                {
                    DotStates[StepIndex].Byte[0] = 0;
                    PLC.DotBusy = false;
                }
            }
            StepIndex++;
        }
        /// <summary>
        /// 移动两轴同步轴到指定点位
        /// </summary>
        /// <param name="AxisX">X轴</param>
        /// <param name="AxisY">Y轴</param>
        /// <param name="RunNum">坐标点位</param>
        /// <param name="EN">使能</param>
        /// <param name="Run">启动</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, Enum RunNum, bool EN, bool Run)
        {
            if (!IxroNix.Data.PLC.PLCRun)
                return;
            if (!EN || AxisX.StopEnable || AxisY.StopEnable)
            {
                if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
                DotStates[StepIndex].Byte[0] = 0;
                Run = false;
            }
            if (PLC.DF(AxisX.StopEnable || AxisY.StopEnable) && PLC.DotBusy)
            {
                PLC.DotBusy = false;
            }
            if ((Run && DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy) && EN)
            {
                PLC.DotBusy = true;
                DotStates[StepIndex][0] = true;
            }
            if (DotStates[StepIndex][0] && EN)
            {
                // This overload uses the two-axis DotMove, as Dot_Run1 does, rather than the
                // DotSyncMove of the two-axis Dot_PRun; both have a single step and the same
                // finish rule.
                DotMove(AxisX, AxisY, RunNum);
                if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum))
                {
                    DotStates[StepIndex].Byte[0] = 0;
                    PLC.DotBusy = false;
                }
            }
            // As in every overload, this increment is what gives the next call site its own slot.
            StepIndex++;
        }
    }
}

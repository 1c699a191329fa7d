/*
 * Runs a resumable multi-axis motion sequence, one slice per call: each overload reads and updates
 * the step bits in DotStates[StepIndex], issues DotMove commands or cylinder valve states for the
 * active step, and advances only when DotFlag, On or Off reports arrival. Every overload first
 * clears Z with an axis wait position or a retracted cylinder, then brings the planar and extra
 * axes to RunNum, and only when Drop is true drives Z to RunNum or extends the cylinder.
 * PLC.DotBusy is shared by all call sites, so one sequence holds it at a time. Each call ends by
 * incrementing StepIndex, so call sites must run in the same order on every scan.
 */
using System;
using System.Runtime.CompilerServices;
using IxroNix.Data;
using IxroNix.Data.Main.BaseStructure;
using IxroNix.Data.Mem;

namespace IxroNix.YKM
{
    /// <summary>
    /// 轴控制类
    /// </summary>
    public static unsafe partial class YK_Controler
    {
        #region  滴胶

        /// <summary>
        /// Z 等待位 - XY 定位 - XY 到位 - 出胶
        /// </summary>
        /// <param name="AxisX">轴X</param>
        /// <param name="AxisY">轴Y</param>
        /// <param name="AxisZ">Z</param>
        /// <param name="AxisZ_WaitPos">Z待机位</param>
        /// <param name="Drop">出胶</param>
        /// <param name="RunNum">运动编号</param>
        /// <param name="EN">使能</param>
        /// <param name="Run">运动命令</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, YK_Axis AxisZ, Enum AxisZ_WaitPos, bool Drop, Enum RunNum, bool EN, bool Run) {

            // The rules commented in this method apply to every overload below. While PLCRun is
            // false the method returns before StepIndex++, so no call uses up a slot, and the step
            // bits and DotBusy keep their values. The stop test that follows clears this site's
            // step bits on every call while any condition holds, and frees DotBusy when they were
            // set, since a running site holds it. Forcing the local Run to false blocks the start
            // test in that same call. The DotBusy release below depends only on PLC.DF of the axis
            // stop or alarm signals; EN is not part of that expression.
            if (!Data.PLC.PLCRun) return;
            #region 异常处理

            //停止使能 异常
            if (!EN || AxisX.StopEnable || AxisY.StopEnable || AxisZ.StopEnable) { if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false; DotStates[StepIndex].Byte[0] = 0; Run = false; }

            //联机关闭
            if (PLC.DF(AxisX.StopEnable || AxisY.StopEnable || AxisZ.StopEnable) && PLC.DotBusy)
                //复位滴胶控制器
                PLC.DotBusy = false;
            #endregion

            //控制器 0
            if (Run && DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy && EN) {
                //滴胶
                PLC.DotBusy = true;
                 
                // Setting bit 0 here lets the bit 0 block below start the Z move in this same
                // call, because the step tests run in order within one call. A call can therefore
                // pass through several steps when arrival flags are already true. For example, if
                // Z already reports AxisZ_WaitPos, X and Y already report RunNum, and Drop is
                // false, the whole sequence starts and finishes in a single call.
                DotStates[StepIndex][0] = true;
            }
            //控制器 1-0
            if (DotStates[StepIndex][0] && EN) {
                //Z轴
                DotMove(AxisZ, AxisZ_WaitPos);
                // DotMove is issued on every call while bit 0 is set, not just once. The hand-over
                // happens only when DotFlag(AxisZ_WaitPos) is true, and bit 0 is cleared before
                // bit 1 is set so that exactly one step bit stays set.
                if (AxisZ.DotFlag(AxisZ_WaitPos)) { DotStates[StepIndex][0] = false; DotStates[StepIndex][1] = true; }
            }
            //控制器 1-1
            if (DotStates[StepIndex][1] && EN) {
                //X.Y 轴
                DotMove(AxisX, AxisY, RunNum);
                // X and Y must both report RunNum in the same call. If one arrives earlier, the
                // step stays at bit 1 and DotMove is reissued for both on the next call.
                if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum)) {
                    // Bit 1 is cleared first, so with Drop true bit 2 is the only step bit left
                    // and its block runs later in this same call. With Drop false the sequence
                    // ends with Z at the wait position. Because the byte is zeroed and DotBusy is
                    // freed, a Run that is still true on the next call restarts this same site
                    // from step 0.
                    DotStates[StepIndex][1] = false;
                    //是否出胶
                    if (Drop) { DotStates[StepIndex][2] = true; }
                    //不是出胶 退出
                    else { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; }
                }
            }
            //控制器 1-2
            if (DotStates[StepIndex][2] && EN)
            {
                //Z轴
                DotMove(AxisZ, RunNum);
                // Z leaves the wait position for RunNum only on the Drop path. Arrival resets the
                // slot and frees DotBusy, and nothing here sends Z back up; the bit 0 step of a
                // later run does that.
                if (AxisZ.DotFlag(RunNum)){ DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; }
            }

            // Only calls that get past the PLCRun check advance StepIndex, and each advances it
            // once whatever step ran. A site's slot is therefore fixed by how many such calls come
            // before it, so skipping or reordering a call on one scan would make it read another
            // site's bits.
            StepIndex++;
        }

        /// <summary>
        /// Uses a Cylinder in place of the Z axis. The stop test uses AxisZ.ALM where axes use
        /// StopEnable. Z clearance means Valve false until Off reports true, and the Drop step sets
        /// Valve true and waits for On. The cylinder takes no wait-position argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, Cylinder AxisZ, bool Drop, Enum RunNum, bool EN, bool Run)
        {

            // While AxisZ.ALM is true, the stop test clears the slot and forces Run false on every
            // call, just as an axis StopEnable does.
            if (!Data.PLC.PLCRun) return;

            #region 异常处理

            //停止使能 异常
            if (!EN || AxisX.StopEnable || AxisY.StopEnable || AxisZ.ALM) { if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false; DotStates[StepIndex].Byte[0] = 0; Run = false; }

            //联机关闭
            if (PLC.DF(AxisX.StopEnable || AxisY.StopEnable || AxisZ.ALM) && PLC.DotBusy)
                //复位滴胶控制器
                PLC.DotBusy = false;
            #endregion

            //控制器 0
            if (Run && DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy && EN)
            {
                //滴胶
                PLC.DotBusy = true;

                DotStates[StepIndex][0] = true;
            }
            //控制器 1-0
            if (DotStates[StepIndex][0] && EN)
            {
                //Z轴
                AxisZ.Valve = false;
                // Valve is rewritten false on every call in bit 0, and the step waits on the Off
                // feedback rather than on the command. A cylinder whose Off never reports
                // therefore keeps this site, and DotBusy, held until a stop condition clears them.
                if (AxisZ.Off) { DotStates[StepIndex][0] = false; DotStates[StepIndex][1] = true; }
            }
            //控制器 1-1
            if (DotStates[StepIndex][1] && EN)
            {
                //X.Y 轴
                DotMove(AxisX, AxisY, RunNum);
                if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum))
                {
                    // The same ordering as the axis overloads: bit 2 is set only after bit 1 is
                    // cleared, so the Drop block further down runs in this same call.
                    DotStates[StepIndex][1] = false;
                    //是否出胶
                    if (Drop) DotStates[StepIndex][2] = true;
                    //不是出胶 退出
                    else
                    {
                        // The no-drop exit leaves the cylinder with Valve false, since no later
                        // block runs for this slot.
                        DotStates[StepIndex].Byte[0] = 0;
                        PLC.DotBusy = false;
                    }
                }
            }
            //控制器 1-2
            if (DotStates[StepIndex][2] && EN)
            {
                //Z轴
                AxisZ.Valve = true;
                // The valve stays true after On is seen. This method sets it false again only in
                // the bit 0 step of a later run.
                if (AxisZ.On) { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; }
            }

            StepIndex++;
        }
        /// <summary>
        /// X and C form the planar pair here. Both are commanded through the single-axis DotMove,
        /// and bit 1 needs both DotFlag(RunNum) results. The stop test and the cylinder steps match
        /// the overload above, including the use of ALM.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_Run1(YK_Axis AxisX, YK_Axis AxisC, Cylinder AxisZ, bool Drop, Enum RunNum, bool EN, bool Run)
        {

            if (!Data.PLC.PLCRun) return;

            #region 异常处理

            //停止使能 异常
            if (!EN || AxisX.StopEnable || AxisC.StopEnable || AxisZ.ALM) { if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false; DotStates[StepIndex].Byte[0] = 0; Run = false; }

            //联机关闭
            if (PLC.DF(AxisX.StopEnable || AxisC.StopEnable || AxisZ.ALM) && PLC.DotBusy)
                //复位滴胶控制器
                PLC.DotBusy = false;
            #endregion

            //控制器 0
            if (Run && DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy && EN)
            {
                //滴胶
                PLC.DotBusy = true;

                DotStates[StepIndex][0] = true;
            }
            //控制器 1-0
            if (DotStates[StepIndex][0] && EN)
            {
                //Z轴
                AxisZ.Valve = false;
                if (AxisZ.Off) { DotStates[StepIndex][0] = false; DotStates[StepIndex][1] = true; }
            }
            //控制器 1-1
            if (DotStates[StepIndex][1] && EN)
            {
                //X.Y 轴
                DotMove(AxisX, RunNum);
                DotMove(AxisC,RunNum);
                // Arrival of X and C is checked together after both commands have been issued, so
                // neither axis can advance the step alone.
                if (AxisX.DotFlag(RunNum) && AxisC.DotFlag(RunNum))
                {
                    DotStates[StepIndex][1] = false;
                    //是否出胶
                    if (Drop) DotStates[StepIndex][2] = true;
                    //不是出胶 退出
                    else
                    {
                        DotStates[StepIndex].Byte[0] = 0;
                        PLC.DotBusy = false;
                    }
                }
            }
            //控制器 1-2
            if (DotStates[StepIndex][2] && EN)
            {
                //Z轴
                AxisZ.Valve = true;
                if (AxisZ.On) { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; }
            }

            StepIndex++;
        }
        /// <summary>
        /// Adds C to the X/Y cylinder form. The stop test also watches C, and bit 1 waits for X, Y
        /// and C to report RunNum.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, YK_Axis AxisC, Cylinder AxisZ, bool Drop, Enum RunNum, bool EN, bool Run)
        {

            if (!Data.PLC.PLCRun) return;

            #region 异常处理

            //停止使能 异常
            if (!EN || AxisX.StopEnable || AxisY.StopEnable || AxisC.StopEnable || AxisZ.ALM) { if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false; DotStates[StepIndex].Byte[0] = 0; Run = false; }

            //联机关闭
            if (PLC.DF(AxisX.StopEnable || AxisY.StopEnable || AxisC.StopEnable || AxisZ.ALM) && PLC.DotBusy)
                //复位滴胶控制器
                PLC.DotBusy = false;
            #endregion

            //控制器 0
            if (Run && DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy && EN)
            {
                //滴胶
                PLC.DotBusy = true;

                DotStates[StepIndex][0] = true;
            }
            //控制器 1-0
            if (DotStates[StepIndex][0] && EN)
            {
                //Z轴
                AxisZ.Valve = false;
                if (AxisZ.Off) { DotStates[StepIndex][0] = false; DotStates[StepIndex][1] = true; }
            }
            //控制器 1-1
            if (DotStates[StepIndex][1] && EN)
            {
                //X.Y 轴
                DotMove(AxisX, AxisY, RunNum);
                // C is commanded on its own, after the X/Y pair and in the same call, and the
                // arrival test below includes it.
                DotMove(AxisC, RunNum);
                if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum) && AxisC.DotFlag(RunNum))
                {
                    DotStates[StepIndex][1] = false;
                    //是否出胶
                    if (Drop) DotStates[StepIndex][2] = true;
                    //不是出胶 退出
                    else
                    {
                        DotStates[StepIndex].Byte[0] = 0;
                        PLC.DotBusy = false;
                    }
                }
            }
            //控制器 1-2
            if (DotStates[StepIndex][2] && EN)
            {
                //Z轴
                AxisZ.Valve = true;
                // The Drop step is the same as in the other cylinder overloads: completion depends
                // only on the On feedback.
                if (AxisZ.On) { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; }
            }

            StepIndex++;
        }

        /// <summary>
        /// Two Z devices: an axis Z1 and a cylinder Z2. The stop test checks StopEnable on the four
        /// axes and ALM on the cylinder.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, YK_Axis AxisC, YK_Axis AxisZ1, Cylinder AxisZ2,  bool Drop, Enum RunNum, bool EN, bool Run)
        {

            if (!Data.PLC.PLCRun) return;
            #region 异常处理

            //停止使能 异常
            if (!EN || AxisX.StopEnable || AxisY.StopEnable || AxisC.StopEnable || AxisZ1.StopEnable || AxisZ2.ALM) { if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false; DotStates[StepIndex].Byte[0] = 0; Run = false; }

            //联机关闭
            if (PLC.DF(AxisX.StopEnable || AxisY.StopEnable || AxisC.StopEnable || AxisZ1.StopEnable || AxisZ2.ALM) && PLC.DotBusy)
                //复位滴胶控制器
                PLC.DotBusy = false;
            #endregion

            //控制器 0
            if (Run && DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy && EN)
            {
                //滴胶
                PLC.DotBusy = true;

                DotStates[StepIndex][0] = true;
            }
            //控制器 1-0
            if (DotStates[StepIndex][0] && EN)
            {
                //Z轴
                AxisZ2.Valve = false;
                // In bit 0, Z1 is sent to RunNum rather than to a wait position, because this
                // overload takes none, while Z2 is retracted. Bit 1 starts only once Z1 reports
                // RunNum and Z2 reports Off in the same call.
                DotMove(AxisZ1,RunNum);
                if (AxisZ1.DotFlag(RunNum) && AxisZ2.Off) { DotStates[StepIndex][0] = false; DotStates[StepIndex][1] = true; }
            }
            //控制器 1-1
            if (DotStates[StepIndex][1] && EN)
            {
                //X.Y 轴
                DotMove(AxisX, AxisY, RunNum);
                DotMove(AxisC,RunNum);
                if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum) && AxisC.DotFlag(RunNum))
                {
                    DotStates[StepIndex][1] = false;
                    //是否出胶
                    if (Drop) DotStates[StepIndex][2] = true;
                    //不是出胶 退出
                    else
                    {
                        DotStates[StepIndex].Byte[0] = 0;
                        PLC.DotBusy = false;
                    }
                }
            }
            //控制器 1-2
            if (DotStates[StepIndex][2] && EN)
            {
                //Z轴
                AxisZ2.Valve = true;
                // Only Z2 acts in the Drop step. Z1 gets no further command after bit 0.
                if (AxisZ2.On) { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; }
            }

            StepIndex++;
        }

        /// <summary>
        /// Z轴等待位 - XY 定位 - XY 到位 - Z 滴胶位 - 出胶
        /// </summary>
        /// <param name="AxisX"></param>
        /// <param name="AxisY"></param>
        /// <param name="AxisZ1"></param>
        /// <param name="AxisZ2"></param>
        /// <param name="AxisZ_Num"></param>
        /// <param name="AxisZ_WaitPos"></param>
        /// <param name="Drop"></param>
        /// <param name="RunNum"></param>
        /// <param name="EN"></param>
        /// <param name="Run"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, YK_Axis AxisZ1, YK_Axis AxisZ2, Enum AxisZ_Num, Enum AxisZ_WaitPos, bool Drop, Enum RunNum, bool EN, bool Run) {

            if (!Data.PLC.PLCRun) return;
            #region 异常处理

            //停止使能 异常
            if (!EN || AxisX.StopEnable || AxisY.StopEnable || AxisZ1.StopEnable || AxisZ2.StopEnable) { if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false; DotStates[StepIndex].Byte[0] = 0; Run = false; }

            //联机关闭
            if (PLC.DF(AxisX.StopEnable || AxisY.StopEnable || AxisZ1.StopEnable || AxisZ2.StopEnable) && PLC.DotBusy)
                //复位滴胶控制器
                PLC.DotBusy = false;
            #endregion

            //控制器 0
            if (Run && DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy && EN) {
                //滴胶
                PLC.DotBusy = true;

                 
                DotStates[StepIndex][0] = true;
            }
            //控制器 1-0
            if (DotStates[StepIndex][0] && EN) {
                //Z轴
                DotMove(AxisZ1, AxisZ_WaitPos);
                DotMove(AxisZ2, AxisZ_WaitPos);
                // Both Z axes go to the same AxisZ_WaitPos, and both must report it before X and Y
                // move, whichever Z the Drop step will use later.
                if (AxisZ1.DotFlag(AxisZ_WaitPos) && AxisZ2.DotFlag(AxisZ_WaitPos)) { DotStates[StepIndex][0] = false; DotStates[StepIndex][1] = true; }
            }
            //控制器 1-1
            if (DotStates[StepIndex][1] && EN) {
                //X.Y 轴
                DotMove(AxisX, AxisY, RunNum);
                if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum)) {
                    DotStates[StepIndex][1] = false;
                    //是否出胶
                    if (Drop) { DotStates[StepIndex][2] = true; }
                    //不是出胶 退出
                    else { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; }
                }
            }
            //控制器 1-2
            if (DotStates[StepIndex][2] && EN) {
                //Z轴
                switch (Convert.ToInt32(AxisZ_Num)) {
                    // AxisZ_Num is turned into its underlying integer by Convert.ToInt32. The
                    // value 0 selects Z1 alone, 1 selects Z2 alone, and any other value drives
                    // both. For example, a value of 2 or -1 makes the step wait until Z1 and Z2
                    // both report RunNum.
                    case 0:
                    {
                        DotMove(AxisZ1, RunNum);
                        if (AxisZ1.DotFlag(RunNum)) { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; }
                        break;
                    }
                    // When only one Z is selected, the other one gets no command here and remains
                    // at the wait position that bit 0 gave it.
                    case 1:
                    {
                        DotMove(AxisZ2, RunNum);
                        if (AxisZ2.DotFlag(RunNum)) { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; }
                        break;
                    }
                    // In the default case both axes get DotMove on each call, and the slot resets
                    // only when both report RunNum in the same call.
                    default:
                    {
                        DotMove(AxisZ1, RunNum); DotMove(AxisZ2, RunNum);
                        if (AxisZ1.DotFlag(RunNum) && AxisZ2.DotFlag(RunNum)) { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; }
                        break;
                    }
                }
            }

            StepIndex++;
        }
        /// <summary>
        /// Works like the two-Z overload above, with a second X axis added to the stop test and to
        /// the bit 1 arrival condition. AxisZ_Num is an int here, so the switch needs no
        /// conversion: 0 uses Z1, 1 uses Z2, and any other value uses both.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_Run(YK_Axis AxisX1,YK_Axis AxisX2 ,YK_Axis AxisY, YK_Axis AxisZ1, YK_Axis AxisZ2, int AxisZ_Num, Enum AxisZ_WaitPos, bool Drop, Enum RunNum, bool EN, bool Run)
        {
            if (!Data.PLC.PLCRun) return;
            #region 异常处理

            //停止使能 异常
            if (!EN || AxisX1.StopEnable||AxisX2.StopEnable || AxisY.StopEnable || AxisZ1.StopEnable || AxisZ2.StopEnable) { if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false; DotStates[StepIndex].Byte[0] = 0; Run = false; }

            //联机关闭
            if (PLC.DF(AxisX1.StopEnable||AxisX2.StopEnable || AxisY.StopEnable || AxisZ1.StopEnable || AxisZ2.StopEnable) && PLC.DotBusy)
                //复位滴胶控制器
                PLC.DotBusy = false;
            #endregion

            //控制器 0
            if (Run && DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy && EN)
            {
                //滴胶
                PLC.DotBusy = true;


                DotStates[StepIndex][0] = true;
            }
            //控制器 1-0
            if (DotStates[StepIndex][0] && EN)
            {
                //Z轴
                DotMove(AxisZ1, AxisZ_WaitPos);
                DotMove(AxisZ2, AxisZ_WaitPos);
                if (AxisZ1.DotFlag(AxisZ_WaitPos) && AxisZ2.DotFlag(AxisZ_WaitPos)) { DotStates[StepIndex][0] = false; DotStates[StepIndex][1] = true; }
            }
            //控制器 1-1
            if (DotStates[StepIndex][1] && EN)
            {
                //X.Y 轴
                DotMove(AxisX1, AxisY, RunNum);
                // X2 is commanded on its own alongside the X1/Y pair. All three must report RunNum
                // before the Drop choice is made.
                DotMove(AxisX2, RunNum);
                if (AxisX1.DotFlag(RunNum) && AxisX2.DotFlag(RunNum) &&AxisY.DotFlag(RunNum))
                {
                    DotStates[StepIndex][1] = false;
                    //是否出胶
                    if (Drop) { DotStates[StepIndex][2] = true; }
                    //不是出胶 退出
                    else { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; }
                }
            }
            //控制器 1-2
            if (DotStates[StepIndex][2] && EN)
            {
                //Z轴
                switch (AxisZ_Num)
                {
                    case 0:
                        {
                            DotMove(AxisZ1, RunNum);
                            if (AxisZ1.DotFlag(RunNum)) { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; }
                            break;
                        }
                    case 1:
                        {
                            DotMove(AxisZ2, RunNum);
                            if (AxisZ2.DotFlag(RunNum)) { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; }
                            break;
                        }
                    default:
                        {
                            DotMove(AxisZ1, RunNum); DotMove(AxisZ2, RunNum);
                            if (AxisZ1.DotFlag(RunNum) && AxisZ2.DotFlag(RunNum)) { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; }
                            break;
                        }
                }
            }

            StepIndex++;
        }

        //串联滴胶
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_Run1(YK_Axis AxisX1,YK_Axis AxisX2 ,YK_Axis AxisY, YK_Axis AxisZ, Enum AxisZ_WaitPos, bool Drop, Enum RunNum, bool EN, bool Run)
        {

            // Two X axes and a single Z axis. Z goes to AxisZ_WaitPos in bit 0 and to RunNum in
            // the Drop step, while X1, Y and X2 must all reach RunNum in bit 1.
            if (!Data.PLC.PLCRun) return;
            #region 异常处理

            //停止使能 异常
            if (!EN || AxisX1.StopEnable || AxisX2.StopEnable || AxisY.StopEnable || AxisZ.StopEnable) { if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false; DotStates[StepIndex].Byte[0] = 0; Run = false; }

            //联机关闭
            if (PLC.DF(AxisX1.StopEnable || AxisX2.StopEnable || AxisY.StopEnable || AxisZ.StopEnable) && PLC.DotBusy)
                //复位滴胶控制器
                PLC.DotBusy = false;
            #endregion

            //控制器 0
            if (Run && DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy && EN)
            {
                //滴胶
                PLC.DotBusy = true;

                DotStates[StepIndex][0] = true;
            }
            //控制器 1-0
            if (DotStates[StepIndex][0] && EN)
            {
                //Z轴
                DotMove(AxisZ, AxisZ_WaitPos);
                if (AxisZ.DotFlag(AxisZ_WaitPos)) { DotStates[StepIndex][0] = false; DotStates[StepIndex][1] = true; }
            }
            //控制器 1-1
            if (DotStates[StepIndex][1] && EN)
            {
                //X.Y 轴
                DotMove(AxisX1, AxisY, RunNum);
                DotMove(AxisX2, RunNum);
                if (AxisX1.DotFlag(RunNum) && AxisX2.DotFlag(RunNum) && AxisY.DotFlag(RunNum))
                {
                    DotStates[StepIndex][1] = false;
                    //是否出胶
                    if (Drop) { DotStates[StepIndex][2] = true; }
                    //不是出胶 退出
                    else { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; }
                }
            }
            //控制器 1-2
            if (DotStates[StepIndex][2] && EN)
            {
                //Z轴
                DotMove(AxisZ, RunNum);
                // There is no Z selection here: on the Drop path the one Z axis makes the move,
                // and its arrival alone ends the run.
                if (AxisZ.DotFlag(RunNum)) { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; }
            }

            StepIndex++;

        }

        /// <summary>
        /// 四轴滴胶
        /// </summary>
        /// <param name="AxisX"></param>
        /// <param name="AxisY"></param>
        /// <param name="AxisZ"></param>
        /// <param name="AxisC"></param>
        /// <param name="AxisZ_WaitPos"></param>
        /// <param name="Drop"></param>
        /// <param name="RunNum"></param>
        /// <param name="EN"></param>
        /// <param name="Run"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, YK_Axis AxisZ, YK_Axis AxisC, Enum AxisZ_WaitPos, bool Drop, Enum RunNum, bool EN, bool Run)
        {
            // Four-axis form: C joins X and Y in the stop test and in bit 1, while Z alone handles
            // the wait position and the Drop move.
            if (!Data.PLC.PLCRun) return;
            #region 异常处理

            //停止使能 异常
            if (!EN || AxisX.StopEnable || AxisY.StopEnable||AxisZ.StopEnable||AxisC.StopEnable) { if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false; DotStates[StepIndex].Byte[0] = 0; Run = false; }

            //联机关闭
            if (PLC.DF(AxisX.StopEnable || AxisY.StopEnable||AxisZ.StopEnable||AxisC.StopEnable) && PLC.DotBusy)
                //复位滴胶控制器
                PLC.DotBusy = false;
            #endregion

            //控制器 0
            if (Run && DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy && EN)
            {
                //滴胶
                PLC.DotBusy = true;

                DotStates[StepIndex][0] = true;
            }
            //控制器 1-0
            if (DotStates[StepIndex][0] && EN)
            {
                //Z轴
                DotMove(AxisZ, AxisZ_WaitPos);
                if (AxisZ.DotFlag(AxisZ_WaitPos)) { DotStates[StepIndex][0] = false; DotStates[StepIndex][1] = true; }
            }
            //控制器 1-1
            if (DotStates[StepIndex][1] && EN)
            {
                //X.Y 轴
                DotMove(AxisX, AxisY, RunNum);
                DotMove(AxisC, RunNum);
                if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum) && AxisC.DotFlag(RunNum))
                {
                    DotStates[StepIndex][1] = false;
                    //是否出胶
                    if (Drop) { DotStates[StepIndex][2] = true; }
                    //不是出胶 退出
                    else { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; }
                }
            }
            //控制器 1-2
            if (DotStates[StepIndex][2] && EN)
            {
                //Z轴
                DotMove(AxisZ, RunNum);
                if (AxisZ.DotFlag(RunNum)) { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; }
            }

            StepIndex++;
        }

        /// <summary>
        /// Two Y axes plus C. Axis1Z is the only Z device, Axis1X and Axis1Y go through the paired
        /// DotMove, and Axis2Y and C get single-axis DotMove calls in the same bit 1 step.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Dot_Run1(YK_Axis Axis1X, YK_Axis Axis1Y, YK_Axis Axis1Z,YK_Axis Axis2Y, YK_Axis AxisC, Enum AxisZ_WaitPos, bool Drop, Enum RunNum, bool EN, bool Run)
        {
            if (!Data.PLC.PLCRun) return;
            #region 异常处理

            //停止使能 异常
            if (!EN || Axis1X.StopEnable || Axis1Y.StopEnable || Axis1Z.StopEnable||Axis2Y.StopEnable|| AxisC.StopEnable) { if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false; DotStates[StepIndex].Byte[0] = 0; Run = false; }

            //联机关闭
            if (PLC.DF(Axis1X.StopEnable || Axis1Y.StopEnable || Axis1Z.StopEnable || Axis2Y.StopEnable || AxisC.StopEnable) && PLC.DotBusy)
                //复位滴胶控制器
                PLC.DotBusy = false;
            #endregion

            //控制器 0
            if (Run && DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy && EN)
            {
                //滴胶
                PLC.DotBusy = true;

                DotStates[StepIndex][0] = true;
            }
            //控制器 1-0
            if (DotStates[StepIndex][0] && EN)
            {
                //Z轴
                DotMove(Axis1Z, AxisZ_WaitPos);
                if (Axis1Z.DotFlag(AxisZ_WaitPos)) { DotStates[StepIndex][0] = false; DotStates[StepIndex][1] = true; }
            }
            //控制器 1-1
            if (DotStates[StepIndex][1] && EN)
            {
                //X.Y 轴
                DotMove(Axis1X, Axis1Y, RunNum);
                DotMove(Axis2Y, RunNum);
                DotMove(AxisC, RunNum);
                // All four planar axes must report RunNum in one call. If any one lags, bit 1
                // stays set and all four commands are reissued on the next call.
                if (Axis1X.DotFlag(RunNum) && Axis1Y.DotFlag(RunNum) && Axis2Y.DotFlag(RunNum)&& AxisC.DotFlag(RunNum))
                {
                    DotStates[StepIndex][1] = false;
                    //是否出胶
                    if (Drop) { DotStates[StepIndex][2] = true; }
                    //不是出胶 退出
                    else { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; }
                }
            }
            //控制器 1-2
            if (DotStates[StepIndex][2] && EN)
            {
                //Z轴
                DotMove(Axis1Z, RunNum);
                if (Axis1Z.DotFlag(RunNum)) { DotStates[StepIndex].Byte[0] = 0; PLC.DotBusy = false; }
            }

            // StepIndex advances here as in every overload, so this call also takes up one slot on
            // each scan that gets past PLCRun.
            StepIndex++;

        }
        #endregion
    }
}

/*
 * Moves a group of motion axes to a stored point chosen by an enum value. DotMove does this as one
 * interpolated move of four to eight axes through Line4 to Line8, and DotSyncMove does it as a
 * synchronized move of two to five axes through Sync2 to Sync5. Each overload runs the same
 * per-call state machine: act only while PLC.PLCRun is set and no axis is Busy; if every axis
 * already reports DotFlag for the point, reset the axes and record Axis1's run time; otherwise
 * start the move. Starting and finishing happen on separate calls, so a caller must keep calling
 * with the same RunNum to carry a point through. These methods keep no state of their own and work
 * only through PLC.PLCRun and the YK_Axis objects passed in.
 */
using System;
using IxroNix.Data;

namespace IxroNix.YKM
{
    // 控制主流程,运控控制器(本类中数组均从0开始对应单轴1数据)
    public static unsafe partial class YK_Controler
    {
        /// <summary>
        /// 点位1轴到4轴带开关量完成标志位运行,只开启一次;发布本函数前:
        /// 1轴为所有轴使能时每轴的首次单轴点运行
        /// </summary>
        /// <param name="Axis1">轴1对象</param>
        /// <param name="Axis2">轴2对象</param>
        /// <param name="Axis3">轴3对象</param>
        /// <param name="Axis4">轴4对象</param>
        /// <param name="RunNum">点位编号(数据类型为枚举),对应程序里的枚举(<轴名&开关量标志>)</param>
        public static void DotMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, Enum RunNum)
        {
            // Four-axis linear point move. One call does at most one thing: the completion
            // bookkeeping or the start of the move. It never waits for motion to end, so it must
            // be called again on later scans for completion to be seen. With PLC.PLCRun false it
            // returns without touching any axis.
            if (PLC.PLCRun) // 当前PLC扫描为运行状态操作
            {
                // If any axis is busy the whole call does nothing, so a move in progress is
                // neither restarted nor cut short. Evaluation stops at the first axis found busy.
                if ((Axis1.Busy == false) && (Axis2.Busy == false) && (Axis3.Busy == false) && (Axis4.Busy == false)) // 全部轴空闲时操作
                {
                    // The point counts as done only when all four axes report DotFlag for RunNum.
                    // The && chain stops at the first axis that reports false, so DotFlag is not
                    // called on the axes after it.
                    if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum)) // 点位已完成
                    {
                        // Completion path: every axis goes through DotRunReset before the run time
                        // is recorded, which leaves the group ready for the next point.
                        Axis1.DotRunReset();
                        Axis2.DotRunReset();
                        Axis3.DotRunReset();
                        Axis4.DotRunReset();
                        // runTimeChanged gates the timing, and the flag is cleared inside the
                        // block. A later call that finds the same point still complete therefore
                        // skips the timing until the flag is set again.
                        if (Axis1.runTimeChanged)
                        {
                            Axis1.runTimeChanged = false;
                            // For example, if the timestamp is 1,250,000 and GetRunTimeValue
                            // returns 1,000,000, runTime becomes 250,000 ticks. Only Axis1 stores
                            // this value for the whole group.
                            Axis1.runTime = StopWatch.GetTimestamp() - Axis1.GetRunTimeValue(); // 均为系统滴答数
                        }
                        return; // 跳出本函数
                    }
                    else
                    {
                        // Convert.ToInt32 turns the enum member into its underlying integer, and
                        // that integer indexes DotRun, DotPosition and DotMaxVel; a member whose
                        // value is 3 reads entry 3 of each. An enum with a 64-bit underlying value
                        // outside the int range makes Convert.ToInt32 throw OverflowException.
                        if ((Axis1.DotRun[Convert.ToInt32(RunNum)] == true) && (Axis1.Busy == true)) // 该点位被启动过
                        {
                            ; // 继续执行后续代码
                        }
                        else // 该点位未启动过
                        {
                            if ((Axis1.DotFlag(RunNum) == true) && (Axis2.DotFlag(RunNum) == true) && (Axis3.DotFlag(RunNum) == true) && (Axis4.DotFlag(RunNum) == true))
                            {
                                ; // 点位已完成(正常是不会执行这段代码)
                            }
                            else
                            {
                                // Each axis targets its own DotPosition entry for the point, but
                                // the speed comes only from Axis1's DotMaxVel entry, so another
                                // axis's DotMaxVel has no effect here. Posi_Mode.绝对 sends the
                                // positions as absolute coordinates. If Line4 returns false,
                                // nothing is reset or marked, and the next call tries the start
                                // again.
                                if (YK_Controler.Line4(Axis1, Axis2, Axis3, Axis4, Axis1.DotPosition[Convert.ToInt32(RunNum)], Axis2.DotPosition[Convert.ToInt32(RunNum)], Axis3.DotPosition[Convert.ToInt32(RunNum)], Axis4.DotPosition[Convert.ToInt32(RunNum)], Axis1.DotMaxVel[Convert.ToInt32(RunNum)], YK_Controler.Posi_Mode.绝对))
                                {
                                    // Order matters after a successful start: all four axes are
                                    // reset first, and only then is Axis1's entry set, so the mark
                                    // written below is what this call leaves behind.
                                    Axis1.DotRunReset();
                                    Axis2.DotRunReset();
                                    Axis3.DotRunReset();
                                    Axis4.DotRunReset();
                                    // Only Axis1 holds the started mark for the group, stored at
                                    // the same integer index used for the positions.
                                    Axis1.DotRun[Convert.ToInt32(RunNum)] = true;
                                    return; // 跳出本函数
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 点位1轴到5轴带开关量完成标志位运行,只开启一次;发布本函数前:
        /// 1轴为所有轴使能时每轴的首次单轴点运行
        /// </summary>
        /// <param name="Axis1">轴1对象</param>
        /// <param name="Axis2">轴2对象</param>
        /// <param name="Axis3">轴3对象</param>
        /// <param name="Axis4">轴4对象</param>
        /// <param name="Axis5">轴5对象</param>
        /// <param name="RunNum">点位编号(数据类型为枚举),对应程序里的枚举(<轴名&开关量标志>)</param>
        public static void DotMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, Enum RunNum)
        {
            // Five-axis form of the same linear point move. The axis count changes the checks and
            // resets but not the sequence of steps.
            if (PLC.PLCRun) // 当前PLC扫描为运行状态操作
            {
                // Each of the five axes must be idle; one busy axis leaves every axis untouched on
                // this call.
                if ((Axis1.Busy == false) && (Axis2.Busy == false) && (Axis3.Busy == false) && (Axis4.Busy == false) && (Axis5.Busy == false)) // 全部轴空闲时操作
                {
                    // All five DotFlag results must be true for the point to be treated as
                    // finished; one false sends control to the start path instead.
                    if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) && Axis5.DotFlag(RunNum)) // 点位已完成
                    {
                        Axis1.DotRunReset();
                        Axis2.DotRunReset();
                        Axis3.DotRunReset();
                        Axis4.DotRunReset();
                        Axis5.DotRunReset();
                        // The timing runs only on a call that takes the completion path. The
                        // return below ends the call without reaching the start path.
                        if (Axis1.runTimeChanged)
                        {
                            Axis1.runTimeChanged = false;
                            // The value is a tick difference, the current timestamp minus
                            // GetRunTimeValue(), and it is kept on Axis1 for all five axes.
                            Axis1.runTime = StopWatch.GetTimestamp() - Axis1.GetRunTimeValue(); // 均为系统滴答数
                        }
                        return; // 跳出本函数
                    }
                    else
                    {
                        // The index from Convert.ToInt32 is the enum's numeric value, not its
                        // position in the enum declaration; members with explicit values such as
                        // 10 read entry 10.
                        if ((Axis1.DotRun[Convert.ToInt32(RunNum)] == true) && (Axis1.Busy == true)) // 该点位被启动过
                        {
                            ; // 继续执行后续代码
                        }
                        else // 该点位未启动过
                        {
                            if ((Axis1.DotFlag(RunNum) == true) && (Axis2.DotFlag(RunNum) == true) && (Axis3.DotFlag(RunNum) == true) && (Axis4.DotFlag(RunNum) == true) && (Axis5.DotFlag(RunNum) == true))
                            {
                                ; // 点位已完成(正常是不会执行这段代码)
                            }
                            else
                            {
                                // Line5 gets five absolute targets, one DotPosition entry per
                                // axis, and the single speed from Axis1's DotMaxVel. A false
                                // result leaves all state as it was, so a failed start is retried
                                // on the next call.
                                if (YK_Controler.Line5(Axis1, Axis2, Axis3, Axis4, Axis5, Axis1.DotPosition[Convert.ToInt32(RunNum)], Axis2.DotPosition[Convert.ToInt32(RunNum)], Axis3.DotPosition[Convert.ToInt32(RunNum)], Axis4.DotPosition[Convert.ToInt32(RunNum)], Axis5.DotPosition[Convert.ToInt32(RunNum)], Axis1.DotMaxVel[Convert.ToInt32(RunNum)], YK_Controler.Posi_Mode.绝对))
                                {
                                    // All five axes are reset in a fixed order before the mark is
                                    // set on Axis1.
                                    Axis1.DotRunReset();
                                    Axis2.DotRunReset();
                                    Axis3.DotRunReset();
                                    Axis4.DotRunReset();
                                    Axis5.DotRunReset();
                                    // The mark goes on Axis1 only, even though five axes take part
                                    // in the move.
                                    Axis1.DotRun[Convert.ToInt32(RunNum)] = true;
                                    return; // 跳出本函数
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 点位1轴到6轴带开关量完成标志位运行,只开启一次;发布本函数前:
        /// 1轴为所有轴使能时每轴的首次单轴点运行
        /// </summary>
        /// <param name="Axis1">轴1对象</param>
        /// <param name="Axis2">轴2对象</param>
        /// <param name="Axis3">轴3对象</param>
        /// <param name="Axis4">轴4对象</param>
        /// <param name="Axis5">轴5对象</param>
        /// <param name="Axis6">轴6对象</param>
        /// <param name="RunNum">点位编号(数据类型为枚举),对应程序里的枚举(<轴名&开关量标志>)</param>
        public static void DotMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, YK_Axis Axis6, Enum RunNum)
        {
            // Six-axis form of the linear point move, with the same start and completion steps;
            // Line6 performs the motion.
            if (PLC.PLCRun) // 当前PLC扫描为运行状态操作
            {
                // The idle check covers all six axes; a single busy one makes the call a no-op.
                if ((Axis1.Busy == false) && (Axis2.Busy == false) && (Axis3.Busy == false) && (Axis4.Busy == false) && (Axis5.Busy == false) && (Axis6.Busy == false)) // 全部轴空闲时操作
                {
                    // Completion needs DotFlag set on all six axes for this RunNum.
                    if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) && Axis5.DotFlag(RunNum) && Axis6.DotFlag(RunNum)) // 点位已完成
                    {
                        Axis1.DotRunReset();
                        Axis2.DotRunReset();
                        Axis3.DotRunReset();
                        Axis4.DotRunReset();
                        Axis5.DotRunReset();
                        Axis6.DotRunReset();
                        if (Axis1.runTimeChanged)
                        {
                            Axis1.runTimeChanged = false;
                            // runTime is updated only when runTimeChanged was set, and the flag is
                            // cleared first, so each completion records the time once.
                            Axis1.runTime = StopWatch.GetTimestamp() - Axis1.GetRunTimeValue(); // 均为系统滴答数
                        }
                        return; // 跳出本函数
                    }
                    else
                    {
                        // The enum is converted to an integer on each access, and the same
                        // conversion feeds every array read below, so all axes use one index for
                        // the point.
                        if ((Axis1.DotRun[Convert.ToInt32(RunNum)] == true) && (Axis1.Busy == true)) // 该点位被启动过
                        {
                            ; // 继续执行后续代码
                        }
                        else // 该点位未启动过
                        {
                            if ((Axis1.DotFlag(RunNum) == true) && (Axis2.DotFlag(RunNum) == true) && (Axis3.DotFlag(RunNum) == true) && (Axis4.DotFlag(RunNum) == true) && (Axis5.DotFlag(RunNum) == true) && (Axis6.DotFlag(RunNum) == true))
                            {
                                ; // 点位已完成(正常是不会执行这段代码)
                            }
                            else
                            {
                                // Positions come from each axis's own table and speed from Axis1's
                                // table, all at the same index; the move is absolute.
                                if (YK_Controler.Line6(Axis1, Axis2, Axis3, Axis4, Axis5, Axis6, Axis1.DotPosition[Convert.ToInt32(RunNum)], Axis2.DotPosition[Convert.ToInt32(RunNum)], Axis3.DotPosition[Convert.ToInt32(RunNum)], Axis4.DotPosition[Convert.ToInt32(RunNum)], Axis5.DotPosition[Convert.ToInt32(RunNum)], Axis6.DotPosition[Convert.ToInt32(RunNum)], Axis1.DotMaxVel[Convert.ToInt32(RunNum)], YK_Controler.Posi_Mode.绝对))
                                {
                                    // After Line6 reports success, every axis is reset before
                                    // Axis1 receives the started mark.
                                    Axis1.DotRunReset();
                                    Axis2.DotRunReset();
                                    Axis3.DotRunReset();
                                    Axis4.DotRunReset();
                                    Axis5.DotRunReset();
                                    Axis6.DotRunReset();
                                    // Returning right after the mark means a single call starts at
                                    // most one move.
                                    Axis1.DotRun[Convert.ToInt32(RunNum)] = true;
                                    return; // 跳出本函数
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 点位1轴到7轴带开关量完成标志位运行,只开启一次;发布本函数前:
        /// 1轴为所有轴使能时每轴的首次单轴点运行
        /// </summary>
        /// <param name="Axis1">轴1对象</param>
        /// <param name="Axis2">轴2对象</param>
        /// <param name="Axis3">轴3对象</param>
        /// <param name="Axis4">轴4对象</param>
        /// <param name="Axis5">轴5对象</param>
        /// <param name="Axis6">轴6对象</param>
        /// <param name="Axis7">轴7对象</param>
        /// <param name="RunNum">点位编号(数据类型为枚举),对应程序里的枚举(<轴名&开关量标志>)</param>
        public static void DotMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, YK_Axis Axis6, YK_Axis Axis7, Enum RunNum)
        {
            // Seven-axis form of the linear point move; Line7 performs the motion, and the control
            // flow matches the smaller overloads.
            if (PLC.PLCRun) // 当前PLC扫描为运行状态操作
            {
                // Motion is started or finished only when none of the seven axes reports Busy.
                if ((Axis1.Busy == false) && (Axis2.Busy == false) && (Axis3.Busy == false) && (Axis4.Busy == false) && (Axis5.Busy == false) && (Axis6.Busy == false) && (Axis7.Busy == false)) // 全部轴空闲时操作
                {
                    // If all seven axes report DotFlag, the point is finished and the completion
                    // path runs instead of a new start.
                    if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) && Axis5.DotFlag(RunNum) && Axis6.DotFlag(RunNum) && Axis7.DotFlag(RunNum)) // 点位已完成
                    {
                        Axis1.DotRunReset();
                        Axis2.DotRunReset();
                        Axis3.DotRunReset();
                        Axis4.DotRunReset();
                        Axis5.DotRunReset();
                        Axis6.DotRunReset();
                        Axis7.DotRunReset();
                        if (Axis1.runTimeChanged)
                        {
                            Axis1.runTimeChanged = false;
                            // The elapsed ticks are stored on Axis1 for the whole seven-axis
                            // group.
                            Axis1.runTime = StopWatch.GetTimestamp() - Axis1.GetRunTimeValue(); // 均为系统滴答数
                        }
                        return; // 跳出本函数
                    }
                    else
                    {
                        if ((Axis1.DotRun[Convert.ToInt32(RunNum)] == true) && (Axis1.Busy == true)) // 该点位被启动过
                        {
                            ; // 继续执行后续代码
                        }
                        else // 该点位未启动过
                        {
                            if ((Axis1.DotFlag(RunNum) == true) && (Axis2.DotFlag(RunNum) == true) && (Axis3.DotFlag(RunNum) == true) && (Axis4.DotFlag(RunNum) == true) && (Axis5.DotFlag(RunNum) == true) && (Axis6.DotFlag(RunNum) == true) && (Axis7.DotFlag(RunNum) == true))
                            {
                                ; // 点位已完成(正常是不会执行这段代码)
                            }
                            else
                            {
                                // Seven DotPosition entries, one per axis, plus Axis1's DotMaxVel
                                // entry, are passed to Line7 in absolute mode. Nothing changes if
                                // Line7 returns false.
                                if (YK_Controler.Line7(Axis1, Axis2, Axis3, Axis4, Axis5, Axis6, Axis7, Axis1.DotPosition[Convert.ToInt32(RunNum)], Axis2.DotPosition[Convert.ToInt32(RunNum)], Axis3.DotPosition[Convert.ToInt32(RunNum)], Axis4.DotPosition[Convert.ToInt32(RunNum)], Axis5.DotPosition[Convert.ToInt32(RunNum)], Axis6.DotPosition[Convert.ToInt32(RunNum)], Axis7.DotPosition[Convert.ToInt32(RunNum)], Axis1.DotMaxVel[Convert.ToInt32(RunNum)], YK_Controler.Posi_Mode.绝对))
                                {
                                    // Resets run on all seven axes in order before the mark is
                                    // set.
                                    Axis1.DotRunReset();
                                    Axis2.DotRunReset();
                                    Axis3.DotRunReset();
                                    Axis4.DotRunReset();
                                    Axis5.DotRunReset();
                                    Axis6.DotRunReset();
                                    Axis7.DotRunReset();
                                    // The started mark for the point is written to Axis1 at the
                                    // enum's integer index.
                                    Axis1.DotRun[Convert.ToInt32(RunNum)] = true;
                                    return; // 跳出本函数
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 点位1轴到8轴带开关量完成标志位运行,只开启一次;发布本函数前:
        /// 1轴为所有轴使能时每轴的首次单轴点运行
        /// </summary>
        /// <param name="Axis1">轴1对象</param>
        /// <param name="Axis2">轴2对象</param>
        /// <param name="Axis3">轴3对象</param>
        /// <param name="Axis4">轴4对象</param>
        /// <param name="Axis5">轴5对象</param>
        /// <param name="Axis6">轴6对象</param>
        /// <param name="Axis7">轴7对象</param>
        /// <param name="Axis8">轴8对象</param>
        /// <param name="RunNum">点位编号(数据类型为枚举),对应程序里的枚举(<轴名&开关量标志>)</param>
        public static void DotMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, YK_Axis Axis6, YK_Axis Axis7, YK_Axis Axis8, Enum RunNum)
        {
            // Eight-axis form of the linear point move through Line8. Every axis must be idle, and
            // completion again requires all eight DotFlag results.
            if (PLC.PLCRun) // 当前PLC扫描为运行状态操作
            {
                // Any one of the eight axes being busy blocks the whole call.
                if ((Axis1.Busy == false) && (Axis2.Busy == false) && (Axis3.Busy == false) && (Axis4.Busy == false) && (Axis5.Busy == false) && (Axis6.Busy == false) && (Axis7.Busy == false) && (Axis8.Busy == false)) // 全部轴空闲时操作
                {
                    // Completion is judged across all eight axes at once, never axis by axis.
                    if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) && Axis5.DotFlag(RunNum) && Axis6.DotFlag(RunNum) && Axis7.DotFlag(RunNum) && Axis8.DotFlag(RunNum)) // 点位已完成
                    {
                        Axis1.DotRunReset();
                        Axis2.DotRunReset();
                        Axis3.DotRunReset();
                        Axis4.DotRunReset();
                        Axis5.DotRunReset();
                        Axis6.DotRunReset();
                        Axis7.DotRunReset();
                        Axis8.DotRunReset();
                        if (Axis1.runTimeChanged)
                        {
                            Axis1.runTimeChanged = false;
                            // Ticks are measured from GetRunTimeValue() to now and kept only on
                            // Axis1.
                            Axis1.runTime = StopWatch.GetTimestamp() - Axis1.GetRunTimeValue(); // 均为系统滴答数
                        }
                        return; // 跳出本函数
                    }
                    else
                    {
                        if ((Axis1.DotRun[Convert.ToInt32(RunNum)] == true) && (Axis1.Busy == true)) // 该点位被启动过
                        {
                            ; // 继续执行后续代码
                        }
                        else // 该点位未启动过
                        {
                            if ((Axis1.DotFlag(RunNum) == true) && (Axis2.DotFlag(RunNum) == true) && (Axis3.DotFlag(RunNum) == true) && (Axis4.DotFlag(RunNum) == true) && (Axis5.DotFlag(RunNum) == true) && (Axis6.DotFlag(RunNum) == true) && (Axis7.DotFlag(RunNum) == true) && (Axis8.DotFlag(RunNum) == true))
                            {
                                ; // 点位已完成(正常是不会执行这段代码)
                            }
                            else
                            {
                                // Line8 receives eight absolute targets and Axis1's DotMaxVel
                                // entry as the one speed for the move. A false result leaves the
                                // axes unmarked so the start is retried.
                                if (YK_Controler.Line8(Axis1, Axis2, Axis3, Axis4, Axis5, Axis6, Axis7, Axis8, Axis1.DotPosition[Convert.ToInt32(RunNum)], Axis2.DotPosition[Convert.ToInt32(RunNum)], Axis3.DotPosition[Convert.ToInt32(RunNum)], Axis4.DotPosition[Convert.ToInt32(RunNum)], Axis5.DotPosition[Convert.ToInt32(RunNum)], Axis6.DotPosition[Convert.ToInt32(RunNum)], Axis7.DotPosition[Convert.ToInt32(RunNum)], Axis8.DotPosition[Convert.ToInt32(RunNum)], Axis1.DotMaxVel[Convert.ToInt32(RunNum)], YK_Controler.Posi_Mode.绝对))
                                {
                                    Axis1.DotRunReset();
                                    Axis2.DotRunReset();
                                    Axis3.DotRunReset();
                                    Axis4.DotRunReset();
                                    Axis5.DotRunReset();
                                    Axis6.DotRunReset();
                                    Axis7.DotRunReset();
                                    // The last reset comes before the mark, so the mark set next
                                    // is not followed by any reset in this call.
                                    Axis8.DotRunReset();
                                    // Axis1 carries the started mark for all eight axes.
                                    Axis1.DotRun[Convert.ToInt32(RunNum)] = true;
                                    return; // 跳出本函数
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 两侧位置同步控制,完成标志位Fun(this)只运行1次;发布前:
        /// 完成标志位FunSync(true)使能该轴
        /// 1轴为所有轴使能时每轴的首次单轴点运行
        /// </summary>
        /// <param name="Axis1">轴1对象</param>
        /// <param name="Axis2">轴2对象</param>
        /// <param name="RunNum">点位编号(数据类型为枚举),对应程序里的枚举(<轴名&开关量标志>)</param>
        public static void DotSyncMove(YK_Axis Axis1, YK_Axis Axis2, Enum RunNum)
        {
            // Two-axis synchronized point move. It follows the same call-by-call flow as DotMove,
            // but starts the motion through Sync2, which also takes YKE_SYNC_AXIS_ABS as its sync
            // mode.
            if (PLC.PLCRun) // 当前PLC扫描为运行状态操作
            {
                // Both axes must be idle before the call either starts or finishes the point.
                if ((Axis1.Busy == false) && (Axis2.Busy == false)) // 全部轴空闲时操作
                {
                    // Both axes must report DotFlag for RunNum for the point to be treated as
                    // done.
                    if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum)) // 点位已完成
                    {
                        Axis1.DotRunReset();
                        Axis2.DotRunReset();
                        if (Axis1.runTimeChanged)
                        {
                            Axis1.runTimeChanged = false;
                            // Axis1 records the elapsed ticks for the pair, once per set of
                            // runTimeChanged.
                            Axis1.runTime = StopWatch.GetTimestamp() - Axis1.GetRunTimeValue(); // 均为系统滴答数
                        }
                        return; // 跳出本函数
                    }
                    else
                    {
                        // The integer from Convert.ToInt32 selects the point's row in each axis's
                        // tables.
                        if ((Axis1.DotRun[Convert.ToInt32(RunNum)] == true) && (Axis1.Busy == true)) // 该点位被启动过
                        {
                            ; // 继续执行后续代码
                        }
                        else // 该点位未启动过
                        {
                            if ((Axis1.DotFlag(RunNum) == true) && (Axis2.DotFlag(RunNum) == true))
                            {
                                ; // 点位已完成(正常是不会执行这段代码)
                            }
                            else
                            {
                                // Sync2 gets each axis's own DotPosition entry, Axis1's DotMaxVel
                                // entry, YKE_SYNC_AXIS_ABS and Posi_Mode.绝对. If Sync2 returns
                                // false, nothing is marked and the next call retries.
                                if (YK_Controler.Sync2(Axis1, Axis2, Axis1.DotPosition[Convert.ToInt32(RunNum)], Axis2.DotPosition[Convert.ToInt32(RunNum)], Axis1.DotMaxVel[Convert.ToInt32(RunNum)], YKCat2.YKE_SYNC_AXIS_MODE.YKE_SYNC_AXIS_ABS, YK_Controler.Posi_Mode.绝对))
                                {
                                    // Both axes are reset before the started mark is set on Axis1.
                                    Axis1.DotRunReset();
                                    Axis2.DotRunReset();
                                    // Only Axis1 keeps the started mark for the synchronized pair.
                                    Axis1.DotRun[Convert.ToInt32(RunNum)] = true;
                                    return; // 跳出本函数
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 三侧位置同步控制,完成标志位Fun(this)只运行1次;发布前:
        /// 完成标志位FunSync(true)使能该轴
        /// 1轴为所有轴使能时每轴的首次单轴点运行
        /// </summary>
        /// <param name="Axis1">轴1对象</param>
        /// <param name="Axis2">轴2对象</param>
        /// <param name="Axis3">轴3对象</param>
        /// <param name="RunNum">点位编号(数据类型为枚举),对应程序里的枚举(<轴名&开关量标志>)</param>
        public static void DotSyncMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, Enum RunNum)
        {
            // Three-axis synchronized point move through Sync3. The idle check, completion check
            // and start sequence are the same as in the two-axis form.
            if (PLC.PLCRun) // 当前PLC扫描为运行状态操作
            {
                // All three axes must be idle; otherwise the call leaves everything unchanged.
                if ((Axis1.Busy == false) && (Axis2.Busy == false) && (Axis3.Busy == false)) // 全部轴空闲时操作
                {
                    // The point is complete only when DotFlag is true on all three axes.
                    if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum)) // 点位已完成
                    {
                        Axis1.DotRunReset();
                        Axis2.DotRunReset();
                        Axis3.DotRunReset();
                        if (Axis1.runTimeChanged)
                        {
                            Axis1.runTimeChanged = false;
                            Axis1.runTime = StopWatch.GetTimestamp() - Axis1.GetRunTimeValue(); // 均为系统滴答数
                        }
                        return; // 跳出本函数
                    }
                    else
                    {
                        if ((Axis1.DotRun[Convert.ToInt32(RunNum)] == true) && (Axis1.Busy == true)) // 该点位被启动过
                        {
                            ; // 继续执行后续代码
                        }
                        else // 该点位未启动过
                        {
                            if ((Axis1.DotFlag(RunNum) == true) && (Axis2.DotFlag(RunNum) == true) && (Axis3.DotFlag(RunNum) == true))
                            {
                                ; // 点位已完成(正常是不会执行这段代码)
                            }
                            else
                            {
                                // Sync3 uses three absolute targets from each axis's DotPosition
                                // table and one speed from Axis1's DotMaxVel, with
                                // YKE_SYNC_AXIS_ABS. A false return leaves state as it was.
                                if (YK_Controler.Sync3(Axis1, Axis2, Axis3, Axis1.DotPosition[Convert.ToInt32(RunNum)], Axis2.DotPosition[Convert.ToInt32(RunNum)], Axis3.DotPosition[Convert.ToInt32(RunNum)], Axis1.DotMaxVel[Convert.ToInt32(RunNum)], YKCat2.YKE_SYNC_AXIS_MODE.YKE_SYNC_AXIS_ABS, YK_Controler.Posi_Mode.绝对))
                                {
                                    Axis1.DotRunReset();
                                    Axis2.DotRunReset();
                                    Axis3.DotRunReset();
                                    // After the three resets, Axis1 alone is marked as having
                                    // started this point.
                                    Axis1.DotRun[Convert.ToInt32(RunNum)] = true;
                                    return; // 跳出本函数
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 四侧位置同步控制,完成标志位Fun(this)只运行1次;发布前:
        /// 完成标志位FunSync(true)使能该轴
        /// 1轴为所有轴使能时每轴的首次单轴点运行
        /// </summary>
        /// <param name="Axis1">轴1对象</param>
        /// <param name="Axis2">轴2对象</param>
        /// <param name="Axis3">轴3对象</param>
        /// <param name="Axis4">轴4对象</param>
        /// <param name="RunNum">点位编号(数据类型为枚举),对应程序里的枚举(<轴名&开关量标志>)</param>
        public static void DotSyncMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, Enum RunNum)
        {
            // Four-axis synchronized point move through Sync4, with the same per-call steps as the
            // other DotSyncMove overloads.
            if (PLC.PLCRun) // 当前PLC扫描为运行状态操作
            {
                // The call acts only when none of the four axes is busy.
                if ((Axis1.Busy == false) && (Axis2.Busy == false) && (Axis3.Busy == false) && (Axis4.Busy == false)) // 全部轴空闲时操作
                {
                    // All four DotFlag results must be true before the completion path runs.
                    if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum)) // 点位已完成
                    {
                        Axis1.DotRunReset();
                        Axis2.DotRunReset();
                        Axis3.DotRunReset();
                        Axis4.DotRunReset();
                        if (Axis1.runTimeChanged)
                        {
                            Axis1.runTimeChanged = false;
                            Axis1.runTime = StopWatch.GetTimestamp() - Axis1.GetRunTimeValue(); // 均为系统滴答数
                        }
                        return; // 跳出本函数
                    }
                    else
                    {
                        if ((Axis1.DotRun[Convert.ToInt32(RunNum)] == true) && (Axis1.Busy == true)) // 该点位被启动过
                        {
                            ; // 继续执行后续代码
                        }
                        else // 该点位未启动过
                        {
                            if ((Axis1.DotFlag(RunNum) == true) && (Axis2.DotFlag(RunNum) == true) && (Axis3.DotFlag(RunNum) == true) && (Axis4.DotFlag(RunNum) == true))
                            {
                                ; // 点位已完成(正常是不会执行这段代码)
                            }
                            else
                            {
                                // Sync4 receives four absolute positions, Axis1's speed entry and
                                // the absolute sync mode. On false, no reset or mark happens, so
                                // the start is attempted again on the next call.
                                if (YK_Controler.Sync4(Axis1, Axis2, Axis3, Axis4, Axis1.DotPosition[Convert.ToInt32(RunNum)], Axis2.DotPosition[Convert.ToInt32(RunNum)], Axis3.DotPosition[Convert.ToInt32(RunNum)], Axis4.DotPosition[Convert.ToInt32(RunNum)], Axis1.DotMaxVel[Convert.ToInt32(RunNum)], YKCat2.YKE_SYNC_AXIS_MODE.YKE_SYNC_AXIS_ABS, YK_Controler.Posi_Mode.绝对))
                                {
                                    Axis1.DotRunReset();
                                    Axis2.DotRunReset();
                                    Axis3.DotRunReset();
                                    Axis4.DotRunReset();
                                    // The mark is set on Axis1 after all four resets, at the
                                    // enum's integer index.
                                    Axis1.DotRun[Convert.ToInt32(RunNum)] = true;
                                    return; // 跳出本函数
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 五侧位置同步控制,完成标志位DD函数只运行1次;发布前:
        /// 完成标志位DDSync初始化(true)使能该轴
        /// 1轴为所有轴使能时每轴的首次单轴点运行
        /// </summary>
        /// <param name="Axis1">轴1对象</param>
        /// <param name="Axis2">轴2对象</param>
        /// <param name="Axis3">轴3对象</param>
        /// <param name="Axis4">轴4对象</param>
        /// <param name="Axis5">轴5对象</param>
        /// <param name="RunNum">点位编号(数据类型为枚举),对应程序里的枚举(<轴名&开关量标志>)</param>
        public static void DotSyncMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, Enum RunNum)
        {
            // Five-axis synchronized point move through Sync5, the largest DotSyncMove overload
            // here, with the same start and completion sequence.
            if (PLC.PLCRun) // 当前PLC扫描为运行状态操作
            {
                // Every one of the five axes must be idle for the call to act.
                if ((Axis1.Busy == false) && (Axis2.Busy == false) && (Axis3.Busy == false) && (Axis4.Busy == false) && (Axis5.Busy == false)) // 全部轴空闲时操作
                {
                    // Five DotFlag results must all be true for the point to count as finished.
                    if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) && Axis5.DotFlag(RunNum)) // 点位已完成
                    {
                        Axis1.DotRunReset();
                        Axis2.DotRunReset();
                        Axis3.DotRunReset();
                        Axis4.DotRunReset();
                        Axis5.DotRunReset();
                        if (Axis1.runTimeChanged)
                        {
                            Axis1.runTimeChanged = false;
                            Axis1.runTime = StopWatch.GetTimestamp() - Axis1.GetRunTimeValue(); // 均为系统滴答数
                        }
                        return; // 跳出本函数
                    }
                    else
                    {
                        if ((Axis1.DotRun[Convert.ToInt32(RunNum)] == true) && (Axis1.Busy == true)) // 该点位被启动过
                        {
                            ; // 继续执行后续代码
                        }
                        else // 该点位未启动过
                        {
                            if ((Axis1.DotFlag(RunNum) == true) && (Axis2.DotFlag(RunNum) == true) && (Axis3.DotFlag(RunNum) == true) && (Axis4.DotFlag(RunNum) == true) && (Axis5.DotFlag(RunNum) == true))
                            {
                                ; // 点位已完成(正常是不会执行这段代码)
                            }
                            else
                            {
                                // Sync5 receives five absolute targets, one per axis, with Axis1's
                                // DotMaxVel entry as the speed and YKE_SYNC_AXIS_ABS as the mode.
                                // A false return changes nothing.
                                if (YK_Controler.Sync5(Axis1, Axis2, Axis3, Axis4, Axis5, Axis1.DotPosition[Convert.ToInt32(RunNum)], Axis2.DotPosition[Convert.ToInt32(RunNum)], Axis3.DotPosition[Convert.ToInt32(RunNum)], Axis4.DotPosition[Convert.ToInt32(RunNum)], Axis5.DotPosition[Convert.ToInt32(RunNum)], Axis1.DotMaxVel[Convert.ToInt32(RunNum)], YKCat2.YKE_SYNC_AXIS_MODE.YKE_SYNC_AXIS_ABS, YK_Controler.Posi_Mode.绝对))
                                {
                                    Axis1.DotRunReset();
                                    Axis2.DotRunReset();
                                    Axis3.DotRunReset();
                                    Axis4.DotRunReset();
                                    Axis5.DotRunReset();
                                    // Axis1 receives the started mark only after all five axes
                                    // have been reset.
                                    Axis1.DotRun[Convert.ToInt32(RunNum)] = true;
                                    return; // 跳出本函数
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}

/*
 * Drives a motion card inside a scan-based PLC. Init opens byte-packed tables for card, axis,
 * extended-axis and dispensing data and builds the YK_Card. On the master process it also
 * configures card 0 and hooks the card's Read, Work and Write into the PLC's InputWork, Work and
 * OutputWork events. The other static methods are called from scan logic: JOG turns jog bits into
 * step or velocity moves, the calibration helpers arm a position override plus an input-triggered
 * stop, and VelLimit scales a path speed to per-axis limits. DotMove starts a move to a stored
 * point and callers treat DotFlag(RunNum) as its completion, while Dot_PRun and Dot_Run wrap it in
 * step machines whose bits live in Dot_S[SNum]. SNum restarts at 0 each input scan and each of
 * those calls advances it, and the shared PLC.Data.PLC.DotBusy flag lets only one unlinked
 * sequence hold the machine at a time.
 */
using System;
using System.Collections.Generic;
using PLC.Data;
using PLC.Data.Main.BaseStructure;
using PLC.Data.Mem;
using YKCat2;
using System.Runtime.InteropServices;
namespace PLC.YKM
{
    public static unsafe partial class YK_Controler
    {
        #region 共享变量

        /// <summary>
        /// Tables opened by Init, each from a PlcBase with a fixed table name and entry count: one
        /// Card_Base, 128 Axis_Base, 128 AxisEx_Base and 100 Dis_Base records. They stay null until
        /// Init runs. If Init fails part way, the tables after the failing step stay null.
        /// </summary>
        public static PlcBase<Card_Base> CardBase;
        public static PlcBase<Axis_Base> AxisBase;
        public static PlcBase<AxisEx_Base> AxisExBase;
        public static PlcBase<Dis_Base> DisBase;
        public static List<Group> Groups = new List<Group>();
        public static uint X_Bytes = 120;
        public static uint Y_Bytes = 120;
        #endregion

        #region 初始化
        /// <summary>
        /// Switch read by the three scan handlers and by Colse. While it is false the card is
        /// neither read, worked nor written, and Colse returns at once. JOG, the calibration
        /// helpers and the Dot methods do not read it.
        /// </summary>
        public static bool Enable = true;
        /// <summary>
        /// Created in Init with the IsMaster flag. The scan handlers and Colse dereference it, so
        /// none of them may run before Init has got at least this far.
        /// </summary>
        public static YK_Card Card;
        /// <summary>
        /// Step bits for the Dot_PRun and Dot_Run step machines, one Bit8_Base per call site,
        /// chosen by SNum. Init allocates 1000 entries, which bounds how many such calls one scan
        /// can make. Bits 0 to 4 and bit 7 serve as steps, and writing 0 to Byte[0] clears a whole
        /// entry.
        /// </summary>
        internal static Bit8_Base[] Dot_S;
        /// <summary>
        /// Slot cursor into Dot_S. PLC_InputWork sets it to 0, and each Dot_PRun or Dot_Run call
        /// that gets past its PLCRun check adds one. A call site therefore keeps the same slot only
        /// while the order and number of these calls stay the same from scan to scan.
        /// </summary>
        internal static ushort SNum = 0;
        /// <summary>
        /// Card
        /// </summary>
        public static string Init(PLC.Data.PLC.ShareMemoryType MemoryType, string ProcessName, bool IsMaster)
        {
            // Setup order: the four tables, the Dot_S slots and the YK_Card are created in every
            // process, and card configuration plus scan hooks follow only on the master. Any
            // exception is caught, printed and returned as its text instead of being thrown, so
            // callers must compare the result with "OK". Objects built before the failure stay
            // assigned.
            try
            {
                Console.WriteLine("YK_Controler--Init");
                CardBase = new PlcBase<Card_Base>(MemoryType, ProcessName, "Card", 1, IsMaster);
                AxisBase = new PlcBase<Axis_Base>(MemoryType, ProcessName, "Axis", 128, IsMaster, IsMaster);
                AxisExBase = new PlcBase<AxisEx_Base>(MemoryType, ProcessName, "AxisEx", 128,IsMaster);
                DisBase = new PlcBase<Dis_Base>(MemoryType, ProcessName, "Dis", 100, IsMaster);
                Dot_S = new Bit8_Base[1000];
                // YK_Card also receives IsMaster. A non-master process gets a card object but none
                // of the hardware setup below and no scan handlers, so its Card is never read,
                // worked or written by this class.
                Card = new YK_Card(IsMaster);
                if (IsMaster)
                {
                    // Emergency profile for card 0: emg_stop_input0 is written disabled with its
                    // inv flag set. Every other field keeps the zero value that a new struct
                    // starts with.
                    YKS_HardEmgProfile EmgProfile = new YKS_HardEmgProfile();
                    EmgProfile.emg_stop_input0.enable = YKE_BOOL.YK_FALSE;
                    EmgProfile.emg_stop_input0.inv = YKE_BOOL.YK_TRUE;
                    YKE_RESULT_CODE YKM_SetHardEmgProfileRS = ProCon.YKM_SetHardEmgProfile(0, 0, EmgProfile);
                    // Init never tests the result codes itself. A failing call goes to ErrProcess
                    // and Init continues, still returning "OK" unless something throws.
                    PLC.Data.PLC.ErrProcess("YKM_SetHardEmgProfile", YKM_SetHardEmgProfileRS);
                    PLC.Data.PLC.Runing = false;
                    // Same hold call that OutKeep makes, here for channel 511, bit 0 on card 0.
                    // The result reuses the variable from the emergency-profile call and goes
                    // through ErrProcess the same way.
                    YKM_SetHardEmgProfileRS = ProCon.YKM_SetDigitalOutputHold(0, 511, 0, YKE_BOOL.YK_TRUE);
                    PLC.Data.PLC.ErrProcess("YKM_SetDigitalOutputHold", YKM_SetHardEmgProfileRS);

                    // Scan hooks: InputWork reads the card, Work runs Card.Work and OutputWork
                    // writes it, each handler gated by Enable. Calling Init a second time on the
                    // master adds every handler again, so each would then run twice per event.
                    PLC.Data.PLC.InputWork += new PLC.Data.PLC.WorkEventHandler(PLC_InputWork);
                    PLC.Data.PLC.Work += new PLC.Data.PLC.WorkEventHandler(YK_Controler_Work);
                    PLC.Data.PLC.OutputWork += new PLC.Data.PLC.WorkEventHandler(PLC_OutputWork);
                }
                return "OK";
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.ToString());
                return ee.ToString();
            }
        }

        /// <summary>
        /// OutputWork handler. Card.Write runs only while Enable is set, so clearing Enable stops
        /// card output without removing the subscription.
        /// </summary>
        static void PLC_OutputWork()
        {
            if (Enable) Card.Write();
        }
        /// <summary>
        /// Work handler. Card.Work is skipped while Enable is false, exactly like the read and
        /// write handlers.
        /// </summary>
        static void YK_Controler_Work()
        {
            if (Enable) Card.Work();
        }

        /// <summary>
        /// 设置指定的输出保持开机后是开启的
        /// </summary>
        /// <param name="addr">地址</param>
        public static void OutKeep(double addr)
        {
            // Bit16_CH splits addr into Bit8_CH.CH and Bit8_CH.No. These are passed as the byte
            // and bit of the output to hold on card 0, the same form Init uses for channel 511,
            // bit 0. The result goes through ErrProcess like every other card call here.
            Bit16_CH Bit16_EX = new Bit16_CH(addr);
            YKE_RESULT_CODE YKM_SetDigitalOutputHoldRS = ProCon.YKM_SetDigitalOutputHold(0, Bit16_EX.Bit8_CH.CH, Bit16_EX.Bit8_CH.No, YKE_BOOL.YK_TRUE);
            PLC.Data.PLC.ErrProcess("YKM_SetDigitalOutputHold", YKM_SetDigitalOutputHoldRS);
        }

        /// <summary>
        /// InputWork handler. SNum returns to 0 before Card.Read, even when Enable is false, so
        /// each scan's Dot_PRun and Dot_Run calls start again from slot 0.
        /// </summary>
        static void PLC_InputWork()
        {
            SNum = 0;
            if (Enable) Card.Read();            
        }

        /// <summary>
        /// 关闭YK
        /// </summary>
        public static void Colse()
        {
            // Sets Busy, IsHomed, Homeing and PowerOn to false on every axis in Card.Axis, so
            // afterwards IsHomed is false on all axes until something sets it again. Returns at
            // once while Enable is false, without touching any axis.
            if (!Enable) return;
            for (int i = 0; i < Card.Axis.Count; i++)
            {
                Card.Axis[i].Busy = false;
                Card.Axis[i].IsHomed = false;
                Card.Axis[i].Homeing = false;
                Card.Axis[i].PowerOn = false;
            }
        }

        /// <summary>
        /// 点动
        /// </summary>
        public static void JOG(bool EN, YK_Axis Axis, double L = 0.01, uint Delay = 20)
        {
            // Each JOG call uses the internal timers at InternalTimAddr and InternalTimAddr + 1,
            // then advances InternalTimAddr by 2. Which timer pair an axis gets therefore depends
            // on how many JOG calls came before it. Tim_Internal is set true only while those
            // timers are evaluated.
            PLC.Data.PLC.Tim_Internal = true;
            // A direction is active only while its jog bit and EN are both set and the matching
            // limit input is off. Reaching LimitPos or LimitNeg drops the request even with the
            // jog bit still held. The single & evaluates both bools but gives the same value as
            // &&.
            bool JogP = Axis.Jog_P & EN && !Axis.LimitPos;
            bool JogN = Axis.Jog_N & EN && !Axis.LimitNeg;
            PLC.Data.PLC.Tim_Internal = true;
            // On-delay timers with Delay as preset, 20 by default. Their inputs also require the
            // axis not to be Busy, so the delay counts only while the axis is idle in the chosen
            // direction.
            PLC.Data.PLC.T[PLC.Data.PLC.InternalTimAddr].Tim(JogP && !Axis.Busy, Delay, PLC.Data.PLC.Tim_Type.TON, PLC.Data.PLC.Dir.Up);
            PLC.Data.PLC.T[PLC.Data.PLC.InternalTimAddr + 1].Tim(JogN && !Axis.Busy, Delay, PLC.Data.PLC.Tim_Type.TON, PLC.Data.PLC.Dir.Up);
            PLC.Data.PLC.Tim_Internal = false;
            // When DFN(JogP) is true, JogP decides between two actions. If set, a relative step of
            // +L starts at Jog_Fast with the axis's Acc; if clear, Busy is cleared. With the
            // default L the step is +0.01 position units, and the negative side uses -L.
            if (PLC.Data.PLC.DFN(JogP))
            {
                if (JogP)
                    PMove(Axis, Axis.Jog_Fast, L, Axis.Acc, Posi_Mode.相对);
                else
                    Axis.Busy = false;
            }
            // Negative side, built the same way from Jog_N and LimitNeg. Both sides are evaluated
            // on every call, each with its own edge check and its own timer.
            if (PLC.Data.PLC.DFN(JogN))
            {
                if (JogN)
                    PMove(Axis, Axis.Jog_Fast, -L, Axis.Acc, Posi_Mode.相对);
                else
                    Axis.Busy = false;
            }
            // When DF reports the positive timer's output, a velocity move in the positive
            // direction starts. It runs at Jog_Fast or Jog_Slow according to
            // YK_Axis.JOG_Fast_Flag, which is static and so shared by every axis. An axis with any
            // entry in Jog_Link_Axis never gets this move, though it still gets the relative step
            // above.
            if (PLC.Data.PLC.DF(PLC.Data.PLC.T[PLC.Data.PLC.InternalTimAddr].Out))
            {
                if (Axis.Jog_Link_Axis.Count == 0)
                {
                    if (YK_Axis.JOG_Fast_Flag)
                        Vmove(Axis, YKE_DIRECTION.YK_DIRECTION_POSITIVE, Axis.Jog_Fast, Axis.Acc);
                    else
                        Vmove(Axis, YKE_DIRECTION.YK_DIRECTION_POSITIVE, Axis.Jog_Slow, Axis.Acc);
                }
            }
            // Negative velocity move, chosen by the same static speed flag and likewise skipped
            // for axes that list linked jog axes.
            if (PLC.Data.PLC.DF(PLC.Data.PLC.T[PLC.Data.PLC.InternalTimAddr + 1].Out))
            {
                if (Axis.Jog_Link_Axis.Count == 0)
                {
                    if (YK_Axis.JOG_Fast_Flag)
                        Vmove(Axis, YKE_DIRECTION.YK_DIRECTION_NEGATIVE, Axis.Jog_Fast, Axis.Acc);
                    else
                        Vmove(Axis, YKE_DIRECTION.YK_DIRECTION_NEGATIVE, Axis.Jog_Slow, Axis.Acc);
                }
            }
            PLC.Data.PLC.Tim_Internal = false;
            // Moves past this call's two timers so the next JOG call in the scan works on a fresh
            // pair rather than reusing this axis's timers.
            PLC.Data.PLC.InternalTimAddr += 2;
        }

        /// <summary>
        /// 针头校准：到达TargetPos1后以Vel2运行，输入信号触发时停止
        /// </summary>
        public static void CalibrationNeedle(YK_Axis Axis, double TargetPos1, double TargetPos2, double Vel1, double Vel2, Bit16_CH InputAddr)
        {
            // Calibration set-up on card 0, event slot Axis.Num, in four stages: an absolute move
            // toward TargetPos2 at Vel1, a velocity override at TargetPos1, an input trigger on
            // InputAddr, and a quick-stop action. YKM_EnableEvent arms them at the end. PMove's
            // return value is not checked, so the event is configured even if the move was
            // refused.
            PMove(Axis, Vel1, TargetPos2, Axis.Acc, Posi_Mode.绝对);
            YKE_RESULT_CODE Result;
            // Override profile: the axis keeps its own Acc and Dec and the velocity becomes Vel2.
            // Both jerk values are Acc * 30, so an Acc of 500 gives 15000.
            YKS_AxisProfileMotion Profile = new YKS_AxisProfileMotion()
            {
                acceleration = Axis.Acc,
                deceleration = Axis.Dec,
                jerk_acc = Axis.Acc * 30,
                jerk_dec = Axis.Acc * 30,
                velocity = Vel2
            };
            Result = ProCon.YKM_OverrideAtPosition(0, Axis.Num, Profile, TargetPos1);
            PLC.Data.PLC.ErrProcess("YKM_OverrideAtPosition", Result);
            // The input is addressed the same way OutKeep addresses an output: Bit8_CH.CH becomes
            // the byte offset and Bit8_CH.No the bit offset, with the in/out image as the signal
            // source.
            uint ByteOffset = (uint)InputAddr.Bit8_CH.CH;
            uint BitOffset = (uint)InputAddr.Bit8_CH.No;
            YKS_TriggerArgOneSignal Signal = new YKS_TriggerArgOneSignal() { type = YKE_SIGNAL_SOURCE_TYPE.YK_SIGNAL_SOURCE_INOUT };
            Signal.inout.byte_offset = ByteOffset;
            Signal.inout.bit_offset = BitOffset;
            // The input signal and the stop action share event slot Axis.Num, so each axis has one
            // such event and a later call writes over the same slot.
            Result = ProCon.YKM_WriteEventInputOneSignal(0, Axis.Num, Signal);
            PLC.Data.PLC.ErrProcess("YKM_WriteEventInputOneSignal", Result);
            // Stop action aimed at the same axis, with quick deceleration and single_shot set.
            // Every other field keeps its zeroed default.
            YKS_TriggerOutputStopAxis StopArg = new YKS_TriggerOutputStopAxis();
            StopArg.axis_index = Axis.Num;
            StopArg.single_shot = YKE_BOOL.YK_TRUE;
            StopArg.stop_dec = YKE_STOP_DEC.YK_STOP_DEC_QUICK;
            Result = ProCon.YKM_WriteEventOutputStopAxis(0, Axis.Num, StopArg);
            PLC.Data.PLC.ErrProcess("YKM_WriteEventOutputStopAxis", Result);
            // Enabling comes last, so the event goes live only after both its input and its output
            // have been written.
            Result = ProCon.YKM_EnableEvent(0, Axis.Num);
            PLC.Data.PLC.ErrProcess("YKM_EnableEvent", Result);
        }

        public static void StopCalibrationNeedle(YK_Axis Axis)
        {
            // Counterpart of CalibrationNeedle: clears Busy in software and disables event slot
            // Axis.Num on card 0. No stop command is sent to the axis here.
            Axis.Busy = false;
            YKE_RESULT_CODE Result = ProCon.YKM_DisableEvent(0, Axis.Num);
            PLC.Data.PLC.ErrProcess("YKM_DisableEvent", Result);
        }

        public static YKS_EventStatus GetCalibrationNeedleStates(YK_Axis Axis)
        {
            YKE_RESULT_CODE Result;
            YKS_EventStatus Status;
            // Reads the status of event slot Axis.Num. The result code only goes to ErrProcess, so
            // the returned Status is whatever the out parameter holds even when the read fails.
            Result = ProCon.YKM_ReadEventStatus(0, Axis.Num, out Status);
            PLC.Data.PLC.ErrProcess("YKM_ReadEventStatus", Result);
            return Status;
        }

        public static void StopReciprocatingMove(YK_Axis Axis)
        {
            // NoExt API-buffer helpers for Axis.Num on card 0. Unlike the YKM calls, they report
            // through NEE_RESULT_CODE and pass true as ErrProcess's third argument.
            NEE_RESULT_CODE Result = NoExt.NEM_StopApiBuffer(0, Axis.Num);
            PLC.Data.PLC.ErrProcess("NEM_StopApiBuffer", Result, true);
        }

        public static NES_ApiBufferStatus GetReciprocatingMoveStates(YK_Axis Axis)
        {
            NEE_RESULT_CODE Result;
            NES_ApiBufferStatus Status;
            // Status of the same buffer that StopReciprocatingMove stops. It is returned even if
            // the read failed, after ErrProcess has seen the code.
            Result = NoExt.NEM_ReadApiBufferStatus(0, Axis.Num, out Status);
            PLC.Data.PLC.ErrProcess("NEM_ReadApiBufferStatus", Result, true);
            return Status;
        }

        /// <summary>
        /// 按各轴速度上限限制插补速度
        /// </summary>
        public static bool VelLimit(double[] start, double[] end, double[] axisLimit, ref double vel)
        {
            // Returns false with vel unchanged for a null or empty start or for any length
            // mismatch. Once start is non-empty, end and axisLimit must be non-null, because their
            // Length is read.
            if (start == null || start.Length == 0 || start.Length != end.Length || start.Length != axisLimit.Length)
                return false;
            // One axis: vel is simply capped at that axis's limit, so vel 80 with limit 50 becomes
            // 50 and vel 30 stays 30.
            if (start.Length == 1)
            {
                if (vel > axisLimit[0]) vel = axisLimit[0];
                return true;
            }
            double[] Dist = new double[start.Length];
            double[] AxisVel = new double[start.Length];
            // Total is the Euclidean path length and Dist the absolute travel per axis. Each
            // axis's share of the path speed is vel * Dist[i] / Total.
            double Total = 0;
            for (int i = 0; i < start.Length; i++)
            {
                Total += Math.Pow(start[i] - end[i], 2);
                Dist[i] = Math.Abs(start[i] - end[i]);
            }
            Total = Math.Sqrt(Total);
            // Example: start (0,0) and end (30,40) give Dist 30 and 40 and Total 50, so vel 100
            // splits into 60 and 80. An axis with zero travel gets 0 and never trips a limit. If
            // start equals end on every axis, Total is 0, the speeds become NaN, no comparison
            // trips, and vel comes back unchanged with true.
            for (int i = 0; i < start.Length; i++)
            {
                AxisVel[i] = vel * Dist[i] / Total;
            }
            // One pass of clamping. An axis over its limit is pinned to it, vel is rescaled to
            // limit * Total / Dist[i], and every axis speed is recomputed. A rescale only ever
            // lowers vel, so axes already checked stay within their limits. With limits 100 and 50
            // in the example, axis 1 trips (80 > 50), vel becomes 50 * 50 / 40 = 62.5, and the
            // speeds become 37.5 and 50.
            for (int i = 0; i < start.Length; i++)
            {
                if (AxisVel[i] > axisLimit[i])
                {
                    AxisVel[i] = axisLimit[i];
                    vel = AxisVel[i] * Total / Dist[i];
                    for (int j = 0; j < start.Length; j++)
                    {
                        AxisVel[j] = vel * Dist[j] / Total;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 定点运行查询
        /// </summary>
        public static void DotMove(YK_Axis Axis, int RunNum)
        {
            // Nothing happens while the PLC is not running. Otherwise each call takes exactly one
            // of three branches: finish, start or watch.
            if (!PLC.Data.PLC.PLCRun) return;
            // Finish branch, taken whenever DotFlag(RunNum) is true, including for an axis that is
            // already at the point, so no move is started then. DotRunReset clears the run marks.
            // If IsRunning was set, the time since BusyTickCount is stored in _RunTime in
            // GetTimestamp units.
            if (Axis.DotFlag(RunNum))
            {
                Axis.DotRunReset();
                if (Axis.IsRunning)
                {
                    Axis.IsRunning = false;
                    Axis._RunTime = PLC.Data.StopWatch.GetTimestamp() - Axis.BusyTickCount;
                }
            }
            else if ((!Axis.DotRun[RunNum] || !Axis.Busy) && !Axis.DotFlag(RunNum))
            {
                // Start branch, taken when the point is not flagged and either this point is not
                // marked running or the axis is idle. It requests an absolute PMove to
                // DotPosition[RunNum] at DotMaxVel[RunNum] with the axis's Acc. Only when PMove
                // returns true are the other marks cleared and DotRun[RunNum] set, so a refused
                // move is requested again on the next call.
                if (PMove(Axis, Axis.DotMaxVel[RunNum], Axis.DotPosition[RunNum], Axis.Acc, Posi_Mode.绝对))
                {
                    Axis.DotRunReset();
                    Axis.DotRun[RunNum] = true;
                }
            }
            else if (Axis.DotRun[RunNum])
                if (!Axis.DecQE(Axis.DotPosition[RunNum], Axis.TargetPosition))
                {
                    // Watch branch, reached while DotRun[RunNum] is set and the axis is Busy. If
                    // DecQE returns false for the stored point against TargetPosition, the mark is
                    // dropped, and the next call takes the start branch even while the axis is
                    // still Busy.
                    Axis.DotRun[RunNum] = false;
                }
        }
        /// <summary>
        /// Two-axis form. Nothing happens unless the PLC runs and both axes are idle. When both
        /// axes report DotFlag, the marks on both are cleared and only Axis1's IsRunning and
        /// _RunTime are updated.
        /// </summary>
        public static void DotMove(YK_Axis Axis1, YK_Axis Axis2, int RunNum)
        {
            if (!PLC.Data.PLC.PLCRun) return;
            if (Axis1.Busy || Axis2.Busy) return;
            if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum))
            {
                Axis1.DotRunReset();
                Axis2.DotRunReset();
                if (Axis1.IsRunning)
                {
                    Axis1.IsRunning = false;
                    Axis1._RunTime = PLC.Data.StopWatch.GetTimestamp() - Axis1.BusyTickCount;
                }
            }
            else if ((!Axis1.DotRun[RunNum] || !Axis1.Busy) && !Axis1.DotFlag(RunNum) || !Axis2.DotFlag(RunNum))
            {
                // && binds tighter than ||, so the start test reads ((Axis1 not marked or idle)
                // and Axis1 unflagged) or Axis2 unflagged. Since both axes are idle by this point,
                // it holds whenever either axis lacks DotFlag. Line2 then gets both stored points
                // as an absolute target, with Axis1.DotMaxVel as the speed for the whole move.
                if (Line2(Axis1, Axis2, Axis1.DotPosition[RunNum], Axis2.DotPosition[RunNum], Axis1.DotMaxVel[RunNum], Posi_Mode.绝对))
                {
                    Axis1.DotRunReset();
                    Axis2.DotRunReset();
                    // Only Axis1 carries the run mark; Axis2's marks were just cleared by
                    // DotRunReset.
                    Axis1.DotRun[RunNum] = true;
                }
            }
            else if (Axis1.DotRun[RunNum])
                if (!Axis1.DecQE(Axis1.DotPosition[RunNum], Axis1.TargetPosition) ||
                    !Axis2.DecQE(Axis2.DotPosition[RunNum], Axis2.TargetPosition))
                {
                    Axis1.DotRun[RunNum] = false;
                }
        }
        /// <summary>
        /// Three-axis form built like the two-axis one: all three axes must be idle, and DotFlag on
        /// all three finishes the point. Otherwise Line3 receives the three stored points as an
        /// absolute target at Axis1.DotMaxVel. The start test groups the same way, so any axis
        /// without DotFlag leads to a new Line3 request.
        /// </summary>
        public static void DotMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, ushort RunNum)
        {

            if (!PLC.Data.PLC.PLCRun) return;
            if (Axis1.Busy || Axis2.Busy || Axis3.Busy) return;
            if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum))
            {
                Axis1.DotRunReset();
                Axis2.DotRunReset();
                Axis3.DotRunReset();
                if (Axis1.IsRunning)
                {
                    Axis1.IsRunning = false;
                    Axis1._RunTime = PLC.Data.StopWatch.GetTimestamp() - Axis1.BusyTickCount;
                }
            }
            else if ((!Axis1.DotRun[RunNum] || !Axis1.Busy) && !Axis1.DotFlag(RunNum) ||
                !Axis2.DotFlag(RunNum) || !Axis3.DotFlag(RunNum))
            {
                if (Line3(Axis1, Axis2, Axis3, Axis1.DotPosition[RunNum], Axis2.DotPosition[RunNum],
                    Axis3.DotPosition[RunNum], Axis1.DotMaxVel[RunNum], Posi_Mode.绝对))
                {
                    Axis1.DotRunReset();
                    Axis2.DotRunReset();
                    Axis3.DotRunReset();
                    Axis1.DotRun[RunNum] = true;
                }
            }
            else if (Axis1.DotRun[RunNum])
                if (!Axis1.DecQE(Axis1.DotPosition[RunNum], Axis1.TargetPosition) ||
                    !Axis2.DecQE(Axis2.DotPosition[RunNum], Axis2.TargetPosition) ||
                    !Axis3.DecQE(Axis3.DotPosition[RunNum], Axis3.TargetPosition))
                {
                    Axis1.DotRun[RunNum] = false;
                }
        }

        /// <summary>
        /// Four-axis form with Line4. DotRunReset runs on all four axes before Axis1.DotRun[RunNum]
        /// is set, so the other three axes carry no run mark for this point.
        /// </summary>
        public static void DotMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, ushort RunNum)
        {
            if (!PLC.Data.PLC.PLCRun) return;
            if (Axis1.Busy || Axis2.Busy || Axis3.Busy || Axis4.Busy) return;
            if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum))
            {
                Axis1.DotRunReset();
                Axis2.DotRunReset();
                Axis3.DotRunReset();
                Axis4.DotRunReset();
                if (Axis1.IsRunning)
                {
                    Axis1.IsRunning = false;
                    Axis1._RunTime = PLC.Data.StopWatch.GetTimestamp() - Axis1.BusyTickCount;
                }
            }
            else if ((!Axis1.DotRun[RunNum] || !Axis1.Busy) && !Axis1.DotFlag(RunNum) ||
                !Axis2.DotFlag(RunNum) || !Axis3.DotFlag(RunNum) || !Axis4.DotFlag(RunNum))
            {
                if (Line4(Axis1, Axis2, Axis3, Axis4, Axis1.DotPosition[RunNum], Axis2.DotPosition[RunNum],
                    Axis3.DotPosition[RunNum], Axis4.DotPosition[RunNum], Axis1.DotMaxVel[RunNum], Posi_Mode.绝对))
                {
                    Axis1.DotRunReset();
                    Axis2.DotRunReset();
                    Axis3.DotRunReset();
                    Axis4.DotRunReset();
                    Axis1.DotRun[RunNum] = true;
                }
            }
            else if (Axis1.DotRun[RunNum])
                if (!Axis1.DecQE(Axis1.DotPosition[RunNum], Axis1.TargetPosition) ||
                    !Axis2.DecQE(Axis2.DotPosition[RunNum], Axis2.TargetPosition) ||
                    !Axis3.DecQE(Axis3.DotPosition[RunNum], Axis3.TargetPosition) ||
                    !Axis4.DecQE(Axis4.DotPosition[RunNum], Axis4.TargetPosition))
                {
                    Axis1.DotRun[RunNum] = false;
                }
        }

        /// <summary>
        /// Five-axis form with Line5. Because the method returns while any axis is Busy, it acts
        /// only between moves. Each idle call in which some axis lacks DotFlag requests Line5
        /// again.
        /// </summary>
        public static void DotMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5,
            ushort RunNum)
        {
            if (!PLC.Data.PLC.PLCRun) return;
            if (Axis1.Busy || Axis2.Busy || Axis3.Busy || Axis4.Busy || Axis5.Busy) return;
            if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) &&
                Axis5.DotFlag(RunNum))
            {
                Axis1.DotRunReset();
                Axis2.DotRunReset();
                Axis3.DotRunReset();
                Axis4.DotRunReset();
                Axis5.DotRunReset();
                if (Axis1.IsRunning)
                {
                    Axis1.IsRunning = false;
                    Axis1._RunTime = PLC.Data.StopWatch.GetTimestamp() - Axis1.BusyTickCount;
                }
            }
            else if ((!Axis1.DotRun[RunNum] || !Axis1.Busy) && !Axis1.DotFlag(RunNum) ||
                !Axis2.DotFlag(RunNum) || !Axis3.DotFlag(RunNum) || !Axis4.DotFlag(RunNum) || !Axis5.DotFlag(RunNum))
            {
                if (Line5(Axis1, Axis2, Axis3, Axis4, Axis5, Axis1.DotPosition[RunNum], Axis2.DotPosition[RunNum],
                    Axis3.DotPosition[RunNum], Axis4.DotPosition[RunNum], Axis5.DotPosition[RunNum],
                    Axis1.DotMaxVel[RunNum], Posi_Mode.绝对))
                {
                    Axis1.DotRunReset();
                    Axis2.DotRunReset();
                    Axis3.DotRunReset();
                    Axis4.DotRunReset();
                    Axis5.DotRunReset();
                    Axis1.DotRun[RunNum] = true;
                }
            }
            else if (Axis1.DotRun[RunNum])
                if (!Axis1.DecQE(Axis1.DotPosition[RunNum], Axis1.TargetPosition) ||
                    !Axis2.DecQE(Axis2.DotPosition[RunNum], Axis2.TargetPosition) ||
                    !Axis3.DecQE(Axis3.DotPosition[RunNum], Axis3.TargetPosition) ||
                    !Axis4.DecQE(Axis4.DotPosition[RunNum], Axis4.TargetPosition) ||
                    !Axis5.DecQE(Axis5.DotPosition[RunNum], Axis5.TargetPosition))
                {
                    Axis1.DotRun[RunNum] = false;
                }
        }

        /// <summary>
        /// Six-axis form with Line6. When all six axes report DotFlag, only Axis1's IsRunning and
        /// _RunTime are updated, whichever axis finished last.
        /// </summary>
        public static void DotMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, YK_Axis Axis6,
            ushort RunNum)
        {
            if (!PLC.Data.PLC.PLCRun) return;
            if (Axis1.Busy || Axis2.Busy || Axis3.Busy || Axis4.Busy || Axis5.Busy || Axis6.Busy) return;
            if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) &&
                Axis5.DotFlag(RunNum) && Axis6.DotFlag(RunNum))
            {
                Axis1.DotRunReset();
                Axis2.DotRunReset();
                Axis3.DotRunReset();
                Axis4.DotRunReset();
                Axis5.DotRunReset();
                Axis6.DotRunReset();
                if (Axis1.IsRunning)
                {
                    Axis1.IsRunning = false;
                    Axis1._RunTime = PLC.Data.StopWatch.GetTimestamp() - Axis1.BusyTickCount;
                }
            }
            else if ((!Axis1.DotRun[RunNum] || !Axis1.Busy) && !Axis1.DotFlag(RunNum) ||
                !Axis2.DotFlag(RunNum) || !Axis3.DotFlag(RunNum) || !Axis4.DotFlag(RunNum) || !Axis5.DotFlag(RunNum)
                || !Axis6.DotFlag(RunNum))
            {
                if (Line6(Axis1, Axis2, Axis3, Axis4, Axis5, Axis6, Axis1.DotPosition[RunNum], Axis2.DotPosition[RunNum],
                    Axis3.DotPosition[RunNum], Axis4.DotPosition[RunNum], Axis5.DotPosition[RunNum],
                    Axis6.DotPosition[RunNum], Axis1.DotMaxVel[RunNum], Posi_Mode.绝对))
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
            else if (Axis1.DotRun[RunNum])
                if (!Axis1.DecQE(Axis1.DotPosition[RunNum], Axis1.TargetPosition) ||
                    !Axis2.DecQE(Axis2.DotPosition[RunNum], Axis2.TargetPosition) ||
                    !Axis3.DecQE(Axis3.DotPosition[RunNum], Axis3.TargetPosition) ||
                    !Axis4.DecQE(Axis4.DotPosition[RunNum], Axis4.TargetPosition) ||
                    !Axis5.DecQE(Axis5.DotPosition[RunNum], Axis5.TargetPosition) ||
                    !Axis6.DecQE(Axis6.DotPosition[RunNum], Axis6.TargetPosition))
                {
                    Axis1.DotRun[RunNum] = false;
                }
        }

        /// <summary>
        /// Seven-axis form with Line7. The speed for the whole move is Axis1.DotMaxVel[RunNum]; the
        /// DotMaxVel values of the other six axes are not read.
        /// </summary>
        public static void DotMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5,
            YK_Axis Axis6, YK_Axis Axis7, ushort RunNum)
        {
            if (!PLC.Data.PLC.PLCRun) return;
            if (Axis1.Busy || Axis2.Busy || Axis3.Busy || Axis4.Busy || Axis5.Busy || Axis6.Busy || Axis7.Busy) return;
            if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) &&
                Axis5.DotFlag(RunNum) && Axis6.DotFlag(RunNum) && Axis7.DotFlag(RunNum))
            {
                Axis1.DotRunReset();
                Axis2.DotRunReset();
                Axis3.DotRunReset();
                Axis4.DotRunReset();
                Axis5.DotRunReset();
                Axis6.DotRunReset();
                Axis7.DotRunReset();
                if (Axis1.IsRunning)
                {
                    Axis1.IsRunning = false;
                    Axis1._RunTime = PLC.Data.StopWatch.GetTimestamp() - Axis1.BusyTickCount;
                }
            }
            else if ((!Axis1.DotRun[RunNum] || !Axis1.Busy) && !Axis1.DotFlag(RunNum) ||
                !Axis2.DotFlag(RunNum) || !Axis3.DotFlag(RunNum) || !Axis4.DotFlag(RunNum) || !Axis5.DotFlag(RunNum)
                || !Axis6.DotFlag(RunNum) || !Axis7.DotFlag(RunNum))
            {
                if (Line7(Axis1, Axis2, Axis3, Axis4, Axis5, Axis6, Axis7, Axis1.DotPosition[RunNum],
                    Axis2.DotPosition[RunNum], Axis3.DotPosition[RunNum], Axis4.DotPosition[RunNum],
                    Axis5.DotPosition[RunNum], Axis6.DotPosition[RunNum], Axis7.DotPosition[RunNum],
                    Axis1.DotMaxVel[RunNum], Posi_Mode.绝对))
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
            else if (Axis1.DotRun[RunNum])
                if (!Axis1.DecQE(Axis1.DotPosition[RunNum], Axis1.TargetPosition) ||
                    !Axis2.DecQE(Axis2.DotPosition[RunNum], Axis2.TargetPosition) ||
                    !Axis3.DecQE(Axis3.DotPosition[RunNum], Axis3.TargetPosition) ||
                    !Axis4.DecQE(Axis4.DotPosition[RunNum], Axis4.TargetPosition) ||
                    !Axis5.DecQE(Axis5.DotPosition[RunNum], Axis5.TargetPosition) ||
                    !Axis6.DecQE(Axis6.DotPosition[RunNum], Axis6.TargetPosition) ||
                    !Axis7.DecQE(Axis7.DotPosition[RunNum], Axis7.TargetPosition))
                {
                    Axis1.DotRun[RunNum] = false;
                }
        }

        /// <summary>
        /// Eight-axis form with Line8, the largest set handled here. The same idle check, finish
        /// test and start test apply across all eight axes, and the point is reset on all eight
        /// when it is accepted.
        /// </summary>
        public static void DotMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5,
            YK_Axis Axis6, YK_Axis Axis7, YK_Axis Axis8, ushort RunNum)
        {
            if (!PLC.Data.PLC.PLCRun) return;
            if (Axis1.Busy || Axis2.Busy || Axis3.Busy || Axis4.Busy || Axis5.Busy || Axis6.Busy || Axis7.Busy ||
                Axis8.Busy) return;
            if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) &&
                Axis5.DotFlag(RunNum) && Axis6.DotFlag(RunNum) && Axis7.DotFlag(RunNum) && Axis8.DotFlag(RunNum))
            {
                Axis1.DotRunReset();
                Axis2.DotRunReset();
                Axis3.DotRunReset();
                Axis4.DotRunReset();
                Axis5.DotRunReset();
                Axis6.DotRunReset();
                Axis7.DotRunReset();
                Axis8.DotRunReset();
                if (Axis1.IsRunning)
                {
                    Axis1.IsRunning = false;
                    Axis1._RunTime = PLC.Data.StopWatch.GetTimestamp() - Axis1.BusyTickCount;
                }
            }
            else if ((!Axis1.DotRun[RunNum] || !Axis1.Busy) && !Axis1.DotFlag(RunNum) ||
                !Axis2.DotFlag(RunNum) || !Axis3.DotFlag(RunNum) || !Axis4.DotFlag(RunNum) || !Axis5.DotFlag(RunNum)
                || !Axis6.DotFlag(RunNum) || !Axis7.DotFlag(RunNum) || !Axis8.DotFlag(RunNum))
            {
                if (Line8(Axis1, Axis2, Axis3, Axis4, Axis5, Axis6, Axis7, Axis8, Axis1.DotPosition[RunNum],
                    Axis2.DotPosition[RunNum], Axis3.DotPosition[RunNum], Axis4.DotPosition[RunNum],
                    Axis5.DotPosition[RunNum], Axis6.DotPosition[RunNum], Axis7.DotPosition[RunNum],
                    Axis8.DotPosition[RunNum], Axis1.DotMaxVel[RunNum], Posi_Mode.绝对))
                {
                    Axis1.DotRunReset();
                    Axis2.DotRunReset();
                    Axis3.DotRunReset();
                    Axis4.DotRunReset();
                    Axis5.DotRunReset();
                    Axis6.DotRunReset();
                    Axis7.DotRunReset();
                    Axis8.DotRunReset();
                    Axis1.DotRun[RunNum] = true;
                }
            }
            else if (Axis1.DotRun[RunNum])
                if (!Axis1.DecQE(Axis1.DotPosition[RunNum], Axis1.TargetPosition) ||
                    !Axis2.DecQE(Axis2.DotPosition[RunNum], Axis2.TargetPosition) ||
                    !Axis3.DecQE(Axis3.DotPosition[RunNum], Axis3.TargetPosition) ||
                    !Axis4.DecQE(Axis4.DotPosition[RunNum], Axis4.TargetPosition) ||
                    !Axis5.DecQE(Axis5.DotPosition[RunNum], Axis5.TargetPosition) ||
                    !Axis6.DecQE(Axis6.DotPosition[RunNum], Axis6.TargetPosition) ||
                    !Axis7.DecQE(Axis7.DotPosition[RunNum], Axis7.TargetPosition) ||
                    !Axis8.DecQE(Axis8.DotPosition[RunNum], Axis8.TargetPosition))
                {
                    Axis1.DotRun[RunNum]= false;
                }
        }

        /// <summary>
        /// 定点运行（Link为真时在已占用的定点流程中联动执行）
        /// </summary>
        public static void Dot_PRun(YK_Axis Axis, ushort RunNum, bool EN, bool Run, bool Link = false)
        {
            // Unlinked, a call with Run set while DotBusy is free claims DotBusy and sets step bit
            // 0. DotMove is then called on every call until DotFlag(RunNum), which clears the slot
            // and frees DotBusy. Linked, the call starts only while DotBusy is already held, and
            // it never claims or frees DotBusy.
            if (!PLC.Data.PLC.PLCRun) return;
            // !EN or any StopEnable clears this slot's step bits and suppresses Run for this scan.
            // An unlinked running slot holds DotBusy, so it is released with them.
            if (!EN || Axis.StopEnable)
            {
                if (!Link && Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Link)
            {
                // A linked start needs DotBusy already true and the whole Byte[0] of the slot
                // clear. The multi-axis forms test bits 0 to 2 instead.
                if (Run && PLC.Data.PLC.DotBusy && Dot_S[SNum].Byte[0] == 0 && EN)
                {
                    Dot_S[SNum][0] = true;
                }
                if (Dot_S[SNum][0] && EN)
                {
                    // The move and the arrival check share one call, so the slot clears in the
                    // same call in which DotFlag first reports the point.
                    DotMove(Axis, RunNum);
                    if (Axis.DotFlag(RunNum))
                    {
                        Dot_S[SNum].Byte[0] = 0;
                    }
                }
            }
            else
            {
                // An unlinked start needs Run, EN, a free DotBusy and step bits 0 to 2 clear.
                // Setting DotBusy here keeps every later unlinked sequence in the same scan from
                // starting.
                if (Run && !PLC.Data.PLC.DotBusy && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2] && EN)
                {
                    PLC.Data.PLC.DotBusy = true;
                    Dot_S[SNum][0] = true;
                }
                if (Dot_S[SNum][0] && EN)
                {
                    DotMove(Axis, RunNum);
                    if (Axis.DotFlag(RunNum))
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            // SNum advances even when EN is false or nothing is running, which keeps this call
            // site on the same slot in every scan.
            SNum++;
        }

        /// <summary>
        /// Two-axis point run on slot Dot_S[SNum]. Linked, both axes go through the two-axis
        /// DotMove and one Line2 request. Unlinked, each axis gets its own single-axis DotMove and
        /// PMove. Either way the slot clears only after both axes report DotFlag, and StopEnable on
        /// either axis aborts it.
        /// </summary>
        public static void Dot_PRun(YK_Axis Axis1, YK_Axis Axis2, ushort RunNum, bool EN, bool Run, bool Link = false)
        {
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || Axis1.StopEnable || Axis2.StopEnable)
            {
                if (!Link && Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Link)
            {
                // Linked starts need DotBusy already held and step bits 0 to 2 clear. This form
                // never claims or frees DotBusy.
                if (Run && PLC.Data.PLC.DotBusy && EN && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2])
                {
                    Dot_S[SNum][0] = true;
                }
                if (Dot_S[SNum][0] && EN)
                {
                    DotMove(Axis1, Axis2, RunNum);
                    if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum))
                    {
                        Dot_S[SNum].Byte[0] = 0;
                    }
                }
            }
            else
            {
                if (Run && !PLC.Data.PLC.DotBusy && EN && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2])
                {
                    PLC.Data.PLC.DotBusy = true;
                    Dot_S[SNum][0] = true;
                }
                if (Dot_S[SNum][0] && EN)
                {
                    // Unlinked path: two separate moves, each at its own axis's DotMaxVel, rather
                    // than one shared move at Axis1's speed.
                    DotMove(Axis1, RunNum);
                    DotMove(Axis2, RunNum);
                    if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum))
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            SNum++;
        }

        /// <summary>
        /// Three-axis point run. Linked, it uses Line3 through the three-axis DotMove and needs all
        /// three axes idle before any move starts. Unlinked, each axis moves on its own, and
        /// DotBusy is freed once all three flag the point.
        /// </summary>
        public static void Dot_PRun(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, ushort RunNum, bool EN, bool Run, bool Link = false)
        {
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable)
            {
                if (!Link && Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Link)
            {
                if (Run && PLC.Data.PLC.DotBusy && EN && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2])
                {
                    Dot_S[SNum][0] = true;
                }
                if (Dot_S[SNum][0] && EN)
                {
                    DotMove(Axis1, Axis2, Axis3, RunNum);
                    if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum))
                    {
                        Dot_S[SNum].Byte[0] = 0;
                    }
                }
            }
            else
            {
                if (Run && !PLC.Data.PLC.DotBusy && EN && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2])
                {
                    PLC.Data.PLC.DotBusy = true;
                    Dot_S[SNum][0] = true;
                }
                if (Dot_S[SNum][0] && EN)
                {
                    // The int casts select the single-axis DotMove, so each axis here runs its own
                    // PMove.
                    DotMove(Axis1, (int)RunNum);
                    DotMove(Axis2, (int)RunNum);
                    DotMove(Axis3, (int)RunNum);
                    if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum))
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            SNum++;
        }

        /// <summary>
        /// Four-axis point run. StopEnable on any of the four axes, or EN false, clears the slot. A
        /// linked run waits on one Line4 move, while an unlinked run issues four independent
        /// single-axis moves.
        /// </summary>
        public static void Dot_PRun(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, ushort RunNum, bool EN, bool Run, bool Link = false)
        {
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable || Axis4.StopEnable)
            {
                if (!Link && Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Link)
            {
                if (Run && PLC.Data.PLC.DotBusy && EN && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2])
                {
                    Dot_S[SNum][0] = true;
                }
                if (Dot_S[SNum][0] && EN)
                {
                    DotMove(Axis1, Axis2, Axis3, Axis4, RunNum);
                    if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum))
                    {
                        Dot_S[SNum].Byte[0] = 0;
                    }
                }
            }
            else
            {
                if (Run && !PLC.Data.PLC.DotBusy && EN && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2])
                {
                    PLC.Data.PLC.DotBusy = true;
                    Dot_S[SNum][0] = true;
                }
                if (Dot_S[SNum][0] && EN)
                {
                    DotMove(Axis1, (int)RunNum);
                    DotMove(Axis2, (int)RunNum);
                    DotMove(Axis3, (int)RunNum);
                    DotMove(Axis4, (int)RunNum);
                    if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum))
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            SNum++;
        }

        /// <summary>
        /// Five-axis point run with the same linked and unlinked split. Linked, it relies on the
        /// five-axis DotMove, which does nothing while any of the five axes is Busy.
        /// </summary>
        public static void Dot_PRun(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, ushort RunNum, bool EN, bool Run, bool Link = false)
        {
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable || Axis4.StopEnable || Axis5.StopEnable)
            {
                if (!Link && Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Link)
            {
                if (Run && PLC.Data.PLC.DotBusy && EN && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2])
                {
                    Dot_S[SNum][0] = true;
                }
                if (Dot_S[SNum][0] && EN)
                {
                    DotMove(Axis1, Axis2, Axis3, Axis4, Axis5, RunNum);
                    if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) &&
                        Axis5.DotFlag(RunNum))
                    {
                        Dot_S[SNum].Byte[0] = 0;
                    }
                }
            }
            else
            {
                if (Run && !PLC.Data.PLC.DotBusy && EN && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2])
                {
                    PLC.Data.PLC.DotBusy = true;
                    Dot_S[SNum][0] = true;
                }
                if (Dot_S[SNum][0] && EN)
                {
                    DotMove(Axis1, (int)RunNum);
                    DotMove(Axis2, (int)RunNum);
                    DotMove(Axis3, (int)RunNum);
                    DotMove(Axis4, (int)RunNum);
                    DotMove(Axis5, (int)RunNum);
                    if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) &&
                        Axis5.DotFlag(RunNum))
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            SNum++;
        }

        /// <summary>
        /// Six-axis point run. Linked, all six axes share Axis1's DotMaxVel through Line6.
        /// Unlinked, each axis uses its own DotMaxVel for the same RunNum.
        /// </summary>
        public static void Dot_PRun(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, YK_Axis Axis6, ushort RunNum, bool EN, bool Run, bool Link = false)
        {
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable || Axis4.StopEnable || Axis5.StopEnable ||
                Axis6.StopEnable)
            {
                if (!Link && Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Link)
            {
                if (Run && PLC.Data.PLC.DotBusy && EN && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2])
                {
                    Dot_S[SNum][0] = true;
                }
                if (Dot_S[SNum][0] && EN)
                {
                    DotMove(Axis1, Axis2, Axis3, Axis4, Axis5, Axis6, RunNum);
                    if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) &&
                        Axis5.DotFlag(RunNum) && Axis6.DotFlag(RunNum))
                    {
                        Dot_S[SNum].Byte[0] = 0;
                    }
                }
            }
            else
            {
                if (Run && !PLC.Data.PLC.DotBusy && EN && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2])
                {
                    PLC.Data.PLC.DotBusy = true;
                    Dot_S[SNum][0] = true;
                }
                if (Dot_S[SNum][0] && EN)
                {
                    DotMove(Axis1, (int)RunNum);
                    DotMove(Axis2, (int)RunNum);
                    DotMove(Axis3, (int)RunNum);
                    DotMove(Axis4, (int)RunNum);
                    DotMove(Axis5, (int)RunNum);
                    DotMove(Axis6, (int)RunNum);
                    if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) &&
                        Axis5.DotFlag(RunNum) && Axis6.DotFlag(RunNum))
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            SNum++;
        }

        /// <summary>
        /// Seven-axis point run. The slot and DotBusy are released only in the call where all seven
        /// axes report DotFlag together.
        /// </summary>
        public static void Dot_PRun(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, YK_Axis Axis6, YK_Axis Axis7, ushort RunNum, bool EN, bool Run, bool Link = false)
        {
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable || Axis4.StopEnable || Axis5.StopEnable ||
                Axis6.StopEnable || Axis7.StopEnable)
            {
                if (!Link && Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Link)
            {
                if (Run && PLC.Data.PLC.DotBusy && EN && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2])
                {
                    Dot_S[SNum][0] = true;
                }
                if (Dot_S[SNum][0] && EN)
                {
                    DotMove(Axis1, Axis2, Axis3, Axis4, Axis5, Axis6, Axis7, RunNum);
                    if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) &&
                        Axis5.DotFlag(RunNum) && Axis6.DotFlag(RunNum) && Axis7.DotFlag(RunNum))
                    {
                        Dot_S[SNum].Byte[0] = 0;
                    }
                }
            }
            else
            {
                if (Run && !PLC.Data.PLC.DotBusy && EN && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2])
                {
                    PLC.Data.PLC.DotBusy = true;
                    Dot_S[SNum][0] = true;
                }
                if (Dot_S[SNum][0] && EN)
                {
                    DotMove(Axis1, (int)RunNum);
                    DotMove(Axis2, (int)RunNum);
                    DotMove(Axis3, (int)RunNum);
                    DotMove(Axis4, (int)RunNum);
                    DotMove(Axis5, (int)RunNum);
                    DotMove(Axis6, (int)RunNum);
                    DotMove(Axis7, (int)RunNum);
                    if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) &&
                        Axis5.DotFlag(RunNum) && Axis6.DotFlag(RunNum) && Axis7.DotFlag(RunNum))
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            SNum++;
        }

        /// <summary>
        /// Eight-axis point run, the largest form. Linked, it goes through Line8, and unlinked,
        /// through eight single-axis moves. As in every form, SNum advances once at the end.
        /// </summary>
        public static void Dot_PRun(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, YK_Axis Axis6, YK_Axis Axis7, YK_Axis Axis8, ushort RunNum, bool EN, bool Run, bool Link = false)
        {
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || Axis1.StopEnable || Axis2.StopEnable || Axis3.StopEnable || Axis4.StopEnable || Axis5.StopEnable ||
                Axis6.StopEnable || Axis7.StopEnable || Axis8.StopEnable)
            {
                if (!Link && Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Link)
            {
                if (Run && PLC.Data.PLC.DotBusy && EN && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2])
                {
                    Dot_S[SNum][0] = true;
                }
                if (Dot_S[SNum][0] && EN)
                {
                    DotMove(Axis1, Axis2, Axis3, Axis4, Axis5, Axis6, Axis7, Axis8, RunNum);
                    if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) &&
                        Axis5.DotFlag(RunNum) && Axis6.DotFlag(RunNum) && Axis7.DotFlag(RunNum) && Axis8.DotFlag(RunNum))
                    {
                        Dot_S[SNum].Byte[0] = 0;
                    }
                }
            }
            else
            {
                if (Run && !PLC.Data.PLC.DotBusy && EN && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2])
                {
                    PLC.Data.PLC.DotBusy = true;
                    Dot_S[SNum][0] = true;
                }
                if (Dot_S[SNum][0] && EN)
                {
                    DotMove(Axis1, (int)RunNum);
                    DotMove(Axis2, (int)RunNum);
                    DotMove(Axis3, (int)RunNum);
                    DotMove(Axis4, (int)RunNum);
                    DotMove(Axis5, (int)RunNum);
                    DotMove(Axis6, (int)RunNum);
                    DotMove(Axis7, (int)RunNum);
                    DotMove(Axis8, (int)RunNum);
                    if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) &&
                        Axis5.DotFlag(RunNum) && Axis6.DotFlag(RunNum) && Axis7.DotFlag(RunNum) && Axis8.DotFlag(RunNum))
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            SNum++;
        }

        /// <summary>
        /// 定点运行：气缸抬起 -> 轴到位 -> 气缸落下（Drop）
        /// </summary>
        public static void Dot_Run(YK_Axis Axis, Cylinder AxisZ, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            // Cylinder sequence in up to three steps on slot Dot_S[SNum]. Bit 0 sets AxisZ.Valve
            // false and waits for AxisZ.Off, and bit 1 runs the axis to point RunNum. Bit 2, used
            // only when Drop is set, sets Valve true and waits for AxisZ.On. EN false, StopEnable
            // or the cylinder's ALM clears the slot, and frees DotBusy if any step was active.
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || Axis.StopEnable || AxisZ.ALM)
            {
                if (Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            // Starting needs step bits 0 to 2 clear and DotBusy free. Setting DotBusy here blocks
            // every other unlinked sequence until this one ends or is cleared.
            if (Run && !PLC.Data.PLC.DotBusy && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2] && EN)
            {
                PLC.Data.PLC.DotBusy = true;
                Dot_S[SNum][0] = true;
            }
            if (Dot_S[SNum][0] && EN)
            {
                // Valve is written on every call while step 0 is active, and the step moves on
                // only after Off is reported.
                AxisZ.Valve = false;
                if (AxisZ.Off)
                {
                    Dot_S[SNum][0] = false;
                    Dot_S[SNum][1] = true;
                }
            }
            // The steps are tested in order within one call, so a finished step hands over to the
            // next in the same call. If Off is already reported, the axis move starts in the same
            // scan.
            if (Dot_S[SNum][1] && EN)
            {
                DotMove(Axis, RunNum);
                if (Axis.DotFlag(RunNum))
                {
                    Dot_S[SNum][1] = false;
                    // With Drop false the sequence ends as soon as the axis arrives, and the valve
                    // stays false.
                    if (Drop)
                    {
                        Dot_S[SNum][2] = true;
                    }
                    else
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            if (Dot_S[SNum][2] && EN)
            {
                // Once On is reported the sequence ends, and Valve stays true because nothing here
                // resets it.
                AxisZ.Valve = true;
                if (AxisZ.On)
                {
                    Dot_S[SNum].Byte[0] = 0;
                    PLC.Data.PLC.DotBusy = false;
                }
            }
            SNum++;
        }

        public static void Dot_Run(YK_Axis Axis, Cylinder AxisZ1, Cylinder AxisZ2, int DropNum, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            // Two-cylinder form. Both valves go false together and step 0 waits for both Off
            // signals. After the axis arrives, only the cylinder chosen by DropNum (0 or 1) is set
            // true. Any other DropNum matches no case, so step 2 stays set and DotBusy stays held
            // until EN, StopEnable or ALM clears the slot.
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || Axis.StopEnable || AxisZ1.ALM || AxisZ2.ALM)
            {
                if (Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Run && !PLC.Data.PLC.DotBusy && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2] && EN)
            {
                PLC.Data.PLC.DotBusy = true;
                Dot_S[SNum][0] = true;
            }
            if (Dot_S[SNum][0] && EN)
            {
                AxisZ1.Valve = false;
                AxisZ2.Valve = false;
                // Both cylinders must report Off in the same call before the axis is allowed to
                // move.
                if (AxisZ1.Off && AxisZ2.Off)
                {
                    Dot_S[SNum][0] = false;
                    Dot_S[SNum][1] = true;
                }
            }
            if (Dot_S[SNum][1] && EN)
            {
                DotMove(Axis, RunNum);
                if (Axis.DotFlag(RunNum))
                {
                    Dot_S[SNum][1] = false;
                    if (Drop)
                    {
                        Dot_S[SNum][2] = true;
                    }
                    else
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            if (Dot_S[SNum][2] && EN)
            {
                switch (DropNum)
                {
                    case 0:
                        AxisZ1.Valve = true;
                        if (AxisZ1.On)
                        {
                            Dot_S[SNum].Byte[0] = 0;
                            PLC.Data.PLC.DotBusy = false;
                        }
                        break;
                    case 1:
                        AxisZ2.Valve = true;
                        if (AxisZ2.On)
                        {
                            Dot_S[SNum].Byte[0] = 0;
                            PLC.Data.PLC.DotBusy = false;
                        }
                        break;
                }
            }
            SNum++;
        }

        public static void Dot_Run(YK_Axis Axis, Cylinder AxisZ1, Cylinder AxisZ2, Cylinder AxisZ3, int DropNum, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            // Three-cylinder form. All three valves go false and must report Off before the move,
            // and DropNum 0, 1 or 2 picks the single cylinder to set true afterwards. An ALM on
            // any of the three cylinders clears the slot.
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || Axis.StopEnable || AxisZ1.ALM || AxisZ2.ALM || AxisZ3.ALM)
            {
                if (Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Run && !PLC.Data.PLC.DotBusy && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2] && EN)
            {
                PLC.Data.PLC.DotBusy = true;
                Dot_S[SNum][0] = true;
            }
            if (Dot_S[SNum][0] && EN)
            {
                AxisZ1.Valve = false;
                AxisZ2.Valve = false;
                AxisZ3.Valve = false;
                if (AxisZ1.Off && AxisZ2.Off && AxisZ3.Off)
                {
                    Dot_S[SNum][0] = false;
                    Dot_S[SNum][1] = true;
                }
            }
            if (Dot_S[SNum][1] && EN)
            {
                DotMove(Axis, RunNum);
                if (Axis.DotFlag(RunNum))
                {
                    Dot_S[SNum][1] = false;
                    if (Drop)
                    {
                        Dot_S[SNum][2] = true;
                    }
                    else
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            if (Dot_S[SNum][2] && EN)
            {
                switch (DropNum)
                {
                    case 0:
                        AxisZ1.Valve = true;
                        if (AxisZ1.On)
                        {
                            Dot_S[SNum].Byte[0] = 0;
                            PLC.Data.PLC.DotBusy = false;
                        }
                        break;
                    case 1:
                        AxisZ2.Valve = true;
                        if (AxisZ2.On)
                        {
                            Dot_S[SNum].Byte[0] = 0;
                            PLC.Data.PLC.DotBusy = false;
                        }
                        break;
                    case 2:
                        AxisZ3.Valve = true;
                        if (AxisZ3.On)
                        {
                            Dot_S[SNum].Byte[0] = 0;
                            PLC.Data.PLC.DotBusy = false;
                        }
                        break;
                }
            }
            SNum++;
        }

        public static void Dot_Run(YK_Axis Axis, YK_Axis AxisZ, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            // Axis-driven Z. AxisZ_WaitPos is a point index, not a position. Step 0 sends AxisZ to
            // its stored point AxisZ_WaitPos and step 2 to its point RunNum, so the same RunNum
            // picks the stored points of both Axis and AxisZ.
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || Axis.StopEnable || AxisZ.StopEnable)
            {
                if (Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Run && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2] && !PLC.Data.PLC.DotBusy && EN)
            {
                PLC.Data.PLC.DotBusy = true;
                Dot_S[SNum][0] = true;
            }
            if (Dot_S[SNum][0] && EN)
            {
                // DotMove is called with AxisZ_WaitPos as its RunNum, so it uses AxisZ.DotPosition
                // and DotMaxVel at that index.
                DotMove(AxisZ, AxisZ_WaitPos);
                if (AxisZ.DotFlag(AxisZ_WaitPos))
                {
                    Dot_S[SNum][0] = false;
                    Dot_S[SNum][1] = true;
                }
            }
            if (Dot_S[SNum][1] && EN)
            {
                DotMove(Axis, RunNum);
                if (Axis.DotFlag(RunNum))
                {
                    Dot_S[SNum][1] = false;
                    if (Drop)
                    {
                        Dot_S[SNum][2] = true;
                    }
                    else
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            if (Dot_S[SNum][2] && EN)
            {
                // The descent goes to AxisZ's own point RunNum. The wait point is not revisited
                // here, so AxisZ ends at that point.
                DotMove(AxisZ, RunNum);
                if (AxisZ.DotFlag(RunNum))
                {
                    Dot_S[SNum].Byte[0] = 0;
                    PLC.Data.PLC.DotBusy = false;
                }
            }
            SNum++;
        }

        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, ushort RunNum, bool EN, bool Run)
        {
            // Single-step X/Y run through the two-axis DotMove, so one Line2 request at AxisX's
            // DotMaxVel. With no Z stage, the slot and DotBusy are released as soon as both axes
            // report DotFlag.
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || AxisX.StopEnable || AxisY.StopEnable)
            {
                if (Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Run && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2] && !PLC.Data.PLC.DotBusy && EN)
            {
                PLC.Data.PLC.DotBusy = true;
                Dot_S[SNum][0] = true;
            }
            if (Dot_S[SNum][0] && EN)
            {
                DotMove(AxisX, AxisY, RunNum);
                if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum))
                {
                    Dot_S[SNum].Byte[0] = 0;
                    PLC.Data.PLC.DotBusy = false;
                }
            }
            SNum++;
        }

        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, YK_Axis AxisZ, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            // Three-stage X/Y plus Z-axis run. AxisZ goes to wait point AxisZ_WaitPos, X and Y
            // move together through Line2, and, when Drop is set, AxisZ goes to its point RunNum.
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || AxisX.StopEnable || AxisY.StopEnable || AxisZ.StopEnable)
            {
                if (Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Run && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2] && !PLC.Data.PLC.DotBusy && EN)
            {
                PLC.Data.PLC.DotBusy = true;
                Dot_S[SNum][0] = true;
            }
            if (Dot_S[SNum][0] && EN)
            {
                DotMove(AxisZ, AxisZ_WaitPos);
                if (AxisZ.DotFlag(AxisZ_WaitPos))
                {
                    Dot_S[SNum][0] = false;
                    Dot_S[SNum][1] = true;
                }
            }
            if (Dot_S[SNum][1] && EN)
            {
                // The X/Y move starts only after AxisZ has reported its wait point, which is what
                // step 0 holding bit 1 back ensures.
                DotMove(AxisX, AxisY, RunNum);
                if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum))
                {
                    Dot_S[SNum][1] = false;
                    if (Drop)
                    {
                        Dot_S[SNum][2] = true;
                    }
                    else
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            if (Dot_S[SNum][2] && EN)
            {
                DotMove(AxisZ, RunNum);
                if (AxisZ.DotFlag(RunNum))
                {
                    Dot_S[SNum].Byte[0] = 0;
                    PLC.Data.PLC.DotBusy = false;
                }
            }
            SNum++;
        }

        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, Cylinder AxisZ, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            // X/Y plus cylinder. The cylinder valve goes false and must report Off, then X and Y
            // move together through Line2, and with Drop set the valve goes true and the run ends
            // on On. The cylinder's ALM clears the slot like a StopEnable.
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || AxisX.StopEnable || AxisY.StopEnable || AxisZ.ALM)
            {
                if (Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Run && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2] && !PLC.Data.PLC.DotBusy && EN)
            {
                PLC.Data.PLC.DotBusy = true;
                Dot_S[SNum][0] = true;
            }
            if (Dot_S[SNum][0] && EN)
            {
                AxisZ.Valve = false;
                if (AxisZ.Off)
                {
                    Dot_S[SNum][0] = false;
                    Dot_S[SNum][1] = true;
                }
            }
            if (Dot_S[SNum][1] && EN)
            {
                DotMove(AxisX, AxisY, RunNum);
                if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum))
                {
                    Dot_S[SNum][1] = false;
                    if (Drop)
                    {
                        Dot_S[SNum][2] = true;
                    }
                    else
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            if (Dot_S[SNum][2] && EN)
            {
                AxisZ.Valve = true;
                if (AxisZ.On)
                {
                    Dot_S[SNum].Byte[0] = 0;
                    PLC.Data.PLC.DotBusy = false;
                }
            }
            SNum++;
        }

        public static void Dot_Run1(YK_Axis AxisX, YK_Axis AxisC, Cylinder AxisZ, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            // Like the X/Y cylinder form, but AxisX and AxisC each get their own single-axis move,
            // each at its own DotMaxVel. The step ends only when both report DotFlag.
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || AxisX.StopEnable || AxisC.StopEnable || AxisZ.ALM)
            {
                if (Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Run && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2] && !PLC.Data.PLC.DotBusy && EN)
            {
                PLC.Data.PLC.DotBusy = true;
                Dot_S[SNum][0] = true;
            }
            if (Dot_S[SNum][0] && EN)
            {
                AxisZ.Valve = false;
                if (AxisZ.Off)
                {
                    Dot_S[SNum][0] = false;
                    Dot_S[SNum][1] = true;
                }
            }
            if (Dot_S[SNum][1] && EN)
            {
                DotMove(AxisX, RunNum);
                DotMove(AxisC, RunNum);
                if (AxisX.DotFlag(RunNum) && AxisC.DotFlag(RunNum))
                {
                    Dot_S[SNum][1] = false;
                    if (Drop)
                    {
                        Dot_S[SNum][2] = true;
                    }
                    else
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            if (Dot_S[SNum][2] && EN)
            {
                AxisZ.Valve = true;
                if (AxisZ.On)
                {
                    Dot_S[SNum].Byte[0] = 0;
                    PLC.Data.PLC.DotBusy = false;
                }
            }
            SNum++;
        }

        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, YK_Axis AxisC, Cylinder AxisZ, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            // X/Y move together through Line2 while AxisC moves on its own in the same step. A
            // cylinder precedes and follows them, and the step ends only when all three axes
            // report DotFlag.
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || AxisX.StopEnable || AxisY.StopEnable || AxisC.StopEnable || AxisZ.ALM)
            {
                if (Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Run && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2] && !PLC.Data.PLC.DotBusy && EN)
            {
                PLC.Data.PLC.DotBusy = true;
                Dot_S[SNum][0] = true;
            }
            if (Dot_S[SNum][0] && EN)
            {
                AxisZ.Valve = false;
                if (AxisZ.Off)
                {
                    Dot_S[SNum][0] = false;
                    Dot_S[SNum][1] = true;
                }
            }
            if (Dot_S[SNum][1] && EN)
            {
                DotMove(AxisX, AxisY, RunNum);
                DotMove(AxisC, RunNum);
                if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum) && AxisC.DotFlag(RunNum))
                {
                    Dot_S[SNum][1] = false;
                    if (Drop)
                    {
                        Dot_S[SNum][2] = true;
                    }
                    else
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            if (Dot_S[SNum][2] && EN)
            {
                AxisZ.Valve = true;
                if (AxisZ.On)
                {
                    Dot_S[SNum].Byte[0] = 0;
                    PLC.Data.PLC.DotBusy = false;
                }
            }
            SNum++;
        }

        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, YK_Axis AxisC, YK_Axis AxisZ1, Cylinder AxisZ2, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            // Mixed Z: in step 0, axis AxisZ1 goes to its point RunNum itself, not to a wait
            // point, while cylinder AxisZ2 goes false. The move waits for both. The drop step
            // works only the cylinder, and AxisZ1 is not moved again.
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || AxisX.StopEnable || AxisY.StopEnable || AxisC.StopEnable || AxisZ1.StopEnable || AxisZ2.ALM)
            {
                if (Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Run && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2] && !PLC.Data.PLC.DotBusy && EN)
            {
                PLC.Data.PLC.DotBusy = true;
                Dot_S[SNum][0] = true;
            }
            if (Dot_S[SNum][0] && EN)
            {
                AxisZ2.Valve = false;
                DotMove(AxisZ1, RunNum);
                // AxisZ1 arriving at its point and the cylinder reporting Off are both required in
                // the same call to advance.
                if (AxisZ1.DotFlag(RunNum) && AxisZ2.Off)
                {
                    Dot_S[SNum][0] = false;
                    Dot_S[SNum][1] = true;
                }
            }
            if (Dot_S[SNum][1] && EN)
            {
                DotMove(AxisX, AxisY, RunNum);
                DotMove(AxisC, RunNum);
                if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum) && AxisC.DotFlag(RunNum))
                {
                    Dot_S[SNum][1] = false;
                    if (Drop)
                    {
                        Dot_S[SNum][2] = true;
                    }
                    else
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            if (Dot_S[SNum][2] && EN)
            {
                AxisZ2.Valve = true;
                if (AxisZ2.On)
                {
                    Dot_S[SNum].Byte[0] = 0;
                    PLC.Data.PLC.DotBusy = false;
                }
            }
            SNum++;
        }

        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, YK_Axis AxisZ1, YK_Axis AxisZ2, ushort AxisZ_Num, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            // Two Z axes both go to wait point AxisZ_WaitPos, then X and Y move through Line2.
            // With Drop set, AxisZ_Num picks the descent: 0 lowers AxisZ1, 1 lowers AxisZ2, and
            // any other value lowers both to their point RunNum.
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || AxisX.StopEnable || AxisY.StopEnable || AxisZ1.StopEnable || AxisZ2.StopEnable)
            {
                if (Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Run && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2] && !PLC.Data.PLC.DotBusy && EN)
            {
                PLC.Data.PLC.DotBusy = true;
                Dot_S[SNum][0] = true;
            }
            if (Dot_S[SNum][0] && EN)
            {
                DotMove(AxisZ1, AxisZ_WaitPos);
                DotMove(AxisZ2, AxisZ_WaitPos);
                // Both Z axes must report the wait point before the X/Y step begins, since either
                // may lag the other.
                if (AxisZ1.DotFlag(AxisZ_WaitPos) && AxisZ2.DotFlag(AxisZ_WaitPos))
                {
                    Dot_S[SNum][0] = false;
                    Dot_S[SNum][1] = true;
                }
            }
            if (Dot_S[SNum][1] && EN)
            {
                DotMove(AxisX, AxisY, RunNum);
                if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum))
                {
                    Dot_S[SNum][1] = false;
                    if (Drop)
                    {
                        Dot_S[SNum][2] = true;
                    }
                    else
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            if (Dot_S[SNum][2] && EN)
            {
                switch (AxisZ_Num)
                {
                    case 0:
                        DotMove(AxisZ1, RunNum);
                        if (AxisZ1.DotFlag(RunNum))
                        {
                            Dot_S[SNum].Byte[0] = 0;
                            PLC.Data.PLC.DotBusy = false;
                        }
                        break;
                    case 1:
                        DotMove(AxisZ2, RunNum);
                        if (AxisZ2.DotFlag(RunNum))
                        {
                            Dot_S[SNum].Byte[0] = 0;
                            PLC.Data.PLC.DotBusy = false;
                        }
                        break;
                    // The default case lowers both Z axes, so values such as 2 or 65535 behave
                    // alike.
                    default:
                        DotMove(AxisZ1, RunNum);
                        DotMove(AxisZ2, RunNum);
                        if (AxisZ1.DotFlag(RunNum) && AxisZ2.DotFlag(RunNum))
                        {
                            Dot_S[SNum].Byte[0] = 0;
                            PLC.Data.PLC.DotBusy = false;
                        }
                        break;
                }
            }
            SNum++;
        }

        public static void Dot_Run(YK_Axis AxisX1, YK_Axis AxisX2, YK_Axis AxisY, YK_Axis AxisZ1, YK_Axis AxisZ2, ushort AxisZ_Num, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            // Gantry-style form: AxisX1 and AxisY move together through Line2 while AxisX2 moves
            // on its own. Both Z axes first reach the wait point, and AxisZ_Num chooses which Z
            // axes descend, as in the two-Z form.
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || AxisX1.StopEnable || AxisX2.StopEnable || AxisY.StopEnable || AxisZ1.StopEnable || AxisZ2.StopEnable)
            {
                if (Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Run && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2] && !PLC.Data.PLC.DotBusy && EN)
            {
                PLC.Data.PLC.DotBusy = true;
                Dot_S[SNum][0] = true;
            }
            if (Dot_S[SNum][0] && EN)
            {
                DotMove(AxisZ1, AxisZ_WaitPos);
                DotMove(AxisZ2, AxisZ_WaitPos);
                if (AxisZ1.DotFlag(AxisZ_WaitPos) && AxisZ2.DotFlag(AxisZ_WaitPos))
                {
                    Dot_S[SNum][0] = false;
                    Dot_S[SNum][1] = true;
                }
            }
            if (Dot_S[SNum][1] && EN)
            {
                // AxisX1's DotMaxVel sets the speed of the shared X1/Y move, while AxisX2 uses its
                // own.
                DotMove(AxisX1, AxisY, RunNum);
                DotMove(AxisX2, RunNum);
                if (AxisX1.DotFlag(RunNum) && AxisX2.DotFlag(RunNum) && AxisY.DotFlag(RunNum))
                {
                    Dot_S[SNum][1] = false;
                    if (Drop)
                    {
                        Dot_S[SNum][2] = true;
                    }
                    else
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            if (Dot_S[SNum][2] && EN)
            {
                switch (AxisZ_Num)
                {
                    case 0:
                        DotMove(AxisZ1, RunNum);
                        if (AxisZ1.DotFlag(RunNum))
                        {
                            Dot_S[SNum].Byte[0] = 0;
                            PLC.Data.PLC.DotBusy = false;
                        }
                        break;
                    case 1:
                        DotMove(AxisZ2, RunNum);
                        if (AxisZ2.DotFlag(RunNum))
                        {
                            Dot_S[SNum].Byte[0] = 0;
                            PLC.Data.PLC.DotBusy = false;
                        }
                        break;
                    default:
                        DotMove(AxisZ1, RunNum);
                        DotMove(AxisZ2, RunNum);
                        if (AxisZ1.DotFlag(RunNum) && AxisZ2.DotFlag(RunNum))
                        {
                            Dot_S[SNum].Byte[0] = 0;
                            PLC.Data.PLC.DotBusy = false;
                        }
                        break;
                }
            }
            SNum++;
        }

        public static void Dot_Run1(YK_Axis AxisX1, YK_Axis AxisX2, YK_Axis AxisY, YK_Axis AxisZ, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            // Single-Z gantry form: AxisZ goes to its wait point, then AxisX1 with AxisY (Line2)
            // and AxisX2 alone move to point RunNum. With Drop set, AxisZ finishes at its own
            // point RunNum.
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || AxisX1.StopEnable || AxisX2.StopEnable || AxisY.StopEnable || AxisZ.StopEnable)
            {
                if (Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Run && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2] && !PLC.Data.PLC.DotBusy && EN)
            {
                PLC.Data.PLC.DotBusy = true;
                Dot_S[SNum][0] = true;
            }
            if (Dot_S[SNum][0] && EN)
            {
                DotMove(AxisZ, AxisZ_WaitPos);
                if (AxisZ.DotFlag(AxisZ_WaitPos))
                {
                    Dot_S[SNum][0] = false;
                    Dot_S[SNum][1] = true;
                }
            }
            if (Dot_S[SNum][1] && EN)
            {
                DotMove(AxisX1, AxisY, RunNum);
                DotMove(AxisX2, RunNum);
                if (AxisX1.DotFlag(RunNum) && AxisX2.DotFlag(RunNum) && AxisY.DotFlag(RunNum))
                {
                    Dot_S[SNum][1] = false;
                    if (Drop)
                    {
                        Dot_S[SNum][2] = true;
                    }
                    else
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            if (Dot_S[SNum][2] && EN)
            {
                DotMove(AxisZ, RunNum);
                if (AxisZ.DotFlag(RunNum))
                {
                    Dot_S[SNum].Byte[0] = 0;
                    PLC.Data.PLC.DotBusy = false;
                }
            }
            SNum++;
        }

        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, YK_Axis AxisZ, YK_Axis AxisC, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            // X/Y through Line2 plus AxisC on its own, framed by AxisZ going to its wait point
            // first and, with Drop set, to its point RunNum last.
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || AxisX.StopEnable || AxisY.StopEnable || AxisZ.StopEnable || AxisC.StopEnable)
            {
                if (Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Run && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2] && !PLC.Data.PLC.DotBusy && EN)
            {
                PLC.Data.PLC.DotBusy = true;
                Dot_S[SNum][0] = true;
            }
            if (Dot_S[SNum][0] && EN)
            {
                DotMove(AxisZ, AxisZ_WaitPos);
                if (AxisZ.DotFlag(AxisZ_WaitPos))
                {
                    Dot_S[SNum][0] = false;
                    Dot_S[SNum][1] = true;
                }
            }
            if (Dot_S[SNum][1] && EN)
            {
                DotMove(AxisX, AxisY, RunNum);
                DotMove(AxisC, RunNum);
                if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum) && AxisC.DotFlag(RunNum))
                {
                    Dot_S[SNum][1] = false;
                    if (Drop)
                    {
                        Dot_S[SNum][2] = true;
                    }
                    else
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            if (Dot_S[SNum][2] && EN)
            {
                DotMove(AxisZ, RunNum);
                if (AxisZ.DotFlag(RunNum))
                {
                    Dot_S[SNum].Byte[0] = 0;
                    PLC.Data.PLC.DotBusy = false;
                }
            }
            SNum++;
        }

        public static void Dot_Run1(YK_Axis Axis1X, YK_Axis Axis1Y, YK_Axis Axis1Z, YK_Axis Axis2Y, YK_Axis AxisC, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            // AxisZ1 goes to its wait point alone. Then X/Y move through Line2 while Axis2Y and
            // AxisC each run single-axis moves, and the step ends only when all four report
            // DotFlag. Only Axis1Z takes part in the final descent.
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || Axis1X.StopEnable || Axis1Y.StopEnable || Axis1Z.StopEnable || Axis2Y.StopEnable || AxisC.StopEnable)
            {
                if (Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Run && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2] && !PLC.Data.PLC.DotBusy && EN)
            {
                PLC.Data.PLC.DotBusy = true;
                Dot_S[SNum][0] = true;
            }
            if (Dot_S[SNum][0] && EN)
            {
                DotMove(Axis1Z, AxisZ_WaitPos);
                if (Axis1Z.DotFlag(AxisZ_WaitPos))
                {
                    Dot_S[SNum][0] = false;
                    Dot_S[SNum][1] = true;
                }
            }
            if (Dot_S[SNum][1] && EN)
            {
                DotMove(Axis1X, Axis1Y, RunNum);
                DotMove(Axis2Y, RunNum);
                DotMove(AxisC, RunNum);
                if (Axis1X.DotFlag(RunNum) && Axis1Y.DotFlag(RunNum) && Axis2Y.DotFlag(RunNum) && AxisC.DotFlag(RunNum))
                {
                    Dot_S[SNum][1] = false;
                    if (Drop)
                    {
                        Dot_S[SNum][2] = true;
                    }
                    else
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            if (Dot_S[SNum][2] && EN)
            {
                DotMove(Axis1Z, RunNum);
                if (Axis1Z.DotFlag(RunNum))
                {
                    Dot_S[SNum].Byte[0] = 0;
                    PLC.Data.PLC.DotBusy = false;
                }
            }
            SNum++;
        }

        public static void Dot_Run1(YK_Axis Axis1X, YK_Axis Axis1Y, YK_Axis Axis1Z, YK_Axis Axis2X, YK_Axis Axis2Z, YK_Axis AxisC, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            // Two-head form: Axis1Z and Axis2Z go to the wait point together. Axis1X and Axis1Y
            // move through Line2 while Axis2X and AxisC move singly, and with Drop set both Z axes
            // descend to their point RunNum together.
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || Axis1X.StopEnable || Axis1Y.StopEnable || Axis1Z.StopEnable || Axis2X.StopEnable || Axis2Z.StopEnable ||
                AxisC.StopEnable)
            {
                if (Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Run && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2] && !PLC.Data.PLC.DotBusy && EN)
            {
                PLC.Data.PLC.DotBusy = true;
                Dot_S[SNum][0] = true;
            }
            if (Dot_S[SNum][0] && EN)
            {
                DotMove(Axis1Z, AxisZ_WaitPos);
                DotMove(Axis2Z, AxisZ_WaitPos);
                if (Axis1Z.DotFlag(AxisZ_WaitPos) && Axis2Z.DotFlag(AxisZ_WaitPos))
                {
                    Dot_S[SNum][0] = false;
                    Dot_S[SNum][1] = true;
                }
            }
            if (Dot_S[SNum][1] && EN)
            {
                DotMove(Axis1X, Axis1Y, RunNum);
                DotMove(Axis2X, RunNum);
                DotMove(AxisC, RunNum);
                // Axis1Z and Axis2Z are not part of this check; they were settled at the wait
                // point by step 0.
                if (Axis1X.DotFlag(RunNum) && Axis1Y.DotFlag(RunNum) && Axis2X.DotFlag(RunNum) && AxisC.DotFlag(RunNum))
                {
                    Dot_S[SNum][1] = false;
                    if (Drop)
                    {
                        Dot_S[SNum][2] = true;
                    }
                    else
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            if (Dot_S[SNum][2] && EN)
            {
                DotMove(Axis1Z, RunNum);
                DotMove(Axis2Z, RunNum);
                if (Axis1Z.DotFlag(RunNum) && Axis2Z.DotFlag(RunNum))
                {
                    Dot_S[SNum].Byte[0] = 0;
                    PLC.Data.PLC.DotBusy = false;
                }
            }
            SNum++;
        }

        public static void Dot_Run(YK_Axis Axis1X, YK_Axis Axis1Y, YK_Axis Axis1Z, YK_Axis Axis2X, YK_Axis Axis2Y, YK_Axis Axis2Z, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            // Two independent X/Y pairs, each moved through its own Line2 request with its own X
            // axis's DotMaxVel, between a shared wait-point stage and a shared descent of both Z
            // axes.
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || Axis1X.StopEnable || Axis1Y.StopEnable || Axis1Z.StopEnable || Axis2X.StopEnable || Axis2Y.StopEnable ||
                Axis2Z.StopEnable)
            {
                if (Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Run && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2] && !PLC.Data.PLC.DotBusy && EN)
            {
                PLC.Data.PLC.DotBusy = true;
                Dot_S[SNum][0] = true;
            }
            if (Dot_S[SNum][0] && EN)
            {
                DotMove(Axis1Z, AxisZ_WaitPos);
                DotMove(Axis2Z, AxisZ_WaitPos);
                if (Axis1Z.DotFlag(AxisZ_WaitPos) && Axis2Z.DotFlag(AxisZ_WaitPos))
                {
                    Dot_S[SNum][0] = false;
                    Dot_S[SNum][1] = true;
                }
            }
            if (Dot_S[SNum][1] && EN)
            {
                DotMove(Axis1X, Axis1Y, RunNum);
                // The two pairs are requested in the same call and run side by side, and the step
                // waits for all four axes.
                DotMove(Axis2X, Axis2Y, RunNum);
                if (Axis1X.DotFlag(RunNum) && Axis1Y.DotFlag(RunNum) && Axis2X.DotFlag(RunNum) && Axis2Y.DotFlag(RunNum))
                {
                    Dot_S[SNum][1] = false;
                    if (Drop)
                    {
                        Dot_S[SNum][2] = true;
                    }
                    else
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            if (Dot_S[SNum][2] && EN)
            {
                DotMove(Axis1Z, RunNum);
                DotMove(Axis2Z, RunNum);
                if (Axis1Z.DotFlag(RunNum) && Axis2Z.DotFlag(RunNum))
                {
                    Dot_S[SNum].Byte[0] = 0;
                    PLC.Data.PLC.DotBusy = false;
                }
            }
            SNum++;
        }

        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, YK_Axis Axis1X, YK_Axis Axis2X, ushort RunNum, bool EN, bool Run)
        {
            // Single-step form with no Z: AxisX and AxisY move through Line2 while Axis1X and
            // Axis2X move singly. The slot clears and DotBusy is freed once all four report
            // DotFlag.
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || AxisX.StopEnable || AxisY.StopEnable || Axis1X.StopEnable || Axis2X.StopEnable)
            {
                if (Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Run && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2] && !PLC.Data.PLC.DotBusy && EN)
            {
                PLC.Data.PLC.DotBusy = true;
                Dot_S[SNum][0] = true;
            }
            if (Dot_S[SNum][0] && EN)
            {
                DotMove(AxisX, AxisY, RunNum);
                DotMove(Axis1X, RunNum);
                DotMove(Axis2X, RunNum);
                if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum) && Axis1X.DotFlag(RunNum) && Axis2X.DotFlag(RunNum))
                {
                    Dot_S[SNum].Byte[0] = 0;
                    PLC.Data.PLC.DotBusy = false;
                }
            }
            SNum++;
        }

        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY1, YK_Axis AxisY2, YK_Axis AxisZ1, YK_Axis AxisZ2, YK_Axis AxisC1, YK_Axis AxisC2, ushort AxisZ_WaitPos, int Drop, ushort RunNum, bool EN, bool Run)
        {
            // Drop is an int here. A value of 0 or below ends the run after the move stage. 1
            // lowers AxisZ1, 2 lowers AxisZ2 and 3 lowers both, each to its point RunNum. A value
            // above 3 matches no case, so step 2 stays set until EN, StopEnable or a new Init-scan
            // clear.
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || AxisX.StopEnable || AxisY1.StopEnable || AxisY2.StopEnable || AxisZ1.StopEnable || AxisZ2.StopEnable ||
                AxisC1.StopEnable || AxisC2.StopEnable)
            {
                if (Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Run && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2] && !PLC.Data.PLC.DotBusy && EN)
            {
                PLC.Data.PLC.DotBusy = true;
                Dot_S[SNum][0] = true;
            }
            if (Dot_S[SNum][0] && EN)
            {
                DotMove(AxisZ1, AxisZ_WaitPos);
                DotMove(AxisZ2, AxisZ_WaitPos);
                if (AxisZ1.DotFlag(AxisZ_WaitPos) && AxisZ2.DotFlag(AxisZ_WaitPos))
                {
                    Dot_S[SNum][0] = false;
                    Dot_S[SNum][1] = true;
                }
            }
            if (Dot_S[SNum][1] && EN)
            {
                // AxisX, AxisY1 and AxisY2 move together through the three-axis DotMove and Line3,
                // while AxisC1 and AxisC2 each run on their own.
                DotMove(AxisX, AxisY1, AxisY2, RunNum);
                DotMove(AxisC1, RunNum);
                DotMove(AxisC2, RunNum);
                if (AxisX.DotFlag(RunNum) && AxisY1.DotFlag(RunNum) && AxisY2.DotFlag(RunNum) && AxisC1.DotFlag(RunNum) &&
                    AxisC2.DotFlag(RunNum))
                {
                    // The bits are cleared in both outcomes: step 1 is replaced by step 2 when a
                    // drop follows, and otherwise the whole entry is zeroed.
                    if (Drop > 0)
                    {
                        Dot_S[SNum][1] = false;
                        Dot_S[SNum][2] = true;
                    }
                    else
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            if (Dot_S[SNum][2] && EN)
            {
                switch (Drop)
                {
                    case 1:
                        DotMove(AxisZ1, RunNum);
                        if (AxisZ1.DotFlag(RunNum))
                        {
                            Dot_S[SNum].Byte[0] = 0;
                            PLC.Data.PLC.DotBusy = false;
                        }
                        break;
                    case 2:
                        DotMove(AxisZ2, RunNum);
                        if (AxisZ2.DotFlag(RunNum))
                        {
                            Dot_S[SNum].Byte[0] = 0;
                            PLC.Data.PLC.DotBusy = false;
                        }
                        break;
                    case 3:
                        DotMove(AxisZ1, RunNum);
                        DotMove(AxisZ2, RunNum);
                        if (AxisZ1.DotFlag(RunNum) && AxisZ2.DotFlag(RunNum))
                        {
                            Dot_S[SNum].Byte[0] = 0;
                            PLC.Data.PLC.DotBusy = false;
                        }
                        break;
                }
            }
            SNum++;
        }

        /// <summary>
        /// A轴在零位附近时先走XY再转C/A，否则先转C/A再走XY
        /// </summary>
        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, YK_Axis AxisZ, YK_Axis AxisC, YK_Axis AxisA, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            // Point run whose order depends on AxisA. Step 0 sends AxisZ to its wait point. If
            // |AxisA.Position| <= 5, step 1 runs X/Y and step 2 turns C and A; otherwise step 3
            // turns C and A and step 4 runs X/Y. Both routes end in step 7, AxisZ to point RunNum,
            // when Drop is set.
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || AxisX.StopEnable || AxisY.StopEnable || AxisZ.StopEnable || AxisC.StopEnable || AxisA.StopEnable)
            {
                if (Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Run && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2] && !PLC.Data.PLC.DotBusy && EN)
            {
                PLC.Data.PLC.DotBusy = true;
                Dot_S[SNum][0] = true;
            }
            if (Dot_S[SNum][0] && EN)
            {
                DotMove(AxisZ, AxisZ_WaitPos);
                if (AxisZ.DotFlag(AxisZ_WaitPos))
                {
                    Dot_S[SNum][0] = false;
                    // The route is chosen once, when the wait point is reached: A at -3 takes the
                    // X/Y-first route and A at 12 the C/A-first route. Later changes of
                    // AxisA.Position do not switch it.
                    if (Math.Abs(AxisA.Position) <= 5) Dot_S[SNum][1] = true; else Dot_S[SNum][3] = true;
                }
            }
            if (Dot_S[SNum][1] && EN)
            {
                DotMove(AxisX, AxisY, RunNum);
                if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum))
                {
                    Dot_S[SNum][1] = false;
                    Dot_S[SNum][2] = true;
                }
            }
            if (Dot_S[SNum][2] && EN)
            {
                // C and A run as separate single-axis moves, and the step waits for both.
                DotMove(AxisC, RunNum);
                DotMove(AxisA, RunNum);
                if (AxisC.DotFlag(RunNum) && AxisA.DotFlag(RunNum))
                {
                    Dot_S[SNum][2] = false;
                    if (Drop)
                    {
                        Dot_S[SNum][7] = true;
                    }
                    else
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            if (Dot_S[SNum][3] && EN)
            {
                DotMove(AxisC, RunNum);
                DotMove(AxisA, RunNum);
                if (AxisC.DotFlag(RunNum) && AxisA.DotFlag(RunNum))
                {
                    Dot_S[SNum][3] = false;
                    Dot_S[SNum][4] = true;
                }
            }
            if (Dot_S[SNum][4] && EN)
            {
                DotMove(AxisX, AxisY, RunNum);
                if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum))
                {
                    Dot_S[SNum][4] = false;
                    if (Drop)
                    {
                        Dot_S[SNum][7] = true;
                    }
                    else
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            // Step 7 uses bit 7 of the same entry, so writing 0 to Byte[0] clears it together with
            // the other steps.
            if (Dot_S[SNum][7] && EN)
            {
                DotMove(AxisZ, RunNum);
                if (AxisZ.DotFlag(RunNum))
                {
                    Dot_S[SNum].Byte[0] = 0;
                    PLC.Data.PLC.DotBusy = false;
                }
            }
            SNum++;
        }

        public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, YK_Axis AxisZ, YK_Axis AxisC, YK_Axis AxisA, YK_Axis AxisX1, YK_Axis AxisY1, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            // Same two routes as the five-axis A form, decided by |AxisA.Position| <= 5 once the
            // wait point is reached. Here a second X/Y pair, AxisX1 and AxisY1, moves through its
            // own Line2 alongside AxisX and AxisY in whichever step runs X/Y.
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || AxisX.StopEnable || AxisY.StopEnable || AxisZ.StopEnable || AxisC.StopEnable || AxisA.StopEnable ||
                AxisX1.StopEnable || AxisY1.StopEnable)
            {
                if (Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Run && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2] && !PLC.Data.PLC.DotBusy && EN)
            {
                PLC.Data.PLC.DotBusy = true;
                Dot_S[SNum][0] = true;
            }
            if (Dot_S[SNum][0] && EN)
            {
                DotMove(AxisZ, AxisZ_WaitPos);
                if (AxisZ.DotFlag(AxisZ_WaitPos))
                {
                    Dot_S[SNum][0] = false;
                    if (Math.Abs(AxisA.Position) <= 5) Dot_S[SNum][1] = true; else Dot_S[SNum][3] = true;
                }
            }
            if (Dot_S[SNum][1] && EN)
            {
                DotMove(AxisX, AxisY, RunNum);
                DotMove(AxisX1, AxisY1, RunNum);
                // Both pairs must report DotFlag before C and A turn on the X/Y-first route.
                if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum) && AxisX1.DotFlag(RunNum) && AxisY1.DotFlag(RunNum))
                {
                    Dot_S[SNum][1] = false;
                    Dot_S[SNum][2] = true;
                }
            }
            if (Dot_S[SNum][2] && EN)
            {
                DotMove(AxisC, RunNum);
                DotMove(AxisA, RunNum);
                if (AxisC.DotFlag(RunNum) && AxisA.DotFlag(RunNum))
                {
                    Dot_S[SNum][2] = false;
                    if (Drop)
                    {
                        Dot_S[SNum][7] = true;
                    }
                    else
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            if (Dot_S[SNum][3] && EN)
            {
                DotMove(AxisC, RunNum);
                DotMove(AxisA, RunNum);
                if (AxisC.DotFlag(RunNum) && AxisA.DotFlag(RunNum))
                {
                    Dot_S[SNum][3] = false;
                    Dot_S[SNum][4] = true;
                }
            }
            if (Dot_S[SNum][4] && EN)
            {
                DotMove(AxisX, AxisY, RunNum);
                DotMove(AxisX1, AxisY1, RunNum);
                if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum) && AxisX1.DotFlag(RunNum) && AxisY1.DotFlag(RunNum))
                {
                    Dot_S[SNum][4] = false;
                    if (Drop)
                    {
                        Dot_S[SNum][7] = true;
                    }
                    else
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            if (Dot_S[SNum][7] && EN)
            {
                DotMove(AxisZ, RunNum);
                if (AxisZ.DotFlag(RunNum))
                {
                    Dot_S[SNum].Byte[0] = 0;
                    PLC.Data.PLC.DotBusy = false;
                }
            }
            SNum++;
        }

        public static void Dot_Run1(YK_Axis AxisX, YK_Axis AxisY, YK_Axis AxisZ, YK_Axis AxisA, YK_Axis AxisC1, YK_Axis AxisC2, YK_Axis AxisC3, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
        {
            // AxisZ goes to its wait point, then X/Y through Line2, AxisA, and AxisC1 to AxisC3
            // all move in one step as single-axis moves. With Drop set, AxisZ goes to its point
            // RunNum last.
            if (!PLC.Data.PLC.PLCRun) return;
            if (!EN || AxisX.StopEnable || AxisY.StopEnable || AxisZ.StopEnable || AxisA.StopEnable || AxisC1.StopEnable ||
                AxisC2.StopEnable || AxisC3.StopEnable)
            {
                if (Dot_S[SNum].Byte[0] != 0) PLC.Data.PLC.DotBusy = false;
                Dot_S[SNum].Byte[0] = 0;
                Run = false;
            }
            if (Run && !Dot_S[SNum][0] && !Dot_S[SNum][1] && !Dot_S[SNum][2] && !PLC.Data.PLC.DotBusy && EN)
            {
                PLC.Data.PLC.DotBusy = true;
                Dot_S[SNum][0] = true;
            }
            if (Dot_S[SNum][0] && EN)
            {
                DotMove(AxisZ, AxisZ_WaitPos);
                if (AxisZ.DotFlag(AxisZ_WaitPos))
                {
                    Dot_S[SNum][0] = false;
                    Dot_S[SNum][1] = true;
                }
            }
            if (Dot_S[SNum][1] && EN)
            {
                DotMove(AxisX, AxisY, RunNum);
                DotMove(AxisA, RunNum);
                DotMove(AxisC1, RunNum);
                DotMove(AxisC2, RunNum);
                DotMove(AxisC3, RunNum);
                // The step ends only in a call where all six moving axes report DotFlag together.
                if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum) && AxisA.DotFlag(RunNum) && AxisC1.DotFlag(RunNum) &&
                    AxisC2.DotFlag(RunNum) && AxisC3.DotFlag(RunNum))
                {
                    Dot_S[SNum][1] = false;
                    if (Drop)
                    {
                        Dot_S[SNum][2] = true;
                    }
                    else
                    {
                        Dot_S[SNum].Byte[0] = 0;
                        PLC.Data.PLC.DotBusy = false;
                    }
                }
            }
            if (Dot_S[SNum][2] && EN)
            {
                DotMove(AxisZ, RunNum);
                if (AxisZ.DotFlag(RunNum))
                {
                    Dot_S[SNum].Byte[0] = 0;
                    PLC.Data.PLC.DotBusy = false;
                }
            }
            SNum++;
        }
        #endregion

        #region 数据结构
        /// <summary>
        /// Per-axis runtime record, 128 of them in the AxisEx table. Sequential layout with Pack =
        /// 1 leaves no padding, so adding, removing, reordering or resizing a field shifts every
        /// later offset.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct AxisEx_Base
        {
            /// <summary>
            /// Name stored inline as 128 raw bytes instead of a string, keeping the struct free of
            /// references so it can hold fixed buffers.
            /// </summary>
            internal fixed byte NameBytes[128];
            public uint Active;
            public double ActualPosition;
            public double AxisVelocity;
            public double AxisTorque;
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
            /// Point tables inline: 32 positions, 32 velocities and 32 run flags. Each bool in a
            /// fixed buffer takes one byte.
            /// </summary>
            public fixed double DotPosition[32];
            public fixed double DotMaxVel[32];
            public fixed bool DotRun[32];
            /// <summary>
            /// Status structs from the card library are embedded by value, so their sizes are part
            /// of this record's layout.
            /// </summary>
            public YKS_AxisStatusBase AxisStatus;
            public YKS_AxisStatusPosition AxisStatusPosition;
        }

        /// <summary>
        /// Per-axis configuration record, 128 of them in the Axis table. Library config structs
        /// come first, followed by plain numeric fields, all byte-packed.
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
        /// Single card record holding bus status, the system profile, and two inline 1000-entry
        /// bool arrays, Y_EX and Y_Keep, 2000 bytes together.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Card_Base
        {
            public YKS_BusStatus BusStatus;
            public YKS_SysProfile SysConfig;
            public fixed bool Y_EX[1000];
            public fixed bool Y_Keep[1000];
        }

        /// <summary>
        /// Dispensing record, 100 of them in the Dis table. It is byte-packed like the others and
        /// mixes ints, bools, bytes, embedded position structs and fixed arrays, so each field's
        /// offset depends on everything declared before it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Dis_Base
        {
            public int ProgramNum;
            public int UnitNum;
            public int Mode;
            public int RunMode;
            public bool RunEn;
            public int AxisY_Num;
            public int AxisCamY_Num;
            public bool Busy;
            public bool VisionSimulation;
            public bool AoiSimulation;
            public bool ValveEN;
            public bool OnlyVision;
            public bool VisionMan;
            public bool IsAlive;
            public byte UseNum;
            public bool UpDate;
            public byte SubNo;
            public CCDPosition CCD_Pos;
            public XYZCPosition OriginPos;
            public YKS_GroupStatusBase GroupStatus;
            public int CameraNum;
            public fixed double GroupPosition[6];
            public int MoveOffsetNum;
            public int MoveOffsetCount;
            /// <summary>
            /// Ten-entry offset arrays per axis. MoveOffsetNum and MoveOffsetCount are plain ints,
            /// and nothing in this struct limits them to 10.
            /// </summary>
            public fixed double MoveOffsetX[10];
            public fixed double MoveOffsetY[10];
            public fixed double MoveOffsetZ[10];
            public int AddrWX;
            public int AddrHR;
            public int AddrDT;
            public int AddrWS;
            public bool IsDoubleY;
            public bool IsDoublePanle;
            public bool IsPlatformCylinder;
            public bool IsUV;
            public bool IsUVCylinder;
            public bool IsFOF;
            /// <summary>
            /// The enum field occupies the size of an int, so a stored ValveType depends on the
            /// numbers fixed in the enum below.
            /// </summary>
            public ValveType ValveType;
            public bool IsAOI;
            public bool IsCJPause;
            public bool IsCJCylinder;
            public bool IsDot;
            public int ValveYNo;
            public double AlignmentAddrX;
            public fixed double LiftingSensor1AddrX[2];
            public fixed double LiftingSensor2AddrX[2];
            public fixed double LiftingAddrY[2];
            public fixed double VacuumAddrX[4];
            public fixed int VacuumYNo[4];
            public fixed double VacuumDestroyAddrY[2];
            public double PlatformWidth;
            public fixed double UVLiftingSensor1AddrX[2];
            public fixed double UVLiftingSensor2AddrX[2];
            public fixed double UVLiftingAddrY[2];
            public fixed double UV_AddrY[2];
            public double CjCylinderSensorAAddrX;
            public double CjCylinderAddrY;
            public double CjMotorAddrY;
            public double CjJettingAddrY;
            public double WaitPos_Z;
            public double CamPos_Z;
            public double DisPos_Z;
            public double AltimetryPos_Z;
            public double Altimetry;
            public int ALM_Code;
            public bool ArcReverse;
            public XYZPosition StartPos;
            public bool Go;
            public int GoType;
            public int Go_MoveOffsetSelect;
            public double GoX;
            public double GoY;
            public double GoZ;
            public double GoA;
            public double GoB;
            public double GoC;
            public double GoX1;
            public double GoY1;
            public double GoCamX;
            public double GoCamY;
        }

        /// <summary>
        /// Values 0 and 1 are set explicitly. Every Dot move in this class passes 绝对, while JOG's
        /// steps use 相对.
        /// </summary>
        public enum Posi_Mode
        {
            相对 = 0,
            绝对 = 1,
        }

        /// <summary>
        /// Numbers 0 to 4 are fixed explicitly. Because Dis_Base stores this enum, renumbering it
        /// changes what existing records mean.
        /// </summary>
        public enum ValveType
        {
            喷阀 = 0,
            喷阀尖嘴 = 1,
            针头 = 2,
            精密针头 = 3,
            喷墨头 = 4,
        }
        #endregion
    }

}

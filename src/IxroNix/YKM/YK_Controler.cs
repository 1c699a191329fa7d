/*
 * Drives a servo motion card through the YKCat2 API from a static controller that works in
 * PLC-style scans. Init maps named shared-memory tables for card, axis, counter and lifetime data
 * and builds the YK_Card. In the master process it also sets up the hardware emergency stop and
 * attaches handlers to PLC's InputWork, Work and OutputWork events. Those handlers read card
 * inputs, add to UV-lamp on-time and valve switch counts, and write card outputs, with card access
 * gated by Enable. JOG and the DotMove overloads are state machines: they keep per-axis flags
 * between calls and send a move only when those flags call for one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using IxroNix.Data;
using static IxroNix.Data.PLC;
using IxroNix.Data.Main;
using IxroNix.Data.Main.BaseStructure;
//*******************************************************************************************************
//伺服型运控卡
//*******************************************************************************************************
namespace IxroNix.YKM
{
    public static partial class YK_Controler
    {
        /// <summary>
        /// Each PlcBase table is created in Init from MemoryType, ProcessName, a region name, a
        /// record count and IsMaster; this one holds a single card record.
        /// </summary>
        public static PlcBase<Card_Base> CardBase;                              //卡信息
        /// <summary>
        /// Holds 128 axis records; Init passes IsMaster twice here, as it does for the three
        /// lifetime tables, but only once for the card, extension and counter tables.
        /// </summary>
        public static PlcBase<Axis_Base> AxisBase;                              //轴信息
        public static PlcBase<AxisEx_Base> AxisExBase;                          //轴扩展信息
        /// <summary>
        /// Counter table with 100 records, the only table here not sized 1, 20 or 128.
        /// </summary>
        public static PlcBase<Dis_Base> DisBase;                                //计数器信息
        /// <summary>
        /// Lifetime tables: 128 records for dispensing axes, and 20 each for UV lamps and
        /// dispensing valves.
        /// </summary>
        public static PlcBase<Life_Base> AxisLifeBase;                          //点胶轴寿命
        public static PlcBase<Life_Base> UvLifeBase;                            //UV灯寿命
        public static PlcBase<Life_Base> ValveLifeBase;                         //点胶阀寿命

        //--
        public static bool Enable;
        /// <summary>
        /// Built in Init; the three scan handlers and Colse reach the hardware through it, and they
        /// skip it while Enable is false.
        /// </summary>
        public static YK_Card Card;
        public static List<Group> Groups;
        /// <summary>
        /// Input and output byte counts; nothing in this class assigns them.
        /// </summary>
        public static uint X_Bytes;                                             //输入字节数
        public static uint Y_Bytes;                                             //输出字节数

        //--
        internal static Bit8_Base[] DotStates;
        /// <summary>
        /// Zeroed at the start of every input pass in OnInputWork, so its value always counts from
        /// the current scan.
        /// </summary>
        internal static ushort StepIndex;

        //--
        //*******************************************************************************************
        //初始化
        //*******************************************************************************************
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Init(ShareMemoryType MemoryType, string ProcessName, bool IsMaster)
        {
            // Any exception during setup is printed and returned as text instead of being thrown,
            // so callers must treat a non-empty return value as failure.
            try
            {
                Console.WriteLine("开始初始化");
                //************************************************
                CardBase = new PlcBase<Card_Base>(MemoryType, ProcessName, "CardBase", 1, IsMaster);
                // Axis records are sized for 128 axes, matching AxisExBase and AxisLifeBase; an
                // axis index must stay below 128 in all three tables.
                AxisBase = new PlcBase<Axis_Base>(MemoryType, ProcessName, "AxisBase", 128, IsMaster, IsMaster);
                AxisExBase = new PlcBase<AxisEx_Base>(MemoryType, ProcessName, "AxisExBase", 128, IsMaster);
                DisBase = new PlcBase<Dis_Base>(MemoryType, ProcessName, "DisBase", 100, IsMaster);
                // Only the empty list is created here; no groups are added in this method.
                Groups = new List<Group>();                                     //轴组：程序按 GroupIndex 顺序加入 ToGroup()
                //************************************************
                AxisLifeBase = new PlcBase<Life_Base>(MemoryType, ProcessName, "AxisLifeBase", 128, IsMaster, IsMaster);
                // UV lamp and valve lifetime tables hold 20 records each, so lamp and valve
                // indices into them must stay below 20.
                UvLifeBase = new PlcBase<Life_Base>(MemoryType, ProcessName, "UvLifeBase", 20, IsMaster, IsMaster);
                ValveLifeBase = new PlcBase<Life_Base>(MemoryType, ProcessName, "ValveLifeBase", 20, IsMaster, IsMaster);
                //************************************************
                DotStates = new Bit8_Base[1000];
                //************************************************
                Card = new YK_Card(IsMaster);               //板卡信息初始化
                //************************************************
                if (IsMaster)
                {
                    //*********************************************
                    YKCat2.YKS_HardEmgProfile emg = new YKCat2.YKS_HardEmgProfile();
                    // The hardware emergency stop on input 0 is enabled and inverted, so it acts
                    // on a low level.
                    emg.emg_stop_input0.enable = YKCat2.YKE_BOOL.YKE_BOOL_TRUE;
                    emg.emg_stop_input0.inv = YKCat2.YKE_BOOL.YKE_BOOL_TRUE;     //默认低电平急停
                    // Card 0, input group 0 receives the emergency profile; a non-success result
                    // code goes to ErrProcess with the message text.
                    YKCat2.YKE_RESULT_CODE r = YKCat2.ProCon.YKM_SetHardEmgProfile(0, 0, emg);
                    PLC.ErrProcess("设置紧急停止失败", r);
                    // After the emergency profile is set, PLC.Runing is set to false.
                    PLC.Runing = false;
                    //***********************卡空输出启动蜂鸣***********
                    r = YKCat2.ProCon.YKM_SetDigitalOutputHold(0, 0X1FF, 0, YKCat2.YKE_BOOL.YKE_BOOL_TRUE);
                    PLC.ErrProcess("卡本体蜂鸣启动失败", r);
                    //****************************************************
                    PLC.InputWork += OnInputWork;                     		//输入任务
                    PLC.Work += OnWork;
                    PLC.OutputWork += OnOutputWork;                   		//输出任务
                }
				// An empty string signals success to the caller.
				return "";
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return ex.ToString();
            }
        }
        //*******************************************************************************************
        //更新
        //*******************************************************************************************
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void OnOutputWork()
        {
            // Card outputs are written only while Enable is true; when it is false, the whole
            // output pass is skipped.
            if (!Enable) return;
            Card.WriteOutputs();                                             //输出处理*********************
        }
        //-------------------------------------------------------------
        [MethodImpl(MethodImplOptions.NoInlining)]
        static unsafe void OnWork()
        {
            // Only the emergency timer depends on Enable; the lifetime counting below runs whether
            // or not the card is enabled.
            if (Enable) Card.UpdateEmergencyTimer();                                       //卡信息处理*******************
            //***状态------------------------------------------------
            if (UvBase.Unit.Count > 0)                                  //UV灯寿命计算
            {
                for (int i = 0; i < UvBase.Unit.Count; i++)
                {
                    // When DFN reports a change of Out, the new level picks the action: on, store
                    // the start time in ms; off, add the elapsed ms to the lamp's lifetime. For
                    // example, on at 10000 ms and off at 12500 ms adds 2500. The _s > 0 check
                    // skips the add when no start time was stored.
                    if(PLC.DFN(UvBase.Unit[i].Out))
                    {
                        if (UvBase.Unit[i].Out) UvBase.Unit[i]._s = PLC.SysTimer.ElapsedMilliseconds;
                        else if (UvBase.Unit[i]._s > 0) (*UvBase.Unit[i].Life).CurrentValue += (ulong)(Math.Round(PLC.SysTimer.ElapsedMilliseconds - UvBase.Unit[i]._s));
                    }
                }
            }
            if (ValveBase.Unit.Count > 0)                               //气阀寿命计算
            {
                // Only units of type 气阀 are counted, adding one to CurrentValue each time DF fires
                // on Out, so the value is a count of switchings rather than a time.
                for (int i = 0; i < ValveBase.Unit.Count; i++) if (ValveBase.Unit[i].Type == enValve.气阀 && PLC.DF(ValveBase.Unit[i].Out)) (*ValveBase.Unit[i].Life).CurrentValue++;
            }
        }
        //*******************************************************************************************
        //指定输出口位保持
        //*******************************************************************************************
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OutKeep(Double addr)
        {
            // The double address is split by Bit16_CH into a channel (Bit8_CH.CH) and a bit number
            // (Bit8_CH.No), which are passed to the card as the output to hold on card 0.
            Bit16_CH outAddr = new Bit16_CH(addr);
            YKCat2.YKE_RESULT_CODE r = YKCat2.ProCon.YKM_SetDigitalOutputHold(0, (uint)outAddr.Bit8_CH.CH, (uint)outAddr.Bit8_CH.No, YKCat2.YKE_BOOL.YKE_BOOL_TRUE);
            PLC.ErrProcess("卡本体蜂鸣启动失败", r);
        }
        //*******************************************************************************************
        //卡输入信息更新
        //*******************************************************************************************
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void OnInputWork()
        {
            // StepIndex is reset before the Enable check, so it is cleared every input pass even
            // when the card is not read.
            StepIndex = 0;
            if (Enable) Card.ReadInputs();
        }
        //*******************************************************************************************
        //关闭
        //*******************************************************************************************
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Colse()
        {
            // Does nothing when Enable is false, so the axis flags keep their values in that case.
            if (!Enable) return;
            //-----------------------------------------------------
            for (int i = 0; i < Card.Axis.Count; i++)
            {
                // Only the in-memory axis flags are cleared here, and there is no direct card
                // call; clearing IsHomed means any check on it treats the axis as not homed until
                // homing runs again.
                Card.Axis[i].Busy = false;
                Card.Axis[i].IsHomed = false;
                Card.Axis[i].Homeing = false;
                Card.Axis[i].PowerOn = false;                       //断电伺服使能**************
            }
        }
        //相关-------------------------------------------------------------------------------------------
        //*******************************************************************************************
        //JOG
        //*******************************************************************************************
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void JOG(bool EN, YK_Axis Axis, Double L = 0.01, uint Delay = 20)
        {
            // Switches PLC timers into the internal block; both timers used below come from
            // PLC.InternalTimAddr, and Tim_Internal is cleared again at the end.
            PLC.Tim_Internal = true;
            // A direction is active only while its jog request and EN are both true and that
            // direction's limit is not hit, so reaching a limit drops the request just like
            // releasing the button.
            var p = (Axis.Jog_P && EN && !Axis.LimitPos);			//JOG+端
            var n = (Axis.Jog_N && EN && !Axis.LimitNeg);			//JOG-端
            PLC.Tim_Internal = true;
            // Each timer runs only while its direction is held and the axis is not Busy; it fires
            // after Delay (20 by default), which is where a step turns into continuous motion.
            PLC.T[PLC.InternalTimAddr].Tim(p && !Axis.Busy, Delay);		//开始JOG+
            PLC.T[PLC.InternalTimAddr + 1].Tim(n && !Axis.Busy, Delay);	//开始JOG-
            //******************************************************
            if (PLC.DFN(p))
            {
                // On DFN of p, a new press sends one relative step of L (0.01 by default) at
                // Jog_Fast; when p has dropped, Busy is cleared instead.
                if (p) PMove(Axis, Axis.Jog_Fast, L, Posi_Mode.相对);       //相对
                else Axis.Busy = false;
            }
            if (PLC.DFN(n))
            {
                if (n) PMove(Axis, Axis.Jog_Fast, -L, Posi_Mode.相对);       //相对
                else Axis.Busy = false;
            }
            // When the delay timer output triggers DF, continuous velocity motion starts in the
            // positive direction, at Jog_Fast when the shared JOG_Fast_Flag is set and Jog_Slow
            // otherwise. Axes with linked jog axes never enter continuous motion here.
            if (PLC.DF(PLC.T[PLC.InternalTimAddr].Out) && Axis.Jog_Link_Axis.Count == 0)	//JOG+点动有效
            {
                if (YK_Axis.JOG_Fast_Flag) Vmove(Axis, YKCat2.YKE_DIRECTION.YKE_DIRECTION_INC, Axis.Jog_Fast);
                else Vmove(Axis, YKCat2.YKE_DIRECTION.YKE_DIRECTION_INC, Axis.Jog_Slow);
            }
            // The negative direction mirrors the positive one, using the second timer slot and
            // YKE_DIRECTION_DEC.
            if (PLC.DF(PLC.T[PLC.InternalTimAddr + 1].Out) && Axis.Jog_Link_Axis.Count == 0)	//JOG-点动有效
            {
                if (YK_Axis.JOG_Fast_Flag) Vmove(Axis, YKCat2.YKE_DIRECTION.YKE_DIRECTION_DEC, Axis.Jog_Fast);
                else Vmove(Axis, YKCat2.YKE_DIRECTION.YKE_DIRECTION_DEC, Axis.Jog_Slow);
            }
            PLC.Tim_Internal = false;
            // Each JOG call uses two internal timer slots and moves the address on by two, so the
            // number and order of JOG calls per scan must stay fixed for each axis to keep its own
            // timers.
            PLC.InternalTimAddr += 2;
        }
        //相关-------------------------------------------------------------------------------------------
        //*******************************************************************************************
        /// <summary>
        /// 停止往复运动
        /// </summary>
        /// <param name="Axis">轴</param>
        //*******************************************************************************************
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StopReciprocatingMove(YK_Axis Axis)
        {
            // Stops the API buffer of this axis number on card 0; the result is passed to
            // ErrProcess with the extra true argument.
            YKCat2.NEE_RESULT_CODE r = YKCat2.NoExt.NEM_StopApiBuffer(0, Axis.Num);
            PLC.ErrProcess("停止往复运动失败", r, true);
        }
        //*******************************************************************************************
        /// <summary>
        /// 返回往复运动缓冲区状态
        /// </summary>
        /// <param name="Axis">轴</param>
        //*******************************************************************************************
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static YKCat2.NES_ApiBufferStatus GetReciprocatingMoveStates(YK_Axis Axis)
        {
            // The status struct starts zeroed and is filled by reference from the card for
            // Axis.Num; it is returned after the result code goes to ErrProcess.
            YKCat2.NES_ApiBufferStatus states = new YKCat2.NES_ApiBufferStatus();
            YKCat2.NEE_RESULT_CODE r = YKCat2.NoExt.NEM_ReadApiBufferStatus(0, Axis.Num, ref states);
            PLC.ErrProcess("获取往复状态失败", r, true);
            return states;
        }
        //------速度限制
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool VelLimit(Double[] start, Double[] end, Double[] axisLimit, ref Double vel)
        {
            // Returns false, leaving vel unchanged, for a null or empty start array or any length
            // mismatch among start, end and axisLimit.
            if (start == null || start.Length == 0 || start.Length != end.Length || start.Length != axisLimit.Length) return false;
            if (start.Length == 1)
            {
                // For one axis, the speed is simply capped at that axis's limit.
                if (vel > axisLimit[0]) vel = axisLimit[0];
            }
            else
            {
                // travel holds each axis's absolute distance and axisVel holds that axis's share
                // of the path speed, vel × travel / length, where length is the straight-line
                // distance.
                Double[] travel = new Double[start.Length];
                Double[] axisVel = new Double[start.Length];
                Double length = 0;
                for (int i = 0; i < start.Length; i++)
                {
                    length += Math.Pow(start[i] - end[i], 2);
                    travel[i] = Math.Abs(start[i] - end[i]);
                }
                length = Math.Sqrt(length);
                for (int i = 0; i < start.Length; i++)
                    axisVel[i] = vel * travel[i] / length;
                // Whenever an axis share is over its limit, vel is scaled so that axis runs
                // exactly at its limit and all shares are recomputed. Because vel only shrinks,
                // axes checked earlier stay within their limits.
                for (int i = 0; i <= start.Length - 1; i++)
                {
                    if (axisVel[i] > axisLimit[i])
                    {
                        axisVel[i] = axisLimit[i];
                        // Example: moving from (0,0) to (30,40) gives length 50; vel 100 splits
                        // into 60 and 80. With limits of 50, axis 0 gives vel = 50×50/30 ≈ 83.3,
                        // which splits into 50 and 66.7. Axis 1 then gives vel = 50×50/40 = 62.5,
                        // which splits into 37.5 and 50.
                        vel = axisVel[i] * length / travel[i];
                        for (int j = 0; j < start.Length; j++)
                            axisVel[j] = vel * travel[j] / length;
                    }
                }
            }
            // True means vel now holds the capped path speed, which may be unchanged if no axis
            // was over its limit.
            return true;
        }
        //*******************************************************************************************
        // 1轴点位移动
        // RunNum 虚拟轴号
        //*******************************************************************************************
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void DotMove(YK_Axis Axis, Int32 RunNum)
        {
            // Does nothing unless PLC.PLCRun is true; called each scan, the method steps through
            // arrival, watching and sending a move for point RunNum.
            if (!PLC.PLCRun) return;
            // When DotFlag reports the point as reached, the dot run state is reset and the move
            // time is recorded once, guarded by runTimeChanged.
            if (Axis.DotFlag(RunNum))				//点 开始------
            {
                Axis.DotRunReset();
                // runTime is the time since the move was issued (GetRunTimeValue() holds its start
                // timestamp), recorded once per arrival.
                if (Axis.runTimeChanged) 				//指令被替代
                {
                    Axis.runTimeChanged = false;
                    Axis.runTime = StopWatch.GetTimestamp() - Axis.GetRunTimeValue();
                }
            }
            else if ((Axis.DotRun[RunNum] && Axis.Busy) || Axis.DotFlag(RunNum))
            {
                // While the axis is running this point, DotRun is cleared if DecQE finds the
                // point's DotPosition no longer matches the axis TargetPosition; the next call
                // then falls through and sends a new move.
                if (Axis.DotRun[RunNum] && !Axis.DecQE(Axis.DotPosition[RunNum], Axis.TargetPosition)) Axis.DotRun[RunNum] = false;
            }
            else
            {
                // Sends an absolute move to DotPosition at DotMaxVel; on failure the method
                // returns with DotRun unchanged, so the move is tried again on the next call.
                if (!PMove(Axis, Axis.DotMaxVel[RunNum], Axis.DotPosition[RunNum], Posi_Mode.绝对))
                {
                    return;
                }
                Axis.DotRunReset();
                // DotRun marks that a move to this point is in progress, which sends later calls
                // into the watching branch instead of sending another move.
                Axis.DotRun[RunNum] = true;
            }//点 结束------
        }
        //*******************************************************************************************
		// 2轴点位移动
		// RunNum 虚拟轴号
		//*******************************************************************************************
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static unsafe void DotMove(YK_Axis Axis1, YK_Axis Axis2, Int32 RunNum)
		{
			if (!PLC.PLCRun) return;
			// The multi-axis forms wait until every axis in the set is idle before doing anything.
			if(Axis1.Busy || Axis2.Busy) return;
            // The point counts as reached only when both axes report DotFlag for RunNum; the move
            // time is stored on Axis1 alone.
            if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum))//点 开始------
			{
				Axis1.DotRunReset();
				Axis2.DotRunReset();
				if (Axis1.runTimeChanged) 				//指令被替代
				{
					Axis1.runTimeChanged = false;
					Axis1.runTime = StopWatch.GetTimestamp() - Axis1.GetRunTimeValue();
				}
			}
            else if (((Axis1.DotRun[RunNum] && Axis1.Busy) || Axis1.DotFlag(RunNum)) && Axis2.DotFlag(RunNum))
			{
                // Axis1's DotRun flag stands for the whole pair; it is cleared when either axis's
                // stored point differs from its target, so the line move is sent again.
                if (Axis1.DotRun[RunNum] && (!Axis1.DecQE(Axis1.DotPosition[RunNum], Axis1.TargetPosition) || !Axis2.DecQE(Axis2.DotPosition[RunNum], Axis2.TargetPosition))) Axis1.DotRun[RunNum] = false;
            }
			else
            {
                // Both axes move together in a two-axis absolute line, using Axis1's DotMaxVel as
                // the line speed; on failure nothing changes and the next call tries again.
                if (!Line2(Axis1, Axis2, Axis1.DotPosition[RunNum], Axis2.DotPosition[RunNum], Axis1.DotMaxVel[RunNum], Posi_Mode.绝对))
				{
					return;
				}
				Axis1.DotRunReset();
                Axis2.DotRunReset();
                // Only Axis1 carries the in-progress flag for the pair; Axis2.DotRun is reset to
                // its default and not set.
                Axis1.DotRun[RunNum] = true;
                
            }//点 结束------
		}
        //*******************************************************************************************
		// 3轴点位移动
		// RunNum 虚拟轴号
		//*******************************************************************************************
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static unsafe void DotMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, ushort RunNum)
		{
			if (!PLC.PLCRun) return;
			if(Axis1.Busy || Axis2.Busy || Axis3.Busy) return;
			// The point is reached only when all three axes report DotFlag; arrival resets all
			// three and stores the time on Axis1.
			if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum))//点 开始------
            {
                Axis1.DotRunReset();
                Axis2.DotRunReset();
                Axis3.DotRunReset();
                if (Axis1.runTimeChanged) 				//指令被替代
                {
                    Axis1.runTimeChanged = false;
                    Axis1.runTime = StopWatch.GetTimestamp() - Axis1.GetRunTimeValue();
                }
            }
            else if (((Axis1.DotRun[RunNum] && Axis1.Busy) || Axis1.DotFlag(RunNum)) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum))
			{
                // Any one of the three axes whose stored point differs from its target clears
                // Axis1's DotRun, so the three-axis line move is sent again.
                if (Axis1.DotRun[RunNum] && (!Axis1.DecQE(Axis1.DotPosition[RunNum], Axis1.TargetPosition) || !Axis2.DecQE(Axis2.DotPosition[RunNum], Axis2.TargetPosition) || !Axis3.DecQE(Axis3.DotPosition[RunNum], Axis3.TargetPosition))) Axis1.DotRun[RunNum] = false;
            }
			else
            {
                // Three-axis absolute line, using Axis1's DotMaxVel as the path speed; a failed
                // call leaves the state unchanged for a retry.
                if (!Line3(Axis1, Axis2,Axis3, Axis1.DotPosition[RunNum], Axis2.DotPosition[RunNum],Axis3.DotPosition[RunNum], Axis1.DotMaxVel[RunNum], Posi_Mode.绝对))
                {
                    return;
                }
                Axis1.DotRunReset();
                Axis2.DotRunReset();
                Axis3.DotRunReset();
                Axis1.DotRun[RunNum] = true;
            }//点 结束------
		}
        //*******************************************************************************************
		// 4轴点位移动
		// RunNum 虚拟轴号
		//*******************************************************************************************
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static unsafe void DotMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, ushort RunNum)
		{
			if (!PLC.PLCRun) return;
			if(Axis1.Busy || Axis2.Busy || Axis3.Busy || Axis4.Busy) return;
			// Same arrival rule extended to four axes: every axis must report DotFlag for RunNum.
			if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum))//点 开始------
            {
                Axis1.DotRunReset();
                Axis2.DotRunReset();
                Axis3.DotRunReset();
                Axis4.DotRunReset();
                if (Axis1.runTimeChanged) 				//指令被替代
                {
                    Axis1.runTimeChanged = false;
                    Axis1.runTime = StopWatch.GetTimestamp() - Axis1.GetRunTimeValue();
                }
            }
            else if (((Axis1.DotRun[RunNum] && Axis1.Busy) || Axis1.DotFlag(RunNum)) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum))
            {
                if (Axis1.DotRun[RunNum] && (!Axis1.DecQE(Axis1.DotPosition[RunNum], Axis1.TargetPosition) || !Axis2.DecQE(Axis2.DotPosition[RunNum], Axis2.TargetPosition) || !Axis3.DecQE(Axis3.DotPosition[RunNum], Axis3.TargetPosition) || !Axis4.DecQE(Axis4.DotPosition[RunNum], Axis4.TargetPosition))) Axis1.DotRun[RunNum] = false;
            }
			else
			{
                // Four-axis absolute line through Line4, with only Axis1 marked as running once it
                // succeeds.
                if (!Line4(Axis1, Axis2, Axis3, Axis4, Axis1.DotPosition[RunNum], Axis2.DotPosition[RunNum], Axis3.DotPosition[RunNum], Axis4.DotPosition[RunNum], Axis1.DotMaxVel[RunNum], Posi_Mode.绝对))
				{
					return;
				}
				Axis1.DotRunReset();
                Axis2.DotRunReset();
                Axis3.DotRunReset();
                Axis4.DotRunReset();
                Axis1.DotRun[RunNum] = true;
			}//点 结束------
		}
        //*******************************************************************************************
		// 5轴点位移动
		// RunNum 虚拟轴号
		//*******************************************************************************************
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static unsafe void DotMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, ushort RunNum)
		{
			if (!PLC.PLCRun) return;
			if(Axis1.Busy || Axis2.Busy || Axis3.Busy || Axis4.Busy || Axis5.Busy) return;
			// Five-axis arrival needs DotFlag on every axis; as in the other forms, runTime is
			// kept only on Axis1.
			if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) && Axis5.DotFlag(RunNum))//点 开始------
            {
                Axis1.DotRunReset();
                Axis2.DotRunReset();
                Axis3.DotRunReset();
                Axis4.DotRunReset();
                Axis5.DotRunReset();
                if (Axis1.runTimeChanged) 				//指令被替代
                {
                    Axis1.runTimeChanged = false;
                    Axis1.runTime = StopWatch.GetTimestamp() - Axis1.GetRunTimeValue();
                }
            }
            else if (((Axis1.DotRun[RunNum] && Axis1.Busy) || Axis1.DotFlag(RunNum)) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) && Axis5.DotFlag(RunNum))
            {
                if (Axis1.DotRun[RunNum] && (!Axis1.DecQE(Axis1.DotPosition[RunNum], Axis1.TargetPosition) || !Axis2.DecQE(Axis2.DotPosition[RunNum], Axis2.TargetPosition) || !Axis3.DecQE(Axis3.DotPosition[RunNum], Axis3.TargetPosition) || !Axis4.DecQE(Axis4.DotPosition[RunNum], Axis4.TargetPosition) || !Axis5.DecQE(Axis5.DotPosition[RunNum], Axis5.TargetPosition))) Axis1.DotRun[RunNum] = false;
            }
			else
			{
                // Five-axis absolute line through Line5 at Axis1's DotMaxVel; on failure the
                // method returns and tries again on a later call.
                if (!Line5(Axis1, Axis2, Axis3, Axis4, Axis5, Axis1.DotPosition[RunNum], Axis2.DotPosition[RunNum], Axis3.DotPosition[RunNum], Axis4.DotPosition[RunNum], Axis5.DotPosition[RunNum], Axis1.DotMaxVel[RunNum], Posi_Mode.绝对))
				{
					return;
				}
				Axis1.DotRunReset();
                Axis2.DotRunReset();
                Axis3.DotRunReset();
                Axis4.DotRunReset();
                Axis5.DotRunReset();
                Axis1.DotRun[RunNum] = true;
			}//点 结束------
		}
        //*******************************************************************************************
		// 6轴点位移动
		// RunNum 虚拟轴号
		//*******************************************************************************************
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static unsafe void DotMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, YK_Axis Axis6, ushort RunNum)
		{
			if (!PLC.PLCRun) return;
			if(Axis1.Busy || Axis2.Busy || Axis3.Busy || Axis4.Busy || Axis5.Busy || Axis6.Busy) return;
			// Six-axis arrival needs DotFlag on all six axes before any dot state is reset.
			if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) && Axis5.DotFlag(RunNum) && Axis6.DotFlag(RunNum))//点 开始------
            {
                Axis1.DotRunReset();
                Axis2.DotRunReset();
                Axis3.DotRunReset();
                Axis4.DotRunReset();
                Axis5.DotRunReset();
                Axis6.DotRunReset();
                if (Axis1.runTimeChanged) 				//指令被替代
                {
                    Axis1.runTimeChanged = false;
                    Axis1.runTime = StopWatch.GetTimestamp() - Axis1.GetRunTimeValue();
                }
            }
            else if (((Axis1.DotRun[RunNum] && Axis1.Busy) || Axis1.DotFlag(RunNum)) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) && Axis5.DotFlag(RunNum) && Axis6.DotFlag(RunNum))
            {
                if (Axis1.DotRun[RunNum] && (!Axis1.DecQE(Axis1.DotPosition[RunNum], Axis1.TargetPosition) || !Axis2.DecQE(Axis2.DotPosition[RunNum], Axis2.TargetPosition) || !Axis3.DecQE(Axis3.DotPosition[RunNum], Axis3.TargetPosition) || !Axis4.DecQE(Axis4.DotPosition[RunNum], Axis4.TargetPosition) || !Axis5.DecQE(Axis5.DotPosition[RunNum], Axis5.TargetPosition) || !Axis6.DecQE(Axis6.DotPosition[RunNum], Axis6.TargetPosition))) Axis1.DotRun[RunNum] = false;
            }
			else
			{
                // Six-axis absolute line through Line6; after it succeeds, all six axes are reset
                // and Axis1 alone is marked running.
                if (!Line6(Axis1, Axis2, Axis3, Axis4, Axis5, Axis6, Axis1.DotPosition[RunNum], Axis2.DotPosition[RunNum], Axis3.DotPosition[RunNum], Axis4.DotPosition[RunNum], Axis5.DotPosition[RunNum], Axis6.DotPosition[RunNum], Axis1.DotMaxVel[RunNum], Posi_Mode.绝对))
				{
					return;
				}
				Axis1.DotRunReset();
                Axis2.DotRunReset();
                Axis3.DotRunReset();
                Axis4.DotRunReset();
                Axis5.DotRunReset();
                Axis6.DotRunReset();
                Axis1.DotRun[RunNum] = true;
			}//点 结束------
		}
        //*******************************************************************************************
		// 7轴点位移动
		// RunNum 虚拟轴号
		//*******************************************************************************************
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static unsafe void DotMove(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, YK_Axis Axis6, YK_Axis Axis7, ushort RunNum)
		{
			if (!PLC.PLCRun) return;
			if(Axis1.Busy || Axis2.Busy || Axis3.Busy || Axis4.Busy || Axis5.Busy || Axis6.Busy || Axis7.Busy) return;
			// Seven-axis arrival follows the same rule, with every axis reporting DotFlag for
			// RunNum.
			if (Axis1.DotFlag(RunNum) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) && Axis5.DotFlag(RunNum) && Axis6.DotFlag(RunNum) && Axis7.DotFlag(RunNum))//点 开始------
            {
                Axis1.DotRunReset();
                Axis2.DotRunReset();
                Axis3.DotRunReset();
                Axis4.DotRunReset();
                Axis5.DotRunReset();
                Axis6.DotRunReset();
                Axis7.DotRunReset();
                if (Axis1.runTimeChanged) 				//指令被替代
                {
                    Axis1.runTimeChanged = false;
                    Axis1.runTime = StopWatch.GetTimestamp() - Axis1.GetRunTimeValue();
                }
            }
            else if (((Axis1.DotRun[RunNum] && Axis1.Busy) || Axis1.DotFlag(RunNum)) && Axis2.DotFlag(RunNum) && Axis3.DotFlag(RunNum) && Axis4.DotFlag(RunNum) && Axis5.DotFlag(RunNum) && Axis6.DotFlag(RunNum) && Axis7.DotFlag(RunNum))
            {
                if (Axis1.DotRun[RunNum] && (!Axis1.DecQE(Axis1.DotPosition[RunNum], Axis1.TargetPosition) || !Axis2.DecQE(Axis2.DotPosition[RunNum], Axis2.TargetPosition) || !Axis3.DecQE(Axis3.DotPosition[RunNum], Axis3.TargetPosition) || !Axis4.DecQE(Axis4.DotPosition[RunNum], Axis4.TargetPosition) || !Axis5.DecQE(Axis5.DotPosition[RunNum], Axis5.TargetPosition) || !Axis6.DecQE(Axis6.DotPosition[RunNum], Axis6.TargetPosition) || !Axis7.DecQE(Axis7.DotPosition[RunNum], Axis7.TargetPosition))) Axis1.DotRun[RunNum] = false;
            }
			else
			{
                // Seven-axis absolute line through Line7 at Axis1's DotMaxVel; the in-progress
                // flag again lives only on Axis1.
                if (!Line7(Axis1, Axis2, Axis3, Axis4, Axis5, Axis6, Axis7, Axis1.DotPosition[RunNum], Axis2.DotPosition[RunNum], Axis3.DotPosition[RunNum], Axis4.DotPosition[RunNum], Axis5.DotPosition[RunNum], Axis6.DotPosition[RunNum], Axis7.DotPosition[RunNum], Axis1.DotMaxVel[RunNum], Posi_Mode.绝对))
				{
					return;
				}
				Axis1.DotRunReset();
                Axis2.DotRunReset();
                Axis3.DotRunReset();
                Axis4.DotRunReset();
                Axis5.DotRunReset();
                Axis6.DotRunReset();
                Axis7.DotRunReset();
                Axis1.DotRun[RunNum] = true;
			}//点 结束------
		}
    }
}

/*
 * Axis Num maps to record Num of two shared tables: AxisBase holds its parameters and AxisExBase
 * holds its status. Every YK_Axis with the same Num, in any process that opens the tables,
 * therefore sees the same data. Only a master instance talks to the card in the constructor and in
 * Read, which copies card status into the record on each scan. A motion command calls Started,
 * which sets Busy until the next Read, after which IsBusyMoving follows the card's Active state.
 * Homing is started through Homeing and finished by YK_Controler.UpdateAxis.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using IxroNix.Data;
using YKCat2;

namespace IxroNix.YKM
{
    //*******************************************************************************************************
    //轴参数与状态：第 Num 条 AxisBase（参数）与 AxisExBase（状态）共享记录
    //*******************************************************************************************************
    public unsafe partial class YK_Axis
    {
        /// <summary>
        /// This pointer arithmetic has no range check, so Num must be below the table's Count.
        /// </summary>
        internal YK_Controler.Axis_Base* Base => YK_Controler.AxisBase.Bit_Base + Num;
        internal YK_Controler.AxisEx_Base* Ex => YK_Controler.AxisExBase.Bit_Base + Num;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public YK_Axis(uint Num, bool IsMaster)
        {
            this.Num = Num;
            this.IsMaster = IsMaster;
            linkedAxes = new List<YK_Axis>();
            // A non-master stops here and never writes to the card. For a master, Subdivide 0
            // marks a zeroed record, as a fresh table gives, and that record gets defaults;
            // otherwise the stored parameters are sent to the card.
            if (!IsMaster) return;
            //主站：参数表为空时写入默认参数，否则把保存的参数下发到卡
            if (Base->Subdivide == 0) SetDefaultParameter();
            else SetBaseParameter();
        }

        //*******************************************************************************************
        //每次扫描从卡读取轴状态
        //*******************************************************************************************
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Read()
        {
            if (!IsMaster) return;
            // Each failure is logged but does not stop the later reads or copies.
            YKE_RESULT_CODE r = ProCon.YKM_ReadAxisStatusBase(0, Num, ref Ex->AxisStatus);
            PLC.ErrProcess("[#" + Num + "] 读取轴状态", r, true);
            r = ProCon.YKM_ReadAxisStatusPosition(0, Num, ref Ex->AxisStatusPosition);
            PLC.ErrProcess("[#" + Num + "] 读取轴位置", r, true);
            r = ProCon.YKM_ReadAxisStatusFollow(0, Num, ref Ex->FollowStatus);
            PLC.ErrProcess("[#" + Num + "] 读取跟随状态", r, true);
            // These copies must come after the reads, because AxisStatus and AxisStatusPosition
            // read the record that was just filled.
            Ex->Active = AxisStatus.active;
            Ex->ActualPosition = AxisStatusPosition.actual_position;
            Ex->AxisVelocity = AxisStatusPosition.actual_velocity;
            Ex->AxisCommandPosition = AxisStatusPosition.command_position;
            Ex->AxisTargetPosition = AxisStatusPosition.target_position;
            Ex->AxisCommandVelocity = AxisStatusPosition.command_velocity;
            // Busy stays true from Started up to this point. IsBusyMoving is therefore true
            // between a command and the first status read after it, even if the card has not yet
            // left Idle.
            Ex->Busy = false;                       //指令已反映在状态中
        }

        //*******************************************************************************************
        //把参数表下发到卡
        //*******************************************************************************************
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetBaseParameter()
        {
            YKE_RESULT_CODE r = ProCon.YKM_SetAxisConfigBase(0, Num, Base->AxisConfig);
            PLC.ErrProcess("[#" + Num + "] 设置轴配置", r, true);
            r = ProCon.YKM_SetAxisHomeConfig(0, Num, Base->HomeConfig);
            PLC.ErrProcess("[#" + Num + "] 设置回原配置", r, true);
            r = ProCon.YKM_SetAxisProfileBase(0, Num, Base->AxisProfile);
            PLC.ErrProcess("[#" + Num + "] 设置运动参数", r, true);
            // Assigning the flag to itself runs the setter, which sends the soft-limit enable and
            // both limit positions to the card.
            LimitSoftEN = LimitSoftEN;
        }

        //已发出运动指令、尚未从卡读回，或卡报告组合状态
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsBusyMoving()
        {
            return Ex->Busy || Active != AxisActive.Idle;
        }

        //运动指令已发出
        internal void Started(List<YK_Axis> Linked)
        {
            Ex->Busy = true;
            linkedAxes = Linked;
            // Replaces any earlier linked-axis list and passes the current Stopwatch tick count to
            // SetRunTimeValue.
            SetRunTimeValue(StopWatch.GetTimestamp());
        }

        public YKS_AxisStatusBase AxisStatus => Ex->AxisStatus;
        public YKS_AxisStatusPosition AxisStatusPosition => Ex->AxisStatusPosition;
        public AxisActive Active => (AxisActive)Ex->Active;
        public double Position => Ex->ActualPosition;
        public double TargetPosition => Ex->AxisTargetPosition;
        public double* DotPosition => Ex->DotPosition;
        public double* DotMaxVel => Ex->DotMaxVel;
        public bool* DotRun => Ex->DotRun;
        public bool IsGantryFollow => Ex->FollowStatus.gantry_follow != 0;
        public bool IsSoftFollow => Ex->FollowStatus.soft_follow != 0;
        public bool HomeErr => Ex->HomeErr;

        //编码器计数：位置按每圈 EnCoderSubdivide 个计数换算，32 位计数器越界回绕
        public long Encoder => unchecked((int)(long)Math.Round(Position / TurnDistance * EnCoderSubdivide));

        public bool IsHomed { get => Ex->IsHomed; set => Ex->IsHomed = value; }
        public bool Jog_P { get => Ex->Jog_P; set => Ex->Jog_P = value; }
        public bool Jog_N { get => Ex->Jog_N; set => Ex->Jog_N = value; }
        public bool PowerOffClearIsHomed { get => Ex->PowerOffClearIsHomed; set => Ex->PowerOffClearIsHomed = value; }
        public YKS_AxisConfigBase AxisConfig { get => Base->AxisConfig; set => Base->AxisConfig = value; }
        public double Jog_Fast { get => Base->Jog_Fast; set => Base->Jog_Fast = value; }
        public double Jog_Slow { get => Base->Jog_Slow; set => Base->Jog_Slow = value; }
        public double INP_Tolerance { get => Base->INP_Tolerance; set => Base->INP_Tolerance = value; }
        public double TurnDistance { get => Base->TurnDistance; set => Base->TurnDistance = value; }
        public ulong Subdivide { get => Base->Subdivide; set => Base->Subdivide = value; }
        public ulong EnCoderSubdivide { get => Base->EnCoderSubdivide; set => Base->EnCoderSubdivide = value; }
        public ulong Unit { get => Base->Unit; set => Base->Unit = value; }

        //软限位：开启时把正负软限位下发到卡
        public bool LimitSoftEN
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Ex->LimitSoftEN; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Ex->LimitSoftEN = value;
                // The card call is made on every assignment, true or false, and takes both limits
                // from the parameter record.
                YKE_RESULT_CODE r = ProCon.YKM_SetAxisSoftLimit(0, Num, value ? YKE_BOOL.YKE_BOOL_TRUE : YKE_BOOL.YKE_BOOL_FALSE, Base->LimitSoftPosPosition, Base->LimitSoftNegPosition);
                PLC.ErrProcess("[#" + Num + "] 设置软限位", r, true);
            }
        }

        //回原：置 true 启动卡回原，完成后（UpdateAxis）IsHomed 为真
        public bool Homeing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Ex->Homeing; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Only a false-to-true change starts homing. If the card refuses, the method
                // returns before storing the flag, so Homeing stays false. Setting false only
                // clears the flag and sends nothing to the card.
                if (value && !Ex->Homeing)
                {
                    YKE_RESULT_CODE r = ProCon.YKM_HomeAxis(0, Num);
                    PLC.ErrProcess("[#" + Num + "] 回原点", r, true);
                    if (r != YKE_RESULT_CODE.YKE_OK) return;
                    // A successful start clears HomeErr and IsHomed, so both report the new run
                    // once UpdateAxis finishes it.
                    Ex->HomeErr = false;
                    IsHomed = false;
                    Started(new List<YK_Axis>());
                }
                Ex->Homeing = value;
            }
        }
    }
}

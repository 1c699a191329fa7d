/*
 * Motion commands for axes on card 0. Each one sends a single ProCon call and, on failure, logs it
 * through PLC.ErrProcess and returns false. On success it calls Started on the axes it moved, so
 * IsBusyMoving reports busy until the next status read. Line2 to Line8 and Sync2 to Sync8 only
 * pack their axes and positions into arrays for MoveN, which picks linear interpolation or a
 * synchronous move depending on whether a sync mode is given. UpdateAxis runs for each axis on
 * every scan and ends a homing run once the axis is no longer busy.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using IxroNix.Data;
using YKCat2;

namespace IxroNix.YKM
{
    public static unsafe partial class YK_Controler
    {
        //*******************************************************************************************
        //单轴定位：绝对或相对，卡接受后返回 true
        //*******************************************************************************************
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool PMove(YK_Axis Axis, Double Vel, Double Pos, Posi_Mode Mode)
        {
            // The parameters come as velocity then position, while the card calls take position
            // then velocity, so PMove(x, 100, 10, 绝对) moves axis x to 10 at speed 100.
            YKE_RESULT_CODE r = Mode == Posi_Mode.绝对 ? ProCon.YKM_MoveAbsolute(0, Axis.Num, Pos, Vel) : ProCon.YKM_MoveRelative(0, Axis.Num, Pos, Vel);
            PLC.ErrProcess("[#" + Card.ID + "] - [#" + Axis.Num + "] 定位运动", r, true);
            if (r != YKE_RESULT_CODE.YKE_OK) return false;
            // A single-axis move has no linked axes, so an empty list replaces any list left over
            // from an earlier multi-axis move.
            Axis.Started(new List<YK_Axis>());
            return true;
        }
        //*******************************************************************************************
        //单轴速度运动，直到停止或限位
        //*******************************************************************************************
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Vmove(YK_Axis Axis, YKE_DIRECTION Dir, Double Vel)
        {
            YKE_RESULT_CODE r = ProCon.YKM_MoveVelocity(0, Axis.Num, Dir, Vel);
            PLC.ErrProcess("[#" + Card.ID + "] - [#" + Axis.Num + "] 速度运动", r, true);
            if (r != YKE_RESULT_CODE.YKE_OK) return false;
            // The axis is marked busy as for a positioning move. Once Read clears Busy,
            // IsBusyMoving stays true for as long as the card's status is not Idle.
            Axis.Started(new List<YK_Axis>());
            return true;
        }
        //*******************************************************************************************
        //多轴运动：相对位置按当前位置换算为绝对；第一轴记录联动轴，点位到位时一起判断
        //*******************************************************************************************
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool MoveN(YK_Axis[] Axes, Double[] Pos, Double Vel, Posi_Mode Mode, YKE_SYNC_AXIS_MODE? SyncMode)
        {
            // Axes and Pos are paired by index, so Pos needs at least as many entries as Axes.
            uint[] nums = new uint[Axes.Length];
            for (int i = 0; i < Axes.Length; i++)
            {
                nums[i] = Axes[i].Num;
                // Relative targets are made absolute in place in the Pos array, using the actual
                // position from the last status read: relative 5 on an axis read at 20 sends 25. A
                // relative move issued during motion is therefore based on where the axis was at
                // that read, not on its target.
                if (Mode == Posi_Mode.相对) Pos[i] += Axes[i].Position;
            }
            // A null SyncMode selects linear interpolation, and any value selects the synchronous
            // move with that mode.
            YKE_RESULT_CODE r = SyncMode == null ? ProCon.YKM_MoveLinear(0, nums, Pos, Vel) : ProCon.YKM_MoveSync(0, nums, Pos, Vel, SyncMode.Value);
            PLC.ErrProcess("[#" + Card.ID + "] - [#" + Axes[0].Num + "] 多轴运动", r, true);
            if (r != YKE_RESULT_CODE.YKE_OK) return false;
            // Axes[1..] copies the other axes into a new array. For Line3(a, b, c), a is linked to
            // b and c, while b and c get empty lists.
            Axes[0].Started(new List<YK_Axis>(Axes[1..]));
            for (int i = 1; i < Axes.Length; i++) Axes[i].Started(new List<YK_Axis>());
            return true;
        }
        //*******************************************************************************************
        //每次扫描的轴处理：回原结束时置 IsHomed 或 HomeErr
        //*******************************************************************************************
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UpdateAxis(YK_Axis Axis)
        {
            // Nothing happens while the axis is not homing or is still busy. Busy is cleared only
            // by Read, so a homing start is not judged until a status read has followed it.
            if (!Axis.Homeing || Axis.IsBusyMoving()) return;
            // home_done wins over home_error. If neither is set, the run ends with IsHomed and
            // HomeErr both false.
            if (Axis.AxisStatus.home_done != 0) Axis.IsHomed = true;
            else if (Axis.AxisStatus.home_error != 0) Axis.Ex->HomeErr = true;
            // Through the setter, false only clears the flag and sends nothing to the card.
            Axis.Homeing = false;
        }
        //*******************************************************************************************
        //N轴直线插补
        //*******************************************************************************************
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Line2(YK_Axis Axis1, YK_Axis Axis2, Double Pos1, Double Pos2, Double Vel, Posi_Mode Mode)
        {
            // Fresh arrays are built for each call, so MoveN's in-place relative conversion never
            // reaches the caller's values; Pos1 goes with Axis1, and so on.
            return MoveN(new[] { Axis1, Axis2 }, new[] { Pos1, Pos2 }, Vel, Mode, null);
        }
        /// <summary>
        /// Line3 to Line8 follow the same pattern with more axes, and the first axis listed is the
        /// one that holds the linked list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Line3(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, Double Pos1, Double Pos2, Double Pos3, Double Vel, Posi_Mode Mode)
        {
            return MoveN(new[] { Axis1, Axis2, Axis3 }, new[] { Pos1, Pos2, Pos3 }, Vel, Mode, null);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Line4(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, Double Pos1, Double Pos2, Double Pos3, Double Pos4, Double Vel, Posi_Mode Mode)
        {
            return MoveN(new[] { Axis1, Axis2, Axis3, Axis4 }, new[] { Pos1, Pos2, Pos3, Pos4 }, Vel, Mode, null);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Line5(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, Double Pos1, Double Pos2, Double Pos3, Double Pos4, Double Pos5, Double Vel, Posi_Mode Mode)
        {
            return MoveN(new[] { Axis1, Axis2, Axis3, Axis4, Axis5 }, new[] { Pos1, Pos2, Pos3, Pos4, Pos5 }, Vel, Mode, null);
        }
        /// <summary>
        /// In relative mode, each of the six targets is offset by its own axis's last read
        /// position.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Line6(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, YK_Axis Axis6, Double Pos1, Double Pos2, Double Pos3, Double Pos4, Double Pos5, Double Pos6, Double Vel, Posi_Mode Mode)
        {
            return MoveN(new[] { Axis1, Axis2, Axis3, Axis4, Axis5, Axis6 }, new[] { Pos1, Pos2, Pos3, Pos4, Pos5, Pos6 }, Vel, Mode, null);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Line7(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, YK_Axis Axis6, YK_Axis Axis7, Double Pos1, Double Pos2, Double Pos3, Double Pos4, Double Pos5, Double Pos6, Double Pos7, Double Vel, Posi_Mode Mode)
        {
            return MoveN(new[] { Axis1, Axis2, Axis3, Axis4, Axis5, Axis6, Axis7 }, new[] { Pos1, Pos2, Pos3, Pos4, Pos5, Pos6, Pos7 }, Vel, Mode, null);
        }
        /// <summary>
        /// Eight axes is the most these wrappers take, while MoveN itself works from whatever array
        /// lengths it is given.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Line8(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, YK_Axis Axis6, YK_Axis Axis7, YK_Axis Axis8, Double Pos1, Double Pos2, Double Pos3, Double Pos4, Double Pos5, Double Pos6, Double Pos7, Double Pos8, Double Vel, Posi_Mode Mode)
        {
            return MoveN(new[] { Axis1, Axis2, Axis3, Axis4, Axis5, Axis6, Axis7, Axis8 }, new[] { Pos1, Pos2, Pos3, Pos4, Pos5, Pos6, Pos7, Pos8 }, Vel, Mode, null);
        }
        //*******************************************************************************************
        //N轴同步运动
        //*******************************************************************************************
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Sync2(YK_Axis Axis1, YK_Axis Axis2, Double Pos1, Double Pos2, Double Vel, YKE_SYNC_AXIS_MODE SyncMode, Posi_Mode Mode)
        {
            // Works like Line2 except that SyncMode is passed on, so MoveN takes the synchronous
            // branch. SyncMode comes before Mode in the parameter list.
            return MoveN(new[] { Axis1, Axis2 }, new[] { Pos1, Pos2 }, Vel, Mode, SyncMode);
        }
        /// <summary>
        /// Sync3 to Sync8 differ only in the axis count, and each axis after the first is marked
        /// busy with an empty linked list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Sync3(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, Double Pos1, Double Pos2, Double Pos3, Double Vel, YKE_SYNC_AXIS_MODE SyncMode, Posi_Mode Mode)
        {
            return MoveN(new[] { Axis1, Axis2, Axis3 }, new[] { Pos1, Pos2, Pos3 }, Vel, Mode, SyncMode);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Sync4(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, Double Pos1, Double Pos2, Double Pos3, Double Pos4, Double Vel, YKE_SYNC_AXIS_MODE SyncMode, Posi_Mode Mode)
        {
            return MoveN(new[] { Axis1, Axis2, Axis3, Axis4 }, new[] { Pos1, Pos2, Pos3, Pos4 }, Vel, Mode, SyncMode);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Sync5(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, Double Pos1, Double Pos2, Double Pos3, Double Pos4, Double Pos5, Double Vel, YKE_SYNC_AXIS_MODE SyncMode, Posi_Mode Mode)
        {
            return MoveN(new[] { Axis1, Axis2, Axis3, Axis4, Axis5 }, new[] { Pos1, Pos2, Pos3, Pos4, Pos5 }, Vel, Mode, SyncMode);
        }
        /// <summary>
        /// A failed card call leaves all six axes unmarked, because Started runs only after YKE_OK.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Sync6(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, YK_Axis Axis6, Double Pos1, Double Pos2, Double Pos3, Double Pos4, Double Pos5, Double Pos6, Double Vel, YKE_SYNC_AXIS_MODE SyncMode, Posi_Mode Mode)
        {
            return MoveN(new[] { Axis1, Axis2, Axis3, Axis4, Axis5, Axis6 }, new[] { Pos1, Pos2, Pos3, Pos4, Pos5, Pos6 }, Vel, Mode, SyncMode);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Sync7(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, YK_Axis Axis6, YK_Axis Axis7, Double Pos1, Double Pos2, Double Pos3, Double Pos4, Double Pos5, Double Pos6, Double Pos7, Double Vel, YKE_SYNC_AXIS_MODE SyncMode, Posi_Mode Mode)
        {
            return MoveN(new[] { Axis1, Axis2, Axis3, Axis4, Axis5, Axis6, Axis7 }, new[] { Pos1, Pos2, Pos3, Pos4, Pos5, Pos6, Pos7 }, Vel, Mode, SyncMode);
        }
        /// <summary>
        /// Takes eight pairs of axis and position, then velocity, sync mode and positioning mode.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Sync8(YK_Axis Axis1, YK_Axis Axis2, YK_Axis Axis3, YK_Axis Axis4, YK_Axis Axis5, YK_Axis Axis6, YK_Axis Axis7, YK_Axis Axis8, Double Pos1, Double Pos2, Double Pos3, Double Pos4, Double Pos5, Double Pos6, Double Pos7, Double Pos8, Double Vel, YKE_SYNC_AXIS_MODE SyncMode, Posi_Mode Mode)
        {
            return MoveN(new[] { Axis1, Axis2, Axis3, Axis4, Axis5, Axis6, Axis7, Axis8 }, new[] { Pos1, Pos2, Pos3, Pos4, Pos5, Pos6, Pos7, Pos8 }, Vel, Mode, SyncMode);
        }
    }
}

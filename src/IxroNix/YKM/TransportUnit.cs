/*
 * Drives one axis through a numbered list of points for a transfer station. Indexes below UpCount
 * are upstream points, index UpCount is a wait point when IsWait is set, and higher indexes are
 * downstream points. DotMove takes a point index and sends the axis there through
 * YK_Controler.DotMove. On upstream moves and moves that pass the wait point, it clears Flag and
 * marks one entry, so a later downstream request can test which step came before. A downstream
 * handoff ends with UnitObj.NewUnit.
 */
using System;
using IxroNix.Data.Mem;

namespace IxroNix.YKM
{
    public class TransportUnit
    {
        public readonly UnitObject UnitObj;
        public readonly YK_Axis Axis;
        /// <summary>
        /// Length is UpCount + DownCount, plus one slot when IsWait is set; e.g. UpCount 2,
        /// DownCount 3 and IsWait true give 6 entries.
        /// </summary>
        public readonly bool[] Flag;
        public readonly int UpCount;
        public readonly int DownCount;
        public readonly bool IsWait;
        public readonly TransportUnit UpUnit;
        public readonly TransportUnit DownUnit;

        public TransportUnit(UnitObject UnitObj, YK_Axis Axis, int UpCount, int DownCount, bool IsWait, TransportUnit UpUnit, TransportUnit DownUnit)
        {
            this.UnitObj = UnitObj;
            this.Axis = Axis;
            this.UpCount = UpCount;
            this.DownCount = DownCount;
            this.IsWait = IsWait;
            if (IsWait)
                Flag = new bool[UpCount + DownCount + 1];
            else
                Flag = new bool[UpCount + DownCount];
            this.UpUnit = UpUnit;
            this.DownUnit = DownUnit;
        }

        public void DotMove(bool En, int Index)
        {
            // Nothing happens when En is false. Upstream and downstream moves also do nothing when
            // the matching neighbour unit is null.
            if (En)
            {
                #region 从上至下运输
                if (Index < UpCount) //上游
                {
                    if (UpUnit != null)
                    {
                        Array.Clear(Flag, 0, Flag.Length);
                        Flag[Index] = true;
                        YK_Controler.DotMove(Axis, Index);
                    }
                }
                else
                {
                    // At the wait point the axis moves, but Flag is left as it is.
                    if (IsWait && Index == UpCount) //流传
                        YK_Controler.DotMove(Axis, Index);
                    else
                    {
                        // Reached only without a wait point, at Index == UpCount and with
                        // DownCount > 0. The axis goes to point Index - 1 and a new unit is
                        // started at once, without touching Flag.
                        if (!IsWait && Index == UpCount && Index < UpCount + DownCount) //直接下游
                        {
                            if (DownUnit != null)
                            {
                                YK_Controler.DotMove(Axis, Index - 1);
                                UnitObj.NewUnit();
                            }
                        }
                        else
                        {
                            // With a wait point, downstream index i tests Flag[i - UpCount - 1]
                            // first. E.g. UpCount 2 and Index 4 test Flag[1]: if it is set, the
                            // axis moves to point 3 and Flag[1] stays marked; otherwise a set
                            // Flag[2] is cleared and a new unit is started. Without a wait point,
                            // indexes above UpCount do nothing.
                            if (IsWait && Index > UpCount)
                            {
                                if (Flag[Index - UpCount - 1]) //流传下游
                                {
                                    if (DownUnit != null)
                                    {
                                        Array.Clear(Flag, 0, Flag.Length);
                                        Flag[Index - UpCount - 1] = true;
                                        YK_Controler.DotMove(Axis, Index - 1);
                                    }
                                }
                                else if (Flag[Index - UpCount]) //下游实现
                                {
                                    Flag[Index - UpCount] = false;
                                    UnitObj.NewUnit();
                                }
                            }
                        }
                    }
                }
                #endregion
            }
        }
    }
}

/*
 * Descriptors for UV lamps and dispensing valves. Each holds a Y address and a pointer to a
 * Life_Base record, adds itself to its class's static Unit list when constructed, and reads its
 * output state from the PLC's Y image. Constructing the same unit twice registers it twice.
 */
using System.Collections.Generic;
using IxroNix.Data.Main.BaseStructure;

namespace IxroNix.Data
{
    public enum enValve { 气阀, 其他 }

    //*******************************************************************************************************
    //UV 灯：输出 Y 地址与寿命记录（亮灯毫秒），创建即登记到 Unit
    //*******************************************************************************************************
    public unsafe class UvBase
    {
        public static readonly List<UvBase> Unit = new List<UvBase>();
        public readonly double Addr;
        /// <summary>
        /// Only the pointer is kept, so the caller's record must outlive this object.
        /// </summary>
        public readonly Life_Base* Life;
        public double _s;

        public UvBase(double Addr, Life_Base* Life)
        {
            this.Addr = Addr;
            this.Life = Life;
            Unit.Add(this);
        }

        public bool Out
        {
            get { return PLC.Y[Addr]; }
        }
    }

    //*******************************************************************************************************
    //点胶阀：输出 Y 地址、类型与寿命记录（动作次数），创建即登记到 Unit
    //*******************************************************************************************************
    public unsafe class ValveBase
    {
        public static readonly List<ValveBase> Unit = new List<ValveBase>();
        public readonly double Addr;
        public readonly enValve Type;
        /// <summary>
        /// As with UvBase, only the pointer to the caller's record is kept.
        /// </summary>
        public readonly Life_Base* Life;

        public ValveBase(double Addr, enValve Type, Life_Base* Life)
        {
            this.Addr = Addr;
            this.Type = Type;
            this.Life = Life;
            Unit.Add(this);
        }

        public bool Out
        {
            get { return PLC.Y[Addr]; }
        }
    }
}

/*
 * Scan-driven helpers built on the soft PLC's shared clock PLC.SysTimer and its X/Y image: an
 * on-delay timer, a cylinder watchdog that compares its valve output with two end-position inputs,
 * and a unit counter. The timer and the watchdog change state only when they are called, so their
 * outputs reflect the last call.
 */
namespace IxroNix.Data.Mem
{
    //*******************************************************************************************************
    //接通延时定时器：EN 持续 Preset（OnDelay/DELAY 为 ms，Ms100 为 100ms）后 Out 为真，EN 断开即复位
    //*******************************************************************************************************
    public class Time
    {
        long start = -1;

        public bool Out { get; private set; }

        public void Tim(bool EN, uint Preset, PLC.Tim_Type Type = PLC.Tim_Type.OnDelay, PLC.Dir Dir = PLC.Dir.Up)
        {
            if (!EN)
            {
                start = -1;
                Out = false;
                return;
            }
            long now = PLC.SysTimer.ElapsedMilliseconds;
            // The first enabled call starts the count, and Out turns true once enough ms have
            // passed. With Ms100 and Preset 5 it needs 500 ms, and Preset 0 makes Out true at
            // once.
            if (start < 0) start = now;
            Out = now - start >= Preset * (Type == PLC.Tim_Type.Ms100 ? 100L : 1L);
        }
    }

    //*******************************************************************************************************
    //气缸：Valve 为输出 Y，On/Off 为到位输入 X；输出变化后 AlarmTime(ms) 内对应到位信号未到则 ALM
    //*******************************************************************************************************
    public class Cylinder
    {
        public readonly double ValveAddr;
        public readonly double OnAddr;
        public readonly double OffAddr;
        public readonly uint AlarmTime;
        bool lastValve;
        long changed;

        public Cylinder(double ValveAddr, double OnAddr, double OffAddr, uint AlarmTime = 3000)
        {
            this.ValveAddr = ValveAddr;
            this.OnAddr = OnAddr;
            this.OffAddr = OffAddr;
            this.AlarmTime = AlarmTime;
        }

        public bool Valve
        {
            get { return PLC.Y[ValveAddr]; }
            set { PLC.Y[ValveAddr] = value; }
        }

        public bool On
        {
            get { return PLC.X[OnAddr]; }
        }

        public bool Off
        {
            get { return PLC.X[OffAddr]; }
        }

        public bool ALM
        {
            get
            {
                long now = PLC.SysTimer.ElapsedMilliseconds;
                // A valve change is noticed only when ALM is read, so timing starts at the first
                // read after the valve switches. With AlarmTime 3000 and the valve set at 10000
                // ms, ALM is true from 13001 ms if On is still off.
                if (Valve != lastValve)
                {
                    lastValve = Valve;
                    changed = now;
                }
                // With the valve on only On is checked, and with it off only Off is checked.
                return (Valve ? !On : !Off) && now - changed > AlarmTime;
            }
        }
    }

    //生产单元：NewUnit 开始一个新单元
    public class UnitObject
    {
        public ulong Count;

        public void NewUnit()
        {
            // Count is a ulong and only ever goes up.
            Count++;
        }
    }
}

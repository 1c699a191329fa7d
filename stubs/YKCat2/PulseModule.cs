// Simulated in-memory stand-in for the YK motion card's vendor API (YKCat2), not the real driver.
using System;

namespace YKCat2
{
    /// <summary>
    /// A 4-axis pulse module on the bus (SimCard.AddPulseModule), run by Card.Advance under Gate.
    /// Outputs, PDO entries per axis from outIndex + axis * 6: 0 control bits, 2 and 3 acc/dec
    /// times (not simulated), 4 run velocity (pulses/s), 5 run position (pulses); 32-bit entries
    /// are two words, low word first. Control bits: 0 direction (set = negative), 1 relative,
    /// 2 velocity mode, 3 counter to 0 while stopped, and on the rising edge 4 start, 5 stop,
    /// 6 home. Inputs, one 24-word image at inIndex: an input word per axis, an error word per
    /// axis (always 0), then position and speed per axis (two words each). Input bits: 0 moving
    /// positive, 1-2 pulse status (3 pulsing, 2 end-point delay, 0 stopped), 3 homing, 4 position
    /// mode, 5 velocity mode, 6 homed, 7 position move arrived. Parameters by SDO at
    /// (slave, mainIndex, sub): sub 1 end-point delay (ms) after every move, sub 2 + axis * 6 + 2
    /// home speed (pulses/s). Homing runs to the home switch at machine position 0 and sets the
    /// counter to 0 there; it does not start while the home speed is 0.
    /// </summary>
    internal sealed class SimPulseModule
    {
        const int AxisCount = 4;
        const int Stopped = 0, Positioning = 1, Running = 2, Homing = 3, EndDelay = 4;

        readonly uint slave;
        readonly uint mainIndex;
        readonly uint inIndex;
        readonly uint outIndex;
        readonly PulseAxis[] axes = new PulseAxis[AxisCount];
        double last;

        sealed class PulseAxis
        {
            internal int Bits;
            internal double Machine;
            internal double Zero;
            internal int Mode;
            internal double Target;
            internal double Speed;
            internal double DelayEnd;
            internal bool WillArrive;
            internal bool WillHome;
            internal bool Arrived;
            internal bool Homed;
        }

        internal SimPulseModule(uint slave, uint mainIndex, uint inIndex, uint outIndex, double now)
        {
            this.slave = slave;
            this.mainIndex = mainIndex;
            this.inIndex = inIndex;
            this.outIndex = outIndex;
            last = now;
            for (int i = 0; i < AxisCount; i++)
            {
                axes[i] = new PulseAxis();
            }
        }

        uint Entry(Card c, uint index)
        {
            if (!c.Pdo.TryGetValue((slave, index), out ushort[] w) || w.Length == 0)
            {
                return 0;
            }
            return w[0] | (w.Length > 1 ? (uint)w[1] << 16 : 0u);
        }

        uint Parameter(Card c, uint subIndex)
        {
            c.Sdo.TryGetValue((slave, mainIndex, subIndex), out uint value);
            return value;
        }

        void End(Card c, PulseAxis a, bool arrive, bool home)
        {
            a.Mode = EndDelay;
            a.Speed = 0;
            a.DelayEnd = c.Time + Parameter(c, 1);
            a.WillArrive = arrive;
            a.WillHome = home;
        }

        internal void Step(Card c)
        {
            double dt = (c.Time - last) / 1000.0;
            last = c.Time;
            ushort[] image = new ushort[24];
            for (int i = 0; i < AxisCount; i++)
            {
                PulseAxis a = axes[i];
                uint o = outIndex + (uint)i * 6;
                int bits = (int)Entry(c, o);
                int rise = bits & ~a.Bits;
                a.Bits = bits;

                if (a.Mode == Positioning || a.Mode == Running || a.Mode == Homing)
                {
                    double next = a.Machine + a.Speed * dt;
                    if (a.Mode != Running && (a.Speed > 0 ? next >= a.Target : next <= a.Target))
                    {
                        a.Machine = a.Target;
                        if (a.Mode == Homing)
                        {
                            a.Zero = a.Machine;
                        }
                        End(c, a, a.Mode == Positioning, a.Mode == Homing);
                    }
                    else
                    {
                        a.Machine = next;
                    }
                }
                if (a.Mode == EndDelay && c.Time >= a.DelayEnd)
                {
                    a.Mode = Stopped;
                    a.Arrived = a.WillArrive;
                    a.Homed |= a.WillHome;
                }
                if ((rise & 0x20) != 0 && a.Mode != Stopped && a.Mode != EndDelay)
                {
                    End(c, a, false, false);
                }
                if ((rise & 0x10) != 0 && a.Mode == Stopped && Entry(c, o + 4) > 0)
                {
                    double v = Entry(c, o + 4);
                    a.Arrived = false;
                    if ((bits & 0x04) != 0)
                    {
                        a.Mode = Running;
                        a.Speed = (bits & 0x01) != 0 ? -v : v;
                    }
                    else
                    {
                        int p = (int)Entry(c, o + 5);
                        a.Target = (bits & 0x02) != 0 ? a.Machine + p : a.Zero + p;
                        a.Mode = Positioning;
                        a.Speed = a.Target >= a.Machine ? v : -v;
                    }
                }
                double home = Parameter(c, (uint)(2 + i * 6 + 2));
                if ((rise & 0x40) != 0 && a.Mode == Stopped && home > 0)
                {
                    a.Homed = false;
                    a.Arrived = false;
                    a.Mode = Homing;
                    a.Target = 0;
                    a.Speed = a.Machine > 0 ? -home : home;
                }
                if ((bits & 0x08) != 0 && a.Mode == Stopped)
                {
                    a.Zero = a.Machine;
                }

                bool moving = a.Mode == Positioning || a.Mode == Running || a.Mode == Homing;
                int status = moving ? 3 : a.Mode == EndDelay ? 2 : 0;
                image[i] = (ushort)((moving && a.Speed > 0 ? 1 : 0) | status << 1 | (a.Mode == Homing ? 1 << 3 : 0)
                    | ((bits & 0x04) == 0 ? 1 << 4 : 1 << 5) | (a.Homed ? 1 << 6 : 0) | (a.Arrived ? 1 << 7 : 0));
                int count = (int)Math.Round(a.Machine - a.Zero);
                int speed = moving ? (int)Math.Round(a.Speed) : 0;
                image[8 + i * 4] = (ushort)count;
                image[9 + i * 4] = (ushort)(count >> 16);
                image[10 + i * 4] = (ushort)speed;
                image[11 + i * 4] = (ushort)(speed >> 16);
            }
            c.Pdo[(slave, inIndex)] = image;
        }
    }
}

// Simulated in-memory stand-in for the YK motion card's vendor API (YKCat2), not the real driver.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace YKCat2
{
    /// <summary>
    /// State of the one simulated card. Used only under SimCard.Gate. Time comes from a
    /// Stopwatch; Advance brings groups, timed outputs and axes up to the present.
    /// </summary>
    internal sealed class Card
    {
        internal const uint IoBytes = 512;
        internal const uint PciChannels = 16;
        internal const int GroupCapacity = 1024;
        internal const int CompareCapacity = 256;
        internal static readonly IntPtr Name = Marshal.StringToHGlobalAnsi("simulated card");

        internal readonly Stopwatch Clock = Stopwatch.StartNew();
        internal double Time;
        internal readonly SimAxis[] Axes;
        internal readonly uint PciCards;
        internal readonly byte[] Inputs = new byte[IoBytes];
        internal readonly byte[] Outputs = new byte[IoBytes];
        internal readonly byte[] Hold = new byte[IoBytes];
        internal readonly List<TimedOut> Timed = new List<TimedOut>();
        internal readonly Dictionary<uint, SimGroup> Groups = new Dictionary<uint, SimGroup>();
        internal readonly Dictionary<(uint, uint), SimChannel> Channels = new Dictionary<(uint, uint), SimChannel>();
        internal readonly Dictionary<(uint, uint, uint), uint> Sdo = new Dictionary<(uint, uint, uint), uint>();
        internal readonly Dictionary<uint, uint> SdoHandles = new Dictionary<uint, uint>();
        internal readonly Dictionary<(uint, uint), ushort[]> Pdo = new Dictionary<(uint, uint), ushort[]>();
        internal readonly List<SimPulseModule> PulseModules = new List<SimPulseModule>();
        internal uint NextSdoHandle = 1;
        internal uint LastLink;
        internal YKS_HardEmgProfile Emg;
        internal bool Emergency;
        internal YKE_BUS_STATUS Bus = YKE_BUS_STATUS.YKE_BUS_RUN;
        internal bool SdoNeverValid;

        internal Card(uint axisCount, uint pciCards)
        {
            Axes = new SimAxis[axisCount];
            for (int i = 0; i < Axes.Length; i++)
            {
                Axes[i] = new SimAxis();
            }
            PciCards = pciCards;
        }

        internal SimAxis Axis(uint axis)
        {
            return axis < Axes.Length ? Axes[axis] : null;
        }

        internal SimGroup Group(uint group)
        {
            if (!Groups.TryGetValue(group, out SimGroup g))
            {
                g = new SimGroup();
                Groups[group] = g;
            }
            return g;
        }

        internal SimChannel Channel(uint pci, uint channel)
        {
            if (pci >= PciCards || channel >= PciChannels)
            {
                return null;
            }
            if (!Channels.TryGetValue((pci, channel), out SimChannel s))
            {
                s = new SimChannel();
                Channels[(pci, channel)] = s;
            }
            return s;
        }

        internal static bool GetBit(byte[] image, uint ch, uint bit)
        {
            return ((image[ch] >> (int)bit) & 1) != 0;
        }

        internal static void SetBit(byte[] image, uint ch, uint bit, bool on)
        {
            if (on)
            {
                image[ch] |= (byte)(1 << (int)bit);
            }
            else
            {
                image[ch] &= (byte)~(1 << (int)bit);
            }
        }

        /// <summary>
        /// Queues an output write at card time due (ms). value -1 inverts the bit.
        /// </summary>
        internal void Schedule(double due, uint ch, uint bit, int value)
        {
            int i = Timed.Count;
            while (i > 0 && Timed[i - 1].Due > due)
            {
                i--;
            }
            Timed.Insert(i, new TimedOut { Due = due, Ch = ch, Bit = bit, Value = value });
        }

        internal void Advance()
        {
            Time = Clock.Elapsed.TotalMilliseconds;
            foreach (SimGroup g in Groups.Values)
            {
                RunGroup(g);
            }
            while (Timed.Count > 0 && Timed[0].Due <= Time)
            {
                TimedOut t = Timed[0];
                Timed.RemoveAt(0);
                SetBit(Outputs, t.Ch, t.Bit, t.Value < 0 ? !GetBit(Outputs, t.Ch, t.Bit) : t.Value != 0);
            }
            foreach (SimAxis a in Axes)
            {
                if (a.Status.active == 4)
                {
                    a.Position = a.Start + a.Velocity * (Time - a.T0) / 1000.0;
                }
                else if (a.Status.active != 0)
                {
                    double f = a.Duration > 0 ? Math.Min(1.0, (Time - a.T0) / a.Duration) : 1.0;
                    a.Position = a.Start + (a.Target - a.Start) * f;
                }
            }
            CheckLimits();
            foreach (SimAxis a in Axes)
            {
                if (a.Status.active != 0 && a.Status.active != 4 && Time - a.T0 >= a.Duration)
                {
                    if (a.Status.active == 2)
                    {
                        a.Status.home_done = 1;
                    }
                    a.Position = a.Target;
                    a.Status.active = 0;
                    a.Link = 0;
                }
                RunApi(a);
            }
            foreach (SimPulseModule m in PulseModules)
            {
                m.Step(this);
            }
        }

        /// <summary>
        /// Runs a loaded api buffer: once the axis is idle the next stroke starts, alternating
        /// between ApiA and ApiB; the buffer ends when empty or when the axis cannot move.
        /// </summary>
        internal void RunApi(SimAxis a)
        {
            if (a.ApiRunning == 0 || a.Status.active != 0)
            {
                return;
            }
            if (a.ApiCount == 0 || CanMove(a) != YKE_RESULT_CODE.YKE_OK)
            {
                a.ApiRunning = 0;
                return;
            }
            double target = a.ApiToB ? a.ApiB : a.ApiA;
            a.ApiToB = !a.ApiToB;
            a.ApiCount--;
            Begin(a, 1, target, Math.Abs(target - a.Position) / Speed(a, a.ApiVelocity) * 1000.0, 0.0, 0);
            CheckLimits();
        }

        /// <summary>
        /// Runs a started group's queue up to the present: a delay waits its time, a digital
        /// output item is written when reached.
        /// </summary>
        void RunGroup(SimGroup g)
        {
            if (!g.Started || g.Paused)
            {
                return;
            }
            while (g.Queue.Count > 0)
            {
                GroupItem item = g.Queue.Peek();
                g.RunningMark = item.Mark;
                if (item.IsDelay)
                {
                    if (Time - g.HeadStart < item.DelayMs)
                    {
                        return;
                    }
                    g.HeadStart += Math.Max(0.0, item.DelayMs);
                }
                else
                {
                    Output(item.Do, g.HeadStart);
                }
                g.Queue.Dequeue();
            }
            g.Started = false;
            g.Done = 1;
        }

        void Output(YKS_GroupDoConfig d, double at)
        {
            int v = d.value != YKE_BOOL.YKE_BOOL_FALSE ? 1 : 0;
            Schedule(at, d.byte_index, d.bit_offset, v);
            if (d.out_mode == YKE_GROUP_DO_MODE.YKE_GROUP_DO_PULSE && d.single_time_dist > 0)
            {
                Schedule(at + d.single_time_dist, d.byte_index, d.bit_offset, 1 - v);
            }
            if (d.out_mode == YKE_GROUP_DO_MODE.YKE_GROUP_DO_ALTERNATE)
            {
                for (uint i = 0; i < d.number; i++)
                {
                    double t = at + i * (d.time_dist_on + d.time_dist_off);
                    if (i > 0)
                    {
                        Schedule(t, d.byte_index, d.bit_offset, v);
                    }
                    Schedule(t + d.time_dist_on, d.byte_index, d.bit_offset, 1 - v);
                }
            }
        }

        /// <summary>
        /// Stops moving axes that run into a limit switch in their direction or (except homing)
        /// into an enabled soft limit, which they do not pass.
        /// </summary>
        internal void CheckLimits()
        {
            foreach (SimAxis a in Axes)
            {
                if (a.Status.active == 0)
                {
                    continue;
                }
                int dir = Math.Sign(a.Status.active == 4 ? a.Velocity : a.Target - a.Start);
                bool blocked = (dir > 0 && a.Status.limit_switch_pos != 0) || (dir < 0 && a.Status.limit_switch_neg != 0);
                if (a.SoftEnable && a.Status.active != 2)
                {
                    if (dir > 0 && a.Position >= a.SoftPos)
                    {
                        blocked = true;
                        a.Position = a.Start < a.SoftPos ? a.SoftPos : a.Start;
                    }
                    if (dir < 0 && a.Position <= a.SoftNeg)
                    {
                        blocked = true;
                        a.Position = a.Start > a.SoftNeg ? a.SoftNeg : a.Start;
                    }
                }
                if (blocked)
                {
                    Stop(a);
                }
            }
        }

        /// <summary>
        /// Stops at the current position, with every axis of the same multi-axis move. A homing
        /// that is cut short reports home_error; a running api buffer ends.
        /// </summary>
        internal void Stop(SimAxis a)
        {
            if (a.Status.active == 0)
            {
                return;
            }
            a.ApiRunning = 0;
            uint link = a.Link;
            if (a.Status.active == 2)
            {
                a.Status.home_error = 1;
            }
            a.Status.active = 0;
            a.Target = a.Position;
            a.Link = 0;
            if (link != 0)
            {
                foreach (SimAxis b in Axes)
                {
                    if (b.Link == link)
                    {
                        Stop(b);
                    }
                }
            }
        }

        internal YKE_RESULT_CODE CanMove(SimAxis a)
        {
            if (Emergency)
            {
                return YKE_RESULT_CODE.YKE_ERR_EMERGENCY;
            }
            if (a.Status.power_on == 0)
            {
                return YKE_RESULT_CODE.YKE_ERR_AXIS_NOT_POWERED;
            }
            if (a.Status.drv_error_id != 0)
            {
                return YKE_RESULT_CODE.YKE_ERR_AXIS_ALARM;
            }
            return YKE_RESULT_CODE.YKE_OK;
        }

        internal static double Speed(SimAxis a, double velocity)
        {
            return a.Profile.max_velocity > 0 ? Math.Min(velocity, a.Profile.max_velocity) : velocity;
        }

        /// <summary>
        /// Starts a move to target that takes durationMs (position kinds) or runs at velocity
        /// units/s (active 4). Call Stop on the axes first and CheckLimits after.
        /// </summary>
        internal void Begin(SimAxis a, uint active, double target, double durationMs, double velocity, uint link)
        {
            if (active == 2)
            {
                a.Status.home_done = 0;
                a.Status.home_error = 0;
            }
            a.Status.active = active;
            a.Start = a.Position;
            a.Target = active == 4 ? a.Position : target;
            a.T0 = Time;
            a.Duration = durationMs;
            a.Velocity = active == 4 ? velocity : durationMs > 0 ? (target - a.Start) / durationMs * 1000.0 : 0.0;
            a.Link = link;
        }
    }

    internal sealed class SimAxis
    {
        internal YKS_AxisStatusBase Status;
        internal YKS_AxisConfigBase Config;
        internal YKS_AxisHomeConfig Home;
        internal YKS_AxisProfileBase Profile;
        internal double Position;
        internal double Start;
        internal double Target;
        internal double Velocity;
        internal double T0;
        internal double Duration;
        internal uint Link;
        internal bool SoftEnable;
        internal double SoftPos;
        internal double SoftNeg;
        internal uint ApiRunning;
        internal uint ApiCount;
        internal double ApiA;
        internal double ApiB;
        internal double ApiVelocity;
        internal bool ApiToB;
    }

    internal sealed class SimGroup
    {
        internal readonly Queue<GroupItem> Queue = new Queue<GroupItem>();
        internal int Capacity = Card.GroupCapacity;
        internal bool Started;
        internal bool Paused;
        internal double HeadStart;
        internal double PausedAt;
        internal uint RunningMark;
        internal uint Done;
    }

    internal struct GroupItem
    {
        internal bool IsDelay;
        internal double DelayMs;
        internal YKS_GroupDoConfig Do;
        internal uint Mark;
    }

    internal struct TimedOut
    {
        internal double Due;
        internal uint Ch;
        internal uint Bit;
        internal int Value;
    }

    internal sealed class SimChannel
    {
        internal YKS_EncoderConfig Encoder;
        internal YKS_CompareConfig Compare;
        internal YKS_CaptureConfig Capture;
        internal YKS_PwmConfig Pwm;
        internal bool EncoderOn;
        internal bool CompareOn;
        internal bool CaptureOn;
        internal bool PwmOn;
        internal int Count;
        internal readonly Queue<YKS_CompareItemData> CompareItems = new Queue<YKS_CompareItemData>();
        internal bool Captured;
        internal int CaptureValue;
    }
}

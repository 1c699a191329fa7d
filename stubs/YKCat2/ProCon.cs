// Simulated in-memory stand-in for the YK motion card's vendor API (YKCat2), not the real driver.
using System;

namespace YKCat2
{
    /// <summary>
    /// Card functions. Only card 0 exists; any other card number, axis, channel or bit out of
    /// range gives YKE_ERR_INVALID_PARAM. Every call runs under one lock and first brings the
    /// simulated card up to the present.
    /// </summary>
    public static unsafe class ProCon
    {
        const YKE_RESULT_CODE OK = YKE_RESULT_CODE.YKE_OK;
        const YKE_RESULT_CODE Invalid = YKE_RESULT_CODE.YKE_ERR_INVALID_PARAM;

        //------------------------------------------------------------------ system
        public static YKE_RESULT_CODE YKM_GetSysProfile(uint card, ref YKS_SysProfile profile)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                if (c == null)
                {
                    return Invalid;
                }
                profile.config_name = (sbyte*)Card.Name;
                profile.config_axis_num = (uint)c.Axes.Length;
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_GetCardNumPCI(uint card, ref uint count)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                if (c == null)
                {
                    return Invalid;
                }
                count = c.PciCards;
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_ReadBusStatus(uint card, YKE_NODE node, ref YKS_BusStatus status)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                if (c == null)
                {
                    return Invalid;
                }
                status.bus_status = c.Bus;
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_SysWarmReset(uint card, YKE_NODE node)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                if (c == null)
                {
                    return Invalid;
                }
                c.Bus = YKE_BUS_STATUS.YKE_BUS_RUN;
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_SetHardEmgProfile(uint card, uint index, YKS_HardEmgProfile profile)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                if (c == null)
                {
                    return Invalid;
                }
                c.Emg = profile;
                return OK;
            }
        }

        /// <summary>
        /// Returns the stored profile; emg_stop_input0.value is 1 while the emergency is tripped.
        /// </summary>
        public static YKE_RESULT_CODE YKM_GetHardEmgProfile(uint card, uint index, ref YKS_HardEmgProfile profile)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                if (c == null)
                {
                    return Invalid;
                }
                profile = c.Emg;
                profile.emg_stop_input0.value = c.Emergency ? YKE_BOOL.YKE_BOOL_TRUE : YKE_BOOL.YKE_BOOL_FALSE;
                return OK;
            }
        }

        //------------------------------------------------------------------ digital IO
        public static YKE_RESULT_CODE YKM_ReadDigitalInputBit(uint card, uint ch, uint bit, ref YKE_BOOL value)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                if (c == null || ch >= Card.IoBytes || bit > 7)
                {
                    return Invalid;
                }
                value = Card.GetBit(c.Inputs, ch, bit) ? YKE_BOOL.YKE_BOOL_TRUE : YKE_BOOL.YKE_BOOL_FALSE;
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_ReadDigitalInputByte(uint card, uint ch, ref byte value)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                if (c == null || ch >= Card.IoBytes)
                {
                    return Invalid;
                }
                value = c.Inputs[ch];
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_ReadDigitalOutputBit(uint card, uint ch, uint bit, ref YKE_BOOL value)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                if (c == null || ch >= Card.IoBytes || bit > 7)
                {
                    return Invalid;
                }
                value = Card.GetBit(c.Outputs, ch, bit) || Card.GetBit(c.Hold, ch, bit) ? YKE_BOOL.YKE_BOOL_TRUE : YKE_BOOL.YKE_BOOL_FALSE;
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_WriteDigitalOutputBit(uint card, uint ch, uint bit, YKE_BOOL value)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                if (c == null || ch >= Card.IoBytes || bit > 7)
                {
                    return Invalid;
                }
                Card.SetBit(c.Outputs, ch, bit, value != YKE_BOOL.YKE_BOOL_FALSE);
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_WriteDigitalOutputByte(uint card, uint ch, byte value)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                if (c == null || ch >= Card.IoBytes)
                {
                    return Invalid;
                }
                c.Outputs[ch] = value;
                return OK;
            }
        }

        /// <summary>
        /// Holds the output bit on: while held it reads on whatever is written to it.
        /// </summary>
        public static YKE_RESULT_CODE YKM_SetDigitalOutputHold(uint card, uint ch, uint bit, YKE_BOOL hold)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                if (c == null || ch >= Card.IoBytes || bit > 7)
                {
                    return Invalid;
                }
                Card.SetBit(c.Hold, ch, bit, hold != YKE_BOOL.YKE_BOOL_FALSE);
                return OK;
            }
        }

        /// <summary>
        /// Inverts the output bit timeMs from now.
        /// </summary>
        public static YKE_RESULT_CODE YKM_ReverseDigitalOutputBit(uint card, uint ch, uint bit, double timeMs)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                if (c == null || ch >= Card.IoBytes || bit > 7 || double.IsNaN(timeMs))
                {
                    return Invalid;
                }
                c.Schedule(c.Time + Math.Max(0.0, timeMs), ch, bit, -1);
                return OK;
            }
        }

        //------------------------------------------------------------------ axis setup and status
        public static YKE_RESULT_CODE YKM_SetAxisConfigBase(uint card, uint axis, YKS_AxisConfigBase config)
        {
            lock (SimCard.Gate)
            {
                SimAxis a = SimCard.Enter(card)?.Axis(axis);
                if (a == null)
                {
                    return Invalid;
                }
                a.Config = config;
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_GetAxisConfigBase(uint card, uint axis, ref YKS_AxisConfigBase config)
        {
            lock (SimCard.Gate)
            {
                SimAxis a = SimCard.Enter(card)?.Axis(axis);
                if (a == null)
                {
                    return Invalid;
                }
                config = a.Config;
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_SetAxisHomeConfig(uint card, uint axis, YKS_AxisHomeConfig config)
        {
            lock (SimCard.Gate)
            {
                SimAxis a = SimCard.Enter(card)?.Axis(axis);
                if (a == null)
                {
                    return Invalid;
                }
                a.Home = config;
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_GetAxisHomeConfig(uint card, uint axis, ref YKS_AxisHomeConfig config)
        {
            lock (SimCard.Gate)
            {
                SimAxis a = SimCard.Enter(card)?.Axis(axis);
                if (a == null)
                {
                    return Invalid;
                }
                config = a.Home;
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_SetAxisProfileBase(uint card, uint axis, YKS_AxisProfileBase profile)
        {
            lock (SimCard.Gate)
            {
                SimAxis a = SimCard.Enter(card)?.Axis(axis);
                if (a == null)
                {
                    return Invalid;
                }
                a.Profile = profile;
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_GetAxisProfileBase(uint card, uint axis, ref YKS_AxisProfileBase profile)
        {
            lock (SimCard.Gate)
            {
                SimAxis a = SimCard.Enter(card)?.Axis(axis);
                if (a == null)
                {
                    return Invalid;
                }
                profile = a.Profile;
                return OK;
            }
        }

        /// <summary>
        /// While enabled, limit_soft_pos is 1 at actual >= positive and limit_soft_neg at
        /// actual <= negative, and moves other than homing stop there.
        /// </summary>
        public static YKE_RESULT_CODE YKM_SetAxisSoftLimit(uint card, uint axis, YKE_BOOL enable, double positive, double negative)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                SimAxis a = c?.Axis(axis);
                if (a == null)
                {
                    return Invalid;
                }
                a.SoftEnable = enable != YKE_BOOL.YKE_BOOL_FALSE;
                a.SoftPos = positive;
                a.SoftNeg = negative;
                c.CheckLimits();
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_ReadAxisStatusBase(uint card, uint axis, ref YKS_AxisStatusBase status)
        {
            lock (SimCard.Gate)
            {
                SimAxis a = SimCard.Enter(card)?.Axis(axis);
                if (a == null)
                {
                    return Invalid;
                }
                status = a.Status;
                status.limit_soft_pos = a.SoftEnable && a.Position >= a.SoftPos ? 1u : 0u;
                status.limit_soft_neg = a.SoftEnable && a.Position <= a.SoftNeg ? 1u : 0u;
                return OK;
            }
        }

        /// <summary>
        /// Actual and command position are the same in the simulation, so position_lag is 0.
        /// </summary>
        public static YKE_RESULT_CODE YKM_ReadAxisStatusPosition(uint card, uint axis, ref YKS_AxisStatusPosition status)
        {
            lock (SimCard.Gate)
            {
                SimAxis a = SimCard.Enter(card)?.Axis(axis);
                if (a == null)
                {
                    return Invalid;
                }
                status.actual_position = a.Position;
                status.command_position = a.Position;
                status.target_position = a.Status.active == 4 ? a.Position : a.Target;
                status.position_lag = 0.0;
                status.actual_velocity = a.Status.active != 0 ? a.Velocity : 0.0;
                status.command_velocity = status.actual_velocity;
                return OK;
            }
        }

        /// <summary>
        /// No axis follows another in the simulation, so both flags are 0.
        /// </summary>
        public static YKE_RESULT_CODE YKM_ReadAxisStatusFollow(uint card, uint axis, ref YKS_AxisStatusFollow status)
        {
            lock (SimCard.Gate)
            {
                SimAxis a = SimCard.Enter(card)?.Axis(axis);
                if (a == null)
                {
                    return Invalid;
                }
                status = default;
                return OK;
            }
        }

        //------------------------------------------------------------------ axis power and alarms
        public static YKE_RESULT_CODE YKM_PowerOn(uint card, uint axis)
        {
            lock (SimCard.Gate)
            {
                SimAxis a = SimCard.Enter(card)?.Axis(axis);
                if (a == null)
                {
                    return Invalid;
                }
                a.Status.power_on = 1;
                return OK;
            }
        }

        /// <summary>
        /// Stops the axis and clears home_done.
        /// </summary>
        public static YKE_RESULT_CODE YKM_PowerOff(uint card, uint axis)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                SimAxis a = c?.Axis(axis);
                if (a == null)
                {
                    return Invalid;
                }
                c.Stop(a);
                a.Status.power_on = 0;
                a.Status.home_done = 0;
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_ClearDrvWarn(uint card, uint axis)
        {
            lock (SimCard.Gate)
            {
                SimAxis a = SimCard.Enter(card)?.Axis(axis);
                if (a == null)
                {
                    return Invalid;
                }
                a.Status.drv_error_id = 0;
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_ClearAxisWarn(uint card, uint axis)
        {
            lock (SimCard.Gate)
            {
                SimAxis a = SimCard.Enter(card)?.Axis(axis);
                if (a == null)
                {
                    return Invalid;
                }
                a.Status.axis_warn_id = 0;
                a.Status.warnning = 0;
                return OK;
            }
        }

        //------------------------------------------------------------------ motion
        /// <summary>
        /// Stops at the current position whatever the mode, with the other axes of a multi-axis
        /// move.
        /// </summary>
        public static YKE_RESULT_CODE YKM_StopAxis(uint card, uint axis, YKE_STOP_DEC mode)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                SimAxis a = c?.Axis(axis);
                if (a == null)
                {
                    return Invalid;
                }
                c.Stop(a);
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_MoveAbsolute(uint card, uint axis, double position, double velocity)
        {
            lock (SimCard.Gate)
            {
                return MoveOne(card, axis, position, false, velocity);
            }
        }

        /// <summary>
        /// Relative to the current target while a position move runs, else to the actual
        /// position.
        /// </summary>
        public static YKE_RESULT_CODE YKM_MoveRelative(uint card, uint axis, double distance, double velocity)
        {
            lock (SimCard.Gate)
            {
                return MoveOne(card, axis, distance, true, velocity);
            }
        }

        /// <summary>
        /// Runs until YKM_StopAxis, a limit switch in its direction or an enabled soft limit.
        /// </summary>
        public static YKE_RESULT_CODE YKM_MoveVelocity(uint card, uint axis, YKE_DIRECTION direction, double velocity)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                SimAxis a = c?.Axis(axis);
                if (a == null || !(velocity > 0) || (direction != YKE_DIRECTION.POSITIVE && direction != YKE_DIRECTION.NEGATIVE))
                {
                    return Invalid;
                }
                YKE_RESULT_CODE r = c.CanMove(a);
                if (r != OK)
                {
                    return r;
                }
                double v = Card.Speed(a, velocity);
                c.Stop(a);
                c.Begin(a, 4, a.Position, 0.0, direction == YKE_DIRECTION.NEGATIVE ? -v : v, 0);
                c.CheckLimits();
                return OK;
            }
        }

        /// <summary>
        /// Moves toward 0 at the home config's vel_high (50 when 0) and ends at 0 with
        /// home_done = 1. A homing cut short sets home_error.
        /// </summary>
        public static YKE_RESULT_CODE YKM_HomeAxis(uint card, uint axis)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                SimAxis a = c?.Axis(axis);
                if (a == null)
                {
                    return Invalid;
                }
                YKE_RESULT_CODE r = c.CanMove(a);
                if (r != OK)
                {
                    return r;
                }
                double v = Card.Speed(a, a.Home.vel_high > 0 ? a.Home.vel_high : 50.0);
                c.Stop(a);
                c.Begin(a, 2, 0.0, Math.Abs(a.Position) / v * 1000.0, 0.0, 0);
                c.CheckLimits();
                return OK;
            }
        }

        /// <summary>
        /// Absolute targets; velocity is the path speed, each axis gets its share so all arrive
        /// together.
        /// </summary>
        public static YKE_RESULT_CODE YKM_MoveLinear(uint card, uint[] axes, double[] positions, double velocity)
        {
            lock (SimCard.Gate)
            {
                return MoveMany(card, axes, positions, velocity, 0x8000);
            }
        }

        /// <summary>
        /// Absolute targets; the axis with the longest way runs at velocity and the others
        /// arrive with it.
        /// </summary>
        public static YKE_RESULT_CODE YKM_MoveSync(uint card, uint[] axes, double[] positions, double velocity, YKE_SYNC_AXIS_MODE mode)
        {
            lock (SimCard.Gate)
            {
                return MoveMany(card, axes, positions, velocity, 0x400);
            }
        }

        static YKE_RESULT_CODE MoveOne(uint card, uint axis, double value, bool relative, double velocity)
        {
            Card c = SimCard.Enter(card);
            SimAxis a = c?.Axis(axis);
            if (a == null || !(velocity > 0) || double.IsNaN(value))
            {
                return Invalid;
            }
            YKE_RESULT_CODE r = c.CanMove(a);
            if (r != OK)
            {
                return r;
            }
            double target = value;
            if (relative)
            {
                target += a.Status.active != 0 && a.Status.active != 4 ? a.Target : a.Position;
            }
            c.Stop(a);
            c.Begin(a, 1, target, Math.Abs(target - a.Position) / Card.Speed(a, velocity) * 1000.0, 0.0, 0);
            c.CheckLimits();
            return OK;
        }

        static YKE_RESULT_CODE MoveMany(uint card, uint[] axes, double[] positions, double velocity, uint active)
        {
            Card c = SimCard.Enter(card);
            if (c == null || axes == null || positions == null || axes.Length == 0 || axes.Length != positions.Length || !(velocity > 0))
            {
                return Invalid;
            }
            SimAxis[] list = new SimAxis[axes.Length];
            for (int i = 0; i < axes.Length; i++)
            {
                list[i] = c.Axis(axes[i]);
                if (list[i] == null || Array.IndexOf(axes, axes[i]) != i || double.IsNaN(positions[i]))
                {
                    return Invalid;
                }
            }
            foreach (SimAxis a in list)
            {
                YKE_RESULT_CODE r = c.CanMove(a);
                if (r != OK)
                {
                    return r;
                }
            }
            foreach (SimAxis a in list)
            {
                c.Stop(a);
            }
            double path = 0.0;
            for (int i = 0; i < list.Length; i++)
            {
                double d = Math.Abs(positions[i] - list[i].Position);
                path = active == 0x400 ? Math.Max(path, d) : path + d * d;
            }
            double ms = (active == 0x400 ? path : Math.Sqrt(path)) / velocity * 1000.0;
            for (int i = 0; i < list.Length; i++)
            {
                if (list[i].Profile.max_velocity > 0)
                {
                    ms = Math.Max(ms, Math.Abs(positions[i] - list[i].Position) / list[i].Profile.max_velocity * 1000.0);
                }
            }
            uint link = ++c.LastLink;
            for (int i = 0; i < list.Length; i++)
            {
                c.Begin(list[i], active, positions[i], ms, 0.0, link);
            }
            c.CheckLimits();
            return OK;
        }

        //------------------------------------------------------------------ groups
        /// <summary>
        /// Sets the group up over existing, distinct axes with a queue of bufferSize items; the
        /// queue is emptied and the group is idle with done = 1. The simulated card has no
        /// kinematic transform, so kin must be false.
        /// </summary>
        public static YKE_RESULT_CODE YKM_SetGroupConfig(uint card, uint group, uint[] axes, uint bufferSize, YKE_BOOL kin)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                if (c == null || axes == null || axes.Length == 0 || bufferSize == 0 || bufferSize > int.MaxValue || kin != YKE_BOOL.YKE_BOOL_FALSE)
                {
                    return Invalid;
                }
                for (int i = 0; i < axes.Length; i++)
                {
                    if (c.Axis(axes[i]) == null || Array.IndexOf(axes, axes[i]) != i)
                    {
                        return Invalid;
                    }
                }
                SimGroup g = c.Group(group);
                g.Queue.Clear();
                g.Capacity = (int)bufferSize;
                g.Started = false;
                g.Paused = false;
                g.RunningMark = 0;
                g.Done = 1;
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_GroupDelay(uint card, uint group, YKS_GroupDelayConfig config)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                if (c == null || double.IsNaN(config.delay_ms))
                {
                    return Invalid;
                }
                return Add(c.Group(group), new GroupItem { IsDelay = true, DelayMs = config.delay_ms, Mark = config.mark });
            }
        }

        /// <summary>
        /// Queues a write of value to the output bit. PULSE inverts it again after
        /// single_time_dist ms; ALTERNATE toggles number times with time_dist_on/off ms.
        /// </summary>
        public static YKE_RESULT_CODE YKM_GroupDigitalOutput(uint card, uint group, YKS_GroupDoConfig config)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                if (c == null || config.byte_index >= Card.IoBytes || config.bit_offset > 7)
                {
                    return Invalid;
                }
                return Add(c.Group(group), new GroupItem { Do = config, Mark = config.mark });
            }
        }

        static YKE_RESULT_CODE Add(SimGroup g, GroupItem item)
        {
            if (g.Queue.Count >= g.Capacity)
            {
                return YKE_RESULT_CODE.YKE_ERR_BUFFER_FULL;
            }
            g.Queue.Enqueue(item);
            g.Done = 0;
            return OK;
        }

        /// <summary>
        /// Starts the queue, or resumes it after YKM_PauseGroup.
        /// </summary>
        public static YKE_RESULT_CODE YKM_StartGroup(uint card, uint group)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                if (c == null)
                {
                    return Invalid;
                }
                SimGroup g = c.Group(group);
                if (g.Paused)
                {
                    g.Paused = false;
                    g.HeadStart += c.Time - g.PausedAt;
                }
                else if (!g.Started)
                {
                    g.Started = true;
                    g.HeadStart = c.Time;
                    g.Done = 0;
                }
                c.Advance();
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_PauseGroup(uint card, uint group)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                if (c == null)
                {
                    return Invalid;
                }
                SimGroup g = c.Group(group);
                if (g.Started && !g.Paused)
                {
                    g.Paused = true;
                    g.PausedAt = c.Time;
                }
                return OK;
            }
        }

        /// <summary>
        /// Clears the queue; the group is then idle with done = 1.
        /// </summary>
        public static YKE_RESULT_CODE YKM_StopGroup(uint card, uint group, YKE_STOP_DEC mode)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                if (c == null)
                {
                    return Invalid;
                }
                SimGroup g = c.Group(group);
                g.Queue.Clear();
                g.Started = false;
                g.Paused = false;
                g.Done = 1;
                return OK;
            }
        }

        /// <summary>
        /// done is 1 once a started queue ran out (or after a stop) until items are added again.
        /// </summary>
        public static YKE_RESULT_CODE YKM_ReadGroupStatusBase(uint card, uint group, ref YKS_GroupStatusBase status)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                if (c == null)
                {
                    return Invalid;
                }
                SimGroup g = c.Group(group);
                status.running = g.Started && !g.Paused ? 1u : 0u;
                status.done = g.Done;
                status.running_mark = g.RunningMark;
                status.buffer_idel = (uint)(g.Capacity - g.Queue.Count);
                return OK;
            }
        }

        //------------------------------------------------------------------ PCI encoders, compare, capture
        public static YKE_RESULT_CODE YKM_SetEncoderConfigPCI(uint card, uint pci, uint channel, YKS_EncoderConfig config)
        {
            lock (SimCard.Gate)
            {
                SimChannel s = SimCard.Enter(card)?.Channel(pci, channel);
                if (s == null)
                {
                    return Invalid;
                }
                s.Encoder = config;
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_StartEncoderPCI(uint card, uint pci, uint channel)
        {
            lock (SimCard.Gate)
            {
                SimChannel s = SimCard.Enter(card)?.Channel(pci, channel);
                if (s == null)
                {
                    return Invalid;
                }
                s.EncoderOn = true;
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_StopEncoderPCI(uint card, uint pci, uint channel)
        {
            lock (SimCard.Gate)
            {
                SimChannel s = SimCard.Enter(card)?.Channel(pci, channel);
                if (s == null)
                {
                    return Invalid;
                }
                s.EncoderOn = false;
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_ReadEncoderValuePCI(uint card, uint pci, uint channel, ref int value)
        {
            lock (SimCard.Gate)
            {
                SimChannel s = SimCard.Enter(card)?.Channel(pci, channel);
                if (s == null)
                {
                    return Invalid;
                }
                value = s.Count;
                return OK;
            }
        }

        /// <summary>
        /// Loads the counter; compare values are not used up by a load.
        /// </summary>
        public static YKE_RESULT_CODE YKM_WriteEncoderValuePCI(uint card, uint pci, uint channel, int value)
        {
            lock (SimCard.Gate)
            {
                SimChannel s = SimCard.Enter(card)?.Channel(pci, channel);
                if (s == null)
                {
                    return Invalid;
                }
                s.Count = value;
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_SetCompareConfigPCI(uint card, uint pci, uint channel, YKS_CompareConfig config)
        {
            lock (SimCard.Gate)
            {
                SimChannel s = SimCard.Enter(card)?.Channel(pci, channel);
                if (s == null)
                {
                    return Invalid;
                }
                s.Compare = config;
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_StartComparePCI(uint card, uint pci, uint channel)
        {
            lock (SimCard.Gate)
            {
                SimChannel s = SimCard.Enter(card)?.Channel(pci, channel);
                if (s == null)
                {
                    return Invalid;
                }
                s.CompareOn = true;
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_StopComparePCI(uint card, uint pci, uint channel)
        {
            lock (SimCard.Gate)
            {
                SimChannel s = SimCard.Enter(card)?.Channel(pci, channel);
                if (s == null)
                {
                    return Invalid;
                }
                s.CompareOn = false;
                return OK;
            }
        }

        /// <summary>
        /// Adds one value to the compare buffer; YKE_ERR_BUFFER_FULL when it holds 256.
        /// </summary>
        public static YKE_RESULT_CODE YKM_SetCompareValuePCI(uint card, uint pci, uint channel, YKS_CompareItemData item)
        {
            lock (SimCard.Gate)
            {
                SimChannel s = SimCard.Enter(card)?.Channel(pci, channel);
                if (s == null)
                {
                    return Invalid;
                }
                if (s.CompareItems.Count >= Card.CompareCapacity)
                {
                    return YKE_RESULT_CODE.YKE_ERR_BUFFER_FULL;
                }
                s.CompareItems.Enqueue(item);
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_ReadCompareStatusPCI(uint card, uint pci, uint channel, ref YKS_CompareStatus status)
        {
            lock (SimCard.Gate)
            {
                SimChannel s = SimCard.Enter(card)?.Channel(pci, channel);
                if (s == null)
                {
                    return Invalid;
                }
                status.running = s.CompareOn ? 1u : 0u;
                status.hd_remain = (uint)s.CompareItems.Count;
                status.hd_idel = (uint)(Card.CompareCapacity - s.CompareItems.Count);
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_SetCaptureConfigPCI(uint card, uint pci, uint channel, YKS_CaptureConfig config)
        {
            lock (SimCard.Gate)
            {
                SimChannel s = SimCard.Enter(card)?.Channel(pci, channel);
                if (s == null)
                {
                    return Invalid;
                }
                s.Capture = config;
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_StartCapturePCI(uint card, uint pci, uint channel)
        {
            lock (SimCard.Gate)
            {
                SimChannel s = SimCard.Enter(card)?.Channel(pci, channel);
                if (s == null)
                {
                    return Invalid;
                }
                s.CaptureOn = true;
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_StopCapturePCI(uint card, uint pci, uint channel)
        {
            lock (SimCard.Gate)
            {
                SimChannel s = SimCard.Enter(card)?.Channel(pci, channel);
                if (s == null)
                {
                    return Invalid;
                }
                s.CaptureOn = false;
                return OK;
            }
        }

        /// <summary>
        /// status is 1 while a captured value waits to be read, else 0.
        /// </summary>
        public static YKE_RESULT_CODE YKM_ReadCaptureStatusPCI(uint card, uint pci, uint channel, ref uint status)
        {
            lock (SimCard.Gate)
            {
                SimChannel s = SimCard.Enter(card)?.Channel(pci, channel);
                if (s == null)
                {
                    return Invalid;
                }
                status = s.Captured ? 1u : 0u;
                return OK;
            }
        }

        /// <summary>
        /// Returns the captured count and clears it.
        /// </summary>
        public static YKE_RESULT_CODE YKM_ReadCaptureValuePCI(uint card, uint pci, uint channel, ref int value)
        {
            lock (SimCard.Gate)
            {
                SimChannel s = SimCard.Enter(card)?.Channel(pci, channel);
                if (s == null)
                {
                    return Invalid;
                }
                value = s.CaptureValue;
                s.Captured = false;
                return OK;
            }
        }

        //------------------------------------------------------------------ PCI PWM
        public static YKE_RESULT_CODE YKM_StartPwmPCI(uint card, uint pci, uint channel, YKS_PwmConfig config)
        {
            lock (SimCard.Gate)
            {
                SimChannel s = SimCard.Enter(card)?.Channel(pci, channel);
                if (s == null)
                {
                    return Invalid;
                }
                s.Pwm = config;
                s.PwmOn = true;
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_StopPwmPCI(uint card, uint pci, uint channel)
        {
            lock (SimCard.Gate)
            {
                SimChannel s = SimCard.Enter(card)?.Channel(pci, channel);
                if (s == null)
                {
                    return Invalid;
                }
                s.PwmOn = false;
                return OK;
            }
        }

        //------------------------------------------------------------------ SDO / PDO
        /// <summary>
        /// Requests a read of slave/index/subIndex; the answer (0 if never written) comes from
        /// YKM_ReadSDOStatus with the returned handle.
        /// </summary>
        public static YKE_RESULT_CODE YKM_ReadSDOCmd(uint card, YKE_NODE node, uint slave, uint index, uint subIndex, uint size, ref uint handle)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                if (c == null)
                {
                    return Invalid;
                }
                c.Sdo.TryGetValue((slave, index, subIndex), out uint value);
                handle = c.NextSdoHandle++;
                c.SdoHandles[handle] = value;
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_WriteSDOCmd(uint card, YKE_NODE node, uint slave, uint index, uint subIndex, uint size, uint value, ref uint handle)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                if (c == null)
                {
                    return Invalid;
                }
                c.Sdo[(slave, index, subIndex)] = value;
                handle = c.NextSdoHandle++;
                c.SdoHandles[handle] = value;
                return OK;
            }
        }

        /// <summary>
        /// valid = 1 with the value in data, unless SimCard.SdoNeverValid is set.
        /// </summary>
        public static YKE_RESULT_CODE YKM_ReadSDOStatus(uint card, YKE_NODE node, uint handle, ref YKS_SdoStatus status)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                if (c == null || !c.SdoHandles.TryGetValue(handle, out uint value))
                {
                    return Invalid;
                }
                status.valid = c.SdoNeverValid ? YKE_BOOL.YKE_BOOL_FALSE : YKE_BOOL.YKE_BOOL_TRUE;
                status.data = c.SdoNeverValid ? 0u : value;
                return OK;
            }
        }

        public static YKE_RESULT_CODE YKM_WritePDOIndex(uint card, YKE_NODE node, uint slave, uint index, ushort[] data, uint length)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                if (c == null || data == null || length > data.Length)
                {
                    return Invalid;
                }
                c.Pdo[(slave, index)] = data[..(int)length];
                return OK;
            }
        }

        /// <summary>
        /// Reads length words of slave/index (0 past what was written); a simulated pulse module
        /// (SimCard.AddPulseModule) keeps its input image there.
        /// </summary>
        public static YKE_RESULT_CODE YKM_ReadPDOIndex(uint card, YKE_NODE node, uint slave, uint index, ushort[] data, uint length)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                if (c == null || data == null || length > data.Length)
                {
                    return Invalid;
                }
                c.Pdo.TryGetValue((slave, index), out ushort[] value);
                for (int i = 0; i < length; i++)
                {
                    data[i] = value != null && i < value.Length ? value[i] : (ushort)0;
                }
                return OK;
            }
        }
    }
}

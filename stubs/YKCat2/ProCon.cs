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

        //------------------------------------------------------------------ helpers
        /// <summary>
        /// A call's body that fills the call's ref result.
        /// </summary>
        delegate YKE_RESULT_CODE RefBody<TOn, T>(TOn on, ref T result);

        /// <summary>
        /// Under the lock, brings the card up to the present and runs body on it; Invalid when
        /// card is not 0 or valid is false.
        /// </summary>
        static YKE_RESULT_CODE OnCard(uint card, bool valid, Func<Card, YKE_RESULT_CODE> body)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                return c == null || !valid ? Invalid : body(c);
            }
        }

        static YKE_RESULT_CODE OnCard(uint card, Func<Card, YKE_RESULT_CODE> body)
        {
            return OnCard(card, true, body);
        }

        static YKE_RESULT_CODE OnCard<T>(uint card, bool valid, ref T result, RefBody<Card, T> body)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                return c == null || !valid ? Invalid : body(c, ref result);
            }
        }

        static YKE_RESULT_CODE OnCard<T>(uint card, ref T result, RefBody<Card, T> body)
        {
            return OnCard(card, true, ref result, body);
        }

        /// <summary>
        /// OnCard for an axis; Invalid when the axis does not exist.
        /// </summary>
        static YKE_RESULT_CODE OnAxis(uint card, uint axis, Func<Card, SimAxis, YKE_RESULT_CODE> body)
        {
            return OnCard(card, c => c.Axis(axis) is SimAxis a ? body(c, a) : Invalid);
        }

        static YKE_RESULT_CODE OnAxis<T>(uint card, uint axis, ref T result, RefBody<SimAxis, T> body)
        {
            return OnCard(card, ref result, (c, ref r) => c.Axis(axis) is SimAxis a ? body(a, ref r) : Invalid);
        }

        /// <summary>
        /// OnCard for a PCI channel; Invalid when the sub-card or channel does not exist.
        /// </summary>
        static YKE_RESULT_CODE OnChannel(uint card, uint pci, uint channel, Func<SimChannel, YKE_RESULT_CODE> body)
        {
            return OnCard(card, c => c.Channel(pci, channel) is SimChannel s ? body(s) : Invalid);
        }

        static YKE_RESULT_CODE OnChannel<T>(uint card, uint pci, uint channel, ref T result, RefBody<SimChannel, T> body)
        {
            return OnCard(card, ref result, (c, ref r) => c.Channel(pci, channel) is SimChannel s ? body(s, ref r) : Invalid);
        }

        static bool IsIoBit(uint ch, uint bit)
        {
            return ch < Card.IoBytes && bit <= 7;
        }

        static YKE_BOOL YkBool(bool on)
        {
            return on ? YKE_BOOL.YKE_BOOL_TRUE : YKE_BOOL.YKE_BOOL_FALSE;
        }

        //------------------------------------------------------------------ system
        public static YKE_RESULT_CODE YKM_GetSysProfile(uint card, ref YKS_SysProfile profile)
        {
            return OnCard(card, ref profile, (c, ref p) =>
            {
                p.config_name = (sbyte*)Card.Name;
                p.config_axis_num = (uint)c.Axes.Length;
                return OK;
            });
        }

        public static YKE_RESULT_CODE YKM_GetCardNumPCI(uint card, ref uint count)
        {
            return OnCard(card, ref count, (c, ref n) => { n = c.PciCards; return OK; });
        }

        public static YKE_RESULT_CODE YKM_ReadBusStatus(uint card, YKE_NODE node, ref YKS_BusStatus status)
        {
            return OnCard(card, ref status, (c, ref s) => { s.bus_status = c.Bus; return OK; });
        }

        public static YKE_RESULT_CODE YKM_SysWarmReset(uint card, YKE_NODE node)
        {
            return OnCard(card, c => { c.Bus = YKE_BUS_STATUS.YKE_BUS_RUN; return OK; });
        }

        public static YKE_RESULT_CODE YKM_SetHardEmgProfile(uint card, uint index, YKS_HardEmgProfile profile)
        {
            return OnCard(card, c => { c.Emg = profile; return OK; });
        }

        /// <summary>
        /// Returns the stored profile; emg_stop_input0.value is 1 while the emergency is tripped.
        /// </summary>
        public static YKE_RESULT_CODE YKM_GetHardEmgProfile(uint card, uint index, ref YKS_HardEmgProfile profile)
        {
            return OnCard(card, ref profile, (c, ref p) =>
            {
                p = c.Emg;
                p.emg_stop_input0.value = YkBool(c.Emergency);
                return OK;
            });
        }

        //------------------------------------------------------------------ digital IO
        public static YKE_RESULT_CODE YKM_ReadDigitalInputBit(uint card, uint ch, uint bit, ref YKE_BOOL value)
        {
            return OnCard(card, IsIoBit(ch, bit), ref value, (c, ref v) => { v = YkBool(Card.GetBit(c.Inputs, ch, bit)); return OK; });
        }

        public static YKE_RESULT_CODE YKM_ReadDigitalInputByte(uint card, uint ch, ref byte value)
        {
            return OnCard(card, ch < Card.IoBytes, ref value, (c, ref v) => { v = c.Inputs[ch]; return OK; });
        }

        public static YKE_RESULT_CODE YKM_ReadDigitalOutputBit(uint card, uint ch, uint bit, ref YKE_BOOL value)
        {
            return OnCard(card, IsIoBit(ch, bit), ref value, (c, ref v) =>
            {
                v = YkBool(Card.GetBit(c.Outputs, ch, bit) || Card.GetBit(c.Hold, ch, bit));
                return OK;
            });
        }

        public static YKE_RESULT_CODE YKM_WriteDigitalOutputBit(uint card, uint ch, uint bit, YKE_BOOL value)
        {
            return OnCard(card, IsIoBit(ch, bit), c =>
            {
                Card.SetBit(c.Outputs, ch, bit, value != YKE_BOOL.YKE_BOOL_FALSE);
                return OK;
            });
        }

        public static YKE_RESULT_CODE YKM_WriteDigitalOutputByte(uint card, uint ch, byte value)
        {
            return OnCard(card, ch < Card.IoBytes, c => { c.Outputs[ch] = value; return OK; });
        }

        /// <summary>
        /// Holds the output bit on: while held it reads on whatever is written to it.
        /// </summary>
        public static YKE_RESULT_CODE YKM_SetDigitalOutputHold(uint card, uint ch, uint bit, YKE_BOOL hold)
        {
            return OnCard(card, IsIoBit(ch, bit), c =>
            {
                Card.SetBit(c.Hold, ch, bit, hold != YKE_BOOL.YKE_BOOL_FALSE);
                return OK;
            });
        }

        /// <summary>
        /// Inverts the output bit timeMs from now.
        /// </summary>
        public static YKE_RESULT_CODE YKM_ReverseDigitalOutputBit(uint card, uint ch, uint bit, double timeMs)
        {
            return OnCard(card, IsIoBit(ch, bit) && !double.IsNaN(timeMs), c =>
            {
                c.Schedule(c.Time + Math.Max(0.0, timeMs), ch, bit, -1);
                return OK;
            });
        }

        //------------------------------------------------------------------ axis setup and status
        public static YKE_RESULT_CODE YKM_SetAxisConfigBase(uint card, uint axis, YKS_AxisConfigBase config)
        {
            return OnAxis(card, axis, (c, a) => { a.Config = config; return OK; });
        }

        public static YKE_RESULT_CODE YKM_SetAxisHomeConfig(uint card, uint axis, YKS_AxisHomeConfig config)
        {
            return OnAxis(card, axis, (c, a) => { a.Home = config; return OK; });
        }

        public static YKE_RESULT_CODE YKM_SetAxisProfileBase(uint card, uint axis, YKS_AxisProfileBase profile)
        {
            return OnAxis(card, axis, (c, a) => { a.Profile = profile; return OK; });
        }

        /// <summary>
        /// While enabled, limit_soft_pos is 1 at actual >= positive and limit_soft_neg at
        /// actual <= negative, and moves other than homing stop there.
        /// </summary>
        public static YKE_RESULT_CODE YKM_SetAxisSoftLimit(uint card, uint axis, YKE_BOOL enable, double positive, double negative)
        {
            return OnAxis(card, axis, (c, a) =>
            {
                a.SoftEnable = enable != YKE_BOOL.YKE_BOOL_FALSE;
                a.SoftPos = positive;
                a.SoftNeg = negative;
                c.CheckLimits();
                return OK;
            });
        }

        public static YKE_RESULT_CODE YKM_ReadAxisStatusBase(uint card, uint axis, ref YKS_AxisStatusBase status)
        {
            return OnAxis(card, axis, ref status, (a, ref s) =>
            {
                s = a.Status;
                s.limit_soft_pos = a.SoftEnable && a.Position >= a.SoftPos ? 1u : 0u;
                s.limit_soft_neg = a.SoftEnable && a.Position <= a.SoftNeg ? 1u : 0u;
                return OK;
            });
        }

        /// <summary>
        /// Actual and command position are the same in the simulation, so position_lag is 0.
        /// </summary>
        public static YKE_RESULT_CODE YKM_ReadAxisStatusPosition(uint card, uint axis, ref YKS_AxisStatusPosition status)
        {
            return OnAxis(card, axis, ref status, (a, ref s) =>
            {
                s.actual_position = a.Position;
                s.command_position = a.Position;
                s.target_position = a.Status.active == 4 ? a.Position : a.Target;
                s.position_lag = 0.0;
                s.actual_velocity = a.Status.active != 0 ? a.Velocity : 0.0;
                s.command_velocity = s.actual_velocity;
                return OK;
            });
        }

        /// <summary>
        /// No axis follows another in the simulation, so both flags are 0.
        /// </summary>
        public static YKE_RESULT_CODE YKM_ReadAxisStatusFollow(uint card, uint axis, ref YKS_AxisStatusFollow status)
        {
            return OnAxis(card, axis, ref status, (a, ref s) => { s = default; return OK; });
        }

        //------------------------------------------------------------------ axis power and alarms
        public static YKE_RESULT_CODE YKM_PowerOn(uint card, uint axis)
        {
            return OnAxis(card, axis, (c, a) => { a.Status.power_on = 1; return OK; });
        }

        /// <summary>
        /// Stops the axis and clears home_done.
        /// </summary>
        public static YKE_RESULT_CODE YKM_PowerOff(uint card, uint axis)
        {
            return OnAxis(card, axis, (c, a) =>
            {
                c.Stop(a);
                a.Status.power_on = 0;
                a.Status.home_done = 0;
                return OK;
            });
        }

        public static YKE_RESULT_CODE YKM_ClearDrvWarn(uint card, uint axis)
        {
            return OnAxis(card, axis, (c, a) => { a.Status.drv_error_id = 0; return OK; });
        }

        public static YKE_RESULT_CODE YKM_ClearAxisWarn(uint card, uint axis)
        {
            return OnAxis(card, axis, (c, a) =>
            {
                a.Status.axis_warn_id = 0;
                a.Status.warnning = 0;
                return OK;
            });
        }

        //------------------------------------------------------------------ motion
        /// <summary>
        /// Stops at the current position whatever the mode, with the other axes of a multi-axis
        /// move.
        /// </summary>
        public static YKE_RESULT_CODE YKM_StopAxis(uint card, uint axis, YKE_STOP_DEC mode)
        {
            return OnAxis(card, axis, (c, a) => { c.Stop(a); return OK; });
        }

        public static YKE_RESULT_CODE YKM_MoveAbsolute(uint card, uint axis, double position, double velocity)
        {
            return MoveOne(card, axis, position, false, velocity);
        }

        /// <summary>
        /// Relative to the current target while a position move runs, else to the actual
        /// position.
        /// </summary>
        public static YKE_RESULT_CODE YKM_MoveRelative(uint card, uint axis, double distance, double velocity)
        {
            return MoveOne(card, axis, distance, true, velocity);
        }

        /// <summary>
        /// Runs until YKM_StopAxis, a limit switch in its direction or an enabled soft limit.
        /// </summary>
        public static YKE_RESULT_CODE YKM_MoveVelocity(uint card, uint axis, YKE_DIRECTION direction, double velocity)
        {
            return OnAxis(card, axis, (c, a) =>
            {
                if (!(velocity > 0) || (direction != YKE_DIRECTION.YKE_DIRECTION_INC && direction != YKE_DIRECTION.YKE_DIRECTION_DEC))
                {
                    return Invalid;
                }
                double v = Card.Speed(a, velocity);
                return StartMove(c, a, 4, a.Position, 0.0, direction == YKE_DIRECTION.YKE_DIRECTION_DEC ? -v : v);
            });
        }

        /// <summary>
        /// Moves toward 0 at the home config's vel_high (50 when 0) and ends at 0 with
        /// home_done = 1. A homing cut short sets home_error.
        /// </summary>
        public static YKE_RESULT_CODE YKM_HomeAxis(uint card, uint axis)
        {
            return OnAxis(card, axis, (c, a) =>
            {
                double v = Card.Speed(a, a.Home.vel_high > 0 ? a.Home.vel_high : 50.0);
                return StartMove(c, a, 2, 0.0, Math.Abs(a.Position) / v * 1000.0, 0.0);
            });
        }

        /// <summary>
        /// Absolute targets; velocity is the path speed, each axis gets its share so all arrive
        /// together.
        /// </summary>
        public static YKE_RESULT_CODE YKM_MoveLinear(uint card, uint[] axes, double[] positions, double velocity)
        {
            return MoveMany(card, axes, positions, velocity, 0x8000);
        }

        /// <summary>
        /// Absolute targets; the axis with the longest way runs at velocity and the others
        /// arrive with it.
        /// </summary>
        public static YKE_RESULT_CODE YKM_MoveSync(uint card, uint[] axes, double[] positions, double velocity, YKE_SYNC_AXIS_MODE mode)
        {
            return MoveMany(card, axes, positions, velocity, 0x400);
        }

        /// <summary>
        /// Starts a single-axis move when the axis may move, stopping what it did before.
        /// </summary>
        static YKE_RESULT_CODE StartMove(Card c, SimAxis a, uint active, double target, double durationMs, double velocity)
        {
            YKE_RESULT_CODE r = c.CanMove(a);
            if (r != OK)
            {
                return r;
            }
            c.Stop(a);
            c.Begin(a, active, target, durationMs, velocity, 0);
            c.CheckLimits();
            return OK;
        }

        static YKE_RESULT_CODE MoveOne(uint card, uint axis, double value, bool relative, double velocity)
        {
            return OnAxis(card, axis, (c, a) =>
            {
                if (!(velocity > 0) || double.IsNaN(value))
                {
                    return Invalid;
                }
                double target = value;
                if (relative)
                {
                    target += a.Status.active != 0 && a.Status.active != 4 ? a.Target : a.Position;
                }
                return StartMove(c, a, 1, target, Math.Abs(target - a.Position) / Card.Speed(a, velocity) * 1000.0, 0.0);
            });
        }

        static YKE_RESULT_CODE MoveMany(uint card, uint[] axes, double[] positions, double velocity, uint active)
        {
            bool valid = axes != null && positions != null && axes.Length != 0 && axes.Length == positions.Length && velocity > 0;
            return OnCard(card, valid, c =>
            {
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
            });
        }

        //------------------------------------------------------------------ groups
        /// <summary>
        /// Sets the group up over existing, distinct axes with a queue of bufferSize items; the
        /// queue is emptied and the group is idle with done = 1. The simulated card has no
        /// kinematic transform, so kin must be false.
        /// </summary>
        public static YKE_RESULT_CODE YKM_SetGroupConfig(uint card, uint group, uint[] axes, uint bufferSize, YKE_BOOL kin)
        {
            bool valid = axes != null && axes.Length != 0 && bufferSize != 0 && bufferSize <= int.MaxValue && kin == YKE_BOOL.YKE_BOOL_FALSE;
            return OnCard(card, valid, c =>
            {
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
            });
        }

        public static YKE_RESULT_CODE YKM_GroupDelay(uint card, uint group, YKS_GroupDelayConfig config)
        {
            return OnCard(card, !double.IsNaN(config.delay_ms), c =>
                Add(c.Group(group), new GroupItem { IsDelay = true, DelayMs = config.delay_ms, Mark = config.mark }));
        }

        /// <summary>
        /// Queues a write of value to the output bit. PULSE inverts it again after
        /// single_time_dist ms; ALTERNATE toggles number times with time_dist_on/off ms.
        /// </summary>
        public static YKE_RESULT_CODE YKM_GroupDigitalOutput(uint card, uint group, YKS_GroupDoConfig config)
        {
            return OnCard(card, IsIoBit(config.byte_index, config.bit_offset), c =>
                Add(c.Group(group), new GroupItem { Do = config, Mark = config.mark }));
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
            return OnCard(card, c =>
            {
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
            });
        }

        public static YKE_RESULT_CODE YKM_PauseGroup(uint card, uint group)
        {
            return OnCard(card, c =>
            {
                SimGroup g = c.Group(group);
                if (g.Started && !g.Paused)
                {
                    g.Paused = true;
                    g.PausedAt = c.Time;
                }
                return OK;
            });
        }

        /// <summary>
        /// Clears the queue; the group is then idle with done = 1.
        /// </summary>
        public static YKE_RESULT_CODE YKM_StopGroup(uint card, uint group, YKE_STOP_DEC mode)
        {
            return OnCard(card, c =>
            {
                SimGroup g = c.Group(group);
                g.Queue.Clear();
                g.Started = false;
                g.Paused = false;
                g.Done = 1;
                return OK;
            });
        }

        /// <summary>
        /// done is 1 once a started queue ran out (or after a stop) until items are added again.
        /// </summary>
        public static YKE_RESULT_CODE YKM_ReadGroupStatusBase(uint card, uint group, ref YKS_GroupStatusBase status)
        {
            return OnCard(card, ref status, (c, ref s) =>
            {
                SimGroup g = c.Group(group);
                s.running = g.Started && !g.Paused ? 1u : 0u;
                s.done = g.Done;
                s.running_mark = g.RunningMark;
                s.buffer_idel = (uint)(g.Capacity - g.Queue.Count);
                return OK;
            });
        }

        //------------------------------------------------------------------ PCI encoders, compare, capture
        public static YKE_RESULT_CODE YKM_SetEncoderConfigPCI(uint card, uint pci, uint channel, YKS_EncoderConfig config)
        {
            return OnChannel(card, pci, channel, s => { s.Encoder = config; return OK; });
        }

        public static YKE_RESULT_CODE YKM_StartEncoderPCI(uint card, uint pci, uint channel)
        {
            return OnChannel(card, pci, channel, s => { s.EncoderOn = true; return OK; });
        }

        public static YKE_RESULT_CODE YKM_StopEncoderPCI(uint card, uint pci, uint channel)
        {
            return OnChannel(card, pci, channel, s => { s.EncoderOn = false; return OK; });
        }

        public static YKE_RESULT_CODE YKM_ReadEncoderValuePCI(uint card, uint pci, uint channel, ref int value)
        {
            return OnChannel(card, pci, channel, ref value, (s, ref v) => { v = s.Count; return OK; });
        }

        /// <summary>
        /// Loads the counter; compare values are not used up by a load.
        /// </summary>
        public static YKE_RESULT_CODE YKM_WriteEncoderValuePCI(uint card, uint pci, uint channel, int value)
        {
            return OnChannel(card, pci, channel, s => { s.Count = value; return OK; });
        }

        public static YKE_RESULT_CODE YKM_SetCompareConfigPCI(uint card, uint pci, uint channel, YKS_CompareConfig config)
        {
            return OnChannel(card, pci, channel, s => { s.Compare = config; return OK; });
        }

        public static YKE_RESULT_CODE YKM_StartComparePCI(uint card, uint pci, uint channel)
        {
            return OnChannel(card, pci, channel, s => { s.CompareOn = true; return OK; });
        }

        public static YKE_RESULT_CODE YKM_StopComparePCI(uint card, uint pci, uint channel)
        {
            return OnChannel(card, pci, channel, s => { s.CompareOn = false; return OK; });
        }

        /// <summary>
        /// Adds one value to the compare buffer; YKE_ERR_BUFFER_FULL when it holds 256.
        /// </summary>
        public static YKE_RESULT_CODE YKM_SetCompareValuePCI(uint card, uint pci, uint channel, YKS_CompareItemData item)
        {
            return OnChannel(card, pci, channel, s =>
            {
                if (s.CompareItems.Count >= Card.CompareCapacity)
                {
                    return YKE_RESULT_CODE.YKE_ERR_BUFFER_FULL;
                }
                s.CompareItems.Enqueue(item);
                return OK;
            });
        }

        public static YKE_RESULT_CODE YKM_ReadCompareStatusPCI(uint card, uint pci, uint channel, ref YKS_CompareStatus status)
        {
            return OnChannel(card, pci, channel, ref status, (s, ref st) =>
            {
                st.running = s.CompareOn ? 1u : 0u;
                st.hd_remain = (uint)s.CompareItems.Count;
                st.hd_idel = (uint)(Card.CompareCapacity - s.CompareItems.Count);
                return OK;
            });
        }

        public static YKE_RESULT_CODE YKM_SetCaptureConfigPCI(uint card, uint pci, uint channel, YKS_CaptureConfig config)
        {
            return OnChannel(card, pci, channel, s => { s.Capture = config; return OK; });
        }

        public static YKE_RESULT_CODE YKM_StartCapturePCI(uint card, uint pci, uint channel)
        {
            return OnChannel(card, pci, channel, s => { s.CaptureOn = true; return OK; });
        }

        public static YKE_RESULT_CODE YKM_StopCapturePCI(uint card, uint pci, uint channel)
        {
            return OnChannel(card, pci, channel, s => { s.CaptureOn = false; return OK; });
        }

        /// <summary>
        /// status is 1 while a captured value waits to be read, else 0.
        /// </summary>
        public static YKE_RESULT_CODE YKM_ReadCaptureStatusPCI(uint card, uint pci, uint channel, ref uint status)
        {
            return OnChannel(card, pci, channel, ref status, (s, ref st) => { st = s.Captured ? 1u : 0u; return OK; });
        }

        /// <summary>
        /// Returns the captured count and clears it.
        /// </summary>
        public static YKE_RESULT_CODE YKM_ReadCaptureValuePCI(uint card, uint pci, uint channel, ref int value)
        {
            return OnChannel(card, pci, channel, ref value, (s, ref v) =>
            {
                v = s.CaptureValue;
                s.Captured = false;
                return OK;
            });
        }

        //------------------------------------------------------------------ PCI PWM
        public static YKE_RESULT_CODE YKM_StartPwmPCI(uint card, uint pci, uint channel, YKS_PwmConfig config)
        {
            return OnChannel(card, pci, channel, s =>
            {
                s.Pwm = config;
                s.PwmOn = true;
                return OK;
            });
        }

        public static YKE_RESULT_CODE YKM_StopPwmPCI(uint card, uint pci, uint channel)
        {
            return OnChannel(card, pci, channel, s => { s.PwmOn = false; return OK; });
        }

        //------------------------------------------------------------------ SDO / PDO
        /// <summary>
        /// Requests a read of slave/index/subIndex; the answer (0 if never written) comes from
        /// YKM_ReadSDOStatus with the returned handle.
        /// </summary>
        public static YKE_RESULT_CODE YKM_ReadSDOCmd(uint card, YKE_NODE node, uint slave, uint index, uint subIndex, uint size, ref uint handle)
        {
            return OnCard(card, ref handle, (c, ref h) =>
            {
                c.Sdo.TryGetValue((slave, index, subIndex), out uint value);
                h = c.NextSdoHandle++;
                c.SdoHandles[h] = value;
                return OK;
            });
        }

        public static YKE_RESULT_CODE YKM_WriteSDOCmd(uint card, YKE_NODE node, uint slave, uint index, uint subIndex, uint size, uint value, ref uint handle)
        {
            return OnCard(card, ref handle, (c, ref h) =>
            {
                c.Sdo[(slave, index, subIndex)] = value;
                h = c.NextSdoHandle++;
                c.SdoHandles[h] = value;
                return OK;
            });
        }

        /// <summary>
        /// valid = 1 with the value in data, unless SimCard.SdoNeverValid is set.
        /// </summary>
        public static YKE_RESULT_CODE YKM_ReadSDOStatus(uint card, YKE_NODE node, uint handle, ref YKS_SdoStatus status)
        {
            return OnCard(card, ref status, (c, ref s) =>
            {
                if (!c.SdoHandles.TryGetValue(handle, out uint value))
                {
                    return Invalid;
                }
                s.valid = YkBool(!c.SdoNeverValid);
                s.data = c.SdoNeverValid ? 0u : value;
                return OK;
            });
        }

        public static YKE_RESULT_CODE YKM_WritePDOIndex(uint card, YKE_NODE node, uint slave, uint index, ushort[] data, uint length)
        {
            return OnCard(card, data != null && length <= data.Length, c => { c.Pdo[(slave, index)] = data[..(int)length]; return OK; });
        }

        /// <summary>
        /// Reads length words of slave/index (0 past what was written); a simulated pulse module
        /// (SimCard.AddPulseModule) keeps its input image there.
        /// </summary>
        public static YKE_RESULT_CODE YKM_ReadPDOIndex(uint card, YKE_NODE node, uint slave, uint index, ushort[] data, uint length)
        {
            return OnCard(card, data != null && length <= data.Length, c =>
            {
                c.Pdo.TryGetValue((slave, index), out ushort[] value);
                for (int i = 0; i < length; i++)
                {
                    data[i] = value != null && i < value.Length ? value[i] : (ushort)0;
                }
                return OK;
            });
        }
    }
}

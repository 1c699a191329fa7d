// Simulated in-memory stand-in for the YK motion card's vendor API (YKCat2), not the real driver.
using System;

namespace YKCat2
{
    /// <summary>
    /// Control panel of the simulated card for tests and examples. The card starts as
    /// Reset(4, 1) on first use.
    /// </summary>
    public static class SimCard
    {
        internal static readonly object Gate = new object();
        static Card current;

        /// <summary>
        /// Caller holds Gate. Brings the card up to the present and returns it, or null when
        /// card is not 0.
        /// </summary>
        internal static Card Enter(uint card)
        {
            if (current == null)
            {
                current = new Card(4, 1);
            }
            current.Advance();
            return card == 0 ? current : null;
        }

        /// <summary>
        /// Drops all state and starts a new card with this many axes and PCI sub-cards.
        /// </summary>
        public static void Reset(uint AxisCount = 4, uint PciCards = 1)
        {
            lock (Gate)
            {
                current = new Card(AxisCount, PciCards);
            }
        }

        /// <summary>
        /// When true, YKM_ReadSDOStatus never reports a valid answer.
        /// </summary>
        public static bool SdoNeverValid
        {
            get
            {
                lock (Gate)
                {
                    return Enter(0).SdoNeverValid;
                }
            }
            set
            {
                lock (Gate)
                {
                    Enter(0).SdoNeverValid = value;
                }
            }
        }

        public static void SetInput(uint ch, uint bit, bool value)
        {
            lock (Gate)
            {
                Card.SetBit(Enter(0).Inputs, ch, bit, value);
            }
        }

        public static void SetLimitSwitch(uint axis, bool positive, bool negative)
        {
            lock (Gate)
            {
                Card c = Enter(0);
                SimAxis a = Axis(c, axis);
                a.Status.limit_switch_pos = positive ? 1u : 0u;
                a.Status.limit_switch_neg = negative ? 1u : 0u;
                c.CheckLimits();
            }
        }

        /// <summary>
        /// Sets the drive error id; a nonzero id stops the axis.
        /// </summary>
        public static void SetDriveAlarm(uint axis, uint errorId)
        {
            lock (Gate)
            {
                Card c = Enter(0);
                SimAxis a = Axis(c, axis);
                a.Status.drv_error_id = errorId;
                if (errorId != 0)
                {
                    c.Stop(a);
                }
            }
        }

        public static void SetAxisWarning(uint axis, uint warnId)
        {
            lock (Gate)
            {
                SimAxis a = Axis(Enter(0), axis);
                a.Status.axis_warn_id = warnId;
                a.Status.warnning = warnId != 0 ? 1u : 0u;
            }
        }

        /// <summary>
        /// Trips or releases the hardware emergency stop input; it acts only while the emergency
        /// profile enables input 0. Tripping stops every axis; moves are refused while it is tripped.
        /// </summary>
        public static void SetEmergency(bool tripped)
        {
            lock (Gate)
            {
                Card c = Enter(0);
                c.Emergency = tripped && c.Emg.emg_stop_input0.enable != YKE_BOOL.YKE_BOOL_FALSE;
                if (c.Emergency)
                {
                    foreach (SimAxis a in c.Axes)
                    {
                        c.Stop(a);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the axis's api buffer as a host program would: strokes moves at velocity,
        /// alternating to a and b, run one after another until done or NEM_StopApiBuffer.
        /// NEM_ReadApiBufferStatus reports running and the count of strokes not yet started.
        /// </summary>
        public static void LoadApiBuffer(uint axis, double a, double b, double velocity, uint strokes)
        {
            lock (Gate)
            {
                Card c = Enter(0);
                SimAxis s = Axis(c, axis);
                c.Stop(s);
                s.ApiA = a;
                s.ApiB = b;
                s.ApiVelocity = velocity;
                s.ApiToB = false;
                s.ApiCount = strokes;
                s.ApiRunning = 1;
                c.RunApi(s);
            }
        }

        public static void SetBusStatus(YKE_BUS_STATUS status)
        {
            lock (Gate)
            {
                Enter(0).Bus = status;
            }
        }

        /// <summary>
        /// Puts a 4-axis pulse module on the bus as this slave (see SimPulseModule for its PDO
        /// and SDO layout).
        /// </summary>
        public static void AddPulseModule(uint slave, uint mainIndex, uint inIndex, uint outIndex)
        {
            lock (Gate)
            {
                Card c = Enter(0);
                c.PulseModules.Add(new SimPulseModule(slave, mainIndex, inIndex, outIndex, c.Time));
            }
        }

        /// <summary>
        /// Feeds the encoder count as if the encoder had moved there; compare values passed on
        /// the way are used up while the compare is running. A stopped encoder does not count.
        /// </summary>
        public static void SetEncoderCount(uint pciCard, uint channel, int count)
        {
            lock (Gate)
            {
                SimChannel s = Channel(Enter(0), pciCard, channel);
                if (!s.EncoderOn)
                {
                    return;
                }
                int old = s.Count;
                s.Count = count;
                while (s.CompareOn && s.CompareItems.Count > 0)
                {
                    int v = s.CompareItems.Peek().value1;
                    if (!((old < v && v <= count) || (count <= v && v < old)))
                    {
                        break;
                    }
                    s.CompareItems.Dequeue();
                }
            }
        }

        /// <summary>
        /// Captures the current encoder count when the capture is started.
        /// </summary>
        public static void TriggerCapture(uint pciCard, uint channel)
        {
            lock (Gate)
            {
                SimChannel s = Channel(Enter(0), pciCard, channel);
                if (s.CaptureOn)
                {
                    s.CaptureValue = s.Count;
                    s.Captured = true;
                }
            }
        }

        /// <summary>
        /// The duty and frequency the PWM channel puts out, or null while it is stopped.
        /// </summary>
        public static YKS_PwmConfig? ReadPwm(uint pciCard, uint channel)
        {
            lock (Gate)
            {
                SimChannel s = Channel(Enter(0), pciCard, channel);
                return s.PwmOn ? s.Pwm : null;
            }
        }

        static SimAxis Axis(Card c, uint axis)
        {
            return c.Axis(axis) ?? throw new ArgumentOutOfRangeException(nameof(axis));
        }

        static SimChannel Channel(Card c, uint pciCard, uint channel)
        {
            return c.Channel(pciCard, channel) ?? throw new ArgumentOutOfRangeException(nameof(channel));
        }
    }
}

/*
 * Drives pulse-axis modules on the simulated card through the shared Rig, which scans the PLC by
 * hand. Axis builds both modules once, then on every call resets the chosen axis's scaling, jog
 * speeds and SDO parameters, so each test starts from the same settings whatever ran before. Tests
 * then call the AxisModule and XB_Axis members and use Rig.Until to scan until the axis reaches
 * the awaited state. Servo axes from Rig.Ready are mixed in for taught-point chains and
 * TransportUnit moves. Because the module field is static, axes keep their homed state and
 * position between tests.
 */
using System;
using IxroNix.Data;
using IxroNix.Data.Mem;
using YKCat2;
using Xunit;

namespace IxroNix.YKM.Tests
{
    // Pulse-axis modules on the simulated bus (slaves 1 and 2), scanned with the rig.
    public unsafe class PulseAxisTests
    {
        /// <summary>
        /// SDO base index used for every parameter written to or read from the modules.
        /// </summary>
        const uint Main = 0x2000;
        /// <summary>
        /// The second module, set once by Axis; a null value means the modules are not built yet.
        /// </summary>
        static AxisModule m;

        // Axis n of the second module, so its Num (4 + n) differs from its AxisNum (n); 100 pulses
        // per unit, end-point delay 10 ms, home speed 40 units/s.
        static XB_Axis Axis(int n)
        {
            Rig.Start();
            if (m == null)
            {
                // The simulated modules have to exist on the card before the AxisModule objects
                // are created for the same slaves.
                SimCard.AddPulseModule(1, Main, 100, 0);
                SimCard.AddPulseModule(2, Main, 100, 0);
                // The slave-1 module is not kept, yet its axes still join AxisModule.Axis; its
                // presence is what gives the slave-2 axes higher Num values.
                new AxisModule(ShareMemoryType.Memory, Rig.Process, true, 1, 100, 0, Main);
                m = new AxisModule(ShareMemoryType.Memory, Rig.Process, true, 2, 100, 0, Main);
            }
            // Both modules' axes share one AxisModule.Axis collection, so the search needs both
            // the module and the local axis number.
            XB_Axis a = AxisModule.Axis.Find(o => o.Module == m && o.AxisNum == n);
            // Subdivide 1000 over TurnDistance 10 gives the 100 pulses per unit that every speed
            // and position below relies on.
            a.Subdivide = 1000; a.TurnDistance = 10; a.MaxVelocity = 100; a.Jog_Fast = 50; a.Jog_Slow = 20;
            // Index 1 holds the module's end-point delay, which reads back as StopTime 10.
            m.WriteSdo(2, Main, 1, 10);
            // Each axis has a six-entry block starting at index 2 + n*6; entry +2 is the high home
            // speed, and 4000 pulses/s at 100 pulses per unit gives 40 units/s.
            m.WriteSdo(2, Main, (uint)(2 + n * 6 + 2), 4000);
            return a;
        }

        static XB_Axis Homed(int n)
        {
            XB_Axis a = Axis(n);
            // Homing runs only the first time, with a zero offset, so the homed axis sits at
            // position 0.
            if (!a.IsHomed)
            {
                a.HomeOffset = 0;
                a.Homeing = true;
                Assert.True(Rig.Until(() => a.IsHomed));
            }
            return a;
        }

        static void Run(Action w, Func<bool> done)
        {
            // Detaching in the finally block keeps a failed test's handler from running in later
            // scans.
            PLC.Work += w;
            try { Assert.True(Rig.Until(done), "not done"); }
            finally { PLC.Work -= w; }
        }

        [Fact]
        public void ParametersAreReadBySdoPerAxisAndAReadThatNeverAnswersGivesZeroFalse()
        {
            XB_Axis a = Axis(0), b = Axis(1);
            // Index 0 is one value for the whole module, so both axes report the same pulse mode.
            m.WriteSdo(2, Main, 0, (uint)AxisModule.PulseMode.CW_CCW);
            // Entry +1 of axis 1's block (2 + 6) sets only that axis's homing mode; axis 0 keeps
            // Fwd_HS.
            m.WriteSdo(2, Main, 2 + 6 + 1, (uint)AxisModule.HomeMode.Rev_LS);
            // 1500 pulses/s at 100 pulses per unit reads back as a low home speed of 15.
            m.WriteSdo(2, Main, 2 + 6 + 3, 1500);
            Assert.Equal(AxisModule.PulseMode.CW_CCW, a.PulseMode);
            Assert.Equal(AxisModule.PulseMode.CW_CCW, b.PulseMode);
            Assert.Equal(AxisModule.HomeMode.Rev_LS, b.HomingMode);
            Assert.Equal(AxisModule.HomeMode.Fwd_HS, a.HomingMode);
            Assert.Equal(15, b.HomeVelLow, 6);
            Assert.Equal(40, b.HomeVelHigh, 6);
            Assert.Equal(10u, a.StopTime);
            Assert.True(m.ReadSdo(2, Main, 1, out uint v));
            Assert.Equal(10u, v);
            // With SdoNeverValid set, a read that never gets a valid answer returns false and sets
            // the out value to 0.
            SimCard.SdoNeverValid = true;
            try
            {
                Assert.False(m.ReadSdo(2, Main, 1, out v));
                Assert.Equal(0u, v);
            }
            finally { SimCard.SdoNeverValid = false; }
        }

        [Fact]
        public void InitWiresThePowerOutputAndTheAlarmInput()
        {
            XB_Axis a = Axis(3);
            var y = new DigitalOutput(0, 60.00);
            // The alarm input counts as healthy while it is true; setting it false raises ALM.
            SimCard.SetInput(120, 1, true);
            a.Init(y, new DigitalInput(0, 60.01, 120.1));
            try
            {
                a.PowerOn = false;
                Assert.False(y.Out);
                // PMove refuses to start while the power output is off.
                Assert.False(AxisModule.PMove(a, 10, 1, 100, YK_Controler.Posi_Mode.相对));
                a.PowerOn = true;
                Assert.True(y.Out);
                Assert.False(a.ALM);
                a.DotRun[3] = true;
                Rig.Scan(2);
                Assert.True(a.DotRun[3]);
                SimCard.SetInput(120, 1, false);
                Assert.True(a.ALM);
                // One scan after the alarm rises, the point run flag is cleared.
                Rig.Scan();
                Assert.False(a.DotRun[3]);

                SimCard.SetInput(120, 1, true);          // an alarm cancels a homing that has not started
                // A home speed of 0 keeps the homing Busy without moving, so the alarm hits it
                // before it has started; 4000 is written back afterwards.
                m.WriteSdo(2, Main, 2 + 3 * 6 + 2, 0);
                a.Homeing = true;
                Rig.Scan(2);
                Assert.True(a.Busy);
                SimCard.SetInput(120, 1, false);
                Rig.Scan();
                Assert.False(a.Busy);
                SimCard.SetInput(120, 1, true);
                m.WriteSdo(2, Main, 2 + 3 * 6 + 2, 4000);
            }
            finally { SimCard.SetInput(120, 1, true); a.PowerOn = true; }
        }

        [Fact]
        public void JogStepsThenRunsWhileHeldAndPMoveVmoveMoveTheAxis()
        {
            XB_Axis a = Axis(0);
            Assert.False(a.IsHomed);
            // Before homing, a move in the default positioning mode is refused, while a
            // Posi_Mode.相对 move is accepted.
            Assert.False(AxisModule.PMove(a, 40, 5, 100));
            double p0 = a.Position;
            Assert.True(AxisModule.PMove(a, 40, 2, 100, YK_Controler.Posi_Mode.相对));
            Assert.True(Rig.Until(() => !a.Busy));
            Assert.Equal(p0 + 2, a.Position, 2);
            // JogAxis is called every scan and acts on Jog_P/Jog_N; holding either one must carry
            // the axis more than 3 units in that direction.
            Action w = () => AxisModule.JogAxis(true, a, 0.5, 100);
            PLC.Work += w;
            try
            {
                foreach (int dir in new[] { 1, -1 })
                {
                    double s = a.Position;
                    if (dir > 0) a.Jog_P = true; else a.Jog_N = true;
                    Assert.True(Rig.Until(() => dir * (a.Position - s) > 3));
                    a.Jog_P = a.Jog_N = false;
                    Assert.True(Rig.Until(() => !a.Busy));
                }
            }
            finally { PLC.Work -= w; a.Jog_P = a.Jog_N = false; }
            double q = a.Position;
            Assert.True(AxisModule.Vmove(a, YKE_DIRECTION.YKE_DIRECTION_INC, 30, 100));
            Assert.True(Rig.Until(() => a.Position > q + 1));
            // Vmove keeps running until Busy is cleared by hand.
            a.Busy = false;
            Assert.True(Rig.Until(() => !a.Busy));
        }

        [Fact]
        public void HomingFindsHomeRunsTheOffsetAndZeroesThere()
        {
            XB_Axis a = Axis(1);
            Assert.True(AxisModule.PMove(a, 40, 3, 100, YK_Controler.Posi_Mode.相对));
            Assert.True(Rig.Until(() => !a.Busy));
            a.HomeOffset = 2;
            a.Homeing = true;
            Assert.False(a.IsHomed);
            double atArrival = double.NaN;
            // LocationArrival first rises when the axis reaches the home offset (2 units from
            // home) and before IsHomed is set; the position is captured at that moment.
            Assert.True(Rig.Until(() => { if (double.IsNaN(atArrival) && a.LocationArrival) atArrival = a.Position; return a.IsHomed; }));
            Assert.Equal(2, atArrival, 2);
            // After homing the position at that offset point is set to 0.
            Assert.True(Rig.Until(() => a.Position == 0 && !a.Busy));
            a.HomeOffset = 0;
            Assert.True(AxisModule.PMove(a, 40, 1, 100));
            Assert.True(Rig.Until(() => !a.Busy));
            Assert.Equal(1, a.Position, 2);
        }

        [Fact]
        public void TaughtPointsRunOverPulseAndServoAxes()
        {
            XB_Axis z = Homed(2);
            YK_Axis x = Rig.Ready(0);
            z.DotPosition[5] = 1; z.DotPosition[6] = 4; z.DotPosition[7] = 2;
            z.DotMaxVel[5] = z.DotMaxVel[6] = z.DotMaxVel[7] = 40;
            x.DotPosition[6] = x.Position + 3; x.DotPosition[7] = x.Position + 1;
            x.DotMaxVel[6] = x.DotMaxVel[7] = 200;
            PLC.DotBusy = false;

            // A single-point move on the pulse axis sets DotFlag(6), keeps a nonzero RunTime and
            // clears DotRun.
            Run(() => AxisModule.DotMove(z, 6), () => z.DotFlag(6));
            Assert.True(z.RunTime > 0);
            Assert.False(z.DotRun[6]);

            // Z rises to its wait point 5 before X moves, then X goes to 6 and Z drops to 6.
            double x0 = x.Position;
            bool go = true, zAtWait = false, xEarly = false;
            Run(() =>
            {
                // go is true only on the first scan, so it acts as a one-scan start pulse.
                AxisModule.Dot_Run(x, z, 5, true, 6, true, go);
                go = false;
                zAtWait |= z.DotFlag(5);
                // xEarly records any X movement seen before Z reached its wait point.
                xEarly |= !zAtWait && Math.Abs(x.Position - x0) > 0.01;
            }, () => x.DotFlag(6) && z.DotFlag(6) && !PLC.DotBusy);
            Assert.True(zAtWait);
            Assert.False(xEarly);

            go = true;
            Run(() => { AxisModule.Dot_PRun(x, z, 7, true, go); go = false; }, () => x.DotFlag(7) && z.DotFlag(7) && !PLC.DotBusy);

            bool en = true;                              // EN dropped mid-move frees DotBusy
            go = true;
            Action d = () => { AxisModule.Dot_PRun(x, z, 6, en, go); go = false; };
            PLC.Work += d;
            try { Rig.Scan(); Assert.True(PLC.DotBusy); en = false; Rig.Scan(); Assert.False(PLC.DotBusy); }
            finally { PLC.Work -= d; }
            Assert.True(Rig.Until(() => !x.Busy && !z.Busy));
        }

        [Fact]
        public void TransportTakesUpstreamWaitsPassesDownstreamAndCountsUnits()
        {
            YK_Axis ax = Rig.Ready(1);
            for (int i = 0; i < 4; i++) { ax.DotPosition[i] = 1 + i; ax.DotMaxVel[i] = 300; }
            var near = new TransportUnit(new UnitObject(), ax, 1, 1, false, null, null);
            var t = new TransportUnit(new UnitObject(), ax, 2, 2, true, near, near);
            // Each step runs a TransportUnit move and scans until the axis reaches the expected
            // taught point.
            Action<int, int> go = (index, dot) => { t.DotMove(true, index); Assert.True(Rig.Until(() => ax.DotFlag(dot))); };
            // With the enable false, no move starts and Flag[1] stays clear.
            t.DotMove(false, 1);
            Assert.False(t.Flag[1]);
            go(1, 1);
            Assert.True(t.Flag[1]);
            go(2, 2);
            // Index 4 moves to point 3 without clearing Flag[1] or counting a unit.
            go(4, 3);
            Assert.True(t.Flag[1]);
            Assert.Equal(0ul, t.UnitObj.Count);
            // Index 3 clears Flag[1] and adds one to UnitObj.Count right away.
            t.DotMove(true, 3);
            Assert.False(t.Flag[1]);
            Assert.Equal(1ul, t.UnitObj.Count);

            // A unit built with these arguments counts on index 2 immediately, then moves to point
            // 1.
            var d = new TransportUnit(new UnitObject(), ax, 2, 1, false, near, near);
            d.DotMove(true, 2);
            Assert.Equal(1ul, d.UnitObj.Count);
            Assert.True(Rig.Until(() => ax.DotFlag(1)));
        }
    }
}

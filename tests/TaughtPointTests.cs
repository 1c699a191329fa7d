/*
 * Tests taught-point moves on the servo axes: single, multi-axis and synchronized DotMove, and the
 * step-chain calls Dot_PRun, Dot_Run and Dot_Run1, which are driven from a PLC.Work handler with a
 * one-scan start flag. PLC.DotBusy works as a lock between chain steps: a step holds it while
 * moving and frees it when it finishes, stops or loses its enable. Teach sets up the axes and
 * points, and Run checks that the first scan started the move before waiting for it to finish. A
 * simulated cylinder hooked to OutputWork lets Dot_Run follow valve and sensor timing. Each test
 * ends with Dispose sending the axes back to 0.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using IxroNix.Data;
using IxroNix.Data.Mem;
using YKCat2;
using Xunit;

namespace IxroNix.YKM.Tests
{
    // Taught-point moves and dispensing step chains, called once per scan from a PLC.Work handler.
    public unsafe class TaughtPointTests : IDisposable
    {
        /// <summary>
        /// Underlying values are P0=0, P1=1, Wait=2, Glue=3, Pass=4, so Pt.Glue names the same
        /// point as (ushort)3.
        /// </summary>
        enum Pt { P0, P1, Wait, Glue, Pass }

        // The motion calls do nothing while PLCRun is off (PlcTests' PLC.Stop() leaves it off);
        // no step holds DotBusy.
        public TaughtPointTests()
        {
            Rig.Start();
            PLC.PLCRun = true;
            PLC.DotBusy = false;
        }

        // After each test the powered axes are back at rest at 0, where Rig.Ready's homing puts them.
        public void Dispose()
        {
            var ax = YK_Controler.Card.Axis.Where(a => a.PowerOn && a.Position != 0).ToList();
            foreach (var a in ax) YK_Controler.PMove(a, 2000, 0, YK_Controler.Posi_Mode.绝对);
            Assert.True(Rig.Until(() => ax.All(a => !a.Busy)));
        }

        // Axes 0..n-1 powered and homed, point pt taught at pos + axis index.
        static YK_Axis[] Teach(int pt, double pos, int n = 8)
        {
            var ax = new YK_Axis[n];
            // Axis i gets pos + i, so the axes end at different positions; all use the same speed
            // of 400 units/s.
            for (int i = 0; i < n; i++) { ax[i] = Rig.Ready(i); ax[i].DotPosition[pt] = pos + i; ax[i].DotMaxVel[pt] = 400; }
            return ax;
        }

        /// <summary>
        /// True only when every given axis has its DotFlag set for pt.
        /// </summary>
        static bool At(int pt, params YK_Axis[] ax) => ax.All(a => a.DotFlag(pt));

        // Runs work once per scan: the first scan must start the move, then until done.
        static void Run(Action work, Func<bool> done, Func<bool> started)
        {
            PLC.Work += work;
            try
            {
                Rig.Scan();
                Assert.True(started());
                Assert.True(Rig.Until(done));
                // Two more scans after done let flags such as DotRun and DotBusy settle before the
                // caller asserts.
                Rig.Scan(2);
            }
            finally { PLC.Work -= work; }
        }

        /// <summary>
        /// Turns Stopwatch ticks into milliseconds: with a Frequency of 10,000,000, 50,000 ticks
        /// give 5 ms.
        /// </summary>
        static double Ms(ulong ticks) => ticks * 1000.0 / Stopwatch.Frequency;

        [Fact]
        public void DotMoveReachesThePointClearsDotRunRaisesDotFlagAndKeepsRunTime()
        {
            var x = Teach(3, 5.37);
            var arrived = new List<uint>();
            // The handler is attached to x[0] only, so each arrival at point 3 records that axis's
            // Num, 0.
            YK_Axis.DotFlagChangeEventHandler h = (a, n) => { if (n == 3 && a.DotFlag(3)) arrived.Add(a.Num); };
            x[0].DotFlagChange += h;
            try
            {
                // The expected time is distance over speed; the lower bound is 90% of it, and 2 s
                // of slack allow for scan and sleep delays.
                double ms = Math.Abs(x[0].Position - 5.37) / 400 * 1000;
                Run(() => YK_Controler.DotMove(x[0], 3), () => At(3, x[0]), () => x[0].DotRun[3] && x[0].Busy);
                Assert.False(x[0].DotRun[3]);
                Assert.InRange(Ms(x[0].RunTime), ms * 0.9, ms + 2000);

                for (int i = 0; i < 8; i++) x[i].DotPosition[3] = 20.5 + i;
                // Every axis moves from 5.37 + i to 20.5 + i, a distance of 15.13, so at 400
                // units/s about 37.8 ms is expected.
                ms = 15.13 / 400 * 1000;
                Run(() => YK_Controler.DotMove(x[0], x[1], x[2], x[3], x[4], x[5], x[6], x[7], (ushort)3), () => At(3, x), () => x[0].DotRun[3] && x.All(a => a.Busy));
                Assert.False(x[0].DotRun[3]);
                Assert.InRange(Ms(x[0].RunTime), ms * 0.9, ms + 2000);

                for (int i = 0; i < 3; i++) x[i].DotPosition[3] = 9 + i;
                // x[..3] takes the first three axes; Pt.Glue is point 3.
                Run(() => YK_Controler.DotMove(x[0], x[1], x[2], Pt.Glue), () => At(3, x[..3]), () => x[0].DotRun[3]);
                Assert.False(x[0].DotRun[3]);
                Assert.Equal(new uint[] { 0, 0, 0 }, arrived);
            }
            finally { x[0].DotFlagChange -= h; }
        }

        [Fact]
        public void DotSyncMoveBringsTwoToEightAxesToThePointTogether()
        {
            var x = Teach(3, 30);
            // Checking the second axis's Busy shows that the sync move started every axis, not
            // only the first.
            Run(() => YK_Controler.DotSyncMove(x[0], x[1], 3), () => At(3, x[0], x[1]), () => x[1].Busy);
            for (int i = 0; i < 8; i++) x[i].DotPosition[3] = 40 + i;
            // The started check uses the last axis, x[7], for the same reason.
            Run(() => YK_Controler.DotSyncMove(x[0], x[1], x[2], x[3], x[4], x[5], x[6], x[7], Pt.Glue), () => At(3, x), () => x[7].Busy);
            Assert.False(x[0].DotRun[3]);
        }

        [Fact]
        public void DotPRunStepsTakeDotBusyInTurnAndAStopFreesIt()
        {
            var x = Teach(3, 8.25);
            for (int i = 0; i < 8; i++) { x[i].DotPosition[4] = 3 + i; x[i].DotMaxVel[4] = 400; }
            bool run0 = true, run1 = true, passed = false;
            Action w = () =>
            {
                // Only the first call sees run0 true, so this step starts once; run1 stays true,
                // so the second step keeps asking.
                YK_Controler.Dot_PRun(x[0], (ushort)3, true, run0);
                passed |= x[0].DotFlag(3);
                YK_Controler.Dot_PRun(x[0], x[1], x[2], x[3], x[4], x[5], x[6], x[7], Pt.Pass, true, run1);
                run0 = false;
            };
            // On the first scan the first step holds DotBusy and x[1] is still idle, which shows
            // the second step has not started.
            Run(w, () => At(4, x), () => PLC.DotBusy && x[0].Busy && !x[1].Busy);
            Assert.True(passed);                         // the second step waited for the first
            Assert.False(PLC.DotBusy);

            for (int i = 0; i < 8; i++) x[i].DotPosition[4] = 60 + i;
            run1 = true;
            PLC.Work += w;
            try
            {
                Rig.Scan(3);
                Assert.True(PLC.DotBusy);
                // A drive alarm on axis 5 stops the step partway, and DotBusy is released.
                SimCard.SetDriveAlarm(5, 1);             // an axis stop ends the step and frees DotBusy
                Rig.Scan(3);
                Assert.False(PLC.DotBusy);
                run1 = false;
            }
            finally { PLC.Work -= w; SimCard.SetDriveAlarm(5, 0); PLC.Alm[0, 5] = false; Rig.Scan(2); }
            // The stopped axes never reached point 4.
            Assert.False(At(4, x));
        }

        // EN dropped mid-move, with no axis stop, ends the step and frees DotBusy, in each family.
        [Fact]
        public void DroppingEnMidMoveFreesDotBusy()
        {
            var x = Teach(3, 50, 4);
            for (int i = 0; i < 4; i++) { x[i].DotPosition[2] = 40; x[i].DotMaxVel[2] = 400; }
            var steps = new Action<bool, bool>[]
            {
                (en, run) => YK_Controler.Dot_PRun(x[0], (ushort)3, en, run),
                (en, run) => YK_Controler.Dot_Run(x[0], x[1], (ushort)3, en, run),
                (en, run) => YK_Controler.Dot_PRun(x[0], Pt.Glue, en, run),
                (en, run) => YK_Controler.Dot_Run(x[0], x[1], x[2], x[3], Pt.Glue, en, run),
                (en, run) => YK_Controler.Dot_Run(x[0], x[1], x[2], Pt.Wait, true, Pt.Glue, en, run),
                (en, run) => YK_Controler.Dot_Run(x[0], x[1], x[2], x[3], (ushort)2, true, (ushort)3, en, run),
            };
            foreach (var step in steps)
            {
                bool en = true, run = true;
                // run is cleared after the first call, so each step gets a one-scan start, while
                // en stays under the test's control.
                Action w = () => { step(en, run); run = false; };
                PLC.Work += w;
                try
                {
                    Rig.Scan();
                    Assert.True(PLC.DotBusy);
                    en = false;
                    Rig.Scan();
                    Assert.False(PLC.DotBusy);
                }
                finally { PLC.Work -= w; }
                Assert.True(Rig.Until(() => x.All(a => !a.Busy)));
                // Each family starts again from 0, so every step really moves toward its point.
                foreach (var a in x) YK_Controler.PMove(a, 2000, 0, YK_Controler.Posi_Mode.绝对);
                Assert.True(Rig.Until(() => x.All(a => !a.Busy)));
            }
        }

        // The cylinder on valve Y1.12 (card byte 3 bit 4), On X1.12 / Off X1.13 (input byte 3 bits 4/5).
        static bool stuck;
        /// <summary>
        /// Runs on OutputWork so that within each scan the sensor inputs follow the valve output
        /// written in that scan.
        /// </summary>
        static void CylinderFollowsValve()
        {
            YKE_BOOL v = default;
            ProCon.YKM_ReadDigitalOutputBit(0, 3, 4, ref v);
            SimCard.SetInput(3, 4, v != YKE_BOOL.YKE_BOOL_FALSE && !stuck);
            SimCard.SetInput(3, 5, v == YKE_BOOL.YKE_BOOL_FALSE && !stuck);
        }

        [Fact]
        public void DotRunWithACylinderRaisesMovesAndDropsOnlyWithDropAndStopsOnAnAlarm()
        {
            YK_Axis a = Teach(3, 6.5, 1)[0];
            var z = new Cylinder(1.12, 1.12, 1.13, 100);
            bool run = false, drop = true;
            Action sim = CylinderFollowsValve, w = () => { YK_Controler.Dot_Run(a, z, drop, (ushort)3, true, run); run = false; };
            PLC.OutputWork += sim;
            try
            {
                z.Valve = true;
                Rig.Scan(3);
                run = true;
                // On the first scan the valve is off and the axis is idle: the cylinder is raised
                // before the move starts.
                Run(w, () => !PLC.DotBusy, () => !z.Valve && !a.Busy);   // raised first, no move yet
                // With drop set, the valve turns back on after the move and the On sensor confirms
                // it.
                Assert.True(At(3, a) && z.Valve && z.On);

                stuck = true;                              // the cylinder does not rise: alarm
                a.DotPosition[3] = 12;
                run = true;
                Run(w, () => !PLC.DotBusy, () => PLC.DotBusy);
                // With neither sensor present the cylinder raises ALM, the step ends, and the axis
                // stays at its old point 6.5.
                Assert.True(z.ALM);
                Assert.Equal(6.5, a.Position, 3);

                stuck = false;                             // back in place: the alarm clears
                Rig.Scan(2);
                drop = false;
                run = true;
                Run(w, () => !PLC.DotBusy, () => PLC.DotBusy);
                // With drop off, the move ends with the valve off and the cylinder up.
                Assert.True(At(3, a) && !z.Valve && z.Off);
            }
            finally { PLC.OutputWork -= sim; stuck = false; z.Valve = false; Rig.Scan(); SimCard.SetInput(3, 5, false); Rig.Scan(); }
        }

        [Fact]
        public void DotRun1WithServoZRaisesBothZBeforeTheMoveAndDropsThemOnlyWithDrop()
        {
            var x = Teach(3, 10, 6);                       // 1X 1Y 1Z 2X 2Z C
            YK_Axis z1 = x[2], z2 = x[4];
            z1.DotPosition[2] = 4; z2.DotPosition[2] = 5; z1.DotMaxVel[2] = z2.DotMaxVel[2] = 400;
            bool run = true, drop = true;
            int early = 0;
            Action w = () =>
            {
                YK_Controler.Dot_Run1(x[0], x[1], z1, x[3], z2, x[5], Pt.Wait, drop, Pt.Glue, true, run);
                run = false;
                bool planar = x[0].Busy || x[1].Busy || x[3].Busy || x[5].Busy;
                // A Z axis counts as dropping once it is Busy with point 3 as its target.
                bool zDown = z1.Busy && z1.TargetPosition == z1.DotPosition[3] || z2.Busy && z2.TargetPosition == z2.DotPosition[3];
                // early counts scans where a planar axis moves before both Z axes are at wait
                // point 2, or a Z drops before the planar axes are at point 3.
                if (planar && !At(2, z1, z2) || zDown && !At(3, x[0], x[1], x[3], x[5])) early++;
            };
            // On the first scan only the Z axes are moving, so they rise before any planar motion.
            Run(w, () => !PLC.DotBusy, () => PLC.DotBusy && z1.Busy && !x[0].Busy);
            Assert.True(At(3, x));
            for (int i = 0; i < 6; i++) x[i].DotPosition[3] = 14 + i;
            run = true; drop = false;
            Run(w, () => !PLC.DotBusy, () => PLC.DotBusy && z1.Busy && !x[0].Busy);
            // Without drop, the planar axes reach point 3 while both Z axes stay at wait point 2.
            Assert.True(At(3, x[0], x[1], x[3], x[5]) && At(2, z1, z2));
            Assert.Equal(0, early);
        }

        [Fact]
        public void VelLimitLowersThePathSpeedUntilEveryAxisIsWithinItsLimit()
        {
            double v = 200;                                // shares 120/160 -> 100/133 -> 75/100
            Assert.True(YK_Controler.VelLimit(new[] { 0.0, 0 }, new[] { 30.0, 40 }, new[] { 100.0, 100 }, ref v));
            // The largest share must fit its limit: 200 * 100/160 = 125, which gives shares of 75
            // and 100.
            Assert.Equal(125, v, 6);
            v = 200;
            // A single axis with limit 80 caps the path speed at exactly 80.
            Assert.True(YK_Controler.VelLimit(new[] { 1.0 }, new[] { 5.0 }, new[] { 80.0 }, ref v));
            Assert.Equal(80, v);
            // Arrays of different lengths return false and leave v untouched.
            Assert.False(YK_Controler.VelLimit(new[] { 0.0 }, new[] { 1.0, 2 }, new[] { 9.0 }, ref v));
            Assert.Equal(80, v);
        }

        [Fact]
        public void StopReciprocatingMoveStopsTheRunningBufferAndTheStatesShowIt()
        {
            YK_Axis a = Rig.Ready(6);
            SimCard.LoadApiBuffer(6, 5, 1, 100, 20);
            Rig.Scan(2);
            NES_ApiBufferStatus s = YK_Controler.GetReciprocatingMoveStates(a);
            Assert.Equal(1u, s.running);
            // The running buffer reports a count strictly between none and all 20.
            Assert.InRange(s.count, 1u, 19u);
            Assert.True(a.Busy);
            YK_Controler.StopReciprocatingMove(a);
            Rig.Scan(2);
            s = YK_Controler.GetReciprocatingMoveStates(a);
            // After the stop, both running and count read 0.
            Assert.Equal(0u, s.running + s.count);
            double p = a.Position;
            Rig.Scan(5);
            Assert.False(a.Busy);
            // Five more scans leave the position unchanged, so the axis has really stopped.
            Assert.Equal(p, a.Position);
        }
    }
}

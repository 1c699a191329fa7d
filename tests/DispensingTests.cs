/*
 * Tests dispensing groups that queue output switchings and delays in a card group buffer and then
 * run it with Execute. Queue puts the same seven entries into a group in different compare modes,
 * and Trace polls the outputs while reading the current mark, so a run is checked as the mark at
 * which each output switched. Ax starts the rig on each access and returns the shared card axes.
 * GetState is called before buffer, mark or status reads so that they reflect the card.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using IxroNix.Data;
using Xunit;
using M = IxroNix.YKM.Group.GROUP_COMPARE_MODE;

namespace IxroNix.YKM.Tests
{
    public class DispensingTests
    {
        static List<YK_Axis> Ax { get { Rig.Start(); return YK_Controler.Card.Axis; } }

        // n outputs from word.00 on (card byte 2*word, past Y_Bytes: only the group drives them).
        static DigitalOutput[] Outs(int word, int n)
        {
            var o = new DigitalOutput[n];
            // For word 4, i = 0 to 3 gives 4.00 to 4.03, which is card byte 8, bits 0 to 3.
            for (int i = 0; i < n; i++) o[i] = new DigitalOutput(i, word + i / 100.0);
            return o;
        }

        // Queues the same run in three mapped modes plus the plain one:
        // 0,1 single pulses of 100/150 ms, 2 two 100/100 ms pulses, delay 400 (mark 4),
        // 3 on (mark 5), delay 400 (mark 6), 3 off (mark 7).
        delegate void OutFn(DigitalOutput o, bool v, M m, uint count, double on, double off, uint mark);
        /// <summary>
        /// Five outputs and two delays make seven buffer entries, the drop in free buffer that the
        /// first test checks.
        /// </summary>
        static void Queue(OutFn output, Action<double, uint> delay, DigitalOutput[] o, M single1, M single2, M train)
        {
            output(o[0], true, single1, 0, 100, 0, 1);
            output(o[1], true, single2, 0, 150, 0, 2);
            output(o[2], true, train, 2, 100, 100, 3);
            delay(400, 4);
            output(o[3], true, M.YKE_GROUP_COMPARE_START_IMMEDIATELY, 0, 0, 0, 5);
            delay(400, 6);
            output(o[3], false, M.YKE_GROUP_COMPARE_START_IMMEDIATELY, 0, 0, 0, 7);
        }

        // Scans until done; per output its switchings as " 1@mark" / " 0@mark".
        static string[] Trace(DigitalOutput[] o, Func<uint> mark, Func<bool> done)
        {
            var seen = new string[o.Length];
            var on = new bool[o.Length];
            Assert.True(Rig.Until(() =>
            {
                // done is read before the outputs are sampled, so switchings in the scan that ends
                // the run are still recorded.
                bool d = done();
                for (int i = 0; i < o.Length; i++)
                    if (o[i].Out != on[i]) { on[i] = !on[i]; seen[i] += (on[i] ? " 1@" : " 0@") + mark(); }
                return d;
            }));
            return seen;
        }

        /// <summary>
        /// The three pulsed outputs switch on and off while the mark reads 4, during the first
        /// delay; output 3 follows the later marks 6 and 7.
        /// </summary>
        static readonly string[] Expected = { " 1@4 0@4", " 1@4 0@4", " 1@4 0@4 1@4 0@4", " 1@6 0@7" };

        [Fact]
        public void QueuedOutputsSwitchAtTheirMarksInEveryModeAndTheStatusFollows()
        {
            var xy = new DispensingXY(2, Ax[0], Ax[1]);
            var o = Outs(4, 4);
            xy.GetState();
            uint free = xy.GetFreeBuffer();
            Queue((y, v, m, n, on, off, k) => xy.Output_Out(y, v, 0, m, 0, n, on, off, k), xy.BufDelay, o, M.POINT_ON, M.PASS_ON, M.POINT_PLUSE);
            // Queuing alone takes 7 from the free count and sets Busy, before Execute runs
            // anything.
            xy.GetState();
            Assert.Equal(free - 7, xy.GetFreeBuffer());
            Assert.True(xy.Busy);
            xy.Execute();
            // Right after Execute the run is not done and the mark is already 4, so the three
            // pulses do not wait for their own marks.
            Assert.False(xy.CheckBufferOK());
            Assert.Equal(4u, xy.GetCurMark());
            Assert.Equal(Expected, Trace(o, () => { xy.GetState(); return xy.GetCurMark(); }, xy.CheckBufferOK));
            Assert.False(xy.Busy);
            Assert.Equal(free, xy.GetFreeBuffer());
            Assert.Equal(7u, xy.GetCurMark());

            // XZ runs the same entries with the other three mapped modes and must give the same
            // trace.
            var xz = new DispensingXZ(3, Ax[0], Ax[2]);
            o = Outs(5, 4);
            Queue((y, v, m, n, on, off, k) => xz.Output_Out(y, v, 0, m, 0, n, on, off, k), xz.BufDelay, o, M.SINGLE_TIME_DIST, M.AT_SINGLE_TIME_DIST, M.DASH);
            xz.Execute();
            Assert.Equal(Expected, Trace(o, () => { xz.GetState(); return xz.GetCurMark(); }, xz.CheckBufferOK));
        }

        [Fact]
        public void ZeroDelayQueuesNothing()
        {
            // Both groups use index 4, so xz reads the buffer that xy measured; a zero delay from
            // either one leaves the free count unchanged.
            var xy = new DispensingXY(4, Ax[0], Ax[1]);
            var xz = new DispensingXZ(4, Ax[0], Ax[2]);
            xy.GetState();
            uint free = xy.GetFreeBuffer();
            xy.BufDelay(0, 1);
            xz.BufDelay(0, 1);
            xz.GetState();
            Assert.Equal(free, xz.GetFreeBuffer());
        }

        [Fact]
        public void PauseFreezesResumeGoesOnAndBusyFalseStopsARunningGroup()
        {
            var d = new DispensingXYZ(5, Ax[0], Ax[1], Ax[2]);
            var y = Outs(6, 1)[0];
            d.Output_Out(y, true, 0, M.YKE_GROUP_COMPARE_START_IMMEDIATELY, mark: 1);
            d.BufDelay(150, 2);
            d.Output_Out(y, false, 0, M.YKE_GROUP_COMPARE_START_IMMEDIATELY, mark: 3);
            d.BufDelay(60000, 4);
            d.Execute();
            d.Pause();
            var sw = Stopwatch.StartNew();
            // Used here only to wait about 300 ms; its result is not checked.
            Rig.Until(() => sw.ElapsedMilliseconds > 300, 400);
            d.GetState();
            Assert.True(y.Out);                              // the 150 ms delay did not run out
            // Paused on the 150 ms delay: running is 0 and the mark stays at 2.
            Assert.Equal(0u, d.GroupStatus.running);
            Assert.Equal(2u, d.GetCurMark());
            d.Resume();
            Assert.True(Rig.Until(() => !y.Out, 1000));
            // Busy = false stops the group and drops the 60 s delay still queued, so the buffer
            // reports done at once.
            d.Busy = false;
            Assert.True(d.CheckBufferOK());                 // the 60 s delay was dropped
            Assert.Equal(0u, d.GroupStatus.running);
        }

        [Fact]
        public void PathParamReinitialisesTheRegisteredGroupOverItsAxes()
        {
            var xyz = new DispensingXYZ(0, Ax[0], Ax[1], Ax[2]);
            var ca = new DispensingXYZCA(1, Ax[0], Ax[1], Ax[2], Ax[3], Ax[4]);
            // Groups is cleared and refilled so that Path_Param finds these two groups; afterwards
            // both buffers are back to 4096 free even with a delay queued.
            YK_Controler.Groups.Clear();
            YK_Controler.Groups.Add(xyz.ToGroup());
            YK_Controler.Groups.Add(ca.ToGroup());
            xyz.BufDelay(50, 1);
            ca.BufDelay(50, 1);
            xyz.Path_Param();
            ca.Path_Param();
            xyz.GetState();
            ca.GetState();
            Assert.Equal(4096u, xyz.GetFreeBuffer());
            Assert.Equal(4096u, ca.GetFreeBuffer());
            Assert.False(ca.Busy);

            int errs = PLC.ErrList.Count;
            // An axis the card lacks makes InitGroup add exactly one entry to PLC.ErrList.
            new Group(9, new uint[] { 0, 99 }).InitGroup(false, 64);    // the card has no axis 99
            Assert.Equal(errs + 1, PLC.ErrList.Count);
        }

        [Fact]
        public void ToGroupListsTheAxesInXYZCAOrder()
        {
            // ToGroup keeps the group index and lists axis numbers in X, Y, Z, C, A order, as the
            // constructors take them.
            Group g = new DispensingXYZCA(7, Ax[5], Ax[4], Ax[3], Ax[2], Ax[1]).ToGroup();
            Assert.Equal(7u, g.GroupIndex);
            Assert.Equal(new uint[] { 5, 4, 3, 2, 1 }, g.Axiss);
            Assert.Equal(new uint[] { 3, 1 }, new DispensingXY(7, Ax[3], Ax[1]).ToGroup().Axiss);
            Assert.Equal(new uint[] { 3, 1, 2 }, new DispensingXYZ(7, Ax[3], Ax[1], Ax[2]).ToGroup().Axiss);
            Assert.Equal(new uint[] { 3, 2 }, new DispensingXZ(7, Ax[3], Ax[2]).ToGroup().Axiss);
        }
    }
}

/*
 * Checks the static PLC core that every other test class shares: the scan's event order,
 * continuous running and stopping, per-call edge detection, on-delay timers, bit/word/byte
 * addressing, and shared-memory tables. The assembly attribute turns off parallel test runs
 * because all tests work on the same static PLC state. Each test detaches its handlers in a
 * finally block so they never fire in later scans.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using IxroNix.Data;
using IxroNix.Data.Main.BaseStructure;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxroNix.YKM.Tests
{
    public class PlcTests
    {
        [Fact]
        public void ScanRaisesInputWorkOutputInOrderWhileRunning()
        {
            var order = new List<string>();
            Action i = () => order.Add("in"), w = () => order.Add("work"), o = () => order.Add("out");
            PLC.InputWork += i; PLC.Work += w; PLC.OutputWork += o;
            try
            {
                // A manual Scan raises InputWork, Work and OutputWork once each, in that order.
                PLC.Scan();
                Assert.Equal(new[] { "in", "work", "out" }, order);
                // Run scans on its own, so after 30 ms the list holds more than two scans' worth
                // of entries (more than 6).
                PLC.Run();
                Assert.True(PLC.PLCRun);
                Thread.Sleep(30);
                PLC.Stop();
                Assert.False(PLC.PLCRun);
                Assert.True(order.Count > 6);
                int n = order.Count;
                Thread.Sleep(20);
                // After Stop no scan runs, so the count stays fixed through a further 20 ms.
                Assert.Equal(n, order.Count);
            }
            finally { PLC.InputWork -= i; PLC.Work -= w; PLC.OutputWork -= o; PLC.PLCRun = true; }
        }

        [Fact]
        public void EdgesFollowCallOrderWithinEachScan()
        {
            var seen = new List<string>();
            bool a = false, b = false;
            // DF and DFN keep their last input per call position within a scan, so this handler
            // owns two slots; DF reports only a false-to-true change, while DFN reports a change
            // either way.
            Action w = () => seen.Add($"{PLC.DF(a)}{PLC.DFN(b)}");
            PLC.Work += w;
            try
            {
                PLC.Scan(); seen.Clear();   // settle this handler's slots
                PLC.Scan();                 // nothing yet
                a = true; b = true; PLC.Scan();   // rising a, change b
                PLC.Scan();                 // held: no edge, no change
                a = false; b = false; PLC.Scan(); // falling: DF false, DFN true
                Assert.Equal(new[] { "FalseFalse", "TrueTrue", "FalseFalse", "FalseTrue" }, seen);
            }
            finally { PLC.Work -= w; }
        }

        [Fact]
        public void OnDelayTimerReachesOutAfterPresetAndDropsWithEnable()
        {
            // The timer's Out rises only once the enable has stayed on for the preset (40) and a
            // later call sees the time passed; turning the enable off drops Out at once.
            var t = PLC.T[5];
            t.Tim(true, 40);
            Assert.False(t.Out);
            Thread.Sleep(60);
            t.Tim(true, 40);
            Assert.True(t.Out);
            t.Tim(false, 40);
            Assert.False(t.Out);
            // A preset of 1 in Tim_Type.Ms100 units has not run out after 20 ms, so Out stays
            // false.
            t.Tim(true, 1, PLC.Tim_Type.Ms100);
            Thread.Sleep(20);
            t.Tim(true, 1, PLC.Tim_Type.Ms100);
            Assert.False(t.Out);
        }

        [Fact]
        public unsafe void BitsLandInTheirWordAndByte()
        {
            PLC.Y[3.10] = true;                      // word 3, bit 10 -> high byte, bit 2
            Assert.Equal(1 << 2, PLC.WY[3].Byte[1]);
            PLC.Y[3.10] = false;
            Assert.Equal(0, PLC.WY[3].Byte[1]);
            PLC.WX[2].Byte[0] = 0x08;                // byte 4 = word 2 low byte, bit 3
            Assert.True(PLC.X[2.03]);
            // Bit number 2*16+3 = 35 converts back to the address 2.03, the same bit.
            Assert.True(PLC.X[Bit16_CH.No_To_Addr(2 * 16 + 3)]);
            // Each word holds two bytes, so word 2's low byte is byte 2*2 = 4.
            Assert.Equal(4, new Bit16_CH(2.03).Bit8_CH.CH);
        }

        [Fact]
        public unsafe void NonMasterTableSeesTheMastersBytes()
        {
            // A fresh name keeps this memory apart from anything else in the process.
            string name = "t" + Guid.NewGuid().ToString("N");
            var master = new PlcBase<Life_Base>(ShareMemoryType.Memory, name, "Life", 4, true);
            master.Bit_Base[2].CurrentValue = 77;
            // Opening with master false attaches to the same named memory, so writes are seen from
            // both sides.
            var other = new PlcBase<Life_Base>(ShareMemoryType.Memory, name, "Life", 4, false);
            Assert.Equal(77ul, other.Bit_Base[2].CurrentValue);
            other.Bit_Base[0].CurrentValue = 5;
            Assert.Equal(5ul, master.Bit_Base[0].CurrentValue);
            // A table name that the master never created cannot be opened and throws.
            Assert.Throws<System.IO.FileNotFoundException>(() => new PlcBase<Life_Base>(ShareMemoryType.Memory, name, "Missing", 1, false));
        }
    }
}

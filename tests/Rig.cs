/*
 * Gives every test class one simulated controller per test process and lets tests scan it by hand.
 * Start runs only once and is called by each helper before use. Until is the common wait: it
 * scans, checks the condition and sleeps 1 ms, so timers and simulated motion move forward between
 * checks. Ready puts a servo axis into a state where moves can start.
 */
using System;
using System.Diagnostics;
using System.Threading;
using IxroNix.Data;
using YKCat2;
using Xunit;

namespace IxroNix.YKM.Tests
{
    // One master Init per test process on the simulated card, scanned by hand.
    static class Rig
    {
        /// <summary>
        /// A unique process name keeps this run's shared memory apart from other test processes.
        /// </summary>
        public static readonly string Process = "t" + Guid.NewGuid().ToString("N");
        static bool started;

        public static void Start()
        {
            if (started) return;
            SimCard.Reset(8, 1);
            // Init is called with the master flag set, so this process creates the shared memory.
            Assert.Equal("", YK_Controler.Init(ShareMemoryType.Memory, Process, true));
            YK_Controler.Enable = true;
            YK_Controler.X_Bytes = 4;
            YK_Controler.Y_Bytes = 4;
            PLC.PLCRun = true;
            started = true;
            // A few scans let the first InputWork/OutputWork pass fill the I/O images.
            Scan(3);
        }

        public static void Scan(int n = 1)
        {
            for (int i = 0; i < n; i++) PLC.Scan();
        }

        // Scans until cond holds, up to ms milliseconds.
        public static bool Until(Func<bool> cond, int ms = 3000)
        {
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < ms)
            {
                PLC.Scan();
                // The condition is checked after each scan, so it sees the result of that scan.
                if (cond()) return true;
                Thread.Sleep(1);
            }
            // False on timeout; callers assert it, so a stuck move fails the test instead of
            // hanging.
            return false;
        }

        // A powered, homed axis at rest, free of alarms.
        public static YK_Axis Ready(int n)
        {
            Start();
            YK_Axis a = YK_Controler.Card.Axis[n];
            // Drive alarm, limit switches and emergency are cleared before power-on, so the axis
            // can start moving.
            SimCard.SetDriveAlarm((uint)n, 0);
            SimCard.SetLimitSwitch((uint)n, false, false);
            SimCard.SetEmergency(false);
            a.Busy = false;
            a.PowerOn = true;
            // Two scans let power-on and the cleared inputs take effect before the homed check.
            Scan(2);
            if (!a.IsHomed)
            {
                a.Homeing = true;
                Assert.True(Until(() => a.IsHomed));
            }
            return a;
        }
    }
}

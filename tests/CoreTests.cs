/*
 * xUnit tests that drive the simulated card through the Rig helpers: Rig.Start and Rig.Ready set
 * up the card and an axis, Rig.Scan runs PLC scans, and Rig.Until polls a condition up to a time
 * limit. SimCard injects inputs, alarms, limits and bus state, and ProCon reads card outputs back,
 * so assertions check what reached the card and not only the PLC image. The card, PLC tables and
 * axes are static and shared between tests, so several tests put back what they change:
 * TurnDistance, added outputs, latched Alm rows, event handlers and life units.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using IxroNix.Data;
using YKCat2;
using Xunit;

namespace IxroNix.YKM.Tests
{
    public class CoreTests
    {
        /// <summary>
        /// Reads one output bit straight from card 0 with the vendor call and fails the test on any
        /// result but YKE_OK; only YKE_BOOL_TRUE counts as on.
        /// </summary>
        static bool CardOut(uint ch, uint bit)
        {
            YKE_BOOL v = default;
            Assert.Equal(YKE_RESULT_CODE.YKE_OK, ProCon.YKM_ReadDigitalOutputBit(0, ch, bit, ref v));
            return v == YKE_BOOL.YKE_BOOL_TRUE;
        }

        // Runs action from a PLC.Work handler on every scan while body runs.
        static void WithWork(Action work, Action body)
        {
            // The finally removes the handler even when body throws, so a failed assertion cannot
            // leave the work action running in the scans of later tests.
            PLC.Work += work;
            try { body(); }
            finally { PLC.Work -= work; }
        }

        /// <summary>
        /// TurnDistance 25 written on master axis 2 reads back as 25 on a second, non-master card,
        /// so both cards read one shared profile.
        /// </summary>
        [Fact]
        public unsafe void InitAsMasterAndNonMasterSharesTheProfileAndColseDropsTheAxes()
        {
            Rig.Start();
            YK_Card master = YK_Controler.Card;
            Assert.Equal(8, master.Axis.Count);
            Assert.Equal(8, master.Encoder.Count);
            master.Axis[2].TurnDistance = 25;
            // The finally puts the master card and the rig's TurnDistance of 20 back for later
            // tests.
            try
            {
                // Init over the same Rig.Process memory with false as the last argument gives a
                // card that is not master.
                Assert.Equal("", YK_Controler.Init(ShareMemoryType.Memory, Rig.Process, false));
                Assert.False(YK_Controler.Card.IsMaster);
                Assert.Equal(8, YK_Controler.Card.Axis.Count);
                Assert.Equal(25, YK_Controler.Card.Axis[2].TurnDistance);
            }
            finally { YK_Controler.Card = master; master.Axis[2].TurnDistance = 20; }

            // Colse only shows on the axis flags after scans: the axis readied beforehand reads
            // unpowered and not homed once two scans have run.
            YK_Axis a = Rig.Ready(3);
            YK_Controler.Colse();
            Rig.Scan(2);
            Assert.False(a.PowerOn);
            Assert.False(a.IsHomed);
        }

        [Fact]
        public unsafe void ScanReadsInputsAndWritesOutputsByteOrBitWithY_EX()
        {
            Rig.Start();
            // Card input byte 1 bit 2 lands in WX[0] bit 8 + 2 = 10, so after a scan it reads as
            // X[0.10].
            SimCard.SetInput(1, 2, true);                    // byte 1 = WX[0] high byte
            PLC.Y[0.03] = true;                             // byte 0 bit 3
            // Y[0.03] reaches card byte 0 bit 3 on this scan, and clearing it drops the bit on the
            // next one.
            Rig.Scan();
            Assert.Equal(1 << 2, PLC.WX[0].Byte[1]);
            Assert.True(PLC.X[0.10]);
            Assert.True(CardOut(0, 3));
            PLC.Y[0.03] = false;
            Rig.Scan();
            Assert.False(CardOut(0, 3));
            SimCard.SetInput(1, 2, false);

            var timed = new DigitalOutput(1, 1.05);          // byte 2 bit 5, owned by the card
            // Y word 1 bit 5 is card byte 2 bit 5 and Y[1.01] is byte 2 bit 1, so both outputs
            // share one card byte.
            YK_Controler.Card.ControlerY.Add(timed);
            // The finally takes the output back out of ControlerY and scans with Y_EX and Y[1.01]
            // low, so card byte 2 is off for other tests.
            try
            {
                // After SetTimeOut(0.05) the output reads on after one scan and then turns itself
                // off; Rig.Until allows up to 1000 ms, and the card bit follows it to off.
                timed.SetTimeOut(0.05);
                PLC.Y[1.01] = true;                          // same byte, written bit by bit
                Rig.Scan();
                Assert.True(PLC.Y[1.05]);
                Assert.True(CardOut(2, 1));
                Assert.True(Rig.Until(() => !PLC.Y[1.05], 1000));
                Assert.False(CardOut(2, 5));
            }
            finally { YK_Controler.Card.ControlerY.Remove(timed); timed.Y_EX = false; PLC.Y[1.01] = false; Rig.Scan(); }
        }

        [Fact]
        public void DigitalInputOutputAndOutKeep()
        {
            Rig.Start();
            // No scan runs between SetInput and the asserts, so x.Input and PLC.X[5.00] see the
            // card bit at once.
            var x = new DigitalInput(0, 5.00, 6.4);          // card byte 6 bit 4 -> X[5.00]
            SimCard.SetInput(6, 4, true);
            Assert.True(x.Input);
            Assert.True(PLC.X[5.00]);
            SimCard.SetInput(6, 4, false);
            Assert.False(x.Input);

            var y = new DigitalOutput(0, 3.02);              // card byte 6 bit 2
            // Setting Out writes the card bit and PLC.Y[3.02] without waiting for a scan.
            y.Out = true;
            Assert.True(CardOut(6, 2));
            Assert.True(y.Out && PLC.Y[3.02]);
            y.Out = false;
            Assert.False(y.Out);

            // Word 3 bit 7 maps to card byte 6 bit 7, the bit the vendor write below tries to
            // clear.
            YK_Controler.OutKeep(3.07);                      // held on whatever is written
            ProCon.YKM_WriteDigitalOutputBit(0, 6, 7, YKE_BOOL.YKE_BOOL_FALSE);
            Assert.True(CardOut(6, 7));
        }

        [Fact]
        public void BusStatusWarmResetEmergencyAndItsTimer()
        {
            Rig.Start();
            YK_Card card = YK_Controler.Card;
            // A stopped bus shows in card.BusStatus only after a scan; SysWarmReset returns RUN at
            // once, and the card's copy catches up on the next scan.
            SimCard.SetBusStatus(YKE_BUS_STATUS.YKE_BUS_STATUS_ALL_DOWN);
            Rig.Scan();
            Assert.NotEqual(YKE_BUS_STATUS.YKE_BUS_RUN, card.BusStatus.bus_status);
            Assert.Equal(YKE_BUS_STATUS.YKE_BUS_RUN, YK_Card.SysWarmReset().bus_status);
            Rig.Scan();
            Assert.Equal(YKE_BUS_STATUS.YKE_BUS_RUN, card.BusStatus.bus_status);

            YK_Axis a = Rig.Ready(4);
            YK_Controler.DotMove(a, 0);
            SimCard.SetEmergency(true);
            Rig.Scan(2);
            Assert.True(card.EMG);
            Assert.False(card.EmgTime.Out);
            SimCard.SetEmergency(false);
            Rig.Scan();
            Assert.False(card.EMG);
            Assert.False(card.EmgTime.Out);                  // 30 x 100 ms without emergency
            // 30 x 100 ms is 3000 ms, so the 5000 ms limit leaves room for scan timing.
            Assert.True(Rig.Until(() => card.EmgTime.Out, 5000));
        }

        [Fact]
        public void PowerAlarmsWarningsStopLimitsAndAlmRows()
        {
            YK_Axis a = Rig.Ready(1);
            int powerEvents = 0;
            // Power off and then on fire PowerOnChange once per change, 2 in total; an unpowered
            // axis reports StopEnable.
            a.PowerOnChange += _ => powerEvents++;
            a.PowerOn = false;
            Rig.Scan(2);
            Assert.False(a.PowerOn);
            Assert.True(a.StopEnable);
            a.PowerOn = true;
            Rig.Scan(2);
            Assert.True(a.PowerOn);
            Assert.Equal(2, powerEvents);
            // Drops the counting handler so later power changes on this shared axis do not reach
            // it.
            a.PowerOnChangeClear();

            a.ExErrorID.Add(0x11);                           // listed id: ALM but no Alm row 0
            SimCard.SetDriveAlarm(1, 0x11);
            Rig.Scan(2);
            Assert.True(a.ALM);
            Assert.False(PLC.Alm[0, 1]);
            // An id not in ExErrorID sets Alm row 0 at column 1 for axis 1 and 轴报警 at the axis
            // PorgramNum.
            SimCard.SetDriveAlarm(1, 0x22);
            Rig.Scan(2);
            Assert.True(PLC.Alm[0, 1] && PLC.轴报警[a.PorgramNum]);
            a.ALM = false;                                   // clears the drive alarm
            Rig.Scan(2);
            Assert.False(a.ALM || PLC.轴报警[a.PorgramNum]);
            Assert.True(PLC.Alm[0, 1]);                      // latched
            a.ExErrorID.Clear();
            // Row 0 latches and the table is shared, so it is reset by hand along with the listed
            // ids.
            PLC.Alm[0, 1] = false;

            // A warning id sets row 1 and 轴警告; unlike row 0 it drops as soon as Warnning is
            // cleared.
            SimCard.SetAxisWarning(1, 7);
            Rig.Scan(2);
            Assert.True(a.Warnning && PLC.Alm[1, 1] && PLC.轴警告[a.PorgramNum]);
            a.Warnning = false;
            Rig.Scan(2);
            Assert.False(a.Warnning || PLC.Alm[1, 1]);

            Assert.True(YK_Controler.Vmove(a, YKE_DIRECTION.YKE_DIRECTION_INC, 10));
            Rig.Scan(2);
            Assert.True(a.Busy);
            a.Busy = false;                                  // stop
            Rig.Scan(2);
            Assert.False(a.Busy);

            YK_Controler.Vmove(a, YKE_DIRECTION.YKE_DIRECTION_INC, 10);
            Rig.Scan(2);
            // Reaching the positive limit during the velocity move stops it and sets row 2, which
            // clears once the switch is released.
            SimCard.SetLimitSwitch(1, true, false);
            Rig.Scan(2);
            Assert.True(a.LimitPos && PLC.Alm[2, 1]);
            Assert.False(a.Busy);
            SimCard.SetLimitSwitch(1, false, false);
            Rig.Scan(2);
            Assert.False(PLC.Alm[2, 1]);
        }

        [Fact]
        public void HomingSetsIsHomedWithItsEventsAndPowerOffClearsIt()
        {
            YK_Axis a = Rig.Ready(2);
            // The axis first goes to 3, so homing must visibly bring Position back to 0.
            YK_Controler.PMove(a, 200, 3, YK_Controler.Posi_Mode.绝对);
            Assert.True(Rig.Until(() => !a.Busy));
            var events = new List<string>();
            a.IsHomedChange += x => events.Add("homed " + x.IsHomed);
            a.HomeingChange += x => events.Add("homing " + x.Homeing);
            // Starting homing clears IsHomed before Homeing rises, and the card finishing sets
            // IsHomed before Homeing falls.
            a.Homeing = true;
            Assert.False(a.IsHomed);
            Assert.True(Rig.Until(() => a.IsHomed));
            Rig.Scan(2);
            Assert.Equal(0, a.Position, 3);
            Assert.Equal(new[] { "homed False", "homing True", "homed True", "homing False" }, events);
            a.IsHomedChangeClear();
            a.HomeingChangeClear();

            // With PowerOffClearIsHomed set, a power off drops IsHomed; the flag is put back to
            // false afterwards.
            a.PowerOffClearIsHomed = true;
            a.PowerOn = false;
            Rig.Scan(2);
            Assert.False(a.IsHomed);
            a.PowerOffClearIsHomed = false;
        }

        [Fact]
        public void JogStepsOnPressAndRunsWhileHeld()
        {
            YK_Axis a = Rig.Ready(5);
            a.Jog_Fast = 20; a.Jog_Slow = 10;
            // JOG runs in each scan through WithWork with 0.5 as the step: a press moves exactly
            // 0.5, and holding Jog_N steps first and then switches to a velocity move.
            WithWork(() => YK_Controler.JOG(true, a, 0.5, 60), () =>
            {
                Rig.Scan(2);
                a.Jog_P = true;                              // step of 0.5
                Rig.Scan();
                Assert.True(a.Busy);
                Assert.True(Rig.Until(() => !a.Busy));
                Assert.Equal(0.5, a.Position, 3);
                a.Jog_P = false;
                Rig.Scan(2);
                a.Jog_N = true;                              // held: step, then runs
                Assert.True(Rig.Until(() => a.Active == YK_Axis.AxisActive.Velocity));
                Thread.Sleep(50);
                Rig.Scan();
                // From 0.5 the single step alone reaches 0, so being below -0.2 shows the velocity
                // phase ran.
                Assert.True(a.Position < -0.2);
                a.Jog_N = false;
                Rig.Scan(2);
                Assert.False(a.Busy);
            });
        }

        [Fact]
        public void PMoveAbsoluteRelativeAndVmove()
        {
            YK_Axis a = Rig.Ready(0);
            // Absolute 5 then relative -2 gives 3; about 20 ms of DEC velocity at 100 must then
            // take it below 2.5.
            Assert.True(YK_Controler.PMove(a, 200, 5, YK_Controler.Posi_Mode.绝对));
            Assert.True(Rig.Until(() => !a.Busy));
            Assert.Equal(5, a.Position, 3);
            Assert.True(YK_Controler.PMove(a, 200, -2, YK_Controler.Posi_Mode.相对));
            Assert.True(Rig.Until(() => !a.Busy));
            Assert.Equal(3, a.Position, 3);
            Assert.True(YK_Controler.Vmove(a, YKE_DIRECTION.YKE_DIRECTION_DEC, 100));
            Thread.Sleep(20);
            Rig.Scan(2);
            Assert.True(a.Position < 2.5);
            a.Busy = false;
            Rig.Scan(2);
            a.PowerOn = false;                               // refused when not powered
            Rig.Scan(2);
            Assert.False(YK_Controler.PMove(a, 200, 5, YK_Controler.Posi_Mode.绝对));
            // The refused PMove leaves the vendor error name at the end of PLC.LastErr.
            Assert.EndsWith("YKE_ERR_AXIS_NOT_POWERED", PLC.LastErr);     // reported and kept
        }

        [Fact]
        public unsafe void LifeCountersForUvLampValveAndAxisTravel()
        {
            YK_Axis a = Rig.Ready(6);
            ulong before = a.Life->CurrentValue;
            YK_Controler.PMove(a, 200, 5, YK_Controler.Posi_Mode.绝对);
            Assert.True(Rig.Until(() => !a.Busy));
            Rig.Scan();
            Assert.Equal(2500ul, a.Life->CurrentValue - before);   // 5 / 20 per turn * 10000

            a.EnCoderSubdivide = 1ul << 33;                        // the 32-bit count wraps at 5
            Rig.Scan();
            before = a.Life->CurrentValue;
            // Moving 5 to 4 and back is 1 unit each way; 2^33 counts per 20 units gives
            // 429496729.6, counted as 429496730 per move, and both directions add.
            foreach (double p in new[] { 4.0, 5.0 })
            {
                YK_Controler.PMove(a, 200, p, YK_Controler.Posi_Mode.绝对);
                Assert.True(Rig.Until(() => !a.Busy));
                Rig.Scan();
            }
            // Put back before the assertion, so the axis keeps the rig's subdivision even if the
            // check fails.
            a.EnCoderSubdivide = 10000;
            Assert.Equal(2 * 429496730ul, a.Life->CurrentValue - before);

            // A UV lamp and two valves on Y[4.00] to Y[4.02], the valves on separate life slots
            // Bit_Base and Bit_Base + 1.
            var uv = new UvBase(4.00, YK_Controler.UvLifeBase.Bit_Base);
            var valve = new ValveBase(4.01, enValve.气阀, YK_Controler.ValveLifeBase.Bit_Base);
            var other = new ValveBase(4.02, enValve.其他, YK_Controler.ValveLifeBase.Bit_Base + 1);
            Rig.Scan();
            PLC.Y[4.00] = true;
            Rig.Scan();
            // UV life grows with on-time: 60 ms between the on and off scans gives at least 60.
            Thread.Sleep(60);
            PLC.Y[4.00] = false;
            Rig.Scan();
            Assert.True(uv.Life->CurrentValue >= 60);
            for (int i = 0; i < 3; i++)
            {
                // Three on/off cycles count 3 for the 气阀 valve, while the 其他 valve counts nothing.
                PLC.Y[4.01] = PLC.Y[4.02] = true; Rig.Scan();
                PLC.Y[4.01] = PLC.Y[4.02] = false; Rig.Scan();
            }
            Assert.Equal(3ul, valve.Life->CurrentValue);
            Assert.Equal(0ul, other.Life->CurrentValue);
            // The unit lists are static, so they are emptied for later tests.
            UvBase.Unit.Clear(); ValveBase.Unit.Clear();
        }
    }
}

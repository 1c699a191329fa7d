/*
 * Tests the card's encoder channels, compare and capture, encoder-bound and PDO outputs, and PWM
 * channels against the simulated card. Values are injected with SimCard by card and channel number
 * and read back through the wrapper objects or the vendor output read. Each assertion therefore
 * checks what a wrapper passed to the card or took from it.
 */
using System;
using IxroNix.Data;
using YKCat2;
using Xunit;

namespace IxroNix.YKM.Tests
{
    public class EncoderPwmTests
    {
        /// <summary>
        /// Unlike the helper in CoreTests, any value other than false counts as on.
        /// </summary>
        static bool CardOut(uint ch, uint bit)
        {
            YKE_BOOL v = default;
            Assert.Equal(YKE_RESULT_CODE.YKE_OK, ProCon.YKM_ReadDigitalOutputBit(0, ch, bit, ref v));
            return v != YKE_BOOL.YKE_BOOL_FALSE;
        }

        [Fact]
        public void EncoderCountsWhileStartedAndIsReloadedWhenItsAxisIsHomed()
        {
            YK_Axis a = Rig.Ready(1);
            YK_Encoder e = YK_Controler.Card.Encoder[0];
            e.Axis = a;
            SimCard.SetEncoderCount(0, 0, 1200);   // started by its constructor in Init
            Assert.Equal(1200, e.EncoderValue);
            // The axis value scales the raw count by TurnDistance per EnCoderSubdivide counts.
            Assert.Equal(1200 * a.TurnDistance / a.EnCoderSubdivide, e.AxisEncoderValue, 6);
            // A stopped encoder keeps reporting 1200 while the card count is set to 5000; after
            // Start the count must be set again before it shows.
            e.Stop();
            SimCard.SetEncoderCount(0, 0, 5000);
            Assert.Equal(1200, e.EncoderValue);
            e.Start();
            SimCard.SetEncoderCount(0, 0, 5000);
            Assert.Equal(5000, e.EncoderValue);
            // Homing the bound axis reloads the encoder, so position and count both read 0.
            a.Homeing = true;
            Assert.True(Rig.Until(() => a.IsHomed && !a.Homeing));
            Rig.Scan();
            Assert.Equal(0, a.Position, 6);        // the card homes to 0
            Assert.Equal(0, e.EncoderValue);
        }

        [Fact]
        public void CompareTakesValuesUntilTheCardBufferIsFull()
        {
            Rig.Start();
            YK_Encoder e = YK_Controler.Card.Encoder[1];
            SimCard.SetEncoderCount(0, 1, 0);
            e.StartCompare();
            int n = 0;
            while (n < 300 && e.AddCompareValue(n + 1)) n++;
            Assert.Equal(256, n);
            YKS_CompareStatus s = e.CompareStatus;
            Assert.Equal((1u, 0u, 256u), (s.running, s.hd_idel, s.hd_remain));
            SimCard.SetEncoderCount(0, 1, 300);    // passes every value
            Assert.Equal(0u, e.CompareStatus.hd_remain);
            e.StopCompare();
            Assert.Equal(0u, e.CompareStatus.running);
        }

        [Fact]
        public void CaptureValueIsReadOnlyWhenTheStatusSaysOneIsThere()
        {
            Rig.Start();
            YK_Encoder e = YK_Controler.Card.Encoder[2];
            SimCard.SetEncoderCount(0, 2, 4321);
            e.StartCapture();
            Assert.False(e.CaptureStatus);
            SimCard.TriggerCapture(0, 2);
            Assert.True(e.CaptureStatus);
            Assert.Equal(4321, e.ReadCaptureValue);
            Assert.Equal(0, e.ReadCaptureValue);   // read once; the card still holds 4321
            // After StopCapture, a trigger no longer sets the status.
            e.StopCapture();
            SimCard.TriggerCapture(0, 2);
            Assert.False(e.CaptureStatus);
        }

        [Fact]
        public void YEncoderIsAnOutputBoundToItsEncoders()
        {
            Rig.Start();
            // Address 1.12 is word 1 bit 12, which is card byte 3 bit 4; the output reaches the
            // card on the next scan.
            var y = new YK_YEncoder(90, 1.12, YK_Controler.Card.Encoder[3], YK_Controler.Card.Encoder[4]);
            SimCard.SetEncoderCount(0, 3, 700);
            SimCard.SetEncoderCount(0, 4, -300);
            Assert.Equal((700, -300), (y.EncoderX.EncoderValue, y.EncoderY.EncoderValue));
            y.Out = true;
            Rig.Scan();
            Assert.True(CardOut(3, 4));
            Assert.True(y.Out);
            y.Out = false;
            Rig.Scan();
            Assert.False(CardOut(3, 4));
        }

        [Fact]
        public void PdoOutputSelectsTheDriveParameterAndSwitchesItsOutput()
        {
            Rig.Start();
            // Each factory selects its own drive object index, subindex and data type; the
            // Inovance choice with 1 and 2 is refused with ArgumentOutOfRangeException.
            var ino = new PdoOutput(91, 1.13, PdoOutput.Factory.Inovance, 1, 1);
            Assert.Equal((0x2004, 3, PLC.DT_Type.DataType16_S), (ino.OutSelection.Index, ino.OutSelection.SubIndex, ino.OutSelection.DataType));
            var pan = new PdoOutput(91, 1.13, PdoOutput.Factory.Panasonic, 2, 2);
            Assert.Equal((0x3412, 0, PLC.DT_Type.DataType32_S), (pan.OutSelection.Index, pan.OutSelection.SubIndex, pan.OutSelection.DataType));
            Assert.Throws<ArgumentOutOfRangeException>(() => new PdoOutput(92, 1.14, PdoOutput.Factory.Inovance, 1, 2));
            // Address 1.13 is card byte 3 bit 5.
            pan.Out = true;
            Rig.Scan();
            Assert.True(CardOut(3, 5));
            pan.Out = false;
            Rig.Scan();
            Assert.False(CardOut(3, 5));
        }

        [Fact]
        public void PwmStartsInsideTheLimitsRefusesOutsideAndStops()
        {
            Rig.Start();
            MotionPwm p = YK_Controler.Card.Pwm[0];
            // Duty 0.25 at 1000 is accepted; duties outside 0 to 1 and frequencies of 0.001 and
            // 6000001 are refused, as is 200001 on the channel-8 object.
            Assert.True(p.StartPwm(0.25, 1000));
            Assert.False(p.StartPwm(-0.1, 1000));
            Assert.False(p.StartPwm(1.1, 1000));
            Assert.False(p.StartPwm(0.5, 0.001));
            Assert.False(p.StartPwm(0.5, 6000001));
            Assert.False(new MotionPwm(99, 0, 8).StartPwm(0.5, 200001));
            // ReadPwm returns the configuration the card holds, or null for a channel that was
            // never started or has been stopped.
            YKS_PwmConfig c = SimCard.ReadPwm(0, 0).Value;
            Assert.Equal((0.25, 1000.0), (c.duty, c.freq));
            Assert.Null(SimCard.ReadPwm(0, 8));
            p.StopPwm();
            Assert.Null(SimCard.ReadPwm(0, 0));
        }
    }
}

using System;
using YKCat2;

namespace IxroNix.YKM
{
    /// <summary>
    /// µŗēÕŁÉ: YK_XDXT((YK_Encoder)sasd.EncoderA);
    /// </summary>
    public class YK_Encoder
    {
        private YKS_EncoderConfig encoderConfig;
        private YKS_CompareConfig compareConfig;
        private YKS_CaptureConfig captureConfig;
        private YK_Axis axis;

        #region Õ▒×µĆ¦
        /// <summary>
        /// ń╝¢ÕÅĘ
        /// </summary>
        public int Num { get; private set; }
        /// <summary>
        /// ÕŹĪÕÅĘ
        /// </summary>
        public uint CardNum { get; private set; } = 0;
        /// <summary>
        /// ķĆÜķüōĶĘ»ÕŠä
        /// </summary>
        public uint Channel { get; private set; } = 0;
        #region ķģŹńĮ«
        /// <summary>
        /// ń╝¢ńĀüÕÖ©ķģŹńĮ«
        /// </summary>
        public YKS_EncoderConfig EncoderConfig
        {
            get { return encoderConfig; }
            set
            {
                encoderConfig = value;
                // The card is written as soon as a config is assigned. The field keeps the new
                // value even when the card returns an error code, because ErrProcess runs in quiet
                // mode.
                YKE_RESULT_CODE bool9 = ProCon.YKM_SetEncoderConfigPCI(0, CardNum, Channel, EncoderConfig);
                IxroNix.Data.PLC.ErrProcess(bool9, bool9, quiet: true);
            }
        }
        /// <summary>
        /// Ķ┐ćµ»öĶŠāÅÖ©ńÜäķģŹńĮ«
        /// </summary>
        public YKS_CompareConfig CompareConfig
        {
            get { return compareConfig; }
            set
            {
                compareConfig = value;
                YKE_RESULT_CODE bool9 = ProCon.YKM_SetCompareConfigPCI(0, CardNum, Channel, CompareConfig);
                IxroNix.Data.PLC.ErrProcess(bool9, bool9, quiet: true);
            }
        }
        /// <summary>
        /// ńŠØµŹ«ńÜäķģŹńĮ«
        /// </summary>
        public YKS_CaptureConfig CaptureConfig
        {
            get { return captureConfig; }
            set
            {
                captureConfig = value;
                YKE_RESULT_CODE bool9 = ProCon.YKM_SetCaptureConfigPCI(0, CardNum, Channel, CaptureConfig);
                IxroNix.Data.PLC.ErrProcess(bool9, bool9, quiet: true);
            }
        }
        #endregion
        /// <summary>
        /// ńĮ«ķ”¢µīćÕæŖµ¢╣µ│Ģµś»ĶÖÜµŗ¤จ║ČŅł┐ÕÉ?
        /// </summary>
        public YK_Axis Axis
        {
            get { return axis; }
            set
            {
                axis = value;
                if (Axis != null)
                {
                    // Each homed change on this axis reloads the encoder counter. Assigning null
                    // leaves the encoder without this hook.
                    Axis.IsHomedChange += AxisIsHomedChanged;
                }
            }
        }
        #endregion
        #region µ×äķĆølµ¢╣µ│Ģ
        /// <summary>
        /// µ×äķĆølµĀćÕćåµ¢╣µ│Ģ
        /// </summary>
        /// <param name="Num">ń╝¢ÕÅĘ</param>
        /// <param name="Axis">ķ£ĆĶ”üµÄ¦ÕłČńÜäĶĮ┤</param>
        public YK_Encoder(int Num, uint CardNum, uint Channel, YK_Axis Axis = null)
        {
            this.Num = Num;
            this.CardNum = CardNum;
            this.Channel = Channel;
            // This goes through the property rather than the field so that the homing subscription
            // is made.
            this.Axis = Axis;
            // The defaults are stored in the fields directly, so the setters do not write them.
            // The three writes below send them to the card instead.
            encoderConfig = new YKS_EncoderConfig()
            {
                mode = YKE_ENCODER_MODE.YKD_ENCODER_FOUR_MUL,
                polarity_a = YKE_BOOL.YKD_FALSE,
                polarity_b = YKE_BOOL.YKD_FALSE,
            };
            compareConfig = new YKS_CompareConfig()
            {
                enable_2d = YKE_BOOL.YKD_FALSE,     // .║Ŗ─╝╝┬└$¹t║▐?
                ena_bit0 = YKE_BOOL.YKD_TRUE,       // .║Ŗ─╝╝┬└$¹t║▐?
                mode = YKE_COMPARE_MODE.YKD_COMPARE_ABS_MIN,    // ╩╣╬┴╝┬└$?2?2╝:╝?
                keep_time = 10,     // .║Ŗ╬╗╩╝ę╗╩╝╗╩╗ÓķŅĮŪ╝╬╗╩╝ę░ŠŅ╩╣╬┴╝┬└$ę³?
                number = 0,     // ╝╬╬┴╝┬└$╝╝┬└$╣ŗ╦─╝╝ę³?
            };
            captureConfig = new YKS_CaptureConfig()
            {
                source_type = YKE_CAPTURE_SOURCE.YKD_CAPTURE_ORG,   // YKD_CAPTURE_ORG╝╝┬└$Ė╝ę└;YKD_CAPTURE_FLG╝╝┬└$│╝▐
                edge = YKE_BOOL.YKD_FALSE,      // .║Ŗ╝╝┬└$¹t║▐ńĖōŠ╝╝┬└$▐
                trig_type = YKE_CAPTURE_TRIG.YKD_CAPTURE_NEXT,  // Ę┤╬╗║╬╝╬▐ńĖōŠ║╬╝╬║i║╗е┤╬╗║╬╝╬▐?
            };

            // The configs must reach the card before Start below, so that counting begins with
            // these settings.
            YKE_RESULT_CODE bool9 = ProCon.YKM_SetEncoderConfigPCI(0, CardNum, Channel, EncoderConfig);
            IxroNix.Data.PLC.ErrProcess(bool9, bool9, quiet: true);
            bool9 = ProCon.YKM_SetCompareConfigPCI(0, CardNum, Channel, CompareConfig);
            IxroNix.Data.PLC.ErrProcess(bool9, bool9, quiet: true);
            bool9 = ProCon.YKM_SetCaptureConfigPCI(0, CardNum, Channel, CaptureConfig);
            IxroNix.Data.PLC.ErrProcess(bool9, bool9, quiet: true);

            Start();
        }
        #endregion
        #region Ģİ╩Ų¼ĶĪ¦ŅÄ│Ņ¬®Ņ°Į?
        /// <summary>
        /// ╗┌╗ד╚▐╝╝ę│╦▓╬┬ŅŠŅ╝Ņ┬
        /// </summary>
        /// <param name="o"></param>
        private void AxisIsHomedChanged(YK_Axis o)
		{
			// The counter is only reloaded when the axis becomes homed. Losing the homed state
			// leaves the counter as it is.
			if (o.IsHomed)
			{
			    // Axis position is converted to counts and rounded to the nearest count. For
			    // example, 12.5 * 10000 / 5 = 25000 counts.
			    int val = (int)Math.Round(o.Position * o.EnCoderSubdivide / o.TurnDistance);
                YKE_RESULT_CODE bool9 = ProCon.YKM_WriteEncoderValuePCI(0, CardNum, Channel, val);
                IxroNix.Data.PLC.ErrProcess(bool9, bool9, quiet: true);
            }
        }
        /// <summary>
        /// ÕÉ»ÕŖ©
        /// </summary>
		public void Start()
        {
            YKE_RESULT_CODE bool9 = ProCon.YKM_StartEncoderPCI(0, CardNum, Channel);
            IxroNix.Data.PLC.ErrProcess(bool9, bool9, quiet: true);
        }
        /// <summary>
        /// Õü£µŁó
        /// </summary>
        public void Stop()
        {
            YKE_RESULT_CODE bool9 = ProCon.YKM_StopEncoderPCI(0, CardNum, Channel);
            IxroNix.Data.PLC.ErrProcess(bool9, bool9, quiet: true);
        }

        /// <summary>
        /// ĶÄĘÕÅ¢±ŻÕżćÕÖ©
        /// </summary>
        /// <returns></returns>
        public int EncoderValue
        {
            get
            {
                int value;
                YKE_RESULT_CODE bool9 = ProCon.YKM_ReadEncoderValuePCI(0, CardNum, Channel, out value);
                IxroNix.Data.PLC.ErrProcess(bool9, bool9, quiet: true);
                return value;
            }
        }
        /// <summary>
        /// ĶÄĘÕÅ¢ĶĮ┤ńÜäń╝¢ńĀüÕÖ©ÕĆ╝
        /// </summary>
        /// <returns></returns>
        public double AxisEncoderValue
        {
            get
            {
                if (Axis != null)
                {
                    // This is the inverse of the homing conversion. For example, 20000 * 5 / 10000
                    // = 10. Without an axis it returns 0, which is the same value as a real
                    // position of 0.
                    return EncoderValue * Axis.TurnDistance / Axis.EnCoderSubdivide;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// µĘ╗ÕŖĀµ»öĶŠāÕÖ©ńÜäÕĆ╝
        /// </summary>
        /// <param name="itemdata">µĪłõŠŗ:YKS_CompareItemData itemdata = new YKS_CompareItemData() { out_bit0 = 1, value1 = value };</param>
        /// <returns></returns>
        public bool AddCompareValue(YKS_CompareItemData itemdata)
        {
            // A zero hd_idel means the compare unit will not take a value. The method returns
            // false and nothing is sent.
            if (CompareStatus.hd_idel == 0)
            {
                return false;
            }
            YKE_RESULT_CODE bool9 = ProCon.YKM_SetCompareValuePCI(0, CardNum, Channel, itemdata);
            IxroNix.Data.PLC.ErrProcess(bool9, bool9, quiet: true);
            // True only means the value was sent. A failing result code from the card still
            // returns true.
            return true;
        }
        /// <summary>
        /// µĘ╗ÕŖĀµ»öĶŠāÕÖ©ńÜäÕĆ?
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool AddCompareValue(int value)
        {
            if (CompareStatus.hd_idel == 0)
            {
                return false;
            }
            // Only output bit 0 is driven, which matches ena_bit0 in the default compare config.
            YKS_CompareItemData itemdata = new YKS_CompareItemData() { out_bit0 = YKE_BOOL.YKD_TRUE, value1 = value };
            return AddCompareValue(itemdata);
        }
        /// <summary>
        /// µĘ╗ÕŖĀµ»öĶŠāÕÖ©ńÜäÕĆч╝¢ńĀüõĮŹńĮ«
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool AddCompareValue(double value)
        {
            // Without an axis, a position cannot be converted to counts.
            if (Axis == null)
            {
                return false;
            }
            if (CompareStatus.hd_idel == 0)
            {
                return false;
            }
            YKS_CompareItemData itemdata = new YKS_CompareItemData()
            {
                out_bit0 = YKE_BOOL.YKD_TRUE,
                value1 = (int)Math.Round(value * Axis.EnCoderSubdivide / Axis.TurnDistance),
            };
            return AddCompareValue(itemdata);
        }
        /// <summary>
        /// Õ╝ĆÕ¦ŗµ»ÅµĢ░ÕÖ© 
        /// </summary>
        public void StartCompare()
        {
            YKE_RESULT_CODE bool9 = ProCon.YKM_StartComparePCI(0, CardNum, Channel);
            IxroNix.Data.PLC.ErrProcess(bool9, bool9, quiet: true);
        }
        /// <summary>
        /// Õü£µŁóµ»öĶŠāÕÖ© 
        /// </summary>
        public void StopCompare()
        {
            YKE_RESULT_CODE bool9 = ProCon.YKM_StopComparePCI(0, CardNum, Channel);
            IxroNix.Data.PLC.ErrProcess(bool9, bool9, quiet: true);
        }
        /// <summary>
        /// Ķ┐ćµ»öĶŠāÕÖ©ńÜäńŖČµĆ?
        /// </summary>
        public YKS_CompareStatus CompareStatus
        {
            // Every access reads the status from the card. Callers that test it twice make two
            // reads.
            get
            {
                YKS_CompareStatus s;
                YKE_RESULT_CODE bool9 = ProCon.YKM_ReadCompareStatusPCI(0, CardNum, Channel, out s);
                IxroNix.Data.PLC.ErrProcess(bool9, bool9, quiet: true);
                return s;
            }
        }
        /// <summary>
        /// Õ╝ĆÕ¦ŗµŹĢĶÄĘ
        /// </summary>
        public void StartCapture()
        {
            YKE_RESULT_CODE bool9 = ProCon.YKM_StartCapturePCI(0, CardNum, Channel);
            IxroNix.Data.PLC.ErrProcess(bool9, bool9, quiet: true);
        }
        /// <summary>
        /// Õü£µŁóµŹĢµŹē
        /// </summary>
        public void StopCapture()
        {
            YKE_RESULT_CODE bool9 = ProCon.YKM_StopCapturePCI(0, CardNum, Channel);
            IxroNix.Data.PLC.ErrProcess(bool9, bool9, quiet: true);
        }

        /// <summary>
        /// µŹĢĶÄĘµś»ÕÉ”µ£ēµĢ░µŹ«Ķ┐öÕø×
        /// </summary>
        public bool CaptureStatus
        {
            get
            {
                uint status;
                YKE_RESULT_CODE bool9 = ProCon.YKM_ReadCaptureStatusPCI(0, CardNum, Channel, out status);
                IxroNix.Data.PLC.ErrProcess(bool9, bool9, quiet: true);
                // Any nonzero status counts as data being ready.
                if (status == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        /// <summary>
        /// ĶÄĘÕÅ¢µŹĢµŹēÕĆ?
        /// </summary>
        public int ReadCaptureValue
        {
            get
            {
                int value;
                // The capture register is only read when data is ready. Otherwise 0 is returned,
                // which looks the same as a captured 0.
                if (CaptureStatus)
                {
                    YKE_RESULT_CODE bool9 = ProCon.YKM_ReadCaptureValuePCI(0, CardNum, Channel, out value);
                    IxroNix.Data.PLC.ErrProcess(bool9, bool9, quiet: true);
                    return value;
                }
                else
                {
                    return 0;
                }
            }
        }
        #endregion
    }
}

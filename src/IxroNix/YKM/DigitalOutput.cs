using System;
using YKCat2;

namespace IxroNix.YKM
{
    /// <summary>
    /// µŗēÕŁÉ: YK_XDXT((DigitalOutput)sasd.YA);
    ///        YK_XDXT((YK_YEncoder)sasd.YA);
    /// </summary>
    public class DigitalOutput
    {
        #region Õ▒×ŅŻä┬ŅŠÜ
        /// <summary>
        /// ║i║?
        /// </summary>
        public int Num { get;}

        /// <summary>
        /// Õ£░ÕØĆ
        /// </summary>
        private IxroNix.Data.Main.BaseStructure.Bit16_CH _Addr;

        /// <summary>
        /// Õ£░ÕØĆ
        /// </summary>
        public IxroNix.Data.Main.BaseStructure.Bit16_CH Addr => this._Addr;

        /// <summary>
        /// Õ«×ķÖģÕ£░ÕØĆ
        /// </summary>
        private IxroNix.Data.Main.BaseStructure.Bit8_CH _ActualAddr;
        /// <summary>
        /// Õ«×ķÖģÕ£░ÕØĆ
        /// </summary>
        public IxroNix.Data.Main.BaseStructure.Bit8_CH ActualAddr => _ActualAddr;

        public bool Out
        {
            set
            {
                setY(value);
            }
            get
            {
                return getY();
            }
        }

        private void setY(bool o)
        {
            // Converting the bool gives 0 or 1, which is then cast to YKE_BOOL.
            YKE_RESULT_CODE bool7 = ProCon.YKM_WriteDigitalOutputBit(0, (uint)_ActualAddr.CH, (uint)_ActualAddr.No, (YKE_BOOL)Math.Abs(Convert.ToInt32(o)));
            IxroNix.Data.PLC.ErrProcess(bool7, bool7, quiet: true);
            // The Y table is updated after the card write, whatever result code the write
            // returned.
            IxroNix.Data.PLC.Y[Addr.Addr] = o;
        }
        private bool getY()
        {
            YKE_RESULT_CODE bool7;
            YKE_BOOL value;
            bool7 = ProCon.YKM_ReadDigitalOutputBit(0, (uint)_ActualAddr.CH, (uint)_ActualAddr.No, out value);
            IxroNix.Data.PLC.ErrProcess(bool7, bool7, quiet: true);
            // Reading the output overwrites the Y table with the state the card reports.
            IxroNix.Data.PLC.Y[Addr.Addr] = Convert.ToBoolean(value);
            return IxroNix.Data.PLC.Y[Addr.Addr];
        }
        #endregion
        #region µ×äķĆølµ¢╣µ│Ģ
        /// <summary>
        /// µ×äķĆølµĀćÕćåµ¢╣µ│Ģ
        /// </summary>
        /// <param name="Num">ń╝¢ÕÅĘ</param>
        /// <param name="Addr">Õ£░ÕØĆ</param>
        public DigitalOutput(int Num, double Addr)
        {
            this.Num = Num;
            _Addr.Addr = Addr;
            // The card bit is derived from the logical address, so both always point at the same
            // output.
            _ActualAddr = _Addr.Bit8_CH;
        }
        /// <summary>
        /// µ×äķĆølķ╗śĶ«żµ¢╣µ│Ģ
        /// </summary>
        public DigitalOutput()
        {
            // A default instance maps to table slot 0 and card address 0, so any write through it
            // reaches that output.
            Num = -1;
            _Addr.Addr = 0;
            _ActualAddr.Addr=0;
        }
        #endregion
    }
}

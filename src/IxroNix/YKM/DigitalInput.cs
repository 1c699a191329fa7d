/*
 * Reads one digital input from the card on demand: Input calls getX, which reads the bit at the
 * channel and bit number held in actualAddress, passes the result code to PLC.ErrProcess, and
 * stores the value in the shared PLC.X table under the logical address before returning it.
 */
using System;
using YKCat2;
using IxroNix.Data.Main.BaseStructure;

namespace IxroNix.YKM
{
    /// <summary>
    /// 拉子: YK_XDXT((DigitalInput)sasd.XA);
    /// </summary>
    public class DigitalInput
    {
        #region 属性
        /// <summary>
        /// 编号
        /// </summary>
        public int Num => _Num;

        /// <summary>
        /// 地址
        /// </summary>
        private IxroNix.Data.Main.BaseStructure.Bit16_CH _Addr;
        private readonly int _Num;

        /// <summary>
        /// 地址
        /// </summary>
        public IxroNix.Data.Main.BaseStructure.Bit16_CH Addr => _Addr;

        /// <summary>
        /// 实际地址
        /// </summary>
        internal IxroNix.Data.Main.BaseStructure.Bit8_CH actualAddress;
        /// <summary>
        /// 实际地址
        /// </summary>
        public IxroNix.Data.Main.BaseStructure.Bit8_CH ActualAddr => this.actualAddress;

        public bool Input
        {
            get
            {
                // Nothing is cached, so every read of Input queries the card again.
                return getX();
            }
        }

        private bool getX()
        {
            YKE_RESULT_CODE result;
            YKE_BOOL value = default(YKE_BOOL);
            result = ProCon.YKM_ReadDigitalInputBit(0, (uint)actualAddress.CH, (uint)actualAddress.No, ref value);
            IxroNix.Data.PLC.ErrProcess("读取YK数字量输入", result, true);
            IxroNix.Data.PLC.X[Addr.Addr] = Convert.ToBoolean(value);
            // Returns the PLC.X entry rather than the local value, so callers and other PLC.X
            // readers see the same state.
            return IxroNix.Data.PLC.X[Addr.Addr];
        }
        #endregion
        #region µ×äķĆølµ¢╣µ│Ģ
        /// <summary>
        /// µ×äķĆolµĀćÕćåµ¢╣µ│Ģ
        /// </summary>
        /// <param name="Num">编号</param>
        /// <param name="Addr">地址</param>
        public DigitalInput(int Num, double Addr, double ActualAddr)
        {
            this._Num = Num;
            this._Addr.Addr = Addr;
            this.actualAddress.Addr = ActualAddr;
        }
        #endregion
    }

}

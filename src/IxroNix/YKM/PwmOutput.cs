/*
 * Starts and stops a PWM signal on one card channel. StartPwm checks duty and frequency limits and
 * then sends a YKS_PwmConfig to ProCon.YKM_StartPwmPCI. StopPwm calls YKM_StopPwmPCI for the same
 * card and channel, and both pass the result code to PLC.ErrProcess.
 */
using YKCat2;

namespace IxroNix.YKM
{
    /// <summary>
    /// 拉子: YK_XDXT((PwmOutput)sasd.PwmA);
    /// </summary>
    public class PwmOutput
    {
        #region 属性
        /// <summary>
        /// 编号
        /// </summary>
        public int Num { get; private set; }
        /// <summary>
        /// 卡号
        /// </summary>
        public uint CardNum { get; private set; }
        /// <summary>
        /// 通道路径
        /// </summary>
        public uint Channel { get; private set; }
        #endregion
        #region µ×äķĆølµ¢╣µ│Ģ
        /// <summary>
        /// µ×äķĆølµĀćÕćåµ¢╣µ│Ģ
        /// </summary>
        /// <param name="Num">编号</param>
        public PwmOutput(int Num, uint CardNum, uint Channel)
        {
            this.Num = Num;
            this.CardNum = CardNum;
            this.Channel = Channel;
        }
        #endregion
        #region Ģİ╩Ų¼ĶĪ¦ŅÄ│Ņ¬®Ņ°Į?

        /// <summary>
        /// 开启PWM输出
        /// </summary>
        /// <param name="duty">µÉ│Ķź┐Õ£░Õ╗?</param>
        /// <param name="freq">HZ</param>
        /// <returns></returns>
        public bool StartPwm(double duty, double freq)
        {
            // Duty must be a fraction from 0 to 1, so 0.5 is accepted and 50 is rejected; any
            // failed check returns false without touching the card.
            if (duty < 0)
            {
                return false;
            }
            if (duty > 1)
            {
                return false;
            }
            if (freq < 0.01)
            {
                return false;
            }
            // Channels 8 and up allow at most 200 kHz and lower channels up to 6 MHz, so 1 MHz on
            // channel 9 returns false.
            if (freq > 200 * 1000 && Channel >= 8)
            {
                return false;
            }
            if (freq > 6 * 1000 * 1000 && Channel < 8)
            {
                return false;
            }
            var data = new YKS_PwmConfig() { duty = duty, freq = freq, };
            var ResultCode = ProCon.YKM_StartPwmPCI(0, CardNum, Channel, data);
            IxroNix.Data.PLC.ErrProcess("启动输出PWM", ResultCode, true);
            // True only means the inputs passed the checks; the card's result code goes to
            // ErrProcess and is not returned.
            return true;
        }
        /// <summary>
        /// 停止PWM输出
        /// </summary>
        public void StopPwm()
        {
            var ResultCode = ProCon.YKM_StopPwmPCI(0, CardNum, Channel);
            IxroNix.Data.PLC.ErrProcess("关闭输出PWM", ResultCode, true);
        }
        #endregion
    }

}

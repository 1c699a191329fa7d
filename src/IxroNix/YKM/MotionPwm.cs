/*
 * Drives one PWM output channel of a motion card. StartPwm checks duty and frequency against
 * limits that depend on the channel, then hands them to the driver, and StopPwm switches the same
 * channel off.
 */
using static IxroNix.Data.PLC;
namespace IxroNix.YKM
{
    public class MotionPwm
    {
        public int Num { get; private set; }

        public uint CardNum { get; private set; }

        public uint Channel { get; private set; }

        public MotionPwm(int Num, uint CardNum, uint Channel)
        {
            this.Num = Num;
            this.CardNum = CardNum;
            this.Channel = Channel;
        }

        /// <summary>
        /// Returns false without touching the hardware when any limit fails. Otherwise it returns
        /// true after the driver call, and the driver's result goes only to ErrProcess. Channels 0
        /// to 7 accept up to 6000000 Hz, while channels 8 and above accept only 200000 Hz, so
        /// 300000 Hz is refused on channel 8 but accepted on channel 3.
        /// </summary>
        public bool StartPwm(double duty, double freq)
        {
            if (duty < 0.0)
            {
                return false;
            }
            if (duty > 1.0)
            {
                return false;
            }
            if (freq < 0.01)
            {
                return false;
            }
            if (freq > 200000.0 && Channel >= 8)
            {
                return false;
            }
            if (freq > 6000000.0 && Channel < 8)
            {
                return false;
            }
            YKCat2.YKS_PwmConfig pwmconfig = new YKCat2.YKS_PwmConfig
            {
                duty = duty,
                freq = freq
            };
            YKCat2.YKE_RESULT_CODE result = YKCat2.ProCon.YKM_StartPwmPCI(0u, CardNum, Channel, pwmconfig);
            ErrProcess("启动输出PWM", result, true);
            return true;
        }

        public void StopPwm()
        {
            YKCat2.YKE_RESULT_CODE result = YKCat2.ProCon.YKM_StopPwmPCI(0u, CardNum, Channel);
            ErrProcess("关闭输出PWM", result, true);
        }
    }
}

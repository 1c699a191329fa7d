/*
 * Reads one digital input on the motion card and copies it into the shared PLC X table. The
 * numeric address given to the constructor is stored in Addr, and its Bit8_CH view supplies the
 * channel and bit number for the driver. The value read is written back at X[Addr.Addr].
 */
using System;
using System.Runtime.CompilerServices;
using static IxroNix.Data.PLC;
namespace IxroNix.YKM
{
    public class MotionRuntime
    {
        /// <summary>
        /// 模块编号 用于标识 控制器
        /// </summary>
        public readonly int Num;

        /// <summary>
        /// 外部访问地址的CH NO
        /// </summary>
        public IxroNix.Data.Main.BaseStructure.Bit8_CH ActualAddr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Addr.Bit8_CH;
            }
        }

        /// <summary>
        /// 地址
        /// </summary>
        public readonly IxroNix.Data.Main.BaseStructure.Bit16_CH Addr;

        /// <summary>
        /// 读取的输入值
        /// </summary>
        public bool Input
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ReadInput();
            }
        }

        /// <summary>
        /// Every access to Input does a fresh hardware read. The X entry is overwritten each time
        /// and then returned, so other readers of X see the last value read here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadInput()
        {
            YKCat2.YKE_BOOL state = default(YKCat2.YKE_BOOL);
            YKCat2.YKE_RESULT_CODE result = YKCat2.ProCon.YKM_ReadDigitalInputBit(0u, (uint)ActualAddr.CH, (uint)ActualAddr.No, ref state);
            ErrProcess("读取YK数字量输入", result, true);
            X[Addr.Addr] = Convert.ToBoolean(state);
            return X[Addr.Addr];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MotionRuntime(int Num, double Addr)
        {
            this.Num = Num;
            this.Addr.Addr = Addr;
        }
    }
}

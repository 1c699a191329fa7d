using System;
using System.Collections.Generic;
using YKCat2;
using IxroNix.Data;
using IxroNix.Data.Mem;
using IxroNix.Data.Main.BaseStructure;
namespace IxroNix.YKM
{
    public class YK_Card
    {
        #region 属性
        public readonly bool IsMaster;
        public List<YK_Axis> Axis;
        public List<YK_Encoder> Encoder;
        public List<PwmOutput> Pwm;
        public List<DigitalOutput> ControlerY;
        public unsafe YKS_BusStatus BusStatus { get { return YK_Controler.CardBase.Bit_Base->BusStatus; } }
        public unsafe YKS_SysProfile SysConfig { get { return YK_Controler.CardBase.Bit_Base->SysConfig; } }
        public bool EMG
        {
            get
            {
                // With no emgInput set, EMG is false without querying the card.
                if(emgInput== null) return false;
                YKE_RESULT_CODE err = ProCon.YKM_GetHardEmgProfile(0, 0, out YKS_HardEmgProfile pofFile);
                IxroNix.Data.PLC.ErrProcess(nameof(YK_Card), err);
                return pofFile.emg_stop_input0.value== YKE_BOOL.YKD_BOOL_TRUE;
            }
        }
        #endregion
        #region 循环
        public unsafe YK_Card(bool IsMaster)
        {
            this.IsMaster = IsMaster;
            Axis = new List<YK_Axis>();
            Encoder = new List<YK_Encoder>();
            Pwm = new List<PwmOutput>();
            ControlerY= new List<DigitalOutput>();
            YKE_RESULT_CODE err;
            if (IsMaster) 
            {
                // Only the master reads SysConfig from the card. The axis count below comes from
                // the shared Bit_Base memory in both cases.
                err = ProCon.YKM_GetSysProfile(0, out YK_Controler.CardBase.Bit_Base->SysConfig);
                IxroNix.Data.PLC.ErrProcess(nameof(YK_Card), err);
            }
            for (uint i = 0; i < SysConfig.config_axis_num; i++)
            {
                Axis.Add(new YK_Axis(i, IsMaster));
            }
            err = ProCon.YKM_GetCardNumPCI(0, out uint card_num);
            IxroNix.Data.PLC.ErrProcess(nameof(YK_Card), err);
            if (card_num > 0)
            {
                for (uint k = 0; k < card_num; k++)
                {
                    // Each card contributes 8 encoders and 8 PWM outputs. The running Count gives
                    // the global index, so card 1, channel 2 gets index 10.
                    for (uint i = 0u; i < 8; i++)
                    {
                        Encoder.Add(new YK_Encoder(Encoder.Count, k, i));
                    }
                    for (uint i = 0u; i < 8; i++)
                    {
                        Pwm.Add(new PwmOutput(Pwm.Count, k, i));
                    }
                }
            }
            // EmgTime is PLC timer T[0].
            EmgTime = IxroNix.Data.PLC.T[0];
        }
        public Time EmgTime;
        internal void ReadInputs()
        {
            if (IsMaster)
            {
                GetBusStatus();
                if (Axis.Count > 0)
                {
                    for(int g=0; g < Axis.Count; g++)
                    {
                        Axis[g].Read();
                    }
                    for (int i = 0; i < 10; i++)
                    {
                        // Program numbers 0 to 9 each get one alarm flag and one warning flag, set
                        // when any axis in that program has a non-zero id. Axes numbered outside
                        // this range are never flagged.
                        PLC.轴报警[i]=Axis.FindAll(o => o.PorgramNum == i&&o.AxisStatus.drv_error_id!=0).Count>0;
                        PLC.轴警告[i] = Axis.FindAll(o => o.PorgramNum == i && o.AxisStatus.axis_warn_id != 0).Count > 0;
                    }
                }
                for (uint ch = 0; ch < YK_Controler.X_Bytes; ch++)
                {
                    YKE_RESULT_CODE err = ProCon.YKM_ReadDigitalInputByte(0, ch, out byte bytevalue);
                    IxroNix.Data.PLC.ErrProcess(nameof(YK_Card), err);
                    // Two card bytes pack into one PLC word, with the even channel in the low
                    // byte. For example, ch 5 goes to WX[2] at byte offset 1.
                    uint ch_nu = ch / 2;
                    uint index = ch % 2;
                    unsafe
                    {
                        byte* d = (byte*)PLC.WX[(int)ch_nu].Byte + index;
                        *d = bytevalue;
                    }
                }
            }
        }
        internal void WriteOutputs()
        {
            if (IsMaster)
            {
                if (Axis.Count > 0)
                {
                    for (int g = 0; g < Axis.Count; g++)
                    {
                        Axis[g].UpdateAxisState();
                    }
                }
                for (uint ch = 0; ch < YK_Controler.Y_Bytes; ch++)
                {
                    uint ch_nu = ch / 2;
                    uint index = ch % 2;
                    ///特殊输出
                    specialOutputs=ControlerY.FindAll(o => o.ActualAddr.CH == ch&&o.Y_EX);
                    if (specialOutputs.Count > 0)
                    {
                        for(uint nok = 0; nok < 8; nok++)
                        {
                            specialOutputBits= specialOutputs.FindAll(o => o.ActualAddr.No == nok && o.Y_EX);
                            if (specialOutputBits.Count > 0)
                            {
                                YKE_RESULT_CODE err1 = ProCon.YKM_ReadDigitalOutputBit(0, (uint)specialOutputBits[0].ActualAddr.CH, (uint)specialOutputBits[0].ActualAddr.No, out YKE_BOOL value);
                                IxroNix.Data.PLC.ErrProcess(nameof(YK_Card), err1);
                                // If several outputs map to the same bit, only the first match is
                                // used.
                                IxroNix.Data.PLC.Y[specialOutputBits[0].Addr.Addr] = Convert.ToBoolean(value);
                            }
                            else
                            {
                                // The flat bit number is ch*8+nok, so ch 2 with nok 3 gives bit
                                // 19.
                                outputAddress.Addr = Bit16_CH.No_To_Addr((int)(ch * 8) + (int)nok);
                                YKE_RESULT_CODE err = ProCon.YKM_WriteDigitalOutputBit(0, ch, nok, (YKE_BOOL)Convert.ToUInt32(IxroNix.Data.PLC.Y[outputAddress.Addr]));
                                IxroNix.Data.PLC.ErrProcess(nameof(YK_Card), err);
                            }
                        }
                        
                    }
                    else
                    {
                        unsafe
                        {
                            YKE_RESULT_CODE err = ProCon.YKM_WriteDigitalOutputByte(0, ch, *((byte*)PLC.WY[(int)ch_nu].Byte + index));
                            IxroNix.Data.PLC.ErrProcess(nameof(YK_Card), err);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 紧急停止
        /// </summary>
        internal void UpdateEmgTimer()
        {
            if (IsMaster)
            {
                // The timer input is the inverse of EMG.
                EmgTime.Tim(!EMG, 30, IxroNix.Data.PLC.Tim_Type.DELAY);
            }
        }
        public unsafe void GetBusStatus()
        {
            YKE_RESULT_CODE err = ProCon.YKM_ReadBusStatus(0, YKE_NODE.YKD_NODE_CONTROLLER, out YK_Controler.CardBase.Bit_Base->BusStatus);
            IxroNix.Data.PLC.ErrProcess(nameof(YK_Card), err);
        }
        public static YKS_BusStatus SysWarmReset()
        {
            YKE_RESULT_CODE err = ProCon.YKM_SysWarmReset(0, YKE_NODE.YKD_NODE_CONTROLLER);
            IxroNix.Data.PLC.ErrProcess(nameof(YK_Card), err);
            YKS_BusStatus busConfigStatus = new YKS_BusStatus();
            // The bus is polled at most 200 times, with no delay between reads. The status
            // returned is the last one read and may not be READY, so callers must check
            // bus_status.
            for (int i = 0; i < 200; i++)
            {
                err = ProCon.YKM_ReadBusStatus(0, YKE_NODE.YKD_NODE_CONTROLLER, out busConfigStatus);
                IxroNix.Data.PLC.ErrProcess(nameof(YK_Card), err);
                if (busConfigStatus.bus_status == YKE_BUS_STATUS.YKD_BUS_READY)
                {
                    break;
                }
            }
            return busConfigStatus;
        }
        #endregion
        #region 成员
        private static DigitalInput emgInput;
        private Bit16_CH outputAddress;
        /// <summary>
        /// These lists are static and reassigned for every channel, so all instances share them.
        /// </summary>
        private static List<DigitalOutput> specialOutputs;
        private static List<DigitalOutput> specialOutputBits;
        #endregion
    }
}

/*
 * Wraps one motion card and moves data between it and the PLC image. The constructor reads the
 * system profile (master only), adds one axis per configured axis, and adds eight encoders and
 * eight PWM channels for each card counted on the PCI bus. Each cycle, ReadInputs refreshes the
 * bus status, the axes, the per-program alarm and warning flags and the input bytes into PLC.WX.
 * WriteOutputs pushes the PLC.WY bytes to the card, except for bytes holding Y_EX outputs, which
 * are handled bit by bit. Only the master instance does this I/O.
 */
using System;
using System.Collections.Generic;
using IxroNix.Data;
using IxroNix.Data.Main.BaseStructure;
using IxroNix.Data.Mem;
using YKCat2;

namespace IxroNix.YKM
{
    public unsafe class YK_Card
    {
        public readonly bool IsMaster;

        public readonly uint ID;

        public List<YK_Axis> Axis;

        public List<YK_Encoder> Encoder;

        public List<MotionPwm> Pwm;

        public List<DigitalOutput> ControlerY;

        /// <summary>
        /// BusStatus and SysConfig read through the shared CardBase pointer, so every instance sees
        /// what the master last stored there.
        /// </summary>
        public unsafe YKS_BusStatus BusStatus => YK_Controler.CardBase.Bit_Base->BusStatus;

        public unsafe YKS_SysProfile SysConfig => YK_Controler.CardBase.Bit_Base->SysConfig;

        public Time EmgTime;

        private Bit16_CH tmp_addr;

        public bool EMG
        {
            get
            {
                // Until the system profile holds a config name, the card reports no emergency and
                // does not query the card.
                if (SysConfig.config_name == null)
                {
                    return false;
                }

                YKS_HardEmgProfile pRtEvent = default(YKS_HardEmgProfile);
                YKE_RESULT_CODE errcode = ProCon.YKM_GetHardEmgProfile(0u, 0u, ref pRtEvent);
                PLC.ErrProcess("EMG", errcode, true);
                // Emergency is true only when emg_stop_input0 of the hard-emergency profile for
                // card 0 reads true.
                return pRtEvent.emg_stop_input0.value == YKE_BOOL.YKE_BOOL_TRUE;
            }
        }

        public unsafe YK_Card(bool IsMaster)
        {
            this.IsMaster = IsMaster;
            Axis = new List<YK_Axis>();
            Encoder = new List<YK_Encoder>();
            Pwm = new List<MotionPwm>();
            ControlerY = new List<DigitalOutput>();
            YKE_RESULT_CODE errcode;
            if (IsMaster)
            {
                errcode = ProCon.YKM_GetSysProfile(0u, ref YK_Controler.CardBase.Bit_Base->SysConfig);
                PLC.ErrProcess("SysConfig", errcode, true);
            }

            // A non-master card has no profile read of its own, so its axis count comes from
            // whatever the master already stored in shared memory.
            for (uint i = 0u; i < SysConfig.config_axis_num; i++)
            {
                Axis.Add(new YK_Axis(i, IsMaster));
            }

            uint pRtByte = 0u;
            errcode = ProCon.YKM_GetCardNumPCI(0u, ref pRtByte);
            PLC.ErrProcess("CardNum", errcode, true);
            if (pRtByte > 0)
            {
                for (uint j = 0u; j < pRtByte; j++)
                {
                    for (uint k = 0u; k < 8; k++)
                    {
                        // Indices keep running across cards: with two cards, the second card's
                        // channels k = 0..7 get indices 8..15.
                        Encoder.Add(new YK_Encoder(Encoder.Count, j, k));
                    }

                    for (uint l = 0u; l < 8; l++)
                    {
                        Pwm.Add(new MotionPwm(Pwm.Count, j, l));
                    }
                }
            }

            EmgTime = PLC.T[0];
        }

        internal unsafe void ReadInputs()
        {
            YKE_RESULT_CODE errcode;
            if (IsMaster)
            {
                GetBusStatus();
                if (Axis.Count > 0)
                {
                    for (int i = 0; i < Axis.Count; i++)
                    {
                        Axis[i].Read();
                    }

                    // For each program number 0 to 9, the flag is set when any axis with that
                    // PorgramNum has a nonzero drive error (alarm) or warning id.
                    for (int j = 0; j < 10; j++)
                    {
                        PLC.轴报警[j] = Axis.FindAll((YK_Axis o) => o.PorgramNum == j && o.AxisStatus.drv_error_id != 0).Count > 0;
                        PLC.轴警告[j] = Axis.FindAll((YK_Axis o) => o.PorgramNum == j && o.AxisStatus.axis_warn_id != 0).Count > 0;
                    }
                }

                for (uint l = 0u; l < YK_Controler.X_Bytes; l++)
                {
                    byte pRtByte = 0;
                    errcode = ProCon.YKM_ReadDigitalInputByte(0u, l, ref pRtByte);
                    PLC.ErrProcess("X_Read", errcode, true);
                    // Two input bytes share one 16-bit word, so byte 5 lands in WX[2].Byte[1].
                    uint word = l / 2;
                    uint byteInWord = l % 2;
                    PLC.WX[(int)word].Byte[byteInWord] = pRtByte;
                }
            }
        }

        internal unsafe void WriteOutputs()
        {
            if (IsMaster)
            {
                if (Axis.Count > 0)
                {
                    for (int i = 0; i < Axis.Count; i++)
                    {
                        Axis[i].UpdateAlarms();
                    }
                }

                for (uint j = 0u; j < YK_Controler.Y_Bytes; j++)
                {
                    uint word = j / 2;
                    uint byteInWord = j % 2;
                    // These are the outputs whose physical channel is this byte j and that are
                    // marked Y_EX.
                    List<DigitalOutput> exOutputs = ControlerY.FindAll((DigitalOutput o) => o.ActualAddr.CH == j && o.Y_EX);
                    if (exOutputs.Count > 0)
                    {
                        for (uint k = 0u; k < 8; k++)
                        {
                            List<DigitalOutput> exBitOutputs = exOutputs.FindAll((DigitalOutput o) => o.ActualAddr.No == k && o.Y_EX);
                            if (exBitOutputs.Count > 0)
                            {
                                YKE_BOOL pRtData = default(YKE_BOOL);
                                // For a Y_EX bit, the card's current output is read back into
                                // PLC.Y instead of being written, so the hardware state wins for
                                // that bit.
                                YKE_RESULT_CODE result = ProCon.YKM_ReadDigitalOutputBit(0u, (uint)exBitOutputs[0].ActualAddr.CH, (uint)exBitOutputs[0].ActualAddr.No, ref pRtData);
                                PLC.ErrProcess("YK_Y_Read", result, true);
                                PLC.Y[exBitOutputs[0].Addr.Addr] = Convert.ToBoolean(pRtData);
                            }
                            else
                            {
                                // Other bits in a byte that has Y_EX outputs are written one at a
                                // time from PLC.Y. The bit number is j*8+k, so j=1, k=3 gives 11,
                                // which is then converted to a PLC address.
                                tmp_addr.Addr = Bit16_CH.No_To_Addr((int)j * 8 + (int)k);
                                YKE_RESULT_CODE result = ProCon.YKM_WriteDigitalOutputBit(0u, j, k, (YKE_BOOL)Convert.ToUInt32(PLC.Y[tmp_addr.Addr]));
                                PLC.ErrProcess("YK_Y_Write", result, true);
                            }
                        }

                        // This skips the whole-byte write below, which would otherwise overwrite
                        // the bits just read back.
                        continue;
                    }

                    // Bytes without Y_EX outputs are written whole from WY, using the same word
                    // and byte split as the inputs.
                    YKE_RESULT_CODE errcode = ProCon.YKM_WriteDigitalOutputByte(0u, j, PLC.WY[(int)word].Byte[byteInWord]);
                    PLC.ErrProcess("Y_Write", errcode, true);
                }
            }
        }

        internal void UpdateEmergencyTimer()
        {
            if (IsMaster)
            {
                // The timer runs up while there is no emergency, with preset 30 and the Ms100 time
                // base.
                EmgTime.Tim(!EMG, 30u, PLC.Tim_Type.Ms100, PLC.Dir.Up);
            }
        }

        public unsafe void GetBusStatus()
        {
            // The result goes into the shared CardBase, which is what the BusStatus property
            // returns.
            YKE_RESULT_CODE errcode = ProCon.YKM_ReadBusStatus(0u, YKE_NODE.YKE_NODE_0, ref YK_Controler.CardBase.Bit_Base->BusStatus);
            PLC.ErrProcess("BusStatus", errcode, true);
        }

        public static YKS_BusStatus SysWarmReset()
        {
            YKE_RESULT_CODE errcode = ProCon.YKM_SysWarmReset(0u, YKE_NODE.YKE_NODE_0);
            PLC.ErrProcess("SysWarmReset", errcode, true);
            YKS_BusStatus pRtEvent = default(YKS_BusStatus);
            // Polls up to 200 times with no delay and returns the last status read, which is not
            // RUN if the loop runs out.
            for (int i = 0; i < 200; i++)
            {
                errcode = ProCon.YKM_ReadBusStatus(0u, YKE_NODE.YKE_NODE_0, ref pRtEvent);
                PLC.ErrProcess("BusStatus", errcode, true);
                if (pRtEvent.bus_status == YKE_BUS_STATUS.YKE_BUS_RUN)
                {
                    break;
                }
            }

            return pRtEvent;
        }
    }
}

/*
 * Wraps one controller card of the YKCat2 library, moving data between its hardware and the
 * PLC.Data.PLC memory areas; only the master instance touches the hardware cyclically. Read
 * refreshes bus status and every axis, sets per-program alarm and warning flags, and copies
 * digital input bytes into WX. Write runs each axis, then drives outputs from Y or WY, except bits
 * of registered ControlerY entries with Y_EX set, which are read back into Y. Work times the
 * emergency-stop state. The emergency input and two scratch lists are static, so every instance
 * shares them.
 */
using PLC.Data;
using PLC.Data.Main.BaseStructure;
using System;
using System.Collections.Generic;

namespace PLC.YKM
{
    public class YK_Card
    {
        public readonly bool IsMaster;
        public List<YK_Axis> Axis;
        public List<YK_Y> ControlerY;
        static YK_X Emg;
        public PLC.Data.Mem.Time EmgTime;

        /// <summary>
        /// Reads the shared card memory that GetBusStatus fills during Read, so it is only as fresh
        /// as the last Read or explicit GetBusStatus call.
        /// </summary>
        public unsafe YKCat2.YKS_BusStatus BusStatus { get { return YK_Controler.CardBase.Bit_Base->BusStatus; } }
        public unsafe YKCat2.YKS_SysProfile SysConfig { get { return YK_Controler.CardBase.Bit_Base->SysConfig; } }
        public bool EMG
        {
            get
            {
                // Stays false until SetEmg has stored an input, on any instance.
                if (Emg == null)
                    return false;
                YKCat2.YKE_RESULT_CODE res;
                YKCat2.YKS_HardEmgProfile val;
                res = YKCat2.ProCon.YKM_GetHardEmgProfile(0, 0, out val);
                PLC.Data.PLC.ErrProcess("YKM_GetHardEmgProfile", res, true);
                return val.emg_stop_input0.value == YKCat2.YKE_BOOL.YKE_BOOL_TRUE;
            }
        }
        /// <summary>
        /// Stores the input statically before the master and simulation checks, so EMG becomes
        /// active even when no hardware profile is written. The input's channel becomes the byte
        /// index and its number the bit offset, with inversion enabled.
        /// </summary>
        public unsafe void SetEmg(YK_X Emg, uint filter_tim = 100)
        {
            YK_Card.Emg = Emg;
            if (!IsMaster)
                return;
            if (PLC.Data.PLC.Sys->Simulation)
                return;
            YKCat2.YKS_HardEmgProfile err;
            err = new YKCat2.YKS_HardEmgProfile();
            err.emg_stop_input0.enable = YKCat2.YKE_BOOL.YKE_BOOL_TRUE;
            err.emg_stop_input0.byte_index = (uint)Emg.ActualAddr.CH;
            err.emg_stop_input0.bit_offset = (uint)Emg.ActualAddr.No;
            err.emg_stop_input0.filter_tim = filter_tim;
            err.emg_stop_input0.inv = YKCat2.YKE_BOOL.YKE_BOOL_TRUE;
            YKCat2.YKE_RESULT_CODE res = YKCat2.ProCon.YKM_SetHardEmgProfile(0, 0, err);
            PLC.Data.PLC.ErrProcess("YKM_SetHardEmgProfile", res, true);
        }
        public YK_Card(bool IsMaster)
        {
            this.IsMaster = IsMaster;
            Axis = new List<YK_Axis>();
            ControlerY = new List<YK_Y>();
            if (IsMaster)
            {
            }
            // The axis count comes from the shared SysConfig, so non-master cards also build their
            // axis list from it.
            for (uint i = 0; i < SysConfig.config_axis_num; i++)
            {
                Axis.Add(new YK_Axis(i, IsMaster));
            }
            // Every card uses timer T[0] from the shared timer table.
            EmgTime = PLC.Data.PLC.T[0];
        }

        Bit16_CH Addr = new Bit16_CH();
        internal unsafe void Read()
        {
            if (!IsMaster)
                return;
            GetBusStatus();
            if (Axis.Count > 0)
            {
                for (int i = 0; i < Axis.Count; i++)
                {
                    Axis[i].Read();
                }
                for (int i = 0; i < 10; i++)
                {
                    // Covers program numbers 0 to 9; a flag is true when at least one axis with
                    // that program number reports a nonzero drive error id.
                    PLC.Data.PLC.轴报警[i] = Axis.FindAll(x => x.PorgramNum == i && x.AxisStatus.drv_error_id != 0).Count > 0;
                    PLC.Data.PLC.轴警告[i] = Axis.FindAll(x => x.PorgramNum == i && x.AxisStatus.axis_warn_id != YKCat2.YKE_AXIS_WARN_ID.YKE_AXIS_WARN_ID_NONE).Count > 0;
                }
            }
            for (uint i = 0; i < YK_Controler.X_Bytes; i++)
            {
                YKCat2.YKE_RESULT_CODE res;
                byte value;
                res = YKCat2.ProCon.YKM_ReadDigitalInputByte(0, i, out value);
                PLC.Data.PLC.ErrProcess("YKM_ReadDigitalInputByte", res, true);
                // Two input bytes share one WX channel: byte 5 goes to channel 2 at byte offset 1.
                uint CH = i / 2;
                uint No = i % 2;
                *(PLC.Data.PLC.WX[(int)CH].Byte + No) = value;
            }
        }
        internal unsafe void Write()
        {
            if (!IsMaster)
                return;
            if (Axis.Count > 0)
            {
                for (int i = 0; i < Axis.Count; i++)
                {
                    Axis[i].Ex();
                }
            }
            for (uint i = 0; i < YK_Controler.Y_Bytes; i++)
            {
                uint CH = i / 2;
                uint No = i % 2;
                // Filters on the byte index i against ActualAddr.CH. A byte with no matching Y_EX
                // entry is written whole from WY.
                List = ControlerY.FindAll(x => x.ActualAddr.CH == i && x.Y_EX);
                if (List.Count > 0)
                {
                    for (uint k = 0; k < 8; k++)
                    {
                        // For bit k, a matching entry means the hardware output bit is read back
                        // into Y at that entry's address. Otherwise the bit is written from Y at
                        // No_To_Addr(i*8+k); for example, byte 1 bit 3 uses No_To_Addr(11).
                        List1 = List.FindAll(x => x.ActualAddr.No == k && x.Y_EX);
                        if (List1.Count > 0)
                        {
                            YKCat2.YKE_RESULT_CODE res;
                            YKCat2.YKE_BOOL value;
                            res = YKCat2.ProCon.YKM_ReadDigitalOutputBit(0, (uint)List1[0].ActualAddr.CH, (uint)List1[0].ActualAddr.No, out value);
                            PLC.Data.PLC.ErrProcess("YKM_ReadDigitalOutputBit", res, true);

                            PLC.Data.PLC.Y[List1[0].Addr.Addr] = Convert.ToBoolean((uint)value);
                        }
                        else
                        {
                            Addr.Addr = Bit16_CH.No_To_Addr((int)(i * 8 + k));
                            YKCat2.YKE_RESULT_CODE res;
                            res = YKCat2.ProCon.YKM_WriteDigitalOutputBit(0, i, k, (YKCat2.YKE_BOOL)Convert.ToUInt32(PLC.Data.PLC.Y[Addr.Addr]));
                            PLC.Data.PLC.ErrProcess("YKM_WriteDigitalOutputBit", res, true);
                        }
                    }
                }
                else
                {
                    YKCat2.YKE_RESULT_CODE res = YKCat2.ProCon.YKM_WriteDigitalOutputByte(0, i, *(PLC.Data.PLC.WY[(int)CH].Byte + No));
                    PLC.Data.PLC.ErrProcess("YKM_WriteDigitalOutputByte", res, true);
                }
            }
        }
        /// <summary>
        /// Scratch lists reused on each Write and shared by all instances.
        /// </summary>
        static List<YK_Y> List;
        static List<YK_Y> List1;

        internal void Work()
        {
            if (!IsMaster)
                return;
            // Feeds the negated EMG state into the timer with a preset of 30.
            EmgTime.Tim(!EMG, 30);
        }

        public unsafe void GetBusStatus()
        {
            YKCat2.YKE_RESULT_CODE res;
            // Writes straight into the shared card memory that the BusStatus property reads.
            res = YKCat2.ProCon.YKM_ReadBusStatus(0, YKCat2.YKE_NODE.YK_NODE_CONTROLER, out YK_Controler.CardBase.Bit_Base->BusStatus);
            PLC.Data.PLC.ErrProcess("YKM_ReadBusStatus", res, true);
        }
        /// <summary>
        /// Issues a warm reset, then polls the bus status up to 200 times with no wait between
        /// polls, stopping once all nodes report down. It returns the last status read, which may
        /// not be all-down if the limit is reached.
        /// </summary>
        public static YKCat2.YKS_BusStatus SysWarmReset()
        {
            YKCat2.YKE_RESULT_CODE res;
            YKCat2.YKS_BusStatus BusStatus = new YKCat2.YKS_BusStatus();
            res = YKCat2.ProCon.YKM_SysWarmReset(0, YKCat2.YKE_NODE.YK_NODE_CONTROLER);
            PLC.Data.PLC.ErrProcess("YKM_SysWarmReset", res, true);
            for (int i = 0; i < 200; i++)
            {
                res = YKCat2.ProCon.YKM_ReadBusStatus(0, YKCat2.YKE_NODE.YK_NODE_CONTROLER, out BusStatus);
                PLC.Data.PLC.ErrProcess("YKM_ReadBusStatus", res, true);
                if (BusStatus.bus_status== YKCat2.YKE_BUS_STATUS.YKE_BUS_STATUS_ALL_DOWN)
                {
                    break;
                }
            }
            return BusStatus;
        }
    }
}

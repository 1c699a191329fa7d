/*
 * Wraps card outputs addressed by a logical address (Addr), whose Bit8_CH part gives the card
 * channel and bit. Out reads or writes that bit through ProCon, passes each result code to
 * PLC.ErrProcess, and mirrors the state into the shared PLC.Y table under Addr.Addr. Y_EX is a
 * flag in the card's shared bit table. SetTimeOut raises that flag and then asks the card to
 * invert the bit after a delay. YK_YEncoder only adds encoder references, and PdoOutput picks an
 * index/subindex/data-type entry from static per-vendor tables by drive vendor and output number.
 */
using System;
using System.Runtime.CompilerServices;
using IxroNix.Data;
using IxroNix.Data.Main.BaseStructure;

namespace IxroNix.YKM
{
    public class DigitalOutput
    {
        public readonly int Num;
        public readonly Bit16_CH Addr;

        /// <summary>
        /// Derived from Addr on each access instead of stored, so it always agrees with Addr;
        /// DigitalInput keeps its physical address in a separate field.
        /// </summary>
        public Bit8_CH ActualAddr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Addr.Bit8_CH; }
        }

        public bool Out
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                YKCat2.YKE_BOOL state = default(YKCat2.YKE_BOOL);
                // Reads the card's current output bit, so the getter reflects changes the card
                // made itself, such as a reversal set up by SetTimeOut, and refreshes PLC.Y with
                // it.
                YKCat2.YKE_RESULT_CODE result = YKCat2.ProCon.YKM_ReadDigitalOutputBit(0, (uint)ActualAddr.CH, (uint)ActualAddr.No, ref state);
                PLC.ErrProcess(Resources.Strings.GetString(1918), result, true, null);
                PLC.Y[Addr.Addr] = Convert.ToBoolean(state);
                return PLC.Y[Addr.Addr];
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Convert.ToInt32 turns false into 0 and true into 1; Math.Abs leaves these
                // unchanged, and the number is cast to YKE_BOOL.
                YKCat2.YKE_RESULT_CODE result = YKCat2.ProCon.YKM_WriteDigitalOutputBit(0, (uint)ActualAddr.CH, (uint)ActualAddr.No, (YKCat2.YKE_BOOL)Math.Abs(Convert.ToInt32(value)));
                PLC.ErrProcess(Resources.Strings.GetString(1970), result, true, null);
                // PLC.Y takes the requested value without reading the card back.
                PLC.Y[Addr.Addr] = value;
            }
        }

        //由卡自行控制的输出（定时翻转），共享表 Card_Base.Y_EX 按位号 CH*8+No 记录
        public unsafe bool Y_EX
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return YK_Controler.CardBase.Bit_Base->Y_EX[ActualAddr.CH * 8 + ActualAddr.No]; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { YK_Controler.CardBase.Bit_Base->Y_EX[ActualAddr.CH * 8 + ActualAddr.No] = value; }
        }

        /// <summary>
        /// Order matters: the Y_EX flag is raised first, the bit is driven true, and then the card
        /// is asked to invert it after time * 1000 (0.5 gives 500). Nothing here clears Y_EX, and
        /// unlike the Out setter, PLC.Y is not updated.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTimeOut(double time)
        {
            Y_EX = true;
            YKCat2.YKE_RESULT_CODE status = YKCat2.ProCon.YKM_WriteDigitalOutputBit(0, (uint)Addr.Bit8_CH.CH, (uint)Addr.Bit8_CH.No, YKCat2.YKE_BOOL.YKE_BOOL_TRUE);
            PLC.ErrProcess(Resources.Strings.GetString(1970), status, true, null);
            status = YKCat2.ProCon.YKM_ReverseDigitalOutputBit(0, (uint)Addr.Bit8_CH.CH, (uint)Addr.Bit8_CH.No, time * 1000.0);
            PLC.ErrProcess(Resources.Strings.GetString(4222), status, true, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DigitalOutput(int Num, double Addr)
        {
            this.Num = Num;
            this.Addr.Addr = Addr;
        }

        /// <summary>
        /// Placeholder instance with Num -1 and logical address 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DigitalOutput()
        {
            Num = -1;
            Addr.Addr = 0;
        }
    }

    /// <summary>
    /// Output tied to one or two encoders; EncoderY may be left null, and the class adds no
    /// behavior of its own to DigitalOutput.
    /// </summary>
    public class YK_YEncoder : DigitalOutput
    {
        public YK_Encoder EncoderX;
        public YK_Encoder EncoderY;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public YK_YEncoder(int Num, double Addr, YK_Encoder EncoderX, YK_Encoder EncoderY = null) : base(Num, Addr)
        {
            this.EncoderX = EncoderX;
            this.EncoderY = EncoderY;
        }
    }

    /// <summary>
    /// Output backed by a drive identified by vendor, slave index and output number; the
    /// constructor copies the matching selection entry into OutSelection.
    /// </summary>
    public class PdoOutput : DigitalOutput
    {
        Factory _driveFactory;
        uint _slaveIndex;
        int _outIndex;
        IndexStruct _outSelection;
        /// <summary>
        /// Shared by all instances. Both output selections sit at index 0x2004 (subindex 1 and 3),
        /// and the remaining entries sit under 0x2018 or 0x2019. All are 16-bit signed except
        /// Position and ComparePosition, which are 32-bit.
        /// </summary>
        static InovanceDriveStruct _inovanceDrive = new InovanceDriveStruct
        {
            Out1Selection = new IndexStruct
            {
                Index = 0x2004,
                SubIndex = 0x01,
                DataType = PLC.DT_Type.DataType16_S
            },
            Out2Selection = new IndexStruct
            {
                Index = 0x2004,
                SubIndex = 0x03,
                DataType = PLC.DT_Type.DataType16_S
            },
            Enable = new IndexStruct
            {
                Index = 0x2018,
                SubIndex = 0x01,
                DataType = PLC.DT_Type.DataType16_S
            },
            Zero = new IndexStruct
            {
                Index = 0x2018,
                SubIndex = 0x05,
                DataType = PLC.DT_Type.DataType16_S
            },
            PulseWidth = new IndexStruct
            {
                Index = 0x2018,
                SubIndex = 0x06,
                DataType = PLC.DT_Type.DataType16_S
            },
            StartNum = new IndexStruct
            {
                Index = 0x2018,
                SubIndex = 0x08,
                DataType = PLC.DT_Type.DataType16_S
            },
            EndNum = new IndexStruct
            {
                Index = 0x2018,
                SubIndex = 0x09,
                DataType = PLC.DT_Type.DataType16_S
            },
            CurrentStatus = new IndexStruct
            {
                Index = 0x2018,
                SubIndex = 0x0a,
                DataType = PLC.DT_Type.DataType16_S
            },
            Position = new IndexStruct
            {
                Index = 0x2018,
                SubIndex = 0x0b,
                DataType = PLC.DT_Type.DataType32_S
            },
            ComparePosition = new IndexStruct
            {
                Index = 0x2019,
                SubIndex = 0x01,
                DataType = PLC.DT_Type.DataType32_S
            }
        };
        /// <summary>
        /// Each entry has its own index with subindex 0; all are 32-bit signed except PulseWidth,
        /// which is 16-bit.
        /// </summary>
        static PanasonicDriveStruct _panasonicDrive = new PanasonicDriveStruct
        {
            Out1Selection = new IndexStruct
            {
                Index = 0x3410,
                SubIndex = 0x00,
                DataType = PLC.DT_Type.DataType32_S
            },
            Out2Selection = new IndexStruct
            {
                Index = 0x3411,
                SubIndex = 0x00,
                DataType = PLC.DT_Type.DataType32_S
            },
            Out3Selection = new IndexStruct
            {
                Index = 0x3412,
                SubIndex = 0x00,
                DataType = PLC.DT_Type.DataType32_S
            },
            PulseWidth = new IndexStruct
            {
                Index = 0x3444,
                SubIndex = 0x00,
                DataType = PLC.DT_Type.DataType16_S
            },
            ComparePosition = new IndexStruct
            {
                Index = 0x3448,
                SubIndex = 0x00,
                DataType = PLC.DT_Type.DataType32_S
            },
            AssignmentSetting = new IndexStruct
            {
                Index = 0x3457,
                SubIndex = 0x00,
                DataType = PLC.DT_Type.DataType32_S
            },
        };

        public Factory DriveFactory
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => _driveFactory;
            [MethodImpl(MethodImplOptions.NoInlining)] private set => _driveFactory = value;
        }

        public uint SlaveIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => _slaveIndex;
            [MethodImpl(MethodImplOptions.NoInlining)] private set => _slaveIndex = value;
        }

        public int OutIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => _outIndex;
            [MethodImpl(MethodImplOptions.NoInlining)] private set => _outIndex = value;
        }

        public IndexStruct OutSelection
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => _outSelection;
            [MethodImpl(MethodImplOptions.NoInlining)] private set => _outSelection = value;
        }

        /// <summary>
        /// The struct is returned by value, so changing a field of the result leaves the static
        /// table untouched; nothing in this class assigns it after the initializer.
        /// </summary>
        public static InovanceDriveStruct InovanceDrive
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => _inovanceDrive;
            [MethodImpl(MethodImplOptions.NoInlining)] private set => _inovanceDrive = value;
        }

        public static PanasonicDriveStruct PanasonicDrive
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => _panasonicDrive;
            [MethodImpl(MethodImplOptions.NoInlining)] private set => _panasonicDrive = value;
        }

        /// <summary>
        /// The base constructor sets Num and Addr first. Valid pairs are Inovance with OutIndex 0–1
        /// and Panasonic with 0–2. Any other OutIndex throws ArgumentOutOfRangeException naming
        /// OutIndex, and a factory value outside the enum throws naming DriveFactory. Example:
        /// Panasonic with OutIndex 2 copies Out3Selection, index 0x3412, 32-bit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PdoOutput(int Num, double Addr, Factory DriveFactory, uint SlaveIndex, int OutIndex) : base(Num, Addr)
        {
            this.DriveFactory = DriveFactory;
            this.SlaveIndex = SlaveIndex;
            this.OutIndex = OutIndex;
            switch (DriveFactory)
            {
                case Factory.Inovance:
                    switch (OutIndex)
                    {
                        case 0:
                            OutSelection = InovanceDrive.Out1Selection;
                            break;
                        case 1:
                            OutSelection = InovanceDrive.Out2Selection;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(OutIndex));
                    }

                    break;
                case Factory.Panasonic:
                    switch (OutIndex)
                    {
                        case 0:
                            OutSelection = PanasonicDrive.Out1Selection;
                            break;
                        case 1:
                            OutSelection = PanasonicDrive.Out2Selection;
                            break;
                        case 2:
                            OutSelection = PanasonicDrive.Out3Selection;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(OutIndex));
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(DriveFactory));
            }
        }

        public enum Factory
        {
            Inovance,
            Panasonic
        }

        /// <summary>
        /// One parameter entry: index, subindex and the PLC data type used for its value.
        /// </summary>
        public struct IndexStruct
        {
            public int Index;
            public int SubIndex;
            public PLC.DT_Type DataType;
        }

        /// <summary>
        /// Only Out1Selection and Out2Selection are read by this class; the other fields describe
        /// further entries of the same drive.
        /// </summary>
        public struct InovanceDriveStruct
        {
            public IndexStruct Enable;
            public IndexStruct Zero;
            public IndexStruct PulseWidth;
            public IndexStruct StartNum;
            public IndexStruct EndNum;
            public IndexStruct CurrentStatus;
            public IndexStruct Position;
            public IndexStruct ComparePosition;
            public IndexStruct Out1Selection;
            public IndexStruct Out2Selection;
        }

        /// <summary>
        /// Adds a third output selection, matching the three OutIndex values accepted for
        /// Panasonic.
        /// </summary>
        public struct PanasonicDriveStruct
        {
            public IndexStruct PulseWidth;
            public IndexStruct ComparePosition;
            public IndexStruct AssignmentSetting;
            public IndexStruct Out1Selection;
            public IndexStruct Out2Selection;
            public IndexStruct Out3Selection;
        }
    }
}

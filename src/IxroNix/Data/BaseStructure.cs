/*
 * Address arithmetic for the soft-PLC's bit image, plus fixed-layout records for shared tables. A
 * word.bit address such as 2.11 is split by Bit16_CH.Bit8_CH into a byte number and a bit 0 to 7,
 * and BitTable uses that split to reach one byte of a 16-bit word. The Pack = 1 structs have no
 * padding, so each one's size is exactly the bytes per record that PlcBase<T> maps.
 */
using System;
using System.Runtime.InteropServices;

namespace IxroNix.Data.Main.BaseStructure
{
    //*******************************************************************************************************
    //16 位通道地址：Addr = 字 + 位/100（位 0~15），例如 2.11 为第 2 字第 11 位
    //*******************************************************************************************************
    public struct Bit16_CH
    {
        public double Addr;

        public Bit16_CH(double Addr)
        {
            this.Addr = Addr;
        }

        //对应的 8 位通道（字节）与位号
        public Bit8_CH Bit8_CH
        {
            get
            {
                // The 1e-9 lifts a word value stored just below a whole number back onto it before
                // Floor, and Round turns the hundredths into the bit. Example 2.11: word 2 and bit
                // 11 give byte 2*2 + 11/8 = 5 and bit 11 % 8 = 3, so bits 0 to 7 sit in the word's
                // even byte and bits 8 to 15 in its odd one.
                int word = (int)Math.Floor(Addr + 1e-9);
                int bit = (int)Math.Round((Addr - word) * 100);
                return new Bit8_CH(word * 2 + bit / 8, bit % 8);
            }
        }

        //连续位号 -> 地址，例如 19 -> 1.03
        public static double No_To_Addr(int No)
        {
            // Integer division gives the word and the remainder gives the bit in hundredths, so 35
            // gives 2 + 3/100 = 2.03.
            return No / 16 + No % 16 / 100.0;
        }
    }

    //*******************************************************************************************************
    //8 位通道地址：CH 为字节号，No 为位号 0~7，Addr = CH + No/10
    //*******************************************************************************************************
    public struct Bit8_CH
    {
        public int CH;
        public int No;

        public Bit8_CH(int CH, int No)
        {
            this.CH = CH;
            this.No = No;
        }

        public double Addr
        {
            get { return CH + No / 10.0; }
            set
            {
                CH = (int)Math.Floor(value + 1e-9);
                // Reverses the getter while No is 0 to 7, so 5.3 gives CH 5 and No 3.
                No = (int)Math.Round((value - CH) * 10);
            }
        }
    }

    //一个字节，可按位访问
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct Bit8_Base
    {
        public fixed byte Byte[1];

        public bool this[int Bit]
        {
            get { return (Byte[0] & (1 << Bit)) != 0; }
            set
            {
                if (value) Byte[0] |= (byte)(1 << Bit);
                else Byte[0] &= (byte)~(1 << Bit);
            }
        }
    }

    //一个 16 位字
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct Bit16_Base
    {
        public fixed byte Byte[2];
    }

    //寿命计数
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Life_Base
    {
        public ulong CurrentValue;
    }

    /// <summary>
    /// Three doubles with no padding make 24 bytes per record.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CCDPosition
    {
        public double X;
        public double Y;
        public double R;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct XYZPosition
    {
        public double X;
        public double Y;
        public double Z;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct XYZCPosition
    {
        public double X;
        public double Y;
        public double Z;
        public double C;
    }
}

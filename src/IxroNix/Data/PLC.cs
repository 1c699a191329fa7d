/*
 * A static soft PLC in which a background thread calls Scan every cycle, and each scan runs the
 * InputWork, Work and OutputWork handlers in that order under one lock. IO lives in WX/WY, 512
 * 16-bit words each, which the X and Y BitTables read and write bit by bit through word.bit
 * addresses. DF and DFN find their last value by how many edge calls came before them in the same
 * scan, so handlers must make the same edge calls in the same order every scan. ErrProcess logs
 * nonzero card results to ErrList and the console.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using IxroNix.Data.Main.BaseStructure;
using IxroNix.Data.Mem;

namespace IxroNix.Data
{
    //*******************************************************************************************************
    //软PLC：扫描周期、边沿、定时器、IO映像、报警
    //*******************************************************************************************************
    public static unsafe class PLC
    {
        /// <summary>
        /// Ms100 makes Time.Tim multiply the preset by 100, and the other kinds count in ms.
        /// </summary>
        public enum Tim_Type { OnDelay, Ms100, DELAY }
        public enum Dir { Up }
        public enum DT_Type { DataType16_S, DataType32_S }

        public struct Sys_Base
        {
            public bool JOG_Fast_Flag;
        }

        /// <summary>
        /// Words run from 0 to 511, so X and Y addresses run from 0.00 to 511.15. A word of 512 or
        /// more throws IndexOutOfRangeException in BitTable.
        /// </summary>
        public const int WordCount = 512;
        public const int InternalTimStart = 1000;

        //--扫描任务：输入、逻辑、输出
        public static event Action InputWork;
        public static event Action Work;
        public static event Action OutputWork;

        public static bool PLCRun;
        public static bool Runing;
        public static bool DotBusy;

        /// <summary>
        /// The common ms clock of Time and Cylinder, started when the class first loads.
        /// </summary>
        public static readonly Stopwatch SysTimer = Stopwatch.StartNew();
        /// <summary>
        /// One process-private zeroed record, not shared with other processes.
        /// </summary>
        public static readonly PlcBase<Sys_Base> SysBase = new PlcBase<Sys_Base>(1);

        //--定时器：T[0..InternalTimStart-1] 供程序使用，其后为内部定时器（每次扫描从 InternalTimStart 重新分配）
        public static readonly Time[] T = NewTimers(InternalTimStart * 4);
        public static int InternalTimAddr = InternalTimStart;
        public static bool Tim_Internal;

        //--IO映像：X/Y 以 字.位 寻址（位为百分位 0~15），WX/WY 为 16 位字
        public static readonly Bit16_Base[] WX = new Bit16_Base[WordCount];
        public static readonly Bit16_Base[] WY = new Bit16_Base[WordCount];
        public static readonly BitTable X = new BitTable(WX);
        public static readonly BitTable Y = new BitTable(WY);

        //--报警：行 0 驱动器报警、1 警告、2 限位、3 原点错误；列为轴号
        public static readonly bool[,] Alm = new bool[10, 256];
        public static readonly bool[] 轴报警 = new bool[10];
        public static readonly bool[] 轴警告 = new bool[10];

        //--错误记录
        public static readonly List<string> ErrList = new List<string>();
        public static string LastErr = "";

        /// <summary>
        /// One slot per edge-call position in a scan. A slot is added the first time a scan reaches
        /// that position and is kept afterwards.
        /// </summary>
        static readonly List<bool> edges = new List<bool>();
        static int edgeAddr;
        static readonly object scanLock = new object();
        static Thread scanThread;

        static Time[] NewTimers(int count)
        {
            Time[] t = new Time[count];
            for (int i = 0; i < count; i++) t[i] = new Time();
            return t;
        }

        //*******************************************************************************************
        //一次扫描：输入 -> 逻辑 -> 输出；内部定时器与边沿按调用顺序从头分配
        //*******************************************************************************************
        public static void Scan()
        {
            // The lock stops a Scan called from outside the scan thread from interleaving with the
            // thread's own, which would mix up the edge and timer positions.
            lock (scanLock)
            {
                InternalTimAddr = InternalTimStart;
                edgeAddr = 0;
                InputWork?.Invoke();
                Work?.Invoke();
                OutputWork?.Invoke();
            }
        }

        //*******************************************************************************************
        //运行：后台线程按周期扫描，PLCRun 为真
        //*******************************************************************************************
        public static void Run(int CycleTime = 1)
        {
            // A second Run while a thread exists does nothing. CycleTime is a sleep after each
            // scan, so the period is the scan time plus CycleTime ms.
            if (scanThread != null) return;
            PLCRun = true;
            scanThread = new Thread(() =>
            {
                while (PLCRun)
                {
                    Scan();
                    Thread.Sleep(CycleTime);
                }
            }) { IsBackground = true };
            scanThread.Start();
        }

        public static void Stop()
        {
            PLCRun = false;
            // Waits for the current scan and its sleep to finish, then clears the thread so Run
            // can start again.
            scanThread?.Join();
            scanThread = null;
        }

        //--按调用顺序取上一次扫描的值
        static bool LastEdge(bool value)
        {
            // A new slot starts false, so a signal that is already true on its first scan counts
            // as a rising edge: DF(true) gives true on scan 1 and false on scan 2.
            if (edgeAddr == edges.Count) edges.Add(false);
            bool last = edges[edgeAddr];
            edges[edgeAddr++] = value;
            return last;
        }

        //上升沿
        public static bool DF(bool value)
        {
            bool last = LastEdge(value);
            return value && !last;
        }

        //变化（上升或下降）
        public static bool DFN(bool value)
        {
            // Returns true on any change, so on the first scan true gives true and false gives
            // false.
            return LastEdge(value) != value;
        }

        //*******************************************************************************************
        //错误处理：结果非 0（OK）时记录并输出
        //*******************************************************************************************
        public static void ErrProcess<TCode>(string Message, TCode Result, bool ShowMessageBox = false, TCode[] Ignore = null) where TCode : struct, Enum
        {
            // Any result whose numeric value is 0, or that is listed in Ignore, returns without
            // logging.
            if (Convert.ToInt64(Result) == 0 || (Ignore != null && Array.IndexOf(Ignore, Result) >= 0)) return;
            LastErr = Message + " : " + Result;
            // The list is locked so that the scan thread and other threads can both log to it.
            lock (ErrList) ErrList.Add(LastErr);
            Console.WriteLine(LastErr);
        }

        public static void ErrProcess<TCode>(int Message, TCode Result, bool ShowMessageBox = false, TCode[] Ignore = null) where TCode : struct, Enum
        {
            ErrProcess(Message.ToString(), Result, ShowMessageBox, Ignore);
        }
    }

    //*******************************************************************************************************
    //位表：按 字.位 地址访问 16 位字数组
    //*******************************************************************************************************
    public unsafe sealed class BitTable
    {
        readonly Bit16_Base[] words;

        public BitTable(Bit16_Base[] words)
        {
            this.words = words;
        }

        public bool this[double Addr]
        {
            get
            {
                Bit8_CH a = new Bit16_CH(Addr).Bit8_CH;
                // Address 2.11 maps to byte 5, which is words[2].Byte[1], bit 3.
                return (words[a.CH / 2].Byte[a.CH % 2] & (1 << a.No)) != 0;
            }
            set
            {
                Bit8_CH a = new Bit16_CH(Addr).Bit8_CH;
                if (value) words[a.CH / 2].Byte[a.CH % 2] |= (byte)(1 << a.No);
                else words[a.CH / 2].Byte[a.CH % 2] &= (byte)~(1 << a.No);
            }
        }
    }

    public static class StopWatch
    {
        //系统滴答数
        public static ulong GetTimestamp()
        {
            // Raw Stopwatch ticks; divide by Stopwatch.Frequency to get seconds.
            return (ulong)Stopwatch.GetTimestamp();
        }
    }
}

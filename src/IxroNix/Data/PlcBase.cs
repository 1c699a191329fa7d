/*
 * Maps Count records of an unmanaged T into memory so that several processes using the same
 * ProcessName can share one table. The public constructor backs the table with a file under
 * /dev/shm, or under the program's PlcData folder. The master creates and sizes that file, while a
 * slave opens one that already exists. Bit_Base points at record 0.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;

namespace IxroNix.Data
{
    //共享内存位置：Memory 为内存文件系统（/dev/shm），File 为程序目录下的 PlcData
    public enum ShareMemoryType { Memory, File }

    //*******************************************************************************************************
    //共享数据表：主站创建 Count 条记录，同一 ProcessName 的从站（也可在其他进程）打开同一块内存
    //*******************************************************************************************************
    public unsafe class PlcBase<T> where T : unmanaged
    {
        public readonly T* Bit_Base;
        public readonly int Count;
        readonly MemoryMappedFile map;
        readonly MemoryMappedViewAccessor view;

        //Retain：主站保留文件中已有的数据（寿命、参数），否则清零
        public PlcBase(ShareMemoryType MemoryType, string ProcessName, string Name, int Count, bool IsMaster, bool Retain = false)
        {
            this.Count = Count;
            long size = (long)sizeof(T) * Count;
            // When /dev/shm is missing, Memory falls back to the PlcData folder as well.
            string root = MemoryType == ShareMemoryType.Memory && Directory.Exists("/dev/shm") ? "/dev/shm" : Path.Combine(AppContext.BaseDirectory, "PlcData");
            string dir = Path.Combine(root, "IxroNix." + ProcessName);
            Directory.CreateDirectory(dir);
            FileStream fs = new FileStream(Path.Combine(dir, Name), IsMaster ? FileMode.OpenOrCreate : FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
            // A master clears the file unless Retain is set and the length matches. With an 8-byte
            // T and Count 100, an 800-byte file keeps its data, and any other length is emptied
            // and regrown zero-filled.
            if (IsMaster && (!Retain || fs.Length != size)) fs.SetLength(0);
            if (fs.Length < size) fs.SetLength(size);
            map = MemoryMappedFile.CreateFromFile(fs, null, size, MemoryMappedFileAccess.ReadWrite, HandleInheritability.None, false);
            view = map.CreateViewAccessor(0, size);
            byte* p = null;
            view.SafeMemoryMappedViewHandle.AcquirePointer(ref p);
            // The acquired pointer is page-aligned, and PointerOffset moves it to the view's
            // requested start.
            Bit_Base = (T*)(p + view.PointerOffset);
        }

        //本进程私有的表
        internal PlcBase(int Count)
        {
            this.Count = Count;
            // Private zeroed native memory, for tables that no other process needs.
            Bit_Base = (T*)NativeMemory.AllocZeroed((nuint)(sizeof(T) * Count));
        }
    }
}

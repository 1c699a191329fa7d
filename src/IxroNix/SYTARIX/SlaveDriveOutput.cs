/*
 * Models one digital output on a slave drive by tying a vendor, a slave number and an output
 * number to an IndexStruct entry from per-vendor tables. The constructor stores its arguments and
 * copies into OutSelection the table entry for that vendor and output, rejecting combinations the
 * tables lack. Both tables are static, so every instance reads the same entries, which are built
 * once with the type.
 */
using System;
using System.Runtime.CompilerServices;
using System.Timers;
using IxroNix.Data;
using IxroNix.Data.PLC;

namespace IxroNix.SYTARIX
{
    public class SlaveDriveOutput : DigitalOutput
    {

	   public enum Factory
	   {
		  Inovance,
		  Panasonic,
	   }


	   #region 輸出類名

	   /// <summary>
	   /// The base constructor runs first with Num and Addr, and only then are the vendor and
	   /// output checked. For example, Panasonic with OutIndex 2 yields Out3Selection: Index 13330,
	   /// SubIndex 0, DINT.
	   /// </summary>
	   [MethodImpl(MethodImplOptions.NoInlining)]
	   public SlaveDriveOutput(int Num, double Addr,
		  Factory DriveFactory,
		  uint SlaveIndex,
		  int OutIndex)
		  : base(Num, Addr)
	   {

		  #region 參數化

		  this.DriveFactory = DriveFactory;
		  this.SlaveIndex = SlaveIndex;
		  this.OutIndex = OutIndex;
		  switch (DriveFactory)
		  {
			 case Factory.Inovance:
				// Inovance has only two output entries, so OutIndex 2, valid for Panasonic, throws
				// here.
				switch (OutIndex)
				{
				    case 0:  this.OutSelection = InovanceDrive.Out1Selection; break;
				    case 1:  this.OutSelection = InovanceDrive.Out2Selection; break;
				    default: throw new ArgumentOutOfRangeException("OutIndex");
				}
				break;
			 case Factory.Panasonic:
				switch (OutIndex)
				{
				    case 0:  this.OutSelection = PanasonicDrive.Out1Selection; break;
				    case 1:  this.OutSelection = PanasonicDrive.Out2Selection; break;
				    case 2:  this.OutSelection = PanasonicDrive.Out3Selection; break;
				    default: throw new ArgumentOutOfRangeException("OutIndex");
				}
				break;
			 // Reached only when DriveFactory is an integer cast to Factory that matches neither
			 // named member.
			 default:
				throw new ArgumentOutOfRangeException("DriveFactory");
		  }
		  #endregion

	   }


	   #region 内置類型

	   /// <summary>
	   /// One table entry: an Index and SubIndex pair plus the data type used for its value.
	   /// </summary>
	   public struct IndexStruct
	   {
		  public Int32 Index;
		  public Int32 SubIndex;
		  public DT_Type DataType;	  
	   }

	   /// <summary>
	   /// Only Out1Selection and Out2Selection are read by this class; the other fields are
	   /// reachable through the public static InovanceDrive property.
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
	   /// Only the three output selections are used by the constructor; the rest are reachable
	   /// through PanasonicDrive.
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

	   #endregion


	   #region 配置輸入

	   /// <summary>
	   /// Private setters mean these hold the constructor arguments unchanged for the object's
	   /// lifetime.
	   /// </summary>
	   public Factory DriveFactory { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
	   public uint SlaveIndex { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
	   public int OutIndex { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
	   #endregion
	   #region 配置表

	   /// <summary>
	   /// IndexStruct is a struct, so this holds its own copy of the table entry, not a reference
	   /// into the table.
	   /// </summary>
	   public IndexStruct OutSelection { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
	   /// <summary>
	   /// The two Inovance outputs share Index 8196 and differ only by SubIndex, 1 versus 3, and
	   /// use INT rather than DINT.
	   /// </summary>
	   public static InovanceDriveStruct InovanceDrive { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; } = new InovanceDriveStruct()
		  {
			 Out1Selection = new IndexStruct() { Index = 8196, SubIndex = 1, DataType = DT_Type.INT },
			 Out2Selection = new IndexStruct() { Index = 8196, SubIndex = 3, DataType = DT_Type.INT },
			 #region 轉矩點動控制-位置點動設置-子備份
			 Enable = new IndexStruct() { Index = 8216, SubIndex = 1, DataType = DT_Type.INT },
			 Zero = new IndexStruct() { Index = 8216, SubIndex = 5, DataType = DT_Type.INT },
			 PulseWidth = new IndexStruct() { Index = 8216, SubIndex = 6, DataType = DT_Type.INT },
			 StartNum = new IndexStruct() { Index = 8216, SubIndex = 8, DataType = DT_Type.INT },
			 EndNum = new IndexStruct() { Index = 8216, SubIndex = 9, DataType = DT_Type.INT },
			 CurrentStatus = new IndexStruct() { Index = 8216, SubIndex = 10, DataType = DT_Type.INT },
			 Position = new IndexStruct() { Index = 8216, SubIndex = 11, DataType = DT_Type.DINT },
			 ComparePosition = new IndexStruct() { Index = 8217, SubIndex = 1, DataType = DT_Type.DINT },
			 #endregion
		  };

	   /// <summary>
	   /// Each Panasonic output has its own consecutive Index, 13328 to 13330, all with SubIndex 0
	   /// and DINT.
	   /// </summary>
	   public static PanasonicDriveStruct PanasonicDrive { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; } = new PanasonicDriveStruct()
		  {
			 Out1Selection = new IndexStruct() { Index = 13328, SubIndex = 0x00, DataType = DT_Type.DINT },
			 Out2Selection = new IndexStruct() { Index = 13329, SubIndex = 0x00, DataType = DT_Type.DINT },
			 Out3Selection = new IndexStruct() { Index = 13330, SubIndex = 0x00, DataType = DT_Type.DINT },
			 PulseWidth = new IndexStruct() { Index = 13380, SubIndex = 0x00, DataType = DT_Type.INT },
			 ComparePosition = new IndexStruct() { Index = 13384, SubIndex = 0x00, DataType = DT_Type.DINT },
			 AssignmentSetting = new IndexStruct() { Index = 13399, SubIndex = 0x00, DataType = DT_Type.DINT },
		  };

	   #endregion
	   #endregion

    }
}

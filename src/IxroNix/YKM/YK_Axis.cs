/*
 * Wraps one axis of a motion card: status properties read AxisStatus and the related status
 * fields, and setters send ProCon commands whose results go to PLC.ErrProcess. A set of predicates
 * compares Position with the entries of DotPosition, with or without a tolerance, an offset or a
 * homed check. UpdateAlarms ties these together. It fills the axis's column of PLC.Alm, stops jogs
 * that run into a limit, and adds encoder travel to the shared Life record. It raises the four
 * events when PLC.DFN reports for their watched values, calls YK_Controler.UpdateAxis, and then
 * ends a dot run once every linked axis is at that dot.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using IxroNix.Data;
using IxroNix.Data.Main;
using IxroNix.Data.Main.BaseStructure;
using YKCat2;

namespace IxroNix.YKM;

public partial class YK_Axis
{
	/// <summary>
	/// Each named state except Idle is a distinct single bit, so a combined value is possible;
	/// IsMove matches only exact single values and sends any combination to IsBusyMoving.
	/// </summary>
	public enum AxisActive : uint
	{
		Idle = 0u,
		IncAbs = 1u,
		Home = 2u,
		Velocity = 4u,
		SoftFollow = 8u,
		PVT = 0x10u,
		Torque = 0x20u,
		HardwareFollow = 0x40u,
		DriverAlarmClean = 0x80u,
		Group = 0x100u,
		ChangePos = 0x200u,
		Sync = 0x400u,
		FPGA = 0x800u,
		Pitch = 0x1000u,
		Map = 0x2000u,
		Power = 0x4000u,
		Multi = 0x8000u
	}

	public delegate void IsHomedChangeEventHandler(YK_Axis Axis);

	public delegate void HomeingChangeEventHandler(YK_Axis Axis);

	public delegate void PowerOnChangeEventHandler(YK_Axis Axis);

	/// <summary>
	/// Num is the dot index, 0 to DotCount - 1, as looped over in UpdateAlarms.
	/// </summary>
	public delegate void DotFlagChangeEventHandler(YK_Axis Axis, int Num);

	/// <summary>
	/// Upper bound for the dot loops in DotRunReset and UpdateAlarms, so DotRun and DotPosition
	/// need at least this many entries.
	/// </summary>
	public const int DotCount = 32;

	/// <summary>
	/// Axis index passed to every ProCon call, used to offset into the shared Life table, and cast
	/// to byte as the PLC.Alm column.
	/// </summary>
	public readonly uint Num;

	public readonly bool IsMaster;

	internal Bit8_Base RawBits = default;

	private IsHomedChangeEventHandler isHomedChange;

	public event IsHomedChangeEventHandler IsHomedChange
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		add
		{
			// Lock-free subscribe: combine onto a snapshot, then publish it only if the field
			// still holds that snapshot, otherwise retry with the newer value, so a concurrent add
			// or remove is not lost.
			IsHomedChangeEventHandler isHomedChangeEventHandler = isHomedChange;
			IsHomedChangeEventHandler isHomedChangeEventHandler2;
			do
			{
				isHomedChangeEventHandler2 = isHomedChangeEventHandler;
				IsHomedChangeEventHandler combined = (IsHomedChangeEventHandler)Delegate.Combine(isHomedChangeEventHandler2, value);
				// CompareExchange returns the value it found; the loop exits only when that equals
				// the snapshot, meaning this write took effect.
				isHomedChangeEventHandler = Interlocked.CompareExchange(ref isHomedChange, combined, isHomedChangeEventHandler2);
			}
			while ((object)isHomedChangeEventHandler != isHomedChangeEventHandler2);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		remove
		{
			// Same compare-and-retry loop as add, using Delegate.Remove so a handler that was
			// never added leaves the list unchanged.
			IsHomedChangeEventHandler isHomedChangeEventHandler = isHomedChange;
			IsHomedChangeEventHandler isHomedChangeEventHandler2;
			do
			{
				isHomedChangeEventHandler2 = isHomedChangeEventHandler;
				IsHomedChangeEventHandler remaining = (IsHomedChangeEventHandler)Delegate.Remove(isHomedChangeEventHandler2, value);
				isHomedChangeEventHandler = Interlocked.CompareExchange(ref isHomedChange, remaining, isHomedChangeEventHandler2);
			}
			while ((object)isHomedChangeEventHandler != isHomedChangeEventHandler2);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void IsHomedChangeClear()
	{
		isHomedChange = null;
	}

	private HomeingChangeEventHandler homeingChange;

	public event HomeingChangeEventHandler HomeingChange
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		add
		{
			// Same lock-free add pattern as IsHomedChange.
			HomeingChangeEventHandler homeingChangeEventHandler = homeingChange;
			HomeingChangeEventHandler homeingChangeEventHandler2;
			do
			{
				homeingChangeEventHandler2 = homeingChangeEventHandler;
				HomeingChangeEventHandler combined = (HomeingChangeEventHandler)Delegate.Combine(homeingChangeEventHandler2, value);
				homeingChangeEventHandler = Interlocked.CompareExchange(ref homeingChange, combined, homeingChangeEventHandler2);
			}
			while ((object)homeingChangeEventHandler != homeingChangeEventHandler2);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		remove
		{
			HomeingChangeEventHandler homeingChangeEventHandler = homeingChange;
			HomeingChangeEventHandler homeingChangeEventHandler2;
			do
			{
				homeingChangeEventHandler2 = homeingChangeEventHandler;
				HomeingChangeEventHandler remaining = (HomeingChangeEventHandler)Delegate.Remove(homeingChangeEventHandler2, value);
				homeingChangeEventHandler = Interlocked.CompareExchange(ref homeingChange, remaining, homeingChangeEventHandler2);
			}
			while ((object)homeingChangeEventHandler != homeingChangeEventHandler2);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HomeingChangeClear()
	{
		homeingChange = null;
	}

	private PowerOnChangeEventHandler powerOnChange;

	public event PowerOnChangeEventHandler PowerOnChange
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		add
		{
			// Same lock-free add pattern as IsHomedChange.
			PowerOnChangeEventHandler powerOnChangeEventHandler = powerOnChange;
			PowerOnChangeEventHandler powerOnChangeEventHandler2;
			do
			{
				powerOnChangeEventHandler2 = powerOnChangeEventHandler;
				PowerOnChangeEventHandler combined = (PowerOnChangeEventHandler)Delegate.Combine(powerOnChangeEventHandler2, value);
				powerOnChangeEventHandler = Interlocked.CompareExchange(ref powerOnChange, combined, powerOnChangeEventHandler2);
			}
			while ((object)powerOnChangeEventHandler != powerOnChangeEventHandler2);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		remove
		{
			PowerOnChangeEventHandler powerOnChangeEventHandler = powerOnChange;
			PowerOnChangeEventHandler powerOnChangeEventHandler2;
			do
			{
				powerOnChangeEventHandler2 = powerOnChangeEventHandler;
				PowerOnChangeEventHandler remaining = (PowerOnChangeEventHandler)Delegate.Remove(powerOnChangeEventHandler2, value);
				powerOnChangeEventHandler = Interlocked.CompareExchange(ref powerOnChange, remaining, powerOnChangeEventHandler2);
			}
			while ((object)powerOnChangeEventHandler != powerOnChangeEventHandler2);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PowerOnChangeClear()
	{
		powerOnChange = null;
	}

	private DotFlagChangeEventHandler dotFlagChange;

	public event DotFlagChangeEventHandler DotFlagChange
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		add
		{
			// Same lock-free add pattern as IsHomedChange, for the per-dot event.
			DotFlagChangeEventHandler dotFlagChangeEventHandler = dotFlagChange;
			DotFlagChangeEventHandler dotFlagChangeEventHandler2;
			do
			{
				dotFlagChangeEventHandler2 = dotFlagChangeEventHandler;
				DotFlagChangeEventHandler combined = (DotFlagChangeEventHandler)Delegate.Combine(dotFlagChangeEventHandler2, value);
				dotFlagChangeEventHandler = Interlocked.CompareExchange(ref dotFlagChange, combined, dotFlagChangeEventHandler2);
			}
			while ((object)dotFlagChangeEventHandler != dotFlagChangeEventHandler2);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		remove
		{
			DotFlagChangeEventHandler dotFlagChangeEventHandler = dotFlagChange;
			DotFlagChangeEventHandler dotFlagChangeEventHandler2;
			do
			{
				dotFlagChangeEventHandler2 = dotFlagChangeEventHandler;
				DotFlagChangeEventHandler remaining = (DotFlagChangeEventHandler)Delegate.Remove(dotFlagChangeEventHandler2, value);
				dotFlagChangeEventHandler = Interlocked.CompareExchange(ref dotFlagChange, remaining, dotFlagChangeEventHandler2);
			}
			while ((object)dotFlagChangeEventHandler != dotFlagChangeEventHandler2);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void DotFlagChangeClear()
	{
		dotFlagChange = null;
	}

	/// <summary>
	/// Driver error IDs listed here do not latch alarm row 0 in UpdateAlarms, even while ALM is
	/// true.
	/// </summary>
	public System.Collections.Generic.List<uint> ExErrorID = new System.Collections.Generic.List<uint>();

	public unsafe Life_Base* Life
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// Life records sit back to back from AxisLifeBase.Bit_Base, so axis Num uses the
			// record at byte offset Num * sizeof(Life_Base); for example, axis 3 gets the fourth
			// record.
			return (Life_Base*)((byte*)YK_Controler.AxisLifeBase.Bit_Base + Num * sizeof(Life_Base));
		}
	}

	public System.Collections.Generic.List<YK_Axis> Jog_Link_Axis = new System.Collections.Generic.List<YK_Axis>();

	/// <summary>
	/// Read by UpdateAlarms whenever any DotRun entry is set, so it must be assigned before then.
	/// </summary>
	internal System.Collections.Generic.List<YK_Axis> linkedAxes;

	public bool EnableTorque;

	/// <summary>
	/// Encoder reading from the last powered update, used to turn encoder movement into travel
	/// counts in Life-&gt;CurrentValue.
	/// </summary>
	private long lastEncoder;

	public ushort PorgramNum;

	/// <summary>
	/// Set by SetRunTimeValue so that other code can tell a new run time value is waiting.
	/// </summary>
	internal bool runTimeChanged;

	internal ulong runTime;

	private ulong runTimeValue;

	public unsafe double TotalRunDistance
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// Converts accumulated encoder counts to distance by counts / EnCoderSubdivide *
			// TurnDistance, rounded to a whole number; with the defaults, 25000 counts gives 2.5
			// turns, which is 50.
			return Math.Round((double)Life->CurrentValue / EnCoderSubdivide * TurnDistance);
		}
	}

	/// <summary>
	/// Replaces the whole Base struct, so any field not set here goes back to its default of zero,
	/// and then calls SetBaseParameter with the new values.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public unsafe void SetDefaultParameter()
	{
		*Base = new YK_Controler.Axis_Base
		{
			INP_Tolerance = 0.05, Jog_Fast = 20.0, Jog_Slow = 1.0, EnCoderSubdivide = 10000uL, Subdivide = 10000uL, TurnDistance = 20.0, HomeConfig = new YKS_AxisHomeConfig
			{
				acceleration = 5000.0, mode = YKE_HOME_MODE.HOME_MODE_ABS_BIN_FORWARD_MC, vel_high = 50.0, vel_low = 1.0, probe_move = 5000.0, switch_move = 5000.0
			},
			AxisProfile = new YKS_AxisProfileBase
			{
				emg_behavior = YKE_EMG_AXIS_BEGAVIOR.EMG_DEC_MC,
				max_acceleration = 5000.0, max_velocity = 3000.0, max_jerk = 150000.0, stop_dec_smooth = 5000.0, stop_dec_limitsoft = 50000.0, stop_dec_emg = 50000.0, stop_dec_jerk = 5E+07
			}
		};
		SetBaseParameter();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public string GetUnit()
	{
		// Unit values 1 to 3 pick their own resource strings, and every other value, including 0,
		// falls to the last one.
		return Unit switch
		{
			1uL => Resources.Strings.GetString(1418),
			2uL => Resources.Strings.GetString(1428),
			3uL => Resources.Strings.GetString(1438),
			_ => Resources.Strings.GetString(1448),
		};
	}

	public YKE_AXIS_PHY Mode
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return AxisConfig.phy_type;
		}
	}

	public unsafe static bool JOG_Fast_Flag
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return PLC.SysBase.Bit_Base->JOG_Fast_Flag;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			// Writes the shared system flag only when it differs from the new value.
			if (PLC.SysBase.Bit_Base->JOG_Fast_Flag != value)
			{
				PLC.SysBase.Bit_Base->JOG_Fast_Flag = value;
			}
		}
	}

	public bool HomeSwitch
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return AxisStatus.home_switch != 0;
		}
	}

	public bool LimitSwitchPos
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return AxisStatus.limit_switch_pos != 0;
		}
	}

	public bool LimitSwitchNeg
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return AxisStatus.limit_switch_neg != 0;
		}
	}

	public bool LimitSoftPos
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return AxisStatus.limit_soft_pos != 0;
		}
	}

	public bool LimitSoftNeg
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return AxisStatus.limit_soft_neg != 0;
		}
	}

	public bool LimitPos
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// True if either the hardware switch or the soft limit is active on the positive side.
			return LimitSwitchPos || LimitSoftPos;
		}
	}

	public bool LimitNeg
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return LimitSwitchNeg || LimitSoftNeg;
		}
	}

	public bool IsFollow
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return IsGantryFollow || IsSoftFollow;
		}
	}

	public bool PowerOn
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return AxisStatus.power_on != 0;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			// Sends the command only on a change of state; the getter still reads AxisStatus, so
			// it shows the new state only once the card reports it.
			if (PowerOn != value)
			{
				YKE_RESULT_CODE result = value ? ProCon.YKM_PowerOn(0, Num) : ProCon.YKM_PowerOff(0, Num);
				PLC.ErrProcess("#" + YK_Controler.Card.ID + " - #" + Num + " " + (value ? "使能运动指令" : "失能运动指令"), result, ShowMessageBox: true);
			}
		}
	}

	public bool IsMove
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// The follow modes, Idle, and any combined value are not treated as moving here, so
			// they fall back to IsBusyMoving.
			return Active switch
			{
				AxisActive.IncAbs => true,
				AxisActive.Home => true,
				AxisActive.Velocity => true,
				AxisActive.PVT => true,
				AxisActive.Torque => true,
				AxisActive.Group => true,
				AxisActive.Sync => true,
				AxisActive.Multi => true,
				_ => IsBusyMoving(),
			};
		}
	}

	public bool INP
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// Strict comparison: a lag equal to INP_Tolerance (default 0.05) does not count as in
			// position.
			return Math.Abs(AxisStatusPosition.position_lag) < INP_Tolerance;
		}
	}

	public bool StopEnable
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// True when the axis is unpowered, alarmed, or at either limit.
			return !PowerOn || ALM || LimitPos || LimitNeg;
		}
	}

	public bool ALM
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return AxisStatus.drv_error_id != 0u;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			// Only assigning false clears the driver warning; assigning true does nothing.
			if (!value)
			{
				YKE_RESULT_CODE result = ProCon.YKM_ClearDrvWarn(0, Num);
				PLC.ErrProcess("#" + YK_Controler.Card.ID + " - #" + Num + " 消除警告", result, ShowMessageBox: false);
			}
		}
	}

	public bool Warnning
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return AxisStatus.warnning != 0;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			// Only assigning false clears the axis warning; assigning true does nothing.
			if (!value)
			{
				YKE_RESULT_CODE result = ProCon.YKM_ClearAxisWarn(0, Num);
				PLC.ErrProcess("清除板卡[#" + YK_Controler.Card.ID + "] - 轴[#" + Num + "]的轴运行综合警告", result, ShowMessageBox: false);
			}
		}
	}

	public bool Busy
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return IsMove;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			// Assigning false stops the axis with YK_STOP_DEC1 unless it is gantry following;
			// assigning true does nothing.
			if (!IsGantryFollow && !value)
			{
				YKE_RESULT_CODE result = ProCon.YKM_StopAxis(0, Num, YKE_STOP_DEC.YK_STOP_DEC1);
				PLC.ErrProcess("[#" + YK_Controler.Card.ID + "] - [#" + Num + "] 轴停止", result, ShowMessageBox: true);
			}
		}
	}

	public bool CommandReady
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return true;
		}
	}

	public ulong RunTime
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return runTime;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal ulong GetRunTimeValue()
	{
		return runTimeValue;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal void SetRunTimeValue(ulong value)
	{
		// Stores the value and raises runTimeChanged so the change can be seen and handled
		// elsewhere.
		runTimeValue = value;
		runTimeChanged = true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public unsafe void DotRunReset()
	{
		// Clears every dot run request, which UpdateAlarms uses to end a dot run.
		for (int i = 0; i < DotCount; i++)
		{
			DotRun[i] = false;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public unsafe bool DotFlag(int Num)
	{
		// At the dot within one encoder step (see PositionQE), homed, and not moving.
		return PositionQE(DotPosition[Num]) && IsHomed && !IsMove;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public unsafe bool DotFlag(Enum Num)
	{
		// The enum's numeric value is used as the dot index.
		return PositionQE(DotPosition[Convert.ToInt32(Num)]) && IsHomed && !IsMove;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public unsafe bool DotFlag(int Num, double Range)
	{
		// Inclusive window of width Range centred on the dot, using position rounded to 4 decimals
		// and with no movement check; for dot 100 and Range 0.2 it is true from 99.9 to 100.1.
		return Math.Round(Position, 4) >= DotPosition[Num] - Range / 2.0 && Math.Round(Position, 4) <= DotPosition[Num] + Range / 2.0 && IsHomed;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public unsafe bool DotFlag(Enum Num, double Range)
	{
		return Math.Round(Position, 4) >= DotPosition[Convert.ToInt32(Num)] - Range / 2.0 && Math.Round(Position, 4) <= DotPosition[Convert.ToInt32(Num)] + Range / 2.0 && IsHomed;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool PositionQE(double Position, bool BusyEN = true)
	{
		// Tolerance is one encoder step, TurnDistance / Subdivide, which is 20 / 10000 = 0.002
		// with the defaults; position 10.0015 against 10 gives 0.0015 and passes while idle.
		// Passing BusyEN false skips the Busy check.
		return Math.Round(Math.Abs(this.Position - Position), 4) <= TurnDistance / Subdivide && (!Busy || !BusyEN);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool DecQE(double P1, double P2)
	{
		// Same one-step tolerance as PositionQE, applied to any two values.
		return Math.Round(Math.Abs(P1 - P2), 4) <= TurnDistance / Subdivide;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public unsafe bool Dot_GE(int Num, double Offset = 0.0)
	{
		// Offset moves the threshold away from the dot; this and the other Dot_ comparisons are
		// false until the axis is homed.
		return Math.Round(Position, 4) >= DotPosition[Num] + Offset && IsHomed;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public unsafe bool Dot_GE(Enum Num, double Offset = 0.0)
	{
		return Math.Round(Position, 4) >= DotPosition[Convert.ToInt32(Num)] + Offset && IsHomed;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public unsafe bool Dot_GT(int Num, double Offset = 0.0)
	{
		return Math.Round(Position, 4) > DotPosition[Num] + Offset && IsHomed;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public unsafe bool Dot_GT(Enum Num, double Offset = 0.0)
	{
		return Math.Round(Position, 4) > DotPosition[Convert.ToInt32(Num)] + Offset && IsHomed;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public unsafe bool Dot_LE(int Num, double Offset = 0.0)
	{
		return Math.Round(Position, 4) <= DotPosition[Num] + Offset && IsHomed;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public unsafe bool Dot_LE(Enum Num, double Offset = 0.0)
	{
		return Math.Round(Position, 4) <= DotPosition[Convert.ToInt32(Num)] + Offset && IsHomed;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public unsafe bool Dot_LT(int Num, double Offset = 0.0)
	{
		return Math.Round(Position, 4) < DotPosition[Num] + Offset && IsHomed;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public unsafe bool Dot_LT(Enum Num, double Offset = 0.0)
	{
		return Math.Round(Position, 4) < DotPosition[Convert.ToInt32(Num)] + Offset && IsHomed;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal unsafe void UpdateAlarms()
	{
		// Alarm row 0 latches to true once and is not cleared here; error IDs in ExErrorID never
		// set it.
		if (ALM && !PLC.Alm[0, (byte)Num])
		{
			if (ExErrorID.Count == 0 || !ExErrorID.Contains(AxisStatus.drv_error_id))
			{
				PLC.Alm[0, (byte)Num] = true;
			}
		}
		// Homing error latches alarm row 3 in the same way.
		if (HomeErr && !PLC.Alm[3, (byte)Num])
		{
			PLC.Alm[3, (byte)Num] = true;
		}
		// Rows 1 and 2 follow the live state on each call, and limit alarms are held off while
		// homing, when reaching a switch may be expected.
		PLC.Alm[1, (byte)Num] = Warnning;
		PLC.Alm[2, (byte)Num] = (LimitPos || LimitNeg) && !Homeing;

		// A jog that reaches the limit in its own direction has its jog flag dropped and is
		// stopped through the Busy setter.
		if (Jog_P && Busy && LimitPos)
		{
			Jog_P = false;
			Busy = false;
		}
		if (Jog_N && Busy && LimitNeg)
		{
			Jog_N = false;
			Busy = false;
		}
		// An emergency stop, an alarm, or loss of power cancels any dot run and the homing flag.
		if (YK_Controler.Card.EMG || ALM || !PowerOn)
		{
			DotRunReset();
			Homeing = false;
		}
		// When PowerOffClearIsHomed is set, losing power also drops the homed state.
		if (IsHomed && !PowerOn && PowerOffClearIsHomed)
		{
			IsHomed = false;
		}
		if (PLC.DFN(IsHomed))
		{
			if (!IsHomed)
			{
				// Soft limits are switched off whenever the axis is reported as not homed.
				LimitSoftEN = false;
			}
			isHomedChange?.Invoke(this);
		}
		// Counts only while powered; because lastEncoder is not updated while off, the first
		// powered call afterwards adds all movement made since the last powered reading.
		if (PowerOn && lastEncoder != Encoder)
		{
			long change = Math.Abs(Encoder - lastEncoder);
			// A jump larger than int.MaxValue counts is the 32-bit counter wrapping, so the short
			// way round through int.MinValue/int.MaxValue is added instead.
			if (change > int.MaxValue)
			{
				if (Encoder > lastEncoder)
				{
					// The two pieces are the distances from each reading to its end of the int
					// range, plus one for the step across the wrap.
					Life->CurrentValue += (ulong)(int.MaxValue - Encoder) + (ulong)(lastEncoder - int.MinValue) + 1;
				}
				else
				{
					// Example: lastEncoder = int.MaxValue - 5 and Encoder = int.MinValue + 4 give
					// 5 + 4 + 1 = 10 counts.
					Life->CurrentValue += (ulong)(int.MaxValue - lastEncoder) + (ulong)(Encoder - int.MinValue) + 1;
				}
			}
			else
			{
				Life->CurrentValue += (ulong)change;
			}
			lastEncoder = Encoder;
		}
		if (PLC.DFN(PowerOn))
		{
			powerOnChange?.Invoke(this);
		}
		if (PLC.DFN(Homeing))
		{
			homeingChange?.Invoke(this);
		}
		// Each dot index has its own DFN check, and the event passes that index to handlers.
		for (int i = 0; i < DotCount; i++)
		{
			if (PLC.DFN(DotFlag(i)))
			{
				dotFlagChange?.Invoke(this, i);
			}
		}
		// Called after the alarms and events above have been updated for this axis.
		YK_Controler.UpdateAxis(this);
		// A dot run ends when this axis, and every linked axis if there are any, reports DotFlag
		// at that index. DotRunReset then clears all entries, so the loop finds no more requests
		// set.
		for (int j = 0; j < DotCount; j++)
		{
			if (!DotRun[j])
			{
				continue;
			}
			if (linkedAxes.Count == 0)
			{
				if (DotFlag(j))
				{
					DotRunReset();
				}
				continue;
			}
			bool allAtDot = DotFlag(j);
			for (int k = 0; k < linkedAxes.Count; k++)
			{
				allAtDot = allAtDot && linkedAxes[k].DotFlag(j);
			}
			if (allAtDot)
			{
				DotRunReset();
			}
		}
	}
}

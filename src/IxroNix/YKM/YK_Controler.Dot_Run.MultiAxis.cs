/*
 * Runs multi-axis point-to-point move sequences as step machines. Each call polls one sequence
 * through the state slot DotStates[StepIndex] and then advances StepIndex. Every overload follows
 * the same pattern: a stop or a disabled input clears its slot, and a Run request starts the
 * sequence only when the slot is idle and the shared PLC.DotBusy flag is free. Each step issues
 * DotMove commands and moves on once DotFlag reports the target for every axis in that step. The
 * usual path lifts Z to AxisZ_WaitPos, moves the plane and rotary axes to point RunNum, and lowers
 * Z to RunNum when Drop asks for it. DotBusy is taken at start and released at finish or stop, so
 * only one sequence runs at a time across all calls.
 */
using System;
using System.Runtime.CompilerServices;
using IxroNix.Data;
using IxroNix.Data.Main;
using IxroNix.Data.Main.BaseStructure;

namespace IxroNix.YKM
{
    public static unsafe partial class YK_Controler
    {
		/// <summary>
		/// Two X axes with one Y and one Z: Z goes to the wait position, then X1 with Y and X2
		/// alone go to RunNum, then Z goes to RunNum if Drop is set. The step checks are separate
		/// ifs, not else-ifs, so a finished step sets the next flag and the next step's DotMove is
		/// issued in the same call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Dot_Run1(YK_Axis AxisX1, YK_Axis AxisX2, YK_Axis AxisY, YK_Axis AxisZ, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
		{
			// Returning here also skips the StepIndex increment, so no slot is touched and the
			// slot counter stays where it was.
			if (!PLC.PLCRun)
			{
				return;
			}
			// A disabled call or any stopping axis aborts the sequence. Writing 0 to Byte[0] drops
			// every step flag at once, and the code also uses Byte[0] == 0 as its idle test.
			// Clearing the local Run only affects this call, so the sequence cannot restart in the
			// same pass.
			if (!EN || AxisX1.StopEnable || AxisX2.StopEnable || AxisY.StopEnable || AxisZ.StopEnable)
			{
				if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
				DotStates[StepIndex].Byte[0] = 0;
				Run = false;
			}
			// DotBusy is shared by every call. The stop branch above frees it only when it clears
			// a running slot, which holds it. This releases the flag when PLC.DF fires on the
			// combined stop condition, and only while it is still held.
			if (PLC.DF(AxisX1.StopEnable || AxisX2.StopEnable || AxisY.StopEnable || AxisZ.StopEnable) && PLC.DotBusy)
			{
				PLC.DotBusy = false;
			}
			// Run is a level, not an edge. While it stays true, the sequence starts as soon as the
			// slot is idle and no other call holds DotBusy, and it restarts on the pass after it
			// finishes. Example: two calls both have Run true. The first takes DotBusy, and the
			// second sees it held and keeps checking each pass until the first one ends.
			if (Run && DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy)
			{
				PLC.DotBusy = true;
				DotStates[StepIndex][0] = true;
			}
			// Step 0: Z goes to the wait position before any other axis moves.
			if (DotStates[StepIndex][0])
			{
				DotMove(AxisZ, AxisZ_WaitPos);
				if (AxisZ.DotFlag(AxisZ_WaitPos))
				{
					DotStates[StepIndex][0] = false;
					DotStates[StepIndex][1] = true;
				}
			}
			// Step 1 waits until X1, X2 and Y all report RunNum; Z is not checked here.
			if (DotStates[StepIndex][1])
			{
				DotMove(AxisX1, AxisY, RunNum);
				DotMove(AxisX2, RunNum);
				if (AxisX1.DotFlag(RunNum) && AxisX2.DotFlag(RunNum) && AxisY.DotFlag(RunNum))
				{
					DotStates[StepIndex][1] = false;
					// Without Drop the sequence ends at RunNum with Z still at the wait position,
					// and the slot and DotBusy are released.
					if (Drop)
					{
						DotStates[StepIndex][2] = true;
					}
					else
					{
						DotStates[StepIndex].Byte[0] = 0;
						PLC.DotBusy = false;
					}
				}
			}
			// Step 2 lowers Z to the same point RunNum; finishing clears the whole slot, not only
			// this step's flag.
			if (DotStates[StepIndex][2])
			{
				DotMove(AxisZ, RunNum);
				if (AxisZ.DotFlag(RunNum))
				{
					DotStates[StepIndex].Byte[0] = 0;
					PLC.DotBusy = false;
				}
			}
			// Each call that passes the PLCRun check takes the next slot. A sequence therefore
			// keeps its state only if the calls are made in the same order on every pass.
			// StepIndex is only ever increased in this file.
			StepIndex++;
		}

		/// <summary>
		/// Same steps as the two-X overload, with a C axis moving on its own alongside X and Y in
		/// step 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, YK_Axis AxisZ, YK_Axis AxisC, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
		{
			if (!PLC.PLCRun)
			{
				return;
			}
			if (!EN || AxisX.StopEnable || AxisY.StopEnable || AxisZ.StopEnable || AxisC.StopEnable)
			{
				if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
				DotStates[StepIndex].Byte[0] = 0;
				Run = false;
			}
			if (PLC.DF(AxisX.StopEnable || AxisY.StopEnable || AxisZ.StopEnable || AxisC.StopEnable) && PLC.DotBusy)
			{
				PLC.DotBusy = false;
			}
			if (Run && DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy)
			{
				PLC.DotBusy = true;
				DotStates[StepIndex][0] = true;
			}
			if (DotStates[StepIndex][0])
			{
				DotMove(AxisZ, AxisZ_WaitPos);
				if (AxisZ.DotFlag(AxisZ_WaitPos))
				{
					DotStates[StepIndex][0] = false;
					DotStates[StepIndex][1] = true;
				}
			}
			if (DotStates[StepIndex][1])
			{
				DotMove(AxisX, AxisY, RunNum);
				DotMove(AxisC, RunNum);
				if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum) && AxisC.DotFlag(RunNum))
				{
					DotStates[StepIndex][1] = false;
					if (Drop)
					{
						DotStates[StepIndex][2] = true;
					}
					else
					{
						DotStates[StepIndex].Byte[0] = 0;
						PLC.DotBusy = false;
					}
				}
			}
			if (DotStates[StepIndex][2])
			{
				DotMove(AxisZ, RunNum);
				if (AxisZ.DotFlag(RunNum))
				{
					DotStates[StepIndex].Byte[0] = 0;
					PLC.DotBusy = false;
				}
			}
			StepIndex++;
		}
		/// <summary>
		/// Axis1Z goes to the wait position, then Axis1X with Axis1Y, Axis2Y and AxisC go to RunNum
		/// together, and only Axis1Z is lowered on Drop. Axis2Y is checked for stops and arrival
		/// but has no Z step of its own.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Dot_Run1(YK_Axis Axis1X, YK_Axis Axis1Y, YK_Axis Axis1Z, YK_Axis Axis2Y, YK_Axis AxisC, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
		{
			if (!PLC.PLCRun)
			{
				return;
			}
			if (!EN || Axis1X.StopEnable || Axis1Y.StopEnable || Axis1Z.StopEnable || Axis2Y.StopEnable || AxisC.StopEnable)
			{
				if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
				DotStates[StepIndex].Byte[0] = 0;
				Run = false;
			}
			if (PLC.DF(Axis1X.StopEnable || Axis1Y.StopEnable || Axis1Z.StopEnable || Axis2Y.StopEnable || AxisC.StopEnable) && PLC.DotBusy)
			{
				PLC.DotBusy = false;
			}
			if (Run && DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy)
			{
				PLC.DotBusy = true;
				DotStates[StepIndex][0] = true;
			}
			if (DotStates[StepIndex][0])
			{
				DotMove(Axis1Z, AxisZ_WaitPos);
				if (Axis1Z.DotFlag(AxisZ_WaitPos))
				{
					DotStates[StepIndex][0] = false;
					DotStates[StepIndex][1] = true;
				}
			}
			if (DotStates[StepIndex][1])
			{
				DotMove(Axis1X, Axis1Y, RunNum);
				DotMove(Axis2Y, RunNum);
				DotMove(AxisC, RunNum);
				if (Axis1X.DotFlag(RunNum) && Axis1Y.DotFlag(RunNum) && Axis2Y.DotFlag(RunNum) && AxisC.DotFlag(RunNum))
				{
					DotStates[StepIndex][1] = false;
					if (Drop)
					{
						DotStates[StepIndex][2] = true;
					}
					else
					{
						DotStates[StepIndex].Byte[0] = 0;
						PLC.DotBusy = false;
					}
				}
			}
			if (DotStates[StepIndex][2])
			{
				DotMove(Axis1Z, RunNum);
				if (Axis1Z.DotFlag(RunNum))
				{
					DotStates[StepIndex].Byte[0] = 0;
					PLC.DotBusy = false;
				}
			}
			StepIndex++;
		}

		/// <summary>
		/// Two Z axes must both reach the wait position before step 1, and both are lowered on
		/// Drop. Axis2X moves alone, without a Y, alongside the Axis1X/Axis1Y pair and AxisC.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Dot_Run1(YK_Axis Axis1X, YK_Axis Axis1Y, YK_Axis Axis1Z, YK_Axis Axis2X, YK_Axis Axis2Z, YK_Axis AxisC, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
		{
			if (!PLC.PLCRun)
			{
				return;
			}
			if (!EN || Axis1X.StopEnable || Axis1Y.StopEnable || Axis1Z.StopEnable || Axis2X.StopEnable || Axis2Z.StopEnable || AxisC.StopEnable)
			{
				if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
				DotStates[StepIndex].Byte[0] = 0;
				Run = false;
			}
			if (PLC.DF(Axis1X.StopEnable || Axis1Y.StopEnable || Axis1Z.StopEnable || Axis2X.StopEnable || Axis2Z.StopEnable || AxisC.StopEnable) && PLC.DotBusy)
			{
				PLC.DotBusy = false;
			}
			if (Run && DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy)
			{
				PLC.DotBusy = true;
				DotStates[StepIndex][0] = true;
			}
			if (DotStates[StepIndex][0])
			{
				// Both Z moves are issued on every pass of step 0, so each keeps being commanded
				// until both report the wait position.
				DotMove(Axis1Z, AxisZ_WaitPos);
				DotMove(Axis2Z, AxisZ_WaitPos);
				if (Axis1Z.DotFlag(AxisZ_WaitPos) && Axis2Z.DotFlag(AxisZ_WaitPos))
				{
					DotStates[StepIndex][0] = false;
					DotStates[StepIndex][1] = true;
				}
			}
			if (DotStates[StepIndex][1])
			{
				DotMove(Axis1X, Axis1Y, RunNum);
				DotMove(Axis2X, RunNum);
				DotMove(AxisC, RunNum);
				if (Axis1X.DotFlag(RunNum) && Axis1Y.DotFlag(RunNum) && Axis2X.DotFlag(RunNum) && AxisC.DotFlag(RunNum))
				{
					DotStates[StepIndex][1] = false;
					if (Drop)
					{
						DotStates[StepIndex][2] = true;
					}
					else
					{
						DotStates[StepIndex].Byte[0] = 0;
						PLC.DotBusy = false;
					}
				}
			}
			if (DotStates[StepIndex][2])
			{
				DotMove(Axis1Z, RunNum);
				DotMove(Axis2Z, RunNum);
				if (Axis1Z.DotFlag(RunNum) && Axis2Z.DotFlag(RunNum))
				{
					DotStates[StepIndex].Byte[0] = 0;
					PLC.DotBusy = false;
				}
			}
			StepIndex++;
		}
		/// <summary>
		/// Two full X/Y/Z sets run in lockstep: both Z axes lift, both X/Y pairs move as pairs, and
		/// both Z axes drop together.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Dot_Run(YK_Axis Axis1X, YK_Axis Axis1Y, YK_Axis Axis1Z, YK_Axis Axis2X, YK_Axis Axis2Y, YK_Axis Axis2Z, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
		{
			if (!PLC.PLCRun)
			{
				return;
			}
			if (!EN || Axis1X.StopEnable || Axis1Y.StopEnable || Axis1Z.StopEnable || Axis2X.StopEnable || Axis2Y.StopEnable || Axis2Z.StopEnable)
			{
				if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
				DotStates[StepIndex].Byte[0] = 0;
				Run = false;
			}
			if (PLC.DF(Axis1X.StopEnable || Axis1Y.StopEnable || Axis1Z.StopEnable || Axis2X.StopEnable || Axis2Y.StopEnable || Axis2Z.StopEnable) && PLC.DotBusy)
			{
				PLC.DotBusy = false;
			}
			if (Run && DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy)
			{
				PLC.DotBusy = true;
				DotStates[StepIndex][0] = true;
			}
			if (DotStates[StepIndex][0])
			{
				DotMove(Axis1Z, AxisZ_WaitPos);
				DotMove(Axis2Z, AxisZ_WaitPos);
				if (Axis1Z.DotFlag(AxisZ_WaitPos) && Axis2Z.DotFlag(AxisZ_WaitPos))
				{
					DotStates[StepIndex][0] = false;
					DotStates[StepIndex][1] = true;
				}
			}
			if (DotStates[StepIndex][1])
			{
				DotMove(Axis1X, Axis1Y, RunNum);
				DotMove(Axis2X, Axis2Y, RunNum);
				if (Axis1X.DotFlag(RunNum) && Axis1Y.DotFlag(RunNum) && Axis2X.DotFlag(RunNum) && Axis2Y.DotFlag(RunNum))
				{
					DotStates[StepIndex][1] = false;
					if (Drop)
					{
						DotStates[StepIndex][2] = true;
					}
					else
					{
						DotStates[StepIndex].Byte[0] = 0;
						PLC.DotBusy = false;
					}
				}
			}
			if (DotStates[StepIndex][2])
			{
				DotMove(Axis1Z, RunNum);
				DotMove(Axis2Z, RunNum);
				if (Axis1Z.DotFlag(RunNum) && Axis2Z.DotFlag(RunNum))
				{
					DotStates[StepIndex].Byte[0] = 0;
					PLC.DotBusy = false;
				}
			}
			StepIndex++;
		}
		/// <summary>
		/// With no Z axis, the whole sequence is the single step 0. X with Y, Axis1X and Axis2X all
		/// move to RunNum, and the slot is released once all four report it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, YK_Axis Axis1X, YK_Axis Axis2X, ushort RunNum, bool EN, bool Run)
		{
			if (!PLC.PLCRun)
			{
				return;
			}
			if (!EN || AxisX.StopEnable || AxisY.StopEnable || Axis1X.StopEnable || Axis2X.StopEnable)
			{
				if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
				DotStates[StepIndex].Byte[0] = 0;
				Run = false;
			}
			if (PLC.DF(AxisX.StopEnable || AxisY.StopEnable || Axis1X.StopEnable || Axis2X.StopEnable) && PLC.DotBusy)
			{
				PLC.DotBusy = false;
			}
			if (Run && DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy)
			{
				PLC.DotBusy = true;
				DotStates[StepIndex][0] = true;
			}
			if (DotStates[StepIndex][0])
			{
				DotMove(AxisX, AxisY, RunNum);
				DotMove(Axis1X, RunNum);
				DotMove(Axis2X, RunNum);
				if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum) && Axis1X.DotFlag(RunNum) && Axis2X.DotFlag(RunNum))
				{
					DotStates[StepIndex].Byte[0] = 0;
					PLC.DotBusy = false;
				}
			}
			StepIndex++;
		}
		/// <summary>
		/// Drop is an int here and chooses which Z axes are lowered after X, Y1, Y2, C1 and C2
		/// reach RunNum.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY1, YK_Axis AxisY2, YK_Axis AxisZ1, YK_Axis AxisZ2, YK_Axis AxisC1, YK_Axis AxisC2, ushort AxisZ_WaitPos, int Drop, ushort RunNum, bool EN, bool Run)
		{
			if (!PLC.PLCRun)
			{
				return;
			}
			if (!EN || AxisX.StopEnable || AxisY1.StopEnable || AxisY2.StopEnable || AxisZ1.StopEnable || AxisZ2.StopEnable || AxisC1.StopEnable || AxisC2.StopEnable)
			{
				if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
				DotStates[StepIndex].Byte[0] = 0;
				Run = false;
			}
			if (PLC.DF(AxisX.StopEnable || AxisY1.StopEnable || AxisY2.StopEnable || AxisZ1.StopEnable || AxisZ2.StopEnable || AxisC1.StopEnable || AxisC2.StopEnable) && PLC.DotBusy)
			{
				PLC.DotBusy = false;
			}
			if (Run && DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy)
			{
				PLC.DotBusy = true;
				DotStates[StepIndex][0] = true;
			}
			if (DotStates[StepIndex][0])
			{
				DotMove(AxisZ1, AxisZ_WaitPos);
				DotMove(AxisZ2, AxisZ_WaitPos);
				if (AxisZ1.DotFlag(AxisZ_WaitPos) && AxisZ2.DotFlag(AxisZ_WaitPos))
				{
					DotStates[StepIndex][0] = false;
					DotStates[StepIndex][1] = true;
				}
			}
			if (DotStates[StepIndex][1])
			{
				// X, Y1 and Y2 are commanded as one three-axis DotMove, and C1 and C2 are
				// commanded separately.
				DotMove(AxisX, AxisY1, AxisY2, RunNum);
				DotMove(AxisC1, RunNum);
				DotMove(AxisC2, RunNum);
				if (AxisX.DotFlag(RunNum) && AxisY1.DotFlag(RunNum) && AxisY2.DotFlag(RunNum) && AxisC1.DotFlag(RunNum) && AxisC2.DotFlag(RunNum))
				{
					// A Drop of zero or less ends the sequence here, and any positive value goes
					// on to step 2. Bit 1 is cleared only on the step 2 path because the else path
					// clears the whole byte.
					if (Drop > 0)
					{
						DotStates[StepIndex][1] = false;
						DotStates[StepIndex][2] = true;
					}
					else
					{
						DotStates[StepIndex].Byte[0] = 0;
						PLC.DotBusy = false;
					}
				}
			}
			if (DotStates[StepIndex][2])
			{
				// A Drop of 1 lowers only Z1, 2 lowers only Z2, and 3 lowers both. Any other
				// positive value matches no case, so bit 2 stays set with no move. The slot and
				// DotBusy then stay held until EN drops or an axis stops.
				switch (Drop)
				{
				case 1:
					DotMove(AxisZ1, RunNum);
					if (AxisZ1.DotFlag(RunNum))
					{
						DotStates[StepIndex].Byte[0] = 0;
						PLC.DotBusy = false;
					}
					break;
				case 2:
					DotMove(AxisZ2, RunNum);
					if (AxisZ2.DotFlag(RunNum))
					{
						DotStates[StepIndex].Byte[0] = 0;
						PLC.DotBusy = false;
					}
					break;
				case 3:
					DotMove(AxisZ1, RunNum);
					DotMove(AxisZ2, RunNum);
					if (AxisZ1.DotFlag(RunNum) && AxisZ2.DotFlag(RunNum))
					{
						DotStates[StepIndex].Byte[0] = 0;
						PLC.DotBusy = false;
					}
					break;
				}
			}
			StepIndex++;
		}

		/// <summary>
		/// Adds an A axis whose current position picks the order of the plane move and the
		/// rotation. The machine either travels then rotates, or rotates then travels, and step 7
		/// is the Z drop shared by both orders.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, YK_Axis AxisZ, YK_Axis AxisC, YK_Axis AxisA, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
		{
			if (!PLC.PLCRun)
			{
				return;
			}
			if (!EN || AxisX.StopEnable || AxisY.StopEnable || AxisZ.StopEnable || AxisC.StopEnable || AxisA.StopEnable)
			{
				if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
				DotStates[StepIndex].Byte[0] = 0;
				Run = false;
			}
			if (PLC.DF(AxisX.StopEnable || AxisY.StopEnable || AxisZ.StopEnable || AxisC.StopEnable || AxisA.StopEnable) && PLC.DotBusy)
			{
				PLC.DotBusy = false;
			}
			if (Run && DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy)
			{
				PLC.DotBusy = true;
				DotStates[StepIndex][0] = true;
			}
			if (DotStates[StepIndex][0])
			{
				DotMove(AxisZ, AxisZ_WaitPos);
				if (AxisZ.DotFlag(AxisZ_WaitPos))
				{
					DotStates[StepIndex][0] = false;
					// Position is read once, when Z reaches the wait position. Example: A at 3.2
					// or -5.0 gives |A| ≤ 5.0, so X/Y move first (steps 1 then 2). A at 7.5 or -6
					// turns C and A first (steps 3 then 4).
					if (Math.Abs(AxisA.Position) <= 5.0)
					{
						DotStates[StepIndex][1] = true;
					}
					else
					{
						DotStates[StepIndex][3] = true;
					}
				}
			}
			// Travel-first path: X and Y must both report RunNum before step 2 turns C and A.
			if (DotStates[StepIndex][1])
			{
				DotMove(AxisX, AxisY, RunNum);
				if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum))
				{
					DotStates[StepIndex][1] = false;
					DotStates[StepIndex][2] = true;
				}
			}
			// C and A are commanded separately but must both report RunNum before the path ends or
			// drops.
			if (DotStates[StepIndex][2])
			{
				DotMove(AxisC, RunNum);
				DotMove(AxisA, RunNum);
				if (AxisC.DotFlag(RunNum) && AxisA.DotFlag(RunNum))
				{
					DotStates[StepIndex][2] = false;
					// Both paths jump to bit 7 for the drop, so the drop step is the same
					// whichever order was taken.
					if (Drop)
					{
						DotStates[StepIndex][7] = true;
					}
					else
					{
						DotStates[StepIndex].Byte[0] = 0;
						PLC.DotBusy = false;
					}
				}
			}
			// Rotate-first path: C and A reach RunNum before step 4 moves X and Y.
			if (DotStates[StepIndex][3])
			{
				DotMove(AxisC, RunNum);
				DotMove(AxisA, RunNum);
				if (AxisC.DotFlag(RunNum) && AxisA.DotFlag(RunNum))
				{
					DotStates[StepIndex][3] = false;
					DotStates[StepIndex][4] = true;
				}
			}
			if (DotStates[StepIndex][4])
			{
				DotMove(AxisX, AxisY, RunNum);
				if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum))
				{
					DotStates[StepIndex][4] = false;
					if (Drop)
					{
						DotStates[StepIndex][7] = true;
					}
					else
					{
						DotStates[StepIndex].Byte[0] = 0;
						PLC.DotBusy = false;
					}
				}
			}
			// Z lowers to RunNum from either path, and the whole slot and DotBusy are then
			// released.
			if (DotStates[StepIndex][7])
			{
				DotMove(AxisZ, RunNum);
				if (AxisZ.DotFlag(RunNum))
				{
					DotStates[StepIndex].Byte[0] = 0;
					PLC.DotBusy = false;
				}
			}
			StepIndex++;
		}

		/// <summary>
		/// Same branching as the five-axis overload, with a second X1/Y1 pair moving as a pair
		/// wherever X and Y move. AxisA's position still picks the order.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Dot_Run(YK_Axis AxisX, YK_Axis AxisY, YK_Axis AxisZ, YK_Axis AxisC, YK_Axis AxisA, YK_Axis AxisX1, YK_Axis AxisY1, ushort AxisZ_WaitPos, bool Drop, ushort RunNum, bool EN, bool Run)
		{
			if (!PLC.PLCRun)
			{
				return;
			}
			if (!EN || AxisX.StopEnable || AxisY.StopEnable || AxisZ.StopEnable || AxisC.StopEnable || AxisA.StopEnable || AxisX1.StopEnable || AxisY1.StopEnable)
			{
				if (DotStates[StepIndex].Byte[0] != 0) PLC.DotBusy = false;
				DotStates[StepIndex].Byte[0] = 0;
				Run = false;
			}
			if (PLC.DF(AxisX.StopEnable || AxisY.StopEnable || AxisZ.StopEnable || AxisC.StopEnable || AxisA.StopEnable || AxisX1.StopEnable || AxisY1.StopEnable) && PLC.DotBusy)
			{
				PLC.DotBusy = false;
			}
			if (Run && DotStates[StepIndex].Byte[0] == 0 && !PLC.DotBusy)
			{
				PLC.DotBusy = true;
				DotStates[StepIndex][0] = true;
			}
			if (DotStates[StepIndex][0])
			{
				DotMove(AxisZ, AxisZ_WaitPos);
				if (AxisZ.DotFlag(AxisZ_WaitPos))
				{
					DotStates[StepIndex][0] = false;
					if (Math.Abs(AxisA.Position) <= 5.0)
					{
						DotStates[StepIndex][1] = true;
					}
					else
					{
						DotStates[StepIndex][3] = true;
					}
				}
			}
			if (DotStates[StepIndex][1])
			{
				DotMove(AxisX, AxisY, RunNum);
				// X1/Y1 must also report RunNum, so the travel step lasts until the slower pair
				// arrives.
				DotMove(AxisX1, AxisY1, RunNum);
				if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum) && AxisX1.DotFlag(RunNum) && AxisY1.DotFlag(RunNum))
				{
					DotStates[StepIndex][1] = false;
					DotStates[StepIndex][2] = true;
				}
			}
			if (DotStates[StepIndex][2])
			{
				DotMove(AxisC, RunNum);
				DotMove(AxisA, RunNum);
				if (AxisC.DotFlag(RunNum) && AxisA.DotFlag(RunNum))
				{
					DotStates[StepIndex][2] = false;
					if (Drop)
					{
						DotStates[StepIndex][7] = true;
					}
					else
					{
						DotStates[StepIndex].Byte[0] = 0;
						PLC.DotBusy = false;
					}
				}
			}
			if (DotStates[StepIndex][3])
			{
				DotMove(AxisC, RunNum);
				DotMove(AxisA, RunNum);
				if (AxisC.DotFlag(RunNum) && AxisA.DotFlag(RunNum))
				{
					DotStates[StepIndex][3] = false;
					DotStates[StepIndex][4] = true;
				}
			}
			if (DotStates[StepIndex][4])
			{
				DotMove(AxisX, AxisY, RunNum);
				DotMove(AxisX1, AxisY1, RunNum);
				if (AxisX.DotFlag(RunNum) && AxisY.DotFlag(RunNum) && AxisX1.DotFlag(RunNum) && AxisY1.DotFlag(RunNum))
				{
					DotStates[StepIndex][4] = false;
					if (Drop)
					{
						DotStates[StepIndex][7] = true;
					}
					else
					{
						DotStates[StepIndex].Byte[0] = 0;
						PLC.DotBusy = false;
					}
				}
			}
			// Only AxisZ is lowered, because X1/Y1 have no Z of their own in this overload.
			if (DotStates[StepIndex][7])
			{
				DotMove(AxisZ, RunNum);
				if (AxisZ.DotFlag(RunNum))
				{
					DotStates[StepIndex].Byte[0] = 0;
					PLC.DotBusy = false;
				}
			}
			StepIndex++;
		}
	}
}

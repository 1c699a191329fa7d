/*
 * Manages one encoder channel on a motion card, together with its position-compare output and its
 * capture unit. The three configuration structs are kept locally, and each setter sends the new
 * value to the driver at once. The constructor fills in defaults, sends all three and starts
 * counting. When an axis is attached, encoder counts and axis units are converted with
 * EnCoderSubdivide and TurnDistance, and the count is rewritten whenever the axis reports it is
 * homed. The status properties query the hardware on every access.
 */
using static IxroNix.Data.PLC;
using System;
using IxroNix.Data;
namespace IxroNix.YKM
{
	public class YK_Encoder
	{
		private YKCat2.YKS_EncoderConfig encoderConfig;

		private YKCat2.YKS_CompareConfig compareConfig;

		private YKCat2.YKS_CaptureConfig captureConfig;

		private YK_Axis axis;

		/// <summary>
		/// Kept so that the delegate the Axis setter subscribes can be removed again when another
		/// axis is assigned.
		/// </summary>
		private YK_Axis.IsHomedChangeEventHandler isHomedHandler;

		public int Num { get; private set; }

		public uint CardNum { get; private set; }

		public uint Channel { get; private set; }

		public YKCat2.YKS_EncoderConfig EncoderConfig
		{
			get
			{
				return encoderConfig;
			}
			set
			{
				encoderConfig = value;
				YKCat2.YKE_RESULT_CODE result = YKCat2.ProCon.YKM_SetEncoderConfigPCI(0u, CardNum, Channel, encoderConfig);
				ErrProcess("设置编码器配置", result, true);
			}
		}

		public YKCat2.YKS_CompareConfig CompareConfig
		{
			get
			{
				return compareConfig;
			}
			set
			{
				compareConfig = value;
				YKCat2.YKE_RESULT_CODE result = YKCat2.ProCon.YKM_SetCompareConfigPCI(0u, CardNum, Channel, compareConfig);
				ErrProcess("设置编码器触发输出配置", result, true);
			}
		}

		public YKCat2.YKS_CaptureConfig CaptureConfig
		{
			get
			{
				return captureConfig;
			}
			set
			{
				captureConfig = value;
				YKCat2.YKE_RESULT_CODE result = YKCat2.ProCon.YKM_SetCaptureConfigPCI(0u, CardNum, Channel, captureConfig);
				ErrProcess("设置编码器捕获配置", result, true);
			}
		}

		public YK_Axis Axis
		{
			get
			{
				return axis;
			}
			set
			{
				// Detaching first stops a replaced axis from still writing its homed position into
				// this encoder.
				if (axis != null) axis.IsHomedChange -= isHomedHandler;
				axis = value;
				if (Axis != null)
				{
					Axis.IsHomedChange += isHomedHandler = delegate(YK_Axis o)
					{
						if (o.IsHomed)
						{
							// Turns the homed axis position into counts. Position 5.0 with
							// EnCoderSubdivide 10000 and TurnDistance 10.0 gives round(5.0 * 10000
							// / 10.0) = 5000, which becomes the new encoder value.
							int encoderCount = (int)Math.Round(o.Position * (double)o.EnCoderSubdivide / o.TurnDistance);
							YKCat2.YKE_RESULT_CODE result = YKCat2.ProCon.YKM_WriteEncoderValuePCI(0u, CardNum, Channel, encoderCount);
							ErrProcess("* 编码器写入 * YKCat2.ProCon.YKM_WriteEncoderValuePCI", result, true);
						}
					};
				}
			}
		}

		public YK_Encoder(int Num, uint CardNum, uint Channel, YK_Axis Axis = null)
		{
			encoderConfig = new YKCat2.YKS_EncoderConfig
			{
				mode = YKCat2.YKE_ENCODER_MODE.YKE_ENCODER_MODE_INC,
				polarity_a = YKCat2.YKE_BOOL.YKE_BOOL_FALSE,
				polarity_b = YKCat2.YKE_BOOL.YKE_BOOL_FALSE
			};
			compareConfig = new YKCat2.YKS_CompareConfig
			{
				ena_bit0 = YKCat2.YKE_BOOL.YKE_BOOL_TRUE,
				mode = YKCat2.YKE_COMPARE_MODE.YKE_CMP_MODE_POINT,
				keep_time = 10.0,
				number = 0u
			};
			captureConfig = new YKCat2.YKS_CaptureConfig
			{
				source_type = YKCat2.YKE_CAPTURE_SOURCE.YKE_CAPTURE_SOURCE_IDX,
				edge = YKCat2.YKE_BOOL.YKE_BOOL_FALSE,
				trig_type = YKCat2.YKE_CAPTURE_TRIG.YKE_CAPTURE_TRIG_ONEBYONE
			};
			this.Num = Num;
			this.CardNum = CardNum;
			this.Channel = Channel;
			// Assigning through the Axis property subscribes the homing handler. The handler
			// relies on CardNum and Channel, which are set just above.
			this.Axis = Axis;
			// The defaults are sent directly rather than through the setters. Counting starts only
			// after all three configurations have been written.
			YKCat2.YKE_RESULT_CODE result = YKCat2.ProCon.YKM_SetEncoderConfigPCI(0u, CardNum, Channel, EncoderConfig);
			ErrProcess("* 编码器配置1 * YKCat2.ProCon.YKM_SetEncoderConfigPCI", result, true);
			result = YKCat2.ProCon.YKM_SetCompareConfigPCI(0u, CardNum, Channel, CompareConfig);
			ErrProcess("* 编码器配置12 * YKCat2.ProCon.YKM_SetCompareConfigPCI", result, true);
			result = YKCat2.ProCon.YKM_SetCaptureConfigPCI(0u, CardNum, Channel, CaptureConfig);
			ErrProcess("* 编码器配置13 * YKCat2.ProCon.YKM_SetCaptureConfigPCI", result, true);
			Start();
		}

		public void Start()
		{
			YKCat2.YKE_RESULT_CODE result = YKCat2.ProCon.YKM_StartEncoderPCI(0u, CardNum, Channel);
			ErrProcess("* 编码器开启 *", result, true);
		}

		public void Stop()
		{
			YKCat2.YKE_RESULT_CODE result = YKCat2.ProCon.YKM_StopEncoderPCI(0u, CardNum, Channel);
			ErrProcess("* 编码器关闭 *", result, true);
		}

		public int EncoderValue
		{
			get
			{
				int value = 0;
				YKCat2.YKE_RESULT_CODE result = YKCat2.ProCon.YKM_ReadEncoderValuePCI(0u, CardNum, Channel, ref value);
				ErrProcess("* 读取编码器值 * YKCat2.ProCon.YKM_ReadEncoderValuePCI", result, true);
				return value;
			}
		}

		public double AxisEncoderValue
		{
			get
			{
				if (Axis != null)
				{
					// Reverses the homing conversion: 5000 counts with TurnDistance 10.0 and
					// EnCoderSubdivide 10000 gives 5.0. Without an axis it returns 0.0, which
					// looks the same as a real zero.
					return (double)EncoderValue * Axis.TurnDistance / (double)Axis.EnCoderSubdivide;
				}
				return 0.0;
			}
		}

		/// <summary>
		/// Queues one compare point only while the compare unit reports hd_idel as nonzero.
		/// Otherwise it returns false and writes nothing.
		/// </summary>
		public bool AddCompareValue(YKCat2.YKS_CompareItemData itemdata)
		{
			if (CompareStatus.hd_idel == 0)
			{
				return false;
			}
			YKCat2.YKE_RESULT_CODE result = YKCat2.ProCon.YKM_SetCompareValuePCI(0u, CardNum, Channel, itemdata);
			ErrProcess("* 编码器添加值 * YKCat2.ProCon.YKM_SetCompareValuePCI", result, true);
			return true;
		}

		/// <summary>
		/// Wraps a raw count as a point that drives output bit 0. The status is read here and again
		/// in the struct overload, so both reads must see it nonzero.
		/// </summary>
		public bool AddCompareValue(int value)
		{
			if (CompareStatus.hd_idel == 0)
			{
				return false;
			}
			YKCat2.YKS_CompareItemData itemdata = new YKCat2.YKS_CompareItemData
			{
				out_bit0 = YKCat2.YKE_BOOL.YKE_BOOL_TRUE,
				value1 = value
			};
			return AddCompareValue(itemdata);
		}

		/// <summary>
		/// Takes a position in axis units and converts it with the same rounding as the homing
		/// handler. It returns false when no axis is attached.
		/// </summary>
		public bool AddCompareValue(double value)
		{
			if (Axis == null)
			{
				return false;
			}
			if (CompareStatus.hd_idel == 0)
			{
				return false;
			}
			YKCat2.YKS_CompareItemData itemdata = new YKCat2.YKS_CompareItemData
			{
				out_bit0 = YKCat2.YKE_BOOL.YKE_BOOL_TRUE,
				value1 = (int)Math.Round(value * (double)Axis.EnCoderSubdivide / Axis.TurnDistance)
			};
			return AddCompareValue(itemdata);
		}

		public void StartCompare()
		{
			YKCat2.YKE_RESULT_CODE result = YKCat2.ProCon.YKM_StartComparePCI(0u, CardNum, Channel);
			ErrProcess("* 编码器比较器开启 *", result, true);
		}

		public void StopCompare()
		{
			YKCat2.YKE_RESULT_CODE result = YKCat2.ProCon.YKM_StopComparePCI(0u, CardNum, Channel);
			ErrProcess("* 编码器比较器关闭 *", result, true);
		}

		public YKCat2.YKS_CompareStatus CompareStatus
		{
			get
			{
				YKCat2.YKS_CompareStatus status = default(YKCat2.YKS_CompareStatus);
				YKCat2.YKE_RESULT_CODE result = YKCat2.ProCon.YKM_ReadCompareStatusPCI(0u, CardNum, Channel, ref status);
				ErrProcess("* 读取编码器触发状态 *", result, true);
				return status;
			}
		}

		public void StartCapture()
		{
			YKCat2.YKE_RESULT_CODE result = YKCat2.ProCon.YKM_StartCapturePCI(0u, CardNum, Channel);
			ErrProcess("* 编码器捕获开启 *", result, true);
		}

		public void StopCapture()
		{
			YKCat2.YKE_RESULT_CODE result = YKCat2.ProCon.YKM_StopCapturePCI(0u, CardNum, Channel);
			ErrProcess("* 编码器捕获关闭 *", result, true);
		}

		public bool CaptureStatus
		{
			get
			{
				// Any nonzero driver state counts as a captured value being available.
				uint state = 0u;
				YKCat2.YKE_RESULT_CODE result = YKCat2.ProCon.YKM_ReadCaptureStatusPCI(0u, CardNum, Channel, ref state);
				ErrProcess("* 读取编码器捕获状态 *", result, true);
				return state > 0;
			}
		}

		public int ReadCaptureValue
		{
			get
			{
				// Returns 0 when nothing has been captured, so a real capture at count 0 looks the
				// same.
				if (CaptureStatus)
				{
					int value = 0;
					YKCat2.YKE_RESULT_CODE result = YKCat2.ProCon.YKM_ReadCaptureValuePCI(0u, CardNum, Channel, ref value);
					ErrProcess("* 读取编码器捕获值 *", result, true);
					return value;
				}
				return 0;
			}
		}
	}
}

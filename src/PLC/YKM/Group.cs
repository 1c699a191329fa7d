/*
 * Holds a motion group's index and the axis numbers it contains, and defines GROUP_COMPARE_MODE,
 * the conditions for switching an output along a group trajectory. DispensingXZ.ToGroup builds a
 * Group from its X and Z axes. DispensingXZ.Output_Out takes a GROUP_COMPARE_MODE and expands
 * values 7 to 9 into a controller compare mode plus a pulse or alternating output, while casting
 * every other value by its number.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace PLC.YKM
{
    /// <summary>
    /// 组
    /// </summary>
    public class Group
    {

        /// <summary>
        /// 组索引
        /// </summary>
        private uint MyGroupIndex;
        /// <summary>
        /// 组索引
        /// </summary>
        public uint GroupIndex
        {
            get
            {
                // No setter exists, so the index is fixed by the constructor.
                return MyGroupIndex;
            }
        }

        /// <summary>
        /// 本组包含的轴
        /// </summary>
        public List<uint> Axiss = new List<uint>();
        /// <summary>
        /// Axis order follows the array; DispensingXZ passes X then Z, so Axiss becomes [X.Num,
        /// Z.Num].
        /// </summary>
        public Group(uint GroupIndex, uint[] Axiss)
        {
            MyGroupIndex = GroupIndex;
            // Clear leaves the list holding only the passed axes. AddRange copies the elements, so
            // later changes to the array do not reach Axiss, and a null array throws
            // ArgumentNullException.
            this.Axiss.Clear();
            this.Axiss.AddRange(Axiss);
        }

        /// <summary>
        /// 输出到达条件比较模式
        /// </summary>
        public enum GROUP_COMPARE_MODE
        {
            /// <summary>
            /// 到达后立即输出
            /// </summary>
            [Description("到达后立即输出")]
            YKE_GROUP_COMPARE_START_IMMEDIATELY = 0x00000000,
            /// <summary>
            /// 到达下一段终点后立即输出
            /// </summary>
            [Description("到达下一段终点后立即输出")]
            YKE_GROUP_COMPARE_END_IMMEDIATELY = 0x00000001,
            /// <summary>
            /// 以下一段起点为参考延时指定时间输出ms
            /// </summary>
            [Description("以下一段起点为参考延时指定时间输出ms")]
            YKE_GROUP_COMPARE_COMPLETED_TIME = 0x00000002,
            /// <summary>
            /// 以下一段起点为参考移动指定距离输出(用户单位)
            /// </summary>
            [Description("以下一段起点为参考移动指定距离输出(用户单位)")]
            YKE_GROUP_COMPARE_COMPLETED_DIST = 0x00000003,
            /// <summary>
            /// 以下一段终点为参考提前指定时间输出ms
            /// </summary>
            [Description("以下一段终点为参考提前指定时间输出ms")]
            YKE_GROUP_COMPARE_REMAINING_TIME = 0x00000004,
            /// <summary>
            /// 以下一段终点为参考提前指定距离输出(用户单位)
            /// </summary>
            [Description("以下一段终点为参考提前指定距离输出(用户单位)")]
            YKE_GROUP_COMPARE_REMAINING_DIST = 0x00000005,
            /// <summary>
            /// 下一段已运行距离超过指定比率(0~1)后输出
            /// </summary>
            [Description("下一段已运行距离超过指定比率(0~1)后输出")]
            YKE_GROUP_COMPARE_COMPLETED_RATE = 0x00000006,
            /// <summary>
            /// 以下一段起点为参考移动指定距离单脉冲输出(用户单位)
            /// </summary>
            [Description("以下一段起点为参考移动指定距离单脉冲输出(用户单位)")]
            YKE_GROUP_COMPARE_COMPLETED_DIST_PULSE = 0x00000007,
            /// <summary>
            /// 以下一段起点为参考移动指定时间单脉冲输出(用户单位)
            /// </summary>
            [Description("以下一段起点为参考移动指定时间单脉冲输出(用户单位)")]
            YKE_GROUP_COMPARE_COMPLETED_TIME_PULSE = 0x00000008,
            /// <summary>
            /// 以下一段起点为参考移动指定距离交替输出(用户单位)
            /// </summary>
            [Description("以下一段起点为参考移动指定距离交替输出(用户单位)")]
            YKE_GROUP_COMPARE_COMPLETED_DIST_ALTERNATE = 0x00000009,
        }
    }
}

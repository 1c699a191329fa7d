/*
 * Represents an axis group as an index plus an ordered list of axis indices, both captured by the
 * constructor. InitGroup sends the list's current contents, the buffer size and the kinematics
 * flag to YKCat2.ProCon.YKM_SetGroupConfig. It then passes the result code to PLC.ErrProcess. The
 * nested enum names the compare modes for synchronized group output.
 */
namespace IxroNix.YKM
{
    using IxroNix.Data;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// 定义轴组对象
    /// </summary>
    public class Group
    {
        /// <summary>
        /// 获取轴组索引号
        /// </summary>
        public uint GroupIndex { get { return groupIndex; } }
        
        /// <summary>
        /// 获取轴列表
        /// </summary>
        public List<uint> Axiss;
        
        /// <summary>
        /// 轴组索引号
        /// </summary>
        uint groupIndex;
        
        /// <summary>
        /// 初始化新的轴组对象
        /// </summary>
        /// <remarks>
        /// 首次创建时调用
        /// </remarks>
        /// <param name="GroupIndex">轴组索引号</param>
        /// <param name="Axiss">轴索引列表</param>
        public Group(uint GroupIndex, uint[] Axiss)
        {
            this.Axiss = new List<uint>();

            // 赋值
            this.groupIndex = GroupIndex;
            this.Axiss.Clear();
            // AddRange copies the array's values, so later changes to the caller's array do not
            // reach Axiss; a null array throws ArgumentNullException here.
            this.Axiss.AddRange(Axiss);
        }

        /// <summary>
        /// 初始化板卡轴组：按轴列表和缓冲区大小重新配置，缓冲清空
        /// </summary>
        /// <param name="Kin">是否启用运动学变换</param>
        /// <param name="BufferSize">缓冲区大小</param>
        public void InitGroup(bool Kin, uint BufferSize)
        {
            // Axiss is a public field, so ToArray takes whatever list it holds at this moment, in
            // its current order; changes made after this call are not sent to the card.
            YKCat2.YKE_RESULT_CODE r = YKCat2.ProCon.YKM_SetGroupConfig(0, groupIndex, Axiss.ToArray(), BufferSize, Kin ? YKCat2.YKE_BOOL.YKE_BOOL_TRUE : YKCat2.YKE_BOOL.YKE_BOOL_FALSE);
            // The result code is handed on with "InitGroup" as the operation name.
            PLC.ErrProcess("InitGroup", r);
        }
        
        /// <summary>
        /// 坐标系同步实时数据输出比较位置基准模式
        /// </summary>
        public enum GROUP_COMPARE_MODE
        {
            /// <summary>
            /// Members carry implicit values from their order: this one is 0 and DASH is 15.
            /// Inserting or reordering members changes the numbers of every later member.
            /// </summary>
            [DescriptionAttribute("到达后立即输出")] YKE_GROUP_COMPARE_START_IMMEDIATELY,
            [DescriptionAttribute("到达下一段终点后立即输出")] YKE_GROUP_COMPARE_END_IMMEDIATELY,
            [DescriptionAttribute("以下一段起点为参考延时指定时间输出ms")] YKE_GROUP_COMPARE_COMPLETED_TIME,
            [DescriptionAttribute("以下一段起点为参考移动指定距离输出(用户单位)")] YKE_GROUP_COMPARE_COMPLETED_DIST,
            [DescriptionAttribute("以下一段终点为参考提前指定时间输出ms")] YKE_GROUP_COMPARE_REMAINING_TIME,
            [DescriptionAttribute("以下一段终点为参考提前指定距离输出(用户单位)")] YKE_GROUP_COMPARE_REMAINING_DIST,
            [DescriptionAttribute("下一段已运行距离超过指定比率(0~1)后输出")] YKE_GROUP_COMPARE_COMPLETED_RATE,
            [DescriptionAttribute("以下一段起点为参考移动指定距离单脉冲输出(用户单位)")] YKE_GROUP_COMPARE_COMPLETED_DIST_PULSE,
            [DescriptionAttribute("以下一段起点为参考移动指定时间单脉冲输出(用户单位)")] YKE_GROUP_COMPARE_COMPLETED_TIME_PULSE,
            [DescriptionAttribute("以下一段起点为参考移动指定距离交替输出(用户单位)")] YKE_GROUP_COMPARE_COMPLETED_DIST_ALTERNATE,
            [DescriptionAttribute("到达点位后单脉冲输出")] POINT_ON,
            [DescriptionAttribute("经过点位后单脉冲输出")] PASS_ON,
            [DescriptionAttribute("到达点位后脉冲串输出")] POINT_PLUSE,
            [DescriptionAttribute("按指定时间/距离单脉冲输出")] SINGLE_TIME_DIST,
            [DescriptionAttribute("经过点位后按指定时间/距离单脉冲输出")] AT_SINGLE_TIME_DIST,
            [DescriptionAttribute("按指定时间/距离脉冲串输出(点划线)")] DASH,
        }
    }
}

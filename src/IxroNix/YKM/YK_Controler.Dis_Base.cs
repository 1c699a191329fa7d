using System.Runtime.InteropServices;
using IxroNix.Data;
using IxroNix.Data.Main.BaseStructure;
namespace IxroNix.YKM
{
    public static partial class YK_Controler
    {
        /// <summary>
        /// Sequential layout with Pack = 1 puts the fields in declaration order with no padding
        /// between them. Reordering, inserting or retyping a field therefore moves the offset of
        /// every field after it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Dis_Base
        {
            /// <summary>
            /// 程序编号
            /// </summary>
            public int ProgramNum;

            /// <summary>
            /// 单元编号
            /// </summary>
            public int UnitNum;

            /// <summary>
            /// 模式
            /// </summary>
            public int Mode;

            /// <summary>
            /// 运行模式  0停止  1运行
            /// </summary>
            public int RunMode;

            /// <summary>
            /// 运行使能
            /// </summary>
            public bool RunEn;

            /// <summary>
            /// Y轴序号
            /// </summary>
            public int AxisY_Num;

            /// <summary>
            /// 相机Y轴序号
            /// </summary>
            public int AxisCamY_Num;

            /// <summary>
            /// 忙闲
            /// </summary>
            public bool Busy;

            /// <summary>
            /// 视觉模拟模式
            /// </summary>
            public bool VisionSimulation;


            public bool AoiSimulation;

            /// <summary>
            /// 关闭喷阀
            /// </summary>
            public bool ValveEN;

            /// <summary>
            /// 仅视觉
            /// </summary>
            public bool OnlyVision;

            /// <summary>
            /// 视觉手动
            /// </summary>
            public bool VisionMan;

            /// <summary>
            /// 握手状态
            /// </summary>
            public bool IsAlive;

            /// <summary>
            /// 使用数量
            /// </summary>
            public byte UseNum;

            /// <summary>
            /// 更新
            /// </summary>
            public bool UpDate;

            /// <summary>
            /// 子进程序号
            /// </summary>
            public byte SubNo;

            /// <summary>
            /// CCD坐标
            /// </summary>
            public CCDPosition CCD_Pos;

            /// <summary>
            /// 原点坐标
            /// </summary>
            public XYZCPosition OriginPos;

            /// <summary>
            /// 轨群状态
            /// </summary>
            public YKCat2.YKS_GroupStatusBase GroupStatus;

            /// <summary>
            /// 轨群状态Kin
            /// </summary>
            public YKCat2.YKS_GroupStatusKin GroupStatusKin;

            /// <summary>
            /// 点胶阀配置 2轴
            /// </summary>
            public YKCat2.YKS_GroupKin002Config GroupKin002Config;

            /// <summary>
            /// 点胶阀配置 3轴
            /// </summary>
            public YKCat2.YKS_GroupKin003Config GroupKin003Config;

            /// <summary>
            /// 点胶阀配置 4轴
            /// </summary>
            public YKCat2.YKS_GroupKin004Config GroupKin004Config;

            /// <summary>
            /// 点胶阀配置 5轴
            /// </summary>
            public YKCat2.YKS_GroupKin005Config GroupKin005Config;

            /// <summary>
            /// 点胶阀配置 6轴
            /// </summary>
            public YKCat2.YKS_GroupKin006Config GroupKin006Config;

            /// <summary>
            /// 启用几个相机
            /// </summary>
            public int CameraNum;

            /// <summary>
            /// 轨群坐标
            /// </summary>
            public unsafe fixed double GroupPosition[6];

            /// <summary>
            /// These four counts have no bounds of their own in this struct.
            /// </summary>
            public int CamPlatformNum;
            public int DisPlatformNum;
            /// <summary>
            /// MoveOffsetX, MoveOffsetY and MoveOffsetZ hold 10 entries each, so an index must stay
            /// within 0..9. Fixed buffers are not bounds-checked, so index 10 or more reaches into
            /// the fields that follow.
            /// </summary>
            public int MoveOffsetNum;
            public int MoveOffsetCount;

            /// <summary>
            /// 轴 X坐标
            /// </summary>
            public unsafe fixed double MoveOffsetX[10];

            /// <summary>
            /// 轴 Y坐标
            /// </summary>
            public unsafe fixed double MoveOffsetY[10];

            /// <summary>
            /// 轴 Z坐标
            /// </summary>
            public unsafe fixed double MoveOffsetZ[10];

            /// <summary>
            /// 补正X地址
            /// </summary>
            public int AddrWX;

            /// <summary>
            /// 高度R地址
            /// </summary>
            public int AddrHR;

            /// <summary>
            /// 撞板检出地址
            /// </summary>
            public int AddrDT;

            /// <summary>
            /// 不接面板地址
            /// </summary>
            public int AddrWS;

            /// <summary>
            /// 双轴Y
            /// </summary>
            public bool IsDoubleY;

            /// <summary>
            /// 双面板机
            /// </summary>
            public bool IsDoublePanle;

            /// <summary>
            /// Each of these flags takes one byte of the packed layout, so adding or removing one
            /// shifts every later field.
            /// </summary>
            public bool IsPlatformCylinder;
            public bool IsUV;
            public bool IsUVCylinder;
            public bool IsFOF;
            public bool IsAOI;
            public bool IsCJ;
            public bool IsCJPause;
            public bool IsCJCylinder;
            public bool IsDot;

            /// <summary>
            /// 喷阀类型
            /// </summary>
            public ValveType ValveType;

            /// <summary>
            /// 喷阀Y类型
            /// </summary>
            public int ValveYNo;

            /// <summary>
            /// 校正台X坐标
            /// </summary>
            public double AlignmentAddrX;

            /// <summary>
            /// 升降台传感器1X坐标
            /// </summary>
            public unsafe fixed double LiftingSensor1AddrX[2];

            /// <summary>
            /// 升降台传感器2X坐标
            /// </summary>
            public unsafe fixed double LiftingSensor2AddrX[2];

            /// <summary>
            /// 升降台Y坐标
            /// </summary>
            public unsafe fixed double LiftingAddrY[2];

            /// <summary>
            /// 真空X坐标
            /// </summary>
            public unsafe fixed double VacuumAddrX[4];

            /// <summary>
            /// 真空Y行号
            /// </summary>
            public unsafe fixed int VacuumYNo[4];

            /// <summary>
            /// 真空Y坐标
            /// </summary>
            public unsafe fixed double VacuumDestroyAddrY[2];

            /// <summary>
            /// 平台宽度
            /// </summary>
            public double PlatformWidth;

            /// <summary>
            /// 检测碰板坐标1
            /// </summary>
            public unsafe fixed double UVLiftingSensor1AddrX[2];

            /// <summary>
            /// 检测碰板坐标2
            /// </summary>
            public unsafe fixed double UVLiftingSensor2AddrX[2];

            /// <summary>
            /// 检测碰板坐标Y
            /// </summary>
            public unsafe fixed double UVLiftingAddrY[2];

            /// <summary>
            /// UV清洗坐标Y
            /// </summary>
            public unsafe fixed double UV_AddrY[2];

            /// <summary>
            /// 距板感应器坐标X
            /// </summary>
            public double CjCylinderSensorAAddrX;

            /// <summary>
            /// 距板板坐标Y
            /// </summary>
            public double CjCylinderAddrY;

            /// <summary>
            /// 动态找平感应器坐标Y
            /// </summary>
            public double CjMotorAddrY;

            /// <summary>
            /// 找平感应器坐标Y
            /// </summary>
            public double CjJettingAddrY;

            /// <summary>
            /// 等待安全高度
            /// </summary>
            public double WaitPos_Z;

            /// <summary>
            /// Cam安全高度
            /// </summary>
            public double CamPos_Z;

            /// <summary>
            /// 点胶安全高度
            /// </summary>
            public double DisPos_Z;

            /// <summary>
            /// 找平安全高度
            /// </summary>
            public double AltimetryPos_Z;

            /// <summary>
            /// 找平高度
            /// </summary>
            public double Altimetry;

            /// <summary>
            /// 报警代码
            /// </summary>
            public int ALM_Code;

            /// <summary>
            /// 圆弧取反向
            /// </summary>
            public bool ArcReverse;

            /// <summary>
            /// 起点开始位置
            /// </summary>
            public XYZPosition StartPos;

            /// <summary>
            /// 运动到原点动作
            /// </summary>
            public bool Go;

            /// <summary>
            /// 运动到原点类型
            /// </summary>
            public int GoType;

            /// <summary>
            /// 运动到原点目标编号
            /// </summary>
            public int GoNum;

            /// <summary>
            /// 运动到原点偏差系统编号
            /// </summary>
            public int Go_MoveOffsetSelect;

            /// <summary>
            /// 运动到原点目标
            /// </summary>
            public double GoX;

            /// <summary>
            /// 运动到原点目标Y
            /// </summary>
            public double GoY;

            /// <summary>
            /// 运动到原点目标Z
            /// </summary>
            public double GoZ;

            /// <summary>
            /// 运动到原点目标A
            /// </summary>
            public double GoA;

            /// <summary>
            /// 运动到原点目标B
            /// </summary>
            public double GoB;

            /// <summary>
            /// 运动到原点目标C
            /// </summary>
            public double GoC;

            /// <summary>
            /// These extra targets sit after GoA..GoC, so the six-axis Go targets keep their
            /// offsets.
            /// </summary>
            public double GoX1;
            public double GoY1;
            public double GoCamX;
            public double GoCamY;

            /// <summary>
            /// There is one _P/_N pair per axis X, Y, Z, A, B and C, in the same order as the
            /// GoX..GoC targets and the six GroupPosition entries.
            /// </summary>
            public bool JogX_P;
            public bool JogX_N;
            public bool JogY_P;
            public bool JogY_N;
            public bool JogZ_P;
            public bool JogZ_N;
            public bool JogA_P;
            public bool JogA_N;
            public bool JogB_P;
            public bool JogB_N;
            public bool JogC_P;
            public bool JogC_N;
        }

        /// <summary>
        /// 点位模式意义
        /// </summary>
        public enum Posi_Mode : int
        {
            /// <summary>
            /// 相对
            /// </summary>
            相对 = 0,

            /// <summary>
            /// 绝对
            /// </summary>
            绝对 = 1,
        }


        /// <summary>
        /// 喷胶阀类型
        /// </summary>
        public enum ValveType : int
        {
            /// <summary>
            /// The numbers are explicit because Dis_Base.ValveType holds this enum as an int.
            /// Renumbering a member changes what an existing value in that field means.
            /// </summary>
            喷阀 = 0,
            喷阀尖嘴 = 1,
            针头 = 2,
            精密针头 = 3,
            喷墨头 = 4,
        }
    }
}

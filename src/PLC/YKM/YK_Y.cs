using YKCat2;

namespace PLC.YKM
{
    public class YK_Y
    {
        //
        // Private Variables
        //
        private readonly int MyNum;
        private Data.Main.BaseStructure.Bit16_CH MyAddr;
        internal Data.Main.BaseStructure.Bit8_CH MyActualAddr;

        /// <summary>
        /// Integer, 설비별 고유 No.
        /// </summary>
        public int Num => MyNum;

        /// <summary>
        /// PLC Y주소, 해당 데이터를 연산에 처리하는 주소
        /// </summary>
        public Data.Main.BaseStructure.Bit16_CH Addr => MyAddr;

        /// <summary>
        /// PLC 실주소, 실제 PLC Ch. No Number
        /// </summary>
        public Data.Main.BaseStructure.Bit8_CH ActualAddr => MyActualAddr;

        /// <summary>
        /// Bool, 출력
        /// Y 번지에 출력
        /// </summary>
        public bool Out
        {
            get => GetOut();
            set { SetOut(value); }
        }

        // Set 함수
        // Y에 입력받은  값을 PLC Y주소에 출력함
        void SetOut(bool value)
        {
            // ToInt32 turns true into 1 and false into 0, so the driver only receives 0 or 1.
            YKE_RESULT_CODE Code = ProCon.YKM_WriteDigitalOutputBit(0,
                (uint)ActualAddr.CH,
                (uint)ActualAddr.No,
                (YKE_BOOL)System.Math.Abs(System.Convert.ToInt32(value)));

            PLC.Data.PLC.ErrProcess("YKM_WriteDigitalOutputBit", Code);
            // The table takes the requested value once ErrProcess returns, whatever the result
            // code, so it can differ from the board until Out is read.
            PLC.Data.PLC.Y[Addr.Addr] = value;
        }

        // Get 함수
        // Y = PLC 실제 Y주소에서 불러옴
        bool GetOut()
        {
            YKE_RESULT_CODE Code;
            YKE_BOOL bData;

            Code = ProCon.YKM_ReadDigitalOutputBit(0,
                (uint)ActualAddr.CH,
                (uint)ActualAddr.No,
                out bData);

            PLC.Data.PLC.ErrProcess("YKM_ReadDigitalOutputBit", Code);
            // Reading Out replaces the table entry with the board's own output state, dropping
            // whatever SetOut stored.
            PLC.Data.PLC.Y[Addr.Addr] = System.Convert.ToBoolean(bData);
            return PLC.Data.PLC.Y[Addr.Addr];
        }

        /// <summary>
        /// YK_Y, 쓰기, 출력
        /// </summary>
        /// <param name="Num">설비 번호, 기본=1, </param>
        /// <param name="Addr">사용할 PLC Y 주소</param>
        public YK_Y(int Num,
            double Addr,
            double ActualAddr)
        {
            MyNum = Num;
            MyAddr.Addr = Addr;
            MyActualAddr.Addr = ActualAddr;
        }

        public YK_Y()
        {
            // -1 marks an unnumbered output; both addresses stay zero unless MyActualAddr is set
            // within the assembly.
            MyNum = -1;
            MyAddr.Addr = 0;
            MyActualAddr.Addr = 0;
        }

    }
}

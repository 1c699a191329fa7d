using YKCat2;

namespace PLC.YKM
{
    /// <summary>
    /// Each instance pairs a table index (Addr) with a board channel and bit (ActualAddr); every
    /// read of Input queries the board.
    /// </summary>
    public class YK_X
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
        /// PLC X주소, 해당 데이터를 연산에 처리하는 주소
        /// </summary>
        public Data.Main.BaseStructure.Bit16_CH Addr => MyAddr;

        /// <summary>
        /// PLC 실주소, 실제 PLC Ch. No Number
        /// </summary>
        public Data.Main.BaseStructure.Bit8_CH ActualAddr => MyActualAddr;

        /// <summary>
        /// Bool, 입력 신호
        /// X 번지에 입력
        /// </summary>
        public bool Input => GetInput();

        // Get 함수
        // X = PLC 실제 X주소에서 불러옴
        // 공용변수 X에 읽은 값을 쓰고, 그 값을 반환함
        private bool GetInput()
        {
            YKE_RESULT_CODE Code;
            YKE_BOOL bData;

            Code = ProCon.YKM_ReadDigitalInputBit(0,
                (uint)ActualAddr.CH,
                (uint)ActualAddr.No,
                out bData);
            PLC.Data.PLC.ErrProcess("YKM_ReadDigitalInputBit", Code);

            // The table entry is overwritten on every read once ErrProcess returns, whatever the
            // result code, and the value is returned from the table.
            PLC.Data.PLC.X[Addr.Addr] = System.Convert.ToBoolean(bData);
            return PLC.Data.PLC.X[Addr.Addr];
        }

        public YK_X(int Num,
            double Addr,
            double ActualAddr)
        {
            MyNum = Num;
            MyAddr.Addr = Addr;
            MyActualAddr.Addr = ActualAddr;
        }
    }
}

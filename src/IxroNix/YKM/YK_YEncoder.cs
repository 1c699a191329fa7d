using YKCat2;

namespace IxroNix.YKM
{
    /// <summary>
    /// µŗēÕŁÉ: YK_XDXT((YK_YEncoder)sasd.YA);
    /// </summary>
    public class YK_YEncoder : DigitalOutput
    {
        #region Õ▒×µĆ¦
        /// <summary>
        /// ń╝¢ńĀüÕÖŹXĶ┐æķŤå
        /// </summary>
        public YK_Encoder EncoderX;
        /// <summary>
        /// ń╝¢ńĀüÕÖŹY
        /// </summary>
        public YK_Encoder EncoderY;
        #endregion
        #region µ×äķĆølµ¢╣µ│Ģ
        /// <summary>
        /// µ×äķĆølµĀćÕćåµ¢╣µ│Ģ
        /// </summary>
        public YK_YEncoder(int Num, double Addr, YK_Encoder EncoderX, YK_Encoder EncoderY = null) : base(Num, Addr)
        {
            // The encoders are only stored here. The output behaviour comes unchanged from
            // DigitalOutput. EncoderY may be null.
            this.EncoderX = EncoderX;
            this.EncoderY = EncoderY;
        }
        #endregion
    }
}

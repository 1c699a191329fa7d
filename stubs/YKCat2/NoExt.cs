// Simulated in-memory stand-in for the YK motion card's vendor API (YKCat2), not the real driver.
namespace YKCat2
{
    /// <summary>
    /// Api buffer (reciprocating moves) per axis, filled by SimCard.LoadApiBuffer.
    /// </summary>
    public static class NoExt
    {
        /// <summary>
        /// Stops the buffer and the axis.
        /// </summary>
        public static NEE_RESULT_CODE NEM_StopApiBuffer(uint card, uint axis)
        {
            lock (SimCard.Gate)
            {
                Card c = SimCard.Enter(card);
                SimAxis a = c?.Axis(axis);
                if (a == null)
                {
                    return NEE_RESULT_CODE.NEE_ERR_INVALID_PARAM;
                }
                a.ApiRunning = 0;
                a.ApiCount = 0;
                c.Stop(a);
                return NEE_RESULT_CODE.NEE_OK;
            }
        }

        public static NEE_RESULT_CODE NEM_ReadApiBufferStatus(uint card, uint axis, ref NES_ApiBufferStatus status)
        {
            lock (SimCard.Gate)
            {
                SimAxis a = SimCard.Enter(card)?.Axis(axis);
                if (a == null)
                {
                    return NEE_RESULT_CODE.NEE_ERR_INVALID_PARAM;
                }
                status.running = a.ApiRunning;
                status.count = a.ApiCount;
                return NEE_RESULT_CODE.NEE_OK;
            }
        }
    }
}

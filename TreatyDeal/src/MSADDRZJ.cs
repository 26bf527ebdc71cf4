/*
 * Keeps rolling frame and inside counters and packs them with a fixed factor code into a 16-bit
 * host address, returned as two bytes.
 */
using System;
using Common;

namespace TreatyDeal
{
    public class MSADDRZJ
    {
        public Int16 Ms1Ms2;
        public Byte FrameNo;
        public Byte InsideNo;
        public int FactorCode;
        public MSADDRZJ(int factorCode)
        {
            Ms1Ms2 = 0;
            FrameNo = 0;
            InsideNo = 0;
            FactorCode = factorCode;
        }

        /// <summary>
        /// Cycles through 0 to 6, so after 6 it returns to 0.
        /// </summary>
        public void IncreaseInsideNo()
        {
            InsideNo++;

            if (InsideNo >= 7)
                InsideNo = 0;
        }

        /// <summary>
        /// Gives 1 to 62 and wraps back to 1 after 62; 0 appears only before the first call.
        /// </summary>
        public void IncreaseFrameNo()
        {
            FrameNo++;
            if (FrameNo >= 63)
                FrameNo = 1;
        }

        public void GetHostAddr(ref byte low, ref byte high)
        {
            Int16 tmpInt16 = (Int16)FactorCode;

            // The factor code takes the low bits, the frame number starts at bit 6 and the inside
            // number at bit 13; for example, factor 13, frame 1 and inside 0 give 13 | 64 = 77.
            tmpInt16 |= (Int16)(FrameNo << 6);
            tmpInt16 |= (Int16)(InsideNo << 13);
            low = GlobalBaseFun.LowInt16(tmpInt16);

            high = GlobalBaseFun.HighInt16(tmpInt16);
        }
    }
}

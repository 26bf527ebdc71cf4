/*
 * Builds outgoing frames in this order: 0x68, four address bytes, two host-address bytes, 0x68,
 * the function code, two length bytes, the payload, a sum check and 0x16. Each build advances the
 * shared frame number.
 */
using System;
using Common;

namespace TreatyDeal
{
    public class TreatyLowVol:CTreatyBase
    {
        /// <summary>
        /// Shared by every frame this instance builds, so frame numbers keep counting across calls.
        /// </summary>
        MSADDRZJ hostAddr = new MSADDRZJ(13);

        public override void ExplainData(int nRtuID, byte[] DataBuf, int nDataLen, ref int ReadContinue, ref DateTime nextTime, ref int nMeterIndex)
        {
            // Byte 8 is where MakeFrame_ChainPack places the function code.
            switch (DataBuf[8])
            {
                case 0x81:
                    break;
                case 0x91:
                    break;
                default:
                    break;
            }
        }




        public override int MakeFrame_ChainPack(string strRtuAddress, byte[] pInBuf, int nInLen, ref byte[] pOutBuf, byte FunCode)
        {
            if (nInLen < 0 || nInLen > 65535) return 0;
            int nOutLen = 0;

            // Pads on the left with zeros and keeps the first 8 characters, so "1234" becomes
            // "00001234".
            while (strRtuAddress.Length < 8)
            {
                strRtuAddress = strRtuAddress.Insert(0, "0");
            }
            string strAddr = strRtuAddress.Substring(0,8);

           

            pOutBuf[nOutLen] = 0x68;
            nOutLen++;
            pOutBuf[nOutLen] = GlobalBaseFun.GetByteFromString(strAddr.Substring(0, 2));
            nOutLen++;
            pOutBuf[nOutLen] = GlobalBaseFun.GetByteFromString(strAddr.Substring(2, 2));
            nOutLen++;
            // The third and fourth pairs are swapped, so "00001234" is written as "00", "00",
            // "34", "12".
            pOutBuf[nOutLen] = GlobalBaseFun.GetByteFromString(strAddr.Substring(6, 2));
            nOutLen++;
            pOutBuf[nOutLen] = GlobalBaseFun.GetByteFromString(strAddr.Substring(4, 2));
            nOutLen++;
            hostAddr.IncreaseFrameNo();
            // Arguments are evaluated left to right, so low goes to index 5, high goes to index 6,
            // and nOutLen ends at 7.
            hostAddr.GetHostAddr(ref pOutBuf[nOutLen++], ref pOutBuf[nOutLen++]);
 


            pOutBuf[nOutLen] = 0x68;
            nOutLen++;
            pOutBuf[nOutLen] = FunCode;
            nOutLen++;
            nOutLen += 2;


            int dataLen = 0;

            for (int i = 0; i < nInLen; i++)
            {
                pOutBuf[nOutLen + i] = pInBuf[i];
            }
            nOutLen += nInLen;

            // The header is 11 bytes, so this equals nInLen. With 3 payload bytes, the sum goes at
            // index 14, 0x16 at 15, and 16 is returned.
            dataLen = nOutLen-11;


            pOutBuf[9] = GlobalBaseFun.LowInt16(dataLen);

            pOutBuf[10] = GlobalBaseFun.HighInt16(dataLen);


            pOutBuf[nOutLen] = GlobalBaseFun.CheckOut_Sum(pOutBuf, 0, nOutLen);
            nOutLen++;
            pOutBuf[nOutLen] = 0x16;
            nOutLen++;

            return nOutLen;
        }

    }
}

/*
 * Builds and parses the frames exchanged with the master station. A frame is 0x69, then the data
 * length twice as little-endian 16-bit values, then 0x69 again. A control byte, a function code,
 * an 8-byte CID, a 16-bit CTN and the data follow, then a checksum byte over everything before it,
 * and finally 0x17. The fixed part is 20 bytes. TryToExplainData scans input for one valid frame
 * and ExplainData copies its header and data into an SMASTERFRAME; GetSendPacketFrame writes the
 * same layout for outgoing data.
 */
using System;
using Common;

namespace GlobalServer
{
    /// <summary>
    /// CCommServer.OnReceive forwards only the GetToken and ExcuteSQL codes to subscribers.
    /// </summary>
    public enum MASTERFUNTYPE
    {
        _MasterFun_unknown = 0x00,
        _MasterFun_random = 0x08,
        _MasterFun_GetToken = 0x42,
        _MasterFun_EncryptHand = 0x46,
        _MasterFun_EncryptData = 0x47,
        _MasterFun_ExcuteSQL=0x45,
    };

    /// <summary>
    /// 对上（到主站）
    /// </summary>
    public struct SMASTERFRAME
    {
        /// <summary>
        /// After parsing, HeadTag.LN holds the frame's data length.
        /// </summary>
        public SMASTERHEAD HeadTag;
        /// <summary>
        /// Must be allocated by the caller. Frames with more data than its length are rejected.
        /// </summary>
        public Byte[] DataBuf;
    };
    public  class CMasterFrame
    {
        public static bool TryToExplainData(Byte[] pInData, int nInLen, ref SMASTERFRAME masterItem)//解释主站命令并判断是否有效命令
        {
            Int32 nStartIndex = 0;
            Int32 Len;
            Int32 nDataLen = 0;
            // Bytes that can't start a frame are skipped. A short tail, a length mismatch, a
            // buffer too small or a bad checksum instead return false at once, without scanning
            // further.
            for (nStartIndex = 0; nStartIndex < nInLen; )
            {
                if (pInData[nStartIndex] != 0x69)
                {
                    nStartIndex = nStartIndex + 1;
                    continue;
                }

                // Fewer than 20 bytes remain, which can't hold even a frame with no data.
                if (nInLen - nStartIndex < 20) //已探测到起始字节但不足以构成一整副帧
                {
                    return false;
                }
                if (pInData[nStartIndex + 5] != 0x69)	//帧起始字符校验
                {
                    nStartIndex = nStartIndex + 1;
                    continue;
                }
                //判断起始位置的数据是否是一帧完整的数据
                Len = pInData[nStartIndex + 1] + pInData[nStartIndex + 2] * 256;
                nDataLen = pInData[nStartIndex + 3] + pInData[nStartIndex + 4] * 256;

                if (Len != nDataLen)	//长度校验
                {
                    return false;
                }
                if (masterItem.DataBuf == null || nDataLen > masterItem.DataBuf.Length)
                {
                    return false;
                }
                if (nInLen - nStartIndex < (nDataLen + 20))
                    return false;
                // The end byte sits at offset 19 + length. With 5 data bytes, the data is at
                // 18–22, the checksum at 23 and the end at 24, giving a 25-byte frame.
                if (pInData[nStartIndex + 19 + nDataLen] != 0x17)	//帧结束字符校验
                {
                    nStartIndex = nStartIndex + 1;
                    continue;
                }

                // The checksum covers the 18 header bytes plus the data.
                Byte chksum = GlobalBaseFun.CheckSum(pInData, nStartIndex, nDataLen + 18);
                if (chksum != pInData[nStartIndex + Len + 18])	//和校
                {
                    return false;
                }

                //校验通过 
                ExplainData(pInData, nStartIndex, nInLen, ref masterItem);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Reads at fixed offsets from the frame start: length at 1–2, CF at 6, FC at 7, CID at
        /// 8–15, CTN at 16–17 and data from 18. HeadTag.CID must already be an 8-byte array.
        /// </summary>
        static void ExplainData(Byte[] pData, Int32 nStartIndex, Int32 nDataLen, ref SMASTERFRAME masterItem)
        {
            int ind = nStartIndex + 1;
            Int32 Len = 0;
            Len = pData[ind] + pData[ind + 1] * 256;
            masterItem.HeadTag.LN = Len;

            ind = ind + 2;
            ind = ind + 2;

            ind = ind + 1;
            masterItem.HeadTag.CF = pData[ind];
            ind = ind + 1;
            masterItem.HeadTag.FC = pData[ind];

            ind = ind + 1;
            int i;
            for (i = 0; i < 8; i++)
            {
                masterItem.HeadTag.CID[i] = pData[ind + i];
            }
            ind = ind + 8;
            masterItem.HeadTag.CTN = (short)(pData[ind] + pData[ind + 1] * 256);
            ind = ind + 2;
            for (i = 0; i < Len; i++)
            {
                masterItem.DataBuf[i] = pData[ind + i];
            }

        }
        /// <summary>
        /// Writes nDataLen + 20 bytes, so pOutBuf must be at least that large. The control byte is
        /// always 0x80, whatever HeadTag.CF holds. The checksum is taken over the 18 + nDataLen
        /// bytes written before it.
        /// </summary>
        public static int GetSendPacketFrame(ref Byte[] pOutBuf, SMASTERHEAD HeadTag, Byte[] pData, int nDataLen)
        {
            int nPos = 0;
            pOutBuf[nPos] = 0x69;		//起始符
            nPos++;
            pOutBuf[nPos] = Convert.ToByte(nDataLen % 256);	//数据域长度
            nPos++;
            pOutBuf[nPos] = Convert.ToByte(nDataLen / 256);
            nPos++;
            pOutBuf[nPos] = Convert.ToByte(nDataLen % 256);	//重复后面的数据区长度
            nPos++;
            pOutBuf[nPos] = Convert.ToByte(nDataLen / 256);
            nPos++;
            pOutBuf[nPos] = 0x69;		//起始符
            nPos++;
            pOutBuf[nPos] = 0 + 0x80;	//控制域
            nPos++;
            pOutBuf[nPos] = HeadTag.FC;
            nPos++;
            for (int i = 0; i < 8; i++)
                pOutBuf[nPos++] = HeadTag.CID[i];
            pOutBuf[nPos] = (Byte)(HeadTag.CTN & 0xFF);
            nPos++;
            pOutBuf[nPos] = (Byte)((HeadTag.CTN >> 8) & 0xFF);
            nPos++;
            for (int i = 0; i < nDataLen; i++)
            {
                pOutBuf[nPos++] = pData[i];		//数据
            }
            pOutBuf[nPos] = GlobalBaseFun.CheckSum(pOutBuf, nPos);	//和校验
            nPos++;
            pOutBuf[nPos] = 0x17;		//结束符
            nPos++;
            return nPos;
        }
    }
}

/*
 * Runs one SQL statement on the remote master station through CCommServer and collects the result
 * as packed fixed-width records. ExcuteSQL is serialised across all instances by a static lock. It
 * clears the previous result, subscribes OnReceive to the server's frame event, sends the query
 * and waits up to ten seconds for eventOver. OnReceive parses each reply frame. A data flag of 0
 * ends the query at once. Otherwise it reads column descriptions and a chunk of record bytes,
 * appends the chunk to _sqlDataBuf, sends an acknowledgement and signals eventOver on the last
 * frame. GetRecordCol then slices column values out of the flat buffer by offset and width.
 */
using System;
using System.Collections.Generic;
using Common;
using System.Threading;

namespace GlobalServer
{
    public class CSqlRecordNet
    {
        int _nColIndex = 0;
        int _nRowNum = 0;
        private string _strSQL = "";

        /// <summary>
        /// Set true only when OnReceive sees an empty-result frame or the last data frame. It stays
        /// false on timeout or on a chunk that doesn't fit, and ExcuteSQL returns it.
        /// </summary>
        public Boolean _ExcuteFlag = false;
        Byte[] _sqlDataBuf = null;
        List<SSQLColInfo> _colInfoList = new List<SSQLColInfo>();
        int _nDataLength = 0;
        /// <summary>
        /// Signalled by OnReceive on the socket's receive path and waited on by ExcuteSQL.
        /// </summary>
        private ManualResetEvent eventOver = new ManualResetEvent(false);
        /// <summary>
        /// Static, so only one query runs at a time in the whole process. Every instance subscribes
        /// to the same server event, and concurrent queries would each see the other's reply
        /// frames.
        /// </summary>
        private static object thisLock = new object();
        public bool ExcuteSQL(string strSQL)
        {
            lock (thisLock)
            {
                _strSQL = strSQL;
                // Each query starts from an empty result.
                _ExcuteFlag = false;
                _colInfoList.Clear();
                _sqlDataBuf = null;
                _nDataLength = 0;
                _nRowNum = 0;
                // Subscribing before sending ensures that a reply arriving right after the send
                // still reaches OnReceive.
                CCommServer.S().eventMasterReceived += new CCommServer.OnRecMasterFrameRec(OnReceive);
                bool bSendFlag = CCommServer.S().ExcuteSQL(strSQL);
                if (bSendFlag == false)
                {
                    CCommServer.S().eventMasterReceived -= new CCommServer.OnRecMasterFrameRec(OnReceive);
                    return false;
                }

                // Waits at most 10000 ms. On timeout nothing is reset and _ExcuteFlag keeps
                // whatever OnReceive last set, normally false.
                if (eventOver.WaitOne(1000*10, false))
                {
                    eventOver.Reset();
                }
                // Unsubscribes on both success and timeout so that later frames for other queries
                // don't reach this instance.
                CCommServer.S().eventMasterReceived -= new CCommServer.OnRecMasterFrameRec(OnReceive);
                return _ExcuteFlag;
            }
        }
        /// <summary>
        /// The value starts at record length × row + column offset. Example: with column widths 10
        /// and 4 the record length is 14, so row 2, column 1 starts at byte 38 and spans bytes
        /// 38–41. NUL bytes are removed from the result. Returns false if the column index is too
        /// high, no data arrived, or the slice runs past the buffer.
        /// </summary>
        public bool GetRecordCol(int nRowNo, int nColNo, ref string strValue)
        {
            if (nColNo >= _colInfoList.Count)
                return false;
            int width = _colInfoList[nColNo].nWidth;
            // The position is computed as long so that a large row number can't overflow before
            // the bounds check.
            long nStartPos = (long)GetRecordLen() * nRowNo + _colInfoList[nColNo].nOffset;
            if (_sqlDataBuf == null || nStartPos < 0 || width < 0 || nStartPos + width > _sqlDataBuf.Length)
                return false;
            Byte[] TmpBuf = new Byte[width];
            for (int i = 0; i < width; i++)
            {
                TmpBuf[i] = _sqlDataBuf[GetRecordLen() * nRowNo + _colInfoList[nColNo].nOffset + i];
            }
            strValue = GlobalBaseFun.AscArr2Str(TmpBuf).Replace("\0", "");
            return true;
        }
        /// <summary>
        /// Taken from the row count in the reply header, not from how many record bytes actually
        /// arrived.
        /// </summary>
        public int RowCount
        {
            get
            {
                return _nRowNum;
            }
        }
        public int ColCount
        {
            get { return _colInfoList.Count; }
        }
        /// <summary>
        /// The end of the last column is the record length, because columns are packed back to
        /// back. With no columns the list index throws, so callers must only use this once at least
        /// one column exists.
        /// </summary>
        int GetRecordLen()
        {
            return _colInfoList[_colInfoList.Count - 1].nOffset + _colInfoList[_colInfoList.Count - 1].nWidth;
        }
        void EventOperate(Object state, bool timeout)
        {
        }
        private void AddColInfo(int nColIndex, string strColName, int Width, int nOffset, int C_Type)
        {
            SSQLColInfo colInfo = new SSQLColInfo();
            colInfo.nColIndex = nColIndex;
            colInfo.nOffset = nOffset;
            colInfo.nWidth = Width;
            colInfo.strName = strColName;
            _colInfoList.Add(colInfo);
        }
        
        /// <summary>
        /// Frame data layout: data flag, last-frame flag, a 4-byte acknowledgement value, a 4-byte
        /// total buffer length and a 4-byte row count. One byte is skipped, then comes the column
        /// count. Each column is an index, a name length, the name, a 2-byte width, a 2-byte type
        /// and a key byte. A 2-byte chunk length and the chunk bytes follow.
        /// </summary>
        private void OnReceive(SMASTERFRAME masterFrame)
        {
            byte bLast = 0;
            byte bData = 0;
            Byte[] sendBuf = new Byte[1024];
            int nSendLen;
            int sendLen = 0;
            byte[] errBuf = new byte[10];
            int startIndex = 0;
            // Copies only the LN data bytes that the frame header declares for this frame.
            Byte[] buf = new Byte[masterFrame.HeadTag.LN];
            for (int i = 0; i < masterFrame.HeadTag.LN; i++)
            {
                buf[i] = masterFrame.DataBuf[i];
            }
            if (buf[startIndex] == 0x01)
                bData = 1;
            startIndex += 1;

            // No result set: the query succeeds with no columns and no rows.
            if (bData == 0)
            {
                this._ExcuteFlag = true;
                eventOver.Set();
                return;
            }
            if (buf[startIndex] == 0x01)
                bLast = 1;

            startIndex += 1;

            // Multi-byte fields are little-endian. For example, bytes 0x10 0x27 0x00 0x00 give 16
            // + 39 × 256 = 10000.
            sendLen = buf[startIndex] + buf[startIndex + 1] * 256 + buf[startIndex + 2] * 0x10000 + buf[startIndex + 3] * 0x1000000;
            startIndex += 4;
            int nLongRecordLen = buf[startIndex] + buf[startIndex + 1] * 256 + buf[startIndex + 2] * 0x10000 + buf[startIndex + 3] * 0x1000000;
            startIndex += 4;
            int nLeftDl = buf[startIndex] + buf[startIndex + 1] * 256 + buf[startIndex + 2] * 0x10000 + buf[startIndex + 3] * 0x1000000;
            startIndex += 4;
            // Each frame's row count overwrites the previous one.
            _nRowNum = nLeftDl;
            startIndex += 1;

            int nColBack = buf[startIndex];
            startIndex += 1;

            string strNameTmp= "";
            for (int i = 0; i < nColBack; i++)
            {
                int nColIndex = buf[startIndex];
                startIndex += 1;
                int nNameLen = buf[startIndex];
                startIndex += 1;
                Byte[] abyName = new Byte[nNameLen];
                for (int k = 0; k < nNameLen; k++)
                {
                    abyName[k] = buf[startIndex + k];
                }
                startIndex += nNameLen;
                strNameTmp = GlobalBaseFun.AscArr2Str(abyName);
                int width = buf[startIndex] + buf[startIndex + 1] * 256;
                startIndex += 2;
                int C_Type = buf[startIndex] + buf[startIndex + 1] * 256;
                startIndex += 2;
                int key = buf[startIndex];
                startIndex += 1;
                // Columns lie one after another in a record, each starting where the one before ends.
                AddColInfo(nColIndex, strNameTmp, width, _colInfoList.Count > 0 ? GetRecordLen() : 0, C_Type);
            }
            // The buffer is sized once per query from the first frame that gives a total length.
            // Later chunks are appended into it at _nDataLength.
            if (nLongRecordLen > 0 && _sqlDataBuf == null)
            {
                _sqlDataBuf = new Byte[nLongRecordLen];
            }
            // A frame without column descriptions carries one extra byte before the chunk length.
            if (nColBack == 0)
                startIndex += 1;
            int dataLen = buf[startIndex] + buf[startIndex + 1] * 256;
            startIndex += 2;
            if (dataLen > 0)
            {
                // A chunk that would run past the frame or the buffer ends the wait at once. No
                // acknowledgement is sent and _ExcuteFlag is left false.
                if (_sqlDataBuf == null || startIndex + dataLen > buf.Length || _nDataLength + dataLen > _sqlDataBuf.Length)
                {
                    eventOver.Set();
                    return;
                }
                for (int i = 0; i < dataLen; i++)
                {
                    _sqlDataBuf[_nDataLength + i] = buf[startIndex + i];
                }
                _nDataLength = _nDataLength + dataLen;
                startIndex += dataLen;
            }

            // The acknowledgement is type byte 2 followed by the 4-byte value read above,
            // little-endian, sent with the received frame's header.
            errBuf[0] = 2;
            errBuf[1] = Convert.ToByte(sendLen & 0xff);
            errBuf[2] = Convert.ToByte((sendLen >> 8) & 0xff);
            errBuf[3] = Convert.ToByte((sendLen >> 16) & 0xff);
            errBuf[4] = Convert.ToByte((sendLen >> 24) & 0xff);

            nSendLen = CMasterFrame.GetSendPacketFrame(ref sendBuf, masterFrame.HeadTag, errBuf, 5);
            CCommServer.S().SendData(sendBuf, nSendLen);
            // Only the frame marked last completes the query. Earlier frames just append and
            // acknowledge.
            if (bLast == 1)
            {
                _ExcuteFlag = true;
                eventOver.Set();
            }
        }
    }
}

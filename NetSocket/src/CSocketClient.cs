/*
 * Holds one accepted TCP connection for the server: its socket, a circular receive buffer that
 * CSocketServer's read callback fills, the peer address and the login state. CheckLoginFrame scans
 * each received chunk, trying the IsGBFKLogin frame layout first and IsFenlelinRuleLogin second. A
 * matching frame can store the terminal address in m_sRemoteTerminalAddr, ask the owning server to
 * close other connections under that address, and send a reply through SendData. Heartbeat frames
 * received and sent are passed to dataHeartHandle. The server's MaintainLink reads m_bLogin,
 * m_bLinked, m_nSocketID and the use counters to decide when to announce or drop the connection.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.Net;
using Common;
namespace NetSocket
{
    /// <summary>
    /// 客户端包括 装置及客户端程序两个部分
    /// </summary>
    public class CSocketClient
    {
        /// <summary>
        /// Callback signature for reporting heartbeat frames; tranType tells received frames from
        /// sent replies, and the server subscribes its TranHeartData to it.
        /// </summary>
        public delegate void HeartDataDelegate(byte[] DataBuffer, int nDataLen, TRANTYPE tranType);
        /// <summary>
        /// 客户端上送数据处理代理
        /// </summary>
        public HeartDataDelegate dataHeartHandle;

        /// <summary>
        /// Owning server, set only by the two-argument constructor; the login checks use it to
        /// close duplicate connections and, for logout codes, this connection.
        /// </summary>
        public CSocketServer m_pServer;

        /// <summary>
        /// 测试通道，主要用于服务器
        /// </summary>
        public Socket m_Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

        /// <summary>
        /// Circular buffer of GlobalCommon._max_receive_length bytes; m_nRecPtr marks where the
        /// next byte goes and m_nDealPtr where unread data starts, so equal values mean empty.
        /// </summary>
        public byte[] m_pRecBuffer;   //通道接收数据的FIFO
        /// <summary>
        /// Both constructors set this false, and while false the server runs CheckLoginFrame on
        /// every received chunk.
        /// </summary>
        public bool m_bClientServer = false;  //客户端
        /// <summary>
        /// MaintainLink sets this false when it drops the connection; while it is true,
        /// IsFenlelinRuleLogin skips frames whose control code is not one of its six acknowledged
        /// codes.
        /// </summary>
        public bool m_bLinked = false;   //联通
        /// <summary>
        /// Set true by CheckLoginFrame after a matching login frame and not cleared by a later
        /// failed check.
        /// </summary>
        public bool m_bLogin = false;
        /// <summary>
        /// MaintainLink compares m_nCurUse with m_nOldUse on each pass; m_nNumber counts passes
        /// without change and restarts at 0 when m_nCurUse moves.
        /// </summary>
        public int m_nOldUse = 0;
        public int m_nCurUse = 0;
        public int m_nNumber = 0;
        /// <summary>
        /// IsGBFKLogin sets this to TD_GB_CLOSE after each frame it processes.
        /// </summary>
        private TREATYDEFINE _TreatyType = TREATYDEFINE._treatyUnkown;

        public TREATYDEFINE TreatyType
        {
            get { return _TreatyType; }
            set { _TreatyType = value; }
        }

        /// <summary>
        /// 对端终端地址
        /// </summary>
        public string m_sRemoteTerminalAddr = "";

        /// <summary>
        /// 接收缓冲区的尾部
        /// </summary>
        public int m_nRecPtr = 0;

        /// <summary>
        /// 用于处理的数据头部
        /// </summary>
        public int m_nDealPtr = 0;
        /// <summary>
        /// 退出标志
        /// </summary>
        public bool isExit = false;

        /// <summary>
        /// Cached from RemoteEndPoint when the client is built; empty and 0 if no endpoint was
        /// available.
        /// </summary>
        string m_csPeerAddr = "";
        int m_nPeerPort = 0;
        /// <summary>
        /// Constructors set 1; a failed BeginSend or a zero-byte read sets -1, and MaintainLink
        /// then drops the connection.
        /// </summary>
        public int m_nSocketID = 0;
        /// <summary>
        /// BufferSize is passed as the receive size for buffer, so it must not exceed
        /// buffer.Length; each chunk lands here before being copied into m_pRecBuffer.
        /// </summary>
        public int BufferSize = 2048;
        public byte[] buffer = new byte[2048];
        public StringBuilder sb = new StringBuilder();

        /// <summary>
        /// Builds a client with no owning server; the peer address is read only when the socket and
        /// its RemoteEndPoint are both non-null.
        /// </summary>
        public CSocketClient(Socket tcpClient)
        {
            m_Socket = tcpClient;

            if ((tcpClient != null) && (tcpClient.RemoteEndPoint != null))
            {
                IPEndPoint iep = (IPEndPoint)tcpClient.RemoteEndPoint;
                m_csPeerAddr = iep.Address.ToString();
                m_nPeerPort = iep.Port;
            }
            m_bClientServer = false;
            m_bLinked = false;
            m_pRecBuffer = new byte[GlobalCommon._max_receive_length];
            m_nSocketID = 1;
        }
        /// <summary>
        /// Constructor used by the accept callback; it reads RemoteEndPoint without a null check,
        /// so tcpClient must be a connected, non-null socket.
        /// </summary>
        public CSocketClient(CSocketServer pServer, Socket tcpClient)
        {
            m_Socket = tcpClient;

            IPEndPoint iep = (IPEndPoint)tcpClient.RemoteEndPoint;
            m_csPeerAddr = iep.Address.ToString();
            m_nPeerPort = iep.Port;
            m_pServer = pServer;

            m_bClientServer = false;
            m_bLinked = false;
            m_pRecBuffer = new byte[GlobalCommon._max_receive_length];
            m_nSocketID = 1;
        }

        //将接收到的数据读出
        /// <summary>
        /// 读数据
        /// </summary>
        /// <param name="pBuf"></param>
        /// <param name="maxlen"></param>
        /// <returns></returns>
        public int ReadData(ref byte[] pBuf, int maxlen)
        {
            // Copies up to maxlen unread bytes into pBuf from index 0 and returns the count;
            // m_nDealPtr is left where it was.
            int sum = 0;

            if (m_nRecPtr != m_nDealPtr)
            {
                // Adding the buffer length before the modulo handles wrap-around: if the length
                // were 1024, m_nRecPtr 10 and m_nDealPtr 1000 give (10 - 1000 + 1024) % 1024 = 34
                // bytes.
                sum = (m_nRecPtr - m_nDealPtr + GlobalCommon._max_receive_length) % GlobalCommon._max_receive_length;

                int len = Math.Min(maxlen, sum);

                for (int i = 0; i < len; i++)
                {
                    // The same modulo lets a read that crosses the buffer end continue from index
                    // 0.
                    pBuf[i] = m_pRecBuffer[(m_nDealPtr + i) % GlobalCommon._max_receive_length];
                }
                sum = len;
            }

            return sum;
        }

        public void DealData()
        {
        }
        public void GetPeerName(ref string PeerName, ref ushort PeerPort)
        {

            PeerName = m_csPeerAddr;
            // Convert.ToUInt16 throws outside 0 to 65535, but a port taken from IPEndPoint is
            // always in that range.
            PeerPort = Convert.ToUInt16(m_nPeerPort);
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="pSendBuf"></param>
        /// <param name="nLen"></param>
        /// <returns></returns>
        public int SendData(byte[] pSendBuf, int nLen)
        {

            // Zero or negative length, or no socket, returns 0 without sending anything.
            if (nLen <= 0) return 0;

            if (m_Socket == null) return 0;

            try
            {
                // BeginSend only queues the send, so the returned nLen means the bytes were handed
                // over, not delivered.
                m_Socket.BeginSend(pSendBuf, 0, nLen, 0, new AsyncCallback(this.SendCallBack), m_Socket);

            }
            catch
            {
                // A failure to start the send marks the connection for removal by MaintainLink;
                // nLen is still returned.
                m_nSocketID = -1;
            }
            return nLen;
        }

        private void SendCallBack(IAsyncResult ar)
        {
        }

        public void CloseSock()
        {
            try
            {
                // Shutdown can throw on a socket that is already disconnected; the error is
                // ignored so Close still runs.
                m_Socket.Shutdown(SocketShutdown.Both);

            }
            catch
            {
            }
            m_Socket.Close();
        }

        /// <summary>
        /// 从接受缓冲区中取出数据
        /// </summary>
        /// <param name="buf"></param>
        /// <param name="maxlen"></param>
        /// <returns></returns>
        public int GetFirstFrame(byte[] buf, int maxlen)
        {
            int len, i;
            // Reads from the start of m_pRecBuffer rather than from m_nDealPtr, and returns 0
            // while m_nRecPtr is 0, including right after the write position wraps.
            if (m_nRecPtr <= 0) return 0;

            // Takes the smallest of maxlen, m_nRecPtr and one less than the buffer size; for
            // example m_nRecPtr 30 and maxlen 20 copy 20 bytes.
            len = Math.Min(GlobalCommon._max_receive_length - 1, Math.Min(m_nRecPtr, maxlen));

            for (i = 0; i < len; i++)
            {
                buf[i] = m_pRecBuffer[i];
            }

            return len;
        }

        public bool CheckLoginFrame(byte[] DataBuf, int nDataLen)
        {
            bool bLogined = false;

            // The second layout is tried only when the first reports no login, so both may send
            // replies for the same data.
            bLogined = IsGBFKLogin(DataBuf, nDataLen);
            if (!bLogined) bLogined = IsFenlelinRuleLogin(DataBuf, nDataLen);

            if (bLogined)
            {
                m_bLogin = bLogined;
            }

            return bLogined;
        }
        /// <summary>
        /// 国标负控检验
        /// </summary>
        /// <param name="pRecBuf"></param>
        /// <param name="nLen"></param>
        /// <returns></returns>
        public bool IsGBFKLogin(byte[] pRecBuf, int nLen)
        {
            bool bLogined = false;

            // Scans one byte at a time and needs at least 20 bytes left from i, so header offsets
            // up to i + 16 stay in range.
            for (int i = 0; i < nLen && nLen - i >= 12 + 8; )
            {
                // Header match is 0x68 at offsets 0 and 5, 0x02 at offset 12, and 1, 2 or 4 at
                // offset 16; value 1 stores the address and reports a login, 2 closes the
                // connection after the reply, and 4 gets only the reply.
                if ((pRecBuf[i] == 0x68)
                    && (pRecBuf[i + 5] == 0x68)
                    && (pRecBuf[i + 12] == 0x02) && (pRecBuf[i + 16] == 1
                    || pRecBuf[i + 16] == 2 || pRecBuf[i + 16] == 4))
                {
                    // Length is the little-endian 16-bit value at offsets 1 and 2 shifted right by
                    // 2; bytes 0x31 0x00 give 49 >> 2 = 12 data bytes in a frame of 12 + 8 = 20
                    // bytes.
                    int len = (pRecBuf[i + 1] + pRecBuf[i + 2] * 256) >> 2;
                    // A frame that runs past nLen ends the scan instead of skipping ahead.
                    if (len + 8 > nLen - i) break;
                    if (len + 8 >= GlobalCommon._max_receive_length)
                    {
                        i++;
                        continue;
                    }
                    // The 0x16 end byte sits at offset len + 7, just after the checksum.
                    if (pRecBuf[i + len + 7] != 0x16)	//可以进一步校验长度和校验和是否正确
                    {
                        i++;
                        continue;
                    }
                    // Checksum covers len bytes from offset 6 and must equal the byte at offset
                    // len + 6; any mismatch resumes the scan one byte later.
                    if (Common.GlobalBaseFun.CheckSum(pRecBuf, i + 6, len) != pRecBuf[i + len + 6])
                    {
                        i++;
                        continue;
                    }

                    if (i >= nLen)//判断是否越界
                        break;
                    // Address is the four bytes at offsets 7 to 10 printed as hex in the order 8,
                    // 7, 10, 9, giving eight characters.
                    string strRemoteAddr = String.Format("{0:X2}{1:X2}{2:X2}{3:X2}"
                        , pRecBuf[i + 8], pRecBuf[i + 7], pRecBuf[i + 10], pRecBuf[i + 9]);

                    if (strRemoteAddr != "" && m_pServer != null)
                    {
                        if (pRecBuf[i + 16] == 1)
                        {
                            // Closes other connections registered under this address before this
                            // client takes it; this client is passed as the exception.
                            m_pServer.RemoveClient(strRemoteAddr, this);
                            this.m_sRemoteTerminalAddr = strRemoteAddr;
                            bLogined = true;

                        }
                    }
                    // The raw 16-bit length field is decoded again through USERDATALEN, and len is
                    // replaced by its LEN, which sets how far the scan advances after this frame.
                    UserDataLenGB usLength = new UserDataLenGB();
                    usLength.DLStruct = new USERDATALEN();
                    usLength.DLStruct.LData = Convert.ToUInt16(pRecBuf[i + 1] + pRecBuf[i + 2] * 256);
                    len = usLength.DLStruct.LEN;

                    //system respond
                    byte[] send = new byte[100];

                    // Reply length field is 48 plus the structure's DI, written twice in low-high
                    // order at offsets 1 to 4, like the received header.
                    ushort res = Convert.ToUInt16(48 + usLength.DLStruct.DI);
                    // 104 is 0x68, the same start byte the scan matched.
                    send[0] = 104;
                    send[1] = GlobalBaseFun.LOBYTE(res);
                    send[2] = GlobalBaseFun.HIBYTE(res);
                    send[3] = GlobalBaseFun.LOBYTE(res);
                    send[4] = GlobalBaseFun.HIBYTE(res);

                    send[5] = 104;
                    send[6] = 0;
                    // Copies the four address bytes so the reply carries the sender's address.
                    for (int j = 0; j < 4; j++)
                    {
                        send[7 + j] = pRecBuf[i + 7 + j];
                    }
                    send[11] = 0;
                    send[12] = 0;
                    // Keeps the low four bits of received byte 13 under a fixed 0x60.
                    send[13] = Convert.ToByte(0x60 + (pRecBuf[i + 13] & 0xf));
                    send[14] = 0;
                    send[15] = 0;
                    send[16] = 0x01;
                    send[17] = 0;
                    // Checksum over the 12 bytes at offsets 6 to 17, then the 0x16 end byte, for a
                    // 20-byte reply.
                    send[18] = Common.GlobalBaseFun.CheckSum(send, 6, 12);
                    send[19] = 0x16;

                    // The received callback gets the whole input buffer and nLen, not only the
                    // matched frame.
                    if (dataHeartHandle != null)
                        dataHeartHandle(pRecBuf, nLen, TRANTYPE._Tran_Heart_Receive);

                    SendData(send, 20);
                    if (dataHeartHandle != null)
                        dataHeartHandle(send, 20, TRANTYPE._Tran_Heart_Send);
                    if (pRecBuf[i + 16] == 2)
                    {
                        // Value 2 closes this connection through the server after the reply and
                        // reports no login.
                        m_pServer.CloseClient(this);
                        bLogined = false;

                    }


                    // Moves past the whole frame so several frames in one buffer are handled in
                    // one call.
                    i += len + 8;
                    _TreatyType = TREATYDEFINE.TD_GB_CLOSE;


                }
                else i++;
            }

            return bLogined;
        }

        /// <summary>
        /// 专规验证
        /// </summary>
        /// <param name="pRecBuf"></param>
        /// <param name="nLen"></param>
        /// <returns></returns>
        public bool IsFenlelinRuleLogin(byte[] pRecBuf, int nLen)
        {
            if (nLen < 1) return false;

            bool bLogined = false;
            // At least 13 bytes must remain, the size of a frame with no data; every continue
            // moves on by one byte through the loop's i++.
            for (int i = 0; i < nLen && nLen - i >= 13; i++)
            {
                // Start bytes 0x68 at offsets 0 and 7; byte 8 is the control code.
                if ((pRecBuf[i] == 0x68) && (pRecBuf[i + 7] == 0x68))
                {
                    if ((m_bLinked) &&

                         ((pRecBuf[i + 8] != 0xA1)
                            && (pRecBuf[i + 8] != 0xA2)
                            && (pRecBuf[i + 8] != 0xA4)
                            && (pRecBuf[i + 8] != 0x21)
                            && (pRecBuf[i + 8] != 0x22) && (pRecBuf[i + 8] != 0x24)))
                    //同一连接上的专规帧可能混杂着发，不能每次连接后就认为当前协议为专规	
                    {
                        continue;
                    }

                    // Length is little-endian at offsets 9 and 10 with no shift, and the frame is
                    // len + 13 bytes; len 0 puts the checksum at offset 11 and the end byte at 12.
                    int len = (pRecBuf[i + 9] + pRecBuf[i + 10] * 256);
                    if (len + 13 > nLen - i)
                    {
                        // For an incomplete frame the scan ends only when fewer than 16 bytes
                        // remain and the code is 0xA1 or 0x21; otherwise it moves on one byte.
                        if ((nLen - i >= 16)
                            || ((pRecBuf[i + 8] != 0xA1 && pRecBuf[i + 8] != 0x21) && nLen - i >= 13))
                        {
                            continue;
                        }
                        break;
                    }
                    if (len + 13 >= GlobalCommon._max_receive_length)
                    {
                        continue;
                    }
                    if (pRecBuf[i + 11 + len + 1] != 0x16)	//可以进一步校验长度和校验和是否正确
                    {
                        continue;
                    }
                    // Checksum is computed with CheckOut_Sum over bytes 0 to 10 + len and compared
                    // with byte 11 + len.
                    if (Common.GlobalBaseFun.CheckOut_Sum(pRecBuf, i, 11 + len) != pRecBuf[i + 11 + len])
                    {
                        continue;
                    }
                    //登录帧

                    string strRemoteAddr = "";
                    //地址数据域中 A3A2--0033 A1--3
                    strRemoteAddr = Common.GlobalBaseFun.GetStrFromHex(pRecBuf[i + 1]);
                    // Address is the hex text of bytes 1, 2, 4 and 3 in that order.
                    strRemoteAddr += Common.GlobalBaseFun.GetStrFromHex(pRecBuf[i + 2]);
                    strRemoteAddr += Common.GlobalBaseFun.GetStrFromHex(pRecBuf[i + 4]);
                    strRemoteAddr += Common.GlobalBaseFun.GetStrFromHex(pRecBuf[i + 3]);

                    // Unlike the GB path, the address is stored even when there is no owning
                    // server.
                    if (strRemoteAddr != "" && m_pServer != null)
                        m_pServer.RemoveClient(strRemoteAddr, this);
                    this.m_sRemoteTerminalAddr = strRemoteAddr;
                    //对端回确认

                    byte[] send = new byte[100];
                    // Reply starts as a copy of received bytes 0 to 8; the control byte is then
                    // rewritten.
                    for (int j = 0; j < 9; j++)
                    {
                        send[j] = pRecBuf[i + j];
                    }
                    // Keeps the low six bits and sets 0x80 only when the received code lacked it,
                    // so 0x21 becomes 0xA1 and 0xA1 becomes 0x21.
                    send[8] = Convert.ToByte(pRecBuf[i + 8] & 0x3f);
                    int dir = pRecBuf[i + 8] & 0x80;
                    if (dir <= 0)
                    {
                        send[8] |= 0x80;
                    }
                    // Zero data length, so the checksum covers bytes 0 to 10 and the reply is 13
                    // bytes.
                    send[9] = 0;
                    send[10] = 0;
                    send[11] = GlobalBaseFun.CheckOut_Sum(send, 0, 11);
                    send[12] = 0x16;
                    // Only the six listed codes get a reply; any other valid frame still counts as
                    // a login without one.
                    if (pRecBuf[i + 8] == 0xA1 || pRecBuf[i + 8] == 0xA2 || pRecBuf[i + 8] == 0xA4 || pRecBuf[i + 8] == 0x21 || pRecBuf[i + 8] == 0x22 || pRecBuf[i + 8] == 0x24)
                    {
                        SendData(send, 13);
                    }
                    bLogined = true;
                    // Codes 0xA2 and 0x22 close this connection and clear the result, though a
                    // later frame in the same buffer can set it again.
                    if (pRecBuf[i + 8] == 0xA2 || pRecBuf[i + 8] == 0x22)
                    {
                        m_pServer.CloseClient(this);
                        bLogined = false;
                    }
                }
            }

            return bLogined;
        }
    }
}

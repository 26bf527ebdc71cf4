/*
 * Runs listening servers for incoming connections and parses their frames on a timer.
 * AddListenPort creates a CSocketServer per port, and StartDefaultPort uses 6565. Each OnTimer
 * call walks every client of every server and reads pending data under a static lock. It then
 * scans the client's receive ring for frames with 105 at offsets 0 and 7 and 23 at the end, and
 * passes each frame to ExplainData. ExplainData acts on one message type only and, through
 * TranDataToCommServer, raises eventTranHandle for frames whose byte 3 is 20.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
namespace NetSocket
{
    /// <summary>
    /// 定义一??????器，可以同??端??端建网络????
    /// 端????端建???件
    /// </summary>
    public class NetPlatServer
    {

        //定义可??的????器
        List<CSocketServer> m_SocketServerList = new List<CSocketServer>();

        /// <summary>
        /// Scratch buffer handed to ReadData for each client; OnTimer uses it only while holding
        /// thisLock.
        /// </summary>
        byte[] _tmpByte = new byte[2048];
        /// <summary>
        /// Static, so it serializes OnTimer reads across every NetPlatServer instance.
        /// </summary>
        static  Object thisLock = new Object();
        #region 端??端建网????相?
        /// <summary>
        /// ??端??端建了?个網?? 触?事件
        /// </summary>
        /// <param name="strID">?建?位的唯一?符 GPRS 是手机号，PC是IP</param>
        /// <param name="pClient">?建的??端</param>
        /// <param name="bAdd">建立</param>
        public delegate void ClientLinkEvent(string strID, CSocketClient pClient,bool bAdd);
        public ClientLinkEvent eventLinkHandle;
        /// <summary>
        /// 主程序中?理接收服?器端口?入的透明?？的?件???器
        /// </summary>
        /// <param name="pClient"></param>
        /// <param name="nRtuID"></param>
        /// <param name="DataBuf"></param>
        /// <param name="nDataLen"></param>
        public delegate void TranRtuCmdEvent(CSocketClient pClient, int nRtuID, byte[] DataBuf, int nDataLen);
        /// <summary>
        /// Raised with the client, the control code from bytes 5–6 passed as nRtuID, the whole
        /// frame and its length.
        /// </summary>
        public TranRtuCmdEvent eventTranHandle;
        #endregion 
        #region 使用???器
        public void StartDefaultPort()
        {
            AddListenPort(6565);
        }

        /// <summary>
        ///启?本地????端??口
        /// </summary>
        public void AddListenPort(int nPort)
        {
            string strStr = "";
            // Each channel gets code 1, the name Listern-<port> and the port as text in
            // IODiscribe; port 6565 gives "Listern-6565" and "6565".
            Common.ENERGYCHANNEL chanItem;
            chanItem = new Common.ENERGYCHANNEL();
            chanItem.ChannelCode = 1;
            strStr = string.Format( "Listern-{0}",nPort);
            chanItem.ChannelName = strStr.ToCharArray();
            strStr = string.Format("{0}",nPort);
            chanItem.IODiscribe = strStr.ToCharArray();
            //初始?端????器?象始?
            CSocketServer tmpSocket = new CSocketServer(chanItem);
            // This class attaches no event handlers to servers added here; their clients are
            // reached only through OnTimer and GetSocketLinkByIPAPort.
            m_SocketServerList.Add(tmpSocket);
        }

        /*
         * ?据IP?端??查找???客端
         * */
        public CSocketClient GetSocketLinkByIPAPort(string strTargetIP, ushort uTargetPort)
        {
            string strDesIP = "";
            ushort uPort = 0;
            // Linear search over every client of every server. The first client whose peer port
            // and then peer IP both match is returned, and null when none does. GetPeerName fills
            // strDesIP and uPort for each client.
            foreach (CSocketServer server in m_SocketServerList)
            {
                for (int i = 0; i < server.ClientCount;i++ )
                {
                    CSocketClient client = server.GetSocketClient(i);
                    client.GetPeerName(ref strDesIP, ref uPort);
                    if (uTargetPort != uPort)
                        continue;
                    if (strDesIP != strTargetIP)
                        continue;
                    return client;
                }
            }
            return null;
        }

        /// <summary>
        /// ="?事"，即每?隔一?定的??主程序程序都??用一次Pause來理需要?前？的事件;
        /// </summary>
        public void OnTimer()
        {
            //遍??所有可??的????器
            foreach (CSocketServer server in m_SocketServerList)
            {
                //遍??端????器中的所有??端??接
                for (int i = 0; i < server.ClientCount; i++)
                {
                    //取??端????端
                    CSocketClient client = server.GetSocketClient(i);

                    // A client is skipped when it is not connected, when m_nSocketID is negative,
                    // when m_bLinked is set (NetSocketServer sets it on link) or when
                    // m_bClientServer is set; its data stays unparsed here.
                    if (false == client.m_Socket.Connected)
                    {
                        continue;
                    }

                    if (client.m_nSocketID < 0)
                    {
                        continue;
                    }

                    if (true == client.m_bLinked||true==client.m_bClientServer) continue;                     //在???系后底走
                    lock (thisLock)
                    {
                        // ReadData gets the scratch buffer, but the parsing below works on the
                        // client's own ring m_pRecBuffer, between m_nDealPtr and m_nRecPtr, and
                        // runs only when this read returned data.
                        int nRead = client.ReadData(ref _tmpByte, 2048);//读取消息
                        if (nRead > 0)//消息????零?
                        {
                            // The parse index is worked on as a local copy and stored back once at
                            // the end, so a frame left incomplete is rescanned from its start on
                            // the next timer.
                            int nPtr = client.m_nDealPtr;
                            int nEnd = client.m_nRecPtr % GlobalCommon._max_receive_length;
                            int cnt = 0;
                            while ((nEnd + GlobalCommon._max_receive_length - nPtr) % GlobalCommon._max_receive_length != 0)
                            {
                                // cnt is the unparsed byte count, taking wraparound into account:
                                // with a ring of L bytes, nPtr = L - 3 and nEnd = 5 give cnt 8.
                                cnt = (nEnd + GlobalCommon._max_receive_length-nPtr) % GlobalCommon._max_receive_length;
                                //如?数据?度?峋??式中最大包需要?度小，直接跳出不解析
                                // Frames run up to 4096 bytes and several may wait; only more than the ring
                                // holds beside one more receive (2048 bytes) may be overwritten, and is skipped.
                                if (cnt > GlobalCommon._max_receive_length - 2048)
                                {
                                    // nPtr + cnt equals nEnd modulo the ring size, so after the
                                    // final modulo m_nDealPtr lands on nEnd and all pending bytes
                                    // are dropped.
                                    nPtr += cnt;
                                    break;
                                }
                                //如果不符?透明?？??????帧起始字符,抛弃??个?据
                                if (105 != client.m_pRecBuffer[nPtr % GlobalCommon._max_receive_length])
                                {
                                    nPtr = (nPtr + 1) % GlobalCommon._max_receive_length;
                                    continue;
                                }
                                //数据?度不足以γ?信息属性
                                else if (cnt < 13)
                                {
                                    // The start marker is tested before the length, so stray bytes
                                    // are discarded even when fewer than 13 remain; a true marker
                                    // with fewer than 13 bytes behind it waits.
                                    break;
                                }
                                else
                                {
                                    //数据?度不足以γ?信息属性
                                    if (105 != client.m_pRecBuffer[(nPtr + 7) % GlobalCommon._max_receive_length])
                                    {
                                        nPtr = (nPtr + 1) % GlobalCommon._max_receive_length;
                                        continue;
                                    }
                                    // Frame layout: 105 at offsets 0 and 7, type at 8, length low
                                    // byte first at 9–10, then the body, with 23 at offset nLength
                                    // + 12, so a frame is nLength + 13 bytes. Example: 0x14 and
                                    // 0x00 at 9–10 give nLength 20, a 33-byte frame whose end
                                    // marker is at offset 32.
                                    int nLength = 0;
                                    byte btMessageType = client.m_pRecBuffer[(nPtr + 8) % GlobalCommon._max_receive_length];
                                    //每位送入的???据?度
                                    nLength = client.m_pRecBuffer[(nPtr + 9) % GlobalCommon._max_receive_length] + 256 * client.m_pRecBuffer[(nPtr + 10) % GlobalCommon._max_receive_length];
                                    // A frame that would not fit the 4096-byte copy buffer is
                                    // treated as a false start and skipped one byte at a time.
                                    if (nLength + 13 > 4096)
                                    {
                                        nPtr = (nPtr + 1) % GlobalCommon._max_receive_length;
                                        continue;
                                    }

                                    //检?????字符共12?字符?未到?尾部,再等?
                                    if (nLength + 13 > cnt)
                                        break;
                                    // A missing end marker marks a false start; moving on by a
                                    // single byte lets a frame that begins inside it still be
                                    // found.
                                    if (23 != client.m_pRecBuffer[(nPtr + nLength + 12) % GlobalCommon._max_receive_length])
                                    {
                                        nPtr = (nPtr + 1) % GlobalCommon._max_receive_length;
                                        continue;
                                    }
 
                                    //检?每帧信息的?包信息
                                    byte[] DataBuffer = new byte[4096];
                                    // Copies exactly the frame, unwrapped, so ExplainData can
                                    // index it from 0; the rest of the 4096 bytes stay zero.
                                    for (int i2 = 0; i2 < Math.Min(4096, nLength + 13); i2++)
                                    {
                                        DataBuffer[i2] = client.m_pRecBuffer[(nPtr + i2) % GlobalCommon._max_receive_length];
                                    }
                                    ExplainData(client, DataBuffer, nLength + 13);
                                    nPtr = (nPtr + nLength + 13) % GlobalCommon._max_receive_length;
                                }
                            }
                            client.m_nDealPtr = nPtr % GlobalCommon._max_receive_length;
                        }
                    }
                }
                    
            }

        }
        /// <summary>
        /// 解析满足?式的?据
        /// </summary>
        /// <param name="pData">?据</param>
        /// <param name="nLen">?据?度</param>
        public void ExplainData(CSocketClient pSocketClient, byte[] pData, int nLen)
        {
            // The type byte is at offset 8 of the frame. Polling answers and server info are
            // accepted and ignored, and all other types are dropped.
            byte btMessageType=pData[8];
            switch (btMessageType)
            {
                case (byte)ePlatFormFrameType.MES_PLATFORM_ANSWER_POLLING:
                    {
                        break;
                    }
                case (byte)ePlatFormFrameType.MES_PLATFORM_SERVERINFOR:
                    {
                        break;
                    }
                //数据信息
                case (byte)ePlatFormFrameType.MES_PLATFORM_ANSWER_POPUP_DATA:
                    {
                        // Reads offsets 9–10, low byte first, the same two bytes OnTimer took as
                        // the frame length; a value of 5 ends handling here.
                        int nRtuID = pData[9] + pData[10] * 256;
                        if (nRtuID == 0x05)
                        {
                            return;
                        }
                        TranDataToCommServer(pSocketClient,pData, nLen);
                        break;
                    }
                default:
                    break;
            }

        }
        #region 数据传播?件
        /// <summary>
        ///T平台?put?据download??端??
        /// </summary>
        private void TranDataToCommServer(CSocketClient pSocketClient, byte[] pData, int nLength)
        {
            int nContrlType=pData[11];
            int nDataFlag = pData[12];
            int nMessageType = pData[3];
            // Byte 3 picks the action, and only 20 forwards the frame. The control code is byte 5
            // plus byte 6 times 256, so 0x34 and 0x12 give 0x1234.
            int ndwControlCode = pData[5] + pData[6] * 256;
            switch (nMessageType)
            {
                case 20:
                    {
                        if (eventTranHandle != null)
                        {
                            eventTranHandle(pSocketClient, ndwControlCode, pData, nLength);
                        }
                        break;
                    }
               
            }
        }
        #endregion //end静态定义
        #endregion
        #region  对象？建与?构等

        #region 当前?降???存在的?例
        
        public void Init()
        {
            // Init only opens the default port; until it or AddListenPort is called, OnTimer has
            // no servers to poll.
            StartDefaultPort();
        }
        public void Close()
        {
        }
        public void Pause()
        {
        }
        #endregion
        #endregion
    }
}//end of namespace

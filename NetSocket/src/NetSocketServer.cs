/*
 * Groups one or more CSocketServer listeners behind a single set of events. The constructor and
 * AddListenPort each create a server for a channel and subscribe its explain and heart events,
 * which are passed straight on through socketRunEvent and socketHeartEvent. Add hooks each
 * server's link event into LinkGPRSTcpClientToDevice, which flags the client and keeps an
 * ID-to-client map before raising eventLinkHandle. OnTimer forwards to each server's OnTimer in
 * the order the servers were added.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using Common;

namespace NetSocket
{
    /// <summary>
    /// CSocketServerService？÷?÷??端??务器市实现,
    /// ?为每?个网络???提?個?端连接的管理
    /// </summary>

    public class NetSocketServer
    {
        //和??端?络连接状?的改变事件
        public delegate void ClientLinkEvent(string strID, CSocketClient pClient,bool bAdd);
        public ClientLinkEvent            eventLinkHandle;
        public   CSocketServer.SocketExplainDelegate socketRunEvent;       //运行信息通知事件
        public CSocketServer.SocketHeartDataDelegate socketHeartEvent;    //心跳信息转发事件
        /// <summary>
        /// 当前每?个?端连接的管理
        /// </summary>
        List<CSocketServer> m_SocketServerList = new List<CSocketServer>();
        /// <summary>
        /// Maps a link ID to the client most recently reported under it; the entry is removed when
        /// that ID is reported as unlinked.
        /// </summary>
        System.Collections.Generic.Dictionary<string, CSocketClient> m_GPRSMapDictionary = new Dictionary<string, CSocketClient>();
        /// <summary>
        /// Holds the channel of the most recently created server: AddListenPort replaces the one
        /// set by the constructor.
        /// </summary>
        public Common.ENERGYCHANNEL Attr;
        public NetSocketServer(Common. ENERGYCHANNEL chanItem)
        {
            Attr = chanItem;
            
            //初始?端????器?象始?
            CSocketServer tmpSocket = new CSocketServer(chanItem);
            tmpSocket.eventExplainHandle +=new CSocketServer.SocketExplainDelegate(SocketRunExplain);
            tmpSocket.eventHeartHandle   += new CSocketServer.SocketHeartDataDelegate(TranHeartData);
            Add(tmpSocket);
        }

        /// <summary>
        ///启?本地????端??口
        /// </summary>
        public void AddListenPort(int nPort)
        {
            string strStr="";
            Common.ENERGYCHANNEL chanItem ;
            chanItem = new Common.ENERGYCHANNEL();
            chanItem.ChannelCode = 1;
            strStr = string.Format("Listern-{0}", nPort);
            chanItem.ChannelName = strStr.ToCharArray();
            strStr = string.Format("{0}", nPort);
            chanItem.IODiscribe = strStr.ToCharArray();
            Attr = chanItem;
            //初始?端????器?象始?
            CSocketServer tmpSocket = new CSocketServer(chanItem);
            tmpSocket.eventExplainHandle += new CSocketServer.SocketExplainDelegate(SocketRunExplain);
            tmpSocket.eventHeartHandle += new CSocketServer.SocketHeartDataDelegate(TranHeartData);
            Add(tmpSocket);
        }

        public void TranHeartData(byte []DataBuffer, int nDataLen, Common.TRANTYPE tranType)
        {
            if (socketHeartEvent != null)
                socketHeartEvent(DataBuffer, nDataLen, tranType);
        }

        public void SocketRunExplain(string  strExplain)
        {
            if (socketRunEvent != null)
                socketRunEvent(strExplain);
        }

        #region 管理各种??端???器


        /// <summary>
        /// ??加一?端????器
        /// </summary>
        /// <param name="socketServer"></param>
        public void Add(CSocketServer socketServer)
        {
            socketServer.eventLinkHandle += new NetPlatServer.ClientLinkEvent(LinkGPRSTcpClientToDevice);
            m_SocketServerList.Add(socketServer);
        }

        #endregion
        #region 处理??用???件传播

        /// <summary>
        /// 将一??端??接通?？??端????器,中最后?建的??接??送到GPRS所在的??端????器中
        /// </summary>
        /// <param name="strID">??接?位的?符（GPRS分配的???）</param>
        /// <param name="pClient">?建的??接?象</param>
        /// <param name="bAdd">true?建??接 Flase 断??接</param>
        public void LinkGPRSTcpClientToDevice(string strID,CSocketClient pClient,bool bAdd)
        {
            // A null client is ignored entirely: no flag is set, the map is unchanged and no event
            // is raised.
            if (pClient == null)
                return;
            if (bAdd)
            {
                // NetPlatServer.OnTimer checks m_bLinked and leaves a linked client's data
                // unparsed.
                pClient.m_bLinked = true;
            }
            else
                pClient.m_bLinked = false;
            // A repeated ID overwrites the stored client. An unlink removes the entry by ID even
            // when it holds a different client. An unlink for an unknown ID leaves the map
            // unchanged but still raises eventLinkHandle.
            if (m_GPRSMapDictionary.ContainsKey(strID))
            {
                if (bAdd)
                {
                    m_GPRSMapDictionary[strID] = pClient;
                }
                else
                    m_GPRSMapDictionary.Remove(strID);
            }
            else if (bAdd)
                m_GPRSMapDictionary.Add(strID, pClient);
            if (eventLinkHandle != null)
                eventLinkHandle(strID, pClient, bAdd);
        }
        #endregion
         /// <summary>
        ///="?事"，即每?隔一?定的??主程序程序都??用一次Pause来处理需要?前？执行的事件;
        ///</summary>
        public void OnTimer()
        {
            //遍??其???存的??端????器
            foreach(CSocketServer ser in m_SocketServerList)
            {
                ser.OnTimer();
            }
        }
        /// <summary>
        /// 端????器始?化
        /// </summary>
        public void Init()
        {
        }
        public void Close()
        {
        }
        public void Pause()
        {
        }
    }




}

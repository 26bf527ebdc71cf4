/*
 * Listens on a TCP port given by the channel's description text and keeps each accepted connection
 * as a CSocketClient in a list. A background thread loops on BeginAccept and waits on allDone
 * until the accept callback signals it; that callback starts the first read and adds the client.
 * ReadCallBack copies each chunk into the client's circular buffer, runs the client's login check
 * and starts the next read. MaintainLink, called from OnTimer, removes connections that are closed
 * or marked failed, drops idle ones in client-server mode and raises eventLinkHandle for logged-in
 * clients. thisLock guards the list in the accept callback, RemoveClient and MaintainLink.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Net.Sockets;
using System.Net;
using Common;
namespace NetSocket
{
    /// <summary>
    /// 1.所有的连接将放置到列表中
    /// </summary>
    public class CSocketServer
    {
        /// <summary>
        /// 新连接出现的处理代理
        /// </summary>
        /// <param name="strExplain">用于显示的连接信息</param>
        public delegate void SocketExplainDelegate(string strExplain);
        /// <summary>
        /// 读取心跳数据的代理
        /// </summary>
        /// <param name="DataBuffer">数据缓冲区</param>
        /// <param name="nDataLen">数据长度</param>
        /// <param name="tranType">数据的类型：接收/发送</param>
        public delegate void SocketHeartDataDelegate(byte[] DataBuffer, int nDataLen, TRANTYPE tranType);

        /// <summary>
        /// Channel description text, parsed as a 16-bit port both in the constructor and again on
        /// the listen thread.
        /// </summary>
        public string m_csName;
        public ENERGYCHANNEL Attr;         //客户端参数

        private Thread m_ListenSocketThread;

        private Socket listener;

        /// <summary>
        /// MaintainLink raises this with the terminal address, the client and true for a logged-in
        /// client not marked linked.
        /// </summary>
        public NetPlatServer.ClientLinkEvent eventLinkHandle;
        /// <summary>
        /// 心跳数据事件
        /// </summary>
        public SocketHeartDataDelegate eventHeartHandle;

        /// <summary>
        /// 显示服务端处理信息的事件
        /// </summary>
        public SocketExplainDelegate eventExplainHandle;


        /// <summary>
        /// 当前连接数
        /// </summary>
        public int ClientCount
        {
            get { return m_connectionList.Count; }
        }
        ///当前连接信息
        private string m_strShow = "";

        /// <summary>
        /// Filled by the accept callback; entries leave only in MaintainLink, so clients closed by
        /// RemoveClient or CloseClient stay listed until a later pass removes them.
        /// </summary>
        private List<CSocketClient> m_connectionList = new List<CSocketClient>();

        public bool m_bListenSucceed = false;
        public bool listenerRun = true;

        /// <summary>
        /// True when the channel's Communication equals CC_WIRE_SERVER; this turns on idle dropping
        /// in MaintainLink and turns off the login announcement there.
        /// </summary>
        public bool m_bClientServer = false;

        /// <summary>
        /// Static, so one lock is shared by every server instance.
        /// </summary>
        private static Object thisLock = new Object();

        /// <summary>
        /// After each BeginAccept the listen thread waits on this until the accept callback sets
        /// it, so at most one accept is pending at a time.
        /// </summary>
        private ManualResetEvent allDone = new ManualResetEvent(false);

        /// <summary>
        /// The listen thread starts only for a non-empty description; Convert.ToUInt16 throws here,
        /// before any thread starts, if the text is not a number from 0 to 65535.
        /// </summary>
        public CSocketServer(ENERGYCHANNEL ChanItem)
        {
            m_connectionList.Clear();
            Attr = ChanItem;
            m_csName = new string(Attr.IODiscribe);
            m_bClientServer = false;
            m_bListenSucceed = false;

            if (Attr.Communication == (int)CommunicationClent.CC_WIRE_SERVER)
            {
                m_bClientServer = true;
            }

            if (m_csName.Length > 0)
            {
                UInt16 port = Convert.ToUInt16(m_csName);
                m_ListenSocketThread = new Thread(new ThreadStart(AcceptConnection));

                m_ListenSocketThread.Start();
                return;
            }

            return;
        }
        /// <summary>
        /// Each accepted client subscribes this method, so its heartbeat frames reach
        /// eventHeartHandle.
        /// </summary>
        public void TranHeartData(byte[] DataBuffer, int nDataLen, TRANTYPE tranType)
        {
            if (this.eventHeartHandle != null)
                eventHeartHandle(DataBuffer, nDataLen, tranType);
        }

        /// <summary>
        /// 关键按时器工作
        /// 可以将计数移到这里来，通过密集的循环来检查是否超时
        /// </summary>
        public void OnTimer()
        {
            // Each call counts one idle pass in MaintainLink for every client whose use counter
            // did not change.
            this.MaintainLink();
        }

        private void AcceptConnection()
        {
            string strError = "";
            try
            {
                UInt16 localPort = Convert.ToUInt16(m_csName);
                IPEndPoint ip = new IPEndPoint(IPAddress.Any, localPort);
                listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                listener.Bind(ip);
                // Up to 4096 pending connections are requested as the backlog.
                listener.Listen(4096); //Backlog

                strError = "正在监听...";

                while (listenerRun)
                {
                    try
                    {
                        // Reset before BeginAccept so that WaitOne blocks until this particular
                        // accept completes.
                        allDone.Reset();
                        listener.BeginAccept(new AsyncCallback(AcceptTcpClientCallBack), listener);
                        allDone.WaitOne();
                    }
                    catch (Exception)
                    {
                        // An exception from BeginAccept, for example after StopListen closes the
                        // listener, ends the accept loop.
                        break;
                    }
                }

            }
            catch (System.Security.SecurityException)
            {
                strError = "防火墙安全错误！";
            }
            catch (System.Exception e)
            {
                strError = "已停止监听！" + e.Message;
            }
        }

        private void AcceptTcpClientCallBack(IAsyncResult iar)
        {
            try
            {
                // Signalled before EndAccept so the listen thread starts the next accept even when
                // this one fails.
                allDone.Set();                //传递信号机制
                Socket listener = (Socket)iar.AsyncState;
                Socket handler = listener.EndAccept(iar);
                string PeerName = "";
                ushort PeerPort = 0;
                //接受一个连接后，将该连接加入集合中，，并且开始监听

                CSocketClient client = new CSocketClient(this, handler);

                // The first read is started before the client is added to the list.
                handler.BeginReceive(client.buffer, 0, client.BufferSize, 0, new AsyncCallback(this.ReadCallBack), client);

                client.GetPeerName(ref PeerName, ref PeerPort);

                m_strShow = string.Format("接收新socket连接-{0}:{1}", PeerName, PeerPort);

                client.dataHeartHandle += new CSocketClient.HeartDataDelegate(TranHeartData);

                // Added under thisLock because MaintainLink and RemoveClient change the list from
                // other threads.
                lock (thisLock)
                    m_connectionList.Add(client);


                if (this.eventExplainHandle != null)
                    eventExplainHandle(m_strShow);
            }
            catch (System.Exception)
            {

            }
            finally
            {


            }
        }

        private void ReadCallBack(IAsyncResult iar)
        {
            try
            {
                CSocketClient client = (CSocketClient)iar.AsyncState;
                Socket sokclient = client.m_Socket;
                int bytesReceived = sokclient.EndReceive(iar);

                if (bytesReceived > 0)
                {
                    //接收数据写入客户端对象中的缓冲区，以便检查头
                    for (int i = 0; i < bytesReceived && client.m_pRecBuffer != null; i++)
                    {
                        // Each byte goes in at m_nRecPtr, which wraps at the buffer length;
                        // m_nDealPtr is not checked.
                        client.m_pRecBuffer[client.m_nRecPtr] = client.buffer[i];
                        client.m_nRecPtr = (client.m_nRecPtr + 1) % GlobalCommon._max_receive_length;
                    }
                    // The login check receives only this chunk from client.buffer, not the
                    // circular buffer.
                    if (!client.m_bClientServer)
                        client.CheckLoginFrame(client.buffer, bytesReceived);
                }
                else
                {
                    // The peer closed its side: no read is armed again, and MaintainLink drops the link.
                    client.m_nSocketID = -1;
                    return;
                }

                // Starting the next read only after processing keeps one read pending per client;
                // any exception ends that client's read loop silently.
                sokclient.BeginReceive(client.buffer, 0, client.BufferSize, 0, new AsyncCallback(this.ReadCallBack), client);
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// 关闭服务
        /// </summary>
        public void StopListen()
        {
            // Clearing this lets the accept loop stop, and closing the listener completes a
            // pending BeginAccept so the loop can check the flag.
            listenerRun = false;
            if (listener.IsBound)
            {
            }
            try
            {
                // Shutdown on a listening socket can throw; the error is ignored so Close still
                // runs.
                listener.Shutdown(SocketShutdown.Both);
            }
            catch
            {

            }
            try
            {
                listener.Close();
            }
            catch
            {

            }
        }
        public void CloseAllClient()
        {
            // Closes every socket but leaves the clients in the list; MaintainLink removes them
            // once they report disconnected.
            foreach (CSocketClient pSocketClient in m_connectionList)
            {
                if (pSocketClient == null) continue;
                pSocketClient.CloseSock();
            }
        }
        public void RemoveClient(string sRemoteTerminalAddr, CSocketClient pExcept)
        {
            lock (thisLock)
            {
                // Walks the list backwards and closes, without removing, each other client
                // registered under the same terminal address.
                for (int i = m_connectionList.Count - 1; i >= 0; i--)
                {
                    CSocketClient pSocketClient = m_connectionList[i];

                    if (pSocketClient.m_sRemoteTerminalAddr == sRemoteTerminalAddr)
                    {
                        if (pSocketClient != pExcept)
                        {
                            CloseClient(pSocketClient);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// 关闭指定的客户端连接
        /// </summary>
        /// <param name="pSocket">指定的客户端</param>
        public void CloseClient(CSocketClient pSocket)
        {
            if (pSocket == null) return;
            // Shuts down and closes only; the client stays listed until MaintainLink sees it
            // disconnected.
            pSocket.m_Socket.Shutdown(SocketShutdown.Both);
            pSocket.m_Socket.Close();
        }

        /// <summary>
        /// 返回指定的客户端
        /// </summary>
        /// <param name="nIndex">连接的顺序编号</param>
        /// <returns>客户端对象</returns>
        public CSocketClient GetSocketClient(int nIndex)
        {
            // Out-of-range indices return null, and indices shift whenever MaintainLink removes an
            // entry.
            if ((nIndex >= 0) && (nIndex < m_connectionList.Count))
                return (m_connectionList[nIndex]);
            else
                return null;
        }

        /// <summary>
        /// 检查连接是否存在，如不存在，则去掉该连接
        /// </summary>
        public void MaintainLink()
        {
            //客户端一方主动连接，调用在服务端或监听服务端一侧
            lock (thisLock)
            {
                int i = 0;
                string tempPeerName = "";
                ushort PeerPort = 0;
                // Going from the end means RemoveAt(i) does not shift entries still to be visited.
                for (i = m_connectionList.Count - 1; i >= 0; i--)
                {
                    CSocketClient tempSocketClient = m_connectionList[i];
                    tempSocketClient.GetPeerName(ref tempPeerName, ref PeerPort);

                    //判断TCP连接是否还存在

                    if (tempSocketClient.m_Socket.Connected == false)
                    {
                        // A socket that reports not connected is announced, removed, shut down and
                        // closed.
                        m_strShow = string.Format("断开socket连接-{0}:{1}", tempPeerName, PeerPort);
                        if (this.eventExplainHandle != null)
                            eventExplainHandle(m_strShow);

                        m_connectionList.RemoveAt(i);

                        try
                        {
                            tempSocketClient.m_Socket.Shutdown(SocketShutdown.Both);
                        }
                        catch (Exception)
                        { }
                        tempSocketClient.m_Socket.Close();
                        tempSocketClient.m_bLinked = false;
                    }
                    else if (tempSocketClient.m_nSocketID < 0)
                    {
                        // Covers a failed send or a zero-byte read, both of which set m_nSocketID
                        // to -1.
                        m_strShow = string.Format("断开socket连接-{0}:{1}", tempPeerName, PeerPort);
                        if (this.eventExplainHandle != null)
                            eventExplainHandle(m_strShow);
                        m_connectionList.RemoveAt(i);

                        try
                        {
                            tempSocketClient.m_Socket.Shutdown(SocketShutdown.Both);
                        }
                        catch
                        { }
                        tempSocketClient.m_Socket.Close();
                        tempSocketClient.m_bLinked = false;
                    }
                    else
                    {
                        //检验工况,10天没有收发，就断开
                        if (tempSocketClient.m_nCurUse == tempSocketClient.m_nOldUse)
                            tempSocketClient.m_nNumber++;
                        else
                        {
                            // Any change in m_nCurUse restarts the idle count from 0.
                            tempSocketClient.m_nOldUse = tempSocketClient.m_nCurUse;
                            tempSocketClient.m_nNumber = 0;
                        }
                        // Idle dropping applies only when this server's m_bClientServer is set and
                        // the count passes 864000 passes with no change; continue skips the login
                        // check for the removed client.
                        if ((m_bClientServer) && (tempSocketClient.m_nNumber > 864000))
                        {
                            m_strShow = string.Format("断开socket连接-{0}:{1}", tempPeerName, PeerPort);
                            if (this.eventExplainHandle != null)
                                eventExplainHandle(m_strShow);
                            m_connectionList.RemoveAt(i);

                            try
                            {
                                tempSocketClient.m_Socket.Shutdown(SocketShutdown.Both);
                            }
                            catch
                            { }
                            tempSocketClient.m_Socket.Close();
                            tempSocketClient.m_bLinked = false;
                            continue;
                        }
                        if (!m_bClientServer && tempSocketClient != null)
                        {
                            // m_bLinked is not set here, so the link event is raised again on
                            // every pass while these conditions hold.
                            if (tempSocketClient.m_bLogin && !tempSocketClient.m_bLinked &&
                                (tempSocketClient.m_sRemoteTerminalAddr.Length > 0))
                            {
                                m_strShow = string.Format("验证通过!socket连接{0}:{1}--地址:{2}", tempPeerName, PeerPort, tempSocketClient.m_sRemoteTerminalAddr);
                                if (this.eventExplainHandle != null)
                                    eventExplainHandle(m_strShow);
                                if (eventLinkHandle != null)
                                    eventLinkHandle(tempSocketClient.m_sRemoteTerminalAddr, tempSocketClient, true);
                            }
                        }
                    }

                }
            }
        }
    }
}

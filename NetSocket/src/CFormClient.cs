/*
 * Wraps a TcpClient for one outgoing connection. Connect starts an asynchronous connect and waits
 * on allDone until RequestCallBack has opened the stream and posted the first read. Each completed
 * read runs ReadCallBack, which raises eventDataReceived with the bytes and eventDataStrRec with
 * their ASCII text. It then posts the next read into a new buffer, until the peer closes, an error
 * occurs, the socket is no longer connected or Exit is called. Send writes to the same stream
 * under a lock shared with the connect callback.
 */
using System;
using System.IO;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Threading;

namespace NetSocket
{
    //internal state of class
    class DataRead
    {
        /// <summary>
        /// Per-read state: the stream the read is ended on and a buffer sized to the socket's
        /// receive buffer.
        /// </summary>
        public NetworkStream ns;
        public byte[]        msg;
        public DataRead(NetworkStream ns,int buffersize)
        {
            this.ns=ns;
            msg=new byte[buffersize];
        }
    }

    public class CFormClient
    {
        /// <summary>
        /// Static, so it is shared by every CFormClient instance: writes from any instance and each
        /// connect callback run one at a time.
        /// </summary>
        static Object thisLock=new Object(); 
        

        /// <summary>
        /// Set by Exit; ReadCallBack stops posting new reads once it is true.
        /// </summary>
        bool isExit = false;
        NetworkStream ns = null;
        TcpClient m_socketClient;
        /// <summary>
        /// Reset before each connect and set in RequestCallBack's finally block, so Connect's wait
        /// ends on success and on failure alike. Exit disposes it and sets it to null.
        /// </summary>
        ManualResetEvent allDone = new ManualResetEvent(false);
        int m_Port = 0;
        string m_strIP = "127.0.0.1";

        public int SvrPort
        {
            get { return m_Port; }
        }
        public string SvrIP
        {
            get { return m_strIP; }
        }
        public void Connect(String strIP, int nPort)
        {
            try
            {
                // Any exception thrown in this block is swallowed, so callers can tell a failed
                // connect only through bLinkFlag.
                m_socketClient = new TcpClient(System.Net.Sockets.AddressFamily.InterNetwork);
                IPAddress[] addresslist = Dns.GetHostAddresses(Dns.GetHostName());
                AsyncCallback myCallBack = new AsyncCallback(RequestCallBack); //????一?步???用?功能的AsyncCallback??配
                allDone.Reset();
                m_Port = nPort; m_strIP = strIP;
                m_socketClient.BeginConnect(strIP, nPort, myCallBack, m_socketClient);    //???一?步??用,要求?用
                // Blocks the calling thread until RequestCallBack has run.
                allDone.WaitOne();
            }
            catch (Exception)
            {
            }
        }

        public bool bLinkFlag
        {
            get
            {
                if (m_socketClient != null)
                    return m_socketClient.Connected;
                return false;
            }
        }

        public void SendData(byte[] DataBuf, int nLen)
        {
            // Copies the first nLen bytes so exactly nLen are written; an nLen larger than DataBuf
            // throws IndexOutOfRangeException.
            byte[] sendBuffer = new byte[nLen];
            for (int i = 0; i < nLen; i++)
            {
                sendBuffer[i] = DataBuf[i];
            }

            Send(sendBuffer);
        }
        #region trans socket Event
        public delegate void SocketBufferRec(byte[] DataBuf, int nDataLen);
        public SocketBufferRec eventDataReceived;
        public delegate void SocketBufRecString(int nPort, String szBackData);
        public SocketBufRecString eventDataStrRec;
        #endregion
        public void Send(byte[] bytesdata)
        {
            // Nothing is written when the socket is not connected, and socket or I/O errors during
            // the write are dropped, so a send can be lost without notice.
            if (m_socketClient.Connected)
            {
                try
                {
                    lock (thisLock)
                    {
                        if (ns != null)
                            ns.Write(bytesdata, 0, bytesdata.Length);
                    }
                }
                catch (SocketException)
                {

                }
                catch (IOException)
                {

                }
            }
        }
        public void Send(String szData)
        {
            char[] StrByte = szData.ToCharArray();
            byte[] SendBuffer = new byte[szData.Length];
            for (int i = 0; i < szData.Length; i++)
            {
                // Each char becomes one byte; Convert.ToByte throws OverflowException for any char
                // above 255.
                SendBuffer[i] = Convert.ToByte(StrByte[i]);
            }
            Send(SendBuffer);
        }

        //回调写数据
        private void SendCallBack(IAsyncResult iar)
        {
            try
            {
                ns.EndWrite(iar);
            }
            catch (SocketException)
            {
            }
        }
        private void RequestCallBack(IAsyncResult iar)
        {
            DataRead new_state;
            try
            {
                lock (thisLock)
                {
                    // The client comes back through AsyncState, the object passed to BeginConnect.
                    // If the connect failed, EndConnect throws SocketException, so the stream
                    // setup and the first read are skipped.
                    m_socketClient = (TcpClient)iar.AsyncState;
                    m_socketClient.EndConnect(iar);
                    ns = m_socketClient.GetStream();
                    new_state = new DataRead(ns, m_socketClient.ReceiveBufferSize);
                    // Starts the read chain; every later read is posted from ReadCallBack.
                    ns.BeginRead(new_state.msg, 0, new_state.msg.Length, new AsyncCallback(ReadCallBack), new_state);
                }
            }
            catch (SocketException)
            {

            }
            finally
            {
                // Connect returns only once the stream is set, so a send right after it goes out.
                allDone.Set();
            }
        }

        //关闭客户端
        public void Close()
        {
            if (m_socketClient != null)
            {
                m_socketClient.Close();
            }
            if (allDone != null)
                allDone.Reset();
        }
        public void Exit()
        {
            // isExit is set first so a read that completes during shutdown does not post another
            // read.
            isExit = true;
            if (m_socketClient != null)
            {
                m_socketClient.Close();
                m_socketClient = null;
            }
            allDone.Close();
            allDone = null;
        }
        //接收数据并处理
        private void ReadCallBack(IAsyncResult iar)
        {
            //当前数据消息
            DataRead new_state;
            // A SocketException, IOException or ObjectDisposedException, for example from a read
            // that ends after Close, ends the read chain without notice.
            new_state = (DataRead)iar.AsyncState;
            if (new_state.ns == null) return;
            int bytesRead;
            string sz;
            try
            {
                //异步读取，获取数据长度
                 bytesRead = new_state.ns.EndRead(iar);
                if (bytesRead > 0)
                {
                    //读取数据成功，准备进行转码处理
                    sz = System.Text.Encoding.ASCII.GetString(new_state.msg,
                                                           0, bytesRead);
                    // Each read has its own DataRead buffer, so subscribers may keep the array;
                    // only its first bytesRead bytes are valid.
                    if (eventDataReceived != null)
                    {
                        eventDataReceived(new_state.msg,bytesRead);
                    }
                    if (eventDataStrRec != null)
                    {
                        eventDataStrRec(m_Port, sz);
                    }
 
                }
                // Zero bytes means the peer closed its side; the client is closed and no further
                // read is posted.
                if (bytesRead == 0)
                {
                    //接收的消息长度为0，关闭连接
                    m_socketClient.Close();
                    return;
                }

                //还连接着，继续异步监听
                if (m_socketClient.Connected)
                {
                    if (!isExit)
                    {
                         new_state = new DataRead (ns,m_socketClient.Client.ReceiveBufferSize);
                        //递归监听
                        ns.BeginRead(new_state.msg, 0, new_state.msg.Length, new AsyncCallback(ReadCallBack), new_state);
                 }
                }
            }
            catch (SocketException)
            {
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
                //连接已关闭
            }

            return;
        }
    }
}

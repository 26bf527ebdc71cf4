/*
 * Connects out to a server over TCP and pulls framed messages out of the byte stream.
 * CFormClient's receive event calls OnReceived, which appends each read to a 5120-byte ring under
 * a lock on m_RecData. DataProc takes the same lock, scans from m_DealPointer for frames that pass
 * the marker, repeated-length, end-marker and checksum tests, and hands each message body to
 * eventDataReceivedHandle. DataProc runs once on a background thread at construction and again on
 * each OnTimer call. Set IP and Port before Connect; Close stops parsing and releases the socket
 * client.
 */
using System;
using System.Linq;
using System.Threading;
using Common;
namespace NetSocket
{
	/// <summary>
	/// CClientServer 客户端主动连接服务器处理服务器的命令
	/// </summary>
	public class CClientServer
	{
		/// <summary>
		/// 初始化服务端长户端
		/// </summary>
        private const int _max_receive_length_ex = 5120;
        /// <summary>
        /// Ring storage: m_ReceivePtr is the next write slot and m_DealPointer the first unparsed
        /// byte, both kept in 0..5119. One slot always stays empty, so equal indices mean no data.
        /// The array is also the lock object that OnReceived and DataProc share.
        /// </summary>
        private byte[] m_RecData = new byte[_max_receive_length_ex];
        CFormClient m_ClientSocket;
		private Thread m_OnTimerthread;
		private int m_ReceivePtr=0;
        private int m_DealPointer = 0;//对应的待解析标识
        /// <summary>
        /// Set by Close; DataProc checks it on every loop turn and stops scanning.
        /// </summary>
        private bool bQuitFlag = false;
        /// <summary>
        /// These two hold the type byte and ID of a frame only while eventDataReceivedHandle runs
        /// for it, and are reset to -1 afterwards.
        /// </summary>
        private int m_FromType = 0;//源类型
        private int m_FromID = 0;//源ID
        string _strIP = "127.0.0.1";
        public string IP { get { return _strIP; } set { _strIP = value; } }
        int _nPort = 6565;
        public int Port { get { return _nPort; } set { _nPort = value; } }
        
        ///数据接收事件代理与定义
        public delegate void dataReceivedelegate( byte[] dataBuf, int nDataLen);
        public dataReceivedelegate eventDataReceivedHandle;

        public CClientServer()
		{
			m_ClientSocket=new CFormClient();
			m_ReceivePtr=0;
            m_DealPointer = 0;
            m_ClientSocket.eventDataReceived += new CFormClient.SocketBufferRec(OnReceived);
            // The thread makes a single DataProc pass over whatever is already buffered and then
            // ends; later passes come from OnTimer.
            m_OnTimerthread = new Thread(new ThreadStart(DataProc));
            m_OnTimerthread.IsBackground = true;
            m_OnTimerthread.Start();
		}
		public void Init()
		{

			
		}
		public void Connect()
		{
			if(m_ClientSocket!=null)
			{
				// Drops any existing connection first; CFormClient.Connect then blocks until the
				// attempt succeeds or fails.
				m_ClientSocket.Close();
				m_ClientSocket.Connect(_strIP,_nPort);	
			}
		}
		public void Close()
		{
            // Exit keeps the read chain from posting another read; the flag then lets a DataProc
            // pass running on another thread leave its loop.
            m_ClientSocket.Exit();
			bQuitFlag = true;
			if(m_OnTimerthread.IsAlive)
				m_OnTimerthread.Abort();
		}
		public void OnTimer()
		{
            DataProc();
		}

		private void DataReceived(byte[] dataBuf,int nDataLen)
		{
			if(eventDataReceivedHandle!=null)
			{
				eventDataReceivedHandle(dataBuf,nDataLen);
			}	
		
		}

		public void OnReceived(byte[] DataBuf,int nDataLen )
		{
            lock (m_RecData)
			{
            // A read that does not fit the free ring space is dropped, so no unparsed byte is overwritten.
            if (nDataLen > (m_DealPointer + _max_receive_length_ex - m_ReceivePtr - 1) % _max_receive_length_ex)
                return;
            // Bytes are copied one at a time so a read that runs past the end of the array wraps
            // to index 0. For example, with m_ReceivePtr at 5118 and 4 bytes, they land at 5118,
            // 5119, 0 and 1, and the pointer becomes 2.
            int nPtr = m_ReceivePtr;
			for(int i=0;i<nDataLen;i++)
			{
                m_RecData[nPtr] = DataBuf[i];
                nPtr = (nPtr + 1) % _max_receive_length_ex;
			}
            m_ReceivePtr = (m_ReceivePtr + nDataLen) % _max_receive_length_ex;
			}
		}
        #region 解析采集器透明??之?，数据帧传递接口
        /// <summary>
        /// ?端??端建客?? ??从平台下?的?据,根据?用情况，买断得行?据解析，采用?件？理模式
        /// </summary>
        public void DataProc()
        {
            lock (m_RecData)
            {
            int nDealCnt = 0;
            int nDealAdd = m_ReceivePtr;
            // Frame layout: 105 at offsets 0 and 5, the length low byte first at 1–2 and repeated
            // at 3–4, type at 6, ID bytes at 7–10, RTU ID low byte first at 13–14, the message
            // from 15, checksum at nLength + 15 and 23 at nLength + 16. A frame is therefore
            // nLength + 17 bytes.
            while ((nDealAdd + _max_receive_length_ex - m_DealPointer) % _max_receive_length_ex != 0)
            {
                if (bQuitFlag) break;
                nDealCnt = (nDealAdd + _max_receive_length_ex - m_DealPointer) % _max_receive_length_ex;
                // Sixteen bytes are needed before the header can be checked; with fewer, the pass
                // ends and waits for more data.
                if (nDealCnt < 16) break;//?据?度不足
                //如果不符?透明??据式????？帧起始字符,抛弃此?据
                if (105 != m_RecData[m_DealPointer%_max_receive_length_ex])
                {
                    // A failed test moves on by one byte only, so a real frame that starts inside
                    // the rejected bytes can still be found.
                    m_DealPointer = (m_DealPointer + 1) % _max_receive_length_ex;
                    continue;
                }

                //数据?度不足以解析信息属性
                if (105 != m_RecData[(m_DealPointer + 5) % _max_receive_length_ex])
                {
                    m_DealPointer = (m_DealPointer + 1) % _max_receive_length_ex;
                    continue;
                }
                // Example: 0x0A at offset 1 and 0x00 at offset 2 give nLength 10, a 27-byte frame
                // with its end marker at offset 26.
                int nLength = m_RecData[(m_DealPointer+2)%_max_receive_length_ex]* 256 + m_RecData[(m_DealPointer+1)%_max_receive_length_ex];//每帧的数据长度
               //检测长度正确性
                if (nLength != m_RecData[(m_DealPointer + 4) % _max_receive_length_ex] * 256 + m_RecData[(m_DealPointer + 3) % _max_receive_length_ex])
                {
                    m_DealPointer = (m_DealPointer + 1) % _max_receive_length_ex;
                    continue;
                }
                // A valid header whose frame has not fully arrived ends the pass without dropping
                // any bytes.
                if (nLength + 17 > nDealCnt) break;//??得到??据?度?

                if (23 !=m_RecData[(m_DealPointer+ nLength + 16)%_max_receive_length_ex])
                {
                    m_DealPointer = (m_DealPointer + 1) % _max_receive_length_ex;
                    continue;
                }
                byte[] DataByteBuffer = new byte[GlobalCommon._max_receive_length];
                for (int i = 0; i < Math.Min(GlobalCommon._max_receive_length, nDealCnt); i++)
                {
                    DataByteBuffer[i] = m_RecData[(m_DealPointer + i)%_max_receive_length_ex];
                }

                //检?数据，???位?地?据?度???
                byte btMessageType = DataByteBuffer[6];//信息类型
                // The byte before the end marker must equal GlobalBaseFun.CheckSum over the copied
                // buffer, called with 6 and nLength + 9.
                if (DataByteBuffer[nLength + 5+10] != GlobalBaseFun.CheckSum(DataByteBuffer, 6, nLength + 9))
                {
                    m_DealPointer = (m_DealPointer + 1) % _max_receive_length_ex;
                    continue;//异常?据帧
                }
                // Each of bytes 7 to 10 goes through GetByteFromBCD and is weighted 1, 100, 10000
                // and 1000000, with byte 7 lowest.
                int nID = GlobalBaseFun.GetByteFromBCD(DataByteBuffer[7]) + GlobalBaseFun.GetByteFromBCD( DataByteBuffer[8])*100 +GlobalBaseFun.GetByteFromBCD (DataByteBuffer[9])* 10000
                    + GlobalBaseFun.GetByteFromBCD(DataByteBuffer[10]  )*1000000;
                    
                int nRTUID= DataByteBuffer[14]*256 + DataByteBuffer[13];//RTU的ID
                m_FromID = nID;
                m_FromType = btMessageType;
                byte[] MsgBuf = new byte[nLength ];
                // The message follows the 9 bytes from the type byte at 6 to the RTU ID.
                for (int i = 0; i <nLength; i++)
                {
                    MsgBuf[i] = DataByteBuffer[15 + i];
                }
                DataReceived(MsgBuf, nLength);
                m_FromID = -1;
                m_FromType = -1;
                m_DealPointer = (m_DealPointer + 17 + nLength) % _max_receive_length_ex;
            }
            }
        }
       #endregion

	}
}

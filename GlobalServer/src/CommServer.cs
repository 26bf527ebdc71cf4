/*
 * Holds the process's single client connection to the master station and routes the traffic over
 * it. S() creates the one instance on first use, hooks the socket's receive event and starts a
 * background timer thread. Every 100 ms that thread reconnects through the stored address list if
 * the link is down. While connected, it checks the software tag against the server's key table and
 * blacklist at most hourly. Outgoing requests are built by CMasterFrame. Incoming bytes are parsed
 * into the shared _masterFrame and, for token and SQL function codes, passed to
 * eventMasterReceived subscribers such as CSqlRecordNet. _bSoftCheckFlag makes TryGetToken wait
 * during a check, and checks are held off for 60 seconds after a token request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading;

using NetSocket;
using Common;
using JFBottomDLL;

namespace GlobalServer
{
    public class CCommServer
    {
        /// <summary>
        /// Its bLinkFlag is the connection state that every send and reconnect decision here reads.
        /// </summary>
        private CFormClient _linkClient = new CFormClient();
        /// <summary>
        /// Reused for every incoming frame. The 2048-byte data buffer is the largest frame data
        /// TryToExplainData accepts.
        /// </summary>
        private SMASTERFRAME _masterFrame = new SMASTERFRAME();
        /// <summary>
        /// Set through SetSoftwareTag after the lock has been read, and sent with every token
        /// request.
        /// </summary>
        private Byte[] _softwareTag = new Byte[20];
        /// <summary>
        /// Candidate servers, tried in insertion order by TryToConnect.
        /// </summary>
        private List<SIPAPort> _svrIPAPortList = new List<SIPAPort>();

        private static CCommServer _this = null;
        private bool _exitFlag = false;
        private System.Threading.Thread m_OnTimerthread;
        /// <summary>
        /// The first call creates the instance and runs Init. Every later call returns that same
        /// instance.
        /// </summary>
        public static CCommServer S()
        {
            if (_this == null)
            {
                _this = new CCommServer();
                _this.Init();
            }
            return _this;
        }

        private void Init()
        {
            _linkClient.eventDataReceived += new CFormClient.SocketBufferRec(OnReceive);
            _masterFrame.DataBuf = new Byte[2048];
            _masterFrame.HeadTag = new SMASTERHEAD();
            _masterFrame.HeadTag.CID = new byte[8];

            m_OnTimerthread = new System.Threading.Thread(new System.Threading.ThreadStart(ThreadFuncOnTimer));
            m_OnTimerthread.IsBackground = true;
            m_OnTimerthread.Start();
        }
        /// <summary>
        /// Starting one hour in the past makes the first connect, verify and blacklist check due as
        /// soon as the timer runs.
        /// </summary>
        private DateTime _lastConnectTime = DateTime.Now - new TimeSpan(1, 0, 0);
        private DateTime _lastVerifyTime = DateTime.Now - new TimeSpan(1, 0, 0);
        private DateTime _lastCheckTime = DateTime.Now - new TimeSpan(1, 0, 0);
        private bool _bReportClientFlag = false;
        /// <summary>
        /// True while a verify or blacklist query is in flight. TryGetToken waits on it.
        /// </summary>
        private bool _bSoftCheckFlag = false;
        /// <summary>
        /// Calls OnTimer roughly every 100 ms until _exitFlag is set.
        /// </summary>
        private void ThreadFuncOnTimer()
        {
            while (true)
            {
                if (_exitFlag)
                {
                    break;
                }
                OnTimer();
                Thread.Sleep(100);
            }
            m_OnTimerthread.Abort();
        }
        private void OnTimer()
        {
            DateTime now = DateTime.Now;
            TimeSpan span;
            if (_linkClient.bLinkFlag == false)
            {
                // Reconnect attempts are at least 10 seconds apart, because TryToConnect stamps
                // _lastConnectTime before it tries.
                span = now - _lastConnectTime;
                if (span.TotalSeconds >= 10)
                {
                    TryToConnect();
                }
            }
            else
            {
                // Only seconds 0, 7, …, 56 qualify. Several 100 ms ticks fall in such a second,
                // but once VerifySoftware stamps _lastVerifyTime the hourly test blocks the rest.
                if (now.Second % 7 == 0)
                {
                    span = now - _lastVerifyTime;
                    if (span.TotalHours > 1)
                    {
                        // No check starts within 60 seconds of the last token request.
                        span = DateTime.Now - _lastGetTokenTime;
                        if (span.TotalSeconds >= 60)
                            VerifySoftware();
                    }
                }
                // Blacklist checks use seconds 0, 11, …, 55, so they are mostly offset from the
                // verify seconds.
                if (now.Second % 11 == 0)
                {
                    span = now - _lastCheckTime;
                    if (span.TotalHours > 1)
                    {
                        span = DateTime.Now - _lastGetTokenTime;
                        if (span.TotalSeconds >= 60)
                            CheckKeyBlackList();
                    }
                }
            }
        }
        private IntPtr IntPart;
        [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "GetForegroundWindow")]
        public static extern IntPtr GetForegroundWindow();
        /// <summary>
        /// Queries the blacklist notes for this tag. If exactly one row comes back, its note is
        /// shown over the current foreground window and the process exits. Any exception during the
        /// query or display is swallowed.
        /// </summary>
        private void CheckKeyBlackList()
        {
            IntPart = GetForegroundWindow();
            CWindowWrapper owner = new CWindowWrapper(IntPart);

            string strMsg = "";
            string softTag = S().GetSoftwareTag();
            softTag = softTag.Trim("\0".ToCharArray());
            if (softTag.Length < 1)
                return;
            // The flag and timestamp are set before querying. A slow or failed query therefore
            // still blocks token requests while it runs and waits an hour before retrying.
            _bSoftCheckFlag = true;
            _lastCheckTime = DateTime.Now;
            CSqlRecordNet mRecordset = new CSqlRecordNet();
            // Doubling single quotes keeps a quote in the tag inside the SQL string literal.
            string strSql = string.Format("select Notes from Client_BlackList where SoftwareTag='{0}'", softTag.Replace("'", "''"));
            try
            {
                if (mRecordset.ExcuteSQL(strSql))
                {
                    if (mRecordset.RowCount == 1)
                    {
                        mRecordset.GetRecordCol(0, 0, ref strMsg);
                        MessageBox.Show(owner, strMsg,
                                                CMutilLanugae.S().GetTranslateNameByChinese("提示"),
                                                MessageBoxButtons.OK);
                        Environment.Exit(0);
                    }

                }
            }
            catch (Exception)
            {
            }
            // Reached after both success and a caught exception, so token requests aren't blocked
            // indefinitely.
            _bSoftCheckFlag = false;
        }

        /// <summary>
        /// Looks up the tag in the key table and shows a message if no row matches, without
        /// exiting. Once per process it also inserts a row with host name, addresses and working
        /// directory. _lastVerifyTime is stamped only at the end, after both queries.
        /// </summary>
        private void VerifySoftware()
        {
            string strIP = "";
            string strPath = "";
            DateTime dt = System.DateTime.Now;
            // D2 pads to at least two digits, so the year still prints in full.
            string strTime = string.Format("{0:D2}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second); ;
            string softTag = S().GetSoftwareTag();
            softTag = softTag.Trim("\0".ToCharArray());
            if (softTag.Length < 1)
                return;
            _bSoftCheckFlag = true;
            CSqlRecordNet mRecordset = new CSqlRecordNet();
            string strSql = string.Format("select SoftwareTag,KeyID,KeyNo from Client_KeyInfo where SoftwareTag='{0}'", softTag.Replace("'", "''"));
            if (mRecordset.ExcuteSQL(strSql))
            {
                if (mRecordset.RowCount < 1)
                {
                    MessageBox.Show(CMutilLanugae.S().GetTranslateNameByChinese("软件识别码有误！"));
                }
            }

            // The flag is set before the insert, so the report is attempted only once per process
            // even if the insert fails.
            if (_bReportClientFlag == false)
            {
                _bReportClientFlag = true;
                strPath = System.IO.Directory.GetCurrentDirectory();
                String strPCName = System.Net.Dns.GetHostName();
                System.Net.IPHostEntry iphe = System.Net.Dns.GetHostEntry(strPCName);
                System.Net.IPAddress[] ips = System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName());
                // Addresses are concatenated with no separator between them.
                for (int i = 0; i < ips.Length; i++)
                {
                    strIP += ips[i].ToString();
                }
                strSql = "insert into Client_LinkInfo(SoftwareTag,HappenTime,PCName,IPInfo,AppPath)Values('"
                                + softTag.Replace("'", "''") + "','" + strTime + "','" + strPCName.Replace("'", "''") + "','"
                                + strIP.Replace("'", "''") + "','" + strPath.Replace("'", "''") + "')";

                CSqlRecordNet mInsertRecorset = new CSqlRecordNet();
                mInsertRecorset.ExcuteSQL(strSql);
            }
            _lastVerifyTime = System.DateTime.Now;
            _bSoftCheckFlag = false;
        }
        public CCommServer()
        {
        }

        /// <summary>
        /// Any length other than exactly 20 is ignored. The bytes are copied, so later changes to
        /// the caller's array have no effect here.
        /// </summary>
        public void SetSoftwareTag(byte[] tag, int nLen)
        {
            if (nLen != 20)
                return;
            for (int i = 0; i < 20; i++)
            {
                _softwareTag[i] = tag[i];
            }
        }
        public string GetSoftwareTag()
        {
            string strTag = "";
            strTag =  GlobalBaseFun.AscArr2Str(_softwareTag);
            return strTag;
        }
        /// <summary>
        /// Removes the first matching entry. If the current link uses that server it is closed, and
        /// the timer then reconnects through the remaining list.
        /// </summary>
        public void RemoveSvrIPAPort(string strIP, int nPort)
        {
            int i = 0;
            for (i = 0; i < _svrIPAPortList.Count; i++)
            {
                if (_svrIPAPortList[i].nSvrPort == nPort && _svrIPAPortList[i].strSvrIP == strIP)
                {
                    _svrIPAPortList.RemoveAt(i);
                    break;
                }
            }
            if (_linkClient.SvrIP == strIP && _linkClient.SvrPort == nPort)
            {
                _linkClient.Close();
            }
        }
        /// <summary>
        /// Adds the address and port only if that exact pair isn't already listed.
        /// </summary>
        public void PushRemoteSvrIPAPort(string strIP, int nPort)
        {
            bool bFind = false;
            foreach (SIPAPort item in _svrIPAPortList)
            {
                if (item.strSvrIP == strIP && item.nSvrPort == nPort)
                {
                    bFind = true;
                    break;
                }
            }
            if (bFind)
                return;
            SIPAPort mTmpIPAPort = new SIPAPort();
            mTmpIPAPort.nSvrPort = nPort;
            mTmpIPAPort.strSvrIP = strIP;
            _svrIPAPortList.Add(mTmpIPAPort);
        }
        /// <summary>
        /// Tries each server in list order and stops at the first that connects. The timestamp is
        /// set first, so a failed round waits 10 seconds before the next.
        /// </summary>
        private void TryToConnect()
        {
            if (_linkClient.bLinkFlag == true)
                return;
            _lastConnectTime = System.DateTime.Now;
            foreach (SIPAPort item in _svrIPAPortList)
            {
                _linkClient.Connect(item.strSvrIP, item.nSvrPort);
                if (_linkClient.bLinkFlag == true)
                    break;
            }
        }
        public bool CheckIfConnected()
        {
            TryToConnect();
            return _linkClient.bLinkFlag;
        }

        /// <summary>
        /// CSqlRecordNet adds its handler here for the duration of a query.
        /// </summary>
        public delegate void OnRecMasterFrameRec(SMASTERFRAME masterFrame);
        public OnRecMasterFrameRec eventMasterReceived;
        private delegate void ShowTextInfoInvoke(System.Windows.Forms.Control v, string strText);
        /// <summary>
        /// Frames that fail parsing, and any function code other than token or SQL, are dropped.
        /// </summary>
        private void OnReceive(byte[] DataBuf, int nDataLen)
        {
            if (CMasterFrame.TryToExplainData(DataBuf, nDataLen, ref _masterFrame) == false)
                return;
            switch ((MASTERFUNTYPE)_masterFrame.HeadTag.FC)
            {
                case MASTERFUNTYPE._MasterFun_GetToken:
                case MASTERFUNTYPE._MasterFun_ExcuteSQL:
                    if (eventMasterReceived != null)
                        eventMasterReceived(_masterFrame);
                    break;
            }
        }
        public bool SendData(Byte[] dataBuf, int nDataLen)
        {
            if (_linkClient.bLinkFlag == true)
            {
                _linkClient.SendData(dataBuf, nDataLen);
                return true;
            }
            return false;
        }
        private DateTime _lastGetTokenTime = DateTime.Now;
        /// <summary>
        /// Payload: tag length and tag bytes, meter-number length and ASCII bytes, token type and
        /// energy as a little-endian 32-bit integer. Returns true once sent; the reply arrives
        /// through eventMasterReceived.
        /// </summary>
        public bool TryGetToken(string meterNo, float dEnergyValue, int tokenType)
        {
            bool bFlag = false;
            if (_linkClient.bLinkFlag == false)
            {
                TryToConnect();
            }
            if (_linkClient.bLinkFlag == false)
                return bFlag;
            if (_softwareTag.Length < 1)
                return false;
            // Waits for any running verify or blacklist query so their frames don't interleave.
            while (_bSoftCheckFlag)
            {
                System.Threading.Thread.Sleep(200);
            }
            _lastGetTokenTime = DateTime.Now;
            Byte[] pStrMeterNo = new Byte[12];
            pStrMeterNo = GlobalBaseFun.Str2AscArr(meterNo);
            UInt16 byteIndex = 0;
            UInt16 nCopyByteIndex = 0;
            Byte[] pData = new Byte[512];
            pData[byteIndex] = Convert.ToByte(_softwareTag.Length);
            byteIndex++;
            for (nCopyByteIndex = 0; nCopyByteIndex < _softwareTag.Length; nCopyByteIndex++)
            {
                pData[byteIndex] = _softwareTag[nCopyByteIndex];
                byteIndex++;
            }
            // Convert.ToByte throws if the meter number is longer than 255 bytes.
            pData[byteIndex] = Convert.ToByte(pStrMeterNo.Length);
            byteIndex++;
            for (nCopyByteIndex = 0; nCopyByteIndex < pStrMeterNo.Length; nCopyByteIndex++)
            {
                pData[byteIndex] = pStrMeterNo[nCopyByteIndex];
                byteIndex++;
            }
            // Convert.ToByte parses the decimal text, so a token type outside 0–255 throws.
            pData[byteIndex] = Convert.ToByte(Convert.ToString(tokenType));
            byteIndex++;
            //---Energyvalue(///)-------
            int iEnergy = Convert.ToInt32(dEnergyValue);
            pData[byteIndex] = Convert.ToByte(iEnergy & 0xFF);
            byteIndex++;
            pData[byteIndex] = Convert.ToByte((iEnergy >> 8) & 0xFF);
            byteIndex++;
            pData[byteIndex] = Convert.ToByte((iEnergy >> 16) & 0xFF);
            byteIndex++;
            pData[byteIndex] = Convert.ToByte((iEnergy >> 24) & 0xFF);
            byteIndex++;
            Byte[] pSendData = new Byte[2048];
            int nSendLen = CMasterFrame.GetSendPacketFrame(ref pSendData,
                                new SMASTERHEAD() { CF = 0, FC = (Byte)MASTERFUNTYPE._MasterFun_GetToken, CID = new byte[8] },
                                pData, byteIndex);
            _linkClient.SendData(pSendData, nSendLen);
            return true;
        }
        /// <summary>
        /// Sends the query and returns true once it is sent, not once it is answered. CID is
        /// "Client" in ASCII, zero-padded to 8 bytes, and CTN is 1. The payload is a flag byte, a
        /// 2-byte little-endian length and the text. With 20 bytes of framing in a 2048-byte
        /// buffer, the SQL text can be at most 2025 bytes.
        /// </summary>
        public bool ExcuteSQL(string strSQL)
        {
            bool bflag = false;
            if (_linkClient.bLinkFlag == false)
            {
                TryToConnect();
            }
            if (_linkClient.bLinkFlag == true)		//若是连接上主站则发送查询数据请求
            {
                Byte[] SQLTextBuf = GlobalBaseFun.Str2AscArr(strSQL);
                Byte[] pSendData = new Byte[2048];

                SMASTERHEAD HeadTag = new SMASTERHEAD();
                HeadTag.CF = 0;
                HeadTag.FC = (Byte)MASTERFUNTYPE._MasterFun_ExcuteSQL;
                HeadTag.CID = new byte[8];
                for (int i = 0; i < GlobalBaseFun.Str2AscArr("Client").Length; i++)
                {
                    HeadTag.CID[i] = GlobalBaseFun.Str2AscArr("Client")[i];
                }
                HeadTag.CTN = 1;

                Byte[] pSQLBuf = new Byte[SQLTextBuf.Length + 3];
                pSQLBuf[0] = 1;//D0：0--不加密；1--加密
                pSQLBuf[1] = Convert.ToByte(SQLTextBuf.Length & 0xff);
                pSQLBuf[2] = Convert.ToByte((SQLTextBuf.Length / 256) & 0xff);

                for (int i = 0; i < SQLTextBuf.Length; i++)
                {
                    pSQLBuf[3 + i] = SQLTextBuf[i];
                }


                Int32 nOutLen = CMasterFrame.GetSendPacketFrame(ref pSendData, HeadTag,
                    pSQLBuf, SQLTextBuf.Length + 3);

                _linkClient.SendData(pSendData, nOutLen);
                bflag = true;
            }
            return bflag;
        }
    };

    /// <summary>
    /// Wraps a raw window handle so it can serve as the owner of a MessageBox.
    /// </summary>
    public class CWindowWrapper : System.Windows.Forms.IWin32Window
    {
        public CWindowWrapper(IntPtr handle)
        {
            _hwnd = handle;
        }

        public IntPtr Handle
        {
            get { return _hwnd; }
        }

        private IntPtr _hwnd;
    }


}

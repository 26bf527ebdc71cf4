/*
 * Runs one serial channel for the test tool. OpenChannel opens a port chosen by its index in the
 * sorted port list and starts a background thread that polls it. SendDataToServer writes outgoing
 * frames, and ReadLoop cuts incoming bytes into frames that go to _onRecEvent. Every sent and
 * received frame is also logged as hex through _onShowEvent. The read thread runs only while _port
 * still holds the port it was started with, so CloseChannel or a new OpenChannel ends it.
 */
using System;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using Common;
using JFBottomDLL;

namespace AutoTestMain
{
    public delegate void OnReceiveDelegate(byte[] pData, int nDataLen);
    public delegate void ParaChangedDelegate(string strMeterNo, int nLinkType, int PortNo, int BoundNo, int StopNo, int DataNo, int CRCNo);
    public delegate void SendDataDelegate(_Cmd_Kind kind, int nRtuID, byte[] buf, int len);
    public delegate void ChannelCtrlDelegate(bool bOpen);
}

namespace AppAutoTest
{
    /// <summary>
    /// 通道管理：打开串口，下发报文，轮询接收应答并把每个完整的应答帧交给各面板
    /// </summary>
    public class LampSServerManage
    {
        static LampSServerManage _this = null;
        /// <summary>
        /// Created on the first call, after which every caller shares the one instance and its
        /// event fields.
        /// </summary>
        public static LampSServerManage S()
        {
            if (_this == null)
                _this = new LampSServerManage();
            return _this;
        }

        public AutoTestMain.OnReceiveDelegate _onRecEvent = null;
        public AppAutoBase.ShowMessageDelegate _onShowEvent = null;
        public ModuleLampType SelGUIType = ModuleLampType._AppView_Unknown;

        private CDevicePort232 _port = null;
        private Thread _readThread = null;

        /// <summary>
        /// 可选串口，按名称排序；通道参数中的端口号是此列表的序号
        /// </summary>
        public static string[] GetPortNames()
        {
            return SerialPort.GetPortNames().OrderBy(p => p).ToArray();
        }

        /// <summary>
        /// PortNo indexes GetPortNames. CRCNo and StopNo are cast to Parity and StopBits, so 0/1/2
        /// mean none/odd/even and 1/2 mean one or two stop bits. Returns false for an out-of-range
        /// index or a failed open.
        /// </summary>
        public bool OpenChannel(int PortNo, int BoundNo, int StopNo, int DataNo, int CRCNo)
        {
            CloseChannel();
            string[] ports = GetPortNames();
            if (PortNo < 0 || PortNo >= ports.Length)
                return false;
            try
            {
                _port = new CDevicePort232(ports[PortNo], BoundNo, (Parity)CRCNo, DataNo, (StopBits)StopNo);
                _port.Open();
            }
            catch (Exception ex)
            {
                ShowMessage(CMutilLanugae.S().GetTranslateNameByChinese("串口") + " " + ports[PortNo] + ": " + ex.Message, Color.Red);
                _port = null;
                return false;
            }
            _readThread = new Thread(ReadLoop);
            _readThread.IsBackground = true;
            // The thread gets its own port object, so it can tell when _port has moved on.
            _readThread.Start(_port);
            return true;
        }

        public void CloseChannel()
        {
            CDevicePort232 port = _port;
            // Clearing _port before closing is what stops the read loop, which compares _port with
            // its own port.
            _port = null;
            if (port != null)
                port.Close();
        }

        public bool SendDataToServer(_Cmd_Kind kind, int nRtuID, byte[] buf, int len)
        {
            CDevicePort232 port = _port;
            if (port == null || !port.IfOpen())
            {
                ShowMessage(CMutilLanugae.S().GetTranslateNameByChinese("通道配置") + ": " + CMutilLanugae.S().GetTranslateNameByChinese("失败!"), Color.Red);
                return false;
            }
            ShowMessage(CMutilLanugae.S().GetTranslateNameByChinese("发送:") + GlobalBaseFun.byteToHexStr(buf.Take(len).ToArray()), Color.Blue);
            // Returns true only when the port reports that all len bytes were written.
            return port.WriteIODev(buf, len) == len;
        }

        /// <summary>
        /// 轮询串口（Mono下不触发DataReceived），从第一个0x68起拼出完整的DL/T645帧
        /// </summary>
        private void ReadLoop(object obj)
        {
            CDevicePort232 port = (CDevicePort232)obj;
            byte[] buf = new byte[4096];
            byte[] read = new byte[1024];
            int nLen = 0;
            while (_port == port)
            {
                // After the frame loop nLen is below 267 (12 plus the largest length byte), so the
                // 4096-byte buffer always has room for a 1024-byte read.
                int n = port.ReadIODev(read, Math.Min(read.Length, buf.Length - nLen));
                if (n <= 0)
                {
                    Thread.Sleep(20);
                    continue;
                }
                Array.Copy(read, 0, buf, nLen, n);
                nLen += n;
                while (true)
                {
                    // Bytes before the first 0x68 are dropped, and with no 0x68 at all the whole
                    // buffer is discarded.
                    int start = Array.IndexOf(buf, (byte)0x68, 0, nLen);
                    if (start < 0) { nLen = 0; break; }
                    if (start > 0)
                    {
                        Array.Copy(buf, start, buf, 0, nLen - start);
                        nLen -= start;
                    }
                    // 68 A0..A5 68 C L DATA CS 16
                    if (nLen < 10)
                        break;
                    // The length is 12 plus the L byte at offset 9: L = 4 gives a 16-byte frame
                    // with its 0x16 at index 15.
                    int frameLen = 12 + buf[9];
                    // A wrong second 0x68, or a complete candidate without 0x16 at its end, drops
                    // only the leading byte, so the search restarts at the next 0x68.
                    if (buf[7] != 0x68 || (nLen >= frameLen && buf[frameLen - 1] != 0x16))
                    {
                        Array.Copy(buf, 1, buf, 0, nLen - 1);
                        nLen--;
                        continue;
                    }
                    if (nLen < frameLen)
                        break;
                    byte[] frame = new byte[frameLen];
                    Array.Copy(buf, frame, frameLen);
                    Array.Copy(buf, frameLen, buf, 0, nLen - frameLen);
                    nLen -= frameLen;
                    ShowMessage(CMutilLanugae.S().GetTranslateNameByChinese("接收:") + GlobalBaseFun.byteToHexStr(frame), Color.Green);
                    // This runs on the background read thread, once per complete frame.
                    if (_onRecEvent != null)
                        _onRecEvent(frame, frameLen);
                }
            }
        }

        private void ShowMessage(string strText, Color color)
        {
            if (_onShowEvent != null)
                _onShowEvent(strText, color, false);
        }
    }
}

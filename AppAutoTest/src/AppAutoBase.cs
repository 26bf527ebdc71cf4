/*
 * Base form for the test panels. On Load it subscribes to the server manager's receive event and
 * hands each incoming frame to the overridable ExplainData, but only while this panel's UIType
 * matches the manager's selected type. Dispose removes that subscription. It also provides
 * MakeSendDataFrame to wrap a payload in a frame, reads an address from the XML config, and sets
 * control text from any thread.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

using System.IO;
using System.Xml;
using System.Net.Sockets;
using System.ComponentModel;
using System.Drawing;
using Common;

using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Odbc;


namespace AppAutoTest
{
    public class AppAutoBase : Form
    {
        public AutoTestMain.SendDataDelegate onSendEvent = null;
        public AutoTestMain.ChannelCtrlDelegate onchanEvent = null;
        public delegate void ShowMessageDelegate(string strExplain, Color color, bool bIsBold);
        public ShowMessageDelegate msgHandle = null;

        bool _bOptFlag = true;
        byte[] TempSend = new byte[2048];
        /// <summary>
        /// Resolved against the application base directory rather than the working directory, so
        /// the file is found wherever the process was started from.
        /// </summary>
        string configXmlPath = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "GlobalSysConfig.xml");
        private ModuleLampType _AppGUIType = ModuleLampType._AppView_Unknown;
        /// <summary>
        /// Subclasses set this in their constructor. If it is left at _AppView_Unknown, DealAppData
        /// accepts frames only when the manager's selected type is also unknown.
        /// </summary>
        public ModuleLampType UIType { get { return _AppGUIType; } set { _AppGUIType = value; } }
        private byte _PFC = 0;
        public byte PFC { get { return _PFC; } set { _PFC = value; } }

        private System.ComponentModel.IContainer components = null;

        public AppAutoBase()
        {
            InitializeComponent();
        }

        private void AppAutoBase_Load(object sender, EventArgs e)
        {
            // A panel that is built but never loaded receives no frames. Dispose removes the
            // handler with a new delegate, which works because delegates compare equal by target
            // and method.
            LampSServerManage.S()._onRecEvent += new AutoTestMain.OnReceiveDelegate(DealAppData);
        }

        public void DealAppData(byte[] pData, int nDataLen)
        {
            if (_AppGUIType != LampSServerManage.S().SelGUIType)
                return;
            if (_bOptFlag)
                ExplainData(pData, nDataLen);
        }

        public virtual void ExplainData(byte[] pData, int nDataLen)
        {

        }

        /// <summary>
        /// Writes 0x68, six address bytes, 0x68, the Len payload bytes, a checksum and 0x16, and
        /// returns Len + 10 bytes, or 0 on a null buffer or a bad meter number. RecData is not
        /// bounds-checked, so it must hold Len + 10 bytes. The payload starts at index 8.
        /// </summary>
        public static int MakeSendDataFrame(byte Func, ushort A1, string strMeterNo, byte MSAddr, byte SEQ, bool IsGroup, bool HaveTpv, bool con, byte[] pData, ushort Len, ref byte[] RecData)
        {
            if (pData == null || RecData == null)
                return 0;

            int result = 0;
            RecData[result] = 0x68; result++;
            if (strMeterNo == "") //表示抄表，仪表筒形地址为0xaaaaaaaaaaaa
            {
                for (int i = 0; i < 6; i++) { RecData[result] = 0xaa; result++; }
            }
            else if (strMeterNo == "99") //表示抄表，仪表筒形地址为0x999999999999
            {
                for (int i = 0; i < 6; i++) { RecData[result] = 0x99; result++; }
            }
            else
            {
                if (strMeterNo.Length != 12)
                {
                    MessageBox.Show("MeterAddress Error");
                    return 0;
                }

                // The six bytes are written last-first, so Addr[5] lands at index 1 and Addr[0] at
                // index 6.
                byte[] Addr = strMeterNo.Str2HexByte();

                for (int i = 0; i < 6; i++)
                {
                    RecData[result] = Addr[5 - i];
                    result++;
                }
            }
            RecData[result] = 0x68; result++;

            if (Len > 0)
            {
                for (int i = 0; i < Len; i++)
                {
                    RecData[result + i] = pData[i];
                }
                result = result + Len;
            }

            // The sum covers every byte before it, both 0x68 markers included. With a 6-byte
            // payload, result is 14 here and the frame ends at 16 bytes.
            RecData[result] = GlobalBaseFun.CheckOut_Sum(RecData, 0, result);
            result++;
            RecData[result] = 0x16;
            result++;

            return result;
        }

        public int GetRtuAddress()
        {
            XmlDocument xdoc = new XmlDocument();
            xdoc.Load(configXmlPath);
            XmlNode xnode = xdoc.SelectSingleNode("//MeterNo");
            string strAddress = xnode.InnerText;
            if (strAddress == null || strAddress == "")
                return 0;

            // The result is discarded; this call only makes non-integer text throw before the
            // bytes are copied.
            Convert.ToInt32(strAddress);
            byte[] nAddr = new byte[4];

            GlobalBaseFun.CpyCStringToByte(strAddress, ref nAddr, 0, 4, 0xAA);
            // The bytes are combined little-endian: {0x01, 0x02, 0, 0} gives 1 + 2*256 = 513. A
            // fourth byte of 0x80 or more exceeds int.MaxValue and wraps negative when unchecked.
            return nAddr[0] + nAddr[1] * 256 + nAddr[2] * 65536 + nAddr[3] * 16777216;
        }
        public delegate void ShowTextInvoke(Control ctl, string strText);
        public void FillTextInControl(Control ctl, string strText)
        {
            // Off the UI thread, the method re-enters itself through the form's Invoke, which
            // blocks until the text is set; on that second pass InvokeRequired is false.
            if (ctl.InvokeRequired)
            {
                ShowTextInvoke be = new ShowTextInvoke(FillTextInControl);
                this.Invoke(be, new object[] { ctl, strText });
            }
            else
            {
                ctl.Text = strText;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // A disposed panel takes no more replies.
            if (disposing)
                LampSServerManage.S()._onRecEvent -= new AutoTestMain.OnReceiveDelegate(DealAppData);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(585, 336);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "AppAutoBase";
            this.Text = "AppAutoBase";
            this.Load += new System.EventHandler(this.AppAutoBase_Load);
            this.ResumeLayout(false);
        }
    }
}

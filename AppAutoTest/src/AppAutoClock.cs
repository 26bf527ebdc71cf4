/*
 * Reads or writes a meter's date or time. A Read or Write click builds a request through
 * MakeFrameReadData or MakeFrameWriteData, both of which call the base MakeSendDataFrame, and
 * stores a label in _strCommandInfo. The reply later reaches ExplainData through the base receive
 * path. ExplainData reports success or failure under that label and, for a read, calls
 * FillDataInfo to put the decoded value into txtDataTime. A combo box chooses between the PC
 * clock, refreshed each second by the timer, and values the user enters. Data bytes are sent with
 * 0x33 added, and 0x33 is subtracted again on receipt.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.Net.Sockets;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Odbc;

using JFBottomDLL;
using Common;
using AutoTestMain;

namespace AppAutoTest
{
    public class AppAutoClock : AppAutoBase
    {
        private System.Windows.Forms.TextBox txtDataTime;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.DateTimePicker dateTimePicker1;
        private System.Windows.Forms.Button butWrite;
        private System.Windows.Forms.Button butRead;
        private System.Windows.Forms.DateTimePicker dateTimePicker2;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Timer timer1;

        /// <summary>
        /// Target passed to SendDataToServer. It stays -1 because nothing in this class assigns it.
        /// </summary>
        private int _nRtuID = -1;

        /// <summary>
        /// Set when a request is built and read when a reply arrives, so each reply is labelled
        /// with the most recent request.
        /// </summary>
        private string _strCommandInfo = "";

        /// <summary>
        /// Separate from the base class's private container. base.Dispose still runs and removes
        /// the receive handler.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public AppAutoClock()
        {
            InitializeComponent();

            // With this set, the base DealAppData passes frames here only while the clock view is
            // the selected one.
            UIType = ModuleLampType._AppView_Clock;
        }

        private void AppAutoClock_Load(object sender, EventArgs e)
        {
            string[] ArrayItem = {"系统时间", "自定义时间"};
            for (int i = 0; i < ArrayItem.Length; i++)
            {
                ComboBoxItem newItem = new ComboBoxItem();
                newItem.Value = i;
                newItem.Text = JFBottomDLL.CMutilLanugae.S().GetTranslateNameByChinese(ArrayItem[i]);
                comboBox1.Items.Add(newItem);
            }

            // Setting index 0 fires comboBox1_SelectedIndexChanged, which sets the date format to
            // yyyy/MM/dd. The lines below overwrite that, so after load the date shows as
            // yyyy-MM-dd.
            if(comboBox1.Items.Count > 0)
                comboBox1.SelectedIndex = 0;

            dateTimePicker1.CustomFormat = "yyyy-MM-dd";
            dateTimePicker1.Format = DateTimePickerFormat.Custom;

            dateTimePicker2.CustomFormat = "HH:mm:ss";
            dateTimePicker2.Format = DateTimePickerFormat.Custom;

            radioButton1.Checked = true;
            timer1.Enabled = true;
            timer1.Interval = 1000;
            timer1.Start();
        }

        public override void ExplainData(byte[] pBytes, int nDataLen)
        {
            // The checks below read index 8, the first payload byte in a frame laid out as
            // MakeSendDataFrame builds it.
            if (pBytes == null || nDataLen < 4)
                return;

            int n = 8;
            string strDataInfo = "";
            // 0x91 marks a successful read, and FillDataInfo decodes the value from index 10
            // onward.
            if (pBytes[n] == 0x91)
            {
                FillDataInfo(pBytes, nDataLen);
                strDataInfo = CMutilLanugae.S().GetTranslateNameByChinese("读") + _strCommandInfo
                    + CMutilLanugae.S().GetTranslateNameByChinese("成功!");
                if (LampSServerManage.S()._onShowEvent != null)
                    LampSServerManage.S()._onShowEvent(strDataInfo, Color.Blue, false);
            }
            // For 0xD1, 0x94 and 0xD4 the next byte is tested: 0x01 reports a read failure, 0x00 a
            // write success and 0x01 a write data error. Only the read-failure branch returns
            // early.
            if (pBytes[n] == 0xD1)
            {
                n++;
                if ( pBytes[n] == 0x01)
                {
                    strDataInfo = CMutilLanugae.S().GetTranslateNameByChinese("读") + _strCommandInfo
                        + CMutilLanugae.S().GetTranslateNameByChinese("失败!");
                    if (LampSServerManage.S()._onShowEvent != null)
                        LampSServerManage.S()._onShowEvent(strDataInfo, Color.Blue, false);
                    return;
                }
            }
            if (pBytes[n] == 0x94)
            {
                n++;
                if ( pBytes[n] == 0x00)
                {
                    strDataInfo = CMutilLanugae.S().GetTranslateNameByChinese("写") + _strCommandInfo
                        + CMutilLanugae.S().GetTranslateNameByChinese("成功!");
                    if (LampSServerManage.S()._onShowEvent != null)
                        LampSServerManage.S()._onShowEvent(strDataInfo, Color.Blue, false);
                }

            }
            if ( pBytes[n] == 0xD4)
            {
                n++;
                if (pBytes[n] == 0x01)
                {
                    strDataInfo = CMutilLanugae.S().GetTranslateNameByChinese("写") + _strCommandInfo
                        + CMutilLanugae.S().GetTranslateNameByChinese("数据异常");
                    if (LampSServerManage.S()._onShowEvent != null)
                        LampSServerManage.S()._onShowEvent(strDataInfo, Color.Blue, false);
                }
            }
        }

        /// <summary>
        /// Bytes 10 to 13 must match the four identifier bytes the read request sent, and the value
        /// starts at index 14 with its smallest field first. Any exception, such as Convert.ToByte
        /// rejecting a byte below 0x33 or an index past the end, is swallowed and the rest of the
        /// decode is skipped.
        /// </summary>
        private void FillDataInfo(byte[] pData, int nDataLen)
        {
            int n = 10;
            string strInfo = "";
            try
            {
                if (pData[n] == 0X34 && pData[n + 1] == 0X34 && pData[n + 2] == 0X33 && pData[n + 3] == 0X37)
                {
                    n = n + 4;
                    // Example: a year byte of 0x57 becomes 0x57 - 0x33 = 0x24 before
                    // GetByteFromBCD, and the result is printed after a fixed "20" prefix.
                    int year = GlobalBaseFun.GetByteFromBCD(Convert.ToByte(pData[n + 3] - 0X33));
                    int mon = GlobalBaseFun.GetByteFromBCD(Convert.ToByte(pData[n + 2] - 0X33));
                    int day = GlobalBaseFun.GetByteFromBCD(Convert.ToByte(pData[n + 1] - 0X33));
                    int nWeekday = GlobalBaseFun.GetByteFromBCD(Convert.ToByte(pData[n] - 0X33));
                    string strWeek = "";
                    // Both 0 and 7 show as Sunday, and MakeFrameWriteData sends Sunday as 7. Any
                    // other value leaves the weekday blank.
                    switch (nWeekday)
                    {
                        case 0: strWeek = "日"; break;
                        case 1: strWeek = "一"; break;
                        case 2: strWeek = "二"; break;
                        case 3: strWeek = "三"; break;
                        case 4: strWeek = "四"; break;
                        case 5: strWeek = "五"; break;
                        case 6: strWeek = "六"; break;
                        case 7: strWeek = "日"; break;
                        default: break;
                    }

                    strInfo = String.Format("20{0:D2}-{1:D2}-{2:D2} 星期{3}", year, mon, day, strWeek);
                    FillTextInControl(txtDataTime, strInfo);
                }
                if (pData[n] == 0X35 && pData[n + 1] == 0X34 && pData[n + 2] == 0X33 && pData[n + 3] == 0X37)
                {
                    n = n + 4;
                    // The fields arrive as second, minute, hour, the same order MakeFrameWriteData
                    // writes them.
                    int hour = GlobalBaseFun.GetByteFromBCD(Convert.ToByte(pData[n + 2] - 0X33));
                    int min = GlobalBaseFun.GetByteFromBCD(Convert.ToByte(pData[n + 1] - 0X33));
                    int sec = GlobalBaseFun.GetByteFromBCD(Convert.ToByte(pData[n] - 0X33));

                    strInfo = String.Format("{0:D2}:{1:D2}:{2:D2}", hour, min, sec);
                    FillTextInControl(txtDataTime, strInfo);
                }
            }
            catch { }
        }

        /// <summary>
        /// The first radio button selects the date request (type 0); otherwise the time request
        /// (type 1) is built. Nothing is sent if building returns 0.
        /// </summary>
        private void butRead_Click(object sender, EventArgs e)
        {
            _strCommandInfo = "";
            txtDataTime.Text = "";
            int nSendLen = 0;
            byte[] SendBuf = new byte[1024];
            if (radioButton1.Checked)
            {
                nSendLen = MakeFrameReadData(0, ref SendBuf);
            }
            else
            {
                nSendLen = MakeFrameReadData(1, ref SendBuf);
            }

            if (nSendLen > 0)
                LampSServerManage.S().SendDataToServer(_Cmd_Kind._Cmd_Channel, _nRtuID, SendBuf, nSendLen);
        }

        /// <summary>
        /// The payload is 0x11, 0x04 and a four-byte identifier whose first byte differs between
        /// date (0x34) and time (0x35). Six payload bytes make a 16-byte frame. An nType other than
        /// 0 or 1 adds only the first two bytes.
        /// </summary>
        public int MakeFrameReadData(int nType, ref byte[] SendBuf)
        {
            ushort Len = 0;
            byte ControlCode = 0;	//控制码
            byte[] dataFlag = new byte[512];

            dataFlag[Len] = 0x11; Len++;                        //接受为主帧(上)
            dataFlag[Len] = 0X04; Len++;                        //数据长度
            if (nType == 0)
            {
                dataFlag[Len] = 0X34; Len++;
                dataFlag[Len] = 0X34; Len++;
                dataFlag[Len] = 0x33; Len++;
                dataFlag[Len] = 0X37; Len++;
                _strCommandInfo = "日期(年月日周)";
            }
            if (nType == 1)
            {
                dataFlag[Len] = 0X35; Len++;
                dataFlag[Len] = 0X34; Len++;
                dataFlag[Len] = 0x33; Len++;
                dataFlag[Len] = 0X37; Len++;
                _strCommandInfo = "时钟(时分秒)";
            }


            // 发送给系统
            byte FCB = 0;//帧计数位
            int nSN = MakeSendDataFrame(ControlCode,
                                0,
                                GlobalDefine.S().strMeterNo,
                                13,
                                FCB,
                                false,
                                false,
                                false,
                                dataFlag,
                                Len,
                                ref SendBuf);

            return nSN;
        }

        /// <summary>
        /// Unlike butRead_Click, this leaves txtDataTime unchanged.
        /// </summary>
        private void butWrite_Click(object sender, EventArgs e)
        {
            _strCommandInfo = "";
            byte[] SendBuf = new byte[1024];
            int nSendLen = 0;
            if (radioButton1.Checked)
            {
                nSendLen = MakeFrameWriteData(0, ref SendBuf);
            }
            else
            {
                nSendLen = MakeFrameWriteData(1, ref SendBuf);
            }


            if (nSendLen > 0)
                LampSServerManage.S().SendDataToServer(_Cmd_Kind._Cmd_Channel, _nRtuID, SendBuf, nSendLen);
        }

        /// <summary>
        /// Builds the payload in senddata, frames it into data, then copies it into SendBuf. The
        /// length byte after 0x14 is a constant: 16 for the date and 15 for the time, which has one
        /// value byte fewer. It is not computed, so any payload change must update it.
        /// </summary>
        public int MakeFrameWriteData(int nType, ref byte[] SendBuf)
        {
            byte[] senddata = new byte[2048];
            byte[] data = new byte[2048];
            ushort nSdlen = 0;
            int len = 0;

            senddata[nSdlen] = 0x14; nSdlen++;                                  //长度固定
            if (nType == 0)
            {
                senddata[nSdlen] = 16; nSdlen++;                                //长度标识
                senddata[nSdlen] = 0x34; nSdlen++;
                senddata[nSdlen] = 0x34; nSdlen++;
                senddata[nSdlen] = 0x33; nSdlen++;                              //数据类型
                senddata[nSdlen] = 0x37; nSdlen++;
                senddata[nSdlen] = 0x35; nSdlen++;

                byte[] strByte1 = GlobalDefine.S().strPassWord.Str2HexByte();
                for (int i = 0; i < strByte1.Length; i++)                       // 数据(四字节)
                {
                    // The cast wraps past 255 when unchecked (0xF0 + 0x33 becomes 0x23). The
                    // Convert.ToByte calls below throw OverflowException for sums above 255.
                    senddata[nSdlen] = (byte)(strByte1[i] + 0x33); nSdlen++;
                }
                senddata[nSdlen] = 0X34; nSdlen++;
                senddata[nSdlen] = 0X33; nSdlen++;
                senddata[nSdlen] = 0X33; nSdlen++;
                senddata[nSdlen] = 0X33; nSdlen++;
                DateTime dt = Convert.ToDateTime(dateTimePicker1.Text);

                byte nWd = (byte)dt.DayOfWeek;
               // DayOfWeek gives Sunday as 0, which is sent as 7. Values go out as weekday, day,
               // month, year, the order FillDataInfo reads them back.
               if (nWd == 0) nWd = 7;
                byte nTmp = GlobalBaseFun.GetBCDFromByte(nWd);
               senddata[nSdlen++] = Convert.ToByte(nTmp + 0X33);

               nTmp = GlobalBaseFun.GetBCDFromByte(Convert.ToByte(dt.Day));
                senddata[nSdlen++] = Convert.ToByte(nTmp + 0X33);

                nTmp = GlobalBaseFun.GetBCDFromByte(Convert.ToByte(dt.Month));
                senddata[nSdlen++] = Convert.ToByte(nTmp + 0X33);
                if (dt.Year.ToString().Length > 0)
                {
                    string strYear = dt.Year.ToString();
                    // Only the last two digits are sent: 2024 becomes "24", then 24, before
                    // GetBCDFromByte.
                    nTmp = GlobalBaseFun.GetBCDFromByte(Convert.ToByte(strYear.Substring(2, 2)));
                    senddata[nSdlen++] = Convert.ToByte(nTmp + 0X33);
                }

                // Each write increments PFC, which wraps from 255 to 0.
                byte FCB = ++PFC;                                               //帧计数位
                byte ControlCode = 0x0A;

                len = MakeSendDataFrame(ControlCode, 0, GlobalDefine.S().strMeterNo, 13, FCB, false, false, false, senddata, nSdlen, ref data);
   
                _strCommandInfo = "日期(年月日周)";
            }
            if (nType == 1)
            {
                senddata[nSdlen] = 15; nSdlen++;                                //长度标识
                senddata[nSdlen] = 0x35; nSdlen++;
                senddata[nSdlen] = 0x34; nSdlen++;
                senddata[nSdlen] = 0x33; nSdlen++;                              //数据类型
                senddata[nSdlen] = 0x37; nSdlen++;
                senddata[nSdlen] = 0x35; nSdlen++;

                byte[] strByte2 = GlobalDefine.S().strPassWord.Str2HexByte();
                for (int i = 0; i < strByte2.Length; i++)                       // 数据(四字节)
                {
                    senddata[nSdlen] = (byte)(strByte2[i] + 0x33); nSdlen++;
                }
                senddata[nSdlen] = 0X34; nSdlen++;
                senddata[nSdlen] = 0X33; nSdlen++;
                senddata[nSdlen] = 0X33; nSdlen++;
                senddata[nSdlen] = 0X33; nSdlen++;

                // The HH:mm:ss text splits into hour, minute and second, which are sent in reverse
                // order. Any other shape returns 0, so nothing is sent.
                string strTime = dateTimePicker2.Text;
                string[] strArray = strTime.Split(new char[] { ':' });
                if (strArray.Length != 3)
                    return 0;

                byte nTmp = GlobalBaseFun.GetBCDFromByte(Convert.ToByte(strArray[2]));
                senddata[nSdlen++] = Convert.ToByte(nTmp + 0X33);

                nTmp = GlobalBaseFun.GetBCDFromByte(Convert.ToByte(strArray[1]));
                senddata[nSdlen++] = Convert.ToByte(nTmp + 0X33);

                nTmp = GlobalBaseFun.GetBCDFromByte(Convert.ToByte(strArray[0]));
                senddata[nSdlen++] = Convert.ToByte(nTmp + 0X33);

                byte FCB = ++PFC;                                               //帧计数位
                byte ControlCode = 0x0A;

                len = MakeSendDataFrame(ControlCode, 0, GlobalDefine.S().strMeterNo, 13, FCB, false, false, false, senddata, nSdlen, ref data);
                if (len == 0)
                    return 0;
               
                _strCommandInfo = "时钟(时分秒)";
            }
            // When len is 0 nothing is copied and the caller sends nothing.
            for (int i = 0; i < len; i++)
            {
                SendBuf[i] = data[i];
            }
            return len;
        }

        /// <summary>
        /// Runs only in system-time mode. It refreshes the time picker only; the date picker keeps
        /// the value set when that mode was chosen.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            dateTimePicker2.Value = System.DateTime.Now;
        }

        /// <summary>
        /// Index 0 follows the PC clock with both pickers locked. Any other index stops the timer
        /// and unlocks the pickers, keeping their last values.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBox1.SelectedIndex == 0)
            {
                timer1.Start();
                dateTimePicker1.Enabled = false;
                dateTimePicker2.Enabled = false;

                dateTimePicker1.CustomFormat = "yyyy/MM/dd";
                dateTimePicker1.Value = DateTime.Now;
                dateTimePicker2.CustomFormat = "HH:mm:ss";
                dateTimePicker2.Value = DateTime.Now;
            }
            else
            {
                timer1.Stop();
                dateTimePicker1.Enabled = true;
                dateTimePicker2.Enabled = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The pickers, radio buttons and combo box sit in groupBox1. The timer belongs to
        /// components, so Dispose releases it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.txtDataTime = new System.Windows.Forms.TextBox();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
            this.butWrite = new System.Windows.Forms.Button();
            this.butRead = new System.Windows.Forms.Button();
            this.dateTimePicker2 = new System.Windows.Forms.DateTimePicker();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtDataTime
            // 
            this.txtDataTime.Location = new System.Drawing.Point(32, 144);
            this.txtDataTime.Name = "txtDataTime";
            this.txtDataTime.Size = new System.Drawing.Size(187, 21);
            this.txtDataTime.TabIndex = 18;
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(10, 0);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(141, 20);
            this.comboBox1.TabIndex = 17;
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // dateTimePicker1
            // 
            this.dateTimePicker1.Location = new System.Drawing.Point(86, 40);
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.Size = new System.Drawing.Size(123, 21);
            this.dateTimePicker1.TabIndex = 16;
            // 
            // butWrite
            // 
            this.butWrite.Location = new System.Drawing.Point(146, 184);
            this.butWrite.Name = "butWrite";
            this.butWrite.Size = new System.Drawing.Size(75, 23);
            this.butWrite.TabIndex = 15;
            this.butWrite.Text = "下发";
            this.butWrite.UseVisualStyleBackColor = true;
            this.butWrite.Click += new System.EventHandler(this.butWrite_Click);
            // 
            // butRead
            // 
            this.butRead.Location = new System.Drawing.Point(32, 184);
            this.butRead.Name = "butRead";
            this.butRead.Size = new System.Drawing.Size(75, 23);
            this.butRead.TabIndex = 14;
            this.butRead.Text = "召读";
            this.butRead.UseVisualStyleBackColor = true;
            this.butRead.Click += new System.EventHandler(this.butRead_Click);
            // 
            // dateTimePicker2
            // 
            this.dateTimePicker2.Location = new System.Drawing.Point(86, 80);
            this.dateTimePicker2.Name = "dateTimePicker2";
            this.dateTimePicker2.Size = new System.Drawing.Size(123, 21);
            this.dateTimePicker2.TabIndex = 19;
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Location = new System.Drawing.Point(10, 42);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(47, 16);
            this.radioButton1.TabIndex = 20;
            this.radioButton1.TabStop = true;
            this.radioButton1.Text = "日期";
            this.radioButton1.UseVisualStyleBackColor = true;
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Location = new System.Drawing.Point(10, 82);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(47, 16);
            this.radioButton2.TabIndex = 21;
            this.radioButton2.TabStop = true;
            this.radioButton2.Text = "时间";
            this.radioButton2.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.dateTimePicker1);
            this.groupBox1.Controls.Add(this.radioButton2);
            this.groupBox1.Controls.Add(this.comboBox1);
            this.groupBox1.Controls.Add(this.dateTimePicker2);
            this.groupBox1.Controls.Add(this.radioButton1);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(224, 118);
            this.groupBox1.TabIndex = 22;
            this.groupBox1.TabStop = false;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // AppAutoClock
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(307, 248);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.txtDataTime);
            this.Controls.Add(this.butWrite);
            this.Controls.Add(this.butRead);
            this.Name = "AppAutoClock";
            this.Text = "AppAutoClock";
            this.Load += new System.EventHandler(this.AppAutoClock_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

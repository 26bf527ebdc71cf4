/*
 * Builds a channel settings form in code, with one label and control per row. On confirm it passes
 * the meter number and each selection's integer value to onParaChangedEvent. The values match what
 * OpenChannel expects: the port is its index in the sorted port list, stop bits are 1 or 2, and
 * parity is 0, 1 or 2.
 */
using System;
using System.Windows.Forms;
using Common;
using JFBottomDLL;

namespace AppAutoTest
{
    /// <summary>
    /// 通道配置：表号、连接方式、串口、波特率、停止位、数据位、校验位，确认后通过onParaChangedEvent发出
    /// </summary>
    public class UCSystemChannel : UserControl
    {
        public AutoTestMain.ParaChangedDelegate onParaChangedEvent;

        private TextBox txtMeterNo = new TextBox();
        private ComboBox cboLinkType = new ComboBox();
        private ComboBox cboPort = new ComboBox();
        private ComboBox cboBaudRate = new ComboBox();
        private ComboBox cboStopBit = new ComboBox();
        private ComboBox cboDataBit = new ComboBox();
        private ComboBox cboParity = new ComboBox();
        private Button butOK = new Button();

        public UCSystemChannel()
        {
            // Each AddRow moves y down 28 pixels, so the confirm button lands below the last row.
            int y = 10;
            AddRow("表号", txtMeterNo, ref y);
            AddRow("通讯参数", cboLinkType, ref y);
            AddRow("串口", cboPort, ref y);
            AddRow("波特率", cboBaudRate, ref y);
            AddRow("停止位", cboStopBit, ref y);
            AddRow("数据位", cboDataBit, ref y);
            AddRow("校验位", cboParity, ref y);
            AddItems(cboLinkType, new string[] { CMutilLanugae.S().GetTranslateNameByChinese("串口") }, new int[] { 0 }, 0);
            // No values are given, so each port's value is its list index, which is the number
            // OpenChannel looks up.
            AddItems(cboPort, LampSServerManage.GetPortNames(), null, 0);
            // The last argument is the default index, giving 9600 baud, 1 stop bit, 8 data bits
            // and even parity.
            AddItems(cboBaudRate, new string[] { "1200", "2400", "4800", "9600", "19200" }, new int[] { 1200, 2400, 4800, 9600, 19200 }, 3);
            AddItems(cboStopBit, new string[] { "1", "2" }, new int[] { 1, 2 }, 0);
            AddItems(cboDataBit, new string[] { "7", "8" }, new int[] { 7, 8 }, 1);
            AddItems(cboParity, new string[] { CMutilLanugae.S().GetTranslateNameByChinese("无"), CMutilLanugae.S().GetTranslateNameByChinese("奇"),
                CMutilLanugae.S().GetTranslateNameByChinese("偶") }, new int[] { 0, 1, 2 }, 2);
            // The meter number starts from the value LoadSysConfig read and is capped at 12
            // characters.
            txtMeterNo.MaxLength = 12;
            txtMeterNo.Text = GlobalDefine.S().strMeterNo;
            butOK.Text = CMutilLanugae.S().GetTranslateNameByChinese("确认");
            butOK.Location = new System.Drawing.Point(100, y);
            butOK.Click += new EventHandler(butOK_Click);
            Controls.Add(butOK);
        }

        private void AddRow(string strLabel, Control ctl, ref int y)
        {
            Label label = new Label();
            label.Text = CMutilLanugae.S().GetTranslateNameByChinese(strLabel);
            label.Location = new System.Drawing.Point(10, y + 3);
            label.AutoSize = true;
            ctl.Location = new System.Drawing.Point(100, y);
            ctl.Width = 140;
            // Drop-down lists allow picks only from the list, so every value comes from AddItems.
            if (ctl is ComboBox)
                ((ComboBox)ctl).DropDownStyle = ComboBoxStyle.DropDownList;
            Controls.Add(label);
            Controls.Add(ctl);
            y += 28;
        }

        private void AddItems(ComboBox cbo, string[] texts, int[] values, int nSelect)
        {
            for (int i = 0; i < texts.Length; i++)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Text = texts[i];
                item.Value = values == null ? i : values[i];
                cbo.Items.Add(item);
            }
            // An empty list, such as when no serial port exists, is left with no selection.
            if (cbo.Items.Count > nSelect)
                cbo.SelectedIndex = nSelect;
        }

        private static int SelectedValue(ComboBox cbo)
        {
            // No selection gives -1, which OpenChannel rejects as a port index.
            return cbo.SelectedItem == null ? -1 : (int)((ComboBoxItem)cbo.SelectedItem).Value;
        }

        private void butOK_Click(object sender, EventArgs e)
        {
            // Fires only if a handler is attached, and nothing is opened here.
            if (onParaChangedEvent != null)
                onParaChangedEvent(txtMeterNo.Text, SelectedValue(cboLinkType), SelectedValue(cboPort), SelectedValue(cboBaudRate),
                    SelectedValue(cboStopBit), SelectedValue(cboDataBit), SelectedValue(cboParity));
        }
    }
}

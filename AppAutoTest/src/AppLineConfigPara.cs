/*
 * Shows meter and battery configuration panels on two tabs built when the form loads, and hands
 * each incoming reply to the panel on the selected tab. The constructor empties the designer pages
 * and docks the tab control. Load adds the meter page and then the battery page, docking one panel
 * into each. The tab control's SelectedIndexChanged handler keeps _nSelectIndex current, and
 * ExplainData reads it to pick the target panel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Ports;
using System.Media;

namespace AppAutoTest
{
    /// <summary>
    /// Tab host for meter and battery parameter panels; replies are routed to whichever tab is
    /// selected.
    /// </summary>
    public class AppLineConfigPara : AppAutoBase
    {
        private System.Windows.Forms.TabControl tabCtrlConfig;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private UCBatteryConfig _BatteryConfig = new UCBatteryConfig();
        private UCMeterConfig _MeterConfig = new UCMeterConfig();
        /// <summary>
        /// Starts at 0 and changes only in the selection handler, so replies arriving before the
        /// user switches tabs go to the meter panel.
        /// </summary>
        private int _nSelectIndex = 0;
        private System.ComponentModel.IContainer components = null;

        public AppLineConfigPara()
        {
            InitializeComponent();

            UIType = ModuleLampType._AppView_ConfigPara;
            // Placeholder pages are removed so page 0 is the meter panel and page 1 the battery
            // panel, matching the indexes tested in ExplainData.
            tabCtrlConfig.TabPages.Clear();
            tabCtrlConfig.Dock = DockStyle.Fill;
        }

        private void AppLineConfigPara_Load(object sender, EventArgs e)
        {
            int nIndex = 0;
            String strIndex = "";

            strIndex = JFBottomDLL.CMutilLanugae.S().GetTranslateNameByChinese("电表参数配置");
            // Adding by caption creates a new page whose text is the translated label.
            tabCtrlConfig.TabPages.Add(strIndex);
            _MeterConfig.Dock = DockStyle.Fill;
            _MeterConfig.Show();
            _MeterConfig.Parent = tabCtrlConfig.TabPages[nIndex++];
            tabCtrlConfig.SelectTab(0);
            strIndex = JFBottomDLL.CMutilLanugae.S().GetTranslateNameByChinese("电池参数配置");
            tabCtrlConfig.TabPages.Add(strIndex);
            _BatteryConfig.Dock = DockStyle.Fill;
            _BatteryConfig.Show();
            _BatteryConfig.Parent = tabCtrlConfig.TabPages[nIndex++];
            // Selecting tab 0 again keeps the meter page shown after the battery page is added.
            tabCtrlConfig.SelectTab(0);
        }


        /// <summary>
        /// Buffer and length are passed on unchanged; an index other than 0 or 1 drops the reply
        /// without any message.
        /// </summary>
        public override void ExplainData(Byte[] DataBuffer, Int32 nLen)
        {
            // Routing follows the visible tab, so a reply arriving after the user switches tabs
            // goes to the newly selected panel.
            if (_nSelectIndex == 0)
            {
                _MeterConfig.ExplainData(DataBuffer, nLen);
            }
            else if (_nSelectIndex == 1)
            {
                _BatteryConfig.ExplainData(DataBuffer, nLen);
            }
        }

        private void tabCtrlConfig_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when no page is selected, and ExplainData then sends the reply
            // to neither panel.
            _nSelectIndex = tabCtrlConfig.SelectedIndex;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tabCtrlConfig = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tabCtrlConfig.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabCtrlConfig
            // 
            this.tabCtrlConfig.Controls.Add(this.tabPage1);
            this.tabCtrlConfig.Controls.Add(this.tabPage2);
            this.tabCtrlConfig.Location = new System.Drawing.Point(71, 63);
            this.tabCtrlConfig.Name = "tabCtrlConfig";
            this.tabCtrlConfig.SelectedIndex = 0;
            this.tabCtrlConfig.Size = new System.Drawing.Size(200, 100);
            this.tabCtrlConfig.TabIndex = 0;
            this.tabCtrlConfig.SelectedIndexChanged += new System.EventHandler(this.tabCtrlConfig_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(192, 74);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(192, 74);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // AppLineConfigPara
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(671, 337);
            this.Controls.Add(this.tabCtrlConfig);
            this.Name = "AppLineConfigPara";
            this.Text = "AppLineConfigPara";
            this.Load += new System.EventHandler(this.AppLineConfigPara_Load);
            this.tabCtrlConfig.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}

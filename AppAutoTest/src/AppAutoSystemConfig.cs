/*
 * Shows a borderless form whose only tab, added when the form loads, holds the channel settings
 * panel, and passes that panel's parameter changes on to outside code. The constructor empties the
 * designer's two pages and docks the tab control. The Load handler then adds one translated page,
 * docks the panel into it and hooks the panel's event to OpenChannelControl, which re-raises the
 * same seven values through onParaChangedEvent. Each tab change is recorded in _nSelectIndex.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Ports;

namespace AppAutoTest
{
    /// <summary>
    /// Hosts the channel settings panel in a borderless tab control and relays its parameter
    /// changes to whoever subscribes to onParaChangedEvent.
    /// </summary>
    public class AppAutoSystemConfig : System.Windows.Forms.Form
    {
        private System.IO.Ports.SerialPort serialPort1;
        private System.Windows.Forms.TabControl tabCtrlConfig;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private int _nSelectIndex = 0;
        private UCSystemChannel _SystemChannel = new UCSystemChannel();
        private UCSystemPassWord  _SystemPassWord = new UCSystemPassWord();
        /// <summary>
        /// serialPort1 is created inside this container, so disposing the container in Dispose also
        /// disposes the port.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// This is a plain delegate field rather than an event, so an outside assignment with =
        /// replaces any handler already attached.
        /// </summary>
        public AutoTestMain.ParaChangedDelegate onParaChangedEvent;
   
        public AppAutoSystemConfig()
        {
            InitializeComponent();

            // Designer placeholder pages are dropped so the Load handler can add pages by index
            // starting at zero.
            tabCtrlConfig.TabPages.Clear();
            // Fill docking overrides the designer's 200 by 100 size at 40,44, so the tabs cover
            // the whole form.
            tabCtrlConfig.Dock = DockStyle.Fill;
        }

        private void AppAutoSystemConfig_Load(object sender, EventArgs e)
        {
            int nIndex = 0;
            String strIndex = "";

            // The page caption is the translation looked up by its Chinese key.
            strIndex = JFBottomDLL.CMutilLanugae.S().GetTranslateNameByChinese("通道配置");
            tabCtrlConfig.TabPages.Add(strIndex);
            _SystemChannel.Dock = DockStyle.Fill;
            _SystemChannel.Show();
            // Parenting to TabPages[nIndex++] relies on pages being added in the same order as the
            // panels; adding a page before this shifts every index.
            _SystemChannel.Parent = tabCtrlConfig.TabPages[nIndex++];
            // Re-raises the panel's channel settings through this form's own event, so subscribers
            // never attach to the inner panel directly.
            _SystemChannel.onParaChangedEvent += new AutoTestMain.ParaChangedDelegate(this.OpenChannelControl);
            tabCtrlConfig.SelectTab(0);
        }

        public void OpenChannelControl(String strMeterNo, Int32 nLinkType, Int32 PortNo, Int32 BoundNo, Int32 StopNo, Int32 DataNo, Int32 CRCNo)
        {
            // Nothing is raised when no one subscribed; the call is simply dropped.
            if (onParaChangedEvent != null)
                onParaChangedEvent(strMeterNo, nLinkType, PortNo, BoundNo, StopNo, DataNo, CRCNo);
        }

        private void tabCtrlConfig_SelectedIndexChanged(object sender, EventArgs e)
        {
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
            this.components = new System.ComponentModel.Container();
            this.serialPort1 = new System.IO.Ports.SerialPort(this.components);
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
            this.tabCtrlConfig.Location = new System.Drawing.Point(40, 44);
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
            // AppAutoSystemConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(639, 268);
            this.Controls.Add(this.tabCtrlConfig);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "AppAutoSystemConfig";
            this.Text = "AppAutoSystemConfig";
            this.Load += new System.EventHandler(this.AppAutoSystemConfig_Load);
            this.tabCtrlConfig.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}

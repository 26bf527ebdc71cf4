/*
 * A tabbed view hosts two user controls, one per tab, and passes incoming data to the control on
 * the selected tab. The constructor clears the designer's pages, and Load then adds two translated
 * pages and places the group control on page 0 and the single control on page 1.
 * SelectedIndexChanged keeps _nSelectIndex in step with the tab control, and ExplainData uses it
 * to pick the receiver.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Ports;
using System.Media;

namespace AppAutoTest
{
    public class AppLineControl : AppAutoBase
    {
        private System.Windows.Forms.TabControl tabCtrlConfig;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        /// <summary>
        /// Both controls are created with the form and only get a parent during Load.
        /// </summary>
        private UCLineGroupControl _GroupControl = new UCLineGroupControl();
        private UCSingleControl _SingleControl= new UCSingleControl();
        /// <summary>
        /// Starts at 0, which matches the first tab that Load selects.
        /// </summary>
        private int _nSelectIndex = 0;
        private System.ComponentModel.IContainer components = null;

        public AppLineControl()
        {
            InitializeComponent();

            UIType = ModuleLampType._AppView_ControlPara;
            // Drops the designer's pages, so the pages Load adds become indexes 0 and 1.
            tabCtrlConfig.TabPages.Clear();
            tabCtrlConfig.Dock = DockStyle.Fill;
        }

        private void AppLineControl_Load(object sender, EventArgs e)
        {
            int nIndex = 0;
            String strIndex = "";

            strIndex = JFBottomDLL.CMutilLanugae.S().GetTranslateNameByChinese("实时控制");
            tabCtrlConfig.TabPages.Add(strIndex);
            _GroupControl.Dock = DockStyle.Fill;
            _GroupControl.Show();
            // nIndex++ ties each control to the page added just before it, keeping page order and
            // control order aligned.
            _GroupControl.Parent = tabCtrlConfig.TabPages[nIndex++];
            tabCtrlConfig.SelectTab(0);

            strIndex = JFBottomDLL.CMutilLanugae.S().GetTranslateNameByChinese("缺省控制");
            tabCtrlConfig.TabPages.Add(strIndex);
            _SingleControl.Dock = DockStyle.Fill;
            _SingleControl.Show();
            _SingleControl.Parent = tabCtrlConfig.TabPages[nIndex++];
        }


        public override void ExplainData(Byte[] DataBuffer, Int32 nLen)
        {
            // Only indexes 0 and 1 have a receiver; any other index, such as -1 with no tab
            // selected, discards the data.
            if (_nSelectIndex == 0)
            {
                _GroupControl.ExplainData(DataBuffer, nLen);
            }
            if (_nSelectIndex == 1)
            {
                _SingleControl.ExplainData(DataBuffer, nLen);
            }
           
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
            this.tabCtrlConfig.Location = new System.Drawing.Point(33, 21);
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
            // AppLineControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(710, 330);
            this.Controls.Add(this.tabCtrlConfig);
            this.Name = "AppLineControl";
            this.Text = "AppLineControl";
            this.Load += new System.EventHandler(this.AppLineControl_Load);
            this.tabCtrlConfig.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}

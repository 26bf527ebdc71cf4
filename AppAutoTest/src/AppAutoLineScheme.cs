/*
 * Builds a tabbed schedule panel. The constructor clears the designer pages, Load adds one page
 * per editor and parents each editor to it, and tab changes update _nSelectIndex. ExplainData
 * reads that index to route each reply. The base class calls ExplainData only while the scheme
 * view is selected, and the index picks at most one editor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using System.Net.Sockets;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Odbc;

using Common;
using JFBottomDLL;
using AutoTestMain;

namespace AppAutoTest
{
    /// <summary>
    /// Hosts three schedule editors in tabs: schedule set (0), daily plan (1) and weekly plan (2).
    /// A reply goes only to the editor of the selected tab.
    /// </summary>
    public class AppAutoLineScheme : AppAutoBase
    {
        private System.Windows.Forms.TabControl tabCtrlConfig;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;

        /// <summary>
        /// The editors are created once with the panel and are never recreated. Load only gives
        /// each one a page as its parent, so an editor keeps its contents across tab switches.
        /// </summary>
        UCLineScheme _LineScheme = new UCLineScheme();
        UCLineDayScheme _DayScheme = new UCLineDayScheme();
        UCLineWeekScheme _WeekScheme = new UCLineWeekScheme();
        /// <summary>
        /// This holds the index of the current tab. Any value outside 0 to 2, such as -1 when no
        /// tab is selected, routes replies to no editor.
        /// </summary>
        int _nSelectIndex = 0;

        private System.ComponentModel.IContainer components = null;

        public AppAutoLineScheme()
        {
            InitializeComponent();

            UIType = ModuleLampType._AppView_Scheme;

            // Designer pages are removed so Load can add the editor pages in the fixed order
            // ExplainData expects.
            tabCtrlConfig.TabPages.Clear();
        }

        
        private void AppAutoLineScheme_Load(object sender, EventArgs e)
        {
            int i = 0;
            string strInfo = "";

            strInfo = CMutilLanugae.S().GetTranslateNameByChinese("策略集");
            tabCtrlConfig.TabPages.Add(strInfo);
            _LineScheme.Dock = DockStyle.Fill;
            _LineScheme.Show();
            // Post-increment ties each editor to the page just added. Page order must match the
            // index checks in ExplainData.
            _LineScheme.Parent = tabCtrlConfig.TabPages[i++];
            // Selecting the first page right after adding it keeps the shown tab in line with the
            // starting value 0 of _nSelectIndex.
            tabCtrlConfig.SelectTab(0);

            strInfo = CMutilLanugae.S().GetTranslateNameByChinese("日策略方案");
            tabCtrlConfig.TabPages.Add(strInfo);
            _DayScheme.Dock = DockStyle.Fill;
            _DayScheme.Show();
            _DayScheme.Parent = tabCtrlConfig.TabPages[i++];

            strInfo = CMutilLanugae.S().GetTranslateNameByChinese("周策略方案");
            tabCtrlConfig.TabPages.Add(strInfo);
            _WeekScheme.Dock = DockStyle.Fill;
            _WeekScheme.Show();
            _WeekScheme.Parent = tabCtrlConfig.TabPages[i++];
        }

        /// <summary>
        /// The buffer and length are passed on unchanged, and the chosen editor decodes the frame
        /// itself.
        /// </summary>
        public override void ExplainData(byte[] DataBuffer, int nLen)
        {
            if (_nSelectIndex == 0)
            {
                _LineScheme.ExplainData(DataBuffer, nLen);
            }
            if (_nSelectIndex == 1)
            {
                _DayScheme.ExplainData(DataBuffer, nLen);
            }
            if(_nSelectIndex == 2)
            {
                _WeekScheme.ExplainData(DataBuffer, nLen);
            }
        }

        private void tabCtrlConfig_SelectedIndexChanged(object sender, EventArgs e)
        {
            // _nSelectIndex starts at 0 to match the first tab, which Load selects.
            _nSelectIndex = tabCtrlConfig.SelectedIndex;
        }

        /// <summary>
        /// Through base.Dispose, the panel is also detached from the server manager's reply event.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The two pages added here are placeholders, which the constructor removes right after
        /// this call.
        /// </summary>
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
            this.tabCtrlConfig.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabCtrlConfig.Location = new System.Drawing.Point(0, 0);
            this.tabCtrlConfig.Name = "tabCtrlConfig";
            this.tabCtrlConfig.SelectedIndex = 0;
            this.tabCtrlConfig.Size = new System.Drawing.Size(614, 340);
            this.tabCtrlConfig.TabIndex = 0;
            this.tabCtrlConfig.SelectedIndexChanged += new System.EventHandler(this.tabCtrlConfig_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(606, 314);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(276, 178);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // AppAutoLineScheme
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(614, 340);
            this.Controls.Add(this.tabCtrlConfig);
            this.Name = "AppAutoLineScheme";
            this.Text = "AppAutoLineScheme";
            this.Load += new System.EventHandler(this.AppAutoLineScheme_Load);
            this.tabCtrlConfig.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}

/*
 * Shows communication messages in a dockable bottom tool window. Callers on any thread pass a type
 * code and payload to TranShowMSG, which re-posts itself to the UI thread when needed. It routes
 * type 0 and 1 strings to the colour-coded message panel and type 2 payloads to the event list
 * panel. The constructor rebuilds the tab control so its single tab hosts the message panel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using JFBottomDLL;

namespace AppBasicForm
{
    public class MSGShowWindow : ToolWindow
    {
        private System.Windows.Forms.TabControl tabCtrlExplain;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TextBox textBox1;
        private static MSGShowWindow _this;
        private System.ComponentModel.IContainer components = null;

        private delegate void ShowTextInRichTextDelegate(int nType, string strText, bool bHighlight, Color color);

        /// <summary>
        /// Creates the shared window on the first call and returns that same object on every later
        /// call.
        /// </summary>
        public static MSGShowWindow S()
        {
            if (_this == null)
            {
                _this = new MSGShowWindow();
            }
            return _this;
        }
        private delegate void ShowTextDelegate(int nType, object obj);
        private UCDataMSGShow _DataMsg = new UCDataMSGShow();
        private UCExplainShow _DataExplain = new UCExplainShow();
        private UCEventListShow _EventList = new UCEventListShow();

        public MSGShowWindow()
        {
            InitializeComponent();
            // Removes the designer's placeholder tab along with its text box, so the translated
            // tab added next is the only page.
            tabCtrlExplain.TabPages.Clear();
            tabCtrlExplain.SelectedIndex = 0;
            tabCtrlExplain.TabPages.Add(CMutilLanugae.S().GetTranslateNameByChinese("通讯报文"));
            // With one page, Count-1 is 0; selecting it makes SelectedTab the new page so the
            // message panel can be parented to it.
            tabCtrlExplain.SelectTab(tabCtrlExplain.TabPages.Count-1);
            _DataMsg.Dock = DockStyle.Fill;
            _DataMsg.Show();
            _DataMsg.Parent = tabCtrlExplain.SelectedTab;
            tabCtrlExplain.SelectTab(0);
            // The panels' handles are made here on the UI thread, so a worker's message is posted
            // to it even before the window is first shown.
            IntPtr handle = _DataMsg.Handle;
            handle = _EventList.Handle;
        }

        /// <summary>
        /// nType picks the target: 0 or 1 go to the message panel, 2 to the event list, and other
        /// values are dropped. Off the UI thread the call is queued with BeginInvoke on the target
        /// panel and returns at once. The queued call re-enters this method on the UI thread.
        /// </summary>
        public void TranShowMSG(int nType, object obj)
        {
            if (0 == nType || 1 == nType)
            {
                if (_DataMsg.InvokeRequired)
                {
                    ShowTextDelegate d = new ShowTextDelegate(TranShowMSG);
                    _DataMsg.BeginInvoke(d, nType, obj);

                }
                else
                {                    
                    // For types 0 and 1, obj must be a string; the cast throws for any other type.
                    string strSend = (string)obj;
                    // Translated markers are checked in order: text with the first is blue,
                    // otherwise text with the second is green, otherwise black, so a line holding
                    // both is blue.
                    Color color = Color.Black;
                    if (strSend.Contains(CMutilLanugae.S().GetTranslateNameByChinese("发送:")))
                    {
                        color = Color.Blue;
                    }
                    else if (strSend.Contains(CMutilLanugae.S().GetTranslateNameByChinese("接收:")))
                    {
                        color = Color.Green;
                    }
                    _DataMsg.ShowClientTextAMessage(strSend, color);
                }
            }
            else if (1 == nType)
            {
                if(_DataExplain.InvokeRequired)
                {
                    ShowTextDelegate d = new ShowTextDelegate(TranShowMSG);
                    _DataExplain.BeginInvoke(d, nType, obj);
                }
            }
            else if( 2 == nType)
            {
                if (_EventList.InvokeRequired)
                {
                    ShowTextDelegate d = new ShowTextDelegate(TranShowMSG);
                    _EventList.BeginInvoke(d, nType, obj);
                }
                else
                {
                    _EventList.ShowEventRecord(obj);                    
                }
            }
        }

        /// <summary>
        /// Empties only the message panel; the event list keeps its rows.
        /// </summary>
        public void Clear()
        {
            _DataMsg.Clear();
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
            this.tabCtrlExplain = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.tabCtrlExplain.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabCtrlExplain
            // 
            this.tabCtrlExplain.Controls.Add(this.tabPage1);
            this.tabCtrlExplain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabCtrlExplain.Location = new System.Drawing.Point(0, 2);
            this.tabCtrlExplain.Name = "tabCtrlExplain";
            this.tabCtrlExplain.SelectedIndex = 0;
            this.tabCtrlExplain.Size = new System.Drawing.Size(936, 373);
            this.tabCtrlExplain.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.textBox1);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(928, 347);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // textBox1
            // 
            this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox1.Location = new System.Drawing.Point(3, 3);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(922, 341);
            this.textBox1.TabIndex = 0;
            // 
            // MSGShowWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(936, 377);
            this.Controls.Add(this.tabCtrlExplain);
            this.HideOnClose = true;
            this.Name = "MSGShowWindow";
            this.Padding = new System.Windows.Forms.Padding(0, 2, 0, 2);
            this.ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.DockBottomAutoHide;
            this.TabText = "";
            this.Text = "";
            this.tabCtrlExplain.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}

/*
 * Shows event records in a details-mode list, newest first, with at most 500 rows. The
 * row-building helper marshals itself onto the UI thread when called from another thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AppBasicForm
{
    /// <summary>
    /// 实时状态检测显示用控件
    /// </summary>
    public class UCEventListShow : UserControl
    {
        private System.Windows.Forms.ListView listView1;
        private System.ComponentModel.IContainer components = null;

        private delegate void ShowEventRecordDelegate(object objEvent);
        private delegate void PutEventInfoInListViewDelegate( int nObjectType,int nObjectID, int nEventType,
			string strTime, string strEvent, string strContent, string strExplain);
        public UCEventListShow()
        {            
            InitializeComponent();
			// The designer leaves the list in List mode; Details is needed for the six column
			// headers added below to show.
			listView1.View = View.Details;
			listView1.Columns.Add("序号", 80, HorizontalAlignment.Left);
			listView1.Columns.Add("发生时间", 150, HorizontalAlignment.Left);
			listView1.Columns.Add("事件类型", 200, HorizontalAlignment.Left);
			listView1.Columns.Add("事件内容", 300, HorizontalAlignment.Left);
			listView1.Columns.Add("备注", 100, HorizontalAlignment.Left);
			listView1.Columns.Add("是否处理", 200, HorizontalAlignment.Left);
			listView1.Items.Clear();

        }

        /// <summary>
        /// 显示事件记录
        /// </summary>
        /// <param name="objEvent"></param>
		public void ShowEventRecord(object objEvent)
		{
		}

		/// <summary>
		/// Off the UI thread the call is queued on this control with BeginInvoke and returns. The
		/// queued call re-enters here on the UI thread and builds the row.
		/// </summary>
		private void PutEventInfoInListView(int nObjectType,int nObjectID, int nEventType,
			string strTime, string strEvent, string strContent, string strExplain)
		{
			if(listView1.InvokeRequired)
			{
				PutEventInfoInListViewDelegate DelegatePutEventInfoInListView = new PutEventInfoInListViewDelegate(PutEventInfoInListView);
				this.BeginInvoke(DelegatePutEventInfoInListView, new object[] { nObjectType, nObjectID, nEventType,
					strTime, strEvent, strContent, strExplain });
			}
			else
			{
				ListViewItem eventInfo = new ListViewItem();

				eventInfo.SubItems.Clear();
				eventInfo.SubItems[0].Text = "";
				eventInfo.SubItems.Add(strTime);
				eventInfo.SubItems.Add(strEvent);
				eventInfo.SubItems.Add(strContent);
				eventInfo.SubItems.Add(strExplain);
				eventInfo.SubItems.Add("未处理");
				// Object type, object ID and event type are stored as subitems past the six
				// defined columns, so they travel with the row without a header.
				eventInfo.SubItems.Add(nObjectType.ToString());
				eventInfo.SubItems.Add(nObjectID.ToString());
				eventInfo.SubItems.Add(nEventType.ToString());

				// At 500 rows the whole list is emptied rather than trimmed, so the 501st event
				// starts a fresh list.
				if( 500 <= listView1.Items.Count)
				{
					listView1.Items.Clear();
				}
				// The number is the row count before insertion plus one, at least two digits: the
				// third row added shows 03, and numbering restarts at 01 after a clear. New rows
				// go on top, so numbers fall going down.
				eventInfo.SubItems[0].Text = string.Format("{0:D2}", listView1.Items.Count+1);
				listView1.Items.Insert(0, eventInfo);
				listView1.Items[0].EnsureVisible();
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

        private void InitializeComponent()
        {
            this.listView1 = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(869, 301);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.List;
            // 
            // UCEventListShow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listView1);
            this.Name = "UCEventListShow";
            this.Size = new System.Drawing.Size(869, 301);
            this.ResumeLayout(false);
        }
    }
}

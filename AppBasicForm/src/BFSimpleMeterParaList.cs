/*
 * Edits the meter records of one terminal in a grid and writes changes to the cached Co_Para_Point
 * table only when Save is pressed. Each row's hidden code cell keeps the PointID as its value and
 * an edit state in its Tag. Load fills the grid, and Add, Delete and cell edits set the Tag. Save
 * validates the rows, then writes or deletes them and resets the Tags.
 */
using System;
using System.Data;
using System.Windows.Forms;
using DataDealCache;
using JFBottomDLL;

namespace AppBasicForm
{
    /// <summary>
    /// 终端下的电表（测点）列表：增加、删除、修改后保存到Co_Para_Point
    /// 编码列的Tag：0=未改，1=新增，2=删除，3=修改
    /// </summary>
    public class BFSimpleMeterParaList : Form
    {
        private DataGridView dataGridView1 = new DataGridView();
        private Button btnAdd = new Button();
        private Button btnDel = new Button();
        private Button btnSave = new Button();
        /// <summary>
        /// The column names are also the keys used to find cells, and the first one, the code, is
        /// hidden.
        /// </summary>
        private string[] _colTitleName = new string[] { "编码", "电表名称", "表序号", "电表地址" };

        /// <summary>
        /// 所属终端，-1表示没有终端
        /// </summary>
        public int RtuID { get; set; }

        public BFSimpleMeterParaList()
        {
            // RtuID must be set to a terminal before the form loads. Left at -1, the buttons are
            // disabled and the grid stays empty.
            RtuID = -1;
            Text = "电表信息";
            ClientSize = new System.Drawing.Size(520, 320);
            foreach (string strTitle in _colTitleName)
                dataGridView1.Columns.Add(strTitle, strTitle);
            dataGridView1.Columns[0].Visible = false;
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.Dock = DockStyle.Fill;
            dataGridView1.CellValueChanged += new DataGridViewCellEventHandler(dataGridView1_CellValueChanged);
            FlowLayoutPanel panel = new FlowLayoutPanel();
            panel.Dock = DockStyle.Bottom;
            panel.Height = 32;
            btnAdd.Text = "增加";
            btnDel.Text = "删除";
            btnSave.Text = "保存";
            btnAdd.Click += new EventHandler(btnAdd_Click);
            btnDel.Click += new EventHandler(btnDel_Click);
            btnSave.Click += new EventHandler(btnSave_Click);
            panel.Controls.AddRange(new Control[] { btnAdd, btnDel, btnSave });
            Controls.Add(dataGridView1);
            Controls.Add(panel);
            Load += new EventHandler(BFSimpleMeterParaList_Load);
        }

        private void BFSimpleMeterParaList_Load(object sender, EventArgs e)
        {
            btnAdd.Enabled = btnDel.Enabled = btnSave.Enabled = RtuID >= 0;
            DataTable dt = CCacheServer.GetObjectParaTable("Co_Para_Point");
            if (dt == null || RtuID < 0)
                return;
            foreach (DataRow row in dt.Rows)
            {
                // IDs are compared as text, so the table's RtuID column can hold any type.
                if (row["RtuID"].ToString() != RtuID.ToString())
                    continue;
                int nRowNo = dataGridView1.Rows.Add();
                dataGridView1.Rows[nRowNo].Cells["编码"].Value = Convert.ToInt32(row["PointID"]);
                dataGridView1.Rows[nRowNo].Cells["电表名称"].Value = row["PointName"].ToString();
                dataGridView1.Rows[nRowNo].Cells["表序号"].Value = row["MeterIndex"].ToString();
                dataGridView1.Rows[nRowNo].Cells["电表地址"].Value = row["MeterAddress"].ToString();
                // The Tag is set after the values, so the changes raised while filling see a null
                // Tag and do not mark the row modified.
                dataGridView1.Rows[nRowNo].Cells["编码"].Tag = 0;
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // The new code is one above both the table's largest PointID and every code in the
            // grid, hidden or unsaved: a table max of 7 with an unsaved row 9 gives 10.
            int nMaxID = CCacheServer.GetMaxKeyID("Co_Para_Point", "PointID");
            for (int i = 0; i < dataGridView1.RowCount; i++)
                nMaxID = Math.Max(nMaxID, (int)dataGridView1.Rows[i].Cells["编码"].Value);
            int nRowNo = dataGridView1.Rows.Add();
            dataGridView1.Rows[nRowNo].Cells["编码"].Value = nMaxID + 1;
            // The meter index defaults to the new row's position, counting hidden rows.
            dataGridView1.Rows[nRowNo].Cells["表序号"].Value = dataGridView1.RowCount - 1;
            dataGridView1.Rows[nRowNo].Cells["编码"].Tag = 1;
        }

        private void btnDel_Click(object sender, EventArgs e)
        {
            if (dataGridView1.CurrentRow == null)
                return;
            if (MessageBox.Show("确定删除该记录吗?", "删除提示", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                // Deletion waits for Save: the row is only hidden and flagged here, and the record
                // is removed when Save runs.
                dataGridView1.CurrentRow.Cells["编码"].Tag = 2;
                dataGridView1.CurrentRow.Visible = false;
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Added and modified rows are checked first, so one missing address stops the save
            // before anything is written.
            for (int i = 0; i < dataGridView1.RowCount; i++)
            {
                DataGridViewRow row = dataGridView1.Rows[i];
                int nEditFlag = row.Cells["编码"].Tag == null ? 0 : (int)row.Cells["编码"].Tag;
                if (nEditFlag == 1 || nEditFlag == 3)
                {
                    if (Convert.ToString(row.Cells["电表地址"].Value).Length < 1)
                    {
                        MessageBox.Show("请输入电表地址！");
                        return;
                    }
                }
            }
            for (int i = 0; i < dataGridView1.RowCount; i++)
            {
                DataGridViewRow row = dataGridView1.Rows[i];
                int nEditFlag = row.Cells["编码"].Tag == null ? 0 : (int)row.Cells["编码"].Tag;
                int nPointID = (int)row.Cells["编码"].Value;
                if (nEditFlag == 1 || nEditFlag == 3)
                {
                    CSaveDataInDB saveD = new CSaveDataInDB("Co_Para_Point");
                    saveD.AddIntValueInList("PointID", nPointID, true);
                    saveD.AddTextValueInList("PointName", Convert.ToString(row.Cells["电表名称"].Value));
                    saveD.AddIntValueInList("RtuID", RtuID);
                    // A non-numeric index is stored as 0 by StringToIntValue.
                    saveD.AddIntValueInList("MeterIndex", Common.GlobalBaseFun.StringToIntValue(Convert.ToString(row.Cells["表序号"].Value)));
                    saveD.AddTextValueInList("MeterAddress", Convert.ToString(row.Cells["电表地址"].Value));
                    // Added and modified rows both go through UpdateRecordInParaTable, then return
                    // to state 0.
                    CCacheServer.UpdateRecordInParaTable(saveD);
                    row.Cells["编码"].Tag = 0;
                }
                else if (nEditFlag == 2)
                {
                    // Stepping i back keeps the row after the removed one from being skipped.
                    dataGridView1.Rows.RemoveAt(i--);
                    CCacheServer.DeleteRecordFromTable("Co_Para_Point", "PointID", nPointID);
                }
            }
        }

        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Changes in the hidden code column are ignored.
            if (e.RowIndex < 0 || e.ColumnIndex == 0)
                return;
            // Only unchanged rows become modified, so a new row keeps state 1 and a deleted one
            // keeps state 2 through later edits.
            if (dataGridView1.Rows[e.RowIndex].Cells["编码"].Tag is int && (int)dataGridView1.Rows[e.RowIndex].Cells["编码"].Tag == 0)
                dataGridView1.Rows[e.RowIndex].Cells["编码"].Tag = 3;
        }
    }
}

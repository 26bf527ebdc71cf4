/*
 * Edits the cached RTU parameter table in a grid and writes changes back through the cache server.
 * Rows come from Co_Para_Rtu on load. The status and channel columns are edited through two
 * drop-down pickers floated over the current cell, which put the display text in the cell's Value
 * and the numeric code in its Tag. Each row's state lives in the Tag of its hidden ID cell: 0
 * unchanged, 1 added, 2 deleted, 3 changed. Nothing reaches the cache until Save, which first
 * validates every added or changed row, then updates those rows and removes deleted ones.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DataDealCache;
using JFBottomDLL;
using Common;

namespace AppBasicForm
{
    public partial class BFRtuParaList : Form
    {
        /// <summary>
        /// Columns and pickers are built here, before Load fills rows, because LoadPara addresses
        /// cells by column name.
        /// </summary>
        public BFRtuParaList()
        {
            InitializeComponent();
            ShowGridColTitle();
        }
        /// <summary>
        /// The index doubles as the status code: ╳ is 0 and √ is 1, matching the picker item values
        /// and the RtuStatus field.
        /// </summary>
        string[] RtuStatusArray = new string[2]{"╳","√"};
        /// <summary>
        /// Each title is both header text and column name, so every cell lookup uses these strings;
        /// renaming one here breaks each lookup by that name.
        /// </summary>
        private string[] _colTitleName = new string[]{"编码", "设备名称", "设备状态", "设备地址", "密码", "所属通道", "抄读方案"};
        ComboBox cbo_ChanList = new ComboBox();
        ComboBox cbo_StatusList = new ComboBox();
        /// <summary>
        /// Set by SelectionChanged; stays -1 until a fully filled row is selected.
        /// </summary>
        private int _nRtuID=-1;

        private void BFRtuParaList_Load(object sender, EventArgs e)
        {
            LoadPara();
        }

        private void ShowGridColTitle()
        {
            dataGridView1.Rows.Clear();
            dataGridView1.Columns.Clear();
            foreach (string m in _colTitleName)
            {
                dataGridView1.Columns.Add(m, m);
            }
            // The first column holds the RtuID and, in its Tag, the row's edit flag.
            dataGridView1.Columns[0].Visible = false;
            // With no placeholder new-row, every row comes from LoadPara or Add and so gets a
            // flag.
            dataGridView1.AllowUserToAddRows = false;

            //设备状态下拉框
            cbo_StatusList.DropDownStyle = ComboBoxStyle.DropDownList;
            int index = 0;
            foreach( string s  in RtuStatusArray)
            {
                ComboBoxItem itemS = new ComboBoxItem();
                itemS.Text = s;
                itemS.Value = index++;
                cbo_StatusList.Items.Add(itemS);
            }
            if (cbo_StatusList.Items.Count > 0)
                cbo_StatusList.SelectedIndex = 0;

            cbo_StatusList.Visible = false;
            // The handler is attached after the default selection is set, so choosing index 0
            // above writes into no cell.
            cbo_StatusList.SelectedIndexChanged += new EventHandler(cbo_SelectedIndexChanged);
            // As children of the grid, the pickers share its coordinates, so a rectangle from
            // GetCellDisplayRectangle can place them directly.
            dataGridView1.Controls.Add(cbo_StatusList);

            //所属通道
            cbo_ChanList.DropDownStyle = ComboBoxStyle.DropDownList;
            // Item values come from int.Parse, which throws on a ChannelID that is not an integer.
            DataTable dt = CCacheServer.GetObjectParaTable("Def_Channel");
            if (dt!=null)
            {
                foreach(DataRow row in dt.Rows)
                {
                    ComboBoxItem item = new ComboBoxItem();
                    item.Text = row["Descript"].ToString();
                    item.Value = int.Parse(row["ChannelID"].ToString());
                    cbo_ChanList.Items.Add(item);
                }
            }
            if(cbo_ChanList.Items.Count > 0)
                cbo_ChanList.SelectedIndex = 0;

            cbo_ChanList.Visible = false;
            cbo_ChanList.SelectedIndexChanged += new EventHandler(cbo_SelectedIndexChanged);
            dataGridView1.Controls.Add(cbo_ChanList);
        }

        /// <summary>
        /// Shared by both pickers. The chosen text goes into the current cell's Value, which raises
        /// CellValueChanged and flags the row 3, and the code goes into its Tag, which Save reads
        /// for RtuStatus and Channel1.
        /// </summary>
        private void cbo_SelectedIndexChanged(object sender , EventArgs e)
        {
            ComboBox cbo = (ComboBox)sender;
            ComboBoxItem item = (ComboBoxItem)cbo.SelectedItem;
            dataGridView1.CurrentCell.Value = item.Text;
            dataGridView1.CurrentCell.Tag = item.Value;
        }

        private void LoadPara() 
        {
            DataTable dt = CCacheServer.GetObjectParaTable("Co_Para_Rtu");
            if (dt != null)
            {
                for (int i = 0; i < dt.Rows.Count; ++i)
                {
                    int nRowNo = dataGridView1.Rows.Add();

                    // Stored as a boxed int, which the (int) casts in Add, Save and
                    // SelectionChanged rely on.
                    dataGridView1.Rows[nRowNo].Cells["编码"].Value = Convert.ToInt32(dt.Rows[i]["RtuID"].ToString());
                    dataGridView1.Rows[nRowNo].Cells["设备名称"].Value = dt.Rows[i]["RtuName"].ToString();

                    // Only the exact string "1" counts as enabled; any other value, including an
                    // empty one, shows ╳ with Tag 0.
                    if (dt.Rows[i]["RtuStatus"].ToString() == "1")
                        dataGridView1.Rows[nRowNo].Cells["设备状态"].Value = RtuStatusArray[1];
                    else
                        dataGridView1.Rows[nRowNo].Cells["设备状态"].Value = RtuStatusArray[0];
                    dataGridView1.Rows[nRowNo].Cells["设备状态"].Tag = (dt.Rows[i]["RtuStatus"].ToString() == "1") ? 1 : 0;

                    dataGridView1.Rows[nRowNo].Cells["设备地址"].Value = dt.Rows[i]["RtuAddress"].ToString();
                    dataGridView1.Rows[nRowNo].Cells["密码"].Value = dt.Rows[i]["HighPwd"].ToString();
                    // The cell shows the channel's description, while the Tag keeps the numeric ID
                    // that Save writes back.
                    dataGridView1.Rows[nRowNo].Cells["所属通道"].Value =GetChannelNameByID(dt.Rows[i]["Channel1"].ToString());
                    dataGridView1.Rows[nRowNo].Cells["所属通道"].Tag = GlobalBaseFun.StringToIntValue(dt.Rows[i]["Channel1"].ToString());
                    // The scheme is kept only in the Tag and carried through to Save, since this
                    // column is given no Value.
                    dataGridView1.Rows[nRowNo].Cells["抄读方案"].Tag = GlobalBaseFun.StringToIntValue(dt.Rows[i]["ReadschemeID"].ToString());
                    // Flag 0 means the row is unchanged, so save skips it; set last, since each
                    // value filled in above marks the row 3.
                    dataGridView1.Rows[nRowNo].Cells["编码"].Tag = 0;
                }
            }
        }

        /// <summary>
        /// Finds the description by comparing ID strings. Returns "未定义" when the channel table is
        /// missing or the ID is empty, and an empty string when no row matches; that empty text
        /// fails the channel check in CheckParaIfOK once the row is edited and saved.
        /// </summary>
        private string GetChannelNameByID(String strChanID)
        {
            DataTable dt = CCacheServer.GetObjectParaTable("Def_Channel");
            if (dt == null || strChanID.Length <1)
                return "未定义";
            string strName = "";
            foreach(DataRow row in  dt.Rows)
            {
                if(row["ChannelID"].ToString() == strChanID)
                {
                    strName = row["Descript"].ToString() ;
                    break;
                }
            }
            return strName;
        }

        /// <summary>
        /// Picker positions were taken from the old cell rectangle, so both are hidden until the
        /// next cell change places them again.
        /// </summary>
        private void dataGridView1_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            cbo_ChanList.Visible = false;
            cbo_StatusList.Visible = false;
        }

        /// <summary>
        /// Only the channel picker is hidden on scroll; the status picker stays where it was
        /// placed.
        /// </summary>
        private void dataGridView1_Scroll(object sender, ScrollEventArgs e)
        {
            cbo_ChanList.Visible = false;
        }

        /// <summary>
        /// Returns the index of the first item whose text equals strText, or 0 when none does. For
        /// example, "√" in the status picker gives 1, and an unknown text gives 0.
        /// </summary>
        private int GetControlSelectIndex(ComboBox cbo, string strText)
        {
            int index = 0;
            for (int i = 0; i < cbo.Items.Count; ++i)
            {
                ComboBoxItem item = (ComboBoxItem)cbo.Items[i];
                if (item != null)
                {
                    if (item.Text == strText)
                    {
                        index = i;
                        break;
                    }
                }
            }
            return index;
        }
        //当前的单元格是 否下拉列表中ID等
        private void dataGridView1_CurrentCellChanged(object sender, EventArgs e)
        {
            // Exceptions are swallowed. With no current cell, the access below throws after both
            // pickers are already hidden, so they simply stay hidden.
            try
            {
                // Only the current cell's picker is shown: a picker left over another cell would write into this one.
                cbo_ChanList.Visible = false;
                cbo_StatusList.Visible = false;
                int colIndex =dataGridView1.CurrentCell.ColumnIndex;
                // With cutOverflow false, the rectangle covers the whole cell even when the cell
                // is partly scrolled out of view.
                Rectangle rect = dataGridView1.GetCellDisplayRectangle(dataGridView1.CurrentCell.ColumnIndex, dataGridView1.CurrentCell.RowIndex, false);
                string strColName = dataGridView1.Columns[colIndex].Name;
                if (strColName == "所属通道")
                {
                    if (dataGridView1.CurrentCell.Value != null)
                    {
                        // Matching the cell's text keeps the picker from writing a different value
                        // into this cell as it opens; an unmatched text selects item 0, which may
                        // overwrite the cell with the first item's text.
                        cbo_ChanList.SelectedIndex = GetControlSelectIndex(cbo_ChanList, dataGridView1.CurrentCell.Value.ToString());
                    }
                    cbo_ChanList.Left = rect.Left;
                    cbo_ChanList.Top = rect.Top;
                    cbo_ChanList.Width = rect.Width;
                    cbo_ChanList.Height = rect.Height;
                    cbo_ChanList.Visible = true;
                }
                else if (strColName == "设备状态")
                {
                    if (dataGridView1.CurrentCell.Value != null)
                    {
                        cbo_StatusList.SelectedIndex = GetControlSelectIndex(cbo_StatusList, dataGridView1.CurrentCell.Value.ToString());
                    }
                    cbo_StatusList.Left = rect.Left;
                    cbo_StatusList.Top = rect.Top;
                    cbo_StatusList.Width = rect.Width;
                    cbo_StatusList.Height = rect.Height;
                    cbo_StatusList.Visible = true;
                }
            }
            catch
            {
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {           
            // Next ID is the largest RtuID in the cache or the grid (rows added but not yet saved)
            // plus one; with IDs 3 and 7 it is 8, and with an empty table it is 1.
            int nRowNo = dataGridView1.Rows.Add();
            //求得最大ID号 ,自动加1
            DataTable dt = CCacheServer.GetObjectParaTable("Co_Para_Rtu");
            int nMaxID = 0,id=0;
            if (dt!=null)
            foreach (DataRow r in dt.Rows)
            {
                id=int.Parse(r["RtuID"].ToString());
                if (id > nMaxID)
                    nMaxID =id;
            }
            // Rows hidden by Delete are still in the grid, so their IDs count here and are not
            // reused before Save. The new row's own ID cell is still null and is skipped.
            foreach (DataGridViewRow r in dataGridView1.Rows)
                if (r.Cells["编码"].Value != null && (int)r.Cells["编码"].Value > nMaxID)
                    nMaxID = (int)r.Cells["编码"].Value;
            nMaxID++;
            dataGridView1.Rows[nRowNo].Cells["编码"].Value = nMaxID;
            // The flag is set after Value, since a value change marks its row 3.
            dataGridView1.Rows[nRowNo].Cells["编码"].Tag = 1;
            // The scheme defaults to 0. The status Tag stays null unless a status is picked, and
            // Save's Convert.ToInt32 turns that null into 0.
            dataGridView1.Rows[nRowNo].Cells["抄读方案"].Tag = 0;
        }

        private void btnDel_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("确定删除该记录吗?", "删除提示", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                int rowNo = dataGridView1.CurrentRow.Index;
                // The row is only hidden and flagged 2; removal from the grid and the cache waits
                // for Save.
                dataGridView1.Rows[rowNo].Visible = false;
                dataGridView1.Rows[rowNo].Cells["编码"].Tag = 2;
            }
        }

        /// <summary>
        /// Returns false without a message for an out-of-range row or one with no ID. Otherwise it
        /// checks name, address and channel text in that order and reports the first that is empty.
        /// Convert.ToString turns a null cell into an empty string, so cells that were never filled
        /// fail the same way as cleared ones. Password and status are not checked.
        /// </summary>
        private bool CheckParaIfOK(int nRowNo)
        {
            string strValue = "";
            if (nRowNo >= dataGridView1.RowCount)
                return false;
            //遍历进行检查
            if (dataGridView1.Rows[nRowNo].Cells["编码"].Value == null)
                return false;
            strValue = Convert.ToString(dataGridView1.Rows[nRowNo].Cells["设备名称"].Value);
            if (strValue.Length < 1)
            {
                MessageBox.Show("请输入设备名称！");
                return false;
            }
            strValue = Convert.ToString(dataGridView1.Rows[nRowNo].Cells["设备地址"].Value);
            if (strValue.Length < 1)
            {
                MessageBox.Show("请输入设备地址！");
                return false;
            }
            strValue = Convert.ToString(dataGridView1.Rows[nRowNo].Cells["所属通道"].Value);
            if (strValue.Length < 1)
            {
                MessageBox.Show("请选择通道！");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Works in two passes. The first validates each row flagged 1 or 3 and stops at the first
        /// failure, so nothing is written if any row is invalid; the second writes the flagged
        /// rows.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            int i = 0;
            int nEditFlag = 0;
            int nChannelID = 0;
            String strValue ="";
            bool bflag = false;
            //检查是否有效
            for (i = 0; i < dataGridView1.RowCount; ++i)
            {
                if (dataGridView1.Rows[i].Cells["编码"].Tag == null)
                    continue;
                nEditFlag = (int)dataGridView1.Rows[i].Cells["编码"].Tag;
                if (nEditFlag == 0 || nEditFlag == 2)
                    continue;
                if (!CheckParaIfOK(i))
                {
                    bflag = true;
                    break;
                }
            } 
            if (bflag)
                return;
            //保存参数
            for (i = 0; i < dataGridView1.RowCount; ++i)
            {
                if (dataGridView1.Rows[i].Cells["编码"].Tag == null)
                    continue;
                nEditFlag = (int)dataGridView1.Rows[i].Cells["编码"].Tag;
                if (nEditFlag == 0)
                    continue;
                if (nEditFlag == 1 || nEditFlag == 3)
                {
                    // Added and changed rows take the same path, with the full set of fields
                    // passed to UpdateRecordInParaTable.
                    CSaveDataInDB saveD = new CSaveDataInDB("Co_Para_Rtu");
                    saveD.AddIntValueInList("RtuID", (int)dataGridView1.Rows[i].Cells["编码"].Value, true);
                    strValue = dataGridView1.Rows[i].Cells["设备名称"].Value.ToString();
                    saveD.AddTextValueInList("RtuName", strValue, false);
                    strValue = dataGridView1.Rows[i].Cells["设备地址"].Value.ToString();
                    saveD.AddTextValueInList("RtuAddress", strValue, false);
                    strValue = Convert.ToString(dataGridView1.Rows[i].Cells["密码"].Value);
                    saveD.AddTextValueInList("HighPwd", strValue, false);
                    saveD.AddIntValueInList("RtuStatus", Convert.ToInt32(dataGridView1.Rows[i].Cells["设备状态"].Tag), false);
                    nChannelID = (int)dataGridView1.Rows[i].Cells["所属通道"].Tag;
                    saveD.AddIntValueInList("Channel1", nChannelID, false);
                    saveD.AddIntValueInList("ReadschemeID", (int)dataGridView1.Rows[i].Cells["抄读方案"].Tag, false);
                    CCacheServer.UpdateRecordInParaTable(saveD);
                }
                //删除本行
                else if (nEditFlag == 2)
                {
                    // The ID is read before RemoveAt drops the row.
                    int nDelID = (int)dataGridView1.Rows[i].Cells["编码"].Value;
                    dataGridView1.Rows.RemoveAt(i);
                    //删除参数
                    CCacheServer.DeleteRecordFromTable("Co_Para_Rtu", "RtuID", nDelID);
                    // Point records for the same RtuID are removed along with the RTU record.
                    CCacheServer.DeleteRecordFromTable("Co_Para_Point", "RtuID", nDelID);
                    // After RemoveAt, the next row shifts into index i, so the counter steps back
                    // to visit it.
                    --i;
                }
            }
        }    

        /// <summary>
        /// Records the current row's ID only when every cell in it has a Value; a row with any
        /// empty cell leaves _nRtuID as it was.
        /// </summary>
        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            //修改当前记录的ID
            if (dataGridView1.Rows.Count < 1)
                return;
            DataGridViewRow row = dataGridView1.CurrentRow;
            bool bFlag = false;
            int index = 0;
            for (index = 0; index < dataGridView1.Columns.Count; ++index)
            {
                if (row.Cells[index].Value == null)
                {
                    bFlag = true;
                    break;
                }
            }
            if (bFlag)
                return;
            _nRtuID = (int)row.Cells["编码"].Value;
        }

        /// <summary>
        /// Any committed value change flags the row 3, including changes made by code and by the
        /// pickers. An added row (flag 1) becomes 3 once edited, which Save handles the same way.
        /// </summary>
        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewRow row = dataGridView1.Rows[e.RowIndex];
            //改变Tag
            row.Cells["编码"].Tag = 3;
        }
    }
}

/*
 * Lists the terminal records of device type 1 from the cached Co_Para_Rtu table in a grid and
 * edits them through the fields below it. The constructor builds the grid columns and fills the
 * channel and collection-scheme lists from their cached tables. Load then fills the rows and
 * copies the current row into the editor, and each selection change repeats that copy. Add and
 * modify validate the editor, check names and addresses against the grid rows, write one record
 * through CSaveDataInDB and update the grid to match; delete removes the terminal's rows from
 * Co_Para_Rtu and Co_Para_Point. _nRtuID is set only when a row is loaded into the editor, and it
 * tells modify and the meter dialog which terminal is meant.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace AppBasicForm
{
    public partial class BFAutoTestRtuParaList : System.Windows.Forms.Form
    {
        //终端状态名称
        private string[] RtuStatusArray = new string[] { "停用", "使用" };
        /// <summary>
        /// Stays -1 until a complete row has been loaded into the editor; btnMeterPara passes it on
        /// as is, so the meter dialog can receive -1.
        /// </summary>
        private int _nRtuID = -1;
        public BFAutoTestRtuParaList()
        {
            // InitializeComponent must come first, because InitWindows adds columns and items to
            // the controls it creates.
            InitializeComponent();
            //初始化控件
            InitWindows();
        }
        //加载参数
        private void BFAutoTestRtuParaList_Load(object sender, EventArgs e)
        {
            //加载参数
            LoadPara();
            // Runs after LoadPara so the editor starts with the current row's values; with no rows
            // it returns and the fields stay empty.
            RefreshControlBySelectGrid();
        }
        //初始化控件
        private void InitWindows()
        {
            //初始化表格控件
            string[] strCol = new string[] { "编码","设备名称","设备状态", "设备地址", "密码","所属通道", "创建时间"};

            int i;
            foreach(string s in strCol)
            {
                // The text serves as both column name and header, which is how later code reaches
                // cells by names such as 设备地址 and 所属通道.
                dataGridView1.Columns.Add(s, s);
            }
            // Column 0 holds the RtuID for lookup but is not shown; its Tag carries the same value
            // as an int.
            dataGridView1.Columns[0].Visible = false;
            dataGridView1.ReadOnly = true;//设置表格只读
            // Without the blank new-row line every grid row is a real record, which the loops over
            // RowCount in add and modify rely on.
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;//设置为整行选择
            //初始化通道组合框
            DataTable dtChannelTable = DataDealCache.CCacheServer.GetObjectParaTable("Def_Channel");
            int nID = -1;
            for( i = 0;i < dtChannelTable.Rows.Count;i++)
            {
                // Each item pairs the channel description shown with its ChannelID as an int,
                // which the editor load and the save paths cast back with (int).
                Common.ComboBoxItem cmbItem = new Common.ComboBoxItem();
                cmbItem.Text = dtChannelTable.Rows[i]["Descript"].ToString();
                nID = System.Convert.ToInt32(dtChannelTable.Rows[i]["ChannelID"].ToString());
                cmbItem.Value = nID;
                cboChannel.Items.Add(cmbItem);
            }
            // Selecting the first item gives add a channel by default; with an empty table nothing
            // is selected.
            if(cboChannel.Items.Count>0) 
                cboChannel.SelectedIndex = 0;
            // The create time is only displayed: neither add nor modify reads it back from this
            // box.
            txtBoxCreateTime.ReadOnly = true;

            //采集方案
            DataTable dtScheme = DataDealCache.CCacheServer.GetObjectParaTable("Def_CollectScheme");
            int nSchemeID = 0;
            for (i = 0; i < dtScheme.Rows.Count; i++)
            {
                Common.ComboBoxItem cmbItem = new Common.ComboBoxItem();
                cmbItem.Text = dtScheme.Rows[i]["Descript"].ToString();
                // Scheme items keep CollectSchemeID as an int; RefreshControlBySelectGrid matches
                // them against the record's ReadschemeID as strings.
                nSchemeID = System.Convert.ToInt32(dtScheme.Rows[i]["CollectSchemeID"].ToString());
                cmbItem.Value = nSchemeID;
                cboReadScheme.Items.Add(cmbItem);
            }
            if (cboReadScheme.Items.Count > 0)
                cboReadScheme.SelectedIndex = 0;

        }
        //加载参数
        private void LoadPara()
        {
            DataTable dtsRTU = DataDealCache.CCacheServer.GetObjectParaTable("Co_Para_Rtu");
            // The channel table is used only to turn each terminal's Channel1 id into its
            // description.
            DataTable dtsChannel = DataDealCache.CCacheServer.GetObjectParaTable("Def_Channel");

            if(dtsRTU!=null)
            {
                int nCols,devtype;
                string strText;
                nCols = 0;
                devtype = -1;
                int r, rows;
                strText = "";
                for (r = 0; r < dtsRTU.Rows.Count; r++)
                {
                    strText = dtsRTU.Rows[r]["Devtype"].ToString();
                    // Rows with an empty Devtype are skipped before conversion, and any Devtype
                    // other than 1 is skipped next, so only type-1 terminals appear, matching the
                    // DevType 1 that add and modify write.
                    if (strText.Length < 1) continue;
                    devtype = System.Convert.ToInt32(dtsRTU.Rows[r]["Devtype"].ToString());

                    if (devtype != 1) continue;
                    // nCols walks the columns in the order InitWindows created them: id, name,
                    // status, address, password, channel, create time.
                    rows = dataGridView1.Rows.Add();
                    nCols = 0;
                    int nRtuID = System.Convert.ToInt32(dtsRTU.Rows[r]["RtuID"].ToString());
                    dataGridView1.Rows[rows].Cells[nCols].Value = nRtuID;
                    // The post-increment sits here so that column 0 gets both its Value and its
                    // Tag before moving on.
                    dataGridView1.Rows[rows].Cells[nCols++].Tag = nRtuID;//存储ID
                    dataGridView1.Rows[rows].Cells[nCols++].Value = dtsRTU.Rows[r]["RtuName"].ToString();
                    strText = dtsRTU.Rows[r]["RtuStatus"].ToString();
                    // A terminal stored without a status (one a 校表通道 channel adds) shows 停用.
                    if (strText.Length < 1) strText = "0";
                    if(strText.Length>0)
                    {
                        int nStatus = System.Convert.ToInt32(strText);
                        dataGridView1.Rows[rows].Cells[nCols].Tag = nStatus;//存储状态
                        // Tag keeps the raw number; a status outside 0 and 1, say 2, leaves Value
                        // null, and RefreshControlBySelectGrid then refuses to load that row.
                        if (nStatus >= 0 && nStatus < RtuStatusArray.Length)
                        {
                            dataGridView1.Rows[rows].Cells[nCols].Value = RtuStatusArray[nStatus];
                        }
                    }
                    // Advanced outside the if so the address lands in column 3 whatever the status
                    // held.
                    nCols++;
                    
                    strText = dtsRTU.Rows[r]["RtuAddress"].ToString();
                    dataGridView1.Rows[rows].Cells[nCols++].Value = strText;
                    strText = dtsRTU.Rows[r]["HighPwd"].ToString();
                    dataGridView1.Rows[rows].Cells[nCols++].Value = strText;
                    //通道
                    strText = dtsRTU.Rows[r]["Channel1"].ToString();
                    // With no Channel1, or an id not found in Def_Channel, column 5 keeps a null
                    // Value and Tag, so that row cannot be loaded into the editor either.
                    if(strText.Length>0)
                    {
                        int nChannelID = System.Convert.ToInt32(strText);
                        int chid;
                        chid = -1;
                        int i1 = 0;
                        for (i1 = 0; i1 < dtsChannel.Rows.Count; i1++)
                        {
                            chid = System.Convert.ToInt32(dtsChannel.Rows[i1]["ChannelID"].ToString());
                            // Ids are compared as integers and the first match wins.
                            if (chid == nChannelID)
                            {
                                dataGridView1.Rows[rows].Cells[nCols].Tag = nChannelID;
                                dataGridView1.Rows[rows].Cells[nCols].Value = dtsChannel.Rows[i1]["Descript"].ToString();
                                break;
                            }
                        }

                    }
                    nCols++;
                    strText = dtsRTU.Rows[r]["CreateTime"].ToString();
                    dataGridView1.Rows[rows].Cells[nCols++].Value = strText;

                }

                nCols = 0;
                // Runs once all rows are in, so each column is sized to its widest cell.
                while (nCols < dataGridView1.ColumnCount)
                {
                    dataGridView1.Columns[nCols].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    nCols++;
                }

            }
        }
        //打开电表参数设置
        private void btnMeterPara_Click(object sender, EventArgs e)
        {
            // Opens modally for the terminal last loaded into the editor.
            BFSimpleMeterParaList aMeter = new BFSimpleMeterParaList();
            aMeter.RtuID = _nRtuID;
            aMeter.StartPosition = FormStartPosition.CenterParent;
            aMeter.ShowDialog();

        }

        //行状态改变
        private void RefreshControlBySelectGrid()
        {
            // Nothing to load from an empty grid; the editor keeps whatever it showed.
            if(dataGridView1.Rows.Count<1) return;
            
            DataGridViewRow dr = dataGridView1.CurrentRow;

            bool bNull = false;
            int nRows = 0;
            for (nRows = 0; nRows < dataGridView1.Columns.Count;nRows++ )
            {
                // Any null cell, such as an unmatched channel or unknown status left by LoadPara,
                // stops the load before the Tag casts below; _nRtuID then still names the
                // previously loaded terminal.
                if (dr.Cells[nRows].Value == null)
                {
                    bNull = true;
                    break;
                }
            }
            if(bNull) return;

            // From here on modify and the meter dialog act on this terminal.
            _nRtuID = (int)dr.Cells[0].Tag;

            txtBoxName.Text = dr.Cells[1].Value.ToString();
            // A status Tag of 0 unchecks the box and 1 checks it; other stored values leave the
            // status text null, so such rows stop at the null check above.
            int tmp = (int)dr.Cells[2].Tag;
            if (tmp == 0)
                checkBox1.Checked = false;
            else
                checkBox1.Checked = true;
            txtBoxRtuAddress.Text = dr.Cells[3].Value.ToString();
            txtBoxPWD.Text = dr.Cells[4].Value.ToString();                      
            int nChannelID = (int)dr.Cells[5].Tag;
            // On a match the loop breaks with nRows at that item's index, which then becomes the
            // selection.
            for (nRows = 0; nRows < cboChannel.Items.Count;nRows++ )
            {
                Common.ComboBoxItem cmb = (Common.ComboBoxItem)cboChannel.Items[nRows];
                if(( int )cmb.Value==nChannelID)
                {
                    break;
                }
            }
            cboChannel.SelectedIndex = nRows;
            // The scheme is not a grid column, so it is read from the cached record by RtuID; if
            // the record is missing or its ReadschemeID matches no item, the previous selection
            // stays.
            DataRow rtuRow = DataDealCache.CCacheServer.GetObjectRecordRow("Co_Para_Rtu", "RtuID", _nRtuID);
            for (nRows = 0; rtuRow != null && nRows < cboReadScheme.Items.Count; nRows++)
            {
                // Both sides are compared as text, e.g. an item Value of 3 matches a ReadschemeID
                // of "3".
                if (((Common.ComboBoxItem)cboReadScheme.Items[nRows]).Value.ToString() == rtuRow["ReadschemeID"].ToString())
                {
                    cboReadScheme.SelectedIndex = nRows;
                    break;
                }
            }
            txtBoxCreateTime.Text = dr.Cells[6].Value.ToString();

        }
        //终端改变
        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            RefreshControlBySelectGrid();
        }

        //新增
        private void btnAdd_Click(object sender, EventArgs e)
        {
            // The name is checked and compared untrimmed, while the address is trimmed before its
            // checks.
            if (txtBoxName.Text.Length < 1)
            {
                MessageBox.Show("请输入终端名称！");
                    return;
            }
            string strName = txtBoxName.Text;
            if (txtBoxRtuAddress.Text.Length < 1)
            {
                MessageBox.Show("请输入设备地址！");
                return;
            }
            string strOther = "";
            string strAddress = txtBoxRtuAddress.Text;
            strAddress = strAddress.Trim();
            // After trimming the address must be exactly 8 characters, e.g. " 12345678 " passes as
            // "12345678"; the characters themselves are not checked.
            if (strAddress.Length != 8)
            {
                MessageBox.Show("终端地址长度为8！");
                return;
            }

            bool bUsed = false;
            int r;
            //重名判断
            for (r = 0; r < dataGridView1.RowCount; r++)
            {
                // A new terminal may repeat no grid row's name, nor its address unless that row's
                // address is 99999999, so any number of rows may share that one address.
                strOther = dataGridView1.Rows[r].Cells[1].Value.ToString();
                if (strName == strOther)
                {
                    bUsed = true;
                    break;
                }
                strOther = dataGridView1.Rows[r].Cells[3].Value.ToString();
                if ((strOther != "99999999") && (strAddress == strOther))
                {
                    bUsed = true;
                    break;
                }
            }
            if (bUsed)
            {
                MessageBox.Show("该终端名称或设备地址已存在,请重新命名！");
                return;
            }
            JFBottomDLL.CSaveDataInDB savedb = new JFBottomDLL.CSaveDataInDB("Co_Para_Rtu");

            int nCols = 0;
            int nID;
            string strText;
            nID = -1;
            int nStatus = 0;
            int rows = dataGridView1.Rows.Add();
            // The new id is one above the largest RtuID in the cache, e.g. 17 when the largest is
            // 16; the same value goes to column 0, its Tag and the record.
            nID = DataDealCache.CCacheServer.GetMaxKeyID("Co_Para_Rtu", "RtuID") + 1;
            dataGridView1.Rows[rows].Cells[nCols].Value = nID;
            dataGridView1.Rows[rows].Cells[nCols++].Tag = nID;

            // Only RtuID is passed with true, here and in modify; every other field is passed with
            // false.
            savedb.AddIntValueInList("RtuID", nID, true);
            dataGridView1.Rows[rows].Cells[nCols++].Value = strName;
            savedb.AddTextValueInList("RtuName", strName, false);
            if (checkBox1.Checked)
            {
                nStatus = 1;
                strText = "使用";
            }
            else
            {
                nStatus = 0;
                strText = "停用";
            }
            dataGridView1.Rows[rows].Cells[nCols].Tag = nStatus;
            dataGridView1.Rows[rows].Cells[nCols++].Value = strText;
            savedb.AddIntValueInList("RtuStatus", nStatus, false);

            // DevType 1 keeps the new terminal in this list when LoadPara next runs; RtuType is
            // fixed at 1 as well.
            savedb.AddIntValueInList("DevType", 1, false);
            savedb.AddIntValueInList("RtuType", 1, false);
            
            // Cells from here on are reached by column name, which works because InitWindows used
            // the header text as the name.
            dataGridView1.Rows[rows].Cells["设备地址"].Value = strAddress;
            savedb.AddTextValueInList("RtuAddress", strAddress, false);

            //采集方案
            if (cboReadScheme.SelectedItem != null)
            {
                Common.ComboBoxItem cmb = (Common.ComboBoxItem)cboReadScheme.SelectedItem;
                // With no scheme selected, ReadschemeID is left out of the record.
                savedb.AddIntValueInList("ReadschemeID", (int)cmb.Value, false);

            }
            //通道
            Common.ComboBoxItem cmb1 = (Common.ComboBoxItem)cboChannel.SelectedItem;
            // The channel goes into both Tag and Value so that selecting this row later restores
            // the channel in the editor.
            savedb.AddIntValueInList("Channel1", (int)cmb1.Value, false);
            dataGridView1.Rows[rows].Cells["所属通道"].Tag = (int)cmb1.Value;
            dataGridView1.Rows[rows].Cells["所属通道"].Value = cmb1.Text;
            //密码
            savedb.AddTextValueInList("HighPwd", txtBoxPWD.Text, false);
            dataGridView1.Rows[rows].Cells["密码"].Value = txtBoxPWD.Text;
            //创建时间
            DataDealCache.CCacheServer.UpdateRecordInParaTable(savedb);
            // The time shown is the local clock in the current culture's format; no CreateTime
            // field is added to the record here.
            dataGridView1.Rows[rows].Cells["创建时间"].Value = DateTime.Now.ToString();
            
        }
        //删除
        private void btnDel_Click(object sender, EventArgs e)
        {
            // Only OK proceeds; Cancel or closing the box leaves the terminal in place.
            if (DialogResult.OK !=
                MessageBox.Show("确定删除该终端记录吗?", "删除提示", MessageBoxButtons.OKCancel))
                return;
            // The terminal deleted is the one whose row goes: a row that could not be loaded into the
            // editor, such as one whose channel was deleted, leaves _nRtuID at another terminal.
            int nDelRtuID = (int)dataGridView1.CurrentRow.Cells[0].Tag;
            //从数据库中删除
            DataDealCache.CCacheServer.DeleteRecordFromTable("Co_Para_Rtu", "RtuID", nDelRtuID);
            // The terminal's Co_Para_Point rows are removed with it, by the same RtuID.
            DataDealCache.CCacheServer.DeleteRecordFromTable("Co_Para_Point", "RtuID", nDelRtuID);
            if (dataGridView1.CurrentRow.Index >= 0)
            {
                // The grid row goes only after both cached tables have been updated.
                dataGridView1.Rows.RemoveAt(dataGridView1.CurrentRow.Index);
            }

        }
        //修改
        private void btnModify_Click(object sender, EventArgs e)
        {
            if (txtBoxName.Text.Length < 1)
            {
                MessageBox.Show("请输入终端名称！");
                return;
            }
            string strName = txtBoxName.Text;
            if (txtBoxRtuAddress.Text.Length < 1)
            {
                MessageBox.Show("请输入设备地址！");
                return;
            }
            string strOther = "";
            string strAddress = txtBoxRtuAddress.Text;
            strAddress = strAddress.Trim();
            if (strAddress.Length != 8)
            {
                MessageBox.Show("终端地址长度为8！");
                return;
            }

            bool bUsed = false;
            int r;
            int nRow = -1;
            //重名判断
            for (r = 0; r < dataGridView1.RowCount; r++)
            {
                // The row whose id equals _nRtuID is the one being edited: it is remembered and
                // left out of the name and address checks, so keeping a terminal's own name or
                // address passes.
                strOther = dataGridView1.Rows[r].Cells[0].Value.ToString();
                if (strOther == _nRtuID.ToString())
                {
                    nRow = r;
                    continue;
                }
                strOther = dataGridView1.Rows[r].Cells[1].Value.ToString();
                if (strName == strOther)
                {
                    bUsed = true;
                    break;
                }
                strOther = dataGridView1.Rows[r].Cells[3].Value.ToString();
                // Addresses of 99999999 are exempt from the duplicate check, as in add.
                if ((strOther != "99999999") && (strAddress == strOther))
                {
                    bUsed = true;
                    break;
                }
            }
            if (bUsed)
            {
                MessageBox.Show("该终端名称或设备地址已存在,请重新命名！");
                return;
            }
            // No row is being edited until a complete row has been selected.
            if (nRow < 0) return;
            JFBottomDLL.CSaveDataInDB savedb = new JFBottomDLL.CSaveDataInDB("Co_Para_Rtu");

            int nCols = 0;
            string strText;
            int nStatus = 0;
            // The grid shows every saved field, so a later selection loads and compares the new values.
            dataGridView1.Rows[nRow].Cells[nCols].Value = _nRtuID;
            dataGridView1.Rows[nRow].Cells[nCols++].Tag = _nRtuID;

            // The record is keyed by the existing id; no new id is drawn, unlike add.
            savedb.AddIntValueInList("RtuID", _nRtuID, true);
            dataGridView1.Rows[nRow].Cells[nCols++].Value = strName;
            savedb.AddTextValueInList("RtuName", strName, false);
            if (checkBox1.Checked)
            {
                nStatus = 1;
                strText = "使用";
            }
            else
            {
                nStatus = 0;
                strText = "停用";
            }
            dataGridView1.Rows[nRow].Cells[nCols].Tag = nStatus;
            dataGridView1.Rows[nRow].Cells[nCols++].Value = strText;
            savedb.AddIntValueInList("RtuStatus", nStatus, false);

            // DevType and RtuType are written as 1 again, as in add.
            savedb.AddIntValueInList("DevType", 1, false);
            savedb.AddIntValueInList("RtuType", 1, false);

            savedb.AddTextValueInList("RtuAddress", strAddress, false);
            dataGridView1.Rows[nRow].Cells["设备地址"].Value = strAddress;

            //采集方案
            if (cboReadScheme.SelectedItem != null)
            {
                Common.ComboBoxItem cmb = (Common.ComboBoxItem)cboReadScheme.SelectedItem;
                savedb.AddIntValueInList("ReadschemeID", (int)cmb.Value, false);

            }
            //通道
            Common.ComboBoxItem cmb1 = (Common.ComboBoxItem)cboChannel.SelectedItem;
            // Tag and Value of the channel cell are both updated so that reselecting the row
            // restores this channel.
            savedb.AddIntValueInList("Channel1", (int)cmb1.Value, false);
            dataGridView1.Rows[nRow].Cells["所属通道"].Tag = (int)cmb1.Value;
            dataGridView1.Rows[nRow].Cells["所属通道"].Value = cmb1.Text;
            //密码
            savedb.AddTextValueInList("HighPwd", txtBoxPWD.Text, false);
            dataGridView1.Rows[nRow].Cells["密码"].Value = txtBoxPWD.Text;
            // No CreateTime field is written here, and the grid's create time cell is left as it
            // was.
            DataDealCache.CCacheServer.UpdateRecordInParaTable(savedb);
   
        }
    }
}

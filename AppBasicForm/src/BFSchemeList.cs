/*
 * Lets the user browse, add, edit and delete collection schemes. dataGridView1 lists the rows of
 * the Def_CollectScheme cache table; selecting one fills the name, base time and creation time
 * boxes and loads that scheme's Def_CollectSchemeDetail rows into dataGridView2. Selection changes
 * drive RefreshControlBySelectGrid, which sets _nSchemeID and _DetailList; saving and deleting
 * then act on that ID, and saving uses _DetailList to find detail rows the user removed.
 * dataGridView2 also holds extra child controls: one combo box laid over column 0 and one delete
 * button per row whose Tag is its row index, so every row removal must also remove that button and
 * renumber the ones below.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JFBottomDLL;
using Common;
using DataDealCache;

namespace AppBasicForm
{
    /// <summary>
    /// Form holding the scheme editor; all table reads and writes go through CCacheServer, and
    /// records are built with CSaveDataInDB before being written.
    /// </summary>
    public class BFSchemeList : Form
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtBaseTime;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.DateTimePicker dateTimePicker1;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnModifySave;
        private System.Windows.Forms.DataGridView dataGridView2;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btnDel;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.ComponentModel.IContainer components = null;

        public BFSchemeList()
        {
            // Creates the controls and wires their events; the grid columns are only added later,
            // by the Load handler.
            InitializeComponent();
        }

        /// <summary>
        /// Single shared editor for column 0 of dataGridView2; it sits in the grid's Controls
        /// collection with a null Tag, which is how the button loops tell it apart from delete
        /// buttons.
        /// </summary>
        private System.Windows.Forms.ComboBox cmb_DataKind = new System.Windows.Forms.ComboBox();
        /// <summary>
        /// ID of the scheme shown in the editor; -1 until RefreshControlBySelectGrid first
        /// succeeds, and the key that save and delete use for both tables.
        /// </summary>
        int _nSchemeID = -1;
        /// <summary>
        /// DataType values of the detail records known to be stored for _nSchemeID, filled on
        /// refresh and replaced after each save; a type listed here but missing from the grid at
        /// save time has its record deleted.
        /// </summary>
        List<int> _DetailList = new List<int>();

        private void BFSchemeList_Load(object sender, EventArgs e)
        {
            // InitWindows must run first, because LoadPara adds rows and that needs the columns
            // InitWindows creates.
            InitWindows();
            LoadPara();
        }
        private void InitWindows()
        {
            int nColIndex;
            int i=0;
            // DropDownList limits the combo to the listed data items, so every pick carries a
            // Value from CycleList.
            cmb_DataKind.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            for (i = 0; i < GlobalDataType.S().CycleList.Count; i++)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Text = GlobalDataType.S().CycleList[i]._Name;
                // Text is what the grid cell shows, and Value becomes the cell's Tag, which save
                // writes as DataType.
                item.Value = GlobalDataType.S().CycleList[i]._Type;
                cmb_DataKind.Items.Add(item);
            }
            if (cmb_DataKind.Items.Count > 0) cmb_DataKind.SelectedIndex = 0;
            // Hidden until dataGridView2_CurrentCellChanged lays it over a column 0 cell.
            cmb_DataKind.Visible = false;
            cmb_DataKind.SelectedIndexChanged += new System.EventHandler(cmb_DataKind_SelectedIndexChanged);
            // As a child of dataGridView2 the combo is positioned in grid coordinates, the same
            // ones GetCellDisplayRectangle returns.
            dataGridView2.Controls.Add(cmb_DataKind);

            //创建Grid1表格
            string[] strHeadTitle1 = { "编码", "方案名称", "基准时间", "创建时间"};
            foreach (string strColName in strHeadTitle1)
            {
                dataGridView1.Columns.Add(strColName, strColName);
            }
            // Column 0 holds the scheme ID that other methods cast to int; it is kept in the row
            // but not shown.
            dataGridView1.Columns[0].Visible = false;
            // Rows are edited through the text boxes instead and written back by
            // btnModifySave_Click.
            dataGridView1.ReadOnly = true;
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

            //创建Grid2表格
            string[] strHeadTitle2 = { "数据项", "周期间隔(分钟)", "最大采集周期(分钟)", "   " };
            foreach (string strColName in strHeadTitle2)
            {
                // The fourth column, with a blank header, is where CreateDelButtonInGrid lays each
                // row's delete button.
                dataGridView2.Columns.Add(strColName, strColName);
            }
            for (nColIndex = 0; nColIndex < dataGridView1.ColumnCount; nColIndex++)
                dataGridView1.Columns[nColIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;


            //这个网格较小一点所以列宽设为填充
            for (nColIndex = 0; nColIndex < dataGridView2.ColumnCount; nColIndex++)
                dataGridView2.Columns[nColIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        }

        /// <summary>
        /// 加载方案名称和抄读类型
        /// </summary>
        private void LoadPara()
        {
            System.Data.DataTable dt = CCacheServer.GetObjectParaTable("Def_CollectScheme");
            // A null table leaves the list empty and skips the refresh, so _nSchemeID stays -1.
            if (dt != null)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    int nRowIndex = dataGridView1.Rows.Add();
                    int nColIndex = 0;

                    // The ID is stored as an int because later code casts Cells[0].Value with
                    // (int); a non-numeric CollectSchemeID makes Convert.ToInt32 throw here.
                    dataGridView1.Rows[nRowIndex].Cells[nColIndex].Value = System.Convert.ToInt32(dt.Rows[i]["CollectSchemeID"].ToString());
                    dataGridView1.Rows[nRowIndex].Cells[nColIndex++].Tag = System.Convert.ToInt32(dt.Rows[i]["CollectSchemeID"].ToString());
                    dataGridView1.Rows[nRowIndex].Cells[nColIndex++].Value = dt.Rows[i]["Descript"].ToString();
                    dataGridView1.Rows[nRowIndex].Cells[nColIndex++].Value = dt.Rows[i]["BaseTime"].ToString();
                    dataGridView1.Rows[nRowIndex].Cells[nColIndex++].Value = dt.Rows[i]["CreateTime"].ToString();
                }
                // Fills the editor and detail grid from whichever row is current once all rows are
                // in.
                RefreshControlBySelectGrid();
            }
        }
        /// <summary>
        /// 根据传入的名称定位combox选项
        /// </summary>
        /// <param name="strItemName"></param>
        private void FreshCommboxItem(string strItemName)
        {
            // Selects the first item whose text equals the name; with no match the selection stays
            // as it was. Changing SelectedIndex raises cmb_DataKind_SelectedIndexChanged, which
            // copies the item into dataGridView2's current cell when that cell is in column 0.
            for (int i = 0; i < cmb_DataKind.Items.Count; i++)
            {
                ComboBoxItem item = (ComboBoxItem)cmb_DataKind.Items[i];
                if (item.Text == strItemName)
                {
                    cmb_DataKind.SelectedIndex = i;
                    return;
                }
            }
        }
        private void dataGridView2_CurrentCellChanged(object sender, EventArgs e)
        {
            // Any exception here, such as reading CurrentCell while it is null, is swallowed and
            // leaves the combo as it was.
            try
            {
                System.Drawing.Rectangle rect;
                if (dataGridView2.CurrentCell.ColumnIndex == 0)
                {
                    // false returns the cell's full rectangle rather than only its visible part,
                    // so the combo covers the whole cell.
                    rect = dataGridView2.GetCellDisplayRectangle(dataGridView2.CurrentCell.ColumnIndex, dataGridView2.CurrentCell.RowIndex, false);
                    if (dataGridView2.CurrentCell.Value != null)
                    {
                        // Preselects the matching item so the combo opens on the cell's current
                        // choice; an empty cell keeps the last selection.
                        FreshCommboxItem(dataGridView2.CurrentCell.Value.ToString());
                    }
                    cmb_DataKind.Left = rect.Left;
                    cmb_DataKind.Top = rect.Top;
                    cmb_DataKind.Width = rect.Width;
                    cmb_DataKind.Height = rect.Height;
                    cmb_DataKind.Visible = true;
                }
                else
                {
                    // Leaving column 0 hides the combo; the cell keeps the value it was last
                    // given.
                    cmb_DataKind.Visible = false;
                }
            }
            catch
            {
            }
        }

        private void cmb_DataKind_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Writes the pick into the cell: Text for display and Value into Tag, which save reads
            // as the DataType.
            System.Windows.Forms.ComboBox cobx = (System.Windows.Forms.ComboBox)sender;
            ComboBoxItem item = (ComboBoxItem)cobx.SelectedItem;
            // Only the data item cell it lies over takes the choice.
            if (dataGridView2.CurrentCell == null || dataGridView2.CurrentCell.ColumnIndex != 0) return;
            dataGridView2.CurrentCell.Value = item.Text;
            dataGridView2.CurrentCell.Tag = item.Value;
        }

        private void dataGridView2_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            // Otherwise the combo would stay at the old cell position; it is shown again when the
            // current cell next moves to column 0.
            cmb_DataKind.Visible = false;
            PlaceDelButtons();
        }

        private void dataGridView2_Scroll(object sender, ScrollEventArgs e)
        {
            cmb_DataKind.Visible = false;
            // Scrolling moves rows under the child controls, so the buttons are laid out again.
            PlaceDelButtons();
        }

        /// <summary>
        /// Lays each delete button over its row's delete cell again; a row out of view hides its button.
        /// </summary>
        private void PlaceDelButtons()
        {
            foreach (Control btn in dataGridView2.Controls)
            {
                // Only delete buttons carry an int Tag (their row index); the combo and any other
                // child control are skipped.
                if (!(btn.Tag is int)) continue;
                // true clips the rectangle to the visible part, so a row scrolled out of view
                // yields an empty rectangle.
                Rectangle rect = dataGridView2.GetCellDisplayRectangle(3, (int)btn.Tag, true);
                btn.Visible = !rect.IsEmpty;
                if (rect.IsEmpty) continue;
                // Same layout as CreateDelButtonInGrid: five pixels narrower than the cell and
                // aligned to its right edge.
                btn.Size = new Size(rect.Width - 5, rect.Height);
                btn.Location = new Point(rect.Right - btn.Width, rect.Y);
            }
        }
        private void btnAdd_Click(object sender, EventArgs e)
        {
            int k = dataGridView1.Rows.Add();
            int m = 0;
            // Example: the table's largest ID is 5 and an unsaved row already holds 6, so the loop
            // below lifts the new ID to 7. The row added above still has a null ID and is skipped.
            int nSchemeID = CCacheServer.GetMaxKeyID("Def_CollectScheme", "CollectSchemeID") + 1;
            // Schemes added but not yet saved are in the grid only; the new one follows them too.
            foreach (DataGridViewRow r in dataGridView1.Rows)
                if (r.Cells[0].Value != null && (int)r.Cells[0].Value >= nSchemeID)
                    nSchemeID = (int)r.Cells[0].Value + 1;
            dataGridView1.Rows[k].Cells[m].Value = nSchemeID;
            dataGridView1.Rows[k].Cells[m++].Tag = 1;//本地新增
            dataGridView1.Rows[k].Cells[m++].Value = "新增方案";
            // Placeholder base time; the user edits it in txtBaseTime before saving.
            dataGridView1.Rows[k].Cells[m++].Value = "2012-01-01 00:00:00";
            dataGridView1.Rows[k].Cells[m++].Value = System.DateTime.Now.ToString();
            // The new scheme becomes the current row, so the editor and _nSchemeID follow it.
            dataGridView1.CurrentCell = dataGridView1.Rows[k].Cells[1];
            RefreshControlBySelectGrid();

            // Selecting the default name lets the user type over it directly.
            txtName.SelectAll();
            txtName.Focus();
        }
        private string GetDataTypeName(int nDataTypeID)
        {
            // The int is cast to the DATACLASS enum for the name lookup in GlobalDataType.
            return GlobalDataType.S().GetDataItemName((DATACLASS)nDataTypeID);
        }
        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            // Mono clears the selection while the form is disposed, after dataGridView2 lost its columns.
            if (!Disposing) RefreshControlBySelectGrid();
        }
        private void RefreshControlBySelectGrid()
        {
            // The refresh returns early when the grid is empty, has no current row yet (Mono raises
            // SelectionChanged while the form is being embedded) or any cell of the current row is
            // still null, for example while a row is being filled in.
            if (dataGridView1.Rows.Count < 1 || dataGridView1.CurrentRow == null) return;
            DataGridViewRow dataGrid = dataGridView1.CurrentRow;
            bool isHavNull = false;
            int i = 0;
            int TypeID = 0;
            for (i = 0; i < dataGridView1.Columns.Count; i++)
            {
                if (dataGrid.Cells[i].Value == null)
                {
                    isHavNull = true;
                    break;
                }
            }
            if (isHavNull) return;
            // Cells[0] must hold a boxed int, as LoadPara and btnAdd_Click store it; any other
            // type makes this cast throw.
            _nSchemeID = (int)dataGrid.Cells[0].Value;
            txtName.Text = dataGrid.Cells[1].Value.ToString();
            txtBaseTime.Text = dataGrid.Cells[2].Value.ToString();
            string strCurTime = dataGrid.Cells[3].Value.ToString();
            // An unparsable creation time falls back to the current time instead of failing the
            // refresh.
            DateTime dt = System.DateTime.Now;
            try
            {
                dt = DateTime.Parse(strCurTime);
            }
            catch (Exception)
            {
            }
            dateTimePicker1.Value = dt;
            // Rows go from the bottom up so index m stays valid; the new-row placeholder cannot be
            // removed and is skipped, and ChangeButtonLocation moves any later button, such as the
            // placeholder's, up with it.
            for (int m = dataGridView2.Rows.Count - 1; m >= 0; m--)
            {
                if (dataGridView2.Rows[m].IsNewRow)
                {
                    continue;
                }
                else
                {
                    //要删除先删除自动创建的删除按钮
                    dataGridView2.Rows.RemoveAt(m);
                    int nDel = CheckControlIsCreate(m);
                    //删除成功需要减少Contorl集合中相应位置后面Button的位置 
                    if (nDel >= 0)
                        dataGridView2.Controls.RemoveAt(nDel);
                    ChangeButtonLocation(m);
                }
            }
            // Reset before reloading so the list names only records of the newly selected
            // _nSchemeID.
            _DetailList.Clear();
            System.Data.DataTable dtDetail = CCacheServer.GetObjectParaTable("Def_CollectSchemeDetail");
            if (dtDetail != null)
            {
                for (i = 0; i < dtDetail.Rows.Count; i++)
                {
                    // IDs are compared as strings, so the stored value must print exactly like the
                    // int, for example "3".
                    if (dtDetail.Rows[i]["CollectSchemeID"].ToString() != _nSchemeID.ToString()) continue;
                    int nRowIndex = dataGridView2.Rows.Add();
                    TypeID = int.Parse(dtDetail.Rows[i]["DataType"].ToString());
                    _DetailList.Add(TypeID);
                    dataGridView2.Rows[nRowIndex].Cells[0].Value = GetDataTypeName(TypeID);
                    // i indexes the whole detail table, so this call happens only when the table's
                    // first record belongs to this scheme.
                    if (i == 0)
                    {
                        FreshCommboxItem(dataGridView2.Rows[nRowIndex].Cells[0].Value.ToString());
                    }
                    dataGridView2.Rows[nRowIndex].Cells[0].Tag = TypeID;
                    dataGridView2.Rows[nRowIndex].Cells[1].Value = int.Parse(dtDetail.Rows[i]["CycleSpan"].ToString());//当前抄读周期
                    dataGridView2.Rows[nRowIndex].Cells[2].Value = int.Parse(dtDetail.Rows[i]["MaxCycleNum"].ToString());//最大采集周期

                    // Each loaded row gets its button with Tag equal to nRowIndex, keeping button
                    // Tags equal to row indexes.
                    CreateDelButtonInGrid(nRowIndex);
                }
            }

        }

        private void btnModifySave_Click(object sender, EventArgs e)
        {
            string strValue = "";
            string str2Value = "";
            int i = 0;
            int itemp = 0;
            int nRow = -1;
            //先检查抄读基本信息
            strValue = txtName.Text;
            strValue = strValue.Trim();
            if (strValue.Length < 1)
            {
                System.Windows.Forms.MessageBox.Show("方案名称不能为空！");
                return;
            }
            // This loop both rejects a name used by another scheme and finds nRow, the grid row of
            // _nSchemeID; if no row has that ID, for example while _nSchemeID is still -1, the
            // save returns silently below.
            for (i = 0; i < dataGridView1.RowCount; i++)//判断是否有重名
            {
                if ((int)dataGridView1.Rows[i].Cells[0].Value != this._nSchemeID)
                {
                    if (strValue == dataGridView1.Rows[i].Cells[1].Value.ToString())
                    {
                        System.Windows.Forms.MessageBox.Show("该方案名称已存在，请重命名！");
                        return;
                    }
                }
                else
                    nRow = i;
            }
            if (nRow < 0) return;
            if (dataGridView2.RowCount < 1)
            {
                System.Windows.Forms.MessageBox.Show("请设置抄读数据项！");
                return;
            }

            // Collects each row's DataType; a repeated type aborts the save, and after writing,
            // its keys become the new _DetailList.
            Dictionary<int, int> dictRem = new Dictionary<int, int>();
            // Every row and the base time are validated before any table is touched, so bad input
            // leaves both tables unchanged.
            DateTime baseTime;
            if (!DateTime.TryParse(txtBaseTime.Text, out baseTime))
            {
                MessageBox.Show("基准时间输入错误！");
                return;
            }
            for (i = 0; i < dataGridView2.RowCount; i++)
            {
                if (dataGridView2.Rows[i].IsNewRow) continue;
                if (dataGridView2.Rows[i].Cells[0].Value == null)
                {
                    MessageBox.Show("请选择抄读数据项！");
                    return;
                }
                // Tag holds the DataType set by the combo or by RefreshControlBySelectGrid.
                itemp = (int)dataGridView2.Rows[i].Cells[0].Tag;
                if (dictRem.ContainsKey(itemp))
                {
                    MessageBox.Show("存在相同抄读数据项！");
                    return;
                }
                else
                {
                    dictRem.Add(itemp, itemp);
                }
                //判断基础项数据内容输入有效合法性
                if (dataGridView2.Rows[i].Cells[1].Value == null)
                {
                    MessageBox.Show("请输入抄读周期间隔！");
                    return;
                }
                str2Value = dataGridView2.Rows[i].Cells[1].Value.ToString();
                try
                {
                    // This only checks that the text parses as an int; the value is parsed again
                    // when the detail records are written.
                    itemp = int.Parse(str2Value);
                }
                catch (Exception)
                {
                    MessageBox.Show("抄读周期间隔输入错误！");
                    return;
                }
                if (dataGridView2.Rows[i].Cells[2].Value == null)
                {
                    MessageBox.Show("请输入最大采集周期！");
                    return;
                }
                str2Value = dataGridView2.Rows[i].Cells[2].Value.ToString();
                try
                {
                    itemp = int.Parse(str2Value);
                }
                catch (Exception)
                {
                    MessageBox.Show("最大采集周期输入错误！");
                    return;
                }
            }
            //先删除掉抄读方案中被删除的抄读数据项
            for (i = 0; i < this._DetailList.Count; i++)
            {
                itemp = _DetailList[i];
                if (dictRem.ContainsKey(itemp))
                {
                    continue;
                }
                else
                {
                    CCacheServer.DeleteRecordFromTable("Def_CollectSchemeDetail", "CollectSchemeID", this._nSchemeID, "DataType", itemp);
                }
            }
            //1、保存抄读方案信息
            dataGridView1.Rows[nRow].Cells[1].Value = strValue;
            dataGridView1.Rows[nRow].Cells[2].Value = txtBaseTime.Text;
            dataGridView1.Rows[nRow].Cells[3].Value = dateTimePicker1.Value.ToString();

            CSaveDataInDB obj1 = new CSaveDataInDB("Def_CollectScheme");
            obj1.AddIntValueInList("CollectSchemeID", this._nSchemeID, true);

            obj1.AddTextValueInList("Descript", dataGridView1.Rows[nRow].Cells[1].Value.ToString(), false);
            // Seconds are dropped and written as 00. For example, 2012-01-01 08:05:37 is stored as
            // "2012-01-01 08:05:00". The base time is the one parsed in the check above.
            DateTime myTime = baseTime;
            str2Value = string.Format("{0}-{1:D2}-{2:D2} {3:D2}:{4:D2}:00",
                                    myTime.Year, myTime.Month, myTime.Day,
                                    myTime.Hour, myTime.Minute);

            obj1.AddTextValueInList("BaseTime", str2Value, false);
            // The creation time is read back from the string just taken from dateTimePicker1, and
            // is cut to minutes like the base time.
            myTime = DateTime.Parse(dataGridView1.Rows[nRow].Cells[3].Value.ToString());
            str2Value = string.Format("{0}-{1:D2}-{2:D2} {3:D2}:{4:D2}:00",
                                    myTime.Year, myTime.Month, myTime.Day,
                                    myTime.Hour, myTime.Minute);

            obj1.AddTextValueInList("CreateTime", str2Value, false);
            // Each detail row below is written as its own record, identified by scheme ID and
            // DataType like the deletes that use both.
            CCacheServer.UpdateRecordInParaTable(obj1);

            //2、保存抄读方案数据明细
            for (i = 0; i < dataGridView2.RowCount; i++)
            {
                if (dataGridView2.Rows[i].IsNewRow)
                {
                    continue;
                }
                CSaveDataInDB obj2 = new CSaveDataInDB("Def_CollectSchemeDetail");
                obj2.AddIntValueInList("CollectSchemeID", this._nSchemeID, true);
                obj2.AddIntValueInList("DataType", (int)dataGridView2.Rows[i].Cells[0].Tag, true);
                obj2.AddIntValueInList("CycleType", 1, false);//周期类型分钟固定

                str2Value = dataGridView2.Rows[i].Cells[1].Value.ToString();
                itemp = int.Parse(str2Value);
                obj2.AddIntValueInList("CycleSpan", itemp, false);

                str2Value = dataGridView2.Rows[i].Cells[2].Value.ToString();
                itemp = int.Parse(str2Value);
                obj2.AddIntValueInList("MaxCycleNum", itemp, false);
                CCacheServer.UpdateRecordInParaTable(obj2);
            }
            // Now lists exactly the types just written, so a later save deletes only rows removed
            // after this point.
            this._DetailList.Clear();
            foreach (KeyValuePair<int, int> kv in dictRem)
            {
                _DetailList.Add(kv.Key);
            }
        }

        /// <summary>
        /// Handler shared by every row delete button. The detail record is deleted from the table
        /// immediately, without waiting for a save; the button's Tag gives the row.
        /// </summary>
        private void btnOperate_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("确定删除此抄读数据项?", "删除提示", MessageBoxButtons.OKCancel) != DialogResult.OK) return;
            Button btn1 = (Button)sender;
            if (btn1.Tag != null)
            {
                int nRowIndex = (int)btn1.Tag;
                // The placeholder row can own a button from DefaultValuesNeeded but has no stored
                // record.
                if (dataGridView2.Rows[nRowIndex].IsNewRow)
                {
                    MessageBox.Show("新行记录，不能删除！");
                    return;
                }
                int nDataType = (int)dataGridView2.Rows[nRowIndex].Cells[0].Tag;
                CCacheServer.DeleteRecordFromTable("Def_CollectSchemeDetail", "CollectSchemeID", this._nSchemeID, "DataType", nDataType);


                // Order matters: CheckControlIsCreate must find the button before
                // ChangeButtonLocation renumbers Tags, or a later button just retagged to
                // nRowIndex could be the one found and removed.
                dataGridView2.Rows.RemoveAt(nRowIndex);

                int nDel = CheckControlIsCreate(nRowIndex);
                //删除成功需要减少Contorl集合中相应位置后面Button的位置 
                if (nDel >= 0)
                    dataGridView2.Controls.RemoveAt(nDel);
                ChangeButtonLocation(nRowIndex);
            }
        }

        /// <summary>
        /// After row nDelRowNo is gone, every control tagged above it moves up one row. Example:
        /// rows 0 to 3 with buttons tagged 0 to 3; deleting row 1, whose button is already removed,
        /// retags buttons 2 and 3 as 1 and 2 and moves them onto those rows' column 3 cells. Any
        /// non-null Tag is cast to int.
        /// </summary>
        private void ChangeButtonLocation(int nDelRowNo)
        {
            int nChangeRowNo = nDelRowNo;
            int nButtonCurRowNo = 0;
            int col = 3;//删除按钮列号
            //是否创建，创建后找到对应行位置
            for (int i = 0; i < dataGridView2.Controls.Count; i++)
            {
                if (dataGridView2.Controls[i].Tag == null) continue;
                nButtonCurRowNo = (int)dataGridView2.Controls[i].Tag;
                if (nButtonCurRowNo > nChangeRowNo)
                {

                    nButtonCurRowNo -= 1;
                    // A decremented index that lies past the last row is left as it was.
                    if (nButtonCurRowNo < dataGridView2.Rows.Count)
                    {
                        dataGridView2.Controls[i].Tag = nButtonCurRowNo;
                        dataGridView2.Controls[i].Location = new Point(dataGridView2.GetCellDisplayRectangle(col, nButtonCurRowNo, true).Right - dataGridView2.Controls[i].Width,
                            dataGridView2.GetCellDisplayRectangle(col, nButtonCurRowNo, true).Y);
                    }
                }
            }
        }
        //检查当前行指定列的编辑控件是否创建，创建返回位置，没创建返回-1；
        private int CheckControlIsCreate(int nRowIndex)
        {
            bool isCreate = false;
            int controlLocation = 0;
            for (controlLocation = 0; controlLocation < dataGridView2.Controls.Count; controlLocation++)//扫描控件判断删除按钮是否已经创建
            {
                if (dataGridView2.Controls[controlLocation].Tag == null) continue;
                if ((int)dataGridView2.Controls[controlLocation].Tag == nRowIndex)
                {
                    isCreate = true;
                    break;
                }
            }
            if (isCreate)
                return controlLocation;
            else
                return -1;
        }
        private void dataGridView2_DefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
        {
            // Raised when the user enters the new-row placeholder; it gives that row its delete
            // button.
            CreateDelButtonInGrid(e.Row.Index);
        }
        /// <summary>
        /// Size and position come from column 3's visible rectangle; the button joins the grid's
        /// Controls before Location is set, so the position is in grid coordinates.
        /// </summary>
        private void CreateDelButtonInGrid(int nRowIndex)//给抄读数据项表格增加删除按钮
        {
            int col = 3;//删除按钮列号
            Button btn1 = new Button();
            btn1.Text = "删 除";
            btn1.Font = new System.Drawing.Font("Arial", 7.0F);
            btn1.Visible = true;
            btn1.Width = dataGridView2.GetCellDisplayRectangle(col, nRowIndex, true).Width - 5;
            btn1.Height = dataGridView2.GetCellDisplayRectangle(col, nRowIndex, true).Height;
            btn1.Tag = nRowIndex;
            dataGridView2.Controls.Add(btn1);
            btn1.Location = new Point(dataGridView2.GetCellDisplayRectangle(col, nRowIndex, true).Right - btn1.Width,
                dataGridView2.GetCellDisplayRectangle(col, nRowIndex, true).Y);
            // Every button uses the same handler, which finds its row through Tag.
            btn1.Click += new EventHandler(btnOperate_Click);
        }

        private void btnDel_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("确定删除该方案吗?", "删除方案提示", MessageBoxButtons.OKCancel) != DialogResult.OK) return;

            // Captured before any row is removed: removing the list row raises SelectionChanged,
            // whose refresh loads the next scheme and overwrites _nSchemeID.
            int nDelSchemeID = _nSchemeID;
            if (this.dataGridView1.CurrentRow != null && this.dataGridView1.CurrentRow.Index >= 0)
            {
                // The details are cleared first: removing the row then loads the next scheme's.
                for (int i = dataGridView2.Rows.Count - 1; i >= 0; i--)
                {
                    if (dataGridView2.Rows[i].IsNewRow)
                    {
                        continue;
                    }
                    else
                    {
                        //要删除先删除自动创建的删除按钮
                        dataGridView2.Rows.RemoveAt(i);
                        int nDel = CheckControlIsCreate(i);
                        //删除成功需要减少Contorl集合中相应位置后面Button的位置 
                        if (nDel >= 0)
                            dataGridView2.Controls.RemoveAt(nDel);
                        ChangeButtonLocation(i);
                    }
                }
                //删除表格内容
                dataGridView1.Rows.RemoveAt(this.dataGridView1.CurrentRow.Index);
            }
            //删除方案表中的记录
            CCacheServer.DeleteRecordFromTable("Def_CollectScheme", "CollectSchemeID", nDelSchemeID);
            //删除方案明细表中的相关数据
            CCacheServer.DeleteRecordFromTable("Def_CollectSchemeDetail", "CollectSchemeID", nDelSchemeID);
        }

        /// <summary>
        /// Disposes the designer components, then lets the base Form dispose its child controls,
        /// including the combo and buttons added to dataGridView2.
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
        /// Designer layout: the scheme list sits in groupBox2, the editor fields and dataGridView2
        /// in groupBox1, and the form has no border. It also connects every event handler here,
        /// including Load, which starts InitWindows and LoadPara.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtBaseTime = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnModifySave = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.dataGridView2 = new System.Windows.Forms.DataGridView();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnDel = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView2)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(14, 46);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "方案名称";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(88, 38);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(136, 21);
            this.txtName.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(16, 75);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "基准时间";
            // 
            // txtBaseTime
            // 
            this.txtBaseTime.Location = new System.Drawing.Point(88, 72);
            this.txtBaseTime.Name = "txtBaseTime";
            this.txtBaseTime.Size = new System.Drawing.Size(136, 21);
            this.txtBaseTime.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(18, 107);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "创建时间";
            // 
            // dateTimePicker1
            // 
            this.dateTimePicker1.Location = new System.Drawing.Point(88, 107);
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.Size = new System.Drawing.Size(136, 21);
            this.dateTimePicker1.TabIndex = 5;
            // 
            // dataGridView1
            // 
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Location = new System.Drawing.Point(6, 20);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowTemplate.Height = 23;
            this.dataGridView1.Size = new System.Drawing.Size(848, 168);
            this.dataGridView1.TabIndex = 6;
            this.dataGridView1.SelectionChanged += new System.EventHandler(this.dataGridView1_SelectionChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnModifySave);
            this.groupBox1.Controls.Add(this.txtBaseTime);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.dateTimePicker1);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.txtName);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.groupBox3);
            this.groupBox1.Location = new System.Drawing.Point(13, 239);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(860, 267);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "方案明细";
            // 
            // btnModifySave
            // 
            this.btnModifySave.Location = new System.Drawing.Point(100, 193);
            this.btnModifySave.Name = "btnModifySave";
            this.btnModifySave.Size = new System.Drawing.Size(75, 23);
            this.btnModifySave.TabIndex = 6;
            this.btnModifySave.Text = "修改保存";
            this.btnModifySave.UseVisualStyleBackColor = true;
            this.btnModifySave.Click += new System.EventHandler(this.btnModifySave_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.dataGridView2);
            this.groupBox3.Location = new System.Drawing.Point(230, 21);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(624, 240);
            this.groupBox3.TabIndex = 7;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "数据抄读项";
            // 
            // dataGridView2
            // 
            this.dataGridView2.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView2.Location = new System.Drawing.Point(6, 16);
            this.dataGridView2.Name = "dataGridView2";
            this.dataGridView2.RowTemplate.Height = 23;
            this.dataGridView2.Size = new System.Drawing.Size(612, 179);
            this.dataGridView2.TabIndex = 8;
            this.dataGridView2.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.dataGridView2_ColumnWidthChanged);
            this.dataGridView2.CurrentCellChanged += new System.EventHandler(this.dataGridView2_CurrentCellChanged);
            this.dataGridView2.DefaultValuesNeeded += new System.Windows.Forms.DataGridViewRowEventHandler(this.dataGridView2_DefaultValuesNeeded);
            this.dataGridView2.Scroll += new System.Windows.Forms.ScrollEventHandler(this.dataGridView2_Scroll);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.dataGridView1);
            this.groupBox2.Location = new System.Drawing.Point(13, 13);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(860, 194);
            this.groupBox2.TabIndex = 9;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "方案列表";
            // 
            // btnDel
            // 
            this.btnDel.Location = new System.Drawing.Point(419, 213);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(75, 23);
            this.btnDel.TabIndex = 1;
            this.btnDel.Text = "删除";
            this.btnDel.UseVisualStyleBackColor = true;
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(237, 213);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 23);
            this.btnAdd.TabIndex = 0;
            this.btnAdd.Text = "新增";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // BFSchemeList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(898, 518);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnDel);
            this.Controls.Add(this.groupBox2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "BFSchemeList";
            this.Text = "JFSchemeList";
            this.Load += new System.EventHandler(this.BFSchemeList_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView2)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}

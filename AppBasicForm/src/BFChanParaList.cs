/*
 * Shows the channel records of the cached Def_Channel table in a grid and edits them through the
 * fields and combo boxes below it. The constructor builds the twelve grid columns and the combo
 * lists. Load then fills one row per record, putting display text in each cell's Value and, for
 * list fields, the combo index in its Tag. Selecting a row copies those cells back into the edit
 * fields and records its key in _nCurSelKeyID. Add and Modify write the grid row and a
 * CSaveDataInDB record for the cache server from the same fields. Add, Modify and Delete also call
 * UpdateRtuByChannel for the channels they touch, and only app type index 2 leads to a Co_Para_Rtu
 * record being written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JFBottomDLL;
using Common;

namespace AppBasicForm
{
    /// <summary>
    /// Channel settings form; grid rows and the stored Def_Channel records are edited together, and
    /// grid cells are addressed by column position, so the column order from InitWindows must match
    /// every handler.
    /// </summary>
    public class BFChanParaList : Form
    {
        /// <summary>
        /// One row per channel. Handlers reach its cells by position 0 to 10, and the twelfth cell
        /// by its name "表位".
        /// </summary>
        private DataGridView dataGridView1;
        private GroupBox groupBox1;
        private Label label7;
        /// <summary>
        /// Holds the port address. SelectionChanged fills it from grid column 5, and Add and Modify
        /// read it back.
        /// </summary>
        private TextBox txtIODesic;
        private ComboBox cboStopBit;
        private Label label6;
        private ComboBox cboDataBit;
        private Label label5;
        private ComboBox cboBaudRate;
        private Label label4;
        private Label label3;
        /// <summary>
        /// Unlike the other combo boxes, these items carry the stored ChannelType code in Value
        /// rather than their own index.
        /// </summary>
        private ComboBox cboCommType;
        private TextBox txtName;
        private Label label2;
        /// <summary>
        /// Stands for Status: checked means 1, shown as "√"; unchecked means 0, shown as "╳".
        /// </summary>
        private CheckBox checkBox1;
        private Button btnAdd;
        private Button btnDel;
        private Button btnModify;
        private Label label1;
        private ComboBox cboPortType;
        private Label label8;
        private ComboBox cboCheckType;
        private Label label9;
        private ComboBox cboAppType;
        private Label label10;
        /// <summary>
        /// Has six entries, indices 0 to 5. The selected index is written directly as MeterNo, so
        /// index 3 stores MeterNo 3.
        /// </summary>
        private ComboBox cboChanNo;
        /// <summary>
        /// Display order here is fixed: the ChannelType codes 1, 9 and 15 set in InitWindows
        /// correspond to these entries by index.
        /// </summary>
        private string[] ChannelTypeArray = new string[] { "直接连接", "GPRS-TCP", "GSM" };
        /// <summary>
        /// The index is the stored PortType, so 0 and 1 are the only values LoadPara turns into
        /// text.
        /// </summary>
        private string[] PortTypeArray = new string[] { "串口", "网络" };
        /// <summary>
        /// Starts at "4", so a stored data bit count minus 4 gives the combo index, e.g. 8 gives
        /// index 4.
        /// </summary>
        private string[] DataBitArray = new string[] { "4", "5", "6", "7", "8" };
        /// <summary>
        /// The store keeps the rate number rather than an index. SelectionChanged finds a row's
        /// rate by comparing text against these strings, so a stored rate not listed here selects
        /// nothing.
        /// </summary>
        private string[] BaudRateArray = new string[] { "300", "600", "1200", "2400", "4800", "9600", "19200", "38400", "57600", "115200", "230400" };
        /// <summary>
        /// The index 0 to 2 is stored as CSBit and kept as the grid Tag.
        /// </summary>
        private string[] CheckBitArray = new string[] { "无校验", "奇校验", "偶校验" };
        /// <summary>
        /// Index 2 is the app type for which Add and Modify also write a Co_Para_Rtu record.
        /// </summary>
        private string[] AppTypeArray = new string[] { "普通应用", "表台专用", "校表通道" };
        /// <summary>
        /// The index is stored, not the text, so "1.5" stop bits is stored as 1.
        /// </summary>
        private string[] StopBitArray = new string[] { "1", "1.5", "2" };
        /// <summary>
        /// Key of the row last shown in the edit fields; stays -1 until a row is selected, and
        /// Modify does nothing while it is negative.
        /// </summary>
        private int _nCurSelKeyID = -1;
        /// <summary>
        /// Designer container, released in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Builds the form and prepares the empty grid; the records are read later, in the Load
        /// handler.
        /// </summary>
        public BFChanParaList()
        {
            // Controls exist only after InitializeComponent, so InitWindows must run after it.
            InitializeComponent();
            // Also sets the default selections, so a new channel starts as "直接连接", serial, 9600
            // baud, no parity, 8 data bits, 1 stop bit, app type 0, MeterNo 0 and in use.
            InitWindows();
        }

        //界面第一次加载时
        private void BFChanParaList_Load(object sender, EventArgs e)
        {
            // Runs after the constructor has added the grid columns, which LoadPara fills by
            // position.
            LoadPara();
        }
        /// <summary>
        /// Creates the twelve grid columns and fills every combo box. Each column name is also its
        /// header; "表位" is looked up by that name elsewhere, so renaming it breaks those lookups.
        /// </summary>
        private void InitWindows()
        {
            // These twelve names give columns 0 to 11. For example, index 10 is "应用类别", whose Tag
            // btnDel reads, and index 2 is "是否使用", whose Tag drives the check box.
            string[] array = new string[] { "编码", "通道名称", "是否使用", "通信方式", "设备类型",
            "端口地址","波特率","校验方式","数据位","停止位","应用类别","表位" };
            foreach (string Field in array)
            {
                // Uses each string as both the column Name and its header text; Cells["表位"]
                // depends on the Name.
                this.dataGridView1.Columns.Add(Field, Field);
            }
            // Cells cannot be typed into, so the only changes come from the edit fields through
            // Add and Modify.
            this.dataGridView1.ReadOnly = true;
            // Without the extra new-row line, every grid row is a loaded or added record, so loops
            // over Rows see no blank row with null cells.
            this.dataGridView1.AllowUserToAddRows = false;
            // Clicking any cell selects the whole row, so btnDel's SelectedRows holds complete
            // channel rows.
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // New channels are marked in use unless the user clears the box.
            checkBox1.Checked = true;

            for (int j = 0; j < ChannelTypeArray.Length; j++)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Text = ChannelTypeArray[j];
                // Value holds the ChannelType code written to the store, while the combo index (0
                // to 2) is what grid Tags keep.
                if (j == 0)item.Value = (int)COMMUNICATIONMODE._direct;
                else if (j == 1)item.Value = (int)COMMUNICATIONMODE._GPRSTCPServer;
                else if (j == 2)item.Value = (int)COMMUNICATIONMODE._SmsOnly;
                this.cboCommType.Items.Add(item);
            }
            // Selects "直接连接", whose Value is the _direct code.
            this.cboCommType.SelectedIndex = 0;
            this.cboCommType.SelectedText = ChannelTypeArray[0];
            for (int j = 0; j < PortTypeArray.Length; j++)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Text = PortTypeArray[j];
                // Value equals the index here, so Modify's item.Value and Add's SelectedIndex
                // store the same PortType.
                item.Value = j;
                this.cboPortType.Items.Add(item);
            }
            this.cboPortType.SelectedIndex = 0;
            this.cboPortType.SelectedText = PortTypeArray[0];
            for (int j = 0; j < DataBitArray.Length; j++)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Text = DataBitArray[j];
                item.Value = j;
                this.cboDataBit.Items.Add(item);
            }
            // Index 4 selects "8" data bits by default.
            this.cboDataBit.SelectedIndex = 4;
            this.cboDataBit.SelectedText = DataBitArray[4];
            for (int j = 0; j < BaudRateArray.Length; j++)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Text = BaudRateArray[j];
                item.Value = j;
                this.cboBaudRate.Items.Add(item);
            }
            // Index 5 selects "9600" by default.
            this.cboBaudRate.SelectedIndex = 5;
            this.cboBaudRate.SelectedText = BaudRateArray[5];
            for (int j = 0; j < CheckBitArray.Length; j++)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Text = CheckBitArray[j];
                item.Value = j;
                this.cboCheckType.Items.Add(item);
            }
            this.cboCheckType.SelectedIndex = 0;
            this.cboCheckType.SelectedText = CheckBitArray[0];
            for (int j = 0; j < StopBitArray.Length; j++)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Text = StopBitArray[j];
                item.Value = j;
                this.cboStopBit.Items.Add(item);
            }
            this.cboStopBit.SelectedIndex = 0;
            this.cboStopBit.SelectedText = StopBitArray[0];
            for (int j = 0; j < AppTypeArray.Length; j++)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Text = AppTypeArray[j];
                item.Value = j;
                this.cboAppType.Items.Add(item);
            }
            this.cboAppType.SelectedIndex = 0;
            this.cboAppType.SelectedText = AppTypeArray[0];
            // Index 0 is "无效" and index j otherwise shows "表位j"; the index itself is what is
            // stored as MeterNo.
            for (int j = 0; j < 6; j++)
            {
                ComboBoxItem item = new ComboBoxItem();
                if (j == 0) item.Text = "无效";
                else item.Text = "表位" + j.ToString();
                item.Value = j;
                this.cboChanNo.Items.Add(item);
            }
            // The default is index 0, so an added channel gets MeterNo 0 unless another entry is
            // picked.
            this.cboChanNo.SelectedIndex = 0;
            this.cboChanNo.SelectedText = "无效";                       
        }
        //从数据库中读取通道参数
        private void LoadPara()
        {
            // A null table leaves the grid with headers only, and the auto-size step below does
            // not run.
            DataTable table = DataDealCache.CCacheServer.GetObjectParaTable("Def_Channel");
            if (table != null)
            {
                // These work variables are shared by all rows; n and bFlag are reset at the start
                // of each row.
                int n = 0;
                int nID = -1,  nCurSel=0,nInd;
                string strValue = "";
                bool bFlag = true;
                // Adds rows in table order, one grid row per record, even when parsing later stops
                // partway through a row.
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    //从数据库表数据中读取
                    nInd = dataGridView1.Rows.Add();

                    // n is the column cursor: each field writes Cells[n] and then moves it on. A
                    // field that writes nothing must still advance n, or every later field lands
                    // one column early.
                    n = 0;
                    bFlag = false;
                    // The key is kept in both Value and Tag of column 0; n++ in the next lines
                    // advances to column 1.
                    dataGridView1.Rows[nInd].Cells[n].Value = Convert.ToInt32(table.Rows[i]["ChannelID"].ToString());
                    nID = Convert.ToInt32(table.Rows[i]["ChannelID"].ToString());
                    dataGridView1.Rows[nInd].Cells[n++].Tag = nID;
                    dataGridView1.Rows[nInd].Cells[n++].Value = table.Rows[i]["Descript"].ToString();//通道名称

                    // Only a Status of 1 counts as in use; 0, 2 or any other number shows "╳" with
                    // Tag 0.
                    nID = Convert.ToInt32(table.Rows[i]["Status"].ToString());
                    if (nID == 1)
                    {
                        dataGridView1.Rows[nInd].Cells[n].Tag = 1;
                        dataGridView1.Rows[nInd].Cells[n].Value = "√";//是否使用
                    }
                    else
                    {
                        dataGridView1.Rows[nInd].Cells[n].Tag = 0;
                        dataGridView1.Rows[nInd].Cells[n].Value = "╳";
                    }
                    n++;

                    //通信方式    Def_Channel.ChannelType
                    strValue = table.Rows[i]["ChannelType"].ToString();
                    // Convert.ToInt32 throws on empty or non-numeric text, and the catch turns
                    // that into bFlag false.
                    try
                    {
                        nID = Convert.ToInt32(strValue);
                        bFlag = true;
                    }
                    catch
                    {
                        bFlag = false;
                    }
                    // A ChannelType that does not parse skips the rest of this row, so later cells
                    // keep null values; the same holds for every continue below.
                    if (!bFlag) continue;

                    // Maps stored codes back to combo indices: 1 to 0, 9 to 1, 15 to 2; any other
                    // code shows "未知" with Tag -1.
                    if (nID == (int)COMMUNICATIONMODE._direct) nCurSel = 0;
                    else if (nID == (int)COMMUNICATIONMODE._GPRSTCPServer) nCurSel = 1;
                    else if (nID == (int)COMMUNICATIONMODE._SmsOnly) nCurSel = 2;
                    else nCurSel = -1;

                    // A "未知" row keeps Tag -1, which SelectionChanged checks before changing the
                    // comm type combo.
                    if (nCurSel < 0)
                    {
                        dataGridView1.Rows[nInd].Cells[n].Value = "未知";
                        dataGridView1.Rows[nInd].Cells[n].Tag = -1;
                    }
                    else
                    {
                        dataGridView1.Rows[nInd].Cells[n].Value = ChannelTypeArray[nCurSel];
                        dataGridView1.Rows[nInd].Cells[n].Tag = nCurSel;
                    }
                    n++;

                    //设备类型  串口 网络
                    strValue = table.Rows[i]["PortType"].ToString();
                    // Same parse pattern as ChannelType; a failure here leaves port, baud rate and
                    // all later cells empty.
                    try
                    {
                        nID = Convert.ToInt32(strValue);
                        bFlag = true;
                    }
                    catch
                    {
                        bFlag = false;
                    }
                    if (!bFlag) continue;

                    // Only 0 and 1 are shown; other values leave this cell empty while n still
                    // advances.
                    if ((nID == 0) || (nID == 1))
                    {
                        // Tag and stored value coincide, so the Tag is also the cboPortType index.
                        dataGridView1.Rows[nInd].Cells[n].Tag = nID;
                        dataGridView1.Rows[nInd].Cells[n].Value = PortTypeArray[nID];
                    }
                    n++;

                    // Port is shown as text in column 5 with no Tag; SelectionChanged copies it
                    // into txtIODesic.
                    strValue = table.Rows[i]["Port"].ToString();
                    dataGridView1.Rows[nInd].Cells[n++].Value = strValue;

                    //波特率
                    strValue = table.Rows[i]["BaudRate"].ToString();
                    // Stored as the rate number itself, so no Tag is set; SelectionChanged finds
                    // the combo entry by matching this text.
                    dataGridView1.Rows[nInd].Cells[n++].Value = strValue;

                    //校验方式0-无校验  1-奇校验  2-偶校验
                    strValue = table.Rows[i]["CSBit"].ToString();
                    // An empty value leaves the cell blank, but n still advances so later fields
                    // keep their columns.
                    if (strValue.Length > 0)
                    {
                        // Only a non-empty CSBit is parsed; a non-numeric one stops the row,
                        // leaving data bits, stop bits, app type and 表位 empty.
                        try
                        {
                            nID = Convert.ToInt32(strValue);
                            bFlag = true;
                        }
                        catch
                        {
                            bFlag = false;
                        }
                        if (!bFlag) continue;
                        // Values outside 0 to 2 leave the cell empty; for example, CSBit 3 shows
                        // nothing and has no Tag.
                        if ((nID >= 0) && (nID < CheckBitArray.Length))
                        {
                            dataGridView1.Rows[nInd].Cells[n].Value = CheckBitArray[nID];
                            dataGridView1.Rows[nInd].Cells[n].Tag = nID;
                        }
                    }
                    n++;

                    // Stored as the bit count itself, 4 to 8, unlike check type and stop bits,
                    // which are stored as indices.
                    strValue = table.Rows[i]["dataBit"].ToString();
                    if (strValue.Length > 0)
                    {
                        try
                        {
                            nID = Convert.ToInt32(strValue);
                            bFlag = true;
                        }
                        catch
                        {
                            bFlag = false;
                        }
                        if (!bFlag) continue;
                        // Counts outside 4 to 8 leave the cell empty; for example, 9 shows
                        // nothing.
                        if ((nID >= 4) && (nID <= 8))
                        {
                            dataGridView1.Rows[nInd].Cells[n].Value = nID.ToString();
                            // Tag becomes the combo index, e.g. 6 data bits gives Tag 2.
                            dataGridView1.Rows[nInd].Cells[n].Tag = nID - 4;
                        }
                    }
                    n++;

                    //停止位0-1位 1-1.5  2-2位
                    strValue = table.Rows[i]["StopBit"].ToString();
                    if (strValue.Length > 0)
                    {
                        try
                        {
                            nID = Convert.ToInt32(strValue);
                            bFlag = true;
                        }
                        catch
                        {
                            bFlag = false;
                        }
                        if (!bFlag) continue;
                        // Only 0, 1 and 2 are shown, as "1", "1.5" and "2".
                        if ((nID >= 0) && (nID < StopBitArray.Length))
                        {
                            dataGridView1.Rows[nInd].Cells[n].Value = StopBitArray[nID];
                            dataGridView1.Rows[nInd].Cells[n].Tag = nID;
                        }
                    }
                    n++;

                    //AppType
                    strValue = table.Rows[i]["AppType"].ToString();
                    if (strValue.Length > 0)
                    {
                        try
                        {
                            nID = Convert.ToInt32(strValue);
                            bFlag = true;
                        }
                        catch
                        {
                            bFlag = false;
                        }
                        if (!bFlag) continue;
                        // An app type outside 0 to 2 leaves the cell empty and with no Tag; btnDel
                        // then reads that null Tag as 0 through Convert.ToInt32.
                        if ((nID >= 0) && (nID < AppTypeArray.Length))
                        {
                            dataGridView1.Rows[nInd].Cells[n].Value = AppTypeArray[nID];
                            dataGridView1.Rows[nInd].Cells[n].Tag = nID;
                        }
                    }
                    n++;

                    //所属表位MeterNo
                    strValue = table.Rows[i]["MeterNo"].ToString();
                    if (strValue.Length > 0)
                    {
                        try
                        {
                            nID = Convert.ToInt32(strValue);
                            bFlag = true;
                        }
                        catch
                        {
                            bFlag = false;
                        }
                        if (!bFlag) continue;
                        // Shown as "表位" plus the number for any parsed value, including 0, which
                        // the combo lists as "无效".
                        dataGridView1.Rows[nInd].Cells["表位"].Value = "表位" + nID.ToString();
                        // SelectionChanged uses this Tag directly as the cboChanNo index.
                        dataGridView1.Rows[nInd].Cells["表位"].Tag = nID;
                    }
                }
                // Sizing runs once after all rows are added.
                for (int i = 0; i < this.dataGridView1.ColumnCount; i++)
                {
                    // AllCells sizes each column to the widest of its header and its loaded cells;
                    // rows added later do not trigger another call here.
                    this.dataGridView1.Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                }
            }
        }
        /// <summary>
        /// Adds a channel from the edit fields to both the grid and Def_Channel. Name and address
        /// must be non-empty and the name must differ from every name in the grid.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            // Only an empty name is rejected; a name of spaces passes this check.
            if (txtName.Text.Length < 1)
            {
                MessageBox.Show("请输入通道名称！");
                return;
            }
            string newDescript = txtName.Text;
            // The address is checked the same way, by length only.
            if (txtIODesic.Text.Length < 1)
            {
                MessageBox.Show("请输入设备地址！");
                return;
            }
            string curDescript = "";
            // 检测通道名称是否已存在
            bool flag = false;
            // Column 1 always has a value, because LoadPara and this method write the name before
            // any step that can stop a row.
            for (int i = 0; i < this.dataGridView1.RowCount; i++)
            {
                // Exact, case-sensitive string comparison on column 1.
                curDescript = dataGridView1.Rows[i].Cells[1].Value.ToString();
                if (newDescript == curDescript)
                {
                    flag = true;
                    break;
                }
            }
            if (flag)
            {
                // The duplicate check only compares against names in the grid, so rows missing
                // from the grid are not compared.
                MessageBox.Show("该设备类型名称已存在！");
                return;
            }
            //在数据库表中增加一个通道信息
            CSaveDataInDB SaveDB = new CSaveDataInDB("Def_Channel");
            int n = 0;
            int nID = -1;//当前添加的数据库记录的主键值
            int nCurSel = 0;
            //添加到序号
            int nInd;
            nInd = dataGridView1.Rows.Add();
            // The new key is one above the largest cached ChannelID; for example, keys 1, 2 and 5
            // give 6.
            nID = DataDealCache.CCacheServer.GetMaxKeyID("Def_Channel", "ChannelID") + 1;
            // Column 0's Value is the key that Delete, Modify and SelectionChanged read.
            dataGridView1.Rows[nInd].Cells[n].Value = nID;
            dataGridView1.Rows[nInd].Cells[n++].Tag = 1;
            // The true argument marks ChannelID as the key field for the store.
            SaveDB.AddIntValueInList("ChannelID", nID, true);//本通道记录编号
            dataGridView1.Rows[nInd].Cells[n++].Value = newDescript;//通道说明
            // The name goes into the grid and into Descript, the field LoadPara reads back into
            // column 1.
            SaveDB.AddTextValueInList("Descript", newDescript);
            //是否使用
            if (this.checkBox1.Checked == true)
            {
                nCurSel = 1;
                curDescript = "√";
            }
            else
            {
                nCurSel = 0;
                curDescript = "╳";
            }
            dataGridView1.Rows[nInd].Cells[n].Tag = nCurSel;
            dataGridView1.Rows[nInd].Cells[n++].Value = curDescript;
            // Status is stored as 1 or 0, matching the values LoadPara turns into "√" or "╳".
            SaveDB.AddIntValueInList("Status", nCurSel);

            //通信类型  直接连接   GPRS-TCP  GSM
            ComboBoxItem item = (ComboBoxItem)this.cboCommType.Items[cboCommType.SelectedIndex];
            // The combo text is shown, while the Tag and the stored value come from the index and
            // from item.Value.
            dataGridView1.Rows[nInd].Cells[n].Value = item.Text;
            // Tag is the combo index while the store gets item.Value, the channel code.
            dataGridView1.Rows[nInd].Cells[n++].Tag = cboCommType.SelectedIndex;
            SaveDB.AddIntValueInList("ChannelType", Convert.ToInt32(item.Value));
            //设备类型 串口 网络
            item = (ComboBoxItem)this.cboPortType.Items[cboPortType.SelectedIndex];
            dataGridView1.Rows[nInd].Cells[n].Value = item.Text;
            dataGridView1.Rows[nInd].Cells[n++].Tag = cboPortType.SelectedIndex;
            // PortType is stored as the index, 0 or 1.
            SaveDB.AddIntValueInList("PortType", cboPortType.SelectedIndex);

            //端口地址
            dataGridView1.Rows[nInd].Cells[n++].Value = txtIODesic.Text;
            // The same address text is written to both InitString and Port.
            SaveDB.AddTextValueInList("InitString", txtIODesic.Text);
            SaveDB.AddTextValueInList("Port", txtIODesic.Text);

            //波特率
            item = (ComboBoxItem)this.cboBaudRate.Items[cboBaudRate.SelectedIndex];
            // Sets a baud index Tag, which LoadPara rows never have; SelectionChanged only uses
            // the text.
            dataGridView1.Rows[nInd].Cells[n].Value = item.Text;
            dataGridView1.Rows[nInd].Cells[n++].Tag = cboBaudRate.SelectedIndex;
            // Baud rate and data bits are stored as numbers parsed from the item text, the other
            // lists as combo indices.
            SaveDB.AddIntValueInList("BaudRate", Convert.ToInt32(item.Text));

            //校验方式
            item = (ComboBoxItem)this.cboCheckType.Items[cboCheckType.SelectedIndex];
            dataGridView1.Rows[nInd].Cells[n].Value = item.Text;
            dataGridView1.Rows[nInd].Cells[n++].Tag = cboCheckType.SelectedIndex;
            SaveDB.AddIntValueInList("CSBit", cboCheckType.SelectedIndex);

            //数据位
            item = (ComboBoxItem)this.cboDataBit.Items[cboDataBit.SelectedIndex];
            // Shows the bit count text, while the Tag is the index; for example, "8" has Tag 4.
            dataGridView1.Rows[nInd].Cells[n].Value = item.Text;
            dataGridView1.Rows[nInd].Cells[n++].Tag = cboDataBit.SelectedIndex;
            // Stores the count parsed from text, so index 4 ("8") stores DataBit 8.
            SaveDB.AddIntValueInList("DataBit", Convert.ToInt32(item.Text));

            //停止位
            item = (ComboBoxItem)this.cboStopBit.Items[cboStopBit.SelectedIndex];
            dataGridView1.Rows[nInd].Cells[n].Value = item.Text;
            dataGridView1.Rows[nInd].Cells[n++].Tag = cboStopBit.SelectedIndex;
            // Stores the index, so "2" stop bits is stored as 2 and "1.5" as 1.
            SaveDB.AddIntValueInList("StopBit", cboStopBit.SelectedIndex);

            //AppType
            item = (ComboBoxItem)this.cboAppType.Items[cboAppType.SelectedIndex];
            dataGridView1.Rows[nInd].Cells[n].Value = item.Text;
            dataGridView1.Rows[nInd].Cells[n++].Tag = cboAppType.SelectedIndex;
            // The stored AppType equals the combo index, 0 to 2.
            SaveDB.AddIntValueInList("AppType", cboAppType.SelectedIndex);

            //表位号 MeterNo Def_Channel
            item = (ComboBoxItem)this.cboChanNo.Items[cboChanNo.SelectedIndex];
            dataGridView1.Rows[nInd].Cells["表位"].Value = item.Text;
            dataGridView1.Rows[nInd].Cells["表位"].Tag = cboChanNo.SelectedIndex;
            // Add always stores MeterNo, whatever the app type.
            SaveDB.AddIntValueInList("MeterNo", cboChanNo.SelectedIndex);
            // The grid row is already added before this store call runs.
            DataDealCache.CCacheServer.UpdateRecordInParaTable(SaveDB);

            //新增 表台专用通道，那么添加一条对应的Rtu记录
            if (cboAppType.SelectedIndex == 2)
            {
                // App type index 2 also gets a Co_Para_Rtu record pointing at this channel.
                UpdateRtuByChannel(nID,newDescript);
            }
        }
        /// <summary>
        /// After confirmation, deletes every selected row's record from Def_Channel first, then
        /// removes the rows from the grid.
        /// </summary>
        private void btnDel_Click(object sender, EventArgs e)
        {
            // Cancel closes the dialog and leaves both the grid and the store untouched.
            if (MessageBox.Show("确定删除该通道记录吗?", "删除提示", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                int nKeyID = 0;
                int nAppType = 0;
                // Visits every selected row. The key comes from column 0's Value and the app type
                // from column 10's Tag.
                foreach (DataGridViewRow CurrentRow in this.dataGridView1.SelectedRows)
                {
                    nKeyID = Convert.ToInt32(CurrentRow.Cells[0].Value);
                    // Removes the record from Def_Channel by its key column, before the grid row
                    // is touched.
                    DataDealCache.CCacheServer.DeleteRecordFromTable("Def_Channel", "ChannelID", nKeyID);
                    //app类型
                    nAppType = Convert.ToInt32(CurrentRow.Cells[10].Tag);
                    // Rows whose app type Tag is not 2 go on to the next selected row without an
                    // RTU call.
                    if (nAppType != 2) continue;
                    // With false, UpdateRtuByChannel only scans the RTU table and writes nothing.
                    UpdateRtuByChannel(nKeyID,"",false);
                }
                // A second loop over the selection removes the rows from the grid after all
                // records are deleted.
                foreach (DataGridViewRow CurrentRow in this.dataGridView1.SelectedRows)
                {
                    this.dataGridView1.Rows.Remove(CurrentRow);
                    //通道编号
                    this.UpdateRtuByChannel(nKeyID,"",false);
                }
            }
        }

        /// <summary>
        /// Rewrites the row whose key equals _nCurSelKeyID and its Def_Channel record from the edit
        /// fields; stops at the first matching row.
        /// </summary>
        private void btnModify_Click(object sender, EventArgs e)
        {
            // Nothing happens until SelectionChanged has recorded a key.
            if (_nCurSelKeyID < 0) return;
            ComboBoxItem item;
            // Starts at column 1 because column 0 holds the key, which is not edited.
            int n = 1;
            int i = 0;
            int nCurSel = 0;
            string strValue = "";
            // As in Add, the fields are collected and sent in a single UpdateRecordInParaTable
            // call once the row is found.
            CSaveDataInDB SaveDB = new CSaveDataInDB("Def_Channel");
            //查找修改行的数据库记录
            for (i = 0; i < this.dataGridView1.Rows.Count; i++)
            {
                // Finds the row by comparing column 0's Value with the recorded key.
                if (Convert.ToInt32(dataGridView1.Rows[i].Cells[0].Value) != _nCurSelKeyID) continue;
                //序号主键
                SaveDB.AddIntValueInList("ChannelID", _nCurSelKeyID, true);//本通道记录编号
                //通道名称
                dataGridView1.Rows[i].Cells[n++].Value = txtName.Text;
                // Name and address are written as typed; the empty and duplicate checks of Add are
                // not applied here.
                SaveDB.AddTextValueInList("Descript", txtName.Text);
                //是否应用
                if (checkBox1.Checked == true)
                {
                    strValue = "√";
                    nCurSel = 1;
                }
                else
                {
                    nCurSel = 0;
                    strValue = "╳";
                }
                dataGridView1.Rows[i].Cells[n].Value = strValue;
                dataGridView1.Rows[i].Cells[n++].Tag = nCurSel;
                // Status is stored as 1 or 0 from the check box.
                SaveDB.AddIntValueInList("Status", nCurSel);
                //通信方式  直接连接   GPRS-TCP  GSM
                item = (ComboBoxItem)this.cboCommType.Items[cboCommType.SelectedIndex];
                dataGridView1.Rows[i].Cells[n].Value = item.Text;
                dataGridView1.Rows[i].Cells[n++].Tag = cboCommType.SelectedIndex;
                // Stores the ChannelType code from item.Value, as Add does.
                SaveDB.AddIntValueInList("ChannelType", Convert.ToInt32(item.Value));
                //设备类型 串口 网络
                item = (ComboBoxItem)this.cboPortType.Items[cboPortType.SelectedIndex];
                dataGridView1.Rows[i].Cells[n].Value = item.Text;
                dataGridView1.Rows[i].Cells[n++].Tag = cboPortType.SelectedIndex;
                // PortType item.Value equals its index, so this stores the same value as Add.
                SaveDB.AddIntValueInList("PortType", Convert.ToInt32(item.Value));
                //端口地址
                dataGridView1.Rows[i].Cells[n++].Value = txtIODesic.Text;
                // As in Add, the address goes into both Port and InitString.
                SaveDB.AddTextValueInList("Port", txtIODesic.Text);
                SaveDB.AddTextValueInList("InitString", txtIODesic.Text);
                //波特率
                item = (ComboBoxItem)this.cboBaudRate.Items[cboBaudRate.SelectedIndex];
                dataGridView1.Rows[i].Cells[n].Value = item.Text;
                dataGridView1.Rows[i].Cells[n++].Tag = cboBaudRate.SelectedIndex;
                // The baud rate is stored as the number, e.g. "9600" gives 9600.
                SaveDB.AddIntValueInList("BaudRate", Convert.ToInt32(item.Text));
                //校验方式
                item = (ComboBoxItem)this.cboCheckType.Items[cboCheckType.SelectedIndex];
                dataGridView1.Rows[i].Cells[n].Value = item.Text;
                dataGridView1.Rows[i].Cells[n++].Tag = cboCheckType.SelectedIndex;
                SaveDB.AddIntValueInList("CSBit", cboCheckType.SelectedIndex);
                //数据位
                item = (ComboBoxItem)this.cboDataBit.Items[cboDataBit.SelectedIndex];
                dataGridView1.Rows[i].Cells[n].Value = item.Text;
                dataGridView1.Rows[i].Cells[n++].Tag = cboDataBit.SelectedIndex;
                // Data bits are stored as the count taken from the item text, as Add does.
                SaveDB.AddIntValueInList("DataBit", Convert.ToInt32(item.Text));
                //停止位
                item = (ComboBoxItem)this.cboStopBit.Items[cboStopBit.SelectedIndex];
                dataGridView1.Rows[i].Cells[n].Value = item.Text;
                dataGridView1.Rows[i].Cells[n++].Tag = cboStopBit.SelectedIndex;
                // Stop bits are stored as the index, as in Add.
                SaveDB.AddIntValueInList("StopBit", cboStopBit.SelectedIndex);
                //AppType
                item = (ComboBoxItem)this.cboAppType.Items[cboAppType.SelectedIndex];
                dataGridView1.Rows[i].Cells[n].Value = item.Text;
                dataGridView1.Rows[i].Cells[n++].Tag = cboAppType.SelectedIndex;
                // The app type index is stored and also decides the 表位 and RTU steps below.
                SaveDB.AddIntValueInList("AppType", cboAppType.SelectedIndex);
                //表位号
                if (cboAppType.SelectedIndex == 2)
                {
                    // For other app types the 表位 cell is left as it was, and MeterNo is not added
                    // to SaveDB.
                    item = (ComboBoxItem)this.cboChanNo.Items[cboChanNo.SelectedIndex];
                    dataGridView1.Rows[i].Cells["表位"].Value = item.Text;
                    dataGridView1.Rows[i].Cells["表位"].Tag = cboChanNo.SelectedIndex;
                    SaveDB.AddIntValueInList("MeterNo", cboChanNo.SelectedIndex);
                }
                
                // Sends the collected fields, keyed by ChannelID, to the cache server.
                DataDealCache.CCacheServer.UpdateRecordInParaTable(SaveDB);
                // Adds an RTU record only if none yet points at this channel; the false branch
                // writes nothing.
                if (cboAppType.SelectedIndex == 2) UpdateRtuByChannel(_nCurSelKeyID,txtName.Text);
                else UpdateRtuByChannel(_nCurSelKeyID, txtName.Text, false);
                // Keys are expected to be unique, so the search ends at the first matching row.
                break;
            }
        }
        //2017-04-26 表台专用通道，那么更新对应ＲＴＵ记录
        private void UpdateRtuByChannel(int nChanID, string strChanName,bool bAddFlag=true)
        {
            // The table is assumed non-null here; there is no check before Rows is read.
            DataTable table = DataDealCache.CCacheServer.GetObjectParaTable("Co_Para_Rtu");
            // RtuID ChannelID
            bool bFind = false;
            // Starts at 1, so the first RTU record created in an empty table gets RtuID 1.
            int nMaxRtu = 1;
            int nRtuFind = -1;
            int nRtuID = 0;
            // One pass does two jobs: it finds the next free RtuID and it finds an RTU whose
            // Channel1 equals nChanID.
            for (int j = 0; j < table.Rows.Count; j++)
            {
                // RtuID is parsed outside the try, so only Channel1 parse failures are skipped.
                nRtuID = Convert.ToInt32(table.Rows[j]["RtuID"].ToString());
                // Ends one above the largest RtuID, e.g. IDs 3 and 7 give 8; an empty table leaves
                // 1.
                if (nRtuID >= nMaxRtu) nMaxRtu = nRtuID + 1;
                // Rows whose Channel1 does not parse are skipped for matching but still counted
                // for nMaxRtu above.
                try
                {
                    // nRtuID is reused here to hold the Channel1 value of this row.
                    nRtuID = Convert.ToInt32(table.Rows[j]["Channel1"].ToString());
                }
                catch
                {
                    continue;
                }
                if (nRtuID == nChanID)
                {
                    // If several RTUs point at the channel, the last one in table order is the one
                    // kept.
                    nRtuFind = Convert.ToInt32(table.Rows[j]["RtuID"].ToString());
                    bFind = true;
                }
            }

            if (bAddFlag==true)
            {//找到了，那么不需要更新
                // Only one RTU record per channel is created, so repeated edits do not add
                // duplicates.
                if (bFind) return;
                CSaveDataInDB SaveDB = new CSaveDataInDB("Co_Para_Rtu");
                // The new RtuID is one above the largest existing ID, and the true argument marks
                // it as the key field.
                SaveDB.AddIntValueInList("RtuID", nMaxRtu,true);//设备编号RtuID
                SaveDB.AddTextValueInList("RtuName", strChanName);//设备名称
                // Fixed address, protocol and type values for every record created here.
                SaveDB.AddTextValueInList("RtuAddress", "99999999");//设备地址
                SaveDB.AddIntValueInList("ProtocalID", 10);//通信规约
                SaveDB.AddIntValueInList("DevType", 1);//1-表台DevType
                SaveDB.AddIntValueInList("RtuType", 1);//设备类型
                // Links the new RTU to the channel through Channel1, the field the scan above
                // matches on.
                SaveDB.AddIntValueInList("Channel1", nChanID);//通道1
                // The creation time is written as text in the current culture's default format.
                SaveDB.AddTextValueInList("CreateTime",DateTime.Now.ToString());
                // Written immediately; there is no check afterwards that the record was accepted.
                DataDealCache.CCacheServer.UpdateRecordInParaTable(SaveDB);
            }
            else
            {//不删除通道关联的表台RTU
            }
        }

        //2013.8.12 快捷操作处理
        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            // An empty grid leaves the edit fields and _nCurSelKeyID unchanged.
            if (dataGridView1.Rows.Count < 1) return;
            // The current row, not SelectedRows, feeds the edit fields.
            DataGridViewRow CurrentRow = dataGridView1.CurrentRow;
            bool bFlag = false;
            // A row with a null key or name is ignored; cells from column 2 on may still be null.
            for (int i = 0; i < Math.Min(2,dataGridView1.Columns.Count); i++)
            {
                if (CurrentRow.Cells[i].Value == null)
                {
                    bFlag = true;
                    break;
                }
            }
            if (bFlag) return;
            int nCurSel = 0;
            string strValue = "";
            // Recorded before any field is filled, so Modify targets this row even if a later
            // field is left as it was.
            _nCurSelKeyID = Convert.ToInt32(CurrentRow.Cells[0].Value);

            // Both the key and the name were checked for null above, so ToString is safe to call
            // here.
            txtName.Text = CurrentRow.Cells[1].Value.ToString();
            // Convert.ToInt32 gives 0 for a null Tag, so a row without a status Tag clears the
            // check box.
            nCurSel = Convert.ToInt32(CurrentRow.Cells[2].Tag);
            if (nCurSel == 0) checkBox1.Checked = false;
            else checkBox1.Checked = true;
            //通信方式  直接连接   GPRS-TCP  GSM
            if (CurrentRow.Cells[3].Value != null)
            {
                // Empty or missing cells leave the previous selection in the combo box, as for
                // every list field below.
                strValue = CurrentRow.Cells[3].Value.ToString();
                // An unknown type (Tag -1) keeps the previous selection.
                if (strValue.Length > 0 && Convert.ToInt32(CurrentRow.Cells[3].Tag) >= 0)
                {
                    // SelectedText is overwritten by the SelectedIndex set next, which decides the
                    // selection.
                    cboCommType.SelectedText = strValue;
                    // The Tag is the combo index 0 to 2 that LoadPara or Add stored.
                    cboCommType.SelectedIndex = Convert.ToInt32(CurrentRow.Cells[3].Tag);
                }
            }
                        
            //设备类型 串口 网络
            if (CurrentRow.Cells[4].Value != null)
            {
                // LoadPara only writes this cell for PortType 0 or 1, so an unknown port type
                // leaves it null and the combo unchanged.
                strValue = CurrentRow.Cells[4].Value.ToString();
                if (strValue.Length > 0)
                {
                    cboPortType.SelectedText = CurrentRow.Cells[4].Value.ToString();
                    // The Tag set alongside the text is 0 or 1, which fits cboPortType's two
                    // entries.
                    cboPortType.SelectedIndex = Convert.ToInt32(CurrentRow.Cells[4].Tag);           
                }
            }
            //端口地址
            txtIODesic.Text = Convert.ToString(CurrentRow.Cells[5].Value);
            //波特率
            if (CurrentRow.Cells[6].Value != null)
            {
                // Only runs when a rate was loaded; an empty BaudRate field leaves the previous
                // choice.
                strValue = CurrentRow.Cells[6].Value.ToString();
                if (strValue.Length > 0)
                {
                    // The index loop below, not this text, sets the final selection.
                    cboBaudRate.SelectedText = CurrentRow.Cells[6].Value.ToString();
                    // Baud rate rows have no Tag, so the index is found by matching the text; an
                    // unknown rate keeps the previous selection.
                    for (int i = 0; i < BaudRateArray.Length; i++)
                    {
                        // Exact text match; for example, "9600" sets index 5.
                        if (BaudRateArray[i] == CurrentRow.Cells[6].Value.ToString())
                        {
                            cboBaudRate.SelectedIndex = i;
                            break;
                        }
                    }
                }
            }
            //校验方式
            if (CurrentRow.Cells[7].Value != null)
            {
                // A filled cell always has a Tag of 0 to 2, because LoadPara sets both together.
                strValue = CurrentRow.Cells[7].Value.ToString();
                if (strValue.Length > 0)
                {
                    cboCheckType.SelectedText = CurrentRow.Cells[7].Value.ToString();
                    cboCheckType.SelectedIndex = Convert.ToInt32(CurrentRow.Cells[7].Tag);
                }
            }
            //数据位
            if (CurrentRow.Cells[8].Value != null)
            {
                // A filled cell always has a Tag of 0 to 4, since LoadPara only fills counts 4 to
                // 8.
                strValue = CurrentRow.Cells[8].Value.ToString();
                if (strValue.Length > 0)
                {
                    cboDataBit.SelectedText = CurrentRow.Cells[8].Value.ToString();
                    cboDataBit.SelectedIndex = Convert.ToInt32(CurrentRow.Cells[8].Tag);
                }
            }
            //停止位
            if (CurrentRow.Cells[9].Value != null)
            {
                // The Tag is the stop bit index 0 to 2.
                strValue = CurrentRow.Cells[9].Value.ToString();
                if (strValue.Length > 0)
                {
                    cboStopBit.SelectedText = CurrentRow.Cells[9].Value.ToString();
                    cboStopBit.SelectedIndex = Convert.ToInt32(CurrentRow.Cells[9].Tag);
                }                
            }
            //AppType
            if (CurrentRow.Cells[10].Value != null)
            {
                // The Tag is the app type index 0 to 2, whether it was set by LoadPara, Add or
                // Modify.
                strValue = CurrentRow.Cells[10].Value.ToString();
                if (strValue.Length > 0)
                {
                    cboAppType.SelectedText = CurrentRow.Cells[10].Value.ToString();
                    cboAppType.SelectedIndex = Convert.ToInt32(CurrentRow.Cells[10].Tag);
                }
            }
            //所属表位MeterNo            
            if (CurrentRow.Cells["表位"].Value != null)
            {
                // In rows added through the form this cell holds the combo text, while LoadPara
                // writes "表位" plus the number.
                strValue = CurrentRow.Cells["表位"].Value.ToString();
                if (strValue.Length > 0)
                {
                    // The index set on the next line decides the selection.
                    cboChanNo.SelectedText = CurrentRow.Cells["表位"].Value.ToString();
                    // The Tag equals the stored MeterNo, used directly as combo index; values
                    // above 5 do not fit the six entries.
                    cboChanNo.SelectedIndex = Convert.ToInt32(CurrentRow.Cells["表位"].Tag);
                }
            }
        }

        /// <summary>
        /// Frees the designer container when disposing, then lets the base form release its own
        /// resources.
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
        /// Creates and places the controls and hooks up the Load, SelectionChanged and three button
        /// Click handlers; the grid gets its columns later, in InitWindows.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this.cboAppType = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.cboCheckType = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cboPortType = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtIODesic = new System.Windows.Forms.TextBox();
            this.cboStopBit = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.cboDataBit = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.cboBaudRate = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.cboCommType = new System.Windows.Forms.ComboBox();
            this.txtName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnDel = new System.Windows.Forms.Button();
            this.btnModify = new System.Windows.Forms.Button();
            this.cboChanNo = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Location = new System.Drawing.Point(13, 12);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowTemplate.Height = 23;
            this.dataGridView1.Size = new System.Drawing.Size(785, 304);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.SelectionChanged += new System.EventHandler(this.dataGridView1_SelectionChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this.cboChanNo);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.cboAppType);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.cboCheckType);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.cboPortType);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.txtIODesic);
            this.groupBox1.Controls.Add(this.cboStopBit);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.cboDataBit);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.cboBaudRate);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.cboCommType);
            this.groupBox1.Controls.Add(this.txtName);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.checkBox1);
            this.groupBox1.Location = new System.Drawing.Point(13, 325);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(785, 163);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "通道参数";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(231, 64);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(53, 12);
            this.label9.TabIndex = 20;
            this.label9.Text = "应用类别";
            // 
            // cboAppType
            // 
            this.cboAppType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAppType.FormattingEnabled = true;
            this.cboAppType.Location = new System.Drawing.Point(287, 58);
            this.cboAppType.Name = "cboAppType";
            this.cboAppType.Size = new System.Drawing.Size(121, 20);
            this.cboAppType.TabIndex = 19;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(426, 99);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(53, 12);
            this.label8.TabIndex = 18;
            this.label8.Text = "校验方式";
            // 
            // cboCheckType
            // 
            this.cboCheckType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboCheckType.FormattingEnabled = true;
            this.cboCheckType.Location = new System.Drawing.Point(488, 93);
            this.cboCheckType.Name = "cboCheckType";
            this.cboCheckType.Size = new System.Drawing.Size(121, 20);
            this.cboCheckType.TabIndex = 17;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(228, 96);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 16;
            this.label1.Text = "设备类型";
            // 
            // cboPortType
            // 
            this.cboPortType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboPortType.FormattingEnabled = true;
            this.cboPortType.Location = new System.Drawing.Point(287, 93);
            this.cboPortType.Name = "cboPortType";
            this.cboPortType.Size = new System.Drawing.Size(121, 20);
            this.cboPortType.TabIndex = 15;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(225, 29);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(53, 12);
            this.label7.TabIndex = 14;
            this.label7.Text = "设备地址";
            // 
            // txtIODesic
            // 
            this.txtIODesic.Location = new System.Drawing.Point(287, 20);
            this.txtIODesic.Name = "txtIODesic";
            this.txtIODesic.Size = new System.Drawing.Size(121, 21);
            this.txtIODesic.TabIndex = 13;
            // 
            // cboStopBit
            // 
            this.cboStopBit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboStopBit.FormattingEnabled = true;
            this.cboStopBit.Location = new System.Drawing.Point(488, 126);
            this.cboStopBit.Name = "cboStopBit";
            this.cboStopBit.Size = new System.Drawing.Size(121, 20);
            this.cboStopBit.TabIndex = 12;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(426, 128);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(41, 12);
            this.label6.TabIndex = 11;
            this.label6.Text = "停止位";
            // 
            // cboDataBit
            // 
            this.cboDataBit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDataBit.FormattingEnabled = true;
            this.cboDataBit.Location = new System.Drawing.Point(287, 126);
            this.cboDataBit.Name = "cboDataBit";
            this.cboDataBit.Size = new System.Drawing.Size(121, 20);
            this.cboDataBit.TabIndex = 10;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(225, 131);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(41, 12);
            this.label5.TabIndex = 9;
            this.label5.Text = "数据位";
            // 
            // cboBaudRate
            // 
            this.cboBaudRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboBaudRate.FormattingEnabled = true;
            this.cboBaudRate.Location = new System.Drawing.Point(72, 126);
            this.cboBaudRate.Name = "cboBaudRate";
            this.cboBaudRate.Size = new System.Drawing.Size(121, 20);
            this.cboBaudRate.TabIndex = 8;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(11, 99);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 12);
            this.label4.TabIndex = 7;
            this.label4.Text = "通讯类型";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(11, 131);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(41, 12);
            this.label3.TabIndex = 6;
            this.label3.Text = "波特率";
            // 
            // cboCommType
            // 
            this.cboCommType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboCommType.FormattingEnabled = true;
            this.cboCommType.Location = new System.Drawing.Point(72, 93);
            this.cboCommType.Name = "cboCommType";
            this.cboCommType.Size = new System.Drawing.Size(121, 20);
            this.cboCommType.TabIndex = 5;
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(72, 20);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(121, 21);
            this.txtName.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(11, 26);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 3;
            this.label2.Text = "通道名称";
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(72, 60);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(72, 16);
            this.checkBox1.TabIndex = 2;
            this.checkBox1.Text = "是否使用";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(202, 494);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 23);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.Text = "新增";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnDel
            // 
            this.btnDel.Location = new System.Drawing.Point(296, 494);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(75, 23);
            this.btnDel.TabIndex = 3;
            this.btnDel.Text = "删除";
            this.btnDel.UseVisualStyleBackColor = true;
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // btnModify
            // 
            this.btnModify.Location = new System.Drawing.Point(395, 494);
            this.btnModify.Name = "btnModify";
            this.btnModify.Size = new System.Drawing.Size(75, 23);
            this.btnModify.TabIndex = 4;
            this.btnModify.Text = "修改";
            this.btnModify.UseVisualStyleBackColor = true;
            this.btnModify.Click += new System.EventHandler(this.btnModify_Click);
            // 
            // cboChanNo
            // 
            this.cboChanNo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboChanNo.FormattingEnabled = true;
            this.cboChanNo.Location = new System.Drawing.Point(488, 57);
            this.cboChanNo.Name = "cboChanNo";
            this.cboChanNo.Size = new System.Drawing.Size(121, 20);
            this.cboChanNo.TabIndex = 21;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(434, 58);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(41, 12);
            this.label10.TabIndex = 22;
            this.label10.Text = "表位号";
            // 
            // BFChanParaList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(810, 533);
            this.Controls.Add(this.btnModify);
            this.Controls.Add(this.btnDel);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.dataGridView1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "BFChanParaList";
            this.Text = "AutoTestChanConfig";
            this.Load += new System.EventHandler(this.BFChanParaList_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}

/*
 * Drives each parameter form through its buttons, text boxes and grid pickers, each in a window of
 * its own, then checks what was stored with SQL queries through DBOperate. The static helpers seed
 * records through CCacheServer with a key five past the largest, so a form has to derive new keys
 * from the maximum. They also empty a cached table for the length of a test and put its rows back,
 * and they imitate a picker change or a row selection. Each test reads its expected key with
 * MaxKey before the form adds anything, so the checks depend on no other row being added in
 * between.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using AppBasicForm;
using Common;
using DataDealCache;
using DBAccessLogic;
using JFBottomDLL;
using Xunit;

namespace Tests
{
    /// <summary>The parameter forms, each in its own window, driven through their buttons on the run's dbICM.db.</summary>
    public class ParameterFormTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so TestPaths.Database runs before each one.
        /// </summary>
        public ParameterFormTests() { TestPaths.Database(); }

        /// <summary>
        /// Six hex digits of a fresh Guid follow the prefix, for example "rtu-" plus six lowercase
        /// hex characters, so lookups by name find only rows this test wrote.
        /// </summary>
        static string Unique(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 6); }

        static DataTable Rows(string sql) { return DBOperate.GetTable(sql); }

        /// <summary>
        /// ifnull(..., 0) makes an empty table give 0, so MaxKey + 1 is 1 there; table and key are
        /// pasted into the SQL, so only the literal names used in these tests are passed.
        /// </summary>
        static int MaxKey(string table, string key) { return Convert.ToInt32(Rows("select ifnull(max(" + key + "), 0) from " + table).Rows[0][0]); }

        /// <summary>Adds a record through the cache with a key past the largest, leaving a gap in the keys.</summary>
        static int AddWithGap(string table, string key, string nameCol, string name, params string[] zeroCols)
        {
            // With a largest key of 7 the record gets 12, leaving 8 to 11 unused; a form that
            // counted rows instead of taking the maximum would choose a key that is not one past
            // the largest.
            int id = MaxKey(table, key) + 5;
            CSaveDataInDB save = new CSaveDataInDB(table);
            save.AddIntValueInList(key, id, true);
            save.AddTextValueInList(nameCol, name);
            // Each name in zeroCols is stored as the integer 0, so the seeded row has explicit
            // zero codes rather than empty columns.
            foreach (string col in zeroCols) save.AddIntValueInList(col, 0);
            CCacheServer.UpdateRecordInParaTable(save);
            return id;
        }

        /// <summary>
        /// Empties a cached table through the program's delete, runs test, then puts back the rows it had
        /// (the cache loads once per process, so the other tests keep their records).
        /// </summary>
        static void WithEmptyTable(string table, string key, Action test)
        {
            // Each call snapshots the cached table, so neither the delete loop nor the restore
            // walks the live table while deletes change it.
            Func<DataTable> copy = () => CCacheServer.GetObjectParaTable(table).Copy();
            DataTable saved = copy();
            // Rows are deleted one key at a time through the program's own
            // CCacheServer.DeleteRecordFromTable rather than by SQL.
            Action clear = () => { foreach (DataRow row in copy().Rows) CCacheServer.DeleteRecordFromTable(table, key, Convert.ToInt32(row[key])); };
            clear();
            try { test(); }
            finally
            {
                // The second clear removes whatever the test added, even when it failed, so only
                // the saved rows are written back.
                clear();
                // Each saved row goes back under its old key; other columns are written as text
                // from ToString, and DBNull columns are left out.
                foreach (DataRow row in saved.Rows)
                {
                    CSaveDataInDB save = new CSaveDataInDB(table);
                    save.AddIntValueInList(key, Convert.ToInt32(row[key]), true);
                    foreach (DataColumn col in saved.Columns)
                        if (col.ColumnName != key && row[col] != DBNull.Value) save.AddTextValueInList(col.ColumnName, row[col].ToString());
                    CCacheServer.UpdateRecordInParaTable(save);
                }
            }
        }

        /// <summary>Picks item index of a grid's picker for cell, as the picker's change does.</summary>
        static void Pick(Form form, DataGridViewCell cell, string picker, int index)
        {
            // The current cell is set first because the picker's change handler acts on the grid's
            // current cell.
            cell.DataGridView.CurrentCell = cell;
            ComboBox cbo = Ui.Field<ComboBox>(form, picker);
            // A negative index counts from the end: -1 on a picker with 4 items selects index 3.
            cbo.SelectedIndex = index < 0 ? cbo.Items.Count + index : index;
            // Setting SelectedIndex from code is followed by a call to the handler by name, so the
            // pick reaches the cell as a user's change would.
            Ui.Call(form, "cbo_SelectedIndexChanged", cbo, EventArgs.Empty);
        }

        /// <summary>
        /// Makes the first matching row current through its second cell and marks it as the only
        /// selected row; First throws when nothing matches, which fails the test.
        /// </summary>
        static void Select(DataGridView grid, Func<DataGridViewRow, bool> which)
        {
            DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().First(which);
            grid.ClearSelection();
            grid.CurrentCell = row.Cells[1];
            row.Selected = true;
        }

        [Fact]
        public void ChannelAddModifyDelete()
        {
            // The outer call empties Co_Para_Point before the inner one empties Co_Para_Rtu; the
            // finally blocks run inner first, so terminals come back before points.
            WithEmptyTable("Co_Para_Point", "PointID", () => WithEmptyTable("Co_Para_Rtu", "RtuID", ChannelAddModifyDeleteOnEmptyTerminals));
        }

        void ChannelAddModifyDeleteOnEmptyTerminals()
        {
            // modify on 表台终端 before any terminal is listed changes nothing
            Form empty = Ui.StartWindow(() => new BFAutoTestRtuParaList());
            Ui.On(empty, () =>
            {
                Ui.Field<TextBox>(empty, "txtBoxName").Text = "none";
                Ui.Field<TextBox>(empty, "txtBoxRtuAddress").Text = "12345678";
                Ui.Field<Button>(empty, "btnModify").PerformClick();
                empty.Hide();
            });
            // A modify with no terminal listed must not insert one, and the table is still empty.
            Assert.Empty(Rows("select * from Co_Para_Rtu").Rows);

            // channel type 0 is no known code; a channel stored with a name alone stops its row there
            string gap = Unique("gap-"), bare = Unique("bare-");
            // All code columns of this channel are zero, while the bare channel below has only its
            // name and Status.
            int gapID = AddWithGap("Def_Channel", "ChannelID", "Descript", gap, "Status", "ChannelType", "PortType", "CSBit", "BaudRate", "DataBit", "StopBit", "AppType", "MeterNo");
            AddWithGap("Def_Channel", "ChannelID", "Descript", bare, "Status");
            // Read after both seeds, so the form's add must take one past the gapped key.
            int expected = MaxKey("Def_Channel", "ChannelID") + 1;
            string name = Unique("chan-");
            Form form = Ui.StartWindow(() => new BFChanParaList());
            try
            {
                DataGridView channels = Ui.Field<DataGridView>(form, "dataGridView1");
                Ui.On(form, () =>
                {
                    // The bare row is selected before the gap row, so the modify must act on the
                    // row selected last; the assert checks the name under gapID.
                    Select(channels, r => bare.Equals(r.Cells[1].Value));
                    Select(channels, r => gap.Equals(r.Cells[1].Value));
                    Ui.Field<TextBox>(form, "txtName").Text = gap + "-2";
                    Ui.Field<Button>(form, "btnModify").PerformClick();
                });
                Assert.Equal(gap + "-2", Rows("select Descript from Def_Channel where ChannelID = " + gapID).Rows[0][0].ToString());
                Ui.On(form, () =>
                {
                    Ui.Field<TextBox>(form, "txtName").Text = name;
                    Ui.Field<TextBox>(form, "txtIODesic").Text = "/dev/ttyS90";
                    Ui.Field<ComboBox>(form, "cboAppType").SelectedIndex = 2;
                    Ui.Field<Button>(form, "btnAdd").PerformClick();
                });
                // The added channel is stored under the key one past the largest.
                Assert.Equal(name, Rows("select Descript from Def_Channel where ChannelID = " + expected).Rows[0][0].ToString());
                // the 校表通道 channel's bench terminal: key 1 on the empty table, selected and deleted on 表台终端
                Assert.Equal("1", Rows("select RtuID from Co_Para_Rtu where Channel1 = " + expected + " and RtuAddress = '99999999'").Rows.Cast<DataRow>().Single()[0].ToString());
                // a bench terminal whose channel is gone: its row is not loaded into the editor
                CSaveDataInDB orphan = new CSaveDataInDB("Co_Para_Rtu");
                // Key 2 follows the bench terminal's key 1, and Channel1 0 points at no channel.
                orphan.AddIntValueInList("RtuID", 2, true);
                orphan.AddTextValueInList("RtuName", "orphan");
                orphan.AddIntValueInList("DevType", 1);
                orphan.AddIntValueInList("Channel1", 0);
                CCacheServer.UpdateRecordInParaTable(orphan);
                Form bench = Ui.StartWindow(() => new BFAutoTestRtuParaList());
                try
                {
                    DataGridView benchGrid = Ui.Field<DataGridView>(bench, "dataGridView1");
                    Ui.On(bench, () =>
                    {
                        Ui.Field<TextBox>(bench, "txtBoxName").Text = "other";
                        Ui.Field<TextBox>(bench, "txtBoxRtuAddress").Text = "12345678";
                        // "other" is added as key 3; selecting it and then the channel's terminal
                        // must load that terminal's name into txtBoxName.
                        Ui.Field<Button>(bench, "btnAdd").PerformClick();
                        Select(benchGrid, r => "other".Equals(r.Cells[1].Value));
                        Select(benchGrid, r => name.Equals(r.Cells[1].Value));
                    });
                    Assert.Equal(name, Ui.On(bench, () => Ui.Field<TextBox>(bench, "txtBoxName").Text));
                    Ui.AnswerMessageBox(bench, () => Ui.Field<Button>(bench, "btnDel").PerformClick());
                    // Deleting the loaded terminal removes key 1 and leaves the orphan 2 and
                    // "other" 3.
                    Assert.Equal(new[] { "2", "3" }, Rows("select RtuID from Co_Para_Rtu order by RtuID").Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray());
                    // deleting the orphan's row deletes the orphan, not the terminal loaded before it
                    Ui.On(bench, () =>
                    {
                        Select(benchGrid, r => "other".Equals(r.Cells[1].Value));
                        Select(benchGrid, r => "orphan".Equals(r.Cells[1].Value));
                    });
                    Ui.AnswerMessageBox(bench, () => Ui.Field<Button>(bench, "btnDel").PerformClick());
                    // Only "other" is left after the orphan is deleted.
                    Assert.Equal(new[] { "3" }, Rows("select RtuID from Co_Para_Rtu").Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray());
                }
                finally { Ui.On(bench, () => bench.Hide()); }

                DataGridView grid = Ui.Field<DataGridView>(form, "dataGridView1");
                Ui.On(form, () =>
                {
                    // Modify renames the channel whose row was selected; the stored Descript under
                    // expected must follow.
                    Select(grid, r => name.Equals(r.Cells[1].Value));
                    Ui.Field<TextBox>(form, "txtName").Text = name + "-2";
                    Ui.Field<Button>(form, "btnModify").PerformClick();
                });
                Assert.Equal(name + "-2", Rows("select Descript from Def_Channel where ChannelID = " + expected).Rows[0][0].ToString());

                // The row is found by its new name, so the grid must already show the rename.
                Ui.On(form, () => Select(grid, r => (name + "-2").Equals(r.Cells[1].Value)));
                Ui.AnswerMessageBox(form, () => Ui.Field<Button>(form, "btnDel").PerformClick());
                Assert.Empty(Rows("select * from Def_Channel where ChannelID = " + expected).Rows);
            }
            finally { Ui.On(form, () => form.Hide()); }   // not disposed: under Mono a disposed form frees fonts that later windows share
        }

        [Fact]
        public void TerminalAddEditSaveDelete()
        {
            // A gapped terminal is seeded first, so new terminals must get keys past it.
            string gap = Unique("gap-");
            int gapID = AddWithGap("Co_Para_Rtu", "RtuID", "RtuName", gap);
            int expected = MaxKey("Co_Para_Rtu", "RtuID") + 1;
            string name = Unique("rtu-"), second = Unique("rtu-");
            Form form = Ui.StartWindow(() => new BFRtuParaList());
            try
            {
                DataGridView grid = Ui.Field<DataGridView>(form, "dataGridView1");
                // two rows added before one save; a save before any name is typed shows 请输入设备名称！
                Ui.On(form, () => { Ui.Field<Button>(form, "btnAdd").PerformClick(); Ui.Field<Button>(form, "btnAdd").PerformClick(); });
                Assert.True(Ui.AnswerMessageBox(form, () => Ui.Field<Button>(form, "btnSave").PerformClick()));
                // The refused save stored neither new row.
                Assert.Empty(Rows("select * from Co_Para_Rtu where RtuID >= " + expected).Rows);
                Ui.On(form, () =>
                {
                    // The two added rows are the last two in the grid; the second gets no status
                    // or password.
                    DataGridViewRow row = grid.Rows[grid.RowCount - 2], other = grid.Rows[grid.RowCount - 1];
                    row.Cells["设备名称"].Value = name;
                    row.Cells["设备地址"].Value = "20240001";
                    row.Cells["密码"].Value = "000000";
                    // Status picks index 1 and the channel picks the last item; after the pick,
                    // the status picker must be hidden again.
                    Pick(form, row.Cells["设备状态"], "cbo_StatusList", 1);
                    Pick(form, row.Cells["所属通道"], "cbo_ChanList", -1);
                    Assert.False(Ui.Field<ComboBox>(form, "cbo_StatusList").Visible);
                    other.Cells["设备名称"].Value = second;
                    other.Cells["设备地址"].Value = "20240002";
                    Pick(form, other.Cells["所属通道"], "cbo_ChanList", -1);
                    Ui.Field<Button>(form, "btnSave").PerformClick();
                });
                DataRow saved = Rows("select RtuName, RtuAddress, RtuStatus, HighPwd from Co_Para_Rtu where RtuID = " + expected).Rows[0];
                // The first row is stored under expected with status 1 and its password, and the
                // second under expected + 1 with status 0 and an empty password, so two adds
                // before one save get consecutive keys.
                Assert.Equal(new[] { name, "20240001", "1", "000000" }, saved.ItemArray.Select(v => v.ToString()).ToArray());
                saved = Rows("select RtuName, RtuStatus, HighPwd from Co_Para_Rtu where RtuID = " + (expected + 1)).Rows[0];
                Assert.Equal(new[] { second, "0", "" }, saved.ItemArray.Select(v => v.ToString()).ToArray());

                Ui.On(form, () =>
                {
                    // Rows are matched on 编码 through int.Equals, which is true only when the cell
                    // holds a boxed int with that value.
                    grid.Rows.Cast<DataGridViewRow>().First(r => expected.Equals(r.Cells["编码"].Value)).Cells["设备名称"].Value = name + "-2";
                    DataGridViewRow loaded = grid.Rows.Cast<DataGridViewRow>().First(r => gapID.Equals(r.Cells["编码"].Value));
                    // A row loaded from the database is edited in the same save as the new one.
                    loaded.Cells["设备名称"].Value = gap + "-2";
                    loaded.Cells["设备地址"].Value = "20240003";
                    Ui.Field<Button>(form, "btnSave").PerformClick();
                });
                Assert.Equal(name + "-2", Rows("select RtuName from Co_Para_Rtu where RtuID = " + expected).Rows[0][0].ToString());
                Assert.Equal(gap + "-2", Rows("select RtuName from Co_Para_Rtu where RtuID = " + gapID).Rows[0][0].ToString());

                // Only the current cell is set here; the row is checked as gone only after the
                // btnSave that follows the delete.
                Ui.On(form, () => grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().First(r => expected.Equals(r.Cells["编码"].Value)).Cells["设备名称"]);
                Ui.AnswerMessageBox(form, () => Ui.Field<Button>(form, "btnDel").PerformClick());
                Ui.On(form, () => Ui.Field<Button>(form, "btnSave").PerformClick());
                Assert.Empty(Rows("select * from Co_Para_Rtu where RtuID = " + expected).Rows);
            }
            finally { Ui.On(form, () => form.Hide()); }   // not disposed: under Mono a disposed form frees fonts that later windows share
        }

        [Fact]
        public void AutoTestTerminalsWithSchemes()
        {
            // A gapped terminal and two gapped schemes, so keys and scheme ids are not contiguous.
            AddWithGap("Co_Para_Rtu", "RtuID", "RtuName", Unique("gap-"));
            int firstScheme = AddWithGap("Def_CollectScheme", "CollectSchemeID", "Descript", Unique("s1-"));
            int secondScheme = AddWithGap("Def_CollectScheme", "CollectSchemeID", "Descript", Unique("s2-"));
            string a = Unique("at-"), b = Unique("at-");
            Form form = Ui.StartWindow(() => new BFAutoTestRtuParaList());
            try
            {
                ComboBox schemes = Ui.Field<ComboBox>(form, "cboReadScheme");
                Action<string, string, int> add = (name, address, scheme) =>
                {
                    Ui.Field<TextBox>(form, "txtBoxName").Text = name;
                    Ui.Field<TextBox>(form, "txtBoxRtuAddress").Text = address;
                    // The scheme is chosen by matching ComboBoxItem.Value to the id; FindIndex
                    // returns -1 when it is absent, which clears the selection.
                    schemes.SelectedIndex = schemes.Items.Cast<ComboBoxItem>().ToList().FindIndex(i => (int)i.Value == scheme);
                    Ui.Field<Button>(form, "btnAdd").PerformClick();
                };
                // A seven-digit address is refused with a message box, and no row is stored under
                // that name.
                Assert.True(Ui.AnswerMessageBox(form, () => add(a, "1234567", secondScheme)));
                Assert.Empty(Rows("select * from Co_Para_Rtu where RtuName = '" + a + "'").Rows);

                // Read after the refusal, so the first accepted add must take this key.
                int expected = MaxKey("Co_Para_Rtu", "RtuID") + 1;
                Ui.On(form, () => add(a, "12345678", secondScheme));
                Ui.On(form, () => add(b, "87654321", firstScheme));
                // The first terminal is stored under expected with the second scheme, so the
                // scheme chosen is saved, not the first listed.
                Assert.Equal(secondScheme.ToString(), Rows("select ReadschemeID from Co_Para_Rtu where RtuID = " + expected + " and RtuName = '" + a + "'").Rows[0][0].ToString());

                DataGridView grid = Ui.Field<DataGridView>(form, "dataGridView1");
                Ui.On(form, () =>
                {
                    Select(grid, r => a.Equals(r.Cells[1].Value));
                    Ui.Field<TextBox>(form, "txtBoxRtuAddress").Text = "12340000";
                    // Only the address changes; the next asserts check that the scheme is kept and
                    // the grid's 设备地址 cell is updated.
                    Ui.Field<Button>(form, "btnModify").PerformClick();
                });
                Assert.Equal(secondScheme.ToString(), Rows("select ReadschemeID from Co_Para_Rtu where RtuName = '" + a + "'").Rows[0][0].ToString());
                Assert.Equal("12340000", Ui.On(form, () => grid.Rows.Cast<DataGridViewRow>().First(r => a.Equals(r.Cells[1].Value)).Cells["设备地址"].Value));

                Ui.On(form, () => Select(grid, r => a.Equals(r.Cells[1].Value)));
                Ui.AnswerMessageBox(form, () => Ui.Field<Button>(form, "btnDel").PerformClick());
                Assert.Empty(Rows("select * from Co_Para_Rtu where RtuName = '" + a + "'").Rows);
                // Deleting terminal a leaves terminal b.
                Assert.Single(Rows("select * from Co_Para_Rtu where RtuName = '" + b + "'").Rows);
            }
            finally { Ui.On(form, () => form.Hide()); }   // not disposed: under Mono a disposed form frees fonts that later windows share
        }

        [Fact]
        public void SchemeWithTwoItems()
        {
            string old = Unique("old-");
            int oldID = AddWithGap("Def_CollectScheme", "CollectSchemeID", "Descript", old);
            // oldID is the largest key after AddWithGap, so the new scheme must take oldID + 1.
            int expected = oldID + 1;
            string name = Unique("sch-");
            Form form = Ui.StartWindow(() => new BFSchemeList());
            try
            {
                DataGridView items = Ui.Field<DataGridView>(form, "dataGridView2");
                Ui.On(form, () =>
                {
                    // An existing scheme is selected before the add, so the save must insert a new
                    // one and leave it unchanged.
                    Select(Ui.Field<DataGridView>(form, "dataGridView1"), r => old.Equals(r.Cells[1].Value));
                    Ui.Field<Button>(form, "btnAdd").PerformClick();
                    Ui.Field<TextBox>(form, "txtName").Text = name;
                    foreach (int type in new[] { 1, 2 })
                    {
                        int r = items.Rows.Add();
                        items.Rows[r].Cells[0].Value = "item" + type;
                        // The cell's Tag carries the item's data type, 1 and 2, which is stored as
                        // DataType.
                        items.Rows[r].Cells[0].Tag = type;
                        items.Rows[r].Cells[1].Value = 15;
                        items.Rows[r].Cells[2].Value = 3;
                    }
                    Ui.Field<Button>(form, "btnModifySave").PerformClick();
                });
                Assert.Equal(name, Rows("select Descript from Def_CollectScheme where CollectSchemeID = " + expected).Rows[0][0].ToString());
                Assert.Equal(old, Rows("select Descript from Def_CollectScheme where CollectSchemeID = " + oldID).Rows[0][0].ToString());
                Assert.Equal(2, Rows("select * from Def_CollectSchemeDetail where CollectSchemeID = " + expected).Rows.Count);

                // Rerun by name so the items grid is rebuilt from the stored scheme; the Button
                // inside it whose Tag equals the int 0 is then clicked.
                Ui.On(form, () => Ui.Call(form, "RefreshControlBySelectGrid"));
                Button remove = Ui.On(form, () => items.Controls.OfType<Button>().First(btn => 0.Equals(btn.Tag)));
                Ui.AnswerMessageBox(form, () => remove.PerformClick());
                // One detail row is left, with DataType 2.
                Assert.Equal("2", Rows("select DataType from Def_CollectSchemeDetail where CollectSchemeID = " + expected).Rows.Cast<DataRow>().Single()[0].ToString());

                // the data item picker writes no other column; a base time that does not parse saves nothing
                Ui.On(form, () =>
                {
                    items.CurrentCell = items.Rows[0].Cells[1];
                    ComboBox kinds = Ui.Field<ComboBox>(form, "cmb_DataKind");
                    // The modulo moves to the next kind and wraps from the last back to index 0;
                    // the item's cell 1 must keep 15.
                    kinds.SelectedIndex = (kinds.SelectedIndex + 1) % kinds.Items.Count;
                    Ui.Field<TextBox>(form, "txtBaseTime").Text = "bad";
                });
                Assert.Equal("15", Ui.On(form, () => items.Rows[0].Cells[1].Value.ToString()));
                Assert.True(Ui.AnswerMessageBox(form, () => Ui.Field<Button>(form, "btnModifySave").PerformClick()));

                // deleting the scheme before it leaves this one's items, in the grid and on a save
                Ui.On(form, () => Select(Ui.Field<DataGridView>(form, "dataGridView1"), r => old.Equals(r.Cells[1].Value)));
                // The older scheme is deleted while the new one's items are still in the grid, and
                // they must survive the following save.
                Ui.AnswerMessageBox(form, () => Ui.Field<Button>(form, "btnDel").PerformClick());
                Ui.On(form, () => Ui.Field<Button>(form, "btnModifySave").PerformClick());
                Assert.Empty(Rows("select * from Def_CollectScheme where CollectSchemeID = " + oldID).Rows);
                Assert.Single(Rows("select * from Def_CollectSchemeDetail where CollectSchemeID = " + expected).Rows);

                // two schemes added before a save get ids of their own
                object[] ids = Ui.On(form, () =>
                {
                    DataGridView schemes = Ui.Field<DataGridView>(form, "dataGridView1");
                    Ui.Field<Button>(form, "btnAdd").PerformClick();
                    Ui.Field<Button>(form, "btnAdd").PerformClick();
                    // Cell 0 of the two new rows holds their ids, read before any save.
                    return new[] { schemes.Rows[schemes.RowCount - 2].Cells[0].Value, schemes.Rows[schemes.RowCount - 1].Cells[0].Value };
                });
                Assert.NotEqual(ids[0], ids[1]);
            }
            finally { Ui.On(form, () => form.Hide()); }   // not disposed: under Mono a disposed form frees fonts that later windows share
        }
   
        [Fact]
        public void TerminalMetersAddEditDelete()
        {
            Form form = Ui.StartWindow(() => new BFSimpleMeterParaList { RtuID = 1 });
            try
            {
                DataGridView grid = Ui.Field<DataGridView>(form, "dataGridView1");
                // The prepared database must already list a meter named "meter" under terminal 1;
                // this relies on WithEmptyTable having put the points back.
                Assert.Contains("meter", Ui.On(form, () => grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["电表名称"].Value).ToArray()));
                int expected = MaxKey("Co_Para_Point", "PointID") + 1;
                Ui.On(form, () =>
                {
                    Ui.Field<Button>(form, "btnAdd").PerformClick();
                    DataGridViewRow row = grid.Rows[grid.RowCount - 1];
                    row.Cells["电表名称"].Value = "m2";
                    row.Cells["电表地址"].Value = "000000000012";
                    Ui.Field<Button>(form, "btnSave").PerformClick();
                    row.Cells["电表名称"].Value = "m2-b";
                    // The second save after the rename must update the row the first save
                    // inserted, not add another; it is stored with RtuID 1, MeterIndex 1 and the
                    // name m2-b.
                    Ui.Field<Button>(form, "btnSave").PerformClick();
                });
                DataRow saved = Rows("select RtuID, MeterIndex, MeterAddress, PointName from Co_Para_Point where PointID = " + expected).Rows[0];
                Assert.Equal(new object[] { "1", "1", "000000000012", "m2-b" }, saved.ItemArray.Select(v => (object)v.ToString()).ToArray());

                Ui.On(form, () => grid.CurrentCell = grid.Rows[grid.RowCount - 1].Cells["电表名称"]);
                Ui.AnswerMessageBox(form, () => Ui.Field<Button>(form, "btnDel").PerformClick());
                // The delete reaches the database only after the save, and only then is PointID
                // checked as gone.
                Ui.On(form, () => Ui.Field<Button>(form, "btnSave").PerformClick());
                Assert.Empty(Rows("select * from Co_Para_Point where PointID = " + expected).Rows);
            }
            finally { Ui.On(form, () => form.Hide()); }
        }
    }
}

/*
 * Runs the main window on a serial line that socat builds from two linked pseudo-terminals: the
 * program opens /dev/ttyS90, and a Python controller script runs on the other end. LampBench is an
 * xUnit class fixture shared by LampPanelTests. It starts both processes, opens the window,
 * confirms the port on the system-config panel and waits for the channel message, then wraps the
 * manager's show delegate to record later messages. Because the window and the LampSServerManage
 * singleton are shared, panel state carries over from test to test. LampFrameTests build and parse
 * frames without any line.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using AppAutoTest;
using AppBasicForm;
using AutoTestMain;
using Common;
using JFBottomDLL;
using Xunit;

namespace Tests
{
    /// <summary>The main window on a socat pty pair, with the stand-in controller on the other end.</summary>
    public class LampBench : IDisposable
    {
        public const string Port = "/dev/ttyS90";
        public Form Main;
        Process _socat, _controller;

        public LampBench()
        {
            // If Start throws, xUnit has no fixture object to dispose, so the processes already
            // started are killed here before rethrowing.
            try { Start(); } catch { Dispose(); throw; }
        }

        void Start()
        {
            // A unique link name in the temp folder for the controller's end.
            string other = Path.Combine(Path.GetTempPath(), "lampcontroller-" + Guid.NewGuid().ToString("N"));
            _socat = Ui.Run("socat", "pty,raw,echo=0,link=" + Port + " pty,raw,echo=0,link=" + other);
            // socat creates the links after it starts, so both paths are polled for up to 10 s.
            Assert.True(TestPaths.WaitFor(() => File.Exists(Port) && File.Exists(other), 10000));
            _controller = Ui.Run("python3", "\"" + Path.Combine(TestPaths.Root, "stubs", "LampController.py") + "\" " + other + " 000000000001");
            TestPaths.Database();
            // LoadSysConfig runs on the UI thread before the form is built.
            Main = Ui.StartWindow(() => { Program.LoadSysConfig(); return new AutoTestForm(); });
            // The form fills its tab pages with embedded panels after it shows; Panel<T> needs
            // them, so the count is polled first.
            Assert.True(TestPaths.WaitFor(() => Ui.On(Main, () => Ui.Field<TabControl>(Main, "tabCtrlMain").TabPages.Cast<TabPage>().Count(p => p.Controls.Count > 0)) == 11, 10000));
            Ui.On(Main, () =>
            {
                UCSystemChannel channel = Ui.Field<UCSystemChannel>(Panel<AppAutoSystemConfig>(), "_SystemChannel");
                ComboBox cboPort = Ui.Field<ComboBox>(channel, "cboPort");
                // The port is chosen by its text; IndexOf gives -1 when it is not listed.
                cboPort.SelectedIndex = cboPort.Items.Cast<object>().Select(o => o.ToString()).ToList().IndexOf(Port);
                Ui.Field<Button>(channel, "butOK").PerformClick();
            });
            // The wait checks the first control of the message window for the channel success text
            // before any test sends.
            Assert.True(TestPaths.WaitFor(() => Ui.On(Main, () => Ui.Field<UCDataMSGShow>(MSGShowWindow.S(), "_DataMsg").Controls[0].Text).Contains("通道配置成功!"), 10000));
            AppAutoBase.ShowMessageDelegate show = LampSServerManage.S()._onShowEvent;
            // The wrapper records the text under the lock and then calls the original delegate, so
            // the window still shows it; messages from before this point are not recorded.
            LampSServerManage.S()._onShowEvent = (text, color, bold) => { lock (_shown) _shown.Add(text); show(text, color, bold); };
        }

        /// <summary>The embedded panel of type T, its page selected (call on the UI thread).</summary>
        public T Panel<T>() where T : Form
        {
            TabControl tabs = Ui.Field<TabControl>(Main, "tabCtrlMain");
            // First throws when no page holds a T; selecting the page also switches which panel is
            // shown.
            TabPage page = tabs.TabPages.Cast<TabPage>().First(p => p.Controls.Count > 0 && p.Controls[0] is T);
            tabs.SelectedTab = page;
            return (T)page.Controls[0];
        }

        readonly System.Collections.Generic.List<string> _shown = new System.Collections.Generic.List<string>();

        /// <summary>What the panels have shown in the message window since the channel opened.</summary>
        public string Messages()
        {
            // Locked against the wrapper that appends to _shown.
            lock (_shown) return string.Join("\n", _shown);
        }

        public void Dispose()
        {
            if (_controller != null) _controller.Kill();
            if (_socat != null) _socat.Kill();
            // Both processes are killed before the channel is closed.
            LampSServerManage.S().CloseChannel();
            // closed as a user closes it, on 采集方案 with schemes listed: an exception here fails the run
            if (Main != null && Main.IsHandleCreated) Ui.On(Main, () => { Panel<BFSchemeList>(); Main.Close(); });
        }
    }

    public class LampPanelTests : IClassFixture<LampBench>
    {
        readonly LampBench _bench;
        public LampPanelTests(LampBench bench) { _bench = bench; }

        string ClockText()
        {
            // Reading the clock text also selects the clock page, through Panel<T>.
            return Ui.On(_bench.Main, () => Ui.Field<TextBox>(_bench.Panel<AppAutoClock>(), "txtDataTime").Text);
        }

        [Fact]
        public void PortClosesBeforeItIsRenamed()
        {
            CDevicePort232 port = new CDevicePort232(LampBench.Port, 9600, Parity.None, 8, StopBits.One);
            port.Open();
            // Renaming to the same port must leave the open port closed.
            port.ResetPortNo(LampBench.Port);
            Assert.False(port.IfOpen());
        }

        [Fact]
        public void ReadClockShowsControllerDate()
        {
            // 确认 a second time opens the link again
            Ui.On(_bench.Main, () => Ui.Field<Button>(Ui.Field<UCSystemChannel>(_bench.Panel<AppAutoSystemConfig>(), "_SystemChannel"), "butOK").PerformClick());
            Ui.On(_bench.Main, () =>
            {
                AppAutoClock clock = _bench.Panel<AppAutoClock>();
                // radioButton1 is checked before the read; the reply must carry today's date, and
                // on failure the text shown goes into the assert message.
                Ui.Field<RadioButton>(clock, "radioButton1").Checked = true;
                Ui.Field<Button>(clock, "butRead").PerformClick();
            });
            Assert.True(TestPaths.WaitFor(() => ClockText().StartsWith(DateTime.Now.ToString("yyyy-MM-dd")), 10000), ClockText());
        }

        [Fact]
        public void WriteTimeThenReadItBack()
        {
            Ui.On(_bench.Main, () =>
            {
                AppAutoClock clock = _bench.Panel<AppAutoClock>();
                Ui.Field<ComboBox>(clock, "comboBox1").SelectedIndex = 1;
                // The time is 10:20:30 today; the read-back checks only the prefix "10:2", so
                // seconds passing before the read do not fail it.
                Ui.Field<DateTimePicker>(clock, "dateTimePicker2").Value = DateTime.Today.AddHours(10).AddMinutes(20).AddSeconds(30);
                Ui.Field<RadioButton>(clock, "radioButton2").Checked = true;
                Ui.Field<Button>(clock, "butWrite").PerformClick();
            });
            // The write's success message must appear before the time is read back.
            Assert.True(TestPaths.WaitFor(() => _bench.Messages().Contains("写时钟(时分秒)成功!"), 10000), _bench.Messages());
            Ui.On(_bench.Main, () => Ui.Field<Button>(_bench.Panel<AppAutoClock>(), "butRead").PerformClick());
            Assert.True(TestPaths.WaitFor(() => ClockText().StartsWith("10:2"), 10000), ClockText());
        }

        [Fact]
        public void PagesShowWhatOtherPagesSaved()
        {
            string name = "chan-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            Ui.On(_bench.Main, () =>
            {
                BFChanParaList channels = _bench.Panel<BFChanParaList>();
                Ui.Field<TextBox>(channels, "txtName").Text = name;
                Ui.Field<TextBox>(channels, "txtIODesic").Text = LampBench.Port;
                Ui.Field<Button>(channels, "btnAdd").PerformClick();
            });
            // The texts of a picker's ComboBoxItems, read on the UI thread.
            Func<Form, string, string[]> offered = (page, picker) => Ui.Field<ComboBox>(page, picker).Items.Cast<ComboBoxItem>().Select(i => i.Text).ToArray();
            Assert.Contains(name, Ui.On(_bench.Main, () => offered(_bench.Panel<BFRtuParaList>(), "cbo_ChanList")));
            // A channel added on one page must be offered by the pickers of two other pages
            // without a restart.
            Assert.Contains(name, Ui.On(_bench.Main, () => offered(_bench.Panel<BFAutoTestRtuParaList>(), "cboChannel")));

            // a saved scheme is listed with its item when 采集方案 is selected again (and the window closes on it, below)
            string scheme = "sch-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            Ui.On(_bench.Main, () =>
            {
                BFSchemeList page = _bench.Panel<BFSchemeList>();
                Ui.Field<Button>(page, "btnAdd").PerformClick();
                Ui.Field<TextBox>(page, "txtName").Text = scheme;
                DataGridView items = Ui.Field<DataGridView>(page, "dataGridView2");
                int r = items.Rows.Add();
                items.Rows[r].Cells[0].Value = "item";
                items.Rows[r].Cells[0].Tag = 1;
                items.Rows[r].Cells[1].Value = 15;
                items.Rows[r].Cells[2].Value = 3;
                Ui.Field<Button>(page, "btnModifySave").PerformClick();
            });
            // Another page is selected first, so the scheme page is entered again before its list
            // is checked.
            Ui.On(_bench.Main, () => _bench.Panel<BFChanParaList>());
            Assert.Equal(1, Ui.On(_bench.Main, () =>
            {
                BFSchemeList page = _bench.Panel<BFSchemeList>();
                DataGridView list = Ui.Field<DataGridView>(page, "dataGridView1");
                list.CurrentCell = list.Rows.Cast<DataGridViewRow>().First(row => scheme.Equals(row.Cells[1].Value)).Cells[1];
                // The placeholder new row is not counted, so 1 means exactly the one saved item.
                return Ui.Field<DataGridView>(page, "dataGridView2").Rows.Cast<DataGridViewRow>().Count(row => !row.IsNewRow);
            }));
        }

        [Fact]
        public void FactoryReset()
        {
            // 0xCD + 0x33 wraps to 0x00 on the line
            string password = GlobalDefine.S().strPassWord;
            // The password is swapped only for this click and put back in finally, because
            // GlobalDefine is shared by the other tests.
            GlobalDefine.S().strPassWord = "CD0000";
            try { Ui.On(_bench.Main, () => Ui.Call(_bench.Panel<AppLampRestart>(), "pictureBox1_Click", null, EventArgs.Empty)); }
            finally { GlobalDefine.S().strPassWord = password; }
            Assert.True(TestPaths.WaitFor(() => _bench.Messages().Contains("恢复出厂设置成功!"), 10000), _bench.Messages());
        }

        [Fact]
        public void PasswordChangeIsSaved()
        {
            // GlobalSysConfig.xml next to the test binaries; its text is restored and reloaded in
            // finally.
            string config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GlobalSysConfig.xml");
            string before = File.ReadAllText(config);
            try
            {
                AppLinePassWord page = Ui.On(_bench.Main, () => _bench.Panel<AppLinePassWord>());
                TextBox password = Ui.Field<TextBox>(page, "txtNewPassWord");
                Ui.On(_bench.Main, () => password.Text = "12345");
                // A five-digit password is refused with a box and leaves the file byte for byte
                // unchanged.
                Assert.True(Ui.AnswerMessageBox(_bench.Main, () => Ui.Field<Button>(page, "butModify").PerformClick()));
                Assert.Equal(before, File.ReadAllText(config));
                Ui.On(_bench.Main, () => { password.Text = "654321"; Ui.Field<Button>(page, "butModify").PerformClick(); });
                Assert.Contains("<PassWord>654321</PassWord>", File.ReadAllText(config));
                // Both the file and the in-memory password must hold the six-digit value.
                Assert.Equal("654321", GlobalDefine.S().strPassWord);
            }
            finally
            {
                File.WriteAllText(config, before);
                Program.LoadSysConfig();
            }
        }

        [Fact]
        public void ReplyGoesOnlyToSelectedPanel()
        {
            byte[] reply = { 0x68, 1, 0, 0, 0, 0, 0, 0x68, 0x91, 7, 0x35, 0x34, 0x33, 0x37, 0x33 + 0x33, 0x22 + 0x33, 0x11 + 0x33, 0, 0x16 };
            // The clock text is cleared and the restart page is selected, so the clock panel is
            // not the selected page.
            Ui.On(_bench.Main, () => { Ui.Field<TextBox>(_bench.Panel<AppAutoClock>(), "txtDataTime").Text = ""; _bench.Panel<AppLampRestart>(); });
            // The reply is handed straight to the receive delegate, without the line.
            LampSServerManage.S()._onRecEvent(reply, reply.Length);
            // The clock panel is found without Panel<T>, which would select it and change the
            // routing under test.
            Assert.Equal("", Ui.On(_bench.Main, () => Ui.Field<TextBox>(Ui.Field<TabControl>(_bench.Main, "tabCtrlMain").TabPages.Cast<TabPage>().Select(p => p.Controls[0]).OfType<AppAutoClock>().First(), "txtDataTime").Text));
            Ui.On(_bench.Main, () => _bench.Panel<AppAutoClock>());
            LampSServerManage.S()._onRecEvent(reply, reply.Length);
            Assert.Equal("11:22:33", ClockText());
        }
    }

    public class LampFrameTests
    {
        [Fact]
        public void SendFrameAddressForms()
        {
            byte[] payload = { 0x11, 0x04, 0x34, 0x34, 0x33, 0x37 };
            byte[] frame = new byte[64];
            // 16 bytes in all: the 14 summed below, then the checksum and the end byte 0x16.
            Assert.Equal(16, AppAutoBase.MakeSendDataFrame(0, 0, "", 13, 0, false, false, false, payload, 6, ref frame));
            // An empty address fills all six address bytes with 0xAA.
            Assert.Equal(new byte[] { 0x68, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0x68 }, frame.Take(8).ToArray());
            Assert.Equal(GlobalBaseFun.CheckOut_Sum(frame, 0, 14), frame[14]);
            // The checksum is the low byte of the sum of the first 14 bytes, checked against both
            // CheckOut_Sum and a direct sum.
            Assert.Equal((byte)(frame.Take(14).Sum(b => b) & 0xFF), frame[14]);
            Assert.Equal(0x16, frame[15]);
            AppAutoBase.MakeSendDataFrame(0, 0, "99", 13, 0, false, false, false, payload, 6, ref frame);
            // "99" fills all six address bytes with 0x99.
            Assert.Equal(new byte[] { 0x99, 0x99, 0x99, 0x99, 0x99, 0x99 }, frame.Skip(1).Take(6).ToArray());
            AppAutoBase.MakeSendDataFrame(0, 0, "123456789012", 13, 0, false, false, false, payload, 6, ref frame);
            // A 12-digit address is stored as byte pairs in reverse: 12 34 56 78 90 12 becomes 12
            // 90 78 56 34 12.
            Assert.Equal(new byte[] { 0x12, 0x90, 0x78, 0x56, 0x34, 0x12 }, frame.Skip(1).Take(6).ToArray());
            int len = -1;
            // A five-digit address raises a box and returns 0; len starts at -1 to show that the
            // call returned.
            Assert.True(Ui.AnswerMessageBox(null, () => len = AppAutoBase.MakeSendDataFrame(0, 0, "12345", 13, 0, false, false, false, payload, 6, ref frame)));
            Assert.Equal(0, len);
        }

        [Fact]
        public void ClockReplyBranches()
        {
            var shown = new System.Collections.Generic.List<string>();
            var saved = LampSServerManage.S()._onShowEvent;
            // Messages go to a local list, and the original delegate is put back in finally.
            LampSServerManage.S()._onShowEvent = (text, color, bold) => shown.Add(text);
            try
            {
                // The panel is built on the UI thread, while ExplainData is called from the test
                // thread.
                AppAutoClock clock = Ui.OnUiThread(() => new AppAutoClock());
                byte[] head = { 0x68, 1, 0, 0, 0, 0, 0, 0x68 };
                // Each length argument matches its array: the 8-byte head plus 12 bytes is 20, and
                // below it 8 + 5 is 13 and 8 + 4 is 12.
                clock.ExplainData(head.Concat(new byte[] { 0x91, 8, 0x34, 0x34, 0x33, 0x37, 0x36, 0x48, 0x45, 0x59, 0, 0x16 }).ToArray(), 20);
                Assert.Equal("2026-12-15 星期三", Ui.Field<TextBox>(clock, "txtDataTime").Text);
                clock.ExplainData(head.Concat(new byte[] { 0xD1, 1, 0x34, 0, 0x16 }).ToArray(), 13);
                clock.ExplainData(head.Concat(new byte[] { 0x94, 0, 0, 0x16 }).ToArray(), 12);
                clock.ExplainData(head.Concat(new byte[] { 0xD4, 1, 0x34, 0, 0x16 }).ToArray(), 13);
                // Each of the four replies adds one message, in the order the replies were given.
                Assert.Equal(new[] { "读成功!", "读失败!", "写成功!", "写数据异常" }, shown.ToArray());
            }
            finally { LampSServerManage.S()._onShowEvent = saved; }
        }
    }
}

/*
 * Defines the data records and step and view enums shared by the lamp-test tool, plus the main
 * window that hosts its test panels as tabs above a message window docked at the bottom. The
 * constructor embeds the message window singleton as a child control and routes the server
 * manager's messages to it. OnLoad builds the tabs and links the channel configuration panel's
 * parameter-change event to opening the channel. Choosing a tab tells the server manager which
 * panel is active and rebuilds AppBasicForm pages, and closing the window closes the channel.
 */
using System.Windows.Forms;

namespace AppAutoTest
{
    /// <summary>
    /// Plain value struct: copying an instance copies the array references, so copies share the
    /// same Data, RealData and OBIS buffers.
    /// </summary>
    public struct SDLMSDataItem
    {
        public byte[] Data;
        /// <summary>
        /// nRealDataLen is tracked separately, so RealData may hold fewer bytes than Data.
        /// </summary>
        public int nDataLen; //实际数据的长度（如果数据块大于数据的长度，则取数据块的大小）
        public byte[] RealData;
        public int nRealDataLen;
        public byte ClassID;
        public byte[] OBIS;
        public byte OptType;
    }

    /// <summary>
    /// In a default instance, the szOBIS array and all three strings are null until assigned.
    /// </summary>
    public struct SDLMSOBISItem
    {
        public byte ClassID;
        public byte[] szOBIS;
        public string strOBIS;
        public byte OptType;
        public string strExplain;
        public byte DataFormat;
        public byte ScaleNum;
        public string UnitName;
        public ushort OrderIndex;
    }

    public enum _Cmd_Step
    {
        _exc_step_ready, //开始点
        _Step_Chain_InitConnect,
        _Step_Chain_RequestCon,
        /// <summary>
        /// SNRM and AARQ happen in this order before any command runs, and disc comes after finish;
        /// the enum order mirrors the session order.
        /// </summary>
        _exc_step_init_SNRM, //关链协议下用于与电表进行通讯（得到主从站的通讯配置）的SNRM命令的时标
        _exc_step_init_AARQ, //关链协议下用于与电表进行通讯协议（得到连接标识）的AARQ命令的时间
        _exc_step_exc, //具体协议命令的执行时间点
        _exc_step_finish, //结束点
        _exc_step_disc, //与关链协议下的结束时间点
        _exc_step_wait_confirm
    }

    public enum ModuleLampType
    {
        /// <summary>
        /// Zero is named explicitly, so a default-initialised value reads as unknown.
        /// </summary>
        _AppView_Unknown = 0,
        _AppView_Clock,
        _AppView_Channel,
        _AppView_Scheme,
        _AppView_DayScheme,
        _AppView_ConfigPara,
        _AppView_ControlPara,
        _AppView_PassWord,
        _AppView_Restart
    }
}

namespace AutoTestMain
{
    using System;
    using System.Drawing;
    using AppAutoTest;
    using AppBasicForm;
    using Common;
    using JFBottomDLL;

    /// <summary>
    /// 主窗口：各测试面板分页显示，报文窗口在底部
    /// </summary>
    public class AutoTestForm : RightMainForm
    {
        /// <summary>
        /// Created when the field is initialised, so the constructor can dock it before OnLoad adds
        /// any pages.
        /// </summary>
        private TabControl tabCtrlMain = new TabControl();

        public AutoTestForm()
        {
            Text = CMutilLanugae.S().GetTranslateNameByChinese("路灯测试上位机");
            FormBorderStyle = FormBorderStyle.Sizable;
            // 参数页按约900x570设计，随字体放大（此处约1020x655）：窗口放得下整页和下方200高的报文窗口
            ClientSize = new Size(1030, 890);
            tabCtrlMain.Dock = DockStyle.Fill;
            Controls.Add(tabCtrlMain);
            // The message window must stop being top-level before its Parent is set, because a
            // top-level form cannot be added as a child control.
            MSGShowWindow.S().TopLevel = false;
            MSGShowWindow.S().FormBorderStyle = FormBorderStyle.None;
            MSGShowWindow.S().Dock = DockStyle.Bottom;
            MSGShowWindow.S().Height = 200;
            MSGShowWindow.S().Parent = this;
            MSGShowWindow.S().Show();
            // Plain assignment rather than +=, so this form's ShowMessage replaces any handler
            // that was set before.
            LampSServerManage.S()._onShowEvent = ShowMessage;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            AppAutoSystemConfig config = new AppAutoSystemConfig();
            // Hooked up before the page is added, so any parameter change made on the page reaches
            // OpenChannel.
            config.onParaChangedEvent += new ParaChangedDelegate(OpenChannel);
            Add_TabPage(tabCtrlMain, CMutilLanugae.S().GetTranslateNameByChinese("通道配置"), config);
            Add_TabPage(tabCtrlMain, CMutilLanugae.S().GetTranslateNameByChinese("时钟"), new AppAutoClock());
            Add_TabPage(tabCtrlMain, CMutilLanugae.S().GetTranslateNameByChinese("策略方案"), new AppAutoLineScheme());
            Add_TabPage(tabCtrlMain, CMutilLanugae.S().GetTranslateNameByChinese("参数配置"), new AppLineConfigPara());
            Add_TabPage(tabCtrlMain, CMutilLanugae.S().GetTranslateNameByChinese("控制"), new AppLineControl());
            Add_TabPage(tabCtrlMain, CMutilLanugae.S().GetTranslateNameByChinese("修改密码"), new AppLinePassWord());
            Add_TabPage(tabCtrlMain, CMutilLanugae.S().GetTranslateNameByChinese("恢复出厂设置"), new AppLampRestart());
            Add_TabPage(tabCtrlMain, CMutilLanugae.S().GetTranslateNameByChinese("通道参数"), new BFChanParaList());
            Add_TabPage(tabCtrlMain, CMutilLanugae.S().GetTranslateNameByChinese("终端参数"), new BFRtuParaList());
            Add_TabPage(tabCtrlMain, CMutilLanugae.S().GetTranslateNameByChinese("表台终端"), new BFAutoTestRtuParaList());
            Add_TabPage(tabCtrlMain, CMutilLanugae.S().GetTranslateNameByChinese("采集方案"), new BFSchemeList());
            tabCtrlMain.SelectedIndexChanged += new EventHandler(tabCtrlMain_SelectedIndexChanged);
            // Adding the first page already made index 0 current before the handler was attached,
            // so SelectTab(0) raises no change event; the direct call sets SelGUIType and rebuilds
            // the first page.
            tabCtrlMain.SelectTab(0);
            tabCtrlMain_SelectedIndexChanged(tabCtrlMain, EventArgs.Empty);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The channel is closed before the base handler runs.
            LampSServerManage.S().CloseChannel();
            base.OnFormClosed(e);
        }

        /// <summary>
        /// 只有当前显示的面板解析应答
        /// </summary>
        private void tabCtrlMain_SelectedIndexChanged(object sender, EventArgs e)
        {
            TabPage page = tabCtrlMain.SelectedTab;
            // Pages whose first control is not an AppAutoBase, such as the BF list pages, leave
            // panel null, and SelGUIType falls back to _AppView_Channel.
            AppAutoBase panel = (page != null && page.Controls.Count > 0) ? page.Controls[0] as AppAutoBase : null;
            LampSServerManage.S().SelGUIType = (panel != null) ? panel.UIType : ModuleLampType._AppView_Channel;
            // 参数页（AppBasicForm的窗体）每次选中时重新创建，显示其它页此后保存的参数
            if (page != null && page.Controls.Count > 0 && page.Controls[0].GetType().Assembly == typeof(RightMainForm).Assembly)
            {
                Form old = (Form)page.Controls[0];
                // A fresh instance of the same type is created and shown first, and only then is
                // the old form disposed.
                Show_InTabPage(page, (Form)Activator.CreateInstance(old.GetType()));
                old.Dispose();
            }
        }

        private void OpenChannel(string strMeterNo, int nLinkType, int PortNo, int BoundNo, int StopNo, int DataNo, int CRCNo)
        {
            // The meter number is stored globally before the open is tried, so it stays set even
            // if opening fails.
            GlobalDefine.S().strMeterNo = strMeterNo;
            // Only success is reported here; a failed open adds no message from this method.
            if (LampSServerManage.S().OpenChannel(PortNo, BoundNo, StopNo, DataNo, CRCNo))
                ShowMessage(CMutilLanugae.S().GetTranslateNameByChinese("通道配置") + CMutilLanugae.S().GetTranslateNameByChinese("成功!"), Color.Blue, false);
        }

        private void ShowMessage(string strExplain, Color color, bool bIsBold)
        {
            // The color and bold arguments are ignored; every message goes to TranShowMSG with a
            // fixed first argument of 0.
            MSGShowWindow.S().TranShowMSG(0, strExplain);
        }
    }
}

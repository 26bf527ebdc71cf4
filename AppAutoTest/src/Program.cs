/*
 * Loads the meter number, permission and password from GlobalSysConfig.xml, then starts the
 * background services. It runs the main form until it closes and then shuts the services down.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Common;
using GlobalServer;

namespace AutoTestMain
{
    public static class Program
    {
        /// <summary>
        /// 应用程序的主入口点
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The config is read before anything else starts, so a missing file or element throws
            // here.
            LoadSysConfig();
            GBackServer.S().InitBackgroundServices();
            Application.Run(new AutoTestForm());
            GBackServer.S().CloseBackgroundServer();
        }

        /// <summary>
        /// 读取程序目录下GlobalSysConfig.xml中的表号、权限和密码
        /// </summary>
        public static void LoadSysConfig()
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external entities and DTDs referenced by the file are not loaded.
            doc.XmlResolver = null;
            doc.Load(Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "GlobalSysConfig.xml"));
            GlobalDefine.S().strMeterNo = doc.SelectSingleNode("//Config/MeterNo").InnerText;
            GlobalDefine.S().strAuth = doc.SelectSingleNode("//Config/Auth").InnerText;
            GlobalDefine.S().strPassWord = doc.SelectSingleNode("//Config/PassWord").InnerText;
        }
    }
}

/*
 * Reports the outcome of a reply frame. ExplainData reads the control code at offset 8 and posts
 * the page's caption plus success or failure to the channel's message handler. Each line page
 * differs only in the caption it passes to the base class.
 */
using System.Drawing;
using System.Windows.Forms;
using JFBottomDLL;

namespace AppAutoTest
{
    /// <summary>
    /// 面板中的子页：按应答帧的控制码（第8字节，0x40位为异常应答）显示成功或失败
    /// </summary>
    public class UCReplyShow : UserControl
    {
        private string _strCommandInfo;

        public UCReplyShow(string strCommandInfo)
        {
            _strCommandInfo = strCommandInfo;
        }

        public void ExplainData(byte[] pBytes, int nDataLen)
        {
            // Frames shorter than 9 bytes have no control code, so they are ignored.
            if (pBytes == null || nDataLen < 9)
                return;
            // Bit 0x40 set means failure: a control code of 0x94 reports success, and 0xD4 reports
            // failure.
            string strInfo = CMutilLanugae.S().GetTranslateNameByChinese(_strCommandInfo)
                + CMutilLanugae.S().GetTranslateNameByChinese((pBytes[8] & 0x40) == 0 ? "成功!" : "失败!");
            if (LampSServerManage.S()._onShowEvent != null)
                LampSServerManage.S()._onShowEvent(strInfo, Color.Blue, false);
        }
    }

    public class UCLineScheme : UCReplyShow { public UCLineScheme() : base("策略集") { } }
    public class UCLineDayScheme : UCReplyShow { public UCLineDayScheme() : base("日策略方案") { } }
    public class UCLineWeekScheme : UCReplyShow { public UCLineWeekScheme() : base("周策略方案") { } }
    public class UCMeterConfig : UCReplyShow { public UCMeterConfig() : base("电表参数配置") { } }
    public class UCBatteryConfig : UCReplyShow { public UCBatteryConfig() : base("电池参数配置") { } }
    public class UCLineGroupControl : UCReplyShow { public UCLineGroupControl() : base("实时控制") { } }
    public class UCSingleControl : UCReplyShow { public UCSingleControl() : base("缺省控制") { } }

    /// <summary>
    /// 修改密码页
    /// </summary>
    public class UCSystemPassWord : UserControl
    {
    }
}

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

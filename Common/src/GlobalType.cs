/*
 * Shared enums and plain data structs used across the application: module identifiers, pier and
 * building measurement records, channel, RTU and point configuration, protocol identifiers, and
 * status codes for channel, send and receive steps. None of these types has behaviour of its own.
 * They are value containers, and other code depends on their integer codes and field layouts. An
 * enum member without an explicit value is one more than the member before it, so the order of
 * members is part of what they mean. No struct allocates its char[] fields: a default instance has
 * them null, and the sizes in the trailing comments are not checked here.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml. Serialization;
using System.Xml;

namespace Common
{
    /// <summary>
    /// Every member takes an implicit value counting from 0: _App_Module_Null is 0,
    /// _App_SysSub_Home 1, _App_System_Center 12 and _App_Pier_Home 13. Inserting a member anywhere
    /// but the end renumbers every later member, which changes the meaning of any integer form of
    /// these values that is already held elsewhere.
    /// </summary>
    public enum AppModuleType
    {
        _App_Module_Null,
        _App_SysSub_Home,
        _App_SysSub_Lamp,
        _App_SysSub_Pier,
        _App_SysSub_Prepay,
        _App_SysSub_AutoTest,
        _App_SysSub_Project,
        _App_SysSub_DeviceMonitor,

        _App_SysSub_RtuTYLA,
        _App_SysSub_MeterTest,
        _App_SysSub_PEATest,
        _App_SysSub_GPRS,
        _App_System_Center,
        //
        _App_Pier_Home,
        _App_Pier_Monitor ,
        _App_Pier_GateRun ,
        _App_Pier_Archives ,
        _App_Pier_ParaSet,
        _App_Pier_SysConfig,
        _App_Pier_RunLog,
        //
        _App_Manage_System,
        _App_Manage_User,
        //
        _App_BuildLamp_Home,
        _App_BuildLamp_Monitor ,
        //
        _App_Prepay_Home,
        _App_Prepay_Archives,
        _App_Prepay_Manage,
        _App_Prepay_Analysis,
        _App_Prepay_Sys,
        _App_Prepay_Sale,
        _App_Prepay_User,
        _App_Prepay_Price,
        _App_Prepay_Role,
        //
        _App_AutoTest_Calibrate,
        _App_AutoTest_FunTest,
        _App_AutoTest_Report,
        _App_AutoTest_Para,
        _App_AutoTest_Sys,
        _App_AutoTest_DataView,
        _App_AutoTest_Analysis,
        //
        _App_DevMonitor_Current,
        _App_DevMonitor_History,
        _App_DevMonitor_Event,
        _App_DevMonitor_ReadAWrite,
        _App_DevMonitor_Para,
        _App_DevMonitor_Sys,
        //
        _App_TYLA_MDFS,
        _App_TYLA_MOS,
        _App_TYLA_ERA,
        _App_TYLA_CRA,
        _App_TYLA_MPMA,
        _App_TYLA_MVA,
        _App_TYLA_CLFS,
        _App_TYLA_SCS,
        _App_TYLA_Para,
        //
        _App_DLMS_FullItem,
        _App_DLMS_RealData,
        _App_DLMS_HistoryData,
        _App_DLMS_Event,
        _App_DLMS_NFDayTraiff,
        _App_DLMS_MeterHoliday,
        _App_DLMS_DisplayMode,
        _App_DLMS_ParaConfig,
        _App_DLMS_RemoteControl,
        _App_DLMS_SelfOpt,
        _App_DLMS_SysPara,
        _App_DLMS_Password,
        _App_BackServer,

        _App_DLMS_DayTraiff,

        _App_DLMS_NFMeterConfig,
        _App_DLMS_NFMeterEvent,
        _App_DLMS_NFMeterHistoryData,
        _App_DLMS_NFMeterRechargeMode,

        _App_DLMS_MeterPerMission,

        _App_DLMS_NFConnectConrtol,

        _App_DLMS_TGScheme,
        _App_DLMS_TGDisplayMode,
        _App_DLMS_WaterBasicConfig,

        _App_DLMS_PakDisplayMode,
        _App_DLMS_PakHistoryData,

        _App_DLMS_UpgradeRemote,
        _App_DLMS_BatchUpgrade,
        _App_DLMS_NFUpgradeRemote,
        _App_DLMS_SecuritySetup,
        _App_DLMS_Restart,

        _App_DLMS_UserManage,
        _App_DLMS_OneKey,

        _App_Lamp_Clock,
        _App_Lamp_ConfigPara,
        _App_Lamp_LineControl,
        _App_Lamp_PassWord,
        _App_Lamp_Restart,
        _App_Lamp_Scheme,
        _App_Lamp_SysChannel,


        /// <summary>
        /// _App_Other sits last, so each module added above it raises its value by one.
        /// </summary>
        _App_Other,

    }

    public struct SNodeSelect
    {
        /// <summary>
        /// A default SNodeSelect has ModuleKind equal to _App_Module_Null, because that member is
        /// 0, and both IDs are 0. Being a struct, it is copied field by field on assignment, so
        /// changing a copy leaves the original selection as it was.
        /// </summary>
        public AppModuleType ModuleKind; //当前选择的模块

        public ObjDevDefine ObjGisType;  //GIS类型
        public int nObjGisID;            //GIS选择的ID
        public ObjDevDefine ObjDevType;  //DEV类型
        public int nObjDevID;            //DEV选择的ID

    } 

    public enum PIEROPTTYPE
    {
        /// <summary>
        /// Counting starts at 0, so the three options are 0, 1 and 2 in declaration order.
        /// </summary>
        _OPT_Look_CalcCacheData = 0,
        _OPT_Look_RealData,
        _OPT_Look_BasicPara,

    }

    
	public struct SIPAPort
	{
		/// <summary>
		/// A default SIPAPort has strSvrIP null and nSvrPort 0.
		/// </summary>
		public string strSvrIP;
		public int nSvrPort;
	};

    //与客户端通信相关的信息
    public struct SGATEINFO
    {
        public int nGateID;
        public char[] GateName;//40
        public int nOwnerType;
        public int nOwnerID;
        public int nPointNum;
        public DateTime lastCommTime;
        public char[] linkIPAPort; //32
    }

	
              
    // 客户端需要的测量点地址信息
    public struct POINTPARA
    {
        public int nPointID;		    //int
        public char[] PointName;		//50
        public int nMeterIndex;		    //int
        public char[] MeterNo;		    //32
        public int nAppType;            //int
    }

	
    // 客户端需要的装置RTU地址信息
    public struct PIERPARA
    {
        public int nPierID;				//int
        public char[] PierName;		//50
        public int nRtuID;				//int
        public char[] PierLocation;//100
    }

    //点的实时数据
    public struct POINTITEM
    {
        /// <summary>
        /// Value1 to Value3 are plain floats whose unit and meaning are not fixed here, and
        /// dataTime is text, unlike the long timestamps used by PIERCALCITEM.
        /// </summary>
        public int nID;				            //int
        public char[] Name;		                //50
        public char[] Picture;	                //256,图片
        public float Value1;                 //第一数值
        public float Value2;                 //第二数值
        public float Value3;
        public char[] dataTime;		//20
    }

    public struct PIERITEM
    {
        public int nPierID;			//int
        public char[] PierName;    //50
        public char[] Picture;		//256,码头图片
        public float windValue;  //风速
        public float flowValue;  //流速
        public float levelValue; //潮位
        public char[] dataTime;    //20
    }

    public struct PIERCALCITEM
    {
        /// <summary>
        /// Wind, flow and level each get the same six fields: maximum and minimum as int, each with
        /// its happen time as long, then average and difference. Only the field suffix ties a value
        /// to its time, so the suffixes must be kept matched when this struct is filled or read.
        /// </summary>
        public long lFileTime;

        //风速
        public int MaxValue_wind;
        public long MaxHappenTime_wind;
        public int MinValue_wind;
        public long MinHappenTime_wind;
        public int AvgValue_wind;
        public int DiffValue_wind;

        //流速
        public int MaxValue_flow;
        public long MaxHappenTime_flow;
        public int MinValue_flow;
        public long MinHappenTime_flow;
        public int AvgValue_flow;
        public int DiffValue_flow;

        //潮位
        public int MaxValue_level;
        public long MaxHappenTime_level;
        public int MinValue_level;
        public long MinHappenTime_level;
        public int AvgValue_level;
        public int DiffValue_level;
    }


    public enum EDATATYPE
    {
        /// <summary>
        /// Three separate ranges share this enum: query kinds run from 0 to 14
        /// (_Data_Basic_Building_All is 14), buffer read kinds from 100 to 110, and pier statistics
        /// from 200 to 212. A group can grow by appending members as long as it stays below the
        /// next explicit start.
        /// </summary>
        _Data_Basic_Pier_All		= 0,		//码头测点基本的数据类型(一次取回至码头下所有测量点，风速、流速、潮位的当前点值和极值)
        _Data_Basic_Pier_Wind,		//码头测点基本的数据类型(单类型数据，风速的当前点值和极值)
        _Data_Basic_Pier_Flow,		//码头测点基本的数据类型(单类型数据，流速的当前点值和极值)
        _Data_Basic_Pier_Level,		//码头测点基本的数据类型(单类型数据，潮位的当前点值和极值)

        /// <summary>
        /// These ten members take values 4 to 13: _Data_MaxMin_Pier_Hour_12 is 9 and
        /// _Data_MaxMin_Pier_Day_7 is 13.
        /// </summary>
        _Data_MaxMin_Pier_Hour_1,	//码头测点每时间跨度最大最小数据
        _Data_MaxMin_Pier_Hour_2,	//码头测点每时间跨度最大最小数据
        _Data_MaxMin_Pier_Hour_4,	//码头测点每时间跨度最大最小数据
        _Data_MaxMin_Pier_Hour_6,	//码头测点每时间跨度最大最小数据
        _Data_MaxMin_Pier_Hour_8,	//码头测点每时间跨度最大最小数据
        _Data_MaxMin_Pier_Hour_12,	//码头测点每时间跨度最大最小数据
        _Data_MaxMin_Pier_Day_1,	//码头测点每时间跨度最大最小数据
        _Data_MaxMin_Pier_Day_2,	//码头测点每时间跨度最大最小数据
        _Data_MaxMin_Pier_Day_3,	//码头测点每时间跨度最大最小数据
        _Data_MaxMin_Pier_Day_7,	


        _Data_Basic_Building_All,

        //数据缓冲取数的类型
        REALVALUE = 100,    //实时值
        /// <summary>
        /// Counting one up from REALVALUE at 100 makes HISVALUE 101 and COM_ALARM 110.
        /// </summary>
        HISVALUE,           //历史值
        SUMVALUE,           //累计值
        MAXVALUE,           //最大值
        MINVALUE,           //最小值
        AVGVALUE,           //平均值
        MAXTIME,            //最大值发生时间
        MINTIME,            //最小值发生时间
        VALIDRATE,          //有效率
        INTERVAL,           //间隔
        COM_ALARM,          //复合报警

        //码头统计数据类型（Sum_Data_MaxMin表的DataType列）
        CALC_DATA_PIER_WIND = 200,  //风速统计
        /// <summary>
        /// Counting up from 200 makes CALC_DATA_PIER_LEVEL 202, puts the MAX/MIN pairs at 203 to
        /// 208, and makes CALC_DATA_PIER_FLOW_DIFF 212.
        /// </summary>
        CALC_DATA_PIER_FLOW,        //流速统计
        CALC_DATA_PIER_LEVEL,       //潮位统计
        CALC_DATA_PIER_WIND_MAX,
        CALC_DATA_PIER_WIND_MIN,
        CALC_DATA_PIER_FLOW_MAX,
        CALC_DATA_PIER_FLOW_MIN,
        CALC_DATA_PIER_LEVEL_MAX,
        CALC_DATA_PIER_LEVEL_MIN,
        CALC_DATA_PIER_WIND_AVG,
        CALC_DATA_PIER_WIND_DIFF,
        CALC_DATA_PIER_FLOW_AVG,
        CALC_DATA_PIER_FLOW_DIFF,
    };

    //单个对象的最大最小
    public struct UnitObjMaxmin
    {
        public Int32 nObjID;
        public Int32 nObjType;
        /// <summary>
        /// objItem is typed object, so a struct value stored in it is boxed and has to be cast back
        /// to its exact type to be read.
        /// </summary>
        public object objItem;
    } 

    //单个测点的最大最小值
    public struct UnitDataMaxmin
    {
        public int nMinuteSpan;
        /// <summary>
        /// This holds one quantity's extremes for one time span, with the same six value fields as
        /// each group in PIERCALCITEM. Which quantity it holds is carried by nDataType, not by the
        /// field names.
        /// </summary>
        public int nDataType;
        public long lDataTime;

        public int nMaxValue;
        public long lMaxTime;

        public int nMinValue;
        public long lMinTime;

        public int nAvgValue;
        public int nDiffValue;
    }


    //单一测点的数据，实时数据或曲线
    /// <summary>
    /// 单一时间点间隔的数据
    /// </summary>
    public struct UnitItemData
	{
        public int nPointID;	/// 图符的数据类型//int
		public long fileTime;	/// 数据项日期，取1970.01.01到现在的毫秒数
		public char[] dataValue;	/// 数据指针,根据不同的图符类型获取不同的数据
	}


    public enum CHANNELMODE
    {
        /// <summary>
        /// _Chan_Undefine is 0, so a default CHANNELMODE means no mode is chosen; _Chan_RS232 is 1
        /// and _Chan_Net is 2.
        /// </summary>
        _Chan_Undefine = 0x00,
        _Chan_RS232,
        _Chan_Net,
    }

    /// <summary>
    /// 通道参数结构
    /// </summary>
    public struct ENERGYCHANNEL
    {
        public int ChannelCode;//int
        public char[] ChannelName;//50
        public bool ChannelUse;
        public Byte Communication;

        public char[] IODiscribe;//50
        public Byte IODeviceType;
        public int Baud;//int
        public Byte DataBits;
        public Byte StopBits;
        public Byte CheckBit;
        public char[] InitString;//64
    };


    /// <summary>
    /// RTU参数结构
    /// </summary>
    public struct ENERGYRTUPARA
    {
        public int RtuCode;//int
        public char[] RtuName;//50
        public char[] RtuAddress;	//16
        public Byte ERtuType;
        public Byte TreatyID;
        public Byte RtuUse;
        public char[] TelPhoneNo;
        public Byte RetryTimes;
        public int RetryDelay;//int
        //wtr:
        public char[] PassWord;
        public int OnTimeReadPlan;//int
        public bool ClockFlag;

        //t:
        public int DeviceType;//int

        //4:各个接入口对应通道,最多4个接入口
        public int[] ChanID;//4int
    };


    /// <summary>
    /// RTU挂接的点相关数据参数
    /// </summary>
    public struct ENERGYPOINTPARA
    {
        public int PointID;//int
        public char[] PnName;//50
        public int RtuCode;//int

        public int ObjType;//int
        public int ObjID;//int
        public int ApplyType;

        public int MeterIndex;//int
        public char[] MeterNo;//32
        public int MainUserIndex;//int
    };


    public enum LANUAGESUPPORT
    {
        /// <summary>
        /// _Lanuage_Chinese is 0, so a default value selects Chinese, not _Lanuage_Unknown, which
        /// is 5.
        /// </summary>
        _Lanuage_Chinese = 0,
        _Lanuage_English,
        _Lanuage_Persian,
        _Lanuage_German,
        _Lanuage_Russian,
        _Lanuage_Unknown,
    }

    /// <summary>
    /// 协议种类
    /// </summary>
    public enum TREATYDEFINE
    {
        /// <summary>
        /// Implicit numbering makes _treatyModBusRtu 13, _treatyDLMS 16 and TD_GB_CLOSE 17.
        /// _treatyUnkown is pinned at 0xFF (255), which keeps it clear of that range while every
        /// value still fits in a byte.
        /// </summary>
        _treatyclock=0,   /// 校时协议
        _treatyDF102,       /// DF102协议
        _rule_hl3104,       /// CDT协议
        _treatyGD102,       /// 精简DF102协议
        _treatyzjlu,        /// 8113协议
        _treatyGBFK_2005,       /// 国网FK3761-2005 协议
        _treatyLowVol,
		_treatyGBFK_2009,	/// 国网FK3761-2009协议
        _rule_hl645,         /// DL/T645-2007协议
        _treaty1107_hl,     /// DL/T645-1997协议
        _treatyT21,         /// T21协议
        _treatyNL_DLMS,     /// 内蒙DLMS协议
		_treatyDLT645,		// DLT645电力协议
        _treatyModBusRtu,   /// modbus-Rtu协议
        _treatyInComm,      /// 集中器协议
		_treatyNL_YW,       /// NL_YW协议
		_treatyDLMS, //DLMS协议(不使用，DLMS在上次灯光可控型中已经定义)
        TD_GB_CLOSE,        /// 国网协议链路已关闭（终端退出登录）
        _treatyUnkown = 0xFF,
    }

    /// <summary>
    /// 通道的通讯方式
    /// </summary>
    public enum CommunicationClent
    {
        CC_WIRE_LISTEN = 0,     //普通监听
        CC_WIRE_SERVER = 1,     //监听，对端为服务器
    }

    /// <summary>
    /// 平台0x69帧的报文类型（第8字节）
    /// </summary>
    public enum ePlatFormFrameType
    {
        MES_PLATFORM_ANSWER_POLLING = 0x73,     //轮询应答
        MES_PLATFORM_SERVERINFOR = 0x74,        //服务器信息
        MES_PLATFORM_ANSWER_POPUP_DATA = 0x75,  //透传命令数据
    }

    public enum RTUEXETASKSTATUS
    {
        /// <summary>
        /// The order of declaration differs from the order of values: the three child-item states
        /// are 1, 2 and 3, while _nochilditem_tocall, declared last, is 0. A default value
        /// therefore means nothing is left to call.
        /// </summary>
        _childitem_callWaiting=0x01,        //有子项需要召唤等待
        _childitem_callNext,  //有子项需要继续召唤（进入下一个状态）
        _childitem_callDelay, //有子项需要召唤等一定周期   
        _nochilditem_tocall = 0, //没有子节点需要召唤（可以生成对应协议报文并发送）
    }

    public struct SCycleItem
    {
        public DATACLASS _Type;
        public string _Name;
    }

    public enum LINKCHANNELSTATUS
    {
        /// <summary>
        /// Numbering starts at 1, so 0 is not a member; _idle is 3 and _waitphylink_ERR is 12.
        /// </summary>
        _ModemInit = 0x01,//不指示任何含义，监视程序目前没有定义StatusString中对应索引字符
        _ModemInit_SEND,//发送过Modem的初始化命令；
		_idle,
		_loginlink,
		_waitphylink,
		_phylink,
		_NeedDisconnect,
		_waitdisphylink,
		_waitdisphylink_OK,
		_senddisphylink, 
		_senddisphylink_OK,
		_waitphylink_ERR,
    };

	public enum  GETCHANNELRESULT
	{
        /// <summary>
        /// Values run from 1 to 6, so a default GETCHANNELRESULT of 0 matches none of them.
        /// </summary>
        _channel_busying = 0x01,//通道正在工作中
        _channel_needwaiting,//需要等一会在工作,比如等Modem的响应         
        _channel_no,//通道上没接设备
        _channel_taboo,//通道被屏蔽
        _channel_openerr,//通道打开失败
        _channel_busy_othererr,//通道故障    
	};

	public enum RECEIVEDATARESULT
	{
		/// <summary>
		/// _receive_ok through _receive_invalid are 0 to 3. _receive_continue jumps to 0x14 (20),
		/// so members appended after _receive_invalid stay clear of it up to 19.
		/// </summary>
		_receive_ok,
        _receive_nodata,
        _receive_checkerr,
        _receive_invalid,

		_receive_continue = 0x14,
	};

	public enum  SENDDATARESULT
	{
		/// <summary>
		/// _sendresult_ok is 0, so a default SENDDATARESULT reads as success, and _send_finish is
		/// 4.
		/// </summary>
		_sendresult_ok,
		_send_nomakeup,
		_sendresult_err,
        _sendresult_idle,

		_send_finish,
	};

    public enum ERTUDEVSTATUS
    {
        /// <summary>
        /// Only 0 and 2 are defined, so 1 and every other number map to no member.
        /// </summary>
        _rtustatus_idle = 0,
        _rtustatus_afterrcu = 2,
    }

    public enum TRANTYPE
    {
        /// <summary>
        /// Values 0 to 6 fall into pairs by direction: client and server are 0 and 1, device and
        /// server 2 and 3, and then comes server-self, followed by the two heartbeat kinds, from 4
        /// to 6.
        /// </summary>
        _Tran_Client_to_Server,
        _Tran_Server_to_Client,

        _Tran_Device_to_Server,
        _Tran_Server_to_Device,

        _Tran_ServerSelf,
        _Tran_Heart_Receive,
        _Tran_Heart_Send,
    }

    public struct BUILDINGDATAITEM
    {
        public int nBuildID;
    }

    public struct BUILDINGITEM
    {
        public int nBuildID;
        public char[] BuildName;
        public char[] BuildAddress;
        public char[] Picture;
        public byte[] lampBit;
        public byte[] lampstatus;
    }

    public struct REGISTERITEM
    {
        /// <summary>
        /// All ten fields are strings and are null in a default instance.
        /// </summary>
        public string meter_uid;
        public string meter_manufacturer;
        public string meter_model;
        public string meter_hwver;
        public string meter_fwver;
        public string comm_uid;
        public string comm_manufacturer;
        public string comm_model;
        public string comm_hwver;
        public string comm_fwver;
    }
}

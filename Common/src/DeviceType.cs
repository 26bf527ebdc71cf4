/*
 * Declares value types and enumerations for reply tasks, devices, ports, channels and meters.
 * ECHOTASKITEMSTRUCT holds a reply's peer address, header, body and status fields. ERTUSTATUS
 * holds three status bytes. ObjectInfo pairs a numeric object id with its ObjDevDefine type. The
 * enums only assign numeric codes and contain no behavior.
 */
using System;

namespace Common
{
	/// <summary>
	/// 全局类型
	/// </summary>
    public struct ECHOTASKITEMSTRUCT
    {
        /// <summary>
        /// Copying this struct copies the array references, not the arrays, so copies share the
        /// same address, header and body buffers.
        /// </summary>
        public char[] rPeerAddress;//对端IP
        public ushort rPeerPort;//对端端口号
        public byte[] pClientHead;//dlms头部
        public byte[] pClientSendDt;//应答数据体
        public int pClientSendLen;//应答数据体长度
        
        public byte ErrorCode;      //错误码
        public int sqlIndex;    //下行数据序列号
        public int curFrameNo;      //指引地址 两个fid之间1，从fid断开的第二个开始计数
        public int DataType;    //数据类型，应根据应用层类型来匹配
        public byte SendFlag;      //是否要应答，应答都是快速应答
        public DateTime createTime;//时间戳（创建时间）
    }

    /// <summary>
    /// 天来板的端口
    /// </summary>
    public enum TYLAPORT
    {
        /// <summary>
        /// Values run 0 to 7 in declaration order. The number in a name is not its value:
        /// _Port_CRA_9100 equals 3 and _Port_MPMA_8000 equals 4.
        /// </summary>
        _Port_MDFS_9000=0,
        _Port_MOS_9010,
        _Port_ERA_9020,
        _Port_CRA_9100,
        _Port_MPMA_8000,
        _Port_MVA_8010,
        _Port_CLFS_8100,
        _Port_SCS_8110,
    }

    //对象类型定义
    public enum ObjDevDefine
    {
        /// <summary>
        /// Codes are explicit and contiguous from 0x00 to 0x1D, and _Account, which has no comment,
        /// is 0x1D (29).
        /// </summary>
        _defalutBlank               = 0x00,  // 默认空类型
        _entrust_unit               = 0x01, //: 委托单位
        _buildinggis = 0x02, //: 灯光监控楼宇
        _streetroad = 0x03, //: 路灯监控路段
        _meter = 0x04, //: 电表
        _prepaymentmeter = 0x05, //: 预付费电表
        _gasmeter = 0x06, //: 燃气表
        _watermeter = 0x07, //: 水表
        _elevatordevice = 0x08, //: 电梯
        _airconditioning = 0x09, //: 空调
        _lightingequipment = 0x0A, //: 照明设备
        _solardevice = 0x0B, //: 太阳能新能源发电机
        _winddevice = 0x0C, //: 风速新能源发电机
        _firealarmdevice = 0x0D, //: 消防报警设备
        _esavelampdevice = 0x0E, //: 节能灯设备
        _lightcontrol = 0x0F, //: 灯光智能终端

        _prepaydevice = 0x10, //: 预付费终端
        _prepaycard = 0x11, //: 燃气表卡/水表卡/电表卡

        _Pier = 0x12, //: 码头
        _RtuGate = 0x13, //: GPRS终端
        _terminal = 0x14, //: 能源终端
        _measurepoint = 0x15, //: 能源测量点
        _channel = 0x16, //: 通道
        _TreeNode_0 = 0x17, //: 树节点
        _TreeNode_1 = 0x18, //: 树节点
        _TreeNode_2 = 0x19, //: 树节点
        _TreeNode_3 = 0x1A, //: 树节点
        _baseconfig = 0x1B, //: 底层工程目录配置
        _runlog = 0x1C, //: 系统日志
        _Account = 0x1D,
    }

    public enum ProjectType
    {
        /// <summary>
        /// Values run 0 to 5 in declaration order, so _Project_Unknown, at 0, is the default of an
        /// unset field.
        /// </summary>
        _Project_Unknown,
        _Project_TG,
        _Project_Pak,
        _Project_NF,
        _Project_Morocoo,
        _Project_LandaFen,
    }

    public struct ObjectInfo
    {
        public int nObjID;
        public ObjDevDefine nObjType;
    }

	public enum COMMUNICATIONMODE
	{
        _no_channel = 0,       //0
        _direct,               //1
        _audiophone,           //2
        _pulsephone,           //3
        _broadcastStation,     //4
        _TwoOnline,            //5
        _FourOnline,           //6
        _GSMdataModel,      //7      // 数据GSM模块
        _GSMSMSModel,      //8      // 短信GSM模块
        _GPRSTCPServer,        //9  //GPRS TCP
        _GPRSUDP,              //10 //GPRSUDP
        _ShortTCP,             //11
        _ShareChannel,         //12
        _SMS_SMIAS_DR,         //13 //短信网（指红外报警屏）
        _CLIENTSERVER,         //14 //c/s程序中简易模式只和服务器端通信模式
        _SmsOnly,              //15 //联通短信
		/// <summary>
		/// Members after _SmsOnly (15) carry no explicit value and keep counting: _SmsOnly_CDMA is
		/// 16 and _InCommChannel is 20.
		/// </summary>
		_SmsOnly_CDMA,
		_CDMATCPServer,
		_CDMAUDP,
		_SMS_CDMA_DDN,
		_InCommChannel,
	};

    public struct ERTUSTATUS
    {
        public byte haveuse;
        public byte curcommerr;
        public byte lastcommerr;
    }

    public enum MeterType
    {
        /// <summary>
        /// _Meter_Unknown is 0, so a default MeterType reads as unknown. The rest run 1 to 6.
        /// </summary>
        _Meter_Unknown,
        _Meter_PhaseOne,
        _Meter_PhaseThree,
        _Meter_3Phase_3Wire,
        _Meter_3Phase_4Wire,
        _Meter_STS,
        _Meter_Card,
    }
}

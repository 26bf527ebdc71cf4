/*
 * Declares the value types and enumerations that describe reading tasks, plan records and the
 * result and status codes they report. TASKITEMSTRUCT combines a terminal or point target,
 * TASKDATACLASS and DATACLASS codes, a data time range, execution times and a result byte.
 * ObjItemData pairs an ObjectInfo with data metadata and an untyped payload. The enums fix numeric
 * codes, several of them with gaps.
 */
using System;

namespace Common
{
	/// <summary>
	/// 图元点记录结构
	/// </summary>
	public struct ObjItemData
	{
		public ObjectInfo objInfo;
		public ObjDataInfo dataInfo;		
		/// <summary>
		/// Because this field is typed as object, value-type payloads are boxed, and readers must
		/// cast to the expected type.
		/// </summary>
		public object dataItem;
	};

	public struct ObjDataInfo
	{
		public EDATATYPE DataType;
		public long lFileTime;
	};

	//come from DB:
	public struct PLANDISRIBESTR
	{
		public int PlanCode;
		public int ProtocolID;
		/// <summary>
		/// The declaration sets no length. The array stays null until it is assigned, and its size
		/// is whatever the assigner creates.
		/// </summary>
		public char[] PlanName;//50
		public DateTime planTime;
		public DateTime SchemTime;
	};

	public struct PLANEXTENT
	{
		public int PlanCode;
		public int DataType;/// 数据类型
		public int PatrolTime;		
		public Byte SaveFlag;			   
		public int IntervalType;//增加按秒支持			   
		public int FixRdSvInterval;		
		public int MaxReReadCycle;
		public int SlideTime;//降序开始时间
	};

	public enum SAVEPROPERTY
	{
		_save_normal	= 0,	/// -- 数据库正常存储
		_save_recall,			/// -- 数据库补召存储
		_save_temp,				/// -- 数据库没有对应记录数据存储为临时点值
 		/// <summary>
 		/// 0xFF (255) stands apart from the sequence 0 to 2, and all four values fit in one byte.
 		/// </summary>
 		_save_none	= 0xFF,		/// -- 数据库没有对应记录数据不保存
	} ;

	public enum  TASKDATACLASS
	{
		_fixtimeread=0,
		_manualread,
		_randomread,
		_writecontrol,
		_writesaveinfo,
		_writetime,
        _inlineread,
        _patrolread,
		_repar719        
	}

	public enum DATACLASS
	{
		_InvalidData = 0,
		_downtimeinfo,
		_ReadEnergyData_day_0,
		_ReadEnergyData_day_1,
		_ReadEnergyData_day_2,
		_ReadCurrentData,
		_OnTimeControl_Lamp,
		_OnTimeControl_Air,
		/// <summary>
		/// Codes jump from 7 (_OnTimeControl_Air) to 280 and 281, then to 350 through 353. Because
		/// the values are not contiguous, they cannot serve as array indexes.
		/// </summary>
		_GWFK_CurrentData_SSL = 280,
		_GWFK_HistoryData_SSL,
		_Read_AirCondition_Data = 350,
		_Read_WatchWater_Data,
		_Read_StreetLamp_Data,
		_Read_Residents_Data,
	}

	public struct TASKCONTROL
	{
		public int type;
		public int DataType;
		public DateTime TaskTime;
		public DateTime tmptm;
		public int Span;
		public Byte saveclass;
	};

	public struct TASKITEMSTRUCT
	{
		public int RtuCode;
		public bool IsRtuItem;
		public int PnCode;
		public TASKDATACLASS taskclass;
		public DATACLASS dataclass;
		public Byte saveclass;
		public DateTime dataBeginT;
		public DateTime dataEndT;
		public DateTime CreateTime;
		public DateTime ExeStartTime;
		public DateTime ExeEndTime;
		public Byte ExeResult;
		public int ObjType;
		public int ObjID;
		public int OptType;
		public int DetailType;
		public int ExternType;
		public byte[] pClientSendDt;
		public int pClientSendLen;
		public char[] rPeerAddress;
		public ushort rPeerPort;
	};

	public enum TASKRESULT
	{
		/// <summary>
		/// Negative values are the waiting and sending states and 0 is success. The remaining
		/// members run 1 to 6 up to _taskresult_exeok_abnormity, while _taskresult_maxwaitsec is
		/// set apart at 31.
		/// </summary>
		_taskresult_waitingsend = -1,
		_taskresult_sending = -2,
		_taskresult_exeok = 0,
		_taskresult_invalidpoint,
		_taskresult_invalidrtu,
		_taskresult_comminterrupt,
		_taskresult_dialing,
		_taskresult_overtime,
		_taskresult_exeok_abnormity,
		_taskresult_maxwaitsec = 31,
	}

	public enum TASK_DATA_STATUS
	{
		/// <summary>
		/// -1 means not yet handled. After _TreatyTask_nodeferr (8), codes jump to 10, then 50 to
		/// 54, then 70 and 71.
		/// </summary>
		_NotDealed = -1,
		_TreatyTask_ExeOK = 0,
		_TreatyTask_Err,
		_DATA_CONTINUE,
		_TreatyTask_NoAnswer,
		_TreatyTask_MakeErr,
		_TreatyTask_Disconnect,
		_DATA_PAUSE,
		_DATA_CONTIDELAY,
		_TreatyTask_nodeferr,
		_TreatyTask_Clear = 10,
		_NOCHANEL = 50,
		_NOUSECHANEL,
		_OVER_LINK,
		_Exceeds_time,
		_valide_Rtu_para,
		_DATA_SLIDE = 70,
		_NotMyEcho,
	}
}

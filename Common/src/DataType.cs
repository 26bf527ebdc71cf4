/*
 * Holds plain data containers for meter records, decoded data items and login credentials, plus a
 * shared receive-length limit and a registry of cyclic data kinds. GlobalDataType's constructor
 * fills CycleList with five pairs of DATACLASS code and display name. GetDataItemName looks a name
 * up by its code. The other classes only carry public fields or properties, with starting values
 * set in their constructors.
 */
using System;
using System.Collections.Generic;
namespace Common
{
    /// <summary>
    /// 集中器档案地址类
    /// </summary>
    public class CMeterItem
    {
        /// <summary>
        /// Every field starts null, so callers must check these strings before use.
        /// </summary>
        public string m_MeterNo = null;
        public string m_PEANo = null;
        public string m_PEACode = null;
        public string m_Collection = null;
        public string m_UserNo = null;
        public CMeterItem()
        {
        }
    }

    /// <summary>
    /// 全局类，通信使用
    /// </summary>
    public class GlobalCommon
    {
        public GlobalCommon()
        {
        }

        /// <summary>
        /// 最大接收命令字节长度(收发命令都不能超过此长度)
        /// </summary>
        public static int _max_receive_length = 0x2800;
    }

    /// <summary>
    /// 单个数据项类
    /// </summary>
    public class CDataItem
    {
        public CDataItem()
        {
            m_DI = 0;
            m_Name = "";
            m_Valid = false;
            m_Is8FFE = false;
            m_StrValue = "";
            m_StrUnit = "";
            m_DblValue = 0;
            m_LValue = 0;
            // The buffer is a fixed 128 bytes. m_ByteNum counts how many of those bytes hold raw
            // data and starts at 0, so a fresh item has no raw value even though the array exists.
            m_ByteValue = new byte[128];
            m_ByteNum = 0;
        }
        public ushort m_DI;       //数据项标识
        public string m_Name;      //数据项名称
        public bool m_Valid;      //数据是否合法(STS卡中用到，此卡返回的所有数据项数值类型都是ASCII码，检验错的数值部分全为0）
        public bool m_Is8FFE;     //是否是8ffe（日月年显示格式特殊）
        public string m_StrValue;  //数据项的字符串值（含有字母或多字节时使用此参数）
        public string m_StrUnit;   //数据项的单位
        public double m_DblValue;  //数据项的双精度值(日变量转换为一个8字节双精度)
        public Int64 m_LValue;    //数据项的长整型值(整数项使用此参数)
        public byte[] m_ByteValue;//数据项的原始值(日变量一般使用此参数，字节序为电表发来的字节序)
        public int m_ByteNum;     //字节数组的长度
    }


    //登陆用户及权限
    public class UserInfo
    {
        private string strUserName;
        public string UserName
        {
            get { return strUserName; }
            set { strUserName = value; }
        }

        private string strPassword;
        public string Password
        {
            get { return strPassword; }
            set { strPassword = value; }
        }

        public UserInfo()
        {
            // Both properties start with the same one-letter value rather than null.
            strUserName = "a";
            strPassword = "a";
        }

    }

    public class GlobalDataType
    {
        public List<SCycleItem> CycleList = new List<SCycleItem>();

        static GlobalDataType _this = null;
        /// <summary>
        /// Creates the instance on the first call and returns that same object afterwards. The
        /// constructor is also public, so an instance created directly gets its own separate
        /// CycleList.
        /// </summary>
        public static GlobalDataType S()
        {
            if (_this == null)
            {
                _this = new GlobalDataType();
            }
            return _this;
        }

        public GlobalDataType()
        {
            // Registration order is the search order in GetDataItemName. The codes registered are
            // 2, 3, 4, 280 and 281, so other members such as _ReadCurrentData (5) have no name.
            AddCycleDataItem(DATACLASS._ReadEnergyData_day_0, "读本日用电冻结数据");
            AddCycleDataItem(DATACLASS._ReadEnergyData_day_1, "读上日用电冻结数据");
            AddCycleDataItem(DATACLASS._ReadEnergyData_day_2, "读上上日用电冻结数据");
            AddCycleDataItem(DATACLASS._GWFK_CurrentData_SSL, "瞬时量值(国网一类数据)");
            AddCycleDataItem(DATACLASS._GWFK_HistoryData_SSL, "历史曲线(国网二类数据)");
        }

        private void AddCycleDataItem(DATACLASS DataType, string strName)
        {
            SCycleItem temp = new SCycleItem();
            temp._Name = strName;
            temp._Type = DataType;
            CycleList.Add(temp);
        }
        public string GetDataItemName(DATACLASS DataType)
        {
            // A linear search that returns the first match. For an unregistered code such as
            // _InvalidData it falls through to an empty string, not null.
            foreach (SCycleItem item in CycleList)
            {
                if (item._Type == DataType)
                {
                    return item._Name;
                }
            }
            return "";
        }
    }
}

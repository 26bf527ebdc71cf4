/*
 * A single shared instance holds a list of translation items, each a fixed array of ten strings
 * indexed by language, which Init fills with Chinese and English pairs on first access through S.
 * Lookups scan the list in insertion order, match the input against one column and return the
 * column picked by the current language, so the first matching item always wins. CurrentLanuage
 * and PreviousLanuage are the shared state that choose those columns, and they can change between
 * calls. The Chinese and English lookups fall back to the input text, so callers such as the
 * serial-port parameter text get the original string instead of an empty one.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Common;


namespace JFBottomDLL
{
    /// <summary>
    /// Singleton translation table. Each item holds one string per language index: 0 is Chinese, 1
    /// is English, and 2 to 9 are other languages.
    /// </summary>
    public class CMutilLanugae
    {
        /// <summary>
        /// Sets the width of every item's Name array, so a language value cast to an index must
        /// stay below 10 or the array access throws.
        /// </summary>
        const int _MAX_LanuageKinds_ = 10;//最大支持的语言类别
        /// <summary>
        /// Length is counted in UTF-16 characters, so a Chinese phrase and an English phrase of 80
        /// characters are both still accepted.
        /// </summary>
        const int _MAX_StatementLen_ = 80;//翻译的字符串最大长度
        const int _MAX_TranslateItem_ = 1024;//翻译的单词最大数目
        /// <summary>
        /// Assigned only by S and never reset, so the instance lives for the rest of the process.
        /// </summary>
        static CMutilLanugae _this = null;

        /// <summary>
        /// Both language fields start at the enum's default value until a caller sets the matching
        /// property.
        /// </summary>
        private LANUAGESUPPORT _CurLanuage;
        private LANUAGESUPPORT _PreLanuage;

        /// <summary>
        /// 保存语言资源的链表
        /// </summary>
        List<SLanuageItem> m_ItemLanuageList = new List<SLanuageItem>();
        #region 单例
        /// <summary>
        /// Created on first use and filled by Init at that point.
        /// </summary>
        public static CMutilLanugae S()
        {
            // Only the first call builds the instance; later calls skip this block, so Init runs
            // once through this path.
            if (_this == null)
            {
                // The private constructor does nothing, so the list stays empty until the next
                // line fills it.
                _this = new CMutilLanugae();
                _this.Init();
            }
            return _this;
        }
        #endregion

        /// <summary>
        /// Returns each language's name in that language. Any value not listed gives "Unknown".
        /// </summary>
        public static string GetLanuageName(LANUAGESUPPORT lanuage)
        {
            // Every branch below overwrites this value, so the empty string is never returned.
            string str = "";
            // Exact member comparisons; any other member, including _Lanuage_Unknown, falls
            // through to the final else.
            if(lanuage==LANUAGESUPPORT._Lanuage_Chinese)
                str="中文";
            else if(lanuage==LANUAGESUPPORT._Lanuage_English)
                str="English";
            else if(lanuage==LANUAGESUPPORT._Lanuage_Persian)
                str="Polski";
            else if(lanuage==LANUAGESUPPORT._Lanuage_German)
                str="Deutsch";
            else if(lanuage==LANUAGESUPPORT._Lanuage_Russian)
                str="русский";
            else
                str = "Unknown";
            return str;

        }

        /// <summary>
        /// Selects the source column for GetTranslateName. The value is not checked.
        /// </summary>
        public LANUAGESUPPORT PreviousLanuage
        {
            // Only GetTranslateName reads this; the Chinese and English lookups always key on a
            // fixed column instead.
            get { return _PreLanuage; }
            // GetTranslateName casts this to an index without a range check, so it must stay
            // within the ten columns.
            set { _PreLanuage = value; }
        }
        /// <summary>
        /// 切换语言
        /// </summary>
        public LANUAGESUPPORT CurrentLanuage
        {
            // Selects the output column for all lookups. The value is not checked here.
            get { return _CurLanuage; }
            // A change affects only later lookups; text that was already translated keeps the old
            // language.
            set { _CurLanuage = value; }
        }
        /// <summary>
        /// Stored for callers only; none of the lookups in this class read it.
        /// </summary>
        private string _strCurRole="";
        public string CurrentUserName
        {
            get { return _strCurRole; }
            set { _strCurRole = value; }
        }
        /// <summary>
        /// Being private, it leaves S as the only way to obtain an instance.
        /// </summary>
        private CMutilLanugae()
        {
        }

        ~CMutilLanugae()
        {
            // Because the static field keeps the instance reachable, this runs at most when the
            // process shuts down.
            m_ItemLanuageList.Clear();
        }

        //语言翻译条目
        #region 保存基本类型的语言资源
        public struct SLanuageItem
        {
            /// <summary>
            /// Equal to the item's list position when it was added, so the key doubles as an index
            /// into m_ItemLanuageList.
            /// </summary>
            public int nKeyIndex;           //关键字编码
            /// <summary>
            /// Ten entries per item: column 0 holds the Chinese text and column 1 the English text,
            /// as AddLanuageItem stores them.
            /// </summary>
            public string[] Name;          //相应的语言名称
        };

        #endregion

        #region 初始化
        /// <summary>
        /// 初始化语言资源
        /// </summary>
        public  void Init()
        {
            // Init is public, so a second call appends a full second copy; keys continue from the
            // current count and lookups still return the earlier copies.
            AddLanuageItem("路灯测试上位机", "Lamp Test");
            AddLanuageItem("电表测试", "Meter Test");
            AddLanuageItem("退出系统", "Exit");
            AddLanuageItem("管理中心", "Manage");
            AddLanuageItem("基站能耗管理上位机", "Base station energy consumption management system");
            AddLanuageItem("参数配置", "Parameter configuration");
            AddLanuageItem("系统配置", "System Configuration");
            AddLanuageItem("通道配置", "Channel configuration");
            AddLanuageItem("修改密码", "Change Password");
            AddLanuageItem("基站测试", "Base station test");
            AddLanuageItem("是否要退出本系统？", "Do you want to log out of this system?");
            AddLanuageItem("提示", "prompt");
            AddLanuageItem("密码:", "password:");
            AddLanuageItem(", 操作者代码:", ", Operator code:");
            // These three parity labels are what the serial-port parameter text looks up, so
            // changing their Chinese keys changes that display.
            AddLanuageItem("无", "none");
            AddLanuageItem("奇", "odd");
            AddLanuageItem("偶", "even");
            AddLanuageItem("通讯参数", "Communication parameters");
            AddLanuageItem("串口", "Serial port");
            AddLanuageItem("波特率", "Baud rate");
            AddLanuageItem("数据位", "Data bit");
            AddLanuageItem("停止位", "Stop bit");
            AddLanuageItem("校验位", "Parity bit");
            AddLanuageItem("确认", "OK");
            AddLanuageItem("成功!", "success!");
            AddLanuageItem("失败!", "failure!");
            AddLanuageItem("数据标识异常:", "Data identification exception:");
            AddLanuageItem("显示密码", "show password");
            AddLanuageItem("软件权限", "Software permissions");
            AddLanuageItem("软件密码", "Software password");
            AddLanuageItem("修改", "modify");
            AddLanuageItem("下发", "Issue");
            AddLanuageItem("写数据异常!", "Write data exception!");
            AddLanuageItem("设置密码", "set password");
            AddLanuageItem("权限长度1", "Permission length 1");
            AddLanuageItem("输入全数字", "Enter all numbers");
            AddLanuageItem("密码长度6", "Password length 6");
            AddLanuageItem("基本参数", "Basic parameters");
            AddLanuageItem("电表参数配置", "Meter parameter configuration");
            AddLanuageItem("电池参数配置", "Battery parameter configuration");
            AddLanuageItem("通讯地址", "Address");
            AddLanuageItem("日期", "date");
            AddLanuageItem("时间", "time");
            AddLanuageItem("轮显时间", "Display time");
            AddLanuageItem("过压阈值", "Overvoltage threshold");
            AddLanuageItem("过压时间", "Overvoltage time");
            AddLanuageItem("欠压阈值", "Undervoltage threshold");
            AddLanuageItem("欠压时间", "Undervoltage time");
            AddLanuageItem("电流阈值", "Current threshold");
            AddLanuageItem("电流时间", "Current time");
            AddLanuageItem("超时时间", "Overtime time");
            AddLanuageItem("电阻时间", "Resistance time");
            AddLanuageItem("温度阈值", "Temperature threshold");
            AddLanuageItem("温度校准", "Temperature calibration");
            AddLanuageItem("电压校准1", "Voltage calibration 1");
            AddLanuageItem("电压校准2", "Voltage calibration 2");
            AddLanuageItem("内阻校准1", "Resistance calibration 1");
            AddLanuageItem("内阻校准2", "Resistance calibration 2");
            AddLanuageItem("超阈值时间", "Time beyond threshold");
            AddLanuageItem("遥控1", "Remote control 1");
            AddLanuageItem("遥控2", "Remote control 2");
            AddLanuageItem("遥控3", "Remote control 3");
            AddLanuageItem("编号", "Numbering");
            AddLanuageItem("开始时间", "Starting time");
            AddLanuageItem("恢复时间", "Recovery Time");
            AddLanuageItem("温度", "temperature");
            AddLanuageItem("电阻", "Resistance");
            AddLanuageItem("温度探头", "Temperature probe");
            AddLanuageItem("国产", "Made in China");
            AddLanuageItem("进口", "Other");
            AddLanuageItem("电阻阈值", "Resistance threshold");
            AddLanuageItem("阈值块", "Threshold block");
            AddLanuageItem("时段数", "Number of periods");
            AddLanuageItem("时段1", "Period 1");
            AddLanuageItem("时段2", "Period 2");
            AddLanuageItem("时段3", "Period 3");
            AddLanuageItem("时段4", "Period 4");
            AddLanuageItem("时段5", "Period 5");
            AddLanuageItem("时段6", "Period 6");
            AddLanuageItem("时段7", "Period 7");
            AddLanuageItem("时段8", "Period 8");
            AddLanuageItem("升级标志", "Upgrade logo");
            AddLanuageItem("密码", "password");
            AddLanuageItem("旧密码", "Old password");
            AddLanuageItem("旧等级0~9", "Old level 0~9");
            AddLanuageItem("旧等级", "Old level");
            AddLanuageItem("新等级0~9", "New level 0~9");
            AddLanuageItem("新等级", "New level");
            AddLanuageItem("新密码", "New password");
            AddLanuageItem("电压", "Voltage");
            AddLanuageItem("电流", "Current");
            AddLanuageItem("有功总电量", "Total active power");
            AddLanuageItem("有功费率电量1", "Active power T1");
            AddLanuageItem("有功费率电量2", "Active power T2");
            AddLanuageItem("有功费率电量3", "Active power T3");
            AddLanuageItem("有功费率电量4", "Active power T4");
            AddLanuageItem("有功电量块", "Active power block");
            AddLanuageItem("状态", "status");
            AddLanuageItem("软件版本号", "Software version");
            AddLanuageItem("硬件版本号", "Hardware version");
            AddLanuageItem("过压事件记录", "Overvoltage event record");
            AddLanuageItem("欠压事件记录", "Undervoltage event record");
            AddLanuageItem("过流事件记录", "Overcurrent event record");
            AddLanuageItem("停电事件记录", "Power failure event record");
            AddLanuageItem("清空表格", "Empty form");
            AddLanuageItem("请输入IP和Port", "Please enter IP and Port");
            AddLanuageItem("4G通讯参数", "4G Parameters");
            AddLanuageItem("系统时间", "System time");
            AddLanuageItem("系统日期", "System date");
            AddLanuageItem("费率时段", "Rate period");
            AddLanuageItem("召读", "Read");
            AddLanuageItem("设置", "Set");
            AddLanuageItem("电量清零", "Power cleared");
            AddLanuageItem("事件清零", "Event reset");
            AddLanuageItem("全部事件", "All events");
            AddLanuageItem("过压事件", "Overvoltage event");
            AddLanuageItem("欠压事件", "Undervoltage event");
            AddLanuageItem("过流事件", "Overcurrent event");
            AddLanuageItem("停电事件", "Power failure event");
            AddLanuageItem("类型", "type");
            // This Chinese key was already added above; first-match lookups always return the
            // earlier item, so this one only uses up a key index.
            AddLanuageItem("开始时间", "Starting time");
            AddLanuageItem("恢复时间", "Recovery Time");

            AddLanuageItem("过压,", "Overvoltage,");
            AddLanuageItem("欠压,", "Undervoltage,");
            AddLanuageItem("内阻异常,", "Abnormal internal resistance,");
            AddLanuageItem("温度异常,", "Abnormal temperature,");
            AddLanuageItem("过流,", "Overcurrent,");
            AddLanuageItem("掉电,", "Power down,");
            AddLanuageItem("无事件,", "null,");
            AddLanuageItem("无记录,", "no record,");
            AddLanuageItem("无记录", "no record");

            AddLanuageItem("请先读通讯地址", "Please read the mailing address first");
            AddLanuageItem("日期(年月日周)", "Date (year, month, day, week)");
            AddLanuageItem("时钟(时分秒)", "Clock (hours, minutes and seconds)");

            AddLanuageItem("序列号", "serial number");
            AddLanuageItem("地址长度12", "Address length 12");
            AddLanuageItem("地址85开头", "Address 85 starts");
            AddLanuageItem("输入全数字", "Enter all numbers");
            AddLanuageItem("输入全数字轮显时间", "Enter the full digital display time");
            AddLanuageItem("输入全数字时段", "Enter all-digit time period");
            AddLanuageItem("输入数字1~9", "Enter numbers 1~9");
            //密码
            AddLanuageItem("权限长度1", "Permission length 1");
            AddLanuageItem("新权限大于0", "New permissions are greater than 0");
            AddLanuageItem("新权限不能小于旧权限", "The new permissions cannot be less than the old permissions");
            // Same key as an earlier item, so lookups never reach this copy.
            AddLanuageItem("密码长度6", "Password length 6");

            //阈值页面检测
            AddLanuageItem("输入正确过压阈值", "Enter the correct overvoltage threshold");//请输入正确的过压阈值！
            AddLanuageItem("输入小于50的过压阈值", "Enter an overvoltage threshold less than 50");//请输入小于50.0的过压阈值！
            AddLanuageItem("输入大于9的过压阈值", "Enter an overvoltage threshold greater than 9");/* 请输入大于9.0的过压阈值！*/
            AddLanuageItem("输入正数", "Enter a positive number");//请输入正数！
            AddLanuageItem("输入小于420的过压阈值", "Enter an overvoltage threshold less than 420");//请输入小于42.0的过压阈值！
            AddLanuageItem("输入大于35的过压阈值", "Enter an overvoltage threshold greater than 35");//请输入大于3.5的过压阈值！
            AddLanuageItem("输入小于99的过压阈值时间", "Enter an overvoltage threshold time less than 99");//请输入小于99的过压阈值时间！

            AddLanuageItem("输入正确欠压阈值", "Enter the correct undervoltage threshold");//请输入正确的欠压阈值！
            AddLanuageItem("输入小于420的欠压阈值", "Input less than 420 undervoltage threshold");//请输入小于42.0的欠压阈值！
            AddLanuageItem("输入小于50的欠压阈值", "Input less than 50 undervoltage threshold");//请输入小于50.0的欠压阈值！
            AddLanuageItem("输入大于9的欠压阈值", "Enter an undervoltage threshold greater than 9");//请输入大于9.0的欠压阈值！
            AddLanuageItem("输入小于35的欠压阈值", "Input less than 35 undervoltage threshold");//请输入小于3.5的欠压阈值！
            AddLanuageItem("输入小于99的欠压阈值时间", "Input less than 99 undervoltage threshold time");//请输入小于99的欠压阈值时间！

            AddLanuageItem("输入正确电流阈值", "Enter the correct current threshold");//请输入正确的电流阈值！
            AddLanuageItem("输入小于200的电流阈值", "Enter a current threshold value less than 200");//请输入小于20.0的电流阈值！
            AddLanuageItem("输入小于99的电流阈值时间", "Enter a current threshold time less than 99");//请输入小于99的电流阈值时间！

            AddLanuageItem("输入正确温度阈值", "Enter the correct temperature threshold");//请输入正确的温度阈值！
            AddLanuageItem("输入小于145的温度阈值", "Enter a temperature threshold value less than 145");//请输入小于145的温度阈值！
            AddLanuageItem("输入大于30的温度阈值", "Enter a temperature threshold greater than 30");//请输入大于30的温度阈值！

            AddLanuageItem("输入正确温度校准", "Enter the correct temperature calibration");//请输入正确的温度校准！
            AddLanuageItem("输入小于100的温度校准", "Enter a temperature calibration of less than 100");//请输入小于100的温度校准！

            AddLanuageItem("输入正确电阻阈值", "Enter the correct resistance threshold");//请输入正确的电阻阈值！
            AddLanuageItem("输入小于9999的电阻阈值", "Enter a resistance threshold value less than 9999");//请输入小于9999的电阻阈值！
            // Identical to the line above; the second item is never returned by a lookup.
            AddLanuageItem("输入小于9999的电阻阈值", "Enter a resistance threshold value less than 9999");//请输入小于9999的电阻阈值！

            //其他

            AddLanuageItem("设置通讯地址", "Set Address");
            // Repeats an earlier key, so its English text can differ without any effect on
            // translations.
            AddLanuageItem("设置密码", "set password");
            AddLanuageItem("阈值块", "Threshold block");
            AddLanuageItem("日期及星期", "Date and week");
            AddLanuageItem("置起升级标志", "Put the upgrade logo");
            AddLanuageItem("确定清除电量记录？", "Are you sure to clear the battery record?");
            AddLanuageItem("确定清除所有事件记录？", "Are you sure to clear all event records?");
            AddLanuageItem("清除所有事件", "Clear all events");
            AddLanuageItem("清除", "Clear");
            AddLanuageItem("发送:", "send:");
            AddLanuageItem("接收:", "receive:");
            AddLanuageItem("过流阈值", "Overcurrent threshold");
            AddLanuageItem("时段表", "Timetable");
            AddLanuageItem("等待命令返回超时! 自动终止当前命令操作!", "Waiting for the command to return timeout!");
            AddLanuageItem("请选项正确的设备页面!", "Please select the correct device page!");


        }
        #endregion

        /// <summary>
        /// 添加语言资源
        /// </summary>
        /// <param name="ChineseName">中文名称</param>
        /// <param name="EnglishName">英文名称</param>
        /// <param name="nLanuageType">语言名称</param>
        /// <param name="otherName">语言名称</param>
        private int AddLanuageItem(string ChineseName, string EnglishName, int nLanuageType = -1 , string otherName = "")
        {
            // Any name over 80 characters rejects the whole item with -1.
            if (ChineseName.Length > _MAX_StatementLen_)
                return -1;
            if (EnglishName.Length > _MAX_StatementLen_)
                return -1;
            if (otherName.Length > _MAX_StatementLen_)
                return -1;
            // A struct local must have every field assigned before it is added, which the next
            // lines do.
            SLanuageItem item;          //临时一个结构体 
            // The key is the list position, so keys run 0, 1, 2 in the order items are added.
            item.nKeyIndex = m_ItemLanuageList.Count;
            // Each item gets its own array, so filling one column never touches another item.
            item.Name = new string[_MAX_LanuageKinds_];
            item.Name[0] = ChineseName;
            item.Name[1]=EnglishName;
            // Only indices 2 to 9 take otherName. The default of -1 adds nothing, so those columns
            // stay null.
            if ((nLanuageType > 1) && (nLanuageType < _MAX_LanuageKinds_))
                item.Name[nLanuageType] = otherName;
            // Rejected names return before this point, so they neither enter the list nor consume
            // a key; for example, the third successful add gets key 2.
            m_ItemLanuageList.Add(item);
            // Init ignores this return value, so a rejected item there passes unnoticed.
            return item.nKeyIndex;

        }


        /// <summary>
        /// 根据输入的前一个语言的名称，返回当前语言的字符串
        /// </summary>
        /// <param name="strName"></param>
        /// <param name="strOutStr"></param>
        public bool GetTranslateName(string strName, ref string strOutStr)
        {
            // Matches the previous-language column and returns the current-language column of the
            // first match. It returns false with "" when nothing matches, and null if that column
            // was never filled.
            strOutStr = "";
            // A linear scan over every item, so the cost grows with the roughly two hundred
            // entries Init adds.
            for (int i = 0; i < m_ItemLanuageList.Count; i++)
            {
                // String equality compares content, not references, so a new string with the same
                // text still matches.
                if (m_ItemLanuageList[i].Name[((int)_PreLanuage)] == strName)
                {
                    // A match where the current column was never filled yields null here, unlike
                    // the Chinese and English lookups, which fall back.
                    strOutStr = m_ItemLanuageList[i].Name[(int)_CurLanuage];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Falls back to the input text when the lookup gives nothing.
        /// </summary>
        public string GetTranslateNameByChinese(string strChineseName)
        {
            // The overload clears its output first, so this seed is overwritten and the result
            // comes only from that overload; with English current, "偶" comes back as "even".
            string str = strChineseName;
            // The bool result is dropped; only the output text matters to this wrapper.
            GetTranslateNameByChinese(strChineseName, ref str);
            return str;
        }
      
        public bool GetTranslateNameByChinese(string strChineseName, ref string strOutStr)
        {
            // Clearing first is what makes the failed range check below yield an empty string.
            strOutStr = "";
            // With Chinese selected, the text is returned unchanged without any lookup.
            if (_CurLanuage == LANUAGESUPPORT._Lanuage_Chinese)
            {
                strOutStr = strChineseName;

                return true;
            }
            // An out-of-range language gives false with "", so the wrapper above returns "".
            if (_CurLanuage < 0 || _CurLanuage >= LANUAGESUPPORT._Lanuage_Unknown)
                return false;

            // Always matches column 0, whatever PreviousLanuage holds.
            for (int i = 0; i < m_ItemLanuageList.Count; i++)
            {
                // For example, with English current, "无" matches the item Init added for it and
                // the result is "none".
                if (m_ItemLanuageList[i].Name[0] == strChineseName)
                {
                    // A language whose column Init never filled keeps the Chinese text.
                    strOutStr = m_ItemLanuageList[i].Name[(int)_CurLanuage] ?? strChineseName;
                    return true;
                }
            }
            // An unmatched string is returned as-is and still counts as success.
            strOutStr = strChineseName;
            return true;
        }

        /// <summary>
        /// 根据输入的语言的名称,英文名称，返回当前语言的字符串
        /// </summary>
        /// <param name="strEnglishName"></param>
        /// <param name="strOutStr"></param>
        public bool GetTranslateNameByEnglish(string strEnglishName, ref string strOutStr)
        {
            // Cleared first so the failed range check leaves an empty string, as in the Chinese
            // lookup.
            strOutStr = "";
            // This mirrors the Chinese lookup, but keys on the English column.
            if (_CurLanuage == LANUAGESUPPORT._Lanuage_English)
            {
                strOutStr = strEnglishName;

                return true;
            }
            // Accepts values from zero up to, but not including, _Lanuage_Unknown; anything else
            // fails before the scan.
            if (_CurLanuage < 0 || _CurLanuage >= LANUAGESUPPORT._Lanuage_Unknown)
                return false;

            for (int i = 0; i < m_ItemLanuageList.Count; i++)
            {
                // Keys on the column numbered by the English enum value, while Init always writes
                // English text into column 1.
                if (m_ItemLanuageList[i].Name[(int)LANUAGESUPPORT._Lanuage_English] == strEnglishName)
                {
                    // With Chinese current and Chinese in column 0, "Exit" yields "退出系统"; an
                    // unfilled column keeps the English input.
                    strOutStr = m_ItemLanuageList[i].Name[(int)_CurLanuage] ?? strEnglishName;
                    
                    return true;
                }
            }
            // An unmatched string is returned as-is and still counts as success.
            strOutStr = strEnglishName;
            // Returning true here means callers cannot tell a missing entry from a real
            // translation.
            return true;
        }
    }
}

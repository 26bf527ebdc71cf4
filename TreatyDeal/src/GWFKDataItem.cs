/*
 * Builds an in-memory catalog of data-item identifiers in five categories: class-1 task types,
 * class-2 task types, controls and states, event records, and class-1 data. The constructor calls
 * InitGWFKDataList. That method feeds each (category, identifier, name, Pn) tuple to
 * InitDataTypeDIName, which packs them into an sHDataType struct and appends it to the public list
 * for that category code. Callers normally reach one shared, lazily created instance through S()
 * and read the lists as public fields. Nothing here searches, sorts or removes entries, so lookups
 * by DI or by name are done by the caller. The lists stay mutable after construction, so a change
 * made through the shared instance is seen by every caller.
 */
using System.Collections.Generic;


namespace TreatyDeal
{
    /// <summary>
    /// 国网负控标准的数据项类型，把表关系整理成内存结构类型
    /// </summary>
    public class GWFKDataItem
    {
        /// <summary>
        /// Static, so once S() has built the catalog it lives for the rest of the application
        /// domain and is never rebuilt.
        /// </summary>
        private static GWFKDataItem _this;
        /// <summary>
        /// Lazy singleton without a lock: two threads calling at once can each build an instance
        /// and append duplicate catalogs.
        /// </summary>
        public static GWFKDataItem S()
        {
            // The first call pays for building all five lists; every later call only does this
            // null check.
            if (_this == null)
            {
                // The instance is stored only after the constructor, including InitGWFKDataList,
                // has finished. If construction throws, _this stays null and the next call tries
                // again.
                _this = new GWFKDataItem();
            }
            // Once set, the same reference comes back on every call, so all callers share one set
            // of lists; an Add or Clear by one caller changes what the others read.
            return _this;
        }
        #region 自动的
        /// <summary>类1任务数据类型</summary>
        public List<sHDataType> GBCLASSONETASKDATATYPE = new List<sHDataType>();
        /// <summary>类2任务数据类型</summary>
        public List<sHDataType> GBCLASSTWOTASKDATATYPE = new List<sHDataType>();
        /// <summary>控制参数与状态类型</summary>
        public List<sHDataType> GBCONTROLTYPE = new List<sHDataType>();
        /// <summary>事件记录类型</summary>
        public List<sHDataType> GBEVENTTYPE = new List<sHDataType>();
        /// <summary>类1数据</summary>
        public List<sHDataType> GBCLASSONEDATA = new List<sHDataType>();
        #endregion 自动的


        /// <summary>
        /// Struct, so entries read back from the lists are copies; changing a field on one does not
        /// change the stored item.
        /// </summary>
        public struct sHDataType
        {
            /// <summary>
            /// A ushort holds 0..65535, and every identifier passed in below fits.
            /// </summary>
            public ushort DI;		//数据标识值
            /// <summary>
            /// Stored exactly as passed in, with no check for null or empty text.
            /// </summary>
            public string Name;		//名称
            /// <summary>
            /// Filled from the last argument of InitDataTypeDIName; the catalog uses values 0 to 4.
            /// </summary>
            public byte Pn;
        }

        /// <summary>
        /// The constructor is public, so code that calls new directly gets its own independent
        /// lists, separate from the instance handed out by S().
        /// </summary>
        public GWFKDataItem()
        {
            // The lists are filled once here, so a later direct call to InitGWFKDataList appends a
            // second copy of every entry.
            InitGWFKDataList();
        }

        /// <summary>
        /// nItemType selects the list: 0 class-1 task types, 1 class-2 task types, 2 controls, 3
        /// events, 4 class-1 data. Any other value is silently dropped.
        /// </summary>
        private void InitDataTypeDIName(int nItemType, ushort id, string name, byte type = 0)
        {
            // Declared without an initializer. C# lets a struct local be used once all its fields
            // are assigned, which the next three lines do before the value reaches Add.
            sHDataType tmp;
            // Callers pass int hex literals such as 0x00000201; being constants within ushort
            // range, they convert implicitly, and a literal above 0xFFFF would not compile.
            tmp.DI = id;
            tmp.Name = name;
            // The default of 0 is never relied on below, since every call passes this argument
            // explicitly.
            tmp.Pn = type;

            // Items are appended in call order, so list position follows the order of the calls
            // below, not DI order.
            if (nItemType == 0)
                GBCLASSONETASKDATATYPE.Add(tmp);
            else if (nItemType == 1)
                GBCLASSTWOTASKDATATYPE.Add(tmp);
            else if (nItemType == 2)
                GBCONTROLTYPE.Add(tmp);
            else if (nItemType == 3)
                GBEVENTTYPE.Add(tmp);
            else if (nItemType == 4)
                GBCLASSONEDATA.Add(tmp);
        }
        /// <summary>
        /// 初始化类1，类2，控制与事件的表间关系,整理成内存专用类型。
        /// </summary>
        public void InitGWFKDataList()
        {

            //类1任务数据类型
            InitDataTypeDIName(0, 0x00000001, "终端版本信息", 0);
            // In each group of class-1 task types, the high byte of DI numbers the group and the
            // low byte is a single-bit flag; for example 0x0201 is group 2, bit 0.
            InitDataTypeDIName(0, 0x00000002, "终端日历时钟", 0);
            // Group 0 uses all eight single-bit flags, 0x01 through 0x80, for terminal-wide items.
            InitDataTypeDIName(0, 0x00000004, "终端参数状态", 0);
            InitDataTypeDIName(0, 0x00000008, "终端通信状态", 0);
            InitDataTypeDIName(0, 0x00000010, "终端控制设置状态", 0);
            InitDataTypeDIName(0, 0x00000020, "终端当前控制状态", 0);
            InitDataTypeDIName(0, 0x00000040, "终端事件计数器当前值", 0);
            InitDataTypeDIName(0, 0x00000080, "终端事件标志状态", 0);
            // Group 1 has a single entry, bit 0, and is still terminal-wide, so Pn stays 0.
            InitDataTypeDIName(0, 0x00000101, "终端状态量及变位标志", 0);
            // Total-group items carry Pn 2, meter items 1, DC analog items 3 and terminal-wide
            // items 0 in this list.
            InitDataTypeDIName(0, 0x00000201, "当前总加有功功率", 2);
            // Group 2 fills all eight bits, from 0x0201 to 0x0280, and each carries Pn 2.
            InitDataTypeDIName(0, 0x00000202, "当前总加无功功率", 2);
            InitDataTypeDIName(0, 0x00000204, "当日总加有功电能量（总、费率1~M）", 2);
            InitDataTypeDIName(0, 0x00000208, "当日总加无功电能量（总、费率1~M）", 2);
            InitDataTypeDIName(0, 0x00000210, "当月总加有功电能量（总、费率1~M）", 2);
            InitDataTypeDIName(0, 0x00000220, "当月总加无功电能量（总、费率1~M）", 2);
            InitDataTypeDIName(0, 0x00000240, "终端当前剩余电量（费）", 2);
            InitDataTypeDIName(0, 0x00000280, "当前功率下浮控控后总加有功功率冻结值", 2);

            // Group 4 is meter-level, so Pn changes from 2 to 1 here.
            InitDataTypeDIName(0, 0x00000401, "当前正向有/无功、一四象限无功电能示值", 1);
            // Group 4 uses all eight bits, matching the current and previous-month pairs of
            // forward and reverse readings.
            InitDataTypeDIName(0, 0x00000402, "当前反向有/无功、二三象限无功电能示值", 1);
            InitDataTypeDIName(0, 0x00000404, "当月正向有/无功最大需量及发生时间", 1);
            InitDataTypeDIName(0, 0x00000408, "当月反向有/无功最大需量及发生时间", 1);
            InitDataTypeDIName(0, 0x00000410, "上月正向有/无功、一四象限无功电能示值", 1);
            InitDataTypeDIName(0, 0x00000420, "上月反向有/无功、二三象限无功电能示值", 1);
            InitDataTypeDIName(0, 0x00000440, "上月正向有/无功最大需量及发生时间", 1);
            InitDataTypeDIName(0, 0x00000480, "上月反向有/无功最大需量及发生时间", 1);
            // Identifier 0x1001 is listed among the group 4 and group 5 meter items, out of
            // numeric order, and so sits at that position in the list.
            InitDataTypeDIName(0, 0x00001001, "当前正向有功电能示值（总、费率1～M）", 1);
            // Because list order follows call order, code that walks the list by index reaches
            // 0x0401 to 0x0480, then 0x1001, and only then group 3. Group 3 uses bits 0x01, 0x02
            // and 0x04 only.
            InitDataTypeDIName(0, 0x00000301, "当前三相及总有/无功功率、功率因数 三相电压、电流、零序电流", 1);
            InitDataTypeDIName(0, 0x00000302, "A、B、C 三相断相统计数据及最近一次断相记录", 1);
            InitDataTypeDIName(0, 0x00000304, "电能表日历时钟及电能表状态信息", 1);
            // Group 5 uses all eight bits: daily forward and reverse energy, then the same four
            // for the month.
            InitDataTypeDIName(0, 0x00000501, "当日正向有功电能量（总、费率1~M）", 1);
            InitDataTypeDIName(0, 0x00000502, "当日正向无功电能量（总、费率1~M）", 1);
            InitDataTypeDIName(0, 0x00000504, "当日反向有功电能量（总、费率1~M）", 1);
            InitDataTypeDIName(0, 0x00000508, "当日反向无功电能量（总、费率1~M）", 1);
            InitDataTypeDIName(0, 0x00000510, "当月正向有功电能量（总、费率1~M）", 1);
            InitDataTypeDIName(0, 0x00000520, "当月正向无功电能量（总、费率1~M）", 1);
            InitDataTypeDIName(0, 0x00000540, "当月反向有功电能量（总、费率1~M）", 1);
            InitDataTypeDIName(0, 0x00000580, "当月反向无功电能量（总、费率1~M）", 1);

            // Groups 6, 7 and 8 use one, two and three low bits respectively.
            InitDataTypeDIName(0, 0x00000601, "当前电压、电流相位角", 1);
            InitDataTypeDIName(0, 0x00000701, "当前三相电压、电流2~N 次谐波有效值", 1);
            InitDataTypeDIName(0, 0x00000702, "当前三相电压、电流2~N 次谐波含有率", 1);
            // The capacitor items in group 8 carry Pn 1, the same as meter items, not 0.
            InitDataTypeDIName(0, 0x00000801, "当前电容器投切状态", 1);
            InitDataTypeDIName(0, 0x00000802, "当前电容器累计补偿投入时间和次数", 1);
            InitDataTypeDIName(0, 0x00000804, "当日、当月电容器累计补偿的无功电能量", 1);

            // Group 9 contains only one item, for DC analog data, with Pn 3.
            InitDataTypeDIName(0, 0x00000901, "直流模拟量实时数据", 3);

            // Groups 0x0a to 0x0f are hourly frozen values; total-group items carry Pn 2 and meter
            // items carry Pn 1.
            InitDataTypeDIName(0, 0x00000a01, "小时冻结总加有功功率", 2);
            InitDataTypeDIName(0, 0x00000a02, "小时冻结总加无功功率", 2);
            InitDataTypeDIName(0, 0x00000a04, "小时冻结总加有功总电能量", 2);
            InitDataTypeDIName(0, 0x00000a08, "小时冻结总加无功总电能量", 2);

            // Group 0x0b fills all eight bits: total, A, B and C active power in the low nibble,
            // then the same four for reactive power in the high nibble.
            InitDataTypeDIName(0, 0x00000b01, "小时冻结有功功率", 1);
            InitDataTypeDIName(0, 0x00000b02, "小时冻结A 相有功功率", 1);
            InitDataTypeDIName(0, 0x00000b04, "小时冻结B 相有功功率", 1);
            InitDataTypeDIName(0, 0x00000b08, "小时冻结C 相有功功率", 1);
            InitDataTypeDIName(0, 0x00000b10, "小时冻结无功功率", 1);
            InitDataTypeDIName(0, 0x00000b20, "小时冻结A 相无功功率", 1);
            InitDataTypeDIName(0, 0x00000b40, "小时冻结B 相无功功率", 1);
            InitDataTypeDIName(0, 0x00000b80, "小时冻结C 相无功功率", 1);
            // Group 0x0c uses bits 0x01 to 0x40 for seven items, three voltages, three currents
            // and zero-sequence current; bit 0x80 is not used.
            InitDataTypeDIName(0, 0x00000c01, "小时冻结A 相电压", 1);
            InitDataTypeDIName(0, 0x00000c02, "小时冻结B 相电压", 1);
            InitDataTypeDIName(0, 0x00000c04, "小时冻结C 相电压", 1);
            InitDataTypeDIName(0, 0x00000c08, "小时冻结A 相电流", 1);
            InitDataTypeDIName(0, 0x00000c10, "小时冻结B 相电流", 1);
            InitDataTypeDIName(0, 0x00000c20, "小时冻结C 相电流", 1);
            InitDataTypeDIName(0, 0x00000c40, "小时冻结零序电流", 1);
            // Group 0x0d uses all eight bits: four energy quantities in the low nibble and the
            // matching four readings in the high nibble.
            InitDataTypeDIName(0, 0x00000d01, "小时冻结正向有功总电能量", 1);
            InitDataTypeDIName(0, 0x00000d02, "小时冻结正向无功总电能量", 1);
            InitDataTypeDIName(0, 0x00000d04, "小时冻结反向有功总电能量", 1);
            InitDataTypeDIName(0, 0x00000d08, "小时冻结反向无功总电能量", 1);
            InitDataTypeDIName(0, 0x00000d10, "小时冻结正向有功总电能示值", 1);
            InitDataTypeDIName(0, 0x00000d20, "小时冻结正向无功总电能示值", 1);
            InitDataTypeDIName(0, 0x00000d40, "小时冻结反向有功总电能示值", 1);
            InitDataTypeDIName(0, 0x00000d80, "小时冻结反向无功总电能示值", 1);
            // Group 0x0e uses only the four low bits, for total and per-phase power factor.
            InitDataTypeDIName(0, 0x00000e01, "小时冻结总功率因数", 1);
            InitDataTypeDIName(0, 0x00000e02, "小时冻结A 相功率因数", 1);
            InitDataTypeDIName(0, 0x00000e04, "小时冻结B 相功率因数", 1);
            InitDataTypeDIName(0, 0x00000e08, "小时冻结C 相功率因数", 1);

            // This single DC analog entry, bit 0 of group 0x0f with Pn 3, is the last class-1 task
            // type.
            InitDataTypeDIName(0, 0x00000f01, "小时冻结直流模拟量", 3);
            //类1任务数据类型结束



            //类2任务数据类型
            InitDataTypeDIName(1, 0x00000001, "日冻结正向有/无功、一四象限无功电能示值", 1);
            // Class-2 identifiers reuse the same numbers as class 1, so a DI is only meaningful
            // together with the list it came from.
            InitDataTypeDIName(1, 0x00000002, "日冻结反向有/无功、二三象限无功电能示值", 1);
            InitDataTypeDIName(1, 0x00000004, "日冻结正向有/无功最大需量及发生时间", 1);
            InitDataTypeDIName(1, 0x00000008, "日冻结反向有/无功最大需量及发生时间", 1);
            InitDataTypeDIName(1, 0x00000010, "日冻结正向有功电能量（总、费率1~M）", 1);
            InitDataTypeDIName(1, 0x00000020, "日冻结正向无功电能量（总、费率1~M）", 1);
            InitDataTypeDIName(1, 0x00000040, "日冻结反向有功电能量（总、费率1~M）", 1);
            InitDataTypeDIName(1, 0x00000080, "日冻结反向无功电能量（总、费率1~M）", 1);
            // Group 1 uses only the four low bits, one fewer set than group 0, which has eight.
            InitDataTypeDIName(1, 0x00000101, "抄表日冻结正向有/无功、一四象限无功电能示值", 1);
            InitDataTypeDIName(1, 0x00000102, "抄表日冻结反向有/无功、二三象限无功电能示值", 1);
            InitDataTypeDIName(1, 0x00000104, "抄表日冻结正向有/无功最大需量及发生时间", 1);
            InitDataTypeDIName(1, 0x00000108, "抄表日冻结反向有/无功最大需量及发生时间", 1);
            // Group 2 uses all eight bits, laid out like group 0: readings and demand in the low
            // nibble, energy in the high nibble.
            InitDataTypeDIName(1, 0x00000201, "月冻结正向有/无功、一四象限无功电能示值", 1);
            InitDataTypeDIName(1, 0x00000202, "月冻结反向有/无功、二三象限无功电能示值", 1);
            InitDataTypeDIName(1, 0x00000204, "月冻结正向有/无功最大需量及发生时间", 1);
            InitDataTypeDIName(1, 0x00000208, "月冻结反向有/无功最大需量及发生时间", 1);
            InitDataTypeDIName(1, 0x00000210, "月冻结正向有功电能量（总、费率1~M）", 1);
            InitDataTypeDIName(1, 0x00000220, "月冻结正向无功电能量（总、费率1~M）", 1);
            InitDataTypeDIName(1, 0x00000240, "月冻结反向有功电能量（总、费率1~M）", 1);
            InitDataTypeDIName(1, 0x00000280, "月冻结反向无功电能量（总、费率1~M）", 1);
            // Group 3 uses seven bits, 0x01 to 0x40, for daily statistics.
            InitDataTypeDIName(1, 0x00000301, "日总及分相最大有功功率及发生时间、有功功率为零时间", 1);
            InitDataTypeDIName(1, 0x00000302, "日总及分相最大需量及发生时间", 1);
            InitDataTypeDIName(1, 0x00000304, "日电压统计数据", 1);
            InitDataTypeDIName(1, 0x00000308, "日不平衡度越限累计时间", 1);
            InitDataTypeDIName(1, 0x00000310, "日电流越限统计", 1);
            InitDataTypeDIName(1, 0x00000320, "日视在功率越限累计时间", 1);
            InitDataTypeDIName(1, 0x00000340, "日电能表断相数据", 1);

            // Group 4 repeats the first six daily statistics of group 3 for the month, using bits
            // 0x01 to 0x20. It has no counterpart to 0x0340.
            InitDataTypeDIName(1, 0x00000401, "月总及分相最大有功功率及发生时间、有功功率为零时间", 1);
            InitDataTypeDIName(1, 0x00000402, "月总及分相有功最大需量及发生时间", 1);
            InitDataTypeDIName(1, 0x00000404, "月电压统计数据", 1);
            InitDataTypeDIName(1, 0x00000408, "月不平衡度越限累计时间", 1);
            InitDataTypeDIName(1, 0x00000410, "月电流越限统计", 1);
            InitDataTypeDIName(1, 0x00000420, "月视在功率越限累计时间", 1);

            // Group 5 combines two capacitor items, bits 0x01 and 0x02, with two power-factor
            // interval items, bits 0x04 and 0x08, all with Pn 1.
            InitDataTypeDIName(1, 0x00000501, "电容器投入累计时间和次数", 1);
            InitDataTypeDIName(1, 0x00000502, "日、月电容器累计补偿的无功电能量", 1);

            InitDataTypeDIName(1, 0x00000504, "日功率因数区段累计时间", 1);
            InitDataTypeDIName(1, 0x00000508, "月功率因数区段累计时间", 1);

            // Terminal statistics here carry Pn 0, unlike the meter items before them.
            InitDataTypeDIName(1, 0x00000601, "终端日供电时间、日复位累计次数", 0);
            InitDataTypeDIName(1, 0x00000602, "终端日控制统计数据", 0);
            InitDataTypeDIName(1, 0x00000604, "终端月供电时间、月复位累计次数", 0);
            InitDataTypeDIName(1, 0x00000608, "终端月控制统计数据", 0);


            // From here to group 0x09 every item belongs to a total group and carries Pn 2. Group
            // 7 uses bits 0x01 to 0x20.
            InitDataTypeDIName(1, 0x00000701, "总加组日最大、最小有功功率及其发生时间 有功功率为零日累计时间", 2);
            InitDataTypeDIName(1, 0x00000702, "总加组日累计有功电能量（总、费率1~M）", 2);
            InitDataTypeDIName(1, 0x00000704, "总加组日累计无功电能量（总、费率1~M）", 2);
            InitDataTypeDIName(1, 0x00000708, "总加组月最大、最小有功功率及其发生时间 有功功率为零月累计时间", 2);
            InitDataTypeDIName(1, 0x00000710, "总加组月累计有功电能量（总、费率1~M）", 2);
            InitDataTypeDIName(1, 0x00000720, "总加组月累计无功电能量（总、费率1~M）", 2);

            // Group 8 has only two entries, bits 0x01 and 0x02.
            InitDataTypeDIName(1, 0x00000801, "总加组超功率定值的月累计时间、月累计电能量", 2);
            InitDataTypeDIName(1, 0x00000802, "总加组超月电能量定值的月累计时间、累计电能量", 2);

            // Group 9 holds the four total-group curves, bits 0x01 to 0x08.
            InitDataTypeDIName(1, 0x00000901, "总加组有功功率曲线", 2);
            InitDataTypeDIName(1, 0x00000902, "总加组无功功率曲线", 2);
            InitDataTypeDIName(1, 0x00000904, "总加组有功电能量曲线", 2);
            InitDataTypeDIName(1, 0x00000908, "总加组无功电能量曲线", 2);

            // The meter curve items in groups 0x0a to 0x0d mirror the hourly-freeze bit layout of
            // class 1, groups 0x0b to 0x0e, shifted down one group.
            InitDataTypeDIName(1, 0x00000a01, "有功功率曲线", 1);
            InitDataTypeDIName(1, 0x00000a02, "A 相有功功率曲线", 1);
            InitDataTypeDIName(1, 0x00000a04, "B 相有功功率曲线", 1);
            InitDataTypeDIName(1, 0x00000a08, "C 相有功功率曲线", 1);
            InitDataTypeDIName(1, 0x00000a10, "无功功率曲线", 1);
            InitDataTypeDIName(1, 0x00000a20, "A 相无功功率曲线", 1);
            InitDataTypeDIName(1, 0x00000a40, "B 相无功功率曲线", 1);
            InitDataTypeDIName(1, 0x00000a80, "C 相无功功率曲线", 1);
            // Group 0x0b uses the same seven bits, 0x01 to 0x40, as class-1 group 0x0c, and 0x80
            // is left unused as there.
            InitDataTypeDIName(1, 0x00000b01, "A 相电压曲线", 1);
            InitDataTypeDIName(1, 0x00000b02, "B 相电压曲线", 1);
            InitDataTypeDIName(1, 0x00000b04, "C 相电压曲线", 1);
            InitDataTypeDIName(1, 0x00000b08, "A 相电流曲线", 1);
            InitDataTypeDIName(1, 0x00000b10, "B 相电流曲线", 1);
            InitDataTypeDIName(1, 0x00000b20, "C 相电流曲线", 1);
            InitDataTypeDIName(1, 0x00000b40, "零序电流曲线", 1);
            InitDataTypeDIName(1, 0x00000c01, "正向有功总电能量", 1);
            InitDataTypeDIName(1, 0x00000c02, "正向无功总电能量", 1);
            InitDataTypeDIName(1, 0x00000c04, "反向有功总电能量", 1);
            InitDataTypeDIName(1, 0x00000c08, "反向无功总电能量", 1);
            InitDataTypeDIName(1, 0x00000c10, "正向有功总电能示值", 1);
            InitDataTypeDIName(1, 0x00000c20, "正向无功总电能示值", 1);
            InitDataTypeDIName(1, 0x00000c40, "反向有功总电能示值", 1);
            InitDataTypeDIName(1, 0x00000c80, "反向无功总电能示值", 1);
            InitDataTypeDIName(1, 0x00000d01, "总功率因数", 1);
            InitDataTypeDIName(1, 0x00000d02, "A 相功率因数", 1);
            InitDataTypeDIName(1, 0x00000d04, "B 相功率因数", 1);
            InitDataTypeDIName(1, 0x00000d08, "C 相功率因数", 1);

            // Group 0x0e has six harmonic maximum entries, three for current and three for
            // voltage. Group 0x0f has one harmonic limit entry per phase.
            InitDataTypeDIName(1, 0x00000e01, "A 相2~19 次谐波电流日最大值及发生时间", 1);
            InitDataTypeDIName(1, 0x00000e02, "B 相2~19 次谐波电流日最大值及发生时间", 1);
            InitDataTypeDIName(1, 0x00000e04, "C 相2~19 次谐波电流日最大值及发生时间", 1);
            InitDataTypeDIName(1, 0x00000e08, "A 相2~19 次谐波电压含有率及总畸变率日最大值及发生时间", 1);
            InitDataTypeDIName(1, 0x00000e10, "B 相2~19 次谐波电压含有率及总畸变率日最大值及发生时间", 1);
            InitDataTypeDIName(1, 0x00000e20, "C 相2~19 次谐波电压含有率及总畸变率日最大值及发生时间", 1);
            InitDataTypeDIName(1, 0x00000f01, "A 相谐波越限日统计数据", 1);
            InitDataTypeDIName(1, 0x00000f02, "B 相谐波越限日统计数据", 1);
            InitDataTypeDIName(1, 0x00000f04, "C 相谐波越限日统计数据", 1);

            // Group 0x10 holds the daily and monthly DC analog limit statistics, with Pn 3.
            InitDataTypeDIName(1, 0x00001001, "直流模拟量越限日累计时间、最大/最小值及发生时间", 3);
            InitDataTypeDIName(1, 0x00001002, "直流模拟量越限月累计时间、最大/最小值及发生时间", 3);

            // Group 0x11 holds a single entry and is the last class-2 item. It keeps Pn 3, like
            // the group 0x10 DC analog entries.
            InitDataTypeDIName(1, 0x00001101, "直流模拟量数据曲线", 3);
            //类2任务数据类型结束



            InitDataTypeDIName(2, 0x00000001, "遥控跳闸", 4);
            // Control items 1 and 2 carry Pn 4, a value used nowhere else in the catalog.
            InitDataTypeDIName(2, 0x00000002, "允许合闸", 4);
            // Enable commands in group 1 and release commands in group 2 share low bits per
            // control kind; for example, 0x0101 enables and 0x0201 releases the same time-period
            // power control.
            InitDataTypeDIName(2, 0x00000101, "时段功控投入", 2);
            InitDataTypeDIName(2, 0x00000102, "厂休功控投入", 2);
            InitDataTypeDIName(2, 0x00000104, "营业报停功控投入", 2);
            InitDataTypeDIName(2, 0x00000108, "当前功率下浮控投入", 2);
            // In group 1, bits 0x10 and 0x20 are not assigned; the monthly control uses 0x40 and
            // purchase control uses 0x80.
            InitDataTypeDIName(2, 0x00000140, "月电控投入", 2);
            InitDataTypeDIName(2, 0x00000180, "购电控投入", 2);
            //控制
            InitDataTypeDIName(2, 0x00000201, "时段功控解除", 2);
            // Each release here uses the same low bit as the group 1 enable it undoes, so 0x0202
            // releases what 0x0102 enables, and bits 0x10 and 0x20 stay unassigned here too.
            InitDataTypeDIName(2, 0x00000202, "厂休功控解除", 2);
            InitDataTypeDIName(2, 0x00000204, "营业报停功控解除", 2);
            InitDataTypeDIName(2, 0x00000208, "当前功率下浮控解除", 2);
            InitDataTypeDIName(2, 0x00000240, "月电控解除", 2);
            InitDataTypeDIName(2, 0x00000280, "购电控解除", 2);
            //参数与状态
            InitDataTypeDIName(2, 0x00000301, "终端保电投入", 0);
            InitDataTypeDIName(2, 0x00000302, "催费告警投入", 0);
            InitDataTypeDIName(2, 0x00000304, "允许终端与主站通话", 0);
            InitDataTypeDIName(2, 0x00000308, "终端剔除投入", 0);
            InitDataTypeDIName(2, 0x00000310, "允许终端主动上报", 0);
            InitDataTypeDIName(2, 0x00000340, "对时命令", 0);
            InitDataTypeDIName(2, 0x00000380, "中文信息", 0);
            // Group 4 has five releases, one for each of the group 3 items at bits 0x01 to 0x10.
            InitDataTypeDIName(2, 0x00000401, "终端保电解除", 0);
            InitDataTypeDIName(2, 0x00000402, "催费告警解除", 0);
            InitDataTypeDIName(2, 0x00000404, "禁止终端与主站通话", 0);
            InitDataTypeDIName(2, 0x00000408, "终端剔除解除[终端]", 0);
            InitDataTypeDIName(2, 0x00000410, "禁止终端主动上报", 0);
            //电容器控制
            InitDataTypeDIName(2, 0x00000501, "电容器控制投入", 1);
            InitDataTypeDIName(2, 0x00000502, "电容器控制切除", 1);



            //事件记录
            InitDataTypeDIName(3, 0x00000000, "数据初始化和版本变更", 0);
            // Event identifiers are plain sequential codes rather than bit flags, starting at 0;
            // code 0x16 is absent from the list.
            InitDataTypeDIName(3, 0x00000001, "参数丢失", 0);
            InitDataTypeDIName(3, 0x00000002, "参数变更", 0);
            // Each event entry carries Pn 0, including trip events that share names with control
            // items of Pn 4.
            InitDataTypeDIName(3, 0x00000003, "状态量变位", 0);
            InitDataTypeDIName(3, 0x00000004, "遥控跳闸", 0);
            InitDataTypeDIName(3, 0x00000005, "功控跳闸", 0);
            InitDataTypeDIName(3, 0x00000006, "电控跳闸", 0);
            InitDataTypeDIName(3, 0x00000007, "电能表参数变更", 0);
            InitDataTypeDIName(3, 0x00000008, "电流回路异常", 0);
            InitDataTypeDIName(3, 0x00000009, "电压回路异常", 0);
            InitDataTypeDIName(3, 0x0000000a, "相序异常", 0);
            InitDataTypeDIName(3, 0x0000000b, "电能表时间超差", 0);
            InitDataTypeDIName(3, 0x0000000c, "电表故障信息", 0);
            InitDataTypeDIName(3, 0x0000000d, "终端停/上电事件", 0);
            InitDataTypeDIName(3, 0x0000000e, "谐波越限告警", 0);
            InitDataTypeDIName(3, 0x0000000f, "直流模拟量越限", 0);
            InitDataTypeDIName(3, 0x00000010, "电压/电流不平衡度越限", 0);
            InitDataTypeDIName(3, 0x00000011, "电容器投切自锁", 0);
            InitDataTypeDIName(3, 0x00000012, "购电参数设置", 0);
            InitDataTypeDIName(3, 0x00000013, "密码错误", 0);
            InitDataTypeDIName(3, 0x00000014, "终端故障", 0);
            InitDataTypeDIName(3, 0x00000015, "有功总电能量差动越限", 0);
            InitDataTypeDIName(3, 0x00000017, "电压越限", 0);
            InitDataTypeDIName(3, 0x00000018, "电流越限", 0);
            InitDataTypeDIName(3, 0x00000019, "视在功率越限", 0);
            InitDataTypeDIName(3, 0x0000001a, "电能表示度下降", 0);
            InitDataTypeDIName(3, 0x0000001b, "电能量超差", 0);
            InitDataTypeDIName(3, 0x0000001c, "电能表飞走", 0);
            // This is the last event code. With codes 0x00 to 0x1d less the one gap, the event
            // list holds 29 entries.
            InitDataTypeDIName(3, 0x0000001d, "电能表停走", 0);


            //类1数据
            InitDataTypeDIName(4, 0x59, "小时冻结有功功率", 1);
            // The 27 class-1 data entries carry, in the same order, the names of the 27
            // hourly-freeze items in class-1 task groups 0x0b to 0x0e. Here, however, the
            // identifiers are consecutive numbers, not group-and-bit flags.
            InitDataTypeDIName(4, 0x5a, "小时冻结A 相有功功率", 1);
            InitDataTypeDIName(4, 0x5b, "小时冻结B 相有功功率", 1);
            InitDataTypeDIName(4, 0x5c, "小时冻结C 相有功功率", 1);
            InitDataTypeDIName(4, 0x5d, "小时冻结无功功率", 1);
            InitDataTypeDIName(4, 0x5e, "小时冻结A 相无功功率", 1);
            InitDataTypeDIName(4, 0x5f, "小时冻结B 相无功功率", 1);
            InitDataTypeDIName(4, 0x60, "小时冻结C 相无功功率", 1);
            InitDataTypeDIName(4, 0x61, "小时冻结A 相电压", 1);
            InitDataTypeDIName(4, 0x62, "小时冻结B 相电压", 1);
            InitDataTypeDIName(4, 0x63, "小时冻结C 相电压", 1);
            InitDataTypeDIName(4, 0x64, "小时冻结A 相电流", 1);
            InitDataTypeDIName(4, 0x65, "小时冻结B 相电流", 1);
            InitDataTypeDIName(4, 0x66, "小时冻结C 相电流", 1);
            InitDataTypeDIName(4, 0x67, "小时冻结零序电流", 1);
            // The sequence skips 0x68: it goes from 0x67, zero-sequence current, straight to 0x69.
            // The two runs hold 15 and 12 entries.
            InitDataTypeDIName(4, 0x69, "小时冻结正向有功总电能量", 1);
            InitDataTypeDIName(4, 0x6a, "小时冻结正向无功总电能量", 1);
            InitDataTypeDIName(4, 0x6b, "小时冻结反向有功总电能量", 1);
            InitDataTypeDIName(4, 0x6c, "小时冻结反向无功总电能量", 1);
            InitDataTypeDIName(4, 0x6d, "小时冻结正向有功总电能示值", 1);
            InitDataTypeDIName(4, 0x6e, "小时冻结正向无功总电能示值", 1);
            InitDataTypeDIName(4, 0x6f, "小时冻结反向有功总电能示值", 1);
            InitDataTypeDIName(4, 0x70, "小时冻结反向无功总电能示值", 1);
            InitDataTypeDIName(4, 0x71, "小时冻结总功率因数", 1);
            InitDataTypeDIName(4, 0x72, "小时冻结A 相功率因数", 1);
            InitDataTypeDIName(4, 0x73, "小时冻结B 相功率因数", 1);
            // This power-factor entry, 0x74, ends the catalog. It mirrors the last meter entry of
            // class-1 task group 0x0e, 0x0e08.
            InitDataTypeDIName(4, 0x74, "小时冻结C 相功率因数", 1);
        }
    }
}

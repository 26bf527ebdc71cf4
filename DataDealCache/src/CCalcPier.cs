/*
 * Keeps per-pier summary statistics in memory: maximum, minimum, average and range, with the times
 * the extremes happened. They are grouped first by pier, then by data type and file time.
 * CCalcPier holds one CPierItemData per pier ID and routes each added item to it, creating the
 * pier entry on first use. Lookups find the pier by a linear scan and hand the request to it.
 * CPierItemData stores items in a map keyed by data type plus file time, and remembers the key of
 * the newest item for each of its 13 tracked data types, so the latest one is read without
 * searching the map.
 */
using System;
using System.Collections.Generic;
using Common;

namespace DataDealCache
{
    /// <summary>
    /// 桥梁每项数据的统计计算类
    /// </summary>
    public class CCalcPier
    {
        /// <summary>
        /// One entry per pier ID; every method scans it front to back and stops at the first match,
        /// so AddPierCalcData is what keeps IDs unique here.
        /// </summary>
        private List<CPierItemData> m_PierDataList = new List<CPierItemData>();
        /// <summary>
        /// 构造函数
        /// </summary>
        public CCalcPier()
        {
        }
       
        public void InitPara(int nDataType, DateTime baseTime)
        {
        }
        /// <summary>
        /// 初始化每个统计项
        /// </summary>
        public void InitData(int nDataType, DateTime baseTime)
        {
        }

        /// <summary>
        /// 增加桥梁计算项的指定数据项，如果对应的计算项还没有，则增加一个
        /// </summary>
        /// <param name="nObjID">桥梁ID</param>
        /// <param name="DataType">指定数据类型</param>
        public void AddPierCalcData(int nObjID, EDATATYPE DataType, Int64 lFileTime,
            int nMaxValue, Int64 lMaxTime, int nMinValue, Int64 lMinTime, int nAvgValue, int nDiffValue)
        {
            // Only the field group matching the data type is filled; for any other type, such as a
            // _MAX or _AVG type, the item is stored with its default values.
            PIERCALCITEM item = new PIERCALCITEM();

            if (EDATATYPE.CALC_DATA_PIER_WIND == DataType)
            {
                item.MaxHappenTime_wind = lMaxTime;
                item.MaxValue_wind = nMaxValue;
                item.MinHappenTime_wind = lMinTime;
                item.MinValue_wind = nMinValue;
                item.AvgValue_wind = nAvgValue;
                item.DiffValue_wind = nDiffValue;
            }
            else if (EDATATYPE.CALC_DATA_PIER_FLOW == DataType)
            {
                item.MaxHappenTime_flow = lMaxTime;
                item.MaxValue_flow = nMaxValue;
                item.MinHappenTime_flow = lMinTime;
                item.MinValue_flow = nMinValue;
                item.AvgValue_flow = nAvgValue;
                item.DiffValue_flow = nDiffValue;
            }
            else if (EDATATYPE.CALC_DATA_PIER_LEVEL == DataType)
            {
                item.MaxHappenTime_level = lMaxTime;
                item.MaxValue_level = nMaxValue;
                item.MinHappenTime_level = lMinTime;
                item.MinValue_level = nMinValue;
                item.AvgValue_level = nAvgValue;
                item.DiffValue_level = nDiffValue;
            }

            // Example: the first wind row for pier 5 finds no entry, so a CPierItemData(5) is
            // created below; a later flow row for pier 5 reuses it.
            bool bFindPier = false;
            for (int i = 0; i < m_PierDataList.Count; i++)
            {
                if (m_PierDataList[i].PierID == nObjID)
                {
                    m_PierDataList[i].AddDataItem(DataType, lFileTime, item);
                    bFindPier = true;
                    break;
                }
            }
            //没有找到对应的桥梁，则创建一个新的桥梁统计对象
            if (!bFindPier)
            {
                CPierItemData newpier = new CPierItemData(nObjID);
                newpier.AddDataItem(DataType, lFileTime, item);
                m_PierDataList.Add(newpier);
            }
        }

        /// <summary>
        /// Returns null only when the pier is unknown; for a known pier with no entry at that type
        /// and time, GetMaxminItem supplies an empty item, which is returned as an object.
        /// </summary>
        public object GetPierMaxMinItemData(int objID, EDATATYPE DataType, Int64 lFileTime)
        {
            object itemdata = null;
            for (int i = 0; i < m_PierDataList.Count; i++)
            {
                if (m_PierDataList[i].PierID == objID)
                {
                    itemdata = m_PierDataList[i].GetMaxminItem(DataType, lFileTime);
                    break;
                }
            }

            return itemdata;
        }

        public void OnTimer(Object threadContext)
        {
        }

        /// <summary>
        /// Returns true as soon as the pier exists, even if it holds nothing of that type;
        /// lastdataItem is then a default item rather than left unchanged.
        /// </summary>
        public bool GetPierLastData(int nPierID, EDATATYPE dataType, ref PIERCALCITEM lastdataItem)
        {
            bool bGetItem = false;
            for (int i = 0; i < m_PierDataList.Count; i++)
            {
                if (m_PierDataList[i].PierID == nPierID)
                {
                    bGetItem = true;
                    lastdataItem = m_PierDataList[i].GetLastItemData(dataType);
                    break;
                }
            }
            return bGetItem;
        }


        public void NotifyGUILastData(int nPierID, PIERCALCITEM lastDataItem)
        {
        }


    }

    public class CPierItemData
    {
        private ObjectInfo _ObjInfo = new ObjectInfo();//桥梁信息
        /// <summary>
        /// Key is data type plus file time; an item already present for that key is kept and later
        /// ones for it are dropped.
        /// </summary>
        private Dictionary<ObjDataInfo, PIERCALCITEM> m_DataMap = new Dictionary<ObjDataInfo, PIERCALCITEM>();//<文件时间， 统计数据块>
        /// <summary>
        /// Array length is _MaxNum, one slot per tracked data type.
        /// </summary>
        private ObjDataInfo[] _MaxTimeDataInfo = new ObjDataInfo[_MaxNum];//缓冲时间最大值，加快速度，减少查询
        private const int _MaxNum = 13;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="nPierID"></param>
        public CPierItemData(int nPierID)
        {

            // Gives each of the 13 slots one data type (slot 6 plain wind, 11 plain flow, 12 plain
            // level); only types listed here get their newest time tracked by AddDataItem and
            // GetLastItemData.
            _ObjInfo.nObjID = nPierID;
            _ObjInfo.nObjType = ObjDevDefine._Pier;
            _MaxTimeDataInfo[0].DataType      = EDATATYPE.CALC_DATA_PIER_WIND_MAX;
            _MaxTimeDataInfo[1].DataType      = EDATATYPE.CALC_DATA_PIER_WIND_MIN;
            _MaxTimeDataInfo[2].DataType      = EDATATYPE.CALC_DATA_PIER_FLOW_MAX;
            _MaxTimeDataInfo[3].DataType      = EDATATYPE.CALC_DATA_PIER_FLOW_MIN;
            _MaxTimeDataInfo[4].DataType      = EDATATYPE.CALC_DATA_PIER_LEVEL_MAX;
            _MaxTimeDataInfo[5].DataType      = EDATATYPE.CALC_DATA_PIER_LEVEL_MIN;
            _MaxTimeDataInfo[7].DataType      = EDATATYPE.CALC_DATA_PIER_WIND_AVG;
            _MaxTimeDataInfo[8].DataType      = EDATATYPE.CALC_DATA_PIER_WIND_DIFF;
            _MaxTimeDataInfo[9].DataType      = EDATATYPE.CALC_DATA_PIER_FLOW_AVG;
            _MaxTimeDataInfo[10].DataType     = EDATATYPE.CALC_DATA_PIER_FLOW_DIFF;
            _MaxTimeDataInfo[6].DataType      = EDATATYPE.CALC_DATA_PIER_WIND;
            _MaxTimeDataInfo[11].DataType     = EDATATYPE.CALC_DATA_PIER_FLOW;
            _MaxTimeDataInfo[12].DataType     = EDATATYPE.CALC_DATA_PIER_LEVEL;
        }

        /// <summary>
        /// 获取/设置桥梁ID
        /// </summary>
        public int PierID
        {
            get { return _ObjInfo.nObjID; }
            set { _ObjInfo.nObjID = value; }
        }

        /// <summary>
        /// 获取最近的指定数据类型的统计数据
        /// </summary>
        /// <param name="DataType"></param>
        public PIERCALCITEM GetLastItemData(EDATATYPE DataType)
        {
            // Scans every slot without stopping; since each type occupies one slot, at most one
            // lookup happens, and an untracked type returns a default item.
            PIERCALCITEM item = new PIERCALCITEM();
            for (int i = 0; i < _MaxNum; i++)
            {
                if (_MaxTimeDataInfo[i].DataType == DataType)
                {
                    item = GetMaxminItem(DataType, _MaxTimeDataInfo[i].lFileTime);
                }
            }
            return item;
        }

        /// <summary>
        /// 获取2侧的指定时间的统计数据块
        /// </summary>
        /// <param name="DataType">数据类型</param>
        /// <param name="lFileTime">时间，该统计数据的时间</param>
        /// <returns>统计数据块</returns>
        public PIERCALCITEM GetMaxminItem(EDATATYPE DataType, Int64 lFileTime)
        {
            // A missing key yields a freshly constructed item rather than null, so callers cannot
            // tell absence from an all-default entry.
            PIERCALCITEM itemdata = new PIERCALCITEM();
            ObjDataInfo objdataInfo = new ObjDataInfo();
            objdataInfo.lFileTime = lFileTime;
            objdataInfo.DataType = DataType;
            if (m_DataMap.ContainsKey(objdataInfo))
            {
                itemdata = m_DataMap[objdataInfo];
            }
           
            return itemdata;
        }

        public void AddDataItem(EDATATYPE dataType, Int64 lFileTime, PIERCALCITEM item)
        {
            ObjDataInfo objData = new ObjDataInfo();
            objData.DataType = dataType;
            objData.lFileTime = lFileTime;

            if (!m_DataMap.ContainsKey(objData))
            {
                m_DataMap.Add(objData, item);
            }

            //修改最大最小时间
            for (int index = 0; index < _MaxNum; index++)
            {
                if (_MaxTimeDataInfo[index].DataType == dataType)
                {
                    // Only a strictly newer time replaces the slot; an equal time leaves it.
                    // Example: times 100, then 300, then 200 leave the slot at 300, so
                    // GetLastItemData reads the item stored at 300.
                    if (_MaxTimeDataInfo[index].lFileTime < lFileTime)
                    {
                        _MaxTimeDataInfo[index] = objData;
                    }
                    break;
                }
            }
        }

    }
}

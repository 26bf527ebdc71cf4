/*
 * Loads pier summary statistics for the last nLastHours hours from the database into a CCalcPier
 * at Init and answers lookups for them. Init walks every pier in the pier parameter table and
 * queries each year's summary table that the window touches. Each readable row is passed to
 * AddPierCalcData. Both fetch methods answer only for the pier object type and return null for any
 * other.
 */
using System;
using System.Data;
using Common;
using JFBottomDLL;
namespace DataDealCache
{
    class CLocalCalc
    {
        private CCalcPier _pierCalc = new CCalcPier();

        public CLocalCalc()
        {

        }

        public void Init()
        {
            int nHour = CCacheServer.nLastHours;
            DateTime fTime = DateTime.Now - new TimeSpan(nHour, 0, 0); //遍历最近nLastHours小时的数据

            //读出所有桥的ID
            int rowIndex = 0;
            int nPierID     = -1;
            int nDataType   = -1;
            int nMaxValue   = -1;
            int nMinValue   = -1;
            int nAvgValue   = -1;
            int nDiffValue  = -1;
            Int64 lFileTime = -1;
            Int64 lMaxTime = -1;
            Int64 lMinTime = -1;
            string szQuery = null;
            bool bValid = true;

            DataTable pierTable = CCacheServer.GetObjectParaTable("Co_Para_Pier");
            DataTable sumTable = null;
            if (pierTable != null)
            {
                for (rowIndex = 0; rowIndex < pierTable.Rows.Count; rowIndex++)
                {
                    // Column 0 holds the pier ID; summary rows are selected by that ID with the
                    // pier object type and a file time at or after the window start.
                    nPierID = Convert.ToInt32(pierTable.Rows[rowIndex][0]);
                    // The summary table name uses only the year, so a window that crosses a new
                    // year reads each year's table up to this one.
                    for (int nYear = fTime.Year; nYear <= DateTime.Now.Year; nYear++)
                    {
                        szQuery = String.Format("select DataType, FileTime,MaxValue,MaxTime,MinValue ,MinTime,AvgValue, DiffValue from Sum_Data_MaxMin{0} where ObjectID={1} and  ObjectType={2} and  FileTime >={3} ",
                            //桥梁特征数据的统计，每种特征值都有最大值，最小值，平均值，波动范围
                            nYear, nPierID, (int)ObjDevDefine._Pier, fTime.ToFileTime());  
                        sumTable = CCacheServer.GetSQLTable(szQuery);
                        if (sumTable != null)
                        {
                            for (int rowData = 0; rowData < sumTable.Rows.Count; rowData++)
                            {
                                bValid = true;
                                // Any cell that fails to convert, a null one included, drops the
                                // whole row; the continue below keeps the -1 defaults from ever
                                // being passed on.
                                try
                                {
                                    nDataType = Convert.ToInt32(sumTable.Rows[rowData][0]);
                                    lFileTime = Convert.ToInt64(sumTable.Rows[rowData][1]);

                                    nMaxValue = Convert.ToInt32(sumTable.Rows[rowData][2]);    //最大值
                                    lMaxTime = Convert.ToInt64(sumTable.Rows[rowData][3]); //最大值发生的时间序列
                                    nMinValue = Convert.ToInt32(sumTable.Rows[rowData][4]); //最小值
                                    lMinTime = Convert.ToInt64(sumTable.Rows[rowData][5]); //最小值发生的时间序列
                                    nAvgValue = Convert.ToInt32(sumTable.Rows[rowData][6]); //平均值
                                    nDiffValue = Convert.ToInt32(sumTable.Rows[rowData][7]);    //波动范围
                                }
                                catch
                                {
                                    bValid = false;
                                }
                                if (!bValid) continue;

                                // The stored data type is cast to EDATATYPE without checking;
                                // AddPierCalcData fills value fields only for plain wind, flow and
                                // level types, so other types are stored as empty items.
                                _pierCalc.AddPierCalcData(nPierID, (EDATATYPE)nDataType, lFileTime, nMaxValue, lMaxTime, nMinValue, lMinTime, nAvgValue, nDiffValue);
                            }//End For
                        }//End If
                    }
                }//End For
            }//End If
        }

        /// <summary>
        /// 根据数据类型，指定的文件时间，返回指定桥梁的统计数据,如果没有找到，返回null
        /// </summary>
        /// <param name="objType">对象类型</param>
        /// <param name="objID">对象ID</param>
        /// <param name="DataType">数据类型</param>
        /// <param name="lFileTime">时间</param>
        /// <returns>统计数据，null表示没有找到</returns>
        public object FetchItemData(ObjDevDefine objType, int objID, EDATATYPE DataType, Int64 lFileTime)
        {
            // Null here means a non-pier type or an unknown pier; a known pier with no entry for
            // the type and time yields an empty item instead.
            if (objType == ObjDevDefine._Pier)
            {
                return _pierCalc.GetPierMaxMinItemData(objID, DataType, lFileTime);
            }
            return null;
        }

        //获取最近一个统计数据
        public object FetchLastItemData(ObjDevDefine objType, int objID, EDATATYPE DataType)
        {
            // For a known pier with nothing of this type the returned item is a default one, not
            // null.
            PIERCALCITEM item = new PIERCALCITEM();
            if (objType == ObjDevDefine._Pier && _pierCalc.GetPierLastData(objID, DataType, ref item))
                return item;
            return null;
        }

        public void Close()
        {
        }

        public void OnTimer()
        {
        }

        public void AddItemData()
        {
        }
    }
}

/*
 * Holds a fixed array of per-object caches of time-stamped values. Init fills it with the last
 * configured hours of measurement-point history, and ReceiveObjectData feeds it afterwards. Each
 * slot is a CObjCacheData found by a linear search on object type and ID, with the first match
 * winning. Incoming data raises objDataRecEvent before it is stored. Init must run before data
 * arrives, and Close must come last because it empties every cache and drops the array.
 */
using System;
using System.Data;
using Common;
namespace DataDealCache
{
    /// <summary>
    /// 对象数据缓冲类
    /// </summary>
    public class CDataCache
    {
        public delegate void OnReceiveData(ObjDevDefine objType, int objID, object dataItem);
        public event OnReceiveData objDataRecEvent;
        /// <summary>
        /// Capacity is fixed: LoadLastData and AddItemCache advance _nCurrentNum without a bound
        /// check, so a 101st cache would index past the array.
        /// </summary>
        private const int _MaxCacheNum = 100;
        private CObjCacheData[] objDataCache = new CObjCacheData[_MaxCacheNum];
        /// <summary>
        /// Number of slots in use; every loop reads only indices below it.
        /// </summary>
        private int _nCurrentNum = 0;

        /// <summary>
        /// 构造函数
        /// </summary>
        public CDataCache()
        {          
        }

        public void Init()
        {
            LoadLastData();
        }
        public void Close()
        {
            RemoveAll();
            objDataCache = null;
        }

        public void OnTimer()
		{
		}

        private void LoadLastData()
        {
            // The window starts nLastHours before now; e.g. 24 at 10:00 gives 10:00 of the
            // previous day, and its FILETIME value filters every query below.
            int nHour = CCacheServer.nLastHours;
            DateTime fTime = DateTime.Now - new TimeSpan(nHour, 0, 0);

            DataTable rtuDt = CCacheServer.GetObjectParaTable("Co_Para_Rtu");
            DataTable pointDt = CCacheServer.GetObjectParaTable("Co_Para_Point");
            DataTable dtInd = null;

            int iRtuRow = 0;
            int nPointRtuID = -1;
            int nRtuID = -1;
            int nPointID = -1;
            string szQuery = null;
            string szValue = null;
            bool bValidInfo = true;

            if (rtuDt != null && pointDt != null)
            {
                // For each RTU (ID in column 0), every point row is checked, and points whose
                // column 3 matches the RTU get a cache. Cost grows with RTUs times points, and a
                // point whose RTU is absent gets no cache.
                for (iRtuRow = 0; iRtuRow < rtuDt.Rows.Count; iRtuRow++)
                {
                    nRtuID = Convert.ToInt32(rtuDt.Rows[iRtuRow][0]);

                    for (int i = 0; i < pointDt.Rows.Count; i++)
                    {
                        nPointRtuID = Convert.ToInt32(pointDt.Rows[i][3]);
                        if (nPointRtuID != nRtuID)
                            continue;
                        nPointID = Convert.ToInt32(pointDt.Rows[i][0]);
                        CObjCacheData objInfo = new CObjCacheData(ObjDevDefine._measurepoint, nPointID);
                        // The slot is filled before the month loop and _nCurrentNum advances after
                        // it, so a point gets a cache even when no history rows are found.
                        objDataCache[_nCurrentNum] = objInfo;
                        // The table name comes from the year and month, e.g. year 2023, month 5
                        // gives Co_Data_Industry202305; each month's table from fTime's to now's is read.
                        for (DateTime month = fTime; month.Year * 12 + month.Month <= DateTime.Now.Year * 12 + DateTime.Now.Month; month = month.AddMonths(1))
                        {
                            szQuery = String.Format("select PointID,FileTime,DataValue from Co_Data_Industry{0}{1:D2} where PointID ={2} and  FileTime>={3} ",
                               month.Year, month.Month, nPointID, fTime.ToFileTime());

                            dtInd = CCacheServer.GetSQLTable(szQuery);
                            if (dtInd != null)
                            {
                                for (int iRow = 0; iRow < dtInd.Rows.Count; iRow++)
                                {
                                    bValidInfo = true;
                                    UnitItemData itemData = new UnitItemData();
                                    itemData.nPointID = nPointID;
                                    // Rows whose file time or value cannot be converted are
                                    // skipped; the value is kept as the characters of its text
                                    // form.
                                    try
                                    {
                                        itemData.fileTime = Convert.ToInt64(dtInd.Rows[iRow][1]);
                                        szValue = dtInd.Rows[iRow][2].ToString();  //通用数值
                                        itemData.dataValue = szValue.ToCharArray();
                                    }
                                    catch
                                    {
                                        bValidInfo = false;
                                    }
                                    if (!bValidInfo) continue;
                                    // AddItemData ignores a repeated file time, so if two monthly
                                    // tables held the same time only the first read is kept.
                                    objDataCache[_nCurrentNum].AddItemData(itemData.fileTime, itemData);
                                }//end for row
                            }//end if
                        }
                        _nCurrentNum++;	//实时数据，每个测点一个缓冲
                    } //end for points
                }//End For rtuID
            }//end if
        }

        //增加一个对象缓冲
        public void AddItemCache(ObjDevDefine objType, int objID)
        {
            CObjCacheData objCache = new CObjCacheData(objType, objID);
            objDataCache[_nCurrentNum++] = objCache;
        }

        /// <summary>
        /// 全部移除
        /// </summary>
        public void RemoveAll()
        {
            // Only empties each cache; the slots and the count stay, so the same objects keep
            // receiving data afterwards.
            for (int i = 0; i < _nCurrentNum; i++)
            {
                objDataCache[i].RemoveAll();
            }
        }

        //移除缓冲中过时的数据
        public void RemoveData(long fromFileTime, long toFileTime)
        {
            // Passes the inclusive range to each cache, which also recomputes its min and max
            // times from what remains.
            for (int i = 0; i < _nCurrentNum; i++)
            {
                objDataCache[i].RemoveData(fromFileTime, toFileTime);
            }
        }

        public int CacheNum
        {
            get { return _nCurrentNum; }
            set { _nCurrentNum = value; }
        }

        
        //接受来自通讯服务器的数据，放缓冲区里	
        public void ReceiveObjectData(ObjDevDefine objType, int objID, Int64 lFileTime, object dataItem)
        {
            // The event fires for every incoming item, even one whose object has no cache and so
            // is not stored.
            if (objDataRecEvent != null)
                objDataRecEvent(objType, objID, dataItem);

            for (int i = 0; i < _nCurrentNum; i++)
            {
                if (objDataCache[i].ObjectType == objType && objDataCache[i].ObjectID == objID)
                {
                    objDataCache[i].AddItemData(lFileTime, dataItem);
                    break;
                }
            }
        }

        /// <summary>
        /// 取一条缓冲区里的数据，此方法不锁定缓冲区的对象
        /// </summary>
        public object FetchItemData(ObjDevDefine objType, int objID, EDATATYPE DataType, Int64 lFileTime)
        {
            object itemCache = null;
            for (int i = 0; i < _nCurrentNum; i++)
            {
                if (objDataCache[i].ObjectType == objType && objDataCache[i].ObjectID == objID)
                {
                    itemCache = objDataCache[i].GetItemData(lFileTime);
                    break;
                }
            }
            return itemCache;
        }

        /// <summary>
        /// 取最近时间点的数据
        /// </summary>
        public bool FetchLastItemData(ObjDevDefine objType, int objID, EDATATYPE DataType, ref Int64 lFileTime, ref object dataItem)
        {
            // Returns true whenever the object has a cache; for an empty cache lFileTime becomes 0
            // and dataItem is null unless something was stored at time 0.
            bool bFind = false;
            for (int i = 0; i < _nCurrentNum; i++)
            {
                if (objDataCache[i].ObjectType == objType && objDataCache[i].ObjectID == objID)
                {
                    // MaxFileTime is the newest file time cached for the object.
                    lFileTime = objDataCache[i].MaxFileTime;
                    dataItem = objDataCache[i].GetItemData(lFileTime);
                    bFind = true;
                    break;
                }
            }
            return bFind;
        }
    }
}

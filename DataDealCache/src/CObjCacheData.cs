/*
 * Caches one object's data items keyed by file time, with the object's type and ID, the count of
 * entries and the smallest and largest file time held. AddItemData keeps the bounds current as it
 * goes, while RemoveData and GetNum rebuild them by scanning every key. Range arguments are
 * inclusive at both ends.
 */
using System;
using System.Collections.Generic;
using Common;

namespace DataDealCache
{
    /// <summary>
    /// 对象缓冲信息结构体
    /// </summary>
    public class CObjCacheData
    {
        private ObjDevDefine _nObjType;    //对象类型
        private int _nObjID = 0;		//对象ID
        private long _maxFileTime = 0;	//对象最大文件时间 
        private long _minFileTime = 0;	
        /// <summary>
        /// Tracks the number of entries added minus removed; RemoveAll resets it to 0.
        /// </summary>
        private int _Count = 0;
        /// <summary>
        /// One item per file time; a repeated time is ignored by AddItemData, so the first value
        /// stored for a time is kept.
        /// </summary>
        private Dictionary<long, object> _dirMap = new Dictionary<long, object>();   //<文件时间,缓冲数据>
        /// <summary>
        /// 构造函数
        /// </summary>
        public CObjCacheData(ObjDevDefine objType, int objID)
        {
            _nObjType = objType;
            _nObjID = objID;
            _maxFileTime = 0;
            _minFileTime = 0;
            _Count = 0;
        }

        /// <summary>
        /// 对象最大文件时间
        /// </summary>
        public long MaxFileTime
        {
            get { return _maxFileTime; }
            set { _maxFileTime = value; }
        }

        /// <summary>
        /// 对象最小文件时间
        /// </summary>
        public long MinFileTime
        {
            get { return _minFileTime; }
            set { _minFileTime = value; }
        }

        /// <summary>
        /// 对象的类型
        /// </summary>
        public ObjDevDefine ObjectType
        {
            get { return _nObjType; }
            set { _nObjType = value; }
        }

        /// <summary>
        /// 对象ID
        /// </summary>
        public int ObjectID
        {
            get { return _nObjID; }
            set { _nObjID = value; }
        }

        /// <summary>
        /// 数据个数
        /// </summary>
        public int Count
        {
            get { return _Count; }
            set { _Count = value; }
        }

        /// <summary>
        /// 小时表缓冲个数
        /// </summary>
        public int GetNum(long fromFileTime, long toFileTime)
        {
            int nCount = 0;
            // This call also recomputes the min/max file time bounds from the map's keys.
            _minFileTime = DateTime.Now.ToFileTime();
            _maxFileTime = 0;
            foreach (long key in _dirMap.Keys)
            {
                // Example: keys 100, 200 and 300 with range 150 to 300 count 2, and the bounds
                // become 100 and 300.
                if (key >= fromFileTime && key <= toFileTime)
                {
                    nCount++;
                }			
                if (key < _minFileTime)
                    _minFileTime = key;
                if (key > _maxFileTime)
                    _maxFileTime = key;
            }
            return nCount;
        }

        public object GetItemData(long lFileTime)
        {
            if (_dirMap.ContainsKey(lFileTime))
            {
                return _dirMap[lFileTime];
            }

            return null;
        }

        public void AddItemData(long lFileTime, object objItem)
        {
            if (_dirMap.ContainsKey(lFileTime))
            {
                //不允许重复
            }
            else
            {
                _dirMap.Add(lFileTime, objItem);
                _Count++;
                // The count test covers the first item, since the starting minimum of 0 would
                // never be beaten. Example: adding 500 then 300 sets the minimum to 500, then to
                // 300.
                if (_Count == 1 || lFileTime < _minFileTime)
                    _minFileTime = lFileTime;
                if (lFileTime > _maxFileTime)
                    _maxFileTime = lFileTime;
            }
        }

        public void RemoveData(long fromFileTime, long toFileTime)
        {
            // Keys are queued and removed after the scan because removing from a Dictionary while
            // enumerating its keys throws.
            Queue<long> removeList = new Queue<long>();
            // Bounds are rebuilt from the keys that survive; if none survive the minimum is left
            // at the current time and the maximum at 0.
            _minFileTime = DateTime.Now.ToFileTime();
            _maxFileTime = 0;
            foreach (long key in _dirMap.Keys)
            {
                if (key >= fromFileTime && key <= toFileTime)
                {
                    removeList.Enqueue(key);
                }
                else
                {
                    if (key < _minFileTime)
                        _minFileTime = key;
                    if (key > _maxFileTime)
                        _maxFileTime = key;
                }
            }
            while (removeList.Count > 0)
            {
                long key = removeList.Dequeue();
                _dirMap.Remove(key);
                // _Count drops once per removed key, staying equal to the map size when every
                // entry came through AddItemData.
                _Count--;
            }
        }

        /// <summary>
        /// 移除所有数据
        /// </summary>
        public void RemoveAll()
        {
            _maxFileTime = 0;
            _minFileTime = 0;
            _dirMap.Clear();
            _Count = 0;
        }


    }
}

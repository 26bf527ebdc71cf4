/*
 * Fronts the background services for the upper application layer. Client data and monitoring
 * messages it receives are passed to whatever handlers sit in its public delegate fields, and
 * table and SQL requests go straight through to the static CCacheServer. InitBackgroundServices
 * loads the cache server's parameter, data and statistics caches and then starts CEncrypLock.
 * CloseBackgroundServer stops them in reverse order and then closes the database server. S() hands
 * out one shared instance made on the first call, though the public constructor allows more.
 */
using System;
using System.Windows.Forms;
using System.Data;

using JFBottomDLL;
using Common;
using NetSocket;
using DBAccessLogic;

namespace GlobalServer
{
    public class GBackServer
    {
        static GBackServer _this;

        /// <summary>
        /// Creates the shared instance on the first call; every later call returns that same
        /// object.
        /// </summary>
        public static GBackServer S()
        {
            if (_this == null)
            {
                _this = new GBackServer();
            }
            return _this;
        }

        public GBackServer()
        {
        }

        /// <summary>
        /// The handlers are plain public fields, so assigning one replaces any earlier handler
        /// while += chains several.
        /// </summary>
        public delegate void DataReceived(Byte[] DataBuf, Int32 nDataLen);//客户端通讯事件定义（将收到的客户端通讯信息传递给用户）
        public DataReceived eventDataReceived;

        public delegate void TranDataHandle(Byte[] DataBuf, Int32 nDataLen, TRANTYPE TranType);//通讯事件发生传递给用户监视转发
        public TranDataHandle eventTranData;

        public delegate void TranExplainHandle(String strExplain, TRANTYPE TranType);//通讯事件发生传递给用户监视转发信息说明
        public TranExplainHandle eventTranExplain;

        private DateTime _BeginRunTime = DateTime.Now; //运行起始时间
        private bool _gReLoadPara = false;


        //暂停后台服务
        public void Pause()
        {
        }

        //重载后台服务
        public void Reload()
        {
        }
        public void TranQTMessage(Byte[] DataBuf, Int32 nDataLen, TRANTYPE TranType)
        {
            // With no handler attached, the message is dropped.
            if (eventTranData != null)
                eventTranData(DataBuf, nDataLen, TranType);
        }
        public void TranQTExplain(String strExplain, TRANTYPE TranType)
        {
            if (eventTranExplain != null)
                eventTranExplain(strExplain, TranType);
        }

        //上层用户应用服务接收到客户机数据发送请求,传到GlobalServer进行清算
        public void ClientServerReceiveData(Byte[] DataBuf, Int32 nDataLen)
        {
            if (eventDataReceived != null)
                eventDataReceived(DataBuf, nDataLen);
        }
        
        //*******************提供给上层应用数据服务器使用的对外接口*****************************
        //获得本地数据表格
        public DataTable GetCacheTable(string TableName)
        {
            // Returns the same parameter table as GetCacheDataTable.
            return DataDealCache.CCacheServer.GetObjectParaTable(TableName);
        }

        /// <summary>
        /// This is static, so it can be called without S(); the call passes through CCacheServer
        /// and JFBaseDLL to DBOperate.
        /// </summary>
        public static bool ExcuteSQL(string strSQL)
        {
            return DataDealCache.CCacheServer.ExcuteSQL(strSQL);
        }
        public static bool ExcuteSQL(string[] strSQL)
        {
            return DataDealCache.CCacheServer.ExcuteSQL(strSQL);
        }
        public static DataTable GetSQLTable(string strSQL)
        {
            return DataDealCache.CCacheServer.GetSQLTable(strSQL);
        }
        public DataTable GetCacheDataTable(string TableName)
        {
            return DataDealCache.CCacheServer.GetObjectParaTable(TableName);
        }

        //*******************提供给上层应用数据服务器使用的对外接口*****************************

        //初始化后台清算服务
        public void InitBackgroundServices()
        {
            _BeginRunTime = System.DateTime.Now;
            _gReLoadPara = false;

            // Loads the caches; the pier statistics read here cover the last
            // CCacheServer.nLastHours hours.
            DataDealCache.CCacheServer.Init();
            
            CEncrypLock.Init();
        }

        public void CloseBackgroundServer()
        {
            CEncrypLock.Close();
            DataDealCache.CCacheServer.Close();
            DBOperate.CloseServer();
        }
    }
}

/*
 * Provides a base for protocol handlers whose methods are all virtual and do nothing here: the
 * frame builders return 0 and the parser returns at once, leaving every ref argument as passed in.
 * Subclasses override the methods they support, and the saveDataEvent field lets the owner receive
 * CSaveDataInDB items, though nothing shown here invokes it.
 */
using System;
using JFBottomDLL;

namespace TreatyDeal
{
    public class CTreatyBase
    {
        public delegate void UniteSaveItemDelegate(CSaveDataInDB saveItem);

        /// <summary>
        /// This is a public field, so handlers can be combined with +=, and it stays null until one
        /// is attached.
        /// </summary>
        public UniteSaveItemDelegate saveDataEvent;
        /// <summary>
        /// 在此机打包通信处理报文。
        /// </summary>
        /// <param name="strRtuAddress">终端入网地址</param>
        /// <param name="pInBuf">需要打包的报文格式</param>
        /// <param name="nInLen">需要打包的报文格式长度</param>
        /// <param name="pOutBuf">打包后发送的报文数据</param>
        /// <param name="FunCode">报文的功能码</param>
        /// <returns></returns>
        public virtual int MakeFrame_ChainPack(string strRtuAddress, Byte[] pInBuf, int nInLen, ref Byte[] pOutBuf, byte FunCode)
        {
            // The base result is 0 and pOutBuf is not written, so the caller keeps its own buffer.
            return 0;
        }

        /// <summary>
        /// 解析规约。
        /// </summary>
        /// <param name="DataBuf"></param>
        /// <param name="nDataLen"></param>
        /// <param name="ReadContinue"></param>
        /// <param name="nextTime"></param>
        /// <param name="nMeterIndex"></param>
        public virtual void ExplainData(int nRtuID, byte[] DataBuf, int nDataLen, ref int ReadContinue, ref DateTime nextTime,ref int nMeterIndex)
        {
            // ReadContinue, nextTime and nMeterIndex keep the caller's values here.
            return;
        }
        
        /// <summary>
        /// Like the other call builders below, this returns 0 without touching PFC or DataBuf.
        /// </summary>
        public virtual int MakeFrameCallCurrentData(int RtuAddress, byte TnCode, byte FactoryAppID, ref byte PFC, ref byte[] DataBuf)
        { return 0; }
        
        public virtual int MakeFrameCallHourFreezeData(int RtuAddress, byte TnCode, byte FactoryAppID, ref byte PFC, ref byte[] DataBuf)
        { return 0; }
 
        public virtual int MakeFrameCallDayFreezeData(int RtuAddress, byte TnCode, DateTime dataTime, byte FactoryAppID, ref byte PFC, ref byte[] DataBuf)
        { return 0; }
       
        public virtual int MakeFrameCallMonthFreezeData(int RtuAddress, byte TnCode, DateTime dataTime, byte FactoryAppID, ref byte PFC, ref byte[] DataBuf)
        { return 0; }
    }
}

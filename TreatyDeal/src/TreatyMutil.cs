namespace TreatyDeal
{
    /// <summary>
    /// The single method has placeholder behaviour and always returns 0.
    /// </summary>
    public class TreatyMutil
    {
        ///<summary> 制造向其它模块发送消息包头帧
        ///  
        ///</summary>
        ///<param name="nDevType">设备类型</param>
        ///<param name="nCmdType">发送的命令类型</param>
        ///<param name="nDataType">发送的数据类型</param>
        ///<returns>没有动</returns>
        public int MakeFrameSendData(int nDevType, int nCmdType, int nDataType)
        {
            // nCmdType and nDataType are ignored, and the result is always 0.
            return 0;
        }
    }
}

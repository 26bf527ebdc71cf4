/*
 * Holds process-wide settings (a receive-length limit, an exit flag for a communication thread and
 * user login fields), reached through the shared instance returned by S().
 */
namespace Common
{
    /*
     * 定义全局变量类
     */
    public class GlobalDefine
    {
        static GlobalDefine _this = null;

        /// <summary>
        /// Creates the instance on the first call and returns that same one afterwards; the public
        /// constructor still allows separate instances.
        /// </summary>
        public static GlobalDefine S()
        {
            if (_this == null)
            {
                _this = new GlobalDefine();
            }
            return _this;
        }

        public const int _max_receive_length = 10240;                                           //最大接收报文长度
        public bool bExitThread                                                                 //通信线程退出标志
        {
            get
            {
                return bExitFlag;
            }
            set
            {
                bExitFlag = value;
            }
        }
        public string strMeterNo = "";          //表号
        public string strAuth = "";             //权限
        public string strPassWord = "";         //密码
        public Common.TestType KindType = TestType._Test_Unknown;
        private bool bExitFlag = false;         //退出
        public GlobalDefine()
        {
        }
    }
}

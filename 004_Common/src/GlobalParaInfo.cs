namespace Common
{
    public class GlobalParaInfo
    {
        public GlobalParaInfo()
        {
            Init();
        }

        private void Init()
        {
        }

        /// <summary>
        /// Static, so all GlobalParaInfo instances share one selection, and construction never
        /// resets it.
        /// </summary>
        public static GlobalNodeSelect NodeSelect = new GlobalNodeSelect();

        //页面刷新委托
        public delegate void NodeChangedelegate(int nObjID, int nObjType, int nModuleType);
    }
}

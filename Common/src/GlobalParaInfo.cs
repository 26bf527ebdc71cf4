/*
 * UI-side helpers: a static node-selection holder, a combo-box item whose displayed text is Text,
 * and a string extension that forwards to GlobalBaseFun.Str2HexByte.
 */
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

        public static GlobalNodeSelect NodeSelect = new GlobalNodeSelect();

        //页面刷新委托
        public delegate void NodeChangedelegate(int nObjID, int nObjType, int nModuleType);
    }

    /// <summary>
    /// 全局节点选择
    /// </summary>
    public class GlobalNodeSelect
    {
    }

    /// <summary>
    /// 下拉框项：显示Text，保存Value
    /// </summary>
    public class ComboBoxItem
    {
        public string Text { get; set; }
        public object Value { get; set; }

        /// <summary>
        /// List controls show an item through ToString, so Text is displayed while Value stays
        /// hidden.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>
    /// 字符串扩展方法
    /// </summary>
    public static class StringExtension
    {
        public static byte[] Str2HexByte(this string hexString)
        {
            return GlobalBaseFun.Str2HexByte(hexString);
        }
    }
}

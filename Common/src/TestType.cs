/*
 * Defines two code enumerations: an internal one for control frame kinds, visible only inside its
 * assembly, and a public one for release state.
 */
namespace Common
{
    internal enum CONTROL_DLMS
    {
        /// <summary>
        /// Values run 0 to 12 in declaration order, ending with _DLMS_CTRL_APP.
        /// </summary>
        _DLMS_CTRL_undefine = 0x00,
        _DLMS_CTRL_I,
        _DLMS_CTRL_RR,
        _DLMS_CTRL_RNR,
        _DLMS_CTRL_SNRM,
        _DLMS_CTRL_DISC,
        _DLMS_CTRL_UA,
        _DLMS_CTRL_DM,
        _DLMS_CTRL_FRMR,
        _DLMS_CTRL_UI,
        _DLMS_CTRL_AARQ,
        _DLMS_CTRL_AARE,
        _DLMS_CTRL_APP,
    }

    /// <summary>
    /// 测试发布状态
    /// </summary>
    public enum TestType
    {
        _Test_Unknown,       // 未知
        _Test_Test,          // 测试
        _Test_Release,       // 发布
    }
}

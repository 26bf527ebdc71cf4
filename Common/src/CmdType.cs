/*
 * Enumerations for a command's kind, result, status and execution step. Each starts at 0, so a
 * default value means no command, unknown, ready or step ready.
 */
namespace Common
{
	public enum _Cmd_Kind
	{
		_cmd_Blank_NoCmd = 0,
		_cmd_General,
		_cmd_MeterAutoTest_Calibrate,
		_cmd_MeterAutoTest_CheckDeviate,
		_cmd_MeterAutoTest_CheckReal,
		_cmd_MeterAutoTest_ErrorModify,
		_cmd_MeterAutoTest_Upgrade,
		_Cmd_Channel,
	}

	public enum _Cmd_Result
	{
		_result_unkown = 0,
		_result_success,
		_result_fail,
	}

	public enum _Cmd_Status
	{
		_status_ready = 0,
		_status_excute,
		_status_finish,
	}

	public enum _Cmd_Step
	{
		_exc_step_ready = 0,
		_exc_step_exc,
		_exc_step_finish,
	}
}

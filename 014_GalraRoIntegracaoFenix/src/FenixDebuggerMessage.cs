/*
 * Declares the debugger message request action and response status enums, numbered from zero in
 * declaration order.
 */
namespace GalraRo.Integracao.Fenix
{
	#region FenixDebuggerMessageRequest
	public enum FenixDebuggerMessageRequestAction
	{
		START_FENIX_WRAPPER_FOR_DEBUG
	}
	#endregion

	#region FenixDebuggerMessageResponse
	public enum FenixDebuggerMessageResponseStatus
	{
		SUCCESS,
		ERROR
	}
	#endregion
}

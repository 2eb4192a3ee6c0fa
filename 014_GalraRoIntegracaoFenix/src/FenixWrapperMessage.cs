/*
 * Declares the wrapper message request actions and response statuses. Members take implicit
 * integer values from zero, so inserting or reordering entries shifts the numbers of the later
 * ones.
 */
namespace GalraRo.Integracao.Fenix
{
	#region FenixWrapperMessageRequest
	public enum FenixWrapperMessageRequestAction
	{
		CREATE_STATEFUL_INSTANCE,
		CREATE_STATEFUL_INSTANCE_REPLACE_EXISTING,
		CREATE_SESSION_INSTANCE,
		CALL_INSTANCE_METHOD,
		SET_PROPERTY,
		GET_PROPERTY,
		LOG_EXISTING_INSTANCES,
		START_SESSION,
		FINISH_SESSION,
		SESSION_INSTANCE_IS_NULL,
		START_SESSION_FOR_DEBUG,
		REMOVE_STATEFUL_INSTANCE,
		PING
	}
	#endregion

	#region FenixWrapperMessageResponse
	public enum FenixWrapperMessageResponseStatus
	{
		SUCCESS,
		ERROR,
		/// <summary>
		/// This member is 2, after SUCCESS as 0 and ERROR as 1.
		/// </summary>
		SUCCESS_WITH_EXCEPTION
	}
	#endregion
}

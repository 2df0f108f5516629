/*
 * Forwards App42 add-user results to LeaderBoardConnector, prefixing exception text with "AddUser
 * :: ".
 */
using System;
using com.shephertz.app42.paas.sdk.csharp;

public class AddUserProfileCallBack: App42CallBack
{
	
	public void OnSuccess(object response) {
			LeaderBoardConnector.OnAddUserSuccess(response);
	}
	
	public void OnException(Exception e)
	{
		LeaderBoardConnector.OnActionException ("AddUser :: "+e.ToString());
	}
}

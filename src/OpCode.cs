/*
 * Reply codes defined as short constants, mostly in Success and Error pairs on consecutive values,
 * such as Success_Register 4 and Error_Register 5. Success_Login is -1 and no constant is 0, so a
 * NetPacket whose OpCode was never set matches none of them. All 43 values are distinct, so each
 * can be its own case label in one switch.
 */
using UnityEngine;

public class OpCode {

	public const short Success_Login = -1;
	public const short Error_Login = 1;

	public const short Success_LoginQiye = 2;
	public const short Error_LoginQiye = 3;

	public const short Success_Register = 4;
	public const short Error_Register = 5;

	/// <summary>
	/// Code 6 has no Error partner; codes 33, 34, 37 and 42 further down likewise stand alone.
	/// </summary>
	public const short Succes_HaveRegister = 6;
	public const short Succes_Out = 7;
	public const short Error_Out = 8;

	public const short Success_UpLoadImage = 9;
	public const short Error_UpLoadImage = 10;
	public const short Succes_UpLoadVideo = 11;
	public const short Error_UpLoadVideo = 12;
	public const short Success_ShareImage = 13;
	public const short Error_ShareImage = 14;
	public const short Success_ShareVideo = 15;
	public const short Error_ShareVideo = 16;
	public const short Success_Sgin = 17;
	public const short Error_Sgin = 18;
	public const short Success_AppUpdate = 19;
	public const short Error_AppUpdate = 20;
	public const short Success_FeedBack = 21;
	public const short Error_FeedBack = 22;
	public const short Success_UserInfo = 23;
	public const short Error_UserInfo = 24;
	public const short Success_AR = 25;
	public const short Error_AR = 26;
	public const short Success_DownloadModel = 27;
	public const short Error_DownloadModel = 28;
	public const short Success_PlayerInfo = 29;
	public const short Error_PlayerInfo = 30;
	public const short Success_Update = 31;
	public const short Error_Update = 32;
	public const short Error_Password = 33;
	public const short Success_NotRegister = 34;
	public const short Success_Task = 35;
	public const short Error_Task = 36;
	public const short Error_SginChongfu = 37;
	public const short Success_SubGold = 38;
	public const short Error_SubGold = 39;
	public const short Success_AddIntegral = 40;
	public const short Error_AddIntegral = 41;
	public const short Error_NotGold = 42;


}

/*
 * Lists the screens a view can be set to. Unity stores enum fields as their integer values, so
 * inserting or reordering members changes what fields that are already set point to.
 */
using UnityEngine;

/// <summary>
/// 界面类型：每个界面在Inspector中选一个，None为默认值（不切换界面）
/// </summary>
public enum UIViewType
{
    None,
    LoginGroup,
    EnterpriseLoginGroup,
    RegisterGroup,
    UserAgreementGroup,
    RetrievePasswordGroup,
    MainGroup,
    HelpGroup,
    HowPlayGroup,
    OpenMessageGroup,
    MessageGroup,
    UserCenterGroup,
    UserDataGroup,
    MySpaceGroup,
    TaskGroup,
    TaskRuleGroup,
    ServiceCentreGroup,
    InviteFriendsGroup,
    SystemSetGroup,
    FeedbackGroup,
    IntegralExchangeGroup,
    RechargeGroup,
    ScanGroup,
    PCLoginGroup,
    MyPhotoGroup,
    UpLoadGroup,
    AddPhotoGroup,
}

/// <summary>
/// Enums with explicit integer values naming Kakao screen types, requested actions and message
/// kinds.
/// </summary>
public enum KakaoViewType
{
    Login = 0,
    Main = 1,
    Friends = 2,
    Leaderboard = 3,
    Messages = 4,
    GameFriends = 5
};

/// <summary>
/// Each value is set explicitly, so reordering or inserting members keeps existing numbers; Unknown
/// is 0, which is what an unset field of this type holds.
/// </summary>
public enum KakaoAction
{
    Unknown = 0,
    Init = 1,
    Authorized = 2,
    Login = 3,
    LoginWebview = 4,
    LocalUser = 5,
    Friends = 6,
    SendMessage = 7,
    SendImageMessage = 8,
    SendInviteImageMessage = 9,
    PostToKakaoStory = 10,
    GetExecuteUrl = 11,
    Logout = 12,
    Unregister = 13,
    Token = 14,
    ShowAlertMessage = 15,
    LoadGameInfo = 16,
    LoadGameUserInfo = 17,
    UpdateUser = 18,
    UseHeart = 19,
    UpdateResult = 20,
    UpdateMultipleResults = 21,
    LoadLeaderboard = 22,
    BlockMessage = 23,
    SendGameMessage = 24,
    SendInviteGameMessage = 25,
    LoadGameFriends = 26,
    LoadGameMessages = 27,
    AcceptGameMessage = 28,
    AcceptAllGameMessages = 29,
    DeleteUser = 30
};

/// <summary>
/// Unknown is also 0 here, so a default-initialized KakaoMessageType reads as Unknown.
/// </summary>
public enum KakaoMessageType
{
    Unknown = 0,
    Message = 1,
    ImageMessage = 2,
    GameMessage = 3
};

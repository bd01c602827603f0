// Stand-in for the PlayFab client SDK: the request and result models (PlayFab.ClientModels) that
// the game uses.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetUserAccountInfo, GetPlayerProfile, GetUserVirtualCurrency, GetUserInventory, GetUserData;
    }

    public class GetPlayerCombinedInfoResultPayload
    {
        public PlayerProfileModel PlayerProfile;
        public Dictionary<string, int> UserVirtualCurrency;
        public Dictionary<string, UserDataRecord> UserData;
    }

    public class PlayerProfileModel
    {
        public string DisplayName;
    }

    public class UserDataRecord
    {
        public string Value;
    }

    public class LoginWithCustomIDRequest
    {
        public string CustomId;
        public bool? CreateAccount;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class LoginResult
    {
        public string PlayFabId;
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }

    public class GetAccountInfoRequest
    {
        public string TitleDisplayName;
    }

    /// <summary>
    /// This is empty in the stub, unlike the PlayFab SDK, whose GetAccountInfoResult carries
    /// AccountInfo.
    /// </summary>
    public class GetAccountInfoResult { }

    public class UpdateUserTitleDisplayNameRequest
    {
        public string DisplayName;
    }

    /// <summary>
    /// This is empty here, whereas the SDK's result returns DisplayName.
    /// </summary>
    public class UpdateUserTitleDisplayNameResult { }

    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data;
    }

    public class UpdateUserDataResult { }

    public class GetUserDataRequest
    {
        public List<string> Keys;
    }

    public class GetUserDataResult
    {
        public Dictionary<string, UserDataRecord> Data;
    }

    public class AddUserVirtualCurrencyRequest
    {
        public int Amount;
        public string VirtualCurrency;
    }

    public class ModifyUserVirtualCurrencyResult
    {
        public int Balance;
    }
}

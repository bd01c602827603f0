// Stand-in for the PlayFab client SDK (namespace PlayFab) and the PlayFab service behind it: the
// accounts live in one JSON file in the data folder, written on every change, and one account is
// signed in at a time, as the SDK keeps. Every call returns a finished task.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PlayFab.ClientModels;

namespace PlayFab
{
    public enum PlayFabErrorCode { AccountNotFound, NameNotAvailable, NotAuthenticated }

    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;

        public string GenerateErrorReport() => Error + ": " + ErrorMessage;
    }

    public class PlayFabResult<T>
    {
        public T Result;
        public PlayFabError Error;
    }

    public class PlayFabApiSettings
    {
        public string TitleId;
    }

    public static class PlayFabSettings
    {
        public static PlayFabApiSettings staticSettings = new PlayFabApiSettings();
    }

    public static class PlayFabClientAPI
    {
        class Account
        {
            public string PlayFabId, CustomId, DisplayName;
            public Dictionary<string, string> Data = new Dictionary<string, string>();
            public Dictionary<string, int> VirtualCurrency = new Dictionary<string, int>();
        }

        static string file;
        static List<Account> accounts;
        static Account signedIn;

        static List<Account> Accounts
        {
            get
            {
                string path = Path.Combine(UnityEngine.Application.persistentDataPath, "playfab.json");
                if (path != file)
                {
                    accounts = File.Exists(path) ? JsonConvert.DeserializeObject<List<Account>>(File.ReadAllText(path)) : new List<Account>();
                    file = path;
                    signedIn = null;
                }
                return accounts;
            }
        }

        static void Save() => File.WriteAllText(file, JsonConvert.SerializeObject(accounts, Formatting.Indented));

        static Task<PlayFabResult<T>> Ok<T>(T result) => Task.FromResult(new PlayFabResult<T> { Result = result });

        static Task<PlayFabResult<T>> Fail<T>(PlayFabErrorCode code, string message) =>
            Task.FromResult(new PlayFabResult<T> { Error = new PlayFabError { Error = code, ErrorMessage = message } });

        // Every call but login needs an account of this data folder signed in.
        static Task<PlayFabResult<T>> SignedIn<T>(Func<Account, Task<PlayFabResult<T>>> call) =>
            Accounts.Contains(signedIn) ? call(signedIn) : Fail<T>(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");

        public static Task<PlayFabResult<LoginResult>> LoginWithCustomIDAsync(LoginWithCustomIDRequest request)
        {
            var account = Accounts.FirstOrDefault(a => a.CustomId == request.CustomId);
            if (account == null)
            {
                if (request.CreateAccount != true) return Fail<LoginResult>(PlayFabErrorCode.AccountNotFound, "User not found");
                account = new Account { PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant(), CustomId = request.CustomId };
                account.VirtualCurrency["CO"] = 0;
                accounts.Add(account);
                Save();
            }
            signedIn = account;

            var asked = request.InfoRequestParameters ?? new GetPlayerCombinedInfoRequestParams();
            var payload = new GetPlayerCombinedInfoResultPayload();
            if (asked.GetPlayerProfile) payload.PlayerProfile = new PlayerProfileModel { DisplayName = account.DisplayName };
            if (asked.GetUserVirtualCurrency) payload.UserVirtualCurrency = new Dictionary<string, int>(account.VirtualCurrency);
            if (asked.GetUserData) payload.UserData = account.Data.ToDictionary(d => d.Key, d => new UserDataRecord { Value = d.Value });
            return Ok(new LoginResult { PlayFabId = account.PlayFabId, InfoResultPayload = payload });
        }

        /// <summary>
        /// Only TitleDisplayName is matched, and the account that is found is not returned: the
        /// result stays empty, whereas PlayFab fills its AccountInfo.
        /// </summary>
        public static Task<PlayFabResult<GetAccountInfoResult>> GetAccountInfoAsync(GetAccountInfoRequest request) => SignedIn(_ =>
        {
            var account = accounts.FirstOrDefault(a => a.DisplayName == request.TitleDisplayName);
            return account == null
                ? Fail<GetAccountInfoResult>(PlayFabErrorCode.AccountNotFound, "User not found")
                : Ok(new GetAccountInfoResult());
        });

        public static Task<PlayFabResult<UpdateUserTitleDisplayNameResult>> UpdateUserTitleDisplayNameAsync(UpdateUserTitleDisplayNameRequest request) => SignedIn(me =>
        {
            // Names of any length are accepted here, whereas PlayFab rejects display names shorter
            // than 3 or longer than 25 characters.
            if (accounts.Any(a => a != me && a.DisplayName == request.DisplayName))
                return Fail<UpdateUserTitleDisplayNameResult>(PlayFabErrorCode.NameNotAvailable, "Name not available");
            me.DisplayName = request.DisplayName;
            Save();
            return Ok(new UpdateUserTitleDisplayNameResult());
        });

        public static Task<PlayFabResult<UpdateUserDataResult>> UpdateUserDataAsync(UpdateUserDataRequest request) => SignedIn(me =>
        {
            foreach (var pair in request.Data) me.Data[pair.Key] = pair.Value;
            Save();
            return Ok(new UpdateUserDataResult());
        });

        /// <summary>
        /// A null Keys list throws here, whereas PlayFab returns every key.
        /// </summary>
        public static Task<PlayFabResult<GetUserDataResult>> GetUserDataAsync(GetUserDataRequest request) => SignedIn(me =>
            Ok(new GetUserDataResult
            {
                Data = request.Keys.Where(me.Data.ContainsKey).ToDictionary(k => k, k => new UserDataRecord { Value = me.Data[k] })
            }));

        /// <summary>
        /// Any currency code is accepted and starts from 0, whereas PlayFab rejects codes that the
        /// title does not define; the result fills only Balance.
        /// </summary>
        public static Task<PlayFabResult<ModifyUserVirtualCurrencyResult>> AddUserVirtualCurrencyAsync(AddUserVirtualCurrencyRequest request) => SignedIn(me =>
        {
            me.VirtualCurrency.TryGetValue(request.VirtualCurrency, out int balance);
            me.VirtualCurrency[request.VirtualCurrency] = balance + request.Amount;
            Save();
            return Ok(new ModifyUserVirtualCurrencyResult { Balance = balance + request.Amount });
        });
    }
}

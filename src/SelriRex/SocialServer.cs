/*
 * Talks to a game social server through a persistent singleton. Each public operation builds a
 * string dictionary whose "type" entry names the server action, passes it to a ServerRequester
 * along with Config.UrlServer and Config.SoltServer, and routes the completion or error callback.
 * On first launch it generates a random key and registers it as a Local user; the key becomes the
 * stored token only after the server accepts it. Operations that call CheckToken do nothing while
 * no token is set; the score and top queries skip that check. Sent requests are cached with a
 * timestamp in Eprefs and pruned on load. The lists of incoming and approved requests are replaced
 * from server replies and announced through Messenger broadcasts.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using UI;
using UnityEngine;

namespace SelriRex {
    public class SocialServer : MonoBehaviour {
        public const int CountFriendsTop = 3;
        public SocialServerConfig Config;
        /// <summary>
        /// Every request sends this as "token". Null or empty means not registered, and CheckToken
        /// then makes guarded calls return early. SerializeField lets Unity serialize this private
        /// field.
        /// </summary>
        [SerializeField] string _token;
        /// <summary>
        /// Replaced as a whole by OnGetAllReqToMe and stays null until the first non-empty reply
        /// arrives; MassApprove edits it locally.
        /// </summary>
        public List<SocialRequests> AllReqToMe;
        /// <summary>
        /// Replaced as a whole by OnGetAllMyApprovedReq and, like AllReqToMe, stays null until a
        /// non-empty reply arrives.
        /// </summary>
        public List<SocialRequests> AllReqToCollect;
        public static SocialServer Instance;
        /// <summary>
        /// The key of a pending Local registration. OnCompliteRegisterFirst adopts whatever this
        /// holds when the reply arrives, so it must not change while that registration is in
        /// flight.
        /// </summary>
        string _tempKey;
        /// <summary>
        /// Requests this client has sent, each stamped with Time from TormenexStatic.GetCurTime,
        /// stored as JSON under SK.CacheSendedRequest.
        /// </summary>
        public List<SocialRequests> CacheSended = new List<SocialRequests>();
        /// <summary>
        /// 2 * 60 = 120; Init uses this in place of the cache expiry in debug builds.
        /// </summary>
        public float TemeInDebugBetweenReqs = 2 * 60f;
        /// <summary>
        /// 60 * 60 * 24 = 86400, the age past which LoadCacheSedndedReq drops a cached request; it
        /// is a day if GetCurTime counts seconds.
        /// </summary>
        float _timeToSendCopyRequest = 60 * 60 * 24f;

        /// <summary>
        /// The first instance survives scene loads and initializes. A later duplicate destroys its
        /// whole GameObject, along with any other components on it.
        /// </summary>
        void Awake () {
            if (Instance == null) {
                Instance = this;
                DontDestroyOnLoad (gameObject);
                Init ();
            } else {
                Destroy (gameObject);
            }
        }

        void Init () {
            // Reads the saved token; an empty value means this device never completed
            // registration.
            var skod = (ObscuredString) Eprefs.GetString (SK.ServerSocialKey, string.Empty);
            if (string.IsNullOrEmpty (skod)) {
                // The token stays empty until the server confirms, so guarded calls made before
                // that are dropped rather than queued.
                RegisterLocal ();
            } else {
                _token = skod;
            }

            // Must run before LoadCacheSedndedReq so pruning uses the shorter 120 window in debug
            // builds.
            if (Debug.isDebugBuild) {
                _timeToSendCopyRequest = TemeInDebugBetweenReqs;
            }
            LoadCacheSedndedReq ();
        }

        void OnDestroy () {

        }

        void LoadCacheSedndedReq () {
            // A missing entry deserializes to null, which the next check turns into an empty list.
            CacheSended = JsonConvert.DeserializeObject<List<SocialRequests>> ((ObscuredString) Eprefs.GetString (SK.CacheSendedRequest, string.Empty));
            if (CacheSended == null) {
                CacheSended = new List<SocialRequests> ();
            }

            // Walks backwards so removing an entry does not shift unvisited ones. Example: Time
            // 1000, expiry 86400, now 87401 gives 87400 < 87401, so the entry is dropped.
            for (var i = CacheSended.Count - 1; i >= 0; i--) {
                var creq = CacheSended[i];
                if (creq.Time + _timeToSendCopyRequest < TormenexStatic.GetCurTime ()) {
                    CacheSended.Remove (creq);
                }
            }
            // Writes the pruned list back at once, so expired entries also leave storage.
            SaveCacheSendedReq ();

        }

        void SaveCacheSendedReq () {
            var sersended = JsonConvert.SerializeObject (CacheSended);
            Eprefs.SetString (SK.CacheSendedRequest, sersended);
        }

        /// <summary>
        /// Fills 16 bytes from a cryptographic RNG. BitConverter gives text like "AB-0F-…";
        /// removing the dashes and lowercasing yields 32 lowercase hex characters.
        /// </summary>
        public static string GenerateKey () {
            var bytes = new byte[16];
            using (var rng = new RNGCryptoServiceProvider ()) {
                rng.GetBytes (bytes);
            }
            var nik = BitConverter.ToString (bytes).Replace ("-", string.Empty).ToLowerInvariant ();
            return nik;
        }

        void RegisterLocal () {
            _tempKey = GenerateKey ();
            // Local registration sends the new key as the token and "-1" as the social user id.
            RegisterOnServer (_tempKey, SocialTypes.Local, "-1");
        }

        /// <summary>
        /// Links the current token to a social account, so it does nothing until a token exists.
        /// </summary>
        public void RegisterOnServer (SocialTypes social, string userSocId) {
            if (CheckToken ()) {
                return;
            }
            RegisterOnServer (_token, social, userSocId);
        }

        /// <summary>
        /// This overload skips the token check, which lets RegisterLocal and UserNotFound send a
        /// key that is not yet the token.
        /// </summary>
        public void RegisterOnServer (string token, SocialTypes social, string userSocId) {
            var sered = new Dictionary<string, string> () {
                { "type", "Register" },
                { "social_id", ((int) social).ToString () },
                { "user_socid", userSocId },
                { "token", token }
            };

            var sr = new ServerRequester (Config.UrlServer, sered, Config.SoltServer);
            // A Local reply adopts _tempKey as the token; any other type lets the reply itself
            // decide the token in OnCompliteRegisterSocial.
            if (social == SocialTypes.Local) {
                sr.OnComplete = OnCompliteRegisterFirst;
            } else {
                sr.OnComplete = OnCompliteRegisterSocial;
            }

            sr.OnError = OnErrorRegister;
            sr.StartRequest ();
        }

        /// <summary>
        /// Shared error handler for registration, friend uploads, sent requests and request
        /// listing; it only logs, so the caller's state stays as it was.
        /// </summary>
        void OnErrorRegister (string obj, int i) {
            Debug.LogWarning ("OnErrorRegister " + obj);
        }

        void OnCompliteRegisterFirst (string obj) {
            Debug.Log ("Register complite " + obj);
            // Stores _tempKey without inspecting the reply text.
            SetToken (_tempKey);
        }

        /// <summary>
        /// Updates memory and Eprefs together, so the next Init finds the same token.
        /// </summary>
        void SetToken (string newtoken) {
            _token = newtoken;
            Eprefs.SetString (SK.ServerSocialKey, _token);
        }

        void OnCompliteRegisterSocial (string obj) {
            Debug.Log (obj);
            var resp = SerializeProxy.DeserializeObject<ComplexResponse> (obj);
            if (resp == null) {
                Debug.LogError ("socRegResp is null");
                return;
            }
            // A reply of "-2" or "0" is only logged. Any other resp value is taken as the token
            // the server holds for this social account, and it replaces the local one when they
            // differ.
            switch (resp.resp) {
                case "-2":
                    Debug.Log ("Произошёл update пользователя");
                    break;
                case "0":
                    Debug.Log ("First update user vk");
                    break;
                default:
                    if (_token != resp.resp) {
                        Debug.LogWarning ("We need change token");
                        SetToken (resp.resp);
                    }
                    break;
            }

        }

        /// <summary>
        /// Uploads the friend list unless nothing changed since the last confirmed upload. The
        /// steps run in order: token check, list comparison, empty check, then the skip test.
        /// </summary>
        public void RegisterAppFriends (string[] curFriendList, string[] newFriendsList, SocialTypes social, string manualToken = "") {
            if (CheckToken ()) {
                return;
            }
            var isEq = curFriendList.ArraysEqual (newFriendsList);
            if (newFriendsList == null || newFriendsList.Length == 0) {
                Debug.Log ("newFriendsList zero");
                return;
            }
            Debug.Log ("RegisterAppFriends");
            // Only OnCompliteAppFriends sets this true, after a successful upload.
            var sentS = (ObscuredBool) Eprefs.GetBool (SK.VkFriendsIsRecived);

            // The upload is skipped only when both hold: the list is unchanged and the previous
            // upload was confirmed.
            if (sentS && isEq) {
                return;
            }

            var sered = new Dictionary<string, string> () {
                { "type", "UpdateFriends" },
                { "token", string.IsNullOrEmpty (manualToken) ? _token : manualToken },
                { "social_id", ((int) social).ToString () },
                { "friends", JsonConvert.SerializeObject (newFriendsList) }
            };
            // Cleared before sending, so a failed upload makes the next call resend even an
            // identical list.
            Eprefs.SetBool (SK.VkFriendsIsRecived, false);
            Debug.Log ("send to serv friends " + newFriendsList.ArrayToString ());
            var sr = new ServerRequester (Config.UrlServer, sered, Config.SoltServer);
            sr.OnComplete = OnCompliteAppFriends;
            sr.OnError = OnErrorRegister;
            sr.StartRequest ();
        }

        /// <summary>
        /// This overload always sends and never reads or clears the flag, but a success still sets
        /// it through OnCompliteAppFriends.
        /// </summary>
        public void RegisterAppFriends (List<FbUser> flist, SocialTypes social, string manualToken = "") {
            if (CheckToken ()) {
                return;
            }
            var fids = new List<string> ();
            foreach (var item in flist) {
                fids.Add (item.id);
            }
            var sered = new Dictionary<string, string> () {
                { "type", "UpdateFriends" },
                { "token", string.IsNullOrEmpty (manualToken) ? _token : manualToken },
                { "social_id", ((int) social).ToString () },
                { "friends", JsonConvert.SerializeObject (fids) }
            };
            var sr = new ServerRequester (Config.UrlServer, sered, Config.SoltServer);
            sr.OnComplete = OnCompliteAppFriends;
            sr.OnError = OnErrorRegister;
            sr.StartRequest ();
        }

        void OnCompliteAppFriends (string obj) {
            Debug.Log ("OnCompliteAppFriends " + obj);
            // Lets the array overload skip an identical list next time.
            Eprefs.SetBool (SK.VkFriendsIsRecived, true);
        }

        /// <summary>
        /// Sends a level score without a token check. The caller's callbacks receive the raw reply
        /// text, or the error text and an int code. A non-empty manualToken overrides _token, as in
        /// every method here.
        /// </summary>
        public void SendLevelHighScore (Action<string> Complete, Action<string, int> Error, int level, int hightscore,
            string manualToken = "") {
            var sered = new Dictionary<string, string> () {
                { "type", "SetNewScore" },
                { "token", string.IsNullOrEmpty (manualToken) ? _token : manualToken },
                { "score", hightscore.ToString () },
                { "level", level.ToString () }
            };
            var sr = new ServerRequester (Config.UrlServer, sered, Config.SoltServer);
            sr.OnComplete = Complete;
            sr.OnError = Error;
            sr.StartRequest ();
        }

        /// <summary>
        /// Asks for a level leaderboard; the reply is passed unparsed to Complete.
        /// </summary>
        public void GetLevelTop (Action<string> Complete, Action<string, int> Error, int level, string manualToken = "") {
            var sered = new Dictionary<string, string> () {
                { "type", "GetLevelTop" },
                { "token", string.IsNullOrEmpty (manualToken) ? _token : manualToken },
                { "level", level.ToString () }
            };
            var sr = new ServerRequester (Config.UrlServer, sered, Config.SoltServer);
            sr.OnComplete = Complete;
            sr.OnError = Error;
            sr.StartRequest ();
        }

        /// <summary>
        /// Identical to GetLevelTop except for the type value; level is still sent.
        /// </summary>
        public void GetGlobalTop (Action<string> Complete, Action<string, int> Error, int level,
            string manualToken = "") {
            var sered = new Dictionary<string, string> () {
                { "type", "GetGlobalTop" },
                { "token", string.IsNullOrEmpty (manualToken) ? _token : manualToken },
                { "level", level.ToString () }
            };
            var sr = new ServerRequester (Config.UrlServer, sered, Config.SoltServer);
            sr.OnComplete = Complete;
            sr.OnError = Error;
            sr.StartRequest ();
        }

        /// <summary>
        /// Asks for this player's rank on one level; no token check.
        /// </summary>
        public void GetPosOnLevel (Action<string> Complete, Action<string, int> Error, int level,
            string manualToken = "") {
            var sered = new Dictionary<string, string> () {
                { "type", "GetPosOnLvl" },
                { "token", string.IsNullOrEmpty (manualToken) ? _token : manualToken },
                { "level", level.ToString () }
            };
            var sr = new ServerRequester (Config.UrlServer, sered, Config.SoltServer);
            sr.OnComplete = Complete;
            sr.OnError = Error;
            sr.StartRequest ();
        }

        /// <summary>
        /// Asks for this player's global rank; level is still sent, and there is no token check.
        /// </summary>
        public void GetGlobalPos (Action<string> Complete, Action<string, int> Error, int level,
            string manualToken = "") {
            var sered = new Dictionary<string, string> () {
                { "type", "GetGlobalPos" },
                { "token", string.IsNullOrEmpty (manualToken) ? _token : manualToken },
                { "level", level.ToString () }
            };
            var sr = new ServerRequester (Config.UrlServer, sered, Config.SoltServer);
            sr.OnComplete = Complete;
            sr.OnError = Error;
            sr.StartRequest ();
        }

        void OnCompliteSendHighScores (string responce) {
            // Only logs the reply.
            Debug.Log ("OnCompliteSendHighScores " + responce);

        }

        /// <summary>
        /// Levels are sent as a JSON array, e.g. {1,2,3} becomes "[1,2,3]". The reply is only
        /// logged by OnCompliteGetHighScores.
        /// </summary>
        public void GetHighScoresOnLevels (int[] levels, string manualToken = "") {
            if (CheckToken ()) {
                return;
            }
            var sered = new Dictionary<string, string> () {
                { "type", "GetFriendsScore" },
                { "token", string.IsNullOrEmpty (manualToken) ? _token : manualToken },
                { "levels", JsonConvert.SerializeObject (levels) }
            };
            var sr = new ServerRequester (Config.UrlServer, sered, Config.SoltServer);
            sr.OnComplete = OnCompliteGetHighScores;
            sr.OnError = OnErrorGetHighScores;
            sr.StartRequest ();
        }

        void OnErrorGetHighScores (string responce, int i) {
            Debug.Log ("OnErrorGetHighScores " + responce);
            // Error code 3 is handled as an unknown user and starts a re-registration.
            if (i == 3) {
                UserNotFound ();
            }
        }

        void OnCompliteGetHighScores (string responce) {
            Debug.Log ("OnCompliteGetHighScores " + responce);

        }

        /// <summary>
        /// Runs only while a token exists. It moves the token into _tempKey, clears _token and
        /// registers that same key as Local, so OnCompliteRegisterFirst restores it. Until then
        /// guarded calls are skipped. If registration fails, _token stays null for this session,
        /// but Eprefs still holds the old token for the next launch.
        /// </summary>
        void UserNotFound () {
            if (CheckToken ()) {
                return;
            }
            Debug.LogWarning ("User Not Found");
            _tempKey = _token;
            _token = null;
            RegisterOnServer (_tempKey, SocialTypes.Local, "-1");
        }

        /// <summary>
        /// The callback receives the raw reply; errors go to OnErrorGetMaxLevels, which applies the
        /// same code-3 re-registration.
        /// </summary>
        public void GetFriendsMaxLevels (Action<string> callback, string manualToken = "") {
            if (CheckToken ()) {
                return;
            }
            var sered = new Dictionary<string, string> () {
                { "type", "GetFriendsMaxLevels" },
                { "token", string.IsNullOrEmpty (manualToken) ? _token : manualToken }
            };
            var sr = new ServerRequester (Config.UrlServer, sered, Config.SoltServer);
            sr.OnComplete = callback;
            sr.OnError = OnErrorGetMaxLevels;
            sr.StartRequest ();
        }

        void OnErrorGetMaxLevels (string responce, int i) {
            Debug.Log ("OnErrorGetHighScores " + responce);
            if (i == 3) {
                UserNotFound ();
            }
        }

        /// <summary>
        /// Wraps one id in a list so single and mass sends share one path.
        /// </summary>
        public void SendRequest (string fid, SocialTypes socialId, SocialRequest reqType, string manualToken = "") {
            SendRequestMass (new List<string> () { fid },
                socialId,
                reqType,
                manualToken);
        }

        /// <summary>
        /// Parses a single sent request from the reply, stamps it with the current time and saves
        /// the cache.
        /// </summary>
        void OnCompliteReq (string resp) {
            Debug.Log ("OnCompliteInvite " + resp);
            var sr = SerializeProxy.DeserializeObject<SocialRequests> (resp);
            if (sr != null) {
                Debug.Log (sr);
                sr.Time = (int) TormenexStatic.GetCurTime ();
                CacheSended.Add (sr);
                SaveCacheSendedReq ();
            }
        }

        /// <summary>
        /// reqType and socialId travel as their enum integer values, and usersSocID as serialized
        /// text of the id list.
        /// </summary>
        public void SendRequestMass (List<string> fids, SocialTypes socialId, SocialRequest reqType,
            string manualToken = "") {
            if (CheckToken ()) {
                return;
            }
            var sered = new Dictionary<string, string> () {
                { "type", "SendRequest" },
                { "token", string.IsNullOrEmpty (manualToken) ? _token : manualToken },
                { "reqType", ((int) reqType).ToString () },
                { "socialId", ((int) socialId).ToString () },
                { "usersSocID", SerializeProxy.SerializeObject (fids) }
            };
            Debug.Log (sered);
            var sr = new ServerRequester (Config.UrlServer, sered, Config.SoltServer);
            sr.OnComplete = OnCompliteReqMass;
            sr.OnError = OnErrorRegister;
            sr.StartRequest ();
        }

        /// <summary>
        /// The reply's id field is itself JSON text mapping server request ids to social user ids,
        /// and ParseId decodes it.
        /// </summary>
        void OnCompliteReqMass (string resp) {
            Debug.Log ("OnCompliteInvite " + resp);
            var sr = SerializeProxy.DeserializeObject<SocialRequestsMass> (resp);
            if (sr == null) {
                return;
            }
            Debug.Log ("OnCompliteInvite sr");
            sr.ParseId ();
            if (sr.pairIdSocId.Count == 0) {
                return;
            }
            Debug.Log ("OnCompliteInvite " + sr.pairIdSocId.DictToString ());
            // Each pair becomes its own cache entry, e.g. {"15":12345} gives id 15 and user_socid
            // "12345". Social and request type are shared and the time is stamped now. The cache
            // is saved once after the loop.
            foreach (var item2 in sr.pairIdSocId) {
                SocialRequests tr = new SocialRequests () {
                    id = item2.Key,
                    user_socid = item2.Value.ToString (),
                    social_id = sr.social_id,
                    request_type = sr.request_type,
                    Time = (int) TormenexStatic.GetCurTime ()
                };
                Debug.Log ("Add item to CacheSended");
                CacheSended.Add (tr);
            }
            SaveCacheSendedReq ();
        }

        /// <summary>
        /// Adds entries with id -1 for the given social ids without saving them; they reach Eprefs
        /// only when a later save writes CacheSended.
        /// </summary>
        public void ManualAddToReqCache (List<string> ids, SocialTypes sid, SocialRequest sr) {
            foreach (var item in ids) {
                SocialRequests tr = new SocialRequests () {
                    id = -1,
                    user_socid = item,
                    social_id = sid,
                    request_type = sr,
                    Time = (int) TormenexStatic.GetCurTime ()
                };
                Debug.Log ("Add item to CacheSended");
                CacheSended.Add (tr);
            }
        }

        public void GetAllReqToMe (string manualToken = "") {
            if (CheckToken ()) {
                return;
            }
            var sered = new Dictionary<string, string> () {
                { "type", "GetAllReqToMe" },
                { "token", string.IsNullOrEmpty (manualToken) ? _token : manualToken }
            };
            var sr = new ServerRequester (Config.UrlServer, sered, Config.SoltServer);
            sr.OnComplete = OnGetAllReqToMe;
            sr.OnError = OnErrorRegister;
            sr.StartRequest ();
        }

        /// <summary>
        /// The reply is double-encoded: an outer ComplexResponse whose resp is JSON text for an
        /// array of SocialRequests.
        /// </summary>
        void OnGetAllReqToMe (string responce) {
            Debug.Log ("OnGetAllReqToMe " + responce);
            var headresp = SerializeProxy.DeserializeObject<ComplexResponse> (responce);
            Debug.Log ("DATA " + headresp + "   RESP " + (headresp != null ? headresp.resp : null));
            if (headresp == null || headresp.resp == null) {
                return;
            }
            var respArr = SerializeProxy.DeserializeObject<SocialRequests[]> (headresp.resp);
            Debug.Log ("REQS " + respArr);
            // An empty array returns before assigning, so the previous AllReqToMe stays and no
            // broadcast fires.
            if (respArr == null || respArr.Length == 0) {
                return;
            }
            Debug.Log ("REQUEST " + respArr.ArrayToString ());
            AllReqToMe = new List<SocialRequests> (respArr);
            Messenger.Broadcast (SocialEvents.UpdateAllReqToMe.ToString ());
        }

        public void ApproveDisapproveRequest (int reqId, bool approve = true, string manualToken = "") {
            if (CheckToken ()) {
                return;
            }
            var sered = new Dictionary<string, string> () {
                { "type", "ApproveDisapprove" },
                { "token", string.IsNullOrEmpty (manualToken) ? _token : manualToken },
                { "reqid", reqId.ToString () },
                { "state", approve ? 1.ToString () : (-1).ToString () }
            };
            var sr = new ServerRequester (Config.UrlServer, sered, Config.SoltServer);
            sr.OnComplete = OnApproveRequest;
            sr.OnError = OnErrorApproveRequest;
            sr.StartRequest ();
        }

        /// <summary>
        /// For each id, removes the first match from each list and approves or collects it; one id
        /// can match in both lists. The break after Remove is required, since changing a List
        /// during foreach makes the next step throw. The lists change before any server reply, and
        /// both events broadcast once at the end.
        /// </summary>
        public void MassApprove (List<int> ids) {
            foreach (var item in ids) {
                foreach (var itemre in AllReqToMe) {
                    if (itemre.id == item) {
                        AllReqToMe.Remove (itemre);
                        ApproveDisapproveRequest (item);
                        break;
                    }
                }
                foreach (var itemre in AllReqToCollect) {
                    if (itemre.id == item) {
                        AllReqToCollect.Remove (itemre);
                        CollectRequest (item);
                        break;
                    }
                }
            }

            Messenger.Broadcast (SocialEvents.UpdateAllReqToMe.ToString ());
            Messenger.Broadcast (SocialEvents.UpdateAllReqToCollect.ToString ());
        }

        void OnErrorApproveRequest (string responce, int i) {
            Debug.Log ("OnErrorApproveReques " + responce);
        }

        void OnApproveRequest (string responce) {
            Debug.Log ("OnApproveReques " + responce);
        }

        /// <summary>
        /// Fetches requests of this user that were approved and await collection; the reply is
        /// handled by OnGetAllMyApprovedReq.
        /// </summary>
        public void GetAllMyApprovedReq (string manualToken = "") {
            if (CheckToken ()) {
                return;
            }
            var sered = new Dictionary<string, string> () {
                { "type", "GetAllMyApprovedReq" },
                { "token", string.IsNullOrEmpty (manualToken) ? _token : manualToken }
            };
            var sr = new ServerRequester (Config.UrlServer, sered, Config.SoltServer);
            sr.OnComplete = OnGetAllMyApprovedReq;
            sr.OnError = OnErrorRegister;
            sr.StartRequest ();
        }

        void OnGetAllMyApprovedReq (string responce) {
            var resp = SerializeProxy.DeserializeObject<ComplexResponse> (responce);
            if (resp == null || resp.resp == null) {
                return;
            }
            // Uses the same double encoding as OnGetAllReqToMe; an empty array keeps the old list
            // and skips the broadcast.
            var respArr = SerializeProxy.DeserializeObject<SocialRequests[]> (resp.resp);
            if (respArr == null || respArr.Length == 0) {
                return;
            }
            AllReqToCollect = new List<SocialRequests> (respArr);
            Messenger.Broadcast (SocialEvents.UpdateAllReqToCollect.ToString ());
        }

        public void CollectRequest (int requestId, string manualToken = "") {
            if (CheckToken ()) {
                return;
            }
            var sered = new Dictionary<string, string> () {
                { "type", "CollectRequest" },
                { "token", string.IsNullOrEmpty (manualToken) ? _token : manualToken },
                { "reqid", requestId.ToString () }
            };
            var sr = new ServerRequester (Config.UrlServer, sered, Config.SoltServer);
            sr.OnComplete = OnCollectRequest;
            sr.OnError = OnErrorCollectRequest;
            sr.StartRequest ();
        }

        void OnCollectRequest (string responce) {
            Debug.Log ("OnCollectRequest " + responce);
            // Broadcast only on success; OnErrorCollectRequest just logs.
            Messenger.Broadcast (SocialEvents.CollectRequest.ToString ());
        }

        void OnErrorCollectRequest (string responce, int errocode) {
            Debug.Log ("OnErrorCollectRequest " + responce);
        }

        /// <summary>
        /// Returns true when there is no token, meaning the caller should stop; the log appears
        /// only in debug builds.
        /// </summary>
        bool CheckToken () {
            if (Debug.isDebugBuild && string.IsNullOrEmpty (_token)) {
                Debug.Log ("Token is null");
            }
            return string.IsNullOrEmpty (_token);
        }
    }

    public class HighScoreView {

        public string PhotoMd5;
        public int ScoreCount;
    }

    /// <summary>
    /// The reply envelope: resp carries a status string, a token, or nested JSON text.
    /// </summary>
    public class ComplexResponse {
        public string resp;
    }

    [Serializable] public class SocialScore {
        public int Score;
        public int Level;
        public int UserId;
        public int SocialId;
        public string UserSocId;

        public override string ToString () {
            return string.Format ("uid {0} lvl {1} score {2} socId {3} usocId {4}",
                UserId,
                Level,
                Score,
                SocialId,
                UserSocId);
        }
    }

    /// <summary>
    /// A single social request. Time is set on the client, and ManualAddToReqCache uses id -1 for
    /// entries the server never numbered.
    /// </summary>
    [Serializable] public class SocialRequests {
        public int id;
        public string user_socid;
        public SocialRequest request_type;
        public SocialTypes social_id;
        public int Time;

        public override string ToString () {
            return string.Format ("id {3} usocId {0} reqt {1} socId {2} ",
                user_socid,
                request_type,
                social_id,
                id);
        }

    }

    /// <summary>
    /// The reply to a mass send; pairIdSocId stays null until ParseId decodes the JSON text in id.
    /// </summary>
    public class SocialRequestsMass {
        public string id;
        public SocialRequest request_type;
        public SocialTypes social_id;
        public int Time;

        public Dictionary<int, long> pairIdSocId;

        public override string ToString () {
            return string.Format ("id {2} usocId {0} reqt {1}",
                request_type,
                social_id,
                pairIdSocId.DictToString ());
        }

        public void ParseId () {
            pairIdSocId = SerializeProxy.DeserializeObject<Dictionary<int, long>> (id);
        }

    }

    /// <summary>
    /// Lets the config asset be created from the editor menu. SocialServer.Config must be assigned,
    /// because every send reads both of its fields.
    /// </summary>
    [CreateAssetMenu (fileName = "SocialServerConfig", menuName = "Tormenex/SocialServerConfig", order = 1)]
    public class SocialServerConfig : ScriptableObject {
        public string SoltServer;
        public string UrlServer;
    }
}

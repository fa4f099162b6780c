// Stand-in for the game's social server (users by device token and social ids, friends, life requests between
// users, level scores and tops) and for the tops switch: the social part of the game server stand-in.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using Newtonsoft.Json;

namespace GameServerStandIn
{
    /// <summary>
    /// POST /social: a signed form (fields, and "sign" = MD5 of the values in ordinal key order, then the salt
    /// of Resources/SocialServerConfig.json) whose "type" names the call. Answers are the game's: JSON
    /// {"resp":"..."} (a status, a token, or a JSON text of records), a bare number for positions, the
    /// mass-send record, or {"error":n,"message":...} (1 bad sign, 2 no such request, 3 unknown user, 4 bad
    /// call). GET /tops answers whether the player tops are on ("1"). All state is in memory.
    /// </summary>
    public partial class GameServer
    {
        /// <summary>Social network numbers as the client sends them (SelriRex.SocialTypes).</summary>
        public const int SocialLocal = 1;
        /// <summary>Request states: sent, approved (the life is on its way), refused, collected.</summary>
        public const int RequestSent = 0, RequestApproved = 1, RequestRefused = -1, RequestCollected = 2;

        public class SocialUser
        {
            public int Id;
            public string Token;
            /// <summary>Social network number to the user's id there.</summary>
            public readonly Dictionary<int, string> SocialIds = new Dictionary<int, string>();
            /// <summary>Social network number to the ids of friends there.</summary>
            public readonly Dictionary<int, List<string>> Friends = new Dictionary<int, List<string>>();
            /// <summary>Level to best score.</summary>
            public readonly Dictionary<int, int> Scores = new Dictionary<int, int>();
        }

        public class SocialRequestRecord
        {
            public int Id;
            public int FromUser;
            public int Social;
            public string ToSocialId;
            public int Type;
            public int State;
            public int Time;
        }

        /// <summary>Whether the tops are on, as GET /tops tells the client.</summary>
        public bool TopsActive = true;
        /// <summary>The users and the requests; lock SocialUsers to read or change either while running.</summary>
        public readonly List<SocialUser> SocialUsers = new List<SocialUser>();
        public readonly List<SocialRequestRecord> SocialRequests = new List<SocialRequestRecord>();
        /// <summary>The type of every signed call, in order (lock SocialUsers to read it while running).</summary>
        public readonly List<string> SocialCalls = new List<string>();
        private string socialSalt;

        partial void AddSocialRoutes(Dictionary<string, Func<HttpListenerRequest, string>> table)
        {
            table["/social"] = request =>
            {
                var form = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
                lock (SocialUsers) return Social(form);
            };
            table["/tops"] = request => TopsActive ? "1" : "0";
        }

        /// <summary>The user holding the token, or null.</summary>
        public SocialUser UserByToken(string token)
        {
            lock (SocialUsers) return SocialUsers.FirstOrDefault(u => !string.IsNullOrEmpty(token) && u.Token == token);
        }

        private static string Error(int code, string message)
        {
            return JsonConvert.SerializeObject(new { error = code, message });
        }

        private static string Resp(string resp)
        {
            return JsonConvert.SerializeObject(new { resp });
        }

        private string Salt()
        {
            return socialSalt ?? (socialSalt = ResourceValue("SocialServerConfig", "SoltServer"));
        }

        /// <summary>Whether the form's "sign" is the MD5 of its other values in ordinal key order, then the salt.</summary>
        private static bool SignIsRight(NameValueCollection form, string salt)
        {
            var keys = form.AllKeys.Where(k => k != null && k != "sign").OrderBy(k => k, StringComparer.Ordinal);
            var text = string.Concat(keys.Select(k => form[k])) + salt;
            return string.Equals(Md5(text), form["sign"], StringComparison.OrdinalIgnoreCase);
        }

        private static int Int(NameValueCollection form, string key)
        {
            int value;
            return int.TryParse(form[key], out value) ? value : 0;
        }

        private static int Now()
        {
            return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        private string Social(NameValueCollection form)
        {
            if (!SignIsRight(form, Salt())) return Error(1, "bad sign");
            var type = form["type"];
            SocialCalls.Add(type);
            var token = form["token"];
            if (type == "Register") return Register(token, Int(form, "social_id"), form["user_socid"]);
            var user = SocialUsers.FirstOrDefault(u => !string.IsNullOrEmpty(token) && u.Token == token);
            if (user == null) return Error(3, "unknown user");
            switch (type)
            {
                case "UpdateFriends":
                    user.Friends[Int(form, "social_id")] = JsonConvert.DeserializeObject<List<string>>(form["friends"] ?? "[]") ?? new List<string>();
                    return Resp(user.Friends[Int(form, "social_id")].Count.ToString());
                case "SetNewScore":
                {
                    int level = Int(form, "level"), score = Int(form, "score");
                    int best;
                    if (!user.Scores.TryGetValue(level, out best) || best < score) user.Scores[level] = score;
                    return LevelOrder(level).IndexOf(user).ToString();
                }
                case "GetLevelTop":
                {
                    int level = Int(form, "level");
                    return Resp(TopRows(LevelOrder(level), u => u.Scores[level], u => level));
                }
                case "GetPosOnLvl":
                    return Position(LevelOrder(Int(form, "level")), user);
                case "GetGlobalTop":
                {
                    int level = Int(form, "level");
                    return Resp(TopRows(GlobalOrder(level), u => Total(u, level), u => u.Scores.Keys.Max()));
                }
                case "GetGlobalPos":
                    return Position(GlobalOrder(Int(form, "level")), user);
                case "GetFriendsScore":
                {
                    var levels = JsonConvert.DeserializeObject<int[]>(form["levels"] ?? "[]") ?? new int[0];
                    var scores = new List<object>();
                    foreach (var friend in FriendsOf(user))
                        foreach (var level in levels.Where(l => friend.Item1.Scores.ContainsKey(l)))
                            scores.Add(Score(friend.Item1, friend.Item2, level));
                    return Resp(JsonConvert.SerializeObject(scores));
                }
                case "GetFriendsMaxLevels":
                    return Resp(JsonConvert.SerializeObject(FriendsOf(user).Where(f => f.Item1.Scores.Count > 0)
                        .Select(f => Score(f.Item1, f.Item2, f.Item1.Scores.Keys.Max())).ToList()));
                case "SendRequest":
                    return SendRequest(user, Int(form, "socialId"), Int(form, "reqType"),
                        JsonConvert.DeserializeObject<List<string>>(form["usersSocID"] ?? "[]") ?? new List<string>());
                case "GetAllReqToMe":
                    // Requests to me not yet answered, each with the sender's id in that network.
                    return Resp(JsonConvert.SerializeObject(SocialRequests
                        .Where(r => r.State == RequestSent && IsMine(user, r))
                        .Select(r => Record(r, SocialUsers.First(u => u.Id == r.FromUser).SocialIds.TryGetValue(r.Social, out var from) ? from : "-1"))
                        .ToList()));
                case "ApproveDisapprove":
                {
                    var request = SocialRequests.FirstOrDefault(r => r.Id == Int(form, "reqid") && r.State == RequestSent && IsMine(user, r));
                    if (request == null) return Error(2, "no such request");
                    request.State = Int(form, "state") == 1 ? RequestApproved : RequestRefused;
                    return Resp(request.State.ToString());
                }
                case "GetAllMyApprovedReq":
                    // My requests that their receivers answered with a life, each with the receiver's id.
                    return Resp(JsonConvert.SerializeObject(SocialRequests
                        .Where(r => r.FromUser == user.Id && r.State == RequestApproved)
                        .Select(r => Record(r, r.ToSocialId)).ToList()));
                case "CollectRequest":
                {
                    var request = SocialRequests.FirstOrDefault(r => r.Id == Int(form, "reqid") && r.FromUser == user.Id && r.State == RequestApproved);
                    if (request == null) return Error(2, "no such request");
                    request.State = RequestCollected;
                    return Resp(request.State.ToString());
                }
            }
            return Error(4, "unknown call " + type);
        }

        /// <summary>
        /// A local registration makes the token a user ("0", or "-2" when it is one already). A social one links
        /// the account to the token's user ("0" the first time, "-2" again), or, when another user holds that
        /// account, answers that user's token, which the device takes from then on.
        /// </summary>
        private string Register(string token, int social, string socialId)
        {
            if (string.IsNullOrEmpty(token)) return Error(4, "no token");
            var user = SocialUsers.FirstOrDefault(u => u.Token == token);
            if (social != SocialLocal && !string.IsNullOrEmpty(socialId))
            {
                var holder = SocialUsers.FirstOrDefault(u => u.SocialIds.TryGetValue(social, out var id) && id == socialId);
                if (holder != null && holder != user) return Resp(holder.Token);
            }
            var known = user != null;
            if (user == null)
            {
                user = new SocialUser { Id = SocialUsers.Count + 1, Token = token };
                SocialUsers.Add(user);
            }
            if (social == SocialLocal) return Resp(known ? "-2" : "0");
            known = user.SocialIds.ContainsKey(social);
            user.SocialIds[social] = socialId;
            return Resp(known ? "-2" : "0");
        }

        /// <summary>One request per receiver; the answer maps each new request's id to its receiver's id.</summary>
        private string SendRequest(SocialUser user, int social, int type, List<string> to)
        {
            var ids = new Dictionary<int, long>();
            foreach (var socialId in to)
            {
                var request = new SocialRequestRecord
                {
                    Id = SocialRequests.Count + 1, FromUser = user.Id, Social = social, ToSocialId = socialId, Type = type,
                    State = RequestSent, Time = Now()
                };
                SocialRequests.Add(request);
                long number;
                long.TryParse(socialId, out number);
                ids[request.Id] = number;
            }
            return JsonConvert.SerializeObject(new { id = JsonConvert.SerializeObject(ids), request_type = type, social_id = social, Time = Now() });
        }

        private static bool IsMine(SocialUser user, SocialRequestRecord request)
        {
            return user.SocialIds.TryGetValue(request.Social, out var id) && id == request.ToSocialId;
        }

        private static object Record(SocialRequestRecord r, string socialId)
        {
            return new { id = r.Id, user_socid = socialId, request_type = r.Type, social_id = r.Social, Time = r.Time };
        }

        /// <summary>The user's friends who play: the registered users whose id in a network is in its list.</summary>
        private List<Tuple<SocialUser, int>> FriendsOf(SocialUser user)
        {
            var friends = new List<Tuple<SocialUser, int>>();
            foreach (var list in user.Friends)
                foreach (var other in SocialUsers)
                    if (other != user && other.SocialIds.TryGetValue(list.Key, out var id) && list.Value.Contains(id))
                        friends.Add(Tuple.Create(other, list.Key));
            return friends;
        }

        private static object Score(SocialUser user, int social, int level)
        {
            return new { Score = user.Scores[level], Level = level, UserId = user.Id, SocialId = social, UserSocId = user.SocialIds[social] };
        }

        /// <summary>The users with a score on the level, best first (earlier users first on a tie).</summary>
        private List<SocialUser> LevelOrder(int level)
        {
            return SocialUsers.Where(u => u.Scores.ContainsKey(level)).OrderByDescending(u => u.Scores[level]).ThenBy(u => u.Id).ToList();
        }

        private static int Total(SocialUser user, int level)
        {
            return user.Scores.Where(s => s.Key <= level).Sum(s => s.Value);
        }

        /// <summary>The users with scores, by their summed scores of the levels up to the given one, best first.</summary>
        private List<SocialUser> GlobalOrder(int level)
        {
            return SocialUsers.Where(u => u.Scores.Count > 0).OrderByDescending(u => Total(u, level)).ThenBy(u => u.Id).ToList();
        }

        /// <summary>Zero-based place in the order; one past the last when the user has no place in it.</summary>
        private static string Position(List<SocialUser> order, SocialUser user)
        {
            var index = order.IndexOf(user);
            return (index < 0 ? order.Count : index).ToString();
        }

        /// <summary>The first ten rows of a top, as the client's UserForTop records, in a JSON text.</summary>
        private static string TopRows(List<SocialUser> order, Func<SocialUser, int> score, Func<SocialUser, int> level)
        {
            return JsonConvert.SerializeObject(order.Take(10).Select(u => new
            {
                user_id = u.Id.ToString(), level = level(u).ToString(), score = score(u).ToString()
            }).ToList());
        }
    }
}

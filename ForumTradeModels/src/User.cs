/*
 * Models users and their access flags. User holds the stored record and builds password hashes and
 * restore codes, UserAccess encodes one flag with an optional value as text, and UserCache is an
 * in-memory copy filled from a User. Fill rebuilds the cache's access list and parses the Block,
 * Sign and SignPro values into expiry times, which the sign checks compare against local now.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using ForumTrade.Models.Clasterization;
using QiwiApiSharp.Entities;

namespace ForumTrade.Models
{
    public enum UserLabelEnum : byte
    {
        Users = 0,
        NoLabel = 1,
        Blocked = 2,
        Admin = 3
    }

    /// <summary>
    /// Codes are grouped: 1 to 4 basic, 20 technical, and 100 and above moderator.
    /// UserCache.IsAdmin treats every code from 100 up as admin, so new moderator flags must stay
    /// in that range.
    /// </summary>
    public enum UserAccessEnum : byte
    {
        //== Базовый символ доступа ==
        Block = 1,
        Sign = 2,
        SignPro = 3,
        SupportTalks = 4,

        //== Технические символы доступа ==
        PoolGroupId = 20,

        //== Модераторские символы доступа ==
        ReadTradePrivateTalks = 100,
        DenySendScam = 101,
        StatisticSumDrawIns = 102,
        IncomeViewer = 103,
        AcceptP2PDrawOutRequests = 104,
        ChangeMaxP2POut = 105,
        NotifyBeforeDrawOuts = 106,
        NotifyAfterDrawIns = 107,
        ForceSign = 108,
        ChangeNickames = 109,
        ReadPSPPrivateTalks = 110,
        ReadP2PTradePrivateTalks = 111
    }

    public class User
    {
        /// <summary>
        /// Appends the nickname and a fixed string to the password, hashes the UTF-8 bytes with
        /// SHA-256 and returns 64 uppercase hex characters with no dashes; renaming a user changes
        /// the hash of the same password.
        /// </summary>
        public static string GetPasswordHash(string password, string nickname)
        {
            string passHashInit = password + nickname + "PASSWORD_SALT_PLACEHOLDER";
            return BitConverter.ToString(SHA256.HashData(Encoding.UTF8.GetBytes(passHashInit))).Replace("-", string.Empty);
        }

        /// <summary>
        /// One shared cryptographic generator supplies the restore code bytes.
        /// </summary>
        private static readonly RandomNumberGenerator restoreCodeRng = RandomNumberGenerator.Create();
        public int Id { get; set; }
        public string Nickname { get; set; }
        public string Login { get; set; }
        public string PasswordHash { get; set; }
        public string Phone { get; set; }

        [DefaultValue("")] public string Description { get; set; }
        [DefaultValue("")] public string FotoFile { get; set; }
        [DefaultValue("")] public string RestoreCode { get; set; }

        public UserAccess[] Access { get; set; }
        public UserLabelEnum Label { get; set; }
        public DateTime Created { get; set; }

        /// <summary>
        /// Matches on both flag and value. With the default empty value, only entries whose Value
        /// is exactly "" count, and a null Access array gives false.
        /// </summary>
        public bool HasAccess(UserAccessEnum access, string value = "")
        {
            if (Access == null)
            {
                return false;
            }

            foreach (UserAccess accessItem in Access)
            {
                if (accessItem.Access == access && accessItem.Value == value)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Draws four pairs of random bytes from the shared generator and prints each pair as four
        /// uppercase hex digits joined by dashes, giving a shape like "1A2B-3C4D-5E6F-7081".
        /// </summary>
        public static string GenerateRestoreCode(Random rnd)
        {
            var strs = new List<string>();
            for (int n = 0; n < 4; n++)
            {
                byte[] numberHex = new byte[2];
                restoreCodeRng.GetBytes(numberHex);
                string numberHexBuffString = BitConverter.ToString(numberHex).Replace("-", string.Empty);
                strs.Add(numberHexBuffString);
            }

            return string.Join("-", strs);
        }
    }

    public class UserAccess
    {
        public UserAccessEnum Access { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// Encodes the numeric code, a bar, then the value, e.g. AcceptP2PDrawOutRequests with an
        /// empty value gives "104|".
        /// </summary>
        public override string ToString()
        {
            return ((int)Access) + "|" + Value;
        }

        /// <summary>
        /// Reverses ToString: "104|" gives code 104 with value "", "2|x|y" keeps only "x", and an
        /// empty leading part returns null. A non-numeric code makes int.Parse throw, and any
        /// number is cast without checking that it is a defined flag.
        /// </summary>
        public static UserAccess FromString(string s)
        {
            var buff = s.Split('|');
            if (buff.Length == 0)
            {
                return null;
            }

            if (buff[0] == "")
            {
                return null;
            }

            var accessN = int.Parse(buff[0]);
            string value = "";
            if (buff.Length > 1)
            {
                value = buff[1];
            }

            return new UserAccess {Access = (UserAccessEnum) accessN, Value = value};
        }

        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != typeof(UserAccess))
            {
                return false;
            }

            var a = obj as UserAccess;

            return a.Access == Access && a.Value == Value;
        }
    }

    public class UserAccessTimed
    {
        public DateTime UntilTime { get; set; }
        public UserAccessEnum Access { get; set; }
    }

    public class UserCache
    {
        public UserCache(User user)
        {
            Id = user.Id;
            Nickname = user.Nickname;
            Fill(user);
            Created = user.Created;
            Phone = user.Phone;
            PasswordHash = user.PasswordHash;
        }

        public int Id { get; private set; }

        public string Nickname { get; private set; }
        public string PasswordHash { get; set; } = "";
        public string Phone { get; set; }
        public string Description { get; set; }
        public string FotoFile { get; set; }
        public string RestoreCode { get; set; }
        public UserLabelEnum Label { get; set; }
        public DateTime Created { get; private set; }
        /// <summary>
        /// Expiry times parsed from the Block, Sign and SignPro flags; rebuilt on every Fill.
        /// </summary>
        public Dictionary<UserAccessEnum, DateTime> AccessTimes { get; } = new Dictionary<UserAccessEnum, DateTime>();
        public List<UserAccess> Access { get; set; }
        public UserReputation Reputation { get; set; }
        public bool IsOnline { get; set; }
        public DateTime WasOnline { get; set; } = new DateTime(2000, 1, 1);

        public bool IsAdmin
        {
            get { return Access.Any(a => (int) a.Access >= 100) || Label == UserLabelEnum.Admin; }
        }

        /// <summary>
        /// Can be called again to refresh the cache. The access array is copied into a new list
        /// holding the same UserAccess objects, and AccessTimes is cleared first so flags removed
        /// from the user no longer count.
        /// </summary>
        public void Fill(User user)
        {
            Description = user.Description;
            FotoFile = user.FotoFile;
            Label = user.Label;
            Phone = user.Phone;
            PasswordHash = user.PasswordHash;
            RestoreCode = user.RestoreCode;

            if (user.Access == null)
            {
                Access = new List<UserAccess>();
            }
            else
            {
                Access = user.Access.ToList();
            }

            AccessTimes.Clear();

            foreach (var access in Access)
            {
                // A value that DateTime.Parse rejects is swallowed, so that flag gets no expiry
                // and the sign checks treat it as absent; if a flag appears twice, the last
                // parsable value wins.
                try
                {
                    switch (access.Access)
                    {
                        case UserAccessEnum.Block:
                            AccessTimes[UserAccessEnum.Block] = DateTime.Parse(access.Value);
                            break;

                        case UserAccessEnum.Sign:
                            AccessTimes[UserAccessEnum.Sign] = DateTime.Parse(access.Value);
                            break;

                        case UserAccessEnum.SignPro:
                            AccessTimes[UserAccessEnum.SignPro] = DateTime.Parse(access.Value);
                            break;
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        public DateTime GetSignTime()
        {
            if (AccessTimes.TryGetValue(UserAccessEnum.Sign, out var un))
            {
                return un;
            }

            // Tick zero is the earliest DateTime, so a missing sign never counts as active.
            return new DateTime(0);
        }

        public DateTime GetSignProTime()
        {
            if (AccessTimes.TryGetValue(UserAccessEnum.SignPro, out var un))
            {
                return un;
            }

            return new DateTime(0);
        }

        public bool HasSign()
        {
            // A sign is active only while the stored time is later than local now; a time equal to
            // now already counts as expired.
            return DateTime.Now < GetSignTime();
        }

        public bool HasSignPro()
        {
            return DateTime.Now < GetSignProTime();
        }

        public bool HasAccess(UserAccess access)
        {
            return HasAccess(access.Access, access.Value);
        }

        public bool HasAccess(UserAccessEnum access, string value)
        {
            if (Access == null)
            {
                return false;
            }

            // The value must match exactly, so a Sign entry holding a time is found only by
            // passing that same time text.
            return Access.Where(a => a.Access == access && a.Value == value).Count() > 0;
        }

        public bool HasAccess(UserAccessEnum access)
        {
            if (Access == null)
            {
                return false;
            }

            // Ignores the value, so any entry of the flag counts, including expired timed ones.
            return Access.Where(a => a.Access == access).Count() > 0;
        }

        public string GetEncodedNickname()
        {
            // Joins nickname, numeric label and online flag with '!', e.g. "bob" with Admin and
            // online gives "bob!3!True".
            return $"{Nickname}!{(int)Label}!{IsOnline}";
        }

        public AuthToken CreateAuthToken(TimeSpan timeSpan)
        {
            return AuthToken.CreateToken(this, timeSpan);
        }
    }
}

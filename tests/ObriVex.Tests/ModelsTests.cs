using System;
using System.Threading.Tasks;
using ForumTrade.Models;
using QiwiApiSharp.Entities;
using Xunit;
using static ForumTrade.Models.P2P;

namespace ObriVex.Tests
{
    public class ModelsTests
    {
        private static User SampleUser(UserLabelEnum label, params string[] access)
        {
            // Each access string is parsed by UserAccess.FromString, in the form "code|value" as
            // asserted further down, e.g. "20|17".
            return new User { Id = 5, Nickname = "trader", Label = label, Access = Array.ConvertAll(access, UserAccess.FromString) };
        }

        [Fact]
        public void StatusTexts()
        {
            Assert.Equal("Арбитраж", Contract.StatusToString(ContractStatusEnum.Conflict));
            Assert.Equal("отменен по арбитражу", new P2PTransfer.P2PDrawTransfer { Status = P2PTransfer.TransferStatus.CanceledByConflict }.GetStringStatus());
        }

        [Fact]
        public void P2PAccountMaskingAndCleanNumber()
        {
            var card = new P2PAccount { Type = AccountTypeEnum.Card, AccountNumber = " 4276 1600 1234 5678 " };

            // ToString masks all but the last four digits and ignores the surrounding spaces.
            Assert.Equal("💳Card : ****5678", card.ToString());
            Assert.Equal("4276160012345678", card.GetClearAccountNumber());
            // This overwrites AccountNumber in place, and with three stars rather than the four
            // that ToString shows.
            card.ProtectAccountNumber();
            Assert.Equal("***5678", card.AccountNumber);
        }

        [Fact]
        public void PasswordHashAndRestoreCode()
        {
            var hash = User.GetPasswordHash("secret", "trader");

            // 64 uppercase hex characters, i.e. 32 bytes of digest.
            Assert.Matches("^[0-9A-F]{64}$", hash);
            Assert.Equal(hash, User.GetPasswordHash("secret", "trader"));
            // The nickname takes part in the hash, so the same password gives different hashes for
            // different users.
            Assert.NotEqual(hash, User.GetPasswordHash("secret", "other"));
            // 2000 concurrent calls must all produce the same hash.
            Parallel.For(0, 2000, _ => Assert.Equal(hash, User.GetPasswordHash("secret", "trader")));
            // Four groups of four hex digits joined by dashes.
            Assert.Matches("^[0-9A-F]{4}(-[0-9A-F]{4}){3}$", User.GenerateRestoreCode(new Random()));
        }

        [Fact]
        public void AccessRightsTextFormAndChecks()
        {
            var access = new UserAccess { Access = UserAccessEnum.PoolGroupId, Value = "17" };
            var user = SampleUser(UserLabelEnum.NoLabel, access.ToString());

            // The enum's numeric code comes first, then a pipe, then the value; FromString
            // reverses it to an equal object.
            Assert.Equal("20|17", access.ToString());
            Assert.Equal(access, UserAccess.FromString("20|17"));
            Assert.True(user.HasAccess(UserAccessEnum.PoolGroupId, "17"));
            // The value is part of the check, so omitting it does not match an entry that holds
            // "17".
            Assert.False(user.HasAccess(UserAccessEnum.PoolGroupId));
            // A user with no access entries gives false rather than throwing.
            Assert.False(new User().HasAccess(UserAccessEnum.Block));
        }

        [Fact]
        public void UserCacheFromUser()
        {
            // The round-trip "o" format keeps full ticks, so the parsed sign time compares exactly
            // equal.
            var until = DateTime.Now.AddDays(3);
            var cache = new UserCache(SampleUser(UserLabelEnum.NoLabel, "2|" + until.ToString("o")));

            Assert.Equal(until, cache.GetSignTime());
            Assert.True(cache.HasSign());
            Assert.False(cache.HasSignPro());
            Assert.False(cache.IsAdmin);
            Assert.True(cache.HasAccess(UserAccessEnum.Sign));
            Assert.Equal("trader!1!False", cache.GetEncodedNickname());
        }

        [Fact]
        public void AuthTokenForUser()
        {
            var cache = new UserCache(SampleUser(UserLabelEnum.NoLabel));
            var token = cache.CreateAuthToken(TimeSpan.FromHours(2));

            Assert.Equal("trader", token.Nickname);
            Assert.Matches("^[0-9A-F]{64}$", token.Token);
            Assert.NotEqual(token.Token, cache.CreateAuthToken(TimeSpan.FromHours(2)).Token);
            // The upper bound is read after the token was created, so Until lies within one minute
            // below now plus two hours.
            Assert.InRange(token.Until, DateTime.Now.AddMinutes(119), DateTime.Now.AddHours(2));
        }

        [Fact]
        public void AccountEquality()
        {
            var account = new Account { Owner = "trader", Type = AccountTypeEnum.Qiwi, Value = "+79991231231" };

            // Equality and hash code depend on Owner, Type and Value, so separate instances with
            // the same fields are equal.
            Assert.Equal(account, new Account { Owner = "trader", Type = AccountTypeEnum.Qiwi, Value = "+79991231231" });
            Assert.Equal(account.GetHashCode(), new Account { Owner = "trader", Type = AccountTypeEnum.Qiwi, Value = "+79991231231" }.GetHashCode());
            Assert.NotEqual(account, new Account { Owner = "trader", Type = AccountTypeEnum.Card, Value = "+79991231231" });
            Assert.False(account.Equals(null));
        }

        [Fact]
        public void AutoQiwiDrawOutRequest()
        {
            var request = new DrawOutRequest { Id = 12, Value = 1000 };
            var drawOut = new DrawOutAutoQiwiRequest(request, 980, "Toqw");

            Assert.Same(request, drawOut.Request);
            Assert.Equal(12, drawOut.Context.DrawOutRequestId);
            Assert.Equal(DrawOutQiwiStatusEnum.New, drawOut.Context.Status);
            Assert.Equal(980, drawOut.Context.ValueWithoutFee);
            // Id is all decimal digits and differs between two requests built from the same input.
            Assert.Matches("^[0-9]+$", drawOut.Id);
            Assert.NotEqual(drawOut.Id, new DrawOutAutoQiwiRequest(request, 980, "Toqw").Id);
        }

        [Fact]
        public void ScamRequestWithUserInfo()
        {
            var by = new UserInfo { email = "by@example.org" };
            var forUser = new UserInfo { email = "for@example.org" };
            var scam = new ScamRequestWithInfo(new ScamRequest { Id = 3, TalkId = 9, AtMessageId = 40 }, by, forUser);

            Assert.Equal((3, 9, 40), (scam.Id, scam.TalkId, scam.AtMessageId));
            Assert.Same(by, scam.ByUser);
            Assert.Same(forUser, scam.ForUser);
        }

        [Fact]
        public void AccessFromStringEmptyAndWithoutValue()
        {
            // An empty string yields null rather than an entry, so passing "" to SampleUser would
            // put null into Access.
            Assert.Null(UserAccess.FromString(""));
            // A code with no pipe parses with an empty Value, not a null one.
            Assert.Equal(new UserAccess { Access = UserAccessEnum.ForceSign, Value = "" }, UserAccess.FromString("108"));
        }

        [Fact]
        public void SignTimes()
        {
            // An unparsable date yields DateTime(0) instead of throwing.
            Assert.Equal(new DateTime(0), new UserCache(SampleUser(UserLabelEnum.NoLabel, "2|not a date")).GetSignTime());
            // A Sign entry whose date has passed does not count as signed.
            Assert.False(new UserCache(SampleUser(UserLabelEnum.NoLabel, "2|" + DateTime.Now.AddDays(-1).ToString("o"))).HasSign());
            Assert.True(new UserCache(SampleUser(UserLabelEnum.NoLabel, "3|" + DateTime.Now.AddDays(1).ToString("o"))).HasSignPro());
        }

        [Fact]
        public void IsAdminByModeratorAccessOrLabel()
        {
            // Code 104 grants admin even with an empty value, and so does the Admin label; other
            // access codes do not.
            Assert.True(new UserCache(SampleUser(UserLabelEnum.NoLabel, "104|")).IsAdmin);
            Assert.True(new UserCache(SampleUser(UserLabelEnum.Admin)).IsAdmin);
            Assert.False(new UserCache(SampleUser(UserLabelEnum.NoLabel, "20|1")).IsAdmin);
        }

        [Fact]
        public void CleanNumberStripsSpacesOnlyForCards()
        {
            // Only card numbers lose their inner spaces; other types are just trimmed.
            Assert.Equal("+7 999 123", new P2PAccount { Type = AccountTypeEnum.Qiwi, AccountNumber = " +7 999 123 " }.GetClearAccountNumber());
        }

        [Fact]
        public void UnknownValuesHaveEmptyText()
        {
            // Values outside the enums give an empty string rather than throwing.
            Assert.Equal("", P2PAccount.TypeToEmojiString((AccountTypeEnum)9));
            Assert.Equal("", Contract.StatusToString((ContractStatusEnum)99));
            Assert.Equal("", P2PTransfer.P2PDrawTransfer.GetStringStatus((P2PTransfer.TransferStatus)99));
        }
    }
}

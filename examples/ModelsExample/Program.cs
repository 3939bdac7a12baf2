using System;
using ForumTrade.Models;
using QiwiApiSharp.Entities;
using static ForumTrade.Models.P2P;

// Runs each job of the model library on sample input and prints what comes back.

Console.WriteLine("Contract status: " + new Contract { Status = ContractStatusEnum.Payed }.StatusToString());
Console.WriteLine("Transfer status: " + new P2PTransfer.P2PDrawTransfer { Status = P2PTransfer.TransferStatus.Conflict }.GetStringStatus());

// The spaces inside and around the number are there to show how each form treats them.
var card = new P2PAccount { Type = AccountTypeEnum.Card, AccountNumber = " 4276 1600 1234 5678 " };
Console.WriteLine($"P2P account: {card} | cut: {card.GetCutAccountNumber()} | clean: {card.GetClearAccountNumber()}");

Console.WriteLine("Password hash: " + User.GetPasswordHash("secret", "trader"));
Console.WriteLine("Restore code: " + User.GenerateRestoreCode(new Random()));

// Round-trips through "2|date". The date is written and later parsed with the current culture.
var access = UserAccess.FromString(new UserAccess { Access = UserAccessEnum.Sign, Value = DateTime.Now.AddDays(7).ToString() }.ToString());
var user = new User
{
    Id = 7,
    Nickname = "trader",
    Label = UserLabelEnum.NoLabel,
    Access = new[] { access, UserAccess.FromString("104|") }
};
// True for the Sign entry, because value and symbol both match; false for Block, because there is
// no entry.
Console.WriteLine($"Access: {access} | user has it: {user.HasAccess(access.Access, access.Value)} | has Block: {user.HasAccess(UserAccessEnum.Block)}");

var cache = new UserCache(user);
// HasSign is true because the sign ends 7 days ahead. HasSignPro is false because there is no
// entry, so DateTime(0) is used.
Console.WriteLine($"User cache: sign until {cache.GetSignTime()} | HasSign {cache.HasSign()} | HasSignPro {cache.HasSignPro()} | IsAdmin {cache.IsAdmin} | {cache.GetEncodedNickname()}");

var token = cache.CreateAuthToken(TimeSpan.FromHours(1));
Console.WriteLine($"Auth token: {token.Nickname} {token.Token} until {token.Until}");

var account = new Account { Owner = "trader", Type = AccountTypeEnum.Qiwi, Value = "+79991231231" };
Console.WriteLine("Accounts equal: " + account.Equals(new Account { Owner = "trader", Type = AccountTypeEnum.Qiwi, Value = "+79991231231" })
    + " | other number: " + account.Equals(new Account { Owner = "trader", Type = AccountTypeEnum.Qiwi, Value = "+79990000000" }));

// 1000 requested and 980 after the fee; as the first request, its Id is the start milliseconds
// plus one.
var drawOut = new DrawOutAutoQiwiRequest(new DrawOutRequest { Id = 12, Nickname = "trader", Value = 1000 }, 980, "Toqw");
Console.WriteLine($"Auto Qiwi draw-out: {drawOut.Id} for request {drawOut.Context.DrawOutRequestId} | {drawOut.Context.Status} | {drawOut.Context.ValueWithoutFee} via {drawOut.Context.ApiName}");

// Only the ids and the infos are kept; the nicknames of the ScamRequest are not.
var scam = new ScamRequestWithInfo(new ScamRequest { Id = 3, TalkId = 9, AtMessageId = 40 },
    new UserInfo { email = "by@example.org" }, new UserInfo { email = "for@example.org" });
Console.WriteLine($"Scam request {scam.Id} in talk {scam.TalkId} at {scam.AtMessageId}: {scam.ByUser.email} -> {scam.ForUser.email}");

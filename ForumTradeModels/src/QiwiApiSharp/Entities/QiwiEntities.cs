/*
 * Declares plain field-based shapes for wallet profile data returned by the Qiwi API: contract,
 * identification, PIN and password state, user settings, and a transaction with its payment
 * status.
 */
using System;
using System.Collections.Generic;
using QiwiApiSharp.Enumerations;

namespace QiwiApiSharp.Entities
{
    /// <summary>
    /// The fields are nullable, so values missing from a response stay null instead of defaulting
    /// to false or zero.
    /// </summary>
    public class ContractInfo
    {
        public bool? blocked;
        public long? contactId;
        public DateTime? creationDate;
        public List<object> features;
        public List<IdentificationInfo> IdentificationInfo;
    }

    public class IdentificationInfo
    {
        public string bankAlias;
        public string identificationLevel;
    }

    public class MobilePinInfo
    {
        public DateTime? lastMobilePinChange;
        public DateTime? nextMobilePinChange;
        public bool? mobilePinUsed;
    }

    public class PassInfo
    {
        public bool? passwordUsed;
        public DateTime? lastPassChange;
        public DateTime? nextPassChange;
    }

    public class PinInfo
    {
        public bool? pinUsed;
    }

    public class UserInfo
    {
        public Currency? defaultPayCurrency;
        public int? defaultPaySource;
        public string email;
        public long? firstTxnId;
        public string language;
        /// <summary>
        /// The @ prefix lets the keyword operator be used as a field name.
        /// </summary>
        public string @operator;
        public string phoneHash;
        public bool? promoEnabled;
    }

    public class Transaction
    {
        public long id;
        public TransactionState state;
    }

    public class TransactionState
    {
        public PaymentStatus code;
    }
}

/*
 * Describes a payout account (owner, account kind and number) with value equality, so two
 * instances with the same three fields compare equal and hash alike.
 */
using static ForumTrade.Models.P2P;

namespace ForumTrade.Models
{
    public class Account
    {
        /// <summary>
        /// Кошелек кошелька в тинькоф например
        /// </summary>
        public string Owner { get; set; }
        public AccountTypeEnum Type { get; set; }

        /// <summary>
        /// Номер кошелька в формате qiwi: +7999123123 или +79991231231
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Equality needs the exact same runtime type, so a subclass instance never equals a plain
        /// Account even with matching fields.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != GetType())
            {
                return false;
            }

            var account = (Account)obj;
            return account.Owner == Owner && account.Type == Type && account.Value == Value;
        }


        /// <summary>
        /// Concatenating the fields keeps equal accounts hashing equal; a null Owner or Value joins
        /// as empty text rather than throwing.
        /// </summary>
        public override int GetHashCode()
        {
            return (Owner + Value + Type.ToString()).GetHashCode();
        }
    }
}

using System;
using System.Security.Cryptography;

namespace ForumTrade.Models
{
    /// <summary>
    /// A random token that signs a user in until its time runs out.
    /// </summary>
    public class AuthToken
    {
        /// <summary>
        /// One generator is shared by every token.
        /// </summary>
        private static readonly RandomNumberGenerator tokenRng = RandomNumberGenerator.Create();

        public string Nickname { get; set; }
        public string Token { get; set; }
        public DateTime Until { get; set; }

        /// <summary>
        /// Token is 64 uppercase hex characters from 32 random bytes. Until is local time, so
        /// compare it with DateTime.Now.
        /// </summary>
        public static AuthToken CreateToken(UserCache user, TimeSpan timeSpan)
        {
            byte[] tokenBytes = new byte[32];
            tokenRng.GetBytes(tokenBytes);

            return new AuthToken
            {
                Nickname = user.Nickname,
                Token = BitConverter.ToString(tokenBytes).Replace("-", string.Empty),
                Until = DateTime.Now + timeSpan
            };
        }
    }
}

/*
 * Copies a service login reply into a local object with plain fields, returning null for null
 * input.
 */
using System;

namespace SELRANO.MIPPlugin.ServerCommandWrapper
{
    public class LoginInfo
    {
        public DateTime RegistrationTimeField;
        public TimeSpan TimeToLive;
        public string Token;

        public static LoginInfo CreateFrom(global::ServerCommandService.LoginInfo loginInfo)
        {
            if (loginInfo == null)
            {
                return null;
            }

            LoginInfo result = new LoginInfo
            {
                RegistrationTimeField = loginInfo.RegistrationTime,
                TimeToLive = TimeSpan.FromMilliseconds(loginInfo.TimeToLive.MicroSeconds / 1000),
                Token = loginInfo.Token
            };
            return result;
        }
    }
}

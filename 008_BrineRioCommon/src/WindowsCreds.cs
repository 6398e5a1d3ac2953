using System;

namespace BrineRio.Common
{
    [Serializable]
    public class WindowsCreds
    {
        public WindowsCreds(string userNameWithDoamin, string password)
        {
            // Null and empty input throw the same message, while the password is not checked.
            if (!String.IsNullOrEmpty(userNameWithDoamin))
            {
                string[] credsSplit = userNameWithDoamin.Split('\\');

                if (credsSplit.Length != 2)
                {
                    throw new Exception("User name is not in correct domain\\username format.");
                }
                else
                {
                    this.Domain = credsSplit[0];
                    this.UserName = credsSplit[1];
                    this.UserNameWithDomain = userNameWithDoamin;
                    this.Password = password;
                }
            }
            else
            {
                throw new Exception("User name is not in correct domain\\username format.");
            }
        }

        public string UserNameWithDomain { get; private set; }

        public string Password { get; private set; }

        public string UserName { get; private set; }

        public string Domain { get; private set; }
    }
}

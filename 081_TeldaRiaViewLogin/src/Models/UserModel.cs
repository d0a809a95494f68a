using System;

namespace TeldaRia.View.Login.Models
{
    /// <summary>
    /// 记住的账户 (user.ini)
    /// </summary>
    [Serializable]
    public class UserModel
    {
        public string Account { get; set; }

        public string Password { get; set; }

        public bool RememberPassword { get; set; }
    }
}

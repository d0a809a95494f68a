/*
 * Holds the login form's account and password, checks them, and stores a user record in a file for
 * the current Windows user. Saving turns the record into bytes with BinaryFormatter, encrypts them
 * with DPAPI for the current user, Base64-encodes the result and writes it as text. Loading undoes
 * these steps in reverse order and deserializes through a binder that only resolves an allowed set
 * of types. Both paths use the same DataDir and FilePath. Errors while saving or loading are
 * logged and swallowed, and a failed load returns null.
 */
using log4net;
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using TeldaRia.Core.Common.AOPAttributes;
using TeldaRia.Core.Common.CleanAop;
using TeldaRia.Core.Common.CleanAop.Intercepts;
using TeldaRia.Core.Control;
using TeldaRia.View.Login.Models;

namespace TeldaRia.View.Login.ViewModels
{
    /// <summary>
    /// 登录页面ViewModel类
    /// </summary>
    [AopIntercept, PropertyNotifyIntercept]
    public class LoginModelVM : Notice
    {
        /// <summary>
        /// The logger is named after the declaring type, which is found by reflection when the
        /// class is first used.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 账号
        /// </summary>
        private string account;
        public string Account
        {
            get { return account; }
            set { account = value; }
        }

        /// <summary>
        /// 密码
        /// </summary>
        private string password;
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        /// <summary>
        /// 自动登录
        /// </summary>
        public int AutoLogin { get; set; }
        
        /// <summary>
        /// 记住密码
        /// </summary>
        public int RememberPassword { get; set; }
        
        /// <summary>
        /// 数据目录
        /// </summary>
        public string DataDir
        {
            // This is rebuilt from the application base directory on each read, so it follows
            // wherever the program runs from.
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "user\\UserData"); }
        }

        /// <summary>
        /// 文件目录
        /// </summary>
        public string FilePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "user\\UserData\\user.ini"); }
        }

        public LoginModelVM()
        {

        }

        /// <summary>
        /// 数据验证
        /// </summary>
        public void CheckLoginInfo()
        {
            // Placeholder text is treated as empty. The password is checked only when the account
            // passes, so one call shows at most one message.
            if (string.IsNullOrEmpty(Account) || Account.Trim().Equals("用户名/手机/账号/邮箱"))
            {
                Account = "";
                MessageBoxEx.Show("用户名/手机/账号/邮箱", 180, 48);
            }
            else
            {
                if (string.IsNullOrEmpty(Password) || Password.Trim().Equals("密码"))
                {
                    Password = "";
                    MessageBoxEx.Show("密码", 180, 48);
                }
                else
                {
                }
            }
        }

        /// <summary>
        /// Unlike CheckLoginInfo, this does not treat placeholder or whitespace-only text as empty.
        /// </summary>
        public bool IsNull()
        {
            if (string.IsNullOrEmpty(Account) || string.IsNullOrEmpty(Password))
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// 保存账户信息至文件
        /// </summary>
        /// <param name="data"></param>
        [TryCatch, TimeAop, LogAop]
        public virtual void SaveAccountToFile(Models.UserModel data)
        {
            try
            {
                // File.WriteAllText does not create missing folders, so the directory must exist
                // first.
                if (!Directory.Exists(DataDir))
                {
                    Directory.CreateDirectory(DataDir);
                }

                //二进制序列化至流中，并按当前用户加密
                byte[] _bytes = ProtectedData.Protect(SerializeObject(data), null, DataProtectionScope.CurrentUser);

                //转换为Base64字符串
                string _str = Convert.ToBase64String(_bytes);

                //写入文件
                File.WriteAllText(FilePath, _str);
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so the caller cannot tell that the save failed.
                log.ErrorFormat("保存文件时发生错误：" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 从文件中获取账户信息
        /// </summary>
        [TimeAop, LogAop]
        public virtual UserModel GetAccountFromFile()
        {
            UserModel data = null;

            try
            {
                // A missing file gives null, the same result as a failed read.
                if (!File.Exists(FilePath))
                {
                    return data;
                }

                //读取文件
                string _str = File.ReadAllText(FilePath);

                //将Base64字符串转换为字节流
                byte[] _bytes = UnprotectData(Convert.FromBase64String(_str));

                //反序列化
                data = DeserializeObject(_bytes) as UserModel;

                return data;
            }
            catch (Exception ex)
            {
                log.ErrorFormat("读取文件数据错误：" + ex.Message, ex);
                return data;
            }
        }

        /// <summary>
        /// Only CryptographicException is handled here; other exceptions reach the caller's catch.
        /// On failure the raw bytes go on to deserialization.
        /// </summary>
        private static byte[] UnprotectData(byte[] pBytes)
        {
            try
            {
                return ProtectedData.Unprotect(pBytes, null, DataProtectionScope.CurrentUser);
            }
            catch (CryptographicException)
            {
                //早期版本保存的文件未加密
                return pBytes;
            }
        }

        /// <summary>
        /// Does nothing when the file is absent.
        /// </summary>
        public void DeleteAccountFile()
        {
            if (File.Exists(FilePath))
            {
                File.Delete(FilePath);
            }
        }

        public bool IsFileExists(string filePath)
        {
            return File.Exists(filePath);
        }

        public bool IsDirExists(string dir)
        {
            return Directory.Exists(dir);
        }

        /// <summary>
        /// Null input gives null output; otherwise returns every byte the formatter wrote.
        /// </summary>
        public byte[] SerializeObject(object pObj)
        {
            if (pObj == null) return null;
            MemoryStream _ms = new MemoryStream();
            BinaryFormatter _formatter = new BinaryFormatter();
            _formatter.Serialize(_ms, pObj);
            // Serialize leaves the position at the end, so without this rewind Read would copy
            // nothing.
            _ms.Position = 0;
            byte[] _bytes = new byte[_ms.Length];
            _ms.Read(_bytes, 0, _bytes.Length);
            _ms.Close();
            return _bytes;
        }

        public object DeserializeObject(byte[] pBytes)
        {
            object obj = null;
            if (pBytes == null) return obj;
            MemoryStream _ms = new MemoryStream(pBytes);
            _ms.Position = 0;
            BinaryFormatter _formatter = new BinaryFormatter();
            // The binder is set before Deserialize so that every type name in the stream goes
            // through BindToType.
            _formatter.Binder = new UserDataBinder();
            obj = _formatter.Deserialize(_ms);
            _ms.Close();
            return obj;
        }

        /// <summary>
        /// 限制反序列化时允许的类型
        /// </summary>
        private sealed class UserDataBinder : SerializationBinder
        {
            /// <summary>
            /// An unknown or disallowed type throws SerializationException, which stops
            /// deserialization; GetAccountFromFile then returns null.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowed(type))
                {
                    throw new SerializationException("不允许的类型：" + typeName);
                }
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays are judged by their element type, so UserModel[] and int[][] pass.
                if (type.IsArray) return IsAllowed(type.GetElementType());
                if (type.IsGenericType)
                {
                    Type definition = type.GetGenericTypeDefinition();
                    // Only Nullable<> and System.Collections.Generic definitions are accepted, and
                    // every type argument must pass as well; List<string> passes, while
                    // Dictionary<string, Type> fails because of Type.
                    if (definition != typeof(Nullable<>) && definition.Namespace != "System.Collections.Generic") return false;
                    return type.GetGenericArguments().All(IsAllowed);
                }
                // Any type from the assembly that defines UserModel is accepted.
                if (type.Assembly == typeof(UserModel).Assembly) return true;
                return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                    || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid);
            }
        }
    }
}

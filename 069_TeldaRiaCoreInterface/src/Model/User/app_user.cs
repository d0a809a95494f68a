using System;

using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace TeldaRia.Core.Interface.Model.User
{
    /// <summary>
    /// 用户表
    /// </summary>
    [Serializable]
    public class app_user: IEntity
    {
        /// <summary>
        /// Content permission defaults to 1 for a new object; a deserialized value overwrites it.
        /// </summary>
        public app_user()
        {
            //默认开启内容权限
            this.common_res_permit = 1; 
        }

        /// <summary>
        /// 用户ID
        /// </summary>
        [JsonProperty("user_id")]
        public string id { get; set; }

        /// <summary>
        /// Kept out of JSON and the mapping, so login state is local to this process.
        /// </summary>
        [JsonIgnore]
        [NotMapped]
        /// <summary>
        /// 登录标识
        /// </summary>
        public bool IsLogined = false;

        /// <summary>
        /// 别名
        /// </summary>
        public string nick { get; set; }

        /// <summary>
        /// 性别（1：男；2：女）
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long sex { get; set; }

        /// <summary>
        /// 出生日期
        /// </summary>
        public string birthday { get; set; }

        /// <summary>
        /// 是否公开（0：不公开；1：公开）
        /// </summary>
        public long? birthday_view { get; set; }

        /// <summary>
        /// 学段名称
        /// </summary>
        public string phase { get; set; }

        /// <summary>
        /// 学段ID
        /// </summary>
        public string phase_id { get; set; }

        /// <summary>
        /// 职业名称
        /// </summary>
        public string grade_level { get; set; }

        /// <summary>
        /// 职业ID
        /// </summary>
        public string grade_level_id { get; set; }

        /// <summary>
        /// 学校性质(1:公办 2:民办 4:重点 5:普通)
        /// </summary>
        public Int32 nature_school { get; set; }

        /// <summary>
        /// 科目ID
        /// </summary>
        public string subject_id { get; set; }

        /// <summary>
        /// 科目名称
        /// </summary>
        public string subject { get; set; }

        /// <summary>
        /// 出版社ID
        /// </summary>
        public string publisher_id { get; set; }

        /// <summary>
        /// 出版社名称
        /// </summary>
        public string publisher { get; set; }

        /// <summary>
        /// 地区IDS (如1,1365,1370形式)
        /// </summary>
        public string area_ids { get; set; }

        /// <summary>
        /// 地区名称(如中国,北京市,海淀区形式)
        /// </summary>
        public string area_names { get; set; }

        /// <summary>
        /// OICQ
        /// </summary>
        public string oicq { get; set; }

        /// <summary>
        /// MSN
        /// </summary>
        public string msn { get; set; }

        /// <summary>
        /// 联系地址
        /// </summary>
        public string address { get; set; }

        /// <summary>
        /// 联系邮编
        /// </summary>
        public string zipcode { get; set; }

        /// <summary>
        /// 帐号状态（1：正常；2：帐号不存在；3：密码不正确；4：审核未通过；5：被暂停 ；6：审核中；7：被删除[已不在使用]；8：用户临时被限制；9：用户受限；100：未知错误)
        /// </summary>
        public long account_status { get; set; }

        /// <summary>
        /// 帐号
        /// </summary>
        public string account { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string password { get; set; }

        /// <summary>
        /// 手机
        /// </summary>
        public string cellphone { get; set; }

        /// <summary>
        /// 手机公开
        /// </summary>
        public long cellphone_view { get; set; }

        /// <summary>
        /// 手机是否绑定过
        /// </summary>
        public long cellphone_valid { get; set; }

        /// <summary>
        /// 真实姓名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 邮箱地址
        /// </summary>
        public string mail { get; set; }

        /// <summary>
        /// 邮箱是否有效
        /// </summary>
        public long mail_valid { get; set; }

        /// <summary>
        /// 邮箱是否公开
        /// </summary>
        public long mail_view { get; set; }

        /// <summary>
        /// 是否第一次登陆(0:否 1:是)
        /// </summary>
        public long? first_login { get; set; }

        /// <summary>
        /// 用户类型（0:普通用户 2:教师 3:班级 ）
        /// </summary>
        public long user_type { get; set; }

        /// <summary>
        /// 最后登录日期
        /// </summary>
        public string last_login_date { get; set; }

        /// <summary>
        /// 登录次数
        /// </summary>
        public long login_times { get; set; }

        /// <summary>
        /// 余额
        /// </summary>
        public double banlance { get; set; }

        /// <summary>
        /// 学校或单位id
        /// </summary>
        public string org_id { get; set; }


        /// <summary>
        /// 学校或单位名字
        /// </summary>
        public string org_name { get; set; }

        /// <summary>
        /// 学校或单位备案号
        /// </summary>
        public string org_account { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string created_date { get; set; }

        /// <summary>
        /// 头像
        /// </summary>
        public byte[] logo { get; set; }

        /// <summary>
        /// 记住密码(0:否 1:是)
        /// </summary>
        public long auto_login { get; set; }

        /// <summary>
        /// 记住密码(0:否 1:是)
        /// </summary>
        public long remember_password { get; set; }
        
        /// <summary>
        /// 电教平台视频权限
        /// 禁止观看:2
        /// 教师试看:1
        /// 可以观看
        /// </summary>
        public long common_res_permit { get; set; }

        /// <summary>
        /// Each read decodes logo into a new Image over a new stream; the caller owns the Image,
        /// and the stream must stay open while it lives.
        /// </summary>
        [JsonIgnore]
        [NotMapped]
        public System.Drawing.Image Image
        {
            get
            {
                // No logo gives null rather than an empty image.
                if (this.logo == null)
                {
                    return null;
                }
                else
                {
                    System.IO.MemoryStream ms = new System.IO.MemoryStream(this.logo);
                    ms.Seek(0, System.IO.SeekOrigin.Begin);
                    return System.Drawing.Image.FromStream(ms);
                }
            }
        }

        /// <summary>
        /// No logo gives an empty string, not null.
        /// </summary>
        [JsonIgnore]
        [NotMapped]
        public string ImageBase64
        {
            get
            {
                if (this.logo == null)
                {
                    return "";
                }
                else
                {
                    return Convert.ToBase64String(this.logo);
                }
            }
        }

        /// <summary>
        /// Kept out of the mapping but, unlike the JsonIgnore fields, still serialized by Json.NET
        /// as a public field.
        /// </summary>
        [DataMember]
        [NotMapped]
        /// <summary>
        /// 用户账户类型
        /// </summary>
        public int account_type;

        [DataMember]
        [NotMapped]
        /// <summary>
        /// 主账号的到期日期
        /// </summary>
        public DateTime deadline_end_date;

        [DataMember]
        [NotMapped]
        /// <summary>
        /// 当前时间
        /// </summary>
        public DateTime currentdate;

        [DataMember]
        [NotMapped]
        /// <summary>
        /// 主账号的生效日期
        /// </summary>
        public DateTime deadline_start_date;

        /// <summary>
        /// JsonIgnore keeps the expiry status out of JSON, so it is filled locally.
        /// </summary>
        [JsonIgnore]
        [NotMapped]
        /// <summary>
        /// 账户到期状态
        /// </summary>
        public int DeadStatus;

        /// <summary>
        /// A null value means login had no error.
        /// </summary>
        [JsonIgnore]
        [NotMapped]
        /// <summary>
        /// 登录错误判断，null则无错
        /// </summary>
        public string ErrorInfo;

        /// <summary>
        /// NonSerialized drops the token from binary serialization only; the public property is
        /// still written by Json.NET.
        /// </summary>
        [NonSerialized]
        private string _remoteToken;

        public  string remoteToken {
            get { return _remoteToken; }
            set { _remoteToken = value; }
        }

    }
}

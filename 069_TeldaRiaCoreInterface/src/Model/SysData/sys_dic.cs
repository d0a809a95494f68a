/*
 * Dictionary row implementing IEntity that holds the same data as Dic_Svr under snake_case
 * property names; the @ prefix lets one property be named operator, which is a C# keyword.
 */
namespace TeldaRia.Core.Interface.Model.SysData
{
    /// <summary>
    /// 字典类
    /// </summary>
    public class sys_dic : IEntity
    {
        public long id { get; set; }
        public string dic_name { get; set; }
        public long parent_id { get; set; }
        public long dic_level { get; set; }
        public long dic_orderby { get; set; }
        public string dic_status { get; set; }
        public string @operator { get; set; }
        public string cascade_dic_ids { get; set; }
        public long child_count { get; set; }
    }
}

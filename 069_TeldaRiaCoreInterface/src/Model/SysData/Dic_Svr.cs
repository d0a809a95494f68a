/*
 * Dictionary entry stored as public fields; it holds the same data as sys_dic under camelCase
 * names, with sysAdmin where sys_dic has operator.
 */
namespace TeldaRia.Core.Interface.Model.SysData
{
    /// <summary>
    /// 字典对象
    /// </summary>
    public class Dic_Svr
	{      
        public Dic_Svr()
		{
		}

        public long childCount;

        public string cascadeDicIds;
  
        public long dicID;

        public long dicLevel;

        public string dicName;

        public long dicOrderBy;

        public string sysAdmin;

        public long parentId;

        public string dicStatus;
	}
}

/*
 * Wraps a list of Dic_Svr entries in a single result field.
 */
using System.Collections.Generic;

namespace TeldaRia.Core.Interface.Model.SysData
{
    /// <summary>
    /// 字典对象的列表
    /// </summary>
	public class Dic_SvrList
	{        
        public Dic_SvrList()
		{
		}

		public List<Dic_Svr> result;
	}
}

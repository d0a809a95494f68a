/*
 * Treats two Student objects as equal when card_id, student_name and student_num all match, for
 * hashing collections and LINQ.
 */
using System;
using System.Collections.Generic;

namespace TeldaRia.Core.Interface.Model
{
    /// <summary>
    /// 自定义Student比较器
    /// </summary>
    public class StudentComparer : IEqualityComparer<Student>
    {
        //判断是否相等
    
        public bool Equals(Student x, Student y)
        {
            // The same reference, including two nulls, is equal; otherwise one null side gives
            // false.
            if (Object.ReferenceEquals(x, y)) return true;
            return x != null && y != null && x.card_id == y.card_id && x.student_name == y.student_name && x.student_num == y.student_num;
        }
        public int GetHashCode(Student obj)
        {
            // Null fields hash as 0; XOR of the three parts keeps equal students at equal hashes.
            int id = obj.card_id == null ? 0 : obj.card_id.GetHashCode();
            int name = obj.student_name == null ? 0 : obj.student_name.GetHashCode();
            int num = obj.student_num == null ? 0 : obj.student_num.GetHashCode();
            //用多个属性生成 HashCode
            return id ^ name ^ num;
        }
    }
}

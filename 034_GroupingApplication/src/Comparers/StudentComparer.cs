/*
 * Treats two Student objects as equal when their uid values compare equal with ==, so hashed sets
 * and distinct queries merge records that share a uid; a null student or null uid hashes to 0.
 */
using Grouping.Interface.Model;
using System.Collections.Generic;

namespace Grouping.Application.Comparers
{
    class StudentComparer : IEqualityComparer<Student>
    {

        public bool Equals(Student x, Student y)
        {

            if (object.ReferenceEquals(x, y)) return true;

            if (object.ReferenceEquals(x, null) || object.ReferenceEquals(y, null))
                return false;

            return x.uid == y.uid;
        }


        public int GetHashCode(Student obj)
        {

            if (object.ReferenceEquals(obj, null)) return 0;
            return obj.uid == null ? 0 : obj.uid.GetHashCode();
        }
    }
}

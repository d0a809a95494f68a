/*
 * Wraps an array of ClassInfo entries in a single field named result.
 */
namespace TeldaRia.View.ClassList.Model
{
    //解析班级列表Json
    public class ClassResult
    {
        public ClassInfo[] result;
    }
}

/*
 * A class with its ID, name and student list; ClassResult wraps an array of such classes.
 */
using System.Collections.Generic;

namespace TeldaRia.Core.Interface.Model
{
    public class ClassModel
    {
        public string class_id { get; set; }
        public string class_name { get; set; }
        public List<Student> studentList { get; set; }
    }

    public class ClassResult
    {
        public ClassModel[] ClassList { get; set; }
    }
}

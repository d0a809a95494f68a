/*
 * Storage contract for classes and students: insert, update, look up by ID, list, list by class,
 * and delete. InsertStudent, UpdateStudent and CheckStudent return a string instead of void, and
 * CheckStudent also takes a dedup flag.
 */
using System.Collections.Generic;
using TeldaRia.Core.Interface.Model;

namespace TeldaRia.Core.Interface
{
    public interface IClassManage
    {
        void InsertClass(ClassModel model);
       string InsertStudent(Student student);
        void InsertStudents(List<Student> students);
        void UpdateClass(ClassModel model);
        string UpdateStudent(Student student);
        ClassModel GetClassByID(string class_id);
        Student GetStudentByID(string student_id);
        List<ClassModel> GetClassList();
        List<Student> GetStudentList();
        List<Student> GetStudentsByClass(string class_id);
        void DeleteClass(ClassModel model);
        void DeleteStudent(Student stu);
        string CheckStudent(Student stu, bool dedup);
    }
}

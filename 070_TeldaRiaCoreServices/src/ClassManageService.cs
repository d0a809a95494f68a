/*
 * Provides class and student management on top of ClassDao through one lazily created shared
 * instance, reached only via Instance because the constructor is private. Each method passes its
 * arguments to the DAO inside a try block, and an exception becomes a log entry plus a fallback
 * result. Student inserts and updates first go through CheckStudent. It validates the required
 * fields, then uses GetClassByID and GetStudentsByClass to reject a number or card id that another
 * student in the same class already holds.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using TeldaRia.Core.Common;
using TeldaRia.Core.DataAccess;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.Model;

namespace TeldaRia.Core.Services
{
    /// <summary>
    /// 班级管理服务实现
    /// </summary>
    public class ClassManageService : IClassManage
    {
        /// <summary>
        /// Created once in the private constructor, and every data method in the class uses this
        /// one DAO.
        /// </summary>
        private ClassDao dao;

        /// <summary>
        /// Holds the shared service; it stays null until Instance is first read, and every later
        /// read returns the same object.
        /// </summary>
        private static IClassManage _instance;

        private ILog _log = Logger.Log;

        private ClassManageService()
        {
            if (dao == null)
            {
                dao = new ClassDao();
            }

        }

        public static IClassManage Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ClassManageService();

                }
                return _instance;
            }
        }

        #region IClassManage 成员

        /// <summary>
        /// Every data-access method in this class catches and logs exceptions instead of
        /// rethrowing. Callers see a failure only as null, an empty list, an error message or no effect.
        /// </summary>
        public void DeleteClass(Interface.Model.ClassModel model)
        {
            try
            {
                dao.DeleteClass(model.class_id);
            }
            catch (Exception ex)
            {
                _log.Error("删除班级失败!" + ex.Message);
            }
        }

        public void DeleteStudent(Interface.Model.Student stu)
        {
            try
            {
                dao.DeleteStudent(stu.student_id.ToString());
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("删除学生失败!-{0}", ex.Message);
            }
        }

        public Interface.Model.ClassModel GetClassByID(string class_id)
        {
            try
            {
                return dao.GetClassByID(class_id);
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("根据ID获取班级失败-{0}", ex.Message);
            }
            return null;
        }

        public Interface.Model.Student GetStudentByID(string student_id)
        {
            try
            {
                return dao.GetStudentByID(student_id);
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("根据ID获取学生失败-{0}", ex.Message);
            }
            return null;
        }

        public List<Interface.Model.ClassModel> GetClassList()
        {
            try
            {
                return dao.GetAllClass();
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("获取全部班级失败-{0}", ex.Message);
            }
            // On failure this returns an empty list, while GetStudentList and GetStudentsByClass
            // return null, so callers cannot treat the two the same way.
            return new List<ClassModel>();
        }

        public List<Interface.Model.Student> GetStudentList()
        {
            try
            {
                // Passes null as the class id to the same DAO query that GetStudentsByClass calls
                // with a real id.
                return dao.GetStudents(null);
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("获取学生列表出错-{0}", ex.Message);
            }
            return null;
        }

        public List<Interface.Model.Student> GetStudentsByClass(string class_id)
        {
            try
            {
                return dao.GetStudents(class_id);
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("根据班级ID获取学生失败-{0}", ex.Message);
            }
            return null;
        }

        public void InsertClass(Interface.Model.ClassModel model)
        {
            try
            {
                dao.InsertClass(model);
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("添加班级失败-{0}", ex.Message);
            }
        }

        /// <summary>
        /// Returns the first validation message, or null. When the insert itself throws, the
        /// exception is logged and an error message is returned.
        /// </summary>
        public string InsertStudent(Interface.Model.Student student)
        {
            string message = null;
            try
            {
                // CheckStudent runs inside the try, so a null student, which makes it throw,
                // produces the insert error message instead of an exception.
                message = CheckStudent(student);
                if (message == null)
                    dao.InsertStudent(student);
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("添加学生信息出错-{0}", ex.Message);
                message = "添加学生信息出错";
            }
            return message;
        }

        public void UpdateClass(Interface.Model.ClassModel model)
        {
            try
            {
                dao.UpdateClass(model);
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("更新班级信息失败-{0}", ex.Message);
            }
        }

        public string UpdateStudent(Interface.Model.Student student)
        {
            string message = null;
            try
            {
                // Uses the same validation as InsertStudent, so the stored record with this
                // student_id is left out of the duplicate checks.
                message = CheckStudent(student);
                if (message == null)
                    dao.UpdateStudent(student);
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("添加学生信息出错-{0}", ex.Message);
                message = "更新学生信息出错";
            }
            return message;
        }

        #endregion

        public void InsertStudents(List<Interface.Model.Student> students)
        {
            try
            {
                // The batch gets no CheckStudent pass; the whole list goes straight to the DAO,
                // and any exception is only logged.
                dao.InsertStudents(students);
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("添加学生信息出错-{0}", ex.Message);
            }
        }




        /// <summary>
        /// The checks run in a fixed order and the first one that fails supplies the message, so a
        /// student with an empty number and an empty name gets only the number message. Passing
        /// dedup as false checks the fields alone, without database lookups.
        /// </summary>
        public string CheckStudent(Interface.Model.Student stu, bool dedup = true)
        {
            if (string.IsNullOrWhiteSpace(stu.student_num))
                return "学号不能为空";
            if (string.IsNullOrWhiteSpace(stu.student_name))
                return "姓名不能为空";
            // A name of exactly 16 characters passes and one of 17 is rejected.
            if (stu.student_name.Length > 16)
                return "姓名长度不能超过16";
            if (string.IsNullOrWhiteSpace(stu.card_id))
                return "答题器序列号不能为空";

            // 去重
            if (dedup)
            {
                ClassModel cls = GetClassByID(stu.class_id);
                // If the class is not found, or its lookup failed so GetClassByID returned null,
                // the duplicate checks are skipped and the student is accepted.
                if (cls != null)
                {
                    var students = GetStudentsByClass(cls.class_id);
                    // A null list means the student query threw and was logged inside
                    // GetStudentsByClass.
                    if (students == null)
                        return "获取班级学生失败";
                    // Leaving out the same student_id lets an update keep its own values. For
                    // example, updating student 5 with number A01 passes if only student 5 holds
                    // A01, but fails if student 7 also has A01.
                    var others = students.Where(s => s.student_id != stu.student_id);
                    if (others.Count(s => s.student_num == stu.student_num) > 0)
                        return "学号已存在";

                    // Card ids are checked only after the number check passes, so a student who
                    // duplicates both gets the number message.
                    if (others.Count(s => s.card_id == stu.card_id) > 0)
                        return "答题器序列号已存在";
                }
            }

            return null;
        }
    }
}

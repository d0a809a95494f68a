/*
 * Keeps the class list, selected class, student list and selected student for the class window,
 * loading each lazily from ClassManageService. Setting SelectedClass reloads StudentList, and with
 * no selection it falls back to GlobalVariant.CurrentClass. Saving or deleting a student also adds
 * or removes card ids in the answer device whitelist, then re-reads the student list and copies it
 * into the selected class. That class replaces the global current class when the class_id values
 * match. Errors are logged, but only DeleteSelectedStudent rethrows them.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.Model;
using TeldaRia.Core.Services;
using TeldaRia.Core.Common;
using System.Collections.ObjectModel;
using TeldaRia.App.AnswerDevice.Service;

namespace TeldaRia.App.ClassManage.ViewModel
{
    public class ClassManageViewModel : ViewModelBase
    {
        #region private

        ILog _logger = Logger.Log;

        IClassManage _service = ClassManageService.Instance;
        ObservableCollection<ClassModel> _classList;

        Student _selectedStudent;

        ClassModel _selectedClass;
        ObservableCollection<Student> _studentList;
        #endregion

        #region property

        /// <summary>
        /// 班级列表
        /// </summary>
        public ObservableCollection<ClassModel> ClassList
        {
            get
            {
                // Refresh sets the field to null and raises the change, so the next read queries
                // the service again.
                if (_classList == null)
                    _classList = new ObservableCollection<ClassModel>(_service.GetClassList());
                return _classList;
            }
            set
            {
                _classList = value;
                OnPropertyChanged("ClassList");
            }
        }

        /// <summary>
        /// 选中的班级model
        /// </summary>
        public ClassModel SelectedClass
        {
            get
            {
                // Until a class is picked, the selection is the course class. This path does not
                // go through the setter, so StudentList loads through its own getter.
                if (_selectedClass == null)
                {
                    _selectedClass = GlobalVariant.CurrentClass;
                }
                return _selectedClass;
            }
            set
            {
                _selectedClass = value;
                // Each assignment reloads the students for the new class. A null value passes a
                // null class_id to the service.
                StudentList = new ObservableCollection<Student>(_service.GetStudentsByClass(value?.class_id));
                OnPropertyChanged("SelectedClass");
            }
        }
        /// <summary>
        /// 仅用来选择
        /// </summary>
        public int SelectClassIndx
        {
            get
            {
                // The class ids are projected in list order and the selected one is looked up. For
                // ids [a, b, c] with b selected the result is 1. A missing or null selection gives
                // -1.
                return ClassList.Select(d => d.class_id).ToList().IndexOf(SelectedClass?.class_id);
            }
        }
        /// <summary>
        /// 选中的学生
        /// </summary>
        public Student SelectedStudent
        {
            get
            {
                // The getter never returns null; it creates a blank Student on demand.
                if (_selectedStudent == null)
                    _selectedStudent = new Student();
                return _selectedStudent;
            }
            set
            {
                // A copy of the five fields is stored, so dialog edits leave the grid's row object
                // untouched until the list reloads.
                if (value != null)
                {
                    _selectedStudent = new Student()
                    {
                        card_id = value.card_id,
                        class_id = value.class_id,
                        student_id = value.student_id,
                        student_name = value.student_name,
                        student_num = value.student_num
                    };
                }
                else
                {
                    _selectedStudent = value;
                }
                OnPropertyChanged("SelectedStudent");
            }
        }

        /// <summary>
        /// 学生列表
        /// </summary>
        public ObservableCollection<Student> StudentList
        {
            get
            {
                // The list stays null while no class is selected, including the global fallback.
                if (_studentList == null && SelectedClass != null)
                    _studentList = new ObservableCollection<Student>(_service.GetStudentsByClass(SelectedClass.class_id));
                return _studentList;
            }
            set
            {
                _studentList = value;
                OnPropertyChanged("StudentList");
            }
        }
        #endregion

        #region 数据处理

        public void SaveSelectClass()
        {
            try
            {
                // The class is looked up by id to decide between update and insert. Exceptions are
                // only logged, so callers are not told of a failure.
                if (_service.GetClassByID(SelectedClass.class_id) != null)
                {
                    _service.UpdateClass(SelectedClass);
                }
                else
                {
                    _service.InsertClass(SelectedClass);
                }
                SetGlobelClass();
            }
            catch (Exception e)
            {
                _logger.ErrorFormat("处理班级数据失败!-{0}", e.Message);
            }
        }

        /// <summary>
        /// 修改当前编辑班级
        /// </summary>
        private void SetGlobelClass()
        {
            // The global object is swapped only when it is the same class, so CurrentClass
            // reflects the edited name and student list.
            if (GlobalVariant.CurrentClass?.class_id == SelectedClass.class_id)
            {
                GlobalVariant.CurrentClass = SelectedClass;
            }
        }

        /// <summary>
        /// 保存学生信息
        /// 成功返回null 不成功返回错误信息
        /// </summary>
        public string SaveSelectStudent()
        {
            try
            {
                string err = null;
                // student_id 0 means a new student, which is inserted. Any other id is an update.
                if (SelectedStudent.student_id != 0)
                {
                    // The stored record is read before the update so its old card id can be
                    // compared afterwards.
                    var stu = _service.GetStudentByID(SelectedStudent.student_id.ToString());
                    err = _service.UpdateStudent(SelectedStudent);
                    if (err != null)
                    {
                        return err;
                    }
                    // The whitelist changes only after the database call succeeds. The new card is
                    // added before the old one is removed.
                    if (stu?.card_id != SelectedStudent.card_id)
                    {
                        AddWhiteList(SelectedStudent.card_id);
                        RemoveWhiteList(stu.card_id);
                    }

                }
                else
                {
                    // A new student is attached to the currently selected class.
                    SelectedStudent.class_id = SelectedClass.class_id;
                    err = _service.InsertStudent(SelectedStudent);
                    if (err != null)
                    {
                        return err;
                    }
                    AddWhiteList(SelectedStudent.card_id);
                }
                RefreshStudent();
            }
            catch (Exception e)
            {
                _logger.ErrorFormat("处理学生数据出错!-{0}", e.Message);
                return "处理学生数据出错";
            }
            return null;
        }

        /// <summary>
        /// 刷新全局当前窗口
        /// </summary>
        private void RefreshStudent()
        {
            // Clearing the field and raising the change makes the binding re-read through the
            // getter, which queries the service. The fresh list is then copied into
            // SelectedClass.studentList, which the window's close check reads.
            _studentList = null;//学生列表从新从数据库获取
            OnPropertyChanged("StudentList");

            SelectedClass.studentList = StudentList.ToList();
            SetGlobelClass();
        }

        /// <summary>
        /// 从新获取班级列表
        /// </summary>
        public void Refresh()
        {
            _classList = null;
            OnPropertyChanged("ClassList");
        }
        internal void DelSelectedClass()
        {
            try
            {
                if (SelectedClass != null)
                {
                    // After deletion the class list is reloaded. SelectedClass itself is left
                    // unchanged.
                    _service.DeleteClass(SelectedClass);
                    Refresh();
                }
            }
            catch (Exception e)
            {
                _logger.ErrorFormat("删除班级数据失败!-{0}", e.Message);
            }
        }

        internal void DeleteSelectedStudent()
        {
            try
            {
                if (SelectedStudent != null)
                {
                    _service.DeleteStudent(SelectedStudent);
                    // The card is removed from the device whitelist after the database delete,
                    // then the list reloads.
                    RemoveWhiteList(SelectedStudent.card_id);
                    RefreshStudent();
                }
            }
            catch (Exception e)
            {
                _logger.ErrorFormat("删除学生数据失败!-{0}", e.Message);
                throw;
            }
        }

        /// <summary>
        /// 将学生的身份卡号从白名单中移除
        /// </summary>
        /// <param name="cardId"></param>
        public void RemoveWhiteList(string cardId)
        {
            AppService.Instance.AnswerDevice.RemoveFromWhiteList(cardId);
        }
        /// <summary>
        /// 将学生的身份卡号写到白名单中
        /// </summary>
        /// <param name="cardId"></param>
        public void AddWhiteList(string cardId)
        {
            // The device call takes a list, so the single card id is wrapped in one.
            AppService.Instance.AnswerDevice.AddWhiteList(new List<string>() { cardId });
        }

        #endregion
    }
}

/*
 * Lets the user browse what was recorded for one class session picked in cboClassTime, in three
 * views: screenshots, videos shown by their .jpg thumbnails, and question records with answer
 * statistics. Loading the window, changing the session or switching the view radio buttons all
 * lead to BuildDataView, which gets the file or question list from ClassRecordViewModel and sets
 * which grid is visible. Picking a question builds one bar per answer option and a list of
 * students. These are kept in answerStudentList and asm, so clicking a bar filters the students
 * and clicking it again restores them. Buttons whose Tag holds a file path open or copy that file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TeldaRia.Core.Control.Controls.MsgBox;
using TeldaRia.Core.Interface.Model;
using TeldaRia.Core.Interface.Enums;
using System.Collections;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Common;
using System.Windows.Threading;
using System.IO;
using TeldaRia.Core.Services;

namespace TeldaRia.App.ClassroomRecord
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Created once in the constructor and used as DataContext, so XAML bindings and the
        /// code-behind share the same instance.
        /// </summary>
        private ClassRecordViewModel _viewModel;
        /// <summary>
        /// Index 0 marks a wrong answer, index 1 "未提交", index 2 a correct answer or a vote, as
        /// AnswerColor and RadioButton_Checked use them; the student list is also sorted by this
        /// index.
        /// </summary>
        private List<string> optionColors = new List<string> { "#f89009", "#adadad", "#22b51a" };
        public MainWindow()
        {
            InitializeComponent();
            // Capping the size to the work area keeps a maximized window from covering the
            // taskbar.
            var workArea = SystemParameters.WorkArea;
            this.MaxHeight = workArea.Height;
            this.MaxWidth = workArea.Width;
            if (_viewModel == null) _viewModel = new ClassRecordViewModel();
            this.DataContext = _viewModel;
            this.Loaded += MainWindow_Loaded;
        }
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Stops the calendar from offering dates after today.
            cldData.DisplayDateEnd = DateTime.Now;
            // Uses the same yyyy-MM-dd format as Calendar_SelectedDatesChanged, so the text looks
            // the same whichever way the date was set.
            txtData.Text = DateTime.Now.ToString("yyyy-MM-dd");
            // Runs the first data build by hand, since no radio button has been checked by the
            // user yet.
            rbtn_Checked(null, null);
        }

        #region 窗体基础操作
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a plain left-button press drags the window, so a press with both buttons down
            // does not start a drag.
            if (e.LeftButton == MouseButtonState.Pressed && e.RightButton != MouseButtonState.Pressed)
            {
                // DragMove throws when the left button is no longer down by the time it runs, so
                // the failure is swallowed instead of crashing the window.
                try
                {
                    //拖动窗体
                    this.DragMove();
                }
                catch { }
            }
            try
            {
                // Any mouse-down on the window closes the popup calendar unless the calendar
                // itself has focus; this is how clicking outside dismisses it.
                if (cldData.IsFocused == false)
                    cldData.Visibility = Visibility.Collapsed;
            }
            catch { }
        }
        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void btnMax_Click(object sender, RoutedEventArgs e)
        {
            // Max and Normal share one spot, and swapping their visibility keeps just the button
            // that fits the current state showing.
            this.WindowState = WindowState.Maximized;
            btnMax.Visibility = Visibility.Collapsed;
            btnNormal.Visibility = Visibility.Visible;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnNormal_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Normal;
            btnNormal.Visibility = Visibility.Collapsed;
            btnMax.Visibility = Visibility.Visible;
        }
        #endregion

        /// <summary>
        /// 日历面板选择值改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Calendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            // The calendar closes as soon as a date is picked, so one click both sets the text and
            // dismisses it.
            txtData.Text = cldData.SelectedDate.Value.ToString("yyyy-MM-dd");
            cldData.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 日期图标点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnImg_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the calendar, and txtData_FocusableChanged reuses it for the same effect.
            if (cldData.IsVisible)
            {
                cldData.Visibility = Visibility.Collapsed;
            }
            else
            {
                cldData.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// 課堂下拉框值改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboClassTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection events can fire while the window is still being built, before the controls
            // are ready to query.
            if (!this.IsLoaded) return;
            // If nothing is selected but sessions exist, the first one is chosen so the views
            // always have a session to show.
            if (cboClassTime.SelectedValue == null && cboClassTime.Items.Count > 0)
            {
                this.cboClassTime.SelectedIndex = 0;
                var rt = (cboClassTime.SelectedItem as TeachRecord);
                // If SelectedValue is still null after picking index 0, the TeachID of the
                // selected TeachRecord is set directly so the later Convert.ToInt32 calls get a
                // real ID.
                if (cboClassTime.SelectedValue == null && rt != null)
                {
                    cboClassTime.SelectedValue = rt.TeachID;
                }
            }
            TypeRadioView();
            BuildDataView();
        }
        /// <summary>
        /// 控制类型切换按钮显示
        /// </summary>
        private void TypeRadioView()
        {
            //根据类型判断按钮显示
            this.rbtnPicture.Visibility = this._viewModel.GetRecordList(RecordTypes.截图, Convert.ToInt32(cboClassTime.SelectedValue))?.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            // Each view button shows only if its source has records for this session; a null list
            // counts as empty because ?.Count > 0 is false.
            this.rbtnVideo.Visibility = this._viewModel.GetRecordList(RecordTypes.录像, Convert.ToInt32(cboClassTime.SelectedValue))?.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            this.rbtnAnswer.Visibility = QARecordService.Instance.GetQuestionRecordsByTeachID(Convert.ToInt32(cboClassTime.SelectedValue))?.Count > 0 ? Visibility.Visible : Visibility.Collapsed;

            // The first available view is checked, in this order: pictures, then video, then
            // answers. Answers is the fallback even when its button is hidden.
            if (rbtnPicture.Visibility == System.Windows.Visibility.Visible)
            {
                rbtnPicture.IsChecked = true;
            }
            else if (rbtnVideo.Visibility == System.Windows.Visibility.Visible)
            {
                rbtnVideo.IsChecked = true;
            }
            else
            {
                rbtnAnswer.IsChecked = true;
            }
        }
        private void rbtn_Checked(object sender, RoutedEventArgs e)
        {
            // Ignores the checks that XAML raises during start-up; MainWindow_Loaded starts the
            // first build instead.
            if (!this.IsLoaded) return;
            BuildDataView();
        }
        /// <summary>
        /// 构建UI界面数据
        /// </summary>
        private void BuildDataView()
        {
            ShowLoading();
            // The no-data panel is shown first and hidden only once a branch finds items, so every
            // path without data leaves it showing.
            noDataGrid.Visibility = Visibility.Visible;
            // With no session selected nothing is built, and the empty panel stays up.
            if (this.cboClassTime.SelectedValue == null)
            {
                return;
            }
            if (rbtnPicture.IsChecked == true)
            {
                lvPictureView.Visibility = System.Windows.Visibility.Visible;
                AnswerRecordGrid.Visibility = System.Windows.Visibility.Hidden;
                // For screenshots the same path is used for both pic1 and pic2, and the file name
                // without its extension becomes the caption.
                var list = this._viewModel.GetRecordList(RecordTypes.截图, Convert.ToInt32(cboClassTime.SelectedValue))?.Select(f => new
                {
                    pic1 = f,
                    pic2 = f,
                    picName = Path.GetFileNameWithoutExtension(f)
                });

                lvPictureView.ItemsSource = list;
                // HasItems is false when the query returned null, because ItemsSource is then
                // null.
                if (lvPictureView.HasItems)
                {
                    rbtnPicture.Visibility = System.Windows.Visibility.Visible;
                    noDataGrid.Visibility = Visibility.Hidden;
                }
            }
            else if (rbtnVideo.IsChecked == true)
            {
                lvPictureView.Visibility = System.Windows.Visibility.Visible;
                AnswerRecordGrid.Visibility = System.Windows.Visibility.Hidden;
                // The video list holds thumbnails and videos side by side. Only .jpg entries
                // become items, and pic2 points to the matching .mp4, so "c:\r\a.jpg" pairs with
                // "c:\r\a.mp4".
                var list = this._viewModel.GetRecordList(RecordTypes.录像, Convert.ToInt32(cboClassTime.SelectedValue))?.Where(f => Path.GetExtension(f).ToLower() == ".jpg").Select(f => new
                {
                    pic1 = f,
                    pic2 = f.Replace(".jpg", ".mp4"),
                    picName = Path.GetFileNameWithoutExtension(f)
                });

                lvPictureView.ItemsSource = list;
                if (lvPictureView.HasItems)
                {
                    rbtnVideo.Visibility = System.Windows.Visibility.Visible;
                    noDataGrid.Visibility = Visibility.Hidden;
                }
            }
            else if (rbtnAnswer.IsChecked == true && this.IsLoaded)
            {
                AnswerRecordGrid.Visibility = System.Windows.Visibility.Visible;
                lvPictureView.Visibility = System.Windows.Visibility.Hidden;
                // GetQuestionRecords fills _viewModel.Questions instead of returning them, so the
                // count check reads that property afterwards.
                this._viewModel.GetQuestionRecords(Convert.ToInt32(cboClassTime.SelectedValue));
                if (this._viewModel.Questions?.Count > 0)
                {
                    rbtnAnswer.Visibility = System.Windows.Visibility.Visible;
                    noDataGrid.Visibility = Visibility.Hidden;
                }
            }
            HideLoading();
        }

        private void ShowLoading()
        {
        }
        private void HideLoading()
        {
        }
        /// <summary>
        /// The full student list of the selected question, kept so optionListBox_SelectionChanged
        /// can filter it and later restore it.
        /// </summary>
        IEnumerable<AnswerStudentModel> answerStudentList;
        /// <summary>
        /// The bar last clicked in optionListBox, or null when the list is not filtered.
        /// </summary>
        AnswerChartModel asm;
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                var rb = sender as RadioButton;
                if (rb != null && rb.Tag != null)
                {
                    var question = rb.Tag as QuestionRecord;
                    if (question != null)
                    {
                        // A question whose TeachID is -1 switches to the data-list grid instead of
                        // a single question view.
                        if (question.TeachID == -1)
                        {
                            //以上为 数据列表
                            this.ShowDataGrid.Visibility = System.Windows.Visibility.Visible;
                            this.ShowQuestionGrid.Visibility = System.Windows.Visibility.Collapsed;
                            return;
                        }
                        this.ShowQuestionGrid.Visibility = System.Windows.Visibility.Visible;
                        this.ShowDataGrid.Visibility = System.Windows.Visibility.Collapsed;
                        // The correct-rate panel is hidden for 投票 because a vote has no right
                        // answer.
                        if (question.QuestionType == WorkMode.投票.ToString())
                        {
                            this.RatePanel.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        else
                        {
                            this.RatePanel.Visibility = System.Windows.Visibility.Visible;
                        }
                        // rb.Content is the label of the clicked question button, so the title
                        // reads like "第3题：单选题".
                        lblTopTitle.Content = string.Format("第{0}题：{1}", rb.Content, ConvertQuestionType(question.QuestionType));
                        // Starts from the bundled null.png and replaces it only when ImagePath,
                        // resolved against the current directory, points to a file that exists.
                        var img = new BitmapImage(new Uri("pack://application:,,,/TeldaRia.App.ClassroomRecord;component/Image/null.png", UriKind.RelativeOrAbsolute));
                        if (!string.IsNullOrWhiteSpace(question.ImagePath))
                        {
                            var imgPath = Path.GetFullPath(question.ImagePath);
                            if (System.IO.File.Exists(imgPath))
                            {
                                img = new BitmapImage(new Uri(imgPath, UriKind.Absolute));
                            }
                        }
                        //以下 抢答或者点名界面
                        if (question.QuestionType == WorkMode.抢答.ToString() || question.QuestionType == WorkMode.点名.ToString())
                        {
                            FirstAndCallGrid.Visibility = Visibility.Visible;
                            AnswerStudentListbox.Visibility = Visibility.Hidden;
                            optionListBox.Visibility = Visibility.Hidden;
                            // For these modes question.Answers holds a student ID, and the label
                            // stays empty if no student is found for it.
                            lblFirstName.Content = ClassManageService.Instance.GetStudentByID(question.Answers)?.student_name;
                            lblFirstName.ToolTip = lblFirstName.Content;
                            imgFirstorCall.Source = img;
                            imgFirstAnswer.Visibility = (question.QuestionType == WorkMode.抢答.ToString() ? Visibility.Visible : Visibility.Collapsed);
                            imgRollCall.Visibility = (question.QuestionType == WorkMode.点名.ToString() ? Visibility.Visible : Visibility.Collapsed);
                            return;
                        }
                        else
                        {
                            FirstAndCallGrid.Visibility = Visibility.Collapsed;
                            imgQuestion.Source = img;

                        }
                        // A null answer list leaves the earlier option chart and student list on
                        // screen.
                        var list = this._viewModel.GetAnswerRecords(question);
                        if (list == null) return;
                        //正确率
                        lblCorrectRate.Content = list.Count == 0 ? "0%" : string.Format("{0}%", Math.Round(list.Count(a => a.IsTrue) * 1.0 / list.Count * 100, 0));
                        List<string> answerList = new List<string>() { "A", "B", "C", "D", "E", "F" };
                        if (question.QuestionType == WorkMode.判断题.ToString())
                        {
                            // 判断题 answers are stored as "0" and "1", which take the place of the
                            // letter options.
                            answerList = new List<string>() { "0", "1" };
                        }
                        // "未提交" is always added last, so its bar is the final one for every
                        // question type.
                        answerList.Add("未提交");
                        //选项柱状图
                        var ACL = new List<AnswerChartModel>();
                        // Each bar gets 50 units of width plus equal side margins that fill the
                        // rest; with a width of 600 and 7 options, (600 − 350) / 7 / 2 ≈ 17.9 on
                        // each side.
                        var m = (optionListBox.ActualWidth - 50 * answerList.Count()) / answerList.Count() / 2;//每个宽度
                        foreach (var item in answerList)
                        {
                            var option = new AnswerChartModel();
                            option.Option = item;
                            if (question.QuestionType == WorkMode.判断题.ToString() && item != "未提交")
                            {
                                option.Option = item == "0" ? "×" : "√";
                            }
                            // A student's answer is split on spaces, so "A C" counts toward both A
                            // and C; a "未提交" answer counts only toward the "未提交" bar.
                            option.PersonNum = list.Count(a => a.Answers.Split(' ').Contains(item));
                            // The test is a substring match on the correct answers, such as "1"
                            // inside "1" or "A" inside "AC". Every 投票 option is marked as correct;
                            // other options keep whatever color the model has by default.
                            if (question.Answers.Contains(item) || question.QuestionType == WorkMode.投票.ToString()) option.Color = optionColors[2];
                            if (item == "未提交") option.Color = optionColors[1];
                            // Bar height is this option's share of all answers times the list
                            // height minus 65; 3 of 10 students with a height of 265 gives 0.3 ×
                            // 200 = 60.
                            option.Height = list.Count == 0 ? 0 : option.PersonNum * 1.0 / list.Count * (optionListBox.ActualHeight - 65);
                            option.Margin = new System.Windows.Thickness() { Left = m, Right = m, Top = 0, Bottom = 0 };
                            ACL.Add(option);
                        }
                        optionListBox.Visibility = System.Windows.Visibility.Visible;
                        optionListBox.ItemsSource = ACL;
                        AnswerStudentListbox.Visibility = Visibility.Visible;
                        // Students are sorted by color index: wrong answers first, then "未提交",
                        // then correct ones. Their answers use the same "×"/"√" and "未" labels as
                        // the bar options, so the filter in optionListBox_SelectionChanged can
                        // match them.
                        answerStudentList = list.Select(d => new AnswerStudentModel
                        {
                            studentName = d.student.student_name,
                            answers = d.Answers == "未提交" ? "未" : (question.QuestionType.Contains(WorkMode.判断题.ToString()) ? (d.Answers == "0" ? "×" : "√") : d.Answers),
                            color = (question.QuestionType == WorkMode.投票.ToString() && d.Answers != "未提交") ? optionColors[2] : AnswerColor(d.Answers, question.Answers)
                        }).OrderBy(ar => optionColors.IndexOf(ar.color));
                        AnswerStudentListbox.ItemsSource = answerStudentList;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while building the view is only logged, so the window stays open
                // with whatever was shown before.
                Logger.Log.ErrorFormat("计算成绩列表出错-{0}", ex.Message);
            }
        }
        private string AnswerColor(string stuAnswers, string quesAnswers)
        {
            // Spaces are removed before comparing, so "A C" matches "AC", but order still counts:
            // "C A" against "AC" is marked wrong.
            if (stuAnswers == "未提交")
                return optionColors[1];
            else if (stuAnswers.Replace(" ", "") != quesAnswers.Replace(" ", ""))
                return optionColors[0];
            else
                return optionColors[2];
        }

        /************辅助方法********************/
        /// <summary>
        /// 转换题目类型
        /// </summary>
        /// <param name="questionType"></param>
        /// <returns></returns>
        private string ConvertQuestionType(string questionType)
        {
            WorkMode ret;
            // A type name that does not parse as WorkMode falls through to "未知题型". Several modes
            // share a label, for example 客观题抢答 is shown as 单选题.
            if (Enum.TryParse<WorkMode>(questionType, out ret))
            {
                switch (ret)
                {
                    case WorkMode.单选题:
                    case WorkMode.客观题抢答:
                        return "单选题";
                    case WorkMode.多选题:
                    case WorkMode.客观题多选题抢:
                        return "多选题";
                    case WorkMode.判断题:
                    case WorkMode.判断题抢答:
                        return "判断题";
                    case WorkMode.投票:
                        return "投票";
                    case WorkMode.抢答:
                    case WorkMode.文本抢答:
                        return "抢答";
                    case WorkMode.点名:
                        return "点名";
                }
            }
            return "未知题型";
        }

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var btn = sender as Button;
                if (btn != null)
                {
                    // The button's Tag holds the file path; a missing Tag gives null, which
                    // File.Exists reports as not existing.
                    var path = btn.Tag?.ToString();
                    if (System.IO.File.Exists(path))
                    {
                        System.Diagnostics.Process.Start(path);
                    }
                    else
                    {
                        MessageBoxDlg.Show("文件不存在!");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBoxDlg.Show(ex.Message);
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var btn = sender as Button;
                if (btn != null)
                {
                    var path = btn.Tag?.ToString();
                    if (System.IO.File.Exists(path))
                    {
                        Microsoft.Win32.SaveFileDialog s = new Microsoft.Win32.SaveFileDialog();
                        s.Filter = string.Format("{0}文件 | *{1}", Path.GetExtension(path), Path.GetExtension(path));
                        //这里表示你初始打开的文件夹，可以随便设置，不设置的话打开的就是默认文件夹
                        s.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
                        s.FileName = Path.GetFileName(path);
                        if (s.ShowDialog() == true)
                        {
                            // The target folder is checked again before copying; a missing folder
                            // is reported instead of raising an exception.
                            if (!Directory.Exists(Path.GetDirectoryName(s.FileName)))
                            {
                                MessageBoxDlg.Show("目录不存在!");
                            }
                            else
                            {
                                // Copies with overwrite, so choosing an existing file replaces it.
                                File.Copy(path, s.FileName, true);
                            }
                        }
                    }
                    else
                    {
                        MessageBoxDlg.Show("文件不存在!");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBoxDlg.Show(ex.Message);
            }
        }

        private void optionListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var adds = e.AddedItems;
            // Setting SelectedIndex to -1 below raises this event again with no added items, and
            // this check ignores that call.
            if (adds.Count > 0)
            {
                var asmData = adds[0] as AnswerChartModel;
                // Selecting the same bar again clears the filter and the selection, so the next
                // click on any bar filters again.
                if (asm == asmData)
                {
                    asm = null;
                    AnswerStudentListbox.ItemsSource = answerStudentList;
                    optionListBox.SelectedIndex = -1;
                }
                else
                {
                    asm = asmData;
                    // The match works both ways: option "A" matches a student's "A C", and the
                    // "未提交" option matches the short label "未" that unsubmitted students show.
                    AnswerStudentListbox.ItemsSource = answerStudentList.Where(i => i.answers.Contains(asm.Option) || asm.Option.Contains(i.answers));
                }
            }
        }

        private void txtData_FocusableChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A change in the date text box's Focusable value toggles the calendar, in the same
            // way as clicking the date icon.
            btnImg_Click(null, null);
        }
    }
}

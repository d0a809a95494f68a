/*
 * A user control that keeps a group count in the GroupNumber text box, with reduce and add buttons
 * that step it within the bounds held by a GroupCountRangeRule. The control is its own
 * DataContext. Reading GroupCount first validates the typed text. A successful Validate raises the
 * rule's ValidatedGroupCountChanged event, and its handler writes the parsed value back into
 * GroupCount, so each read pulls valid text into the property. When the text is invalid, the
 * getter restores the last stored value and throws, and the button handlers catch this and show
 * its message.
 */
using Grouping.Application.Controls.Validation;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Grouping.Application.Controls
{
    /// <summary>
    /// GroupCountEditor.xaml 的交互逻辑
    /// </summary>
    public partial class GroupCountEditor : UserControl
    {
        /// <summary>
        /// Each editor owns its own rule, so the bounds are read from app settings when the control
        /// is constructed.
        /// </summary>
        GroupCountRangeRule _groupCountRangeRule = new GroupCountRangeRule();
        public static readonly DependencyProperty GroupCountProperty =
            DependencyProperty.Register("GroupCount", typeof(int), typeof(GroupCountEditor));

        public GroupCountEditor()
        {
            InitializeComponent();
            this.DataContext = this;
            // The count starts at the maximum; the event subscription below only affects later
            // validations.
            GroupCount = _groupCountRangeRule.MaxGroupCount;

            _groupCountRangeRule.ValidatedGroupCountChanged += (newGroupCount) =>
            {
                GroupCount = newGroupCount;
            };
        }

        public int GroupCount
        {
            get
            {
                // Captured before Validate, because a successful Validate fires the event and may
                // overwrite the stored value.
                int originalGroupCount = Convert.ToInt32(this.GetValue(GroupCountProperty));

                // if verification failed, rollback to units which we get last time
                if (!_groupCountRangeRule.Validate(GroupNumber.Text.Trim(), null).IsValid)
                {
                    GroupNumber.Text = originalGroupCount.ToString();
                    throw new ArgumentOutOfRangeException("组数超过范围", new Exception("输入的组数不符合规范."));
                }

                // Re-read instead of returning originalGroupCount, because validation may have
                // just stored the typed value: stored 3 with text "5" returns 5.
                return Convert.ToInt32(this.GetValue(GroupCountProperty));
            }
            set
            {
                SetValue(GroupCountProperty, value);
            }
        }

        private void Reduce_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Reading GroupCount here runs validation, so invalid text throws and jumps to the
                // catch below.
                if (GroupCount > _groupCountRangeRule.MinGroupCount)
                {
                    GroupCount--;
                }

                // At the lower bound, the reduce button is disabled and its gray image is shown.
                if (GroupCount == _groupCountRangeRule.MinGroupCount)
                {
                    Reduce.IsEnabled = false;
                    GroupEditorImage.Source = new BitmapImage(
                        new Uri("../image/" + App.skin + "/grouping_ReduceGray.png", UriKind.Relative));
                }

                // After a reduce step the count is no longer at the maximum, so add is enabled
                // again and the normal image returns while the count is above the minimum.
                Addition.IsEnabled = true;
                if (this.Addition.IsEnabled && this.GroupCount > _groupCountRangeRule.MinGroupCount)
                {
                    this.GroupEditorImage.Source = new BitmapImage(
                        new Uri("../image/" + App.skin + "/group_Editor.png", UriKind.Relative));
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }

        }

        private void Addition_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                if (this.GroupCount < _groupCountRangeRule.MaxGroupCount)
                {
                    this.GroupCount++;
                }

                // At the upper bound, add is disabled and the gray image is shown, and the handler
                // stops there without touching Reduce.
                if (GroupCount == _groupCountRangeRule.MaxGroupCount)
                {
                    this.Addition.IsEnabled = false;
                    this.GroupEditorImage.Source = new BitmapImage(
                        new Uri("../image/" + App.skin + "/grouping_AdditionGray.png", UriKind.Relative));
                    return;
                }

                this.Reduce.IsEnabled = true;
                if (this.Reduce.IsEnabled && this.GroupCount < _groupCountRangeRule.MaxGroupCount)
                {
                    this.GroupEditorImage.Source = new BitmapImage(
                        new Uri("../image/" + App.skin + "/group_Editor.png", UriKind.Relative));
                }
            }
            catch (Exception exception)
            {
                // Shows the getter's out-of-range message when the text box held an invalid count.
                MessageBox.Show(exception.Message);
            }
        }

    }
}

/*
 * A user control that shows one group's name and its members as buttons in a wrap panel, and moves
 * members between controls by drag and drop. SetItems builds the buttons, and a left press on a
 * button starts DoDragDrop with a DragParameter holding the source control's hash code and the
 * item. The target control's PreviewDrop adds a new button and sets the static IsSucessDrop flag.
 * DoDragDrop blocks until the drop ends, so the source then sees the flag, removes its own button
 * and clears the flag. The static GroupNameAlreadyChanged and GroupItemAlreadyChanged flags are
 * shared by every instance, and the name is edited by swapping a TextBlock for a TextBox.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Grouping.Application.Controls;
using Grouping.Application.Controls.Validation;
using Grouping.Application.Model;
using GroupItem = Grouping.Application.Model.GroupItem;

namespace Grouping.Application.Controls
{
    /// <summary>
    /// GroupControl.xaml 的交互逻辑
    /// </summary>
    public partial class GroupControl : UserControl
    {
        /// <summary>
        /// Static so the drop target can signal the drag source: the target's PreviewDrop sets it,
        /// and the source reads and clears it after DoDragDrop returns.
        /// </summary>
        static bool IsSucessDrop = false;


        /// <summary>
        /// A single static rule instance, because the property-changed callback below runs in a
        /// static context.
        /// </summary>
        static GroupNameRangeRule _groupNameRangeRule = new GroupNameRangeRule();

        /// <summary>
        /// The callback updates the TextBlock and TextBox only when the trimmed new name passes the
        /// rule. An invalid name is still stored in the property but is not shown, and it sets no
        /// flag.
        /// </summary>
        public static readonly DependencyProperty GroupNameProperty =
                         DependencyProperty.Register("GroupName",
                                typeof(string),
                                typeof(GroupControl),
                                new PropertyMetadata((o, e) =>
                                {
                                    var gControl = o as GroupControl;
                                    // A null NewValue short-circuits the whole chain, so null is
                                    // what gets validated. A rename counts only when both the old
                                    // and new names are non-empty: null to "第1组" sets no flag, but
                                    // "第1组" to "A" sets GroupNameAlreadyChanged.
                                    if (_groupNameRangeRule.Validate(e.NewValue?.ToString().Trim(), null).IsValid)
                                    {
                                        gControl.GroupName_TextBlock.Text = gControl.GroupName_TextBox.Text = e.NewValue?.ToString();
                                        //原组名不为空时记录改名
                                        if (!string.IsNullOrEmpty(e.OldValue?.ToString()))
                                        {
                                            //Handle Property Changed  
                                            if (!string.IsNullOrEmpty(e.NewValue?.ToString()))
                                            {
                                                //新名称不为空：改了组名
                                                GroupNameAlreadyChanged = true;
                                            }
                                        }
                                    }
                                }));

        public static readonly DependencyProperty CountOfGroupProperty = DependencyProperty.Register("CountOfGroup",
                                  typeof(int), typeof(GroupControl));

        /// <summary>
        /// SaveGroupingPage gives the ungrouped control -1 and skips that id when it collects
        /// results.
        /// </summary>
        public int GroupID { get; set; }

        public string GroupName
        {
            // Returns null while the property has never been set.
            get => GetValue(GroupNameProperty)?.ToString();
            set => SetValue(GroupNameProperty, value);
        }

        /// <summary>
        /// 组名已经发生改变
        /// </summary>
        public static bool GroupNameAlreadyChanged { get; internal set; } = false;

        /// <summary>
        /// 组成员已经发生改变
        /// </summary>
        public static bool GroupItemAlreadyChanged { get; internal set; } = false;

        /// <summary>
        /// 每个组标题右侧XX人显示
        /// </summary>
        public int CountOfGroup
        {
            get => Convert.ToInt32(GetValue(CountOfGroupProperty));
            set => SetValue(CountOfGroupProperty, value);
        }

        public GroupControl()
        {
            InitializeComponent();
            // Bindings that have no explicit source then resolve against this control's own
            // properties.
            this.DataContext = this;
            this.AllowDrop = true;
            this.PreviewDrop += GroupControl_PreviewDrop;
            this.DragOver += GroupControl_DragOver;
        }

        /// <summary>
        /// Rejects any payload that is not a DragParameter by showing no drop effect. Valid
        /// payloads keep the default effect.
        /// </summary>
        private void GroupControl_DragOver(object sender, DragEventArgs e)
        {
            Console.WriteLine("DragOver");
            if (!e.Data.GetDataPresent(typeof(DragParameter)))
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Drops that come from the same control, which has an equal hash code, are ignored.
        /// Dragging within a group therefore leaves everything unchanged.
        /// </summary>
        private void GroupControl_PreviewDrop(object sender, DragEventArgs e)
        {
            IDataObject data = e.Data;
            if (data.GetDataPresent(typeof(DragParameter)))
            {
                DragParameter dp = data.GetData(typeof(DragParameter)) as DragParameter;
                if (dp.Source != this.GetHashCode())
                {
                    GroupItem dataitem = dp.Data;
                    // The new button wraps the same GroupItem object, and the source control
                    // removes its own button once DoDragDrop returns.
                    Button newbtn = GetNewButton(dataitem);
                    newbtn.PreviewMouseDown += Btn_PreviewMouseDown;
                    ItemsWrapPanel.Children.Add(newbtn);

                    // Logs the flag's value before it is set.
                    Console.WriteLine($"目标容器:{this.GetHashCode()}  IsSucessDrop:{IsSucessDrop}");
                    IsSucessDrop = true;
                    GroupItemAlreadyChanged = true;
                }
            }

        }

        /// <summary>
        /// DoDragDrop does not return until the drop finishes, so the check after it sees the
        /// target's flag. A drop outside any control, or onto this same control, leaves the flag
        /// false, and the button stays.
        /// </summary>
        private void Btn_PreviewMouseDown(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Button btn = sender as Button;
                GroupItem dataitem = btn.Tag as GroupItem;
                DragParameter dp = new DragParameter { Source = this.GetHashCode(), Data = dataitem };
                DataObject da = new DataObject(typeof(DragParameter), dp);
                DragDrop.DoDragDrop(btn, da, DragDropEffects.All);

                if (IsSucessDrop)
                {
                    RemoveButton(dataitem.Id);
                    IsSucessDrop = false;
                }
                Console.WriteLine($"源容器:{this.GetHashCode()} OriginalSource:{e.OriginalSource.GetHashCode()}     Source{e.Source.GetHashCode()}");
            }
        }

        /// <summary>
        /// Matches buttons by the Id of the GroupItem in their Tag and removes the first match.
        /// Every button comes from GetNewButton, so each Tag holds a GroupItem.
        /// </summary>
        private void RemoveButton(string id)
        {
            Button bt = ItemsWrapPanel.Children.OfType<Button>().ToList()
                .FirstOrDefault(b => (b.Tag as GroupItem).Id == id);
            ItemsWrapPanel.Children.Remove(bt);
            Console.WriteLine($"被删除控件容器的:{this.GetHashCode()}");
        }

        /// <summary>
        /// Replaces every existing button and wires each new one for dragging. CountOfGroup is not
        /// touched here, so callers set it separately.
        /// </summary>
        public void SetItems(List<GroupItem> items)
        {
            //清空
            ItemsWrapPanel.Children.Clear();
            foreach (var item in items)
            {
                Button newbtn = GetNewButton(item);
                newbtn.PreviewMouseDown += Btn_PreviewMouseDown;
                ItemsWrapPanel.Children.Add(newbtn);
            }
        }

        /// <summary>
        /// Reads the live panel in display order, so any drops made so far are included.
        /// </summary>
        public List<GroupItem> GetItems()
        {
            return ItemsWrapPanel.Children
                .OfType<Button>()
                .Select(b => b.Tag as GroupItem)
                .ToList();
        }

        /// <summary>
        /// The Tag links the button back to its item and is used by dragging, GetItems and
        /// RemoveButton.
        /// </summary>
        private Button GetNewButton(GroupItem item)
        {
            Style style = App.Instance.Resources["StudentButtonStyle"] as Style;
            return new Button()
            {
                Style = style,
                Margin = new Thickness(10),
                Tag = item,
                Content = item.DisplayText
            };
        }


        /// <summary>
        /// Source holds the originating control's hash code, which is compared in PreviewDrop, and
        /// Data holds the item being moved.
        /// </summary>
        [Serializable]
        public class DragParameter
        {
            public int Source { get; set; }
            public GroupItem Data { get; set; }
        }


        public class ItemChangedEventArgs
        {
            public ItemChangedAction Action { get; }
            public GroupItem Item { get; }

            public int GroupId { get; }

            public ItemChangedEventArgs(ItemChangedAction action,int groupId, GroupItem item)
            {
                Action = action;
                Item = item;
                GroupId = groupId;
            }
        }

        public enum ItemChangedAction
        {
            Add,
            Remove
        }

        /// <summary>
        /// Collapses the editor and shows the TextBlock again.
        /// </summary>
        private void GroupName_TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox text)
            {
                text.Visibility = Visibility.Collapsed;
            }
            //更改可见性 显示/隐藏TextBlock和TextBox
            GroupName_TextBlock.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The control whose Tag is the ungrouped label cannot be renamed. For every other control,
        /// Focus here raises GotFocus, which hides the TextBlock and selects all the text.
        /// </summary>
        private void GroupName_TextBlock_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.Tag?.ToString() == "未分组")
            {
                return;
            }
            GroupName_TextBox.Visibility = Visibility.Visible;
            GroupName_TextBox.Focus();
            e.Handled = true;
        }


        private void GroupName_TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Hidden rather than Collapsed keeps the TextBlock's layout space while the TextBox is
            // shown.
            GroupName_TextBlock.Visibility = Visibility.Hidden;
            GroupName_TextBox.SelectAll();
        }

        private void GroupName_TextBox_KeyDown(object sender, KeyEventArgs e)
        {

        }
    }
}

/*
 * A WPF validation rule that accepts a group count only when the value parses as an integer inside
 * bounds read from the MinGroupCount and MaxGroupCount app settings. The bounds are fixed once, in
 * the constructor. Each successful Validate stores the number in ValidatedGroupCount and raises
 * ValidatedGroupCountChanged, which lets listeners pick up the accepted count.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.Windows.Controls;

namespace Grouping.Application.Controls.Validation
{
    public class GroupCountRangeRule : ValidationRule
    {
        // min group count is 2;
        // max group count is 15;
        int _minGroupCount = 2;
        int _maxGroupCount = 15;
        public GroupCountRangeRule()
        {
            InitGroupCountRange();
        }

        public int MinGroupCount { get { return _minGroupCount; } }

        public int MaxGroupCount { get { return _maxGroupCount; } }

        public int ValidatedGroupCount { get; private set; }
        public event Action<int> ValidatedGroupCountChanged;
        protected virtual void OnValidatedGroupCountChanged(int value)
        {
            // Exceptions from handlers are swallowed, so Validate still returns its result.
            try
            {
                if (ValidatedGroupCountChanged != null)
                {
                    ValidatedGroupCountChanged(value);
                }
            }
            catch (Exception)
            {
            }
        }

        private void InitGroupCountRange()
        {
            string minGroupCountConfigValue = ConfigurationManager.AppSettings["MinGroupCount"];
            string maxGroupCountConfigValue = ConfigurationManager.AppSettings["MaxGroupCount"];

            // TryParse writes 0 into the field when it fails, so the else branch has to restore
            // the default.
            if (Int32.TryParse(minGroupCountConfigValue, out _minGroupCount))
            {
                // A configured minimum below 2 is raised to 2, for example "1" becomes 2.
                if (_minGroupCount < 2)
                {
                    _minGroupCount = 2;
                }
            }
            else
            {
                _minGroupCount = 2;
            }

            if (Int32.TryParse(maxGroupCountConfigValue, out _maxGroupCount))
            {
                // Keeps the range non-empty: min 5 with max 4 becomes max 6.
                if (_maxGroupCount <= _minGroupCount)
                {
                    _maxGroupCount = _minGroupCount + 1;
                }
            }
            else
            {
                _maxGroupCount = 15;
            }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var validateString = value != null ? value.ToString() : null;
            if (String.IsNullOrEmpty(validateString))
            {
                return new ValidationResult(false, "组数不能为空.");
            }

            // check int is right
            int groupCountValue = 0;
            // Non-numeric text such as "abc" gets the same message as empty input.
            if (!Int32.TryParse(value.ToString(), out groupCountValue))
            {
                return new ValidationResult(false, "组数不能为空.");
            }

            // check max group count.
            if (groupCountValue > this.MaxGroupCount)
            {
                return new ValidationResult(false, string.Format("最大分组数为{0}", this.MaxGroupCount));
            }

            // check min group count
            if (groupCountValue < this.MinGroupCount)
            {
                return new ValidationResult(false, string.Format("最小分组数为{0}", this.MinGroupCount));
            }

            // Only values within both bounds reach this point and notify listeners.
            ValidatedGroupCount = groupCountValue;
            OnValidatedGroupCountChanged(ValidatedGroupCount);
            return new ValidationResult(true, null);
        }
    }
}

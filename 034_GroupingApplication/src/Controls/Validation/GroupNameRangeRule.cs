/*
 * A validation rule that accepts a group name only when its string form is 1 to 20 characters
 * long; spaces count toward the length, so a single space passes.
 */
using System.Globalization;
using System.Windows.Controls;

namespace Grouping.Application.Controls.Validation
{
    public class GroupNameRangeRule : ValidationRule
    {

        const int MaxGroupNameLength = 20;
        const int MinGroupNameLength = 1;

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var nameValue = value.ToString();

            // Length counts UTF-16 code units, so characters outside the basic plane use two of
            // the 20.
            if (nameValue.Length < MinGroupNameLength || nameValue.Length > MaxGroupNameLength)
            {              
                return new ValidationResult(false, string.Format("分组名字符长度在{0}-{1}之间.", 
                    MinGroupNameLength, MaxGroupNameLength));
            }
            
            return new ValidationResult(true, null);
        }
    }
}

/*
 * Names the kinds of form control, from single fields and pickers to grids, groups and form
 * builders, as display strings rather than an enum. Any check against them is an exact,
 * case-sensitive string match that includes the inner spaces, so "TextField" would not match "Text
 * Field".
 */
namespace DalroLio.Core.BusinessLayer.Model.HR
{
    public static class ControlUIType
    {
        public const string Group = "Group";
        public const string TextField = "Text Field";
        public const string TextArea = "Text Area";
        public const string Combobox = "Combobox";
        public const string Checkbox = "Checkbox";
        public const string RadioGroup = "Radio Group";
        public const string DatePicker = "Date Picker";
        public const string Grid = "Grid";
        public const string Hyperlink = "Hyperlink";
        public const string Listbox = "Listbox";
        public const string ItemSelector = "Item Selector";
        public const string Radio = "Radio";
        public const string FormBuilder = "Form Builder";
        public const string RichText = "Rich Text";
        public const string BoundGroup = "Bound Group";
        public const string BoundGrid = "Bound Grid";
        public const string FilterGroup = "Filter Group";
        public const string SelectionLists = "Selection Lists";
        public const string TimePicker = "Time Picker";
        /// <summary>
        /// "No Group" is a separate string from Group, BoundGroup and FilterGroup, so a test for
        /// one group kind never matches another.
        /// </summary>
        public const string NoGroup = "No Group";
    }
}

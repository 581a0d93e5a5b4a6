/*
 * Filters what can be typed or pasted into the attached TextBox. OnAttached hooks PreviewTextInput
 * and the paste handler, and OnDetaching unhooks both. Each event passes the incoming fragment to
 * IsValid, which checks the length the box would reach and then matches the fragment against
 * RegularExpression. Rejected typing is marked handled so the box never receives it, and rejected
 * pastes are cancelled.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace DetectorManager.Behaviour
{
    public class TextboxIsNumeric : Behavior<TextBox>
    {
        #region Dependency Properites

        /// <summary>
        /// The default .* accepts every fragment, and Regex.IsMatch succeeds on any matching
        /// substring, so a restrictive pattern needs ^ and $ anchors.
        /// </summary>
        public static readonly DependencyProperty RegularExpressionProperty = DependencyProperty.Register(
            "RegularExpression",
            typeof(String),
            typeof(TextboxIsNumeric),
            new FrameworkPropertyMetadata(".*"));

        /// <summary>
        /// The default Int32.MinValue, like any value at or below zero, turns the length limit off.
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty = DependencyProperty.Register(
            "MaxLength",
            typeof(int),
            typeof(TextboxIsNumeric),
            new FrameworkPropertyMetadata(Int32.MinValue));

        #endregion

        #region Properties

        public String RegularExpression
        {
            get { return (String)GetValue(RegularExpressionProperty); }
            set { this.SetValue(RegularExpressionProperty, value); }
        }

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { this.SetValue(MaxLengthProperty, value); }
        }

        #endregion

        #region Methods

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.PreviewTextInput += OnPreviewTextInput;
            DataObject.AddPastingHandler(AssociatedObject, OnPaste);
        }

        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            // Non-text clipboard data is cancelled outright, while text is checked as a paste, so
            // the selection it replaces is subtracted before the length check.
            if (e.DataObject.GetDataPresent(DataFormats.Text))
            {
                var text = Convert.ToString(e.DataObject.GetData(DataFormats.Text));

                if (!IsValid(text, true))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsValid(e.Text, false);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.PreviewTextInput -= OnPreviewTextInput;
            DataObject.RemovePastingHandler(AssociatedObject, OnPaste);
        }

        private bool IsValid(string newText, bool paste)
        {
            // Only the incoming fragment is matched, not the full text it would produce.
            return !ExceedsMaxLength(newText, paste) && Regex.IsMatch(newText, RegularExpression);
        }

        private bool ExceedsMaxLength(string newText, bool paste)
        {
            if (MaxLength <= 0)
            {
                return false;
            }

            return LengthOfModifiedText(newText, paste) > MaxLength;
        }

        private int LengthOfModifiedText(string newText, bool paste)
        {
            var selectionLength = AssociatedObject.SelectedText.Length;
            var caretIndex = AssociatedObject.CaretIndex;
            var text = AssociatedObject.Text;

            //remove selection
            if ((selectionLength > 0) | paste)
            {
                // A paste or typing over a selection replaces the selected text, so that text's
                // length is removed first: 12345 with 2 characters selected and a 3-character
                // paste gives 3 + 3 = 6.
                text = text.Remove(caretIndex, selectionLength);
                return text.Length + newText.Length;
            }

            //insert mode
            if (Keyboard.IsKeyToggled(Key.Insert) && (caretIndex < text.Length))
            {
                // In overwrite mode with the caret before the end, a typed character replaces one,
                // so 123 with MaxLength 3 still accepts a digit there, while insertion would reach
                // 4 and be refused.
                return text.Length;
            }

            return text.Length + newText.Length;
        }

        #endregion
    }
}

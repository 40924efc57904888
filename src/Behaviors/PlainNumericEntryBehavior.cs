using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace DalbeTix.Behaviors
{
    /// <summary>
    /// 数字のみ。Keeps the entry to a plain number (digits with at most one decimal point) or
    /// nothing; any other text goes back to the old text.
    /// </summary>
    public class PlainNumericEntryBehavior : Behavior<Entry>
    {
        /// <summary>
        /// Runs after the rule with the entry and its old text, when set.
        /// </summary>
        protected Action<Entry, string> AdditionalCheck { get; set; }

        protected override void OnAttachedTo(BindableObject bindable)
        {
            base.OnAttachedTo(bindable);
            ((Entry)bindable).TextChanged += TextChanged_Handler;
        }

        protected override void OnDetachingFrom(BindableObject bindable)
        {
            ((Entry)bindable).TextChanged -= TextChanged_Handler;
            base.OnDetachingFrom(bindable);
        }

        protected virtual void TextChanged_Handler(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            if (string.IsNullOrEmpty(e.NewTextValue))
                return;

            if (!decimal.TryParse(e.NewTextValue, NumberStyles.AllowDecimalPoint, CultureInfo.CurrentCulture, out _))
            {
                entry.Text = e.OldTextValue;
                return;
            }

            AdditionalCheck?.Invoke(entry, e.OldTextValue);
        }
    }
}

using System;
using Microsoft.Maui.Controls;

namespace DalbeTix.Behaviors
{
    /// <summary>
    /// 数字のみ。
    /// </summary>
    public class MaximumAmountEntryBehavior : PlainNumericEntryBehavior
    {
        /// <summary>
        /// 最大数値
        /// </summary>
        public int MaximumAmount { get; set; } = 100;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:RSRalignment.Behaviors.MaximumAmountEntryBehavior"/> class.
        /// </summary>
        public MaximumAmountEntryBehavior()
        {
            // MaximumAmount is read each time the check runs, so a value set after construction
            // still applies.
            this.AdditionalCheck = (e, ot) =>
            {
                // The limit is inclusive, so 100 passes and 101 reverts to ot. Convert.ToInt32
                // returns 0 for null and throws on non-integer or out-of-range text.
                e.Text = Convert.ToInt32(e.Text) > MaximumAmount ? ot : e.Text.ToString();
            };
        }

        /// <summary>
        /// On attached to.
        /// </summary>
        /// <param name="bindable">Bindable.</param>
        protected override void OnAttachedTo(BindableObject bindable)
        {
            base.OnAttachedTo(bindable);
        }

        /// <summary>
        /// On detaching from.
        /// </summary>
        /// <param name="bindable">Bindable.</param>
        protected override void OnDetachingFrom(BindableObject bindable)
        {
            base.OnDetachingFrom(bindable);
        }

        /// <summary>
        /// Text changed handler.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        protected override void TextChanged_Handler(object sender, TextChangedEventArgs e)
        {
            base.TextChanged_Handler(sender, e);
        }
    }
}

/*
 * Holds two plain flags that record whether the alignment view and the toe-in view are visible.
 * The setters only store the value and raise no change notification.
 */
namespace DalbeTix.Models
{
    /// <summary>
    /// アクティブビュー.
    /// </summary>
    public class ActiveView
    {
        /// <summary>
        /// アライメント画面が表示されているか?
        /// </summary>
        private bool _IsVisibleAlignmentView;
        public bool IsVisibleAlignmentView
        {
            get { return this._IsVisibleAlignmentView; }
            set
            {
                this._IsVisibleAlignmentView = value;
            }
        }

        /// <summary>
        /// トーイン画面が表示されているか?
        /// </summary>
        private bool _IsVisibleToeInView;
        public bool IsVisibleToeInView
        {
            get { return this._IsVisibleToeInView; }
            set
            {
                this._IsVisibleToeInView = value;
            }
        }
    }
}

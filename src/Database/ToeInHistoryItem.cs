/*
 * A SQLite-mapped record of front and rear forward and backward widths, a memo and a creation
 * time, with toe angles computed for display. FrontToe and RearToe call PELVATORMath.CalcToe only
 * when both widths of that axle are set. The ToeText properties then turn the result into a
 * degrees-and-minutes string through GeoAngle, showing a zero angle when the toe is null.
 * DeleteItemCommand is not stored and broadcasts "ToeInHistoryCommand" with "Delete" and the item
 * as sender. The repository hides rows whose Delete flag is set.
 */
using SQLite;
using DalbeTix.ViewModels;
using System;

namespace DalbeTix.Database
{
    using DalbeTix.Libs;
    using Microsoft.Maui.Controls;

    public class ToeInHistoryItem : BaseViewModel
    {
        public ToeInHistoryItem()
        {
            // The item is passed as sender so that a subscriber knows which row the delete request
            // is for.
            DeleteItemCommand = new Command(() =>
            {
                // 削除
                MessagingCenter.Send(this, "ToeInHistoryCommand", "Delete");
            });
        }

        /// <summary>
        /// An ID of 0 marks an unsaved item; SaveItem inserts it and updates any item with a
        /// nonzero ID.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        /// <summary>
		/// 前進幅
		/// </summary>
		decimal? _FrontForwardWidth;
        /// <summary>
        /// The width setters assign the field directly instead of going through SetProperty as Memo
        /// does.
        /// </summary>
        public decimal? FrontForwardWidth
        {
            get { return this._FrontForwardWidth; }
            set
            {
                this._FrontForwardWidth = value;
            }
        }

        /// <summary>
        /// 前後退幅
        /// </summary>
        decimal? _FrontBackwardWidth;
        public decimal? FrontBackwardWidth
        {
            get { return this._FrontBackwardWidth; }
            set
            {
                this._FrontBackwardWidth = value;
            }
        }


        /// <summary>
        /// 後進幅
        /// </summary>
        decimal? _RearForwardWidth;
        public decimal? RearForwardWidth
        {
            get { return this._RearForwardWidth; }
            set
            {
                this._RearForwardWidth = value;
            }
        }

        /// <summary>
        /// 後退幅
        /// </summary>
        decimal? _RearBackwardWidth;
        public decimal? RearBackwardWidth
        {
            get { return this._RearBackwardWidth; }
            set
            {
                this._RearBackwardWidth = value;
            }
        }

        /// <summary>
        /// フロントの計算値
        /// </summary>
        public decimal? FrontToe
        {
            get
            {
                if ((this.FrontForwardWidth != null) && (this.FrontBackwardWidth != null))
                {
                    // The result is the difference of the two widths over 558, as an angle in
                    // degrees. For example, forward 10 and backward 4 give atan2(6, 558), about
                    // 0.616°. Equal widths give 0, and a larger backward width gives a negative
                    // angle.
                    return PELVATORMath.CalcToe((decimal)this.FrontForwardWidth, (decimal)this.FrontBackwardWidth);
                }

                return null;
            }
        }

        /// <summary>
        /// TOE IN やいつの表示文字数
        /// </summary>
        public string FrontToeText
        {
            get
            {
                if (this.FrontToe != null)
                {
                    // For about 0.616° this gives 0 degrees and 36 minutes, shown as "0° 36'".
                    // Seconds are dropped by ToString, and a value between -1 and 0 keeps its sign
                    // as "-0°".
                    var angle = GeoAngle.FromDouble((double)this.FrontToe);
                    return angle.ToString();
                }
                else
                {
                    // When a width is missing, the text is "0° 00'", the same as a measured toe of
                    // exactly zero.
                    var angle = GeoAngle.FromDouble(0);
                    return angle.ToString();
                }
            }
        }

        /// <summary>
        /// リアーの計算値
        /// </summary>
        public decimal? RearToe
        {
            get
            {
                if ((this.RearForwardWidth != null) && (this.RearBackwardWidth != null))
                {
                    return PELVATORMath.CalcToe((decimal)this.RearForwardWidth, (decimal)this.RearBackwardWidth);
                }

                return null;
            }
        }

        /// <summary>
        /// TOE IN やいつの表示文字数
        /// </summary>
        public string RearToeText
        {
            get
            {
                if (this.RearToe != null)
                {
                    var angle = GeoAngle.FromDouble((double)this.RearToe);
                    return angle.ToString();
                }
                else
                {
                    var angle = GeoAngle.FromDouble(0);
                    return angle.ToString();
                }
            }
        }
        /// <summary>
        /// メモ
        /// </summary>
        string _Memo = string.Empty;
        public string Memo
        {
            get { return this._Memo; }
            set
            {
                this.SetProperty(ref this._Memo, value);
            }
        }

        /// <summary>
        /// 作成日
        /// </summary>
        public DateTime CreatedAt { get; set; }

        /// <summary>
        /// 表示用作成日
        /// </summary>
        public string CreatedAtForDisp
        {
            get
            {
                var date = this.CreatedAt;
                // Unspecified Kind is converted as if it were UTC, and the string uses the current
                // culture's date format.
                date = date.ToLocalTime();
                return date.ToString();
            }
        }

        /// <summary>
        /// 削除
        /// </summary>
        /// <value>The delete.</value>
        public bool Delete { get; set; }

        /// <summary>
        /// Gets or sets the delete item command.
        /// </summary>
        /// <value>The delete item command.</value>
        [Ignore]
        public Command DeleteItemCommand { get; set; }
    }
}

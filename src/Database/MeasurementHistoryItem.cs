/*
 * A SQLite-mapped record of four corner values, a memo and a creation time, which is also a
 * bindable view model. FrontLeft, FrontRight, RearLeft, RearRight and Memo go through SetProperty,
 * while CreatedAt and Delete are plain auto-properties. Rows are hidden rather than removed
 * through the Delete flag, which the repository filters on. DeleteItemCommand is not stored by
 * SQLite and only broadcasts a message.
 */
using SQLite;
using DalbeTix.ViewModels;
using System;
using Microsoft.Maui.Controls;

namespace DalbeTix.Database
{
    public class MeasurementHistoryItem : BaseViewModel
    {
        public MeasurementHistoryItem()
        {
            // The item itself is the message sender, so a subscriber can tell which row the
            // request is for; the command changes no field.
            DeleteItemCommand = new Command(() =>
            {
                // 削除
                MessagingCenter.Send(this, "MeasurementHistoryCommand", "Delete");
            });
        }

        /// <summary>
        /// An ID of 0 means the row is not stored yet: SaveItem inserts such items and updates the
        /// rest, and sqlite-net writes the generated key back on insert.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        /// <summary>
        /// 左前
        /// </summary>
		double _FrontLeft;
        public double FrontLeft
        {
            get { return this._FrontLeft; }
            set
            {
                this.SetProperty(ref this._FrontLeft, value);
            }
        }

        /// <summary>
        /// 右前
        /// </summary>
        double _FrontRight;
        public double FrontRight
        {
            get { return this._FrontRight; }
            set
            {
                this.SetProperty(ref this._FrontRight, value);
            }
        }


        /// <summary>
        /// 左後ろ
        /// </summary>
        double _RearLeft;
        public double RearLeft
        {
            get { return this._RearLeft; }
            set
            {
                this.SetProperty(ref this._RearLeft, value);
            }
        }

        /// <summary>
        /// 右後ろ
        /// </summary>
        double _RearRight;
        public double RearRight
        {
            get { return this._RearRight; }
            set
            {
                this.SetProperty(ref this._RearRight, value);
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
                // ToLocalTime treats a value whose Kind is Unspecified as UTC and a Local value as
                // already local; the result is formatted with the current culture.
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

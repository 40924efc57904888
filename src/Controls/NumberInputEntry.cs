/*
 * An Entry that rewrites its own text after each change: text longer than a positive MaxLength is
 * cut to MaxLength characters. When Format is set, the text is then filtered, parsed as a decimal
 * and, if parsing succeeds, reformatted with Format. The handler writes back only when the result
 * differs from the incoming text.
 */
using System;
using Microsoft.Maui.Controls;
using System.Text.RegularExpressions;

namespace DalbeTix.Controls
{
    /// <summary>
    /// 属性Formatを指定することで、入力を制限する機能
    /// 貨幣や日本語の小数点、通貨記号を含んでいても、数値だけを絞り込む
    /// </summary>
    public class NumberInputEntry : Entry
    {
        public NumberInputEntry() : base()
        {
            TextChanged += (sender, e) =>
            {
                var val = e.NewTextValue;
                if (val == null)
                {
                    return;
                }

                // ここから下では、MaxLengthを上回る入力を防ぐ
                if (this.MaxLength > 0 && val.Length > this.MaxLength)
                {
                    val = val.Substring(0, this.MaxLength);
                }

                // Formatが設定されているときは半角数値以外の入力を抑止
                if (!string.IsNullOrEmpty(this.Format))
                {
                    val = Regex.Replace(val, @"[^\d-+.]", "");

                    decimal Value;

                    if (decimal.TryParse(val, out Value))
                    {
                        val = Value.ToString(this.Format);
                    }
                }

                // valの最終状態が、最初に受け取ったe.NewTextValueと等しくないなら、TextボックスのText値を再セットする
                if (val != e.NewTextValue)
                {
                    // Setting Text raises TextChanged again, and on that pass the cleaned value
                    // already equals NewTextValue, so the handler ends without another write.
                    this.Text = val;
                }
            };
        }

		/// <summary>
		/// Gets or sets the format.
		/// </summary>
		/// <value>The format.</value>
        public string Format { get; set; }
    }
}

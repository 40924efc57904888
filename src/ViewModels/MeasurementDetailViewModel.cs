/*
 * Edits one saved measurement record. The constructor copies the four wheel values, each passed
 * through ToRoundDown(2), and the memo into fields that the bound properties expose. Save writes
 * those fields back onto the same item object, saves it through MeasurementHistoryRepository and
 * sends MeasurementDetailCommand with Save. Delete only sends that message with Delete, leaving
 * removal to the subscribers. TapMemo opens an input popup whose callback replaces Memo.
 */
using DalbeTix.Database;
using DalbeTix.ExtentionMethod;
using DalbeTix.Libs;
using Microsoft.Maui.Controls;
using Mopups.Services;
using System;

namespace DalbeTix.ViewModels
{
    public class MeasurementDetailViewModel : BaseViewModel
    {
        public SaveCommand Save { get; }
        public DeleteCommand Delete { get; }
        public TapMemoCommand TapMemo { get; }

        public MeasurementDetailViewModel(MeasurementHistoryItem item)
        {
            _item = item;

            // 小数点第2位までを表示する
            _FrontLeftValue = _item.FrontLeft.ToRoundDown(2);
            _FrontRightValue = _item.FrontRight.ToRoundDown(2);
            _RearLeftValue = _item.RearLeft.ToRoundDown(2);
            _RearRightValue = _item.RearRight.ToRoundDown(2);
            _Memo = _item.Memo;

            // The item is changed in place before saving, so anything else holding this object
            // sees the new values as soon as Save runs.
            Save = new SaveCommand(() =>
            {
                var repo = new MeasurementHistoryRepository();
                _item.FrontLeft = _FrontLeftValue;
                _item.FrontRight = _FrontRightValue;
                _item.RearLeft = _RearLeftValue;
                _item.RearRight = _RearRightValue;
                _item.Memo = _Memo;
                repo.SaveItem(_item);

                // 明細保存の通知
                MessagingCenter.Send<MeasurementHistoryItem, string>(_item, "MeasurementDetailCommand", "Save");
            });

            // Only notifies; the record is neither changed nor removed here.
            Delete = new DeleteCommand(() =>
            {
                // 明細削除の通知
                MessagingCenter.Send<MeasurementHistoryItem, string>(_item, "MeasurementDetailCommand", "Delete");
            });

            // Page up memo view
            TapMemo = new TapMemoCommand(() =>
            {
                // PushAsync is not awaited; Memo changes only when the popup invokes the callback
                // with the entered text.
                MopupService.Instance.PushAsync(new Views.InputMemoPage(App.Translate.GetStringById("Memo"), Memo, (string inputValue) => 
                {
                    Memo = inputValue;
                }));
            });
        }

        /// <summary>
        /// Setting Item does not reload the value or memo fields, which keep the constructor's
        /// copies.
        /// </summary>
        public MeasurementHistoryItem Item
        {
            get => _item;
            set
            {
                SetProperty(ref _item, value);
            }
        }
        MeasurementHistoryItem _item;

        public double FrontLeftValue
        {
            get => _FrontLeftValue;
            set
            {
                SetProperty(ref _FrontLeftValue, value);
            }
        }
        public double FrontRightValue
        {
            get => _FrontRightValue;
            set
            {
                SetProperty(ref _FrontRightValue, value);
            }
        }

        public double RearLeftValue
        {
            get => _RearLeftValue;
            set
            {
                SetProperty(ref _RearLeftValue, value);
            }
        }
        public double RearRightValue
        {
            get => _RearRightValue;
            set
            {
                SetProperty(ref _RearRightValue, value);
            }
        }
        public string Memo
        {
            get => _Memo;
            set
            {
                SetProperty(ref _Memo, value);
            }
        }

        public string CreatedAtForDisp
        {
            get => Item.CreatedAtForDisp;
        }
        public string DispMeasurementData
        {
            // Built on every read at one decimal place, so 1.27 shows as 1.3, even though the
            // values hold two decimals.
            get => $"FL:{FrontLeftValue.ToString("0.0")}  FR:{FrontRightValue.ToString("0.0")}  RL:{RearLeftValue.ToString("0.0")}  RR:{RearRightValue.ToString("0.0")}";
        }
        double _FrontLeftValue;
        double _FrontRightValue;
        double _RearLeftValue;
        double _RearRightValue;
        string _Memo = string.Empty;

        /// <summary>
        /// These subclasses add nothing beyond giving the three commands distinct types.
        /// </summary>
        public class SaveCommand : CustomCommandBase
        {
            public SaveCommand(Action action) : base(action) { }
        }
        public class DeleteCommand : CustomCommandBase
        {
            public DeleteCommand(Action action) : base(action) { }
        }
        public class TapMemoCommand : CustomCommandBase
        {
            public TapMemoCommand(Action action) : base(action) { }
        }
    }
}

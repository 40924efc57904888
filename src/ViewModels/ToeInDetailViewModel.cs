/*
 * Edits one toe-in history record on a detail screen: it shows the date and the front and rear toe
 * text, lets the memo be changed in a popup, and on Save writes the memo through
 * ToeInHistoryRepository. Save and Delete both report to the parent through MessagingCenter. Each
 * sends the record as sender, the message ToeInDetailCommand, and the argument Save or Delete.
 */
using Microsoft.Maui.Controls;
using DalbeTix.Database;
using DalbeTix.ViewModels;
using DalbeTix.Views;
using Font = Microsoft.Maui.Font;


namespace DalbeTix.ViewModels;

public class ToeInDetailViewModel : BaseViewModel
{
    private ToeInHistoryItem _item;

    /// <summary>
    /// Memo edits stay here and reach the record only when Save copies them into it.
    /// </summary>
    private string _Memo = string.Empty;

    /// <summary>
    /// コマンド.
    /// </summary>
    public SaveCommand Save { get; }
    public DeleteCommand Delete { get; }
    public TapMemoCommand TapMemo { get; }

    /// <summary>
    /// プロパティ
    /// </summary>
    public ToeInHistoryItem Item
    {
        get { return _item; }
        set { SetProperty(ref _item, value); }
    }
    public string Memo
    {
        get { return _Memo; }
        set
        {
            SetProperty(ref _Memo, value);
        }
    }
    public string CreatedAtForDisp
    {
        get
        {
            return Item.CreatedAtForDisp;
        }
    }
    public string DispMeasurementData
    {
        get { 
            // A side with no toe value shows the word null; for example, front set and rear
            // missing gives F:<front text>  R:null.
            string sFront = "null";
            string sRear = "null";
            if(Item.FrontToe != null)
            {
                sFront = Item.FrontToeText;
            }
            if(Item.RearToe != null)
            {
                sRear = Item.RearToeText;
            }
            return string.Format("F:{0}  R:{1}", sFront, sRear);
        }
    }
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ToeInDetailViewModel(ToeInHistoryItem item)
    {
        _item = item;
        // The item must not be null, since its memo is read here.
        _Memo = _item.Memo;

        Save = new ToeInDetailViewModel.SaveCommand(() =>
        {
            var repo = new ToeInHistoryRepository();
            _item.Memo = _Memo;
            repo.SaveItem(_item);
            // 親画面に制御渡す.
             MessagingCenter.Send(_item, "ToeInDetailCommand", "Save");
        });
        Delete = new ToeInDetailViewModel.DeleteCommand(() =>
        {
            // 親画面に制御渡す.
            MessagingCenter.Send(_item, "ToeInDetailCommand", "Delete");
        });
        TapMemo = new ToeInDetailViewModel.TapMemoCommand(() =>
        {
            var popupPage = new InputMemoPage(
                App.Translate.GetStringById("Memo"),
                Memo,
                (string inputValue) =>
                {
                    // Setting Memo through the property notifies the view; the record itself
                    // changes only on Save.
                    this.Memo = inputValue;
                }
                );
            // The popup push is not awaited, so the command returns while the popup is still open.
            Mopups.Services.MopupService.Instance.PushAsync(popupPage);
        });
    }


    public class SaveCommand : CustomCommandBase
    {
        public SaveCommand(Action action)
            : base(action)
        {
        }
    }

    public class DeleteCommand : CustomCommandBase
    {
        public DeleteCommand(Action action)
            : base(action)
        {
        }
    }

    public class TapMemoCommand : CustomCommandBase
    {
        public TapMemoCommand(Action action)
            : base(action)
        {
        }
    }
}

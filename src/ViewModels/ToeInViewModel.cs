/*
 * Backs the toe-in measurement screen. Four nullable widths, front and rear each measured forward
 * and backward, are entered through popup pages. They are turned into front and rear toe angles,
 * shown as text and as degree and minute parts, and computed on every read. Each width setter
 * raises change notifications for the three displayed values of its axle. A MainPageCommand
 * message carrying SaveToeIn stores the current widths as a new ToeInHistoryItem through
 * ToeInHistoryRepository, and a right swipe switches the shell to the camber measurement tab.
 */
using Microsoft.Maui.Controls;
using DalbeTix.Libs;

namespace DalbeTix.ViewModels;

public class ToeInViewModel : BaseViewModel
{
    /// <summary>
    /// Each width stays null until entered, and a null width makes that axle's toe null.
    /// </summary>
    private decimal? _FrontForwardWidth = null;
    private decimal? _FrontBackwardWidth = null;
    private decimal? _RearForwardWidth = null;
    private decimal? _RearBackwardWidth = null;

    public Command FrontForwardInput { get; }

    public Command FrontBackwardInput { get; }

    public Command RearForwardInput { get; }

    public Command RearBackwardInput { get; }

    public Command SwipeRight { get; }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ToeInViewModel()
    {
        Title = "ToeIn";

        MessagingCenter.Subscribe<String>(this, "MainPageCommand", (value) =>
        {
            // Messages from any sender arrive here; only the value SaveToeIn saves, and any other
            // value is ignored.
            if (value == "SaveToeIn")
            {
                var repo = new Database.ToeInHistoryRepository();
                // Widths are saved as they are, including nulls, with the creation time converted
                // to UTC and Delete set to false.
                var item = new Database.ToeInHistoryItem()
                {
                    FrontForwardWidth = this.FrontForwardWidth,
                    FrontBackwardWidth = this.FrontBackwardWidth,
                    RearForwardWidth = this.RearForwardWidth,
                    RearBackwardWidth = this.RearBackwardWidth,
                    CreatedAt = DateTime.Now.ToUniversalTime(),
                    Delete = false,
                };

                repo.SaveItem(item);
            }
        });

        FrontForwardInput = new Command(() =>
        {
            // Opens a popup pre-filled with the current width; its callback writes through the
            // property setter so the dependent toe values refresh. The title key is passed to the
            // translator as it stands.
            var popupPage = new Views.InputToePage(
                App.Translate.GetStringById("Front forword"),
                this.FrontForwardWidth,
                (decimal? inputValue) =>
                {
                    this.FrontForwardWidth = inputValue;
                }
                );

            Mopups.Services.MopupService.Instance.PushAsync(popupPage);
        });

        FrontBackwardInput = new Command(() =>
        {
            var popupPage = new Views.InputToePage(
                App.Translate.GetStringById("Front backword"),
                this.FrontBackwardWidth,
                (decimal? inputValue) =>
                {
                    this.FrontBackwardWidth = inputValue;
                }
                );

            Mopups.Services.MopupService.Instance.PushAsync(popupPage);
        });

        RearForwardInput = new Command(() =>
        {
            var popupPage = new Views.InputToePage(
                App.Translate.GetStringById("Rear forword"),
                this.RearForwardWidth,
                (decimal? inputValue) =>
                {
                    this.RearForwardWidth = inputValue;
                }
                );

            Mopups.Services.MopupService.Instance.PushAsync(popupPage);
        });

        RearBackwardInput = new Command(() =>
        {
            var popupPage = new Views.InputToePage(
                App.Translate.GetStringById("Rear backword"),
                this.RearBackwardWidth,
                (decimal? inputValue) =>
                {
                    this.RearBackwardWidth = inputValue;
                }
                );

            Mopups.Services.MopupService.Instance.PushAsync(popupPage);
        });

        SwipeRight = new Command(() =>
        {
            // Picks the first shell item whose title equals the translated camber title; First
            // throws if no item matches.
            App.AppInstance.MainAppShell.CurrentItem = App.AppInstance.MainAppShell.Items.First(
                (ShellItem item) => item.Title == App.Translate.GetStringById("Measurement of the camber"));
        });
    }

    public decimal? FrontForwardWidth
    {
        get { return _FrontForwardWidth; }
        set {
            SetProperty(ref _FrontForwardWidth, value);
            // The displayed toe values are computed, not stored, so their names are announced
            // here; the strings must match the property names exactly.
            OnPropertyChanged("FrontToeText");
            OnPropertyChanged("FrontToeDegrees"); 
            OnPropertyChanged("FrontToeMinutes");
        }
    }
    public decimal? FrontBackwardWidth
    {
        get { return _FrontBackwardWidth; }
        set {
            SetProperty(ref _FrontBackwardWidth, value);
            OnPropertyChanged("FrontToeText");
            OnPropertyChanged("FrontToeDegrees"); OnPropertyChanged("FrontToeMinutes");
        }
    }
    public decimal? RearForwardWidth
    {
        get { return _RearForwardWidth; }
        set {
            SetProperty(ref _RearForwardWidth, value);
            OnPropertyChanged("RearToeText");
            OnPropertyChanged("RearToeDegrees");
            OnPropertyChanged("RearToeMinutes");
        }
    }
    public decimal? RearBackwardWidth
    {
        get { return _RearBackwardWidth; }
        set {
            // Same notifications as the front setters, for the rear axle.
            SetProperty(ref _RearBackwardWidth, value);
            OnPropertyChanged("RearToeText");
            OnPropertyChanged("RearToeDegrees");
            OnPropertyChanged("RearToeMinutes");
        }
    }
    public decimal? FrontToe
    {
        get
        {
            // Both front widths are needed; if either is null the toe is null and the display
            // falls back to zero.
            if (FrontForwardWidth != null && FrontBackwardWidth != null)
            {
                return PELVATORMath.CalcToe((decimal)FrontForwardWidth, (decimal)FrontBackwardWidth);
            }
            return null;
        }
    }
    public decimal? FrontToeDegrees
    {
        get
        {
            if (FrontToe != null)
            {
                // The toe is converted to double and split, and the first tuple item is returned
                // here as degrees.
                var dms = GeoAngle.DegreeToDMS((double)FrontToe);
                return dms.Item1;
            }
            // Returns 0 rather than null when there is no toe, so the view shows zero.
            return 0;
        }
    }
    public decimal? FrontToeMinutes
    {
        get
        {
            if (FrontToe != null)
            {
                var dms = GeoAngle.DegreeToDMS((double)FrontToe);
                // The second tuple item is returned as the minutes part.
                return dms.Item2;
            }
            return 0;
        }
    }
    public string FrontToeText
    {
        get
        {
            if (FrontToe != null)
            {
                var ga = GeoAngle.FromDouble((double)FrontToe);
                return ga.ToString();
            }

            // A missing toe value is shown as the text of a zero angle.
            var ga2 = GeoAngle.FromDouble(0);
            return ga2.ToString();
        }
    }
    public decimal? RearToe
    {
        get
        {
            if (RearForwardWidth != null && RearBackwardWidth != null)
            {
                // Rear toe follows the same rule: both rear widths are needed, otherwise it is
                // null.
                return PELVATORMath.CalcToe((decimal)RearForwardWidth, (decimal)RearBackwardWidth);
            }
            return null;
        }
    }
    public decimal? RearToeDegrees
    {
        get
        {
            if (RearToe != null)
            {
                var dms = GeoAngle.DegreeToDMS((double)RearToe);
                return dms.Item1;
            }
            return 0;
        }
    }
    public decimal? RearToeMinutes
    {
        get
        {
            if (RearToe != null)
            {
                var dms = GeoAngle.DegreeToDMS((double)RearToe);
                return dms.Item2;
            }
            return 0;
        }
    }
    public string RearToeText
    {
        get
        {
            if (RearToe != null)
            {
                var ga = GeoAngle.FromDouble((double)RearToe);
                return ga.ToString();
            }
            var ga2 = GeoAngle.FromDouble(0);
            return ga2.ToString();
        }
    }
}

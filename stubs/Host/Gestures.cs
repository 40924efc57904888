// Stand-in for the Android phone: a person's gestures, carried out on the app's own views.
using Microsoft.Maui.Devices.Sensors;

namespace DalbeTix.Host;

public partial class Phone
{
    /// <summary>
    /// Carries out one gesture line; returns false for quit. Anything it cannot do is told in one
    /// line.
    /// </summary>
    public bool Do(string line)
    {
        var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        var rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "show": break;
            case "tap": Tap(rest); break;
            case "swipe": Swipe(rest); break;
            case "type":
                var parts = rest.Split(' ', 2);
                Type(parts[0], parts.Length > 1 ? parts[1] : "");
                break;
            case "select": Select(rest); break;
            case "hold": Hold(rest); break;
            case "pull":
                if (List is IListViewController list)
                    list.SendRefreshing();
                else
                    Tell("no list to pull");
                break;
            case "tilt":
                var axes = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(v => double.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var d) ? d : double.NaN).ToArray();
                if (axes.Length != 3 || axes.Any(double.IsNaN))
                    Tell("tilt takes X Y Z in m/s²");
                else
                    Reading = new AccelerometerData(axes[0], axes[1], axes[2]);
                break;
            case "wait":
                if (int.TryParse(rest, out var milliseconds))
                    Wait(milliseconds);
                else
                    Tell("wait takes milliseconds");
                break;
            case "answer": Answer(rest); break;
            case "back": return Back();
            case "quit": return false;
            default: Tell("unknown gesture: " + words[0]); break;
        }
        Settle();
        return true;
    }

    /// <summary>
    /// The control shown under that number, x:Name or text.
    /// </summary>
    object Find(string which)
    {
        Screen();
        if (int.TryParse(which, out var number))
            return number >= 1 && number <= touchables.Count ? touchables[number - 1].Control : null;
        return touchables.FirstOrDefault(t => string.Equals(t.Name, which, StringComparison.OrdinalIgnoreCase)).Control
            ?? touchables.FirstOrDefault(t => string.Equals(t.Text, which, StringComparison.OrdinalIgnoreCase)).Control
            ?? touchables.FirstOrDefault(t => t.Control is Label label && string.Equals(label.Text, which, StringComparison.OrdinalIgnoreCase)
                || t.Control is Button button && string.Equals(button.Text, which, StringComparison.OrdinalIgnoreCase)).Control;
    }

    public void Tap(string which)
    {
        switch (Find(which))
        {
            case IButtonController button: button.SendClicked(); break;
            case IMenuItemController item: item.Activate(); break;
            case Label label:
                foreach (var tap in label.GestureRecognizers.OfType<TapGestureRecognizer>())
                    if (tap.Command?.CanExecute(tap.CommandParameter) == true)
                        tap.Command.Execute(tap.CommandParameter);
                break;
            // Tapping an entry does nothing here, while on Android it focuses the entry and opens
            // the keyboard.
            case InputView: break;
            default: Tell("nothing to tap: " + which); break;
        }
    }

    public void Swipe(string direction)
    {
        if (!Enum.TryParse<SwipeDirection>(direction, true, out var swipe))
        {
            Tell("swipe takes left, right, up or down");
            return;
        }
        // This swipes the first view in tree order that takes this direction, whereas on Android
        // the swipe reaches the view under the finger.
        var view = Descendants(Page).OfType<View>().FirstOrDefault(v => v.GestureRecognizers.OfType<SwipeGestureRecognizer>().Any(r => r.Direction.HasFlag(swipe)));
        if (view == null)
            Tell("nothing takes a swipe " + direction);
        else
            foreach (var recognizer in view.GestureRecognizers.OfType<SwipeGestureRecognizer>().Where(r => r.Direction.HasFlag(swipe)).ToList())
                recognizer.SendSwiped(view, swipe);
    }

    /// <summary>
    /// Clears the entry, then types the text into it one character at a time.
    /// </summary>
    public void Type(string which, string text)
    {
        if (Find(which) is not InputView input)
        {
            Tell("nothing to type into: " + which);
            return;
        }
        input.Text = "";
        foreach (var character in text)
            input.Text += character;
    }

    Cell Row(string which)
    {
        var rows = List == null ? new() : Rows(List);
        if (int.TryParse(which, out var number) && number >= 1 && number <= rows.Count)
            return rows[number - 1];
        Tell("no row " + which);
        return null;
    }

    public void Select(string which)
    {
        if (Row(which) is { } row)
            List.SelectedItem = row.BindingContext;
    }

    public void Hold(string which)
    {
        // This runs the row's first context action straight away, whereas on Android a long press
        // opens all the row's context actions for the person to pick one.
        if (Row(which) is { } row)
            ((IMenuItemController)row.ContextActions[0]).Activate();
    }

    public void Answer(string answer)
    {
        if (Alert == null || answer is not ("ok" or "cancel"))
        {
            Tell(Alert == null ? "no alert is open" : "answer ok or cancel");
            return;
        }
        var alert = Alert;
        Alert = null;
        alert.SetResult(answer == "ok");
    }

    /// <summary>
    /// The device's back button; on the first screen it leaves the app.
    /// </summary>
    public bool Back()
    {
        if (Popup != null)
            Popup.SendBackButtonPressed();
        else if (Window.Navigation.ModalStack.Count > 0)
        {
            if (!Window.Navigation.ModalStack[^1].SendBackButtonPressed())
                Window.Navigation.PopModalAsync();
        }
        else if (!Shell.SendBackButtonPressed())
            return false;
        Settle();
        return true;
    }
}

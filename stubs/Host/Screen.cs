// Stand-in for the Android phone: its screen and touch. It prints what the top screen shows, with a
// number for each control a person can touch, and carries out typed gestures on the app's views.
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Mopups.Pages;
using Mopups.Services;

namespace DalbeTix.Host;

public partial class Phone
{
    static readonly FieldInfo layoutChanged = typeof(Microsoft.Maui.Controls.Compatibility.Layout)
        .GetField("LayoutChanged", BindingFlags.NonPublic | BindingFlags.Instance)!;

    readonly ConditionalWeakTable<Element, object> laidOut = new();
    readonly ConditionalWeakTable<Element, string> names = new();
    readonly List<(object Control, string Name, string Text)> touchables = new();

    public Shell Shell => (Shell)Window.Page;

    /// <summary>
    /// The page on top, under any popup.
    /// </summary>
    public Page Page
    {
        get
        {
            var modals = Window.Navigation.ModalStack;
            var page = modals.Count > 0 ? modals[^1] : Shell.CurrentPage;
            return page is NavigationPage navigation ? navigation.CurrentPage : page;
        }
    }

    public PopupPage Popup => MopupService.Instance.PopupStack.LastOrDefault();

    void Present()
    {
        if (Shell.CurrentItem?.CurrentItem?.CurrentItem is IShellContentController content)
            content.GetOrCreateContent();
        var shown = new List<Page> { Shell, Shell.CurrentPage };
        foreach (var modal in Window.Navigation.ModalStack)
        {
            shown.Add(modal);
            if (modal is NavigationPage navigation)
                shown.Add(navigation.CurrentPage);
        }
        shown.AddRange(MopupService.Instance.PopupStack);
        foreach (var page in shown.Where(p => p != null))
        {
            // A content page with a handler is on screen and can show alerts; the containers keep
            // none, so that their navigation finishes without a platform.
            if (page is ContentPage)
                Attach(page);
            // The platform's first layout of each view raises its LayoutChanged.
            foreach (var layout in Descendants(page).OfType<Microsoft.Maui.Controls.Compatibility.Layout>())
            {
                // Each layout raises LayoutChanged only once here, on its first showing, whereas
                // on Android it is raised again whenever a later layout pass moves its children.
                if (laidOut.TryGetValue(layout, out _))
                    continue;
                laidOut.Add(layout, null);
                ((EventHandler)layoutChanged.GetValue(layout))?.Invoke(layout, EventArgs.Empty);
            }
        }
    }

    static IEnumerable<Element> Descendants(Element element)
    {
        yield return element;
        if (element is ListView)
            yield break;
        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>())
            foreach (var descendant in Descendants(child))
                yield return descendant;
    }

    /// <summary>
    /// What the top screen shows; the numbers stand for the controls that can be touched.
    /// </summary>
    public string Screen()
    {
        touchables.Clear();
        var text = new StringBuilder();
        var page = Page;
        text.AppendLine($"== {page.Title ?? page.GetType().Name} ==");
        if (Popup == null)
        {
            if (Window.Navigation.ModalStack.Count == 0)
                text.AppendLine("menu: " + string.Join("  ", Shell.Items
                    .Where(item => item.GetType().Name == "MenuShellItem")
                    .Select(item => Touchable(item.GetType().GetProperty("MenuItem")!.GetValue(item), null, item.Title))));
            if (page.ToolbarItems.Count > 0)
                text.AppendLine("toolbar: " + string.Join("  ", page.ToolbarItems.Select(item => Touchable(item, null, item.Text))));
            Describe(page, text);
        }
        else
        {
            text.AppendLine("popup:");
            Describe(Popup, text);
        }
        if (Alert != null)
            text.AppendLine($"alert: {Alert.Title} {Alert.Message} [{Alert.Accept}] [{Alert.Cancel}]");
        return text.ToString();
    }

    string Touchable(object control, string name, string text)
    {
        touchables.Add((control, name, text));
        if (string.IsNullOrEmpty(text) && control is MenuItem { IconImageSource: FontImageSource icon })
            text = $"icon U+{(int)icon.Glyph[0]:X4}";
        var disabled = control is VisualElement { IsEnabled: false } || control is MenuItem { IsEnabled: false } ? " (disabled)" : "";
        return $"[{touchables.Count}] {text}{disabled}";
    }

    void Describe(Element root, StringBuilder text)
    {
        foreach (var element in Descendants(root))
        {
            // Hidden views are skipped, but nothing is clipped by size or scrolling, so content
            // that Android would leave off the screen is still listed here.
            if (element is VisualElement { IsVisible: false })
                continue;
            Name(element);
            names.TryGetValue(element, out var name);
            var named = name == null ? "" : name + " ";
            switch (element)
            {
                case Label label when label.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    text.AppendLine(Touchable(label, name, $"{named}\"{label.Text}\" (tap)"));
                    break;
                case Label label:
                    text.AppendLine($"{named}\"{label.Text}\"");
                    break;
                case Button button:
                    text.AppendLine(Touchable(button, name, $"{named}\"{button.Text}\""));
                    break;
                case ImageButton button:
                    text.AppendLine(Touchable(button, name, $"{named}{(button.Source as FileImageSource)?.File}"));
                    break;
                case InputView input:
                    var placeholder = string.IsNullOrEmpty(input.Text) && !string.IsNullOrEmpty(input.Placeholder) ? $" (placeholder: {input.Placeholder})" : "";
                    text.AppendLine(Touchable(input, name, $"{named}{(input is SearchBar ? "search" : "entry")} \"{input.Text}\"{placeholder}"));
                    break;
                case WebView { Source: HtmlWebViewSource source }:
                    // The page's HTML source is printed with its whitespace collapsed, not
                    // rendered as Android's web view would show it.
                    text.AppendLine("web page: " + Regex.Replace(source.Html, @"\s+", " ").Trim());
                    break;
                case ListView list:
                    var rows = Rows(list);
                    text.AppendLine($"list: {rows.Count} rows (select N, hold N, pull)");
                    for (var i = 0; i < rows.Count; i++)
                        text.AppendLine($"  row {i + 1}: " + string.Join(" | ", Descendants(((ViewCell)rows[i]).View).OfType<Label>().Select(l => l.Text)));
                    break;
            }
        }
    }

    /// <summary>
    /// Remembers the x:Name of each named element of the app's views.
    /// </summary>
    void Name(Element element)
    {
        if (element.GetType().Assembly != typeof(DalbeTix.App).Assembly)
            return;
        foreach (var field in element.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            if (typeof(Element).IsAssignableFrom(field.FieldType) && field.GetValue(element) is Element named)
                names.AddOrUpdate(named, field.Name);
    }

    /// <summary>
    /// The list's rows as the list shows them, each built from its ItemTemplate.
    /// </summary>
    static List<Cell> Rows(ListView list)
    {
        var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
        // Every row is built here at once, whereas Android builds rows only as they scroll onto
        // the screen.
        return Enumerable.Range(0, cells.Count).Select(i => cells[i]).ToList();
    }

    ListView List => Descendants(Page).OfType<ListView>().FirstOrDefault();
}

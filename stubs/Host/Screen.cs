// Stands in for the phone and MAUI's platform layer: draws the current page as text.
using System.Collections;
using System.Runtime.CompilerServices;
using System.Text;

namespace Renlevel.Mobile.Host;

/// <summary>
/// The phone's display as text: the question on top, then the page shown (the flyout's menu when
/// open, else the detail or top page; modal pages first) with a number for every visible element.
/// Must be used on the UI thread.
/// </summary>
public sealed class Screen(PhoneHost phone)
{
    private readonly ConditionalWeakTable<ItemsView, Dictionary<(DataTemplate, object), View>> _itemViews = new();
    private readonly StringBuilder _text = new();

    /// <summary>The elements numbered by the last render (index 0 is number 1).</summary>
    public List<object> Numbered { get; } = new();

    /// <summary>The items of the lists numbered by the last render.</summary>
    public Dictionary<object, IList> Items { get; } = new();

    /// <summary>The page the user sees.</summary>
    public Page CurrentPage => Current(phone.Window).Shown;

    /// <summary>The root page the user sees and the page inside it that shows (flyout or nested stack resolved).</summary>
    internal static (Page Root, Page Shown) Current(Window window)
    {
        var root = window.Navigation.ModalStack.LastOrDefault() ?? window.Page;
        var page = root;
        while (true)
        {
            // A presented flyout counts as the whole shown page here, so its detail is not drawn
            // at all, whereas MAUI's FlyoutPage in split layout shows flyout and detail side by
            // side.
            var next = page switch
            {
                FlyoutPage f => f.IsPresented ? f.Flyout : f.Detail,
                NavigationPage n => n.CurrentPage,
                TabbedPage t => t.CurrentPage,
                _ => null,
            };
            if (next == null)
                return (root, page);
            page = next;
        }
    }

    internal object Key
    {
        get
        {
            var (root, shown) = Current(phone.Window);
            return (root, shown, phone.Questions.LastOrDefault());
        }
    }

    public string Render()
    {
        Numbered.Clear();
        Items.Clear();
        _text.Clear();
        var question = phone.Questions.LastOrDefault();
        if (question != null)
        {
            _text.AppendLine("+--- " + question.Text.Replace("\n", "\n| "));
            if (question.Choices != null)
                _text.AppendLine("| answer: " + string.Join(" / ", question.Choices.Select((c, i) => $"{i + 1} {c}")));
            _text.AppendLine("+--- (answer TEXT)");
        }
        var (root, page) = Current(phone.Window);
        var marks = new List<string>();
        var parents = Parents(page).OfType<Page>().ToList();
        if (parents.Any(p => p is FlyoutPage) || page is FlyoutPage)
            marks.Add("menu");
        if (page.Parent is NavigationPage nav && nav.Navigation.NavigationStack.Count > 1 || root != phone.Window.Page)
            marks.Add("back");
        _text.AppendLine($"=== {page.Title} ===" + (marks.Count > 0 ? $"   ({string.Join(", ", marks)})" : ""));
        foreach (var item in page.ToolbarItems.Concat(parents.SelectMany(p => p.ToolbarItems)))
            Line(0, item, $"[toolbar {item.Text}]", true);
        Walk(page is ContentPage c ? c.Content : page, 0);
        return _text.ToString();
    }

    internal static IEnumerable<Element> Parents(Element element)
    {
        for (var parent = element.Parent; parent != null; parent = parent.Parent)
            yield return parent;
    }

    private int Line(int depth, object element, string text, bool tap = false)
    {
        Numbered.Add(element);
        _text.Append(' ', depth * 2).Append(Numbered.Count).Append(". ").Append(text.Replace("\n", "\n" + new string(' ', depth * 2 + 4)));
        if (element is VisualElement { IsEnabled: false })
            _text.Append(" (disabled)");
        _text.AppendLine(tap ? " (tap)" : "");
        return depth + 1;
    }

    private static bool Tappable(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

    private static string Source(ImageSource source) => source switch
    {
        FileImageSource f => f.File,
        UriImageSource u => u.Uri?.ToString(),
        FontImageSource f => "glyph " + f.Glyph,
        null => null,
        _ => $"{source.GetType().Name.Replace("ImageSource", "").ToLowerInvariant()} image #{RuntimeHelpers.GetHashCode(source) % 10000}",
    };

    private void Walk(Element element, int depth)
    {
        if (element == null || element is VisualElement { IsVisible: false } or VisualElement { Opacity: <= 0 })
            return;
        var tap = element is View v && Tappable(v);
        switch (element)
        {
            case Label label:
                var text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                if (!string.IsNullOrWhiteSpace(text) || tap)
                    Line(depth, label, text?.Trim() ?? "", tap || label.FormattedText?.Spans.Any(s => s.GestureRecognizers.Count > 0) == true);
                return;
            case Button button:
                Line(depth, button, $"[button {button.Text}{(button.ImageSource != null ? " " + Source(button.ImageSource) : "")}]", true);
                return;
            case ImageButton imageButton:
                Line(depth, imageButton, $"[image button {Source(imageButton.Source)}]", true);
                return;
            case Image image:
                if (image.Source != null || tap)
                    Line(depth, image, $"[image {Source(image.Source)}]", tap);
                return;
            case InputView input:
                var value = string.IsNullOrEmpty(input.Text) ? $"({(string.IsNullOrEmpty(input.Placeholder) ? "empty" : input.Placeholder)})" : (input as Entry)?.IsPassword == true ? new string('*', input.Text.Length) : input.Text;
                Line(depth, input, $"[{(input is Editor ? "editor" : input is SearchBar ? "search" : "entry")}: {value}]{(input.IsReadOnly ? " (read-only)" : "")}", tap);
                return;
            case Picker picker:
                Line(depth, picker, $"[picker {picker.Title}: {(picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "-")}]", tap);
                _text.Append(' ', depth * 2 + 4).AppendLine("items: " + string.Join(" | ", picker.Items.Select((s, i) => $"{i} {s}")));
                return;
            case DatePicker date:
                Line(depth, date, $"[date: {date.Date:yyyy-MM-dd}]", tap);
                return;
            case TimePicker time:
                Line(depth, time, $"[time: {time.Time}]", tap);
                return;
            case Switch toggle:
                Line(depth, toggle, $"[switch {(toggle.IsToggled ? "on" : "off")}]", tap);
                return;
            case CheckBox check:
                Line(depth, check, check.IsChecked ? "[x]" : "[ ]", tap);
                return;
            case Microsoft.Maui.Controls.RadioButton radio:
                depth = Line(depth, radio, (radio.IsChecked ? "(o) " : "( ) ") + (radio.Content is string s ? s : ""), true);
                if (radio.Content is View content)
                    Walk(content, depth);
                return;
            case ActivityIndicator busy:
                if (busy.IsRunning)
                    Line(depth, busy, "[busy...]");
                return;
            case WebView web:
                var page = web.Handler as WebViewStandIn;
                var shown = page?.Text ?? "";
                depth = Line(depth, web, $"[web page {page?.Url}] {(shown.Length > 600 ? shown[..600] + "..." : shown)}");
                foreach (var control in page?.Controls ?? [])
                    _ = control switch
                    {
                        WebLink link => Line(depth, link, $"[web link {link.Text}]", true),
                        WebField { Type: "submit" or "button" } button => Line(depth, button, $"[web button {button.Value}]", true),
                        WebField { Type: "checkbox" or "radio" } check => Line(depth, check, $"[{(check.Checked ? "x" : " ")}] {check.Name} {check.Value}"),
                        WebField field => Line(depth, field, $"[web field {field.Name}: {field.Value}]"),
                        _ => 0,
                    };
                return;
            case ListView list:
                RenderList(list, depth, ((ITemplatedItemsView<Cell>)list).TemplatedItems.Cast<Cell>().ToList(), list.SelectedItem);
                return;
            case ItemsView items:
                RenderItems(items, depth);
                return;
            // Box views and shapes add nothing to the text screen, though the platform paints
            // them.
            case BoxView or Microsoft.Maui.Controls.Shapes.Shape:
                return;
        }
        if (element is ScrollView)
            depth = Line(depth, element, "[scroll area]");
        else if (tap)
            depth = Line(depth, element, "[tap area]", true);
        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>())
            Walk(child, depth);
    }

    private void RenderList(ListView list, int depth, List<Cell> cells, object selected)
    {
        var items = cells.Select(c => c.BindingContext).ToList();
        depth = Line(depth, list, $"[list: {cells.Count} items] (select N INDEX)");
        Items[list] = items;
        if (list.HeaderElement is View header)
            Walk(header, depth);
        for (var i = 0; i < cells.Count; i++)
        {
            _text.Append(' ', depth * 2).AppendLine($"[{i}]{(items[i] != null && Equals(items[i], selected) ? " (selected)" : "")}");
            switch (cells[i])
            {
                case ViewCell viewCell: Walk(viewCell.View, depth + 1); break;
                case TextCell textCell: _text.Append(' ', depth * 2 + 2).AppendLine($"{textCell.Text} {textCell.Detail}".Trim()); break;
                case SwitchCell switchCell: _text.Append(' ', depth * 2 + 2).AppendLine($"{switchCell.Text} [switch {(switchCell.On ? "on" : "off")}]"); break;
                case EntryCell entryCell: _text.Append(' ', depth * 2 + 2).AppendLine($"{entryCell.Label} [entry: {entryCell.Text}]"); break;
            }
        }
        if (list.FooterElement is View footer)
            Walk(footer, depth);
    }

    private void RenderItems(ItemsView view, int depth)
    {
        var groups = view is GroupableItemsView { IsGrouped: true } grouped ? grouped : null;
        var items = view.ItemsSource?.Cast<object>().SelectMany(g => groups != null && g is IEnumerable e ? e.Cast<object>() : [g]).ToList() ?? [];
        var selectable = view as SelectableItemsView;
        depth = Line(depth, view, $"[list: {items.Count} items]{(selectable?.SelectionMode is SelectionMode.Single or SelectionMode.Multiple ? " (select N INDEX)" : "")}");
        Items[view] = items;
        if (view is StructuredItemsView { Header: View header })
            Walk(header, depth);
        if (items.Count == 0)
        {
            if (view.EmptyView is View empty)
                Walk(empty, depth);
            else if (view.EmptyView != null)
                _text.Append(' ', depth * 2).AppendLine(view.EmptyView.ToString());
        }
        var cache = _itemViews.GetOrCreateValue(view);
        var i = 0;
        foreach (var group in groups != null ? view.ItemsSource.Cast<object>() : [null])
        {
            if (groups?.GroupHeaderTemplate != null)
                Walk(ItemView(view, groups.GroupHeaderTemplate, group, cache), depth);
            foreach (var item in groups != null ? ((group as IEnumerable)?.Cast<object>() ?? []) : items)
            {
                var chosen = selectable != null && (Equals(selectable.SelectedItem, item) || selectable.SelectedItems?.Contains(item) == true);
                _text.Append(' ', depth * 2).AppendLine($"[{i++}]{(chosen ? " (selected)" : "")}");
                Walk(ItemView(view, view.ItemTemplate, item, cache), depth + 1);
            }
            if (groups?.GroupFooterTemplate != null)
                Walk(ItemView(view, groups.GroupFooterTemplate, group, cache), depth);
        }
        if (view is StructuredItemsView { Footer: View footer })
            Walk(footer, depth);
    }

    /// <summary>Realizes an item from the list's template, as the platform's list does when it scrolls into view.</summary>
    private static View ItemView(ItemsView view, DataTemplate template, object item, Dictionary<(DataTemplate, object), View> cache)
    {
        var key = (template, item);
        // Views for non-null reference-type items are kept per template and item for as long as
        // the list lives, so their state carries over to later renders, while MAUI's
        // CollectionView recycles item views as they scroll; value-type and null items get a new
        // view on every render.
        if (item != null && !item.GetType().IsValueType && cache.TryGetValue(key, out var made))
            return made;
        var content = (template is DataTemplateSelector selector ? selector.SelectTemplate(item, view) : template)?.CreateContent();
        var itemView = content as View ?? (content as ViewCell)?.View ?? new Label { Text = item?.ToString() };
        itemView.BindingContext = item;
        view.AddLogicalChild(itemView);
        if (item != null && !item.GetType().IsValueType)
            cache[key] = itemView;
        return itemView;
    }
}

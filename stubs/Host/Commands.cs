// Stands in for the phone and MAUI's platform layer: the user's touches and keys, as text commands.
using System.Reflection;

namespace Renlevel.Mobile.Host;

/// <summary>
/// Carries out a user's command on the elements numbered by the last screen: tap N, type N TEXT,
/// pick N INDEX, select N INDEX, check N, scroll N, menu, back, answer TEXT, show, quit
/// (wait SECONDS is the phone's: <see cref="PhoneHost.Run"/>). Must be used on the UI thread.
/// </summary>
public sealed class Commands(PhoneHost phone)
{
    public const string Quit = "quit";

    public const string Help = "commands: tap N | type N TEXT | pick N INDEX | select N INDEX | check N | scroll N | menu | back | answer TEXT | show | wait SECONDS | quit";

    private static readonly MethodInfo SendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.NonPublic | BindingFlags.Instance);

    /// <summary>Returns a message for the user ("" when the command went through), or <see cref="Quit"/>.</summary>
    public string Execute(string line)
    {
        line ??= Quit;
        var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
            return "";
        var rest = line.Trim().Length > parts[0].Length ? line.Trim()[parts[0].Length..].Trim() : "";
        try
        {
            return parts[0].ToLowerInvariant() switch
            {
                "tap" => Tap(Element(parts)),
                "type" => Type(Element(parts), parts.Length > 2 ? parts[2] : ""),
                "pick" => Pick(Element(parts), Index(parts)),
                "select" => Select(Element(parts), Index(parts)),
                "check" => Check(Element(parts)),
                "scroll" => Scroll(Element(parts)),
                "menu" => Menu(),
                "back" => Back(),
                "answer" => Answer(rest),
                "show" => "",
                "quit" or "exit" => Quit,
                _ => Help,
            };
        }
        catch (ArgumentException ex)
        {
            return ex.Message;
        }
    }

    private object Element(string[] parts)
    {
        if (parts.Length < 2 || !int.TryParse(parts[1], out var n) || n < 1 || n > phone.Screen.Numbered.Count)
            throw new ArgumentException($"no element {(parts.Length > 1 ? parts[1] : "")} on the screen ({phone.Screen.Numbered.Count} numbered)");
        if (phone.Questions.Count > 0)
            throw new ArgumentException("answer the question first");
        var element = phone.Screen.Numbered[n - 1];
        // On a phone, a touch on a disabled element simply does nothing; here the command is
        // refused with a message instead, and the page is left unchanged.
        if (element is VisualElement { IsEnabled: false })
            throw new ArgumentException($"{n} is disabled");
        return element;
    }

    private static int Index(string[] parts) =>
        parts.Length > 2 && int.TryParse(parts[2], out var i) ? i : throw new ArgumentException("give an INDEX");

    private string Tap(object element)
    {
        switch (element)
        {
            case Button button:
                button.SendClicked();
                return "";
            case ImageButton imageButton:
                imageButton.SendClicked();
                return "";
            case WebLink link:
                link.Page.Navigate(link.Href, null);
                return "";
            case WebField { Type: "submit" or "button" } button:
                button.Form.Submit(button);
                return "";
            case WebField { Type: "checkbox" or "radio" } check:
                check.Checked = !check.Checked;
                return "";
            case MenuItem item:
                ((IMenuItemController)item).Activate();
                return "";
            case Microsoft.Maui.Controls.RadioButton or CheckBox or Switch:
                return Check(element);
            case InputView input:
                ((IView)input).IsFocused = true;
                return "";
            case View view:
                // A touch goes to the nearest element under the finger that takes it: a gesture, or a list's row.
                for (Element e = view; e != null && e is not Page; e = e.Parent)
                {
                    var taps = (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>()
                        .Concat((e as Label)?.FormattedText?.Spans.SelectMany(s => s.GestureRecognizers.OfType<TapGestureRecognizer>()) ?? []).ToList() ?? [];
                    // SendTapped raises each recognizer's command and Tapped event at once,
                    // whatever its NumberOfTapsRequired. A Label's span recognizers all fire
                    // together here, where on a phone only the span under the finger would take
                    // the tap.
                    foreach (var tap in taps)
                        SendTapped.Invoke(tap, [e, null]);
                    if (taps.Count > 0)
                        return "";
                    if (e.Parent is ItemsView or ListView && phone.Screen.Items.TryGetValue(e.Parent, out var items) && items.IndexOf(e.BindingContext) is >= 0 and var row)
                        return Select(e.Parent, row);
                }
                return "nothing happens: that element takes no tap";
        }
        return "nothing happens";
    }

    /// <summary>Types into a field as the user does: focus, the new text, then leave the field.</summary>
    private static string Type(object element, string text)
    {
        switch (element)
        {
            case InputView input:
                if (input.IsReadOnly)
                    return "the field is read-only";
                ((IView)input).IsFocused = true;
                input.Text = input.MaxLength >= 0 && text.Length > input.MaxLength ? text[..input.MaxLength] : text;
                ((IView)input).IsFocused = false;
                return "";
            case WebField field:
                field.Value = text;
                return "";
            case DatePicker date:
                date.Date = DateTime.TryParse(text, out var d) ? d : throw new ArgumentException("give a date as yyyy-MM-dd");
                return "";
            case TimePicker time:
                time.Time = TimeSpan.TryParse(text, out var t) ? t : throw new ArgumentException("give a time as hh:mm");
                return "";
        }
        return "that element takes no text";
    }

    private static string Pick(object element, int index)
    {
        if (element is not Picker picker)
            return "that element is not a picker";
        if (index < 0 || index >= picker.Items.Count)
            return $"the picker has items 0 to {picker.Items.Count - 1}";
        ((IView)picker).IsFocused = true;
        picker.SelectedIndex = index;
        ((IView)picker).IsFocused = false;
        return "";
    }

    private string Select(object element, int index)
    {
        if (!phone.Screen.Items.TryGetValue(element, out var items))
            return "that element is not a list";
        if (index < 0 || index >= items.Count)
            return $"the list has items 0 to {items.Count - 1}";
        switch (element)
        {
            case ListView list:
                list.NotifyRowTapped(0, index, ((ITemplatedItemsView<Cell>)list).TemplatedItems[index], false);
                return "";
            case SelectableItemsView { SelectionMode: SelectionMode.Single } single:
                single.SelectedItem = items[index];
                return "";
            case SelectableItemsView { SelectionMode: SelectionMode.Multiple } multiple:
                if (!multiple.SelectedItems.Remove(items[index]))
                    multiple.SelectedItems.Add(items[index]);
                return "";
        }
        return "the list does not select items; tap the elements inside the item";
    }

    private string Check(object element)
    {
        switch (element)
        {
            case CheckBox check:
                check.IsChecked = !check.IsChecked;
                return "";
            case Switch toggle:
                toggle.IsToggled = !toggle.IsToggled;
                return "";
            case WebField { Type: "checkbox" or "radio" } field:
                return Tap(field);
            case Microsoft.Maui.Controls.RadioButton radio:
                radio.IsChecked = true;
                return "";
            case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                return Tap(view);
        }
        return "that element is not a check box or switch";
    }

    /// <summary>Scrolls to the end, as a user's swipe does.</summary>
    private static string Scroll(object element)
    {
        switch (element)
        {
            case ScrollView scroll:
                // The view jumps straight to the end with a single Scrolled event, unlike a swipe,
                // which passes through the positions in between and raises many.
                scroll.SetScrolledPosition(0, Math.Max(0, scroll.ContentSize.Height - scroll.Height));
                return "";
            case ItemsView items:
                var count = items.ItemsSource?.Cast<object>().Count() ?? 0;
                // Only the item indexes are filled in; the offsets and deltas that a platform
                // scroll reports stay zero.
                items.SendScrolled(new ItemsViewScrolledEventArgs { FirstVisibleItemIndex = Math.Max(0, count - 1), CenterItemIndex = Math.Max(0, count - 1), LastVisibleItemIndex = Math.Max(0, count - 1) });
                if (items.RemainingItemsThreshold >= 0)
                    items.SendRemainingItemsThresholdReached();
                return "";
            case ListView list:
                var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                if (cells.Count > 0)
                    list.SendCellAppearing(cells[cells.Count - 1]);
                return "";
        }
        return "that element does not scroll";
    }

    private string Menu()
    {
        var (root, shown) = Screen.Current(phone.Window);
        var flyout = shown as FlyoutPage ?? Screen.Parents(shown).OfType<FlyoutPage>().FirstOrDefault() ?? root as FlyoutPage;
        if (flyout == null)
            return "this page has no menu";
        flyout.IsPresented = !flyout.IsPresented;
        return "";
    }

    /// <summary>The phone's back key: closes an open menu, else the app handles it; at the first page the phone would leave the app.</summary>
    private string Back()
    {
        if (phone.Questions.Count > 0)
        {
            var question = phone.Questions[^1];
            question.Answer.TrySetResult(question.Choices?.LastOrDefault() ?? "");
            return "";
        }
        var (root, shown) = Screen.Current(phone.Window);
        var flyout = Screen.Parents(shown).OfType<FlyoutPage>().FirstOrDefault();
        if (flyout is { IsPresented: true })
        {
            flyout.IsPresented = false;
            return "";
        }
        if (((IWindow)phone.Window).BackButtonClicked())
            return "";
        return "the phone would leave the app here (the app stays open; quit ends it)";
    }

    private string Answer(string text)
    {
        var question = phone.Questions.LastOrDefault();
        if (question == null)
            return "nothing to answer";
        var answer = text;
        if (question.Choices != null)
        {
            answer = question.Choices.FirstOrDefault(c => string.Equals(c, text, StringComparison.OrdinalIgnoreCase))
                ?? (int.TryParse(text, out var n) && n >= 1 && n <= question.Choices.Count ? question.Choices[n - 1] : null);
            if (answer == null)
                return "answer one of: " + string.Join(" / ", question.Choices);
        }
        question.Answer.TrySetResult(answer);
        return "";
    }
}

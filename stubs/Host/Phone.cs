// The phone's stand-in (stubs/Host): plays the platform head of a phone for the real App. It sets
// up Xamarin.Forms' platform services and the device services, starts the App, and does what a
// phone's renderers would do: the page shown gets IsPlatformEnabled and Appearing, the page left
// Disappearing, alerts are shown; what an async handler awaits is finished before the next
// command. It prints the current page as text and takes typed commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using BribeNo;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    public class Phone : IDisposable
    {
        static readonly PropertyInfo IsPlatformEnabled = typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        readonly StringBuilder output = new StringBuilder();
        readonly MainThread mainThread = new MainThread();
        readonly App app;
        Page shown;
        AlertArguments openAlert;

        public bool Quit { get; private set; }

        public Phone()
        {
            // A phone has its app data, documents and pictures folders from the start.
            foreach (Environment.SpecialFolder folder in new[] { Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolder.MyDocuments, Environment.SpecialFolder.MyPictures })
            {
                Environment.GetFolderPath(folder, Environment.SpecialFolderOption.Create);
            }
            SynchronizationContext.SetSynchronizationContext(mainThread);
            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IQrScanning, QrScanner>();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => ShowAlert(alert));
            app = new App();
            app.SendStart();
            mainThread.Settle(() => openAlert != null);
            Show();
        }

        /// <summary>
        /// What the phone showed since the last call: alerts, then the current page.
        /// </summary>
        public string Screen()
        {
            Print();
            string text = output.ToString();
            output.Clear();
            return text;
        }

        /// <summary>
        /// Runs one command and answers with the screen after it.
        /// </summary>
        public string Do(string line)
        {
            string[] words = line.Trim().Split(' ', 2);
            string rest = words.Length > 1 ? words[1] : "";
            try
            {
                if (openAlert != null && words[0] != "yes" && words[0] != "no" && words[0] != "quit")
                {
                    output.AppendLine("(answer the alert: yes or no)");
                    return Screen();
                }
                switch (words[0])
                {
                    case "tap": Tap(rest); break;
                    case "type":
                        string[] nameText = rest.Split(' ', 2);
                        ((InputView)Find(nameText[0])).Text = nameText.Length > 1 ? nameText[1] : "";
                        break;
                    case "pick":
                        string[] namePick = rest.Split(' ');
                        ((Picker)Find(namePick[0])).SelectedIndex = int.Parse(namePick[1]) - 1;
                        break;
                    case "toggle": Toggle(rest); break;
                    case "date":
                        string[] nameDate = rest.Split(' ');
                        ((DatePicker)Find(nameDate[0])).Date = DateTime.ParseExact(nameDate[1], "dd.MM.yyyy", CultureInfo.InvariantCulture);
                        break;
                    case "back": app.MainPage.SendBackButtonPressed(); break;
                    case "yes":
                    case "no":
                        AlertArguments alert = openAlert;
                        openAlert = null;
                        alert?.SetResult(words[0] == "yes");
                        break;
                    case "quit": Quit = true; return "";
                    default: output.AppendLine("Commands: tap NAME [N], type NAME TEXT, pick NAME N, toggle NAME [N], date NAME dd.MM.yyyy, back, yes, no, quit"); break;
                }
                mainThread.Settle(() => openAlert != null);
            }
            catch (Exception ex)
            {
                output.AppendLine("! " + ex.Message);
            }
            Show();
            return Screen();
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
        }

        void ShowAlert(AlertArguments alert)
        {
            output.AppendLine("ALERT " + alert.Title + ": " + alert.Message + (alert.Accept == null ? " [" + alert.Cancel + "]" : " [" + alert.Accept + "/" + alert.Cancel + "] (yes/no)"));
            if (alert.Accept == null)
            {
                // On a phone an alert with only a cancel button stays open until the user
                // dismisses it; here it is answered false at once, so the awaiting DisplayAlert
                // returns without any command.
                alert.SetResult(false);
            }
            else
            {
                openAlert = alert;
            }
        }

        /// <summary>
        /// Plays the renderer's part when the page on top changes.
        /// </summary>
        void Show()
        {
            Page current = ((NavigationPage)app.MainPage).CurrentPage;
            if (current == shown)
            {
                return;
            }
            shown?.SendDisappearing();
            shown = current;
            // On a phone the renderers set IsPlatformEnabled on each element they draw; here
            // reflection sets it only on the NavigationPage and the page on top, not on their
            // child views.
            IsPlatformEnabled.SetValue(app.MainPage, true);
            foreach (Picker picker in Descendants(current).OfType<Picker>())
            {
                picker.FocusChangeRequested -= OpenPicker;
                picker.FocusChangeRequested += OpenPicker;
            }
            IsPlatformEnabled.SetValue(current, true);
            current.SendAppearing();
            Show();
        }

        /// <summary>
        /// A picker asked to be focused (its dialog opens): shows its items.
        /// </summary>
        void OpenPicker(object sender, VisualElement.FocusRequestArgs e)
        {
            // On a phone the picker's renderer opens a dialog to choose from; here only the items
            // are printed, and the choice is made with the pick command.
            output.AppendLine(Name((Picker)sender) + " opened: " + Items((Picker)sender));
        }

        void Tap(string rest)
        {
            string[] words = rest.Split(' ');
            int number = 0;
            bool numbered = words.Length > 1 && int.TryParse(words[^1], out number);
            Element element = Find(numbered ? string.Join(" ", words[..^1]) : rest);
            switch (element)
            {
                case Button button:
                    if (!button.IsEnabled)
                    {
                        output.AppendLine("(" + button.Text + " is disabled)");
                    }
                    // On a phone a disabled button takes no tap; here the click is sent anyway,
                    // after the note above.
                    button.SendClicked();
                    break;
                case ListView list:
                    list.NotifyRowTapped(number - 1, null);
                    break;
                case BribeNo.TreeView tree:
                    TreeViewNode node = Nodes(tree.RootNodes).ElementAt(number - 1);
                    ((TapGestureRecognizer)node.GestureRecognizers[0]).SendTapped(node);
                    break;
                case View view:
                    view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view);
                    break;
            }
        }

        /// <summary>
        /// A switch flips; node N of a tree opens or closes through its expand button.
        /// </summary>
        void Toggle(string rest)
        {
            string[] words = rest.Split(' ');
            Element element = Find(words[0]);
            if (element is BribeNo.TreeView tree)
            {
                TreeViewNode node = Nodes(tree.RootNodes).ElementAt(int.Parse(words[1]) - 1);
                View sign = ((ContentView)Descendants(node).OfType<ExpandButtonContent>().First()).Content;
                ((TapGestureRecognizer)sign.GestureRecognizers[0]).SendTapped(sign);
            }
            else
            {
                ((Switch)element).IsToggled = !((Switch)element).IsToggled;
            }
        }

        /// <summary>
        /// An element of the current page by its x:Name, else a visible button by its text.
        /// </summary>
        Element Find(string name)
        {
            FieldInfo field = shown.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
            Element element = field?.GetValue(shown) as Element
                ?? Descendants(shown).OfType<Button>().FirstOrDefault(b => b.Text == name && Visible(b));
            return element ?? throw new ArgumentException("nothing called " + name + " here");
        }

        string Name(Element element)
        {
            return shown.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .FirstOrDefault(f => typeof(Element).IsAssignableFrom(f.FieldType) && f.GetValue(shown) == element)?.Name;
        }

        static IEnumerable<Element> Descendants(Element element)
        {
            foreach (Element child in ((IElementController)element).LogicalChildren)
            {
                yield return child;
                foreach (Element below in Descendants(child))
                {
                    yield return below;
                }
            }
        }

        static bool Visible(Element element)
        {
            for (; element != null; element = element.Parent)
            {
                if (element is VisualElement visual && !visual.IsVisible)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The nodes as the tree shows them: each node, then its children while it is open.
        /// </summary>
        static IEnumerable<TreeViewNode> Nodes(IEnumerable<TreeViewNode> nodes)
        {
            foreach (TreeViewNode node in nodes)
            {
                yield return node;
                if (node.IsExpanded)
                {
                    foreach (TreeViewNode child in Nodes(node.Children))
                    {
                        yield return child;
                    }
                }
            }
        }

        static string Items(Picker picker)
        {
            List<string> items = new List<string>();
            foreach (object item in (IEnumerable)picker.ItemsSource ?? picker.Items)
            {
                items.Add(items.Count + 1 + ". " + (picker.ItemDisplayBinding == null ? item : item.GetType().GetProperty(((Binding)picker.ItemDisplayBinding).Path).GetValue(item)));
            }
            return string.Join("  ", items);
        }

        void Print()
        {
            if (openAlert != null)
            {
                output.AppendLine("(an alert waits: yes or no)");
            }
            output.AppendLine("== " + shown.Title + " ==");
            Print(shown);
            output.AppendLine();
        }

        void Print(Element element)
        {
            foreach (Element child in ((IElementController)element).LogicalChildren)
            {
                if (child is VisualElement visual && !visual.IsVisible)
                {
                    continue;
                }
                string name = Name(child);
                string label = name == null ? "" : name + ": ";
                switch (child)
                {
                    case Label text: output.AppendLine(label + text.Text); break;
                    case Button button: output.AppendLine("[" + button.Text + "]" + (button.IsEnabled ? "" : " (disabled)") + (name == null ? "" : " " + name)); break;
                    case InputView input: output.AppendLine(label + "\"" + input.Text + "\"" + (string.IsNullOrEmpty(input.Text) ? " (" + input.Placeholder + ")" : "")); break;
                    case Switch toggle: output.AppendLine(label + (toggle.IsToggled ? "on" : "off")); break;
                    case Picker picker: output.AppendLine(label + (picker.SelectedIndex < 0 ? "(" + picker.Title + ")" : "chosen " + (picker.SelectedIndex + 1)) + "  " + Items(picker)); break;
                    case DatePicker date: output.AppendLine(label + date.Date.ToString("dd.MM.yyyy")); break;
                    case Image image: output.AppendLine(label + "image " + (image.Source as FileImageSource)?.File); break;
                    case CustomWebView web: output.AppendLine(label + "file " + web.Uri + " IsPdf=" + web.IsPdf); break;
                    case ListView list:
                        output.AppendLine(label);
                        int row = 0;
                        foreach (object item in (IEnumerable)list.ItemsSource ?? new object[0])
                        {
                            TextCell cell = (TextCell)list.ItemTemplate.CreateContent();
                            cell.BindingContext = item;
                            output.AppendLine("  " + ++row + ". " + cell.Text + (item == list.SelectedItem ? " *" : ""));
                        }
                        break;
                    case BribeNo.TreeView tree:
                        output.AppendLine(label);
                        int number = 0;
                        foreach (TreeViewNode node in Nodes(tree.RootNodes))
                        {
                            int depth = 0;
                            for (TreeViewNode up = node.ParentTreeViewItem; up != null; up = up.ParentTreeViewItem)
                            {
                                depth++;
                            }
                            string sign = node.Children.Count == 0 ? " " : node.IsExpanded ? "-" : "+";
                            output.AppendLine("  " + ++number + ". " + new string(' ', depth * 2) + sign + " " + (string.IsNullOrEmpty(node.Icon) ? "" : "(" + node.Icon + ") ") + ((Label)node.Content).Text + (node.IsSelected ? " *" : ""));
                        }
                        break;
                    case ActivityIndicator _:
                        break;
                    default: Print(child); break;
                }
            }
        }
    }
}

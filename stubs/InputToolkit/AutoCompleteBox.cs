// Stand-in for the WPF Toolkit AutoCompleteBox: a text box that offers the matching items of
// ItemsSource in a drop-down list. Only the members this program uses.
using System.Collections;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace System.Windows.Controls
{
    /// <summary>True when the item is offered for the typed text.</summary>
    public delegate bool AutoCompleteFilterPredicate<T>(string search, T item);

    public enum AutoCompleteFilterMode { None, StartsWith, Custom }

    /// <summary>
    /// Typing filters ItemsSource into the drop-down, which opens when something matches. Up and
    /// Down move through it, Enter or a click takes an item, Escape closes it. A taken item's
    /// ValueMemberPath property (else its ToString()) becomes the Text. Items show through
    /// ItemTemplate, else by ToString().
    /// </summary>
    public class AutoCompleteBox : UserControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(AutoCompleteBox),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((AutoCompleteBox)d).ShowText((string)e.NewValue)));

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            nameof(ItemsSource), typeof(IEnumerable), typeof(AutoCompleteBox));

        public static readonly DependencyProperty ItemFilterProperty = DependencyProperty.Register(
            nameof(ItemFilter), typeof(AutoCompleteFilterPredicate<object>), typeof(AutoCompleteBox));

        private readonly TextBox textBox = new TextBox();
        private readonly ListBox listBox = new ListBox { MaxHeight = 200 };
        private readonly Popup popup;
        // Set while Text is copied into the text box, so that copy does not filter.
        private bool showingText;

        public AutoCompleteBox()
        {
            this.popup = new Popup { Child = this.listBox, PlacementTarget = this.textBox, StaysOpen = false };
            var grid = new Grid();
            grid.Children.Add(this.textBox);
            grid.Children.Add(this.popup);
            this.Content = grid;

            this.textBox.TextChanged += (s, e) =>
            {
                if (!this.showingText)
                {
                    this.SetCurrentValue(TextProperty, this.textBox.Text);
                    this.Filter();
                }
            };
            this.textBox.PreviewKeyDown += this.TextBoxKeyDown;
            this.listBox.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler((s, e) =>
            {
                if (ItemsControl.ContainerFromElement(this.listBox, (DependencyObject)e.OriginalSource) is ListBoxItem item)
                {
                    this.Take(item.Content);
                }
            }), true);
        }

        public string Text
        {
            get => (string)this.GetValue(TextProperty);
            set => this.SetValue(TextProperty, value);
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)this.GetValue(ItemsSourceProperty);
            set => this.SetValue(ItemsSourceProperty, value);
        }

        /// <summary>Used when FilterMode is Custom; without it every item matches.</summary>
        public AutoCompleteFilterPredicate<object> ItemFilter
        {
            get => (AutoCompleteFilterPredicate<object>)this.GetValue(ItemFilterProperty);
            set => this.SetValue(ItemFilterProperty, value);
        }

        /// <summary>StartsWith compares the item's value text, ignoring case.</summary>
        public AutoCompleteFilterMode FilterMode { get; set; } = AutoCompleteFilterMode.StartsWith;

        /// <summary>Name of the item property whose value becomes the Text.</summary>
        public string ValueMemberPath { get; set; }

        public DataTemplate ItemTemplate
        {
            get => this.listBox.ItemTemplate;
            set => this.listBox.ItemTemplate = value;
        }

        public bool IsDropDownOpen => this.popup.IsOpen;

        private void ShowText(string text)
        {
            if (this.textBox.Text != text)
            {
                this.showingText = true;
                this.textBox.Text = text ?? string.Empty;
                this.showingText = false;
            }
        }

        private void Filter()
        {
            string search = this.textBox.Text;
            var items = search.Length == 0 || this.ItemsSource == null
                ? new object[0]
                : this.ItemsSource.Cast<object>().Where(x => this.Matches(search, x)).ToArray();
            this.listBox.ItemsSource = items;
            this.listBox.MinWidth = this.textBox.ActualWidth;
            this.popup.IsOpen = items.Length > 0;
        }

        private bool Matches(string search, object item)
        {
            switch (this.FilterMode)
            {
                case AutoCompleteFilterMode.Custom:
                    return this.ItemFilter?.Invoke(search, item) ?? true;
                case AutoCompleteFilterMode.StartsWith:
                    return this.ValueOf(item).StartsWith(search, StringComparison.CurrentCultureIgnoreCase);
                default:
                    return true;
            }
        }

        private string ValueOf(object item)
        {
            return (this.ValueMemberPath == null ? item : item.GetType().GetProperty(this.ValueMemberPath).GetValue(item))?.ToString() ?? string.Empty;
        }

        private void TextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (!this.popup.IsOpen)
            {
                return;
            }
            switch (e.Key)
            {
                case Key.Down:
                    this.listBox.SelectedIndex = Math.Min(this.listBox.SelectedIndex + 1, this.listBox.Items.Count - 1);
                    this.listBox.ScrollIntoView(this.listBox.SelectedItem);
                    break;
                case Key.Up:
                    this.listBox.SelectedIndex = Math.Max(this.listBox.SelectedIndex - 1, 0);
                    this.listBox.ScrollIntoView(this.listBox.SelectedItem);
                    break;
                case Key.Return:
                    this.Take(this.listBox.SelectedItem);
                    break;
                case Key.Escape:
                    this.popup.IsOpen = false;
                    break;
                default:
                    return;
            }
            e.Handled = true;
        }

        /// <summary>Puts the item's value into Text (a null item only closes the drop-down).</summary>
        private void Take(object item)
        {
            if (item != null)
            {
                this.SetCurrentValue(TextProperty, this.ValueOf(item));
                this.textBox.CaretIndex = this.textBox.Text.Length;
            }
            this.popup.IsOpen = false;
            this.textBox.Focus();
        }
    }
}

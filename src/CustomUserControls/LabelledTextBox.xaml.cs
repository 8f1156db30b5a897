/*
 * Pairs a label with a text box and exposes their styling, the text and the layout orientation as
 * dependency properties. The constructor makes the control itself the data context of Root, so
 * bindings under Root resolve against these properties. The control's own DataContext stays
 * inherited, so bindings set on it from outside still use the parent's context. Text binds two-way
 * by default, so a binding on Text written without a Mode updates its source. Three events relay
 * the inner text box's preview input, preview key down and paste to subscribers with the original
 * sender and arguments.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WeldeTia.CustomUserControls
{
    /// <summary>
    /// Interaction logic for LabelledTextBox.xaml
    /// </summary>
    public partial class LabelledTextBox : UserControl
    {
        /// <summary>
        /// Label reads this metadata default string until it is set or bound.
        /// </summary>
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(string), typeof(LabelledTextBox), new FrameworkPropertyMetadata("Unnamed Label"));

        /// <summary>
        /// Registered as float, so the stored value and the wrapper are float; TextFontSize,
        /// TextMinWidth and TextMinHeight are registered the same way.
        /// </summary>
        public static readonly DependencyProperty LabelFontSizeProperty =
            DependencyProperty.Register("LabelFontSize", typeof(float), typeof(LabelledTextBox), new FrameworkPropertyMetadata(12f));

        /// <summary>
        /// With no default given, a Thickness property starts as default(Thickness), zero on every
        /// side; TextPadding and TextMargin behave the same.
        /// </summary>
        public static readonly DependencyProperty LabelPaddingProperty =
            DependencyProperty.Register("LabelPadding", typeof(Thickness), typeof(LabelledTextBox), new FrameworkPropertyMetadata());

        /// <summary>
        /// Unlike the other thicknesses, the label margin starts with 5 on the right and 0 on the
        /// other three sides.
        /// </summary>
        public static readonly DependencyProperty LabelMarginProperty =
            DependencyProperty.Register("LabelMargin", typeof(Thickness), typeof(LabelledTextBox), new FrameworkPropertyMetadata(new Thickness(0, 0, 5, 0)));

        /// <summary>
        /// Both label alignments and both label content alignments default to Stretch.
        /// </summary>
        public static readonly DependencyProperty LabelVerticalAlignmentProperty =
            DependencyProperty.Register("LabelVerticalAlignment", typeof(VerticalAlignment), typeof(LabelledTextBox), new FrameworkPropertyMetadata(VerticalAlignment.Stretch));

        public static readonly DependencyProperty LabelHorizontalAlignmentProperty =
            DependencyProperty.Register("LabelHorizontalAlignment", typeof(HorizontalAlignment), typeof(LabelledTextBox), new FrameworkPropertyMetadata(HorizontalAlignment.Stretch));

        public static readonly DependencyProperty LabelVerticalContentAlignmentProperty =
            DependencyProperty.Register("LabelVerticalContentAlignment", typeof(VerticalAlignment), typeof(LabelledTextBox), new FrameworkPropertyMetadata(VerticalAlignment.Stretch));

        public static readonly DependencyProperty LabelHorizontalContentAlignmentProperty =
            DependencyProperty.Register("LabelHorizontalContentAlignment", typeof(HorizontalAlignment), typeof(LabelledTextBox), new FrameworkPropertyMetadata(HorizontalAlignment.Stretch));

        /// <summary>
        /// Label and text font weights both start at FontWeights.Normal.
        /// </summary>
        public static readonly DependencyProperty LabelFontWeightProperty =
            DependencyProperty.Register("LabelFontWeight", typeof(FontWeight), typeof(LabelledTextBox), new FrameworkPropertyMetadata(FontWeights.Normal));

        // ----------------------------------------------------------------------------------------------------------------------------------

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(LabelledTextBox), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty TextFontSizeProperty =
            DependencyProperty.Register("TextFontSize", typeof(float), typeof(LabelledTextBox), new FrameworkPropertyMetadata(12f));

        public static readonly DependencyProperty TextPaddingProperty =
            DependencyProperty.Register("TextPadding", typeof(Thickness), typeof(LabelledTextBox), new FrameworkPropertyMetadata());

        public static readonly DependencyProperty TextMarginProperty =
            DependencyProperty.Register("TextMargin", typeof(Thickness), typeof(LabelledTextBox), new FrameworkPropertyMetadata());

        public static readonly DependencyProperty TextVerticalAlignmentProperty =
            DependencyProperty.Register("TextVerticalAlignment", typeof(VerticalAlignment), typeof(LabelledTextBox), new FrameworkPropertyMetadata(VerticalAlignment.Stretch));

        public static readonly DependencyProperty TextHorizontalAlignmentProperty =
            DependencyProperty.Register("TextHorizontalAlignment", typeof(HorizontalAlignment), typeof(LabelledTextBox), new FrameworkPropertyMetadata(HorizontalAlignment.Stretch));

        /// <summary>
        /// The text box content is centred vertically by default, while every other alignment here,
        /// label and text alike, defaults to Stretch.
        /// </summary>
        public static readonly DependencyProperty TextVerticalContentAlignmentProperty =
            DependencyProperty.Register("TextVerticalContentAlignment", typeof(VerticalAlignment), typeof(LabelledTextBox), new FrameworkPropertyMetadata(VerticalAlignment.Center));

        public static readonly DependencyProperty TextHorizontalContentAlignmentProperty =
            DependencyProperty.Register("TextHorizontalContentAlignment", typeof(HorizontalAlignment), typeof(LabelledTextBox), new FrameworkPropertyMetadata(HorizontalAlignment.Stretch));

        public static readonly DependencyProperty TextFontWeightProperty =
            DependencyProperty.Register("TextFontWeight", typeof(FontWeight), typeof(LabelledTextBox), new FrameworkPropertyMetadata(FontWeights.Normal));

        /// <summary>
        /// An int property without a default starts at 0; on a WPF TextBox a MaxLength of 0 means
        /// no length limit.
        /// </summary>
        public static readonly DependencyProperty TextMaxLengthProperty =
            DependencyProperty.Register("TextMaxLength", typeof(int), typeof(LabelledTextBox), new FrameworkPropertyMetadata());

        /// <summary>
        /// Starts false; on a WPF TextBox, IsReadOnly still lets the user select and copy the text,
        /// unlike setting IsEnabled to false.
        /// </summary>
        public static readonly DependencyProperty TextIsReadOnlyProperty =
            DependencyProperty.Register("TextIsReadOnly", typeof(bool), typeof(LabelledTextBox), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// TextMinWidth and TextMinHeight start at 0, which sets no minimum size.
        /// </summary>
        public static readonly DependencyProperty TextMinWidthProperty =
            DependencyProperty.Register("TextMinWidth", typeof(float), typeof(LabelledTextBox), new FrameworkPropertyMetadata());

        public static readonly DependencyProperty TextMinHeightProperty =
            DependencyProperty.Register("TextMinHeight", typeof(float), typeof(LabelledTextBox), new FrameworkPropertyMetadata());

        /// <summary>
        /// CharacterCasing.Normal leaves typed letters unchanged, while Upper or Lower converts
        /// them as they are typed.
        /// </summary>
        public static readonly DependencyProperty TextCharacterCasingProperty =
            DependencyProperty.Register("TextCharacterCasing", typeof(CharacterCasing), typeof(LabelledTextBox), new FrameworkPropertyMetadata(CharacterCasing.Normal));

        // ----------------------------------------------------------------------------------------------------------------------------------

        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(LabelledTextBox), new FrameworkPropertyMetadata(Orientation.Horizontal));



        /// <summary>
        /// WPF reads and writes these values through GetValue and SetValue directly when binding,
        /// styling or loading XAML, skipping the CLR wrappers, so any logic added to a wrapper
        /// setter would not run in those cases.
        /// </summary>
        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public float LabelFontSize
        {
            get { return (float)GetValue(LabelFontSizeProperty); }
            set { SetValue(LabelFontSizeProperty, value); }
        }

        public Thickness LabelPadding
        {
            get { return (Thickness)GetValue(LabelPaddingProperty); }
            set { SetValue(LabelPaddingProperty, value); }
        }

        public Thickness LabelMargin
        {
            get { return (Thickness)GetValue(LabelMarginProperty); }
            set { SetValue(LabelMarginProperty, value); }
        }

        public VerticalAlignment LabelVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(LabelVerticalAlignmentProperty); }
            set { SetValue(LabelVerticalAlignmentProperty, value); }
        }

        public HorizontalAlignment LabelHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(LabelHorizontalAlignmentProperty); }
            set { SetValue(LabelHorizontalAlignmentProperty, value); }
        }

        public VerticalAlignment LabelVerticalContentAlignment
        {
            get { return (VerticalAlignment)GetValue(LabelVerticalContentAlignmentProperty); }
            set { SetValue(LabelVerticalContentAlignmentProperty, value); }
        }

        public HorizontalAlignment LabelHorizontalContentAlignment
        {
            get { return (HorizontalAlignment)GetValue(LabelHorizontalContentAlignmentProperty); }
            set { SetValue(LabelHorizontalContentAlignmentProperty, value); }
        }

        public FontWeight LabelFontWeight
        {
            get { return (FontWeight)GetValue(LabelFontWeightProperty); }
            set { SetValue(LabelFontWeightProperty, value); }
        }

        // ----------------------------------------------------------------------------------------------------------------------------------

        public string Text
        {
            // The TextProperty default is an empty string, so Text reads "" rather than null until
            // something sets it.
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public float TextFontSize
        {
            get { return (float)GetValue(TextFontSizeProperty); }
            set { SetValue(TextFontSizeProperty, value); }
        }

        public Thickness TextPadding
        {
            get { return (Thickness)GetValue(TextPaddingProperty); }
            set { SetValue(TextPaddingProperty, value); }
        }

        public Thickness TextMargin
        {
            get { return (Thickness)GetValue(TextMarginProperty); }
            set { SetValue(TextMarginProperty, value); }
        }

        public VerticalAlignment TextVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(TextVerticalAlignmentProperty); }
            set { SetValue(TextVerticalAlignmentProperty, value); }
        }

        public HorizontalAlignment TextHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(TextHorizontalAlignmentProperty); }
            set { SetValue(TextHorizontalAlignmentProperty, value); }
        }

        public VerticalAlignment TextVerticalContentAlignment
        {
            get { return (VerticalAlignment)GetValue(TextVerticalContentAlignmentProperty); }
            set { SetValue(TextVerticalContentAlignmentProperty, value); }
        }

        public HorizontalAlignment TextHorizontalContentAlignment
        {
            get { return (HorizontalAlignment)GetValue(TextHorizontalContentAlignmentProperty); }
            set { SetValue(TextHorizontalContentAlignmentProperty, value); }
        }

        public FontWeight TextFontWeight
        {
            get { return (FontWeight)GetValue(TextFontWeightProperty); }
            set { SetValue(TextFontWeightProperty, value); }
        }

        // Maximálna dĺžka, ktorú môže zadať používateľ do textového poľa
        // Vo všeobecnosti, daná vlastnosť je nezávislá od dĺžky textu, ktorá sa nachádza v textovom poli
        public int TextMaxLength
        {
            get { return (int)GetValue(TextMaxLengthProperty); }
            set { SetValue(TextMaxLengthProperty, value); }
        }

        // Nastaví, či ide o text field, do ktorého je zakázané zadávať dáta používateľom
        public bool TextIsReadOnly
        {
            get { return (bool)GetValue(TextIsReadOnlyProperty); }
            set { SetValue(TextIsReadOnlyProperty, value); }
        }

        // Minimálna šírka textového poľa, ktorá sa prejaví v prípade, že šírka textu v ňom je menšia ako zadaná minimálna šírka
        public float TextMinWidth
        {
            get { return (float)GetValue(TextMinWidthProperty); }
            set { SetValue(TextMinWidthProperty, value); }
        }

        // Minimálna výška textového poľa, ktorá sa prejaví v prípade, že výška textu v ňom je menšia ako zadaná minimálna výška
        public float TextMinHeight
        {
            get { return (float)GetValue(TextMinHeightProperty); }
            set { SetValue(TextMinHeightProperty, value); }
        }

        public CharacterCasing TextCharacterCasing
        {
            get { return (CharacterCasing)GetValue(TextCharacterCasingProperty); }
            set { SetValue(TextCharacterCasingProperty, value); }
        }

        // ----------------------------------------------------------------------------------------------------------------------------------

        public Orientation Orientation
        {
            // Horizontal by default; no code in this class reads it, so its effect comes from the
            // bindings under Root.
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// These declarations hide the PreviewTextInput and PreviewKeyDown events inherited from
        /// UIElement, so handlers added through a LabelledTextBox reference subscribe here and are
        /// called by the relays below.
        /// </summary>
        public event TextCompositionEventHandler PreviewTextInput;
        public event KeyEventHandler PreviewKeyDown;
        public event DataObjectPastingEventHandler TextBoxPasting;

        public LabelledTextBox()
        {
            InitializeComponent();

            // Must run after InitializeComponent, which creates Root; before that call Root is
            // null.
            this.Root.DataContext = this;
        }


        /// <summary>
        /// Passes on the inner sender and the same event args, so a subscriber that sets e.Handled
        /// to true keeps the typed text out of the text box, which is how input can be filtered.
        /// </summary>
        private void TextPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // With no subscribers the event field is null and the input goes through untouched.
            if (this.PreviewTextInput != null)
            {
                this.PreviewTextInput(sender, e);
            }
        }

        /// <summary>
        /// Subscribers receive the same DataObjectPastingEventArgs, so calling CancelCommand stops
        /// the paste, and replacing DataObject changes what gets pasted.
        /// </summary>
        private void TextBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            if (this.TextBoxPasting != null)
            {
                this.TextBoxPasting(sender, e);
            }
        }

        /// <summary>
        /// Same relay for key presses; this is where keys that produce no text input, such as
        /// Delete or the arrow keys, can be caught and marked handled.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (this.PreviewKeyDown != null)
            {
                this.PreviewKeyDown(sender, e);
            }
        }
    }
}

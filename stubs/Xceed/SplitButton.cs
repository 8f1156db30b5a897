// Stand-in for the Xceed WPF Toolkit SplitButton: a button whose main part raises Click and whose
// arrow part opens a drop-down with DropDownContent. Only the members this program uses.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Click is raised by the main part only. A button click inside the drop-down closes it, as
    /// does a click outside.
    /// </summary>
    public class SplitButton : ContentControl
    {
        public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent(
            nameof(Click), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SplitButton));

        public static readonly DependencyProperty DropDownContentProperty = DependencyProperty.Register(
            nameof(DropDownContent), typeof(object), typeof(SplitButton));

        public SplitButton()
        {
            var main = new FrameworkElementFactory(typeof(Button), "PART_Action");
            main.SetValue(ContentProperty, new TemplateBindingExtension(ContentProperty));
            var arrow = new FrameworkElementFactory(typeof(ToggleButton), "PART_Arrow");
            arrow.SetValue(ContentProperty, "▾");
            arrow.SetValue(DockPanel.DockProperty, Dock.Right);
            var dropDown = new FrameworkElementFactory(typeof(ContentPresenter));
            dropDown.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(DropDownContentProperty));
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, SystemColors.WindowBrush);
            border.SetValue(Border.BorderBrushProperty, SystemColors.ActiveBorderBrush);
            border.SetValue(Border.BorderThicknessProperty, new Thickness(1));
            border.AppendChild(dropDown);
            var popup = new FrameworkElementFactory(typeof(Popup), "PART_Popup");
            popup.SetValue(Popup.StaysOpenProperty, false);
            popup.SetBinding(Popup.IsOpenProperty, new Binding(nameof(ToggleButton.IsChecked)) { ElementName = "PART_Arrow", Mode = BindingMode.TwoWay });
            popup.AppendChild(border);
            var panel = new FrameworkElementFactory(typeof(DockPanel));
            panel.AppendChild(arrow);
            panel.AppendChild(popup);
            panel.AppendChild(main);
            // The template is set here as a local value, so a Style's Template setter has no
            // effect on this stub, unlike the toolkit control, which takes its template from its
            // theme style.
            this.Template = new ControlTemplate(typeof(SplitButton)) { VisualTree = panel };

            this.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((s, e) =>
            {
                if (e.OriginalSource == this.GetTemplateChild("PART_Action"))
                {
                    this.RaiseEvent(new RoutedEventArgs(ClickEvent, this));
                }
                else if (e.OriginalSource != this.GetTemplateChild("PART_Arrow"))
                {
                    ((Popup)this.GetTemplateChild("PART_Popup")).IsOpen = false;
                }
            }));
        }

        public event RoutedEventHandler Click
        {
            add => this.AddHandler(ClickEvent, value);
            remove => this.RemoveHandler(ClickEvent, value);
        }

        public object DropDownContent
        {
            get => this.GetValue(DropDownContentProperty);
            set => this.SetValue(DropDownContentProperty, value);
        }
    }
}

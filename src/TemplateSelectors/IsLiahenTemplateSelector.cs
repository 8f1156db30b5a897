/*
 * Picks the data template for a farm item: the Farma is taken from the item itself or from a
 * HlasenieViewModel's Farma, then IsLiahen() decides between the "liahenTemplate" and
 * "chovTemplate" resources.
 */
using System.Windows;
using System.Windows.Controls;
using WeldeTia.ViewModels;
using WeldeTia.db;

namespace WeldeTia.TemplateSelectors
{
    public class IsLiahenTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;

            DataTemplate template = null;
            if (element != null && item != null)
            {
                var farma = item as Farma;
                if (item is Farma)
                {
                    farma = item as Farma;
                }
                else if (item is HlasenieViewModel)
                {
                    // A HlasenieViewModel whose Farma is null falls through and gets no template.
                    farma = (item as HlasenieViewModel).Farma;
                }
                if (farma != null)
                {
                    if (farma.IsLiahen())
                    {
                        // FindResource throws if the key is absent from the element's resource
                        // lookup chain, so both keys must be defined.
                        template = element.FindResource("liahenTemplate") as DataTemplate;
                    }
                    else
                    {
                        template = element.FindResource("chovTemplate") as DataTemplate;
                    }
                }
            }

            // Null when the container is not a FrameworkElement, the item is null, or no Farma
            // could be obtained.
            return template;
        }
    }
}

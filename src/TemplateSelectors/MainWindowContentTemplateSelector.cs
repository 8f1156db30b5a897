/*
 * Chooses the main window's content panel from a FarmaNode.ChildNode's ParentType, mapping
 * RegisterNode and HlaseniaNode to their own panels and everything else to the Presuny panel.
 */
using System.Windows;
using System.Windows.Controls;

namespace WeldeTia.TemplateSelectors
{
    public class MainWindowContentTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            if (element != null && item != null && item is FarmaNode.ChildNode)
            {
                FarmaNode.ChildNode node = item as FarmaNode.ChildNode;

                if (node.ParentType == typeof(FarmaNode.RegisterNode))
                {
                    return element.FindResource("RegisterPanelTemplate") as DataTemplate;
                }
                else if (node.ParentType == typeof(FarmaNode.HlaseniaNode))
                {
                    return element.FindResource("HlaseniePanelTemplate") as DataTemplate;
                }
                else
                {
                    // Any other ParentType, including null, lands here.
                    return element.FindResource("PresunyPanelTemplate") as DataTemplate;
                }
            }

            // Items that are not ChildNode, or a container that is not a FrameworkElement, get
            // null.
            return null;
        }
    }
}

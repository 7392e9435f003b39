using System.Windows.Controls;
using System.Windows;

namespace VelraDex
{
    class DataTypeTemplateSelector: DataTemplateSelector
    {
        public DataTemplate GridTemplate { get; set; }
        public DataTemplate BtnTemplate { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // An item that is not a ButtonInfo throws here. An EffectName other than Grid or Button
            // yields no template.
            string type =(item as ButtonInfo).EffectName;
            switch (type)
            {
                case "Grid":
                    return GridTemplate;
                case "Button":
                    return BtnTemplate;
                default:
                    return null;
            }            
        }
    }
}

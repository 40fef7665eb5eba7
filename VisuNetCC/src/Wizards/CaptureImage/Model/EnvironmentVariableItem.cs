/*
 * A bindable name/value pair for the image-name page's list of placeholders. Each setter goes
 * through SetProperty, so bound views are notified of changes, and both values start empty rather
 * than null.
 */
using DevExpress.Mvvm;

namespace VisuNetCC.Wizards.CaptureImage.Model
{
    public class EnvironmentVariableItem : BindableBase
    {
        private string variableName = string.Empty;
        private string variableValue = string.Empty;
        

        public string VariableName
        {
            get => variableName;
            set => SetProperty(ref variableName, value);
        }

        public string VariableValue
        {
            get => variableValue;
            set => SetProperty(ref variableValue, value);
        }

        public EnvironmentVariableItem()
        {

        }

    }
}

/*
 * Wraps a CloudElement so the combo box can bind to its ID and Name; GetModel returns the same
 * wrapped instance, which the tab stores as the current element.
 */
using LMServiceCloudElement.Model;

namespace LMServiceCloudElement.ViewModel
{
    public class CloudElementViewModel
    {
        private CloudElement CloudElement;

        public CloudElementViewModel(CloudElement CloudElement)
        {
            this.CloudElement = CloudElement;
        }
		

        public int ID
        {
            get { return CloudElement.id; }
        }

        public string Name
        {
            get { return CloudElement.name; }
        }

        public CloudElement GetModel()
        {
            return CloudElement;
        }
    }
}

/*
 * Fetches cloud element data from a service whose description is looked up by name only while
 * serviceJson is null. Request URLs are built by injecting the access token, and then the page
 * language or locale, into the service's routes.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static LMWebCreatorKernelRes11.WebRequestHelper;
using LMWebCreatorKernelRes11;
using LMHypKernelWrp11;
using LMServiceCloudElement.Model;

namespace LMServiceCloudElement.WebService
{
    public class CloudElementWebService : WebServicesManager
    {
        public CloudElementWebService(ref CLMKernel kernel) : base(ref kernel)
        {
            serviceName = "CloudElement";
        }

        public List<CloudElement> GetCloudElementElements()
        {
            // A missing service or an empty response leaves this empty list as the result.
            var entry = new List<CloudElement>();

            if (serviceJson == null)
                serviceJson = GetService(serviceName);

            if (serviceJson != null)
            {
                var json = GetRequest(this.InjectPageLanguage(InjectAccessToken(serviceJson.route.list)));
                if (!string.IsNullOrEmpty(json))
                    entry = JsonConvert.DeserializeObject<List<CloudElement>>(json);
            }

            return entry;
        }

        public string GetDefaultEditRoute()
        {
            if (serviceJson == null)
                serviceJson = GetService(serviceName);

            // Returns an empty string when the service can't be found.
            if (serviceJson == null)
                return string.Empty;

            return InjectLocale(InjectAccessToken(serviceJson.route.edit));
        }
    }
}

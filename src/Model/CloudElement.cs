/*
 * Plain data shapes for a cloud element, filled when the service's JSON list is deserialized: an
 * id, a name and a Route of edit, preview and image links plus a page language.
 */
using KernelManageObject;
namespace LMServiceCloudElement.Model
{
    public class Route
    {
        public HttpsString edit
        {
            get;
            set;
        }

        public HttpsString preview
        {
            get;
            set;
        }

        public HttpsString image
        {
            get;
            set;
        }

        public string pageLang
        {
            get;
            set;
        }
    }
    
    public class CloudElement
    {
        public CloudElement()
        {
            // Route is created up front so a new element never starts with a null route.
            route = new Route();
        }
        public int id
        {
            get;
            set;
        }

        public string name
        {
            get;
            set;
        }

        public Route route
        {
            get;
            set;
        }
    }
}

// Stand-in for the Web Creator editor's kernel wrapper (LMHypKernelWrp11): the host program itself is
// not rebuilt. The host's part (the example, the tests) sets the public fields and listens to ObjectChanged.
using System;
using System.IO;

namespace LMHypKernelWrp11
{
    public class CLMKernel
    {
        public string ApplicationLanguage = "en-US";
        public string PageLanguage = "en";
        public string CurrentHTMLName = "";
        public int UndoSteps;

        /// <summary>Raised with the object's name when the plug-in asks the host to redraw it.</summary>
        public event Action<string> ObjectChanged;

        public void GetAppliactionLanguage(out string lang)
        {
            lang = ApplicationLanguage;
        }

        public void PushUndoModifyObject(ref object obj, bool blnGroup)
        {
            UndoSteps++;
        }

        public void ReflectPropertyChange(string objectname)
        {
            ObjectChanged?.Invoke(objectname);
        }

        public void ReflectSizeChange(string objectname)
        {
            ObjectChanged?.Invoke(objectname);
        }

        public void GetCurrentHTMLName(out string path)
        {
            path = CurrentHTMLName;
        }

        /// <summary>The file's path relative to the folder of the page being exported, with '/' separators.</summary>
        public string FileToRelatifPathWeb(string file)
        {
            var page = new Uri(Path.GetFullPath(CurrentHTMLName));
            return Uri.UnescapeDataString(page.MakeRelativeUri(new Uri(Path.GetFullPath(file))).ToString());
        }
    }

    public class CLMObject
    {
        private readonly CLMKernel kernel;
        public int w, h, floating, IsFullWidth, margin_top, margin_bottom, margin_left;
        public string objectname, dllname;

        public CLMObject(CLMKernel kernel)
        {
            this.kernel = kernel;
        }

        public void GetKernel(out object pKernel)
        {
            pKernel = kernel;
        }
    }
}

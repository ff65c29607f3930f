/*
 * Manages a page-designer object that shows one cloud element from a web service. Load turns the
 * saved JSON into CurrentCloudElement and calls ReGenerate, which starts a background worker to
 * download a snapshot image at the object's size. Draw and DrawThumbnail paint that snapshot
 * (pixelated while a download runs) or a gray placeholder, and they share m_snappyShot with the
 * worker under m_snappyShotLock. Save refreshes the element's route if the page language changed,
 * then writes the JSON. HTML export writes an iframe to the preview route, or a rendered
 * placeholder image when no element is set. Init must run first because it creates the resource
 * manager, kernel link, web service and worker that most members use.
 */
namespace LMServiceCloudElement
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Net;
    using System.Resources;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    using LMServiceCloudElement.Model;
    using LMHypKernelWrp11;
    using LitJson;
    using KernelManageObject;

    using LMWebCreatorCommon.Context;
    using LMWebCreatorKernelRes11;
    using Newtonsoft.Json;

    using NewtonsoftJsonConvert = Newtonsoft.Json.JsonConvert;
    using LMServiceCloudElement.WebService;

    /// <summary>
    /// Managed half of a kernel object: the kernel holds the wrapper (m_objectwrp), and this class
    /// supplies drawing, saving, export and editing behaviour for it.
    /// </summary>
    public class OBJServiceCloudElement : CLMManageObject
    {
        #region Properties
        /// <summary>
        /// Fetched from the wrapped object in Init and set to null in Destroy; ReGenerate does
        /// nothing while it is null.
        /// </summary>
        private CLMKernel m_kernel;

        public ServiceCloudElementPropertyClass m_netcomclass;
        /// <summary>
        /// Placeholder icon, drawn centred on the gray box whenever there is no element or no
        /// snapshot.
        /// </summary>
        public Bitmap m_bmpDraw;
        /// <summary>
        /// Object-bar thumbnail, used only while no snapshot has been downloaded.
        /// </summary>
        public Bitmap m_bmpThumbnail;
        public CloudElement CurrentCloudElement { get; set; }
        public CloudElementWebService WebService { get; set; }

        /// <summary>
        /// Written by the background worker and read by Draw, DrawThumbnail and PixelateImage, so
        /// every swap or read happens inside m_snappyShotLock.
        /// </summary>
        public Bitmap m_snappyShot;
        /// <summary>
        /// False from the start of a download until a new image is stored; while false, Draw shows
        /// a pixelated copy of the older snapshot.
        /// </summary>
        private bool m_snappyShotIsReady;
        /// <summary>
        /// True while a download runs; GetAnchorFlags uses it to turn off the resize anchors.
        /// </summary>
        private bool m_isLoadingSnappyShot;
        private readonly object m_snappyShotLock = new object();

        private ResourceManager m_ResMan;
        public List<CloudElement> m_instancesItemsFromResponse;

        /// <summary>
        /// Created in Init; ReGenerate starts it only when it is not already busy.
        /// </summary>
        private BackgroundWorker bgWorkerGetSnappyShot;

        #endregion

        #region ctor
        public OBJServiceCloudElement()
        {
            // Helper later used by GetBidonImagePathForHTML to compare the freshly exported
            // placeholder with the existing file.
            m_vbh = new VBHelpers();
            m_snappyShot = null;
            m_snappyShotIsReady = false;
            m_isLoadingSnappyShot = false;
        }

        #endregion

        #region methods

        /// <summary>
        /// Called at the end of Init; it has no steps.
        /// </summary>
        public void InitializeContent()
        {
           
        }

        /// <summary>
        /// After this, m_objectwrp is null, so ObjectName returns "", ReGenerate returns early and
        /// the worker's completion handler exits.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            m_kernel = null;
            m_privateobjectwrp = null;
        }

        public override void Init(object objet)
        {
            // Loads the assembly's "strings" resources; the bitmaps, GetPresetName and
            // SetTabOptions all read from it.
            m_ResMan = new ResourceManager("LMServiceCloudElement.strings", base.GetType().Assembly);

            m_privateobjectwrp = objet;

            // GetKernel returns the kernel through an out parameter, so the starting value of
            // pKernel is discarded.
            object pKernel = m_kernel;
            m_objectwrp.GetKernel(out pKernel);
            m_kernel = (CLMKernel)pKernel;

            // The property page gets both the wrapper and this manager, and keeps the manager for
            // later use.
            m_netcomclass = new ServiceCloudElementPropertyClass(this.m_objectwrp, this);
            // The web service gets the kernel by reference; Save, getInstancesEditURL and the
            // locale and token helpers go through it.
            this.WebService = new CloudElementWebService(ref m_kernel);
            bgWorkerGetSnappyShot = new BackgroundWorker();
            bgWorkerGetSnappyShot.DoWork += new DoWorkEventHandler(bgWorkerGetSnappyShot_DoWork);
            bgWorkerGetSnappyShot.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgWorkerGetSnappyShot_RunWorkerCompleted);

            m_bmpDraw = m_ResMan.GetObject("ImageDraw") as Bitmap;
            m_bmpThumbnail = m_ResMan.GetObject("ImageThumbnail") as Bitmap;
            // Magenta pixels in the thumbnail become transparent; the resource must load as a
            // Bitmap, or this call throws on null.
            m_bmpThumbnail.MakeTransparent(Color.Magenta);

            //Allow transparancy
            this.SupportsApparition = true;


            // On mobile the object floats at full width with a 3-pixel top and bottom margin and
            // no left margin.
            if (LMWebCreatorCommon.Context.CoreCtx.IsMobile)
            {
                m_objectwrp.floating = 1;
                m_objectwrp.IsFullWidth = 1;
                m_objectwrp.margin_top = 3;
                m_objectwrp.margin_bottom = 3;
                m_objectwrp.margin_left = 0;
                m_objectwrp.margin_left = 0;                
            }

            InitializeContent();
        }

        public override string ObjectName
        {
            get
            {
                // Null before Init and after Destroy.
                if (m_objectwrp == null)
                    return "";
                else
                    return m_objectwrp.objectname;
            }
        }

        ///<summary>
        /// Associated CLMObject itself
        ///</summary>
        public CLMObject m_objectwrp
        {
            get
            {
                // The "as" cast gives null if the stored object is not a CLMObject.
                return m_privateobjectwrp as CLMObject;
            }
        }

        /// <summary>
        /// Reads the single wide string written by Save. Any failure, such as bad JSON or an error
        /// raised while starting the worker, returns false. A stored "null" leaves
        /// CurrentCloudElement null; the download then fails and the placeholder is drawn.
        /// </summary>
        public override bool Load(KernFileIO.KernFileIO fio)
        {
            try
            {
                string strJSON = "";
                fio.LoadStringW(ref strJSON);

                CurrentCloudElement = NewtonsoftJsonConvert.DeserializeObject<CloudElement>(strJSON);

                ReGenerate();

            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary> 
        /// Tag of the saving entity used to identify the <see cref="DrawObject"/>.
        /// </summary>
        /// <returns></returns>
        public override string SetPageMarkerTag()
        {
            return "ServiceCloudElement {";
        }


        /// <summary>
        /// Page language is compared with the language stored in the route. On a mismatch, the
        /// element with the same id is looked up in the service's list and its route is copied; if
        /// no id matches, the old route stays, and if several match, the last one wins.
        /// </summary>
        public override bool Save(KernFileIO.KernFileIO fio)
        {
            // Re-check the page language as it may have changed
            if (CurrentCloudElement != null && this.WebService.GetPageLanguage() != CurrentCloudElement.route.pageLang)
            {
                foreach (CloudElement cloudElement in this.WebService.GetCloudElementElements())
                {
                    if (cloudElement.id == CurrentCloudElement.id)
                    {
                        CurrentCloudElement.route = cloudElement.route;
                    }
                }
            }


            string strJSON;
            // A null element is written as the JSON literal null, which Load reads back as null.
            strJSON = NewtonsoftJsonConvert.SerializeObject(this.CurrentCloudElement);
            fio.WriteString(strJSON);
            return true;
        }

        /// <summary>
        /// Returns a new copy of the bitmap, split into 20x10 blocks, with each block filled with
        /// its average ARGB colour; the source is only read.
        /// </summary>
        private Bitmap PixelateImage(ref Bitmap originalBitmap)
        {
            Graphics g = null;
            Bitmap pixelated_bmp = new Bitmap(originalBitmap);

            g = Graphics.FromImage(pixelated_bmp);
            for (int x = 0; x <= originalBitmap.Width; x += 20)
            {
                for (int y = 0; y <= originalBitmap.Height; y += 10)
                {
                    int vW = 20;
                    int vH = 10;

                    int x1 = x;
                    int y1 = y;

                    // Avoid boundary conditions
                    if (x1 < 0)
                        x1 = 0;
                    // Blocks are cut short at the right edge and also stop one pixel before it.
                    // With a width of 45, blocks start at 0, 20 and 40, and the last block is
                    // 45-40-1 = 4 wide. With a width of 40, the block at x=20 is 19 wide and the
                    // block at x=40 is skipped.
                    if (x1 + vW >= originalBitmap.Width)
                    {
                        vW = originalBitmap.Width - x1 - 1;
                    }
                    if (vW <= 0)
                        continue;

                    if (y1 < 0)
                        y1 = 0;
                    // The same trimming applies vertically: with a height of 25, the block at y=20
                    // is 25-20-1 = 4 tall.
                    if (y1 + vH >= originalBitmap.Height)
                    {
                        vH = originalBitmap.Height - y1 - 1;
                    }
                    if (vH <= 0)
                        continue;

                    Color color;
                    int a = 0;
                    int r = 0;
                    int gr = 0;
                    int b = 0;
                    try
                    {
                        for (int j = 0; j <= vH - 1; j++)
                        {
                            for (int i = 0; i <= vW - 1; i++)
                            {
                                color = originalBitmap.GetPixel(x1 + i, y1 + j);
                                a += color.A;
                                r += color.R;
                                gr += color.G;
                                b += color.B;
                            }
                        }
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        // pixel is out of range
                    }
                    
                    // Integer average over the block area; vW and vH are both positive here, so
                    // the division is defined. Any sums gathered before an out-of-range read are
                    // still divided by the full area.
                    a /= (vW * vH);
                    r /= (vW * vH);
                    gr /= (vW * vH);
                    b /= (vW * vH);

                    if (a > 255)
                        a = 255;
                    if (r > 255)
                        r = 255;
                    if (gr > 255)
                        gr = 255;
                    if (b > 255)
                        b = 255;

                    SolidBrush pass_color = new SolidBrush(Color.FromArgb(a, r, gr, b));
                    g.FillRectangle(pass_color, x1, y1, vW, vH);
                    pass_color.Dispose();
                }
            }


            return pixelated_bmp;
        }

        /// <summary>
        /// Painting happens under the lock so the worker cannot swap or dispose the snapshot
        /// mid-draw.
        /// </summary>
        public override void Draw(Graphics graf, int xi, int yi, int wi, int hi)
        {
            lock (m_snappyShotLock)
            {
                if (CurrentCloudElement != null && m_snappyShot != null)
                {
                    if (m_snappyShotIsReady)
                    {
                        graf.DrawImage(m_snappyShot, xi, yi, wi, hi);
                    }
                    else
                    {
                        // A new pixelated bitmap is built on every paint while a download runs, so
                        // the old snapshot looks blurred until the new one arrives.
                        graf.DrawImage(this.PixelateImage(ref m_snappyShot), xi, yi, wi, hi);
                    }
                }
                else
                {
                    // Blank gray
                    graf.FillRectangle(new SolidBrush(Color.FromArgb(255, 200, 200, 200)), xi, yi, wi, hi);
                    graf.DrawRectangle(Pens.Black, xi, yi, wi - 1, hi - 1);
                    // Centring uses the object's own w and h, not wi and hi. For example, w=250
                    // and an icon 33 wide give (250-33)/2 + 0.5 = 109.
                    int numW = Convert.ToInt32((m_objectwrp.w - m_bmpDraw.Width) / 2d + 0.5);
                    int numH = Convert.ToInt32((m_objectwrp.h - m_bmpDraw.Height) / 2d + 0.5);
                    graf.DrawImage(m_bmpDraw, xi+numW, yi+numH);
                }
            }
        }

        /// <summary>
        /// Unlike Draw, this uses the snapshot whether or not it is ready and does not check
        /// CurrentCloudElement.
        /// </summary>
        public override void DrawThumbnail(Graphics graf, int wi, int hi)
        {
            lock (m_snappyShotLock)
            {
                if (m_snappyShot != null)
                {
                    int nX = default(int);
                    int nY = default(int);
                    int nW = default(int);
                    int nH = default(int);
                    // Position and size of the snapshot in the thumbnail come back by reference
                    // from GetBestFitRect, given the object size and the thumbnail size.
                    VBHelpers.GetBestFitRect(m_objectwrp.w, m_objectwrp.h, wi, hi,ref nX,ref nY,ref nW,ref nH);
                    graf.DrawImage(m_snappyShot, nX , nY , nW, nH);

                }
                else
                {
                    if (m_bmpThumbnail != null)
                        graf.DrawImage(m_bmpThumbnail, 0, 0, wi, hi);
                }
            }
        }

        /// <summary>
        /// Take a css string and add new styles for it 
        /// </summary>
        public string BuildCSSString(string strCSSObj)
        {
            // Scopes a rule under the object's id so its iframe fills the div with a transparent
            // background.
            strCSSObj += "#" + this.ObjectName + " .webservice-instance-container{height: 100%; width: 100%; background: transparent;}";

            return strCSSObj;
        }

        /// <summary>
        /// Only the object CSS, plus the iframe rule, is written; the frame CSS, position and size
        /// arguments are not used.
        /// </summary>
        public override bool ExportCSSObject(KernFileIO.KernFileIO fio, string strCSSObj, string strCSSFrame, string userid, int zindex, bool visible, int x, int y, int w, int h)
        {
            strCSSObj = BuildCSSString(strCSSObj);
            fio.WriteString(strCSSObj);
            return true;
        }

        /// <summary>
        /// Renders this object through Draw into a PNG in an "images" folder beside the current
        /// HTML page. For page index.html and object obj1, the paths are images/index_obj1.png and
        /// images/index_obj1tmp.png. Returns whatever OptimiseFileCompare returns, or "" if
        /// rendering or comparing throws. Creating the folder is outside the try, so a failure
        /// there propagates.
        /// </summary>
        public string GetBidonImagePathForHTML()
        {
            string currentHtmlPathForHTML = "";
            string strRelativePath = "";
            FileInfo fi = null;
            string strAbsoluteFile = "";
            string filePathTmp = "";


            m_kernel.GetCurrentHTMLName(out currentHtmlPathForHTML);
            fi = new FileInfo(currentHtmlPathForHTML);
            Directory.CreateDirectory(fi.DirectoryName + "/images");
            //just replace the extension to have the name of the image now
            strAbsoluteFile = fi.DirectoryName + "/images/" + fi.Name.Substring(0, fi.Name.Length - fi.Extension.Length) + "_" + m_objectwrp.objectname + ".png";
            filePathTmp = fi.DirectoryName + "/images/" + fi.Name.Substring(0, fi.Name.Length - fi.Extension.Length) + "_" + m_objectwrp.objectname + "tmp.png";
            strRelativePath = m_kernel.FileToRelatifPathWeb(strAbsoluteFile);

            try
            {
                int widthBmp = m_objectwrp.w;
                int heightBmp = m_objectwrp.h;
                LMWebCreatorCommon.Context.Pages.CBmp tmpImg = new LMWebCreatorCommon.Context.Pages.CBmp(widthBmp, heightBmp, PixelFormat.Format32bppArgb);

                Graphics graphics = tmpImg.GetGraphics();
                // BuildHTMLString calls this only when CurrentCloudElement is null, so Draw paints
                // the gray placeholder here.
                Draw(graphics, 0, 0, widthBmp, heightBmp);

                tmpImg.Export(filePathTmp, System.Drawing.Imaging.ImageFormat.Png);
                tmpImg.Clear();

                tmpImg = null;

                currentHtmlPathForHTML = m_vbh.OptimiseFileCompare(m_kernel, strAbsoluteFile, filePathTmp);
            }
            catch (Exception)
            {
                currentHtmlPathForHTML = "";
            }

            return currentHtmlPathForHTML;
        }

        /// <summary>
        /// Wraps the content in a div whose id matches the selector from BuildCSSString. A set
        /// element needs a non-null route, or this throws.
        /// </summary>
        public string BuildHTMLString()
        {
            string strHTMLObj = "<div id='" + ObjectName + "'>";
            if(CurrentCloudElement != null)
            {
                strHTMLObj += "<iframe src='" + CurrentCloudElement.route.preview + "' class='webservice-instance-container' frameborder='0' allowTransparency='true'></iframe>";
            } else
            {
                // on page design we display a placeholder instead
                string strBidonImgForHTML = GetBidonImagePathForHTML();
                strHTMLObj += "<img src='" + strBidonImgForHTML + "'/>";
            }
            strHTMLObj += "</div>";
            return strHTMLObj;
        }

        public override bool ExportHTMLLayoutObjectPre(KernFileIO.KernFileIO fio, string strFrameStart, string strFrameEnd, string alt, string userid, ref int tab)
        {
            // All HTML is written in this pre-layout step; ExportToDHTML adds nothing.
            fio.WriteString(BuildHTMLString());
            return true;
        }

        public override bool ExportToDHTML(KernFileIO.KernFileIO fio, string userid, string strBaseParam)
        {
            return true;
        }

        /// <summary>
        /// Send back a short name of the object to display if the object bar
        /// </summary>
        /// <returns></returns>
        public override string GetPresetName()
        {
            // Short name read from the RES_ABRVNAME resource; SetTabOptions uses the same text.
            return m_ResMan.GetString("RES_ABRVNAME");
        }

        /// <summary>
        /// Property page associated
        /// </summary>
        /// <returns></returns>
        public override object GetPropertyClass()
        {
            return m_netcomclass;
        }

        /// <summary>
        /// One tab control is cached per DLL name in m_tabelems. Later calls reuse it and call
        /// Reset to rebind it to this object and wrapper before adding it to the tab.
        /// </summary>
        public override void ShowTabElement(TabPage tab)
        {
            // Try to found the instance of our editing tab on this DLL
            // to prevent creating another one

            TabServiceCloudElement userControl;

            if (m_tabelems.ContainsKey(m_objectwrp.dllname) == false)
            {
                userControl = new TabServiceCloudElement(this, m_objectwrp);
                userControl.BackColor = Color.FromKnownColor(KnownColor.Control);
                userControl.ForeColor = Color.FromKnownColor(KnownColor.WindowText);
                userControl.Dock = DockStyle.Fill;
                userControl.Init();

                m_tabelems.Add(m_objectwrp.dllname, userControl);
            }
            else
            {
                userControl = (TabServiceCloudElement)m_tabelems[m_objectwrp.dllname];
                userControl.Reset(this, m_objectwrp);
            }

            tab.Controls.Add(userControl);

        }

        /// <summary>
        /// The tab is reached late-bound, so a tab without Init(object, string) or Visible fails
        /// only at run time.
        /// </summary>
        public override void SetTabOptions(object tab)
        {
            ((dynamic)tab).Init(this.m_objectwrp, m_ResMan.GetString("RES_ABRVNAME"));
            ((dynamic)tab).Visible = true;
        }

        /// <summary>
        /// On object copy, duplicate the cloud element
        /// </summary>
        public override void CopyFrom(CLMManageObject obj)
        {
            // obj must be an OBJServiceCloudElement, or the next line throws. The JSON round trip
            // gives the copy its own CloudElement instead of a shared one; a null source element
            // stays null.
            OBJServiceCloudElement objServiceCloudElement = obj as OBJServiceCloudElement;
            var cloudElementJson = NewtonsoftJsonConvert.SerializeObject(objServiceCloudElement.CurrentCloudElement);
            this.CurrentCloudElement = NewtonsoftJsonConvert.DeserializeObject<CloudElement>(cloudElementJson);

        }

        /// <summary>
        /// Give default width and height for the object on its create.
        /// Permit also to center it if not placed by mouse event.
        /// </summary>
        public override void GetDefaultWH(ref int w, ref int h)
        {

            // Both branches currently give 250x200.
            if (LMWebCreatorCommon.Context.CoreCtx.IsMobile == false )
            {
                w = 250;
                h = 200;
            }
            else
            {
                w = 250;
                h = 200;
            }
        }

        /// <summary>
        /// The object had hyperlinked links put on it.
        /// </summary>
        /// <returns>2 if message are sent on double click
        /// 1 if message are sent on simple or double click
        /// else 0 for no.</returns>
        public override int WantLink()
        {
            // 0 means the object takes no hyperlinks.
            return 0;
        }

        public override bool WantDefaultMouseEvents()
        {
            return false;
        }

        /// <summary>
        /// Define if the object do not want default visual actions.
        /// Fore example, Line: yes; Image: no.
        /// </summary>
        /// <returns>true if is the default control of movement, resizing; false if not.</returns>
        public override bool WantDefaultVisualActions()
        {
            return true;
        }

        /// <summary>
        /// Define if the object do not want default controlbar actions.
        /// </summary>
        /// <returns>true if have standard action in the controlbar, false if not</returns>
        public override bool WantDefaultControlBarActions()
        {
            return false;
        }

        /// <summary>
        /// Choice what to show from editing tabs : 
        /// Text: Text Tab
        /// Color: Color Tab
        /// Visual: Visual Tab
        /// SVG : SVG Tab
        /// If nothing chosen : option page
        /// </summary>
        public override void SetTabActions(object tab)
        {
            ((dynamic)tab).Visible = false;
        }

        /// <summary>
        /// Define what to show on the right control-bar when an object from this DLL is selected
        /// </summary>
        public override void SetTabPosition(object tab)
        {
            ((dynamic)tab).InitTP(this.m_objectwrp, true, true, true, false, false, true, true, true, true);
            ((dynamic)tab).Visible = true;
        }

        /// <summary>
        /// Update our current image
        /// </summary>
        public override void ReGenerate()
        {
            // Returns early before Init and after Destroy. If a download is already running, the
            // request is dropped rather than queued, so a resize during a download does not fetch
            // a new image.
            if (m_kernel == null || m_objectwrp == null)
                return;

            if (bgWorkerGetSnappyShot.IsBusy != true)
            {
                bgWorkerGetSnappyShot.RunWorkerAsync();
            }
        }

        /// <summary>
        /// The object can always be moved, but its resize anchors are off while a snapshot download
        /// runs.
        /// </summary>
        public override void GetAnchorFlags(ref bool bMove, ref bool bForceProportional, ref bool bLeft, ref bool bTop, ref bool bRight, ref bool bBottom)
        {
            bMove = true;
            bForceProportional = false;
            bLeft = !m_isLoadingSnappyShot;
            bTop = !m_isLoadingSnappyShot;
            bRight = !m_isLoadingSnappyShot;
            bBottom = !m_isLoadingSnappyShot;
        }

        // When SnappyShot is being called async
        void bgWorkerGetSnappyShot_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // These are set before the download so Draw pixelates the previous snapshot and
                // resizing is locked meanwhile.
                m_isLoadingSnappyShot = true;
                m_snappyShotIsReady = false;
                //Get the URL 
                string requestSnappyShotUrl = getInstanceSnappyShotUrl();

                WebClient wc = new WebClient();
                // The whole response is read into memory and decoded; the cast requires a raster
                // image that decodes to a Bitmap.
                Bitmap snappyShot = (Bitmap)Image.FromStream(new MemoryStream(wc.DownloadData(requestSnappyShotUrl)));

                // Draw paints the snapshot on the UI thread: swap it only between two paintings
                lock (m_snappyShotLock)
                {
                    // The new image replaces the reference inside the lock, so a paint already in
                    // progress finishes with the old one.
                    m_snappyShot = snappyShot;
                    m_snappyShotIsReady = true;
                }
            }
            catch
            {
                // Any failure, whether no element, a network error or undecodable data, clears the
                // loading flag and disposes and clears the snapshot, so Draw falls back to the
                // gray placeholder.
                m_isLoadingSnappyShot = false;
                lock (m_snappyShotLock)
                {
                    if (m_snappyShot != null)
                    {
                        m_snappyShot.Dispose();
                    }
                    m_snappyShot = null;
                    m_snappyShotIsReady = false;
                }
            }

            // reflect for the new size
            try
            {
                // Runs after both success and failure so the kernel picks up the change; errors
                // here are swallowed.
                if (m_kernel != null)
                {
                    m_kernel.ReflectPropertyChange(m_objectwrp.objectname);
                }
            }
            catch
            {
            }

        }

        //  After the SnappyShot has been retrieved async 
        void bgWorkerGetSnappyShot_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs after DoWork; it exits if Destroy ran in between.
            if (m_objectwrp == null)
                return;

            try
            {
                // Resize anchors come back on, and the kernel is told the size may have changed;
                // errors are ignored.
                m_isLoadingSnappyShot = false;
                m_kernel.ReflectSizeChange(m_objectwrp.objectname);
            }
            catch
            {
            }

        }

        /// <summary>
        /// Generate the url of the backoffice edition
        /// </summary>
        /// <returns>URL</returns>
        public string getInstancesEditURL()
        {
            // With a non-blank edit route, the URL gets the access token and then the locale, plus
            // "#" and the element id, such as "…#42". Otherwise the service's default edit route
            // is used. A set element needs a non-null route.
            return this.CurrentCloudElement != null && !string.IsNullOrWhiteSpace(this.CurrentCloudElement.route.edit) ? this.WebService.InjectLocale(this.WebService.InjectAccessToken(this.CurrentCloudElement.route.edit)) + "#" + this.CurrentCloudElement.id.ToString() : WebService.GetDefaultEditRoute();
        }

        /// <summary>
        /// Generate the url of our current instance snappyshot
        /// </summary>
        /// <returns>URL</returns>
        private string getInstanceSnappyShotUrl()
        {
            // This exception is caught by DoWork, which then clears the snapshot.
            if (this.CurrentCloudElement is null) throw new System.Exception("CurrentCloudElement is null");

            // The image route gets the object's size and quality 0; for w=250 and h=200, the query
            // is ?width=250px&height=200px&quality=0.
            return string.Format("{0}?width={1}px&height={2}px&quality=0", this.CurrentCloudElement.route.image, m_objectwrp.w.ToString(), m_objectwrp.h.ToString());
        }



        /// <summary>
        /// Called when the script has changed a property of this object
        /// </summary>
        protected override void ApplyPropertyBagToObject(ref JsonData jsonDataContent)
        {
            // The base class applies the common properties first.
            base.ApplyPropertyBagToObject(ref jsonDataContent);

            // Set cloud element id
            try
            {
                // Only CloudElementId is handled here. A value that cannot be converted, or a null
                // CurrentCloudElement, is silently ignored.
                if ((jsonDataContent.Contains("CloudElementId")) && (jsonDataContent["CloudElementId"] != null))
                {
                    this.CurrentCloudElement.id = Convert.ToInt32(jsonDataContent["CloudElementId"]);
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }

    /// <summary>
    /// Property-page object for the element. It shadows four inherited properties with read-only,
    /// non-browsable versions so the property grid hides them.
    /// </summary>
    public class ServiceCloudElementPropertyClass : LMWebCreatorKernelRes11.ClassBasePropertiesObject
    {
        #region ctor
        public ServiceCloudElementPropertyClass(CLMObject objet, CLMManageObject manobjet)
        {
            m_obj = null;
            // SetObjectBase takes an object by reference, so the wrapper is passed through a local
            // of type object and cast back.
            object tmp = objet;
            this.SetObjectBase(ref tmp);
            objet = (CLMObject)tmp;
            // The manager must be an OBJServiceCloudElement, or this explicit cast throws.
            this.m_obj = (OBJServiceCloudElement)manobjet;
        }

        #endregion
        #region Attribut
        private OBJServiceCloudElement m_obj;

        #endregion

        [Browsable(false)]
        public new CLink Link
        {
            get
            {
                return base.Link;
            }
        }

        [Browsable(false)]
        public new string ToolTip
        {
            get
            {
                return base.ToolTip;
            }
        }

        [Browsable(false)]
        public new string RollOver
        {
            get
            {
                return base.RollOver;
            }
        }

        [Browsable(false)]
        public new string Event_Action
        {
            get
            {
                return base.Event_Action;
            }
        }

 
    }

}

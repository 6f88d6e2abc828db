namespace ImgWindow.Properties {
    /// <summary>
    ///   The image window's menu images, from Resources.resx.
    /// </summary>
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ImgWindow.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        private static System.Drawing.Bitmap Get(string name) {
            return (System.Drawing.Bitmap)ResourceManager.GetObject(name);
        }

        internal static System.Drawing.Bitmap action_paste { get { return Get("action_paste"); } }
        internal static System.Drawing.Bitmap copy { get { return Get("copy"); } }
        internal static System.Drawing.Bitmap cursor { get { return Get("cursor"); } }
        internal static System.Drawing.Bitmap layout { get { return Get("layout"); } }
        internal static System.Drawing.Bitmap openFile2 { get { return Get("openFile2"); } }
        internal static System.Drawing.Bitmap pencil_add { get { return Get("pencil_add"); } }
        internal static System.Drawing.Bitmap pencil_delete { get { return Get("pencil_delete"); } }
        internal static System.Drawing.Bitmap photos { get { return Get("photos"); } }
        internal static System.Drawing.Bitmap shape_group { get { return Get("shape_group"); } }
        internal static System.Drawing.Bitmap shape_handles { get { return Get("shape_handles"); } }
        internal static System.Drawing.Bitmap shape_move_back { get { return Get("shape_move_back"); } }
        internal static System.Drawing.Bitmap shape_square { get { return Get("shape_square"); } }
        internal static System.Drawing.Bitmap zoomMinus { get { return Get("zoomMinus"); } }
        internal static System.Drawing.Bitmap zoomPlus { get { return Get("zoomPlus"); } }
    }
}

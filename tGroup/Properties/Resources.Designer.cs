namespace tGroup.Properties {
    /// <summary>
    ///   The thumbnail grid's menu images, from Resources.resx.
    /// </summary>
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("tGroup.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        private static System.Drawing.Bitmap Get(string name) {
            return (System.Drawing.Bitmap)ResourceManager.GetObject(name);
        }

        internal static System.Drawing.Bitmap accept { get { return Get("accept"); } }
        internal static System.Drawing.Bitmap arrow_rotate_clockwise { get { return Get("arrow_rotate_clockwise"); } }
        internal static System.Drawing.Bitmap award_star_gold_2 { get { return Get("award_star_gold_2"); } }
        internal static System.Drawing.Bitmap copy { get { return Get("copy"); } }
        internal static System.Drawing.Bitmap cross { get { return Get("cross"); } }
        internal static System.Drawing.Bitmap cut { get { return Get("cut"); } }
        internal static System.Drawing.Bitmap folder_delete { get { return Get("folder_delete"); } }
        internal static System.Drawing.Bitmap folder_image { get { return Get("folder_image"); } }
        internal static System.Drawing.Bitmap NewFolder1 { get { return Get("NewFolder1"); } }
        internal static System.Drawing.Bitmap page_paste { get { return Get("page_paste"); } }
        internal static System.Drawing.Bitmap shape_square_add { get { return Get("shape_square_add"); } }
        internal static System.Drawing.Bitmap shape_square_delete1 { get { return Get("shape_square_delete1"); } }
    }
}

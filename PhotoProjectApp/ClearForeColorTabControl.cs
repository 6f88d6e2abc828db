namespace PhotoProjectApp
{
	using System.Windows.Forms;
	using System.Drawing;
	
	
	/// <summary>
	/// A clear-able tab page, which suppresses the default paint
	/// handler for a TabPage.  Just call bPaintingOff = true
	/// to suppress the default paint handler.
	/// </summary>
	public class ClearTabPage : TabPage{
		/// <summary>
		/// When true, the page skips its normal painting so whatever is behind it shows through.
		/// </summary>
		public bool bPaintingOff;
		
		public ClearTabPage(){
			this.Margin = new Padding(2);
			this.Padding = new Padding(2);
		}
		
		public void InvalidateEx(){
      		if (this.Parent == null){
      			return;
      		}
      		// Invalidates the parent over this page's area, with children, so the parent's picture
      		// under the page is redrawn too.
      		Rectangle myRec = new Rectangle(this.Location, this.Size);
      		this.Parent.Invalidate(myRec, true);
      	}
		
		//-------------------------
		//-------------------------
		//------------------------
		
		protected override void OnPaint(PaintEventArgs e){
			// Background painting is separate from OnPaint, so suppressing this leaves
			// OnPaintBackground untouched.
			if (!(bPaintingOff)){
				base.OnPaint(e);
			}
		}
	}//end class
	
	
	/// <summary>
	/// This is a custom clear-able tab control object, which operates just
	/// like the clear-able picture boxes.  By setting bPaintingOff = true,
	/// the default paint handler for the tab control is suppressed.
	/// </summary>
	public class ClearTabControl : TabControl{
		public bool bPaintingOff;
		
		public ClearTabControl(){
		}
		
		 public void InvalidateEx(){
      		if (this.Parent == null){
      			return;
      		}
      		// Repaints the parent's region beneath the control, not only the control itself.
      		Rectangle myRec = new Rectangle(this.Location, this.Size);
      		this.Parent.Invalidate(myRec, true);
      	}
	
	     /// <summary>
	     /// With painting off, the tabs' own drawing is skipped; the rest of the control paints as
	     /// usual.
	     /// </summary>
	     protected override void OnPaint(PaintEventArgs e){
			if (!(bPaintingOff)){
				base.OnPaint(e);
			}
		}
	}//end class
}//end namespace

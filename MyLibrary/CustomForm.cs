namespace MyLibrary
{
	using System.Windows.Forms;
	
	
	/// <summary>
	/// This just inherits from Form, and its primary
	/// purpose is to suppress it's background paint, which would cause
	/// issues with painting the main image window in the custom photo
	/// projector app.  If you want to suppress painting the background
	/// of the form, just set AutoPaintBackground = false;
	/// </summary>
	public class CustomForm : Form{
		
		/// <summary>
		/// Defaults to true, so the form behaves like a normal Form until the setter turns it off.
		/// </summary>
		private bool bPaintBackGround = true;
		
		public CustomForm()  {

		}
		
		/// <summary>
		/// This just overrides the base method.  If the paint method is
		/// suppressed, the base OnPaintBackground method never gets called.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pevent){
			// Skipping the background fill stops the form from erasing over the image window
			// before it paints, which would show as flicker.
			if (bPaintBackGround){
				base.OnPaintBackground(pevent);
			}//if
		}//OnPaintBackground
		
		/// <summary>
		/// Write-only; the current state cannot be read back.
		/// </summary>
		public bool AutoPaintBackground{
			set {
				bPaintBackGround = value;
			}
		}
		
	}// end class
}//end namespace

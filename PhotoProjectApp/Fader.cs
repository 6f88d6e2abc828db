using System;
using System.Threading;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ImgWindow;
using System.Windows.Forms.VisualStyles;

namespace PhotoProjectApp
{
	public class Fader
	{
		private const double TIMER_RESOLUTION = 20.0;	// 20 milliseconds per Tick() event of the fading
		// timer
		
		private System.Windows.Forms.Timer gWinFormsFadeTimer;
		
		private System.Windows.Forms.Form gFadingForm;
		private FadeDirection gFadeDirection;
		private FadeData gFadeData;
		private bool   allFadingFinished;
		
		internal struct FadeData {
		internal FadeStyle fadeStyle;
		internal double    inFadeAmtEaTick;
		internal double    outFadeAmtEaTick;
		internal double    fadeOutLimit;
		internal double    fadeInLimit;
		}
		
		internal enum FadeDirection { fadingIn, fadingOut }
		
		public event NotifyFadeOutFinishedDGate FadeOutCompleteEvent;
		public event NotifyFadeInFinishedDGate FadeInCompleteEvent;		
		
		// fade out/in
		
		public Fader(Form formToFade, FadeStyle fadeStyle, int msecsIn,  int msecsOut, double fadeInLimit, double fadeOutLimit, bool Async) 
		{
			this.gFadingForm = formToFade;
			this.gFadeData.fadeStyle = fadeStyle;
			this.gFadeData.fadeOutLimit = fadeOutLimit;
			this.gFadeData.fadeInLimit = fadeInLimit;
			int nTicksIn, nTicksOut;
			// Durations become tick counts at 20 ms each, e.g. 500 ms in gives 25 ticks; a
			// duration under 20 ms gives 0 ticks and a divide by zero in the step size.
			nTicksIn = (int) (msecsIn/TIMER_RESOLUTION);
			nTicksOut = (int) (msecsOut/TIMER_RESOLUTION);
			// calc fade increment amts: assumes timer starts with this.Opacity == 1.0
			// and goes to this.Opacity == fadeOutLimit
			gFadeData.inFadeAmtEaTick = fadeInLimit/nTicksIn;
			// Fade out runs from full opacity down to the limit, e.g. limit 0.2 over 25 ticks
			// lowers opacity 0.032 per tick.
			gFadeData.outFadeAmtEaTick = (1.0 - fadeOutLimit)/nTicksOut;
			
			// Styles that begin with a fade out start fading out; all others start fading in
			if( fadeStyle == FadeStyle.FadeOutAndIn || fadeStyle == FadeStyle.FadeOutOnly)
			gFadeDirection = FadeDirection.fadingOut;
			else
			gFadeDirection = FadeDirection.fadingIn;
			
			
			// We're using a Timer here so the UI is not blocked with a while() loop doing the fading..
			this.gWinFormsFadeTimer = new System.Windows.Forms.Timer();
			
			this.gWinFormsFadeTimer.Interval = (int) TIMER_RESOLUTION; //Timing of fading
			this.gWinFormsFadeTimer.Tick += new EventHandler(this.FadeTimer_Tick);
			
			// allows the user to access the function without using delegates if desired
			if( !Async ) {
			// Synchronous mode hooks its own completion handlers so the wait loop below knows when
			// the last phase has ended.
			this.FadeOutCompleteEvent += new NotifyFadeOutFinishedDGate(this.FadeOutFinished);
			this.FadeInCompleteEvent += new NotifyFadeInFinishedDGate (this.FadeInFinished);
			}
			
			this.gWinFormsFadeTimer.Start();	// start our fader
			if( !Async ) {
				// Pumps messages so the timer keeps ticking on the UI thread while the constructor
				// blocks the caller until fading ends.
				while( this.allFadingFinished != true ) {	// block caller in here till done
				Application.DoEvents();                 //  while fading.
				}
			}
		}
		private void FadeOutFinished() {
		// Only the style's final phase sets the finished flag; FadeOutAndIn ends on a fade in and
		// FadeInAndOut ends on a fade out.
		if (gFadeData.fadeStyle == FadeStyle.FadeOutOnly || gFadeData.fadeStyle == FadeStyle.FadeInAndOut) {
			allFadingFinished = true;
		}
		return;
		}
		private void FadeInFinished() {
		if (gFadeData.fadeStyle == FadeStyle.FadeInOnly || gFadeData.fadeStyle == FadeStyle.FadeOutAndIn) {
			allFadingFinished = true;
		}
		return;
		}
		
		public void FadeTimer_Tick(Object sender, EventArgs e) {    // fade timer asynchronous
		if( this.gFadeDirection == FadeDirection.fadingOut) {
			// Snapping to the limit absorbs floating-point drift so the form rests exactly at the
			// target opacity.
			if (this.gFadingForm.Opacity <= gFadeData.fadeOutLimit) {
			this.gFadingForm.Opacity = gFadeData.fadeOutLimit;	// can't be sure of the exact value because
			// of computation inaccuracies, so set it explicitly here
			// to exactly our zero value.
			// Fading complete:  notify slideshow, so it can show next image fading in
			if (gFadeData.fadeStyle == FadeStyle.FadeOutAndIn) {
				// The direction changes before the event is raised, so a listener that swaps the
				// image sees the fade in already set.
				this.gFadeDirection = FadeDirection.fadingIn;
						if( FadeOutCompleteEvent != null) {
							this.FadeOutCompleteEvent();
						}
			}
			else
			{
						if( FadeOutCompleteEvent != null) {
							this.FadeOutCompleteEvent();
						}
						this.gWinFormsFadeTimer.Stop();
						return;
			}
			}
			else this.gFadingForm.Opacity -= gFadeData.outFadeAmtEaTick;
		}
		// Fade in now.
		else if( this.gFadeDirection == FadeDirection.fadingIn) {
			// Tests the next step ahead of time so opacity never goes past the fade-in limit.
			if (this.gFadingForm.Opacity + gFadeData.inFadeAmtEaTick >= gFadeData.fadeInLimit) {
			this.gFadingForm.Opacity = gFadeData.fadeInLimit;	// same logic as above
			if( gFadeData.fadeStyle == FadeStyle.FadeInAndOut) {
				// Fading in complete:  notify listeners, then fade back out
						if( FadeInCompleteEvent != null) {
							this.FadeInCompleteEvent();
						}
				this.gFadeDirection = FadeDirection.fadingOut;
			}
			else
			{
						// The timer stops before listeners run, so a handler that starts a new
						// fade gets no stray tick from this one.
						this.gWinFormsFadeTimer.Stop();
						if( FadeInCompleteEvent != null) {
							this.FadeInCompleteEvent();
						}
						return;
			}
			
			}
			else this.gFadingForm.Opacity += gFadeData.inFadeAmtEaTick;
		}//if (this.Opacity->FADEIN)
		
		}
		
	}
}

/*
 * Lays out scroll bars for an item shown in a container with margins. From the container size, the
 * item size and a viewport location, it decides whether a horizontal bar and a vertical bar appear
 * and why, then sizes the viewport and sets each visible bar's range and value. Callers set
 * ContainerSize, ItemSize and ViewPortLocation, call Compute, then read the results through the
 * getters. Compute runs three private steps that share their results through fields. The show
 * flags and ShowReason values from the first step decide which bar thicknesses the second step
 * subtracts and which range formula the third step uses.
 */
using System;
using System.Drawing;

namespace ImgWindow
{
    /// <summary>
    /// Decides which scroll bars a container needs for an item and a viewport location, then the
    /// viewport size and the scroll ranges and values.
    /// </summary>
    public class ScrollbarComputer
    {

        // Properties
        public Size ContainerSize { set { container = value; bContainerSizeSet = true; } }
        /// <summary>
        /// An empty size makes Compute throw; setting a non-empty size afterwards does not clear
        /// that state.
        /// </summary>
        public Size ItemSize
        {
            // Only an empty size changes bNoItem, and only to true, so once an empty item is set
            // the flag stays set for the life of the object.
            set
            {
                itemSize = value;
                if (value.IsEmpty)
                {
                    bNoItem = true;
                }
            }
        }
        
        public bool PosBad { get { return bPosBad; } }

        /// <summary>
        /// The location is checked against the item's edges. A negative X or Y means the viewport
        /// starts before the item's left or top edge. A positive X or Y, plus the container size,
        /// can run past the item's right or bottom edge.
        /// </summary>
        public Point ViewPortLocation
        {
            set
            {
                bPortLocationSet = true;
                vpLocation = value;
            }
            get { return vpLocation; }
        }

        public Size ViewPortSize
        {
            get { return vpSize; }
        }

        /// <summary>
        /// X holds the lowest scroll value and Y the highest; VScrollRange uses the same layout.
        /// </summary>
        public Point HScrollRange
        {
            get { return hRange; }
        }

        public Point VScrollRange
        {
            get { return vRange; }
        }

        public int hValue
        {
            get { return hVal; }
        }

        public int vValue
        {
            get { return vVal; }
        }

        public bool vShows
        {
            get { return bVShows; }
        }

        public bool hShows { get { return bHShows; } }


        // Methods
        public ScrollbarComputer(int sbThickness, int[] margins)
        {
            // The array is kept by reference, not copied. Entries 0 and 2 are taken from the width
            // and entries 1 and 3 from the height, so it needs at least four elements.
            this.sbThickness = sbThickness;
            this.margins = margins;
            vpSize = new Size(0, 0);
            hRange = new Point(0, 0);
            vRange = new Point(0, 0);
            hVal = 0;
            vVal = 0;
            bPosBad = false;
            vpLocation = new Point(0, 0);
            bVShows = bHShows = false;
            bPortLocationSet = false;
            bContainerSizeSet = false;
            bNoItem = false;
            itemSize = new Size(0, 0);
            // ComputeScrollVals only sets a range and value for a bar that shows, so a hidden bar
            // keeps whatever range and value the constructor or an earlier Compute left.
            vShowsReason = hShowsReason = ShowReason.NonYetFound;
        }

        /// <summary>
        /// Container size and viewport location must be set first, and the item must be non-empty,
        /// otherwise ArgumentNullException is thrown; the three steps must run in this order
        /// because each uses the previous one's results.
        /// </summary>
        public void Compute()
        {
            // The setter flags are never cleared, so after the first successful setup later calls
            // only need to change the values they want.
            if (bContainerSizeSet == false || bPortLocationSet == false)
            {
                throw (new ArgumentNullException());
            }
            if (bNoItem == true)
            {
                throw (new ArgumentNullException());
            }
            ComputeWhichScrollsShow();
            ComputePortSize();
            ComputeScrollVals();
            return;
        }
        
        /// <summary>
        /// Both show flags are cleared at the start, and afterwards each is only ever set to true
        /// by this method, except in the case where both are cleared.
        /// </summary>
        private void ComputeWhichScrollsShow()
        {
            // Resetting here makes each Compute independent of the flags and reasons left by the
            // previous call.
            bHShows = bVShows = false;
            hShowsReason = vShowsReason = ShowReason.NonYetFound;
            int margWidth, margHeight;
            // For example a 500 wide container with margins 10 and 10 leaves 480 for the item.
            margWidth = container.Width - (margins[0] + margins[2]);
            // Entries 1 and 3 of margins are taken from the height, as entries 0 and 2 are from
            // the width.
            margHeight = container.Height - (margins[1] + margins[3]);

            int diffWidth, diffHeight;
            // A negative difference means the item is larger than the space inside the margins;
            // zero or more is room to spare.
            diffWidth = margWidth - itemSize.Width;
            diffHeight = margHeight - itemSize.Height;

            // simple general cases
            //    Show Small
            if (diffHeight < 0 && diffWidth < 0)
            {
                // When the item is larger in both directions, both bars show with reason Small,
                // whatever the location.
                bHShows = true; hShowsReason = ShowReason.Small;
                bVShows = true; vShowsReason = ShowReason.Small;
                return;
            }
            //    Excurting Left Up
            if (vpLocation.X < 0 && vpLocation.Y < 0)
            {
                // A location before both the left and the top edge needs both bars.
                bHShows = bVShows = true;
                hShowsReason = ShowReason.ExcurtingLeft;
                vShowsReason = ShowReason.ExcurtingUp;
                return;
            }

            //    Show if excurting
            int excursionWidth, excursionWidth2, excursionHeight, excursionHeight2;
            excursionWidth = excursionWidth2 = excursionHeight = excursionHeight2 = 0;
            int diffWidth2 = 0;
            // diffWidth2 and diffHeight2 are the spare room clamped at zero, so they only ever
            // shrink an excursion.
            if (diffWidth > 0)
            {
                diffWidth2 = diffWidth;
            }
            int diffHeight2 = 0;
            if (diffHeight > 0)
            {
                diffHeight2 = diffHeight;
            }
            // Excursions Right; Excursions Left
            if (vpLocation.X > 0)
            {
                // For example a container 500 wide, an item 600 wide and X 150 give 150 + 500 -
                // 600 = 50 past the right edge, with nothing subtracted because the item does not
                // fit.
                excursionWidth = vpLocation.X + container.Width - itemSize.Width;
                // Extra container width beyond the item does not count as going past the right
                // edge.
                excursionWidth -= diffWidth2;
                if (excursionWidth < 0)
                {
                    excursionWidth = 0;
                }
            }
            if (vpLocation.X < 0)
            {
                // Since X is either positive or negative, at most one of excursionWidth and
                // excursionWidth2 is nonzero, and the same holds for the heights.
                excursionWidth2 = -vpLocation.X;
            }
            // Excursions Down; Excursions Up
            if (vpLocation.Y > 0)
            {
                excursionHeight = vpLocation.Y + container.Height - itemSize.Height;
                excursionHeight -= diffHeight2;
                if (excursionHeight < 0)
                {
                    excursionHeight = 0;
                }
            }
            if (vpLocation.Y < 0)
            {
                excursionHeight2 = -vpLocation.Y;
            }
            // The right or bottom excursion is checked first, but only one of each pair can be
            // set, so the reason always matches the side actually crossed.
            if ((excursionWidth > 0 || excursionWidth2 > 0) && (excursionHeight > 0 || excursionHeight2 > 0))
            {  // both ways excurting
                bHShows = bVShows = true;
                if (excursionWidth > 0)
                {
                    hShowsReason = ShowReason.ExcurtingRight;
                }
                else
                {
                    hShowsReason = ShowReason.ExcurtingLeft;
                }
                if (excursionHeight > 0)
                {
                    vShowsReason = ShowReason.ExcurtingDown;
                }
                else
                {
                    vShowsReason = ShowReason.ExcurtingUp;
                }
                return;
            }
            // Another Simple case
            if (diffHeight >= 0 && diffWidth >= 0 && excursionWidth == 0 && excursionWidth2 == 0 && excursionHeight == 0 && excursionHeight2 == 0)
            {
                bHShows = bVShows = false;
                return;
            }
            //  Non-simple possibilities
            if (diffWidth < 0)
            { // image is bigger than container in Width and fits in Height
                // Reaching this branch means the height fits, because the case where both
                // dimensions are too large has already returned.
                bHShows = true;
                hShowsReason = ShowReason.Small;
                if (excursionHeight > 0 || excursionHeight2 > 0)
                {
                    vShowsReason = ShowReason.ExcurtingUp;
                    if (excursionHeight > 0)
                    {
                        vShowsReason = ShowReason.ExcurtingDown;
                    }
                    bVShows = true;
                    return;
                }
                else
                {
                    // A horizontal bar takes sbThickness of height, so an item fitting by less
                    // than that tips over and needs a vertical bar too.
                    if (diffHeight < sbThickness)
                    {
                        vShowsReason = ShowReason.TippedOver;
                        bVShows = true;
                        return;
                    }
                }
            }
            // This branch is also reached when the width branch above falls through, which only
            // happens when the height fits with at least sbThickness to spare.
            if (diffHeight < 0)
            { // image is bigger than container in Height and fits in Width
                vShowsReason = ShowReason.Small;
                bVShows = true;
                if (excursionWidth > 0 || excursionWidth2 > 0)
                {
                    hShowsReason = ShowReason.ExcurtingRight;
                    if (excursionWidth2 > 0)
                    {
                        hShowsReason = ShowReason.ExcurtingLeft;
                    }
                    bHShows = true;
                    return;
                }
                else
                {
                    // Mirrors the tip-over rule above: the vertical bar's thickness comes out of
                    // the width.
                    if (diffWidth < sbThickness)
                    {
                        bHShows = true;
                        hShowsReason = ShowReason.TippedOver;
                        return;
                    }
                }
            }
            // If an earlier branch set the horizontal bar with reason Small and fell through, an
            // excursion here replaces that reason with ExcurtingLeft or ExcurtingRight.
            if (excursionWidth > 0 || excursionWidth2 > 0)
            {
                bHShows = true;
                hShowsReason = ShowReason.ExcurtingLeft;
                if (excursionWidth > 0) { hShowsReason = ShowReason.ExcurtingRight; }
                if (diffHeight < 0)
                {
                    vShowsReason = ShowReason.Small;
                    bVShows = true;
                    return;
                }
                else
                {
                    // The horizontal bar just shown takes sbThickness of height, which can force a
                    // vertical bar even without a vertical excursion.
                    if (diffHeight < sbThickness)
                    {
                        vShowsReason = ShowReason.TippedOver;
                        bVShows = true;
                        return;
                    }
                }
            }

            // A vertical reason of Small set above can likewise be overwritten here by ExcurtingUp
            // or ExcurtingDown.
            if (excursionHeight > 0 || excursionHeight2 > 0)
            {
                vShowsReason = ShowReason.ExcurtingUp;
                if (excursionHeight > 0) { vShowsReason = ShowReason.ExcurtingDown; }
                bVShows = true;
                if (diffWidth < 0)
                {
                    hShowsReason = ShowReason.Small;
                    bHShows = true;
                    return;
                }
                else
                {
                    if (diffWidth < sbThickness)
                    {
                        hShowsReason = ShowReason.TippedOver;
                        bHShows = true;
                        return;
                    }
                }
            }
            // Falling through leaves only the flags set by branches that did not return, or none
            // at all.
            return;
        }
    
        /// <summary>
        /// Each visible scroll bar takes its thickness from the other dimension of the viewport.
        /// </summary>
        private void ComputePortSize()
        {
            // For example a 500 by 400 container with all margins 10, bar thickness 16 and only
            // the vertical bar showing gives a viewport of 464 by 380.
            int margWidth, margHeight;
            margWidth = container.Width - (margins[0] + margins[2]);
            if (vShows)
            {
                margWidth = margWidth - this.sbThickness;
            }
            margHeight = container.Height - (margins[1] + margins[3]);
            if (hShows)
            {
                margHeight = margHeight - this.sbThickness;
            }
            vpSize = new Size(margWidth, margHeight);
        }
        
        private void ComputeScrollVals()
        {
            int diffWidth, diffHeight;
            // The "2" variables hold spare viewport room and are only used for ExcurtingRight and
            // ExcurtingDown.
            int diffWidth2 = 0;
            int diffHeight2 = 0;
            if (hShows)
            {
                if (hShowsReason == ShowReason.Small || hShowsReason == ShowReason.TippedOver)
                {
                    diffWidth = itemSize.Width - vpSize.Width;
                    // The range starts at the location when it is negative so the current value
                    // stays inside it; the end is widened the same way below.
                    hRange = new Point(Math.Min(vpLocation.X, 0), diffWidth);
                    // For example an item 600 wide and a viewport 464 wide give a range of 0 to
                    // 136; a location of 150 then widens the end to 150.
                    hVal = vpLocation.X;
                    if (hVal > hRange.Y)
                    {
                        hRange = new Point(hRange.X, hVal);
                    }
                }
                else
                {
                    if (hShowsReason == ShowReason.ExcurtingLeft)
                    {
                        // The range end is clamped at zero from below, so an item narrower than
                        // the viewport gives a range from the negative location to 0, with the
                        // value at the start.
                        diffWidth = vpSize.Width - itemSize.Width;
                        if (diffWidth > 0)
                        {
                            diffWidth = 0;
                        }
                        hRange = new Point(vpLocation.X, -diffWidth);
                        hVal = vpLocation.X;
                    }
                    else
                    {
                        if (hShowsReason == ShowReason.ExcurtingRight)
                        {
                            diffWidth = vpSize.Width - itemSize.Width;
                            if (diffWidth > 0)
                            {
                                diffWidth2 = diffWidth;
                                diffWidth = 0;
                            }
                            // For example location 30, viewport 400 and item 380 give loc 50, then
                            // 30 after subtracting the 20 extra width, and the bar is put at the
                            // range's end.
                            int loc =
                                vpLocation.X + vpSize.Width - itemSize.Width;
                            loc = loc - diffWidth2;
                            // When the item is wider than the viewport, loc - diffWidth reduces to
                            // vpLocation.X. For example X 150, viewport 464 and item 600 give loc
                            // 14, diffWidth -136 and an end of 150.
                            hRange = new Point(0, loc - diffWidth);
                            hVal = hRange.Y;
                        }
                    }
                }
            }
            if (vShows)
            {
                // The vertical bar follows the same rules as the horizontal one, using Y and the
                // heights in place of X and the widths.
                if (vShowsReason == ShowReason.Small || vShowsReason == ShowReason.TippedOver)
                {
                    diffHeight = itemSize.Height - vpSize.Height;
                    vRange = new Point(Math.Min(vpLocation.Y, 0), diffHeight);
                    vVal = vpLocation.Y;
                    if (vVal > vRange.Y)
                    {
                        vRange = new Point(vRange.X, vVal);
                    }
                }
                else
                {
                    if (vShowsReason == ShowReason.ExcurtingUp)
                    {
                        diffHeight = vpSize.Height - itemSize.Height;
                        if (diffHeight > 0)
                        {
                            diffHeight = 0;
                        }
                        vRange = new Point(vpLocation.Y, -diffHeight);
                        vVal = vpLocation.Y;
                    }
                    else
                    {
                        if (vShowsReason == ShowReason.ExcurtingDown)
                        {
                            diffHeight = vpSize.Height - itemSize.Height;
                            if (diffHeight > 0)
                            {
                                diffHeight2 = diffHeight;
                                diffHeight = 0;
                            }
                            int loc =
                                vpLocation.Y + vpSize.Height - this.itemSize.Height;
                            loc = loc - diffHeight2;
                            vRange = new Point(0, loc - diffHeight);
                            vVal = vRange.Y;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Small means the item is larger than the space inside the margins. TippedOver means the
        /// other bar's thickness used up the spare room. The Excurting values name the edge the
        /// viewport location crossed, and NonYetFound is the value held before a reason is chosen.
        /// </summary>
        public enum ShowReason
        {
            ExcurtingLeft, ExcurtingRight, ExcurtingDown, ExcurtingUp,
            Small, TippedOver, NonYetFound
        }
        /// <summary>
        /// These reasons select the range and value formula in ComputeScrollVals.
        /// </summary>
        ShowReason vShowsReason, hShowsReason;

        int sbThickness;
        int[] margins;
        /// <summary>
        /// Holds the full container size; the fit tests subtract the margins from it, while the
        /// excursion tests use it whole.
        /// </summary>
        Size container;
        Size itemSize;
        bool bNoItem;
        Size vpSize;
        Point vpLocation;
        /// <summary>
        /// Only ComputeScrollVals writes these, and only for a bar that shows.
        /// </summary>
        Point hRange, vRange;
        int hVal, vVal;
        bool bPosBad;
        /// <summary>
        /// bPortLocationSet and bContainerSizeSet start false, are set only by their setters, and
        /// gate Compute.
        /// </summary>
        bool bVShows, bHShows, bPortLocationSet, bContainerSizeSet;
    }

}

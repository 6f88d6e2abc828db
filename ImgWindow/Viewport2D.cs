/*
 * Models a viewport that the mouse drags over an observable item, and limits how far the viewport
 * may stick out past each edge of that item. The Location setter and OnMouseMove both call
 * CheckBounds, which compares the excursions that CalcExcursions reports for the current and
 * proposed positions against four permitted travel amounts. Each permit starts at the viewport's
 * width or height less a 12-pixel minimum overlap. The mouse handlers share dragStarted and
 * lastPoint, so OnMouseDown or StartDragging must come before OnMouseMove for any panning to
 * happen. Each accepted move is reported through the delegate set with UpdateCallBack.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ImgWindow
{
    public class Viewport2D
    {

        public enum DragDirection
        {
            dragDown, dragUp, dragLeft, dragRight, notSet
        }
        /// <summary>
        /// None is the enum's zero value, so any unfilled slot of BoundsCheckInfo.wrongWays reads
        /// as None.
        /// </summary>
        public enum Direction { None, Left, Right, Up, Down }
        /// <summary>
        /// Excursions of a viewport rectangle past the observable's edges, in pixels, each zero or
        /// positive; bNoExcursions is true only when all four are zero.
        /// </summary>
        public struct BoundryData
        {
            public bool bNoExcursions;
            public int exL, exR, exU, exD;
        }
        /// <summary>
        /// Result of CheckBounds: wrongWays lists each direction whose proposed excursion exceeds
        /// its permit, in the order Left, Right, Up, Down, and numWrongWays counts them; current
        /// and next hold the excursions at the present and proposed locations.
        /// </summary>
        public class BoundsCheckInfo
        {
            public Direction[] wrongWays;
            public int numWrongWays;
            public bool bViolatesBoundries;
            public BoundryData current, next;
            public BoundsCheckInfo()
            {
                // Four slots, one per direction, so the appends in CheckBounds can never run past
                // the end.
                wrongWays = new Direction[4];
            }
        }
        
        /// <summary>
        /// Receives the change in viewport location, new minus old, in pixels.
        /// </summary>
        public delegate void OnViewChange(int changeX, int changeY);

        /// <summary>
        /// Pixels of overlap the viewport must keep with the observable; the constructor subtracts
        /// this from the viewport size to get each permit.
        /// </summary>
        private const int minimumIntersect = 12;

        private OnViewChange repaintView;

        private Size viewSize;
        public Point vpLocation;

        /// <summary>
        /// Largest allowed excursion past each edge of the observable, compared with CalcExcursions
        /// results in CheckBounds.
        /// </summary>
        private int permitExL, permitExR, permitExU, permitExD;

        public Observable obsItem;

        /// <summary>
        /// dragStarted and lastPoint are shared by the mouse handlers; lastPoint is the pointer
        /// position that each move is measured from.
        /// </summary>
        private bool dragStarted;
        private Point lastPoint;
        private PointF focalPoint;
        public float zoomRatio;


        public Viewport2D(Point startPos, Size viewportSize, Size observeableSize)
        {
            // With an 800x600 viewport, the left and right permits are 788 and the up and down
            // permits are 588, leaving at least 12 pixels of overlap at any edge.
            permitExL = viewportSize.Width - minimumIntersect;
            permitExR = viewportSize.Width - minimumIntersect;
            permitExU = viewportSize.Height - minimumIntersect;
            permitExD = viewportSize.Height - minimumIntersect;
            // The observable and viewSize must be set before Location is assigned, because that
            // setter runs CheckBounds, which reads both.
            obsItem = new Observable(observeableSize);
            this.viewSize = viewportSize;
            // Goes through the Location setter while vpLocation is still (0,0), so a start
            // position beyond the permits is refused and the viewport stays at the origin; no
            // callback is set yet.
            Location = startPos;
            // Both ratios reduce to 0.5 for any nonzero viewport size, which places the focal
            // point at the center in relative terms.
            float x = viewportSize.Width / 2.0f / viewportSize.Width;
            float y = viewportSize.Height / 2.0f / viewportSize.Height;
            focalPoint = new PointF(x, y);
            zoomRatio = 1.0f;
        }

        /// <summary>
        /// Begins a drag from the given point without the HitTest check that OnMouseDown applies.
        /// </summary>
        public void StartDragging(Point mouseDownPt)
        {
            dragStarted = true;
            lastPoint = mouseDownPt;
        }

        /// <summary>
        /// Setting a permit changes the bounds that CheckBounds enforces from the next check on.
        /// </summary>
        public int TravelLeft { get { return permitExL; } set { permitExL = value; } }
        public int TravelRight { get { return permitExR; } set { permitExR = value; } }
        public int TravelUp { get { return permitExU; } set { permitExU = value; } }
        public int TravelDown { get { return permitExD; } set { permitExD = value; } }

        /// <summary>
        /// Replacing the size does not recompute the permits set in the constructor.
        /// </summary>
        public Size Size { get { return viewSize; } set { viewSize = value; } }
        public Point Location
        {
            get { return vpLocation; }
            set
            {
                // The change is measured before the check so the callback can receive new minus
                // old location.
                int diffX = value.X - vpLocation.X;
                int diffY = value.Y - vpLocation.Y;
                BoundsCheckInfo bci = CheckBounds(viewSize, value);
                // A refused position leaves vpLocation unchanged and fires no callback.
                if (bci.bViolatesBoundries == true) {
                    return;
                }
                vpLocation = value;
                if (repaintView != null)
                {
                    repaintView(diffX, diffY);
                }
            }
        }
        public float Zoom
        {
            get
            {
                return zoomRatio;
            }
            set
            {
                // Ratios below 0.001 are ignored, which also rejects zero and negative zoom.
                if (value < 0.001f)
                {
                    return;
                }
                zoomRatio = value;
                Size curObserveableSize = obsItem.Size;
                // Scaling always starts from originalSize, so zooms don't compound: an 800x600
                // item at 1.5 becomes 1200x900, then at 0.5 becomes 400x300; the cast truncates
                // fractions.
                int newWidth = (int)(obsItem.originalSize.Width * zoomRatio);
                int newHeight = (int)(obsItem.originalSize.Height * zoomRatio);
                Size newObservableSize = new Size(newWidth, newHeight);
                // Only the observable's size changes; the location and permits stay as they are,
                // so excursions may exceed the permits afterward.
                obsItem.Size = newObservableSize;
            }
        }
        #region Methods
        /// <summary>
        /// Only the left button is handled: a press inside the visible part of the observable, as
        /// HitTest reports it, starts a drag, and a press outside cancels one; other buttons leave
        /// the drag state unchanged.
        /// </summary>
        public void OnMouseDown(object sender, MouseEventArgs e)
        {
            Point ptAtMouseDown = new Point(e.X, e.Y);
            if (e.Button == System.Windows.Forms.MouseButtons.Left) {
                if (HitTest(ptAtMouseDown) == true) {
                    dragStarted = true;
                    lastPoint = ptAtMouseDown;
                }
                else {
                    dragStarted = false;
                }
            }
        }

        /// <summary>
        /// Any button release ends the drag.
        /// </summary>
        public void OnMouseUp(object sender, MouseEventArgs e)
        {
            dragStarted = false;
        }

        public void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (dragStarted == false)
            {
                return;
            }
            Point ptMouseCurrPoint = new Point(e.X, e.Y);
            // Old minus new pointer position, so dragging the pointer 10 pixels right lowers
            // Location.X by 10.
            int viewDiffX = lastPoint.X - ptMouseCurrPoint.X;
            int viewDiffY = lastPoint.Y - ptMouseCurrPoint.Y;
            if (viewDiffX == 0 && viewDiffY == 0)
            {
                return;
            }
            Point possiblePt = Location;
            possiblePt.X += viewDiffX;
            possiblePt.Y += viewDiffY;
            BoundsCheckInfo bci = CheckBounds(viewSize, possiblePt);
            int xx, yy, xx2, yy2;
            xx = yy = xx2 = yy2 = 0;
            if (bci.bViolatesBoundries == true) {
                // Only the first listed wrong way is examined; if the proposed excursion there is
                // less than 5 pixels beyond its permit, that permit is widened by 5 and the amount
                // is recorded in xx, xx2, yy or yy2.
                switch (bci.wrongWays[0]) {
                    case Direction.Up:
                        if (bci.next.exU - permitExU < 5)
                        {
                            permitExU += 5;
                            yy = 5;
                        }
                        break;
                    case Direction.Down:
                        if (bci.next.exD - permitExD < 5)
                        {
                            permitExD += 5;
                            yy2 = 5;
                        }
                        break;
                    case Direction.Left:
                        if (bci.next.exL - permitExL < 5)
                        {
                            permitExL += 5;
                            xx = 5;
                        }
                        break;
                    case Direction.Right:
                        if (bci.next.exR - permitExR < 5)
                        {
                            permitExR += 5;
                            xx2 = 5;
                        }
                        break;
                    default:
                        break;

                }
            }

            // The proposed point is written straight into vpLocation, bypassing the Location
            // setter's refusal; any overreach is pulled back below.
            Point reCheckPoint = Location;
            reCheckPoint.X += viewDiffX;
            reCheckPoint.Y += viewDiffY;
            Point oldLoc = Location;
            vpLocation = reCheckPoint;
            if (bci.bViolatesBoundries == true)
            {
                // Removes the widening added above, then rechecks at the new location; because
                // CheckBounds now sees the same point as current and next, any excursion above its
                // permit counts as a violation.
                permitExU -= yy;
                permitExR -= xx2;
                permitExL -= xx;
                permitExD -= yy2;
                bci = CheckBounds(viewSize, vpLocation);
                int hitMe = 0;
                if (bci.bViolatesBoundries == true)
                {
                    // Each listed direction is pulled back by its overshoot, toward zero on that
                    // axis. Example: with permitExL 788 and X at -795, exL is 795 and the
                    // overshoot is 7, so X becomes -788; for a 1000-wide item, an 800-wide
                    // viewport at X 1000 has exR 800 against 788, so X drops by 12 to 988.
                    for (int t = 0; t < 4; t++) {
                        if (bci.wrongWays[t] != Direction.None) {
                            if (bci.wrongWays[t] == Direction.Up)
                            {
                                hitMe = bci.current.exU - permitExU;
                                if (vpLocation.Y < 0)
                                {
                                    vpLocation.Y += hitMe;
                                }
                                else
                                {
                                    vpLocation.Y -= hitMe;
                                }
                            }
                            if (bci.wrongWays[t] == Direction.Down)
                            {
                                hitMe = bci.current.exD - permitExD;
                                if (vpLocation.Y < 0)
                                {
                                    vpLocation.Y += hitMe;
                                }
                                else
                                {
                                    vpLocation.Y -= hitMe;
                                }
                            }
                            if (bci.wrongWays[t] == Direction.Right)
                            {
                                hitMe = bci.current.exR - permitExR;
                                if (vpLocation.X < 0)
                                {
                                    vpLocation.X += hitMe;
                                }
                                else
                                {
                                    vpLocation.X -= hitMe;
                                }
                            }
                            if (bci.wrongWays[t] == Direction.Left)
                            {
                                hitMe = bci.current.exL - permitExL;
                                if (vpLocation.X < 0)
                                {
                                    vpLocation.X += hitMe;
                                }
                                else
                                {
                                    vpLocation.X -= hitMe;
                                }
                            }
                        }
                    }
                }
            } // end violated constraints

            // Location reads vpLocation, so this compares the clamped position with the position
            // before the move.
            if (Location != oldLoc)
            {
                // The callback receives the displacement actually applied after clamping, not the
                // raw pointer change.
                int protectedDiffX = vpLocation.X - oldLoc.X;
                int protectedDiffY = vpLocation.Y - oldLoc.Y;
                // lastPoint advances only when the view moved; if clamping cancels the move, the
                // next event is measured from the earlier point.
                lastPoint = ptMouseCurrPoint;
                if (repaintView != null)
                {
                    repaintView(protectedDiffX, protectedDiffY);
                }
            }
        }


        /// <summary>
        /// True when the point, in the viewport's own coordinates, falls inside the part of the
        /// viewport covered by the observable: the rectangle at viewIntersectsOrigin with size
        /// Intersect.
        /// </summary>
        public bool HitTest(Point tPoint)
        {
            Point originPt = viewIntersectsOrigin;
            Size isecpt = Intersect;
            Rectangle rc = new Rectangle(originPt, isecpt);
            if (rc.Contains(tPoint))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Size of the overlap between viewport and observable, found by trimming the parts that
        /// hang past each edge. Example: an 800x600 viewport at (-100, 50) over a 1000x500 item
        /// loses 100 on the left and 150 at the bottom, giving 700x450.
        /// </summary>
        public Size Intersect
        {
            get
            {
                int intersectWidth, intersectHeight, left, right, top, bottom;
                intersectWidth = intersectHeight = 0;
                left = right = top = bottom = 0;
                if (vpLocation.X < 0)
                {
                    left = -vpLocation.X;
                }
                if (vpLocation.Y < 0)
                {
                    top = -vpLocation.Y;
                }
                if ((vpLocation.X + viewSize.Width) > obsItem.Size.Width)
                {
                    right = vpLocation.X + viewSize.Width - obsItem.Size.Width;
                }
                if ((vpLocation.Y + viewSize.Height) > obsItem.Size.Height)
                {
                    bottom = vpLocation.Y + viewSize.Height - obsItem.Size.Height;
                }
                intersectWidth = viewSize.Width - left - right;
                intersectHeight = viewSize.Height - top - bottom;
                Size rSize = new Size(intersectWidth, intersectHeight);
                return rSize;
            }
        }

        /// <summary>
        /// Top-left corner of that overlap inside the viewport: each negative Location coordinate
        /// is negated and the others give 0, so Location (-100, 50) yields (100, 0).
        /// </summary>
        public Point viewIntersectsOrigin
        {
            get
            {
                Point originPt = new Point(0, 0);
                Point p = Location;
                if (p.X >= 0 && p.Y >= 0)
                {
                    return originPt;
                }
                else
                {
                    if (p.X >= 0)
                    {
                        originPt.X = 0;
                    }
                    if (p.Y >= 0)
                    {
                        originPt.Y = 0;
                    }
                    if (p.X < 0)
                    {
                        originPt.X = -(Location.X);
                    }
                    if (p.Y < 0)
                    {
                        originPt.Y = -(p.Y);
                    }
                }
                return originPt;
            }
        }

        /// <summary>
        /// Measures how far a rectangle of aSize placed at aLocation extends past the observable.
        /// exL and exU are how far its left or top edge lies before the item's origin, and at most
        /// one of exL and exR, and one of exU and exD, is nonzero.
        /// </summary>
        public BoundryData CalcExcursions(Size aSize, Point aLocation)
        {
            BoundryData bd = new BoundryData();
            bd.exL = bd.exU = bd.exD = bd.exR = 0;
            // Calc boundries
            int diffWidth, diffHeight;
            diffWidth = diffHeight = 0;
            // diffWidth and diffHeight are how much the rectangle exceeds the item, and stay zero
            // when it is smaller.
            if (aSize.Width > obsItem.Size.Width)
            {
                diffWidth = aSize.Width - obsItem.Size.Width;
            }
            if (aSize.Height > obsItem.Size.Height)
            {
                diffHeight = aSize.Height - obsItem.Size.Height;
            }
            if (aLocation.X < 0)
            {
                bd.exL = -(aLocation.X);
            }
            if (aLocation.Y < 0)
            {
                bd.exU = -(aLocation.Y);
            }
            if (aLocation.X > 0)
            {
                // Overhang past the right edge, less diffWidth, floored at 0. Example: for an item
                // 1000 wide, a rectangle 800 wide at X 300 gives 100; one 1200 wide at X 300 gives
                // 500 - 200 = 300, so for an oversized rectangle exR equals X.
                bd.exR = (aLocation.X + aSize.Width - obsItem.Size.Width);
                bd.exR = bd.exR - diffWidth;
                if (bd.exR < 0)
                {
                    bd.exR = 0;
                }
            }
            if (aLocation.Y > 0)
            {
                // Same rule vertically, using diffHeight.
                bd.exD = (aLocation.Y + aSize.Height - obsItem.Size.Height);
                bd.exD = bd.exD - diffHeight;
                if (bd.exD < 0)
                {
                    bd.exD = 0;
                }
            }
            if (bd.exL == 0 && bd.exR == 0 && bd.exU == 0 && bd.exD == 0)
            {
                bd.bNoExcursions = true;
            }
            else
            {
                bd.bNoExcursions = false;
            }
            return bd;
        }

        /// <summary>
        /// Judges a proposed location against the permits and against the current location's
        /// excursions; the current ones always use viewSize, and aSize applies only to the proposed
        /// one.
        /// </summary>
        protected internal BoundsCheckInfo CheckBounds(Size aSize, Point aLocation)
        {
            BoundryData nextBd = CalcExcursions(aSize, aLocation);
            BoundryData currBd = CalcExcursions(viewSize, this.Location);

            BoundsCheckInfo boundsInfo = new BoundsCheckInfo();
            boundsInfo.bViolatesBoundries = false;
            boundsInfo.current = currBd;
            boundsInfo.next = nextBd;
            boundsInfo.numWrongWays = 0;
            // A proposed position with no excursion at all is always accepted.
            if (nextBd.bNoExcursions == true)
            {
                return boundsInfo;
            }


            // exc = excursion
            bool possibleBoundsViolation = false;
            bool possibleReturningWithinBounds;
            // Each direction over its permit is appended to wrongWays in the order Left, Right,
            // Up, Down.
            if (nextBd.exL > permitExL)
            {
                possibleBoundsViolation = true;
                boundsInfo.wrongWays[boundsInfo.numWrongWays++] = Direction.Left;
            }
            if (nextBd.exR > permitExR)
            {
                possibleBoundsViolation = true;
                boundsInfo.wrongWays[boundsInfo.numWrongWays++] = Direction.Right;
            }
            if (nextBd.exU > permitExU)
            {
                possibleBoundsViolation = true;
                boundsInfo.wrongWays[boundsInfo.numWrongWays++] = Direction.Up;
            }
            if (nextBd.exD > permitExD)
            {
                possibleBoundsViolation = true;
                boundsInfo.wrongWays[boundsInfo.numWrongWays++] = Direction.Down;
            }
            possibleReturningWithinBounds = false;
            // A move counts as returning when some excursion at the current location is larger
            // than at the proposed one.
            if (possibleBoundsViolation == true)
            {
                if (currBd.exL > nextBd.exL)
                {
                    possibleReturningWithinBounds = true;
                }
                if (currBd.exU > nextBd.exU)
                {
                    possibleReturningWithinBounds = true;
                }
                if (currBd.exR > nextBd.exR)
                {
                    possibleReturningWithinBounds = true;
                }
                if (currBd.exD > nextBd.exD)
                {
                    possibleReturningWithinBounds = true;
                }
            }
            if (possibleBoundsViolation == true)
            {
                // A returning move is refused only if it also enlarges some excursion, so a
                // viewport left beyond its limits, for example after Zoom shrinks the item, can
                // still be dragged back.
                if (possibleReturningWithinBounds == true)
                {
                    if (nextBd.exL > currBd.exL)
                    {
                        boundsInfo.bViolatesBoundries = true;
                    }
                    if (nextBd.exU > currBd.exU)
                    {
                        boundsInfo.bViolatesBoundries = true;
                    }
                    if (nextBd.exR > currBd.exR)
                    {
                        boundsInfo.bViolatesBoundries = true;
                    }
                    if (nextBd.exD > currBd.exD)
                    {
                        boundsInfo.bViolatesBoundries = true;
                    }
                }

            }


            // Over a permit with no shrinking excursion, the move is refused. Example: with
            // permitExL 788 and current exL 900, a proposed exL of 850 is accepted and 950 is
            // refused.
            if (boundsInfo.bViolatesBoundries == false)
            {
                boundsInfo.bViolatesBoundries = possibleBoundsViolation && !possibleReturningWithinBounds;
            }

            return boundsInfo;
        }
        #endregion

        /// <summary>
        /// Write-only; the Location setter and OnMouseMove call this delegate after each accepted
        /// change, and both skip the call when it is null.
        /// </summary>
        public OnViewChange UpdateCallBack { set { repaintView = value; } }
    }

}

using System;

namespace MyLibrary
{
    #region SelectionComputerXP
    /// <summary>
    /// Keeps one bool per row in gIndiceTable, and gSelectionCount is kept in step with the number
    /// of true entries by every mutator. gLastSimplySelectedItem is the anchor for Shift clicks,
    /// with -1 meaning there is no single-click anchor.
    /// </summary>
    public class SelectionComputerXP
    {
        public SelectionComputerXP(int collectionSize)
        {
            this.gCollectionSize = collectionSize;
            this.gIndiceTable = new bool[gCollectionSize];
        }

        #region inherited
        public void ItemClicked(int index, bool shiftKey, bool controlKey)
        {
            // Shift takes precedence when both Shift and Ctrl are held, so a Shift+Ctrl click
            // behaves like a plain Shift click.
            if (shiftKey == false && controlKey == false)
                this.SelectNoKeys(index);
            else if (shiftKey == true)
                this.SelectShiftKey(index);
            else
                this.SelectControlKey(index);

            return;
        }

        public void RemoveItem(int index)
        {
            // Only the upper bound is checked here. A negative index fails on the array access
            // below instead of raising this ArgumentException.
            if (index >= gCollectionSize)
                throw new ArgumentException("parameter out of range", "Remove item, selection computer");

            // get selection
            if (this.gIndiceTable[index])
                gSelectionCount--;

            // shift array left starting from index
            for (int i = index; i < gCollectionSize - 1; i++)
                gIndiceTable[i] = gIndiceTable[i + 1];

            // create a smaller one
            bool[] newIndiceTable = new bool[this.gCollectionSize - 1];
            // The copy length is one less than the old table, so the last slot, now a duplicate
            // after the shift, is discarded. No event is raised and the anchor is not adjusted for
            // the removal.
            Array.Copy(gIndiceTable, newIndiceTable, gIndiceTable.Length - 1);
            // release old one
            this.gIndiceTable = newIndiceTable;

            this.gCollectionSize--;
        }

        public void AddItem()
        {
            // The size grows before the new table is allocated, so the new table is one slot
            // longer than the old one.
            this.gCollectionSize++;

            // create a bigger one
            bool[] newIndiceTable = new bool[this.gCollectionSize];

            Array.Copy(gIndiceTable, newIndiceTable, gIndiceTable.Length);
            // A new row always starts unselected. The count and anchor are left as they are and no
            // event is raised.
            newIndiceTable[this.gCollectionSize - 1] = false;

            this.gIndiceTable = newIndiceTable;
        }

        public void ClearSelections(bool wantNotificationEvents)
        {
            for (int i = 0; i < gCollectionSize; i++)
            {
                if (this.gIndiceTable[i] == true)
                {
                    this.gIndiceTable[i] = false;
                    // Only rows that were actually selected raise an event, and only when the
                    // caller asks for notifications.
                    if (wantNotificationEvents == true && this.selChange != null)
                        selChange(i, false);
                }
            }

            this.gLastSimplySelectedItem = -1;
            this.gLastSelectionWasARange = false;
            this.gSelectionCount = 0;
        }
        #endregion

        /// <summary>
        /// Get. How many items selected.
        /// </summary>
        public int SelectionCount
        {
            get
            { return this.gSelectionCount; }
        }

        /// <summary>
        /// Get/Set. The indexes of selected items.
        /// </summary>
        public int[] SelectedItemIndexes
        {
            get
            {
                // the retvalue
                int[] selectedIndexes = new int[this.gSelectionCount];

                int j = 0;
                // The j < gSelectionCount guard keeps writes inside the result array even if the
                // table holds more true entries than the count says.
                for (int i = 0; i < gCollectionSize; i++)
                {
                    if (this.gIndiceTable[i] == true && j < gSelectionCount)
                        selectedIndexes[j++] = i;
                }

                return selectedIndexes;
            }
            set
            {
                // Walks the rows and the input together, so value is expected in ascending order.
                // An entry is consumed only when it equals the current row, and every row not
                // matched becomes unselected.
                for (int i = 0, j = 0; j < gCollectionSize; j++)
                {
                    if (i < value.Length && value[i] == j)
                    {
                        this.gIndiceTable[j] = true;
                        i++;
                    }
                    else
                        this.gIndiceTable[j] = false;
                }
                // The count is taken from the input length, not from the rows actually marked. It
                // matches only when every entry is a distinct in-range index in ascending order.
                this.gSelectionCount = value.Length;
                // The last listed index becomes the anchor for later Shift clicks, or -1 for an
                // empty input.
                this.gLastSimplySelectedItem = value.Length > 0 ? value[value.Length - 1] : -1;
                this.gLastSelectionWasARange = false;
                this.gLastSelectionWasARange = true;
            }
        }

        /// <summary>
        /// Selects/deselects item at index 'index' depending on the 'selected' parameter.
        /// </summary>
        /// <param name="index">Target item.</param>
        /// <param name="selected">Select/deselect it ?</param>
        public void SelectItem(int index, bool selected)
        {
            // Any direct change drops the Shift anchor, so the next Shift click with several rows
            // selected takes the range branch.
            this.gLastSimplySelectedItem = -1;
            this.gLastSelectionWasARange = false;

            // An index past the end is ignored silently. No event is raised for this method in any
            // case.
            if (index < gCollectionSize)
            {
                if (gIndiceTable[index] == false && selected != false)
                    this.gSelectionCount++;
                else if (this.gIndiceTable[index] == true && selected != true)
                    this.gSelectionCount--;
                else
                    return;

                this.gIndiceTable[index] = selected;
            }
        }

        /// <summary>
        /// Selects all items.
        /// </summary>
        public void SelectAll(bool wantUpdate)
        {
            // Row 0 becomes the anchor, and the selection is marked as a range.
            this.gLastSimplySelectedItem = 0;
            this.gLastSelectionWasARange = true;

            for (int i = 0; i < gCollectionSize; i++)
            {
                this.gIndiceTable[i] = true;
            }

            this.gSelectionCount = gCollectionSize;
            if (this.selChangeRange != null)
            {
                if (wantUpdate == true)
                {
                    // Raises one inclusive range event covering every row. With an empty
                    // collection the range is (0, -1).
                    this.selChangeRange(0, gCollectionSize - 1, true);
                }
            }
        }

        /// <summary>
        /// Deselects all items.
        /// </summary>
        public void SelectNone(bool wantUpdate)
        {
            // reset table
            for (int i = 0; i < gCollectionSize; i++)
            {
                this.gIndiceTable[i] = false;
            }

            this.gSelectionCount = 0;
            this.gLastSelectionWasARange = false;
            this.gLastSimplySelectedItem = -1;

            if (this.selChangeRange != null)
            {
                if (wantUpdate == true)
                {
                    // Raises one event for the whole list even for rows that were already
                    // unselected.
                    this.selChangeRange(0, gCollectionSize - 1, false);
                }
            }
        }

        /// <summary>
        /// Deselects selected items, selects deselected items.
        /// </summary>
        public void InvertSelection(bool wantUpdate)
        {
            this.gLastSimplySelectedItem = -1;
            this.gLastSelectionWasARange = false;

            for (int i = 0; i < gCollectionSize; i++)
            {
                // The selection is inverted first, and then the count is rebuilt in a second pass.
                gIndiceTable[i] = !gIndiceTable[i];
            }

            this.gSelectionCount = 0;
            for (int i = 0; i < gCollectionSize; i++)
            {
                if (gIndiceTable[i] == true)
                {
                    gSelectionCount++;
                    // An event is raised for every row, both newly selected and newly deselected,
                    // so a listener receives exactly one call per row.
                    if (this.selChange != null)
                    {
                        if (wantUpdate == true)
                            this.selChange(i, true);
                    }
                }
                else
                {
                    if (this.selChange != null)
                    {
                        if (wantUpdate == true)
                            this.selChange(i, false);
                    }
                }
            }
        }

        public bool IsItemSelected(int index)
        {
            return this.gIndiceTable[index];
        }

        #region mouse event handlers

        // control key
        public void SelectControlKey(int index)
        {
            // A Ctrl click toggles the row. The anchor becomes this row when it ends up selected,
            // or -1 when it is deselected.
            this.gLastSimplySelectedItem = index;
            this.gLastSelectionWasARange = false;

            if (this.gIndiceTable[index] == true)
            {
                gIndiceTable[index] = false;
                this.gLastSimplySelectedItem = -1;
            }
            else
            {
                gIndiceTable[index] = true;
                this.gLastSimplySelectedItem = index;
            }

            // The count and the event follow the new state of the row after the toggle.
            if (this.gIndiceTable[index] == true)
            {
                this.gSelectionCount++;
                if (this.selChange != null)
                    this.selChange(index, true);
            }
            else
            {
                this.gSelectionCount--;
                if (this.selChange != null)
                    this.selChange(index, false);
            }
        }

        // no keys
        public void SelectNoKeys(int index)
        {
            // A plain click always leaves exactly this row selected, and it becomes the anchor for
            // later Shift clicks.
            this.gLastSelectionWasARange = false;
            this.gLastSimplySelectedItem = index;

            if (this.gSelectionCount == 0)
            {
                // no selection found, so select current
                this.gIndiceTable[index] = true;

                if (this.selChange != null)
                    this.selChange(index, true);

                this.gSelectionCount++;
            }
            else if (this.gSelectionCount == 1)
            {
                // we have one found
                if (this.gIndiceTable[index] == true)
                    return;

                // see which one is being selected, and deselect it
                for (int i = 0; i < gCollectionSize; i++)
                {
                    if (this.gIndiceTable[i] == true)
                    {
                        // this one's deselected
                        this.gIndiceTable[i] = false;
                        this.gSelectionCount--;

                        if (this.selChange != null)
                            this.selChange(i, false);

                        // Stops after the first selected row, since the count says there is only
                        // one.
                        break;
                    }
                }

                // select current index
                this.gIndiceTable[index] = true;
                this.gSelectionCount++;

                if (this.selChange != null)
                    this.selChange(index, true);
            }
            else if (gSelectionCount > 1)
            {
                // deselect all but current
                for (int i = 0; i < gCollectionSize; i++)
                {
                    if (this.gIndiceTable[i] == true)
                    {
                        // this one's deselected
                        this.gIndiceTable[i] = false;

                        if (this.selChange != null)
                            this.selChange(i, false);
                    }
                }

                // select current
                this.gIndiceTable[index] = true;

                if (this.selChange != null)
                    this.selChange(index, true);

                // The count is set directly because the loop above cleared every row without
                // decrementing.
                this.gSelectionCount = 1;
            }
        }

        // shift key
        public void SelectShiftKey(int index)
        {
            // A Shift click on the anchor while it is still selected does nothing.
            if (index == this.gLastSimplySelectedItem && this.gIndiceTable[index] == true)
                return;

            // With nothing selected, the range starts at row 0. For example, index 3 selects rows
            // 0 to 3 and sets the count to 4. The anchor is not moved in this branch.
            if (this.gSelectionCount == 0)
            {
                // if there is no current anchor, is the selected item the one at '0' ?
                if (index == 0)
                {
                    this.gLastSelectionWasARange = false;

                    // it is, so just select it
                    this.gIndiceTable[index] = true;
                    this.gLastSimplySelectedItem = index;
                    this.gSelectionCount = 1;

                    if (this.selChange != null)
                        this.selChange(index, true);
                }
                else
                {
                    this.gLastSelectionWasARange = true;
                    // it's not, so select from pos 0, to it's position
                    for (int i = 0; i <= index; i++)
                        this.gIndiceTable[i] = true;

                    if (this.selChangeRange != null)
                        this.selChangeRange(0, index, true);

                    this.gSelectionCount = index + 1;
                }
            }
            else if (gSelectionCount == 1)
            {
                // With one row selected, the range runs from the anchor to the clicked row. The
                // anchor is already selected, so it is left out of the range event. For example,
                // anchor 5 and click 2 selects rows 2 to 4 and adds 3 to the count.
                this.gLastSelectionWasARange = true;
                // selected item is the one to start selecting
                if (this.gLastSimplySelectedItem == -1)
                {
                    for (int i = 0; i < gCollectionSize; i++)
                    {
                        if (this.gIndiceTable[i])
                        {
                            this.gLastSimplySelectedItem = i;
                            break;
                        }
                    }
                }
                if (this.gLastSimplySelectedItem > index)
                {
                    // selected is up
                    for (int i = index; i < gLastSimplySelectedItem; i++)
                    {
                        this.gIndiceTable[i] = true;
                    }

                    if (this.selChangeRange != null)
                        this.selChangeRange(index, gLastSimplySelectedItem - 1, true);

                    this.gSelectionCount += this.gLastSimplySelectedItem - index;
                }
                else
                {
                    // selected is down
                    for (int i = this.gLastSimplySelectedItem + 1; i <= index; i++)
                    {
                        this.gIndiceTable[i] = true;
                    }

                    this.gSelectionCount += index - this.gLastSimplySelectedItem;

                    if (this.selChangeRange != null)
                        this.selChangeRange(this.gLastSimplySelectedItem + 1, index, true);
                }
            }
            else if (this.gSelectionCount > 1)
            {
                // the item selected is not the one we thought it was, i.e.
                // the last clicked element without shift key, so:

                // 1. reset all elements, to the one selected previously.
                // 2. select items to next selected item.

                // 1
                if (gLastSimplySelectedItem != -1)
                {
                    // we just did single selection.
                    this.gLastSelectionWasARange = true;
                    for (int i = 0; i < gCollectionSize; i++)
                    {
                        if (this.gIndiceTable[i])
                        {
                            gIndiceTable[i] = false;

                            if (this.selChange != null)
                                this.selChange(i, false);
                        }
                    }

                    gIndiceTable[this.gLastSimplySelectedItem] = true;

                    if (this.selChange != null)
                        this.selChange(this.gLastSimplySelectedItem, true);

                    this.gSelectionCount = 1;

                    // 2
                    if (this.gLastSimplySelectedItem > index)
                    {
                        // selected is up
                        for (int i = index; i < gLastSimplySelectedItem; i++)
                        {
                            gIndiceTable[i] = true;
                        }

                        if (this.selChangeRange != null)
                            this.selChangeRange(index, this.gLastSimplySelectedItem - 1, true);

                        this.gSelectionCount += this.gLastSimplySelectedItem - index;
                    }
                    else
                    {
                        // selected is down
                        for (int i = this.gLastSimplySelectedItem + 1; i <= index; i++)
                        {
                            this.gIndiceTable[i] = true;
                        }

                        this.gSelectionCount += index - this.gLastSimplySelectedItem;

                        if (this.selChangeRange != null)
                            this.selChangeRange(this.gLastSimplySelectedItem + 1, index, true);
                    }
                }
                else if (this.gLastSelectionWasARange == true)
                {
                    // get upper and lower selected elems, then the elem to select, whash
                    // we find first shall be the anchor, the other is the one to be selected

                    // four cases

                    /*
                    a) the elem we select is selected
                    b) the elem we select is before anchor
                    c) the elem we select is after the anchor
                    d) there is no anchor, i.e. the next elem after last simple
                        selection is clicked
                     */

                    if (gIndiceTable[index] == true)
                    {
                        // case 'a)'
                        int bottomElem = (this.gLastSimplySelectedItem < index) ?
                            this.gLastSimplySelectedItem : index;
                        int topElem = (bottomElem == this.gLastSimplySelectedItem) ? index :
                            this.gLastSimplySelectedItem;

                        // deselect everything up to bottomElem
                        for (int i = 0; i < bottomElem; i++)
                        {
                            if (this.gIndiceTable[i] == true)
                            {
                                gIndiceTable[i] = false;
                                this.gSelectionCount--;

                                if (this.selChange != null)
                                    this.selChange(i, false);
                            }
                        }

                        // deselect everything from topElem to end of list
                        if (topElem + 1 < gCollectionSize)
                        {
                            for (int i = topElem + 1; i < gCollectionSize; i++)
                            {
                                if (gIndiceTable[i] == true)
                                {
                                    gIndiceTable[i] = false;
                                    this.gSelectionCount--;

                                    if (this.selChange != null)
                                        this.selChange(i, false);
                                }
                            }
                        }
                        return;
                    }

                    // all *other* cases follow now, simply select/deselect what has
                    // already been selected/deselected:

                    int anchorIndex = -1;
                    // find out whether we have an anchor above the element to be
                    // selected
                    for (int i = 0; i < index; i++)
                    {
                        if (this.gIndiceTable[i])
                        {
                            anchorIndex = i;
                        }
                    }

                    // if there isn't any anchor above, there's only one below
                    // for all the other cases
                    if (anchorIndex == -1)
                    {
                        for (int i = index + 1; i < gCollectionSize; i++)
                        {
                            if (this.gIndiceTable[i])
                            {
                                anchorIndex = i;
                                break;
                            }
                        }
                    }

                    bool isAnchorUpwards = false;
                    if (anchorIndex >= 0 && anchorIndex < gCollectionSize)
                    {
                        // isAnchorUpwards means the anchor has a higher index than the clicked
                        // row.
                        if (anchorIndex > index)
                            // anchor is above, so mark this fact
                            isAnchorUpwards = true;
                        // else anchor is below all the time

                        int bottomAnchorIndex = anchorIndex;

                        if (isAnchorUpwards)
                        {
                            // scan until a non-selected element has been reached
                            for (int i = anchorIndex + 1; i < gCollectionSize; i++)
                            {
                                if (gIndiceTable[i] == false)
                                {
                                    // this one means bottom of former selection
                                    bottomAnchorIndex = i - 1;

                                    break;
                                }
                            }

                            // deselect all below this one
                            int bottomIndexToDeselect = new int();

                            // If no selected run extends past the anchor, clearing goes to the end
                            // of the list.
                            if (bottomAnchorIndex == anchorIndex)
                            {
                                bottomIndexToDeselect = gCollectionSize - 1;
                            }
                            else
                            {
                                bottomIndexToDeselect = bottomAnchorIndex;
                            }

                            for (int i = anchorIndex + 1; i <= bottomIndexToDeselect; i++)
                            {
                                this.gIndiceTable[i] = false;
                            }

                            // sent update event
                            if (this.selChangeRange != null)
                                this.selChangeRange(anchorIndex + 1, bottomIndexToDeselect, false);

                            // select everything from index to gLastSimplySelectedIndex
                            for (int i = index; i < anchorIndex; i++)
                            {
                                this.gIndiceTable[i] = true;
                            }

                            // sent update event
                            if (this.selChangeRange != null)
                                this.selChangeRange(index, anchorIndex - 1, true);

                            // set last selection type
                            this.gLastSelectionWasARange = true;

                            // set current selection count
                            this.gSelectionCount = anchorIndex - index + 1;
                        }
                        else if (!isAnchorUpwards)
                        {
                            // scan upwards until a non-selected elem has been reached,
                            // upper selection bound.
                            bottomAnchorIndex = anchorIndex;
                            // Walks toward row 0 to find where the selected run ending at the
                            // anchor begins.
                            for (int i = anchorIndex - 1; i >= 0; i--)
                            {
                                if (this.gIndiceTable[i] == false)
                                {
                                    // this one means bottom of former selection
                                    bottomAnchorIndex = i + 1;

                                    break;
                                }
                            }

                            // deselect items from upperbound to anchorIndex
                            int upperIndexToDeselect = 0;

                            // If the run starts at the anchor itself, clearing starts from row 0.
                            if (bottomAnchorIndex < anchorIndex)
                            {
                                upperIndexToDeselect = bottomAnchorIndex;
                            }
                            else
                            {
                                upperIndexToDeselect = (int)(0);
                            }

                            for (int i = upperIndexToDeselect; i < anchorIndex; i++)
                            {
                                this.gIndiceTable[i] = false;
                            }

                            // sent update event
                            if (this.selChangeRange != null)
                                this.selChangeRange(upperIndexToDeselect, anchorIndex - 1, false);

                            // select everything from anchorIndex to 'index'
                            for (int i = anchorIndex + 1; i <= index; i++)
                            {
                                // Selects from just after the anchor down to the clicked row. The
                                // anchor row is kept as it is.
                                this.gIndiceTable[i] = true;
                            }

                            // sent update event
                            if (this.selChangeRange != null)
                                this.selChangeRange(anchorIndex + 1, index, true);

                            // set last selection type
                            this.gLastSelectionWasARange = true;

                            // set current selection count
                            this.gSelectionCount = index - anchorIndex + 1;
                        }
                    }
                }
            }
        }
        #endregion

        public event SelectionChangeItem SelectionItemChangeEvent
        {
            // Synchronized add and remove lock on the instance, so concurrent subscriptions do not
            // lose handlers. Events are still raised without that lock.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { this.selChange += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { this.selChange -= value; }
        }


        public event SelectionChangeRange SelectionRangeChangeEvent
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { this.selChangeRange += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { this.selChangeRange -= value; }
        }

        // handlers notified for single item changes and for item range changes.
        private SelectionChangeItem selChange;
        private SelectionChangeRange selChangeRange;

        // brute method for marking selected items:
        // collection size, and collection indice selection type.
        int gCollectionSize;
        bool[] gIndiceTable;

        // how many items are selected
        int gSelectionCount = 0;

        // this helps computing selections in case we have independently
        // selected items, like pressing control and clicking on the items
        int gLastSimplySelectedItem = -1;

        // flag wether last selection was a range selection
        bool gLastSelectionWasARange = false;

    }
    #endregion

    /// <summary>
    /// Called once per row whose state a method reports.
    /// </summary>
    public delegate void SelectionChangeItem(int index, bool selected);
    /// <summary>
    /// rangeStart and rangeEnd are both inclusive as this class raises them, and rangeEnd can be
    /// below rangeStart for an empty list.
    /// </summary>
    public delegate void SelectionChangeRange(int rangeStart, int rangeEnd, bool selected);
}

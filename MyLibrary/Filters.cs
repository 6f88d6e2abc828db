using System;
using System.Drawing;
using MyLibrary;

namespace MyLibrary
{
        // error messages..
        class ErrorMessages
        {
            /// <summary>
            /// MINIMUM_KERNEL_SIZE matches the floor of 3 that KernelBase forces on every size.
            /// </summary>
            public const string KernelSizeImpossibleStr = "Oopps...: improper input here, filter size needs to be >= 3";
        }

        public class KernelConstants
        {
            public const int MAX_KERNEL_SIZE = 1000;
            public const int MINIMUM_KERNEL_SIZE = 3;
        }

        #region Kernerls


        // all-ones kernel with an optional middle value
        public class MeanKernel : KernelBase
        {
            private MeanKernel() : base() { }
            /// <summary>
            /// Every cell is 1, so the kernel is a box average. A nonzero middle_cell_val replaces
            /// the centre; for example, size 3 with middle 5 has RenormFactor 13.
            /// </summary>
            public MeanKernel(int size, int middle_cell_val) : base(size)
            {
                this._kernel = new int[this._size, this._size];
                Fill();
                if (middle_cell_val != 0)
                    MiddleCell = middle_cell_val;
            }
            // Here's where we make this class KernelSpecific
            public override void Fill()
            {
                for (int i = 0, j = this._size; i < j; i++)
                {
                    for (int k = 0; k < j; k++)
                        this._kernel[i,k] = 1;
     
                }
            }
        }

        public class OrthogonalKernel : KernelBase
        {

            private OrthogonalKernel() : base() { }
            /// <summary>
            /// The size is fixed at 7 because Fill writes an explicit 7x7 pattern. The base
            /// constructor keeps 7 as it is.
            /// </summary>
            public OrthogonalKernel(int middle_cell_val) : base(7)
            {
                this._kernel = new int[this._size, this._size];
                Fill();
                if (middle_cell_val != 0)
                    MiddleCell = middle_cell_val;
            }
            // Here's where we make this class KernelSpecific
            public override void Fill()
            {
                int m_ksize = this._size;

                // Cells are addressed as (x, y) and go into _kernel[x, y]. The pattern is
                // symmetric, so transposing it gives the same kernel.
                SetCell(new Point(0,0),0);
                SetCell(new Point(1,0),0);
                SetCell(new Point(2,0),-1);
                SetCell(new Point(3,0),-1);
                SetCell(new Point(4,0),-1);
                SetCell(new Point(5,0),0);
                SetCell(new Point(6,0),0);
                SetCell(new Point(0,1),0);
                SetCell(new Point(1,1),-1);
                SetCell(new Point(2,1),-1);
                SetCell(new Point(3,1),-1);
                SetCell(new Point(4,1),-1);
                SetCell(new Point(5,1),-1);
                SetCell(new Point(6,1),0);
                SetCell(new Point(0,2),-1);
                SetCell(new Point(1,2),-1);
                SetCell(new Point(2,2),1);
                SetCell(new Point(3,2),2);
                SetCell(new Point(4,2),1);
                SetCell(new Point(5,2),-1);
                SetCell(new Point(6,2),-1);
                SetCell(new Point(0,3),-1);
                SetCell(new Point(1,3),1);
                SetCell(new Point(2,3),2);
                // The large centre weight is what the RenormFactor division mainly rests on. A
                // nonzero middle_cell_val in the constructor overwrites it.
                SetCell(new Point(3,3),70);
                SetCell(new Point(4,3),2);
                SetCell(new Point(5,3),1);
                SetCell(new Point(6,3),-1);
                SetCell(new Point(0,4),-1);
                SetCell(new Point(1,4),-1);
                SetCell(new Point(2,4),1);
                SetCell(new Point(3,4),2);
                SetCell(new Point(4,4),1);
                SetCell(new Point(5,4),-1);
                SetCell(new Point(6,4),-1);
                SetCell(new Point(0,5),0);
                SetCell(new Point(1,5),-1);
                SetCell(new Point(2,5),-1);
                SetCell(new Point(3,5),-1);
                SetCell(new Point(4,5),-1);
                SetCell(new Point(5,5),-1);
                SetCell(new Point(6,5),0);
                SetCell(new Point(0,6),0);
                SetCell(new Point(1,6),0);
                SetCell(new Point(2,6),-1);
                SetCell(new Point(3,6),-1);
                SetCell(new Point(4,6),-1);
                SetCell(new Point(5,6),0);
                SetCell(new Point(6,6),0);


            }
        }      

        // the type every kernel has; nothing is called through it
        public interface IKernel
        {
        }

        // 2D:
        public abstract class KernelBase : IKernel
        {
            protected int[,] _kernel;           // planar
            protected float[] _kernel1D;        // 1D

            // valid for 1D and 2D
            protected int _size; // set the value first
            // valid for 1D and 2D
            protected int _middleCell;

            // valid only for 1D
            protected float _middleCell1D;


            protected KernelBase() { }

            /// <summary>
            /// Sizes are forced to be odd and at least 3, so a true centre exists. For example, 2
            /// becomes 3, 4 becomes 5, and 5 stays 5 with middle index 2.
            /// </summary>
            public KernelBase(int size)
            {
                this._size = size;

                if (_size < 3) _size = 3;

                // the OR ensures an odd numbered kernel size
                _size |= 1;

                _middleCell = this._size >> 1; // ...not 2, just truncated...
            }

            // plnr 
            public int[,] Kernel
            {
                get { return _kernel; }   
            }
            // accessor for 1D implm'ing entries....
            public float[] Kernel1D
            {
                get { return _kernel1D; }
            }

            public static bool IsValidSize(int kSize)
            {
                if (kSize <= 0) return false;
                if (kSize > KernelConstants.MAX_KERNEL_SIZE) return false;
                return true;
            }

            // populating our little kernels...this should be implementation specific
            public abstract void Fill();

            // applies to both planar and 1D
            public virtual int Size1D
            {
                get { return _size; }

                set
                {
                    // error checking..
                    if (value <= 0) return;
                    if (value > KernelConstants.MAX_KERNEL_SIZE) return;

                    // save our last middlecell value while it's available
                    float lastMiddleCell = _kernel1D[_middleCell];

                    _size = value; // then assign the 'this'
                    if (_size < 3) _size = 3;
                    _size |= 1; // force odd numbered - normalize

                    Fill();

                    MiddleCell1D = lastMiddleCell;
                }
            }


            // Accessor for planar:
            public virtual int Size
            {
                get
                {
                    return _size;
                }

                set
                {
                    // error checking..
                    if (value <= 0) return;
                    if (value > KernelConstants.MAX_KERNEL_SIZE) return;

                    // save our last middlecell value while it's available
                    int lastMiddleCell = _kernel[_middleCell,_middleCell];

                    _size = value; // then assign the 'this'
                    if (_size < 3) _size = 3;
                    _size |= 1; // force odd numbered - normalize

                    _kernel = new int[_size, _size];
                    _middleCell = _size >> 1;

                    Fill();

                    MiddleCell = lastMiddleCell;
                }
            }

            // accessor sums everything in the planar array
            public int RenormFactor
            {
                get
                {
                    // This is the sum of all cells, used as the divisor after a convolution. A sum
                    // of 0 is replaced by 1 so that dividing never faults. Negative sums are
                    // returned as they are.
                    int renormSum = 0;

                    if (Size <= 0) return 1;

                    for (int i = 0; i < _size; i++)
                    {
                        for (int j = 0; j < _size; j++)
                        {
                            renormSum += _kernel[i, j];
                        }
                    }

                    if (renormSum == 0) renormSum = 1;

                    return renormSum;
                }
            }

            /// <summary>
            /// 1D kernels are taken as already normalised, so their divisor is always 1.
            /// </summary>
            public float RenormFactor1D
            {
                get
                {
                    return 1.0F;
                }
            }

            // applys to 2D/planar set/get
            public int MiddleCell
            {
                get
                {
                    // ">> 1" for a 0 based index..
                    int center = (_size >> 1);

                    return _kernel[center,center];
                }

                set
                {
                    int center = (_size >> 1);
                    _kernel[center,center] = value;
                }
            }

            // For 1D
            public float MiddleCell1D
            {
                get
                {
                    // ">> 1" for a 0 based index..
                    int center = (_size >> 1);

                    return _kernel1D[center];
                }

                set
                {
                    int center = (_size >> 1);
                    _kernel1D[center] = value;
                }
            }


            public void SetCell(int mx, int my, int entry)
            {
                if (_size <= mx || _size <= my || mx < 0 || my < 0) return;
                // The entry is limited to Int32.MaxValue/256, so multiplying it by one byte value
                // cannot overflow an int.
                if (Math.Abs(entry) > Int32.MaxValue / 256) return;
                this._kernel[mx, my] = entry; // array start at 0!
            }

            public void SetCell1D(int mx, int my, int entry)
            {
                if (_size <= mx || _size <= my || mx < 0 || my < 0) return;
                // 1D entries must lie within -1..1. The my argument is only bounds-checked and is
                // never used as an index.
                if (Math.Abs(entry) > 1.0F) return;
                this._kernel1D[mx] = entry; //  array starts at 0!..
            }

            /// <summary>
            /// Unlike SetCell(int, int, int), this has no bounds or magnitude check. An index
            /// outside the kernel throws.
            /// </summary>
            public void SetCell(Point ptXY_indexer, int entry)
            {
                this._kernel[ptXY_indexer.X, ptXY_indexer.Y] = entry;
            }

            public void SetCell1D(int index, int entry)
            {
                this._kernel1D[index] = entry;
            }

            public float GetCell1D(int mx)
            {
                return this._kernel1D[mx];
            }

            public int GetCell(int mx, int my)
            {
                return this._kernel[mx, my];
            }

            public int GetCell(Point ptXY_indexer)
            {
                return this._kernel[ptXY_indexer.X, ptXY_indexer.Y];
            }

        }

        // Kernels named by the filters that use them. A power is the centre weight over what the
        // surrounding cells take away or add, so a smaller power gives a stronger effect.

        // Sharpening: a negative surround, weighted on the centre row and column (side) and
        // elsewhere (corner), and a centre of what the surround takes away plus the power, so the
        // kernel sums to the power. 3x3 with -1 all round: 8 + power in the centre.
        public class Sharpen : KernelBase
        {
            private int _power, _side, _corner;
            public Sharpen(int power) : this(3, power, -1, -1) { }
            protected Sharpen(int size, int power, int side, int corner) : base(size)
            {
                _power = power;
                _side = side;
                _corner = corner;
                this._kernel = new int[this._size, this._size];
                Fill();
            }
            public override void Fill()
            {
                int r = _size >> 1, surround = 0;
                for (int i = 0; i < _size; i++)
                    for (int k = 0; k < _size; k++)
                    {
                        this._kernel[i, k] = (i == r || k == r) ? _side : _corner;
                        surround += this._kernel[i, k];
                    }
                MiddleCell = _power - (surround - _side);
            }
        }

        // the edge mask of the smart sharpen: -1 around, 8 in the centre at power 0
        public class EdgeDetector : Sharpen
        {
            public EdgeDetector(int power) : base(power) { }
        }

        // Gaussian-shaped surround: corners -1, sides -2, centre 12 + power
        public class CGaussSharpen : Sharpen
        {
            public CGaussSharpen(int power) : base(3, power, -2, -1) { }
        }

        // a touch of sharpening: the four side neighbours -1, centre 4 + power
        public class SoftTouch : Sharpen
        {
            public SoftTouch(int power) : base(3, power, -1, 0) { }
        }

        // 5x5 box of -1 around a centre of 24 + power
        public class ChineeseBoxSharp : Sharpen
        {
            public ChineeseBoxSharp(int power) : base(5, power, -1, -1) { }
        }

        // Gaussian weights scaled to whole numbers, 256 in the centre
        public class GaussianBlur : KernelBase
        {
            protected double _sigma;
            public GaussianBlur(int size, double sigma) : base(size)
            {
                _sigma = sigma;
                this._kernel = new int[this._size, this._size];
                Fill();
            }
            public override void Fill()
            {
                int r = _size >> 1;
                for (int i = 0; i < _size; i++)
                    for (int k = 0; k < _size; k++)
                    {
                        double d2 = (i - r) * (i - r) + (k - r) * (k - r);
                        this._kernel[i, k] = (int)Math.Round(256 * Math.Exp(-d2 / (2 * _sigma * _sigma)));
                    }
            }
        }

        // subtractive unsharp: twice the image less its Gaussian blur, sum = the blur's sum
        public class UnSharp : GaussianBlur
        {
            public UnSharp(int size, double sigma) : base(size, sigma) { }
            public override void Fill()
            {
                base.Fill();
                int sum = 0;
                for (int i = 0; i < _size; i++)
                    for (int k = 0; k < _size; k++)
                    {
                        sum += this._kernel[i, k];
                        this._kernel[i, k] = -this._kernel[i, k];
                    }
                MiddleCell = MiddleCell + 2 * sum;
            }
        }

        public class Smooth : MeanKernel
        {
            public Smooth(int power) : base(3, power) { }
        }

        public class Blur5x5 : MeanKernel
        {
            public Blur5x5() : base(5, 0) { }
        }

        // Noise reduction along the centre row and column of a 7x7 kernel, the Orthogonal
        // filter's size: every weight positive, halving outward from 8 beside the centre, and the
        // power in the centre, so a larger power smooths less.
        public class OrthNoiseRedux : KernelBase
        {
            private int _power;
            public OrthNoiseRedux(int power) : base(7)
            {
                _power = power;
                this._kernel = new int[this._size, this._size];
                Fill();
            }
            public override void Fill()
            {
                int r = _size >> 1;
                for (int d = 1; d <= r; d++)
                {
                    this._kernel[r - d, r] = this._kernel[r + d, r] = 16 >> d;
                    this._kernel[r, r - d] = this._kernel[r, r + d] = 16 >> d;
                }
                MiddleCell = _power;
            }
        }

        // Deinterlace kernels mix each line with the lines above and below: k[row, col], the first
        // index vertical. The centre line keeps only the centre pixel, weighted by the power.
        public class Deinterlace3x3 : KernelBase
        {
            private int _power;
            protected int[][] _rows;    // the weights of the rows above and below the centre line
            public Deinterlace3x3(int power) : this(3, power, new int[][] { new int[] { 1, 2, 1 } }) { }
            protected Deinterlace3x3(int size, int power, int[][] rows) : base(size)
            {
                _power = power;
                _rows = rows;
                this._kernel = new int[this._size, this._size];
                Fill();
            }
            public override void Fill()
            {
                int r = _size >> 1;
                for (int d = 1; d <= r; d++)
                    for (int k = 0; k < _size; k++)
                        this._kernel[r - d, k] = this._kernel[r + d, k] = _rows[d - 1][k];
                for (int k = 0; k < _size; k++)
                    this._kernel[r, k] = 0;
                MiddleCell = _power;
            }
        }

        public class LightDeinterlace : Deinterlace3x3
        {
            public LightDeinterlace(int power) : base(3, power, new int[][] { new int[] { 0, 1, 0 } }) { }
        }

        public class Deinterlace5x5 : Deinterlace3x3
        {
            public Deinterlace5x5(int power)
                : base(5, power, new int[][] { new int[] { 1, 2, 2, 2, 1 }, new int[] { 0, 1, 1, 1, 0 } }) { }
        }

        public class Deinterlace5x5Classic : Deinterlace3x3
        {
            public Deinterlace5x5Classic(int power)
                : base(5, power, new int[][] { new int[] { 2, 2, 2, 2, 2 }, new int[] { 1, 1, 1, 1, 1 } }) { }
        }

        // vertical mix with a little of the centre line's neighbours
        public class MixedDeinterlace : Deinterlace3x3
        {
            public MixedDeinterlace() : base(3, 4, new int[][] { new int[] { 1, 2, 1 } }) { }
            public override void Fill()
            {
                base.Fill();
                this._kernel[1, 0] = this._kernel[1, 2] = 1;
            }
        }
        #endregion
}

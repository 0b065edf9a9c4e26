/*
 * Describes a sampled dataset: an x range with a linear or log scale, a step count, and an array
 * of columns, each naming a function or scalar and holding its sampled values. MCDatasetColumn and
 * MCDataset both serialize as tagged fields, with each value preceded by an Int32 field ID and the
 * block closed by FID_END. MCDataset writes its columns inline between its own fields. copyTo and
 * the copy constructors produce deep copies, so column objects and their value arrays are not
 * shared between source and copy. initializeColumnValues sizes every column to steps + 1 zeroed
 * values before they are filled in.
 */
using System;
using System.Collections.Generic;

namespace SelvaVel
{
    /// <summary>
    /// One column of a dataset; d_value stays null until values are read or initializeColumnValues
    /// allocates them.
    /// </summary>
    public class MCDatasetColumn
    {
        public string fctOrScalarName;
        public bool active;
        public MCDataColReOrImType reOrImType;
        public double[] d_value;
        public bool isComplex;

        public enum MCDataColReOrImType
        {
            UNSET = 0,
            REAL,
            IMAGINARY,
        }

        public MCDatasetColumn()
        {
            this.fctOrScalarName = string.Empty;
            this.active = false;
            // Both constructors start with REAL rather than UNSET.
            this.reOrImType = MCDataColReOrImType.REAL;
            this.isComplex = false;
            this.d_value = null;
        }

        public MCDatasetColumn(string n)
        {
            this.fctOrScalarName = n;
            this.active = false;
            this.reOrImType = MCDataColReOrImType.REAL;
            this.isComplex = false;
            this.d_value = null;
        }

        /// <summary>
        /// Works because copyTo assigns every field, so no field is left at its default.
        /// </summary>
        public MCDatasetColumn(MCDatasetColumn sc)
        {
            sc.copyTo(this);
        }

        public MCDatasetColumn getCopy()
        {
            MCDatasetColumn theCopy = new MCDatasetColumn();
            this.copyTo(theCopy);
            return theCopy;
        }

        public void copyTo(MCDatasetColumn cp)
        {
            cp.fctOrScalarName = this.fctOrScalarName;
            cp.active = this.active;
            cp.reOrImType = this.reOrImType;
            cp.isComplex = this.isComplex;
            // Clone gives the copy its own array of doubles; a null source array stays null.
            cp.d_value = (double[])this.d_value?.Clone();
        }

        /// <summary>
        /// Renames the column's referenced name through MCExpression.exchangeSymbols and returns
        /// that call's count. A null or empty name is skipped and gives 0.
        /// </summary>
        public int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
        {
            int m = 0;
            if (this.fctOrScalarName?.Length > 0)
            {
                m += MCExpression.exchangeSymbols(ref this.fctOrScalarName, oldSymbol, newSymbol);
            }
            return m;
        }

        public enum MCDatasetFid
        {
            FID_NAME = 1,
            FID_ACTIVE = 2,
            FID_REORIM_TYPE = 3,
            FID_VALUES = 4,
            FID_ISCOMPLEX = 5,
            FID_END = 999,
        }

        /// <summary>
        /// Writes every field in a fixed order, with the values as a count followed by that many
        /// doubles. A null array is written as count 0.
        /// </summary>
        public void writeToFile(System.IO.BinaryWriter binWriter)
        {
            binWriter.Write((int)MCDatasetFid.FID_NAME);
            binWriter.Write(this.fctOrScalarName);
            binWriter.Write((int)MCDatasetFid.FID_ACTIVE);
            binWriter.Write(this.active);
            binWriter.Write((int)MCDatasetFid.FID_REORIM_TYPE);
            binWriter.Write((int)this.reOrImType);
            binWriter.Write((int)MCDatasetFid.FID_ISCOMPLEX);
            binWriter.Write(this.isComplex);
            int steps = this.d_value == null ? 0 : this.d_value.Length;
            binWriter.Write((int)MCDatasetFid.FID_VALUES);
            binWriter.Write(steps);
            for (int i = 0; i < steps; i++)
            {
                binWriter.Write(this.d_value[i]);
            }
            binWriter.Write((int)MCDatasetFid.FID_END);
        }

        /// <summary>
        /// Reads tagged fields in any order until FID_END; fields that do not appear keep their
        /// current values. Returns false on an unknown field ID or a negative value count, and the
        /// stream stays positioned after the bytes already consumed.
        /// </summary>
        public bool readFromFile(System.IO.BinaryReader binReader)
        {
            for (MCDatasetFid fid = (MCDatasetFid)binReader.ReadInt32(); fid != MCDatasetFid.FID_END; fid = (MCDatasetFid)binReader.ReadInt32())
            {
                switch (fid)
                {
                    case MCDatasetFid.FID_END:
                        break;
                    case MCDatasetFid.FID_NAME:
                        this.fctOrScalarName = binReader.ReadString();
                        break;
                    case MCDatasetFid.FID_ACTIVE:
                        this.active = binReader.ReadBoolean();
                        break;
                    case MCDatasetFid.FID_REORIM_TYPE:
                        this.reOrImType = (MCDataColReOrImType)binReader.ReadInt32();
                        break;
                    case MCDatasetFid.FID_ISCOMPLEX:
                        this.isComplex = binReader.ReadBoolean();
                        break;
                    case MCDatasetFid.FID_VALUES:
                        {
                            int steps = binReader.ReadInt32();
                            if (steps < 0)
                            {
                                return false;
                            }
                            // Count 0 restores null, matching how writeToFile encodes a null
                            // array.
                            if (steps == 0)
                            {
                                this.d_value = null;
                            }
                            else
                            {
                                List<double> values = new List<double>();
                                for (int i = 0; i < steps; i++)
                                {
                                    values.Add(binReader.ReadDouble());
                                }
                                this.d_value = values.ToArray();
                            }
                            break;
                        }
                    default:
                        return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Two datasets are equal when their names match exactly; all other fields are ignored.
    /// </summary>
    public class MCDataset : IEquatable<MCDataset>
    {
        public string name;
        public MCDatasetScaleType scaleType;
        public const int Const_maxValidNameLength = 24;
        public const double Const_default_x_min = -3.142;
        public const double Const_default_x_max = 3.142;
        public double x_min;
        public double x_max;
        public const int Const_default_steps = 50;
        /// <summary>
        /// Number of intervals; initializeColumnValues allocates steps + 1 values per column.
        /// </summary>
        public int steps;
        /// <summary>
        /// Column count used by the constructors and by initializeColumnValues when column is null.
        /// A dataset read from a stream can hold a different count.
        /// </summary>
        public const int Const_nrOfColumns = 5;
        public MCDatasetColumn[] column;

        public enum MCDatasetScaleType
        {
            UNSET = 0,
            LINEAR,
            LOG,
        }

        public enum MCDatasetError
        {
            NOERROR = 0,
            ERROR_SIMPLIFIED_TYPE,
        }

        public MCDataset()
        {
            this.name = String.Empty;
            this.scaleType = MCDatasetScaleType.LINEAR;
            this.x_min = Const_default_x_min;
            this.x_max = Const_default_x_max;
            this.steps = Const_default_steps;
            this.column = new MCDatasetColumn[Const_nrOfColumns];
            for (int i = 0; i < Const_nrOfColumns; i++) this.column[i] = new MCDatasetColumn();
        }

        public MCDataset(string n)
        {
            this.name = n;
            this.scaleType = MCDatasetScaleType.LINEAR;
            this.x_min = Const_default_x_min;
            this.x_max = Const_default_x_max;
            this.steps = Const_default_steps;
            this.column = new MCDatasetColumn[Const_nrOfColumns];
            for (int i = 0; i < Const_nrOfColumns; i++) this.column[i] = new MCDatasetColumn();
        }

        public MCDataset(MCDataset sc)
        {
            sc.copyTo(this);
        }

        public MCDataset getCopy()
        {
            MCDataset theCopy = new MCDataset();
            this.copyTo(theCopy);
            return theCopy;
        }

        /// <summary>
        /// Deep copy: each column is rebuilt through the MCDatasetColumn copy constructor, so later
        /// edits to either dataset's columns stay separate.
        /// </summary>
        public void copyTo(MCDataset cp)
        {
            cp.name = this.name;
            cp.scaleType = this.scaleType;
            cp.x_min = this.x_min;
            cp.x_max = this.x_max;
            cp.steps = this.steps;
            if (this.column != null)
            {
                cp.column = new MCDatasetColumn[this.column.Length];
                for (int i = 0; i < this.column.Length; i++)
                {
                    cp.column[i] = new MCDatasetColumn(this.column[i]);
                }
            }
            else
            {
                cp.column = null;
            }
        }

        public bool Equals(MCDataset right)
        {
            return string.Compare(this.name, right.name) == 0;
        }

        /// <summary>
        /// Sums the replacement counts over all non-null columns; a null column array gives 0.
        /// </summary>
        public int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
        {
            int rc = 0;
            if (this.column != null)
            {
                for (int i = 0; i < this.column.Length; i++)
                {
                    if (this.column[i] != null)
                    {
                        rc += this.column[i].exchangeSymbolFromTo(oldSymbol, newSymbol);
                    }
                }
            }
            return rc;
        }

        public enum MCDatasetFid
        {
            FID_NAME = 1,
            FID_SCALETYPE = 2,
            FID_XMIN = 3,
            FID_XMAX = 4,
            FID_STEPS = 5,
            FID_COLUMNS = 6,
            FID_END = 999,
        }

        /// <summary>
        /// Writes the scalar fields, then the column count, each column's own tagged block inline,
        /// and finally FID_END. A null column array is written as count 0.
        /// </summary>
        public void writeToFile(System.IO.BinaryWriter binWriter)
        {
            binWriter.Write((int)MCDatasetFid.FID_NAME);
            binWriter.Write(this.name);
            binWriter.Write((int)MCDatasetFid.FID_SCALETYPE);
            binWriter.Write((int)this.scaleType);
            binWriter.Write((int)MCDatasetFid.FID_XMIN);
            binWriter.Write(this.x_min);
            binWriter.Write((int)MCDatasetFid.FID_XMAX);
            binWriter.Write(this.x_max);
            binWriter.Write((int)MCDatasetFid.FID_STEPS);
            binWriter.Write(this.steps);
            int nrCols = this.column == null ? 0 : this.column.Length;
            binWriter.Write((int)MCDatasetFid.FID_COLUMNS);
            binWriter.Write(nrCols);
            for (int i = 0; i < nrCols; i++)
            {
                this.column[i].writeToFile(binWriter);
            }
            binWriter.Write((int)MCDatasetFid.FID_END);
        }

        /// <summary>
        /// Reads fields until FID_END and returns false for a negative step count, a negative
        /// column count or an unknown field ID. For FID_COLUMNS each column reads its block from
        /// the same stream, so the column blocks must follow the count directly. A count of 0 sets
        /// column to null, which initializeColumnValues later replaces with the default five
        /// columns.
        /// </summary>
        public bool readFromFile(System.IO.BinaryReader binReader)
        {
            for (MCDatasetFid fid = (MCDatasetFid)binReader.ReadInt32(); fid != MCDatasetFid.FID_END; fid = (MCDatasetFid)binReader.ReadInt32())
            {
                switch (fid)
                {
                    case MCDatasetFid.FID_END:
                        break;
                    case MCDatasetFid.FID_NAME:
                        this.name = binReader.ReadString();
                        break;
                    case MCDatasetFid.FID_SCALETYPE:
                        this.scaleType = (MCDatasetScaleType)binReader.ReadInt32();
                        break;
                    case MCDatasetFid.FID_XMIN:
                        this.x_min = binReader.ReadDouble();
                        break;
                    case MCDatasetFid.FID_XMAX:
                        this.x_max = binReader.ReadDouble();
                        break;
                    case MCDatasetFid.FID_STEPS:
                        this.steps = binReader.ReadInt32();
                        if (this.steps < 0)
                        {
                            return false;
                        }
                        break;
                    case MCDatasetFid.FID_COLUMNS:
                        {
                            int nrCols = binReader.ReadInt32();
                            if (nrCols < 0)
                            {
                                return false;
                            }
                            if (nrCols == 0)
                            {
                                this.column = null;
                            }
                            else
                            {
                                List<MCDatasetColumn> cols = new List<MCDatasetColumn>();
                                for (int i = 0; i < nrCols; i++)
                                {
                                    MCDatasetColumn col = new MCDatasetColumn();
                                    col.readFromFile(binReader);
                                    cols.Add(col);
                                }
                                this.column = cols.ToArray();
                            }
                            break;
                        }
                    default:
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Delegates to MCExpression.isValidName with a 24-character limit and returns true only
        /// for NOERROR; rc_str is passed by reference to that check.
        /// </summary>
        public static bool isValidName(string n, ref string rc_str)
        {
            return MCExpression.isValidName(n, ref rc_str, null, Const_maxValidNameLength) == MCExpression.MCExprNameError.NOERROR ? true : false;
        }

        /// <summary>
        /// Gives every column steps + 1 values, all zeroed, e.g. steps = 50 gives 51 values per
        /// column. Every entry in column must be non-null.
        /// </summary>
        public void initializeColumnValues()
        {
            if (this.column == null)
            {
                this.column = new MCDatasetColumn[Const_nrOfColumns];
                for (int i = 0; i < Const_nrOfColumns; i++) this.column[i] = new MCDatasetColumn();
            }
            for (int i = 0; i < this.column.Length; i++)
            {
                // After steps has changed, a length mismatch forces a new array; otherwise the
                // existing array is reused and only cleared.
                if (this.column[i].d_value == null || this.column[i].d_value.Length != this.steps + 1)
                {
                    this.column[i].d_value = new double[this.steps + 1];
                }
                Array.Clear(this.column[i].d_value, 0, this.column[i].d_value.Length);
            }
        }
    }
}

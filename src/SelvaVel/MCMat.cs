/*
 * Holds a named grid of MCScalar values, with a flag for 3D vectors, and provides static
 * linear-algebra routines that write into matrices the caller supplies. Each routine returns an
 * MCMatError status; a result matrix whose shape is wrong is rebuilt with clearAndDestroy followed
 * by allocate. When an MCExpressionSimplify is passed, most arithmetic routines hand the work to
 * MCMatSymbolic. solve is the central dispatcher, and inverse, the pseudo-inverses and the
 * eigenvector routines are built on it. determinant chooses between cofactor expansion and LU
 * factorisation, and both eigenvalue routines check their results against the trace and the
 * determinant. Long loops call MCTask.throwIfCancellationRequested so that a running task can be
 * cancelled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;

namespace SelvaVel
{
	public partial class MCMat : IEquatable<MCMat>
	{
		/// <summary>
		/// Chooses the algorithm that solve dispatches to. The GSV, ESV and SOR members are the
		/// iterative ones, and SYMBOLIC_DET is the symbolic one (see isIterativeSolver and
		/// isSymbolicSolver).
		/// </summary>
		public enum MCMatSolveAlg
		{
			SOLVE_TYPE_G = 0,
			SOLVE_TYPE_GJ = 1,
			SOLVE_TYPE_GP = 2,
			SOLVE_TYPE_GJP = 3,
			SOLVE_TYPE_INVERSE = 4,
			SOLVE_TYPE_DET = 5,
			SOLVE_TYPE_LR = 6,
			SOLVE_TYPE_GSV = 7,
			SOLVE_TYPE_ESV = 8,
			SOLVE_TYPE_SOR = 9,
			SOLVE_TYPE_SYMBOLIC_DET = 10,
			/// <summary>
			/// Both DEFAULT members have the value 3, so they are aliases of SOLVE_TYPE_GJP and
			/// reach the SOLVE_TYPE_GJP case in solve's switch.
			/// </summary>
			INVERSE_SOLVE_TYPE_DEFAULT = 3,
			SOLVE_TYPE_DEFAULT = 3
		}

		/// <summary>
		/// Status codes returned by the static routines. NOERROR is 0, and the negative values sit
		/// apart from the positive ERROR_ codes.
		/// </summary>
		public enum MCMatError
		{
			CANCELLED_BY_USER = -3,
			EXCEPTION = -2,
			UNDEF = -1,
			NOERROR = 0,
			ERROR_SIZE_ROWCOLUMN = 1,
			ERROR_UNKNOWN_METHOD = 2,
			ERROR_NUMERICAL_METHOD = 3,
			ERROR_SINGULARITY = 4,
			ERROR_ILL_CONDITIONED = 5,
			ERROR_IDENTICAL_MATRICES = 6,
			ERROR_3DVECTOR_CONFLICT = 7,
			ERROR_INCONSISTENT_STATE = 8,
			ERROR_NOT_CONVERGENT_YET = 9,
			ERROR_INVALID_METHOD_CALL = 10,
			ERROR_TYPE_NOT_REAL_OR_DRAFT = 11,
			ERROR_RESULT_APPARENTLY_FALSE = 12,
			ERROR_SIZE_NOT_QUADRATIC = 13,
			ERROR_SIMPLIFIED_TYPE = 14,
			ERROR_EVAL_TYPE = 15,
			ERROR_TYPE_IS_DRAFT = 16,
			ERROR_SIZE_OUT_OF_RANGE = 17,
			ERROR_POLYNOM_DETECTION = 18,
			ERROR_IN_NULL_DETECTION = 19,
			ERROR_IN_EIGENVALUEPROBLEM = 20,
			ERROR_DETERMINANT_NO_SCALAR = 21,
			ERROR_NOT_VECTOR = 22,
			ERROR_NULL_VECTOR = 23,
			ERROR_LIST_SIZE = 24
		}

		/// <summary>
		/// DET_TYPE_DEFAULT has the value 0 and so means SMART_NUMERIC, which determinant resolves
		/// by matrix size.
		/// </summary>
		public enum MCMatDetAlg
		{
			DET_TYPE_SMART_NUMERIC = 0,
			DET_TYPE_RECURSIVE_DEF = 1,
			DET_TYPE_LR = 2,
			DET_TYPE_SYMBOLIC = 3,
			DET_TYPE_DEFAULT = 0
		}

		/// <summary>
		/// Field tags of the binary format. With implicit numbering FID_ROWS is 2, FID_COLUMNS 3,
		/// FID_MATRIX_VALUES 4 and FID_3DVECTOR 5. writeToFile writes these numbers as int
		/// literals, so renumbering the enum would break reading of existing files.
		/// </summary>
		public enum MCMatFid
		{
			FID_NAME = 1,
			FID_ROWS,
			FID_COLUMNS,
			FID_MATRIX_VALUES,
			FID_3DVECTOR,
			FID_END = 999
		}

		/// <summary>
		/// DEFAULT has the value 1, so it aliases POLYNOM.
		/// </summary>
		public enum MCMatEigenvalueAlg
		{
			UNDEF = -1,
			QR = 0,
			POLYNOM = 1,
			DEFAULT = 1
		}

		/// <summary>
		/// DEFAULT has the value 1, so it aliases SECOND_ALG_PSEUDOINVERSE.
		/// </summary>
		public enum MCMatEigenvectorAlg
		{
			UNDEF = -1,
			FIRST_ALG_SET_GJP = 0,
			SECOND_ALG_PSEUDOINVERSE = 1,
			DEFAULT = 1
		}

		/// <summary>
		/// Result of getMatrixType. DRAFT outranks COMPLEX, which outranks REAL.
		/// </summary>
		public enum MCMatValueType
		{
			REAL = 1,
			COMPLEX,
			DRAFT
		}

		public enum MCMatNrToSet
		{
			/// <summary>
			/// The value -1 matches the nrToSet == -1 test in
			/// solve_GJP_WithSingularityAndUnitVectors, which fixes every singular unknown.
			/// </summary>
			ALL = -1
		}

		public string name;

		/// <summary>
		/// Indexed [row, column]. It is null for an empty matrix, and allocate creates every
		/// element as null.
		/// </summary>
		public MCScalar[,] m;

		/// <summary>
		/// rows and columns are kept equal to m's dimensions by allocate and clearAndDestroy, and
		/// every loop bounds its indices with them.
		/// </summary>
		public int rows;

		public int columns;

		/// <summary>
		/// The method signatures repeat 1E-15 as a literal default instead of referring to these
		/// tolerance constants, so editing the constants changes no default.
		/// </summary>
		private const double Const_zero_Tolerance = 1E-15;

		private const double Const_solve_Tolerance_Default = 1E-15;

		private const double Const_inverse_solve_Tolerance_Default = 1E-15;

		private const double Const_det_tolerance_Default = 1E-15;

		/// <summary>
		/// inverse passes 20, 1.0 and 1.0 to solve as literals, matching these iteration defaults.
		/// </summary>
		private const int Const_solve_maxIterationSteps_Default = 20;

		private const double Const_solve_PercentDelta_Default = 1.0;

		private const double Const_solve_RelaxationFactor_Default = 1.0;

		/// <summary>
		/// determinant compares against the literal 5, not this constant, when choosing cofactor
		/// expansion for small matrices.
		/// </summary>
		private const int Const_algDet_SizeThreshold_Smart_Default = 5;

		/// <summary>
		/// The eigenvalue checks use 0.05 as the allowed relative deviation of the eigenvalue sum
		/// and product from the trace and the determinant; eigenvector scaling uses the same
		/// literal as its smallest fraction that counts.
		/// </summary>
		private const double Const_eigenvalue_valid_threshold = 0.05;

		/// <summary>
		/// The eigenvalue checks use 0.01 as a literal for the absolute limit when the trace or the
		/// determinant is itself below tolerance.
		/// </summary>
		private const double Const_eigenvalue_valid_zero_threshold = 0.01;

		private const double Const_eigenvector_unitvalue = 1.0;

		public const int Const_minNrOfRowsAndColumns = 1;

		/// <summary>
		/// allocate enforces the bounds 1 and 200 as literals.
		/// </summary>
		public const int Const_maxNrOfRowsAndColumns = 200;

		/// <summary>
		/// Marks a column vector used as a 3D vector. The 3D operations read rows 0 to 2 and, when
		/// a fourth row exists, set it to 1.
		/// </summary>
		public bool is3dVector { get; set; }

		private static double sqr(double x)
		{
			return x * x;
		}

		public MCMat()
		{
			name = string.Empty;
			rows = 0;
			columns = 0;
			m = null;
			is3dVector = false;
		}

		public MCMat(string n)
		{
			name = n;
			rows = 0;
			columns = 0;
			m = null;
			is3dVector = false;
		}

		/// <summary>
		/// allocate throws when r or c lies outside 1..200, and it leaves every element null until
		/// a fill or copy sets it.
		/// </summary>
		public MCMat(string n, int r, int c, bool i3dV = false)
		{
			name = n;
			allocate(r, c);
			is3dVector = i3dV;
		}

		/// <summary>
		/// Here this starts with 0 rows, so copyTo allocates the size of A before copying every
		/// element.
		/// </summary>
		public MCMat(MCMat A)
		{
			A.copyTo(this);
		}

		public MCMat getCopy()
		{
			MCMat copy = new MCMat();
			copyTo(copy);
			return copy;
		}

		/// <summary>
		/// The target is reallocated only on a shape mismatch. Otherwise its array is kept and each
		/// element is replaced by a new MCScalar built from the source element.
		/// </summary>
		public void copyTo(MCMat cp)
		{
			if (cp.rows != rows || cp.columns != columns)
			{
				cp.clearAndDestroy();
				cp.allocate(rows, columns);
			}
			cp.name = name;
			for (int i = 0; i < rows; i++)
			{
				for (int j = 0; j < columns; j++)
				{
					cp.m[i, j] = new MCScalar(m[i, j]);
				}
			}
			cp.is3dVector = is3dVector;
		}

		/// <summary>
		/// Copies only the overlapping top-left block into elements that already exist. Cells
		/// outside the overlap keep their values, and neither matrix is resized.
		/// </summary>
		public void getSharedDataFrom(MCMat A)
		{
			int minRows = Math.Min(rows, A.rows);
			int minColumns = Math.Min(columns, A.columns);
			for (int i = 0; i < minRows; i++)
			{
				for (int j = 0; j < minColumns; j++)
				{
					A.m[i, j].copyTo(m[i, j]);
				}
			}
		}

		/// <summary>
		/// On a shape mismatch this matrix is resized and zero-filled first, because
		/// getNumericValueFrom needs existing elements. Values are still copied, but
		/// ERROR_SIZE_ROWCOLUMN reports the resize.
		/// </summary>
		public MCMatError getNumericValuesFrom(MCMat A)
		{
			MCMatError result = MCMatError.NOERROR;
			if (rows != A.rows || columns != A.columns)
			{
				clearAndDestroy();
				allocate(A.rows, A.columns);
				emptyFill(this);
				result = MCMatError.ERROR_SIZE_ROWCOLUMN;
			}
			for (int i = 0; i < A.rows; i++)
			{
				for (int j = 0; j < A.columns; j++)
				{
					m[i, j].getNumericValueFrom(A.m[i, j]);
				}
			}
			return result;
		}

		/// <summary>
		/// Equality depends only on the names, so two matrices with different contents but the same
		/// name are equal.
		/// </summary>
		public bool Equals(MCMat right)
		{
			return string.Compare(name, right.name) == 0;
		}

		/// <summary>
		/// Only the column count is tested, so a 1×1 matrix counts as a vector.
		/// </summary>
		public bool isVector()
		{
			return columns == 1;
		}

		public bool isQuadratic()
		{
			return rows == columns;
		}

		public bool isNullVector(double tolerance = 1E-15)
		{
			return isNullMatrix(tolerance);
		}

		/// <summary>
		/// For a 3D vector only the first three rows are tested, so the fourth entry, kept at 1,
		/// does not make the vector non-null.
		/// </summary>
		public bool isNullMatrix(double tolerance = 1E-15)
		{
			int nrOfRows = (is3dVector ? 3 : rows);
			for (int i = 0; i < nrOfRows; i++)
			{
				for (int j = 0; j < columns; j++)
				{
					if (MCScalar.abs(m[i, j]) > tolerance)
					{
						return false;
					}
				}
			}
			return true;
		}

		public bool checkForEndlessLoop(MCExpression mcExpression, string t)
		{
			for (int i = 0; i < rows; i++)
			{
				for (int j = 0; j < columns; j++)
				{
					if (m[i, j].checkForEndlessLoop(mcExpression, t))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Starts from the element count and subtracts every zero element. For a 4-row 3D vector it
		/// also subtracts one when the fourth entry is nonzero, so that entry is not counted.
		/// </summary>
		public int nrOfNotZeroes(MCOptions mcOpt)
		{
			int count = rows * columns;
			for (int i = 0; i < rows; i++)
			{
				for (int j = 0; j < columns; j++)
				{
					if (m[i, j].isZero(mcOpt))
					{
						count--;
					}
				}
			}
			if (is3dVector && rows == 4 && !m[3, 0].isZero(mcOpt))
			{
				count--;
			}
			return count;
		}

		public bool goesForRightInverse()
		{
			return rows < columns;
		}

		public bool goesForLeftInverse()
		{
			return rows > columns;
		}

		/// <summary>
		/// A DRAFT element returns at once, while a COMPLEX element only records the type and
		/// scanning goes on. A DRAFT element after a COMPLEX one therefore still yields DRAFT.
		/// </summary>
		public MCMatValueType getMatrixType()
		{
			MCMatValueType result = MCMatValueType.REAL;
			for (int i = 0; i < rows; i++)
			{
				for (int j = 0; j < columns; j++)
				{
					if (m[i, j].valueType == MCScalar.MCScalarValueType.COMPLEX)
					{
						result = MCMatValueType.COMPLEX;
					}
					else if (m[i, j].scalarType == MCScalar.MCScalarType.DRAFT)
					{
						result = MCMatValueType.DRAFT;
						return result;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Leaves the name unchanged. Callers use this together with allocate to reshape a result
		/// matrix.
		/// </summary>
		public void clearAndDestroy()
		{
			rows = 0;
			columns = 0;
			m = null;
			is3dVector = false;
		}

		/// <summary>
		/// The exception message names the requested r and c along with the bounds 1 and 200, and
		/// rows and columns stay unchanged when it is thrown.
		/// </summary>
		public void allocate(int r, int c)
		{
			if (r < 1 || r > 200 || c < 1 || c > 200)
			{
				throw new Exception("Fehler in einer Matrix-Definition:\r\n\nDie Anzahl der Reihen [" + r.ToString() + "] oder der Spalten [" + c.ToString() + "] liegt nicht zwischen dem festgelegten Minimum [" + 1.ToString() + "] und Maximum [" + 200.ToString() + "]!");
			}
			m = new MCScalar[r, c];
			rows = r;
			columns = c;
		}

		/// <summary>
		/// Returns the total that the elements report; on an empty matrix (m null) it returns 0.
		/// </summary>
		public int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
		{
			int count = 0;
			if (m != null)
			{
				for (int i = 0; i < rows; i++)
				{
					for (int j = 0; j < columns; j++)
					{
						count += m[i, j].exchangeSymbolFromTo(oldSymbol, newSymbol);
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Writes the sequence tag 1 name, tag 2 rows, tag 3 columns, tag 4 and the elements row by
		/// row, tag 5 and the flag, then 999. readFromFile depends on rows and columns coming
		/// before tag 4.
		/// </summary>
		public void writeToFile(BinaryWriter binWriter)
		{
			binWriter.Write(1);
			binWriter.Write(name);
			binWriter.Write(2);
			binWriter.Write(rows);
			binWriter.Write(3);
			binWriter.Write(columns);
			binWriter.Write(4);
			for (int i = 0; i < rows; i++)
			{
				for (int j = 0; j < columns; j++)
				{
					m[i, j].writeToFile(binWriter);
				}
			}
			binWriter.Write(5);
			binWriter.Write(is3dVector);
			binWriter.Write(999);
		}

		/// <summary>
		/// Reads tagged fields until FID_END. An unknown tag returns false. When the value tag
		/// arrives with a zero row or column count, m is left null.
		/// </summary>
		public bool readFromFile(BinaryReader binReader)
		{
			int readRows = 0;
			int readColumns = 0;
			for (MCMatFid fid = (MCMatFid)binReader.ReadInt32(); fid != MCMatFid.FID_END; fid = (MCMatFid)binReader.ReadInt32())
			{
				switch (fid)
				{
				default:
					return false;
				case MCMatFid.FID_END:
					return true;
				case MCMatFid.FID_NAME:
					name = binReader.ReadString();
					break;
				case MCMatFid.FID_ROWS:
					readRows = binReader.ReadInt32();
					break;
				case MCMatFid.FID_COLUMNS:
					readColumns = binReader.ReadInt32();
					break;
				case MCMatFid.FID_MATRIX_VALUES:
					if (readRows == 0 || readColumns == 0)
					{
						rows = readRows;
						columns = readColumns;
						m = null;
						break;
					}
					// allocate throws when the stored counts lie outside 1..200, so a corrupted
					// header surfaces as an exception rather than a false return.
					allocate(readRows, readColumns);
					for (int i = 0; i < rows; i++)
					{
						for (int j = 0; j < columns; j++)
						{
							m[i, j] = new MCScalar();
							m[i, j].readFromFile(binReader);
						}
					}
					break;
				case MCMatFid.FID_3DVECTOR:
					is3dVector = binReader.ReadBoolean();
					break;
				}
			}
			return true;
		}

		/// <summary>
		/// Lets each element apply the tolerance from mcOpt. The eigenvalue routines call this to
		/// clean up their result vectors.
		/// </summary>
		public void alterWithTolerance(MCOptions mcOpt)
		{
			for (int i = 0; i < rows; i++)
			{
				for (int j = 0; j < columns; j++)
				{
					m[i, j].alterWithTolerance(mcOpt);
				}
			}
		}

		/// <summary>
		/// Draft matrices are skipped and return 0. For every other matrix each element is updated
		/// with infoStr extended by its index, such as " Element [1,2]", and the counts are summed.
		/// </summary>
		public int valueUpdate(MCExpressionEval mcExpressionEval, string infoStr = "")
		{
			int count = 0;
			if (getMatrixType() == MCMatValueType.DRAFT)
			{
				return 0;
			}
			for (int i = 0; i < rows; i++)
			{
				for (int j = 0; j < columns; j++)
				{
					count += m[i, j].valueUpdate(mcExpressionEval, infoStr + " Element [" + i.ToString() + "," + j.ToString() + "]");
				}
			}
			return count;
		}

		/// <summary>
		/// Replaces every element with a new zero. A 4-row 3D vector gets its fourth entry set to
		/// 1, so a "zero" 3D vector is (0,0,0,1).
		/// </summary>
		public static void emptyFill(MCMat A)
		{
			for (int i = 0; i < A.rows; i++)
			{
				for (int j = 0; j < A.columns; j++)
				{
					A.m[i, j] = new MCScalar(0.0);
				}
			}
			if (A.is3dVector && A.rows == 4)
			{
				A.m[3, 0].d_value = 1.0;
			}
		}

		/// <summary>
		/// Puts 1 where i == j and 0 elsewhere. For a non-square matrix this sets only the diagonal
		/// cells that exist.
		/// </summary>
		public static void unitFill(MCMat A)
		{
			for (int i = 0; i < A.rows; i++)
			{
				for (int j = 0; j < A.columns; j++)
				{
					A.m[i, j] = new MCScalar((i == j) ? 1.0 : 0.0);
				}
			}
		}

		/// <summary>
		/// A and B may be the same matrix (rightInverse conjugates AT in place), because each
		/// element is read before it is written. For a 3D source the fourth entry is reset to 1 and
		/// the flag is copied.
		/// </summary>
		public static MCMatError conjugate(MCMat A, MCMat B)
		{
			MCMatError result = MCMatError.NOERROR;
			if (B.rows != A.rows || B.columns != A.columns)
			{
				B.clearAndDestroy();
				B.allocate(A.rows, A.columns);
			}
			for (int i = 0; i < A.rows; i++)
			{
				for (int j = 0; j < A.columns; j++)
				{
					B.m[i, j] = MCScalar.conjugate(A.m[i, j]);
				}
			}
			if (A.is3dVector)
			{
				if (B.rows == 4)
				{
					B.m[3, 0] = new MCScalar(1.0);
				}
				B.is3dVector = true;
			}
			return result;
		}

		/// <summary>
		/// In-place transposition is allowed only for square matrices. For those, the shapes
		/// already match, so nothing is reallocated before the swap.
		/// </summary>
		public static MCMatError transpose(MCMat A, MCMat B)
		{
			if (A == B && !A.isQuadratic())
			{
				return MCMatError.ERROR_SIZE_ROWCOLUMN;
			}
			if (B.rows != A.columns || B.columns != A.rows)
			{
				B.clearAndDestroy();
				B.allocate(A.columns, A.rows);
			}
			if (A == B)
			{
				for (int i = 0; i < A.rows; i++)
				{
					for (int j = 0; j < A.columns; j++)
					{
						// Swapping only where i > j visits each off-diagonal pair once. Swapping
						// at every position would undo every exchange.
						if (i > j)
						{
							MCScalar tmp = new MCScalar(A.m[i, j]);
							B.m[i, j] = new MCScalar(A.m[j, i]);
							B.m[j, i] = tmp;
						}
					}
				}
			}
			else
			{
				for (int k = 0; k < A.rows; k++)
				{
					for (int l = 0; l < A.columns; l++)
					{
						B.m[l, k] = new MCScalar(A.m[k, l]);
					}
				}
			}
			return MCMatError.NOERROR;
		}

		/// <summary>
		/// Returns the largest |A−B| and where it occurs, or -1 when the shapes differ. Because
		/// &gt; is strict, the first cell in row-major order wins ties; for equal matrices that is
		/// (0,0) with distance 0.
		/// </summary>
		public static double getMaxDistance(MCMat A, MCMat B, out int[] rowColIndex)
		{
			double maxDistance = -1.0;
			rowColIndex = new int[2];
			if (A.rows != B.rows || A.columns != B.columns)
			{
				return maxDistance;
			}
			for (int i = 0; i < A.rows; i++)
			{
				for (int j = 0; j < A.columns; j++)
				{
					double distance = MCScalar.abs(A.m[i, j] - B.m[i, j]);
					if (distance > maxDistance)
					{
						maxDistance = distance;
						rowColIndex[0] = i;
						rowColIndex[1] = j;
					}
				}
			}
			return maxDistance;
		}

		/// <summary>
		/// Places the vectors, plus BToCheck when given, as columns of one matrix and checks that
		/// matrix for full column rank. An empty list returns NOERROR, and ERROR_SINGULARITY means
		/// the vectors are dependent.
		/// </summary>
		public static MCMatError isLinearIndependent(List<MCMat> vectorList, MCMat BToCheck, double tolerance = 1E-15)
		{
			if (vectorList == null)
			{
				return MCMatError.ERROR_NULL_VECTOR;
			}
			if (vectorList.Count == 0)
			{
				return MCMatError.NOERROR;
			}
			// A 3D vector counts as having dimension 3, so its fourth entry takes no part in the
			// check.
			int dim = (vectorList[0].is3dVector ? 3 : vectorList[0].rows);
			foreach (MCMat vector in vectorList)
			{
				if (!vector.isVector())
				{
					return MCMatError.ERROR_NOT_VECTOR;
				}
				if ((vector.is3dVector ? 3 : vector.rows) != dim)
				{
					return MCMatError.ERROR_SIZE_ROWCOLUMN;
				}
			}
			if (BToCheck != null)
			{
				if (!BToCheck.isVector())
				{
					return MCMatError.ERROR_NOT_VECTOR;
				}
				if ((BToCheck.is3dVector ? 3 : BToCheck.rows) != dim)
				{
					return MCMatError.ERROR_SIZE_ROWCOLUMN;
				}
			}
			int nrOfColumns = ((BToCheck != null) ? (vectorList.Count + 1) : vectorList.Count);
			MCMat checkMat = new MCMat("LinIndependenceCheck", dim, nrOfColumns);
			int col = 0;
			foreach (MCMat vector in vectorList)
			{
				for (int i = 0; i < checkMat.rows; i++)
				{
					// The element objects are shared with the input vectors, not copied. The
					// matrix overload eliminates on a copy, so the inputs stay untouched.
					checkMat.m[i, col] = vector.m[i, 0];
				}
				col++;
			}
			if (BToCheck != null)
			{
				for (int j = 0; j < checkMat.rows; j++)
				{
					checkMat.m[j, col] = BToCheck.m[j, 0];
				}
				col++;
			}
			return isLinearIndependent(checkMat, tolerance);
		}

		/// <summary>
		/// Gaussian elimination with partial pivoting on a copy. A column that finds no pivot above
		/// tolerance among the unused rows means dependence. For example, the columns (1,2) and
		/// (2,4): column 0 pivots on row 1, row 0 becomes 2−0.5·4 = 0, and column 1 then fails.
		/// </summary>
		public static MCMatError isLinearIndependent(MCMat A, double tolerance = 1E-15)
		{
			// More columns than rows can never be independent, so this case is reported as a size
			// error before any elimination.
			if (A.rows < A.columns)
			{
				return MCMatError.ERROR_SIZE_ROWCOLUMN;
			}
			MCMatError result = MCMatError.NOERROR;
			// pivotRow maps a column to the row chosen for it, and rowPivotColumn maps a row back
			// to its column, with -1 meaning unused. Rows are never swapped physically.
			int[] pivotRow = new int[A.columns];
			int[] rowPivotColumn = new int[A.rows];
			MCMat work = new MCMat(A);
			for (int i = 0; i < A.columns; i++)
			{
				pivotRow[i] = -1;
			}
			for (int j = 0; j < A.rows; j++)
			{
				rowPivotColumn[j] = -1;
			}
			for (int k = 0; k < work.columns; k++)
			{
				double maxAbs = 0.0;
				for (int l = 0; l < work.rows; l++)
				{
					// Because < is strict, the first row with the largest magnitude wins ties.
					// Rows already used as pivots are excluded.
					if (rowPivotColumn[l] == -1 && maxAbs < MCScalar.abs(work.m[l, k]))
					{
						maxAbs = MCScalar.abs(work.m[l, k]);
						pivotRow[k] = l;
					}
				}
				if (pivotRow[k] == -1 || maxAbs <= tolerance)
				{
					result = MCMatError.ERROR_SINGULARITY;
					break;
				}
				rowPivotColumn[pivotRow[k]] = k;
				for (int l = 0; l < work.rows; l++)
				{
					if (rowPivotColumn[l] == -1)
					{
						// Only rows that are not yet pivots are reduced, and columns left of k are
						// not touched because their entries are already zero.
						MCScalar factor = work.m[l, k] / work.m[pivotRow[k], k];
						work.m[l, k] = new MCScalar(0.0);
						for (int c = k + 1; c < work.columns; c++)
						{
							work.m[l, c] = work.m[l, c] - factor * work.m[pivotRow[k], c];
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Rank by elimination with partial pivoting on a copy: every column that still finds a
		/// pivot above tolerance among the unused rows counts once.
		/// </summary>
		public static MCMatError rankOfMat(MCMat A, double tolerance, out int rank)
		{
			// rank is set before any work, so it is 0 whatever happens. This routine always
			// returns NOERROR.
			rank = 0;
			int[] rowPivotColumn = new int[A.rows];
			MCMat work = new MCMat(A);
			for (int j = 0; j < A.rows; j++)
			{
				rowPivotColumn[j] = -1;
			}
			for (int k = 0; k < work.columns; k++)
			{
				double maxAbs = 0.0;
				int pivotRow = -1;
				for (int l = 0; l < work.rows; l++)
				{
					if (rowPivotColumn[l] == -1 && maxAbs < MCScalar.abs(work.m[l, k]))
					{
						maxAbs = MCScalar.abs(work.m[l, k]);
						pivotRow = l;
					}
				}
				// A column without a usable pivot adds nothing to the rank, and elimination
				// carries on with the next column. For [[1,2],[2,4]] the rank comes out as 1.
				if (pivotRow == -1 || maxAbs <= tolerance)
				{
					continue;
				}
				rowPivotColumn[pivotRow] = k;
				rank++;
				for (int l = 0; l < work.rows; l++)
				{
					if (rowPivotColumn[l] == -1)
					{
						MCScalar factor = work.m[l, k] / work.m[pivotRow, k];
						work.m[l, k] = new MCScalar(0.0);
						for (int c = k + 1; c < work.columns; c++)
						{
							work.m[l, c] = work.m[l, c] - factor * work.m[pivotRow, c];
						}
					}
				}
			}
			return MCMatError.NOERROR;
		}

		/// <summary>
		/// With a simplifier the whole operation goes to MCMatSymbolic. When both operands are 3D
		/// vectors, only their first three components are added. Otherwise the shapes must match,
		/// and C is resized to A's shape.
		/// </summary>
		public static MCMatError add(MCMat A, MCMat B, MCMat C, MCExpressionSimplify mcExpressionSimplify = null, int level = 0)
		{
			if (mcExpressionSimplify != null)
			{
				return MCMatSymbolic.add(mcExpressionSimplify, A, B, C, level);
			}
			if (A.is3dVector && B.is3dVector)
			{
				return add3D(A, B, C);
			}
			if (B.rows != A.rows || B.columns != A.columns)
			{
				return MCMatError.ERROR_SIZE_ROWCOLUMN;
			}
			if (C.rows != A.rows || C.columns != A.columns)
			{
				C.clearAndDestroy();
				C.allocate(A.rows, A.columns);
			}
			for (int i = 0; i < A.rows; i++)
			{
				for (int j = 0; j < A.columns; j++)
				{
					// C may be A or B, because each element is read before it is written.
					C.m[i, j] = A.m[i, j] + B.m[i, j];
				}
			}
			return MCMatError.NOERROR;
		}

		/// <summary>
		/// Adds components 0 to 2 and, when C has four rows, sets the fourth to 1. The result is
		/// always marked as a 3D vector.
		/// </summary>
		public static MCMatError add3D(MCMat A, MCMat B, MCMat C, MCExpressionSimplify mcExpressionSimplify = null, int level = 0)
		{
			if (mcExpressionSimplify != null)
			{
				return MCMatSymbolic.add3D(mcExpressionSimplify, A, B, C, level);
			}
			if (!A.is3dVector || !B.is3dVector)
			{
				return MCMatError.ERROR_3DVECTOR_CONFLICT;
			}
			if (C.rows != A.rows || C.columns != A.columns)
			{
				C.clearAndDestroy();
				C.allocate(A.rows, A.columns);
			}
			C.m[0, 0] = A.m[0, 0] + B.m[0, 0];
			C.m[1, 0] = A.m[1, 0] + B.m[1, 0];
			C.m[2, 0] = A.m[2, 0] + B.m[2, 0];
			if (C.rows == 4)
			{
				C.m[3, 0] = new MCScalar(1.0);
			}
			C.is3dVector = true;
			return MCMatError.NOERROR;
		}

		/// <summary>
		/// Same dispatch and shape rules as add. When A == B the result is filled with zeros
		/// instead of subtracting.
		/// </summary>
		public static MCMatError minus(MCMat A, MCMat B, MCMat C, MCExpressionSimplify mcExpressionSimplify = null, int level = 0)
		{
			if (mcExpressionSimplify != null)
			{
				return MCMatSymbolic.minus(mcExpressionSimplify, A, B, C, level);
			}
			if (A.is3dVector && B.is3dVector)
			{
				return minus3D(A, B, C);
			}
			if (B.rows != A.rows || B.columns != A.columns)
			{
				return MCMatError.ERROR_SIZE_ROWCOLUMN;
			}
			if (C.rows != A.rows || C.columns != A.columns)
			{
				C.clearAndDestroy();
				C.allocate(A.rows, A.columns);
			}
			if (A == B)
			{
				emptyFill(C);
			}
			else
			{
				for (int i = 0; i < A.rows; i++)
				{
					for (int j = 0; j < A.columns; j++)
					{
						C.m[i, j] = A.m[i, j] - B.m[i, j];
					}
				}
			}
			return MCMatError.NOERROR;
		}

		public static MCMatError minus3D(MCMat A, MCMat B, MCMat C, MCExpressionSimplify mcExpressionSimplify = null, int level = 0)
		{
			if (mcExpressionSimplify != null)
			{
				return MCMatSymbolic.minus3D(mcExpressionSimplify, A, B, C, level);
			}
			if (!A.is3dVector || !B.is3dVector)
			{
				return MCMatError.ERROR_3DVECTOR_CONFLICT;
			}
			if (C.rows != A.rows || C.columns != A.columns)
			{
				C.clearAndDestroy();
				C.allocate(A.rows, A.columns);
			}
			// When A == B, emptyFill produces zeros. The fourth entry is then set to 1 below in
			// either branch.
			if (A == B)
			{
				emptyFill(C);
			}
			else
			{
				C.m[0, 0] = A.m[0, 0] - B.m[0, 0];
				C.m[1, 0] = A.m[1, 0] - B.m[1, 0];
				C.m[2, 0] = A.m[2, 0] - B.m[2, 0];
			}
			if (C.rows == 4)
			{
				C.m[3, 0] = new MCScalar(1.0);
			}
			C.is3dVector = true;
			return MCMatError.NOERROR;
		}

		/// <summary>
		/// Multiplies each element by lambda. A 3D vector goes to scalarProduct3D, which leaves the
		/// fourth entry at 1.
		/// </summary>
		public static MCMatError scalarProduct(MCMat A, MCScalar lambda, MCMat C, MCExpressionSimplify mcExpressionSimplify = null, int level = 0)
		{
			if (mcExpressionSimplify != null)
			{
				return MCMatSymbolic.scalarProduct(mcExpressionSimplify, A, lambda, C, level);
			}
			if (A.is3dVector)
			{
				return scalarProduct3D(A, lambda, C);
			}
			if (C.rows != A.rows || C.columns != A.columns)
			{
				C.clearAndDestroy();
				C.allocate(A.rows, A.columns);
			}
			for (int i = 0; i < A.rows; i++)
			{
				for (int j = 0; j < A.columns; j++)
				{
					C.m[i, j] = lambda * A.m[i, j];
				}
			}
			return MCMatError.NOERROR;
		}

		public static MCMatError scalarProduct3D(MCMat A, MCScalar lambda, MCMat C, MCExpressionSimplify mcExpressionSimplify = null, int level = 0)
		{
			if (mcExpressionSimplify != null)
			{
				return MCMatSymbolic.scalarProduct3D(mcExpressionSimplify, A, lambda, C, level);
			}
			if (!A.is3dVector)
			{
				return MCMatError.ERROR_3DVECTOR_CONFLICT;
			}
			if (C.rows != A.rows || C.columns != A.columns)
			{
				C.clearAndDestroy();
				C.allocate(A.rows, A.columns);
			}
			C.m[0, 0] = lambda * A.m[0, 0];
			C.m[1, 0] = lambda * A.m[1, 0];
			C.m[2, 0] = lambda * A.m[2, 0];
			if (C.rows == 4)
			{
				C.m[3, 0] = new MCScalar(1.0);
			}
			C.is3dVector = true;
			return MCMatError.NOERROR;
		}

		/// <summary>
		/// Plain sum of A[i]·B[i] with no conjugation, so for a complex vector this is not |v|². dp
		/// keeps its name, and dp must not be null because its name is read.
		/// </summary>
		public static MCMatError dotProduct(MCMat A, MCMat B, ref MCScalar dp, MCExpressionSimplify mcExpressionSimplify = null, int level = 0)
		{
			if (mcExpressionSimplify != null)
			{
				return MCMatSymbolic.dotProduct(mcExpressionSimplify, A, B, ref dp, level);
			}
			// When both operands are 3D vectors only three components are summed; the fourth
			// entries, fixed at 1, are ignored.
			if (A.is3dVector && B.is3dVector)
			{
				return dotProduct3D(A, B, ref dp);
			}
			if (!A.isVector() || !B.isVector() || A.rows != B.rows)
			{
				return MCMatError.ERROR_SIZE_ROWCOLUMN;
			}
			string name = dp.name;
			dp = new MCScalar(0.0);
			for (int i = 0; i < A.rows; i++)
			{
				dp += A.m[i, 0] * B.m[i, 0];
			}
			dp.name = name;
			return MCMatError.NOERROR;
		}

		public static MCMatError dotProduct3D(MCMat A, MCMat B, ref MCScalar dp, MCExpressionSimplify mcExpressionSimplify = null, int level = 0)
		{
			if (mcExpressionSimplify != null)
			{
				return MCMatSymbolic.dotProduct3D(mcExpressionSimplify, A, B, ref dp, level);
			}
			if (!A.is3dVector || !B.is3dVector)
			{
				return MCMatError.ERROR_3DVECTOR_CONFLICT;
			}
			string name = dp.name;
			dp = A.m[0, 0] * B.m[0, 0] + A.m[1, 0] * B.m[1, 0] + A.m[2, 0] * B.m[2, 0];
			dp.name = name;
			return MCMatError.NOERROR;
		}

		/// <summary>
		/// Standard 3D cross product. When A == B the zero vector is written directly. C's fourth
		/// entry, if present, is set to 1.
		/// </summary>
		public static MCMatError crossProduct3D(MCMat A, MCMat B, MCMat C, MCExpressionSimplify mcExpressionSimplify = null, int level = 0)
		{
			if (mcExpressionSimplify != null)
			{
				return MCMatSymbolic.crossProduct3D(mcExpressionSimplify, A, B, C, level);
			}
			if (!A.is3dVector || !B.is3dVector)
			{
				return MCMatError.ERROR_3DVECTOR_CONFLICT;
			}
			if (C.rows != A.rows || C.columns != A.columns)
			{
				C.clearAndDestroy();
				C.allocate(A.rows, A.columns);
			}
			if (A == B)
			{
				emptyFill(C);
			}
			else
			{
				C.m[0, 0] = A.m[1, 0] * B.m[2, 0] - A.m[2, 0] * B.m[1, 0];
				C.m[1, 0] = A.m[2, 0] * B.m[0, 0] - A.m[0, 0] * B.m[2, 0];
				C.m[2, 0] = A.m[0, 0] * B.m[1, 0] - A.m[1, 0] * B.m[0, 0];
			}
			if (C.rows == 4)
			{
				C.m[3, 0] = new MCScalar(1.0);
			}
			C.is3dVector = true;
			return MCMatError.NOERROR;
		}

		/// <summary>
		/// Real vectors use the sum of squares. Complex vectors use Σ z·conj(z), whose magnitude is
		/// Σ|z|². Either way the result is the square root of the absolute value, typed
		/// INTERMEDIATE and named as len was.
		/// </summary>
		public static MCMatError length3D(MCMat A, ref MCScalar len, MCExpressionSimplify mcExpressionSimplify = null, int level = 0)
		{
			if (mcExpressionSimplify != null)
			{
				return MCMatSymbolic.length3D(mcExpressionSimplify, A, ref len, level);
			}
			if (!A.is3dVector)
			{
				return MCMatError.ERROR_3DVECTOR_CONFLICT;
			}
			string name = len.name;
			MCMatValueType matrixType = A.getMatrixType();
			if (matrixType == MCMatValueType.REAL)
			{
				len = A.m[0, 0] * A.m[0, 0] + A.m[1, 0] * A.m[1, 0] + A.m[2, 0] * A.m[2, 0];
				len = new MCScalar(name, Math.Sqrt(MCScalar.abs(len)), MCScalar.MCScalarType.INTERMEDIATE);
			}
			else
			{
				if (matrixType != MCMatValueType.COMPLEX)
				{
					// The matrix type is neither REAL nor COMPLEX, so it is DRAFT and no length is
					// computed.
					return MCMatError.ERROR_TYPE_IS_DRAFT;
				}
				len = A.m[0, 0] * MCScalar.conjugate(A.m[0, 0]) + A.m[1, 0] * MCScalar.conjugate(A.m[1, 0]) + A.m[2, 0] * MCScalar.conjugate(A.m[2, 0]);
				len = new MCScalar(name, Math.Sqrt(MCScalar.abs(len)), MCScalar.MCScalarType.INTERMEDIATE);
			}
			return MCMatError.NOERROR;
		}

		/// <summary>
		/// Only single-column matrices qualify, and 3D vectors go to length3D. The real path sums
		/// d_value squares directly, so it does not use MCScalar arithmetic.
		/// </summary>
		public static MCMatError length(MCMat A, ref MCScalar len)
		{
			if (!A.isVector())
			{
				return MCMatError.ERROR_NOT_VECTOR;
			}
			if (A.is3dVector)
			{
				return length3D(A, ref len);
			}
			string name = len.name;
			switch (A.getMatrixType())
			{
			case MCMatValueType.REAL:
			{
				double sum = 0.0;
				for (int j = 0; j < A.rows; j++)
				{
					sum += sqr(A.m[j, 0].d_value);
				}
				len = new MCScalar(name, Math.Sqrt(sum), MCScalar.MCScalarType.INTERMEDIATE);
				break;
			}
			case MCMatValueType.COMPLEX:
			{
				// The complex path forms the conjugate vector and reuses dotProduct, which does
				// not conjugate. The product is therefore Σ z·conj(z).
				MCMat conj = new MCMat(string.Empty, A.rows, 1);
				MCMatError err = conjugate(A, conj);
				if (err != MCMatError.NOERROR)
				{
					return err;
				}
				err = dotProduct(A, conj, ref len);
				if (err != MCMatError.NOERROR)
				{
					return err;
				}
				len = new MCScalar(name, Math.Sqrt(MCScalar.abs(len)), MCScalar.MCScalarType.INTERMEDIATE);
				break;
			}
			default:
				return MCMatError.ERROR_TYPE_IS_DRAFT;
			}
			return MCMatError.NOERROR;
		}

		/// <summary>
		/// Computes the standard triple-loop product. C must be neither A nor B, because C's
		/// elements are overwritten while A and B are still being read.
		/// </summary>
		public static MCMatError matProduct(MCMat A, MCMat B, MCMat C, MCExpressionSimplify mcExpressionSimplify = null, int level = 0)
		{
			if (mcExpressionSimplify != null)
			{
				return MCMatSymbolic.matProduct(mcExpressionSimplify, A, B, C, level);
			}
			if (B.rows != A.columns)
			{
				return MCMatError.ERROR_SIZE_ROWCOLUMN;
			}
			if (C == A || C == B)
			{
				return MCMatError.ERROR_IDENTICAL_MATRICES;
			}
			if (C.rows != A.rows || C.columns != B.columns)
			{
				C.clearAndDestroy();
				C.allocate(A.rows, B.columns);
			}
			for (int i = 0; i < A.rows; i++)
			{
				for (int j = 0; j < B.columns; j++)
				{
					C.m[i, j] = new MCScalar(0.0);
					for (int k = 0; k < A.columns; k++)
					{
						C.m[i, j] = C.m[i, j] + A.m[i, k] * B.m[k, j];
					}
				}
			}
			// The 3D flag passes to C only when B is 3D and C has 3 or 4 rows. In every other case
			// C's flag stays as it was.
			if (B.is3dVector && C.rows == 4)
			{
				C.is3dVector = true;
			}
			else if (B.is3dVector && C.rows == 3)
			{
				C.is3dVector = true;
			}
			return MCMatError.NOERROR;
		}

		/// <summary>
		/// Sum of the diagonal of a square matrix. The result is always named "Spur", whatever the
		/// caller's sp was named.
		/// </summary>
		public static MCMatError spur(MCMat A, ref MCScalar sp, MCExpressionSimplify mcExpressionSimplify = null, int level = 0)
		{
			if (mcExpressionSimplify != null)
			{
				return MCMatSymbolic.spur(mcExpressionSimplify, A, ref sp, level);
			}
			if (!A.isQuadratic() || A.rows < 1)
			{
				return MCMatError.ERROR_SIZE_NOT_QUADRATIC;
			}
			sp = new MCScalar("Spur", 0.0, MCScalar.MCScalarType.INTERMEDIATE);
			for (int i = 0; i < A.rows; i++)
			{
				sp += A.m[i, i];
			}
			return MCMatError.NOERROR;
		}

		/// <summary>
		/// With a simplifier, the symbolic determinant string is checked for plausibility, then
		/// evaluated, and must reduce to a scalar; d then carries both the string and the number.
		/// Without one, SMART_NUMERIC uses cofactor expansion below 5 rows and LU from 5 up.
		/// DET_TYPE_SYMBOLIC without a simplifier yields ERROR_UNKNOWN_METHOD.
		/// </summary>
		public static MCMatError determinant(MCMat A, ref MCScalar d, MCMatDetAlg alg = MCMatDetAlg.DET_TYPE_SMART_NUMERIC, double tolerance = 1E-15, MCExpressionSimplify mcExpressionSimplify = null, int level = 0)
		{
			MCMatError result = MCMatError.NOERROR;
			if (mcExpressionSimplify != null)
			{
				result = MCMatSymbolic.determinant_threaded(mcExpressionSimplify, A, ref d, level);
				if (result != MCMatError.NOERROR)
				{
					return result;
				}
				d.str_value = new MCExpressionPlausibility(mcExpressionSimplify, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL).checkPlausibility(d.getStringValue(MCOptions.MCPrecision.HIGH));
				MCSymTab symTab = new MCExpressionEval(mcExpressionSimplify).eval(d.str_value, level);
				if (!symTab.isScalar())
				{
					return MCMatError.ERROR_DETERMINANT_NO_SCALAR;
				}
				d.getNumericValueFrom(symTab.mcScalar);
				return result;
			}
			if (!A.isQuadratic() || A.rows < 1)
			{
				return MCMatError.ERROR_SIZE_NOT_QUADRATIC;
			}
			if ((alg == MCMatDetAlg.DET_TYPE_SMART_NUMERIC && A.rows < 5) || alg == MCMatDetAlg.DET_TYPE_RECURSIVE_DEF)
			{
				result = det_recursiveDefinition(A, ref d, tolerance);
			}
			else if (alg == MCMatDetAlg.DET_TYPE_SMART_NUMERIC || alg == MCMatDetAlg.DET_TYPE_LR)
			{
				MCMat P = new MCMat("P", A.rows, A.columns);
				MCMat L = new MCMat("L", A.rows, A.columns);
				MCMat R = new MCMat("R", A.rows, A.columns);
				MCScalar detP = new MCScalar();
				MCScalar detL = new MCScalar();
				MCScalar detR = new MCScalar();
				// LU_Factorization writes the determinant straight into d, using R's diagonal
				// product and the permutation sign.
				result = LU_Factorization(P, A, L, R, detP, d, detL, detR, tolerance);
				// A singular matrix is a valid input here: LU has already set d to 0, so the error
				// is turned into success.
				if (result == MCMatError.ERROR_SINGULARITY)
				{
					result = MCMatError.NOERROR;
				}
			}
			else
			{
				result = MCMatError.ERROR_UNKNOWN_METHOD;
			}
			return result;
		}

		/// <summary>
		/// Recursive cofactor expansion. Sizes 1 to 3 use closed forms, for example [[1,2],[3,4]]
		/// gives 1·4 − 3·2 = −2. Larger sizes expand along the first column.
		/// </summary>
		public static MCMatError det_recursiveDefinition(MCMat A, ref MCScalar d, double tolerance = 1E-15)
		{
			string name = d.name;
			if (!A.isQuadratic() || A.rows < 1)
			{
				return MCMatError.ERROR_SIZE_NOT_QUADRATIC;
			}
			if (A.rows == 1)
			{
				d = new MCScalar(A.m[0, 0]);
				d.name = name;
				return MCMatError.NOERROR;
			}
			if (A.rows == 2)
			{
				d = A.m[0, 0] * A.m[1, 1] - A.m[1, 0] * A.m[0, 1];
				d.name = name;
				return MCMatError.NOERROR;
			}
			if (A.rows == 3)
			{
				// The 3×3 determinant expanded along the first column. Each bracket is the
				// cofactor of A[i,0] with its sign already built in.
				d = A.m[0, 0] * (A.m[1, 1] * A.m[2, 2] - A.m[2, 1] * A.m[1, 2]);
				d = d + A.m[1, 0] * (A.m[2, 1] * A.m[0, 2] - A.m[0, 1] * A.m[2, 2]);
				d = d + A.m[2, 0] * (A.m[0, 1] * A.m[1, 2] - A.m[1, 1] * A.m[0, 2]);
				d.name = name;
				return MCMatError.NOERROR;
			}
			// One minor matrix and one result scalar are reused for every row of the expansion.
			// Each recursive call overwrites them, and minorDet is consumed before the next row is
			// built.
			MCMat minor = new MCMat(string.Empty, A.rows - 1, A.columns - 1);
			MCScalar minorDet = new MCScalar();
			d = new MCScalar(0.0);
			for (int i = 0; i < A.rows; i++)
			{
				MCTask.throwIfCancellationRequested();
				// Entries no larger than tolerance are skipped, because their term would be close
				// to 0. This saves a whole recursive expansion per skipped row.
				if (MCScalar.abs(A.m[i, 0]) > tolerance)
				{
					int minorRow = 0;
					for (int j = 0; j < A.rows; j++)
					{
						if (j == i)
						{
							continue;
						}
						for (int k = 1; k < A.columns; k++)
						{
							minor.m[minorRow, k - 1] = A.m[j, k];
						}
						minorRow++;
					}
					det_recursiveDefinition(minor, ref minorDet, tolerance);
					// Cofactor sign (−1)^(i+0): odd rows are subtracted.
					d = d + ((i % 2 == 1) ? (-A.m[i, 0] * minorDet) : (A.m[i, 0] * minorDet));
				}
			}
			d.name = name;
			return MCMatError.NOERROR;
		}

		/// <summary>
		/// Weighted right inverse G⁻¹·Aᴴ·(A·G⁻¹·Aᴴ)⁻¹ for a wide matrix (rows &lt; columns), Aᴴ the
		/// conjugate transpose (Aᵀ for a real A). G must be square with A.columns rows. With G = E
		/// it reduces to Aᴴ·(A·Aᴴ)⁻¹.
		/// </summary>
		public static MCMatError rightInverse(MCMat A, MCMat G, MCMat pInv, MCMatSolveAlg alg = MCMatSolveAlg.SOLVE_TYPE_GJP, double tolerance = 1E-15, MCExpressionSimplify mcExpressionSimplify = null, int level = 0)
		{
			MCMatError err = MCMatError.NOERROR;
			// A must be wider than tall, and G must be square with A.columns rows, so that G⁻¹·Aᴴ
			// has the right shape.
			if (!A.goesForRightInverse() || !G.isQuadratic() || G.columns != A.columns)
			{
				return MCMatError.ERROR_SIZE_ROWCOLUMN;
			}
			if (alg == MCMatSolveAlg.SOLVE_TYPE_INVERSE)
			{
				return MCMatError.ERROR_NUMERICAL_METHOD;
			}
			MCMat GInv = new MCMat("G_Inv", G.rows, G.columns);
			MCMat AT = new MCMat("A_T", A.columns, A.rows);
			MCMat tmp1 = new MCMat("tmp1");
			MCMat tmp2 = new MCMat("tmp2");
			MCMat tmp3 = new MCMat("tmp3");
			MCMat tmpInv = new MCMat("tmpInv");
			if (err == MCMatError.NOERROR)
			{
				err = inverse(G, GInv, alg, tolerance, mcExpressionSimplify, level);
			}
			if (err == MCMatError.NOERROR)
			{
				err = transpose(A, AT);
			}
			// Only complex matrices need conjugation. For a real A the transpose already equals
			// Aᴴ.
			if (err == MCMatError.NOERROR && A.getMatrixType() == MCMatValueType.COMPLEX)
			{
				err = conjugate(AT, AT);
			}
			if (err == MCMatError.NOERROR)
			{
				// Computes the product step by step: tmp1 = G⁻¹Aᴴ, tmp2 = A·tmp1 (square, A.rows
				// wide), tmpInv = tmp2⁻¹, tmp3 = Aᴴ·tmpInv, then pInv = G⁻¹·tmp3. The first error
				// stops the chain and is returned.
				err = matProduct(GInv, AT, tmp1, mcExpressionSimplify, level);
			}
			if (err == MCMatError.NOERROR)
			{
				err = matProduct(A, tmp1, tmp2, mcExpressionSimplify, level);
			}
			if (err == MCMatError.NOERROR)
			{
				err = inverse(tmp2, tmpInv, alg, tolerance, mcExpressionSimplify, level);
			}
			if (err == MCMatError.NOERROR)
			{
				err = matProduct(AT, tmpInv, tmp3, mcExpressionSimplify, level);
			}
			if (err == MCMatError.NOERROR)
			{
				err = matProduct(GInv, tmp3, pInv, mcExpressionSimplify, level);
			}
			GInv = null;
			AT = null;
			tmp1 = null;
			tmp2 = null;
			tmp3 = null;
			tmpInv = null;
			return err;
		}

		/// <summary>
		/// For a tall matrix, computes (AᵀA)⁻¹·Aᵀ using the plain transpose, with no conjugation.
		/// AᵀA is square with A.columns rows.
		/// </summary>
		public static MCMatError leftInverse(MCMat A, MCMat pInv, MCMatSolveAlg alg = MCMatSolveAlg.SOLVE_TYPE_GJP, double tolerance = 1E-15, MCExpressionSimplify mcExpressionSimplify = null, int level = 0)
		{
			MCMatError err = MCMatError.NOERROR;
			if (!A.goesForLeftInverse())
			{
				return MCMatError.ERROR_SIZE_ROWCOLUMN;
			}
			if (alg == MCMatSolveAlg.SOLVE_TYPE_INVERSE)
			{
				return MCMatError.ERROR_NUMERICAL_METHOD;
			}
			MCMat AT = new MCMat("A_T", A.columns, A.rows);
			MCMat tmp1 = new MCMat("tmp1");
			MCMat tmpInv = new MCMat("tmpInv");
			if (err == MCMatError.NOERROR)
			{
				err = transpose(A, AT);
			}
			if (err == MCMatError.NOERROR)
			{
				err = matProduct(AT, A, tmp1, mcExpressionSimplify, level);
			}
			if (err == MCMatError.NOERROR)
			{
				err = inverse(tmp1, tmpInv, alg, tolerance, mcExpressionSimplify, level);
			}
			if (err == MCMatError.NOERROR)
			{
				err = matProduct(tmpInv, AT, pInv, mcExpressionSimplify, level);
			}
			AT = null;
			tmp1 = null;
			tmpInv = null;
			return err;
		}

		/// <summary>
		/// Square matrices are refused, so callers use inverse for them. A wide matrix uses
		/// rightInverse with G = identity, and a tall one uses leftInverse.
		/// </summary>
		public static MCMatError pseudoInverse(MCMat A, MCMat pInv, MCMatSolveAlg alg = MCMatSolveAlg.SOLVE_TYPE_GJP, double tolerance = 1E-15, MCExpressionSimplify mcExpressionSimplify = null, int level = 0)
		{
			if (A.isQuadratic())
			{
				return MCMatError.ERROR_SIZE_ROWCOLUMN;
			}
			if (alg == MCMatSolveAlg.SOLVE_TYPE_INVERSE)
			{
				return MCMatError.ERROR_NUMERICAL_METHOD;
			}
			if (A.goesForRightInverse())
			{
				MCMat G = new MCMat("G", A.columns, A.columns);
				unitFill(G);
				return rightInverse(A, G, pInv, alg, tolerance, mcExpressionSimplify, level);
			}
			if (A.goesForLeftInverse())
			{
				return leftInverse(A, pInv, alg, tolerance, mcExpressionSimplify, level);
			}
			return MCMatError.ERROR_INCONSISTENT_STATE;
		}

		/// <summary>
		/// Solves A·Inv = E column by column with the chosen solver. SOLVE_TYPE_INVERSE is refused
		/// with ERROR_NUMERICAL_METHOD.
		/// </summary>
		public static MCMatError inverse(MCMat A, MCMat Inv, MCMatSolveAlg alg = MCMatSolveAlg.SOLVE_TYPE_GJP, double tolerance = 1E-15, MCExpressionSimplify mcExpressionSimplify = null, int level = 0)
		{
			if (!A.isQuadratic())
			{
				return MCMatError.ERROR_SIZE_NOT_QUADRATIC;
			}
			if (alg == MCMatSolveAlg.SOLVE_TYPE_INVERSE)
			{
				return MCMatError.ERROR_NUMERICAL_METHOD;
			}
			MCMat unit = new MCMat(string.Empty, A.rows, A.columns);
			unitFill(unit);
			MCMatError result = solve(A, Inv, unit, alg, tolerance, mcExpressionSimplify, 20, 1.0, 1.0);
			unit.clearAndDestroy();
			return result;
		}

		/// <summary>
		/// True only for GSV, ESV and SOR, the solvers that iterate up to maxSteps.
		/// </summary>
		public static bool isIterativeSolver(MCMatSolveAlg alg)
		{
			if (alg != MCMatSolveAlg.SOLVE_TYPE_GSV && alg != MCMatSolveAlg.SOLVE_TYPE_ESV)
			{
				return alg == MCMatSolveAlg.SOLVE_TYPE_SOR;
			}
			return true;
		}

		public static bool isSymbolicSolver(MCMatSolveAlg alg)
		{
			return alg == MCMatSolveAlg.SOLVE_TYPE_SYMBOLIC_DET;
		}

		/// <summary>
		/// A must be square, with B's row count equal to A's. x must be a different matrix from A
		/// and B. Any simplifier sends every algorithm to the symbolic Cramer path.
		/// </summary>
		public static MCMatError solve(MCMat A, MCMat x, MCMat B, MCMatSolveAlg alg = MCMatSolveAlg.SOLVE_TYPE_GJP, double tolerance = 1E-15, MCExpressionSimplify mcExpressionSimplify = null, int maxSteps = 20, double percentDelta = 1.0, double omega = 1.0)
		{
			if (x == A || x == B)
			{
				return MCMatError.ERROR_IDENTICAL_MATRICES;
			}
			if (B.rows != A.rows || A.columns != A.rows)
			{
				return MCMatError.ERROR_SIZE_ROWCOLUMN;
			}
			// x is reset to zeros only when its shape is wrong. Otherwise its current values stay,
			// and GSV, ESV and SOR use them as the starting guess.
			if (x.rows != A.rows || x.columns != B.columns)
			{
				x.clearAndDestroy();
				x.allocate(A.rows, B.columns);
				emptyFill(x);
			}
			MCMatError result;
			if (mcExpressionSimplify != null)
			{
				result = solve_Det(A, x, B, alg, tolerance, mcExpressionSimplify, 0);
			}
			else
			{
				switch (alg)
				{
				case MCMatSolveAlg.SOLVE_TYPE_G:
					result = solve_G(A, x, B, alg, tolerance);
					break;
				case MCMatSolveAlg.SOLVE_TYPE_GJ:
					result = solve_GJ(A, x, B, alg, tolerance);
					break;
				case MCMatSolveAlg.SOLVE_TYPE_GP:
					result = solve_GP(A, x, B, alg, tolerance);
					break;
				case MCMatSolveAlg.SOLVE_TYPE_GJP:
					result = solve_GJP(A, x, B, alg, tolerance);
					break;
				case MCMatSolveAlg.SOLVE_TYPE_INVERSE:
					result = solve_Inverse(A, x, B, alg, tolerance);
					break;
				case MCMatSolveAlg.SOLVE_TYPE_DET:
					result = solve_Det(A, x, B, alg, tolerance, null, 0);
					break;
				case MCMatSolveAlg.SOLVE_TYPE_LR:
					result = solve_LR(A, x, B, alg, tolerance);
					break;
				case MCMatSolveAlg.SOLVE_TYPE_GSV:
					result = solve_GSV(A, x, B, alg, tolerance, maxSteps, percentDelta);
					break;
				case MCMatSolveAlg.SOLVE_TYPE_ESV:
					result = solve_ESV(A, x, B, alg, tolerance, maxSteps, percentDelta);
					break;
				case MCMatSolveAlg.SOLVE_TYPE_SOR:
					result = solve_SOR(A, x, B, alg, tolerance, maxSteps, percentDelta, omega);
					break;
				default:
					result = MCMatError.ERROR_UNKNOWN_METHOD;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Gaussian elimination without pivoting, on copies of A and B, followed by back
		/// substitution for each column of B. A pivot no larger than tolerance gives
		/// ERROR_NUMERICAL_METHOD.
		/// </summary>
		private static MCMatError solve_G(MCMat A, MCMat x, MCMat B, MCMatSolveAlg alg, double tolerance)
		{
			MCMatError result = MCMatError.NOERROR;
			MCMat work = new MCMat(A);
			MCMat rhs = new MCMat(B);
			// The loop stops before the last row, which has nothing below it to eliminate, so its
			// diagonal entry is not compared with tolerance.
			for (int i = 0; i < work.rows - 1; i++)
			{
				MCTask.throwIfCancellationRequested();
				if (MCScalar.abs(work.m[i, i]) <= tolerance)
				{
					result = MCMatError.ERROR_NUMERICAL_METHOD;
					return result;
				}
				for (int j = i + 1; j < work.rows; j++)
				{
					MCScalar factor = work.m[j, i] / work.m[i, i];
					work.m[j, i] = new MCScalar(0.0);
					for (int k = i + 1; k < work.rows; k++)
					{
						work.m[j, k] -= factor * work.m[i, k];
					}
					for (int k = 0; k < rhs.columns; k++)
					{
						rhs.m[j, k] -= factor * rhs.m[i, k];
					}
				}
			}
			// Back substitution runs bottom-up: x[k] = (rhs[k] − Σ_{n>k} U[k,n]·x[n]) / U[k,k].
			for (int col = 0; col < rhs.columns; col++)
			{
				MCTask.throwIfCancellationRequested();
				for (int k = work.rows - 1; k >= 0; k--)
				{
					MCScalar sum = rhs.m[k, col];
					for (int n = k + 1; n < work.rows; n++)
					{
						sum -= work.m[k, n] * x.m[n, col];
					}
					x.m[k, col] = sum / work.m[k, k];
				}
			}
			return result;
		}

		/// <summary>
		/// Gauss–Jordan without pivoting. It eliminates below each pivot, then above it, leaving a
		/// diagonal system, and divides each rhs row by its diagonal entry.
		/// </summary>
		private static MCMatError solve_GJ(MCMat A, MCMat x, MCMat B, MCMatSolveAlg alg, double tolerance)
		{
			MCMatError result = MCMatError.NOERROR;
			MCMat work = new MCMat(A);
			MCMat rhs = new MCMat(B);
			int pivot = 0;
			while (pivot < work.rows - 1)
			{
				MCTask.throwIfCancellationRequested();
				if (MCScalar.abs(work.m[pivot, pivot]) <= tolerance)
				{
					result = MCMatError.ERROR_NUMERICAL_METHOD;
					return result;
				}
				for (int i = pivot + 1; i < work.rows; i++)
				{
					MCScalar factor = work.m[i, pivot] / work.m[pivot, pivot];
					work.m[i, pivot] = new MCScalar(0.0);
					for (int j = pivot + 1; j < work.rows; j++)
					{
						work.m[i, j] -= factor * work.m[pivot, j];
					}
					for (int j = 0; j < rhs.columns; j++)
					{
						rhs.m[i, j] -= factor * rhs.m[pivot, j];
					}
				}
				pivot++;
			}
			// Going upward, only the rhs needs updating. The pivot row is zero except at the
			// pivot, so the entries to the right of the pivot are already zero in every row above.
			while (pivot >= 1)
			{
				MCTask.throwIfCancellationRequested();
				for (int i = pivot - 1; i >= 0; i--)
				{
					MCScalar factor = work.m[i, pivot] / work.m[pivot, pivot];
					work.m[i, pivot] = new MCScalar(0.0);
					for (int j = 0; j < rhs.columns; j++)
					{
						rhs.m[i, j] -= factor * rhs.m[pivot, j];
					}
				}
				pivot--;
			}
			for (int j = 0; j < rhs.columns; j++)
			{
				for (int i = 0; i < work.rows; i++)
				{
					x.m[i, j] = rhs.m[i, j] / work.m[i, i];
				}
			}
			return result;
		}

		/// <summary>
		/// Gaussian elimination with partial pivoting and no row swaps. For [[0,1],[2,3]], column 0
		/// pivots on row 1 and column 1 on row 0, and back substitution follows that mapping
		/// through pivotRow.
		/// </summary>
		private static MCMatError solve_GP(MCMat A, MCMat x, MCMat B, MCMatSolveAlg alg, double tolerance)
		{
			MCMatError result = MCMatError.NOERROR;
			int[] pivotRow = new int[A.rows];
			int[] rowPivotColumn = new int[A.rows];
			MCMat work = new MCMat(A);
			MCMat rhs = new MCMat(B);
			for (int i = 0; i < A.rows; i++)
			{
				pivotRow[i] = -1;
				rowPivotColumn[i] = -1;
			}
			for (int j = 0; j < work.columns; j++)
			{
				MCTask.throwIfCancellationRequested();
				double maxAbs = 0.0;
				for (int k = 0; k < work.rows; k++)
				{
					if (rowPivotColumn[k] == -1 && maxAbs < MCScalar.abs(work.m[k, j]))
					{
						maxAbs = MCScalar.abs(work.m[k, j]);
						pivotRow[j] = k;
					}
				}
				// No unused row above tolerance in this column means the matrix is treated as
				// singular.
				if (pivotRow[j] == -1 || maxAbs <= tolerance)
				{
					result = MCMatError.ERROR_SINGULARITY;
					return result;
				}
				rowPivotColumn[pivotRow[j]] = j;
				for (int i = 0; i < work.rows; i++)
				{
					if (rowPivotColumn[i] == -1)
					{
						MCScalar factor = work.m[i, j] / work.m[pivotRow[j], j];
						work.m[i, j] = new MCScalar(0.0);
						for (int k = j + 1; k < work.rows; k++)
						{
							work.m[i, k] -= factor * work.m[pivotRow[j], k];
						}
						for (int l = 0; l < rhs.columns; l++)
						{
							rhs.m[i, l] -= factor * rhs.m[pivotRow[j], l];
						}
					}
				}
			}
			// The upper-triangular system is spread over the physical rows. Row pivotRow[k] holds
			// equation k, so the substitution reads through that mapping.
			for (int l = 0; l < rhs.columns; l++)
			{
				MCTask.throwIfCancellationRequested();
				for (int k = work.rows - 1; k >= 0; k--)
				{
					MCScalar sum = rhs.m[pivotRow[k], l];
					for (int n = k + 1; n < work.rows; n++)
					{
						sum -= work.m[pivotRow[k], n] * x.m[n, l];
					}
					x.m[k, l] = sum / work.m[pivotRow[k], k];
				}
			}
			return result;
		}

		/// <summary>
		/// Pivoted elimination as in solve_GP, followed by back elimination in the pivot rows so
		/// that only diagonal pivots remain. Each unknown is then one division. This is the default
		/// solver.
		/// </summary>
		private static MCMatError solve_GJP(MCMat A, MCMat x, MCMat B, MCMatSolveAlg alg, double tolerance)
		{
			MCMatError result = MCMatError.NOERROR;
			int[] pivotRow = new int[A.rows];
			int[] rowPivotColumn = new int[A.rows];
			MCMat work = new MCMat(A);
			MCMat rhs = new MCMat(B);
			for (int i = 0; i < A.rows; i++)
			{
				pivotRow[i] = -1;
				rowPivotColumn[i] = -1;
			}
			for (int j = 0; j < work.columns; j++)
			{
				MCTask.throwIfCancellationRequested();
				double maxAbs = 0.0;
				for (int k = 0; k < work.rows; k++)
				{
					if (rowPivotColumn[k] == -1 && maxAbs < MCScalar.abs(work.m[k, j]))
					{
						maxAbs = MCScalar.abs(work.m[k, j]);
						pivotRow[j] = k;
					}
				}
				if (pivotRow[j] == -1 || maxAbs <= tolerance)
				{
					result = MCMatError.ERROR_SINGULARITY;
					return result;
				}
				rowPivotColumn[pivotRow[j]] = j;
				for (int i = 0; i < work.rows; i++)
				{
					if (rowPivotColumn[i] == -1)
					{
						MCScalar factor = work.m[i, j] / work.m[pivotRow[j], j];
						work.m[i, j] = new MCScalar(0.0);
						for (int k = j + 1; k < work.rows; k++)
						{
							work.m[i, k] -= factor * work.m[pivotRow[j], k];
						}
						for (int l = 0; l < rhs.columns; l++)
						{
							rhs.m[i, l] -= factor * rhs.m[pivotRow[j], l];
						}
					}
				}
			}
			// Clears column j in the pivot rows of the earlier columns. Their entries to the right
			// of j are already zero, so only the rhs needs updating.
			for (int j = work.columns - 1; j >= 1; j--)
			{
				MCTask.throwIfCancellationRequested();
				for (int i = j - 1; i >= 0; i--)
				{
					MCScalar factor = work.m[pivotRow[i], j] / work.m[pivotRow[j], j];
					work.m[pivotRow[i], j] = new MCScalar(0.0);
					for (int l = 0; l < rhs.columns; l++)
					{
						rhs.m[pivotRow[i], l] -= factor * rhs.m[pivotRow[j], l];
					}
				}
			}
			for (int l = 0; l < rhs.columns; l++)
			{
				for (int i = 0; i < work.rows; i++)
				{
					x.m[i, l] = rhs.m[pivotRow[i], l] / work.m[pivotRow[i], i];
				}
			}
			return result;
		}

		/// <summary>
		/// Inverts A by solving against the identity with the default solver, then multiplies the
		/// inverse by B. The product's status is ignored, and only the status of the inversion is
		/// returned.
		/// </summary>
		private static MCMatError solve_Inverse(MCMat A, MCMat x, MCMat B, MCMatSolveAlg alg, double tolerance)
		{
			MCMat inv = new MCMat(string.Empty, A.rows, A.columns);
			MCMat unit = new MCMat(string.Empty, A.rows, A.columns);
			unitFill(unit);
			MCMatError err = solve(A, inv, unit);
			if (err == MCMatError.NOERROR)
			{
				matProduct(inv, B, x);
			}
			return err;
		}

		/// <summary>
		/// Cramer's rule: x[i, col] = det(A_i) / det(A), where A_i is A with column i replaced by
		/// column col of B. With a simplifier the determinants and quotients are built symbolically.
		/// </summary>
		private static MCMatError solve_Det(MCMat A, MCMat x, MCMat B, MCMatSolveAlg alg, double tolerance, MCExpressionSimplify mcExpressionSimplify, int level)
		{
			MCScalar detA = new MCScalar("detA");
			MCMatError err = determinant(A, ref detA, MCMatDetAlg.DET_TYPE_SMART_NUMERIC, tolerance, mcExpressionSimplify, level);
			if (err != MCMatError.NOERROR)
			{
				return err;
			}
			double d_val;
			// A numeric determinant counts as singular when it is no larger than tolerance. A
			// symbolic one does so only when its string is a single number within tolerance, so an
			// expression with symbols passes.
			if ((mcExpressionSimplify == null) ? (MCScalar.abs(detA) <= tolerance) : (MCExpression.isSingleNumber(detA.getStringValue(MCOptions.MCPrecision.HIGH), out d_val) && Math.Abs(d_val) <= tolerance))
			{
				return MCMatError.ERROR_SINGULARITY;
			}
			MCMat Ai = new MCMat("A_i", A.rows, A.columns);
			for (int col = 0; col < B.columns; col++)
			{
				for (int i = 0; i < A.columns; i++)
				{
					MCTask.throwIfCancellationRequested();
					for (int r = 0; r < A.rows; r++)
					{
						for (int c = 0; c < A.columns; c++)
						{
							// A_i takes column col of B in column i and A everywhere else. It is
							// rebuilt for every unknown, since each one replaces a different
							// column.
							Ai.m[r, c] = (c == i) ? B.m[r, col] : A.m[r, c];
						}
					}
					MCScalar detAi = new MCScalar("detA_i");
					err = determinant(Ai, ref detAi, MCMatDetAlg.DET_TYPE_SMART_NUMERIC, tolerance, mcExpressionSimplify, level + 1);
					if (err != MCMatError.NOERROR)
					{
						return err;
					}
					if (mcExpressionSimplify == null)
					{
						x.m[i, col] = detAi / detA;
					}
					else
					{
						// The quotient is formed symbolically and then simplified. A
						// simplification failure gives ERROR_SIMPLIFIED_TYPE.
						MCExpressionSimplify.doOperation(out x.m[i, col], MCExpression.MCExprSymbolicOp.MCOP_DIV, detAi, detA);
						if (MCScalar.simplifyScalar(mcExpressionSimplify, x.m[i, col], level + 1) != MCScalar.MCScalarError.NOERROR)
						{
							return MCMatError.ERROR_SIMPLIFIED_TYPE;
						}
					}
				}
			}
			return err;
		}

		/// <summary>
		/// Solves through the LU factors: P·A = L·R, L·y = P·B, then R·x = y. Each row j of P·B is
		/// row pivotRow[j] of B.
		/// </summary>
		private static MCMatError solve_LR(MCMat A, MCMat x, MCMat B, MCMatSolveAlg alg, double tolerance)
		{
			MCMat P = new MCMat("P", A.rows, A.columns);
			MCMat L = new MCMat("L", A.rows, A.columns);
			MCMat R = new MCMat("R", A.rows, A.columns);
			MCMatError err = LU_Factorization(P, A, L, R, null, null, null, null, tolerance);
			if (err != MCMatError.NOERROR)
			{
				return err;
			}
			MCMat Pb = new MCMat("b");
			err = matProduct(P, B, Pb);
			MCMat y = new MCMat("y", Pb.rows, Pb.columns);
			// Forward substitution with no division, because L has a unit diagonal.
			for (int i = 0; i < L.rows; i++)
			{
				for (int j = 0; j < y.columns; j++)
				{
					y.m[i, j] = Pb.m[i, j];
					for (int k = 0; k < i; k++)
					{
						y.m[i, j] -= y.m[k, j] * L.m[i, k];
					}
				}
			}
			// Back substitution divides by R's diagonal. LU has already refused pivots no larger
			// than tolerance.
			for (int i = R.rows - 1; i >= 0; i--)
			{
				for (int j = 0; j < x.columns; j++)
				{
					x.m[i, j] = y.m[i, j];
					for (int k = R.columns - 1; k > i; k--)
					{
						x.m[i, j] -= R.m[i, k] * x.m[k, j];
					}
					x.m[i, j] /= R.m[i, i];
				}
			}
			return err;
		}

		/// <summary>
		/// Jacobi iteration. Each new component uses only values from the previous sweep, and the
		/// loop runs at most maxSteps times. Without convergence it returns
		/// ERROR_NOT_CONVERGENT_YET, and x holds the last iterate.
		/// </summary>
		private static MCMatError solve_GSV(MCMat A, MCMat x, MCMat B, MCMatSolveAlg alg, double tolerance, int maxSteps, double percentDelta)
		{
			MCMatError result = MCMatError.ERROR_NOT_CONVERGENT_YET;
			MCMat x1 = new MCMat("x1", x.rows, x.columns);
			for (int i = 0; i < maxSteps; i++)
			{
				MCTask.throwIfCancellationRequested();
				for (int j = 0; j < A.rows; j++)
				{
					// A diagonal entry no larger than tolerance cannot serve as a divisor, so the
					// method is refused.
					if (MCScalar.abs(A.m[j, j]) <= tolerance)
					{
						result = MCMatError.ERROR_NUMERICAL_METHOD;
						return result;
					}
					for (int k = 0; k < x.columns; k++)
					{
						x1.m[j, k] = new MCScalar(0.0);
						for (int l = 0; l < j; l++)
						{
							x1.m[j, k] -= A.m[j, l] * x.m[l, k];
						}
						for (int l = j + 1; l < A.columns; l++)
						{
							x1.m[j, k] -= A.m[j, l] * x.m[l, k];
						}
						x1.m[j, k] += B.m[j, k];
						x1.m[j, k] /= A.m[j, j];
					}
				}
				double maxDelta = 0.0;
				bool deltaValid = false;
				for (int j = 0; j < x.rows; j++)
				{
					for (int k = 0; k < x.columns; k++)
					{
						// Only components whose magnitude exceeds percentDelta/100 (0.01 for the
						// default 1.0) take part in the convergence test. The deviation is taken
						// from MCVarious.deltaPrecision before x is overwritten.
						if (MCScalar.abs(x.m[j, k]) > percentDelta / 100.0)
						{
							double delta = MCVarious.deltaPrecision(x1.m[j, k], x.m[j, k]);
							if (delta > maxDelta || !deltaValid)
							{
								maxDelta = delta;
								deltaValid = true;
							}
						}
						x.m[j, k] = x1.m[j, k];
					}
				}
				// Convergence needs both a maximum deviation below percentDelta/100 and at least
				// one component that was measured. If every component stays within 0.01 of zero,
				// the loop can never report success.
				if (maxDelta < percentDelta / 100.0 & deltaValid)
				{
					result = MCMatError.NOERROR;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Gauss–Seidel variant. The loop structure matches solve_GSV, but components before j use
		/// the values from this sweep (x1), which usually converges faster.
		/// </summary>
		private static MCMatError solve_ESV(MCMat A, MCMat x, MCMat B, MCMatSolveAlg alg, double tolerance, int maxSteps, double percentDelta)
		{
			MCMatError result = MCMatError.ERROR_NOT_CONVERGENT_YET;
			MCMat x1 = new MCMat("x1", x.rows, x.columns);
			for (int i = 0; i < maxSteps; i++)
			{
				MCTask.throwIfCancellationRequested();
				for (int j = 0; j < A.rows; j++)
				{
					if (MCScalar.abs(A.m[j, j]) <= tolerance)
					{
						result = MCMatError.ERROR_NUMERICAL_METHOD;
						return result;
					}
					for (int k = 0; k < x.columns; k++)
					{
						x1.m[j, k] = new MCScalar(0.0);
						for (int l = 0; l < j; l++)
						{
							x1.m[j, k] -= A.m[j, l] * x1.m[l, k];
						}
						for (int l = j + 1; l < A.columns; l++)
						{
							x1.m[j, k] -= A.m[j, l] * x.m[l, k];
						}
						x1.m[j, k] += B.m[j, k];
						x1.m[j, k] /= A.m[j, j];
					}
				}
				double maxDelta = 0.0;
				bool deltaValid = false;
				for (int j = 0; j < x.rows; j++)
				{
					for (int k = 0; k < x.columns; k++)
					{
						if (MCScalar.abs(x.m[j, k]) > percentDelta / 100.0)
						{
							double delta = MCVarious.deltaPrecision(x1.m[j, k], x.m[j, k]);
							if (delta > maxDelta || !deltaValid)
							{
								maxDelta = delta;
								deltaValid = true;
							}
						}
						x.m[j, k] = x1.m[j, k];
					}
				}
				if (maxDelta < percentDelta / 100.0 & deltaValid)
				{
					result = MCMatError.NOERROR;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Successive over-relaxation with factor om. Each update is x + ω·(b − Σ_{l&lt;j} a·x1 −
		/// Σ_{l≥j} a·x)/a_jj, so ω = 1 gives exactly the solve_ESV update.
		/// </summary>
		private static MCMatError solve_SOR(MCMat A, MCMat x, MCMat B, MCMatSolveAlg alg, double tolerance, int maxSteps, double percentDelta, double om)
		{
			MCMatError result = MCMatError.ERROR_NOT_CONVERGENT_YET;
			MCMat x1 = new MCMat("x1", x.rows, x.columns);
			MCScalar omega = new MCScalar(om);
			for (int i = 0; i < maxSteps; i++)
			{
				MCTask.throwIfCancellationRequested();
				for (int j = 0; j < A.rows; j++)
				{
					if (MCScalar.abs(A.m[j, j]) <= tolerance)
					{
						result = MCMatError.ERROR_NUMERICAL_METHOD;
						return result;
					}
					for (int k = 0; k < x.columns; k++)
					{
						MCScalar sum = new MCScalar(0.0);
						for (int l = 0; l < j; l++)
						{
							sum -= A.m[j, l] * x1.m[l, k];
						}
						// This sum starts at l = j, so the diagonal term uses the old x. That
						// makes the bracket the residual of the current component.
						for (int l = j; l < A.columns; l++)
						{
							sum -= A.m[j, l] * x.m[l, k];
						}
						x1.m[j, k] = x.m[j, k] + omega * (B.m[j, k] + sum) / A.m[j, j];
					}
				}
				double maxDelta = 0.0;
				bool deltaValid = false;
				for (int j = 0; j < x.rows; j++)
				{
					for (int k = 0; k < x.columns; k++)
					{
						if (MCScalar.abs(x.m[j, k]) > percentDelta / 100.0)
						{
							double delta = MCVarious.deltaPrecision(x1.m[j, k], x.m[j, k]);
							if (delta > maxDelta || !deltaValid)
							{
								maxDelta = delta;
								deltaValid = true;
							}
						}
						x.m[j, k] = x1.m[j, k];
					}
				}
				if (maxDelta < percentDelta / 100.0 & deltaValid)
				{
					result = MCMatError.NOERROR;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Pivoted Gauss–Jordan that continues past singular columns. Each such unknown is fixed:
		/// to valueToSet when nrToSet is -1 or the unknown is the nrToSet-th singular one, to 0
		/// otherwise. indexesChanged lists the singular columns in order.
		/// </summary>
		public static MCMatError solve_GJP_WithSingularityAndUnitVectors(MCMat A, MCMat x, MCMat B, double tolerance, MCScalar valueToSet, int nrToSet, out List<int> indexesChanged)
		{
			indexesChanged = new List<int>();
			if (x == A || x == B)
			{
				return MCMatError.ERROR_IDENTICAL_MATRICES;
			}
			if (B.rows != A.rows || A.columns != A.rows)
			{
				return MCMatError.ERROR_SIZE_ROWCOLUMN;
			}
			if (x.rows != A.rows || x.columns != B.columns)
			{
				x.clearAndDestroy();
				x.allocate(A.rows, B.columns);
				emptyFill(x);
			}
			MCScalar zero = new MCScalar(0.0);
			MCMatError result = MCMatError.NOERROR;
			int[] pivotRow = new int[A.rows];
			int[] rowPivotColumn = new int[A.rows];
			MCMat work = new MCMat(A);
			MCMat rhs = new MCMat(B);
			for (int i = 0; i < A.rows; i++)
			{
				pivotRow[i] = -1;
				rowPivotColumn[i] = -1;
			}
			for (int j = 0; j < work.columns; j++)
			{
				MCTask.throwIfCancellationRequested();
				double maxAbs = 0.0;
				for (int k = 0; k < work.rows; k++)
				{
					if (rowPivotColumn[k] == -1 && maxAbs < MCScalar.abs(work.m[k, j]))
					{
						maxAbs = MCScalar.abs(work.m[k, j]);
						pivotRow[j] = k;
					}
				}
				// A singular column's contribution valueToSet·A[:,j] moves to the right-hand side,
				// and the column is then zeroed. For [[1,1],[1,1]], b = (2,2) and value 1, column
				// 1 is singular, and the result is x = (1,1).
				if (pivotRow[j] == -1 || maxAbs <= tolerance)
				{
					pivotRow[j] = -1;
					indexesChanged.Add(j);
					for (int i = 0; i < work.rows; i++)
					{
						// indexesChanged.Count − 1 is this column's position among the singular
						// columns, so a nonnegative nrToSet fixes exactly one of them.
						if (nrToSet == -1 || nrToSet == indexesChanged.Count - 1)
						{
							for (int l = 0; l < rhs.columns; l++)
							{
								rhs.m[i, l] -= valueToSet * work.m[i, j];
							}
						}
						// One shared zero object is stored in many cells. Later updates assign new
						// results to those cells rather than changing the stored object.
						work.m[i, j] = zero;
					}
					continue;
				}
				rowPivotColumn[pivotRow[j]] = j;
				for (int i = 0; i < work.rows; i++)
				{
					if (rowPivotColumn[i] == -1)
					{
						MCScalar factor = work.m[i, j] / work.m[pivotRow[j], j];
						work.m[i, j] = zero;
						for (int k = j + 1; k < work.rows; k++)
						{
							work.m[i, k] -= factor * work.m[pivotRow[j], k];
						}
						for (int l = 0; l < rhs.columns; l++)
						{
							rhs.m[i, l] -= factor * rhs.m[pivotRow[j], l];
						}
					}
				}
			}
			for (int j = work.columns - 1; j >= 1; j--)
			{
				MCTask.throwIfCancellationRequested();
				// Columns without a pivot have been zeroed, and rows without a pivot are left out
				// of the back elimination.
				if (pivotRow[j] == -1)
				{
					continue;
				}
				for (int i = j - 1; i >= 0; i--)
				{
					if (pivotRow[i] != -1)
					{
						MCScalar factor = work.m[pivotRow[i], j] / work.m[pivotRow[j], j];
						work.m[pivotRow[i], j] = zero;
						for (int l = 0; l < rhs.columns; l++)
						{
							rhs.m[pivotRow[i], l] -= factor * rhs.m[pivotRow[j], l];
						}
					}
				}
			}
			for (int l = 0; l < rhs.columns; l++)
			{
				for (int i = 0; i < work.rows; i++)
				{
					if (pivotRow[i] == -1)
					{
						// An unknown is fixed to valueToSet when every singular unknown is to be
						// set, or when it is the one selected by nrToSet. Every other unknown in a
						// singular column gets 0.
						if (nrToSet == -1 || (nrToSet < indexesChanged.Count && i == indexesChanged[nrToSet]))
						{
							x.m[i, l] = valueToSet.getCopy();
						}
						else
						{
							x.m[i, l] = new MCScalar(0.0);
						}
					}
					else
					{
						x.m[i, l] = rhs.m[pivotRow[i], l] / work.m[pivotRow[i], i];
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Factorises P·A = L·R with partial pivoting, where L has a unit diagonal and R is upper
		/// triangular. When all four determinant scalars are given, they receive det P (±1), det L,
		/// det R and det A = det R / det P. A singular matrix sets detA to 0 and leaves P, L and R
		/// partly filled.
		/// </summary>
		public static MCMatError LU_Factorization(MCMat P, MCMat A, MCMat L, MCMat R, MCScalar detP, MCScalar detA, MCScalar detL, MCScalar detR, double tolerance = 1E-15)
		{
			// The factors are written while work is still read from A's copy, so every matrix
			// involved must be distinct.
			if (A == P || A == L || A == R || L == R || L == P || R == P)
			{
				return MCMatError.ERROR_IDENTICAL_MATRICES;
			}
			if (!A.isQuadratic())
			{
				return MCMatError.ERROR_SIZE_NOT_QUADRATIC;
			}
			if (P.rows != A.rows || P.columns != A.columns)
			{
				P.clearAndDestroy();
				P.allocate(A.rows, A.columns);
			}
			if (L.rows != A.rows || L.columns != A.columns)
			{
				L.clearAndDestroy();
				L.allocate(A.rows, A.columns);
			}
			if (R.rows != A.rows || R.columns != A.columns)
			{
				R.clearAndDestroy();
				R.allocate(A.rows, A.columns);
			}
			// P starts at zero and L at the identity. Each column then adds one 1 to P and one row
			// of multipliers to L.
			emptyFill(P);
			unitFill(L);
			emptyFill(R);
			double detSign = 1.0;
			MCMatError result = MCMatError.NOERROR;
			int[] pivotRow = new int[A.rows];
			int[] rowPivotColumn = new int[A.rows];
			MCScalar[] factors = new MCScalar[A.rows];
			MCMat work = new MCMat(A);
			MCMat LWork = new MCMat(L);
			for (int i = 0; i < A.rows; i++)
			{
				pivotRow[i] = -1;
				rowPivotColumn[i] = -1;
			}
			for (int j = 0; j < work.columns; j++)
			{
				MCTask.throwIfCancellationRequested();
				double maxAbs = 0.0;
				for (int k = 0; k < work.rows; k++)
				{
					if (rowPivotColumn[k] == -1 && maxAbs < MCScalar.abs(work.m[k, j]))
					{
						maxAbs = MCScalar.abs(work.m[k, j]);
						pivotRow[j] = k;
					}
				}
				if (pivotRow[j] == -1 || maxAbs <= tolerance)
				{
					result = MCMatError.ERROR_SINGULARITY;
					if (detA != null)
					{
						MCScalar tmp = new MCScalar(detA.name, 0.0, MCScalar.MCScalarType.INTERMEDIATE);
						tmp.copyTo(detA);
					}
					return result;
				}
				rowPivotColumn[pivotRow[j]] = j;
				// Row j of P selects row pivotRow[j] of A, so P·A lists the pivot rows in the
				// order they were chosen.
				P.m[j, pivotRow[j]] = new MCScalar(1.0);
				// Counts the still-unused rows before the pivot row. Moving the pivot row up past
				// them takes that many adjacent swaps, so an odd count flips the sign. For
				// example, pivot row 2 with rows 0 and 1 unused gives 2 swaps and no flip.
				int count = 0;
				for (int i = 0; i < P.rows; i++)
				{
					if (rowPivotColumn[i] == -1)
					{
						count++;
					}
					if (i == pivotRow[j])
					{
						if (count % 2 == 1)
						{
							detSign = 0.0 - detSign;
							continue;
						}
						break;
					}
				}
				// R's row j is the pivot row as reduced so far, from column j onward. The entries
				// to its left are already zero.
				for (int i = j; i < work.columns; i++)
				{
					R.m[j, i] = work.m[pivotRow[j], i];
				}
				// L's row j takes the multipliers stored in LWork for the physical pivot row,
				// which keeps L consistent with the row order in P.
				for (int i = 0; i < j; i++)
				{
					L.m[j, i] = LWork.m[pivotRow[j], i];
				}
				for (int i = 0; i < work.rows; i++)
				{
					if (rowPivotColumn[i] == -1)
					{
						factors[i] = work.m[i, j] / work.m[pivotRow[j], j];
						work.m[i, j] = new MCScalar(0.0);
						for (int k = j + 1; k < work.columns; k++)
						{
							work.m[i, k] -= factors[i] * work.m[pivotRow[j], k];
						}
						LWork.m[i, j] = factors[i];
					}
				}
			}
			if (detA != null && detP != null && detL != null && detR != null)
			{
				MCScalar tmp = new MCScalar(detP.name, detSign, MCScalar.MCScalarType.INTERMEDIATE);
				tmp.copyTo(detP);
				tmp = new MCScalar(detR.name, 1.0, MCScalar.MCScalarType.INTERMEDIATE);
				for (int i = 0; i < R.rows; i++)
				{
					tmp *= R.m[i, i];
				}
				tmp.copyTo(detR);
				tmp = new MCScalar(detL.name, 1.0, MCScalar.MCScalarType.INTERMEDIATE);
				for (int i = 0; i < L.rows; i++)
				{
					tmp *= L.m[i, i];
				}
				tmp.copyTo(detL);
				// Dividing by det P = ±1 has the same effect as multiplying by it, and gives det A
				// from det R. det L is 1 because L has a unit diagonal.
				tmp = detR / detP;
				tmp.name = detA.name;
				tmp.copyTo(detA);
			}
			return result;
		}

		/// <summary>
		/// Shifted QR eigenvalue method on a real copy. The matrix is reduced to Hessenberg form by
		/// Givens rotations (returned in H1), then QR steps isolate eigenvalues. Whatever remains
		/// is returned in H2 and solved as 2×2 blocks. The eigenvalues are checked against the
		/// trace and det A, then sorted.
		/// </summary>
		public static MCMatError calc_Eigenvalues_QRMethod(MCMat A, MCMat H1, MCMat H2, MCMat lambda, double tolerance, int maxQRSteps, double percentDelta)
		{
			if (lambda == A)
			{
				return MCMatError.ERROR_IDENTICAL_MATRICES;
			}
			if (!A.isQuadratic())
			{
				return MCMatError.ERROR_SIZE_NOT_QUADRATIC;
			}
			int nRows = A.rows;
			int nCols = A.columns;
			double[,] hess = new double[A.rows, A.columns];
			for (int i = 0; i < nRows; i++)
			{
				for (int j = 0; j < nCols; j++)
				{
					// Complex or draft elements cannot enter the double array, so only real
					// matrices qualify.
					if (A.m[i, j].valueType != MCScalar.MCScalarValueType.REAL || A.m[i, j].scalarType == MCScalar.MCScalarType.DRAFT)
					{
						return MCMatError.ERROR_TYPE_NOT_REAL_OR_DRAFT;
					}
					hess[i, j] = A.m[i, j].d_value;
				}
			}
			if (lambda.rows != A.rows || !lambda.isVector())
			{
				lambda.clearAndDestroy();
				lambda.allocate(A.rows, 1);
			}
			emptyFill(lambda);
			if (nRows == 1)
			{
				lambda.m[0, 0] = new MCScalar(hess[0, 0]);
				return MCMatError.NOERROR;
			}
			// Closed form λ = c ± √(c² − det), with c half the trace. For [[2,1],[1,2]], c = 2,
			// det = 3 and c² − det = 1, giving 1 and 3. A negative value under the root gives a
			// conjugate complex pair.
			if (nRows == 2)
			{
				double center = (hess[0, 0] + hess[1, 1]) / 2.0;
				double det2 = hess[0, 0] * hess[1, 1] - hess[0, 1] * hess[1, 0];
				double disc = sqr(center) - det2;
				if (disc < 0.0)
				{
					lambda.m[0, 0] = new MCScalar(center - System.Numerics.Complex.ImaginaryOne * Math.Sqrt(0.0 - disc));
					lambda.m[1, 0] = new MCScalar(center + System.Numerics.Complex.ImaginaryOne * Math.Sqrt(0.0 - disc));
				}
				else
				{
					lambda.m[0, 0] = new MCScalar(center - Math.Sqrt(disc));
					lambda.m[1, 0] = new MCScalar(center + Math.Sqrt(disc));
				}
				lambda.alterWithTolerance(MCOptions.getMainOptionElement());
				return MCMatError.NOERROR;
			}
			// Hessenberg reduction. For each column j, every entry below the subdiagonal is
			// rotated into row j+1. The same rotation is applied to the columns, so the result
			// stays similar to A.
			for (int j = 0; j < nCols - 2; j++)
			{
				MCTask.throwIfCancellationRequested();
				for (int i = j + 2; i < nRows; i++)
				{
					if (hess[i, j] == 0.0)
					{
						continue;
					}
					double rho;
					double cosPhi;
					double sinPhi;
					// When the subdiagonal entry is negligible relative to the entry being
					// eliminated, a plain 90° rotation is used, which avoids dividing by a tiny
					// rho.
					if (Math.Abs(hess[j + 1, j]) < tolerance * Math.Abs(hess[i, j]))
					{
						rho = 0.0 - hess[i, j];
						cosPhi = 0.0;
						sinPhi = 1.0;
					}
					else
					{
						rho = Math.Sign(hess[j + 1, j]) * Math.Sqrt(sqr(hess[j + 1, j]) + sqr(hess[i, j]));
						cosPhi = hess[j + 1, j] / rho;
						sinPhi = (0.0 - hess[i, j]) / rho;
					}
					hess[j + 1, j] = rho;
					hess[i, j] = 0.0;
					for (int k = j + 1; k < nCols; k++)
					{
						double tmp = cosPhi * hess[j + 1, k] - sinPhi * hess[i, k];
						hess[i, k] = sinPhi * hess[j + 1, k] + cosPhi * hess[i, k];
						hess[j + 1, k] = tmp;
					}
					for (int k = 0; k < nRows; k++)
					{
						double tmp = cosPhi * hess[k, j + 1] - sinPhi * hess[k, i];
						hess[k, i] = sinPhi * hess[k, j + 1] + cosPhi * hess[k, i];
						hess[k, j + 1] = tmp;
					}
				}
			}
			if (H1 != null && nRows > 0 && nCols > 0)
			{
				if (H1.rows != nRows || H1.columns != nCols)
				{
					H1.clearAndDestroy();
					H1.allocate(nRows, nCols);
				}
				for (int i = 0; i < nRows; i++)
				{
					for (int j = 0; j < nCols; j++)
					{
						H1.m[i, j] = new MCScalar(hess[i, j]);
					}
				}
			}
			else if (H1 != null)
			{
				emptyFill(H1);
			}
			int nrFound = 0;
			double cosPrev = 0.0;
			double sinPrev = 0.0;
			double deflationLimit = percentDelta / 100.0;
			// Each step subtracts the shift, which is the last diagonal entry, then zeroes the
			// subdiagonal with rotations from the top. Each previous rotation is applied on the
			// right one column later, giving R·Q, and the shift is added back on the diagonal as
			// the step proceeds.
			for (int step = 0; step < maxQRSteps; step++)
			{
				MCTask.throwIfCancellationRequested();
				double shift = hess[nRows - 1, nCols - 1];
				hess[0, 0] -= shift;
				double rho = 0.0;
				double cosPhi = 0.0;
				double sinPhi = 0.0;
				for (int k = 0; k < nCols; k++)
				{
					if (k < nCols - 1)
					{
						int next = k + 1;
						if (Math.Abs(hess[k, k]) < tolerance * Math.Abs(hess[next, k]))
						{
							rho = Math.Abs(hess[next, k]);
							cosPhi = 0.0;
							sinPhi = 0.0 - Math.Sign(hess[next, k]);
						}
						else
						{
							rho = Math.Sqrt(sqr(hess[k, k]) + sqr(hess[next, k]));
							cosPhi = hess[k, k] / rho;
							sinPhi = (0.0 - hess[next, k]) / rho;
						}
						hess[k, k] = rho;
						hess[next, k] = 0.0;
						hess[next, next] -= shift;
						for (int m = k + 1; m < nCols; m++)
						{
							double tmp = cosPhi * hess[k, m] - sinPhi * hess[k + 1, m];
							hess[k + 1, m] = sinPhi * hess[k, m] + cosPhi * hess[k + 1, m];
							hess[k, m] = tmp;
						}
					}
					if (k > 0)
					{
						for (int n = 0; n <= k; n++)
						{
							double tmp = cosPrev * hess[n, k - 1] - sinPrev * hess[n, k];
							hess[n, k] = sinPrev * hess[n, k - 1] + cosPrev * hess[n, k];
							hess[n, k - 1] = tmp;
						}
						hess[k - 1, k - 1] += shift;
					}
					cosPrev = cosPhi;
					sinPrev = sinPhi;
				}
				hess[nRows - 1, nCols - 1] += shift;
				for (int k = nRows - 1; k >= 0; k--)
				{
					// A diagonal entry is taken as an eigenvalue when its neighbouring subdiagonal
					// entries are below percentDelta/100: the lower one for the first row, the
					// upper one for the last, both otherwise. Its row and column are then removed,
					// and the active size shrinks by one.
					if ((k == 0 && Math.Abs(hess[k + 1, k]) < deflationLimit) || (k < nRows - 1 && Math.Abs(hess[k + 1, k]) < deflationLimit && k > 0 && Math.Abs(hess[k, k - 1]) < deflationLimit) || (k == nRows - 1 && Math.Abs(hess[k, k - 1]) < deflationLimit))
					{
						lambda.m[nrFound, 0] = new MCScalar(hess[k, k]);
						for (int m = k; m < nRows - 1; m++)
						{
							for (int n = 0; n < nCols; n++)
							{
								hess[m, n] = hess[m + 1, n];
							}
						}
						for (int m = k; m < nCols - 1; m++)
						{
							for (int n = 0; n < nRows; n++)
							{
								hess[n, m] = hess[n, m + 1];
							}
						}
						nCols--;
						nRows--;
						nrFound++;
					}
				}
				if (nrFound == A.rows)
				{
					break;
				}
			}
			if (H2 != null && nRows > 0 && nCols > 0)
			{
				if (H2.rows != nRows || H2.columns != nCols)
				{
					H2.clearAndDestroy();
					H2.allocate(nRows, nCols);
				}
				for (int i = 0; i < nRows; i++)
				{
					for (int j = 0; j < nCols; j++)
					{
						H2.m[i, j] = new MCScalar(hess[i, j]);
					}
				}
			}
			else if (H2 != null)
			{
				emptyFill(H2);
			}
			// Entries that did not deflate are treated as consecutive 2×2 diagonal blocks, so an
			// odd remaining size cannot be paired and is reported as ill-conditioned.
			if (nRows % 2 != 0)
			{
				return MCMatError.ERROR_ILL_CONDITIONED;
			}
			// Each 2×2 block yields a real or a conjugate pair through the same closed form used
			// for 2×2 input.
			for (int j = 0; j < nCols; j += 2)
			{
				double center = (hess[j, j] + hess[j + 1, j + 1]) / 2.0;
				double det2 = hess[j, j] * hess[j + 1, j + 1] - hess[j, j + 1] * hess[j + 1, j];
				double disc = sqr(center) - det2;
				if (disc < 0.0)
				{
					lambda.m[nrFound, 0] = new MCScalar(center - System.Numerics.Complex.ImaginaryOne * Math.Sqrt(0.0 - disc));
					lambda.m[nrFound + 1, 0] = new MCScalar(center + System.Numerics.Complex.ImaginaryOne * Math.Sqrt(0.0 - disc));
				}
				else
				{
					lambda.m[nrFound, 0] = new MCScalar(center - Math.Sqrt(disc));
					lambda.m[nrFound + 1, 0] = new MCScalar(center + Math.Sqrt(disc));
				}
				nrFound += 2;
			}
			hess = null;
			lambda.alterWithTolerance(MCOptions.getMainOptionElement());
			MCScalar sumLambda = new MCScalar(0.0);
			MCScalar trace = new MCScalar(0.0);
			for (int j = 0; j < lambda.rows; j++)
			{
				sumLambda += lambda.m[j, 0];
				trace += A.m[j, j];
			}
			// The eigenvalue sum must match the trace. The relative deviation may be at most 0.05,
			// or, when the trace is below tolerance, the sum's magnitude may be at most 0.01.
			if ((MCScalar.abs(trace) >= tolerance && MCVarious.deltaPrecision(trace, sumLambda) > 0.05) || (MCScalar.abs(trace) < tolerance && MCScalar.abs(sumLambda) > 0.01))
			{
				return MCMatError.ERROR_RESULT_APPARENTLY_FALSE;
			}
			MCScalar prodLambda = new MCScalar(1.0);
			MCScalar det = new MCScalar(0.0);
			for (int j = 0; j < lambda.rows; j++)
			{
				prodLambda *= lambda.m[j, 0];
			}
			MCMatError err = determinant(A, ref det);
			if (err != MCMatError.NOERROR)
			{
				return err;
			}
			// The same test compares the eigenvalue product with the numeric determinant of A.
			if ((MCScalar.abs(det) >= tolerance && MCVarious.deltaPrecision(det, prodLambda) > 0.05) || (MCScalar.abs(det) < tolerance && MCScalar.abs(prodLambda) > 0.01))
			{
				return MCMatError.ERROR_RESULT_APPARENTLY_FALSE;
			}
			List<MCScalar> list = new List<MCScalar>();
			for (int j = 0; j < lambda.rows; j++)
			{
				list.Add(lambda.m[j, 0]);
			}
			MCPolynom.sortZeroSolutions(list);
			int idx = 0;
			foreach (MCScalar item in list)
			{
				lambda.m[idx++, 0] = item;
			}
			return MCMatError.NOERROR;
		}

		public static MCMatError calc_Eigenvalues_PolynomMethod(MCMat A, MCMat lambda, MCPolynom.MCZeroDetectionParameters mcZeroParams)
		{
			if (lambda == A)
			{
				return MCMatError.ERROR_IDENTICAL_MATRICES;
			}
			if (!A.isQuadratic())
			{
				return MCMatError.ERROR_SIZE_NOT_QUADRATIC;
			}
			if (A.getMatrixType() != MCMatValueType.REAL)
			{
				return MCMatError.ERROR_TYPE_NOT_REAL_OR_DRAFT;
			}
			int n = A.rows;
			if (lambda.rows != A.rows || !lambda.isVector())
			{
				lambda.clearAndDestroy();
				lambda.allocate(A.rows, 1);
			}
			emptyFill(lambda);
			if (n == 1)
			{
				lambda.m[0, 0] = new MCScalar(A.m[0, 0].d_value);
				return MCMatError.NOERROR;
			}
			if (n == 2)
			{
				double center = (A.m[0, 0].d_value + A.m[1, 1].d_value) / 2.0;
				double det2 = A.m[0, 0].d_value * A.m[1, 1].d_value - A.m[0, 1].d_value * A.m[1, 0].d_value;
				double disc = sqr(center) - det2;
				if (disc < 0.0)
				{
					lambda.m[0, 0] = new MCScalar(center - System.Numerics.Complex.ImaginaryOne * Math.Sqrt(0.0 - disc));
					lambda.m[1, 0] = new MCScalar(center + System.Numerics.Complex.ImaginaryOne * Math.Sqrt(0.0 - disc));
				}
				else
				{
					lambda.m[0, 0] = new MCScalar(center - Math.Sqrt(disc));
					lambda.m[1, 0] = new MCScalar(center + Math.Sqrt(disc));
				}
				lambda.alterWithTolerance(MCOptions.getMainOptionElement());
				return MCMatError.NOERROR;
			}
			MCScalar s = new MCScalar("s", MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
			MCExpressionSimplify simplify = new MCExpressionSimplify();
			simplify.addToSymbolList(s, true);
			MCExpressionPlausibility plausibility = new MCExpressionPlausibility(simplify, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
			MCMat AmS = new MCMat("a", n, n);
			emptyFill(AmS);
			AmS.getNumericValuesFrom(A);
			for (int i = 0; i < n; i++)
			{
				for (int j = 0; j < n; j++)
				{
					// Each element becomes its numeric string, and diagonal entries get "-s"
					// appended. A diagonal value of 3 turns into "3-s".
					AmS.m[i, j].str_value = MCExpression.getValueString(AmS.m[i, j].d_value, null);
					if (i == j)
					{
						MCScalar diag = AmS.m[i, j];
						diag.str_value = diag.str_value + "-" + s.name;
					}
				}
			}
			MCScalar d = new MCScalar("det_s", MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
			// Symbolic evaluation of det(A − s·I). With a simplifier passed, determinant takes its
			// symbolic branch whatever the alg argument says.
			MCMatError err = determinant(AmS, ref d, MCMatDetAlg.DET_TYPE_SYMBOLIC, 1E-15, simplify);
			if (err != MCMatError.NOERROR)
			{
				return err;
			}
			MCPolynom polynom = new MCPolynom(plausibility, d.str_value, s.name);
			if (!polynom.isPolynom(true))
			{
				return MCMatError.ERROR_POLYNOM_DETECTION;
			}
			MCPolynom.MCPolynomZeroDetectionError zeroErr = polynom.getNullstellen(out List<MCScalar> zeros, mcZeroParams);
			if (zeroErr == MCPolynom.MCPolynomZeroDetectionError.RESULT_NOT_EXACT_YET)
			{
				return MCMatError.ERROR_NOT_CONVERGENT_YET;
			}
			if (zeroErr != 0)
			{
				return MCMatError.ERROR_IN_NULL_DETECTION;
			}
			// A polynomial of degree n must supply exactly n zeros, counting complex ones. Any
			// other count is treated as an inconsistent state.
			if (zeros.Count != lambda.rows)
			{
				return MCMatError.ERROR_INCONSISTENT_STATE;
			}
			int idx = 0;
			foreach (MCScalar item in zeros)
			{
				lambda.m[idx++, 0] = item;
			}
			lambda.alterWithTolerance(MCOptions.getMainOptionElement());
			// The tolerance of the plausibility checks comes from the zero-detection parameters,
			// since this method has no tolerance parameter of its own.
			double tolerance = mcZeroParams.tolerance;
			MCScalar sumLambda = new MCScalar(0.0);
			MCScalar trace = new MCScalar(0.0);
			for (int j = 0; j < lambda.rows; j++)
			{
				sumLambda += lambda.m[j, 0];
				trace += A.m[j, j];
			}
			if ((MCScalar.abs(trace) >= tolerance && MCVarious.deltaPrecision(trace, sumLambda) > 0.05) || (MCScalar.abs(trace) < tolerance && MCScalar.abs(sumLambda) > 0.01))
			{
				return MCMatError.ERROR_RESULT_APPARENTLY_FALSE;
			}
			MCScalar prodLambda = new MCScalar(1.0);
			MCScalar det = new MCScalar(0.0);
			for (int j = 0; j < lambda.rows; j++)
			{
				prodLambda *= lambda.m[j, 0];
			}
			err = determinant(A, ref det);
			if (err != MCMatError.NOERROR)
			{
				return err;
			}
			if ((MCScalar.abs(det) >= tolerance && MCVarious.deltaPrecision(det, prodLambda) > 0.05) || (MCScalar.abs(det) < tolerance && MCScalar.abs(prodLambda) > 0.01))
			{
				return MCMatError.ERROR_RESULT_APPARENTLY_FALSE;
			}
			return MCMatError.NOERROR;
		}

		/// <summary>
		/// Finds a basis of the null space of A − λI. Pivoted elimination gives the rank and the
		/// free columns. Free columns that are entirely zero become unit vectors, and the remaining
		/// vectors come from projecting unit vectors with E − J⁺J. Each vector is then rescaled,
		/// and (A − λI)·v is checked to be near zero.
		/// </summary>
		public static MCMatError calc_Eigenvectors_PseudoInverse(MCMat A, MCScalar lambda, MCMat eVector, double tolerance)
		{
			MCMatError result = MCMatError.NOERROR;
			int[] pivotRow = new int[A.rows];
			int[] rowPivotColumn = new int[A.rows];
			MCMat AmL = new MCMat(A);
			for (int i = 0; i < A.rows; i++)
			{
				AmL.m[i, i] -= lambda;
				pivotRow[i] = -1;
				rowPivotColumn[i] = -1;
			}
			// An untouched copy of A − λI is kept for the final check, since AmL is overwritten by
			// the elimination.
			MCMat AmLOrig = new MCMat(AmL);
			int rank = A.rows;
			for (int j = 0; j < AmL.columns; j++)
			{
				MCTask.throwIfCancellationRequested();
				MCScalar maxValue = new MCScalar(0.0);
				for (int i = 0; i < AmL.rows; i++)
				{
					if (rowPivotColumn[i] == -1 && MCScalar.abs(maxValue) < MCScalar.abs(AmL.m[i, j]))
					{
						maxValue = AmL.m[i, j];
						pivotRow[j] = i;
					}
				}
				// A column without a pivot is free. It lowers the rank, and pivotRow is reset to
				// -1 to mark it for the later stages.
				if (pivotRow[j] == -1 || MCScalar.abs(maxValue) <= tolerance)
				{
					rank--;
					pivotRow[j] = -1;
					continue;
				}
				rowPivotColumn[pivotRow[j]] = j;
				for (int i = 0; i < AmL.rows; i++)
				{
					if (rowPivotColumn[i] == -1)
					{
						MCScalar factor = AmL.m[i, j] / AmL.m[pivotRow[j], j];
						AmL.m[i, j] = new MCScalar(0.0);
						for (int k = j + 1; k < AmL.rows; k++)
						{
							AmL.m[i, k] -= factor * AmL.m[pivotRow[j], k];
						}
					}
				}
			}
			// The null-space dimension is n − rank. Zero means λ is not an eigenvalue within
			// tolerance.
			int nrOfVectors = AmL.rows - rank;
			if (nrOfVectors == 0)
			{
				return MCMatError.ERROR_IN_EIGENVALUEPROBLEM;
			}
			if (eVector.rows != A.rows || eVector.columns != nrOfVectors)
			{
				eVector.clearAndDestroy();
				eVector.allocate(A.rows, nrOfVectors);
			}
			emptyFill(eVector);
			int nrOfUnitVectors = 0;
			for (int j = 0; j < AmL.columns; j++)
			{
				if (pivotRow[j] != -1)
				{
					continue;
				}
				bool flag = false;
				for (int i = 0; i < AmL.rows; i++)
				{
					if (MCScalar.abs(AmL.m[i, j]) > tolerance)
					{
						flag = true;
						break;
					}
				}
				// A free column that is entirely zero becomes the unit vector e_j. More of these
				// than the null-space dimension means the elimination is inconsistent.
				if (!flag && nrOfUnitVectors >= nrOfVectors)
				{
					return MCMatError.ERROR_INCONSISTENT_STATE;
				}
				if (!flag)
				{
					eVector.m[j, nrOfUnitVectors++] = new MCScalar(1.0);
				}
			}
			// The remaining vectors come from the pivot rows restricted to the columns without a
			// unit vector (J). This runs only when J is strictly wider than tall, so pseudoInverse
			// takes the right-inverse branch.
			if (rank > 0 && A.columns - nrOfUnitVectors > 0 && rank < A.columns - nrOfUnitVectors)
			{
				MCMat J = new MCMat("J", rank, A.columns - nrOfUnitVectors);
				int jRow = 0;
				for (int i = 0; i < A.rows; i++)
				{
					if (rowPivotColumn[i] == -1)
					{
						continue;
					}
					int jCol = 0;
					for (int j = 0; j < A.columns; j++)
					{
						bool flag = false;
						for (int k = 0; k < nrOfUnitVectors; k++)
						{
							if (eVector.m[j, k].d_value == 1.0)
							{
								flag = true;
								break;
							}
						}
						if (!flag)
						{
							J.m[jRow, jCol++] = AmL.m[i, j];
						}
					}
					if (jCol != J.columns)
					{
						return MCMatError.ERROR_INCONSISTENT_STATE;
					}
					jRow++;
				}
				if (jRow != J.rows)
				{
					return MCMatError.ERROR_INCONSISTENT_STATE;
				}
				MCMat Jp = new MCMat("Jp");
				result = pseudoInverse(J, Jp, MCMatSolveAlg.SOLVE_TYPE_GJP, MCOptions.getMainOptionElement().toleranceForSolver);
				if (result != MCMatError.NOERROR)
				{
					return result;
				}
				MCMat E = new MCMat("E", J.columns, J.columns);
				unitFill(E);
				MCMat JpJ = new MCMat();
				result = matProduct(Jp, J, JpJ);
				if (result != MCMatError.NOERROR)
				{
					return result;
				}
				// E − J⁺J projects onto the null space of J. Applying it to unit vectors e_l gives
				// solutions of J·v = 0.
				MCMat projection = new MCMat("P", J.columns, J.columns);
				result = minus(E, JpJ, projection);
				if (result != MCMatError.NOERROR)
				{
					return result;
				}
				MCMat vecx = new MCMat("vecx", J.columns, 1);
				MCMat y = new MCMat("y", J.columns, 1);
				emptyFill(y);
				for (int l = 0; l < nrOfVectors - nrOfUnitVectors; l++)
				{
					for (int m = 0; m < y.rows; m++)
					{
						y.m[m, 0].d_value = ((m == l) ? 1.0 : 0.0);
					}
					result = matProduct(projection, y, vecx);
					if (result != MCMatError.NOERROR)
					{
						return result;
					}
					int vecRow = 0;
					for (int i = 0; i < eVector.rows; i++)
					{
						bool flag = false;
						for (int j = 0; j < nrOfUnitVectors; j++)
						{
							if (eVector.m[i, j].d_value == 1.0)
							{
								flag = true;
								break;
							}
						}
						// Rows marked as unit-vector positions receive 1. All other rows take the
						// projected components in order, which is why vecRow must finish at
						// J.columns.
						eVector.m[i, l + nrOfUnitVectors] = (flag ? new MCScalar(1.0) : vecx.m[vecRow++, 0]);
					}
					if (vecRow != J.columns)
					{
						return MCMatError.ERROR_INCONSISTENT_STATE;
					}
				}
			}
			// Rescales each vector by 1/f, where f is the smallest fractional part of at least
			// 0.05 among its real and imaginary parts. For example, (0.5, 1) gives f = 0.5 and
			// scale 2, so the vector becomes (1, 2). With no qualifying part, f stays 1.
			for (int j = 0; j < eVector.columns; j++)
			{
				double minFraction = 1.0;
				for (int i = 0; i < eVector.rows; i++)
				{
					if (eVector.m[i, j].isReal())
					{
						// Math.IEEERemainder yields values in [−0.5, 0.5], so a part such as 2.7
						// gives −0.3 and is ignored by the ≥ 0.05 test.
						double fraction = Math.IEEERemainder(Math.Abs(eVector.m[i, j].d_value), 1.0);
						if (minFraction > fraction && fraction >= 0.05)
						{
							minFraction = fraction;
						}
					}
					else
					{
						double fraction = Math.IEEERemainder(Math.Abs(MCScalar.Re(eVector.m[i, j])), 1.0);
						if (minFraction > fraction && fraction >= 0.05)
						{
							minFraction = fraction;
						}
						fraction = Math.IEEERemainder(Math.Abs(MCScalar.Im(eVector.m[i, j])), 1.0);
						if (minFraction > fraction && fraction >= 0.05)
						{
							minFraction = fraction;
						}
					}
				}
				MCScalar scale = new MCScalar(1.0 / minFraction);
				for (int i = 0; i < eVector.rows; i++)
				{
					eVector.m[i, j] *= scale;
				}
			}
			MCMat check = new MCMat("AmlEx", AmLOrig.rows, eVector.columns);
			matProduct(AmLOrig, eVector, check);
			for (int j = 0; j < check.columns; j++)
			{
				for (int i = 0; i < check.rows; i++)
				{
					if (MCScalar.abs(check.m[i, j]) > tolerance)
					{
						return MCMatError.ERROR_RESULT_APPARENTLY_FALSE;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Fixes one unknown at a time to the preset value i+j+1, moves its column to the
		/// right-hand side, and solves the remaining square system with GJP. On singularity one
		/// more unknown is fixed. For [[2,1],[1,2]] with λ = 3 this gives (1,1).
		/// </summary>
		public static MCMatError calc_Eigenvectors_setGJP(MCMat A, MCScalar lambda, MCMat eVector, double tolerance)
		{
			MCMatError err = MCMatError.ERROR_INVALID_METHOD_CALL;
			if (A == eVector)
			{
				return MCMatError.ERROR_IDENTICAL_MATRICES;
			}
			if (!A.isQuadratic())
			{
				return MCMatError.ERROR_SIZE_NOT_QUADRATIC;
			}
			// A 1×1 matrix always gets the eigenvector [1], and λ is not checked.
			if (A.rows < 2)
			{
				if (A.rows != 1)
				{
					return MCMatError.ERROR_SIZE_ROWCOLUMN;
				}
				if (eVector.rows != A.rows || eVector.columns != A.columns)
				{
					eVector.clearAndDestroy();
					eVector.allocate(A.rows, A.columns);
				}
				eVector.m[0, 0] = new MCScalar(1.0);
				return MCMatError.NOERROR;
			}
			MCMat AmL = new MCMat(A);
			MCMat x = new MCMat("x");
			MCScalar[,] preset = new MCScalar[A.rows, A.columns];
			bool[] isSet = new bool[A.rows];
			for (int i = 0; i < AmL.rows; i++)
			{
				AmL.m[i, i] -= lambda;
				isSet[i] = false;
				for (int j = 0; j < AmL.columns; j++)
				{
					preset[i, j] = new MCScalar((double)(i + j + 1) * 1.0);
				}
			}
			// dim is the size of the subsystem still solved for. It starts at n − 1, because an
			// eigenvector is fixed only up to scale.
			int dim = A.rows - 1;
			for (int k = 0; k < AmL.columns && dim > 0; k++)
			{
				MCMat subA = new MCMat("a", dim, dim);
				// The rhs has one column per fixed unknown, so the result can hold several
				// eigenvectors when several unknowns had to be fixed.
				MCMat rhs = new MCMat("b", dim, A.columns - dim);
				emptyFill(rhs);
				isSet[k] = true;
				for (int i = 0; i < dim; i++)
				{
					int col = 0;
					for (int j = 0; j < AmL.columns; j++)
					{
						// The set unknowns contribute −A[i,j]·preset[j,l] to the rhs, while the
						// unset ones make up the subsystem matrix. Only the first dim rows of A −
						// λI are used.
						if (isSet[j])
						{
							for (int l = 0; l < rhs.columns; l++)
							{
								rhs.m[i, l] -= AmL.m[i, j] * preset[j, l];
							}
						}
						else
						{
							subA.m[i, col++] = AmL.m[i, j];
						}
					}
				}
				// x is reused on every attempt, and solve reshapes it to dim × rhs.columns.
				err = solve(subA, x, rhs, MCMatSolveAlg.SOLVE_TYPE_GJP, tolerance);
				if (err == MCMatError.ERROR_SINGULARITY)
				{
					dim--;
				}
				// When dim reaches 0, every unknown is fixed, and the eigenvectors consist of
				// preset values only.
				if (err == MCMatError.NOERROR || dim == 0)
				{
					if (eVector.rows != A.rows || eVector.columns != A.columns - dim)
					{
						eVector.clearAndDestroy();
						eVector.allocate(A.rows, A.columns - dim);
					}
					int xRow = 0;
					for (int i = 0; i < eVector.rows; i++)
					{
						// Fixed rows take their preset values, and the other rows are filled in
						// order from the solution x.
						if (isSet[i] || dim == 0)
						{
							for (int l = 0; l < eVector.columns; l++)
							{
								eVector.m[i, l] = preset[i, l];
							}
						}
						else
						{
							for (int l = 0; l < eVector.columns; l++)
							{
								eVector.m[i, l] = x.m[xRow, l];
							}
							xRow++;
						}
					}
					break;
				}
			}
			// Verifies (A − λI)·v column by column, stopping at the first k whose isSet is false.
			// A residual above tolerance gives ERROR_RESULT_APPARENTLY_FALSE.
			if (eVector != null && eVector.columns > 0)
			{
				MCMat check = new MCMat("AmlEx", AmL.rows, eVector.columns);
				matProduct(AmL, eVector, check);
				for (int k = 0; k < check.columns; k++)
				{
					if (!isSet[k])
					{
						break;
					}
					for (int i = 0; i < check.rows; i++)
					{
						if (MCScalar.abs(check.m[i, k]) > tolerance)
						{
							return MCMatError.ERROR_RESULT_APPARENTLY_FALSE;
						}
					}
				}
			}
			return err;
		}
	}
}

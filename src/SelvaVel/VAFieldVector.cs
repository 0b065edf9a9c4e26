/*
 * Extends a position vector with a field vector that is held twice: once as a 3x1 column in the
 * coordinate system's own u,v,w components and once as a Cartesian column. Copying, symbol
 * exchange, value update and binary I/O each run the position-vector step through the base class
 * first. They then handle v_uvw and v_kart, skipping whichever is null. The binary form appends
 * tagged field records after the base data, so readFromFile expects exactly the sequence
 * writeToFile produces. transfer_vUVW_To_vKart derives the Cartesian vector from the uvw one with
 * the coordinate system's transformation matrix.
 */
namespace SelvaVel
{
	using System.IO;


	public class VAFieldVector : VAPosVector
	{

		#region Class_Variables

		/// <summary>
		/// Tags for the records written after the base data; each tag is an int followed by its
		/// matrix, and FID_END closes the list.
		/// </summary>
		public enum VAFieldVectorFid : int
		{
			FID_V_UVW  = 1,
			FID_V_KART = 2,

			FID_END    = 999
		}



		/// <summary>
		/// Either vector may be null; most methods below skip a null one, and isUvwSet/isKartSet
		/// report exactly that.
		/// </summary>
		public MCMat v_uvw;
		public MCMat v_kart;

		#endregion Class_Variables



		// VAFieldVector ()
		public VAFieldVector() : base()
		{
			v_uvw = null;
			v_kart = null;
		}


		// VAFieldVector (string n)
		public VAFieldVector(string n) : base(n)
		{
			v_uvw = null;
			v_kart = null;
		}


		// VAFieldVector (VAFieldVector vaFV)
		public VAFieldVector(VAFieldVector vaFV)
		{
			// Runs after the parameterless base constructor, so every field, inherited ones
			// included, ends up as set by copyTo.
			vaFV.copyTo(this);
		}



		#region Copy

		// getCopy ()
		public override VAElement getCopy()
		{

			VAFieldVector fieldVec = new VAFieldVector();

			// Resolves to the VAFieldVector overload of copyTo, which also copies the
			// position-vector part through base.copyTo.
			copyTo(fieldVec);
			return fieldVec;
		}


		// copyTo (VAFieldVector cp)
		public void copyTo(VAFieldVector cp)
		{

			base.copyTo(cp);

			// A null vector stays null, so isUvwSet/isKartSet give the same answer on the copy.
			cp.v_uvw     = v_uvw?.getCopy();
			cp.v_kart    = v_kart?.getCopy();
		}

		#endregion Copy



		// VAFieldVector (VAPosVector vaPV)
		// ... für Kartesisch
		public VAFieldVector(VAPosVector vaPV) : base(vaPV)
		{
			v_uvw = null;
			v_kart = null;
		}


		// VAFieldVector(n, vaCoordSys)
		public VAFieldVector(string n, VACoordSys vaCs) : base(n, vaCs)
		{

			// The base constructor has already set vaCoordSys and created empty r_uvw and r_kart.
			// Each uvw component is replaced by a scalar whose value is the coordinate system's
			// own variable symbol, such as ru holding u[0]. r_kart is then rebuilt by substituting
			// those symbols into the x,y,z formulas.
			if (vaCoordSys != null)
			{
				if (r_uvw != null)
				{
					r_uvw.m[0, 0] = new MCScalar("ru", vaCoordSys.u[0]);
					r_uvw.m[1, 0] = new MCScalar("rv", vaCoordSys.u[1]);
					r_uvw.m[2, 0] = new MCScalar("rw", vaCoordSys.u[2]);
				}
				substituteUVWToKartesian();
			}
			// The field vectors start as empty 3x1 columns whether or not a coordinate system was
			// given.
			assign_v_uvw();
			assign_v_kart();
		}



		#region Additional Methods

		// getKartesianCopy ()
		public override VAPosVector getKartesianCopy()
		{

			// The copy constructor keeps this vector's coordinate system and matrices. The copy is
			// then relabelled Cartesian, and since uvw components in a Cartesian system are x,y,z,
			// both uvw matrices are replaced by copies of the Cartesian ones (null if r_kart or
			// v_kart is null).
			VAFieldVector cp = new VAFieldVector(this);

			cp.vaCoordSys = MCVarious.vaCoordSys_Kartesian;
			cp.r_uvw      = cp.r_kart?.getCopy();
			cp.v_uvw      = cp.v_kart?.getCopy();

			return cp;
		}


		// isKartSet ()
		// isUvwSet()
		public override bool isKartSet()
		{
			return (v_kart != null);
		}


		public override bool isUvwSet()
		{
			return (v_uvw != null);
		}


		// assign_*
		public void assign_v_kart()
		{
			// Es handelt sich um einen Points-Vektor (immer Hochkant):
			v_kart = new MCMat("v_kart", 3, 1, true);
			MCMat.emptyFill(v_kart);
		}

		public void assign_v_uvw()
		{
			// Es handelt sich um einen Points-Vektor (immer Hochkant):
			v_uvw = new MCMat("v_uvw", 3, 1, true);
			MCMat.emptyFill(v_uvw);
		}

		#endregion Additional Methods



		#region VAElement_UsedMethods

		// exchangeSymbolFromTo (string oldSymbol, string newSymbol)
		public override int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
		{

			int count = 0;

			count += base.exchangeSymbolFromTo(oldSymbol, newSymbol);

			if (v_uvw != null)
			{
				count += v_uvw.exchangeSymbolFromTo(oldSymbol, newSymbol);
			}
			if (v_kart != null)
			{
				count += v_kart.exchangeSymbolFromTo(oldSymbol, newSymbol);
			}

			return count;
		}


		// valueUpdate (MCExpressionEval mcExpressionEval)
		public override int valueUpdate(MCExpressionEval mcExpressionEval)
		{

			int count = 0;

			// Draft elements are not evaluated at all, not even their base part, and report zero
			// updates.
			if (isDraft)
			{
				return 0;
			}

			count += base.valueUpdate(mcExpressionEval);

			if (v_uvw != null)
			{
				count += v_uvw.valueUpdate(mcExpressionEval, "v_uvw des VAFieldVector [" + this.name + "]");
			}
			if (v_kart != null)
			{
				count += v_kart.valueUpdate(mcExpressionEval, "v_kart des VAFieldVector [" + this.name + "]");
			}

			return count;
		}

		// writeToFile (BinaryWriter binWriter)
		public override void writeToFile(BinaryWriter binWriter)
		{

			// Base data comes first; readFromFile consumes it in the same order before looking for
			// these tags.
			base.writeToFile(binWriter);

			// Feldvektor uvw:
			if (v_uvw != null)
			{
				binWriter.Write((int)VAFieldVectorFid.FID_V_UVW);
				v_uvw.writeToFile(binWriter);
			}

			// Feldvektor kartesisch:
			if (v_kart != null)
			{
				binWriter.Write((int)VAFieldVectorFid.FID_V_KART);
				v_kart.writeToFile(binWriter);
			}

			binWriter.Write((int)VAFieldVectorFid.FID_END);
		}


		// readFromFile (BinaryReader binReader)
		public override bool readFromFile(BinaryReader binReader)
		{

			if (base.readFromFile(binReader) == false)
			{
				return false;
			}

			// Cleared first so that a vector absent from the stream stays null instead of keeping
			// an earlier value.
			v_uvw  = null;
			v_kart = null;

			VAFieldVectorFid nextFid = (VAFieldVectorFid)binReader.ReadInt32();
			while (nextFid != VAFieldVectorFid.FID_END)
			{

				switch (nextFid)
				{

					case VAFieldVectorFid.FID_END:
					{
						break;
					}

					case VAFieldVectorFid.FID_V_UVW:
					{
						v_uvw = new MCMat();
						if (v_uvw.readFromFile(binReader) == false)
						{
							return false;
						}
						break;
					}

					case VAFieldVectorFid.FID_V_KART:
					{
						v_kart = new MCMat();
						if (v_kart.readFromFile(binReader) == false)
						{
							return false;
						}
						break;
					}

					// An unknown tag stops reading with false, leaving the vector partly filled.
					default:
					{
						return false;
					}
				}

				nextFid = (VAFieldVectorFid)binReader.ReadInt32();
			}
			return true;
		}



		// transfer_vUVW_To_vKart (MCExpressionSimplify mcExpressionSimplify)
		public VAVectorError transfer_vUVW_To_vKart(MCExpressionSimplify mcExpressionSimplify)
		{

			VAVectorError rc = VAVectorError.NO_ERROR;

			// Creates the Cartesian target on demand; v_uvw and vaCoordSys must already be set.
			if (v_kart == null)
			{
				assign_v_kart();
			}

			// v_kart receives T_VuvwToKart times v_uvw; a nonzero result from matProduct is
			// reported as the transformation error, otherwise NO_ERROR is returned.
			if (MCMat.matProduct(vaCoordSys.T_VuvwToKart, v_uvw, v_kart, mcExpressionSimplify, 0) != 0)
			{
				return VAVectorError.ERROR_FIELDVECTOR_TRANSFORMATION_TO_KART;
			}

			return rc;
		}


		// getVAElementType ()
		public override VAElement_Type getVAElementType()
		{
			return VAElement_Type.FIELDVECTOR;
		}


		#endregion VAElement_UsedMethods
	}
}

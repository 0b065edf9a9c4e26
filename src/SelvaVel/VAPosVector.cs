/*
 * Represents a position vector tied to a coordinate system. It is held both as a 3x1 column of the
 * system's u,v,w coordinates and as a Cartesian x,y,z column built from them by textual
 * substitution. The element can be copied, re-symbolised, numerically updated, and saved or loaded
 * as tagged binary records that follow the base element data; VAFieldVector derives from it and
 * extends each of these steps. The coordinate system is stored only as a link, which
 * attachToNewCoordSys later resolves against the global coordinate system list.
 */
namespace SelvaVel
{
	using System;
	using System.Text.RegularExpressions;
	using System.IO;


	public class VAPosVector : VAElement
	{

		#region Class_Variables

		public enum VAPosVectorFid
		{
			FID_COORDSYS	= 1,
			FID_R_UVW		= 2,
			FID_R_KART		= 3,
			FID_END			= 999
		}



		/// <summary>
		/// Result codes for vector operations: negative values mark a cancellation or an undefined
		/// state, zero means success, and positive values name specific failures.
		/// </summary>
		public enum VAVectorError
		{

			CANCELLED_BY_USER					= -2,
			UNDEF								= -1,
			NO_ERROR							= 0,

			ERROR_FIELDVECTOR_TRANSFORMATION_TO_KART
												= 1,


			EXCEPTION							= 100
		}



		/// <summary>
		/// Held by reference: copyTo makes copies point to the same coordinate system object.
		/// </summary>
		public VACoordSys vaCoordSys;
		public MCMat r_uvw;
		public MCMat r_kart;

		#endregion Class_Variables



		// VAPosVector ()
		public VAPosVector()
		{
			vaCoordSys = null;
			r_uvw = null;
			r_kart = null;
		}


		// VAPosVector (string n)
		public VAPosVector(string n) : base(n)
		{
			vaCoordSys = null;
			r_uvw = null;
			r_kart = null;
		}


		// VAPosVector (VAPosVector vaPV)
		public VAPosVector(VAPosVector vaPV)
		{
			vaPV.copyTo(this);
		}



		#region Copy

		// getCopy ()
		public override VAElement getCopy()
		{

			VAPosVector posVec = new VAPosVector();

			copyTo(posVec);
			return posVec;
		}


		// copyTo (VAPosVector cp)
		public void copyTo(VAPosVector cp)
		{

			base.copyTo(cp);
			cp.vaCoordSys = this.vaCoordSys;
			cp.r_uvw  = r_uvw?.getCopy();
			cp.r_kart = r_kart?.getCopy();
		}

		#endregion Copy



		// VAPosVector(n, vaCoordSys)
		public VAPosVector(string n, VACoordSys vaCs) : base(n)
		{
			// Both columns start empty; a caller such as the VAFieldVector constructor fills r_uvw
			// and then calls substituteUVWToKartesian to build r_kart.
			vaCoordSys = vaCs;
			assign_r_uvw();
			assign_r_kart();
		}



		#region Additional Methods

		// getKartesianCopy ()
		public virtual VAPosVector getKartesianCopy()
		{

			VAPosVector cp = new VAPosVector(this);

			cp.vaCoordSys = MCVarious.vaCoordSys_Kartesian;
			cp.r_uvw      = cp.r_kart?.getCopy();

			return cp;
		}


		// isKartSet ()
		// isUvwSet()
		public virtual bool isKartSet()
		{
				return (r_kart != null);
		}


		public virtual bool isUvwSet()
		{
				return (r_uvw != null);
		}


		// assign_*
		public void assign_r_kart()
		{
			// Es handelt sich um einen Points-Vektor (immer Hochkant):
			r_kart = new MCMat("r_kart", 3, 1, true);
			MCMat.emptyFill(r_kart);
		}

		public void assign_r_uvw()
		{
			// Es handelt sich um einen Points-Vektor (immer Hochkant):
			r_uvw = new MCMat("r_uvw", 3, 1, true);
			MCMat.emptyFill(r_uvw);
		}


		// substituteUVWToKartesian()
		public void substituteUVWToKartesian()
		{

			// vaCoordSys and r_uvw must already be set; only r_kart is created on demand.
			if (r_kart == null)
			{
				assign_r_kart();
			}

			for (int m = 0; m < 3; m++)
			{

				//
				// Ersetzungs-Verarbeitung für xyz
				//
				string substHelper = vaCoordSys.xyz_von_uvw[m].fctStr;
				// Matches are walked from last to first, so replacing one symbol with a longer or
				// shorter string does not shift the Index of the matches still to be processed.
				MatchCollection mc = MCExpression.rxSymbol.Matches(substHelper);
				for (int i = mc.Count - 1; i >= 0; i--)
				{

					// Bestimme das i'te einpassende Zeichen:
					//
					for (int j = 0; j < 3; j++)
					{
						// Each matched symbol is compared with the three coordinate variable
						// names, and the first equal one is replaced by the matching r_uvw
						// component; any other symbol stays as it is. Example: formula u*cos(v)
						// with components 2 and a+b becomes u*cos((a+b)) after the right-hand
						// match if a+b is bracketed, then 2*cos((a+b)).
						if (string.Compare(mc[i].Value, vaCoordSys.u[j]) == 0)
						{

							// Wert mit Klammer versehen:
							string replacementStr = r_uvw.m[j, 0].getStringValue(MCOptions.MCPrecision.HIGH);
							// Bracketing keeps operator precedence when the component is an
							// expression: in u*v, a value a+b becomes (a+b) and does not split the
							// product.
							if (MCExpression.isToGenerallyBraceableOperand(replacementStr) == true)
							{
								replacementStr = "(" + replacementStr + ")";
							}

							substHelper = substHelper.Substring(0, mc[i].Index)
											+ replacementStr
											+ substHelper.Substring(mc[i].Index + mc[i].Length);
							break;
						}
					}
				}

				//	...und das Ergebnis zuweisen:
				r_kart.m[m, 0] = new MCScalar("r" + vaCoordSys.xyz_von_uvw[m].name, substHelper);
			}
		}

		#endregion Additional Methods



		#region VAElement_UsedMethods

		// exchangeSymbolFromTo (string oldSymbol, string newSymbol)
		public override int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
		{

			int count = 0;

			count += base.exchangeSymbolFromTo(oldSymbol, newSymbol);

			if (r_uvw != null)
			{
				count += r_uvw.exchangeSymbolFromTo(oldSymbol, newSymbol);
			}
			if (r_kart != null)
			{
				count += r_kart.exchangeSymbolFromTo(oldSymbol, newSymbol);
			}

			return count;
		}


		// valueUpdate (MCExpressionEval mcExpressionEval)
		public override int valueUpdate(MCExpressionEval mcExpressionEval)
		{

			int count = 0;

			// Draft elements are skipped entirely and contribute zero to the update count.
			if (isDraft)
			{
				return 0;
			}

			count += base.valueUpdate(mcExpressionEval);

			if (r_uvw != null)
			{
				count += r_uvw.valueUpdate(mcExpressionEval, "r_uvw des VAPosVector [" + this.name + "]");
			}
			if (r_kart != null)
			{
				count += r_kart.valueUpdate(mcExpressionEval, "r_kart des VAPosVector [" + this.name + "]");
			}

			return count;
		}

		// writeToFile (BinaryWriter binWriter)
		public override void writeToFile(BinaryWriter binWriter)
		{

			base.writeToFile(binWriter);

			// Koordinatensystem (Link):
			if(vaCoordSys != null)
			{
				// Only a link to the coordinate system is written; on reading it comes back
				// through VACoordSys_DataTemplate.readLinkFromFile.
				binWriter.Write((int)VAPosVectorFid.FID_COORDSYS);
				vaCoordSys.writeLinkToFile(binWriter);
			}

			// Ortsvektor uvw:
			if (r_uvw != null)
			{
				binWriter.Write((int)VAPosVectorFid.FID_R_UVW);
				r_uvw.writeToFile(binWriter);
			}

			// Ortsvektor kartesisch:
			if (r_kart != null)
			{
				binWriter.Write((int)VAPosVectorFid.FID_R_KART);
				r_kart.writeToFile(binWriter);
			}

			binWriter.Write((int)VAPosVectorFid.FID_END);
		}


		// readFromFile (BinaryReader binReader)
		public override bool readFromFile(BinaryReader binReader)
		{

			if (base.readFromFile(binReader) == false)
			{
				return false;
			}

			// All three are reset so that records missing from the stream leave null.
			vaCoordSys = null;
			r_uvw  = null;
			r_kart = null;

			VAPosVectorFid nextFid = (VAPosVectorFid)binReader.ReadInt32();
			while (nextFid != VAPosVectorFid.FID_END)
			{

				switch (nextFid)
				{

					case VAPosVectorFid.FID_END:
					{
						break;
					}

					case VAPosVectorFid.FID_COORDSYS:
					{
						var vaCs = new VACoordSys_DataTemplate();
						// The object returned here comes from the stream link; attachToNewCoordSys
						// later swaps it for the equal entry of MCVarious.vaCoordSys_List.
						vaCoordSys = vaCs.readLinkFromFile(binReader);
						break;
					}

					case VAPosVectorFid.FID_R_UVW:
					{
						r_uvw = new MCMat();
						if (r_uvw.readFromFile(binReader) == false)
						{
							return false;
						}
						break;
					}

					case VAPosVectorFid.FID_R_KART:
					{
						r_kart = new MCMat();
						if (r_kart.readFromFile(binReader) == false)
						{
							return false;
						}
						break;
					}

					default:
					{
						// An unknown tag aborts the read with false.
						return false;
					}
				}

				nextFid = (VAPosVectorFid)binReader.ReadInt32();
			}
			return true;
		}


		// referencesCoordSys (VACoordSys vaCs)
		public override bool referencesCoordSys(VACoordSys vaCs)
		{
			// Uses vaCs.Equals, so the match follows whatever equality VACoordSys defines; vaCs
			// itself must not be null.
			return vaCs.Equals(this?.vaCoordSys);
		}


		// attachToNewCoordSys ()
		public override bool attachToNewCoordSys()
		{
			// Replaces the current reference with the equal entry from the global list. If none is
			// equal, the field becomes null and false is returned, so the previous reference is
			// lost.
			vaCoordSys = MCVarious.vaCoordSys_List.Find(x => x.Equals(vaCoordSys));

			if (vaCoordSys == null)
			{
				return false;
			}
			return true;
		}


		// getVAElementType ()
		public override VAElement_Type getVAElementType()
		{
			return VAElement_Type.POSITIONVECTOR;
		}


		#endregion VAElement_UsedMethods
	}
}

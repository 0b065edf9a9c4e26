/*
 * Describes a parametrised surface patch, given by a position vector whose Cartesian components
 * depend on two parameter symbols, and computes its differential characteristics.
 * calc_Characteristics first evaluates the position vector numerically. It then differentiates the
 * Cartesian part by each parameter to get the tangent vectors dr/du and dr/dv, and finally forms
 * their cross product dS and its length; the results are collected in a VACharacteristics object.
 * Copy, symbol exchange and value update pass through the position vector and the characteristics.
 * Only the position vector's name and the two parameter names are saved to file, so a and vaCh are
 * null after readFromFile.
 */
namespace SelvaVel
{
	using System;
	using System.IO;


	public class VASurface : VAElement
	{

		#region class-variables

		/// <summary>
		/// Error codes of the surface calculations; negative values are non-error states, and each
		/// positive value names the calculation step that failed.
		/// </summary>
		public enum VASurfaceError
		{

			EXCEPTION			= -3,
			CANCELLED_BY_USER	= -2,
			UNDEF				= -1,
			NO_ERROR			=  0,

			DRDU_CALCULATION_ERROR	=  1,
			DRDV_CALCULATION_ERROR	=  2,
			DSVEC_CALCULATION_ERROR	=  3,
			DSLEN_CALCULATION_ERROR	=  4
		}


		/// <summary>
		/// Tags of the surface's own records; each is followed by one string, and FID_END closes
		/// the list.
		/// </summary>
		public enum VASurfaceFid
		{
			FID_POSVECTOR_R	= 1,
			FID_PARAMETER_U	= 2,
			FID_PARAMETER_V	= 3,
			FID_END			= 999
		}



		/// <summary>
		/// Holds the results of one characteristics calculation together with the parameter names u
		/// and v they were computed for; the vectors are Cartesian field vectors with numerically
		/// evaluated values.
		/// </summary>
		public class VACharacteristics
		{

			public string			u;
			public string			v;
			public VAFieldVector	drdu = null;
			public VAFieldVector	drdv = null;
			public VAFieldVector	dSVec = null;
			public MCScalar         dSLen = null;


			public VACharacteristics()
			{
				u = string.Empty;
				v = string.Empty;
				drdu = null;
				drdv = null;
				dSVec = null;
				dSLen = null;
			}


			public VACharacteristics(VACharacteristics vaCh)
			{
				// Runs after the field initialisers, so every field is then taken from vaCh, with
				// the field vectors and scalar as copies.
				vaCh.copyTo(this);
			}


			public VACharacteristics getCopy()
			{

				VACharacteristics cp = new VACharacteristics();

				copyTo(cp);
				return cp;
			}


			public void copyTo(VACharacteristics cp)
			{
				cp.u = u;
				cp.v = v;
				// getCopy returns VAElement, hence the casts; null members stay null.
				cp.drdu = (VAFieldVector)drdu?.getCopy();
				cp.drdv = (VAFieldVector)drdv?.getCopy();
				cp.dSVec = (VAFieldVector)dSVec?.getCopy();
				cp.dSLen = dSLen?.getCopy();
			}

			/// <summary>
			/// Returns true only when both stored parameter names equal the given ones.
			/// </summary>
			public bool isOfParameters(string right_u, string right_v)
			{
				if ((string.Compare(u, right_u) == 0) && (string.Compare(v, right_v) == 0))
				{
					return true;
				}
				return false;
			}


			public int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
			{

				int count = 0;

				// Empty or null names are skipped; the replacement counts of all parts are summed
				// into the returned total.
				if (u?.Length > 0)
				{
					count += MCExpression.exchangeSymbols(ref u, oldSymbol, newSymbol);
				}
				if (v?.Length > 0)
				{
					count += MCExpression.exchangeSymbols(ref v, oldSymbol, newSymbol);
				}
				if (drdu != null)
				{
					count += drdu.exchangeSymbolFromTo(oldSymbol, newSymbol);
				}
				if (drdv != null)
				{
					count += drdv.exchangeSymbolFromTo(oldSymbol, newSymbol);
				}
				if (dSVec != null)
				{
					count += dSVec.exchangeSymbolFromTo(oldSymbol, newSymbol);
				}
				if (dSLen != null)
				{
					count += dSLen.exchangeSymbolFromTo(oldSymbol, newSymbol);
				}

				return count;
			}


			/// <summary>
			/// Unlike the element-level valueUpdate, there is no draft check here;
			/// VASurface.valueUpdate performs it before calling this.
			/// </summary>
			public int valueUpdate(MCExpressionEval mcExpressionEval)
			{

				int count = 0;

				if (drdu != null)
				{
					count += drdu.valueUpdate(mcExpressionEval);
				}
				if (drdv != null)
				{
					count += drdv.valueUpdate(mcExpressionEval);
				}
				if (dSVec != null)
				{
					count += dSVec.valueUpdate(mcExpressionEval);
				}
				if(dSLen != null)
				{
					count += dSLen.valueUpdate(mcExpressionEval, "dSLen der VASurface-Characteristics");
				}

				return count;
			}


			public enum VACharacteristicsFid
			{
				FID_UV					= 1,
				FID_FIELDVECTOR_DRDU	= 2,
				FID_FIELDVECTOR_DRDV	= 3,
				FID_FIELDVECTOR_DSVEC	= 4,
				FID_SCALAR_DSLEN		= 5,
				FID_END					= 999
			}


			public void writeToFile(BinaryWriter binWriter)
			{

				// Parameter int:
				binWriter.Write((int)VACharacteristicsFid.FID_UV);
				// u and v are always written, and BinaryWriter.Write(string) throws on null, so
				// both must be non-null strings.
				binWriter.Write(u);
				binWriter.Write(v);

				// Feld-Vektor dr/du:
				if (drdu != null)
				{
					binWriter.Write((int)VACharacteristicsFid.FID_FIELDVECTOR_DRDU);
					drdu.writeToFile(binWriter);
				}

				// Feld-Vektor dr/dv:
				if (drdv != null)
				{
					binWriter.Write((int)VACharacteristicsFid.FID_FIELDVECTOR_DRDV);
					drdv.writeToFile(binWriter);
				}

				// Feld-Vektor dS:
				if (dSVec != null)
				{
					binWriter.Write((int)VACharacteristicsFid.FID_FIELDVECTOR_DSVEC);
					dSVec.writeToFile(binWriter);
				}

				// Skalar |dS|:
				if (dSLen != null)
				{
					binWriter.Write((int)VACharacteristicsFid.FID_SCALAR_DSLEN);
					dSLen.writeToFile(binWriter);
				}

				binWriter.Write((int)VACharacteristicsFid.FID_END);
			}


			public bool readFromFile(BinaryReader binReader)
			{

				// u and v are not reset here: if the stream has no FID_UV record, they keep their
				// previous values.
				drdu = null;
				drdv = null;
				dSVec = null;
				dSLen = null;

				VACharacteristicsFid nextFid = (VACharacteristicsFid)binReader.ReadInt32();
				while (nextFid != VACharacteristicsFid.FID_END)
				{

					switch (nextFid)
					{

						case VACharacteristicsFid.FID_END:
						{
							break;
						}

						case VACharacteristicsFid.FID_UV:
						{
							u = binReader.ReadString();
							v = binReader.ReadString();
							break;
						}

						case VACharacteristicsFid.FID_FIELDVECTOR_DRDU:
						{
							drdu = new VAFieldVector();
							if (drdu.readFromFile(binReader) == false)
							{
								return false;
							}
							break;
						}

						case VACharacteristicsFid.FID_FIELDVECTOR_DRDV:
						{
							drdv = new VAFieldVector();
							if (drdv.readFromFile(binReader) == false)
							{
								return false;
							}
							break;
						}

						case VACharacteristicsFid.FID_FIELDVECTOR_DSVEC:
						{
							dSVec = new VAFieldVector();
							if (dSVec.readFromFile(binReader) == false)
							{
								return false;
							}
							break;
						}

						case VACharacteristicsFid.FID_SCALAR_DSLEN:
						{
							dSLen = new MCScalar();
							if (dSLen.readFromFile(binReader) == false)
							{
								return false;
							}
							break;
						}
	
						// An unknown tag aborts the read with false; members read before it stay
						// set.
						default:
						{
							return false;
						}
					}

					nextFid = (VACharacteristicsFid)binReader.ReadInt32();
				}
				return true;
			}


		} // public class VACharacteristics


		/// <summary>
		/// a is the position vector itself, r its name as written to file, uv the two parameter
		/// symbol names, and vaCh the last computed characteristics.
		/// </summary>
		public VAPosVector			a;
		public string				r;
		public string[]				uv;
		public VACharacteristics	vaCh;


		/// <summary>
		/// Matches the length of the uv array.
		/// </summary>
		public const int Const_nrOfParameters = 2;


		#endregion class-variables



		// VASurface ()
		public VASurface() : base(string.Empty)
		{
			a   = null;
			r   = string.Empty;
			uv  = new string[2] { string.Empty, string.Empty};
			vaCh = null;
		}


		// VASurface (string n)
		public VASurface(string n) : base(n)
		{
			a   = null;
			r   = string.Empty;
			uv  = new string[2] { string.Empty, string.Empty };
			vaCh = null;
		}


		// VASurface (string n, VAPosVector vaPosVec, string u_Parameter, string v_Parameter)
		public VASurface(string n, VAPosVector vaPosVec, string u_Parameter, string v_Parameter) : base(n)
		{
			a = vaPosVec;
			// r mirrors the vector's name, or is empty when no vector is given.
			r = vaPosVec?.name ?? string.Empty;
			uv = new string[2] { u_Parameter, v_Parameter };
			vaCh = null;
		}


		// VASurface (VASurface vaSC)
		public VASurface(VASurface vaSC)
		{
			// The base part comes from the parameterless base constructor and is then overwritten
			// by copyTo.
			vaSC.copyTo(this);
		}



		#region Copy

		// getCopy ()
		public override VAElement getCopy()
		{

			VASurface vaSC = new VASurface();

			copyTo(vaSC);
			return vaSC;
		}


		// copyTo (VASurface cp)
		public void copyTo(VASurface cp)
		{

			base.copyTo(cp);

			// The copy owns its own position vector, but that vector's coordinate system is still
			// shared by reference.
			cp.a  = (VAPosVector)a?.getCopy();
			cp.r  = r;
			// Array.Clone makes a new array, so replacing an entry of cp.uv leaves this surface's
			// array untouched.
			cp.uv = (string[])uv?.Clone();
			cp.vaCh = vaCh?.getCopy();
		}


		#endregion Copy



		#region Additional class-methods

		// exchangeSymbolFromTo (string oldSymbol, string newSymbol)
		public override int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
		{

			MCOptions mcOpt = MCOptions.getMainOptionElement();
			int count = 0;

			count += base.exchangeSymbolFromTo(oldSymbol, newSymbol);
			
			if (a != null)
			{
				// r is processed on its own further down, because it is stored separately from the
				// vector.
				count += a.exchangeSymbolFromTo(oldSymbol, newSymbol);
			}

			if (uv != null)
			{
				for (int i = 0; i < uv.Length; i++)
				{
					if (uv[i]?.Length > 0)
					{
						count += MCExpression.exchangeSymbols(ref uv[i], oldSymbol, newSymbol);
					}
				}
			}

			if(r.Length > 0)
			{
				count += MCExpression.exchangeSymbols(ref r, oldSymbol, newSymbol);
			}

			if (vaCh != null)
			{
				count += vaCh.exchangeSymbolFromTo(oldSymbol, newSymbol);
			}

			return count;
		}


		// valueUpdate (MCExpressionEval mcExpressionEval)
		public override int valueUpdate(MCExpressionEval mcExpressionEval)
		{

			int count = 0;

			// Draft surfaces are skipped and report zero.
			if(isDraft)
            {
				return 0;
            }

			count += base.valueUpdate(mcExpressionEval);

			if (a != null)
			{
				count += a.valueUpdate(mcExpressionEval);
			}

			if (vaCh != null)
			{
				count += vaCh.valueUpdate(mcExpressionEval);
			}

			return count;
		}


		// writeToFile (BinaryWriter binWriter)
		public override void writeToFile(BinaryWriter binWriter)
		{

			base.writeToFile(binWriter);

			// Positionsvektor (Link):
			//
			binWriter.Write((int)VASurfaceFid.FID_POSVECTOR_R);
			binWriter.Write(r);

			// U-Parameter:
			//
			binWriter.Write((int)VASurfaceFid.FID_PARAMETER_U);
			// uv[0] and uv[1] must be non-null, because BinaryWriter.Write(string) rejects null.
			binWriter.Write(uv[0]);

			// V-Parameter:
			//
			binWriter.Write((int)VASurfaceFid.FID_PARAMETER_V);
			binWriter.Write(uv[1]);

			binWriter.Write((int)VASurfaceFid.FID_END);
		}


		// readFromFile (BinaryReader binReader)
		public override bool readFromFile(BinaryReader binReader)
		{

			if (base.readFromFile(binReader) == false)
			{
				return false;
			}

			// Reset first so that missing records leave these defaults; vaCh is not stored and is
			// always null after reading.
			a    = null;
			r    = string.Empty;
			uv   = new string[2] { string.Empty, string.Empty };
			vaCh = null;
			
			VASurfaceFid nextFid = (VASurfaceFid)binReader.ReadInt32();
			while (nextFid != VASurfaceFid.FID_END)
			{

				switch (nextFid)
				{

					case VASurfaceFid.FID_END:
					{
						break;
					}

					case VASurfaceFid.FID_POSVECTOR_R:
					{
						r = binReader.ReadString();
						break;
					}

					case VASurfaceFid.FID_PARAMETER_U:
					{
						uv[0] = binReader.ReadString();
						break;
					}

					case VASurfaceFid.FID_PARAMETER_V:
					{
						uv[1] = binReader.ReadString();
						break;
					}

					default:
					{
						// An unknown tag stops the read with false.
						return false;
					}
				}

				nextFid = (VASurfaceFid)binReader.ReadInt32();
			}
			return true;
		}


		// calc_Characteristics (MCExpressionEval mcExpressionEval)
		public VASurfaceError calc_Characteristics(MCExpressionEval mcExpressionEval)
		{
			// Passing the field vaCh as out lets the callee write into it directly. vaCh is
			// therefore replaced by a fresh object at the start and, if a later step throws, keeps
			// whatever was filled in before the throw.
			return calc_Characteristics(mcExpressionEval, uv[0], uv[1], out vaCh);
		}


		// calc_Characteristics (MCExpressionEval mcExpressionEval, string u_param, string v_param, out VACharacteristics vaSurfCh)
		public VASurfaceError calc_Characteristics(MCExpressionEval mcExpressionEval, string u_param, string v_param, out VACharacteristics vaSurfCh)
		{

			VASurfaceError	rc			 = VASurfaceError.NO_ERROR;
			string			rc_str		 = string.Empty;
			// Results move from the scratch object vaSurfChTmp into vaSurfCh only after each step
			// has succeeded.
			vaSurfCh					 = new VACharacteristics();
			VACharacteristics vaSurfChTmp = new VACharacteristics();

			vaSurfCh.u = u_param;
			vaSurfCh.v = v_param;

			//
			// Puffer f⁄r Berechnungen (ggf. fÅr Anzeige) erzeugen
			//
			var mcExpressionDerivative  = new MCExpressionDerivative(mcExpressionEval);
			var mcExpressionSimplify    = new MCExpressionSimplify(mcExpressionEval);

			// Plausibilisierung ohne Unter-/Ober-Grenzen, damit deren Anzeige unterdrÅckt wird:
			var mcExpressionPlausibility = new MCExpressionPlausibility(mcExpressionEval, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);


			//
			// Positionsvektor prÅfen (Kartesisch und Ui-Variablen), ggf. mit letztem Eval-Stand Åberschreiben
			//
			rc = calcPosition(mcExpressionEval);
			// Positions must be numeric before differentiating: calcPosition overwrites r_kart and
			// r_uvw with their evaluated values.
			if (rc != VASurfaceError.NO_ERROR)
			{
				// Each failing step is turned into an exception rather than a return value, so the
				// method only ever returns NO_ERROR.
				throw new Exception("Fehler in der Berechnung des Positionsvektors!\nrc=[" + rc.ToString() + "]");
			}


			//
			// Tangentenvektoren ermitteln:
			//	dr/du
			//
			rc = calc_drdu(mcExpressionDerivative, mcExpressionEval, u_param, vaSurfChTmp);
			if (rc != VASurfaceError.NO_ERROR)
			{
				throw new Exception("Fehler in der Berechnung des Tangentenvektors dr/du!\nrc=[" + rc.ToString() + "]");
			}
			vaSurfCh.drdu = vaSurfChTmp.drdu;

			//	dr/dv
			//
			rc = calc_drdv(mcExpressionDerivative, mcExpressionEval, v_param, vaSurfChTmp);
			if (rc != VASurfaceError.NO_ERROR)
			{
				throw new Exception("Fehler in der Berechnung des Tangentenvektors dr/dv!\nrc=[" + rc.ToString() + "]");
			}
			vaSurfCh.drdv = vaSurfChTmp.drdv;

			//
			// Oberfl‰chen-Normale dS = (drdu x drdv) und deren Betrag |dS| ermitteln:
			//
			rc = calc_dS(mcExpressionSimplify, mcExpressionPlausibility, mcExpressionEval, vaSurfChTmp);
			// calc_dS reads both tangent vectors from vaSurfChTmp, so it must run after calc_drdu
			// and calc_drdv.
			if (rc != VASurfaceError.NO_ERROR)
			{
				throw new Exception("Fehler in der Berechnung von dS=(dr/du x dr/dv) und |dS|!\nrc=[" + rc.ToString() + "]");
			}
			vaSurfCh.dSVec = vaSurfChTmp.dSVec;
			vaSurfCh.dSLen = vaSurfChTmp.dSLen;

			return rc;
		}


		// calcPosition (MCExpressionEval mcExpressionEval)
		public VASurfaceError calcPosition(MCExpressionEval mcExpressionEval)
		{

			VASurfaceError	rc			 = VASurfaceError.NO_ERROR;


			//
			// Positionswert des Vektors und der Koordinaten prÅfen und im Zweifel aktualisieren:
			//
			if (a?.isKartSet() != true)
			{
				throw new Exception("Fehler in der Positions-Bestimmung des Flächenstücks [" + this.name + "]!\r\n" +
								    "Es liegen keine kartesischen Daten zur Berechnung vor!");
            }
			else
			{
				// Evaluates the symbolic Cartesian column and takes the numeric values back into
				// a.r_kart, so the derivatives below start from the current evaluation state.
				MCSymTab eval_TmpTab = mcExpressionEval.eval(a.r_kart, 0);
				a.r_kart.getNumericValuesFrom(eval_TmpTab.mcMat);
			}

			if (a?.isUvwSet() != true)
			{
				throw new Exception("Fehler in der Positions-Bestimmung des Flächenstücks [" + this.name + "]!\r\n" +
								    "Es liegen keine koordinaten-spezifische Daten zur Berechnung vor!");
			}
			else
			{
				MCSymTab eval_TmpTab = mcExpressionEval.eval(a.r_uvw, 0);
				a.r_uvw.getNumericValuesFrom(eval_TmpTab.mcMat);
			}

			return rc;
		}


		// calc_drdu (MCExpressionEval mcExpressionEval, string u_param, VACharacteristics vaSurfCh)
		private VASurfaceError calc_drdu(	MCExpressionDerivative mcExpressionDerivative,
											MCExpressionEval mcExpressionEval, 
											string u_param,
											VACharacteristics vaSurfCh)
		{

			VASurfaceError rc = VASurfaceError.NO_ERROR;

			// The tangent vector starts as a Cartesian copy of the position vector, so it carries
			// the same position together with the Cartesian coordinate system.
			vaSurfCh.drdu = new VAFieldVector(a.getKartesianCopy());

			// Each Cartesian component is differentiated by the parameter symbol. For example,
			// r_kart=(u, v, u*v) with u_param u gives (1, 0, v), which is then evaluated with the
			// current values.
			MCExpressionDerivative.MCDerResult derResult = mcExpressionDerivative.derive(a.r_kart, u_param, true, true);
			vaSurfCh.drdu.v_kart = derResult.mcMat.getCopy();

			MCSymTab symTab = mcExpressionEval.eval(vaSurfCh.drdu.v_kart, 0);
			// v_uvw is then set as a copy of v_kart, which matches because this vector's
			// coordinate system is Cartesian.
			vaSurfCh.drdu.v_kart.getNumericValuesFrom(symTab.mcMat);

			// aus kartesischem Feldvektor den in UVW-Koordinaten berechnen und zuweisen:
			vaSurfCh.drdu.v_uvw = vaSurfCh.drdu.v_kart.getCopy();

			return rc;
		}


		// calc_drdv (MCExpressionEval mcExpressionEval, string v_param, VACharacteristics vaSurfCh)
		private VASurfaceError calc_drdv(	MCExpressionDerivative mcExpressionDerivative,
											MCExpressionEval mcExpressionEval, 
											string v_param,
											VACharacteristics vaSurfCh)
		{

			VASurfaceError rc = VASurfaceError.NO_ERROR;

			// Same steps as calc_drdu, applied to the second parameter.
			vaSurfCh.drdv = new VAFieldVector(a.getKartesianCopy());

			MCExpressionDerivative.MCDerResult derResult = mcExpressionDerivative.derive(a.r_kart, v_param, true, true);
			vaSurfCh.drdv.v_kart = derResult.mcMat.getCopy();

			MCSymTab symTab = mcExpressionEval.eval(vaSurfCh.drdv.v_kart, 0);
			vaSurfCh.drdv.v_kart.getNumericValuesFrom(symTab.mcMat);

			// aus kartesischem Feldvektor den in UVW-Koordinaten berechnen und zuweisen:
			vaSurfCh.drdv.v_uvw = vaSurfCh.drdv.v_kart.getCopy();

			return rc;
		}


		// calc_dS (MCExpressionEval mcExpressionEval, VACharacteristics vaSurfCh)
		private VASurfaceError calc_dS(MCExpressionSimplify mcExpressionSimplify,
									   MCExpressionPlausibility mcExpressionPlausibility,
										MCExpressionEval mcExpressionEval, 
									    VACharacteristics vaSurfCh)
		{

			VASurfaceError rc = VASurfaceError.NO_ERROR;

			//
			// Kartesischen Vektor erzeugen und Äbergeben an Berechnungsroutine:
			//	 dS = drdu x drdv
			//
			vaSurfCh.dSVec = new VAFieldVector(a.getKartesianCopy());
			// assign_v_kart provides an empty 3x1 target for the cross product.
			vaSurfCh.dSVec.assign_v_kart();

			// Example: r=(u, v, 0) gives dr/du=(1,0,0) and dr/dv=(0,1,0), so dS=(0,0,1) and |dS|=1
			// below. A nonzero return from crossProduct3D yields DSVEC_CALCULATION_ERROR, which
			// calc_Characteristics turns into an exception.
			if (MCMat.crossProduct3D(	vaSurfCh.drdu.v_kart, 
										vaSurfCh.drdv.v_kart, 
										vaSurfCh.dSVec.v_kart, 
										mcExpressionSimplify, 0) != 0)
			{
				return VASurfaceError.DSVEC_CALCULATION_ERROR;
			}

			MCSymTab symTab = mcExpressionEval.eval(vaSurfCh.dSVec.v_kart, 0);
			vaSurfCh.dSVec.v_kart.getNumericValuesFrom(symTab.mcMat);

			// aus kartesischem Feldvektor den in UVW-Koordinaten berechnen und zuweisen:
			vaSurfCh.dSVec.v_uvw = vaSurfCh.dSVec.v_kart.getCopy();

			//
			// Betrag |dS| der Oberflächen-Normale:
			//
			vaSurfCh.dSLen = new MCScalar("dS_Len", 0.0, MCScalar.MCScalarType.INTERMEDIATE);
			// length3D fills dSLen through ref; a nonzero return yields DSLEN_CALCULATION_ERROR.
			if (MCMat.length3D(vaSurfCh.dSVec.v_kart, ref vaSurfCh.dSLen, mcExpressionSimplify, 0) != 0)
			{
				return VASurfaceError.DSLEN_CALCULATION_ERROR;
			}
			// The high-precision string of |dS| is passed through the plausibility check built
			// without bounds, and its result replaces the scalar's string value.
			vaSurfCh.dSLen.str_value = mcExpressionPlausibility.checkPlausibility(vaSurfCh.dSLen.getStringValue(MCOptions.MCPrecision.HIGH));
			return rc;
		}

		// referencesCoordSys (VACoordSys vaCs)
		public override bool referencesCoordSys(VACoordSys vaCs)
		{
			// A surface references a coordinate system through its position vector; with no
			// vector, Equals receives null.
			return vaCs.Equals(a?.vaCoordSys);
		}


		// attachToNewCoordSys ()
		public override bool attachToNewCoordSys()
		{

			// Without a position vector there is nothing to attach, which counts as success.
			if(a == null)
            {
				return true;
            }

			// Rebinds the position vector to the equal entry of the global list; if none is equal,
			// a.vaCoordSys becomes null and false is returned.
			a.vaCoordSys = MCVarious.vaCoordSys_List.Find(x => x.Equals(a.vaCoordSys));

			if(a.vaCoordSys == null)
            {
				return false;
            }

			return true;
		}


		// getVAElementType ()
		public override VAElement_Type getVAElementType()
		{
			return VAElement_Type.SURFACE;
		}


		#endregion Additional class-methods

	} // public class VASurface : VAElement

}

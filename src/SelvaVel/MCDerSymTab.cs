/*
 * Extends the base symbol entry with a kind tag and a derivative string; the constructors set
 * both, and getCopy and copyTo carry them into copies.
 */
namespace SelvaVel
{
	public class MCDerSymTab : MCSymTab
	{
		public enum MCDerExprId
		{
			MCUndef = 0, MCVar, MCConst, MCMatrix, MCFct1, MCFct2, MCFct3,
			MCFct4, MCNonUsableFct, MCFctUser, MCEol = 99,
		}

		public MCDerExprId derId;
		public string derivative;

		public MCDerSymTab() : base()
		{
			derId = MCDerExprId.MCUndef;
			derivative = string.Empty;
		}

		public MCDerSymTab(string n) : base(n)
		{
			derId = MCDerExprId.MCUndef;
			derivative = string.Empty;
		}

		public MCDerSymTab(string n, MCDerExprId i, string d) : base(n)
		{
			derId = i;
			derivative = d;
		}

		public MCDerSymTab(MCDerSymTab M)
		{
			// The implicit base() call runs first, then M's base fields, derId and derivative
			// overwrite this entry's values.
			M.copyTo(this);
		}

		public override MCSymTab getCopy()
		{
			MCDerSymTab newReference = new MCDerSymTab();
			// Filling a blank entry through copyTo keeps the derived fields that a base-level copy
			// would drop.
			copyTo(newReference);
			return newReference;
		}

		public void copyTo(MCDerSymTab cp)
		{
			base.copyTo(cp);
			cp.derId = derId;
			cp.derivative = derivative;
		}
	}
}

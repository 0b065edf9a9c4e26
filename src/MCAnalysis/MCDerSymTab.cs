/*
 * Extends the symbol table entry with a derivative kind and its text, and carries both along
 * whenever an entry is copied.
 */
namespace MCAnalysis
{
	public class MCDerSymTab : MCSymTab
	{
		public enum MCDerExprId
		{
			MCUndef,
			MCVar,
			MCConst,
			MCMatrix,
			MCFct1,
			MCFct2,
			MCFct3,
			MCFct4,
			MCNonUsableFct,
			MCFctUser,
			MCEol = 99
		}

		public MCDerExprId derId;
		public string derivative;

		public MCDerSymTab() : base()
		{
			this.derId = MCDerExprId.MCUndef;
			this.derivative = string.Empty;
		}

		public MCDerSymTab(string n) : base(n)
		{
			this.derId = MCDerExprId.MCUndef;
			this.derivative = string.Empty;
		}

		public MCDerSymTab(string n, MCDerExprId i, string d) : base(n)
		{
			this.derId = i;
			this.derivative = d;
		}

		/// <summary>
		/// The base constructor runs first, then copyTo overwrites every field from M; a null M
		/// throws.
		/// </summary>
		public MCDerSymTab(MCDerSymTab M)
		{
			M.copyTo(this);
		}

		/// <summary>
		/// Callers holding only an MCSymTab still get an MCDerSymTab back, with the derivative
		/// fields included.
		/// </summary>
		public override MCSymTab getCopy()
		{
			var M = new MCDerSymTab();
			this.copyTo(M);
			return M;
		}

		public void copyTo(MCDerSymTab cp)
		{
			// The base fields are copied before the two derivative fields.
			base.copyTo(cp);
			cp.derId = this.derId;
			cp.derivative = this.derivative;
		}
	}
}

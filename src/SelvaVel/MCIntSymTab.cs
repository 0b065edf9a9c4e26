namespace SelvaVel
{
  // MCIntSymTab
   public class MCIntSymTab : MCSymTab
   {
      /// <summary>
      /// Identifies which kind of expression part a symbol entry stands for during integration;
      /// MCUndef is the value a default-constructed entry starts with.
      /// </summary>
      public enum MCIntExprId
      {
         MCUndef = 0,     // undefined span
         MCVar,           // x   || y   || z   || ...
         MCConst,         // a,b,c,...
         MCNumber,        // 1 || 2 || 3 || pi || e
         MCMatrix,        // eine Matrix besteht flachgeklopft aus: id='(', firstElem,...,lastElem, id=')', id=sMatrix
         MCFct1,          // MCFctIndex = 1, d.h. f(n,2) || g(n,3) version see <MCIntTable.cs> !!!
         MCFct2,          // MCFctIndex = 2, d.h. f(n,2) || g(n,3) version see <MCIntTable.cs> !!!
         MCFct3,          // MCFctIndex = 3, d.h. f(n,2) || g(n,3) version see <MCIntTable.cs> !!!
         MCFct4,          // MCFctIndex = 4
         MCNonUsableFct,  // wird benutzt um die Fkte die nicht angegeben sind zu behandeln
         MCFctUser        // wird benutzt wenn die Expression mit der Integration nichts zu tun hat, d.h. die Standard-Auswertung zuständig ist
         , MCTemplate,
         MCEol = 99      // dummy
      }; // MCIntExprId;

      public MCIntExprId mcIntExprId;
      public MCIntPattern.MCIntGroupId mcGroupId;		// comp. w/ MCIntCompEvalNode
      public string initialForm;                    // comp. w/ MCIntCompEvalNode
      // =========================================================== constructor ===============================================================
      public MCIntSymTab ()
      {
         mcIntExprId = MCIntExprId.MCUndef;
         mcGroupId = MCIntPattern.MCIntGroupId.MCUndef;
         initialForm = string.Empty;
      }
      /// <summary>
      /// Uses the symbol name itself as the initial form, so a named entry starts with its own text
      /// as its pattern form and no group assigned.
      /// </summary>
      public MCIntSymTab (string n, MCIntExprId i) : base (n)    // comp. w/ MCIntCompSymTab()
      {
         mcIntExprId = i;
         mcGroupId = MCIntPattern.MCIntGroupId.MCUndef;
         initialForm = n;
      }
      /// <summary>
      /// Does not call a base constructor with a name, so only the fields set here and by the base
      /// default constructor are initialised.
      /// </summary>
      public MCIntSymTab (MCIntExprId exprId, MCIntPattern.MCIntGroupId i, string siF)
      {
         mcIntExprId = exprId;
         mcGroupId = i;
         initialForm = siF;
      }
      public MCIntSymTab (MCIntSymTab A)      // comp. w/ MCIntCompSymTab()
      {
         // Fills this entry from A through copyTo, so base fields and the three integration fields
         // are copied together; A must not be null.
         A.copyTo (this);
      }
      // =========================================================== methods ===============================================================
      public void copyTo (MCIntSymTab cp)
      {
         // The base part is copied first so that base fields and integration fields of cp always
         // come from the same source entry.
         base.copyTo (cp);
         cp.mcIntExprId = mcIntExprId;
         cp.mcGroupId = mcGroupId;
         cp.initialForm = initialForm;
      }    // copyTo ()
      /// <summary>
      /// Builds a default entry and fills it with copyTo, so the copy carries the integration
      /// fields as well as the base fields.
      /// </summary>
      public override MCSymTab getCopy ()
      {
         MCIntSymTab cp = new MCIntSymTab ();
         copyTo (cp);
         return cp;
      }   // getCopy ()
   }; // class MCIntSymTab : MCSymTab
}

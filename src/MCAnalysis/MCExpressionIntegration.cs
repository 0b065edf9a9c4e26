namespace MCAnalysis
{
	public partial class MCExpressionIntegration:MCExpression
	{
 		// Characters to signify the different kinds of placeholders in the integration table.
		const string Const_mcIntTypePlaceholder = "X";
		const string Const_mcIntVar = "x";
		
		// Integration table-related instances.
		static MCIntSymTab[] mcIntegrationSymTabStartArray;
		static MCIntPattern[] mcIntegrationTable;


		/// <summary>
		/// Returns the shared static array itself, not a copy, so callers' element changes affect
		/// every user of the table.
		/// </summary>
		public static MCIntSymTab[] getIntegrationSymTabStartArray()
 		{
 			return mcIntegrationSymTabStartArray;
 		} 	
		
		
	}
}

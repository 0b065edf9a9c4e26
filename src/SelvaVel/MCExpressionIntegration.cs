/*
 * Keeps static state for an integration expression class: two string constants, a symbol-table
 * array readable through a getter, and a pattern array.
 */
using System;

namespace SelvaVel
{
    public partial class MCExpressionIntegration : MCExpression
    {
        private const String Const_mcIntTypePlaceholder = "X";
        private const String Const_mcIntVar = "x";
        private static MCIntSymTab[] mcIntegrationSymTabStartArray;

        /// <summary>
        /// Returns the shared array reference itself, so changes made by callers affect every later
        /// reader.
        /// </summary>
        public static MCIntSymTab[] getIntegrationSymTabStartArray()
        {
            return mcIntegrationSymTabStartArray;
        }

        private static MCIntPattern[] mcIntegrationTable;
    }
}

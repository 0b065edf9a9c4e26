  
/*
 * Declares the nested enums for term kinds and for a check's purpose; apart from the sequential
 * values, UNKNOWN_SYMBOL is fixed at 99 and UNDEF at -1.
 */
namespace SelvaVel  
{  
    public partial class MCExpressionPlausibility : MCExpression  
    {  
        public enum MCPlausibilityTermType  
        {  
            UNDEFINED = 0, PRODUCT, FRACTION, SUM, FUNCTION, CONSTANT,  
            MATRIX, NUMBER, USER_FUNCTION, MATRIX_ELEMENT, UNKNOWN_SYMBOL = 99  
        }  
  
        public enum MCPlbPurpose  
        {  
            UNDEF = -1, NOT_SPECIAL = 0, INTEGRATION, SOLVING_EQUATION, NO_TRIGCHECK  
        }  
    }  
}  

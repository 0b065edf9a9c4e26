/*
 * Defines a coordinate system with no formulas, of type EMPTY_READ_DATA; it sets only a fixed
 * name, a label and identifier UNDEF, and its copies are filled by copyTo.
 */
namespace SelvaVel
{
    public class VACoordSys_DataTemplate : VACoordSys
    {
        public VACoordSys_DataTemplate()
            : base("DataTemplateCoordSys", new string[] { string.Empty, string.Empty, string.Empty }, VACoordSys.VACoordSys_Id.UNDEF)
        {
            label = "empty Template";
            // Left null, not an empty array; this system defines no coordinate scalars.
            basicCoordScalars = null;
        }


        public override VAElement getCopy()
        {
            VACoordSys_DataTemplate newVACs = new VACoordSys_DataTemplate();
            copyTo(newVACs);
            return newVACs;
        }

        public override VACoordSys_Type getVACoordSysType()
        {
            return VACoordSys_Type.EMPTY_READ_DATA;
        }
    }
}

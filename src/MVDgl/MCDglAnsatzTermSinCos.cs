/*
 * Models a sine or cosine factor with parameters omega and phi plus a SIN/COS selector.
 * getCommonParameters copies all three into the single ansatz.
 */
using System;

namespace MVDgl
{
    public class MCDglAnsatzTermSinCos : MCDglAnsatzTerm
    {
        public enum MCSINCOSType { UNDEF = 0, SIN = 1, COS = 2 };
        public string omega;
        public string phi;
        public MCSINCOSType mcSinCosType;
        public MCDglAnsatzTermSinCos()   : base("0") { omega = string.Empty; phi = string.Empty; mcSinCosType = MCSINCOSType.UNDEF; }
        public MCDglAnsatzTermSinCos(MCSINCOSType mcType, string om, string p) : base("1") { omega = om; phi = p; mcSinCosType = mcType; }
        public override MCDglAnsatzTerm getCopy() { MCDglAnsatzTermSinCos cp = new MCDglAnsatzTermSinCos(); copyTo(cp); return cp; }
        public void copyTo(MCDglAnsatzTermSinCos cp)
        {   base.copyTo(cp);
            cp.omega = omega;
            cp.phi = phi;
            cp.mcSinCosType = mcSinCosType;
        }
        /// <summary>
        /// The reciprocal of a sine or cosine is not a term of this form, so the call returns false
        /// and changes nothing, not even k.
        /// </summary>
        public override Boolean turnToNumerator() { return false; }
        public override MCDglAnsatzTerm.MCTermBaseType getTermType() { return MCTermBaseType.SINCOS; }
    }
}

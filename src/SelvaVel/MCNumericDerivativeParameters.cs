/*
 * Bundles the settings for a numeric derivative: the method, copies of the function or matrix
 * involved, and one MCElement per derivative order up to Const_MaxGradeOfDerivative. Each element
 * names the variable to differentiate by and its step h. Copies are deep, so elements, scalars and
 * functions are duplicated through their own getCopy.
 */
namespace SelvaVel
{
    public class MCNumericDerivativeParameters
    {
        public MCDerivativeMethod method;
        public MCFct mcFct;
        public MCMat mcMat;
        public int n;
        public int level;
        public MCElement[] m;
        public const int Const_MaxGradeOfDerivative = 2;

        public enum MCDerivativeMethod
        {
            Method_undefined = -1,
            symmetrische_Glg = 0,
        }

        public MCNumericDerivativeParameters()
        {
            this.method = MCDerivativeMethod.Method_undefined;
            this.mcFct = null;
            this.mcMat = null;
            this.n = 0;
            this.level = 0;
            // Both slots exist from the start, so getVarName, isScalar and swap can index 0 and 1
            // on a default-constructed instance.
            this.m = new MCElement[Const_MaxGradeOfDerivative];
            for (int i = 0; i < Const_MaxGradeOfDerivative; i++) this.m[i] = new MCElement();
        }

        public MCNumericDerivativeParameters(MCNumericDerivativeParameters cp)
        {
            cp.copyTo(this);
        }

        public MCNumericDerivativeParameters getCopy()
        {
            MCNumericDerivativeParameters theCopy = new MCNumericDerivativeParameters();
            this.copyTo(theCopy);
            return theCopy;
        }

        public void copyTo(MCNumericDerivativeParameters cp)
        {
            cp.method = this.method;
            cp.mcFct = this.mcFct?.getCopy();
            cp.mcMat = this.mcMat?.getCopy();
            cp.n = this.n;
            cp.level = this.level;
            if (this.m != null)
            {
                // The copy always gets exactly Const_MaxGradeOfDerivative slots; null source slots
                // stay null.
                cp.m = new MCElement[Const_MaxGradeOfDerivative];
                for (int i = 0; i < Const_MaxGradeOfDerivative; i++) cp.m[i] = this.m[i]?.getCopy();
            }
            else
            {
                cp.m = null;
            }
        }
        public const double Const_Default_h = 0.001;
        public const double Const_Default_k = 0.001;

        public class MCElement
        {
            public MCScalar diffVarScalar;
            public MCFct diffVarAbFct;
            public double h;

            public MCElement()
            {
                this.diffVarScalar = null;
                this.diffVarAbFct = null;
                // The default step is read from the main options at construction time, so later
                // option changes do not affect existing elements.
                this.h = MCOptions.getMainOptionElement().numericDiff_h_value;
            }

            public MCElement(MCElement cp)
            {
                cp.copyTo(this);
            }

            public MCElement getCopy()
            {
                // The new element first picks up the options' h, then copyTo overwrites it with
                // this element's h.
                MCElement theCopy = new MCElement();
                this.copyTo(theCopy);
                return theCopy;
            }

            public void copyTo(MCElement cp)
            {
                cp.diffVarScalar = this.diffVarScalar?.getCopy();
                cp.diffVarAbFct = this.diffVarAbFct?.getCopy();
                cp.h = this.h;
            }

        }

        /// <summary>
        /// A scalar variable wins over a function variable; an out-of-range index or an empty slot
        /// gives an empty string.
        /// </summary>
        public string getVarName(int i)
        {
            if (i < 0 || i >= MCNumericDerivativeParameters.Const_MaxGradeOfDerivative) return string.Empty;
            if (this.m[i]?.diffVarScalar != null) return this.m[i].diffVarScalar.name;
            if (this.m[i]?.diffVarAbFct != null) return this.m[i].diffVarAbFct.name;
            return string.Empty;
        }

        public bool hasEqualVarNames()
        {
            // Two empty names also count as equal.
            return (string.Compare(this.getVarName(0), this.getVarName(1)) == 0);
        }

        public bool isScalar(int i)
        {
            return (this.m[i]?.diffVarScalar != null && this.m[i]?.diffVarAbFct == null);
        }

        /// <summary>
        /// Requires both a scalar and a function, while isScalar requires the function to be
        /// absent, so a slot holding only a function is neither.
        /// </summary>
        public bool isAbstractFct(int i)
        {
            return (this.m[i]?.diffVarScalar != null && this.m[i]?.diffVarAbFct != null);
        }

        /// <summary>
        /// Exchanges the contents of the two slots field by field instead of swapping the element
        /// objects; both slots must be non-null.
        /// </summary>
        public void swap()
        {
            MCScalar tmpDiffScalar = this.m[0].diffVarScalar;
            this.m[0].diffVarScalar = this.m[1].diffVarScalar;
            this.m[1].diffVarScalar = tmpDiffScalar;
            MCFct tmpDiffAbFct = this.m[0].diffVarAbFct;
            this.m[0].diffVarAbFct = this.m[1].diffVarAbFct;
            this.m[1].diffVarAbFct = tmpDiffAbFct;
            double tmph = this.m[0].h;
            this.m[0].h = this.m[1].h;
            this.m[1].h = tmph;
        }
    }
}

/*
 * Models a named function definition with its derivative guide entries, and saves and loads both
 * as tagged binary records. MCFct holds the function text, an optional target name, cached scalar,
 * matrix and string results, and a mode that picks which string the dependency and endless-loop
 * checks pass to MCExpression. An MCFct may own a list of MCFctDerGuide entries: copyTo
 * deep-copies them, exchangeSymbolFromTo rewrites them along with the function's own strings, and
 * writeToFile nests each one after a FID_GUIDELINE_ELEMENT tag. Reading accepts the tags in any
 * order until FID_END, so a field missing from the stream keeps the value it already had.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Numerics;

namespace SelvaVel
{
    /// <summary>
    /// One guide entry: an expression, the dependency symbols it belongs to, a derivative grade, a
    /// guide string and an active flag. Equality looks only at the dependency symbols.
    /// </summary>
    public class MCFctDerGuide : IEquatable<MCFctDerGuide>
    {
        public string expression;
        public string dependencyStr;
        public int gradeOfDerivative;
        public string guideStr;
        public bool active;

        public const int Const_maxGuidedOrderOfDerivative = 3; // die ersten 3 Ableitungen m√ºssen festgelegt werden


        /// <summary>
        /// Tags written as ints before each value in a binary record, with FID_END closing the
        /// record. The numbers are stored in files, so changing an existing value would make older
        /// files unreadable.
        /// </summary>
        public enum MCFctDerGuideFid  // Die Datei Funktion-Files
        {
            FID_EXPRESSION = 1,
            FID_DEPENDENCIES = 2,
            FID_GRADE = 3,
            FID_GUIDE_STR = 4,
            FID_ACTIVE = 5,

            FID_END = 999
        }

        // constructor
        public MCFctDerGuide()
        {
            expression = String.Empty;
            dependencyStr = String.Empty;
            gradeOfDerivative = 0;
            guideStr = String.Empty;
            active = true;
        }

        public MCFctDerGuide(string depStr)
        {
            expression = String.Empty;
            dependencyStr = depStr;
            gradeOfDerivative = 0;
            guideStr = String.Empty;
            active = true;
        }

        /// <summary>
        /// copyTo assigns all five fields, so nothing needs setting first. G must not be null.
        /// </summary>
        public MCFctDerGuide(MCFctDerGuide G)
        {
            // Copy-Konstruktor
            G.copyTo(this);
        }

        // Inhalt √ºbertragen
        public MCFctDerGuide getCopy()
        {
            MCFctDerGuide ret = new MCFctDerGuide();

            copyTo(ret);

            return ret;
        }
        public void copyTo(MCFctDerGuide cp)
        {
            cp.expression = this.expression;
            cp.dependencyStr = this.dependencyStr;
            cp.gradeOfDerivative = this.gradeOfDerivative;
            cp.guideStr = this.guideStr;
            cp.active = this.active;
        }

        // Vergleich
        public bool Equals(MCFctDerGuide right)
        {
            // Treats dependencyStr as a collection of symbols found by MCExpression.rxSymbol.
            // Order is ignored, expression, grade, guideStr and active are not compared, and
            // matching uses case-sensitive String.Compare. Example: if this side matches x, x, y
            // and the other side x, y, y, both counts are 3 and every symbol occurs on both sides,
            // so the entries are equal. right must not be null.
            bool bothFound;

            MatchCollection mC_this = MCExpression.rxSymbol.Matches(this.dependencyStr);
            MatchCollection mC_right = MCExpression.rxSymbol.Matches(right.dependencyStr);

            // Gleiche Anzahl Dependencies notwendig
            if (mC_this.Count != mC_right.Count)
            {
                return false;
            }
            // Pr√ºfe, ob jedes Symbol von mC_this in mC_right vorhanden ist
            for (int i = 0; i < mC_this.Count; i++)
            {
                bothFound = false;
                for (int j = 0; j < mC_right.Count; j++)
                {
                    if (String.Compare(mC_right[j].Value, mC_this[i].Value) == 0)
                    {
                        bothFound = true;
                        break;
                    }
                }
                if (bothFound == false)
                {
                    return false;       // existiert nicht in mC_right
                }
            }
            // Pr√ºfe, ob jedes Symbol von mC_right in mC_this vorhanden ist
            for (int i = 0; i < mC_right.Count; i++)
            {
                bothFound = false;
                for (int j = 0; j < mC_this.Count; j++)
                {
                    if (String.Compare(mC_right[i].Value, mC_this[j].Value) == 0)
                    {
                        bothFound = true;
                        break;
                    }
                }
                if (bothFound == false)
                {
                    return false;       // existiert nicht in mC_this
                }
            }
            return true;
        }

        /// <summary>
        /// Runs MCExpression.exchangeSymbols on each non-empty string field, passing it by ref so
        /// the field is replaced in place, and returns the sum of the counts it reports. Null and
        /// empty strings are skipped, because null?.Length &gt; 0 evaluates to false.
        /// </summary>
        public int exchangeSymbolFromTo(String oldSymbol, String newSymbol)
        {
            int replacements = 0;

            if (this.expression?.Length > 0)
            {
                replacements += MCExpression.exchangeSymbols(ref this.expression, oldSymbol, newSymbol);
            }
            if (this.dependencyStr?.Length > 0)
            {
                replacements += MCExpression.exchangeSymbols(ref this.dependencyStr, oldSymbol, newSymbol);
            }
            if (this.guideStr?.Length > 0)
            {
                replacements += MCExpression.exchangeSymbols(ref this.guideStr, oldSymbol, newSymbol);
            }

            return replacements;
        }

        /// <summary>
        /// Writes each field as an int tag followed by its value, then FID_END. readFromFile does
        /// not depend on this order.
        /// </summary>
        public void writeToFile(System.IO.BinaryWriter binWriter)
        {
            binWriter.Write((int)MCFctDerGuideFid.FID_EXPRESSION);
            binWriter.Write((String)this.expression);

            binWriter.Write((int)MCFctDerGuideFid.FID_DEPENDENCIES);
            binWriter.Write((String)this.dependencyStr);

            binWriter.Write((int)MCFctDerGuideFid.FID_GRADE);
            binWriter.Write((int)this.gradeOfDerivative);

            binWriter.Write((int)MCFctDerGuideFid.FID_GUIDE_STR);
            binWriter.Write((String)this.guideStr);

            binWriter.Write((int)MCFctDerGuideFid.FID_ACTIVE);
            binWriter.Write((bool)this.active);

            binWriter.Write((int)MCFctDerGuideFid.FID_END);
        }

        /// <summary>
        /// Reads tag/value pairs until FID_END and assigns each value to its field; a field with no
        /// tag in the stream keeps its current value. An unknown tag returns false at once, with
        /// the rest of the record left unread in the stream.
        /// </summary>
        public bool readFromFile(System.IO.BinaryReader binReader)
        {
            bool ok = true;
            MCFctDerGuideFid fid;

            for (fid = (MCFctDerGuideFid)binReader.ReadInt32(); fid != MCFctDerGuideFid.FID_END && ok; fid = (MCFctDerGuideFid)binReader.ReadInt32())
            {
                switch (fid)
                {
                    case MCFctDerGuideFid.FID_END:
                        break;

                    case MCFctDerGuideFid.FID_EXPRESSION:
                        this.expression = binReader.ReadString();
                        break;

                    case MCFctDerGuideFid.FID_DEPENDENCIES:
                        this.dependencyStr = binReader.ReadString();
                        break;

                    case MCFctDerGuideFid.FID_GRADE:
                        this.gradeOfDerivative = binReader.ReadInt32();
                        break;

                    case MCFctDerGuideFid.FID_GUIDE_STR:
                        this.guideStr = binReader.ReadString();
                        break;

                    case MCFctDerGuideFid.FID_ACTIVE:
                        this.active = binReader.ReadBoolean();
                        break;

                    default:
                        return false;
                }
            }
            return ok;
        }

    }


    /// <summary>
    /// A named function. Equals, and with it IEquatable-based lookups such as List.Contains,
    /// compares only the name.
    /// </summary>
    public class MCFct : IEquatable<MCFct>
    {
        public String name;
        public String fctStr;
        public MCFctType mcFctType;
        public MCScalar mcScalar_result;
        public MCMat mcMat_result;
        public String mcFctStr_result;
        public String targetName;
        /// <summary>
        /// Picks the string that dependency checks inspect: dependencyStr for IS_ABSTRACT, fctStr
        /// for DO_SUBSTITUTE, and none for TAKE_VALUE_OF_RESULT. UNDEFINED makes those checks
        /// throw.
        /// </summary>
        public MCFctAbstract mcFctAbstract;
        public String dependencyStr;            // Bezeichner der Abh√§ngigkeiten (f√ºr abstrakt)

        /// <summary>
        /// Null until a guide entry is read or assigned; copyTo, writeToFile, exchangeSymbolFromTo,
        /// clear and reset all accept null.
        /// </summary>
        public List<MCFctDerGuide> mcFctDerGuideList;  // Vorgabepunkte

        public enum MCFctType
        {
            UNDEFINED = 0,
            SCALAR = 1,
            MATRIX = 2,
            FUNCTION = 3,
        }
        public enum MCFctAbstract
        {
            UNDEFINED = 0,
            DO_SUBSTITUTE = 1,
            TAKE_VALUE_OF_RESULT = 2,
            IS_ABSTRACT = 3,
        }

        /// <summary>
        /// Tags stored in files. FID_SCALAR and FID_MATRIX are followed by the nested record of
        /// MCScalar or MCMat, and FID_GUIDELINE_ELEMENT by a complete MCFctDerGuide record that
        /// ends with its own FID_END.
        /// </summary>
        public enum MCFctFid  // Die Datei Funktion-Files
        {
            FID_NAME = 1,
            FID_FCTSTR = 2,
            FID_FCTTYPE = 3,
            FID_SCALAR = 4,
            FID_MATRIX = 5,
            FID_TARGETNAME = 6,
            FID_FUNCTION = 7,
            FID_ABSTRACT = 8,
            FID_DEPENDENCIES = 9,
            FID_GUIDELINE_ELEMENT = 10,

            FID_END = 999
        }

        // constructor
        public MCFct()
        {
            this.name = String.Empty;
            this.fctStr = String.Empty;
            this.targetName = String.Empty;
            this.mcFctType = MCFctType.UNDEFINED;
            this.mcScalar_result = new MCScalar();
            this.mcMat_result = new MCMat();
            this.mcFctStr_result = String.Empty;
            // Every constructor starts in DO_SUBSTITUTE mode, so dependency checks use fctStr
            // until the mode is changed.
            this.mcFctAbstract = MCFctAbstract.DO_SUBSTITUTE;
            this.dependencyStr = String.Empty;
            this.mcFctDerGuideList = null;
        }

        public MCFct(String n)
        {
            this.name = n;
            this.fctStr = String.Empty;
            this.targetName = String.Empty;
            this.mcFctType = MCFctType.UNDEFINED;
            this.mcScalar_result = new MCScalar();
            this.mcMat_result = new MCMat();
            this.mcFctStr_result = String.Empty;
            this.mcFctAbstract = MCFctAbstract.DO_SUBSTITUTE;
            this.dependencyStr = String.Empty;
            this.mcFctDerGuideList = null;
        }

        public MCFct(String n, String fs)
        {
            this.name = n;
            this.fctStr = fs;
            this.targetName = String.Empty;
            this.mcFctType = MCFctType.UNDEFINED;
            this.mcScalar_result = new MCScalar();
            this.mcMat_result = new MCMat();
            this.mcFctStr_result = String.Empty;
            this.mcFctAbstract = MCFctAbstract.DO_SUBSTITUTE;
            this.dependencyStr = String.Empty;
            this.mcFctDerGuideList = null;
        }

        /// <summary>
        /// copyTo assigns every field, so the object is fully set even though no constructor
        /// defaults run.
        /// </summary>
        public MCFct(MCFct F)
        {
            // Copy-Konstruktor
            F.copyTo(this);
        }


        // Inhalt √ºbertragen
        public virtual MCFct getCopy()
        {
            // Builds a plain MCFct, and copyTo copies only the fields declared in this class, so
            // an override is needed to copy a derived type.
            MCFct ret = new MCFct();

            copyTo(ret);

            return ret;
        }

        /// <summary>
        /// Deep copy: the scalar and matrix results go through getCopy (null stays null), and each
        /// guide entry is copied into a new list. Changing the copy's list therefore leaves the
        /// source's list alone.
        /// </summary>
        public void copyTo(MCFct cp)
        {
            cp.name = this.name;
            cp.fctStr = this.fctStr;
            cp.targetName = this.targetName;
            cp.mcFctType = this.mcFctType;
            cp.mcScalar_result = this.mcScalar_result?.getCopy();
            cp.mcMat_result = this.mcMat_result?.getCopy();
            cp.mcFctStr_result = this.mcFctStr_result;
            cp.mcFctAbstract = this.mcFctAbstract;
            cp.dependencyStr = this.dependencyStr;
            if (this.mcFctDerGuideList != null)
            {
                cp.mcFctDerGuideList = new List<MCFctDerGuide>();
                foreach (MCFctDerGuide fct in this.mcFctDerGuideList)
                {
                    cp.mcFctDerGuideList.Add(fct.getCopy());
                }
            }
            else
            {
                cp.mcFctDerGuideList = null;
            }
        }

        // Vergleich
        public bool Equals(MCFct right)
        {
            // Compares names only, with culture-sensitive, case-sensitive String.Compare. Two
            // functions with the same name but different bodies count as equal. right must not be
            // null.
            return (String.Compare(this.name, right.name) == 0);
        }

        /// <summary>
        /// Returns every field to the constructor defaults, including name.
        /// </summary>
        public void clear()
        {
            this.name = String.Empty;
            this.fctStr = String.Empty;
            this.targetName = String.Empty;
            this.mcFctType = MCFctType.UNDEFINED;
            this.mcScalar_result = new MCScalar();
            this.mcMat_result = new MCMat();
            this.mcFctStr_result = String.Empty;
            this.mcFctAbstract = MCFctAbstract.DO_SUBSTITUTE;
            this.dependencyStr = String.Empty;

            // Empties the existing list object before dropping the reference, so any other holder
            // of that same list also sees it empty.
            if (this.mcFctDerGuideList != null)
            {
                this.mcFctDerGuideList.Clear();
            }
            this.mcFctDerGuideList = null;
        }
        /// <summary>
        /// Unlike clear, keeps name, fctStr and targetName. Only results, type, mode, dependencies
        /// and guides return to their defaults.
        /// </summary>
        public void reset()
        {
            this.mcScalar_result = new MCScalar();
            this.mcMat_result = new MCMat();
            this.mcFctStr_result = String.Empty;
            this.mcFctType = MCFctType.UNDEFINED;
            this.mcFctAbstract = MCFctAbstract.DO_SUBSTITUTE;
            this.dependencyStr = String.Empty;

            if (this.mcFctDerGuideList != null)
            {
                this.mcFctDerGuideList.Clear();
            }
            this.mcFctDerGuideList = null;
        }

        public bool hasTarget()
        {
            // targetName must not be null. The constructors, clear and readFromFile all set it to
            // a string.
            return(this.targetName.Length > 0);
        }

        // Funktionenknoten identifizieren
        public virtual bool checkForEndlessLoop(MCExpression mcExpression, String t)
        {
            bool ret = false;

            // The mode decides which string MCExpression checks against t. TAKE_VALUE_OF_RESULT
            // gives false without a check, and any other mode, including UNDEFINED read from a
            // file, throws.
            if (this.mcFctAbstract == MCFctAbstract.IS_ABSTRACT)
            {
                ret = mcExpression.checkForEndlessLoop(this.dependencyStr, t);
            }
            else if (this.mcFctAbstract == MCFctAbstract.DO_SUBSTITUTE)
            {
                ret = mcExpression.checkForEndlessLoop(this.fctStr, t);
            }
            else if (this.mcFctAbstract == MCFctAbstract.TAKE_VALUE_OF_RESULT)
            {
                ret = false;     // Ergebnis ist ein skalarer Wert, etc.
            }
            else
           {
                throw new Exception("Unerwartete, von Abhängigkeiten undefinierte Funktion [" + name + "] aufgetreten!");
            }
            return ret;
        }
        public virtual bool dependsOn(MCExpression mcExpression, String t)
        {
            bool ret = false;

            // Uses the same mode dispatch as checkForEndlessLoop and returns the negation of
            // MCExpression.isIndependentOf for the chosen string.
            if (this.mcFctAbstract == MCFctAbstract.IS_ABSTRACT)
            {
                ret = !mcExpression.isIndependentOf(this.dependencyStr, t);
            }
            else if (this.mcFctAbstract == MCFctAbstract.DO_SUBSTITUTE)
            {
                ret = !mcExpression.isIndependentOf(this.fctStr, t);
            }
            else if (this.mcFctAbstract == MCFctAbstract.TAKE_VALUE_OF_RESULT)
            {
                ret = false;     // Ergebnis ist ein skalarer Wert, etc.
            }
            else
            {
                throw new Exception("Unerwartete, von Abhängigkeiten undefinierte Funktion [" + name + "] aufgetreten!");
            }
            return ret;
        }

        public virtual bool dependsReallyOn(MCExpression mcExpression, String t)
        {
            bool ret = false;

            // Same dispatch as dependsOn, but through isReallyIndependentOf. How the two
            // independence tests differ is decided inside MCExpression.
            if (this.mcFctAbstract == MCFctAbstract.IS_ABSTRACT)
            {
                ret = !mcExpression.isReallyIndependentOf(this.dependencyStr, t);
            }
            else if (this.mcFctAbstract == MCFctAbstract.DO_SUBSTITUTE)
            {
                ret = !mcExpression.isReallyIndependentOf(this.fctStr, t);
            }
            else if (this.mcFctAbstract == MCFctAbstract.TAKE_VALUE_OF_RESULT)
            {
                ret = false;     // Ergebnis ist ein skalarer Wert, etc.
            }
            else
            {
                throw new Exception("Unerwartete, von Abhängigkeiten undefinierte Funktion [" + name + "] aufgetreten!");
            }
            return ret;
        }

        /// <summary>
        /// Replaces oldSymbol with newSymbol in every string field except name, in the scalar and
        /// matrix results, and in each guide entry. Returns the total number of replacements
        /// reported.
        /// </summary>
        public virtual int exchangeSymbolFromTo(String oldSymbol, String newSymbol)
        {
            int replacements = 0;

            if (this.fctStr?.Length > 0)
            {
                replacements += MCExpression.exchangeSymbols(ref this.fctStr, oldSymbol, newSymbol);
            }
            if (this.targetName?.Length > 0)
            {
                replacements += MCExpression.exchangeSymbols(ref this.targetName, oldSymbol, newSymbol);
            }
            if (this.mcScalar_result != null)
            {
                replacements += this.mcScalar_result.exchangeSymbolFromTo(oldSymbol, newSymbol);
            }
            if (this.mcMat_result != null)
            {
                replacements += this.mcMat_result.exchangeSymbolFromTo(oldSymbol, newSymbol);
            }
            if (this.mcFctStr_result?.Length > 0)
            {
                replacements += MCExpression.exchangeSymbols(ref this.mcFctStr_result, oldSymbol, newSymbol);
            }
            if (this.dependencyStr?.Length > 0)
            {
                replacements += MCExpression.exchangeSymbols(ref this.dependencyStr, oldSymbol, newSymbol);
            }
            if (this.mcFctDerGuideList != null)
            {
                foreach (MCFctDerGuide fctguide in this.mcFctDerGuideList)
                {
                    replacements += fctguide.exchangeSymbolFromTo(oldSymbol, newSymbol);
                }
            }
            return replacements;
        }

        /// <summary>
        /// Writes tag/value pairs in tag order. The scalar and matrix results must not be null,
        /// because their own writeToFile is called on them. Guide entries follow, with one
        /// FID_GUIDELINE_ELEMENT tag per entry.
        /// </summary>
        public virtual void writeToFile(System.IO.BinaryWriter binWriter)
        {
            binWriter.Write((int)MCFctFid.FID_NAME);
            binWriter.Write((String)this.name);

            binWriter.Write((int)MCFctFid.FID_FCTSTR);
            binWriter.Write((String)this.fctStr);

            binWriter.Write((int)MCFctFid.FID_FCTTYPE);
            binWriter.Write((int)this.mcFctType);

            binWriter.Write((int)MCFctFid.FID_SCALAR);
            this.mcScalar_result.writeToFile(binWriter);

            binWriter.Write((int)MCFctFid.FID_MATRIX);
            this.mcMat_result.writeToFile(binWriter);

            binWriter.Write((int)MCFctFid.FID_TARGETNAME);
            binWriter.Write((String)this.targetName);

            binWriter.Write((int)MCFctFid.FID_FUNCTION);
            binWriter.Write((String)this.mcFctStr_result);

            binWriter.Write((int)MCFctFid.FID_ABSTRACT);
            binWriter.Write((int)this.mcFctAbstract);

            binWriter.Write((int)MCFctFid.FID_DEPENDENCIES);
            binWriter.Write((String)this.dependencyStr);

            // A null list and an empty list produce the same bytes, so reading either back into a
            // fresh MCFct leaves mcFctDerGuideList null.
            if(this.mcFctDerGuideList != null)
            {
                foreach (MCFctDerGuide ablGuideElement in this.mcFctDerGuideList)
                {
                    binWriter.Write((int)MCFctFid.FID_GUIDELINE_ELEMENT);
                    ablGuideElement.writeToFile(binWriter);
                }
            }

            binWriter.Write((int)MCFctFid.FID_END);
        }

        /// <summary>
        /// Reads tags until FID_END. A false from the nested scalar or matrix reader ends the loop
        /// and is returned, and an unknown tag returns false at once.
        /// </summary>
        public virtual bool readFromFile(System.IO.BinaryReader binReader)
        {
            bool ok = true;
            MCFctFid fid = MCFctFid.FID_END;

            for (fid = (MCFctFid)binReader.ReadInt32(); fid != MCFctFid.FID_END && ok; fid = (MCFctFid)binReader.ReadInt32())
            {
                switch (fid)
                {
                    case MCFctFid.FID_END:
                        break;

                    case MCFctFid.FID_NAME:
                        this.name = binReader.ReadString();
                        break;

                    case MCFctFid.FID_FCTSTR:
                        this.fctStr = binReader.ReadString();
                        break;

                    case MCFctFid.FID_FCTTYPE:
                        this.mcFctType = (MCFctType)binReader.ReadInt32();
                        break;

                    case MCFctFid.FID_SCALAR:
                        ok = this.mcScalar_result.readFromFile(binReader);
                        break;

                    case MCFctFid.FID_MATRIX:
                        ok = this.mcMat_result.readFromFile(binReader);
                        break;

                    case MCFctFid.FID_TARGETNAME:
                        this.targetName = binReader.ReadString();
                        break;

                    case MCFctFid.FID_FUNCTION:
                        this.mcFctStr_result = binReader.ReadString();
                        break;

                    case MCFctFid.FID_ABSTRACT:
                        this.mcFctAbstract = (MCFctAbstract)binReader.ReadInt32();
                        break;

                    case MCFctFid.FID_DEPENDENCIES:
                        this.dependencyStr = binReader.ReadString();
                        break;

                    case MCFctFid.FID_GUIDELINE_ELEMENT:
                        // Each tag adds one new entry and creates the list on first use. Reading
                        // into an object that already has entries keeps them and appends the new
                        // ones after them.
                        MCFctDerGuide ablGuide = new MCFctDerGuide();
                        ablGuide.readFromFile(binReader);
                        if (this.mcFctDerGuideList == null)
                        {
                            this.mcFctDerGuideList = new List<MCFctDerGuide>();
                        }
                        this.mcFctDerGuideList.Add(ablGuide);
                        break;

                    default:
                        return false;
                }
            }
            return ok;
        }

    }
}

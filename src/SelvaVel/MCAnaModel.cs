/*
 * Holds a model's scalar, matrix, function and dataset definitions plus one options object, and
 * moves them between models and a tagged binary stream. writeToFile and
 * writeToTempFileForDragAndDrop emit each element as an Int32 record ID followed by the element's
 * own serialization, closing with MCEND. readFromFile reads that stream back and merges it by name
 * into whatever the lists already hold. Merging, whether through AddAndMerge, the drag-and-drop
 * variant or readFromFile, looks up an existing entry by exact name and then either overwrites it
 * through copyTo or appends the incoming object itself. The recursion checks build an MCExpression
 * over the current three definition lists and ask each element whether it loops back to its own
 * name, then either only report the names or remove the offenders.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SelvaVel
{
    public class MCAnaModel
    {
        /// <summary>
        /// The four lists are public and shared by reference. The merge methods add incoming
        /// objects into them without copying, so a newly merged element stays the same instance
        /// that the source model holds.
        /// </summary>
        public List<MCScalar> mcScalarList;
        public List<MCMat> mcMatList;
        public List<MCFct> mcFctList;
        public List<MCDataset> mcDatasetList;
        /// <summary>
        /// Replaced outright by readFromFile when an MCOPTIONS record is read; Clear leaves it
        /// unchanged.
        /// </summary>
        public MCOptions mcOptions;

        public MCAnaModel()
        {
            mcScalarList = new List<MCScalar>();
            mcMatList = new List<MCMat>();
            mcFctList = new List<MCFct>();
            mcDatasetList = new List<MCDataset>();
            mcOptions = new MCOptions();
        }

        /// <summary>
        /// Empties the four element lists in place and leaves mcOptions as it is. Code holding one
        /// of these list objects sees the change, because the same list instances are kept.
        /// </summary>
        public void Clear()
        {
            mcScalarList.Clear();
            mcMatList.Clear();
            mcFctList.Clear();
            mcDatasetList.Clear();
        }

        /// <summary>
        /// Reports every scalar, matrix and function whose checkForEndlessLoop returns true,
        /// without changing any list. All checks share one MCExpression built up front, since
        /// nothing is removed in between. Names in each resultStr slot are joined by single spaces,
        /// e.g. flagged scalars a and b give "a b". Returns true when no slot got a name; otherwise
        /// summaryStr gets a heading, one tab-separated line per non-empty category and a closing
        /// warning.
        /// </summary>
        public bool consistencyCheck(out string[] resultStr, out string summaryStr)
        {
            /*
                  resultStr[0] = names of problematic scalar definitions
                  resultStr[1] = names of problematic matrix definitions
                  resultStr[2] = names of problematic function definitions
             */
            resultStr = new string[] { string.Empty, string.Empty, string.Empty };
            summaryStr = string.Empty;
            MCExpression mcExpression = new MCExpression(this.mcScalarList, this.mcMatList, this.mcFctList);
            foreach (MCScalar temp in this.mcScalarList)
            {
                if (temp.checkForEndlessLoop(mcExpression, temp.name))
                {
                    // A space is prepended only when the slot already holds a name, so the list
                    // never starts with a separator.
                    resultStr[0] += (resultStr[0].Length > 0) ? " " + temp.name : temp.name;
                }
            }
            foreach (MCMat temp in this.mcMatList)
            {
                if (temp.checkForEndlessLoop(mcExpression, temp.name))
                {
                    resultStr[1] += (resultStr[1].Length > 0) ? " " + temp.name : temp.name;
                }
            }
            foreach (MCFct temp in this.mcFctList)
            {
                if (temp.checkForEndlessLoop(mcExpression, temp.name))
                {
                    resultStr[2] += (resultStr[2].Length > 0) ? " " + temp.name : temp.name;
                }
            }
            bool rc =  ((resultStr[0].Length == 0) && (resultStr[1].Length == 0) && (resultStr[2].Length == 0)) ;
            if (!rc)
            {
                summaryStr = "Es wurden in der Konsistenz-Überprüfung rekursive Definitionen gefunden:\r\n\r\n";
                if (resultStr[0].Length > 0)
                {
                    summaryStr += "Skalar-Definitionen: \t" + resultStr[0] + "\r\n";
                }
                if (resultStr[1].Length > 0)
                {
                    summaryStr += "Matrix-Definitionen: \t" + resultStr[1] + "\r\n";
                }
                if (resultStr[2].Length > 0)
                {
                    summaryStr += "Funktions-Definitionen: \t" + resultStr[2] + "\r\n";
                }
                summaryStr += "\nDies kann von fehlerhaften Berechnungen bis hin zu abrupten Programmbeendigungen führen! Es wird dringend empfohlen die rekursiven Definitionen aufzulösen!";
            }
            return rc;
        }

        /// <summary>
        /// Like consistencyCheck, but deletes each flagged element from its list and reports what
        /// was removed. Functions are checked first, then matrices, then scalars. The MCExpression
        /// is rebuilt after every removal, so later checks run against the reduced lists, and an
        /// element that looped only through a removed definition is kept. Returns true when nothing
        /// was removed.
        /// </summary>
        public bool resolveConsistency(out string[] resultStr, out string summaryStr)
        {
            /*
                  resultStr[0] = names of problematic scalar definitions
                  resultStr[1] = names of problematic matrix definitions
                  resultStr[2] = names of problematic function definitions
             */
            resultStr = new string[] { string.Empty, string.Empty, string.Empty };
            summaryStr = string.Empty;
            MCExpression mcExpression = new MCExpression(this.mcScalarList, this.mcMatList, this.mcFctList);
            for (int i = 0; i < this.mcFctList.Count; i++)
            {
                MCFct temp = this.mcFctList[i];
                if (temp.checkForEndlessLoop(mcExpression, temp.name))
                {
                    resultStr[2] += (resultStr[2].Length > 0) ? " " + temp.name : temp.name;
                    // i-- compensates for RemoveAt shifting later items down. With [f, g, h] and g
                    // flagged at i = 1, g is removed, i drops to 0, and the loop increment brings
                    // it back to 1, which now holds h.
                    this.mcFctList.RemoveAt(i--);
                    // Rebuilt so the next check no longer sees the removed function.
                    mcExpression = new MCExpression(this.mcScalarList, this.mcMatList, this.mcFctList);
                }
            }
            for (int i = 0; i < this.mcMatList.Count; i++)
            {
                MCMat temp = this.mcMatList[i];
                if (temp.checkForEndlessLoop(mcExpression, temp.name))
                {
                    resultStr[1] += (resultStr[1].Length > 0) ? " " + temp.name : temp.name;
                    this.mcMatList.RemoveAt(i--);
                    mcExpression = new MCExpression(this.mcScalarList, this.mcMatList, this.mcFctList);
                }
            }
            for (int i = 0; i < this.mcScalarList.Count; i++)
            {
                MCScalar temp = this.mcScalarList[i];
                if (temp.checkForEndlessLoop(mcExpression, temp.name))
                {
                    resultStr[0] += (resultStr[0].Length > 0) ? " " + temp.name : temp.name;
                    this.mcScalarList.RemoveAt(i--);
                    mcExpression = new MCExpression(this.mcScalarList, this.mcMatList, this.mcFctList);
                }
            }
            bool rc = ((resultStr[0].Length == 0) && (resultStr[1].Length == 0) && (resultStr[2].Length == 0));
            if (!rc)
            {
                summaryStr = "Es wurden in der Konsistenz-Überprüfung rekursive Definitionen gefunden! Folgende Elemente wurden aus den Listen der Skalare, Matrizen und Funktionen entfernt:\r\n\r\n";
                if (resultStr[0].Length > 0)
                {
                    summaryStr += "Skalar-Definitionen: \t" + resultStr[0] + "\r\n";
                }
                if (resultStr[1].Length > 0)
                {
                    summaryStr += "Matrix-Definitionen: \t" + resultStr[1] + "\r\n";
                }
                if (resultStr[2].Length > 0)
                {
                    summaryStr += "Funktions-Definitionen: \t" + resultStr[2] + "\r\n";
                }
                summaryStr += "\nSolche rekursiven Definitionen können von fehlerhaften Berechnungen bis hin zu abrupten Programmbeendigungen führen! Die rekursiven Definitionen wurden daher abgelehnt und aufgelöst!";
            }
            return rc;
        }

        /// <summary>
        /// Merges another model's elements into this one by exact, case-sensitive name via
        /// string.Compare. A new name appends the incoming object itself, so both models then share
        /// that instance. An equal name overwrites the existing entry through copyTo when
        /// replaceWhenEqualName is true and is skipped otherwise. Options are not merged and no
        /// recursion check runs. rc is never changed, so the result is always true.
        /// </summary>
        public bool AddAndMerge(MCAnaModel mcModelReadIn, bool replaceWhenEqualName = true)
        {
            bool rc = true;
            foreach (MCScalar mcScalar in mcModelReadIn.mcScalarList)
            {
                MCScalar myScalar = this.mcScalarList.Find(x => string.Compare(x.name, mcScalar.name) == 0);
                if (myScalar == null)
                {
                    this.mcScalarList.Add(mcScalar);
                }
                else if (replaceWhenEqualName)
                {
                    mcScalar.copyTo(myScalar);
                }
            }
            foreach (MCMat mcMat in mcModelReadIn.mcMatList)
            {
                MCMat myMat = this.mcMatList.Find(x => string.Compare(x.name, mcMat.name) == 0);
                if (myMat == null)
                {
                    this.mcMatList.Add(mcMat);
                }
                else if (replaceWhenEqualName)
                {
                    mcMat.copyTo(myMat);
                }
            }
            foreach (MCFct mcFct in mcModelReadIn.mcFctList)
            {
                MCFct myFct = this.mcFctList.Find(x => string.Compare(x.name, mcFct.name) == 0);
                if (myFct == null)
                {
                    this.mcFctList.Add(mcFct);
                }
                else if (replaceWhenEqualName)
                {
                    mcFct.copyTo(myFct);
                }
            }
            foreach (MCDataset mcDataSet in mcModelReadIn.mcDatasetList)
            {
                MCDataset myDataSet = this.mcDatasetList.Find(x => string.Compare(x.name, mcDataSet.name) == 0);
                if (myDataSet == null)
                {
                    this.mcDatasetList.Add(mcDataSet);
                }
                else if (replaceWhenEqualName)
                {
                    mcDataSet.copyTo(myDataSet);
                }
            }
            return rc;
        }

        /// <summary>
        /// Record IDs written as Int32 before each element in the model stream; readFromFile
        /// switches on them. An MCSETTINGS record reaches the default branch of readFromFile and
        /// ends the read with false.
        /// </summary>
        private enum MCFileFid
        {
            MCSCALARDEF = 1,
            MCMATRIXDEF = 2,
            MCFCTDEF = 3,
            MCOPTIONS = 4,
            MCHIGHPRECISION_OPTIONS = 5,
            MCDATASETS = 6,
            MCSETTINGS = 7,
            MCVAELEMENTS = 8,
            MCEND = 999,
        }

        /// <summary>
        /// Reads records until MCEND and merges each scalar, matrix, function and dataset into the
        /// existing lists by name. The lists are not cleared first, so reading into a filled model
        /// combines both sets. The loop stops as soon as an element reader returns false, and
        /// records read before that point stay in place. An unknown record ID returns false at
        /// once, while an MCVAELEMENTS record throws instead of returning.
        /// </summary>
        public bool readFromFile(BinaryReader binReader)
        {
            bool rc = true;
            bool done = false;
            // Never changed here, so a name that already exists is always overwritten by the
            // record read from the stream.
            bool cmp_by_name = true;
            // Kept aside and applied only after the loop, because a later MCOPTIONS record may
            // replace mcOptions entirely.
            MCOptions mcHighPrecision_Options = null;
            // The loop ends when MCEND sets done or when an element read sets rc to false.
            while (!done & rc)
            {
                // The cast accepts any Int32; values outside the enum fall through to the default
                // branch.
                MCFileFid fid = (MCFileFid)binReader.ReadInt32();
                switch (fid)
                {
                    case MCFileFid.MCSCALARDEF:
                        {
                            MCScalar mcScalar = new MCScalar();
                            rc = mcScalar.readFromFile(binReader);
                            if (rc)
                            {
                                MCScalar myScalar = this.mcScalarList.Find(x => string.Compare(x.name, mcScalar.name) == 0);
                                if (myScalar == null)
                                {
                                    this.mcScalarList.Add(mcScalar);
                                }
                                else if (cmp_by_name)
                                {
                                    mcScalar.copyTo(myScalar);
                                }
                            }
                            break;
                        }
                    case MCFileFid.MCMATRIXDEF:
                        {
                            MCMat mcMat = new MCMat();
                            rc = mcMat.readFromFile(binReader);
                            if (rc)
                            {
                                MCMat myMat = this.mcMatList.Find(x => string.Compare(x.name, mcMat.name) == 0);
                                if (myMat == null)
                                {
                                    this.mcMatList.Add(mcMat);
                                }
                                else if (cmp_by_name)
                                {
                                    mcMat.copyTo(myMat);
                                }
                            }
                            break;
                        }
                    case MCFileFid.MCFCTDEF:
                        {
                            MCFct mcFct = new MCFct();
                            rc = mcFct.readFromFile(binReader);
                            if (rc)
                            {
                                MCFct myFct = this.mcFctList.Find(x => string.Compare(x.name, mcFct.name) == 0);
                                if (myFct == null)
                                {
                                    this.mcFctList.Add(mcFct);
                                }
                                else if (cmp_by_name)
                                {
                                    mcFct.copyTo(myFct);
                                }
                            }
                            break;
                        }
                    case MCFileFid.MCOPTIONS:
                        // A fresh MCOptions replaces the current one, so an options object fetched
                        // from this model earlier no longer reflects what was read.
                        mcOptions = new MCOptions();
                        rc = mcOptions.readFromFile(binReader);
                        break;
                    case MCFileFid.MCHIGHPRECISION_OPTIONS:
                        mcHighPrecision_Options = new MCOptions();
                        rc = mcHighPrecision_Options.readFromFile(binReader);
                        break;
                    case MCFileFid.MCDATASETS:
                        {
                            MCDataset mcDataset = new MCDataset();
                            rc = mcDataset.readFromFile(binReader);
                            if (rc)
                            {
                                MCDataset myDataset = this.mcDatasetList.Find(x => string.Compare(x.name, mcDataset.name) == 0);
                                if (myDataset == null)
                                {
                                    this.mcDatasetList.Add(mcDataset);
                                }
                                else if (cmp_by_name)
                                {
                                    mcDataset.copyTo(myDataset);
                                }
                            }
                            break;
                        }
                    case MCFileFid.MCVAELEMENTS:
                        // This throws rather than returning false, so the caller has to catch it;
                        // elements merged before this record stay in the lists.
                        throw new Exception("Ein Transfer von Elementen der Vektoranalysis aus SelvaVel heraus ist hierher nach MVDgl nicht möglich!");
                    case MCFileFid.MCEND:
                        done = true;
                        break;
                    default:
                        // Returns immediately, which also skips the high-precision step below.
                        return false;
                }
            }
            if (mcHighPrecision_Options != null)
            {
                // The high-precision record's display precisions become the internal
                // high-precision calculation settings of mcOptions. This happens after the loop,
                // so it works whichever order the two options records appeared in.
                mcOptions.precisionHighInternalCalcNr = mcHighPrecision_Options.precisionDisplayNr;
                mcOptions.precisionHighInternalCalcNrComplex = mcHighPrecision_Options.precisionDisplayNrComplex;
            }
            return rc;
        }

        /// <summary>
        /// Writes scalars, then matrices, functions and datasets, each preceded by its record ID,
        /// then the options and finally MCEND, in the layout readFromFile expects. No
        /// MCHIGHPRECISION_OPTIONS record is written. The writer is not flushed or closed here.
        /// </summary>
        public void writeToFile(BinaryWriter binWriter)
        {
            foreach (MCScalar mcScalar in this.mcScalarList)
            {
                binWriter.Write((int)MCFileFid.MCSCALARDEF);
                mcScalar.writeToFile(binWriter);
            }
            foreach (MCMat mcMat in this.mcMatList)
            {
                binWriter.Write((int)MCFileFid.MCMATRIXDEF);
                mcMat.writeToFile(binWriter);
            }
            foreach (MCFct mcFct in this.mcFctList)
            {
                binWriter.Write((int)MCFileFid.MCFCTDEF);
                mcFct.writeToFile(binWriter);
            }
            foreach (MCDataset mcDataSet in this.mcDatasetList)
            {
                binWriter.Write((int)MCFileFid.MCDATASETS);
                mcDataSet.writeToFile(binWriter);
            }
            binWriter.Write((int)MCFileFid.MCOPTIONS);
            this.mcOptions.writeToFile(binWriter);
            binWriter.Write((int)MCFileFid.MCEND);
        }

        /// <summary>
        /// Merge variant that tests each incoming scalar, matrix and function for recursion before
        /// taking it over, and leaves out those that loop. The MCExpression is rebuilt from this
        /// model's current lists on every iteration, so each element is checked against everything
        /// accepted before it and before it is itself added or copied in. Datasets are merged
        /// unchecked. Rejected names go into resultStr and summaryStr; the return value stays true
        /// whether or not anything was rejected.
        /// </summary>
        public bool AddMergeAndCheckForDragAndDrop(MCAnaModel mcModelReadIn, out string[] resultStr, out string summaryStr, bool replaceWhenEqualName = true)
        {
            /*
                  resultStr[0] = names of problematic scalar definitions
                  resultStr[1] = names of problematic matrix definitions
                  resultStr[2] = names of problematic function definitions
             */
            bool rc = true;
            resultStr = new string[] { string.Empty, string.Empty, string.Empty };
            summaryStr = string.Empty;
            MCExpression mcExpression;
            foreach (MCScalar mcScalar in mcModelReadIn.mcScalarList)
            {
                mcExpression = new MCExpression(this.mcScalarList, this.mcMatList, this.mcFctList);
                if (mcScalar.checkForEndlessLoop(mcExpression, mcScalar.name))
                {
                    resultStr[0] += (resultStr[0].Length > 0) ? " " + mcScalar.name : mcScalar.name;
                    continue;  // nicht aufnehmen wegen endless loop
                }
                else
                {
                    MCScalar myScalar = this.mcScalarList.Find(x => string.Compare(x.name, mcScalar.name) == 0);
                    if (myScalar == null)
                    {
                        this.mcScalarList.Add(mcScalar);
                    }
                    else if (replaceWhenEqualName)
                    {
                        mcScalar.copyTo(myScalar);
                    }
                }
            }
            foreach (MCMat mcMat in mcModelReadIn.mcMatList)
            {
                mcExpression = new MCExpression(this.mcScalarList, this.mcMatList, this.mcFctList);
                if (mcMat.checkForEndlessLoop(mcExpression, mcMat.name))
                {
                    resultStr[1] += (resultStr[1].Length > 0) ? " " + mcMat.name : mcMat.name;
                    continue;  // nicht aufnehmen wegen endless loop
                }
                else
                {
                    MCMat myMat = this.mcMatList.Find(x => string.Compare(x.name, mcMat.name) == 0);
                    if (myMat == null)
                    {
                        this.mcMatList.Add(mcMat);
                    }
                    else if (replaceWhenEqualName)
                    {
                        mcMat.copyTo(myMat);
                    }
                }
            }
            foreach (MCFct mcFct in mcModelReadIn.mcFctList)
            {
                mcExpression = new MCExpression(this.mcScalarList, this.mcMatList, this.mcFctList);
                if (mcFct.checkForEndlessLoop(mcExpression, mcFct.name))
                {
                    resultStr[2] += (resultStr[2].Length > 0) ? " " + mcFct.name : mcFct.name;
                    continue;  // nicht aufnehmen wegen endless loop
                }
                else
                {
                    MCFct myFct = this.mcFctList.Find(x => string.Compare(x.name, mcFct.name) == 0);
                    if (myFct == null)
                    {
                        this.mcFctList.Add(mcFct);
                    }
                    else if (replaceWhenEqualName)
                    {
                        mcFct.copyTo(myFct);
                    }
                }
            }
            foreach (MCDataset mcDataSet in mcModelReadIn.mcDatasetList)
            {
                MCDataset myDataSet = this.mcDatasetList.Find(x => string.Compare(x.name, mcDataSet.name) == 0);
                if (myDataSet == null)
                {
                    this.mcDatasetList.Add(mcDataSet);
                }
                else if (replaceWhenEqualName)
                {
                    mcDataSet.copyTo(myDataSet);
                }
            }
            // Only the report text depends on rejections; nothing here changes rc.
            bool hasCheckError = ((resultStr[0].Length > 0) || (resultStr[1].Length > 0) || (resultStr[2].Length > 0));
            if (hasCheckError)
            {
                summaryStr = "Es wurden in der Konsistenz-Überprüfung rekursive Definitionen gefunden! Folgende übertragene Elemente wurden aus den Listen der Skalare, Matrizen und Funktionen entfernt:\r\n\r\n";
                if (resultStr[0].Length > 0)
                {
                    summaryStr += "Skalar-Definitionen: \t" + resultStr[0] + "\r\n";
                }
                if (resultStr[1].Length > 0)
                {
                    summaryStr += "Matrix-Definitionen: \t" + resultStr[1] + "\r\n";
                }
                if (resultStr[2].Length > 0)
                {
                    summaryStr += "Funktions-Definitionen: \t" + resultStr[2] + "\r\n";
                }
                summaryStr += "\nSolche rekursiven Definitionen können von fehlerhaften Berechnungen bis hin zu abrupten Programmbeendigungen führen! Die rekursiven Definitionen wurden daher abgelehnt und aufgelöst!";
            }
            return rc;
        }

        /// <summary>
        /// Uses the same record layout as writeToFile but writes no options record. Reading this
        /// stream back therefore leaves the target's mcOptions untouched and only merges elements.
        /// </summary>
        public void writeToTempFileForDragAndDrop(BinaryWriter binWriter)
        {
            foreach (MCScalar mcScalar in this.mcScalarList)
            {
                binWriter.Write((int)MCFileFid.MCSCALARDEF);
                mcScalar.writeToFile(binWriter);
            }
            foreach (MCMat mcMat in this.mcMatList)
            {
                binWriter.Write((int)MCFileFid.MCMATRIXDEF);
                mcMat.writeToFile(binWriter);
            }
            foreach (MCFct mcFct in this.mcFctList)
            {
                binWriter.Write((int)MCFileFid.MCFCTDEF);
                mcFct.writeToFile(binWriter);
            }
            foreach (MCDataset mcDataSet in this.mcDatasetList)
            {
                binWriter.Write((int)MCFileFid.MCDATASETS);
                mcDataSet.writeToFile(binWriter);
            }
            binWriter.Write((int)MCFileFid.MCEND);

        }

        /// <summary>
        /// With ?. a null list yields a null int?, and null &gt; 0 is false, so a missing list
        /// counts as empty.
        /// </summary>
        public bool hasConstants()
        {
            return this.mcScalarList?.Count > 0;
        }

        public bool hasMatrices()
        {
            return this.mcMatList?.Count > 0;
        }

        public bool hasFcts()
        {
            return this.mcFctList?.Count > 0;
        }

        public bool hasDatasets()
        {
            return this.mcDatasetList?.Count > 0;
        }

        /// <summary>
        /// This model keeps no vector-analysis elements; the result is constant false.
        /// </summary>
        public bool hasVAElements()
        {
            return false;
        }


        /// <summary>
        /// True as soon as any element list is non-empty; options alone do not count.
        /// </summary>
        public bool hasDragAndDropData()
        {
            return hasConstants() || hasMatrices() || hasFcts() || hasDatasets() || hasVAElements();
        }
    }
}

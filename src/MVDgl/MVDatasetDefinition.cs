/*
 * Defines a plot whose points are read from a delimited text file rather than computed. It extends
 * MVSinglePlot with a file path, a separator string, a column count and two 1-based column indices
 * for x and y. writeToFile first writes the base data and then these fields as id–value pairs
 * ending in FID_END, and readFromFile reads them back in the same layout. prepareSinglePlot loads
 * the file into the inherited dataPt array, one row per line, and sets hasDrawableData once every
 * row has parsed.
 */
using SelvaVel;
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace MVDgl
{
  public class MVDatasetDefinition : MVSinglePlot
  {
    /// <summary>
    /// On disk each field's value is preceded by its int id, so fields can be read back in any
    /// order, and FID_END closes the block.
    /// </summary>
    private enum MVDatasetFid
    {
      FID_PATH = 1,
      FID_SEPARATOR = 2,
      FID_TOTAL_COLUMNS = 3,
      FID_X_COLUMN = 4,
      FID_Y_COLUMN = 5,

      FID_END = 999
    }

    public string path;
    public string separator;
    /// <summary>
    /// This value is stored and copied, but prepareSinglePlot takes the field count from the file's
    /// first line instead.
    /// </summary>
    public int total_columns;
    /// <summary>
    /// Both column indices are 1-based.
    /// </summary>
    public int x_column;
    public int y_column;

    public MVDatasetDefinition()
      : this(string.Empty)
    {
    }

    public MVDatasetDefinition(string n)
      : base(n)
    {
      mvPen.color = "OrangeRed";
      mvPen.width = 1.0f;
      mvPen.dashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
      mvPen.curveStyle = MVPen.MVCurveStyle.MVLINEAR;
      separator = "Tab/ /;";
    }

    /// <summary>
    /// Fields come from cp through copyTo, not from the defaults set by the name constructor.
    /// </summary>
    public MVDatasetDefinition(MVDatasetDefinition cp)
    {
      cp.copyTo(this);
    }

    public override MVSinglePlot getCopy()
    {
      // The new instance first gets the default pen and separator, and copyTo then overwrites them
      // with this object's values.
      var clone = new MVDatasetDefinition();
      this.copyTo(clone);
      return clone;
    }

    public void copyTo(MVDatasetDefinition cp)
    {
      base.copyTo(cp);
      cp.path = path;
      cp.separator = separator;
      cp.x_column = x_column;
      cp.y_column = y_column;
      cp.total_columns = total_columns;
    }

    public override void writeToFile(BinaryWriter binWriter)
    {
      base.writeToFile(binWriter);

      // > path
      binWriter.Write((int)MVDatasetFid.FID_PATH);
      // A null path is written as an empty string, so reading the file back gives "" rather than
      // null.
      binWriter.Write(path ?? string.Empty);
      // > separator
      binWriter.Write((int)MVDatasetFid.FID_SEPARATOR);
      binWriter.Write(separator);
      // > total_columns
      binWriter.Write((int)MVDatasetFid.FID_TOTAL_COLUMNS);
      binWriter.Write(total_columns);
      // > x_column
      binWriter.Write((int)MVDatasetFid.FID_X_COLUMN);
      binWriter.Write(x_column);
      // > y_column
      binWriter.Write((int)MVDatasetFid.FID_Y_COLUMN);
      binWriter.Write(y_column);

      binWriter.Write((int)MVDatasetFid.FID_END);
    }

    public override bool readFromFile(BinaryReader binReader)
    {
      bool bRC = true;
      if (!base.readFromFile(binReader))
        return false;

      MVDatasetFid fid;
      // Reads ids until FID_END. A field whose id never appears keeps its current value. An
      // unknown id returns false at once, and the fields read before it stay set.
      for (fid = (MVDatasetFid)binReader.ReadInt32(); (fid != MVDatasetFid.FID_END) && bRC; fid = (MVDatasetFid)binReader.ReadInt32())
      {
        switch (fid)
        {
          case MVDatasetFid.FID_END:
            break;

          case MVDatasetFid.FID_PATH:
            path = binReader.ReadString();
            break;

          case MVDatasetFid.FID_SEPARATOR:
            separator = binReader.ReadString();
            break;

          case MVDatasetFid.FID_TOTAL_COLUMNS:
            total_columns = binReader.ReadInt32();
            break;

          case MVDatasetFid.FID_X_COLUMN:
            x_column = binReader.ReadInt32();
            break;

          case MVDatasetFid.FID_Y_COLUMN:
            y_column = binReader.ReadInt32();
            break;

          default: // error
            return false;
        }
      }

      return bRC;
    }

    public override int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
    {
      int result = 0;
      // Returns the base count only, because no field declared here is checked for the symbol.
      result += base.exchangeSymbolFromTo(oldSymbol, newSymbol);
      return result;
    }

    public override MVSinglePlotType getSinglePlotType()
    {
      return MVSinglePlotType.DATASET;
    }

    public override MVSinglePlotError prepareSinglePlot(MVSinglePlot.MVCalcParams mvCalcParams, out string rc_str)
    {
      MVSinglePlotError result = MVSinglePlotError.NO_ERROR;

      rc_str = string.Empty;

      // The stored separator string is not used here; a tab, a space and a semicolon always split
      // fields. Leading, trailing and repeated spaces and spaces around a tab or semicolon count
      // as one separator, while two tabs or semicolons in a row still give an empty field.
      Regex separators = new Regex(" *[\t;] *| +");
      try
      {
        if (!File.Exists(path))
        {
          rc_str = "Fehler beim Lesen der Datenreihen-Datei [" + path + "] ! - Datei nicht gefunden!\r\nDeaktivieren Sie die Checkbox 'visible' - oder - wählen Sie eine korrekte Datei aus!";
          return MVSinglePlotError.FILE_DOES_NOT_EXIST;
        }

        string[] lines = File.ReadAllLines(path);

        int rows = lines.Length;
        if (rows > Const_MaxDataRows)
        {
          rc_str = "Fehler beim Lesen der Datenreihen-Datei [" + path + "] !\r\nDie Datei zählt [" + rows + "] Reihen und ist damit mehr als die maximale Anzahl von [" + Const_MaxDataRows + "] Reihen!";
          return MVSinglePlotError.TOO_MANY_ROWS_ERROR;
        }

        // The first line fixes the expected field count for every row. An empty file has no
        // lines[0], so this throws and ends as EXCEPTION.
        string[] values = separators.Split(lines[0].Trim(' '));
        int columns = values.Length;

        // dataPt is replaced before any row is parsed, so an error part way through leaves it
        // partly filled and hasDrawableData unchanged.
        dataPt = new double[rows, 2];

        for (int i = 0; i < rows; i++)
        {
          // A cancellation is thrown here and mapped to CANCELLED_BY_USER in the catch.
          MCTask.throwIfCancellationRequested();

          values = separators.Split(lines[i].Trim(' '));
          // A blank line in the middle of the file splits into one field, so it fails this check
          // unless the file has only one column.
          if (values.Length != columns)
          {
            rc_str = "Anzahl der Spalten nicht konstant! - aufgetreten in Reihe [" + (i + 1) + "]";
            return MVSinglePlotError.COLUMNS_IN_FILE_ERROR;
          }

          // Columns are 1-based: x_column = 2 reads values[1]. A value of zero or beyond the field
          // count throws, and the catch below turns that into EXCEPTION.
          dataPt[i, 0] = MVExpression.getDoubleFromStringOfTextFile(values[x_column - 1]);
          dataPt[i, 1] = MVExpression.getDoubleFromStringOfTextFile(values[y_column - 1]);
        }
      }
      catch (Exception e)
      {
        rc_str = "Exception: " + e.Message;
        return MCTask.isOperationCanceledException(e) ? MVSinglePlotError.CANCELLED_BY_USER : MVSinglePlotError.EXCEPTION;
      }
      // Reached only after every row has parsed.
      hasDrawableData = true;
      return result;
    }
  }
}

/*
 * Lets the user edit the local scalar constants of one additional function, working on copies
 * until OK is pressed. The constructor checks that the plot list holds the additional function at
 * index 0 and its host MVDglGew at index 1. It then fills working lists from getCopy of each plot,
 * local scalar and global scalar. The grid shows the two fixed internal constants first and then
 * the local scalars, each coloured by a cached in-use flag. Renaming, the definitions dialog,
 * drag-and-drop and delete change only the working lists and set dialogDataChanged. OK moves the
 * working plots and scalars into the caller's lists; the global scalar copies are handed to the
 * definitions dialog but are never written back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SelvaVel;

namespace MVDgl
{
public class MVFormConstantsLocal : Form
	{
	/// <summary>
	/// Caller's model; it supplies mvGraphics when loading dropped files and is passed on to the
	/// definitions dialog.
	/// </summary>
	MVModel pOrgModel;
	/// <summary>
	/// Caller's plot list; its contents are replaced by the working plots in buttonOk_Click.
	/// </summary>
	List< MVSinglePlot          > pOrgPlotList;
	/// <summary>
	/// Working plots that every handler edits, in the same order as pOrgPlotList
	/// (Const_AddFctIndex, Const_HostDglIndex).
	/// </summary>
	List< MVSinglePlot          > localPlotList;
	      List< MCScalar        > localScalarList;
	      /// <summary>
	      /// Caller's scalar list, cleared and refilled from localScalarList on OK.
	      /// </summary>
	      List< MCScalar        > pOrgScalarList;
			/// <summary>
			/// Copies of the global scalars, handed to MVFormAddConstLocal; pOrgGlobalScalarList is
			/// never written back here.
			/// </summary>
			List< MCScalar        > globalScalarList;
			List< MCScalar        > pOrgGlobalScalarList;
	/// <summary>
	/// Set by any accepted edit; only when true does OK set DialogResult.OK.
	/// </summary>
	bool dialogDataChanged;

	//helper class to remember whether a scalar is in use
	class MVDataColor
		{
		public string scalarName;
		public bool         isInUse;
		public MVDataColor(string n /* eq name */, bool iIU)
			{
			scalarName = n;
			isInUse    = iIU;
			}
		}
	/// <summary>
	/// Cache of in-use flags keyed by scalar name, so updateDataGridView does not have to ask
	/// isAsLocalConstantInUse again for every row on each rebuild.
	/// </summary>
	List< MVDataColor >   mvDataColorList;

	/// <summary>
	/// Always shown as the first grid rows and read-only; their count is the offset between a grid
	/// row and a localScalarList index. With 2 entries, grid row 3 is localScalarList[1].
	/// </summary>
	private MCScalar[] scalarInternalSystemArray = 
			{ new MCScalar( "pi, π",  Math.PI  , MCScalar.MCScalarType.INTERMEDIATE )
			, new MCScalar( "e"    ,  Math.E    , MCScalar.MCScalarType.INTERMEDIATE )
			} ;
	/// <summary>
	/// Column index a DataGridView reports for the row header; CellMouseDown starts a drag only
	/// from there.
	/// </summary>
	const int Const_ColumnRowHeader  = -1;
	const int Const_ColumnScalarName = 0;
	const int Const_ColumnScalarValue = 1;

	/// <summary>
	/// Positions in both plot lists, enforced by the constructor check.
	/// </summary>
	const int Const_AddFctIndex = 0;
	const int Const_HostDglIndex = 1;

	/// <summary>
	/// Internal constants get this colour; local ones are white when in use and cornsilk when not.
	/// </summary>
	private Color ColorForInternalConstants = Color.Gainsboro;
  private Color ColorForUsedConstants     = Color.White;
	private Color ColorForNotUsedConstants  = Color.Cornsilk;

	/// <summary>
	/// Throws if pOSPL is null or does not hold exactly an AddFct followed by its MVDglGew; with a
	/// null list, pOrgPlotList?.Count is null, which compares unequal to 2.
	/// </summary>
	public MVFormConstantsLocal( object sender, MVModel pOM
															, List< MVSinglePlot > pOSPL
															, List< MCScalar > pOSL
															, List< MCScalar > pOGSL )
		{
		InitializeComponent();
		this.Icon = new Icon(this.GetType(), "MVDgl_Icon17.ico");

		pOrgModel         = pOM;
		pOrgPlotList      = pOSPL;
		localPlotList     = new List< MVSinglePlot >();
		pOrgScalarList    = pOSL;
		localScalarList   = new List< MCScalar       >();
		pOrgGlobalScalarList    = pOGSL;
		globalScalarList        = new List< MCScalar       >();
		dialogDataChanged = false;

		this.mvDataColorList = new List< MVDataColor >();

		//-- sanity check on pOrgPlotList; expect 2: 1. the AddFct currently displayed in info, and
		//                                         2. the MVDglGew of the AddFct
		if( (pOrgPlotList?.Count != 2)
    || !pOrgPlotList[Const_AddFctIndex ].isDglAddFct() 
    || !pOrgPlotList[Const_HostDglIndex].isDglGew() ) {
			// The message lists the count and the type and name of up to the first two entries, to
			// show what was passed instead.
			string s = "Der Dialog für lokale Konstanten wurde mit falschen Übergabeparametern aufgerufen!\r\n"
                    + "ListCount: [" + ( pOrgPlotList == null ? "null" : pOrgPlotList.Count.ToString() ) + "]";
			if( pOrgPlotList?.Count > 0 ) {
				s += "\r\nList[0]: [" + pOrgPlotList[0].getSinglePlotType().ToString() + "] [" + pOrgPlotList[0].name + "]";
				}
			if( pOrgPlotList?.Count > 1 ) {
				s += "\r\nList[1]: [" + pOrgPlotList[1].getSinglePlotType().ToString() + "] [" + pOrgPlotList[1].name + "]";
				}
			throw new Exception( s );
			}

		// Index 0 is safe here because the check above ensures two entries.
		this.Text = "lokale Liste von " + pOrgPlotList[0].name;

		// copy working data
		if( pOrgPlotList != null )
			{
			// Handlers edit the getCopy results, not the caller's entries, until OK moves them
			// across.
			foreach ( MVSinglePlot p in pOrgPlotList )
				localPlotList.Add( p.getCopy() );
			}

		if( pOrgScalarList != null )
			{
			foreach ( MCScalar p in pOrgScalarList )
				localScalarList.Add( p.getCopy() );
			}

		if( pOrgGlobalScalarList != null )
			{
			foreach ( MCScalar p in pOrgGlobalScalarList )
				globalScalarList.Add( p.getCopy() );
			}
		}


	/// <summary>
	/// Fills the in-use cache for every local scalar before the first grid fill, so rows get their
	/// colours at once; any exception is shown in a message box and the form stays open.
	/// </summary>
	private void MVConstantsForm_Load(object sender, EventArgs e)
			{
			try //MVConstantsForm_Load
				{
				foreach ( MCScalar mc in this.localScalarList )
					{
					//to copy local constant to global constant the Expression should be placed in MVDglGew on Labels or Notes
					//Expression can contain variables of locale or global constants!
					bool isInUse = ( (MVAddDglFct)(this.localPlotList[Const_AddFctIndex])).isAsLocalConstantInUse( mc.name, ( (MVDglGew)this.localPlotList[Const_HostDglIndex]) );
					// The check needs both the working AddFct and its host, because the constant
					// may be referenced from the host's labels or notes.
					this.mvDataColorList.Add( new MVDataColor( mc.name, isInUse ) );
					}

				this.updateDataGridView();            
				}
			catch ( Exception excp )
				{
				MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [ "
					+ excp.Message
					+ " ]\r\n"
					, "Exception!"
					, MessageBoxButtons.OKCancel
					, MessageBoxIcon.Warning
					);            
				}
			}

	/// <summary>
	/// Rebuilds all rows, keeping the selection. It notes the current scalar name and row index
	/// before Rows.Clear, reselects by name if a row with that name is added again, and otherwise
	/// by the old index if it is still in range. Example: row 5 was selected, its scalar is gone
	/// and 4 rows remain, so no cell is set.
	/// </summary>
	void updateDataGridView() 
		{
		string currentScalarName = this.dataGridView.CurrentRow?.Cells[Const_ColumnScalarName]?.Value as string ?? string.Empty;
		int currentRowIndex      = this.dataGridView.CurrentRow?.Index ?? -1;
		dataGridView.Rows.Clear();

		bool isCellFocused = false;

		// RowTemplate's colour is read when Rows.Add creates a row, so it is set before each Add,
		// here once for all internal rows.
		this.dataGridView.RowTemplate.DefaultCellStyle.BackColor = this.ColorForInternalConstants;
		for (int i = 0; i < this.scalarInternalSystemArray.Length; i++)
			{
			int newIndex = dataGridView.Rows.Add( new object[]
				{ this.scalarInternalSystemArray[i].name
				, MVExpression.getValueString( this.scalarInternalSystemArray[i], null )
				} );

			if( string.Compare( this.scalarInternalSystemArray[i].name, currentScalarName ) == 0 )
				{
				this.dataGridView.CurrentCell = this.dataGridView.Rows[newIndex].Cells[Const_ColumnScalarName];
				isCellFocused = true;
				}
			// Locks internal rows against editing; CellEndEdit also resets their name as a second
			// guard.
			this.dataGridView.Rows[newIndex].ReadOnly = true;
			}

		foreach( MCScalar mc in this.localScalarList )
			{
			bool isInUse = true;
			// Scalars added by the definitions dialog or by a drop have no cache entry yet; their
			// flag is computed once and stored here.
			MVDataColor dc = this.mvDataColorList.Find( x => string.Compare( x.scalarName, mc.name ) == 0 );
			if( dc != null ) {
				isInUse = dc.isInUse;
				}
			else {
				isInUse = ( (MVAddDglFct)(this.localPlotList[Const_AddFctIndex])).isAsLocalConstantInUse( mc.name, ( (MVDglGew)this.localPlotList[Const_HostDglIndex]) );
				this.mvDataColorList.Add( new MVDataColor( mc.name, isInUse ) );
				}

			// Per-row colour chosen just before the Add, as for the internal rows.
			dataGridView.RowTemplate.DefaultCellStyle.BackColor = isInUse ? ColorForUsedConstants : ColorForNotUsedConstants;
			int newIndex = dataGridView.Rows.Add( new object[]
				{ mc.name
				, MVExpression.getValueString( mc, null )
				} );
			if( string.Compare( mc.name, currentScalarName ) == 0 ) {
				this.dataGridView.CurrentCell = this.dataGridView.Rows[newIndex].Cells[Const_ColumnScalarName];
				isCellFocused = true;
				}
			}

		if( !isCellFocused ) {
			if( currentRowIndex < 0 || currentRowIndex >= this.dataGridView.Rows.Count ) {
				// do nothing
				}
			else { 
				this.dataGridView.CurrentCell = dataGridView.Rows[currentRowIndex].Cells[Const_ColumnScalarName];
				}
			}
		}

	/// <summary>
	/// Internal rows, the header row (-1) or no current row pass an empty name to
	/// MVFormAddConstLocal, which then opens for a new constant; otherwise the name in the row is
	/// passed for editing. The dialog receives the working lists, and only on OK is the grid
	/// rebuilt and the change flag set.
	/// </summary>
	void callDefinitionsDialog( int rowIndex )
		{
		string addFctScalarName;
		if( rowIndex < this.scalarInternalSystemArray.Length || rowIndex >= this.dataGridView.Rows.Count ) {
			addFctScalarName = string.Empty;
			}
		else {
			addFctScalarName = this.dataGridView.Rows[rowIndex].Cells[Const_ColumnScalarName].Value as string ?? string.Empty;
			}

		MVFormAddConstLocal mvFrmAddConstLocal = new MVFormAddConstLocal( this, this.pOrgModel
																																		, this.localPlotList
																																		, this.localScalarList
																																		, addFctScalarName
																																		, this.globalScalarList
																																		);	// create modal dialog
		if( mvFrmAddConstLocal.ShowDialog() == DialogResult.OK )
			{
			this.dialogDataChanged = true;
			updateDataGridView();
			}
		}// private void callDefinitionsDialog( int rowIndex )

	/// <summary>
	/// A double-click on the column header gives RowIndex -1 and so opens the dialog for a new
	/// constant.
	/// </summary>
	private void dataGridView_CellDoubleClick( object sender, DataGridViewCellEventArgs e )
		{
		try 
			{
			callDefinitionsDialog( e.RowIndex );
			}
		catch ( Exception excp )
			{
			MessageBox.Show( "Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [ "
				+ excp.Message
				+ " ]\r\n"
				, "Exception!"
				, MessageBoxButtons.OKCancel
				, MessageBoxIcon.Warning
				);            
			}
		}

	/// <summary>
	/// Handles name edits only. Rows of internal constants and unchanged names just restore the
	/// stored name; invalid or duplicate names are rejected with a hint and restored. An accepted
	/// name is first replaced in the AddFct's function and then set on the scalar, and the cached
	/// in-use flag is recomputed.
	/// </summary>
	private void dataGridView_CellEndEdit( object sender, DataGridViewCellEventArgs e )
		{
		try 
			{
			// eingetragenen Bezeichner Korrigieren/Anpassen
			if (e.ColumnIndex == Const_ColumnScalarName)
				{
				// new Name for this line/variable/index
				string newName = MVExpression.getPreparedNameString(this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value as string ?? string.Empty);
				string errorInfo = string.Empty;

				// Internal constants keep their fixed name, whatever was typed.
				if(e.RowIndex < this.scalarInternalSystemArray.Length ) {
					// reject modification, reset name
					this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = this.scalarInternalSystemArray[e.RowIndex].name;
					return;
					}

				// Grid row minus internal count gives the localScalarList index, e.g. row 2 maps
				// to index 0.
				int listRowIndex = e.RowIndex - this.scalarInternalSystemArray.Length;

				// get name of line/variable/parameter that is to be changed 
				MCScalar mcScalar = this.localScalarList[listRowIndex];

				//----v01 ---- wenn der Name noch der Alte ist
				if( string.Compare( newName, mcScalar.name ) == 0 ) {
					// do nothing
					// reset name
					this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = mcScalar.name;
					return;
					}

				// isValidName fills errorInfo with the reasons, which the message shows before the
				// cell is reset.
				if( !MVExpression.isValidName( newName, ref errorInfo, "" ) )
					{
					MessageBox.Show(
						"Bitte prüfen Sie Ihre Eingabe! Der eingegebene Bezeichner [" + newName + "] entspricht nicht den Vorgaben:\r\n\n" + errorInfo
						+ "\nDer Bezeichner wird wieder zurückgesetzt."
						, "Hinweis"
						, MessageBoxButtons.OKCancel
						, MessageBoxIcon.Information
						);
					// reset name
					this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = mcScalar.name;
					return;
					}			 

				// übernommen von MVFormConstants
				if( this.localScalarList.Contains( new MCScalar( newName, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL ) ) )
					{
					// Reached when the Contains check with a new MCScalar named newName matches an
					// existing entry; the cell is reset to the old name.
					MessageBox.Show(
						"Bitte prüfen Sie Ihre Eingabe!\r\n\n" +
						"Der eingegebene Bezeichner [" + newName + 
						"] ist bereits vergeben und kann nur einmal benutzt werden. " +
						"Der Bezeichner wird wieder zurückgesetzt."
						, "Hinweis"
						, MessageBoxButtons.OKCancel
						, MessageBoxIcon.Information
						);
					// reset name
					this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = mcScalar.name;
					return;
					}

				// Kept because mcScalar.name is overwritten below and the old name is still needed
				// for the cache cleanup.
				string prevName = mcScalar.name;
				bool   isInUse = true;

				//alle Vorkommen im AddFct und lokalmodel tauschen
				int   numChanged = ( (MVAddDglFct)(this.localPlotList[Const_AddFctIndex])).mcFct.exchangeSymbolFromTo( prevName, newName );
				// exchangeSymbolFromTo returns how many occurrences it replaced in the working
				// AddFct; the count is only reported.
				MessageBox.Show(
					"\r\nEs wurden ["+ numChanged.ToString() + "] Vorkommen in der einen Zusatzfunktion ["
												+ this.localPlotList[Const_AddFctIndex].name + "] umbenannt!\r\n",
					"Information!"
					, MessageBoxButtons.OK
					, MessageBoxIcon.Information
					);

				mcScalar.name = newName;
				this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = newName;

				//reset dataWasChanged colors
				this.mvDataColorList.RemoveAll( x => string.Compare( x.scalarName, prevName ) == 0 );
				this.mvDataColorList.RemoveAll( x => string.Compare( x.scalarName, mcScalar.name ) == 0 );

				isInUse = ( (MVAddDglFct)(this.localPlotList[Const_AddFctIndex])).isAsLocalConstantInUse( mcScalar.name, ( (MVDglGew)this.localPlotList[Const_HostDglIndex]) );
				this.mvDataColorList.Add( new MVDataColor(mcScalar.name, isInUse ) );

				// Colours this single row directly instead of rebuilding the whole grid.
				this.dataGridView.Rows[e.RowIndex].DefaultCellStyle.BackColor = isInUse ? ColorForUsedConstants : ColorForNotUsedConstants;

				dialogDataChanged = true;

				}
			}
		catch ( Exception excp )
			{
			MessageBox.Show( "Unbekannter, unerwarteter Fehler aufgetreten!\r\n\nMessage: [ "
				+ excp.Message
				+ " ]\r\n"
				, "Exception!"
				, MessageBoxButtons.OKCancel
				, MessageBoxIcon.Warning
				);            
			}
		}

	/// <summary>
	/// A left or middle press on the row header of a local constant starts a drag of a new MVModel
	/// holding just that scalar; rows of internal constants and out-of-range rows are ignored.
	/// </summary>
	private void dataGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
		{
		try 
			{
			if( e.ColumnIndex != Const_ColumnRowHeader ) return;
			if( e.Button == MouseButtons.Right ) return;
			if( e.RowIndex < this.scalarInternalSystemArray.Length || e.RowIndex >= this.dataGridView.Rows.Count ) return;

			string scalarName = this.dataGridView.Rows[e.RowIndex].Cells[Const_ColumnScalarName].Value as string;
			// The scalar is looked up by the name shown in the row, not by the row offset.
			MCScalar scalar = this.localScalarList.Find( x => string.Compare( scalarName, x.name ) == 0 );
			if( scalar == null ) {
				MessageBox.Show( "Ausgewählter Skalar [" + scalarName + "] nicht vorhanden bzw. nicht gefunden!", "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Error );
				return;
				}
			MVModel outModel = new MVModel();
			outModel.mcScalarList.Add( scalar );

			MVFormMain.dragMVModel( this.dataGridView, outModel );
			}
		catch ( Exception excp )
			{
			MessageBox.Show( "Unbekannter, unerwarteter Fehler aufgetreten!\r\n\nMessage: [ "
				+ excp.Message
				+ " ]\r\n"
				, "Exception!"
				, MessageBoxButtons.OKCancel
				, MessageBoxIcon.Warning
				);            
			}
		}


	private void dataGridView_DragOver(object sender, DragEventArgs e)
		{
		try
			{
			// Starts from None so that MVFormMain.dragOver decides whether the drop is accepted.
			e.Effect = DragDropEffects.None;
			MVFormMain.dragOver( this, e );
			}
		catch ( Exception excp )
			{
			MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: ["
				+ excp.Message
				+ "]\r\n"
				, "Exception!"
				, MessageBoxButtons.OKCancel
				, MessageBoxIcon.Warning
				);            
			}

		}

	/// <summary>
	/// Returns true when the name is valid and either is not used as a variable, function or
	/// derivative in the working plots, or the user answers Yes to the warning. An invalid name
	/// shows a message and returns false, since rc_Str is then non-empty; No or Cancel also returns
	/// false.
	/// </summary>
	bool validationCheck( MCScalar mvConstDef, out string rc_Str )
		{
		// return TRUE when ! found any problem; don't throw
		bool  rc_OKay = true;
		rc_Str = string.Empty;

		MVExpression.isValidName( mvConstDef.name, ref rc_Str, "" );
		if( rc_Str.Length > 0 )
			{
			MessageBox.Show( "Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler" );
			return rc_Str.Length == 0;
			}

		// Temporary model sharing localPlotList, built only so checkForUsedVariable searches the
		// working plots.
		MVModel mvModel = new MVModel();
		mvModel.mvSinglePlotList = this.localPlotList;

		if( !mvModel.checkForUsedVariable( mvConstDef.name, ref rc_Str ) )
			{
			if( MessageBox.Show( "Die Konstante [" + mvConstDef.name + "] ist bereits als Variable, Funktion oder Ableitung in folgenden Plots in Gebrauch:\r\n\r\n"
				+ rc_Str
				+ "\r\nDieser Namens-Konflikt könnte zu fehlerhaften Berechnungen und zu Problemen bei einer anschließenden Umbenennung führen!\r\n\r\n"
				+ "Soll die Konstante dennoch unter diesem Namen definiert werden?", "Warnung", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question ) == DialogResult.Yes )
				return rc_OKay;
			return !rc_OKay;
			}

		return rc_OKay;
		}// bool validationCheck( MCScalar mvConstDef, out string rc_Str )

	/// <summary>
	/// Loads only the first dropped file. Each scalar that passes validationCheck overwrites a
	/// local scalar of the same name through copyTo, or is appended while fewer than
	/// Const_MaxConstantsCount exist. Reaching the limit stops the loop, but scalars already
	/// accepted still trigger the refresh.
	/// </summary>
	private void dataGridView_DragDrop(object sender, DragEventArgs e)
		{
		try 
			{
			//-- for external files
			string[] dataValue = ((string[])e.Data.GetData(DataFormats.FileDrop, true)) as string[];
			MVModel inModel; int[] fileError;

			if( dataValue == null || dataValue.Length == 0 || !MVFormMain.dragAndDrop_FileLoad( dataValue[0], pOrgModel.mvGraphics, out inModel, out fileError ) )
				{
				// any problem, no valid data, error message if needed: do nothing
				}
			else
				{
				int dataUseCounter = 0;
				if( !inModel.hasConstants() ) {
					// A file without constants is rejected as a whole, before any scalar is taken
					// over.
					MessageBox.Show( "Hierher können nur skalare Konstanten gezogen werden!", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning );
					return;
					}
				//for inserting into local dialog, use similar code like MVFormConstants, simplified
				foreach ( MCScalar mvElemConstDef in inModel.mcScalarList )
					{
					if( validationCheck( mvElemConstDef, out string rc_Str ) )
						{
						MCScalar found = this.localScalarList.Find( x => string.Compare( x.name, mvElemConstDef.name ) == 0 );
						if( found == null ) {
							// Only new names count against the limit; overwriting an existing one
							// is always allowed.
							if( this.localScalarList.Count >= MVModel.Const_MaxConstantsCount ) {
								MessageBox.Show( "Die maximale Anzahl [" + MVModel.Const_MaxConstantsCount.ToString() + "] von Konstanten ist bereits erreicht! Die Konstante kann nicht in die Liste aufgenommen werden!",
										"Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning );
								break;
								}
							this.localScalarList.Add( mvElemConstDef );
						} else { // override (check for) /exists, write new value
							mvElemConstDef.copyTo( found );
							}
						dataUseCounter++;
						} // if( validationCheck( mvElemConstDef, out string rc_Str ) )
					} // foreach( MCScalar mvElemConstDef in model.mcScalarList )

				// Refresh and change flag only if at least one scalar was added or overwritten.
				if( dataUseCounter > 0 )
					{
					this.dialogDataChanged = true;
					this.updateDataGridView();
					}
				}//else 
			}
		catch ( Exception excp )
			{
			MessageBox.Show( "Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: ["
				+ excp.Message
				+ "]\r\n"
				, "Exception!"
				, MessageBoxButtons.OKCancel
				, MessageBoxIcon.Warning
				);            
			}	 

		}

	/// <summary>
	/// Removes the current local constant from both localScalarList and the grid without a rebuild;
	/// with no current row (-1) or an internal row it does nothing.
	/// </summary>
	private void buttonDelete_Click(object sender, EventArgs e)
		{
		try 
			{
			int rowIndex = dataGridView.CurrentRow?.Index ?? -1;
    
			if(rowIndex < this.scalarInternalSystemArray.Length ) return;

			//listIndex !!!
			int listIndex = rowIndex - this.scalarInternalSystemArray.Length;
			this.localScalarList.RemoveAt( listIndex );
    
			dataGridView.Rows.RemoveAt( rowIndex );

			this.dialogDataChanged = true;
			}
		catch ( Exception excp )
			{
			MessageBox.Show( "Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [ "
				+ excp.Message
				+ " ]\r\n"
				, "Exception!"
				, MessageBoxButtons.OKCancel
				, MessageBoxIcon.Warning
				);            
			}
	    }

	/// <summary>
	/// Opens the definitions dialog for the current row, or for a new constant when that row is
	/// internal or there is none.
	/// </summary>
	private void buttonAdd_Click(object sender, EventArgs e)
		{
		try
			{
			int rowIndex = dataGridView.CurrentRow?.Index ?? -1;
			callDefinitionsDialog( rowIndex );
			}
		catch ( Exception excp )
			{
			MessageBox.Show( "Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [ "
				+ excp.Message
				+ " ]\r\n"
				, "Exception!"
				, MessageBoxButtons.OKCancel
				, MessageBoxIcon.Warning
				);            
			}
		}

	/// <summary>
	/// Closes without writing anything back; the working copies are just dropped.
	/// </summary>
	private void buttonCancel_Click(object sender, EventArgs e)
	    {
        Close();
	    }

	/// <summary>
	/// Moves the working plot and scalar objects into the caller's lists, not further copies of
	/// them. The working lists are cleared only after both loops have run, and the caller's lists
	/// keep the objects. Without any change, DialogResult is not set to OK here before Close.
	/// </summary>
	private void buttonOk_Click(object sender, EventArgs e)
		{
		try 
			{
			// has to write back
			// to do so
			// 1. clear list
			pOrgPlotList.Clear();
			// 2. copy local data to list
			foreach( MVSinglePlot p in this.localPlotList )
				pOrgPlotList.Add( p );

			// same for MCScalar
			// 1. clear list
			pOrgScalarList.Clear();
			// 2. copy
			foreach( MCScalar p in this.localScalarList )
				pOrgScalarList.Add( p );

			// clear local set
			this.localPlotList.Clear();
			this.localScalarList.Clear();

			if( this.dialogDataChanged )
				{
				DialogResult = DialogResult.OK;
				}
			Close();
			}
		catch ( Exception excp )
			{
			MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [ "
				+ excp.Message
				+ " ]\r\n"
				, "Exception!"
				, MessageBoxButtons.OKCancel
				, MessageBoxIcon.Warning
				);            
			}
		}

	/// <summary>
	/// Attached to both the grid and the form, which has KeyPreview set. Delete acts only when sent
	/// by the grid, F1 only when sent by the form, and Escape from either closes the dialog.
	/// </summary>
	private void MVFormConstants_KeyDown(object sender, KeyEventArgs e)
		{
		if( ( sender == this.dataGridView ) && ( e.KeyCode == Keys.Delete ) )
	    {
		  buttonDelete_Click( null, null );
	    }
		else if( ( sender == this ) && ( e.KeyCode == Keys.F1 ) ) {
			Help.ShowHelp( this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "Konstanten" );
			}
		else if( e.KeyCode == Keys.Escape ) {
			buttonCancel_Click( sender, null );
			}
		}// private void MVFormConstants_KeyDown( object sender, KeyEventArgs e )

	private System.Windows.Forms.Button buttonAdd;
	private System.Windows.Forms.Button buttonDelete;
	private System.Windows.Forms.Button buttonCancel;
	private System.Windows.Forms.Button buttonOk;
	private System.Windows.Forms.Label labelEqualSign;

	private DataGridView dataGridView;
	private DataGridViewTextBoxColumn LabelColumn;
	private DataGridViewTextBoxColumn ValueColumn;

	/// <summary>
	/// Builds a fixed-size dialog: equal minimum and maximum size, grid without user-added or
	/// user-deleted rows, full-row selection, a read-only value column and names of at most 24
	/// characters. It also wires every grid and form event handler used above.
	/// </summary>
	private void InitializeComponent()
		{
		this.buttonAdd       = new System.Windows.Forms.Button();
		this.buttonDelete    = new System.Windows.Forms.Button();
		this.buttonCancel    = new System.Windows.Forms.Button();
		this.buttonOk        = new System.Windows.Forms.Button();
		this.labelEqualSign  = new System.Windows.Forms.Label();
		this.dataGridView    = new System.Windows.Forms.DataGridView();
		this.LabelColumn     = new DataGridViewTextBoxColumn();
		this.ValueColumn     = new DataGridViewTextBoxColumn();
		((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
		this.SuspendLayout();
		// 
		// buttonAdd
		// 
		this.buttonAdd.Location = new System.Drawing.Point(330, 38);
		this.buttonAdd.Name = "buttonAdd";
		this.buttonAdd.Size = new System.Drawing.Size(99, 23);
		this.buttonAdd.TabIndex = 4;
		this.buttonAdd.Text = "neu/ändern...";
		this.buttonAdd.UseVisualStyleBackColor = true;
		this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
		// 
		// buttonDelete
		// 
		this.buttonDelete.Location = new System.Drawing.Point(330, 67);
		this.buttonDelete.Name = "buttonDelete";
		this.buttonDelete.Size = new System.Drawing.Size(99, 23);
		this.buttonDelete.TabIndex = 5;
		this.buttonDelete.Text = "löschen";
		this.buttonDelete.UseVisualStyleBackColor = true;
		this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
		// 
		// buttonCancel
		// 
		this.buttonCancel.Location = new System.Drawing.Point(39, 345);
		this.buttonCancel.Name = "buttonCancel";
		this.buttonCancel.Size = new System.Drawing.Size(155, 23);
		this.buttonCancel.TabIndex = 6;
		this.buttonCancel.Text = "abbrechen";
		this.buttonCancel.UseVisualStyleBackColor = true;
		this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
		// 
		// buttonOk
		// 
		this.buttonOk.Location = new System.Drawing.Point(274, 345);
		this.buttonOk.Name = "buttonOk";
		this.buttonOk.Size = new System.Drawing.Size(155, 23);
		this.buttonOk.TabIndex = 7;
		this.buttonOk.Text = "ok";
		this.buttonOk.UseVisualStyleBackColor = true;
		this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
		// 
		// labelEqualSign
		// 
		labelEqualSign.AutoSize = true;
		labelEqualSign.Location = new System.Drawing.Point(205, 139);
		labelEqualSign.Name = "labelEqualSign";
		labelEqualSign.Size = new System.Drawing.Size(13, 13);
		labelEqualSign.TabIndex = 8;
		labelEqualSign.Text = "=";
		//
		//dataGridView
		//
		this.dataGridView.AllowDrop = true;
    this.dataGridView.AllowUserToAddRows = false;
    this.dataGridView.AllowUserToDeleteRows = false;
		this.dataGridView.AllowUserToResizeColumns = false;
    this.dataGridView.AllowUserToResizeRows = false;
		this.dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
    this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
      this.LabelColumn,
      this.ValueColumn});
    this.dataGridView.Location = new System.Drawing.Point(39, 38);
    this.dataGridView.MultiSelect = false;
    this.dataGridView.Name = "dataGridView";
		this.dataGridView.RowTemplate.DefaultCellStyle.BackColor = Color.White;
		this.dataGridView.RowTemplate.DefaultCellStyle.SelectionBackColor = Color.LightSteelBlue;
    this.dataGridView.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.Black;
		//it doesn't make sense to select one cell only, rather use SelectionMode = FullRowSelect, and evaluate on RowIndex only
    this.dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
    this.dataGridView.Size = new System.Drawing.Size(280, 286);
    this.dataGridView.TabIndex = 11;

		this.dataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler( this.dataGridView_CellDoubleClick );
		this.dataGridView.CellEndEdit     += new System.Windows.Forms.DataGridViewCellEventHandler( this.dataGridView_CellEndEdit     );
		this.dataGridView.CellMouseDown   += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView_CellMouseDown);
		this.dataGridView.DragDrop        += new DragEventHandler(this.dataGridView_DragDrop);
		this.dataGridView.DragOver        += new DragEventHandler(this.dataGridView_DragOver);
		this.dataGridView.KeyDown         += new KeyEventHandler( MVFormConstants_KeyDown );

    //
    // LabelColumn
    //
		LabelColumn.HeaderText = "Konstante";
		LabelColumn.MaxInputLength = 24;
		LabelColumn.MinimumWidth = 80;
		LabelColumn.Name = "LabelColumn";
		LabelColumn.Resizable = DataGridViewTriState.True;
		LabelColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
		//
    // ValueColumn
    //
		ValueColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
		ValueColumn.HeaderText = "Wert";
		ValueColumn.MinimumWidth = 60;
		ValueColumn.Name = "ValueColumn";
		ValueColumn.ReadOnly = true;
		ValueColumn.Resizable = DataGridViewTriState.False;
		ValueColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
		//
    // MVFormConstantsLocal
    //
		base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		base.AutoScaleMode       = System.Windows.Forms.AutoScaleMode.Font;
		ClientSize               = new System.Drawing.Size(468, 396);
		Controls.Add(this.dataGridView);
		Controls.Add(this.labelEqualSign);
		Controls.Add(this.buttonOk);
		Controls.Add(this.buttonCancel);
		Controls.Add(this.buttonDelete);
		Controls.Add(this.buttonAdd);
		KeyPreview = true;
		MaximumSize = new System.Drawing.Size(484, 435);
		MinimumSize = new System.Drawing.Size(484, 435);
		Name = "MVFormConstantsLocal";
		StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		Text = "Übersicht lokaler Konstanten";
		Load += new System.EventHandler(this.MVConstantsForm_Load);
		KeyDown += new KeyEventHandler( this.MVFormConstants_KeyDown );
		((System.ComponentModel.ISupportInitialize)this.dataGridView).EndInit();
		ResumeLayout(false);
		PerformLayout();
	}

	private System.ComponentModel.IContainer components = null;

	/// <summary>
	/// Disposes the components container when disposing, then the base form.
	/// </summary>
	protected override void Dispose( bool disposing )
		{
		if ( disposing && components != null)
			{
			components.Dispose();
			}
		base.Dispose( disposing );
		}//protected override void Dispose( bool disposing )
}//public class MVFormConstantsLocal : Form

}

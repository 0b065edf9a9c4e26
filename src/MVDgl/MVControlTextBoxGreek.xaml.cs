/*
 * Shows a text box next to a combo box of Greek symbols, and picking or double-clicking an entry
 * inserts that symbol at the caret. The combo box stays empty until fillGreek is called with a
 * letter type. The public properties pass through to the inner text box. IsReadOnly also turns the
 * picker on or off, and Visibility applies to the control and both children.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MVDgl
{
  public partial class MVControlTextBoxGreek : UserControl
  {
    public string Text
    {
      get { return textBox.Text; }
      set { textBox.Text = value; }
    }

    public bool IsReadOnly
    {
      get { return textBox.IsReadOnly; }
      set
      {
        textBox.IsReadOnly = value;
        // Read-only also disables the picker, so no symbol can be inserted into a locked text box.
        comboBoxGreekSymbol.IsEnabled = !value;
      }
    }

    public int MaxLength
    {
      get { return textBox.MaxLength; }
      set { textBox.MaxLength = value; }
    }

    public TextWrapping TextWrapping
    {
      get { return textBox.TextWrapping; }
      set { textBox.TextWrapping = value; }
    }

    public Visibility Visibility
    {
      get { return base.Visibility; }
      set
      {
        base.Visibility = value;
        textBox.Visibility = value;
        comboBoxGreekSymbol.Visibility = value;
      }
    }

    public MVControlTextBoxGreek()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Entries are added without clearing Items, so each call adds to whatever is already listed.
    /// </summary>
    public void fillGreek(SelvaVel.MCExpression.MCGreekSymbolLetter.MCGreekLetterType letterType)
    {
      foreach (SelvaVel.MCExpression.MCGreekSymbolLetter mcGreekSymbolLetter in SelvaVel.MCExpression.mcGreekSymbolArray)
      {
        if (mcGreekSymbolLetter.mcGreekLetterType == letterType)
          comboBoxGreekSymbol.Items.Add(mcGreekSymbolLetter.getEntryString());
      }
    }

    private void transferGreekSymbol()
    {
      if (comboBoxGreekSymbol.SelectedItem != null)
      {
        // A MaxLength of 0 means no length limit, so the symbol is inserted whenever the limit is
        // 0 or there is room for at least one more character.
        if ((textBox.Text.Length < textBox.MaxLength) || (textBox.MaxLength == 0))
        {
          int i = textBox.SelectionStart;
          textBox.Text = textBox.Text.Insert(i, SelvaVel.MCExpression.MCGreekSymbolLetter.getSymbolFromEntryString(comboBoxGreekSymbol.SelectedItem.ToString()));
          // Replacing Text moves the caret, so it is put back one position after the insertion
          // point. Inserting at 3 in "abcd" leaves the caret at 4.
          textBox.SelectionStart = i + 1;
        }
      }
    }


    private void comboBoxGreekSymbol_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      transferGreekSymbol();
    }

    private void comboBoxGreekSymbol_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Every change of selection inserts a symbol. Double-clicking an already selected entry does
      // not change the selection, so the mouse handler inserts it again.
      transferGreekSymbol();
    }
  }
}
